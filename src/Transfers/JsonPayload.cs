/*
 * Parses JSON bytes or text into dictionaries of plain .NET values and reads typed fields from
 * them, returning defaults instead of throwing. ParseObject and ConvertElements both go through
 * _convert, which turns each element into a string, long, double, bool, list, nested dictionary or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using App.Text;

namespace Transfers;

/// <summary>
/// Null-safe JSON parse
/// </summary>
public static class JsonPayload
{
    public static Dictionary<string, object?>? ParseObject(byte[] data)
    {
        try
        {
            // All values are copied into new objects before the document is disposed at the end of
            // the block.
            using var doc = JsonDocument.Parse(data);
            // A valid array or scalar at the root also yields null, the same as malformed input.
            if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
            return ReadObject(doc.RootElement);
        }
        catch { return null; }
    }

    public static Dictionary<string, object?>? ParseObject(string json)
    {
        try
        {
            using var doc = JsonDocument.Parse(json);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
            return ReadObject(doc.RootElement);
        }
        catch { return null; }
    }

    private static Dictionary<string, object?> ReadObject(JsonElement el)
    {
        var dict = new Dictionary<string, object?>();
        foreach (var prop in el.EnumerateObject())
        {
            dict[prop.Name] = _convert(prop.Value);
        }
        return dict;
    }

    /// <summary>
    /// Integers that fit in 64 bits become long and other numbers become double, so 3 gives 3L
    /// while 3.5 and 1e30 give doubles; arrays become List&lt;object?&gt; recursively.
    /// </summary>
    private static object? _convert(JsonElement el) => el.ValueKind switch
    {
        JsonValueKind.String => el.GetString(),
        JsonValueKind.Number => el.TryGetInt64(out var lv) ? (object)lv : el.GetDouble(),
        JsonValueKind.True => true,
        JsonValueKind.False => false,
        JsonValueKind.Array => el.EnumerateArray().Select(_convert).ToList(),
        JsonValueKind.Object => ReadObject(el),
        _ => null
    };

    public static long GetLong(Dictionary<string, object?> d, string k)
    {
        if (!d.TryGetValue(k, out var vv)) return 0;
        // Missing keys and non-numeric values give 0; doubles are rounded, so 2.6 gives 3.
        return vv switch { long l => l, double dd => (long)Math.Round(dd), int i => i, _ => 0 };
    }

    public static bool GetBool(Dictionary<string, object?> d, string k)
    {
        if (!d.TryGetValue(k, out var vv)) return false;
        // Nonzero numbers and any non-empty string count as true, so the string "false" gives
        // true.
        return vv switch { bool b => b, long l => l != 0, double dd => dd != 0, int i => i != 0, string s => s.Length > 0, _ => false };
    }

    public static string GetString(Dictionary<string, object?> d, string k)
    {
        // Missing keys and non-string values both give the same table default.
        if (!d.TryGetValue(k, out var vv)) return StringTable.GetEntry14();
        return vv as string ?? StringTable.GetEntry14();
    }

    // DEEP CONVERT: Dict → clean JSON-serializable objects
    public static Dictionary<string, object?> ConvertElements(Dictionary<string, JsonElement> raw)
    {
        var result = new Dictionary<string, object?>();
        foreach (var kv in raw)
            result[kv.Key] = _convert(kv.Value);
        return result;
    }
}
