/*
 * Resolves a file to a full path: first as given, relative to the current directory, then by
 * trying its bare name in each PATH directory in turn. ExistsOnPath is true when either search
 * finds the file.
 */
using System;
using System.IO;

namespace ELLARIO.Utility.Extensions
{
    public static class FileInfoExtensions
    {
        public static bool ExistsOnPath(this FileInfo info)
        {
            return info.GetFullPath() != null;
        }

        public static string GetFullPath(this FileInfo info)
        {
            if (info == null) return null;
            if (File.Exists(info.FullName))
                return Path.GetFullPath(info.FullName);

            string values = Environment.GetEnvironmentVariable("PATH");
            // Entries are split on ";". An empty entry combines to just the file name, which
            // resolves against the current directory.
            foreach (string path in values.Split(";"))
            {
                string fullPath = Path.Combine(path, info.Name);
                if (File.Exists(fullPath))
                    return fullPath;
            }
            return null;
        }

    }
}
