/*
 * Path helpers: chaining Path.Combine over several parts, optionally creating each directory along
 * the way, and computing a relative path with the shell's PathRelativePathTo. That call needs to
 * know whether each end is a file or a directory.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace ELLARIO.Utility.IOUtility;

public class PathUtility
{
    const int FILE_ATTRIBUTE_DIRECTORY = 0x10;
    const int FILE_ATTRIBUTE_NORMAL = 0x80;

    [DllImport("shlwapi.dll", SetLastError = true)]
    static extern int PathRelativePathTo(StringBuilder pszPath, string pszFrom, int dwAttrFrom, string pszTo, int dwAttrTo);

    public static string Combine(string basePath, params string[] subPaths)
    {
        var currentPath = basePath;
        foreach (var t in subPaths)
        {
            currentPath = Path.Combine(currentPath, t);
        }
        return currentPath;
    }
    /// <summary>
    /// With create, each level is created if missing, so "C:\a", "b", "c" leaves a, a\b and a\b\c
    /// existing. A rooted sub path replaces everything before it, as Path.Combine does.
    /// </summary>
    public static string Combine(bool create, string basePath, params string[] subPaths)
    {
        if (!create) return Combine(basePath, subPaths);
        var currentPath = basePath;
        DirectoryInfo di = null;
        if (!Directory.Exists(basePath))
        {
            di = Directory.CreateDirectory(basePath);
        }

        foreach (var t in subPaths)
        {
            currentPath = Path.Combine(currentPath, t);
            if (!Directory.Exists(currentPath)) Directory.CreateDirectory(currentPath);
        }

        return currentPath;
    }
    public static string GetRelativePath(string fromPath, string toPath)
    {
        int fromAttr = GetPathAttribute(fromPath);
        int toAttr = GetPathAttribute(toPath);

        // 260 is MAX_PATH, the buffer size PathRelativePathTo writes into.
        StringBuilder path = new StringBuilder(260);
        if (PathRelativePathTo(path,
                            fromPath,
                            fromAttr,
                            toPath,
                            toAttr) == 0)
        {
            // A zero return means no relative path exists, e.g. for paths on different drives.
            throw new ArgumentException("Paths must have a common prefix");
        }
        return path.ToString();
    }

    /// <summary>
    /// Both ends must exist on disk, or FileNotFoundException is thrown before the API is reached.
    /// </summary>
    private static int GetPathAttribute(string path)
    {
        DirectoryInfo di = new DirectoryInfo(path);
        if (di.Exists)
        {
            return FILE_ATTRIBUTE_DIRECTORY;
        }

        FileInfo fi = new FileInfo(path);
        if (fi.Exists)
        {
            return FILE_ATTRIBUTE_NORMAL;
        }

        throw new FileNotFoundException();
    }
}
