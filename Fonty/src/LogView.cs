using System;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// The dockable log window: each Debug call appends a line, and writes it to the log file.
    /// Lines written before the window is first shown are kept for it.
    /// </summary>
    public class LogView : DockContent
    {
        private readonly TextBox txtLog = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
        private readonly StringBuilder _lines = new StringBuilder();

        public LogView()
        {
            Text = "Log";
            Controls.Add(txtLog);
        }

        /// <summary>
        /// A null message is left out; with no arguments the message is taken as it is.
        /// </summary>
        public void Debug(string fmt, params object[] args)
        {
            if (fmt == null) return;
            string line = (args == null || args.Length == 0 ? fmt : fmt.T(args)).TrimEnd('\n') + Environment.NewLine;
            Log.Debug(line);
            lock (_lines)
            {
                _lines.Append(line);
                if (txtLog.IsHandleCreated) txtLog.BeginInvoke((Action)(() => txtLog.AppendText(line)));
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lock (_lines) txtLog.Text = _lines.ToString();
        }
    }
}
