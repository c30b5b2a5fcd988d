/*
 * Builds and shows the program's message dialogs on a fixed, auto-sized form. Every public method
 * funnels into Show. Show puts the icon beside a bold title, sets the details under the title and
 * adds the buttons in a row below. It then blocks in ShowDialog, owned by Program.Shell, until the
 * form closes. The result is the 1-based number of the clicked button, or -1 when the form closed
 * without a click.
 */
namespace ELLARIO.Fonty
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using ELLARIO.Utility.ApplicationUtility;

    /// <summary>
    /// The program's message dialogs: a title line, the details under it and a row of buttons.
    /// </summary>
    public static class Dialog
    {
        public static void ShowError(string title, string details)
        {
            Show(title, details, SystemIcons.Error, "OK");
        }

        public static void ShowException(string title, Exception e)
        {
            // The message comes first for a quick read. After a blank line follows the exception's
            // full ToString text, which adds its type and stack trace.
            Show(title, e.Message + Environment.NewLine + Environment.NewLine + e, SystemIcons.Error, "OK");
        }

        public static void ShowExceptionModal(string title, Exception e)
        {
            // Show always blocks in ShowDialog, so this method and ShowInfoModal behave like their
            // plain counterparts.
            ShowException(title, e);
        }

        public static void ShowInfo(string title, string details)
        {
            Show(title, details, SystemIcons.Information, "OK");
        }

        public static void ShowInfoModal(string title, string details)
        {
            ShowInfo(title, details);
        }

        /// <summary>
        /// Returns the number of the button clicked, from 1, or -1 when the dialog was closed.
        /// </summary>
        public static int ShowQuestionModal(string title, string details, params string[] buttons)
        {
            return Show(title, details, SystemIcons.Question, buttons);
        }

        private static int Show(string title, string details, Icon icon, params string[] buttons)
        {
            using (var form = new Form())
            {
                form.Text = ApplicationInfo.ProductName;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                form.Padding = new Padding(12);

                var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
                layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
                var text = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
                text.Controls.Add(new Label { Text = title, AutoSize = true, MaximumSize = new Size(480, 0), Font = new Font(form.Font.FontFamily, form.Font.Size * 1.2f, FontStyle.Bold) });
                // The details stand under the title, wrapped to its width; a long text scrolls.
                if (!string.IsNullOrEmpty(details))
                {
                    // Example: details measuring 412 px high give 420, which is above 300, so the
                    // box is 300 high with a vertical scroll bar. Details measuring 100 px give a
                    // 108 px box without a scroll bar.
                    int height = TextRenderer.MeasureText(details, form.Font, new Size(460, 0), TextFormatFlags.WordBreak).Height + 8;
                    text.Controls.Add(new TextBox { Text = details, Multiline = true, ReadOnly = true, TabStop = false, BorderStyle = BorderStyle.None, BackColor = form.BackColor,
                        ScrollBars = height > 300 ? ScrollBars.Vertical : ScrollBars.None, Size = new Size(480, Math.Min(height, 300)) });
                }
                layout.Controls.Add(text, 1, 0);

                var row = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
                int answer = -1;
                // Buttons are added last to first into a right-to-left row, so they read left to
                // right in the order given. The first button becomes the accept button for Enter.
                for (int i = buttons.Length - 1; i >= 0; i--)
                {
                    // The copy is needed because the lambda would otherwise capture the shared
                    // loop variable, which is -1 after the loop. Every button would then report 0.
                    int number = i + 1;
                    var button = new Button { Text = buttons[i], AutoSize = true };
                    button.Click += (s, e) => { answer = number; form.Close(); };
                    row.Controls.Add(button);
                    if (i == 0) form.AcceptButton = button;
                }
                // The button row sits under the icon and text, spanning both columns.
                layout.Controls.Add(row, 0, 1);
                layout.SetColumnSpan(row, 2);
                form.Controls.Add(layout);

                form.ShowDialog(Common.Program.Shell);
                // The answer keeps -1 when the form closes without a button click, such as from
                // its title bar close box.
                return answer;
            }
        }
    }
}
