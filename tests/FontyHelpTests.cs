using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ELLARIO.Fonty;
using NAppUpdate.Framework;
using NAppUpdate.Framework.Sources;
using Xunit;

namespace ELLARIO.Tests
{
	[Collection("Fonty")]
	public class FontyHelpTests
	{
		/// <summary>
		/// Finds the single open RTF document whose caption or tab text equals the given caption
		/// and returns the text of its one RichTextBox. Single throws when no document or more than
		/// one matches, so the test fails there rather than reading the wrong window.
		/// </summary>
		static string DocumentText(string caption)
		{
			return FontyApp.Find<RichTextBox>(FontyApp.Shell.MainDockPanel.Documents.OfType<RTFDocument>().Single(d => d.Text == caption || d.TabText == caption)).Single().Text;
		}

		[Fact]
		public void AboutChangelogAndTodoShowTheShippedFiles()
		{
			// All three handlers run in one FontyApp.Do, and their texts are read afterwards from
			// the shell's About form and from the two documents they open.
			FontyApp.Do(() => { FontyApp.Call(FontyApp.Shell, "ShowAbout"); FontyApp.Call(FontyApp.Shell, "ShowChangelog"); FontyApp.Call(FontyApp.Shell, "ShowTodo"); });
			string about = FontyApp.Do(() => FontyApp.Find<RichTextBox>(FontyApp.Shell.About).Single().Text);
			// Carriage returns are dropped first, so the check holds whether the box separates
			// lines with \r\n or with \n.
			Assert.StartsWith("Fonty\n", about.Replace("\r", ""));
			Assert.Contains("Version " + ELLARIO.Utility.ApplicationUtility.ApplicationInfo.ProductVersion, about);
			Assert.Contains("Rendering:\tFreeType", about);
			Assert.Contains("Version 1.0.0.0:", FontyApp.Do(() => DocumentText("Changelog")));
			Assert.Contains("Development todo list:", FontyApp.Do(() => DocumentText("ToDo")));
		}

