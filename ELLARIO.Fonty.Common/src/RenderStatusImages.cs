namespace ELLARIO.Fonty
{
    using System.Drawing;

    /// <summary>
    /// The icons of the font list's render status column. The art is not part of the code base:
    /// both are blank placeholders.
    /// </summary>
    public static class RenderStatusImages
    {
        public static readonly Image Blank = new Bitmap(16, 16);
        public static readonly Image Error = new Bitmap(16, 16);
    }
}
