using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Licensing;
using Xunit;

namespace Tests;

[Collection("home")]
public class LicensingTests
{
    public LicensingTests() => LicenseClient.HomeDirectory = Directory.CreateTempSubdirectory().FullName;

    [Fact]
    public void ActivateLicense_RefusesEmptyTextTextWithoutKeyAndForgedSignature()
    {
        Assert.False(LicenseClient.ActivateLicense("   ").Item1);
        Assert.False(LicenseClient.ActivateLicense("no key in this text").Item1);
        var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"a\":1}")).TrimEnd('=');
        var forged = payload + "." + Convert.ToBase64String(RandomNumberGenerator.GetBytes(64)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        Assert.False(LicenseClient.ActivateLicense(forged).Item1);
        Assert.Null(LicenseClient.ParseToken(forged).Item1);
        Assert.False(LicenseClient.IsLicenseValid());
    }

    [Fact]
    public void LicenseClient_ConvertsNumbersTruthAndDays()
    {
        Assert.Equal(42L, LicenseClient.ConvertToLong("42"));
        Assert.Equal(3L, LicenseClient.ConvertToLong(3.9));
        Assert.Equal(1L, LicenseClient.ConvertToLong(true));
        Assert.Equal(0L, LicenseClient.ConvertToLong("x"));
        Assert.Equal(2.5, LicenseClient.ConvertToDouble("2.5"));
        Assert.Equal(0.0, LicenseClient.ConvertToDouble(null));
        Assert.True(LicenseClient.IsTruthy(true));
        Assert.False(LicenseClient.IsTruthy(false));
        Assert.True(LicenseClient.IsTruthy(2L));
        Assert.False(LicenseClient.IsTruthy(0.0));
        Assert.Equal(3L, LicenseClient.DaysBetween(1_700_000_000 + 3 * 86400, 1_700_000_000));
        Assert.Equal(0L, LicenseClient.DaysBetween(1_700_000_000, 1_700_000_000 + 3 * 86400));
        Assert.Matches("^[0-9A-F]{16}$", LicenseClient.GetDeviceId());
        Assert.Equal(LicenseClient.GetDeviceId(), LicenseClient.GetDeviceId());
    }

    [Fact]
    public void JsonCodec_CanonicalFormSortsKeysAtEveryDepth()
    {
        var record = new Dictionary<string, object?>
        {
            ["b"] = 1L,
            ["a"] = new Dictionary<string, object?> { ["z"] = true, ["c"] = new List<object?> { new Dictionary<string, object?> { ["y"] = 1L, ["x"] = "s" } } },
        };
        Assert.Equal("{\"a\":{\"c\":[{\"x\":\"s\",\"y\":1}],\"z\":true},\"b\":1}", JsonCodec.SerializeCanonical(record));
        Assert.Equal(JsonCodec.SerializeCanonical(record), JsonCodec.SerializeCanonical(JsonCodec.Deserialize(JsonCodec.Serialize(record))!));
    }

    private sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener _listener = new();
        public readonly string Root;
        public string Manifest = "";
        public byte[] Package = Array.Empty<byte>();

        public UpdateServer()
        {
            Root = $"http://127.0.0.1:{TransfersTests.FreePort()}/";
            _listener.Prefixes.Add(Root);
            _listener.Start();
            _ = Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync(); } catch (Exception) { return; }
                    var body = context.Request.Url!.AbsolutePath.EndsWith(".zip") ? Package : Encoding.UTF8.GetBytes(Manifest);
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
            });
            Environment.SetEnvironmentVariable(SelfUpdater.ApiEnvVarName, Root + "api");
        }

        public void Serve(byte[] package, string sha256, long size)
        {
            Package = package;
            Manifest = $"{{\"surum\":\"99.1.0\",\"windows_zip\":\"{Root}p.zip\",\"windows_sha256\":\"{sha256}\",\"windows_boyut\":{size}}}";
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SelfUpdater.ApiEnvVarName, null);
            _listener.Close();
        }
    }

    private static byte[] BundleZip()
    {
        // DownloadUpdate looks for a bundle folder named after the program's folder that holds the update folder.
        var bundle = new DirectoryInfo(SelfUpdater.GetUpdateDirectory()).Parent!.Name + ".app";
        var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        using (var entry = new StreamWriter(zip.CreateEntry(bundle + "/Contents/Info.plist").Open()))
            entry.Write("x");
        return stream.ToArray();
    }

    [Fact]
    public void SelfUpdater_DownloadsChecksUnpacksAndRecordsTheUpdate()
    {
        using var server = new UpdateServer();
        var package = BundleZip();
        server.Serve(package, Convert.ToHexStringLower(SHA256.HashData(package)), package.Length);

        var (status, release) = SelfUpdater.FetchLatestRelease();
        Assert.Equal(SelfUpdater.UpdateStatus.Available, status);
        Assert.Equal(("99.1.0", server.Root + "p.zip", package.Length), (release!.Value.Surum, release.Value.Indirme, release.Value.Boyut));

        Assert.Equal("99.1.0", SelfUpdater.DownloadUpdate());
        Assert.Equal("99.1.0", SelfUpdater.GetInstalledVersion());
        Assert.Equal("99.1.0", SelfUpdater.GetValidInstalledVersion());
        var error = Assert.Throws<InvalidOperationException>(SelfUpdater.ApplyUpdate);
        Assert.Equal("Bilinmeyen işletim sistemi için yükleyici yok", error.Message);
        SelfUpdater.ResetUpdateState();
        Assert.Null(SelfUpdater.GetInstalledVersion());
    }

    [Fact]
    public void SelfUpdater_RefusesWrongHashOrSizeAndEmptySettingTurnsItOff()
    {
        using var server = new UpdateServer();
        var package = BundleZip();
        var packagePath = Path.Combine(SelfUpdater.GetUpdateDirectory(), "uydu.paket");
        foreach (var (sha, size) in new[] { (new string('0', 64), package.Length), (Convert.ToHexStringLower(SHA256.HashData(package)), package.Length + 1) })
        {
            server.Serve(package, sha, size);
            var log = new List<string>();
            Assert.Null(SelfUpdater.DownloadUpdate(log.Add));
            Assert.Single(log);
            Assert.False(File.Exists(packagePath));
            Assert.Null(SelfUpdater.GetInstalledVersion());
        }

        Assert.True(SelfUpdater.IsNewerVersion("1.10.0", "1.9.9"));
        Assert.False(SelfUpdater.IsNewerVersion("1.0", "1.0"));
        Assert.False(SelfUpdater.IsNewerVersion("bozuk", "1.0"));
        Environment.SetEnvironmentVariable(SelfUpdater.ApiEnvVarName, " ");
        Assert.Equal(SelfUpdater.UpdateStatus.NotConfigured, SelfUpdater.FetchLatestRelease().Sonuc);
    }
}
