/*
 * Builds one list of installed font family and style pairs by merging two sources: a GDI
 * EnumFontFamiliesEx pass, whose callback fills a private list, and System.Drawing's
 * InstalledFontCollection, which is checked style by style. Get hands out one shared instance that
 * is created on first call. Each constructor call loads the list at once, and Reload rebuilds it,
 * so the list can pick up fonts installed later. Contains checks the GDI records before the
 * inherited lookup. CreateFont builds a Drawing font from a hand-filled LOGFONT, so an unsupported
 * style does not make the family-and-style constructor throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace ELLARIO.Fonty
{
    public class InstalledFonts : FontBag
    {
        /// <summary>
        /// Holds the GDI enumerator and its growing record list. That list persists between
        /// reloads, so ReloadInternal clears it first.
        /// </summary>
        FontEnumerater _fonts;
        System.Drawing.Text.InstalledFontCollection _installedFontCollection;
        static InstalledFonts _instance;

        /// <summary>
        /// Singleton because it can take a while to load lots of fonts.
        /// </summary>
        /// <returns></returns>
        public static InstalledFonts Get()
        {
            // Created lazily on the first call and reused after that. The public constructor can
            // still make separate instances, and each of them pays for its own full load.
            if (_instance == null)
                _instance = new InstalledFonts();

            return _instance;
        }
        public InstalledFonts()
        {
            _fonts = new FontEnumerater();
            _installedFontCollection = new System.Drawing.Text.InstalledFontCollection();
            ReloadInternal();
        }

        void ReloadInternal()
        {
            // Clearing first makes Reload replace the list, not append to it.
            Fonts.Clear();
            //
            // Combining results from two different ways to enumerate fonts so that we get more complete
            // listing than would come from either one alone.
            //

            _fonts.FontFamilies.Clear();
            // Runs the GDI enumeration. This fills FontFamilies through EnumFontCallback before
            // the call returns.
            _fonts.GetFonts();
            foreach(var ff in _fonts.FontFamilies)
            {
                // Index stays 0 and FileName stays null, so equality between entries rests only on
                // family name and style. Each GDI record carries elfFullName, which can differ
                // from the family name InstalledFontCollection reports, so one face may appear
                // under both names.
                var fbf = new FontBagFont()
                {
                    FamilyName = ff.FontName,
                    Style = ff.Style,
                };
                // GDI reports a face once per character set it supports. This check keeps repeats
                // out of Fonts, though FontFamilies itself keeps every record.
                if (!Fonts.Contains(fbf))
                    Fonts.Add(fbf);
            }

            foreach (var ff in _installedFontCollection.Families)
            {
                // Tries every System.Drawing.FontStyle value, including Underline and Strikeout.
                // IsStyleAvailable drops those the family cannot render, and FontStyleConverter
                // maps the rest to FontStyleFlags.
                foreach(var s in Enum.GetValues(typeof(System.Drawing.FontStyle)).Cast<System.Drawing.FontStyle>())
                {
                    if (!ff.IsStyleAvailable(s))
                        continue;
                    var fbf = new FontBagFont()
                    {
                        FamilyName = ff.Name,
                        Style = FontStyleConverter.ToFontStyleFlags(s),
                    };

                    if (!Fonts.Contains(fbf))
                        Fonts.Add(fbf);
                }
            }
        }

        public void Reload()
        {
            ReloadInternal();
        }

        /// <summary>
        /// Declared with new, so it hides the base member. A caller holding this object as a
        /// FontBag gets only the base lookup. Names are compared with ==, which is ordinal and
        /// case-sensitive.
        /// </summary>
        public new bool Contains(string familyname, FontStyleFlags style)
        {
            foreach (var ff in _fonts.FontFamilies)
            {
                if (ff.FontName == familyname && ff.Style == style)
                    return true;
            }
            // Falls back to the base lookup when no GDI record matches the name and style exactly.
            return base.Contains(familyname, style);
        }

        /// <summary>
        /// This is a better font creator.   Creating with Family and Style throws exception if font doesn't actually support style.
        /// </summary>
        /// <param name="fontname"></param>
        /// <param name="size"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public static System.Drawing.Font CreateFont(string fontname, int size, FontStyleFlags style)
        {
            // The work is done by the nested enumerator class, which also owns the LOGFONT type
            // and the GDI imports.
            return FontEnumerater.CreateFont(fontname, size, style);
        }

        private class FontEnumerater
        {
            private const byte DEFAULT_CHARSET = 1;
            private const byte SHIFTJIS_CHARSET = 128;
            private const byte JOHAB_CHARSET = 130;
            private const byte EASTEUROPE_CHARSET = 238;
            private const byte DEFAULT_PITCH = 0;
            private const byte FIXED_PITCH = 1;
            private const byte VARIABLE_PITCH = 2;
            private const byte FF_DONTCARE = 0;
            private const byte FF_ROMAN = 16;
            private const byte FF_SWISS = 32;
            private const byte FF_MODERN = 48;
            private const byte FF_SCRIPT = 64;
            private const byte FF_DECORATIVE = 80;

            /// <summary>
            /// Kept in a field so the delegate stays reachable while native code calls back through
            /// it during EnumFontFamiliesEx.
            /// </summary>
            public EnumFontExDelegate enumFontDelegate;

            /// <summary>
            /// CharSet.Auto must match the CharSet.Auto on LOGFONT and ENUMLOGFONTEX, so the
            /// strings GDI writes and the marshaled strings use the same width.
            /// </summary>
            [DllImport("gdi32.dll", EntryPoint = "EnumFontFamiliesEx", CharSet = CharSet.Auto)]
            private static extern int EnumFontFamiliesEx(IntPtr hdc, [In] IntPtr pLogfont, EnumFontExDelegate lpEnumFontFamExProc, IntPtr lParam, uint dwFlags);

            [DllImport("gdi32.dll", EntryPoint = "CreateFontIndirect", CharSet = CharSet.Auto)]
            private static extern IntPtr CreateFontIndirect([In] [MarshalAs(UnmanagedType.LPStruct)] LOGFONT lplf);

            [DllImport("gdi32.dll")]
            private static extern bool DeleteObject(IntPtr hObject);

            private List<FontFamily> _fonts = new List<FontFamily>();

            public FontEnumerater()
            {
            }

            public List<FontFamily> FontFamilies
            {
                get { return _fonts; }
                set { _fonts = value; }
            }

            public void GetFonts()
            {
                // CreateLogFont sets DEFAULT_CHARSET, so enumeration is not limited to one
                // character set. That is why a single face can arrive several times.
                LOGFONT logFont = CreateLogFont("");
                // EnumFontFamiliesEx takes the LOGFONT as a raw pointer here, so the managed
                // object is copied into unmanaged memory. The finally block frees that memory.
                IntPtr plogFont = Marshal.AllocHGlobal(Marshal.SizeOf(logFont));
                Marshal.StructureToPtr(logFont, plogFont, true);
                int result = 0;
                try
                {
                    // GDI enumeration needs a device context. A temporary PictureBox supplies a
                    // Graphics whose HDC is borrowed and then released once enumeration ends.
                    PictureBox pictureBox = new PictureBox();
                    Graphics graphics = pictureBox.CreateGraphics();
                    IntPtr hdc = graphics.GetHdc();
                    enumFontDelegate = new EnumFontExDelegate(EnumFontCallback);
                    // The call runs synchronously, calling EnumFontCallback once per font and
                    // character set. It returns the last value the callback returned.
                    result = EnumFontFamiliesEx(hdc, plogFont, enumFontDelegate, IntPtr.Zero, 0);
                    Log.Trace("EnumFontFamiliesEx = {0}", result);
                    Trace.WriteLine("EnumFontFamiliesEx = " + result.ToString());
                    graphics.ReleaseHdc(hdc);
                }
                catch
                {
                    // On an exception, the enumeration stops, but FontFamilies keeps every record
                    // the callback added before the failure.
                    Log.Trace("EnumFontFamiliesEx = {0}", result);
                    Trace.WriteLine("Error!");
                }
                finally
                {
                    // Runs on both paths, so the unmanaged LOGFONT copy is freed even when
                    // enumeration throws.
                    Marshal.DestroyStructure(plogFont, typeof(LOGFONT));
                    Marshal.FreeHGlobal(plogFont);
                }
            }

            /// <summary>
            /// Maps one GDI record to a style and font type, then appends it to FontFamilies.
            /// </summary>
            public int EnumFontCallback(ref ENUMLOGFONTEX lpelfe, ref NEWTEXTMETRICEX lpntme, int fontType, int lParam)
            {
                try
                {
                    FontType type;
                    FontStyleFlags style = FontStyleFlags.Regular;
                    // A weight of FW_BOLD (700) or more counts as bold. For example, 600
                    // (semibold) maps to Regular or Italic, while 800 maps to Bold or BoldItalic.
                    if (lpelfe.elfLogFont.lfWeight >= FontWeight.FW_BOLD)
                    {
                        if (lpelfe.elfLogFont.lfItalic)
                            style = FontStyleFlags.BoldItalic;
                        else
                            style = FontStyleFlags.Bold;
                    }
                    else
                    {
                        if (lpelfe.elfLogFont.lfItalic)
                            style = FontStyleFlags.Italic;
                        else
                            style = FontStyleFlags.Regular;
                    }

                    // Only an exact fontType of 2 or 4 keeps its value. Any other combination of
                    // type bits, such as 6, becomes Unknown.
                    if (fontType == (int)FontType.PostScript || fontType == (int)FontType.TrueType)
                        type = (FontType)fontType;
                    else
                        type = FontType.Unknown;

                    FontFamilies.Add(new FontFamily(lpelfe.elfFullName, type, style));
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                }
                // Returning nonzero tells GDI to go on enumerating. Because exceptions are caught
                // above, one bad record does not end the pass.
                return 1;
            }

            /// <summary>
            /// A zero height and width with FW_DONTCARE leaves the size and weight unconstrained,
            /// so the face name and charset are the only filters.
            /// </summary>
            public static LOGFONT CreateLogFont(string fontname)
            {
                LOGFONT logFont = new LOGFONT();
                logFont.lfHeight = 0;
                logFont.lfWidth = 0;
                logFont.lfEscapement = 0;
                logFont.lfOrientation = 0;
                logFont.lfWeight = FontWeight.FW_DONTCARE;
                logFont.lfItalic = false;
                logFont.lfUnderline = false;
                logFont.lfStrikeOut = false;
                logFont.lfCharSet = FontCharSet.DEFAULT_CHARSET;
                logFont.lfOutPrecision = FontPrecision.OUT_DEFAULT_PRECIS;
                logFont.lfClipPrecision = FontClipPrecision.CLIP_DEFAULT_PRECIS;
                logFont.lfQuality = FontQuality.DEFAULT_QUALITY;
                logFont.lfPitchAndFamily = FontPitchAndFamily.DEFAULT_PITCH;
                logFont.lfFaceName = fontname;
                return logFont;
            }

            /// <summary>
            /// Fields not set here keep their zero defaults, so lfCharSet is ANSI_CHARSET and the
            /// precisions are their defaults. When style has both the Bold and Italic flags, the
            /// result is lfItalic true and lfWeight 700; with neither flag, it is false and 400.
            /// </summary>
            public static Font CreateFont(string fontname, int size, FontStyleFlags style)
            {
                LOGFONT logFont = new LOGFONT();
                logFont.lfFaceName = fontname;
                logFont.lfHeight = size;
                logFont.lfQuality = FontQuality.DEFAULT_QUALITY;
                logFont.lfItalic = style.HasFlag(FontStyleFlags.Italic);
                logFont.lfWeight = style.HasFlag(FontStyleFlags.Bold) ? FontWeight.FW_BOLD : FontWeight.FW_NORMAL;
                // The GDI handle is deleted at once. The returned Font comes from Font.FromLogFont
                // on the managed LOGFONT, not from this handle.
                IntPtr hfont = CreateFontIndirect(logFont);
                DeleteObject(hfont);
                return Font.FromLogFont(logFont);
            }

            /// <summary>
            /// A class, so CreateFontIndirect can take it through LPStruct and Font.FromLogFont can
            /// take it as an object. Field order and sizes follow the Win32 LOGFONT layout: the
            /// byte-based enums and the U1 booleans each take one byte, and the face name is a
            /// fixed 32-character buffer.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            public class LOGFONT
            {
                public int lfHeight;
                public int lfWidth;
                public int lfEscapement;
                public int lfOrientation;
                public FontWeight lfWeight;
                [MarshalAs(UnmanagedType.U1)]
                public bool lfItalic;
                [MarshalAs(UnmanagedType.U1)]
                public bool lfUnderline;
                [MarshalAs(UnmanagedType.U1)]
                public bool lfStrikeOut;
                public FontCharSet lfCharSet;
                public FontPrecision lfOutPrecision;
                public FontClipPrecision lfClipPrecision;
                public FontQuality lfQuality;
                public FontPitchAndFamily lfPitchAndFamily;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
                public string lfFaceName;
            }

            /// <summary>
            /// One raw GDI record, holding the full face name, the classified font type and the
            /// derived style. ReloadInternal and Contains read these records.
            /// </summary>
            internal class FontFamily
            {
                public string FontName { get; set; }
                public FontType FontType { get; set; }
                public FontStyleFlags Style { get; set; }

                public FontFamily(string fontName, FontType fontType, FontStyleFlags style)
                {
                    FontName = fontName;
                    this.FontType = fontType;
                    Style = style;
                }
            }

            /// <summary>
            /// Laid out to match the native ENUMLOGFONTEX that GDI passes by reference. The
            /// full-name buffer is 64 characters and the style and script buffers are 32 each.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            public struct ENUMLOGFONTEX
            {
                public LOGFONT elfLogFont;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
                public string elfFullName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
                public string elfStyle;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
                public string elfScript;
            }

            /// <summary>
            /// The signature GDI calls for each enumerated font. Here lParam is always the
            /// IntPtr.Zero passed to EnumFontFamiliesEx.
            /// </summary>
            public delegate int EnumFontExDelegate(ref ENUMLOGFONTEX lpelfe, ref NEWTEXTMETRICEX lpntme, int FontType, int lParam);

            public struct FONTSIGNATURE
            {
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
                private int[] fsUsb;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
                private int[] fsCsb;
            }

            public enum FontCharSet : byte
            {
                ANSI_CHARSET = 0,
                DEFAULT_CHARSET = 1,
                SYMBOL_CHARSET = 2,
                SHIFTJIS_CHARSET = 128,
                HANGEUL_CHARSET = 129,
                HANGUL_CHARSET = 129,
                GB2312_CHARSET = 134,
                CHINESEBIG5_CHARSET = 136,
                OEM_CHARSET = 255,
                JOHAB_CHARSET = 130,
                HEBREW_CHARSET = 177,
                ARABIC_CHARSET = 178,
                GREEK_CHARSET = 161,
                TURKISH_CHARSET = 162,
                VIETNAMESE_CHARSET = 163,
                THAI_CHARSET = 222,
                EASTEUROPE_CHARSET = 238,
                RUSSIAN_CHARSET = 204,
                MAC_CHARSET = 77,
                BALTIC_CHARSET = 186,
            }

            public enum FontClipPrecision : byte
            {
                CLIP_DEFAULT_PRECIS = 0,
                CLIP_CHARACTER_PRECIS = 1,
                CLIP_STROKE_PRECIS = 2,
                CLIP_MASK = 15,
                CLIP_LH_ANGLES = 16,
                CLIP_TT_ALWAYS = 32,
                CLIP_DFA_DISABLE = 64,
                CLIP_EMBEDDED = 128,
            }

            /// <summary>
            /// Pitch uses the low bits and family uses the high nibble, so values are combined with
            /// OR. For example, VARIABLE_PITCH | FF_SWISS is 2 + 32 = 34.
            /// </summary>
            [Flags]
            public enum FontPitchAndFamily : byte
            {
                DEFAULT_PITCH = 0,
                FIXED_PITCH = 1,
                VARIABLE_PITCH = 2,
                FF_DONTCARE = 0,
                FF_ROMAN = 16,
                FF_SWISS = 32,
                FF_MODERN = 48,
                FF_SCRIPT = 64,
                FF_DECORATIVE = 80,
            }

            public enum FontPrecision : byte
            {
                OUT_DEFAULT_PRECIS = 0,
                OUT_STRING_PRECIS = 1,
                OUT_CHARACTER_PRECIS = 2,
                OUT_STROKE_PRECIS = 3,
                OUT_TT_PRECIS = 4,
                OUT_DEVICE_PRECIS = 5,
                OUT_RASTER_PRECIS = 6,
                OUT_TT_ONLY_PRECIS = 7,
                OUT_OUTLINE_PRECIS = 8,
                OUT_SCREEN_OUTLINE_PRECIS = 9,
                OUT_PS_ONLY_PRECIS = 10,
            }

            public enum FontQuality : byte
            {
                DEFAULT_QUALITY = 0,
                DRAFT_QUALITY = 1,
                PROOF_QUALITY = 2,
                NONANTIALIASED_QUALITY = 3,
                ANTIALIASED_QUALITY = 4,
                CLEARTYPE_QUALITY = 5,
                CLEARTYPE_NATURAL_QUALITY = 6,
            }

            /// <summary>
            /// Compared against the raw fontType value GDI passes to the callback. Unknown is what
            /// the callback assigns to anything that is not exactly 2 or 4.
            /// </summary>
            internal enum FontType : int
            {
                Unknown = 1,
                TrueType = 4,
                PostScript = 2,
            }

            /// <summary>
            /// Weights run from 0 to 900 in steps of 100. EnumFontCallback uses FW_BOLD as its bold
            /// threshold, and CreateFont chooses between FW_BOLD and FW_NORMAL.
            /// </summary>
            public enum FontWeight : int
            {
                FW_DONTCARE = 0,
                FW_THIN = 100,
                FW_EXTRALIGHT = 200,
                FW_LIGHT = 300,
                FW_NORMAL = 400,
                FW_MEDIUM = 500,
                FW_SEMIBOLD = 600,
                FW_BOLD = 700,
                FW_EXTRABOLD = 800,
                FW_HEAVY = 900,
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            public struct NEWTEXTMETRIC
            {
                public int tmHeight;
                public int tmAscent;
                public int tmDescent;
                public int tmInternalLeading;
                public int tmExternalLeading;
                public int tmAveCharWidth;
                public int tmMaxCharWidth;
                public int tmWeight;
                public int tmOverhang;
                public int tmDigitizedAspectX;
                public int tmDigitizedAspectY;
                public char tmFirstChar;
                public char tmLastChar;
                public char tmDefaultChar;
                public char tmBreakChar;
                public byte tmItalic;
                public byte tmUnderlined;
                public byte tmStruckOut;
                public byte tmPitchAndFamily;
                public byte tmCharSet;
                private int ntmFlags;
                private int ntmSizeEM;
                private int ntmCellHeight;
                private int ntmAvgWidth;
            }

            public struct NEWTEXTMETRICEX
            {
                private NEWTEXTMETRIC ntmTm;
                private FONTSIGNATURE ntmFontSig;
            }
        }
    }
}
