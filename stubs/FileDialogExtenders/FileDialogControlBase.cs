// Stand-in for FileDialogExtenders (not served), which puts a control inside the Windows file
// dialog. Here the control stands in a plain window together with the file name, whose Browse
// button opens the save dialog configured by the FileDlg... properties.
using System;
using System.IO;
using System.Windows.Forms;

namespace FileDialogExtenders
{
	public enum Places
	{
		Desktop = 0,
		MyDocuments = 5,
		Favorites = 6,
		MyComputer = 17,
		Printers = 4,
		Fonts = 20,
	}

	public static class FileDialogPlaces
	{
		/// <summary>
		/// The places bar of the Windows dialog is kept in the registry of Windows; the dialog
		/// here has none, so the places are not shown.
		/// </summary>
		public static void SetPlaces(FileDialog dialog, object[] places)
		{
		}
	}

	public class FileDialogControlBase : UserControl
	{
		public bool FileDlgCheckFileExists { get; set; }
		public string FileDlgOkCaption { get; set; } = "Save";
		public bool FileDlgAddExtension { get; set; } = true;
		public string FileDlgFilter { get; set; }
		public int FileDlgFilterIndex { get; set; } = 1;
		public string FileDlgDefaultExt { get; set; }
		public string FileDlgCaption { get; set; } = "Save";
		public string FileDlgFileName { get; set; }

		/// <summary>The dialog that picks the file, configured by the FileDlg... properties.</summary>
		public FileDialog MSDialog { get; private set; }

		protected virtual void OnPrepareMSDialog()
		{
		}

		public DialogResult ShowDialog()
		{
			using (var dialog = new SaveFileDialog())
			using (var form = new Form { Text = FileDlgCaption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
			{
				MSDialog = dialog;
				dialog.CheckFileExists = FileDlgCheckFileExists;
				dialog.AddExtension = FileDlgAddExtension;
				dialog.Filter = FileDlgFilter;
				dialog.FilterIndex = FileDlgFilterIndex;
				dialog.DefaultExt = FileDlgDefaultExt;
				dialog.Title = FileDlgCaption;
				dialog.FileName = FileDlgFileName;
				OnPrepareMSDialog();

				var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 3, Padding = new Padding(8) };
				var fileName = new TextBox { Text = FileDlgFileName, Width = 360 };
				var browse = new Button { Text = "Browse...", AutoSize = true };
				var ok = new Button { Text = FileDlgOkCaption, DialogResult = DialogResult.OK, AutoSize = true };
				var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
				browse.Click += (s, e) =>
				{
					dialog.FileName = fileName.Text;
					if (dialog.ShowDialog(form) == DialogResult.OK) fileName.Text = dialog.FileName;
				};
				layout.Controls.Add(new Label { Text = "File name:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
				layout.Controls.Add(fileName, 1, 0);
				layout.Controls.Add(browse, 2, 0);
				layout.Controls.Add(this, 0, 1);
				layout.SetColumnSpan(this, 3);
				var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
				buttons.Controls.Add(cancel);
				buttons.Controls.Add(ok);
				layout.Controls.Add(buttons, 0, 2);
				layout.SetColumnSpan(buttons, 3);
				form.Controls.Add(layout);
				form.AcceptButton = ok;
				form.CancelButton = cancel;

				DialogResult result = form.ShowDialog();
				layout.Controls.Remove(this);
				if (result == DialogResult.OK)
				{
					string name = fileName.Text;
					if (string.IsNullOrWhiteSpace(name)) return DialogResult.Cancel;
					if (FileDlgAddExtension && !string.IsNullOrEmpty(FileDlgDefaultExt) && !Path.HasExtension(name))
						name += "." + FileDlgDefaultExt.TrimStart('.');
					FileDlgFileName = name;
				}
				return result;
			}
		}
	}
}
