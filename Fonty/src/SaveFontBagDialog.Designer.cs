namespace ELLARIO.Fonty
{
    partial class SaveFontBagDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFontBagOptions = new System.Windows.Forms.Label();
            this.rdoCopyFonts = new System.Windows.Forms.RadioButton();
            this.rdoLinkToFontsRelative = new System.Windows.Forms.RadioButton();
            this.rdoEmbedFonts = new System.Windows.Forms.RadioButton();
            this.rdoLinkToFontsAbsolute = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // lblFontBagOptions
            // 
            this.lblFontBagOptions.AutoSize = true;
            this.lblFontBagOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFontBagOptions.Location = new System.Drawing.Point(17, 11);
            this.lblFontBagOptions.Name = "lblFontBagOptions";
            this.lblFontBagOptions.Size = new System.Drawing.Size(129, 17);
            this.lblFontBagOptions.TabIndex = 1;
            this.lblFontBagOptions.Text = "FontBag Options";
            // 
            // rdoCopyFonts
            // 
            this.rdoCopyFonts.AutoSize = true;
            this.rdoCopyFonts.Location = new System.Drawing.Point(20, 87);
            this.rdoCopyFonts.Name = "rdoCopyFonts";
            this.rdoCopyFonts.Size = new System.Drawing.Size(151, 17);
            this.rdoCopyFonts.TabIndex = 2;
            this.rdoCopyFonts.Text = "Copy font files to this folder";
            this.rdoCopyFonts.UseVisualStyleBackColor = true;
            // 
            // rdoLinkToFontsRelative
            // 
            this.rdoLinkToFontsRelative.AutoSize = true;
            this.rdoLinkToFontsRelative.Location = new System.Drawing.Point(20, 64);
            this.rdoLinkToFontsRelative.Name = "rdoLinkToFontsRelative";
            this.rdoLinkToFontsRelative.Size = new System.Drawing.Size(142, 17);
            this.rdoLinkToFontsRelative.TabIndex = 3;
            this.rdoLinkToFontsRelative.Text = "Link to font files (relative)";
            this.rdoLinkToFontsRelative.UseVisualStyleBackColor = true;
            // 
            // rdoEmbedFonts
            // 
            this.rdoEmbedFonts.AutoSize = true;
            this.rdoEmbedFonts.Location = new System.Drawing.Point(20, 110);
            this.rdoEmbedFonts.Name = "rdoEmbedFonts";
            this.rdoEmbedFonts.Size = new System.Drawing.Size(192, 17);
            this.rdoEmbedFonts.TabIndex = 4;
            this.rdoEmbedFonts.Text = "Embed fonts into FontBag package";
            this.rdoEmbedFonts.UseVisualStyleBackColor = true;
            // 
            // rdoLinkToFontsAbsolute
            // 
            this.rdoLinkToFontsAbsolute.AutoSize = true;
            this.rdoLinkToFontsAbsolute.Checked = true;
            this.rdoLinkToFontsAbsolute.Location = new System.Drawing.Point(20, 41);
            this.rdoLinkToFontsAbsolute.Name = "rdoLinkToFontsAbsolute";
            this.rdoLinkToFontsAbsolute.Size = new System.Drawing.Size(148, 17);
            this.rdoLinkToFontsAbsolute.TabIndex = 3;
            this.rdoLinkToFontsAbsolute.TabStop = true;
            this.rdoLinkToFontsAbsolute.Text = "Link to font files (absolute)";
            this.rdoLinkToFontsAbsolute.UseVisualStyleBackColor = true;
            // 
            // SaveFontBagDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rdoEmbedFonts);
            this.Controls.Add(this.rdoLinkToFontsAbsolute);
            this.Controls.Add(this.rdoLinkToFontsRelative);
            this.Controls.Add(this.rdoCopyFonts);
            this.Controls.Add(this.lblFontBagOptions);
            this.Name = "SaveFontBagDialog";
            this.Size = new System.Drawing.Size(232, 152);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblFontBagOptions;
        private System.Windows.Forms.RadioButton rdoCopyFonts;
        private System.Windows.Forms.RadioButton rdoLinkToFontsRelative;
        private System.Windows.Forms.RadioButton rdoEmbedFonts;
        private System.Windows.Forms.RadioButton rdoLinkToFontsAbsolute;
    }
}
