// Stand-in for SharpFont (see FreeType.cs): the library handle and the faces it opens.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
	/// <summary>
	/// Unlike SharpFont's Library, which is IDisposable and ends FreeType when disposed, this class
	/// has no Dispose, so its FreeType instance stays open for the life of the process.
	/// </summary>
	public class Library
	{
		internal IntPtr Handle;

		public Library()
		{
			FT.Check(FT.FT_Init_FreeType(out Handle));
		}

		public Version Version
		{
			get
			{
				FT.FT_Library_Version(Handle, out int major, out int minor, out int patch);
				return new Version(major, minor, patch);
			}
		}

		public Face NewFace(string path, int faceIndex)
		{
			return new Face(this, path, faceIndex);
		}
	}

	/// <summary>One face of a font file, with its size set by SetCharSize.</summary>
	public class Face : IDisposable
	{
		private const long FT_FACE_FLAG_SCALABLE = 1 << 0;
		private const long FT_FACE_FLAG_KERNING = 1 << 6;

		private IntPtr _handle;

		public Face(Library library, string path) : this(library, path, 0)
		{
		}

		public Face(Library library, string path, int faceIndex)
		{
			FT.Check(FT.FT_New_Face(library.Handle, path, new IntPtr(faceIndex), out _handle));
		}

		private FT_FaceRec Rec
		{
			get
			{
				if (_handle == IntPtr.Zero) throw new ObjectDisposedException("Face");
				return Marshal.PtrToStructure<FT_FaceRec>(_handle);
			}
		}

		public int FaceCount { get { return (int)Rec.num_faces; } }
		public int FaceIndex { get { return (int)Rec.face_index; } }
		public string FamilyName { get { return Marshal.PtrToStringAnsi(Rec.family_name); } }
		public string StyleName { get { return Marshal.PtrToStringAnsi(Rec.style_name); } }
		public StyleFlags StyleFlags { get { return (StyleFlags)Rec.style_flags.ToInt64(); } }
		public int GlyphCount { get { return (int)Rec.num_glyphs; } }
		public bool IsScalable { get { return (Rec.face_flags.ToInt64() & FT_FACE_FLAG_SCALABLE) != 0; } }
		public bool HasKerning { get { return (Rec.face_flags.ToInt64() & FT_FACE_FLAG_KERNING) != 0; } }

		public FTSize Size { get { return new FTSize(Marshal.PtrToStructure<FT_SizeRec>(Rec.size)); } }
		public GlyphSlot Glyph { get { return new GlyphSlot(Rec.glyph); } }

		/// <summary>Sets the size in points at the given resolution; 0 means "same as the other".</summary>
		public void SetCharSize(Fixed26Dot6 width, Fixed26Dot6 height, uint horizontalResolution, uint verticalResolution)
		{
			FT.Check(FT.FT_Set_Char_Size(_handle, width.Raw, height.Raw, horizontalResolution, verticalResolution));
		}

		/// <summary>The glyph of a character code; 0 when the face lacks it.</summary>
		public uint GetCharIndex(uint charCode)
		{
			return FT.FT_Get_Char_Index(_handle, new UIntPtr(charCode));
		}

		public FTVector26Dot6 GetKerning(uint leftGlyph, uint rightGlyph, KerningMode mode)
		{
			FT.Check(FT.FT_Get_Kerning(_handle, leftGlyph, rightGlyph, (uint)mode, out FT_Vector v));
			return new FTVector26Dot6(v);
		}

		public void LoadGlyph(uint glyphIndex, LoadFlags flags, LoadTarget target)
		{
			FT.Check(FT.FT_Load_Glyph(_handle, glyphIndex, (int)flags | (int)target));
		}

		public void Dispose()
		{
			if (_handle != IntPtr.Zero) FT.FT_Done_Face(_handle);
			_handle = IntPtr.Zero;
		}
	}

	public class FTSize
	{
		internal FTSize(FT_SizeRec rec) { Metrics = new SizeMetrics(rec); }

		public SizeMetrics Metrics { get; private set; }
	}

	public class SizeMetrics
	{
		internal SizeMetrics(FT_SizeRec rec)
		{
			Ascender = Fixed26Dot6.FromRaw(rec.ascender);
			Descender = Fixed26Dot6.FromRaw(rec.descender);
			Height = Fixed26Dot6.FromRaw(rec.height);
		}

		public Fixed26Dot6 Ascender { get; private set; }
		public Fixed26Dot6 Descender { get; private set; }
		public Fixed26Dot6 Height { get; private set; }
	}

	/// <summary>The glyph last loaded into a face, its metrics and, once rendered, its bitmap.</summary>
	public class GlyphSlot
	{
		private readonly IntPtr _handle;

		internal GlyphSlot(IntPtr handle) { _handle = handle; }

		private FT_GlyphSlotRec Rec { get { return Marshal.PtrToStructure<FT_GlyphSlotRec>(_handle); } }

		public GlyphMetrics Metrics { get { return new GlyphMetrics(Rec); } }
		public FTVector26Dot6 Advance { get { return new FTVector26Dot6(Rec.advance); } }
		public int BitmapLeft { get { return Rec.bitmap_left; } }
		public FTBitmap Bitmap { get { return new FTBitmap(Rec); } }

		public void RenderGlyph(RenderMode mode)
		{
			FT.Check(FT.FT_Render_Glyph(_handle, mode));
		}
	}

	/// <summary>
	/// SharpFont's GlyphMetrics also gives the horizontal advance and the vertical bearings and
	/// advance. This one copies only the width, the height and the two horizontal bearings.
	/// </summary>
	public class GlyphMetrics
	{
		internal GlyphMetrics(FT_GlyphSlotRec rec)
		{
			Width = Fixed26Dot6.FromRaw(rec.width);
			Height = Fixed26Dot6.FromRaw(rec.height);
			HorizontalBearingX = Fixed26Dot6.FromRaw(rec.horiBearingX);
			HorizontalBearingY = Fixed26Dot6.FromRaw(rec.horiBearingY);
		}

		public Fixed26Dot6 Width { get; private set; }
		public Fixed26Dot6 Height { get; private set; }
		public Fixed26Dot6 HorizontalBearingX { get; private set; }
		public Fixed26Dot6 HorizontalBearingY { get; private set; }
	}

	/// <summary>A rendered glyph: Rows × Width pixels of 8-bit coverage, Pitch bytes a row.</summary>
	public class FTBitmap
	{
		internal FTBitmap(FT_GlyphSlotRec rec)
		{
			Rows = (int)rec.bitmap.rows;
			Width = (int)rec.bitmap.width;
			Pitch = rec.bitmap.pitch;
			Buffer = rec.bitmap.buffer;
		}

		public int Rows { get; private set; }
		public int Width { get; private set; }
		public int Pitch { get; private set; }
		public IntPtr Buffer { get; private set; }

		public byte[] BufferData
		{
			get
			{
				var data = new byte[Math.Abs(Pitch) * Rows];
				if (data.Length > 0) Marshal.Copy(Buffer, data, 0, data.Length);
				return data;
			}
		}
	}
}
