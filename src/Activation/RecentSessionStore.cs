/*
 * Keeps a JSON file of recent sessions, each an id, a protected password and a time, in the same
 * folder as the saved computers. Loading drops sessions older than 24 hours. It rewrites the file
 * when it dropped any or found passwords not yet protected, so a load can also write. AddSession
 * loads, moves the id to the front, trims the list to 20 and saves, which keeps the list newest
 * first. Errors are swallowed throughout.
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
    public static class RecentSessionStore
    {
        public const int MaxSessionCount = 20;

        public static string GetSessionFilePath()
        {
            // Uses the same base folder as ConnectionHistory.GetStoragePath, with a different file
            // name from StringTable.
            return Path.Combine(LicenseClient.HomeDirectory, StringTable.GetString328(), StringTable.GetString366());
        }

        public static List<SessionEntry> LoadSessions()
        {
            try
            {
                var path = GetSessionFilePath();
                if (!File.Exists(path)) return new List<SessionEntry>();
                // Invalid JSON lands in the catch and gives an empty list without touching the
                // file.
                var records = JsonSerializer.Deserialize<List<SessionRecord>>(File.ReadAllText(path, System.Text.Encoding.UTF8));
                if (records == null) records = new List<SessionRecord>();
                var sessions = new List<SessionEntry>();
                var hasUnprotected = false;
                foreach (var item in records)
                {
                    var id = item?.Id;
                    if (id == null || id.Length == 0) continue;
                    // An unreadable time becomes DateTime.MinValue, which is always before the
                    // cutoff below, so such records are dropped.
                    var time = DateTime.TryParse(item.Time, null, System.Globalization.DateTimeStyles.RoundtripKind, out var parsed) ? parsed : DateTime.MinValue;
                    var storedPassword = item.Password ?? StringTable.GetString18();
                    // A non-empty password that IsProtected rejects marks the file for rewriting,
                    // so it is saved back in protected form.
                    if (storedPassword.Length > 0 && !PasswordProtector.IsProtected(storedPassword)) hasUnprotected = true;
                    sessions.Add(new SessionEntry(id, PasswordProtector.Unprotect(storedPassword) ?? StringTable.GetString18(), time));
                }
                // Example: at 12:00 the cutoff is 12:00 the day before, so a session from 11:00
                // that day is dropped and one from 13:00 is kept.
                var cutoff = DateTime.Now.AddHours(-24);
                var expiredRemoved = sessions.RemoveAll(session => session.Time < cutoff) > 0;
                // This reads as (IsAvailable && hasUnprotected) || expiredRemoved, so expired
                // entries cause a save even when protection is not available.
                if (PasswordProtector.IsAvailable() && hasUnprotected || expiredRemoved)
                    Save(sessions);
                // Sessions keep file order here; unlike LoadConnections, there is no sort.
                return sessions;
            }
            catch (Exception)
            {
                return new List<SessionEntry>();
            }
        }

        private static void Save(List<SessionEntry> sessions)
        {
            try
            {
                var records = sessions.Select(session => new SessionRecord
                {
                    Id = session.Id,
                    Password = PasswordProtector.Protect(session.Password) ?? StringTable.GetString18(),
                    Time = session.Time.ToString(StringTable.GetString15())
                }).ToList();
                PasswordProtector.SaveFile(GetSessionFilePath(), JsonSerializer.Serialize(records));
            }
            catch (Exception)
            {
            }
        }

        public static void AddSession(string id, string password, DateTime time)
        {
            try
            {
                if (id.Length == 0) return;
                // Loading here also prunes expired sessions, so the trim below counts only
                // sessions from the last 24 hours.
                var sessions = LoadSessions();
                sessions.RemoveAll(session => session.Id == id);
                // Any earlier session with the same id is removed first, so each id appears once
                // and the newest is at index 0.
                sessions.Insert(0, new SessionEntry(id, password, time));
                // Example: with 20 stored sessions and a new id the list reaches 21, and the last
                // entry, at index 20, is removed.
                if (sessions.Count > MaxSessionCount) sessions.RemoveRange(MaxSessionCount, sessions.Count - MaxSessionCount);
                Save(sessions);
            }
            catch (Exception)
            {
            }
        }

        public static void ClearSessions()
        {
            try
            {
                // File.Delete ignores a missing file, and any other error is swallowed.
                File.Delete(GetSessionFilePath());
            }
            catch
            {
            }
        }

        /// <summary>
        /// On-disk shape of one session; the JSON keys define the format that files already written
        /// use.
        /// </summary>
        private sealed class SessionRecord
        {
            /// <summary>Kayıt kimliği / IP (dosya ile uyumlu anahtar).</summary>
            [JsonPropertyName("id")]
            public string? Id { get; set; }

            /// <summary>Korunmuş parola.</summary>
            [JsonPropertyName("parola")]
            public string? Password { get; set; }

            [JsonPropertyName("zaman")]
            public string? Time { get; set; }
        }
    }
}
