using System.Linq;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// What Fonty knows of font files: the formats it opens.
    /// </summary>
    public class FontService
    {
        public FontService()
        {
            SupportedFormats = new FontFormats();
        }

        public FontFormats SupportedFormats { get; private set; }

        /// <summary>
        /// The font file types of FontFile.
        /// </summary>
        public class FontFormats
        {
            /// <summary>
            /// A file dialog filter: all font files, then each type on its own.
            /// </summary>
            public string GetFileExtensionFilter()
            {
                string all = string.Join(";", FontFile.FontFileSearchPatterns);
                var each = FontFile.FontFileSearchPatterns.Select(p => "{0} files ({1})|{1}".T(p.Substring(2).ToUpperInvariant(), p));
                return "Font files ({0})|{0}|{1}".T(all, string.Join("|", each));
            }
        }
    }
}
