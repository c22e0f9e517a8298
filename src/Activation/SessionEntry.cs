/*
 * Immutable recent-session value; Password holds the unprotected text.
 */
using System;

namespace Activation
{
    public sealed record SessionEntry(string Id, string Password, DateTime Time);
}
