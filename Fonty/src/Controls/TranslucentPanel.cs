/*
 * A UserControl that paints itself with double buffering and redraws on resize.
 * InitializeComponent gives it a transparent background, and the constructor then replaces that
 * with SystemColors.Window.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ELLARIO.Fonty.Controls
{
    /// <summary>
    /// 透過パネルを作成するUserControl
    /// </summary>
    /// <remarks>
    /// 透過を行うコントロールのＢｏｒｄｅｒＳｔｙｌｅプロパティを
    /// None以外に設定しないとデザイン画面での確認ができないので
    /// パネルを使います。
    /// 単なるPanelコントロールだとWindows 2000以下のメジャーバージョン5
    /// において透過するのですが、サイズ変更時に描画が追いつかないので
    /// 他の方法を探します。
    /// </remarks>
    public class TranslucentPanel : UserControl
    {
        public TranslucentPanel()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // This runs after InitializeComponent, so the Window color overrides the Transparent
            // set there.
            this.BackColor = SystemColors.Window;
        }

        private System.ComponentModel.IContainer components = null;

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
            this.SuspendLayout();
            // 
            // TranslucentPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "TranslucentPanel";
            this.ResumeLayout(false);
        }
    }
}
