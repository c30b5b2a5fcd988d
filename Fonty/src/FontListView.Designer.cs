namespace ELLARIO.Fonty
{
	partial class FontListView
	{
		private System.ComponentModel.IContainer components = null;
		private FontListControl fg;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.fg = new FontListControl();
			((System.ComponentModel.ISupportInitialize)(this.fg)).BeginInit();
			this.SuspendLayout();
			// 
			// fg
			// 
			this.fg.AllowDrop = true;
			this.fg.CharErrorBackColor = System.Drawing.Color.MistyRose;
			this.fg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.fg.Location = new System.Drawing.Point(0, 0);
			this.fg.Name = "fg";
			this.fg.SampleBackColor = System.Drawing.Color.White;
			this.fg.SampleErrorForeColor = System.Drawing.Color.DarkGray;
			this.fg.SampleForeColor = System.Drawing.Color.Black;
			this.fg.Size = new System.Drawing.Size(354, 361);
			this.fg.TabIndex = 0;
			// 
			// FontListView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(354, 361);
			this.Controls.Add(this.fg);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(370, 400);
			this.Name = "FontListView";
			this.Text = "FontBag";
			this.DockStateChanged += new System.EventHandler(this.FontListView_DockStateChanged);
			this.Load += new System.EventHandler(this.FontListView_Load);
			this.VisibleChanged += new System.EventHandler(this.FontListView_VisibleChanged);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FontListView_KeyDown);
			this.ParentChanged += new System.EventHandler(this.FontListView_ParentChanged);
			((System.ComponentModel.ISupportInitialize)(this.fg)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
