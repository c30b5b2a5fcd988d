using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// Utility class for representing a physical font file on the file system.   This replaces a bunch of
    /// repetitive and confusing FileInfo, string checks.
    /// </summary>
    public class FontFile
    {
        /// <summary>
        /// Compares case-insensitively, so ".TTF" matches as well.
        /// </summary>
        public static HashSet<string> FontFileExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".ttf",
            ".otf",
            ".ttc",
        };

        /// <summary>
        /// Includes .compositefont, which IsFontFile does not accept, so files found with these
        /// patterns can still fail IsFontFile.
        /// </summary>
        public static List<string> FontFileSearchPatterns = new List<string>()
        {
            "*.ttf",
            "*.otf",
            "*.ttc",
            "*.compositefont",
        };

        public string FileName { get; set; }
        public FontFile(string filename)
        {
            FileName = filename;
        }

        public bool IsFontFile()
        {
            return IsFontFile(FileName);
        }

        public static bool IsFontFile(string filename)
        {
            // The FileInfo constructor throws on an empty path or invalid path characters.
            var fi = new System.IO.FileInfo(filename);
            return IsFontFile(fi);
        }

        public static bool IsFontFile(FileInfo fi)
        {
            return FontFileExtensions.Contains(fi.Extension.ToLower());
        }

    }
}
