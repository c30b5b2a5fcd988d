namespace ELLARIO.Fonty
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;


    /// <summary>
    /// Responsive for the saving and loading of <see cref="FontBag"/> objects.
    /// </summary>
    [XmlRoot("FontBag")]
    public class FontBag
    {
        /// <summary>
        /// Not written to the XML. Open and Save fill it from the path they use.
        /// </summary>
        [XmlIgnore]
        public string? Filename { get; set; }

        /// <summary>
        /// Not serialized. Every property setter sets this flag, so constructors and Save clear it
        /// again after assigning properties.
        /// </summary>
        [XmlIgnore]
        public bool IsDirty { get; private set; } = false;

        [XmlElement]
        [DefaultValue(FontFileHandling.LinkAbsolute)]
        public FontFileHandling FontFileHandling
        {
            get { return this._fontFileHandling; }
            set { this._fontFileHandling = value; this.IsDirty = true; }
        }
        private FontFileHandling _fontFileHandling = FontFileHandling.LinkAbsolute;

        [XmlElement]
        [DefaultValue(null)]
        public string? SampleText
        {
            get { return this._sampleText; }
            set { this._sampleText = value; IsDirty = true; }
        }
        private string? _sampleText = null;

        [XmlElement]
        [DefaultValue(24)]
        public int PointSize
        {
            get { return this._pointSize; }
            set { this._pointSize = value; IsDirty = true; }
        }
        private int _pointSize = 24;

        [XmlArray("Fonts")]
        [XmlArrayItem("Font")]
        public List<FontBagFont> Fonts { get; set; }


        public FontBag()
        {
            this.Fonts = new List<FontBagFont>();
            IsDirty = false;
        }

        /// <summary>
        /// Add marks the bag dirty for each sample, so the flag is reset once the initial samples
        /// are in.
        /// </summary>
        public FontBag(List<FontSample> list)
            : this()
        {
            this.AddRange(list);
            IsDirty = false;
        }

        public FontBag(FontSampleCollection samples)
            : this()
        {
            this.AddRange(samples);
            IsDirty = false;
        }


        /// <summary>
        /// Fonts has a public setter and can be replaced with null. Every add path recreates an
        /// empty list first.
        /// </summary>
        private void GuardSamples()
        {
            if (this.Fonts == null)
                this.Fonts = new List<FontBagFont>();
        }

        /// <summary>
        /// Matches on family name and style only. It returns at the first hit.
        /// </summary>
        public bool Contains(string familyname, FontStyleFlags style)
        {
            foreach (FontBagFont f in this.Fonts)
            {
                if (f.FamilyName == familyname && f.Style == style)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Equality is decided by FontBagFont.Equals.
        /// </summary>
        public bool Contains(FontBagFont fbf)
        {
            foreach (FontBagFont f in this.Fonts)
            {
                if (f.Equals(fbf))
                    return true;
            }

            return false;
        }

        public void AddRange(List<FontSample> list)
        {
            this.GuardSamples();
            foreach (FontSample s in list)
                this.Add(s);
        }

        public void AddRange(FontSampleCollection samples)
        {
            this.GuardSamples();
            foreach (FontSample s in samples)
                this.Add(s);
        }

        public void Add(FontSample sample)
        {
            this.GuardSamples();
            Add(new FontBagFont(sample));
        }
        public void Add(FontBagFont sample)
        {
            this.GuardSamples();
            this.Fonts.Add(sample);
            IsDirty = true;
        }

        /// <summary>
        /// Returns null when the XML does not deserialize to a FontBag.
        /// </summary>
        public static FontBag? Open(string filename)
        {
            FontBag? fontBag = null;

            try
            {
                using (TextReader reader = new StreamReader(filename))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(FontBag));
                    fontBag = xmlSerializer.Deserialize(reader) as FontBag;
                    if (fontBag != null)
                    {
                        fontBag.Filename = filename;
                        // The saved size stands; the setters the serializer ran leave no change.
                        fontBag.IsDirty = false;
                    }
                    reader.Close();
                }
            }
            // The serializer reports a malformed or foreign file as an InvalidOperationException
            // around the XML error.
            catch (System.InvalidOperationException ex)
            {
                Dialog.ShowError("The FontBag could not be opened", ex.InnerException!.Message);
            }

            return fontBag;
        }

        /// <summary>
        /// The file name, sample text and point size are stored on the bag first, so they are
        /// written into the XML. The same FileInfo is returned, or null when it was not written.
        /// </summary>
        public FileInfo Save(FileInfo file, DirectoryInfo dir, string sampleText, int pointSize)
        {
            this.Filename = file.FullName;
            this.SampleText = sampleText;
            this.PointSize = pointSize;
            try
            {
                using (StreamWriter w = new StreamWriter(file.FullName))
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps the serializer from
                    // adding xsi and xsd declarations to the root element.
                    ns.Add(string.Empty, string.Empty);

                    XmlSerializer s = new XmlSerializer(typeof(FontBag));
                    s.Serialize(w, this, ns);
                    w.Close();
                }
            }
            // The serializer reports text it cannot write as an InvalidOperationException around
            // the cause; a path that cannot be written is an IOException or an access error.
            catch (System.Exception ex) when (ex is System.InvalidOperationException || ex is IOException || ex is System.UnauthorizedAccessException)
            {
                Dialog.ShowError("The FontBag could not be saved", (ex.InnerException ?? ex).Message);
                return null;
            }

            // The three setters above marked the bag dirty. The flag is cleared once the bag is
            // written.
            IsDirty = false;
            return file;
        }
    }
}
