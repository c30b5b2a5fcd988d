using ELLARIO.Utility.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// Like FontSample but knows how to serialize and deserialize itself.
    /// Sadly this class does nothing to insulate us from changes in how Font samples are described/filtered, but
    /// this does remain valid (compiles) in those cases and that will sadly just break the serialization.
    /// </summary>
    public class FontBagFont
    {
        /// <summary>
        /// Holds an absolute or a relative path, depending on whether SetRelativeTo or
        /// SetAbsoluteFrom ran last.
        /// </summary>
        [XmlAttribute]
        public string FileName { get; set; }
        [XmlAttribute]
        public int Index { get; set; }
        [XmlAttribute]
        public string FamilyName { get; set; }
        [XmlAttribute]
        public FontStyleFlags Style { get; set; }

        /// <summary>
        /// Set only by the FontSample constructor when it has a file name, or by SetAbsoluteFrom.
        /// SetRelativeTo needs it to be set first.
        /// </summary>
        FileInfo absFileInfo { get; set; }

        public FontBagFont()
        {
        }

        public FontBagFont(FontSample sample)
        {
            FamilyName = sample.Name;
            Style = sample.Style;
            Index = sample.Index; 
            if (sample.FileName.HasData())
            {
                FileName = sample.FileName;
                absFileInfo = new System.IO.FileInfo(FileName);
            }
        }

        public override string ToString()
        {
            return "{0}#{1} {2} ({3})".T(FamilyName, Index, Style, FileName ?? "");
        }

        /// <summary>
        /// Set relative path representation based on target dir
        /// </summary>
        /// <param name="dir"></param>
        public void SetRelativeTo(DirectoryInfo dir)
        {
            Uri absUri;
            Uri dirUri;
            absUri = new Uri(absFileInfo.FullName);
            dirUri = FolderUri(dir);
            string relPath;
            relPath = dirUri.MakeRelativeUri(absUri).ToString();
            // Unescaping turns sequences such as %20 back into spaces; separators stay as forward
            // slashes.
            relPath = Uri.UnescapeDataString(relPath);
            this.FileName = relPath;
        }

        /// <summary>
        /// Set absolute path representation based on target dir
        /// </summary>
        /// <param name="dir"></param>
        public void SetAbsoluteFrom(DirectoryInfo dir, string relativePath)
        {
            Uri dirUri = FolderUri(dir);
            Uri absUri = new Uri(dirUri, relativePath);
            // LocalPath gives a native path with backslashes.
            this.FileName = (absUri.LocalPath);
            absFileInfo = new System.IO.FileInfo(FileName);
        }

        /// <summary>
        /// The folder's URI ends in a separator, so paths resolve inside the folder and not beside
        /// it.
        /// </summary>
        static Uri FolderUri(DirectoryInfo dir)
        {
            return new Uri(dir.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            FontBagFont fbf = obj as FontBagFont;
            if (fbf == null)
                return false;
            return Equals(fbf);
        }
        /// <summary>
        /// Equal when style, index, file and family are; a shared hash alone does not make two
        /// entries equal.
        /// </summary>
        public bool Equals(FontBagFont fbf)
        {
            if (fbf == null)
                return false;
            return Style == fbf.Style && Index == fbf.Index && FileName == fbf.FileName && FamilyName == fbf.FamilyName;
        }

        public override int GetHashCode()
        {
            // Field hashes are combined with XOR; null names add nothing, and string hashes are
            // case-sensitive.
            var i = Style.GetHashCode();
            i ^= Index.GetHashCode();
            if (FileName != null)
                i ^= FileName.GetHashCode();
            if (FamilyName != null)
                i ^= FamilyName.GetHashCode();
            return i;
        }
    }
}