		[Fact]
		public void UpdateCheckAnswersFromTheFeed()
		{
			// Random.Next(1000) gives 0 to 999, so the port lies between 18000 and 18999.
			int port = 18000 + new Random().Next(1000);
			// The server thread's lambda captures feed, so reassigning it further down changes
			// what the next request for the .xml path receives.
			string feed = "<Feed><Tasks></Tasks></Feed>";
			var listener = new HttpListener();
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			// Serves requests until the listener stops: a path ending in .xml gets the current
			// feed, and any other path gets the body "new file". Exceptions are swallowed,
			// including one from GetContext once Stop runs in the finally block, and the loop then
			// ends because IsListening is false.
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					try
					{
						HttpListenerContext context = listener.GetContext();
						byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath.EndsWith(".xml") ? feed : "new file");
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
					catch (Exception) { }
				}
			}) { IsBackground = true }.Start();
			try
			{
				var updater = FontyApp.Do(() => new NauUpdater());
				// The shared UpdateManager instance is pointed at the local feed, so both checks
				// below read it.
				UpdateManager.Instance.UpdateSource = new SimpleWebSource("http://localhost:" + port + "/feed.xml");
				FontyApp.Shell.BeginInvoke(new Action(() => updater.DoCheck(true)));
				// With an empty task list the check reports no update. The dialog's control texts
				// are joined to find that message before OK is pressed.
				FontyApp.Answer("OK", form => Assert.Contains("Your software is up to date", string.Join(" ", FontyApp.Find<Control>(form).Select(c => c.Text))));

				// One FileUpdateTask whose updateTo path the thread above serves as "new file".
				// The next check offers it with its description.
				feed = "<Feed><Tasks><FileUpdateTask localPath=\"update-test.txt\" updateTo=\"files/update-test.txt\"><Description>A new help file</Description></FileUpdateTask></Tasks></Feed>";
				FontyApp.Shell.BeginInvoke(new Action(() => updater.DoCheck(true)));
				FontyApp.Answer("Start updating", form => Assert.Contains("A new help file", string.Join(" ", FontyApp.Find<Control>(form).Select(c => c.Text))));
				// Declining at the second prompt still leaves the downloaded file in the update
				// manager's temp folder, and the assertion below reads it there.
				FontyApp.Answer("I'm not ready yet");
				Assert.Equal("new file", File.ReadAllText(Path.Combine(UpdateManager.Instance.Config.TempFolder, "update-test.txt")));
			}
			finally
			{
				// Stopping the listener ends the server thread's loop even when an assertion above
				// fails.
				listener.Stop();
			}
		}

		[Fact]
		public void SystemSnapshotKeepsTheFontFilesAndRestoresThem()
		{
			string fonts = Environment.GetFolderPath(Environment.SpecialFolder.Fonts), font = Path.Combine(fonts, "DejaVuSans-Bold.ttf");
			string snapshot = Path.Combine(Run.NewFolder(), "snapshot.fontbag");
			Directory.CreateDirectory(fonts);
			File.Copy(FontyCommonTests.Fonts + "DejaVuSans-Bold.ttf", font, true);
			// Posts the named shell menu handler and answers the file dialog it opens. The
			// snapshot path goes into the empty combo box, then the given button is pressed.
			Action<string, string> menu = (handler, button) =>
			{
				FontyApp.Shell.BeginInvoke(new Action(() => FontyApp.Call(FontyApp.Shell, handler, null, EventArgs.Empty)));
				// The file name box is the empty one (Mono's file dialog names no control).
				FontyApp.Answer(button, form => FontyApp.Find<ComboBox>(form).First(c => c.Text == "").Text = snapshot);
			};
			// Save, delete the font, then restore: the snapshot must bring the file back, and the
			// font must be registered again under its display name.
			menu("mnuTools_SaveSnapshot_Click", "Save");
			FontyApp.Until(() => File.Exists(snapshot));
			File.Delete(font);
			menu("mnu_ToolsRestoreSnapshot_Click", "Open");
			FontyApp.Until(() => File.Exists(font));
			Assert.Contains("\"DejaVu Sans Bold (TrueType)\"", InstallerTests.RegisteredFonts);
		}
	

		[Fact]
		public void MessageDetailsStandUnderTheTitleInsideTheDialog()
		{
			// Sixty detail lines make a long text. The assertions check that the dialog stays
			// shorter than the screen and that the text box stays inside its client area, below
			// the title.
			string details = string.Join(Environment.NewLine, Enumerable.Range(1, 60).Select(i => "Font " + i + " could not be installed"));
			// The rectangles are taken in screen coordinates inside the answer callback, while the
			// form is still open, and checked after it is closed.
			System.Drawing.Rectangle client = default(System.Drawing.Rectangle), title = client, shown = client;
			FontyApp.Shell.BeginInvoke(new Action(() => Dialog.ShowError("Not all fonts could be processed", details)));
			FontyApp.Answer("OK", form =>
			{
				client = form.RectangleToScreen(form.ClientRectangle);
				title = FontyApp.Find<Label>(form).Single().RectangleToScreen(FontyApp.Find<Label>(form).Single().ClientRectangle);
				TextBox box = FontyApp.Find<TextBox>(form).Single(t => t.Text == details);
				shown = box.RectangleToScreen(box.ClientRectangle);
			});
			// The message carries all three rectangles, so a failure shows where the text box
			// ended up.
			Assert.True(client.Contains(shown) && shown.Top >= title.Bottom, client + " " + title + " " + shown);
			Assert.True(client.Height < Screen.PrimaryScreen.Bounds.Height);
		}

		[Fact]
		public void LogIsShownAndComposedAsAnEmailToTheDeveloper()
		{
			// One entry of each kind the log view must show: info, an error with its exception's
			// message, and debug data with and without a value. Flush writes them out before the
			// log window reads them.
			Log.Info("A line for the developer");
			Log.ErrorException("A failure", new InvalidOperationException("with its cause"));
			Log.DebugData("A count", 5);
			Log.DebugData("A missing value", null);
			NLog.LogManager.Flush();
			FontyApp.Do(() => FontyApp.Call(FontyApp.Shell, "mnuShowDetailedLog_Click", null, EventArgs.Empty));
			string log = FontyApp.Do(() => FontyApp.Find<RichTextBox>(FontyApp.Shell.DetailedLog).Single().Text);
			Assert.Contains("A line for the developer", log);
			Assert.Contains("with its cause", log);
			// Debug data appears as name = value followed by the value's type name, here
			// System.Int32 for 5.
			Assert.Contains("A count = 5 System.Int32", log);

			// The cutoff is set a second early, so the .eml written after it is still found if
			// file times are rounded.
			DateTime before = DateTime.Now.AddSeconds(-1);
			FontyApp.Shell.BeginInvoke(new Action(() => FontyApp.Call(FontyApp.Shell, "mnuEmailLogFile_Click", null, EventArgs.Empty)));
			FontyApp.Answer("OK");
			// Of the message-*.eml files in the temp folder written since the cutoff, the newest
			// is read. Last throws if none was written.
			string message = File.ReadAllText(new DirectoryInfo(Path.GetTempPath()).GetFiles("message-*.eml").Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).Last().FullName);
			Assert.Contains("To: developer@mail.example", message);
			// The message must carry the log file Fonty.xml as a named attachment.
			Assert.Contains("filename=\"Fonty.xml\"", message);
		}
	}
}
