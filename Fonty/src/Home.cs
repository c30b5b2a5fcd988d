/*
 * A docked start page with three buttons, each opening the font manager through Program.Shell in
 * one mode: system fonts, a single folder, or a font bag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace ELLARIO.Fonty
{
    public class Home : DockContent
    {
        public Home()
        {
            InitializeComponent();
        }

        private void btnSystemFonts_Click(object sender, EventArgs e)
        {
            Program.Shell.ShowFontManager(FontBrowsingModes.SystemFonts);
        }

        private void btnFolderFonts_Click(object sender, EventArgs e)
        {
            Program.Shell.ShowFontManager(FontBrowsingModes.Folder);
        }

        private void btnFontBag_Click(object sender, EventArgs e)
        {
            Program.Shell.ShowFontManager(FontBrowsingModes.FontBag);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        #region Generated


        private TableLayoutPanel pnlWelcome;
        private Button btnFolderFonts;
        private Button btnFontBag;
        private Button btnSystemFonts;

        /// <summary>
        /// Columns 0 and 4 and rows 0 and 2 each take 50% of the space, so the three auto-sized
        /// button cells in row 1 stay centered as the page resizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlWelcome = new System.Windows.Forms.TableLayoutPanel();
            this.btnFolderFonts = new System.Windows.Forms.Button();
            this.btnFontBag = new System.Windows.Forms.Button();
            this.btnSystemFonts = new System.Windows.Forms.Button();
            this.pnlWelcome.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWelcome
            // 
            this.pnlWelcome.ColumnCount = 5;
            this.pnlWelcome.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlWelcome.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnlWelcome.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnlWelcome.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnlWelcome.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlWelcome.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pnlWelcome.Controls.Add(this.btnFolderFonts, 2, 1);
            this.pnlWelcome.Controls.Add(this.btnFontBag, 3, 1);
            this.pnlWelcome.Controls.Add(this.btnSystemFonts, 1, 1);
            this.pnlWelcome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWelcome.Location = new System.Drawing.Point(0, 0);
            this.pnlWelcome.Name = "pnlWelcome";
            this.pnlWelcome.RowCount = 3;
            this.pnlWelcome.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlWelcome.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlWelcome.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlWelcome.Size = new System.Drawing.Size(596, 459);
            this.pnlWelcome.TabIndex = 2;
            // 
            // btnFolderFonts
            // 
            this.btnFolderFonts.Location = new System.Drawing.Point(260, 192);
            this.btnFolderFonts.Margin = new System.Windows.Forms.Padding(20);
            this.btnFolderFonts.Name = "btnFolderFonts";
            this.btnFolderFonts.Size = new System.Drawing.Size(75, 75);
            this.btnFolderFonts.TabIndex = 0;
            this.btnFolderFonts.Text = "Browse Folders";
            this.btnFolderFonts.UseVisualStyleBackColor = true;
            this.btnFolderFonts.Click += new System.EventHandler(this.btnFolderFonts_Click);
            // 
            // btnFontBag
            // 
            this.btnFontBag.Location = new System.Drawing.Point(375, 192);
            this.btnFontBag.Margin = new System.Windows.Forms.Padding(20);
            this.btnFontBag.Name = "btnFontBag";
            this.btnFontBag.Size = new System.Drawing.Size(75, 75);
            this.btnFontBag.TabIndex = 1;
            this.btnFontBag.Text = "Open FontBag";
            this.btnFontBag.UseVisualStyleBackColor = true;
            this.btnFontBag.Click += new System.EventHandler(this.btnFontBag_Click);
            // 
            // btnSystemFonts
            // 
            this.btnSystemFonts.Location = new System.Drawing.Point(145, 192);
            this.btnSystemFonts.Margin = new System.Windows.Forms.Padding(20);
            this.btnSystemFonts.Name = "btnSystemFonts";
            this.btnSystemFonts.Size = new System.Drawing.Size(75, 75);
            this.btnSystemFonts.TabIndex = 2;
            this.btnSystemFonts.Text = "View\r\nSystem Fonts";
            this.btnSystemFonts.UseVisualStyleBackColor = true;
            this.btnSystemFonts.Click += new System.EventHandler(this.btnSystemFonts_Click);
            // 
            // Welcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 459);
            this.Controls.Add(this.pnlWelcome);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "Welcome";
            this.Text = "Home";
            this.pnlWelcome.ResumeLayout(false);
            this.ResumeLayout(false);

        }



        #endregion
    }
}
