/*
 * Directory helpers: rebuilding a path with the casing stored on disk, and filtering a directory's
 * files by extension, optionally also by a regex on the name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ELLARIO.Utility.Extensions;

public static class DirectoryInfoExtensions
{
    /// <summary>
    /// Recurses up to the root, then at each level looks the child up by name in its parent and
    /// takes the name the file system returns. A directory that is not found makes the [0] index
    /// throw.
    /// </summary>
    public static string GetProperCase(this DirectoryInfo dirInfo)
    {
        var pDir = dirInfo.Parent;

        if (pDir == null)
            return dirInfo.Name.ToUpper(); // Drive letters must be caps

        return Path.Combine(pDir.GetProperCase(),
            pDir.GetDirectories(dirInfo.Name)[0].Name);
    }

    public static IEnumerable<FileInfo> GetFilesByExtensions(this DirectoryInfo dirInfo, params string[] extensions)
    {
        // Case-insensitive set; entries need the leading dot, as FileInfo.Extension has it, e.g.
        // ".txt".
        var extensionsHash = new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase);
        return dirInfo.GetFilesByExtensions(extensionsHash);
    }

    public static IEnumerable<FileInfo> GetFilesByExtensions(this DirectoryInfo dirInfo, HashSet<string> extensions)
    {
        // Top directory only, and matching uses the set's own comparer, so a set built with the
        // default comparer is case-sensitive.
        return dirInfo.EnumerateFiles()
            .Where(f => extensions.Contains(f.Extension));
    }

    public static IEnumerable<FileInfo> GetFiles(this DirectoryInfo dirInfo, string filePattern, HashSet<string> extensions, SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        // filePattern is a regex tested against the name without extension; unless anchored it can
        // match anywhere in the name.
        return dirInfo.EnumerateFiles("*", searchOption).Where(f =>
            Regex.IsMatch(Path.GetFileNameWithoutExtension(f.FullName), filePattern, RegexOptions.IgnoreCase)
            && extensions.Contains(f.Extension));
    }
}
