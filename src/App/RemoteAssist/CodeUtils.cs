/*
 * Produces random numeric connection codes of 9, 4 or 12 digits from a cryptographic generator,
 * and checks or cleans codes and names that users type in. Digit extraction keeps only ASCII 0-9.
 * The regex checks trim the input first and must match the whole string. IsValidCode accepts
 * either a 4-12 digit code or a 4-16 character name made of letters and digits.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace App.RemoteAssist;

/// <summary>
/// Bağlantı kodu üretimi ve doğrulaması.
/// </summary>
public static partial class CodeUtils
{
    public const int NineDigitLength = 9;
    public const int ShortCodeLength = 4;
    public const int LongCodeLength = 12;
    public const int MaxNameLength = 16;

    private static char RandomDigit()
    {
        // GetInt32's upper bound is exclusive, so each digit is uniformly 0-9. Leading zeros are
        // kept, so the generated codes are fixed-length strings rather than numbers.
        return (char)('0' + RandomNumberGenerator.GetInt32(0, 10));
    }

    /// <summary>9 haneli sayısal kod: 000000000 – 999999999</summary>
    public static string GenerateCode()
    {
        return new string(Enumerable.Range(0, NineDigitLength).Select(_ => RandomDigit()).ToArray());
    }

    /// <summary>4-haneli kısa kod — kolayca paylaşılabilir.</summary>
    public static string GenerateShortCode()
    {
        return new string(Enumerable.Range(0, ShortCodeLength).Select(_ => RandomDigit()).ToArray());
    }

    /// <summary>
    /// 3-gruplu görsel format: "123 456 789"
    /// </summary>
    public static string FormatGrouped(string id)
    {
        // Non-digits are dropped and the result is cut to nine digits before grouping, so
        // "12-345-678-901" becomes "123 456 789" and a short "12345" becomes "123 45".
        var clean = TakeNineDigits(id);
        var sb = new StringBuilder(clean.Length + clean.Length / 3);
        for (int i = 0; i < clean.Length; i++)
        {
            if (i > 0 && i % 3 == 0) sb.Append(' ');
            sb.Append(clean[i]);
        }
        return sb.ToString();
    }

    /// <summary>Rastgele 12 haneli sayısal kod.</summary>
    public static string GenerateLongCode()
    {
        return new string(Enumerable.Range(0, LongCodeLength).Select(_ => RandomDigit()).ToArray());
    }

    /// <summary>Rakamları al, en fazla 9 tanesini döndür.</summary>
    public static string TakeNineDigits(string? metin)
    {
        var tertemiz = AsciiDigits(metin ?? "");
        return tertemiz.Substring(0, Math.Min(tertemiz.Length, NineDigitLength));
    }

    private static string AsciiDigits(string metin)
    {
        return new string(metin.Where(char.IsAsciiDigit).ToArray());
    }

    /// <summary>Tam 9 rakam içeriyor mu?</summary>
    public static bool IsNineDigits(string? k)
    {
        // Digits are counted after everything else is stripped, so separators are allowed: "123
        // 456 789" passes, while a string holding ten digits fails.
        return AsciiDigits(k ?? "").Length == NineDigitLength;
    }

    /// <summary>4-12 haneli sayısal kod mu?</summary>
    public static bool IsDigitCode(string? k)
    {
        return DigitCodePattern().IsMatch((k ?? "").Trim());
    }

    /// <summary>Tüm rakamlar (sınırsız).</summary>
    public static string DigitsOf(string? metin)
    {
        return AsciiDigits(metin ?? "");
    }

    /// <summary>
    /// In .NET, \d matches any Unicode decimal digit, so this check can accept digits that
    /// AsciiDigits would strip.
    /// </summary>
    [GeneratedRegex("^\\d{4,12}$")]
    private static partial Regex DigitCodePattern();

    /// <summary>4-16 karakter (harf+rakam) isim mi?</summary>
    public static bool IsAlphanumericName(string? k)
    {
        return NamePattern().IsMatch((k ?? "").Trim());
    }

    [GeneratedRegex("^[\\p{L}\\p{Nd}]{4,16}$")]
    private static partial Regex NamePattern();

    /// <summary>Temizlenmiş isim (max 16 harf veya rakam).</summary>
    public static string SanitizeName(string? metin)
    {
        // Keeps letters and digits of any script and truncates to 16. Unlike IsAlphanumericName it
        // neither trims nor enforces the 4-character minimum, so "ab" stays "ab".
        var tertemiz = new string((metin ?? "").Where(c => char.IsLetter(c) || char.IsDigit(c)).ToArray());
        return tertemiz.Length > MaxNameLength ? tertemiz.Substring(0, MaxNameLength) : tertemiz;
    }

    /// <summary>Sayısal kod veya harf+rakam isim kabul.</summary>
    public static bool IsValidCode(string? k)
    {
        return IsDigitCode(k) || IsAlphanumericName(k);
    }
}
