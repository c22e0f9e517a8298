using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using App.Resources;

namespace App.RemoteAssist;

/// <summary>
/// Lists drives and folder contents for remote browsing. Results reuse PeerInfo fields:
/// Discoverable marks a directory, SentAt holds the size in bytes and ReceivedAt the last write
/// time in Unix seconds.
/// </summary>
public static class FileExplorer
{
    public const int MaxEntries = 400;

    [DllImport("kernel32.dll", EntryPoint = "GetLogicalDriveStringsW", CharSet = CharSet.Unicode)]
    private static extern uint GetLogicalDriveStrings(uint bufferLength, [Out] char[] buffer);

    public static string[] ListDrives()
    {
        if (OperatingSystem.IsWindows())
        {
            try
            {
                var buffer = new char[512];
                var length = GetLogicalDriveStrings(512u, buffer);
                if (length > 0u)
                {
                    // The buffer holds NUL-separated root names. Empty pieces from the terminator
                    // are dropped.
                    var drives = new string(buffer, 0, (int)length)
                        .Split('\0', StringSplitOptions.None)
                        .Where(drive => drive.Length > 0)
                        .ToArray();
                    if (drives.Length != 0)
                        return drives;
                }
            }
            catch (Exception)
            {
            }
        }
        // Used off Windows, when the call throws, or when it yields no drives.
        return new[] { TextResources.Text24() };
    }

    public static PeerListResponse ListDirectory(string path)
    {
        // An empty path is the root view: one directory-like entry per drive, with size and time
        // zero.
        if (string.IsNullOrEmpty(path))
        {
            var drives = ListDrives()
                .Select(drive => new PeerInfo { Name = drive, Discoverable = true, SentAt = 0L, ReceivedAt = 0L })
                .ToList();
            return new PeerListResponse { Succeeded = true, Entries = drives };
        }

        string[] items;
        try
        {
            items = Directory.GetFileSystemEntries(path);
        }
        catch (Exception ex)
        {
            return new PeerListResponse { Succeeded = false, Entries = new List<PeerInfo>(), Error = ex.Message };
        }

        var entries = new List<PeerInfo>();
        foreach (var item in items)
        {
            // The cap is applied before sorting, so which entries appear follows enumeration
            // order, not the sorted order.
            if (entries.Count >= MaxEntries)
                break;
            // Each entry is read on its own. One that cannot be read is skipped rather than
            // failing the whole listing.
            try
            {
                // Trimming separators first lets a path ending in one still yield a name. If
                // nothing remains, the full path is shown.
                var name = Path.GetFileName(item.TrimEnd('/', '\\'));
                if (name.Length == 0)
                    name = item;
                var info = new FileInfo(item);
                var isDirectory = (File.GetAttributes(item) & FileAttributes.Directory) != 0;
                var size = isDirectory ? 0L : info.Length;
                var modified = new DateTimeOffset(File.GetLastWriteTimeUtc(item), TimeSpan.Zero).ToUnixTimeSeconds();
                entries.Add(new PeerInfo { Name = name, Discoverable = isDirectory, SentAt = size, ReceivedAt = modified });
            }
            catch (Exception)
            {
            }
        }

        // Directories come first, then names in ordinal order ignoring case.
        entries.Sort((left, right) =>
        {
            var byKind = right.Discoverable.CompareTo(left.Discoverable);
            if (byKind == 0)
                return string.Compare(left.Name, right.Name, StringComparison.OrdinalIgnoreCase);
            return byKind;
        });
        return new PeerListResponse { Succeeded = true, Entries = entries };
    }

    public static string? ParentPath(string path)
    {
        if (string.IsNullOrEmpty(path))
            return null;
        var trimmed = path.TrimEnd('/', '\\');
        // A bare drive such as "C:" left after trimming has no parent.
        if (trimmed.Length == 0 || (trimmed.Length == 2 && trimmed[1] == ':'))
            return TextResources.Text07();
        var separator = Math.Max(trimmed.LastIndexOf('/'), trimmed.LastIndexOf('\\'));
        if (separator < 0)
            return TextResources.Text07();
        var parent = trimmed.Substring(0, separator);
        if (parent.Length == 2 && parent[1] == ':')
            parent += TextResources.Text25();
        return parent;
    }

    public static string CombinePath(string yol, string name)
    {
        if (string.IsNullOrEmpty(yol))
            return name;
        if (yol.EndsWith('/') || yol.EndsWith('\\'))
            return yol + name;
        // The separator follows the path: one kind when it has backslashes and no forward slashes,
        // the other otherwise.
        var separator = yol.Contains('\\') && !yol.Contains('/') ? TextResources.Text25() : TextResources.Text24();
        return yol + separator + name;
    }

    public static string FormatSize(long size)
    {
        // Zero and negative sizes share one text. Directories report 0.
        if (size <= 0L)
            return TextResources.Text07();
        double value = size;
        foreach (var unit in SizeUnits)
        {
            // Divides by 1024 per unit until under 1024 or the last unit is reached, so very large
            // sizes stay in the largest unit. For example, 1536 becomes 1.5 of the second unit.
            if (value < 1024d || unit == TextResources.Text26())
            {
                // The first unit and values of 100 or more use one format. Smaller scaled values
                // use the other.
                var number = unit == TextResources.Text27() || value >= 100d
                    ? value.ToString(TextResources.Text29(), CultureInfo.InvariantCulture)
                    : value.ToString(TextResources.Text28(), CultureInfo.InvariantCulture);
                return (number + TextResources.Text21() + unit).Replace(TextResources.Text30(), TextResources.Text31());
            }
            value /= 1024d;
        }
        return TextResources.Text07();
    }

    private static readonly string[] SizeUnits =
    {
        TextResources.Text27(),
        TextResources.Text32(),
        TextResources.Text33(),
        TextResources.Text34(),
        TextResources.Text26(),
    };
}
