/*
 * Defines the packet constants and byte layouts used on the wire: a 16-byte header written by
 * WriteHeader and read by ReadHeader, a 10-byte fragment header used to split payloads into pieces
 * of at most 1170 bytes, and a length-prefixed JSON-plus-body payload. All multi-byte fields are
 * big-endian. JSON goes through one shared options instance. JSON parsing failures return null
 * instead of throwing, as do the header readers on short or malformed input.
 */
using System.Buffers.Binary;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace App.RemoteAssist;

// ═══════════════════════════════════════════════════════════════════
// PROTOKOL TANIMI
//
// Frame = [Header: 16 byte] + [Payload: N byte]
//
// Header (16 byte):
//   [0-1]   magic      : 0x55 0x59  ("UY")
//   [2]     msg_type
//   [3]     flags      : bit0 = şifreli
//   [4-7]   prefix     : 4 byte (IV prefix)
//   [8-15]  counter    : uint64 (monoton sayaç, replay koruması)
// ═══════════════════════════════════════════════════════════════════

/// <summary>
/// Temel protokol sabitleri ve frame codec.
/// </summary>
public static class PacketFraming
{
    /// <summary>
    /// Size of the authentication tag that the encrypted channel appends after the ciphertext.
    /// </summary>
    public const int TagSize = 16;
    /// <summary>
    /// Fragment header layout: type (2), sequence (2), total parts (2), total payload length (4).
    /// </summary>
    public const int FragmentHeaderSize = 10;
    /// <summary>
    /// Each fragment frame is therefore at most 10 + 1170 = 1180 bytes.
    /// </summary>
    public const int MaxFragmentPayload = 1170;
    /// <summary>
    /// Upper bound on how many received counters the encrypted channel remembers for its replay
    /// checks.
    /// </summary>
    public const int ReplayWindowSize = 8192;
    /// <summary>
    /// ReadFragmentHeader rejects any announced total length above this.
    /// </summary>
    public const int MaxBodyBytes = 67108864; // 64 MB — protokol tavanı

    public const byte PacketTypeOne = 1;
    public const byte PacketTypeTwo = 2;
    public const byte PacketTypeThree = 3;
    public const byte PacketTypeFour = 4;
    public const byte PacketTypeFive = 5;

    public const byte StatusCode32 = 32;
    public const byte StatusCode16 = 16;
    public const byte StatusCode17 = 17;
    public const byte StatusCode18 = 18;
    public const byte StatusCode19 = 19;
    public const byte StatusCode20 = 20;
    public const byte StatusCode21 = 21;
    public const byte StatusCode22 = 22;
    public const byte StatusCode23 = 23;
    public const byte StatusCode24 = 24;
    public const byte StatusCode25 = 25;
    public const byte StatusCode26 = 26;
    public const byte StatusCode27 = 27;
    public const byte StatusCode28 = 28;
    public const byte StatusCode29 = 29;
    public const byte StatusCode30 = 30;

    public const byte SubtypeOne = 1;
    public const byte SubtypeTwo = 2;

    public static readonly byte[] MagicBytes = { 85, 89 };

