namespace ELLARIO.Fonty
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    using SharpFont;
    using Error = ELLARIO.Utility.Diagnostics.Error;

    using ELLARIO.Utility.Diagnostics;
    using ELLARIO.Utility.Extensions;

    /// <summary>
    /// One character of a face, loaded and rendered by FreeType into a bitmap in the fore color,
    /// with the metrics FontRenderer lays it out by (in pixels). A character the face lacks is
    /// recorded in Error; it is drawn as the face's missing glyph, or with the replacement font
    /// when AllowNullGlyph is false.
    /// </summary>
    public class RenderedCharacter
    {
        private readonly Face _face;
        private readonly char _char;
        private readonly Color _foreColor;

        public RenderedCharacter(Face face, char c, Color foreColor)
        {
            _face = face;
            _char = c;
            _foreColor = foreColor;
            AllowNullGlyph = true;
        }

        /// <summary>
        /// When false, a character the face lacks is taken from the replacement font.
        /// </summary>
        public bool AllowNullGlyph { get; set; }

        /// <summary>
        /// Null when the character rendered from its own face.
        /// </summary>
        public Error Error { get; private set; }

        /// <summary>
        /// The glyph comes from the replacement font.
        /// </summary>
        public bool IsFallback { get; private set; }

        public float AdvanceX { get; private set; }
        public float AdvanceY { get; private set; }
        public float BearingX { get; private set; }
        public float BearingY { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }

        /// <summary>How far the glyph reaches left of its origin.</summary>
        public float Underrun { get { return BearingX < 0 ? -BearingX : 0; } }

        /// <summary>The right edge of the glyph from its origin.</summary>
        public float MaxX { get { return BearingX + Width; } }

        /// <summary>How far the glyph reaches right of its advance.</summary>
        public float Overrun { get { return Math.Max(0, MaxX - AdvanceX); } }

        public float BitmapLeft { get; private set; }
        public float BitmapWidth { get; private set; }

        /// <summary>
        /// Null for glyphs with no ink, such as a space.
        /// </summary>
        public Bitmap Bitmap { get; private set; }

        public RenderedCharacter Render()
        {
            // Line breaks have no glyph and take no room.
            if (_char == '\r' || _char == '\n') return this;

            Face face = _face;
            Color foreColor = _foreColor;
            uint glyphIndex = face.GetCharIndex(_char);
            if (glyphIndex == 0)
            {
                Error = new Error(Severity.Problem, this, "Char '{0}' (U+{1:X4}) is not in the font".T(_char, (int)_char));
                Face fallback = FallbackFontRenderer.Get().Face;
                if (!AllowNullGlyph && fallback != null)
                {
                    face = fallback;
                    foreColor = FallbackFontRenderer.ForeColor;
                    glyphIndex = face.GetCharIndex(_char);
                    IsFallback = true;
                }
            }

            try
            {
                face.LoadGlyph(glyphIndex, LoadFlags.Default, LoadTarget.Normal);
                GlyphSlot slot = face.Glyph;
                slot.RenderGlyph(RenderMode.Normal);

                AdvanceX = (float)slot.Advance.X;
                AdvanceY = (float)slot.Advance.Y;
                BearingX = (float)slot.Metrics.HorizontalBearingX;
                BearingY = (float)slot.Metrics.HorizontalBearingY;
                Width = (float)slot.Metrics.Width;
                Height = (float)slot.Metrics.Height;
                BitmapLeft = slot.BitmapLeft;

                FTBitmap ftBitmap = slot.Bitmap;
                BitmapWidth = ftBitmap.Width;
                Bitmap = ToBitmap(ftBitmap, foreColor);
            }
            catch (FreeTypeException ex)
            {
                Error = new Error(Severity.Problem, this, ex, "Char '{0}'".T(_char));
            }

            return this;
        }

        /// <summary>
        /// FreeType's 8-bit coverage becomes the alpha of the fore color.
        /// </summary>
        private static Bitmap ToBitmap(FTBitmap ftBitmap, Color foreColor)
        {
            if (ftBitmap.Width <= 0 || ftBitmap.Rows <= 0) return null;

            byte[] coverage = ftBitmap.BufferData;
            int[] pixels = new int[ftBitmap.Width * ftBitmap.Rows];
            int rgb = foreColor.ToArgb() & 0xFFFFFF;
            for (int y = 0; y < ftBitmap.Rows; y++)
            {
                for (int x = 0; x < ftBitmap.Width; x++)
                {
                    int alpha = coverage[y * Math.Abs(ftBitmap.Pitch) + x] * foreColor.A / 255;
                    pixels[y * ftBitmap.Width + x] = (alpha << 24) | rgb;
                }
            }

            var bitmap = new Bitmap(ftBitmap.Width, ftBitmap.Rows, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < bitmap.Height; y++)
                Marshal.Copy(pixels, y * bitmap.Width, data.Scan0 + y * data.Stride, bitmap.Width);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        public override string ToString()
        {
            return "'{0}'".T(_char);
        }
    }

    /// <summary>
    /// The replacement font (Settings.ReplacementFont) that draws the characters a font lacks,
    /// in the sample error fore color, at the size of the samples.
    /// </summary>
    public class FallbackFontRenderer
    {
        private static FallbackFontRenderer _instance;
        private static readonly Library _library = new Library();
        private int _pointSize = 24;

        /// <summary>
        /// The color the replacement glyphs are drawn in.
        /// </summary>
        public static Color ForeColor { get; private set; } = Color.FromArgb(196, 92, 89);

        public static FallbackFontRenderer Get()
        {
            if (_instance == null)
                _instance = new FallbackFontRenderer();
            return _instance;
        }

        /// <summary>
        /// Loads the replacement font; null until one is set.
        /// </summary>
        public static void SetFont(string fontFile)
        {
            FallbackFontRenderer renderer = Get();
            Face face = new Face(_library, fontFile);
            // Samples rendering in the background use the face.
            lock (FontSample.RenderLock)
            {
                renderer.Face?.Dispose();
                renderer.Face = face;
                renderer.PointSize = renderer._pointSize;
            }
        }

        public static void SetForeColor(Color color)
        {
            ForeColor = color;
        }

        public Face Face { get; private set; }

        public int PointSize
        {
            get { return _pointSize; }
            set
            {
                lock (FontSample.RenderLock)
                {
                    _pointSize = value;
                    // The same size and resolution as FontRenderer gives the sample faces.
                    Face?.SetCharSize((Fixed26Dot6)0, (Fixed26Dot6)value, 0, 96);
                }
            }
        }
    }
}
