/*
 * Checks a server manifest for a newer build and downloads this platform's zip package. It
 * verifies the package, stages it under the user's update folder, and swaps it in on request.
 * FetchLatestRelease gets the API root from GetApiBaseUrl and reads the manifest keys for the
 * current OS. DownloadUpdate streams the package while hashing and counting bytes, extracts it
 * into the "paket" folder, then writes uygulama.json with the version. GetInstalledVersion and
 * GetValidInstalledVersion read that pair back, and ApplyUpdate replaces the executable (Windows)
 * or the .app bundle (macOS), starts a follow-up process and exits. The staged folder and its JSON
 * are the only shared state; BekleyenSil deletes both.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Net.Http.Json;
using System.Security.Cryptography;
using App.Resources;

namespace Licensing;

/// <summary>
/// Otomatik güncelleme: sunucudaki sürüm manifestini okur, işletim sistemine uygun paketi
/// indirir, SHA256 ve boyutla doğrular, bekleyen güncelleme olarak saklar ve istendiğinde
/// çalışan yürütülebilir dosyayı (Windows) ya da uygulama paketini (macOS) değiştirir.
/// </summary>
public static class SelfUpdater
{
    /// <summary>Test/geliştirme için API kök adresini geçersiz kılan ortam değişkeni (<c>http://127.0.0.1:8000/api</c> gibi).</summary>
    public const string ApiEnvVarName = "UZAKYARDIM_GUNCELLE_API";

    /// <summary>Varsayılan güncelleme API taban adresi.</summary>
    private const string DefaultUpdateApi = "https://updates.example/indir";

    /// <summary>İndirilen paket için 400 MB üst sınır.</summary>
    private const long MaxPackageDownloadBytes = 400L * 1024 * 1024;

    /// <summary>Manifest istekleri 30 sn zaman aşımıyla yapılır.</summary>
    private static readonly HttpClient HttpIstemci = new(new SocketsHttpHandler())
    {
        Timeout = TimeSpan.FromSeconds(30),
    };

    /// <summary>
    /// This client has no overall timeout. DownloadUpdate limits each download with its own
    /// 20-minute cancellation token instead, so large packages are not cut off by the 30-second
    /// manifest limit.
    /// </summary>
    private static readonly HttpClient IndirmeIstemci = new(new SocketsHttpHandler())
    {
        Timeout = Timeout.InfiniteTimeSpan,
    };

    /// <summary>
    /// Güncelleme denetiminin sonucu.
    /// </summary>
    public enum UpdateStatus
    {
        /// <summary>Sunucu geçerli bir sürüm bildirdi.</summary>
        Available,

        /// <summary>Manifest isteği başarısız oldu.</summary>
        RequestFailed,

        /// <summary>Manifestte sürüm ya da indirme adresi eksik.</summary>
        InvalidManifest,

        /// <summary>Güncelleme API'si yapılandırılmadı.</summary>
        NotConfigured,
    }

    /// <summary>Ortam değişkeniyle geçersiz kılınmışsa geçerli güncelleme API kökünü döndürür.</summary>
    public static string? GetApiBaseUrl()
    {
        string? ham = Environment.GetEnvironmentVariable(ApiEnvVarName);
        if (ham is null)
            return DefaultUpdateApi;
        var kok = ham.Trim().TrimEnd('/');
        if (kok.Length == 0) // boş bir değer güncelleme denetimini kapatır
            return null;
        if (!kok.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
            && !kok.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            return null;
        return kok;
    }

    /// <summary>Bu çalışan yapının sürüm metnini döndürür.</summary>
    public static string GetAppVersion()
    {
        // Only Major.Minor.Build is kept, so any Revision part is dropped. An assembly without a
        // version reports "0.0.0".
        var v = typeof(SelfUpdater).Assembly.GetName().Version;
        return v is null ? "0.0.0" : $"{v.Major}.{v.Minor}.{v.Build}";
    }

    /// <summary>
    /// Sunucu sürümü, bu yapının sürümünden büyükse <see langword="true"/> döndürür.
    /// </summary>
    public static bool IsNewerVersion(string sunucuSurumu, string simdikiSurum)
    {
        // An unparseable server version never counts as newer. An unparseable current version lets
        // any parseable server version win. Comparison is numeric per component, so "1.10.0" beats
        // "1.9.5". Undefined components compare as lower, so "1.2" is not newer than "1.2.0".
        if (!Version.TryParse(sunucuSurumu.Trim(), out var sunucu)) return false;
        if (!Version.TryParse(simdikiSurum.Trim(), out var ben)) return true;
        return sunucu > ben;
    }

    /// <summary>İndirilen güncelleme paketinin bulunduğu klasör.</summary>
    public static string GetUpdateDirectory() =>
        Path.Combine(LicenseClient.HomeDirectory, "UzakYardim", "guncelleme");

    /// <summary>
    /// These two paths, the info file holding the staged version and the extracted archive folder,
    /// are the whole pending-update state.
    /// </summary>
    private static string UygulamaBilgisi() => Path.Combine(GetUpdateDirectory(), "uygulama.json");
    private static string ArsivKlasoru() => Path.Combine(GetUpdateDirectory(), "paket");

    /// <summary>
    /// İndirilmiş ve kurulmayı bekleyen paketin sürüm metnini döndürür; paket yoksa ya da
    /// bilgi okunamazsa boş döner.
    /// </summary>
    public static string? GetInstalledVersion()
    {
        try
        {
            // The archive folder decides whether an update is pending; if it is gone, a leftover
            // info file is deleted so the two cannot disagree. Any read or parse failure,
            // including a missing info file next to an existing folder, returns null without
            // deleting anything.
            if (!Directory.Exists(ArsivKlasoru()))
            {
                BekleyenSil();
                return null;
            }
            var bilgi = JsonCodec.Deserialize(File.ReadAllText(UygulamaBilgisi()));
            var surum = LicenseClient.ToSafeString(bilgi.GetValueOrDefault("surum"));
            return surum.Length == 0 ? null : surum;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Bekleyen paket çalışan sürümden yeniyse sürümünü döndürür; değilse paketi silip boş döner.
    /// </summary>
    public static string? GetValidInstalledVersion()
    {
        var surum = GetInstalledVersion();
        if (surum is null)
            return null;
        // A staged package that is not newer than the running build, for example one already
        // applied, is removed so it is not offered again.
        if (IsNewerVersion(surum, GetAppVersion()))
            return surum;
        ResetUpdateState();
        return null;
    }

    /// <summary>
    /// Bekleyen güncelleme paketini ve bilgisini diskten siler.
    /// </summary>
    public static void ResetUpdateState()
    {
        BekleyenSil();
    }

    /// <summary>
    /// Each deletion has its own try, so a failure on the file still lets the folder be removed.
    /// All errors are swallowed, so callers cannot tell whether cleanup succeeded.
    /// </summary>
    private static void BekleyenSil()
    {
        try
        {
            File.Delete(UygulamaBilgisi());
        }
        catch (Exception)
        {
        }
        try
        {
            Directory.Delete(ArsivKlasoru(), true);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Önceki güncellemelerden kalan yedek ve geçici dosyaları temizler.
    /// </summary>
    public static void RemoveLeftoverFiles()
    {
        // Files are deleted one at a time and per-file failures, such as a locked file, are
        // ignored so one stuck file does not stop the rest. If Directory.GetFiles itself throws,
        // the outer try absorbs it.
        static void DosyalariSil(string dizin, string desen)
        {
            foreach (var dosya in Directory.GetFiles(dizin, desen))
            {
                try
                {
                    File.Delete(dosya);
                }
                catch (Exception)
                {
                }
            }
        }

        try
        {
            if (OperatingSystem.IsWindows())
            {
                var dizin = AppContext.BaseDirectory;
                // The patterns combine StringTable names with ".eski" and the StringTable suffix
                // that WindowsBekleyenKur appends to the executable path during a swap.
                foreach (var sonek in new[] { ".eski", StringTable.StringAt1387() })
                    DosyalariSil(dizin, StringTable.StringAt1388() + sonek);
                DosyalariSil(dizin, StringTable.GetString337());
                DosyalariSil(dizin, StringTable.GetString338());
            }
            else if (OperatingSystem.IsMacOS())
            {
                // On macOS the leftovers are sibling directories of the bundle. For "X.app", kokAd
                // is "X", and the candidates include "X.app.eski" plus names built from "X" and
                // StringTable suffixes. Outside a bundle nothing is done.
                var yol = Environment.ProcessPath;
                var paket = yol is null ? null : FindAppBundle(yol);
                if (paket is null)
                    return;
                var ust = Path.GetDirectoryName(paket)!;
                var ad = Path.GetFileName(paket);
                var kokAd = ad.EndsWith(".app", StringComparison.OrdinalIgnoreCase) ? ad[..^4] : ad;
                foreach (var artik in new[]
                         {
                             Path.Combine(ust, ad + ".eski"),
                             Path.Combine(ust, ad + StringTable.StringAt1387()),
                             Path.Combine(ust, kokAd + StringTable.StringAt1390()),
                             Path.Combine(ust, kokAd + StringTable.StringAt1391()),
                         })
                {
                    if (!Directory.Exists(artik))
                        continue;
                    try
                    {
                        Directory.Delete(artik, true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Sunucudaki en son sürüm bilgisini döndürür; alınamazsa boş döner.
    /// </summary>
    public static (string Surum, string Indirme, string Sha256, long Boyut)? GetLatestRelease()
    {
        // The status is discarded, so callers only see whether release data exists.
        return FetchLatestRelease().Bilgi;
    }

    /// <summary>
    /// Güncelleme API'sinden güncel sürüm bilgisini alır.
    /// </summary>
    public static (UpdateStatus Sonuc, (string Surum, string Indirme, string Sha256, long Boyut)? Bilgi) FetchLatestRelease()
    {
        var kok = GetApiBaseUrl();
        if (kok is null)
            return (UpdateStatus.NotConfigured, null);
        try
        {
            // The async calls are blocked on synchronously, and the 30-second client timeout
            // applies. Timeouts, HTTP errors and JSON parse errors all end in RequestFailed.
            using var yanit = HttpIstemci.GetAsync(kok + StringTable.StringAt1392(), HttpCompletionOption.ResponseHeadersRead)
                .GetAwaiter()
                .GetResult();
            if (!yanit.IsSuccessStatusCode)
                return (UpdateStatus.RequestFailed, null);
            var manifest = JsonCodec.Deserialize(yanit.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            // Keys are picked per platform: "macos_zip", "macos_sha256" and "macos_boyut" on
            // macOS, and the "windows_" keys on any other OS. The hash and size may be missing;
            // DownloadUpdate skips its checks for an empty hash or a non-positive size.
            var sonek = OperatingSystem.IsMacOS() ? "macos" : "windows";
            var surum = LicenseClient.ToSafeString(manifest.GetValueOrDefault("surum"));
            var indirme = ResolveDownloadUrl(LicenseClient.ToSafeString(manifest.GetValueOrDefault(sonek + "_zip")), kok);
            var sha256 = LicenseClient.ToSafeString(manifest.GetValueOrDefault(sonek + "_sha256")).Trim();
            var boyut = LicenseClient.ConvertToLong(manifest.GetValueOrDefault(sonek + "_boyut"));
            // Only the version and the download address are required.
            if (surum.Length == 0)
                return (UpdateStatus.InvalidManifest, null);
            if (indirme.Length == 0)
                return (UpdateStatus.InvalidManifest, null);
            return (UpdateStatus.Available, (surum, indirme, sha256, boyut));
        }
        catch (Exception)
        {
            return (UpdateStatus.RequestFailed, null);
        }
    }

    /// <summary>Göreli indirme adreslerini API köküne göre tam adrese çevirir.</summary>
    private static string ResolveDownloadUrl(string adres, string kok)
    {
        if (adres.Length == 0)
            return StringTable.GetString18();
        if (adres.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
            || adres.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            return adres;
        // A relative address is resolved against the root plus a StringTable suffix. Leading
        // slashes are trimmed so that, when that base ends in a slash, "/pkg.zip" is appended
        // under the base path instead of replacing it from the host root.
        return new Uri(new Uri(kok + StringTable.StringAt1083()), adres.TrimStart('/')).ToString();
    }

    /// <summary>
    /// Yeni sürüm varsa paketi indirir, doğrular, açar ve bir sonraki kurulum için işaretler.
    /// </summary>
    public static string? DownloadUpdate(Action<string>? gunluk = null)
    {
        // IsLocationValid is always true off macOS, so this refusal applies only to macOS bundles.
        if (!IsLocationValid())
        {
            gunluk?.Invoke("macOS uzak güncellemesi standart kullanıcıyla sınırlı; sistem düzeyi yükleme izin onayı olmadan bu oturumda neden başlatılmadı");
            return null;
        }

        var bilgi = GetLatestRelease();
        if (bilgi is null)
            return null;
        if (!IsNewerVersion(bilgi.Value.Surum, GetAppVersion()))
            return null;

        // Any earlier package file and staged folder are removed first, because
        // ZipFile.ExtractToDirectory without overwrite fails when target files already exist.
        var hedef = GetUpdateDirectory();
        var paket = Path.Combine(hedef, "uydu.paket");
        var arsivDizini = ArsivKlasoru();
        try
        {
            Directory.CreateDirectory(hedef);
            if (File.Exists(paket))
                File.Delete(paket);
            if (Directory.Exists(arsivDizini))
                Directory.Delete(arsivDizini, true);

            // The file is hashed and counted in the same pass that writes it, so it is never read
            // back. The 20-minute token covers both the connection and every read.
            using (var indirmeZaman = new CancellationTokenSource(TimeSpan.FromMinutes(20)))
            using (var akis = IndirmeIstemci.GetStreamAsync(bilgi.Value.Indirme, indirmeZaman.Token).GetAwaiter().GetResult())
            using (var yazma = File.Create(paket))
            using (var sha = IncrementalHash.CreateHash(HashAlgorithmName.SHA256))
            {
                var tampon = new byte[81920];
                long toplam = 0;
                int okunan;
                while ((okunan = akis.ReadAsync(tampon, indirmeZaman.Token).GetAwaiter().GetResult()) > 0)
                {
                    sha.AppendData(tampon, 0, okunan);
                    yazma.Write(tampon, 0, okunan);
                    toplam += okunan;
                    // The limit is checked after each chunk, so up to one 81920-byte buffer past
                    // 400 MB can be written before the file is deleted.
                    if (toplam > MaxPackageDownloadBytes)
                    {
                        gunluk?.Invoke("Güncelleme paketi uzaktan yükleme sınırını aştı. Sistem tepsisinden tam kurulum yükleyicisini indirebilirsiniz.");
                        // The stream is closed explicitly before File.Delete because the using
                        // would close it only after the return, and an open handle can block
                        // deletion.
                        yazma.Dispose();
                        File.Delete(paket);
                        return null;
                    }
                }
                // The digest is hex-encoded and compared case-insensitively with the manifest
                // hash; the check is skipped when the manifest gives no hash.
                if (bilgi.Value.Sha256.Length > 0
                    && !string.Equals(Convert.ToHexString(sha.GetHashAndReset()).ToLowerInvariant(), bilgi.Value.Sha256.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    gunluk?.Invoke("Güncelleme paketi bozulmuş ya da eski olabileceğinden dolayı silindi. Sunucu manifestini yenileyip sonraki denetimi bekleyin");
                    yazma.Dispose();
                    File.Delete(paket);
                    return null;
                }
                // The size is checked only when it is positive. For example, a manifest size of
                // 1048576 against 1048570 bytes read is rejected.
                if (bilgi.Value.Boyut > 0 && toplam != bilgi.Value.Boyut)
                {
                    gunluk?.Invoke("Güncelleme paketinin boyutu sunucu manifestiyle uyuşmadığı için silindi");
                    yazma.Dispose();
                    File.Delete(paket);
                    return null;
                }
            }

            // Extraction runs after the using block has closed the package file. The archive is
            // accepted if it holds a file matching a StringTable pattern or an app bundle
            // directory anywhere, whatever the current OS.
            ZipFile.ExtractToDirectory(paket, arsivDizini);
            File.Delete(paket);
            if (!Directory.EnumerateFiles(arsivDizini, StringTable.CachedString1403(), SearchOption.AllDirectories).Any()
                && !Directory.EnumerateDirectories(arsivDizini, "UzakYardim.app", SearchOption.AllDirectories).Any())
            {
                gunluk?.Invoke("Güncelleme paketi beklenen sürüm dosyalarını içermediği için silindi");
                Directory.Delete(arsivDizini, true);
                return null;
            }
            // The info file is written last, so it exists only after extraction and validation
            // succeed. It stores the version and a Unix-seconds timestamp.
            File.WriteAllText(UygulamaBilgisi(), JsonCodec.Serialize(new Dictionary<string, object>
            {
                ["surum"] = bilgi.Value.Surum,
                ["iend"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            }));
            gunluk?.Invoke("Uzaktan güncelleme yüklenmeye hazır tutuldu: " + bilgi.Value.Surum);
            return bilgi.Value.Surum;
        }
        catch (Exception ex)
        {
            // Any failure, including the 20-minute cancellation and extraction errors, is logged
            // and returns null; the next attempt clears whatever was left behind.
            gunluk?.Invoke("Güncelleme başarısız: " + ex.Message);
            return null;
        }
    }

    /// <summary>Bekleyen güncellemeyi kurar ve uygulamayı yeniden başlatır.</summary>
    public static void ApplyUpdate()
    {
        // Failures are thrown as InvalidOperationException rather than returned, so callers must
        // catch them.
        var kaynak = ArsivKlasoru();
        if (!Directory.Exists(kaynak))
            throw new InvalidOperationException("Bekleyen uzaktan güncelleme yok");

        // An unreadable version does not stop installation; only a readable version that is not
        // newer causes deletion.
        var surum = GetInstalledVersion();
        if (surum is not null)
            if (!IsNewerVersion(surum, GetAppVersion()))
            {
                ResetUpdateState();
                throw new InvalidOperationException($"Eski uzaktan güncelleme ({surum}) silindi; zaten bu sürüm çalışıyor");
            }
        if (OperatingSystem.IsWindows()) WindowsBekleyenKur(kaynak);
        else if (OperatingSystem.IsMacOS()) MacOsBekleyenKur(kaynak);
        else
            throw new InvalidOperationException("Bilinmeyen işletim sistemi için yükleyici yok");
    }

    private static void WindowsBekleyenKur(string kaynak)
    {
        // The running executable can be renamed but not overwritten. So it is moved to
        // path+".eski", and the helper from the package is moved into its place.
        const string helperFile = "UzakYardim.App.Guncelleyici.exe";
        var yol = Environment.ProcessPath
            ?? throw new InvalidOperationException("Güncelleyiciyi başlatmak için yürütülebilir dosya bulunamadı");
        var hedef = AppContext.BaseDirectory;
        var yuklenecek = Directory.EnumerateFiles(kaynak, helperFile, SearchOption.AllDirectories).FirstOrDefault()
            ?? throw new InvalidOperationException("Pakete güncelleyici yardımcı programı bulunamadı");
        var yardimciKaynakDizin = Path.GetDirectoryName(yuklenecek)!;

        // The helper is first copied beside the executable under a StringTable suffix, so the
        // final step is a rename within the same directory.
        var yeni = yol + StringTable.StringAt1387();
        File.Copy(yuklenecek, yeni, true);
        var eski = yol + ".eski";
        File.Move(yol, eski, true);
        try
        {
            File.Move(yeni, yol, true);
        }
        catch (Exception)
        {
            // If the helper could not be moved into place, the original is moved back before
            // rethrowing, so the install path is not left empty.
            try
            {
                if (!File.Exists(yol))
                    File.Move(eski, yol);
            }
            catch (Exception)
            {
            }
            throw;
        }

        // The remaining files from the helper's folder are copied next to the app, skipping the
        // helper, which is already in place. Copy failures, such as locked files, are ignored.
        foreach (var dosya in Directory.GetFiles(yardimciKaynakDizin))
        {
            var ad = Path.GetFileName(dosya);
            if (ad.Equals(helperFile, StringComparison.OrdinalIgnoreCase))
                continue;
            try
            {
                File.Copy(dosya, Path.Combine(hedef, ad), true);
            }
            catch (Exception)
            {
            }
        }
        // Staged data is deleted before exiting so the next start does not see a pending update.
        BekleyenSil();

        // A StringTable command is started with the backup path and the executable path as
        // arguments, then this process exits.
        var argumanlar = StringTable.CachedString1415() + eski + StringTable.CachedString1416() + yol + "\"";
        Process.Start(new ProcessStartInfo(StringTable.GetString411(), argumanlar)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
        });
        Environment.Exit(0);
    }

    private static void MacOsBekleyenKur(string kaynak)
    {
        var yol = Environment.ProcessPath ?? throw new InvalidOperationException("Güncelleyiciyi başlatmak için yürütülebilir dosya bulunamadı");
        var hedef = FindAppBundle(yol) ?? throw new InvalidOperationException("Kök dizin bulunamadı");

        if (!IsLocationValid())
        {
            throw new InvalidOperationException("macOS otomatik güncellemesi bu oturumda standart kullanıcıyla çalışıyordu; sistem düzeyi düzenleme tipli izin layarı olmadan olağan kullanıcıları taşınamazdı. Kurum güvenlik şifreniz için sistem tepsisindeki güncelleme uyarısına tıklayın (Finder penceresi) ve paketi açıp Aç");
        }
        var paket = Directory.EnumerateDirectories(kaynak, "UzakYardim.app", SearchOption.AllDirectories).FirstOrDefault()
            ?? throw new InvalidOperationException("Pakete macOS güncelleyici yardımcı programı bulunamadı");
        // A stale backup is removed so the move-aside step has a free target.
        var eski = hedef + ".eski";
        if (Directory.Exists(eski))
            Directory.Delete(eski, true);

        // The bundle is moved aside by an external StringTable command that is awaited. If the
        // target still exists afterwards, installation stops before anything is copied over it.
        CalistirVeBekle(StringTable.CachedString1420(), StringTable.CachedString1421() + hedef + "\" \"" + eski + "\"");
        if (Directory.Exists(hedef))
            throw new InvalidOperationException(StringTable.CachedString1422());

        try
        {
            // ditto copies the new bundle into place. On failure, the old bundle is moved back if
            // nothing is at the target, and the original error is rethrown.
            CalistirVeBekle("/usr/bin/ditto", $"\"{paket}\" \"{hedef}\"");
        }
        catch (Exception)
        {
            try
            {
                if (!Directory.Exists(hedef))
                    CalistirVeBekle(StringTable.CachedString1420(), StringTable.CachedString1421() + eski + "\" \"" + hedef + "\"");
            }
            catch (Exception)
            {
            }
            throw;
        }
        BekleyenSil();

        // The new bundle is opened with StringTable arguments, then this process exits.
        var psi = new ProcessStartInfo("/usr/bin/open")
        {
            UseShellExecute = false,
            CreateNoWindow = true,
        };
        psi.ArgumentList.Add(StringTable.CachedString1425());
        psi.ArgumentList.Add(StringTable.CachedString1426());
        psi.ArgumentList.Add(StringTable.CachedString1427());
        psi.ArgumentList.Add(hedef);
        Process.Start(psi);
        Environment.Exit(0);
    }

    internal static string? FindAppBundle(string yol)
    {
        var dizin = new DirectoryInfo(yol);
        // Up to six levels are checked, starting with the path itself. For
        // "/A/Y.app/Contents/MacOS/bin", the file path fails Exists, then MacOS and Contents fail,
        // and "Y.app" matches on the fourth step because it has Contents/Info.plist.
        for (var i = 0; i < 6 && dizin is not null; i++, dizin = dizin.Parent)
        {
            if (dizin.Exists
                && dizin.Name.EndsWith(".app", StringComparison.OrdinalIgnoreCase)
                && File.Exists(Path.Combine(dizin.FullName, "Contents", "Info.plist")))
                return dizin.FullName;
        }
        return null;
    }

    internal static bool IsLocationValid()
    {
        // Off macOS this always returns true. On macOS it returns false when the process path or
        // bundle is not found, or when the bundle path contains "/Uygulama/" or starts with
        // "/Applications/".
        if (!OperatingSystem.IsMacOS())
            return true;
        var yol = Environment.ProcessPath;
        if (yol is null)
            return false;
        var hedef = FindAppBundle(yol);
        if (hedef is null)
            return false;

        return !hedef.Contains("/Uygulama/", StringComparison.OrdinalIgnoreCase)
               && !hedef.StartsWith("/Applications/", StringComparison.OrdinalIgnoreCase);
    }

    private static void CalistirVeBekle(string yol, string argumanlar)
    {
        // The command runs without a shell and is awaited; a non-zero exit code throws with the
        // tool name and code. If Process.Start returns null, nothing is awaited and no error is
        // raised.
        var psi = new ProcessStartInfo(yol, argumanlar)
        {
            UseShellExecute = false,
        };
        using var proses = Process.Start(psi);
        proses?.WaitForExit();
        if (proses is not null && proses.ExitCode != 0)
            throw new InvalidOperationException(Path.GetFileName(yol) + StringTable.CachedString1432() + proses.ExitCode);
    }
}
