using System.Security.Cryptography;
using System.Text;

namespace Activation
{
    /// <summary>
    /// Saklanan parolaları Windows'ta kullanıcıya bağlı DPAPI ile korur. Başka sistemlerde koruma
    /// yoktur: Protect ve Unprotect metni olduğu gibi döndürür.
    /// </summary>
    internal static class PasswordProtector
    {
        private const string Prefix = "dpapi:";

        public static bool IsAvailable() => OperatingSystem.IsWindows();

        public static bool IsProtected(string text) => text.StartsWith(Prefix, StringComparison.Ordinal);

        public static string? Protect(string text)
        {
            if (!OperatingSystem.IsWindows()) return text;
            try
            {
                var sealedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
                return Prefix + Convert.ToBase64String(sealedBytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string? Unprotect(string text)
        {
            if (!OperatingSystem.IsWindows() || !IsProtected(text)) return text;
            try
            {
                var plain = ProtectedData.Unprotect(Convert.FromBase64String(text[Prefix.Length..]), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(plain);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void SaveFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, text, new UTF8Encoding(false));
        }
    }
}
