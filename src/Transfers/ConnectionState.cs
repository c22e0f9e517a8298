/*
 * Defines three connection states with explicit integer values zero through two.
 */
namespace Transfers;

public enum ConnectionState
{
    Idle = 0,
    Active = 1,
    Closed = 2,
}
