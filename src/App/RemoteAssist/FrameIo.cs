/*
 * Builds and parses 18-byte handshake headers, each made of two marker bytes plus a 16-byte nonce.
 * It derives a 16-byte key and a slot number from three strings via SHA-256, and frames messages
 * on a stream with a 4-byte big-endian length prefix. ReadFramedAsync reads the prefix, checks it
 * against 1..65535, then reads exactly that many bytes, matching what WriteFramedAsync writes.
 */
using System.Buffers.Binary;
using App.Resources;

namespace App.RemoteAssist;

public static class FrameIo
{
    public const byte NonceMarker = 78;
    public const byte ResumeMarker = 82;
    public const byte NonceMarkerAlt = 78;
    public const byte AckMarker = 65;
    public const int HeaderSize = 18;
    public const int NonceSize = 16;
    public const int MaxFrameLength = 65535;

    // ── Handshake başlıkları ──

    public static byte[] NewNonce() => System.Security.Cryptography.RandomNumberGenerator.GetBytes(NonceSize);

    public static byte[] MakeResumeHeader(byte[] nonce) => BuildHeader(NonceMarker, ResumeMarker, nonce);
    public static byte[] MakeAckHeader(byte[] nonce) => BuildHeader(NonceMarker, AckMarker, nonce);

    static byte[] BuildHeader(byte first, byte second, byte[] nonce)
    {
        // A null or wrongly sized nonce is rejected, so every header built here is exactly 2 + 16
        // bytes.
        if (nonce == null || nonce.Length != NonceSize) throw new ArgumentException("session id len");
        var header = new byte[HeaderSize];
        header[0] = first; header[1] = second;
        nonce.CopyTo(header, 2);
        return header;
    }

    // ── Anahtar + slot türetimi ──

    public static (int slot, byte[] key) DeriveKeyAndSlot(string first, string second, string third, int slotCount, int round = 0)
    {
        var digest = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(
            $"{TextResources.Text38()}{first}{TextResources.Text39()}{second}{TextResources.Text39()}{third}{TextResources.Text39()}{round}"));
        var key = digest.AsSpan(0, 16).ToArray();
        // Bytes 16-19 of the digest, read big-endian, are taken modulo the slot count; Math.Max
        // makes a count of zero or less give slot 0. For example, a value of 10 with 4 slots gives
        // slot 2. Changing round alters the whole digest, giving a new key and a new slot.
        var slot = (int)(BinaryPrimitives.ReadUInt32BigEndian(digest.AsSpan(16, 4)) % (uint)Math.Max(1, slotCount));
        return (slot, key);
    }

    public static byte[]? ParseResumeHeader(byte[] header) => ParseHeader(header, NonceMarker, ResumeMarker);
    public static byte[]? ParseAckHeader(byte[] header) => ParseHeader(header, NonceMarker, AckMarker);

    static byte[]? ParseHeader(byte[] header, byte first, byte second)
    {
        // A null header, a wrong length or a marker mismatch returns null; on success a copy of
        // the nonce is returned.
        if (header == null || header.Length != HeaderSize || header[0] != first || header[1] != second)
            return null;
        return header.AsSpan(2, NonceSize).ToArray();
    }

    // ── Frame Codec ──

    public static byte[] PrefixLength(byte[] payload)
    {
        if (payload.Length > MaxFrameLength || payload.Length == 0) throw new ArgumentException($"bad len {payload.Length}");
        var framed = new byte[4 + payload.Length];
        BinaryPrimitives.WriteUInt32BigEndian(framed, (uint)payload.Length);
        payload.CopyTo(framed, 4);
        return framed;
    }

    public static async Task ReadExactAsync(Stream stream, byte[] buffer, CancellationToken ct)
    {
        var offset = 0;
        // A stream read may return fewer bytes than asked for, so this loops until the buffer is
        // full; a zero-byte read means the stream ended early.
        while (offset < buffer.Length) {
            var read = await stream.ReadAsync(buffer.AsMemory(offset), ct).ConfigureAwait(false);
            if (read == 0) throw new EndOfStreamException("eof");
            offset += read;
        }
    }

    public static async Task<byte[]> ReadFramedAsync(Stream stream, CancellationToken ct)
    {
        var prefix = new byte[4];
        await ReadExactAsync(stream, prefix, ct).ConfigureAwait(false);
        var length = BinaryPrimitives.ReadUInt32BigEndian(prefix);
        // The length is checked before allocating, so a corrupt prefix cannot request an oversized
        // buffer. Zero is refused, as it is in PrefixLength.
        if (length == 0 || length > MaxFrameLength) throw new IOException($"{TextResources.Text76()}{length}");
        var frame = new byte[length];
        await ReadExactAsync(stream, frame, ct).ConfigureAwait(false);
        return frame;
    }

    /// <summary>
    /// PrefixLength throws for empty or oversized data before anything is written to the stream.
    /// </summary>
    public static Task WriteFramedAsync(Stream stream, byte[] data, CancellationToken ct) => stream.WriteAsync(PrefixLength(data), ct).AsTask();
}
