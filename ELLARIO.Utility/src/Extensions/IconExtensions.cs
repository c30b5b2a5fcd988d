/*
 * Converts an Icon into a square Bitmap or Icon of a given size. For sizes of 128 and above,
 * ToBitmap first tries to take the large 32-bit image straight out of the icon's saved ICO bytes
 * and rescales it if its height differs. Otherwise, or when no such image is found, the icon is
 * drawn with high-quality bicubic interpolation onto a new bitmap. Scale(Icon) draws in the same
 * way and wraps the result as an Icon.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace ELLARIO.Utility.Extensions
{
    public static class IconExtensions
	{
        public static Bitmap ToBitmap(this Icon _base, int size)
        {
            Bitmap target = null;
            // At sizes of 128 and above, the embedded 256-pixel image is used when present. For
            // example, size 128 shrinks it from 256 to 128, and size 256 returns it unchanged.
            if (size >= 128)
            {
                target = ExtractVistaIcon(_base);
                if (target != null)
                {
                    if (target.Size.Height != size)
                    {
                        target = Scale(target, size);
                    }
                    return target;
                }
            }

            Size sz = new Size(size, size);
            // The fallback is used for sizes below 128 or when no large image was found. DrawIcon
            // stretches the icon's own image to fill the square.
            target = new Bitmap(sz.Width, sz.Height);
            using (Graphics gfx = Graphics.FromImage(target))
            {
                gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gfx.DrawIcon(_base, new Rectangle(Point.Empty, sz));
            }
            return target;
        }


        /// <summary>
        /// The result is an Icon made from the drawn bitmap through its HICON handle.
        /// </summary>
        public static Icon Scale(this Icon _base, int size)
        {
            Size sz = new Size(size, size);
            Bitmap target = new Bitmap(sz.Width, sz.Height);

            using (Graphics gfx = Graphics.FromImage(target))
            {
                gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gfx.DrawIcon(_base, new Rectangle(Point.Empty, sz));
            }

            return Icon.FromHandle(target.GetHicon());
        }

        /// <summary>
        /// The bitmap is stretched to a size-by-size square, so a non-square source loses its
        /// aspect ratio.
        /// </summary>
        private static Bitmap Scale(Bitmap _base, int size)
        {
            Bitmap target = new Bitmap(size, size);
            using (Graphics gfx = Graphics.FromImage(target))
            {
                gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gfx.DrawImage(_base, new Rectangle(Point.Empty, target.Size));
            }
            return target;
        }


        /// <summary>
        /// Reads the ICO layout: a 6-byte header with the image count at byte 4, followed by one
        /// 16-byte directory entry per image.
        /// </summary>
        private static Bitmap ExtractVistaIcon(Icon icoIcon)
        {
            Bitmap bmpPngExtractedIcon = null;
            try
            {
                byte[] srcBuf = null;
                using (MemoryStream stream = new MemoryStream())
                {
                    icoIcon.Save(stream);
                    srcBuf = stream.ToArray();
                }

                int iCount = BitConverter.ToInt16(srcBuf, 4);
                for (int iLoop = 0; iLoop <= iCount - 1; iLoop++)
                {
                    // Entry 2, for example, starts at 6 + 16 * 2 = 38.
                    int iOffset = 6 + 16 * iLoop;
                    int iWidth = srcBuf[iOffset];
                    int iHeight = srcBuf[iOffset + 1];
                    int iBitCount = BitConverter.ToInt16(srcBuf, iOffset + 6);

                    // In ICO entries a width and height of 0 mean 256 pixels; together with 32
                    // bits per pixel this marks the large image.
                    if (iWidth == 0 && iHeight == 0 && iBitCount == 32)
                    {
                        // The entry's bytes 8 and 12 give the image data's length and its offset
                        // in the file.
                        int iSize = BitConverter.ToInt32(srcBuf, iOffset + 8);
                        int iOff = BitConverter.ToInt32(srcBuf, iOffset + 12);

                        // The stream is left open because a Bitmap built from a stream needs that
                        // stream for as long as the Bitmap is used.
                        MemoryStream destStream = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(destStream);
                        writer.Write(srcBuf, iOff, iSize);
                        destStream.Seek(0, SeekOrigin.Begin);
                        bmpPngExtractedIcon = new Bitmap(destStream); // This is PNG! :)
                        break;
                    }
                }
            }
            catch
            {
                // Any failure, such as a short buffer or data that cannot be decoded, gives null,
                // and ToBitmap then falls back to drawing.
                return null;
            }
            return bmpPngExtractedIcon;
        }

        private static Bitmap ToLargeBitmap(Icon ico)
        {
            Bitmap bmpPngExtractedIcon = null;
            byte[] srcBuf = null;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    ico.Save(stream);
                    srcBuf = stream.ToArray();
                }
                short iCount = BitConverter.ToInt16(srcBuf, 4);

                for (int iLoop = 0; iLoop <= iCount - 1; iLoop++)
                {
                    int iOffset = 6 + 16 * iLoop;

                    int iWidth = srcBuf[iOffset];
                    int iHeight = srcBuf[iOffset + 6];
                    int iBitCount = BitConverter.ToInt16(srcBuf, iOffset + 8);

                    if (iWidth == 0 && iHeight == 0 & iBitCount == 32)
                    {
                        int iSize = BitConverter.ToInt32(srcBuf, iOffset + 8);
                        int iOff = BitConverter.ToInt32(srcBuf, iOffset + 12);

                        MemoryStream destStream = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(destStream);
                        writer.Write(srcBuf, iOff, iSize);
                        destStream.Seek(0, SeekOrigin.Begin);
                        bmpPngExtractedIcon = new Bitmap(destStream); // This is PNG! :)
                        break;
                    }

                }
            }
            catch
            {
                return null;
            }

            return bmpPngExtractedIcon;
        }


	}
}
