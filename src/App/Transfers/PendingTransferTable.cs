namespace App.Transfers
{
    using App.Resources;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Verilen metinle aynı yola sahip bir öğe olup olmadığına bakar.</summary>
    public static class ItemLookup
    {
        public static bool Contains(IReadOnlyList<INamedItem> items, string metin)
        {
            string text = (metin ?? Messages.Empty()).Trim();

            // After trimming, an empty text or one longer than 260 characters never matches. Paths
            // are compared ordinally, ignoring case.
            if (text.Length == 0 || text.Length > 260) return false; // geçersiz/şüpheli uzunluk
            foreach (INamedItem item in items)
            {
                if (string.Equals(item.FilePath, text, StringComparison.OrdinalIgnoreCase)) return true; // eşleşti
            }

            return false; // eşleşmedi
        }
    }

    public sealed class FileEntry
    {
        public int Index { get; init; }
        /// <summary>Dosya adı.</summary>
        public string Name { get; init; } = Messages.Empty();
        public string Folder { get; init; } = Messages.Empty();
        /// <summary>Bayt cinsinden toplam boyut.</summary>
        public long Size { get; init; }
        public string Note { get; init; } = Messages.Empty();
    }

    /// <summary>
    /// Karşı tarafa gönderilmeden önce verilen aktarım kodlarını dosya listeleriyle birlikte bekletir.
    /// Bir kod bir kez onaylanabilir; <see cref="ExpiryMilliseconds"/> geçince süresi dolmuş sayılır.
    /// </summary>
    public sealed class PendingTransferTable
    {
        /// <summary>Bekleyen bir kodun geçerlilik süresi (ms).</summary>
        public const int ExpiryMilliseconds = 5_000; // 5 sn
        private readonly Func<long> clock;
        private readonly object sync = new();
        private readonly Dictionary<string, (long Kayit, List<FileEntry> Dosyalar)> pending = new();
        private readonly Dictionary<string, string> claimed = new();

        public PendingTransferTable(Func<long>? clock = null) => this.clock = clock ?? (() => Environment.TickCount64);

        /// <summary>Karşı tarafa göndermeden önce verilen kodu dosya listesiyle saklar.</summary>
        public void Register(string code, IEnumerable<FileEntry> files)
        {
            // Once more than 8 claimed codes are held, all of them are forgotten. Claiming one of
            // those codes again then reports NotFound instead of AlreadyClaimed.
            lock (sync)
            {
                // Onaylanmış kodlar birikmesin.
                if (claimed.Count > 8)
                    claimed.Clear();

                // Registering an existing code replaces its file list and restarts its timer. A
                // code that was claimed earlier becomes claimable again.
                pending[code] = (clock(), files.ToList());
            }
        }

        /// <summary>Bekleyen kod varsa onu kaldırıp onaylanmış sayar; yoksa kodun daha önce
        /// onaylanıp onaylanmadığını bildirir.</summary>
        public ClaimResult Claim(string code, string? alici = null)
        {
            lock (sync)
            {
                // Expiry is not checked here. A code older than 5 s can still be claimed until
                // TakeExpired removes it.
                if (pending.Remove(code, out _))
                {
                    claimed[code] = alici ?? Messages.Empty();
                    return ClaimResult.Claimed;
                }
                return claimed.ContainsKey(code) ? ClaimResult.AlreadyClaimed : ClaimResult.NotFound;
            }
        }

        /// <summary>Süresi (<see cref="ExpiryMilliseconds"/>) dolmuş bekleyen kodları siler ve döndürür.</summary>
        public IReadOnlyList<(string Kod, IReadOnlyList<FileEntry> Dosyalar)> TakeExpired()
        {
            var expired = new List<(string, IReadOnlyList<FileEntry>)>();
            lock (sync)
            {
                long now = clock();
                // Iterates over a copy so that entries can be removed during the loop.
                foreach (var (code, entry) in pending.ToList())
                {
                    // A code expires once 5000 ms have passed. Registered at 1000, it is removed
                    // at 6000 but kept at 5999.
                    if (now - entry.Kayit < ExpiryMilliseconds) continue;
                    pending.Remove(code);
                    expired.Add((code, entry.Dosyalar));
                }
            }
            return expired;
        }

        /// <summary>Bekleyen ve onaylanmış tüm kodları siler.</summary>
        public void Clear()
        {
            lock (sync)
            {
                pending.Clear();
                claimed.Clear();
            }
        }
    }

    /// <summary>
    /// Dosya listesini FILEGROUPDESCRIPTORW yük düzeninde yazar; düzen ve bayrak sabitleri.
    /// </summary>
    public static class FileTableWriter
    {
        public const int RecordSize = 592;   // FILEDESCRIPTORW boyutu
        public const int NameOffset = 72;    // kayıt içindeki cFileName ofseti
        public const uint HeaderSize = 4;    // cItems alanı
        public const uint SizeOffset = 64;   // kayıt içindeki nFileSizeHigh ofseti
        public const uint ValidFlag = 0x80000000; // FD_UNICODE
        public const uint NormalAttribute = 128;  // FILE_ATTRIBUTE_NORMAL

        /// <summary>Verilen dosyaları FILEGROUPDESCRIPTORW yüküne çevirir.</summary>
        public static byte[] BuildTable(IReadOnlyList<(string Item1, long Item2)> dosyalar)
        {
            // Two files give 4 + 2 × 592 = 1188 bytes. Fields that are not written stay zero.
            byte[] table = new byte[(int)HeaderSize + RecordSize * dosyalar.Count];
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(table.AsSpan(0, (int)HeaderSize), (uint)dosyalar.Count);
            for (int index = 0; index < dosyalar.Count; index++)
            {
                Span<byte> record = table.AsSpan((int)HeaderSize + index * RecordSize, RecordSize);
                System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(record.Slice(0, 4), ValidFlag | 0x40u | 0x04u); // dwFlags: FD_UNICODE | FD_FILESIZE | FD_ATTRIBUTES
                System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(record.Slice(36, 4), NormalAttribute);          // dwFileAttributes
                // A negative size is written as 0. For example, 5 GiB (5368709120) splits into
                // high 1 and low 1073741824.
                ulong size = (ulong)Math.Max(0, dosyalar[index].Item2);
                System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(record.Slice((int)SizeOffset, 4), (uint)(size >> 32)); // nFileSizeHigh
                System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(record.Slice((int)SizeOffset + 4, 4), (uint)size);     // nFileSizeLow
                string name = dosyalar[index].Item1 ?? Messages.Empty();
                // Limiting the name to 259 characters leaves the last UTF-16 unit of the
                // 260-character field zero, which acts as the terminator. 72 + 518 bytes stays
                // within the 592-byte record.
                if (name.Length > 259) name = name[..259];
                System.Text.Encoding.Unicode.GetBytes(name).CopyTo(record.Slice(NameOffset));                             // cFileName
            }

            return table;
        }
    }
}
