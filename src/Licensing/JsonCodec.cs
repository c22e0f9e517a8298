using System.Text.Json;
using Transfers;

namespace Licensing;

/// <summary>
/// JSON for the licence, account and update records. Values come back as JsonPayload reads them:
/// string, long or double, bool, List&lt;object?&gt; and Dictionary&lt;string, object?&gt;.
/// </summary>
public static class JsonCodec
{
    public static Dictionary<string, object>? Parse(string json) => JsonPayload.ParseObject(json)!;

    public static Dictionary<string, object?>? Deserialize(string json) => JsonPayload.ParseObject(json);

    public static string Serialize<T>(Dictionary<string, T> value) => JsonSerializer.Serialize(value);

    /// <summary>Keys in ordinal order at every depth, so the same record always gives the same text.</summary>
    public static string SerializeCanonical(Dictionary<string, object?> value) => JsonSerializer.Serialize(Sorted(value));

    private static object? Sorted(object? value) => value switch
    {
        IDictionary<string, object?> map => new SortedDictionary<string, object?>(
            map.ToDictionary(entry => entry.Key, entry => Sorted(entry.Value)), StringComparer.Ordinal),
        List<object?> list => list.Select(Sorted).ToList(),
        _ => value,
    };
}
