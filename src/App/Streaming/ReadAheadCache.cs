namespace App.Streaming;

using App.Transfers;
using App.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

/// <summary>Uzak dosyanın parçalarını isteğe bağlı olarak önden isteyip bellekte tutan, okuyanı veri gelene kadar bekleten akış önbelleği.</summary>
public sealed class ReadAheadCache : INamedItem
{
    public const int ReadAheadBytes = 1_048_576;
    public const int ReadChunkBytes = 262_144;
    private const int RetainBehindBytes = 8 * 1024 * 1024;

    private readonly int fileIndex;
    private readonly string filePath;
    private readonly long fileSize;
    private readonly string sourceUrl;
    private bool isDisposed;
    private readonly Action<int, long, int> requestChunk;          // parça isteme geri çağrısı
    private readonly object sync = new();
    private readonly SortedDictionary<long, byte[]> chunks = new();
    private long requestedUpTo;       // istenmiş en yüksek ofset + parça
    private long lowestOffset;       // en düşük bellekte kalan ofset
    private long lastReadOffset;       // son okunan ofset
    private long receivedBytes;       // toplam alınan bayt

    public int FileIndex => fileIndex;
    public string FilePath => filePath;
    public long FileSize => fileSize;
    public string SourceUrl => sourceUrl;

    public bool IsDisposed
    {
        get => isDisposed;
        private set => isDisposed = value;
    }

    public ReadAheadCache(int fileIndex, string filePath, long fileSize, string sourceUrl, Action<int, long, int> requestChunk)
    {
        this.fileIndex = fileIndex;
        this.filePath = string.IsNullOrWhiteSpace(filePath) ? Messages.DefaultFileName() : filePath;
        // A negative size becomes 0, and then every read returns 0.
        this.fileSize = fileSize < 0 ? 0 : fileSize;
        this.sourceUrl = sourceUrl ?? Messages.Empty();
        this.requestChunk = requestChunk;
    }

    public long BufferedByteCount => Interlocked.Read(ref receivedBytes);

    public int ReadAt(long offset, byte[] buffer, int count, int timeoutMs)
    {
        if (buffer.Length == 0 || count <= 0 || offset < 0 || offset >= FileSize) return 0;
        int wanted = (int)Math.Min((long)count, FileSize - offset);
        lock (sync)
        {
            if (IsDisposed) return 0;
            // Reading before the oldest retained byte drops every cached chunk and resets the
            // request mark, so that range is requested again from the remote side.
            if (offset < lowestOffset) { chunks.Clear(); lowestOffset = offset; requestedUpTo = offset; } // geri sarıldı; önbelleği boşalt
            lastReadOffset = offset;
            RequestAhead(offset);                                       // ileri okuma isteği
            // Waits at least 500 ms, even when timeoutMs is zero or negative.
            long deadline = Environment.TickCount64 + Math.Max(timeoutMs, 500);
            while (true)
            {
                int read = CopyBuffered(offset, buffer, wanted);
                // May return fewer bytes than wanted. Copying stops at the first gap in the
                // buffered chunks.
                if (read > 0) { RequestAhead(offset + read); return read; }
                if (IsDisposed) return 0;
                long remaining = deadline - Environment.TickCount64;
                if (remaining <= 0) return 0;
                // Sleeps in slices of at most 250 ms, so disposal and the deadline are rechecked
                // even if no pulse arrives.
                Monitor.Wait(sync, (int)Math.Min(remaining, 250L));
            }
        }
    }

    public void AddChunk(long offset, byte[] data)
    {
        if (data.Length == 0) return;
        lock (sync)
        {
            if (IsDisposed) return;
            if (offset + data.Length <= lowestOffset) return; // zaten atılmış
            if (!chunks.ContainsKey(offset)) chunks[offset] = data;
            Interlocked.Add(ref receivedBytes, data.Length);
            // Keeps 8 MiB behind the last read. For example, with lastReadOffset at 10 MiB, chunks
            // ending at or below 2 MiB are evicted, and lowestOffset moves to the end of the last
            // evicted chunk.
            long evictBelow = lastReadOffset - RetainBehindBytes;
            while (chunks.Count > 0)
            {
                var (start, chunk) = chunks.First();
                if (start + chunk.Length > evictBelow) break;
                chunks.Remove(start);
                lowestOffset = start + chunk.Length;
            }
            Monitor.PulseAll(sync);
        }
    }

    /// <summary>Aktarım koptuğunda akış okuyanı uyandırır (süresiz bekleme yapmasın diye).</summary>
    public void Notify() { lock (sync) Monitor.PulseAll(sync); }

    /// <summary>Kaynağı sonlandırır; önbelleği boşaltır ve bekleyen okuyanı uyandırır.</summary>
    public void Close()
    {
        lock (sync) { IsDisposed = true; chunks.Clear(); Monitor.PulseAll(sync); }
    }

    private void RequestAhead(long offset)
    {
        if (IsDisposed) return;
        // Starts past anything already requested. From offset 0 with nothing requested, this asks
        // for 0, 262144, 524288 and 786432, which ends the 1 MiB window at 1048576.
        long next = Math.Max(requestedUpTo, offset);
        long end = Math.Min(FileSize, offset + ReadAheadBytes);
        while (next < end)
        {
            int length = (int)Math.Min(ReadChunkBytes, end - next);
            // The callback runs while sync is held. If it throws, requestedUpTo is not advanced,
            // so the next call asks again from the old mark.
            try { requestChunk(FileIndex, next, length); } catch (Exception) { return; }
            next += length;
        }
        if (next > requestedUpTo) requestedUpTo = next;
    }

    private int CopyBuffered(long offset, byte[] buffer, int count)
    {
        int copied = 0;
        long position = offset;
        foreach (var (start, chunk) in chunks)
        {
            // Chunks are iterated in offset order because the dictionary is sorted, which lets a
            // gap end the copy.
            if (start + chunk.Length <= position) continue;       // öncekiler tamamen geride
            if (start > position) break;
            int skip = (int)(position - start);
            int length = Math.Min(chunk.Length - skip, count - copied);
            Buffer.BlockCopy(chunk, skip, buffer, copied, length);
            copied += length; position += length;
            if (copied >= count) break;
        }
        return copied;
    }
}
