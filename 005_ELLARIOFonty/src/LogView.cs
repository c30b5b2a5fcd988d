using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using ELLARIO.Utility.WinForms.Extensions;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// The dockable log window: each Debug call appends a line, and writes it to the log file.
    /// </summary>
    public class LogView : DockContent
    {
        private readonly TextBox txtLog = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };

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
            string line = args == null || args.Length == 0 ? fmt : fmt.T(args);
            Log.Debug(line);
            txtLog.InvokeIfNeeded(() => txtLog.AppendText(line.TrimEnd('\n') + Environment.NewLine));
        }
    }
}
