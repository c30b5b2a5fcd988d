/*
 * Turns a FontSample into read-only properties grouped by category for a PropertyGrid. The
 * sample's own values are copied first; then, only when its file exists, the face at the sample's
 * index is opened through Shell.FontLibrary, sized to the sample's point size, and its counts and
 * metrics read before the face is disposed. Without a file, the face and metric properties keep
 * their defaults of 0 and false.
 */
using System.ComponentModel;
using System.IO;
using SharpFont;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// A font sample's properties and its face's metrics, as the details window's PropertyGrid
    /// shows them.
    /// </summary>
    public class FontSampleDetails
    {
        public FontSampleDetails(FontSample sample)
        {
            Name = sample.Name;
            Style = sample.StyleName;
            Format = sample.Format;
            FileName = sample.FileName;
            Index = sample.Index;
            Status = sample.Status;
            // Only the number of render errors is kept, not the errors themselves.
            RenderErrors = sample.RenderErrors.Count;

            // A null or missing file ends construction here, before any face is opened.
            if (sample.FileName == null || !File.Exists(sample.FileName)) return;
            using (Face face = Shell.FontLibrary.NewFace(sample.FileName, sample.Index))
            {
                // A width of 0 takes the height and a horizontal resolution of 0 takes the
                // vertical, so the size is PointSize points at 96 dpi: 12 points gives 12 × 96 /
                // 72 = 16 pixels per em.
                face.SetCharSize((Fixed26Dot6)0, (Fixed26Dot6)sample.PointSize, 0, 96);
                FacesInFile = face.FaceCount;
                Glyphs = face.GlyphCount;
                Scalable = face.IsScalable;
                Kerning = face.HasKerning;
                // These metrics are 26.6 fixed-point pixel values at that size; the cast keeps
                // their fractions.
                Ascender = (float)face.Size.Metrics.Ascender;
                Descender = (float)face.Size.Metrics.Descender;
                LineHeight = (float)face.Size.Metrics.Height;
            }
        }

        [Category("Font")] public string Name { get; private set; }
        [Category("Font")] public string Style { get; private set; }
        [Category("Font")] public FontStatus Status { get; private set; }
        [Category("Font")] public int RenderErrors { get; private set; }

        [Category("File")] public string FileName { get; private set; }
        [Category("File")] public string Format { get; private set; }
        [Category("File"), Description("The index of the face in its file.")] public int Index { get; private set; }
        [Category("File")] public int FacesInFile { get; private set; }

        [Category("Metrics")] public int Glyphs { get; private set; }
        [Category("Metrics")] public bool Scalable { get; private set; }
        [Category("Metrics")] public bool Kerning { get; private set; }
        [Category("Metrics"), Description("Pixels above the baseline at the sample size.")] public float Ascender { get; private set; }
        [Category("Metrics"), Description("Pixels below the baseline at the sample size (negative).")] public float Descender { get; private set; }
        [Category("Metrics"), Description("Pixels from one baseline to the next at the sample size.")] public float LineHeight { get; private set; }
    }
}
