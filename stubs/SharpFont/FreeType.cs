// Stand-in for the SharpFont library (a FreeType wrapper, not served): the members the project
// calls, over Debian's FreeType (libfreetype.so.6) through DllImport, so fonts really load,
// measure, kern and render. FT_Long, FT_Pos and FT_Fixed are C longs: IntPtr on 64-bit Linux.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
	internal static class FT
	{
		const string Lib = "libfreetype.so.6";

		[DllImport(Lib)] internal static extern Error FT_Init_FreeType(out IntPtr library);
		[DllImport(Lib)] internal static extern void FT_Library_Version(IntPtr library, out int major, out int minor, out int patch);
		[DllImport(Lib)] internal static extern Error FT_New_Face(IntPtr library, string path, IntPtr faceIndex, out IntPtr face);
		[DllImport(Lib)] internal static extern Error FT_Done_Face(IntPtr face);
		[DllImport(Lib)] internal static extern Error FT_Set_Char_Size(IntPtr face, IntPtr width, IntPtr height, uint hres, uint vres);
		[DllImport(Lib)] internal static extern uint FT_Get_Char_Index(IntPtr face, UIntPtr charcode);
		[DllImport(Lib)] internal static extern Error FT_Get_Kerning(IntPtr face, uint left, uint right, uint mode, out FT_Vector kerning);
		[DllImport(Lib)] internal static extern Error FT_Load_Glyph(IntPtr face, uint glyphIndex, int flags);
		[DllImport(Lib)] internal static extern Error FT_Render_Glyph(IntPtr slot, RenderMode mode);

		internal static void Check(Error error)
		{
			if (error != Error.Ok) throw new FreeTypeException(error);
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct FT_Vector { public IntPtr x, y; }

	[StructLayout(LayoutKind.Sequential)]
	internal struct FT_FaceRec
	{
		public IntPtr num_faces, face_index, face_flags, style_flags, num_glyphs;
		public IntPtr family_name, style_name;
		public int num_fixed_sizes;
		public IntPtr available_sizes;
		public int num_charmaps;
		public IntPtr charmaps;
		public IntPtr generic_data, generic_finalizer;
		public IntPtr bbox_xMin, bbox_yMin, bbox_xMax, bbox_yMax;
		public ushort units_per_EM;
		public short ascender, descender, height, max_advance_width, max_advance_height, underline_position, underline_thickness;
		public IntPtr glyph, size, charmap;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct FT_SizeRec
	{
		public IntPtr face, generic_data, generic_finalizer;
		public ushort x_ppem, y_ppem;
		public IntPtr x_scale, y_scale, ascender, descender, height, max_advance;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct FT_GlyphSlotRec
	{
		public IntPtr library, face, next;
		public uint glyph_index;
		public IntPtr generic_data, generic_finalizer;
		public IntPtr width, height, horiBearingX, horiBearingY, horiAdvance, vertBearingX, vertBearingY, vertAdvance;
		public IntPtr linearHoriAdvance, linearVertAdvance;
		public FT_Vector advance;
		public uint format;
		public FT_BitmapRec bitmap;
		public int bitmap_left, bitmap_top;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct FT_BitmapRec
	{
		public uint rows, width;
		public int pitch;
		public IntPtr buffer;
		public ushort num_grays;
		public byte pixel_mode, palette_mode;
		public IntPtr palette;
	}

	/// <summary>FreeType's error codes (the ones a font file gives most).</summary>
	public enum Error
	{
		/// <summary>
		/// SharpFont's Error enum names every FreeType error code. This one names only these, so
		/// any other code still throws a FreeTypeException, but its message shows a bare number
		/// instead of a name.
		/// </summary>
		Ok = 0x00,
		CannotOpenResource = 0x01,
		UnknownFileFormat = 0x02,
		InvalidFileFormat = 0x03,
		InvalidVersion = 0x04,
		InvalidArgument = 0x06,
		InvalidGlyphIndex = 0x10,
		InvalidCharacterCode = 0x11,
		InvalidPixelSize = 0x17,
		InvalidFaceHandle = 0x23,
		OutOfMemory = 0x40,
	}

	public class FreeTypeException : Exception
	{
		public FreeTypeException(Error error) : base("FreeType error: " + error)
		{
			Error = error;
		}

		public Error Error { get; private set; }
	}

	[Flags]
	public enum StyleFlags { None = 0, Italic = 1 << 0, Bold = 1 << 1 }

	public enum KerningMode : uint { Default = 0, Unfitted = 1, Unscaled = 2 }

	public enum RenderMode : uint { Normal = 0, Light = 1, Mono = 2, Lcd = 3, VerticalLcd = 4 }

	[Flags]
	public enum LoadFlags { Default = 0, NoScale = 1 << 0, NoHinting = 1 << 1, Render = 1 << 2, NoBitmap = 1 << 3 }

	public enum LoadTarget { Normal = 0, Light = 1 << 16, Mono = 2 << 16 }

	/// <summary>A 26.6 fixed-point number, FreeType's measure of pixels.</summary>
	public struct Fixed26Dot6
	{
		private readonly long _value;

		private Fixed26Dot6(long raw) { _value = raw; }

		internal static Fixed26Dot6 FromRaw(IntPtr raw) { return new Fixed26Dot6(raw.ToInt64()); }
		internal IntPtr Raw { get { return new IntPtr(_value); } }

		public static explicit operator Fixed26Dot6(int value) { return new Fixed26Dot6((long)value << 6); }
		public static explicit operator Fixed26Dot6(float value) { return new Fixed26Dot6((long)Math.Round(value * 64f)); }
		public static explicit operator Fixed26Dot6(double value) { return new Fixed26Dot6((long)Math.Round(value * 64d)); }
		public static explicit operator float(Fixed26Dot6 value) { return value._value / 64f; }
		public static explicit operator double(Fixed26Dot6 value) { return value._value / 64d; }
		public static bool operator <(Fixed26Dot6 a, Fixed26Dot6 b) { return a._value < b._value; }
		public static bool operator >(Fixed26Dot6 a, Fixed26Dot6 b) { return a._value > b._value; }

		public override string ToString() { return ((double)this).ToString(); }
	}

	public struct FTVector26Dot6
	{
		internal FTVector26Dot6(FT_Vector v) { X = Fixed26Dot6.FromRaw(v.x); Y = Fixed26Dot6.FromRaw(v.y); }

		public Fixed26Dot6 X { get; private set; }
		public Fixed26Dot6 Y { get; private set; }
	}
}
