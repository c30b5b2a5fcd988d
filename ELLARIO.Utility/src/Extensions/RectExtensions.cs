/*
 * Tests a point against a rectangle grown by the tolerances on each side. A 10-wide rectangle at
 * Left 0 with toleranceX 2 accepts x from -2 to 11.
 */
using System.Drawing;

namespace ELLARIO.Utility.Extensions
{
    public static class RectExtensions
    {
        public static bool Contains(this Rectangle _base, Point compareTo, int toleranceX, int toleranceY)
        {
            Rectangle expRect = new Rectangle(
                _base.Left - toleranceX,
                _base.Top - toleranceY,
                _base.Width + (2 * toleranceX),
                _base.Height + (2 * toleranceY));

            return expRect.Contains(compareTo);

        }

    }

}
