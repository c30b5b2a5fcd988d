namespace ELLARIO.Utility.WinForms.Controls
{
    partial class ControlGroup
    {
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
