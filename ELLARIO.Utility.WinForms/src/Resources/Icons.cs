using System.Drawing;

// The icon art of the ELLARIO resources is not part of the code base: every image here is a
// blank placeholder of the size its name gives.
namespace ELLARIO.Resources.Icons
{
    public static class Icons16
    {
        public static Bitmap Open { get { return new Bitmap(16, 16); } }
        public static Bitmap Save { get { return new Bitmap(16, 16); } }
        public static Bitmap Clear { get { return new Bitmap(16, 16); } }
        public static Bitmap Refresh { get { return new Bitmap(16, 16); } }
        public static Bitmap SimpleArrowLeft { get { return new Bitmap(16, 16); } }
        public static Bitmap SimpleArrowRight { get { return new Bitmap(16, 16); } }
    }

    public static class Icons64
    {
        public static Bitmap Checkmark { get { return new Bitmap(64, 64); } }
    }
}
