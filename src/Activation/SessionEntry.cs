/*
 * Immutable recent-session value; Password holds the unprotected text.
 */
using System;

namespace Activation
{
    public sealed record SessionEntry(System.String Id, System.String Password, DateTime Time);
}
