namespace ELLARIO.Resources
{
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// Image helpers for rendered samples and window backgrounds.
    /// </summary>
    public static class ImageExtensions
    {
        /// <summary>
        /// The part of the image that is not background, with the margins kept around it; the
        /// whole image when it holds nothing but background.
        /// </summary>
        public static Bitmap Crop(this Bitmap img, Color background, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            int left = img.Width, top = img.Height, right = -1, bottom = -1;
            int back = background.ToArgb();
            for (int y = 0; y < img.Height; y++)
            {
                for (int x = 0; x < img.Width; x++)
                {
                    if (img.GetPixel(x, y).ToArgb() == back) continue;
                    if (x < left) left = x;
                    if (x > right) right = x;
                    if (y < top) top = y;
                    if (y > bottom) bottom = y;
                }
            }
            if (right < 0) return img;

            var bounds = Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
            var cropped = new Bitmap(bounds.Width + marginLeft + marginRight, bounds.Height + marginTop + marginBottom, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(cropped))
            {
                g.Clear(background);
                g.DrawImage(img, new Rectangle(marginLeft, marginTop, bounds.Width, bounds.Height), bounds, GraphicsUnit.Pixel);
            }
            return cropped;
        }

        /// <summary>
        /// 0 makes the image grey, 1 leaves it as it is, above 1 makes the colors stronger.
        /// </summary>
        public static Image AdjustSaturation(this Image image, double saturation)
        {
            float s = (float)saturation, r = 0.3086f * (1 - s), g = 0.6094f * (1 - s), b = 0.0820f * (1 - s);
            return Apply(image, new ColorMatrix(new[]
            {
                new[] { r + s, r, r, 0, 0 },
                new[] { g, g + s, g, 0, 0 },
                new[] { b, b, b + s, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 0, 1 },
            }));
        }

        /// <summary>
        /// 1 leaves the image as it is, below 1 darkens it, above 1 lightens it.
        /// </summary>
        public static Image AdjustBrightness(this Image image, double brightness)
        {
            float f = (float)brightness;
            return Apply(image, new ColorMatrix(new[]
            {
                new[] { f, 0, 0, 0, 0 },
                new[] { 0, f, 0, 0, 0 },
                new[] { 0, 0, f, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 0, 1 },
            }));
        }

        private static Image Apply(Image image, ColorMatrix matrix)
        {
            var result = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(result))
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }
    }
}
