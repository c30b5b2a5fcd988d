namespace ELLARIO.Fonty
{
    partial class FontDetailsView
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pgFont = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // pgFont
            // 
            this.pgFont.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgFont.Location = new System.Drawing.Point(0, 0);
            this.pgFont.Name = "pgFont";
            this.pgFont.Size = new System.Drawing.Size(284, 261);
            this.pgFont.TabIndex = 0;
            // 
            // FontDetailsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.pgFont);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FontDetailsView";
            this.Text = "FontDetailsView";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PropertyGrid pgFont;
    }
}
