using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms.Controls
{
    [Description("Supports multiple pages similar to a tab control, except the tabs header can be hidden. When hidden, use the SelectedTab property in the property inspector to switch between pages.")]
    [DisplayName("UnTabControl"),
    ToolboxItem(true)]
    public class UnTabControl : TabControl
    {
        const int TCM_ADJUSTRECT = 0x1328;

        bool m_ShowTabHeaders = false;

        [DefaultValue(false),
        Description("Gets or sets a value indicating whether the tab headers should be drawn")]
        public bool ShowTabHeaders { 
            get { return m_ShowTabHeaders; }
            set { 
                m_ShowTabHeaders = value;

                if (value)
                {
                    Multiline = !oldMultiLine; //Flip the value (needed to force a redraw)
                    Multiline = oldMultiLine;  //Set it back to the original value
                }
                else
                {
                    oldMultiLine = Multiline;  //Save this so we can turn it back on later
                    Multiline = false;         //Multiline makes the height of the tabs zero
                    Multiline = true;
                }
            }
        }
        /// <summary>
        /// Stays false until headers are hidden once.
        /// </summary>
        bool oldMultiLine;

        /// <summary>
        /// Shown in the property inspector so pages can still be switched when headers are hidden.
        /// </summary>
        [Browsable(true)]
        new public TabPage SelectedTab
        {
            get { return base.SelectedTab; }
            set { base.SelectedTab = value; }
        }

        public UnTabControl()
        {
        }

        [DebuggerStepThrough]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // With headers hidden, TCM_ADJUSTRECT never reaches the native control, so the page
            // area is not shrunk to make room for tab headers and pages fill the whole control.
            if (m_ShowTabHeaders || m.Msg != TCM_ADJUSTRECT)
                base.WndProc(ref m);
            else
                m.Result = (IntPtr)1; // Treat this message as "handled"
        }
    }
}
