/*
 * Immutable saved-computer value; Count holds the stored use count.
 */
using System;

namespace Activation
{
    public sealed record ConnectionEntry(string Id, string Alias, string Password, DateTime LastConnected, int Count);
}
