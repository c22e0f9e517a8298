/*
 * Collects numbered fragments for each message id under one lock, and returns the joined bytes
 * once every index from 0 to the expected count minus one has arrived. A fragment whose kind or
 * count differs from the buffered set replaces that set. Buffers are freed only on completion, by
 * PruneExpired for sets idle longer than a timeout, or by Clear.
 */
namespace App.RemoteAssist;

/// <summary>
/// Parçalı (fragmented) mesaj toplayıcı.
/// </summary>
public sealed class FragmentReassembler
{
    private readonly Dictionary<int, FragmentSet> _fragBuffers = new();
    private readonly object _lock = new();

    /// <summary>
    /// Parça ekle; tüm parçalar geldiyse (tür, birleşik veri) döner, yoksa null.
    /// Aynı kimlikle farklı türde ya da farklı parça sayısıyla parça gelirse tampon yeniden başlatılır.
    /// Sıra numarası parça sayısı aralığında değilse parça yok sayılır.
    /// </summary>
    public (byte kind, byte[] data)? AddFragment(byte kind, int id, int index, int expectedCount, byte[] data)
    {
        if (expectedCount <= 0 || index < 0 || index >= expectedCount || data is null)
            return null;

        lock (_lock)
        {
            if (!_fragBuffers.TryGetValue(id, out var existing) || existing.Kind != kind
                || existing.ExpectedCount != expectedCount)
            {
                existing = new FragmentSet { Kind = kind, ExpectedCount = expectedCount };
                _fragBuffers[id] = existing;
            }

            existing.Parts[index] = data;
            existing.LastSeenTicks = Environment.TickCount64;

            // Indexes are range-checked on entry and duplicates overwrite, so the count reaches
            // ExpectedCount only when every index is present. The sorted dictionary then yields
            // the parts in sequence order.
            if (existing.Parts.Count < existing.ExpectedCount)
                return null;

            var result = new List<byte>();
            for (int seq = 0; seq < existing.ExpectedCount; seq++)
                result.AddRange(existing.Parts[seq]);
            _fragBuffers.Remove(id);
            return (existing.Kind, result.ToArray());
        }
    }

    public int PendingCount()
    {
        lock (_lock) return _fragBuffers.Count;
    }

    public void PruneExpired(double maxAgeSeconds = 6)
    {
        var now = Environment.TickCount64;
        lock (_lock)
        {
            var remove = _fragBuffers
                .Where(p => (now - p.Value.LastSeenTicks) / 1000.0 > maxAgeSeconds)
                .Select(p => p.Key)
                .ToList();
            foreach (var k in remove) _fragBuffers.Remove(k);
        }
    }

    public void Clear()
    {
        lock (_lock)
        {
            _fragBuffers.Clear();
        }
    }

    private sealed class FragmentSet
    {
        public byte Kind;
        public int ExpectedCount;
        public long LastSeenTicks;
        public readonly SortedDictionary<int, byte[]> Parts = new();
    }
}