    // JSON options
    public static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        WriteIndented = false,
        DefaultIgnoreCondition = JsonIgnoreCondition.Never,
    };

    /// <summary>
    /// Four zero bytes used as the prefix for the unencrypted frames that WrapWithHeader builds.
    /// </summary>
    private static readonly byte[] EmptyPrefix = new byte[4];

    /// <summary>Sadece JSON → bytes</summary>
    public static byte[] SerializeJson(object payload)
    {
        var json = JsonSerializer.Serialize(payload, JsonOptions);
        return Encoding.UTF8.GetBytes(json);
    }

    /// <summary>Bytes → JSON dictionary</summary>
    public static Dictionary<string, JsonElement>? DeserializeJson(byte[] data)
    {
        try
        {
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(data, JsonOptions);
        }
        catch
        {
            // Malformed JSON and any other serializer exception become null; the JSON literal null
            // also deserializes to null.
            return null;
        }
    }

    /// <summary>Frame oluştur: header (prefix ve sayaç 0) + payload</summary>
    public static byte[] WrapWithHeader(byte msgType, byte[] payload, byte flags = 0)
    {
        // The header prefix and counter are zero and flags default to 0, so bit0 is clear and the
        // frame reads as unencrypted.
        var frame = new byte[16 + payload.Length];
        WriteHeader(frame, msgType, flags, EmptyPrefix, 0);
        payload.CopyTo(frame, 16);
        return frame;
    }

    /// <summary>Header alanlarını doldur</summary>
    public static void WriteHeader(Span<byte> frame, byte msgType, byte flags,
        ReadOnlySpan<byte> prefix, ulong counter)
    {
        frame[0] = MagicBytes[0];
        frame[1] = MagicBytes[1];
        frame[2] = msgType;
        frame[3] = flags;
        // The prefix must hold at least 4 bytes and the frame at least 16, or Slice throws; any
        // extra prefix bytes are ignored.
        prefix.Slice(0, 4).CopyTo(frame.Slice(4, 4));
        BinaryPrimitives.WriteUInt64BigEndian(frame.Slice(8, 8), counter);
    }

    /// <summary>Header'dan oku</summary>
    public static (byte msgType, byte flags, byte[] prefix, ulong counter, byte[] rest)? ReadHeader(byte[] data)
    {
        // Only the length and magic bytes are checked. Type and flags are returned unvalidated,
        // and every field is copied out of data.
        if (data.Length < 16)
            return null;
        if (data[0] != MagicBytes[0] || data[1] != MagicBytes[1])
            return null;

        var prefix = data.AsSpan(4, 4).ToArray();
        var counter = BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(8, 8));
        var rest = data.AsSpan(16).ToArray();
        return (data[2], data[3], prefix, counter, rest);
    }

    /// <summary>
    /// Parçalama için — 1170 byte'dan büyük veriyi parçala.
    /// Her parça: [fragment header(10)] [veri]
    /// </summary>
    public static List<byte[]> Fragment(byte[] payload, int msgType)
    {
        var frames = new List<byte[]>();

        if (payload.Length <= MaxFragmentPayload)
        {
            var f = new byte[FragmentHeaderSize + payload.Length];
            WriteFragmentHeader(f, msgType, 0, 1, payload.Length);
            payload.CopyTo(f, FragmentHeaderSize);
            frames.Add(f);
            return frames;
        }

        // Ceiling division: 2500 bytes gives (2500 + 1169) / 1170 = 3 parts of 1170, 1170 and 160
        // bytes. Each part's header carries its seq 0-2, total 3 and totalLen 2500.
        int totalParts = (payload.Length + MaxFragmentPayload - 1) / MaxFragmentPayload;
        int offset = 0;
        for (int i = 0; i < totalParts; i++)
        {
            int partLen = Math.Min(MaxFragmentPayload, payload.Length - offset);
            var f = new byte[FragmentHeaderSize + partLen];
            WriteFragmentHeader(f, msgType, i, totalParts, payload.Length);
            Array.Copy(payload, offset, f, FragmentHeaderSize, partLen);
            frames.Add(f);
            offset += partLen;
        }
        return frames;
    }

    static void WriteFragmentHeader(byte[] f, int msgType, int seq, int total, int totalLen)
    {
        // Each value is cast to 16 bits, so only its low 16 bits are written.
        BinaryPrimitives.WriteUInt16BigEndian(f.AsSpan(0, 2), (ushort)msgType);
        BinaryPrimitives.WriteUInt16BigEndian(f.AsSpan(2, 2), (ushort)seq);
        BinaryPrimitives.WriteUInt16BigEndian(f.AsSpan(4, 2), (ushort)total);
        BinaryPrimitives.WriteUInt32BigEndian(f.AsSpan(6, 4), (uint)totalLen);
    }

    /// <summary>Parça başlığını oku</summary>
    public static (int msgType, int seq, int total, int totalLen, byte[] data)? ReadFragmentHeader(byte[] d)
    {
        if (d.Length < FragmentHeaderSize) return null;
        int msgType = BinaryPrimitives.ReadUInt16BigEndian(d.AsSpan(0, 2));
        int seq = BinaryPrimitives.ReadUInt16BigEndian(d.AsSpan(2, 2));
        int total = BinaryPrimitives.ReadUInt16BigEndian(d.AsSpan(4, 2));
        uint totalLen = BinaryPrimitives.ReadUInt32BigEndian(d.AsSpan(6, 4));
        // Rejects zero parts, a sequence number at or beyond the total, and a total length over 64
        // MB.
        if (total == 0 || seq >= total || totalLen > MaxBodyBytes) return null;
        var data = d.AsSpan(FragmentHeaderSize).ToArray();
        return (msgType, seq, total, (int)totalLen, data);
    }

    // ═══════════════════════════════════════
    // JSON + BODY
    //
    // Format: [2-byte jsonLen][json][body]
    // ═══════════════════════════════════════

    /// <summary>JSON + ham gövdeyi tek payload olarak oluştur</summary>
    public static byte[] PackJsonWithBody(Dictionary<string, object> json, byte[] body)
    {
        var jsonBytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(json, JsonOptions));

        // Format: [jsonLen(2)] [jsonBytes] [body]
        var result = new byte[2 + jsonBytes.Length + body.Length];
        // Example: the JSON {"a":1} is 7 bytes, so the payload starts with 00 07, followed by the
        // JSON and then the body.
        BinaryPrimitives.WriteUInt16BigEndian(result.AsSpan(0, 2), (ushort)jsonBytes.Length);
        jsonBytes.CopyTo(result, 2);
        body.CopyTo(result, 2 + jsonBytes.Length);
        return result;
    }

    /// <summary>Payload'dan JSON + gövde çıkar</summary>
    public static (Dictionary<string, JsonElement> json, byte[] body)? UnpackJsonWithBody(byte[] data)
    {
        if (data.Length < 2) return null;
        var jsonLen = BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(0, 2));
        // Data whose declared JSON length runs past its end is rejected. Everything after the JSON
        // is the body, which may be empty.
        if (data.Length < 2 + jsonLen) return null;
        var json = DeserializeJson(data.AsSpan(2, jsonLen).ToArray());
        if (json is null) return null;

        return (json, data.AsSpan(2 + jsonLen).ToArray());
    }
}
