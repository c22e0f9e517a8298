/*
 * Immutable saved-computer value; Count holds the stored use count.
 */
using System;

namespace Activation
{
    public sealed record ConnectionEntry(System.String Id, System.String Alias, System.String Password, DateTime LastConnected, System.Int32 Count);
}
