namespace ELLARIO.Fonty
{
    /// <summary>
    /// The style of a font face. None and Regular are two names for the same plain style. The
    /// names are written into .fontbag files. No [Flags]: with two zero names a style would read
    /// "Regular, Bold".
    /// </summary>
    public enum FontStyleFlags
    {
        None = 0,
        Regular = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = Bold | Italic,
    }

    /// <summary>
    /// Whether a font is installed in the system, only activated (loaded where it lies), or neither.
    /// </summary>
    public enum FontStatus
    {
        None,
        Installed,
        Activated,
    }

    /// <summary>
    /// How the sample text is cased before rendering. The order matches the casing combo box.
    /// </summary>
    public enum Casing
    {
        None,
        Lower,
        Upper,
    }

    /// <summary>
    /// How a FontBag refers to its font files. Names that mean the same share one value; the
    /// names are written into .fontbag files.
    /// </summary>
    public enum FontFileHandling
    {
        /// <summary>Absolute paths to the fonts where they lie.</summary>
        LinkAbsolute = 0,
        LinkToFontsAbsolute = LinkAbsolute,
        Absolute = LinkAbsolute,
        /// <summary>Paths relative to the bag file.</summary>
        LinkToFontsRelative = 1,
        Move = LinkToFontsRelative,
        /// <summary>The fonts are copied next to the bag file.</summary>
        CopyFontsNextToBagFile = 2,
        Copy = CopyFontsNextToBagFile,
        EmbedFontFilesIntoBagFile = 3,
        /// <summary>The font paths are left as they are.</summary>
        Leave = 4,
    }

    /// <summary>
    /// Converts between FontStyleFlags and System.Drawing.FontStyle. Underline and Strikeout have
    /// no FontStyleFlags counterpart and are dropped.
    /// </summary>
    public static class FontStyleConverter
    {
        public static FontStyleFlags ToFontStyleFlags(System.Drawing.FontStyle style)
        {
            FontStyleFlags flags = FontStyleFlags.Regular;
            if ((style & System.Drawing.FontStyle.Bold) != 0) flags |= FontStyleFlags.Bold;
            if ((style & System.Drawing.FontStyle.Italic) != 0) flags |= FontStyleFlags.Italic;
            return flags;
        }

        public static System.Drawing.FontStyle ToFontStyle(FontStyleFlags flags)
        {
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            if (flags.HasFlag(FontStyleFlags.Bold)) style |= System.Drawing.FontStyle.Bold;
            if (flags.HasFlag(FontStyleFlags.Italic)) style |= System.Drawing.FontStyle.Italic;
            return style;
        }
    }
}
