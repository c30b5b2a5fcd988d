namespace ELLARIO.Fonty
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    using SharpFont;
    using Error = ELLARIO.Utility.Diagnostics.Error;

    using ELLARIO.Utility.Diagnostics;
    using ELLARIO.Utility.Extensions;

    /// <summary>
    /// One font face as a row of the font list: its names, file and status, and its sample text
    /// rendered with FontRenderer. A face from a file is opened again for each rendering, so the
    /// Face given to the constructor may be disposed afterwards. An installed font with no file
    /// is drawn with GDI+.
    /// </summary>
    public class FontSample
    {
        /// <summary>
        /// FreeType handles are not shared between threads, so samples render one at a time.
        /// </summary>
        internal static readonly object RenderLock = new object();
        private static readonly Library _library = new Library();

        private static readonly Padding _margin = new Padding(4, 2, 4, 2);

        private string _text;
        private float _pointSize = 24;
        private Casing _casing;
        private bool _alwaysUseReplacementFont, _highlightErrorCharacters, _antialias;
        private Color _foreColor = Color.Black, _backColor = Color.White;
        private Color _charErrorBackColor = Color.FromArgb(242, 218, 217), _sampleErrorForeColor = Color.FromArgb(196, 92, 89);

        /// <summary>
        /// Set by every setting that changes the picture; Render(false) renders only then.
        /// </summary>
        private bool _changed = true;

        /// <summary>
        /// Problems found while opening the face; kept over every rendering.
        /// </summary>
        private readonly List<Error> _loadErrors = new List<Error>();

        public event EventHandler RenderingCompleted;

        public FontSample(Face face, FileInfo file)
            : this(face, file, 24, null)
        {
        }

        /// <summary>
        /// A null face stands for a font file that is missing: the sample then shows its file
        /// name and a render error.
        /// </summary>
        public FontSample(Face face, FileInfo file, float pointSize, string text)
        {
            _pointSize = pointSize;
            _text = text;
            FileName = file.FullName;
            Format = file.Extension.TrimStart('.').ToUpperInvariant();
            RenderErrors = new List<Error>();

            if (face == null)
            {
                Name = Path.GetFileNameWithoutExtension(file.Name);
                StyleName = "";
                _loadErrors.Add(new Error(Severity.Error, this, "The font file {0} was not found".T(file.FullName)));
            }
            else
            {
                Name = face.FamilyName;
                StyleName = face.StyleName;
                Index = face.FaceIndex;
                if (face.StyleFlags.HasFlag(StyleFlags.Bold)) Style |= FontStyleFlags.Bold;
                if (face.StyleFlags.HasFlag(StyleFlags.Italic)) Style |= FontStyleFlags.Italic;
            }

            string fontsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            if (fontsFolder.HasData() && string.Equals(file.DirectoryName, fontsFolder.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                Status = FontStatus.Installed;
            RenderErrors.AddRange(_loadErrors);
        }

        /// <summary>
        /// An installed font known only by its family name and style.
        /// </summary>
        public FontSample(string familyName, FontStyleFlags style, int pointSize, string text)
        {
            Name = familyName;
            Style = style;
            StyleName = style == FontStyleFlags.BoldItalic ? "Bold Italic" : style == FontStyleFlags.None ? "Regular" : style == FontStyleFlags.Bold ? "Bold" : "Italic";
            Format = "Installed";
            Status = FontStatus.Installed;
            _pointSize = pointSize;
            _text = text;
            RenderErrors = new List<Error>();
        }

        public string Name { get; private set; }

        public string DisplayName
        {
            get { return StyleName.HasData() && StyleName != "Regular" ? Name + " " + StyleName : Name; }
        }

        public FontStyleFlags Style { get; private set; }
        public string StyleName { get; private set; }

        /// <summary>
        /// The index of the face in its font file.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// The file type (TTF, OTF, TTC), or "Installed" for a font with no file.
        /// </summary>
        public string Format { get; private set; }

        /// <summary>
        /// Null for an installed font with no file.
        /// </summary>
        public string FileName { get; private set; }

        public FontStatus Status { get; set; }

        /// <summary>
        /// The sample text; null shows the family name. "&lt;familyname&gt;" and "&lt;filename&gt;"
        /// are replaced with the font's.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; _changed = true; }
        }

        public float PointSize
        {
            get { return _pointSize; }
            set { _pointSize = value; _changed = true; }
        }

        public Casing Casing
        {
            get { return _casing; }
            set { _casing = value; _changed = true; }
        }

        public bool AlwaysUseReplacementFont
        {
            get { return _alwaysUseReplacementFont; }
            set { _alwaysUseReplacementFont = value; _changed = true; }
        }

        public bool HighlightErrorCharacters
        {
            get { return _highlightErrorCharacters; }
            set { _highlightErrorCharacters = value; _changed = true; }
        }

        public bool Antialias
        {
            get { return _antialias; }
            set { _antialias = value; _changed = true; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; _changed = true; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; _changed = true; }
        }

        public Color CharErrorBackColor
        {
            get { return _charErrorBackColor; }
            set { _charErrorBackColor = value; _changed = true; }
        }

        public Color SampleErrorForeColor
        {
            get { return _sampleErrorForeColor; }
            set { _sampleErrorForeColor = value; _changed = true; }
        }

        /// <summary>
        /// The rendered sample; null until the first rendering.
        /// </summary>
        public Image Image { get; private set; }

        /// <summary>
        /// The status icon of the last rendering (RenderStatusImages).
        /// </summary>
        public Image RenderStatus { get; set; }

        /// <summary>
        /// What went wrong in the last rendering, such as characters the font lacks.
        /// </summary>
        public List<Error> RenderErrors { get; private set; }

        /// <summary>
        /// The text as it is drawn: the default or the placeholders filled in.
        /// </summary>
        public string GetSampleText()
        {
            string text = _text.HasData() ? _text : "<familyname>";
            return text.Replace("<familyname>", DisplayName ?? "").Replace("<filename>", FileName == null ? "" : Path.GetFileName(FileName));
        }

        /// <summary>
        /// A name that is never empty, for captions.
        /// </summary>
        public string GetSafeName()
        {
            if (DisplayName.HasData()) return DisplayName;
            if (FileName.HasData()) return Path.GetFileName(FileName);
            return "(Unknown)";
        }

        /// <summary>
        /// Renders the sample when a setting changed since the last rendering, or always when
        /// forced, and raises RenderingCompleted.
        /// </summary>
        public void Render(bool force)
        {
            if (!force && !_changed && Image != null) return;

            lock (RenderLock)
            {
                _changed = false;
                var errors = new List<Error>(_loadErrors);
                Image = RenderImage(errors);
                RenderErrors = errors;
                RenderStatus = errors.Count > 0 ? RenderStatusImages.Error : RenderStatusImages.Blank;
            }

            RenderingCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Queues the sample for the one rendering thread, so waiting samples do not hold up the
        /// thread pool.
        /// </summary>
        public void RenderInBackground()
        {
            lock (_backgroundQueue)
            {
                if (_backgroundRenderer == null)
                {
                    _backgroundRenderer = new Thread(RenderQueued) { IsBackground = true, Name = "FontSample rendering" };
                    _backgroundRenderer.Start();
                }
            }
            _backgroundQueue.Add(this);
        }

        private static readonly BlockingCollection<FontSample> _backgroundQueue = new BlockingCollection<FontSample>();
        private static Thread _backgroundRenderer;

        private static void RenderQueued()
        {
            foreach (FontSample sample in _backgroundQueue.GetConsumingEnumerable())
            {
                try
                {
                    sample.Render(false);
                }
                catch (Exception ex)
                {
                    Log.Debug("Rendering {0} failed".T(sample), ex);
                }
            }
        }

        private Image RenderImage(List<Error> errors)
        {
            string text = GetSampleText();
            using (var renderer = new FontRenderer())
            {
                renderer.ForeColor = ForeColor;
                renderer.BackColor = BackColor;
                renderer.CharErrorBackColor = CharErrorBackColor;
                renderer.SampleErrorForeColor = SampleErrorForeColor;
                renderer.AlwaysUseReplacementFont = AlwaysUseReplacementFont;
                renderer.HighlightErrorCharacters = HighlightErrorCharacters;
                renderer.Antialias = Antialias;
                renderer.Casing = Casing;

                Bitmap glyphs = null;
                if (FileName == null)
                {
                    using (Font font = new Font(Name, PointSize, FontStyleConverter.ToFontStyle(Style)))
                        glyphs = renderer.RenderString(font, text, _margin);
                }
                else if (_loadErrors.Count == 0)
                {
                    renderer.Face = _library.NewFace(FileName, Index);
                    renderer.Face.SetCharSize((Fixed26Dot6)0, (Fixed26Dot6)PointSize, 0, 96);
                    FallbackFontRenderer.Get().PointSize = (int)PointSize;
                    try
                    {
                        glyphs = renderer.RenderString(renderer.Face, text, _margin);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new Error(Severity.Error, this, ex));
                    }
                }
                errors.AddRange(renderer.Errors);

                // A sample with nothing to show (a missing file, an empty text) shows its name in
                // the default font.
                if (glyphs == null)
                {
                    using (Font font = new Font(FontFamily.GenericSansSerif, PointSize, GraphicsUnit.Point))
                        glyphs = renderer.RenderString(font, GetSafeName(), _margin);
                }

                var image = new Bitmap(glyphs.Width, glyphs.Height);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(BackColor);
                    g.DrawImageUnscaled(glyphs, 0, 0);
                }
                glyphs.Dispose();
                return image;
            }
        }

        public override string ToString()
        {
            return "{0} #{1} ({2})".T(DisplayName, Index, FileName ?? Format);
        }
    }
}
