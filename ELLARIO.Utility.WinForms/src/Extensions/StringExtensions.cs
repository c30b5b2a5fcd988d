/*
 * Shortens text to fit a pixel width by letting TextRenderer rewrite it, and where it can, swaps
 * the three-dot ending for the single ellipsis character.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ELLARIO.Utility.WinForms.Extensions
{
    public static class StringExtensions
    {
        public static string Ellipsize(string text, int width, Font font, TextFormatFlags formatflags)
        {
            // ModifyString writes the shortened text into the string it is given, so the copies
            // keep the caller's text unchanged.
            string OrigText = string.Copy(text);
            string EllipsizeCheck = string.Copy(text);
            int EllipsizedTextWidth = TextRenderer.MeasureText("...", font).Width;
            int RegularEllipseTextWidth = TextRenderer.MeasureText("…", font).Width;
            // Example: if "..." measures 12 px and "…" measures 9 px, adjust is 3, the room freed
            // when three dots become one character.
            int adjust = EllipsizedTextWidth - RegularEllipseTextWidth;
            if (EllipsizedTextWidth == 0 | RegularEllipseTextWidth == 0) adjust = 0;

            TextRenderer.MeasureText(OrigText, font, new Size(width, 0), formatflags | TextFormatFlags.ModifyString);

            if (RegularEllipseTextWidth > 0 && OrigText.Contains("..."))
            {
                // This pass allows width + adjust, so the result still fits width once its dots
                // are swapped; the first pass is kept if no "…" results.
                TextRenderer.MeasureText(EllipsizeCheck, font, new Size(width + adjust, 0), formatflags | TextFormatFlags.ModifyString);
                if (RegularEllipseTextWidth != 0) EllipsizeCheck = EllipsizeCheck.Replace("...\0", "…\0");
                if (EllipsizeCheck.Contains("…")) OrigText = EllipsizeCheck;
            }

            return OrigText;
        }

        public static string Ellipsize(string text, int width, Font font)
        {
            return Ellipsize(text, width, font, TextFormatFlags.EndEllipsis);
        }

        public static string Ellipsize(string text, Control ctl)
        {
            return Ellipsize(text, ctl.Width, ctl.Font, TextFormatFlags.EndEllipsis);
        }

        public static string Ellipsize(string text, Control ctl, TextFormatFlags formatflags)
        {
            return Ellipsize(text, ctl.Width, ctl.Font, formatflags);
        }
    }
}
