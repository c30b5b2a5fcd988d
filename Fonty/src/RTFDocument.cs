/*
 * Hosts a docking panel that shows rich text written by a RichTextBoxFormatter, optionally over a
 * faded copy of the application icon. Callers pick a constructor and then call LoadFile so the
 * formatter can fill the box. Links in the text are opened through Process.Start.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using WeifenLuo.WinFormsUI.Docking;
using Drawing = System.Drawing;
using ELLARIO.Fonty.Controls;
using ELLARIO.Resources;

namespace ELLARIO.Fonty
{
    public partial class RTFDocument : DockContent
    {
        public RichTextBoxFormatter Formatter { get; set; }
        public string FileName { get; set; }

        public RTFDocument()
        {
            InitializeComponent();
            Formatter = new TextRichTextBoxFormatter(rtb);
        }

        /// <summary>
        /// Chains to the filename constructor, which runs InitializeComponent, so the formatter and
        /// background are applied to an already built form.
        /// </summary>
        public RTFDocument(string filename, RichTextBoxFormatter formatter)
            : this(filename)
        {
            Formatter = formatter;
            
#pragma warning disable 0612
            Icon icon = new Icon(FontyIcons.Fonty, 512, 512);
            Image bmp = icon.ToBitmap();

            // Saturation 0.0 removes the colour from the icon before the brightness step. The
            // result is drawn zoomed to fit behind the text.
            bmp = bmp.AdjustSaturation(0.0);
            bmp = bmp.AdjustBrightness(0.97);
            BackgroundImage = bmp;
            BackgroundImageLayout = ImageLayout.Zoom;
#pragma warning restore 0612
        }

        /// <summary>
        /// Leaves Formatter unset, so one must be assigned before LoadFile is called.
        /// </summary>
        public RTFDocument(string filename)
        {
            FileName = filename;
            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Forces a layout pass and pumps pending messages before hiding the caret, so the box
            // is already sized and shown when HideCaret is set.
            OnResize(EventArgs.Empty);
            Application.DoEvents();
            rtb.HideCaret = true;
        }

        public void LoadFile()
        {
            // The box stays hidden and stops redrawing while the formatter writes, so the finished
            // text appears in one step.
            rtb.Visible = false;
            rtb.BeginUpdate();

            Formatter.Load(rtb);

            // prevent it from showing selected (as both highlight and invert color) when handed focus
            rtb.Select(0, 0);

            // Alpha 0 makes the panel's fill fully transparent.
            pnl.BackColor = Color.FromArgb(0, 255, 255, 255);

            rtb.ResumeLayout();
            rtb.Visible = true;
            rtb.EndUpdate();
            Application.DoEvents();
            rtb.HideCaret = true;
            rtb.Invalidate();
}

        public void AppendText(string text)
        {
            rtb.AppendText(text);
        }

        public void AppendLine(string text)
        {
            rtb.AppendText("{0}\n".T(text));
        }



        #region Event Handlers

        private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(e.Link.LinkData.ToString());
        }

        private void rtb_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Process.Start(e.LinkText);
        }
        #endregion

    }
}
