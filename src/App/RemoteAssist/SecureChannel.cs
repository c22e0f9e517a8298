using System.Security.Cryptography;

namespace App.RemoteAssist;

/// <summary>
/// AES-256-GCM tabanlı oturum şifreleme.
///
///   - Her yön kendi anahtarı ve 4-byte base IV'si ile çalışır
///   - Nonce: 4-byte base (4) || 8-byte monoton sayaç (8) = 12 byte
///   - Header (16 byte): [magic(2) | type(1) | flags(1) | prefix(4) | counter(8)]
///   - Header'ın ilk 4 byte'ı AAD olarak GCM'e verilir; flags bit0 = şifreli
/// </summary>
public sealed class SecureChannel
{
    private readonly AesGcm _encryptor;
    private readonly AesGcm _decryptor;
    private readonly byte[] _sendBaseIv;   // 4 byte
    private readonly byte[] _recvBaseIv;   // 4 byte
    private long _counter;
    /// <summary>
    /// Holds every counter accepted and still in the window. _recvOrder holds the same counters in
    /// arrival order, so the oldest can be evicted; both are changed together under _counterLock.
    /// _recvFloor is the highest evicted counter; no counter at or below it is accepted again.
    /// </summary>
    private readonly HashSet<ulong> _recvSeen = new();
    private readonly Queue<ulong> _recvOrder = new();
    private ulong _recvFloor;
    private readonly object _counterLock = new();

    public byte[] SendPrefix => (byte[])_sendBaseIv.Clone();
    public byte[] ReceivePrefix => (byte[])_recvBaseIv.Clone();

    /// <summary>
    /// sendKey / recvKey: yön başına AES anahtarı
    /// sendBase / recvBase: yön başına 4 byte base IV
    /// </summary>
    public SecureChannel(byte[] sendKey, byte[] sendBase, byte[] recvKey, byte[] recvBase)
    {
        // The 16-byte tag (MaxSize) must equal PacketFraming.TagSize, which fixes where the tag
        // sits in the sealed layout.
        _encryptor = new AesGcm(sendKey, AesGcm.TagByteSizes.MaxSize);
        _decryptor = new AesGcm(recvKey, AesGcm.TagByteSizes.MaxSize);
        _sendBaseIv = (byte[])sendBase.Clone();
        _recvBaseIv = (byte[])recvBase.Clone();
    }

    /// <summary>Gönder: AES-256-GCM şifreleme + header prepend.</summary>
    public byte[] Seal(byte msgType, byte flags, byte[] plainPayload)
    {
        ulong cnt;
        // Incrementing before first use makes the first sealed counter 1. Open rejects counter 0,
        // so 0 never appears in a sealed packet. Each new counter gives a new IV under the send
        // key.
        lock (_counterLock) { cnt = (ulong)Interlocked.Increment(ref _counter); }

        // IV: sendBase (4 byte) + counter (8 byte)
        var iv = new byte[12];
        _sendBaseIv.CopyTo(iv, 0);
        // Open rebuilds exactly this layout (base in bytes 0-3, big-endian counter in 4-11), so
        // both sides must keep it identical.
        System.Buffers.Binary.BinaryPrimitives.WriteUInt64BigEndian(iv.AsSpan(4, 8), cnt);

        // Header (16 byte), ilk 4 byte'ı AAD olarak da GCM'e veriliyor — tamper tespiti
        var header = new byte[16];
        // Bit0 is forced on whatever the caller passes, because Open drops any packet without it.
        PacketFraming.WriteHeader(header, msgType, (byte)(flags | 1), _sendBaseIv, cnt);

        // Format: [header(16)] [ciphertext(N)] [tag(16)]
        var result = new byte[16 + plainPayload.Length + PacketFraming.TagSize];
        header.CopyTo(result, 0);
        // Only header bytes 0-3 (magic, type, flags) are AAD. Prefix and counter are bound through
        // the IV instead.
        _encryptor.Encrypt(iv, plainPayload, result.AsSpan(16, plainPayload.Length),
            result.AsSpan(16 + plainPayload.Length, PacketFraming.TagSize), associatedData: header.AsSpan(0, 4));
        return result;
    }

    /// <summary>
    /// Al: Önce header validasyonu, sonra replay kontrolü, sonra decrypt.
    /// (Decrypt fail → ekleme yapma — saldırgan set doldurmasın.)
    ///
    /// Plaintext olarak <c>byte[]?</c> döndürür: null = sessizce düşür.
    /// Tüm başarısız yollar (şifresiz bayrak, yabancı prefix, replay,
    /// decrypt fail, kısa gövde) AYNI null sözleşmesini paylaşır.
    /// </summary>
    public byte[]? Open(byte msgType, byte flags, byte[] prefix, ulong counter, byte[] body)
    {
        if ((flags & 1) == 0)
            return null;

        // Prefix eşleşme: yabancı oturum çerçevesi → null; counter=0 reserved
        if (!_recvBaseIv.AsSpan().SequenceEqual(prefix) || counter == 0)
            return null;

        lock (_counterLock)
        {
            // This check comes before the decrypt, but the counter is recorded only afterwards,
            // below.
            if (counter <= _recvFloor || _recvSeen.Contains(counter))
                return null; // replay — sessizce düşür
        }

        // IV: recvBase (4 byte) + counter (8 byte)
        var iv = new byte[12];
        _recvBaseIv.CopyTo(iv, 0);
        System.Buffers.Binary.BinaryPrimitives.WriteUInt64BigEndian(iv.AsSpan(4, 8), counter);

        // Header-as-AAD
        var header = new byte[16];
        PacketFraming.WriteHeader(header, msgType, flags, prefix, counter);

        // body: [ciphertext] [tag(16)]
        if (body.Length < PacketFraming.TagSize)
            return null;
        // The ciphertext is the body minus the 16-byte tag. A body of exactly 16 bytes opens to an
        // empty plaintext.
        var ct = new byte[body.Length - PacketFraming.TagSize];

        try
        {
            _decryptor.Decrypt(iv, body.AsSpan(0, ct.Length), body.AsSpan(ct.Length, PacketFraming.TagSize),
                ct, associatedData: header.AsSpan(0, 4));
        }
        catch (CryptographicException)
        {
            return null; // tag uyuşmazlığı → sessizce düşür
        }

        // Replay set: yalnızca decrypt BAŞARILIYSA kaydet (saldırgan dolgusunu önler)
        lock (_counterLock)
        {
            _recvSeen.Add(counter);
            _recvOrder.Enqueue(counter);
            // Keeps at most ReplayWindowSize (8192) counters, dropping the earliest accepted
            // first; the floor rises to each dropped counter, so a dropped one stays refused.
            while (_recvOrder.Count > PacketFraming.ReplayWindowSize)
            {
                var evicted = _recvOrder.Dequeue();
                _recvSeen.Remove(evicted);
                _recvFloor = Math.Max(_recvFloor, evicted);
            }
        }

        return ct;
    }

    public void Dispose()
    {
        _encryptor.Dispose();
        _decryptor.Dispose();
    }
}
