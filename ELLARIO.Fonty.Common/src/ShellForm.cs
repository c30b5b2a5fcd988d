namespace ELLARIO.Fonty
{
    using System.Windows.Forms;

    /// <summary>
    /// The main window of a Fonty program, as the exception reporting knows it: IsClosing tells
    /// that the window is on its way out.
    /// </summary>
    public class ShellForm : Form
    {
        public bool IsClosing { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            IsClosing = !e.Cancel;
        }
    }
}
