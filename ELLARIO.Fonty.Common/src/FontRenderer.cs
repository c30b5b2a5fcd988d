namespace ELLARIO.Fonty
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    using System.Diagnostics;

    using SharpFont;
    using Error = ELLARIO.Utility.Diagnostics.Error;

    using ELLARIO.Utility.Extensions;
    using ELLARIO.Utility.Diagnostics;
    using ELLARIO.Resources;


    /// <summary>
    /// Renders text in a SharpFont face into bitmaps, one cached RenderedCharacter per char.
    /// Per-character problems are collected in Errors. A second path draws System.Drawing fonts
    /// through GDI+.
    /// </summary>
    public class FontRenderer : IDisposable
    {
        public Face Face { get; set; }

        /// <summary>
        /// The color of the characters.
        /// </summary>
        public Color ForeColor { get; set; }

        /// <summary>
        /// The color of the image behind the characters.
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// The color of the image behind characters which fail to render.
        /// </summary>
        public Color CharErrorBackColor { get; set; }

        /// <summary>
        /// The color used to replace the ForeColor if the characters could not be rendered.
        /// </summary>
        public Color SampleErrorForeColor { get; set; }

        /// <summary>
        /// Indicates that rendering should always be completed using an alternate font,
        /// never the specified font.
        /// </summary>
        public bool AlwaysUseReplacementFont { get; set; }

        /// <summary>
        /// Indicates that characters which error during rendering should be
        /// highlighted using the CharErrorBackColor.
        /// </summary>
        public bool HighlightErrorCharacters { get; set; }

        /// <summary>
        /// Indicates that the rendered text should be smoothed and cleaned.
        /// </summary>
        public bool Antialias { get; set; }

        /// <summary>
        /// When false, every char is rendered afresh, and render errors from RenderedCharacter are
        /// not added to Errors.
        /// </summary>
        public bool USE_CACHE = true;
        public bool USE_ALPHA = true;

        /// <summary>
        /// Set by MeasureString(Face) to the tallest bearing-Y it met.
        /// </summary>
        private float _maxTop = 0;

        /// <summary>
        /// Kerning values are stored by position in the text, not by character pair, so both passes
        /// over one text share them; each text starts anew.
        /// </summary>
        private List<float> _kernCache = new List<float>();
        /// <summary>
        /// Keyed by char code, so each char is rendered once per renderer. Later changes to
        /// ForeColor or AlwaysUseReplacementFont do not affect entries already cached.
        /// </summary>
        private Dictionary<uint, RenderedCharacter> _cache = new Dictionary<uint, RenderedCharacter>();
        public List<Error> Errors { get; private set; }

        private FallbackFontRenderer? _fallbackRenderer;
        public Casing Casing { get; set; }


        #region Constructor/Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="FontRenderer"/> class.
        /// </summary>
        public FontRenderer()
        {
            Errors = new List<Error>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FontRenderer"/> class.
        /// </summary>
        /// <param name="face">The face.</param>
        /// <param name="pointSize">Size of the pt.</param>
        public FontRenderer(Face face, double pointSize)
            : this()
        {
            this.Face = face;
            // Char width 0 means "same as height", and horizontal resolution 0 means "same as
            // vertical", so both axes use 96 dpi. A 12 pt size gives 12 × 96 / 72 = 16 pixels per
            // em.
            face.SetCharSize((Fixed26Dot6)0, (Fixed26Dot6)pointSize, 0, 96);
        }

        #endregion

        #region Backwards Compatible... but now uses straights but still bitmapping methods

        /// <summary>
        /// Reads the kern sizes based from the font.
        /// </summary>
        /// <param name="face">The face.</param>
        /// <param name="charIndex">Index of the char.</param>
        /// <param name="c">The char we care about.</param>
        /// <param name="cNext">The char that proceeds it.</param>
        private float GetKern(Face face, float advanceX, int charIndex, char c, char cNext)
        {
            // A new value is appended, so it lands at index charIndex only when every earlier
            // position was requested first, in order from 0.
            if (this._kernCache.Count > charIndex)
                return this._kernCache[charIndex];


            uint charIdx = face.GetCharIndex(c);
            uint nextIdx = face.GetCharIndex(cNext);

            float kern = 0f;

            // The last char is paired with '\0' and gets no kerning.
            if (cNext != '\0')
            {
                if (face.HasKerning)
                {
                    // Scalable faces return kerning scaled to the current size. Other faces return
                    // the raw font-unit value.
                    if (face.IsScalable)
                    {
                        kern = (float)face.GetKerning(charIdx, nextIdx, KerningMode.Default).X;
                    }
                    else
                    {
                        kern = (float)face.GetKerning(charIdx, nextIdx, KerningMode.Unscaled).X;
                    }

                    // Kerning beyond five advances in either direction is treated as 0. With
                    // advance 10, a kern of 60 or -60 becomes 0.
                    if (kern > advanceX * 5 || kern < -(advanceX * 5))
                    {
                        kern = 0;
                    }
                }
            }
            this._kernCache.Add(kern);
            return kern;
        }

        /// <summary>
        /// With caching, a char is rendered at most once and its error is recorded once.
        /// AllowNullGlyph is the inverse of AlwaysUseReplacementFont.
        /// </summary>
        private RenderedCharacter GetChar(Face face, char c)
        {
            RenderedCharacter? rendered = null;
            if (this.USE_CACHE)
            {
                if (!this._cache.ContainsKey(c))
                {
                    rendered = new RenderedCharacter(face, c, this.ForeColor);
                    rendered.AllowNullGlyph = !this.AlwaysUseReplacementFont;
                    rendered.Render();
                    this._cache.Add(c, rendered);
                    if (rendered.Error is not null)
                        this.Errors.Add((Error)rendered.Error);

                    return rendered;
                }

                return this._cache[c];
            }

            rendered = new RenderedCharacter(face, c, this.ForeColor);
            rendered.AllowNullGlyph = !this.AlwaysUseReplacementFont;
            return rendered.Render();
        }

        /// <summary>
        /// Tag holds the failed char's horizontal span (x and width), with y and height left at 0.
        /// </summary>
        private Error AddCharError(Severity severity, float x, float width, string fmt, params object[] args)
        {
            Error err = new Error(severity, this, fmt.T(args));
            err.Tag = new RectangleF(x, 0, width, 0);
            this.Errors.Add(err);
            return err;
        }

        /// <summary>
        /// The 1×1 bitmap exists only to supply a Graphics object. The measured size is truncated
        /// to whole pixels.
        /// </summary>
        public Size MeasureString(Font font, string text)
        {
            Image img = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(img);

            var measure = g.MeasureString(text, font);

            img.Dispose();
            g.Dispose();

            return new Size((int)measure.Width, (int)measure.Height);
        }

        /// <summary>
        /// GDI+ path. The image is the measured size plus a 1-pixel border on each side plus the
        /// margins. It is then cropped in place against BackColor.
        /// </summary>
        public Bitmap RenderString(Font font, string text, Padding margin)
        {
            int width = 0;
            int height = 0;

            // Hack for not being able to draw an empty text
            // with an empty font
            if (font.Name.Trim() == "" && text.Trim() == "")
            {
                text = "(Unknown)";
            }

            Size measure = this.MeasureString(font, text);
            // The extra 2 pixels match the text being drawn at (1,1), leaving one pixel free on
            // each side.
            width = measure.Width + 2;
            height = measure.Height + 2;

            Bitmap img = new Bitmap(width + margin.Horizontal, height + margin.Vertical, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(img);
            g.Clear(this.BackColor);

            g.CompositingQuality = CompositingQuality.HighQuality;

            if (this.Antialias)
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            }
            else
            {
                // For font readability AAing must be done manually, since we
                // can't set bg color to something other than black
                g.SmoothingMode = SmoothingMode.None;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            }

            g.InterpolationMode = InterpolationMode.Bicubic;

            SolidBrush db = new SolidBrush(this.ForeColor);
            g.DrawString(text, font, db, 1, 1);
            g.Save();

            db.Dispose();
            g.Dispose();

            try
            {
                // If cropping fails, the failure is recorded in Errors and the uncropped image is
                // still returned.
                img.Crop(this.BackColor, margin.Left, margin.Top, margin.Right, margin.Bottom);
            }
            catch (Exception ex)
            {
                this.Errors.Add(new Error(Severity.Problem, this, ex, "Could not crop '{0}'".T(text)));
            }

            return img;
        }
        #endregion

        #region Glyph run width/height
        /// <summary>
        /// Pixel size of a glyph run. The width is that of the widest line, including left underrun
        /// and the right overhang of the final glyph. The tallest ascent is kept in _maxTop.
        /// </summary>
        public Size MeasureString(Face face, string text)
        {
            // Kerning is cached by position, so another text starts a new cache.
            this._kernCache.Clear();
            List<float> lineWidths = new List<float>();
            lineWidths.Add(0);

            // A vertical measure: at the end it is added to the tallest ascent to give the height.
            float totalDepth = 0;
            float totalAscent = 0;

            float totalWidthNoSpacing = 0;

            float overhang = 0;
            float underrun = 0;
            bool atSOL = true;
            int lineNum = 1;

            for (int i = 0; i < text.Length; i++)
            {
                char current = text[i];
                char next = (i < text.Length - 1 ? text[i + 1] : '\0');

                // Ignore \r
                if (current == '\r')
                {
                    continue;
                }
                else if (current == '\n')
                {
                    // Keep track of each width
                    lineWidths.Add(0);

                    if (face.IsScalable)
                    {
                        totalDepth += (float)face.Size.Metrics.Height;
                    }

                    lineNum++;

                    totalWidthNoSpacing = 0;
                    overhang = 0;
                    atSOL = true;
                }

                // A '\n' is not skipped after the line bookkeeping above, so it is also measured
                // as a char.
                RenderedCharacter rendered = this.GetChar(face, current);
                float kern = this.GetKern(face, rendered.AdvanceX, i, current, next);

                underrun += rendered.Underrun;

                // At the start of a line, the accumulated underrun is added once, so a glyph
                // reaching left of its origin widens the line.
                if (totalWidthNoSpacing == 0)
                    totalWidthNoSpacing += underrun;

                if (atSOL && underrun <= 0)
                {
                    underrun = 0;
                    atSOL = false;
                }

                // The overhang carried from earlier glyphs is used up by each glyph's positive
                // extent and never drops below 0.
                if (rendered.MaxX + kern > 0)
                {
                    overhang -= rendered.MaxX + kern;
                    if (overhang <= 0)
                        overhang = 0;
                }

                overhang += rendered.Overrun + kern;

                // Only the final char's remaining overhang is added to the width.
                if (i == text.Length - 1)
                {
                    totalWidthNoSpacing += overhang;
                }

                totalWidthNoSpacing += (rendered.AdvanceX + kern);

                // The current line's width is overwritten as it grows. The widest line is chosen
                // after the loop.
                lineWidths[lineNum - 1] = totalWidthNoSpacing;

                float ascentx = rendered.BearingY;

                if (ascentx > totalAscent)
                    totalAscent = ascentx;

                float descentx = (float)rendered.Height - (float)rendered.BearingY;
                if (descentx > totalDepth)
                    totalDepth = descentx;
            }

            // For example, an ascent of 18 and a depth of 5 give a height of 23.
            float totalHeight = totalAscent + totalDepth;

            this._maxTop = totalAscent;

            float finalWidth = 0;

            foreach (var lineWidth in lineWidths)
                finalWidth = Math.Max(lineWidth, finalWidth);

            // Rounded up so fractional edges are not clipped: 120.3 × 22.1 becomes 121 × 23.
            var size = new Size((int)Math.Ceiling(finalWidth), (int)Math.Ceiling(totalHeight));
            return size;
        }

        /// <summary>
        /// Created on first use only, through FallbackFontRenderer.Get.
        /// </summary>
        private FallbackFontRenderer FallbackRenderer
        {
            get
            {
                if (this._fallbackRenderer == null)
                    this._fallbackRenderer = FallbackFontRenderer.Get();

                return this._fallbackRenderer;
            }
        }
        #endregion

        #region RenderString* (bitmap based; renders direct to graphics)

        /// <summary>
        /// Runs two passes over the text: the first sizes the bitmap, the second draws. Both must
        /// call GetChar and GetKern for the same positions in the same order, since kerning is
        /// cached by position. Returns null when the width or height comes out as 0.
        /// </summary>
        public Bitmap RenderString(Face face, string text, Padding margin)
        {
            // Casing is applied before either pass, so the sizing pass, the drawing pass and the
            // kern cache all see the same text.
            switch (this.Casing)
            {
                case Casing.None:
                    break;

                case Casing.Lower:
                    text = text.ToLower();
                    break;

                case Casing.Upper:
                    text = text.ToUpper();
                    break;
            }

            // Kerning is cached by position, so another text starts a new cache.
            this._kernCache.Clear();

            float allHeight = 0;

            float maxWidth = 0;
            float maxHeight = 0;

            // The greatest depth below the baseline. MinValue lets the first glyph set it, and it
            // falls back to 0 when no glyph was seen.
            float maxDepth = float.MinValue;

            float xDescent = 0;
            float overhang = 0;

            float kern = 0;

            bool atSOL = true;

            float lineHeight = (float)face.Size.Metrics.Height;

            float maxAscender = 0;
            float maxDescendWidth = 0;

            float xpos = 0;

            int lineNum = 1;

            bool usedFallback = false, useBackdrop = false;

            float lineAscender = 0;

            bool errorTouched = false;
            float errorMinX = 0;

            RenderedCharacter rendered = null;

            for (int c = 0; c < text.Length; c++)
            {
                char current = text[c];
                char next = (c < text.Length - 1 ? text[c + 1] : '\0');
                char next2 = (c < text.Length - 2 ? text[c + 2] : '\0');

                rendered = this.GetChar(face, current);
                kern = this.GetKern(face, rendered.AdvanceX, c, current, next);

                // The first fallback glyph on a line raises the line height to the larger of the
                // two faces' heights.
                if (rendered.Error != null && rendered.IsFallback)
                {
                    if (!usedFallback)
                    {
                        if ((Fixed26Dot6)lineHeight < this.FallbackRenderer.Face.Size.Metrics.Height)
                            lineHeight = Math.Max((float)face.Size.Metrics.Height, (float)this.FallbackRenderer.Face.Size.Metrics.Height);
                    }
                    usedFallback = true;
                }

                float charAdvanceX = rendered.AdvanceX;
                float charBearingX = rendered.BearingX;

                var advanceWithKern = rendered.AdvanceX + kern;

                // '\r' is skipped only after GetKern, so it still occupies a kern cache slot and
                // positions stay aligned with the drawing pass.
                if (current == '\r')
                {
                    continue;
                }
                else if (current == '\n')
                {
                    // Will be on next!

                    lineNum++;

                    lineHeight = (float)face.Size.Metrics.Height;

                    xpos = margin.Left;

                    if (usedFallback)
                    {
                        usedFallback = false;
                        lineHeight = Math.Max(lineHeight, (float)this.FallbackRenderer.Face.Size.Metrics.Height);
                    }

                    allHeight += lineHeight;


                    maxDescendWidth = Math.Max(maxDescendWidth, maxWidth);
                    maxWidth = 0;


                    atSOL = true;
                    xDescent = 0;
                    overhang = 0;
                    kern = 0;

                    maxDepth = float.MinValue;
                    continue;
                }//END IF


                // When at SOL, move the char us to the left depiction of underrun
                xDescent += -charBearingX;
                if (maxWidth == 0)
                    maxWidth += xDescent;

                if (atSOL && xDescent <= 0)
                {
                    xDescent = 0;
                    atSOL = false;
                }

                // The advance cancels out, leaving bearing plus kern. Bearing 2 with kern -1 gives
                // 1. The result is 0 when both the bearing and advance+kern are 0.
                float total = charBearingX == 0 && charAdvanceX + kern == 0 ? 0 : (charBearingX + charAdvanceX + kern - charAdvanceX);

                bool errorTouchLast = false;
                if (overhang > 0 && charAdvanceX + kern > 0)
                {
                    errorTouchLast = true;
                    overhang -= charAdvanceX + kern;
                    if (overhang <= 0)
                        overhang = 0;

                    overhang = Math.Max(overhang, total);
                }


                if (rendered.Bitmap != null && rendered.Bitmap.Width > 0 && rendered.Bitmap.Height > 0)
                {
                    // For a glyph with a bitmap, this becomes how far the glyph reaches past its
                    // advance. Left 1, width 12 and advance 10 give 3.
                    total = rendered.BitmapLeft + rendered.BitmapWidth - charAdvanceX;
                }

                if (errorTouchLast)
                {
                    overhang = Math.Max(overhang, total);
                }
                else
                {
                    overhang = total;
                }

                // If at End of Line or End of Text, sum the descent
                // so we know how much to extending the EOL to
                if (c == text.Length - 1 || next == '\n' || next2 == '\n')
                    maxWidth += overhang;


                // BEARING END -----------------------------

                float charTopY;

                // Overall Glyph Width
                if (lineNum == 1)
                {
                    // Ascent is taken from the first line only. It fixes that line's height and
                    // where its baseline sits in allHeight.
                    charTopY = (float)rendered.BearingY;
                    if (charTopY > maxAscender) maxAscender = charTopY;
                }

                
                float charHeightBelow = (float)(rendered.Height - rendered.BearingY);
                if (charHeightBelow > maxDepth) maxDepth = charHeightBelow;
                if (lineNum == 1)
                {
                    lineHeight = maxAscender + maxDepth;
                    allHeight = maxAscender;
                }

                maxWidth += advanceWithKern;
                allHeight += rendered.AdvanceY;

            }//END FOR each char


            maxWidth = Math.Max(maxDescendWidth, maxWidth);

            // No glyph was measured, so nothing lies below the baseline.
            if (maxDepth == float.MinValue) maxDepth = 0;

            maxHeight = allHeight + maxDepth;

            // With empty or all-blank text no bitmap is made.
            if (maxWidth == 0 || maxHeight == 0)
                return null;

            // bitmap receives the glyphs at the measured size. img adds the margins and carries
            // the error backdrops behind the glyphs.
            Bitmap bitmap = new Bitmap(
                 (int)Math.Ceiling(maxWidth),
                 (int)Math.Ceiling(maxHeight)
            );
            Bitmap img = new Bitmap((int)maxWidth + margin.Horizontal, (int)maxHeight + margin.Vertical, PixelFormat.Format32bppArgb);


            int errors = 0;

            // Reset for the drawing pass. maxWidth now only marks whether a glyph has been placed
            // on the current line yet. Every line starts at x 0, as the glyph bitmap has no margins.
            // allHeight starts at the first line's baseline.
            atSOL = true;
            xDescent = overhang = kern = maxWidth = xpos = 0;
            lineHeight = maxAscender + maxDepth;
            lineAscender = maxAscender;
            allHeight = maxAscender;
            lineNum = 1;



            using (Graphics imgGraphics = Graphics.FromImage(img))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    if (this.Antialias)
                    {
                        g.SmoothingMode = SmoothingMode.HighQuality;
                    }
                    else
                    {
                        // turns off anti-aliasing... always in effect
                        g.SmoothingMode = SmoothingMode.None;
                    }
                    g.CompositingMode = CompositingMode.SourceOver;

                    g.Clear(Color.Transparent);

                    for (int c = 0; c < text.Length; c++)
                    {
                        char current = text[c];
                        char next = (c < text.Length - 1 ? text[c + 1] : '\0');
                        char next2 = (c < text.Length - 2 ? text[c + 2] : '\0');

                        rendered = this.GetChar(face, current);
                        kern = this.GetKern(face, rendered.AdvanceX, c, current, next);

                        if (rendered.Error != null && rendered.IsFallback)
                        {
                            if (!usedFallback)
                            {
                                if ((Fixed26Dot6)lineHeight < this.FallbackRenderer.Face.Size.Metrics.Height)
                                    lineHeight = Math.Max((float)face.Size.Metrics.Height, (float)this.FallbackRenderer.Face.Size.Metrics.Height);
                            }

                            usedFallback = true;
                        }

                        float charAdvanceX = rendered.AdvanceX;
                        float charBearingX = rendered.BearingX;

                        var advanceWithKern = rendered.AdvanceX + kern;

                        if (current == '\r')
                        {
                            continue;
                        }
                        else if (current == '\n')
                        {
                            // Will be on next!

                            lineHeight = (float)face.Size.Metrics.Height;
                            // Later lines take the face's ascender, raised to the fallback face's
                            // ascender when a fallback glyph was used, to place the backdrop top.
                            lineAscender = (float)face.Size.Metrics.Ascender;

                            xpos = 0;

                            if (usedFallback)
                            {
                                usedFallback = false;
                                lineHeight = Math.Max(lineHeight, (float)this.FallbackRenderer.Face.Size.Metrics.Height);
                                lineAscender = Math.Max(lineAscender, (float)this.FallbackRenderer.Face.Size.Metrics.Ascender);
                            }

                            allHeight += lineHeight;

                            lineNum++;

                            maxWidth = 0;

                            atSOL = true;
                            xDescent = 0;
                            overhang = 0;
                            kern = 0;

                            errorTouched = false;

                            continue;
                        }//END IF


                        // When at SOL, move the char us to the left depiction of underrun
                        xDescent += -charBearingX;
                        // The first glyph of a line shifts xpos by its negative bearing, so a
                        // glyph reaching left of its origin is not cut off.
                        if (maxWidth == 0)
                        {
                            xpos += xDescent;
                            maxWidth += xDescent;
                        }

                        if (atSOL && xDescent <= 0)
                        {
                            xDescent = 0;
                            atSOL = false;
                        }

                        // Overall Glyph Width
                        float total = (float)(charBearingX == 0 && charAdvanceX + kern == 0 ? 0 : (charBearingX + charAdvanceX + kern - charAdvanceX));

                        // Previous character was touching us, so reduce the distance by the overflow
                        // since charBearingX dictates that we're at a bearing of > 0 due to the previous character
                        // And make sure we've touched by checking that total is actually > 0
                        bool errorTouchLast = false;
                        if (overhang > 0 && charAdvanceX + kern > 0)
                        {
                            errorTouchLast = true;
                            overhang -= charAdvanceX + kern;
                            if (overhang <= 0)
                                overhang = 0;

                            overhang = Math.Max(overhang, total);
                        }


                        try
                        {
                            // For empty glyphs, the bitmap context is null
                            // BUT we still need to advance, so do all the other math
                            if (rendered.Bitmap != null && rendered.Bitmap.Width > 0 && rendered.Bitmap.Height > 0)
                            {
                                Bitmap charBitmap = rendered.Bitmap;
                                var charX = (int)Math.Round(xpos + rendered.BitmapLeft);
                                int charY;

                                // Adjacent error chars merge into one backdrop. errorMinX carries
                                // the previous rectangle's right end, so kerning gaps between
                                // failed chars stay filled. The height covers the line plus both
                                // vertical margins.
                                if (this.HighlightErrorCharacters && rendered.Error != null)
                                {
                                    SolidBrush backdrop = new SolidBrush(this.CharErrorBackColor);

                                    var height = margin.Top + lineHeight + margin.Bottom;

                                    if (!errorTouched)
                                        errorMinX = charX;
                                    charY = (int)Math.Round(allHeight - lineAscender - margin.Top);
                                    imgGraphics.FillRectangle(backdrop, errorMinX, charY, advanceWithKern + (charX - errorMinX), height);

                                    useBackdrop = true; // Forces the bitmap to get transparency set
                                    errorTouched = true;
                                    errorMinX = charX + advanceWithKern;
                                }
                                else
                                {
                                    errorTouched = false;
                                }

                                if (rendered.Bitmap != null)
                                {
                                    // The glyph's top edge is the baseline minus its bearing-Y.
                                    charY = (int)Math.Round(allHeight - rendered.BearingY);
                                    
                                    g.DrawImageUnscaled(rendered.Bitmap, charX, charY);
                                }

                                total = rendered.BitmapLeft + charBitmap.Width - charAdvanceX;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A glyph that fails to draw is recorded with its horizontal span, and
                            // drawing continues with the next char.
                            Debug.Print("{0}", ex.Message);

                            errors++;

                            var err = this.AddCharError(Severity.Problem, xpos, charAdvanceX + kern, "Char '{0}' ({1})", current, current);
                            err.Exception = ex;
                        }

                        if (errorTouchLast)
                        {
                            overhang = Math.Max(overhang, total);
                        }
                        else
                        {
                            overhang = total;
                        }

                        // If at End of Line or End of Text, sum the descent
                        // so we know how much to extending the EOL to
                        if (c == text.Length - 1 || next == '\n' || next2 == '\n')
                        {
                            // next2 also catches a '\n' that follows a '\r', so CRLF line ends get
                            // the overhang added too.
                            xpos += overhang;
                            maxWidth += overhang;
                        }


                        // BEARING END -----------------------------


                        xpos += rendered.AdvanceX + kern;

                        // Vertical advance moves the baseline for faces with vertical metrics.
                        allHeight += (float)rendered.AdvanceY;
                    }//END FOR each char



                    // The backdrops are already on img, so the glyph layer is composited over
                    // them. The result includes the margins.
                    if (useBackdrop)
                    {
                        imgGraphics.DrawImageUnscaled(bitmap, 0, 0);
                        g.Dispose();
                        bitmap.Dispose();
                        return img;
                    }
                }
            }

            // Without highlights, the transparent glyph bitmap is returned without margins.
            img.Dispose();
            return bitmap;
        }
        #endregion

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Only the face is released, and exceptions from its disposal are swallowed. Later calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Will throw error if we're "using" this as a method variable
                    // then the font is "disposed" and the destructor has nothing
                    // to fall to
                    try
                    {
                        this.Face?.Dispose();
                    }
                    catch
                    {
                    }
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// This also disposes Face, so a face shared with other code cannot be used afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
