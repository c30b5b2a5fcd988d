/*
 * Extends the rich text box with Win32 messages sent to its window handle. Paragraph spacing and
 * alignment for the selection travel in a PARAFORMAT structure whose dwMask says which fields
 * apply. Caret hiding is reapplied after each event that can show the caret. BeginUpdate and
 * EndUpdate suspend redraw and change notifications, with a counter so that calls can nest. The
 * control also turns on advanced typography once its handle exists and adds a transparent extended
 * style when the window is created.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;

namespace ELLARIO.Fonty.Controls
{
    public class RichTextBox : System.Windows.Forms.RichTextBox
    {
        /// <summary>
        /// 1440 twips per inch divided by 96 pixels per inch gives 15.
        /// </summary>
        public const int TWIPS_PER_PIXEL = 15;
        /// <summary>
        /// The spacing setters multiply points by this, so 6.5 points becomes 130 twips.
        /// </summary>
        public const int TWIPS_PER_POINT = 20;

        #region Native methods
        /// <summary>
        /// Holds the user32 caret call that DoHideCaret uses.
        /// </summary>
        internal class Native
        {

            #region External

            [DllImport("user32", CharSet = CharSet.Auto)]
            internal extern static long HideCaret(HandleRef hwnd);

            #endregion
        }
        #endregion

        #region PARAFORMAT

        private const int PFM_SPACEBEFORE = 0x00000040;
        private const int PFM_SPACEAFTER = 0x00000080;

        private const int EM_SETPARAFORMAT = 1095; // 0x447

        /// <summary>
        /// Sequential layout keeps the field order and sizes that the native control expects.
        /// cbSize tells the control that the larger structure, including the fields after the
        /// marker comment, is being passed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PARAFORMAT
        {
            public int cbSize;
            public UInt32 dwMask;
            public Int16 wNumbering;
            public Int16 wReserved;
            public Int32 dxStartIndent;
            public Int32 dxRightIndent;
            public Int32 dxOffset;
            public Int16 wAlignment;
            public Int16 cTabCount;
            /// <summary>
            /// The tab stops are marshalled inline as exactly 32 ints.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public Int32[] rgxTabs;

            // PARAFORMAT2 from here onwards
            public Int32 dySpaceBefore;
            public Int32 dySpaceAfter;
            public Int32 dyLineSpacing;
            public Int16 sStyle;
            public byte bLineSpacingRule;
            public byte bOutlineLevel;
            public Int16 wShadingWeight;
            public Int16 wShadingStyle;
            public Int16 wNumberingStart;
            public Int16 wNumberingStyle;
            public Int16 wNumberingTab;
            public Int16 wBorderSpace;
            public Int16 wBorderWidth;
            public Int16 wBorders;
        }
        #endregion

        #region Enums

        /// <summary>
        /// Bits for dwMask. The control applies or reports only the fields whose bit is set.
        /// </summary>
        private enum Masks
        {
            PFM_ALIGNMENT = 0x00000008,
            PFM_SPACEBEFORE = 0x00000040,
            PFM_SPACEAFTER = 0x00000080,
            PFM_ALL = 0x00000081,
            PFM_ALL2 = 0x00000082,
            PFM_BORDER = 0x00000800,
            PFM_LINESPACING = 0x00000801,
            PFM_NUMBERING = 0x00000802
        }

        /// <summary>
        /// These values are written straight into wAlignment, so they must stay at 1 to 4.
        /// </summary>
        public enum TextAlign
        {
            Left = 1,
            Right = 2,
            Center = 3,
            Justify = 4
        }

        #endregion

        #region Methods

        private const int EM_SETEVENTMASK = 1073; // 0x431
        private const int EM_GETPARAFORMAT = 1085; // 0x43D
        private const int SETPARAFORMAT = 1226;

        private const int WM_SETREDRAW = 11; // 0x0B Allow drawing? 1=yes, 0=no

        /// <summary>
        /// Passing the structure by reference lets EM_GETPARAFORMAT fill it in and EM_SETPARAFORMAT
        /// read it.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        private extern static int SendMessage(
            HandleRef hWnd,
            int msg,
            int wParam,
            ref PARAFORMAT lp);

        /// <summary>
        /// The return value matters for EM_SETEVENTMASK, because that message returns the previous
        /// mask.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        private extern static int SendMessage(
            HandleRef hWnd,
            int msg,
            int wParam,
            int lParam);

        const int TO_ADVANCEDTYPOGRAPHY = 0x0001;
        const int SCF_SELECTION = 0x0001;
        const int EM_SETTYPOGRAPHYOPTIONS = 0x04CA;

        /// <summary>
        /// The message needs a window handle, so it is sent after the base creates one. It is sent
        /// again whenever the handle is recreated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            SendMessage(new HandleRef(this, Handle), EM_SETTYPOGRAPHYOPTIONS, TO_ADVANCEDTYPOGRAPHY, TO_ADVANCEDTYPOGRAPHY);
        }
        /// <summary>
        /// This is read each time the window is created, so the extra style also applies when the
        /// handle is recreated.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Enable Transparent
                cp.ExStyle |= 0x20;
                return cp;
            }
        }
        /// <summary>
        /// While true, the caret is hidden again after every event below that can show it.
        /// </summary>
        public bool HideCaret
        {
            // Write-only. Setting it to true hides the caret at once. Setting it to false only
            // stops later hiding and does not show the caret again.
            set
            {
                _hideCaret = value;
                DoHideCaret();
            }
        }
        private bool _hideCaret = false;
        /// <summary>
        /// Each of these overrides runs the base first and then hides the caret, because the base
        /// handling can show it again.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            DoHideCaret();
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            DoHideCaret();
        }
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            DoHideCaret();
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            DoHideCaret();
        }
        protected override void OnContentsResized(ContentsResizedEventArgs e)
        {
            base.OnContentsResized(e);
            DoHideCaret();
        }
        protected override void OnHScroll(EventArgs e)
        {
            base.OnHScroll(e);
            DoHideCaret();
        }
        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            DoHideCaret();
        }
        /// <summary>
        /// Does nothing unless HideCaret was last set to true.
        /// </summary>
        private void DoHideCaret()
        {
            if (_hideCaret)
                Native.HideCaret(new HandleRef(this, Handle));
        }
        public Padding Borders
        {
            set
            {
                PARAFORMAT fmt = GetParaFormat(Masks.PFM_BORDER);
                SendParaFormat(fmt);
            }
        }


        /// <summary>
        /// Applies to the paragraphs in the selection. Fractions are truncated after conversion, so
        /// 0.04 points gives 0.8 twips and stores 0.
        /// </summary>
        public float SelectionParagraphSpacingAfter
        {
            set
            {
                PARAFORMAT fmt = GetParaFormat(Masks.PFM_SPACEAFTER);
                fmt.dySpaceAfter = (int)(value * TWIPS_PER_POINT);
                SendParaFormat(fmt);
            }
        }

        /// <summary>
        /// Works like SelectionParagraphSpacingAfter but for the space above each paragraph.
        /// </summary>
        public float SelectionParagraphSpacingBefore
        {
            set
            {
                PARAFORMAT fmt = GetParaFormat(Masks.PFM_SPACEBEFORE);
                fmt.dySpaceBefore = (int)(value * TWIPS_PER_POINT);
                SendParaFormat(fmt);
            }
        }

        /// <summary>
        /// Returns a structure with only its size and mask set. The caller fills in the field that
        /// the mask names before sending it.
        /// </summary>
        private PARAFORMAT GetParaFormat(Masks mask)
        {
            PARAFORMAT fmt = new PARAFORMAT();
            fmt.cbSize = Marshal.SizeOf(typeof(PARAFORMAT));
            fmt.dwMask = (uint)mask;
            return fmt;
        }
        private void SendParaFormat(PARAFORMAT fmt)
        {
            SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref fmt);
        }
        /// <summary>
        /// Nesting depth of BeginUpdate calls. Only the outermost pair sends any messages.
        /// </summary>
        private int updating = 0;

        /// <summary>
        /// Event mask saved by the outermost BeginUpdate and restored by the matching EndUpdate.
        /// </summary>
        private int oldEventMask = 0;

        /// <summary>
        /// Calls must be paired. For example, two BeginUpdate calls raise the count to 2, but only
        /// the first saves the mask and stops redraw, and only the second EndUpdate undoes that.
        /// </summary>
        public void BeginUpdate()
        {
            updating++;
            if (updating > 1)
                return;

            // Setting the mask to 0 turns off change notifications and returns the mask that was
            // active before.
            oldEventMask = SendMessage(new HandleRef(this, Handle),
                EM_SETEVENTMASK, 0, 0);
            SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 0, 0);
        }
        public void EndUpdate()
        {
            updating--;
            if (updating > 0)
                return;

            // Redraw is switched back on before the saved notifications are restored.
            SendMessage(new HandleRef(this, Handle), WM_SETREDRAW, 1, 0);
            SendMessage(new HandleRef(this, Handle), EM_SETEVENTMASK, 0, oldEventMask);
        }

        public TextAlign SelectionAlignment
        {
            get
            {
                PARAFORMAT fmt = new PARAFORMAT();
                fmt.cbSize = Marshal.SizeOf(typeof(PARAFORMAT));
                SendMessage(new HandleRef(this, Handle), EM_GETPARAFORMAT, SCF_SELECTION, ref fmt);
                // If the returned mask does not report alignment, Left is returned instead of the
                // zero in wAlignment.
                if ((fmt.dwMask & (int)Masks.PFM_ALIGNMENT) == 0)
                    return TextAlign.Left;

                return (TextAlign)fmt.wAlignment;
            }
            set
            {
                PARAFORMAT fmt = new PARAFORMAT();
                fmt.cbSize = Marshal.SizeOf(typeof(PARAFORMAT));
                fmt.dwMask = (uint)Masks.PFM_ALIGNMENT;
                fmt.wAlignment = (short)value;
                SendMessage(new HandleRef(this, Handle), EM_SETPARAFORMAT, SCF_SELECTION, ref fmt);
            }

        }
        /// <summary>
        /// Saves the selection font and puts it back after appending, so the font in use afterwards
        /// is the same as before the append.
        /// </summary>
        public virtual void AppendText(string text)
        {
            Font font = SelectionFont;

            base.AppendText(text);

            SelectionFont = font;
        }
        #endregion
    }
}
