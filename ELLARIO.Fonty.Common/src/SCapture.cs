namespace ELLARIO.Fonty
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Screen captures for the crash report.
    /// </summary>
    public static class SCapture
    {
        /// <summary>
        /// The pixels of a part of the screen.
        /// </summary>
        public static Bitmap ScreenRectangle(Rectangle bounds, bool includeCursor)
        {
            var image = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            return image;
        }

        /// <summary>
        /// The images side by side, in one image as high as the highest.
        /// </summary>
        public static Bitmap ArrangeImages(List<Bitmap> images)
        {
            int width = 0, height = 1;
            foreach (Bitmap image in images)
            {
                width += image.Width;
                height = System.Math.Max(height, image.Height);
            }

            var arranged = new Bitmap(System.Math.Max(width, 1), height);
            using (Graphics g = Graphics.FromImage(arranged))
            {
                int x = 0;
                foreach (Bitmap image in images)
                {
                    g.DrawImageUnscaled(image, x, 0);
                    x += image.Width;
                }
            }
            return arranged;
        }
    }
}
