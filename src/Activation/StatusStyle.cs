/*
 * Holds an immutable label, hint, icon and optional brush for one status; the strings default to a
 * StringTable value.
 */
using App.Resources;
using Avalonia.Media;

namespace Activation;

public sealed class StatusStyle
{
    public string Label { get; init; } = StringTable.GetString18();
    public string Hint { get; init; } = StringTable.GetString18();
    public string Icon { get; init; } = StringTable.GetString18();
    public IBrush? Brush { get; init; }
}
