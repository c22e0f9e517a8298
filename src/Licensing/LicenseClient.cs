/*
 * Verifies Ed25519-signed license envelopes, keeps a locally HMAC-signed license record in several
 * files (and, on Windows, in the registry), and can confirm the license with a server over HTTP.
 * ActivateLicense extracts and parses a token, checks it against the server or locally against
 * device and date limits, then saves a new record. CheckLicense later reloads the newest valid
 * record, re-parses its stored token, applies device, clock-rollback and date checks, and, when an
 * endpoint is configured, lays the server's answer over the local result. Shared static state is a
 * cached device id, a home-directory override, the key source string and one HttpClient swapped
 * under a lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using App.Resources;
using Microsoft.Win32;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

namespace Licensing;

/// <summary>
/// Lisans doğrulama.
///
/// Lisans anahtarları Ed25519 ile imzalanmış bir zarf (envelope) olarak gelir ve
/// genel anahtar kullanılarak doğrulanır.
///
/// Zarf biçimi:
///   UYL1.&lt;b64url(payload JSON)&gt;.&lt;b64url(Ed25519 imzası, 64 bayt)&gt;
/// İmza, payload'ın ham UTF-8 JSON baytları üzerindedir.
/// </summary>
public static class LicenseClient
{
    public const string TokenPrefix = "UYL1.";

    public const string ServiceName = "UZAKYARDIM_LISANS_API";

    public const string ServerUrl = "https://licensing.example";

    public const int HttpTimeoutSeconds = 6;

    /// <summary>
    /// Ten minutes, the same margin CheckLocalLicense and ActivateLicense write as the literal 600
    /// when comparing against the last-seen time and the license start.
    /// </summary>
    public const int ClockSkewSeconds = 600;

    /// <summary>
    /// 7776000 / 86400 = 90 days: CheckLocalLicense advances the stored last-seen time only when
    /// the new time is no more than this far past it.
    /// </summary>
    public const int MaxOfflineSeconds = 7776000;

    /// <summary>Gömülü genel anahtar (Base64 DER, 44 bayt).</summary>
    public const string PublicKeyBase64 = "MCowBQYDK2VwAyEAT1BmEyHG5rzKA26sGEt5lJNAYCffi+b7XAuB3NsiFkE=";

    public const string IntegrityHash = "c5449ca7defd6ffd4d67e3972e184c5e77f08ead97b1296dd01d0b0bed51bd63";

    internal const string NetworkRequiredMessage = "İnternet bağlantısı gerekli — lisans doğrulaması sunucu üzerinden yapılıyor.";

    /// <summary>
    /// Null until HomeDirectory is first read, which then fills it with GetDefaultHomeDirectory's
    /// result.
    /// </summary>
    private static string? homeDirectory;

    /// <summary>
    /// Filled by the first GetDeviceId call and never reset, so later registry or host-name changes
    /// have no effect within the process.
    /// </summary>
    private static string? deviceId;

    /// <summary>
    /// ParseToken decodes this value as a Base64 DER public key, so whatever the setter stores
    /// becomes the key every envelope is checked against.
    /// </summary>
    private static string apiBaseUrl = StringTable.CachedString1559();

    /// <summary>
    /// Pooled connections older than this are not reused, so long-running processes open fresh
    /// connections every two minutes.
    /// </summary>
    private static readonly TimeSpan ConnectionLifetime = TimeSpan.FromMinutes(2);

    /// <summary>
    /// Guards reads and swaps of httpClient so GetHttpClient never sees a half-finished
    /// ResetHttpClient.
    /// </summary>
    private static readonly object HttpLock = new object();

    /// <summary>
    /// Built once during type initialization; ResetHttpClient is the only place that replaces it.
    /// </summary>
    private static HttpClient httpClient = CreateHttpClient();

    /// <summary>
    /// Written by PostJson: cleared when any HTTP response arrives, set to a short reason on
    /// failures.
    /// </summary>
    private static string lastError = StringTable.GetString18();

    public static string ApiBaseUrl
    {
        get => apiBaseUrl;
        // No validation here; an unusable value only shows up when ParseToken returns its
        // configuration error code.
        set => apiBaseUrl = value;
    }

    internal static string LastError
    {
        get => lastError;
        private set => lastError = value;
    }

    public static string HomeDirectory
    {
        get => homeDirectory ??= GetDefaultHomeDirectory();
        // Assigning null makes the next read recompute the default.
        set => homeDirectory = value;
    }

    /// <summary>
    /// Builds the shared client: a proxy resolution failure degrades to null rather than aborting,
    /// connects are capped at 5 seconds and the whole request at HttpTimeoutSeconds (6), slightly
    /// longer than the connect limit.
    /// </summary>
    private static HttpClient CreateHttpClient()
    {
        IWebProxy? proxy = null;
        try
        {
            proxy = ResolveProxy();
        }
        catch (Exception)
        {
            proxy = null;
        }

        SocketsHttpHandler handler = new SocketsHttpHandler
        {
            PooledConnectionLifetime = ConnectionLifetime,
            ConnectTimeout = TimeSpan.FromSeconds(5),

            UseProxy = true,
        };
        try
        {
            // Any exception from assigning the proxy is swallowed and the handler keeps whatever
            // proxy setting it already had.
            handler.Proxy = proxy;
        }
        catch (Exception)
        {
        }

        return new HttpClient(handler)
        {
            Timeout = TimeSpan.FromSeconds(HttpTimeoutSeconds)
        };
    }

    /// <summary>Doğrulamalarda kullanılacak istemci (iş parçacıkları arasında paylaşılır).</summary>
    private static HttpClient GetHttpClient()
    {
        lock (HttpLock)
        {
            return httpClient;
        }
    }

    /// <summary>İstemciyi yeniden kurar; eski istemci kapatılır.</summary>
    internal static void ResetHttpClient()
    {
        // The new client is created under the lock but the old one is disposed after the lock is
        // released, so disposal never holds up GetHttpClient callers.
        try
        {
            HttpClient previous;
            lock (HttpLock)
            {
                previous = httpClient;
                httpClient = CreateHttpClient();
            }

            try
            {
                previous.Dispose();
            }
            catch (Exception)
            {
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Prefers the runtime's default proxy when it does not bypass the default server address;
    /// otherwise, only on non-Windows systems, falls back to reading system proxy settings through
    /// an external command. Windows with no usable default proxy ends with null.
    /// </summary>
    private static IWebProxy? ResolveProxy()
    {
        try
        {
            IWebProxy? proxy = HttpClient.DefaultProxy;
            if (proxy != null)
            {
                try
                {
                    // The check targets the same StringTable address GetServerOverride returns by
                    // default, so the proxy is kept only if it would actually be used for that
                    // server.
                    if (!proxy.IsBypassed(new Uri(StringTable.CachedString1480())))
                    {
                        return proxy;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        catch (Exception)
        {
        }

        if (!OperatingSystem.IsWindows())
        {
            try
            {
                return ReadSystemProxy();
            }
            catch (Exception)
            {
            }
        }

        return null;
    }

    /// <summary>
    /// Runs an external command whose name and arguments come from StringTable, parses its "key:
    /// value" output lines and builds a proxy from the HTTPS settings if they are complete,
    /// otherwise from the HTTP settings; every failure path returns null.
    /// </summary>
    private static IWebProxy? ReadSystemProxy()
    {
        string? host = null;
        int port = 0;
        try
        {
            using Process process = new Process();
            process.StartInfo.FileName = StringTable.CachedString1481();
            process.StartInfo.Arguments = StringTable.CachedString1482();
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            if (!process.Start())
            {
                return null;
            }

            // Waits at most two seconds; a command that hangs is killed and no proxy is used.
            if (!process.WaitForExit(2000))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception)
                {
                }

                return null;
            }

            string output = process.StandardOutput.ReadToEnd();
            string? httpHost = null;
            string? httpsHost = null;
            int httpPort = 0;
            int httpsPort = 0;
            bool httpEnabled = false;
            bool httpsEnabled = false;
            // Splitting on '\n' and trimming each line also removes a trailing '\r', so CRLF
            // output parses the same way.
            foreach (string line in output.Split('\n'))
            {
                string trimmed = line.Trim();
                int colon = trimmed.IndexOf(':');
                // Lines without a colon carry no setting and are ignored.
                if (colon < 0)
                {
                    continue;
                }

                string key = trimmed.Substring(0, colon).Trim();
                string value = trimmed.Substring(colon + 1).Trim();
                if (key == StringTable.CachedString1483())
                {
                    // The enabled flag is true only when the value equals the StringTable "on"
                    // text exactly; anything else, including a missing line, leaves it false.
                    httpEnabled = value == StringTable.GetString161();
                }
                else if (key == StringTable.CachedString1484())
                {
                    httpHost = value;
                }
                else if (key == StringTable.CachedString1485())
                {
                    // A value that is not an integer leaves the port at 0, which later
                    // disqualifies that protocol.
                    int.TryParse(value, out httpPort);
                }
                else if (key == StringTable.CachedString1486())
                {
                    httpsEnabled = value == StringTable.GetString161();
                }
                else if (key == StringTable.CachedString1487())
                {
                    httpsHost = value;
                }
                else if (key == StringTable.CachedString1488())
                {
                    int.TryParse(value, out httpsPort);
                }
            }

            // HTTPS wins whenever it is enabled with a nonempty host and a positive port; HTTP is
            // used only if HTTPS fails any of those three tests.
            if (httpsEnabled && (httpsHost?.Length ?? 0) > 0 && httpsPort > 0)
            {
                host = httpsHost;
                port = httpsPort;
            }
            else if (httpEnabled && (httpHost?.Length ?? 0) > 0 && httpPort > 0)
            {
                host = httpHost;
                port = httpPort;
            }
        }
        catch (Exception)
        {
            return null;
        }

        if (host == null || port <= 0)
        {
            return null;
        }

        try
        {
            // BypassProxyOnLocal keeps local addresses off the proxy.
            return new WebProxy(host, port)
            {
                BypassProxyOnLocal = true
            };
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// An environment variable (name from StringTable) overrides the home directory unless it is
    /// blank or whitespace; otherwise the user profile folder is used.
    /// </summary>
    private static string GetDefaultHomeDirectory()
    {
        string? overridePath = Environment.GetEnvironmentVariable(StringTable.CachedString1489());
        if (!string.IsNullOrWhiteSpace(overridePath))
        {
            return overridePath;
        }

        return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
    }

    public static bool HasEndpoint()
    {
        // GetServerOverride returns null only when its environment variable is set but blank or
        // lacks an accepted scheme, so an unset variable still counts as having an endpoint.
        return GetServerOverride() != null;
    }

    /// <summary>UTC epoch saniyesi (ondalıklı)</summary>
    private static double GetNowSeconds()
    {
        // Millisecond precision is kept as a fraction: 1500 ms since the epoch becomes 1.5.
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
    }

    /// <summary>Kodu karşılaştırmaya uygun sade biçime getirir: yalnızca harf ve rakam, büyük harf.</summary>
    private static string NormalizeCode(string? kod)
    {
        // Non-ASCII letters and digits and all punctuation are dropped, so "ab-12 cd" becomes
        // "AB12CD"; null input is replaced by the StringTable default text before filtering.
        StringBuilder sb = new StringBuilder();
        string text = kod ?? StringTable.GetString18();
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (char.IsAsciiLetterOrDigit(ch))
            {
                sb.Append(char.ToUpperInvariant(ch));
            }
        }

        return sb.ToString();
    }

    /// <summary>Epoch saniyesini okunur yereldeki tarih+saat metnine çevirir.</summary>
    internal static string FormatUnixTime(double eg)
    {
        // The fractional part is truncated before conversion, then the local time zone is applied;
        // the pattern comes from StringTable and invariant culture keeps the output independent of
        // the user's locale.
        DateTimeOffset dt = DateTimeOffset.FromUnixTimeSeconds((long)eg).
        ToLocalTime();
        return dt.ToString(StringTable.GetCachedString792(), CultureInfo.InvariantCulture);
    }

    /// <summary>bool, long, int, double ya da sayı içeren dizeyi tam sayıya çevirir; diğerleri 0.</summary>
    internal static long ConvertToLong(object? value)
    {
        // Doubles are truncated toward zero (2.9 gives 2, -2.9 gives -2); a string must be a plain
        // integer, so "3.5" gives 0 here although ConvertToDouble would read it.
        return value switch
        {
            bool b => b ? 1L : 0L,
            long l2 => l2,
            int s => s,
            double d => (long)d,
            string str when long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out long result) => result,
            _ => 0L
        };
    }

    /// <summary>bool, long, int, double ya da sayı içeren dizeyi ondalıklı sayıya çevirir; diğerleri 0.</summary>
    internal static double ConvertToDouble(object? value)
    {
        // Strings accept exponents and decimals, so "1e3" gives 1000 and "3.5" gives 3.5; anything
        // unparseable, including null, gives 0.
        return value switch
        {
            bool b => b ? (double)1 : (double)0,
            long l2 => l2,
            int s => s,
            double d => d,
            string str when double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) => result,
            _ => 0.0
        };
    }

    /// <summary>
    /// Null and objects whose ToString returns null both fall back to the StringTable default text.
    /// </summary>
    internal static string ToSafeString(object? deger) => (deger != null ? deger.ToString() : null) ?? StringTable.GetString18();

    /// <summary>İki epoch saniyesi arasındaki yerel takvim günü farkı (negatifse 0).</summary>
    internal static long DaysBetween(long laterSeconds, long earlierSeconds)
    {
        // Compares local calendar dates rather than 24-hour spans: 23:00 on one day and 01:00 on
        // the next count as 1 day, while two times on the same date count as 0.
        DateTime su = DateTimeOffset.FromUnixTimeSeconds(laterSeconds).LocalDateTime.Date;
        DateTime bas = DateTimeOffset.FromUnixTimeSeconds(earlierSeconds).LocalDateTime.Date;
        int d = (su - bas).Days;
        return d > 0 ? (long)d : 0L;
    }

    /// <summary>
    /// Strings count only if they parse as integers, so "12.5" is rejected here even though
    /// ConvertToDouble could read it; ParseToken relies on this for the start and end fields.
    /// </summary>
    private static bool IsNumeric(object? value)
    {
        if (value is long or int or double or bool)
        {
            return true;
        }

        return value is string str && long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
    }

    /// <summary>
    /// Strings and bools never match, while a double 1.0 equals 1; ParseToken uses this to require
    /// the format version to be numerically 1.
    /// </summary>
    private static bool NumberEquals(object? value, long expected)
    {
        return value switch
        {
            long number => number == expected,
            int number => number == expected,
            double number => number == expected,
            _ => false
        };
    }

    internal static bool IsTruthy(object? value)
    {
        // A string is true only when it equals one of three StringTable values; it never falls
        // through to numeric conversion, so a string such as "5" is false unless it matches one of
        // them.
        return value switch
        {
            bool b => b,
            string str => str == StringTable.GetString530() || str == StringTable.CachedString1490() || str == StringTable.GetString161(),
            _ => ConvertToLong(value) != 0
        };
    }

    /// <summary>Cihazın kararlı kimlik dizesi.</summary>
    public static string GetMachineIdentity()
    {
        // Windows reads a value from a LocalMachine registry key; macOS tries two external
        // commands with regex extraction; any other platform, and any failure above, falls back to
        // the lower-cased host name. Each source gets its own prefix so ids from different sources
        // cannot collide.
        if (OperatingSystem.IsWindows())
        {
            try
            {
                using RegistryKey? key = Registry.LocalMachine.OpenSubKey(StringTable.CachedString1491());
                string? guid = key?.GetValue(StringTable.CachedString1492())?.ToString();
                if (!string.IsNullOrEmpty(guid))
                {
                    return StringTable.CachedString1493() + guid;
                }
            }
            catch (Exception)
            {
            }
        }
        else if (OperatingSystem.IsMacOS())
        {
            string? id = MatchFirstGroup(RunCommand(StringTable.CachedString1494(), StringTable.CachedString1495(), 8), StringTable.CachedString1496());
            if (id != null)
            {
                return StringTable.CachedString1497() + id;
            }

            // The second macOS command is given 15 seconds instead of 8.
            id = MatchFirstGroup(RunCommand(StringTable.CachedString1498(), StringTable.CachedString1499(), 15), StringTable.CachedString1500());
            if (id != null)
            {
                return StringTable.CachedString1497() + id;
            }
        }

        return StringTable.CachedString1501() + Dns.GetHostName().ToLowerInvariant();
    }

    /// <summary>
    /// Starts the process without a shell and returns its standard output, or null if it cannot
    /// start, throws, or is still running after the timeout.
    /// </summary>
    private static string? RunCommand(string fileName, string arguments, int timeoutSeconds)
    {
        try
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            using Process? process = Process.Start(startInfo);
            if (process == null)
            {
                return null;
            }

            // ReadToEnd blocks until the process closes its output, so the timeout below only
            // bounds the wait that follows the read.
            string output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(timeoutSeconds * 1000))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception)
                {
                }

                return null;
            }

            return output;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>Metni <paramref name="oruntu"/> ile eşler; ilk yakalama grubunu ya da <c>null</c> döndürür.</summary>
    private static string? MatchFirstGroup(string? text, string oruntu)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        try
        {
            // An invalid pattern or a regex failure ends in the catch and yields null, as does a
            // match without a capturing group.
            Match match = Regex.Match(text, oruntu);
            return match.Success && match.Groups.Count > 1 ? match.Groups[1].Value : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>Cihaz kimliğinin SHA-256 özetinin ilk 16 onaltılık karakteri.</summary>
    public static string GetDeviceId()
    {
        if (deviceId != null)
        {
            return deviceId;
        }

        string identity = GetMachineIdentity();
        // Convert.ToHexString yields uppercase hex; keeping 16 characters uses the first 8 bytes
        // of the digest. Concurrent first calls may each compute it, but they produce the same
        // string.
        deviceId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(identity))).Substring(0, 16);
        return deviceId;
    }

    /// <summary>Cihaz kimliğini dörder karakterlik gruplar halinde gösterir.</summary>
    public static string GetFormattedDeviceId()
    {
        string fingerprint = GetDeviceId();
        // Splits the 16 characters into four groups of four joined by a StringTable separator,
        // e.g. "0123456789ABCDEF" gives "0123", "4567", "89AB", "CDEF".
        return string.Join(StringTable.StringAt1348(), Enumerable.Range(0, 4).Select(i => fingerprint.Substring(i * 4, 4)));
    }

    /// <summary>
    /// Ham lisans metninden UYL1 zarfını ayıklar: önce satır başındaki zarflar, sonra
    /// boşlukları atılmış metindeki ilk zarf aday olarak alınır.
    /// </summary>
    public static string? ExtractLicenseToken(string? text)
    {
        // Candidates from individual lines come first, so a token sitting alone on a line beats
        // one found in the joined text.
        List<string> candidates = new List<string>();
        foreach (string line in (text ?? StringTable.GetString18()).Split('\n'))
        {
            string trimmed = line.Trim();
            if (trimmed.StartsWith(StringTable.CachedString1502(), StringComparison.Ordinal))
            {
                candidates.Add(ReadToken(trimmed, 0));
            }
        }

        // A null separator array splits on whitespace, so this removes every space and line break
        // and rejoins a token that was wrapped across lines.
        string joined = string.Concat((text ?? StringTable.GetString18()).Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));
        int index = joined.IndexOf(StringTable.CachedString1502(), StringComparison.Ordinal);
        if (index >= 0)
        {
            candidates.Add(ReadToken(joined, index));
        }

        foreach (string candidate in candidates)
        {
            // The first candidate with at least two dots and more than 60 characters is preferred;
            // if none qualifies, the first candidate of any shape is returned so ParseToken can
            // report why it is malformed.
            if (candidate.Count(ch => ch == '.') >= 2 && candidate.Length > 60)
            {
                return candidate;
            }
        }

        if (candidates.Count <= 0)
        {
            return null;
        }

        return candidates[0];
    }

    /// <summary>
    /// Reads prefix, a run of base64url characters, a dot and a second run, and stops at the first
    /// other character, so trailing quotes or text are cut off: "&lt;prefix&gt;abc.def\"" gives
    /// "&lt;prefix&gt;abc.def". If any part is missing, the whole remainder from start is returned
    /// unchanged.
    /// </summary>
    private static string ReadToken(string text, int start)
    {
        string prefix = StringTable.CachedString1502();
        int position = start;
        if (position + prefix.Length > text.Length || string.CompareOrdinal(text, position, prefix, 0, prefix.Length) != 0)
        {
            return text.Substring(start);
        }

        position += prefix.Length;
        int payloadStart = position;
        while (position < text.Length && (char.IsAsciiLetterOrDigit(text[position]) || text[position] == '-' || text[position] == '_'))
        {
            position += 1;
        }

        // Rejects an empty payload run, text that ends after the payload, or a payload followed by
        // something other than a dot.
        if (position == payloadStart || position >= text.Length || text[position] != '.')
        {
            return text.Substring(start);
        }

        position += 1;
        int signatureStart = position;
        while (position < text.Length && (char.IsAsciiLetterOrDigit(text[position]) || text[position] == '-' || text[position] == '_'))
        {
            position += 1;
        }

        if (position == signatureStart)
        {
            return text.Substring(start);
        }

        return text.Substring(start, position - start);
    }

    /// <summary>Ayrıştırma hata kodunu kullanıcıya gösterilecek metne çevirir.</summary>
    private static string DescribeError(string? hata)
    {
        // Maps the three ParseToken format, content and signature codes and the configuration code
        // to user messages; any other code, including null, gets the generic message.
        string message;
        if (hata == StringTable.CachedString1503())
        {
            message = StringTable.CachedString1506();
        }
        else if (hata == StringTable.CachedString1504())
        {
            message = StringTable.CachedString1507();
        }
        else if (hata == StringTable.CachedString1505())
        {
            message = StringTable.CachedString1508();
        }
        else if (hata == StringTable.GetString17())
        {
            message = StringTable.CachedString1509();
        }
        else
        {
            message = StringTable.CachedString1510();
        }

        return message;
    }

    /// <summary>
    /// Lisans zarfını doğrular ve içindeki payload'ı döndürür; başarısızlıkta payload
    /// <c>null</c>, ikinci değer hata kodudur.
    /// </summary>
    public static ValueTuple<Dictionary<string, object?>?, string?> ParseToken(string? token)
    {
        // The checks run from cheap to expensive: prefix, shape, Base64 decoding, key loading and
        // signature, and only then JSON parsing, so the deserializer only ever sees signed bytes.
        string trimmed = (token ?? StringTable.GetString18()).Trim();
        if (!trimmed.StartsWith(StringTable.CachedString1502(), StringComparison.Ordinal))
        {
            return (null, StringTable.CachedString1503());
        }

        string[] parts = trimmed.Substring(StringTable.CachedString1502().Length).Split('.');
        // "a.b.c" yields three parts and is rejected; "a." yields two parts with an empty
        // signature, which decodes to zero bytes and later fails the signature length check.
        if (parts.Length != 2)
        {
            return (null, StringTable.CachedString1503());
        }

        byte[] payloadBytes, signature;
        try
        {
            payloadBytes = DecodeBase64Url(parts[0]);
            signature = DecodeBase64Url(parts[1]);
        }
        catch (Exception)
        {
            return (null, StringTable.CachedString1503());
        }

        if (string.IsNullOrWhiteSpace(ApiBaseUrl))
        {
            return (null, StringTable.GetString17());
        }

        byte[] publicKey;
        try
        {
            // The key is read from ApiBaseUrl, decoded from Base64 and checked for the exact DER
            // layout; any failure is reported as the configuration code rather than a token error.
            publicKey = ExtractRawPublicKey(Convert.FromBase64String(ApiBaseUrl.Trim()));
        }
        catch (Exception)
        {
            return (null, StringTable.GetString17());
        }

        if (!VerifySignature(payloadBytes, signature, publicKey))
        {
            return (null, StringTable.CachedString1505());
        }

        Dictionary<string, object?>? payload;
        try
        {
            payload = JsonCodec.Deserialize(Encoding.UTF8.GetString(payloadBytes));
        }
        catch (Exception)
        {
            return (null, StringTable.CachedString1504());
        }

        if (payload == null)
        {
            return (null, StringTable.CachedString1504());
        }

        // The format version must be numerically 1; a string "1" or a missing field is rejected as
        // a format error.
        if (!NumberEquals(payload.GetValueOrDefault(StringTable.StringAt1343()), 1L))
        {
            return (null, StringTable.CachedString1503());
        }

        // All four fields must be present, although only the device list and the two time fields
        // are type-checked below.
        foreach (string key in new string[] { StringTable.GetCachedString767(), StringTable.StringAt1292(), StringTable.GetCachedString791(), StringTable.StringAt1344() })
        {
            if (!payload.ContainsKey(key))
            {
                return (null, StringTable.CachedString1503());
            }
        }

        if (!(payload[StringTable.StringAt1344()] is List<object?>))
        {
            return (null, StringTable.CachedString1503());
        }

        // Start and end must be numbers or integer strings; a decimal string such as "12.5" fails
        // here.
        if (!IsNumeric(payload[StringTable.StringAt1292()]) || !IsNumeric(payload[StringTable.GetCachedString791()]))
        {
            return (null, StringTable.CachedString1503());
        }

        long start = (long)Math.Truncate(ConvertToDouble(payload[StringTable.StringAt1292()]));
        long end = (long)Math.Truncate(ConvertToDouble(payload[StringTable.GetCachedString791()]));
        // A zero-length or reversed validity window is rejected; equal start and end also fail.
        if (end <= start)
        {
            return (null, StringTable.CachedString1503());
        }

        // The truncated values are written back so later readers always find longs, even when the
        // JSON held doubles or strings.
        payload[StringTable.StringAt1292()] = start;
        payload[StringTable.GetCachedString791()] = end;
        return (payload, null);
    }

    private static byte[] DecodeBase64Url(string text)
    {
        // Converts the URL-safe alphabet back to standard Base64 and pads to a multiple of 4:
        // length 10 gets (4 - 2) % 4 = 2 '=' signs, length 12 gets none. A length of 9 gets three,
        // which FromBase64String rejects with an exception that ParseToken catches.
        string base64 = text.Replace('-', '+').Replace('_', '/');
        base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
        return Convert.FromBase64String(base64);
    }

    /// <summary>Ed25519 SPKI DER'ından 32 baytlık ham genel anahtarı çıkarır.</summary>
    private static byte[] ExtractRawPublicKey(byte[] der)
    {
        byte[] prefix = new byte[] { 48, 42, 48, 5, 6, 3, 43, 101, 112, 3, 33, 0 };
        // The input must be exactly the 12-byte fixed header plus 32 key bytes, 44 bytes in all,
        // and the header is compared byte by byte.
        if (der.Length != prefix.Length + 32)
        {
            throw new FormatException(StringTable.CachedString1511());
        }

        for (int i = 0; i < prefix.Length; i++)
        {
            if (der[i] != prefix[i])
            {
                throw new FormatException(StringTable.CachedString1512());
            }
        }

        return der.AsSpan(prefix.Length).ToArray();
    }

    private static bool VerifySignature(byte[] payload, byte[] signature, byte[] publicKey)
    {
        // Wrong lengths return false before Bouncy Castle is touched; exceptions from malformed
        // key bytes also become false.
        if (signature.Length != 64 || publicKey.Length != 32)
        {
            return false;
        }

        try
        {
            var verifier = new Ed25519Signer();
            verifier.Init(false, new Ed25519PublicKeyParameters(publicKey, 0));
            verifier.BlockUpdate(payload, 0, payload.Length);
            return verifier.VerifySignature(signature);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>Lisans kaydının tutulduğu dosya yolları (platforma göre).</summary>
    public static IReadOnlyList<string> GetLicenseFilePaths()
    {
        // The home-directory path is always first; a second path is added on macOS, on Windows
        // only when the local application data variable is set, and on other systems under the
        // home directory, so the list holds one or two paths.
        string home = HomeDirectory;
        List<string> paths = new List<string>
        {
            Path.Combine(home, StringTable.GetString328(), StringTable.CachedString1513())
        };
        if (OperatingSystem.IsMacOS())
        {
            paths.Add(Path.Combine(home, StringTable.CachedString1514(), StringTable.CachedString1515(), StringTable.CachedString1516(), StringTable.CachedString1513()));
        }
        else if (OperatingSystem.IsWindows())
        {
            string? localAppData = Environment.GetEnvironmentVariable(StringTable.CachedString1517());
            if (!string.IsNullOrEmpty(localAppData))
            {
                paths.Add(Path.Combine(localAppData, StringTable.CachedString1516(), StringTable.CachedString1513()));
            }
        }
        else
        {
            paths.Add(Path.Combine(home, StringTable.CachedString1518(), StringTable.GetString663(), StringTable.CachedString1519(), StringTable.CachedString1513()));
        }

        return paths;
    }

    /// <summary>Kaydın imza alanı dışındaki tüm alanları üzerinden HMAC-SHA256 hesaplar.</summary>
    private static string ComputeSignature(Dictionary<string, object?> kayit)
    {
        // The stored signature field is left out of the hashed data, so a record can be verified
        // by recomputing over everything else.
        Dictionary<string, object?> unsigned = new Dictionary<string, object?>();
        foreach (KeyValuePair<string, object?> entry in kayit)
        {
            (string key, object? value) = entry;
            if (key != StringTable.CachedString1520())
            {
                unsigned[key] = value;
            }
        }

        // Canonical serialization keeps the digest stable regardless of key order; the HMAC key
        // comes from StringTable and the result is lowercase hex.
        string json = JsonCodec.SerializeCanonical(unsigned);
        return Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(StringTable.CachedString1521()), Encoding.UTF8.GetBytes(json)));
    }

    /// <summary>Ham metni kayda çevirir; bozuk ya da imzası tutmayan kayıtta <c>null</c>.</summary>
    private static Dictionary<string, object?>? ReadRecord(string json)
    {
        Dictionary<string, object?>? record;
        try
        {
            record = JsonCodec.Deserialize(json);
        }
        catch (Exception)
        {
            return null;
        }

        if (record == null)
        {
            return null;
        }

        // Any record whose stored signature differs from the recomputed one is dropped, so a
        // hand-edited file is treated as absent rather than as an error.
        string expected = ComputeSignature(record);
        if (!ConstantTimeEquals(ToSafeString(record.GetValueOrDefault(StringTable.CachedString1520())), expected))
        {
            return null;
        }

        return record;
    }

    /// <summary>Sabit zamanlı dize karşılaştırması.</summary>
    private static bool ConstantTimeEquals(string left, string right)
    {
        byte[] leftBytes = Encoding.UTF8.GetBytes(left);
        byte[] rightBytes = Encoding.UTF8.GetBytes(right);
        if (leftBytes.Length != rightBytes.Length)
        {
            return false;
        }

        return CryptographicOperations.FixedTimeEquals(leftBytes, rightBytes);
    }

    /// <summary>
    /// Dosyalardaki ve registry'deki geçerli kayıtlar arasından en son denetlenen kaydı döndürür;
    /// en büyük görülme zamanı tüm kayıtlardan alınır.
    /// </summary>
    public static Dictionary<string, object?>? LoadLicenseRecord()
    {
        // Unreadable or missing files are skipped individually, so one bad path never hides a good
        // record at another.
        List<Dictionary<string, object?>> records = new List<Dictionary<string, object?>>();
        foreach (string path in GetLicenseFilePaths())
        {
            try
            {
                Dictionary<string, object?>? record = ReadRecord(File.ReadAllText(path, Encoding.UTF8));
                if (record != null)
                {
                    records.Add(record);
                }
            }
            catch (Exception)
            {
            }
        }

        string? registryValue = ReadRegistry();
        if (registryValue != null)
        {
            Dictionary<string, object?>? record = ReadRecord(registryValue);
            if (record != null)
            {
                records.Add(record);
            }
        }

        if (records.Count == 0)
        {
            return null;
        }

        // Records holding a nonempty token are preferred; only if none has one are the others
        // considered.
        List<Dictionary<string, object?>> withToken = records.Where(r => r.GetValueOrDefault(StringTable.CachedString1525()) is string { Length: > 0 }).ToList();
        List<Dictionary<string, object?>> candidates = withToken.Count > 0 ? withToken : records;
        double maxCheckTime = candidates.Max(r => ConvertToDouble(r.GetValueOrDefault(StringTable.CachedString1545())));
        // The candidate with the largest check-time field wins, and on a tie the first in
        // file-then-registry order; it is copied so changes by callers do not affect the list.
        Dictionary<string, object?> result = candidates.First(r => ConvertToDouble(r.GetValueOrDefault(StringTable.CachedString1545())) == maxCheckTime).ToDictionary(kv => kv.Key, kv => kv.Value);
        // The last-seen time is the maximum over all valid records, not just the winner: with a
        // file at 100 and the registry at 250 the result carries 250, so rolling back one copy
        // does not lower it.
        result[StringTable.CachedString1522()] = records.Max(r => ConvertToDouble(r.GetValueOrDefault(StringTable.CachedString1522())));
        return result;
    }

    /// <summary>Kaydı imzalayıp tüm dosya yollarına ve Windows'ta registry'ye yazar.</summary>
    public static void SaveLicense(Dictionary<string, object?> kayit)
    {
        // Builds a copy without any existing signature field, so the caller's dictionary is not
        // modified and a stale signature is never hashed.
        Dictionary<string, object?> signedRecord = new Dictionary<string, object?>();
        foreach (KeyValuePair<string, object?> entry in kayit)
        {
            (string key, object? value) = entry;
            if (key != StringTable.CachedString1520())
            {
                signedRecord[key] = value;
            }
        }

        signedRecord[StringTable.CachedString1520()] = ComputeSignature(signedRecord);
        string json = JsonCodec.Serialize(signedRecord);
        // Files are written as UTF-8 without a byte order mark.
        UTF8Encoding encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false);
        foreach (string path in GetLicenseFilePaths())
        {
            try
            {
                // Each path gets its directory created first; a failure at one path is swallowed
                // and the others are still written.
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                File.WriteAllText(path, json, encoding);
            }
            catch (Exception)
            {
            }
        }

        WriteRegistry(json);
    }

    private static void WriteRegistry(string json)
    {
        if (!OperatingSystem.IsWindows())
        {
            return;
        }

        // Writing under LocalMachine usually needs elevated rights; failures are swallowed, so the
        // files can end up holding a newer record than the registry.
        try
        {
            using RegistryKey? key = Registry.LocalMachine.CreateSubKey(StringTable.CachedString1523());
            key?.SetValue(StringTable.GetString358(), json, RegistryValueKind.String);
        }
        catch (Exception)
        {
        }
    }

    private static string? ReadRegistry()
    {
        if (!OperatingSystem.IsWindows())
        {
            return null;
        }

        try
        {
            using RegistryKey? key = Registry.LocalMachine.OpenSubKey(StringTable.CachedString1523());
            return key?.GetValue(StringTable.GetString358())?.ToString();
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static Dictionary<string, object?> CheckLicense()
    {
        try
        {
            // A logged-in account session takes precedence and its refresh result is returned
            // without looking at any local license.
            if (AccountSession.IsLoggedIn())
            {
                return AccountSession.RefreshSession();
            }

            Dictionary<string, object?> local = CheckLocalLicense();
            // Without a usable endpoint the local result is final.
            if (!HasEndpoint())
            {
                return local;
            }

            return CheckOnline(local);
        }
        catch (Exception ex)
        {
            // Any exception becomes a dictionary with the "no license" status and the exception
            // message, so callers always get a status and a message.
            return new Dictionary<string, object?>
            {
                [StringTable.GetString174()] = StringTable.GetString284(),
                [StringTable.GetCachedString765()] = StringTable.CachedString1524() + ex.Message
            };
        }
    }

    public static bool IsLicenseValid()
    {
        try
        {
            // Uses only the local check and never contacts the server, but CheckLocalLicense can
            // still rewrite the stored record as a side effect.
            return ToSafeString(CheckLocalLicense().GetValueOrDefault(StringTable.GetString174())) == StringTable.GetCachedString788();
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Reloads the stored record and re-verifies its token, then checks in order: device list,
    /// clock rollback, start date and end date; on success it refreshes the stored timestamps and
    /// returns plan, limit and remaining days. Each failure returns a dictionary with its own
    /// status code.
    /// </summary>
    private static Dictionary<string, object?> CheckLocalLicense()
    {
        Dictionary<string, object?>? record = LoadLicenseRecord();
        if (record == null || record.GetValueOrDefault(StringTable.CachedString1525()) is not string { Length: > 0 } token)
        {
            return new Dictionary<string, object?>
            {
                [StringTable.GetString174()] = StringTable.GetString284(),
                [StringTable.GetCachedString765()] = StringTable.CachedString1526()
            };
        }

        (Dictionary<string, object?>? payload, string? error) = ParseToken(token);
        if (payload == null)
        {
            return new Dictionary<string, object?>
            {
                [StringTable.GetString174()] = StringTable.CachedString1479(),
                [StringTable.GetCachedString765()] = DescribeError(error)
            };
        }

        if (payload[StringTable.StringAt1344()] is List<object?> devices)
        {
            List<string> allowed = devices.Select(device => NormalizeCode(ToSafeString(device))).ToList();
            // An empty device list allows every device; otherwise the normalized local id must
            // appear in it, so formatting such as dashes or lowercase in the list does not matter.
            if (allowed.Count > 0 && !allowed.Contains(NormalizeCode(GetDeviceId())))
            {
                return new Dictionary<string, object?>
                {
                    [StringTable.GetString174()] = StringTable.StringAt1344(),
                    [StringTable.GetCachedString765()] = StringTable.CachedString1527() + GetFormattedDeviceId() + StringTable.GetString142()
                };
            }
        }

        double now = GetNowSeconds();
        double lastSeen = ConvertToDouble(record.GetValueOrDefault(StringTable.CachedString1522()));
        // Detects the clock being set back: with last-seen 10000, now 9300 is below 10000 - 600
        // and fails, while 9500 passes within the tolerance.
        if (lastSeen > 0.0 && now < lastSeen - 600.0)
        {
            return new Dictionary<string, object?>
            {
                [StringTable.GetString174()] = StringTable.CachedString1528(),
                [StringTable.GetCachedString765()] = StringTable.CachedString1529()
            };
        }

        double start = ConvertToDouble(payload[StringTable.StringAt1292()]);
        double end = ConvertToDouble(payload[StringTable.GetCachedString791()]);
        // Start gets the same 600-second tolerance; the end date below gets none, so the license
        // lapses at the exact end second.
        if (now < start - 600.0)
        {
            return new Dictionary<string, object?>
            {
                [StringTable.GetString174()] = StringTable.CachedString1530(),
                [StringTable.GetCachedString765()] = StringTable.CachedString1531() + FormatUnixTime(start) + StringTable.GetString142()
            };
        }

        if (now > end)
        {
            return new Dictionary<string, object?>
            {
                [StringTable.GetString174()] = StringTable.CachedString1478(),
                [StringTable.GetCachedString765()] = StringTable.CachedString1532() + FormatUnixTime(end) + StringTable.CachedString1533()
            };
        }

        bool changed = false;
        bool noLastSeen = lastSeen <= 0.0;
        // Last-seen advances only forward and only within MaxOfflineSeconds: a jump of more than
        // 90 days past it leaves the stored value unchanged, so the next run still measures from
        // the old time.
        bool withinWindow = now >= lastSeen && now - lastSeen <= MaxOfflineSeconds;
        if ((noLastSeen || withinWindow) && now > lastSeen)
        {
            record[StringTable.CachedString1522()] = now;
            changed = true;
        }

        // This timestamp is refreshed at most once an hour; a missing value reads as 0 and is
        // always refreshed.
        if (now - ConvertToDouble(record.GetValueOrDefault(StringTable.CachedString1534())) > 3600.0)
        {
            record[StringTable.CachedString1534()] = now;
            changed = true;
        }

        // Set on every successful check but saved only when a timestamp changed, so most calls
        // within the hour avoid a disk write.
        record[StringTable.CachedString1535()] = StringTable.GetCachedString788();
        if (changed)
        {
            SaveLicense(record);
        }

        return new Dictionary<string, object?>
        {
            [StringTable.GetString174()] = StringTable.GetCachedString788(),
            [StringTable.GetCachedString765()] = StringTable.CachedString1536(),
            [StringTable.StringAt1292()] = (long)start,
            [StringTable.GetCachedString791()] = (long)end,
            [StringTable.GetCachedString767()] = ToSafeString(payload.GetValueOrDefault(StringTable.GetCachedString767())),
            [StringTable.GetCachedString768()] = payload.GetValueOrDefault(StringTable.GetCachedString768()),
            [StringTable.GetCachedString790()] = DaysBetween((long)end, (long)now)
        };
    }

    /// <summary>
    /// Returns the local result unchanged for the no-license and bad-token statuses, since those
    /// codes are the ones CheckLocalLicense uses when no record exists or the token fails to parse;
    /// other local failures such as device mismatch or expiry are still sent to the server, which
    /// can overrule them.
    /// </summary>
    private static Dictionary<string, object?> CheckOnline(Dictionary<string, object?> yerel)
    {
        string status = ToSafeString(yerel.GetValueOrDefault(StringTable.GetString174()));
        if (status == StringTable.GetString284() || status == StringTable.CachedString1479())
        {
            return yerel;
        }

        string? token = (LoadLicenseRecord() ?? new Dictionary<string, object?>()).GetValueOrDefault(StringTable.CachedString1525()) as string;
        if (token == null || token.Length == 0)
        {
            return yerel;
        }

        LicenseResult result = RequestLicenseCheck(token, GetDeviceId());
        string resultStatus = ToSafeString(result.Status);
        // An unreachable server or failed exchange replaces the local result with a distinct
        // status and the transport message, so an otherwise valid local license is not reported
        // valid here.
        if (resultStatus == StringTable.GetString11())
        {
            return new Dictionary<string, object?>
            {
                [StringTable.GetString174()] = StringTable.GetCachedString799(),
                [StringTable.GetCachedString765()] = result.Message
            };
        }

        // A server rejection is translated through MapStatusCode using the server's code carried
        // in Title.
        if (resultStatus == StringTable.CachedString1438())
        {
            return new Dictionary<string, object?>
            {
                [StringTable.GetString174()] = MapStatusCode(result.Title),
                [StringTable.GetCachedString765()] = result.Message
            };
        }

        // A local clock-rollback result survives even when the server accepts the token.
        if (status == StringTable.CachedString1528())
        {
            return yerel;
        }

        Dictionary<string, object?> data = result.Data;
        double now = GetNowSeconds();
        long end = ConvertToLong(data.GetValueOrDefault(StringTable.GetCachedString791()));
        object? remaining = data.GetValueOrDefault(StringTable.StringAt1293());
        // Remaining days come from the server when it sends them; otherwise they are computed from
        // the server's end time, and a missing or zero end gives 0 days and a null end field.
        long remainingDays = remaining != null ? ConvertToLong(remaining) : end > 0 ? DaysBetween(end, (long)now) : 0L;
        return new Dictionary<string, object?>
        {
            [StringTable.GetString174()] = StringTable.GetCachedString788(),
            [StringTable.GetCachedString765()] = StringTable.CachedString1536(),
            [StringTable.StringAt1292()] = ConvertToLong(data.GetValueOrDefault(StringTable.StringAt1292())),
            [StringTable.GetCachedString791()] = end > 0 ? (object?)end : null,
            [StringTable.GetCachedString767()] = ToSafeString(data.GetValueOrDefault(StringTable.GetCachedString767())),
            [StringTable.GetCachedString768()] = data.GetValueOrDefault(StringTable.GetCachedString768()),
            [StringTable.GetCachedString790()] = remainingDays,
            [StringTable.CachedString1537()] = IsTruthy(data.GetValueOrDefault(StringTable.CachedString1537()))
        };
    }

    /// <summary>
    /// Lisans metnini (ya da lisans dosyasının yolunu) denetleyip etkinleştirir.
    /// Başarıda (true, bilgi metni), aksi halde (false, neden).
    /// </summary>
    public static ValueTuple<bool, string> ActivateLicense(string? input)
    {
        // Accepts either the license text or a path; if the trimmed input names an existing file,
        // the file's contents replace it.
        string text = (input ?? StringTable.GetString18()).Trim();
        if (text.Length == 0)
        {
            return (false, StringTable.CachedString1538());
        }

        try
        {
            if (File.Exists(text))
            {
                text = File.ReadAllText(text, Encoding.UTF8);
            }
        }
        catch (Exception ex)
        {
            return (false, StringTable.CachedString1539() + ex.Message);
        }

        string? token = ExtractLicenseToken(text);
        if (token == null)
        {
            return (false, StringTable.CachedString1540());
        }

        (Dictionary<string, object?>? payload, string? error) = ParseToken(token);
        if (payload == null)
        {
            return (false, DescribeError(error));
        }

        double now = GetNowSeconds();
        Dictionary<string, object?>? serverData = null;
        // With an endpoint configured, activation requires the server: a transport failure or
        // rejection aborts and nothing is saved.
        if (HasEndpoint())
        {
            LicenseResult result = RequestLicenseCheck(token, GetDeviceId());
            string resultStatus = result.Status;
            if (resultStatus == StringTable.GetString11() || resultStatus == StringTable.CachedString1438())
            {
                return (false, result.Message);
            }

            serverData = result.Data;
        }

        // The local device and date checks run only when no server data exists; with a server
        // answer they are skipped and the server's values are trusted instead.
        if (serverData == null)
        {
            if (payload[StringTable.StringAt1344()] is List<object?> devices)
            {
                List<string> allowed = devices.Select(device => NormalizeCode(ToSafeString(device))).ToList();
                if (allowed.Count > 0 && !allowed.Contains(NormalizeCode(GetDeviceId())))
                {
                    return (false, StringTable.CachedString1541() + GetFormattedDeviceId());
                }
            }

            double end = ConvertToDouble(payload[StringTable.GetCachedString791()]);
            double start = ConvertToDouble(payload[StringTable.StringAt1292()]);
            // Unlike CheckLocalLicense, the end date is tested before the start date here, so an
            // already-ended license reports expiry even if its start also lies in the future.
            if (now > end)
            {
                return (false, StringTable.CachedString1542() + FormatUnixTime(end) + StringTable.GetString142());
            }

            if (now < start - 600.0)
            {
                return (false, StringTable.CachedString1543() + FormatUnixTime(start) + StringTable.CachedString1544());
            }
        }
        else
        {
            try
            {
                object? serverEnd = serverData.GetValueOrDefault(StringTable.GetCachedString791());
                if (serverEnd != null)
                {
                    // Server values overwrite the signed payload's end, plan and limit in memory;
                    // only the end and plan are then written to the saved record.
                    payload[StringTable.GetCachedString791()] = ConvertToLong(serverEnd);
                }

                object? serverPlan = serverData.GetValueOrDefault(StringTable.GetCachedString767());
                if (serverPlan != null)
                {
                    payload[StringTable.GetCachedString767()] = ToSafeString(serverPlan);
                }

                object? serverLimit = serverData.GetValueOrDefault(StringTable.GetCachedString768());
                if (serverLimit != null)
                {
                    payload[StringTable.GetCachedString768()] = ConvertToLong(serverLimit);
                }
            }
            catch (Exception)
            {
            }
        }

        // The previous record is loaded before saving so its last-seen time can be kept if it is
        // later than now, preventing activation from moving that value backwards.
        Dictionary<string, object?> previous = LoadLicenseRecord() ?? new Dictionary<string, object?>();
        long expiry = (long)ConvertToDouble(payload[StringTable.GetCachedString791()]);
        SaveLicense(new Dictionary<string, object?>
        {
            [StringTable.StringAt1343()] = 1L,
            [StringTable.CachedString1525()] = token,
            [StringTable.CachedString1545()] = now,
            [StringTable.CachedString1522()] = Math.Max(now, ConvertToDouble(previous.GetValueOrDefault(StringTable.CachedString1522()))),
            [StringTable.CachedString1534()] = now,
            [StringTable.CachedString1535()] = StringTable.GetCachedString788(),
            [StringTable.GetCachedString767()] = ToSafeString(payload.GetValueOrDefault(StringTable.GetCachedString767())),
            [StringTable.GetCachedString791()] = expiry
        });
        // Counts whole 24-hour spans, not calendar days as DaysBetween does: 3.9 days left gives
        // 3, and a past expiry gives 0.
        long daysLeft = Math.Max(0L, (long)((expiry - now) / 86400.0));
        object? limit = payload.GetValueOrDefault(StringTable.GetCachedString768());
        string limitText;
        // A missing or non-positive limit produces no limit text at all in the message.
        if (limit == null || ConvertToLong(limit) <= 0L)
        {
            limitText = StringTable.GetString18();
        }
        else
        {
            limitText = $"{StringTable.GetString626()}{ConvertToLong(limit)}{StringTable.StringAt1280()}";
        }

        string message = $"{StringTable.CachedString1546()}{FormatUnixTime(expiry)}{StringTable.GetString33()}{StringTable.GetCachedString739()}{daysLeft}{StringTable.CachedString1547()}{limitText}{StringTable.GetString654()}";
        return (true, message);
    }

    /// <summary>
    /// Posts the token and device id to the server's check path and reduces the reply to one of
    /// three statuses: success, transport failure or server rejection; Data holds the server's body
    /// except on transport failures.
    /// </summary>
    internal static LicenseResult RequestLicenseCheck(string token, string device)
    {
        ValueTuple<string, string, string, Dictionary<string, object?>, int> response = PostJson(
            GetServerUrlOrEmpty() + StringTable.CachedString1548(),
            new Dictionary<string, object?>
            {
                [StringTable.CachedString1525()] = token,
                [StringTable.StringAt1344()] = device
            },
            StringTable.CachedString1549());
        string outcome = response.Item1;
        string code = response.Item2;
        string responseMessage = response.Item3;
        Dictionary<string, object?> body = response.Item4;
        // Any non-OK outcome from PostJson is reported as a transport failure, keeping its code
        // and message.
        if (outcome != StringTable.StringAt1356())
        {
            return new LicenseResult(StringTable.GetString11(), code, responseMessage, new Dictionary<string, object?>());
        }

        // Only a JSON boolean true counts as valid; a string "true" or a number falls through to
        // the rejection path.
        if (body.GetValueOrDefault(StringTable.GetCachedString788()) is bool valid && valid)
        {
            string title = ToSafeString(body.GetValueOrDefault(StringTable.CachedString1437()));
            string message = ToSafeString(body.GetValueOrDefault(StringTable.GetCachedString765()));
            return new LicenseResult(StringTable.GetString10(), title.Length == 0 ? StringTable.GetString115() : title, message.Length == 0 ? StringTable.CachedString1536() : message, body);
        }

        string errorCode = ToSafeString(body.GetValueOrDefault(StringTable.CachedString1437()));
        string errorMessage = ToSafeString(body.GetValueOrDefault(StringTable.GetCachedString765()));
        // PostJson uses this code for HTTP errors without a JSON body, so such bodies are treated
        // as transport failures rather than server rejections.
        if (errorCode == StringTable.StringAt1349())
        {
            return new LicenseResult(StringTable.GetString11(), StringTable.StringAt1349(), errorMessage.Length == 0 ? StringTable.CachedString1550() : errorMessage, body);
        }

        return new LicenseResult(StringTable.CachedString1438(), errorCode.Length == 0 ? StringTable.CachedString1439() : errorCode, errorMessage.Length == 0 ? StringTable.CachedString1551() : errorMessage, body);
    }

    /// <summary>Ortam değişkeniyle verilen sunucu adresi; geçersizse <c>null</c>, yoksa varsayılan adres.</summary>
    public static string? GetServerOverride()
    {
        // An unset variable selects the default address; a set value is trimmed of spaces and
        // trailing slashes so appending a path never doubles a slash.
        string? value = Environment.GetEnvironmentVariable(StringTable.CachedString1552());
        if (value == null)
        {
            return StringTable.CachedString1480();
        }

        string url = value.Trim().TrimEnd('/');
        // A set but blank value returns null, which makes HasEndpoint false and turns off all
        // online checks.
        if (url.Length == 0)
        {
            return null;
        }

        // The value must start with one of two scheme prefixes, compared case-insensitively;
        // otherwise it is rejected as null.
        if (!url.StartsWith(StringTable.GetString377(), StringComparison.OrdinalIgnoreCase) && !url.StartsWith(StringTable.GetString378(), StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        // A value containing this StringTable substring is replaced by the default address instead
        // of being used.
        if (url.Contains(StringTable.CachedString1553(), StringComparison.OrdinalIgnoreCase))
        {
            return StringTable.CachedString1480();
        }

        return url;
    }

    private static string GetServerUrlOrEmpty()
    {
        // Falls back to the StringTable default text when no endpoint is usable; CheckLicense and
        // ActivateLicense check HasEndpoint before any request is made.
        return GetServerOverride() ?? StringTable.GetString18();
    }

    /// <summary>
    /// Sends one synchronous JSON POST and returns outcome, code, message, parsed body and HTTP
    /// status (0 when no response arrived). Every exception is caught, so callers only ever see the
    /// tuple.
    /// </summary>
    internal static ValueTuple<string, string, string, Dictionary<string, object?>, int> PostJson(string url, Dictionary<string, object?> govde, string fallbackMessage)
    {
        try
        {
            string json = JsonCodec.Serialize(govde);
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            StringContent content = new StringContent(json, Encoding.UTF8);
            content.Headers.ContentType = new MediaTypeHeaderValue(StringTable.CachedString1554());
            request.Content = content;
            using HttpResponseMessage response = GetHttpClient().Send(request);
            // Cleared as soon as any response arrives, before its status is inspected.
            LastError = StringTable.GetString18();
            int statusCode = (int)response.StatusCode;
            string responseText;
            try
            {
                using Stream stream = response.Content.ReadAsStream();
                using StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                responseText = reader.ReadToEnd();
            }
            catch (Exception)
            {
                responseText = StringTable.GetString18();
            }

            Dictionary<string, object?>? data;
            try
            {
                // An empty body is parsed as a fixed StringTable text instead, and a body that
                // fails to parse leaves data null.
                data = JsonCodec.Deserialize(responseText.Length == 0 ? StringTable.CachedString1555() : responseText);
            }
            catch (Exception)
            {
                data = null;
            }

            if (statusCode >= 400)
            {
                // HTTP errors that carry a JSON body are returned as a successful exchange with
                // the server's code, so RequestLicenseCheck can read the server's rejection
                // reason.
                if (data != null)
                {
                    return (StringTable.StringAt1356(), ToSafeString(data.GetValueOrDefault(StringTable.CachedString1437())), StringTable.GetString18(), data, statusCode);
                }

                LastError = StringTable.CachedString1556() + statusCode.ToString();
                string errorMessage = $"{StringTable.CachedString1436()}{statusCode}{StringTable.GetString142()}";
                return (StringTable.GetString11(), StringTable.StringAt1349(), errorMessage, new Dictionary<string, object?>(), statusCode);
            }

            // A success status with an unparseable body is a failure using the caller's fallback
            // message.
            if (data == null)
            {
                LastError = StringTable.CachedString1557();
                return (StringTable.GetString11(), StringTable.CachedString1558(), fallbackMessage, new Dictionary<string, object?>(), statusCode);
            }

            return (StringTable.StringAt1356(), ToSafeString(data.GetValueOrDefault(StringTable.CachedString1437())), StringTable.GetString18(), data, statusCode);
        }
        catch (Exception ex)
        {
            string errorType = ex.GetType().Name;
            Exception? inner = ex.InnerException;
            // Records only exception type names, e.g. an outer type and its inner type joined by a
            // separator, never the exception messages.
            LastError = errorType + (inner != null ? StringTable.GetString107() + inner.GetType().Name : StringTable.GetString18());
            return (StringTable.GetString11(), StringTable.CachedString1558(), fallbackMessage, new Dictionary<string, object?>(), 0);
        }
    }

    /// <summary>Sunucunun döndürdüğü hata kodunu yerel durum koduna eşler.</summary>
    internal static string MapStatusCode(string? code)
    {
        // Several server codes pass through unchanged, two both map to the device status, and
        // anything unrecognized, including null, becomes the same status CheckLocalLicense uses
        // for an unparseable token.
        if (code == StringTable.CachedString1461())
        {
            return StringTable.CachedString1461();
        }

        if (code == StringTable.CachedString1477())
        {
            return StringTable.CachedString1478();
        }

        if (code == StringTable.CachedString1530())
        {
            return StringTable.CachedString1530();
        }

        if (code == StringTable.CachedString1561())
        {
            return StringTable.StringAt1344();
        }

        if (code == StringTable.CachedString1562())
        {
            return StringTable.StringAt1344();
        }

        if (code == StringTable.CachedString1563())
        {
            return StringTable.GetCachedString768();
        }

        if (code == StringTable.CachedString1560())
        {
            return StringTable.CachedString1564();
        }

        return StringTable.CachedString1479();
    }

    /// <summary>
    /// Status is one of the three outcomes set in RequestLicenseCheck; Title carries the server's
    /// code on rejection, and Data is empty when no server body was received.
    /// </summary>
    internal readonly record struct LicenseResult(string Status, string Title, string Message, Dictionary<string, object?> Data);
}
