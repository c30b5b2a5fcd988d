/*
 * Draws a grey hint over an empty, unfocused text box. The base control paints first on each
 * WM_PAINT, then the hint is drawn on top; setting the hint or gaining or losing focus invalidates
 * the box so the hint is painted or cleared.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms
{
    /// <summary>
    /// A TextBox that shows a grey hint (the HelpfulText) while it is empty and has no focus.
    /// </summary>
    public class HelpfulTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;
        private string _helpfulText;

        [Category("Appearance"), DefaultValue(null)]
        public string HelpfulText
        {
            get { return _helpfulText; }
            set
            {
                _helpfulText = value;
                Invalidate();
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Drawing after base.WndProc keeps the base paint from covering the hint; a null or
            // empty hint draws nothing.
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused && !string.IsNullOrEmpty(_helpfulText))
            {
                using (var g = CreateGraphics())
                {
                    // Left and top aligned within the client area; a hint too long to fit ends in
                    // an ellipsis.
                    TextRenderer.DrawText(g, _helpfulText, Font, ClientRectangle, SystemColors.GrayText,
                        TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.EndEllipsis);
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
    }
}
