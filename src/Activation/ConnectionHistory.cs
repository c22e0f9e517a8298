/*
 * Keeps a JSON file of saved computers, each with an alias, a protected password, a
 * last-connection time and a use count. Every change loads the whole file through LoadConnections,
 * edits the list in memory and writes it all back through Save, so no state is held between calls.
 * Passwords are unprotected on load and protected again on every save. Failures are swallowed: a
 * read gives an empty list and a write leaves the file as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using App.Resources;
using Licensing;

namespace Activation
{
    public static class ConnectionHistory
    {
        public const int MaxConnectionCount = 50;

        /// <summary>
        /// The path joins the home directory from LicenseClient with a folder name and a file name
        /// from StringTable; the folder part is the same one RecentSessionStore uses.
        /// </summary>
        public static string GetStoragePath()
        {
            return Path.Combine(LicenseClient.HomeDirectory, StringTable.GetString328(), StringTable.GetString329());
        }

        public static List<ConnectionEntry> LoadConnections()
        {
            try
            {
                var path = GetStoragePath();
                if (!File.Exists(path)) return new List<ConnectionEntry>();
                // Invalid JSON throws here and the outer catch returns an empty list, so a damaged
                // file reads the same as no file.
                var records = JsonSerializer.Deserialize<List<ConnectionRecord>>(File.ReadAllText(path, System.Text.Encoding.UTF8));
                if (records == null) records = new List<ConnectionRecord>();
                var entries = new List<ConnectionEntry>();
                foreach (var item in records)
                {
                    var id = item?.Id;
                    // Records without an id are skipped, since id is the key that AddOrUpdate and
                    // Remove match on.
                    if (id == null || id.Length == 0) continue;
                    var alias = (item.Alias ?? StringTable.GetString18()).Trim();
                    // A blank or whitespace-only alias falls back to the id, so the sort below
                    // always has display text.
                    if (alias.Length == 0) alias = id;
                    var password = PasswordProtector.Unprotect(item.Password ?? StringTable.GetString18()) ?? StringTable.GetString18();
                    // A missing or unreadable time becomes DateTime.MinValue instead of failing
                    // the whole load.
                    var lastConnected = DateTime.TryParse(item.LastConnected, null, System.Globalization.DateTimeStyles.RoundtripKind, out var parsed) ? parsed : DateTime.MinValue;
                    entries.Add(new ConnectionEntry(id, alias, password, lastConnected, item.UseCount));
                }

                // The result is sorted by alias under the current culture, ignoring case, so file
                // order is not kept.
                return entries.OrderBy(entry => entry.Alias, StringComparer.CurrentCultureIgnoreCase).ToList();
            }
            catch (Exception)
            {
                return new List<ConnectionEntry>();
            }
        }

        public static void AddOrUpdate(string id, string alias, string password)
        {
            try
            {
                // A null id throws on Length and ends in the catch, so nothing is written; an
                // empty id returns at once.
                if (id.Length == 0) return;
                var entries = LoadConnections();
                var existing = entries.FirstOrDefault(entry => entry.Id == id);
                if (existing != null)
                {
                    entries.Remove(existing);
                    // Ids are matched exactly and case-sensitively. A match is replaced by an
                    // entry whose time is now and whose count is the old count plus one, so 3
                    // becomes 4.
                    entries.Add(new ConnectionEntry(id, alias.Trim().Length > 0 ? alias.Trim() : id, password, DateTime.Now, existing.Count + 1));
                }
                else
                    entries.Insert(0, new ConnectionEntry(id, alias.Trim().Length > 0 ? alias.Trim() : id, password, DateTime.Now, 1));

                // Only the first 50 entries in list order are kept before saving; a new entry
                // stands first, so it is never the one cut.
                if (entries.Count > MaxConnectionCount) entries.RemoveRange(MaxConnectionCount, entries.Count - MaxConnectionCount);
                Save(entries);
            }
            catch (Exception)
            {
            }
        }

        public static void Remove(string id)
        {
            try
            {
                var entries = LoadConnections();
                // Every entry with that id is removed, and the file is rewritten even when none
                // matched.
                entries.RemoveAll(entry => entry.Id == id);
                Save(entries);
            }
            catch
            {
            }
        }

        public static void Clear()
        {
            try
            {
                // File.Delete does not throw when the file is absent, so clearing twice does no
                // harm.
                File.Delete(GetStoragePath());
            }
            catch (Exception)
            {
            }
        }

        private static void Save(List<ConnectionEntry> entries)
        {
            try
            {
                var records = entries.Select(entry => new ConnectionRecord
                {
                    Id = entry.Id,
                    Alias = entry.Alias,
                    Password = PasswordProtector.Protect(entry.Password) ?? StringTable.GetString18(),
                    LastConnected = entry.LastConnected.ToString(StringTable.GetString15()),
                    UseCount = entry.Count
                }).ToList();
                PasswordProtector.SaveFile(GetStoragePath(), JsonSerializer.Serialize(records));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// On-disk shape of one entry. The JsonPropertyName keys define the file format, so
        /// changing a key makes that field read as null, or 0 for UseCount, from files already
        /// written.
        /// </summary>
        private sealed class ConnectionRecord
        {
            /// <summary>Yerel kayıt anahtarı (IP/ID).</summary>
            [JsonPropertyName("id")]
            public string? Id { get; set; }

            [JsonPropertyName("takma")]
            public string? Alias { get; set; }

            [JsonPropertyName("parola")]
            public string? Password { get; set; }

            [JsonPropertyName("sonBaglanti")]
            public string? LastConnected { get; set; }

            [JsonPropertyName("sayac")]
            public int UseCount { get; set; }
        }
    }
}
