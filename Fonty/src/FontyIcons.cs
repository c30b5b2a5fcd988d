using System.Drawing;
using System.IO;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// Fonty's icons. The art is not part of the code base: each is a blank 128×128 placeholder;
    /// the document windows ask for 512×512 and get this, the nearest size.
    /// </summary>
    public static class FontyIcons
    {
        public static Icon Fonty { get { return Blank(); } }

        public static Icon FontBag { get { return Blank(); } }

        /// <summary>
        /// A transparent 128×128 icon, written as an .ico file with one 32-bit image.
        /// </summary>
        private static Icon Blank()
        {
            const int size = 128;
            int pixels = size * size * 4, mask = size / 8 * size;
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write((short)0); w.Write((short)1); w.Write((short)1);
            w.Write((byte)size); w.Write((byte)size); w.Write((byte)0); w.Write((byte)0);
            w.Write((short)1); w.Write((short)32); w.Write(40 + pixels + mask); w.Write(22);
            w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)32);
            w.Write(0); w.Write(pixels + mask); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            w.Write(new byte[pixels + mask]);
            stream.Position = 0;
            return new Icon(stream);
        }
    }
}
