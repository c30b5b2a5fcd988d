/*
 * Tests the ELLARIO.Utility.WinForms controls, the control extensions and AutoUpdateForm, each
 * inside FontyApp.Do. The "Fonty" collection keeps xUnit from running these tests in parallel with
 * the others in that collection. A dialog is answered by calling AnswerNext before the call that
 * shows it. The timer that AnswerNext starts then ticks inside the dialog's own message loop on
 * the same thread and clicks the named button. FontyApp.Get and FontyApp.Call reach private fields
 * and methods, such as a form's internal controls and event handlers.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELLARIO.Utility.WinForms.ApplicationUtility;
using ELLARIO.Utility.WinForms.Controls;
using ELLARIO.Utility.WinForms.Extensions;
using ELLARIO.Utility.WinForms.FormsUtility;
using Xunit;

namespace ELLARIO.Tests
{
	/// <summary>
	/// ELLARIO.Utility.WinForms: its controls, extensions and the update form, made on Fonty's UI
	/// thread (Mono hands every WinForms thread's posted work to the first thread that used
	/// WinForms, so the tests' own thread must not be that one).
	/// </summary>
	[Collection("Fonty")]
	public class UtilityWinFormsTests
	{
		/// <summary>Clicks the button with the text in the next window this thread shows.</summary>
		static void AnswerNext(string buttonText)
		{
			// A WinForms timer ticks on the thread that created it, and ShowDialog keeps pumping
			// that thread's messages, so the tick runs while the dialog is open.
			var timer = new Timer { Interval = 300 };
			timer.Tick += (s, e) =>
			{
				// Only this thread's modal forms are checked, and ToArray copies the list because
				// clicking a button can close a form and change OpenForms.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f.Modal).ToArray())
				{
					Button button = FontyApp.Find<Button>(form).FirstOrDefault(b => b.Text == buttonText);
					if (button == null) continue;
					// The timer is disposed before the click so that it answers one dialog only.
					timer.Dispose();
					button.PerformClick();
					return;
				}
			};
			timer.Start();
		}

		[Fact]
		public void ControlGroupActsOnItsIncludedControlsOnly()
		{
			FontyApp.Do(() =>
			{
				Control asked = new TextBox(), included = new TextBox(), added = new TextBox();
				var group = new ControlGroup(added);
				// The designer reads Include of every control on the form.
				group.GetInclude(asked);
				group.SetInclude(included, true);
				// Disabling the group reaches the control passed to the constructor and the one
				// included later, but not the one only asked about.
				group.Enabled = false;
				Assert.True(asked.Enabled);
				Assert.False(included.Enabled || added.Enabled);
				// Hiding a member does not hide a control outside the group.
				included.Visible = false;
				Assert.True(asked.Visible);
			});
		}

		[Fact]
		public void ExtensionsRunTypedActionsAndFindTheControlUnderTheCursor()
		{
			FontyApp.Do(() =>
			{
				int runs = 0;
				using (var control = new Control())
				{
					// Reading Handle creates the control's native window.
					Assert.NotEqual(IntPtr.Zero, control.Handle);
					control.InvokeIfNeeded<string>(false, text => runs++);
					control.InvokeIfNeeded<string, int>(true, (text, number) => runs++);
				}
				// Each overload ran its action once.
				Assert.Equal(2, runs);

				using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(200, 150), Size = new Size(300, 200) })
				{
					var button = new Button { Location = new Point(20, 20), Size = new Size(80, 30) };
					form.Controls.Add(button);
					form.Show();
					// DoEvents lets the shown form lay out its button before its screen position
					// is used.
					Application.DoEvents();
					// The point (10, 10) lies inside the 80 × 30 button.
					Cursor.Position = button.PointToScreen(new Point(10, 10));
					Assert.Same(button, form.FindControlAtCursor());
				}
			});
		}

		[Fact]
		public void FileAndFolderBoxesTakeTheChosenPathReportTypingAndGiveTheFormItsButtonsBack()
		{
			FontyApp.Do(() =>
			{
				using (var form = new Form())
				{
					var box = new FolderBox();
					var files = new FileBox();
					var accept = new Button();
					form.Controls.Add(box);
					form.Controls.Add(files);
					form.Controls.Add(accept);
					form.AcceptButton = accept;
					int typed = 0;
					box.TextChanged += (s, e) => typed++;
					box.TextBox.Text = "/tmp";
					Assert.True(typed > 0);

					foreach (TextBox text in new[] { box.TextBox, files.TextBox })
					{
						// While either box has focus the form has no accept button; on leaving,
						// the button is restored.
						FontyApp.Call(text, "OnEnter", EventArgs.Empty);
						Assert.Null(form.AcceptButton);
						FontyApp.Call(text, "OnLeave", EventArgs.Empty);
						Assert.Same(accept, form.AcceptButton);
					}

					string folder = Run.NewFolder(), changed = null;
					box.FolderChanged += (s, e) => changed = box.Folder;
					// The OK click accepts this preselected folder, which FolderChanged then
					// reports.
					box.FolderBrowserDialog.SelectedPath = folder;
					AnswerNext("OK");
					Assert.Equal(DialogResult.OK, box.ShowOpenFolderDialog());
					Assert.Equal(folder, changed);

					// A name picked to save wins over the one left by a cancelled open.
					files.Filename = System.IO.Path.Combine(folder, "old.txt");
					AnswerNext("Cancel");
					files.ShowOpenFileDialog();
					files.SaveFileDialog.FileName = System.IO.Path.Combine(folder, "new.txt");
					AnswerNext("Save");
					Assert.Equal(DialogResult.OK, files.ShowSaveFileDialog());
					Assert.Equal(System.IO.Path.Combine(folder, "new.txt"), files.Filename);
				}
			});
		}

		[Fact]
		public void PickedDayKeepsTheTimeOfDay()
		{
			FontyApp.Do(() =>
			{
				// The control starts at 14:30 on 13 December.
				var picker = new DateTimePickerControl(null, new DateTime(2026, 12, 13, 14, 30, 0));
				var calendar = FontyApp.Get<MonthCalendar>(picker, "cal");
				calendar.SelectionStart = new DateTime(2026, 12, 20);
				// Calls the private handler as a pick in the calendar would; only the day changes
				// and the 14:30 stays.
				FontyApp.Call(picker, "cal_DateSelected", calendar, new DateRangeEventArgs(calendar.SelectionStart, calendar.SelectionStart));
				Assert.Equal(new DateTime(2026, 12, 20, 14, 30, 0), picker.Value);
			});
		}

		[Fact]
		public void UpdateFormReadsTheInfoFileShowsTheChangelogAndAsksWithoutAnOwner()
		{
			FontyApp.Do(() =>
			{
				using (var form = new AutoUpdateForm())
				{
					// The info text is a version and a file name separated by '|'.
					FontyApp.Call(form, "ParseInfoFile", "2.0.0.0|setup.exe\r\n");
					Assert.Equal("setup.exe", FontyApp.Get<string>(form, "_updateFileName"));
					// Clicking the header fills the changelog box.
					FontyApp.Call(FontyApp.Get<Label>(form, "lblHeader"), "OnClick", EventArgs.Empty);
					Assert.NotEqual("", FontyApp.Get<TextBox>(form, "txtChangelog").Text);
				}

				// Owner is static; with it null, the message box is shown without an owner window.
				AutoUpdateForm.Owner = null;
				AnswerNext("OK");
				Assert.Equal(DialogResult.OK, typeof(AutoUpdateForm).GetMethod("ShowMessage", BindingFlags.Static | BindingFlags.NonPublic)
					.Invoke(null, new object[] { "An update is available.", "", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1 }));
			});
		}
	}
}
