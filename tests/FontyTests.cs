/*
 * End-to-end tests of the Fonty shell's font browsing. They cover the start screen, the system
 * fonts view with its rendering options, filters and zoom, folder browsing with subfolders and
 * history, the FontBag with saving, reopening and unsaved changes, the install menu, the command
 * line, and the details, log and stack trace windows. Each test drives the one shared shell
 * through FontyApp: it opens the font manager in a mode, loads a folder, and waits with
 * FontyApp.Loaded before reading samples. Folders come from Run.NewFolder and font files from
 * FontyCommonTests.Fonts. Some steps change the real fonts folder and the saved settings, which
 * later tests see.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELLARIO.Fonty;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace ELLARIO.Tests
{
	[Collection("Fonty")]
	public class FontyTests
	{
		/// <summary>
		/// The Fonts special folder as the environment reports it. The tests below delete it, fill
		/// it, and check files in it.
		/// </summary>
		static string FontsFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.Fonts); } }

		[Fact]
		public void StartsWithHomeAndTheVersion()
		{
			// The status label must read "Fonty v" followed by the product version.
			Assert.Equal("Fonty v" + ELLARIO.Utility.ApplicationUtility.ApplicationInfo.ProductVersion, FontyApp.Do(() => FontyApp.Get<ToolStripStatusLabel>(FontyApp.Shell, "lblVersion").Text));
			Assert.Equal(WeifenLuo.WinFormsUI.Docking.DockState.Document, FontyApp.Do(() => FontyApp.Shell.Home.DockState));
			// The progress bar takes a value above its old maximum together with a larger one.
			FontyApp.Do(() => { FontyApp.Shell.SetProgress(5, 10); FontyApp.Shell.SetProgress(50, 100); });
			Assert.Equal(50, FontyApp.Do(() => FontyApp.Get<ToolStripProgressBar>(FontyApp.Shell, "prgStatus").Value));
		}

		[Fact]
		public void SystemFontsListsTheFontsFolderAndInstalledFamiliesAndFilters()
		{
			// A user without a fonts folder of their own still sees the installed families.
			if (Directory.Exists(FontsFolder)) Directory.Delete(FontsFolder, true);
			FontyApp.Do(() => FontyApp.Shell.ShowFontManager(FontBrowsingModes.SystemFonts));
			FontyApp.Loaded(FontyApp.Shell.Mgr);
			FontSampleCollection samples = FontyApp.Samples(FontyApp.Shell.Mgr);
			// With the folder gone, the installed families still appear, with the Format
			// "Installed".
			Assert.Contains(samples, s => s.Format == "Installed");

			// The font copied into the fonts folder must appear as a file sample once the manager
			// is opened again.
			File.Copy(FontyCommonTests.Fonts + "DejaVuSerif-Bold.ttf", Path.Combine(FontsFolder, "DejaVuSerif-Bold.ttf"), true);
			FontyApp.Do(() => FontyApp.Shell.ShowFontManager(FontBrowsingModes.SystemFonts));
			FontyApp.Loaded(FontyApp.Shell.Mgr);
			samples = FontyApp.Samples(FontyApp.Shell.Mgr);

			// The sample is found by its full path in the fonts folder; Single fails if that file
			// is listed twice.
			FontSample fromFile = FontyApp.Do(() => samples.Single(s => s.FileName == Path.Combine(FontsFolder, "DejaVuSerif-Bold.ttf")));
			Assert.Equal("DejaVu Serif Bold", fromFile.DisplayName);
			Assert.Equal(FontStatus.Installed, fromFile.Status);
			// The image may not be ready when the sample appears, so the test waits for it.
			FontyApp.Until(() => fromFile.Image != null);

			// A Rendering menu option is saved; the sample text and casing re-render the samples, with it.
			FontyApp.Do(() => FontyApp.Get<ToolStripMenuItem>(FontyApp.Shell, "chkAntialias").Checked = true);
			Assert.True(ELLARIO.Fonty.Properties.Settings.Default.Antialias);
			FontyApp.Do(() => FontyApp.Get<TextBox>(FontyApp.List(FontyApp.Shell.Mgr), "txtSampleText").Text = "Abc");
			// Once the sample carries the new text, it must also carry the anti-alias option
			// switched on just before.
			FontyApp.Until(() => fromFile.Text == "Abc");
			Assert.True(fromFile.Antialias);
			FontyApp.Do(() => FontyApp.Get<ToolStripMenuItem>(FontyApp.Shell, "chkAntialias").Checked = false);
			// The casing box's index is a Casing value, so Upper is selected by its number.
			FontyApp.Do(() => FontyApp.Get<ComboBox>(FontyApp.List(FontyApp.Shell.Mgr), "cboSampleCase").SelectedIndex = (int)Casing.Upper);
			FontyApp.Until(() => fromFile.Casing == Casing.Upper);

			FontyApp.Do(() => FontyApp.Get<TextBox>(FontyApp.List(FontyApp.Shell.Mgr), "txtFilterFontName").Text = "Serif");
			// With the name filter, the collection enumerates only matching samples. FilteredCount
			// must be above zero, showing that some were left out.
			Assert.True(FontyApp.Do(() => samples.Count > 0 && samples.All(s => s.Name.Contains("Serif")) && samples.FilteredCount > 0));
			// A filter's count: shown / all loaded.
			Assert.Equal(FontyApp.Do(() => string.Format("Installed ({0}/{1})", samples.Count(s => s.Status == FontStatus.Installed), samples.All.Count(s => s.Status == FontStatus.Installed))),
				FontyApp.Do(() => FontyApp.Get<CheckBox>(FontyApp.List(FontyApp.Shell.Mgr), "chkInstalled").Text));
			// The filter is cleared so the later steps see every sample.
			FontyApp.Do(() => FontyApp.Get<TextBox>(FontyApp.List(FontyApp.Shell.Mgr), "txtFilterFontName").Text = "");

			// Ctrl and a wheel notch make the samples one size larger.
			NumericUpDown size = FontyApp.Get<NumericUpDown>(FontyApp.List(FontyApp.Shell.Mgr), "udSize");
			decimal before = FontyApp.Do(() => size.Value);
			// The external key tool holds Ctrl down in the session, and the short sleep gives the
			// key time to arrive before the wheel handler runs.
			System.Diagnostics.Process.Start("xdotool", "keydown ctrl").WaitForExit();
			try
			{
				System.Threading.Thread.Sleep(500);
				// One wheel notch, SystemInformation.MouseWheelScrollDelta, is passed straight to
				// the private wheel handler.
				FontyApp.Do(() => FontyApp.Call(FontyApp.List(FontyApp.Shell.Mgr), "FontListControl_MouseWheel", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, SystemInformation.MouseWheelScrollDelta)));
			}
			finally
			{
				// Ctrl is released in finally, so a failure does not leave it held for the rest of
				// the session.
				System.Diagnostics.Process.Start("xdotool", "keyup ctrl").WaitForExit();
			}
			Assert.Equal(before + 1, FontyApp.Do(() => size.Value));
			// Waits for the samples to finish loading at the new size, so the next test starts
			// from a loaded list.
			FontyApp.Loaded(FontyApp.Shell.Mgr);
		}
	

		[Fact]
		public void BrowsesFoldersWithSubfoldersHistoryAndRecentFolders()
		{
			// Folder a holds two fonts, a .ttf file with no font data, and a subfolder with a
			// third font. Folder b is its empty sibling.
			string root = Run.NewFolder(), a = Path.Combine(root, "a"), b = Path.Combine(root, "b");
			Directory.CreateDirectory(Path.Combine(a, "sub"));
			Directory.CreateDirectory(b);
			File.Copy(FontyCommonTests.Fonts + "DejaVuSans.ttf", Path.Combine(a, "DejaVuSans.ttf"));
			File.Copy(FontyCommonTests.Fonts + "DejaVuSansMono.ttf", Path.Combine(a, "DejaVuSansMono.ttf"));
			File.WriteAllText(Path.Combine(a, "notafont.ttf"), "no font");
			File.Copy(FontyCommonTests.Fonts + "DejaVuSerif-Bold.ttf", Path.Combine(a, "sub", "DejaVuSerif-Bold.ttf"));

			FontyApp.Do(() => FontyApp.Shell.ShowFontManager(FontBrowsingModes.Folder));
			FontListView view = FontyApp.Shell.Mgr;
			FontListControl list = FontyApp.List(view);
			FontyApp.Loaded(view);
			// Picking a folder from the folder box's drop-down loads it as a new location.
			FontyApp.Do(() => FontyApp.Call(list, "LoadFolder", a, true));
			FontyApp.Loaded(view);
			// Only the two real fonts directly in a are listed. The fake .ttf gives no sample, and
			// the subfolder is not searched yet.
			Assert.Equal(new[] { "DejaVu Sans Book", "DejaVu Sans Mono Book" }, FontyApp.Do(() => FontyApp.Samples(view).Select(s => s.DisplayName).OrderBy(n => n).ToArray()));

			// With subfolders included, the unfiltered count becomes 3: the two fonts of a and the
			// one in sub.
			FontyApp.Do(() => { FontyApp.Get<ToolStripButton>(list, "btnIncludeSubfolders").Checked = true; FontyApp.Call(list, "btnIncludeSubfolders_Click", null, EventArgs.Empty); });
			FontyApp.Loaded(view);
			Assert.Equal(3, FontyApp.Do(() => FontyApp.Samples(view).UnfilteredCount));

			// The folder box's drop-down lists the subfolders; the recent folders stay those loaded.
			FontyApp.Do(() => FontyApp.Call(list, "cboFontFolder_DropDown", null, EventArgs.Empty));
			FontyApp.Do(() => FontyApp.Call(list, "LoadFolder", b, true));
			FontyApp.Loaded(view);
			// Back returns to a, so a is the current folder again and b becomes the forward entry.
			FontyApp.Do(() => FontyApp.Call(list, "btnBack_Click", null, EventArgs.Empty));
			FontyApp.Loaded(view);
			Assert.Equal(a, FontyApp.Do(() => FontyApp.Get<string>(list, "_currentFolder")));
			// The sibling folder is offered as the previous or next folder (in the order the file system lists them).
			Assert.Equal(b, FontyApp.Do(() => FontyApp.Get<ContextMenuStrip>(list, "ctxPrevFolder").Items.Cast<ToolStripItem>()
				.Concat(FontyApp.Get<ContextMenuStrip>(list, "ctxNextFolder").Items.Cast<ToolStripItem>()).Single().Text));
			Assert.Equal(b, FontyApp.Do(() => FontyApp.Get<ContextMenuStrip>(list, "ctxNavForward").Items[0].Text));
			// The recent folders setting is one string split on '|'; its first two entries must be
			// a and b, in that order.
			Assert.Equal(new[] { a, b }, ELLARIO.Fonty.Properties.Settings.Default.MostRecentlyUsedFolders.Split('|').Take(2));
		}
	

		[Fact]
		public void FontBagAddsSavesWithCopiedFontsOpensAndAsksBeforeLosingChanges()
		{
			// The bag file sits in its own bag subfolder, so the copied fonts can be checked
			// beside it.
			string folder = Run.NewFolder(), bagFile = Path.Combine(folder, "bag", "my.fontbag");
			Directory.CreateDirectory(Path.GetDirectoryName(bagFile));
			FontyApp.Do(() => FontyApp.Shell.ShowFontManager(FontBrowsingModes.Folder));
			FontListView bag = FontyApp.Shell.FontBag;
			// The user opens the FontBag from its tab at the side.
			FontyApp.Do(() => FontyApp.Shell.MainDockPanel.ActiveAutoHideContent = bag);
			FontSampleCollection samples = FontyApp.Samples(bag);
			// Clearing first removes samples an earlier step or test may have left in the shared
			// bag.
			FontyApp.Do(() => FontyApp.Call(FontyApp.List(bag), "btnClear_Click", null, EventArgs.Empty));
			foreach (string font in new[] { "DejaVuSans.ttf", "DejaVuSerif.ttf" })
				File.Copy(FontyCommonTests.Fonts + font, Path.Combine(folder, font));
			// The fonts of a folder, all selected, are added with the font list's menu.
			FontListControl manager = FontyApp.List(FontyApp.Shell.Mgr);
			FontyApp.Loaded(FontyApp.Shell.Mgr);
			FontyApp.Do(() => FontyApp.Call(manager, "LoadFolder", folder, true));
			FontyApp.Loaded(FontyApp.Shell.Mgr);
			// Every row is selected before the add handler runs, so both fonts of the folder go
			// into the bag, which then counts as dirty.
			FontyApp.Do(() => { FontyApp.Get<Fonty.Controls.DataGridView>(manager, "dgvFonts").SelectAll(); FontyApp.Call(manager, "mnuAddToFontList_Click", null, EventArgs.Empty); });
			Assert.Equal(2, samples.Count);
			Assert.True(FontyApp.Do(() => FontyApp.List(bag).Dirty));

			FontyApp.Shell.BeginInvoke(new Action(() => FontyApp.Call(FontyApp.List(bag), "btnSaveAs_Click", null, EventArgs.Empty)));
			// In the save dialog, the first text box takes the path and the copy-fonts option is
			// chosen, so the fonts are copied next to the bag file.
			FontyApp.Answer("Save", form =>
			{
				FontyApp.Find<TextBox>(form).First().Text = bagFile;
				FontyApp.Find<RadioButton>(form).Single(r => r.Name == "rdoCopyFonts").Checked = true;
			});
			// The file must exist and the dirty flag must be cleared. The copy of the second font
			// is waited for separately.
			FontyApp.Until(() => File.Exists(bagFile) && !FontyApp.List(bag).Dirty);
			FontyApp.Until(() => File.Exists(Path.Combine(folder, "bag", "DejaVuSerif.ttf")));
			// With copied fonts, the bag stores a bare file name rather than the original path.
			Assert.Contains("FileName=\"DejaVuSans.ttf\"", File.ReadAllText(bagFile));
			Assert.Contains(bagFile, ELLARIO.Fonty.Properties.Settings.Default.MostRecentlyUsedFontBags);

			FontyApp.Do(() => FontyApp.Call(FontyApp.List(bag), "btnClear_Click", null, EventArgs.Empty));
			// Reopening resolves those names against the bag's folder, which gives the copies'
			// full paths, and leaves the bag clean.
			FontyApp.Do(() => bag.OpenFontBag(bagFile));
			Assert.Equal(new[] { Path.Combine(folder, "bag", "DejaVuSans.ttf"), Path.Combine(folder, "bag", "DejaVuSerif.ttf") }, FontyApp.Do(() => samples.Select(s => s.FileName).OrderBy(f => f).ToArray()));
			Assert.False(FontyApp.Do(() => FontyApp.List(bag).Dirty));

			FontyApp.Do(() => FontyApp.Call(FontyApp.List(bag), "btnClear_Click", null, EventArgs.Empty));
			// After clearing, one new sample makes the bag dirty, so closing asks first. Answering
			// "Cancel closing" must set Cancel on the event arguments.
			FontyApp.Do(() => bag.AddSample(FontyCommonTests.Sample(FontyCommonTests.Fonts + "DejaVuSansMono.ttf", 12, null)));
			var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
			FontyApp.Shell.BeginInvoke(new Action(() => bag.SafeClose(closing)));
			FontyApp.Answer("Cancel closing");
			FontyApp.Until(() => closing.Cancel);
			// Saved, the file holds what the bag shows.
			FontyApp.Do(() => FontyApp.List(bag).Save());
			// The file is read back with FontBag.Open, not through the view, and must list only
			// DejaVu Sans Mono.
			Assert.Equal(new[] { "DejaVu Sans Mono" }, FontBag.Open(bagFile).Fonts.Select(f => f.FamilyName));

			// A file that is no FontBag, and a place that cannot be written, are told and change nothing.
			string broken = Path.Combine(folder, "broken.fontbag");
			// An XML text cut off after the Fonts start tag.
			File.WriteAllText(broken, "<FontBag><Fonts>");
			FontyApp.Shell.BeginInvoke(new Action(() => bag.OpenFontBag(broken)));
			FontyApp.Answer("OK", form => Assert.Contains("could not be opened", string.Join(" ", FontyApp.Find<Label>(form).Select(l => l.Text))));
			// Both values are set inside the posted call; done lets the test wait until Save
			// returns after its error dialog has been answered.
			FileInfo written = null;
			bool done = false;
			var unsaved = new FontBag();
			unsaved.Add(FontyCommonTests.Sample("DejaVuSans.ttf", 12, null));
			// The missing folder is never created, so the save fails: it returns null and leaves
			// the bag dirty.
			FontyApp.Shell.BeginInvoke(new Action(() => { written = unsaved.Save(new FileInfo(Path.Combine(folder, "missing", "my.fontbag")), null, null, 24); done = true; }));
			FontyApp.Answer("OK", form => Assert.Contains("could not be saved", string.Join(" ", FontyApp.Find<Label>(form).Select(l => l.Text))));
			FontyApp.Until(() => done);
			Assert.Null(written);
			Assert.True(unsaved.IsDirty);

			// Its window closed, the FontBag comes back with the font manager.
			FontyApp.Do(() => bag.Close());
			FontyApp.Do(() => FontyApp.Shell.ShowFontManager(FontBrowsingModes.Folder));
			Assert.False(FontyApp.Do(() => FontyApp.Shell.FontBag.IsDisposed));
		}
	

		[Fact]
		public void FontListMenuRunsTheInstallerAndShowsTheStatus()
		{
			string folder = Run.NewFolder();
			// A single font in a new folder, so row 0 of the grid is that font's sample.
			File.Copy(FontyCommonTests.Fonts + "DejaVuSansMono-Bold.ttf", Path.Combine(folder, "DejaVuSansMono-Bold.ttf"));
			FontyApp.Do(() => FontyApp.Shell.ShowFontManager(FontBrowsingModes.Folder));
			FontListControl list = FontyApp.List(FontyApp.Shell.Mgr);
			FontyApp.Loaded(FontyApp.Shell.Mgr);
			FontyApp.Do(() => FontyApp.Call(list, "LoadFolder", folder, true));
			FontyApp.Loaded(FontyApp.Shell.Mgr);
			FontSample sample = FontyApp.Do(() => FontyApp.Samples(FontyApp.Shell.Mgr).Single());
			// Each step selects the one row before calling the named handler.
			Action<string> menu = item => FontyApp.Do(() =>
			{
				FontyApp.Get<Fonty.Controls.DataGridView>(list, "dgvFonts").Rows[0].Selected = true;
				FontyApp.Call(list, item, null, EventArgs.Empty);
			});

			// Activating changes only the status. Installing also copies the file into the fonts
			// folder, and uninstalling removes it again.
			menu("mnuActivate_Click");
			Assert.Equal(FontStatus.Activated, sample.Status);
			menu("mnuDeactivate_Click");
			Assert.Equal(FontStatus.None, sample.Status);
			menu("mnuInstall_Click");
			Assert.Equal(FontStatus.Installed, sample.Status);
			Assert.True(File.Exists(Path.Combine(FontsFolder, "DejaVuSansMono-Bold.ttf")));
			menu("mnuUninstall_Click");
			Assert.Equal(FontStatus.None, sample.Status);
			Assert.False(File.Exists(Path.Combine(FontsFolder, "DejaVuSansMono-Bold.ttf")));
		}
	

		[Fact]
		public void FontBagGivenOnTheCommandLineIsOpened()
		{
			// home receives the started program's settings and log, and folder holds the two bags.
			// The space in "My Bags" checks that a quoted path is read as one argument.
			string home = Run.NewFolder(), folder = Path.Combine(Run.NewFolder(), "My Bags");
			Directory.CreateDirectory(folder);
			// Both bags list DejaVu Sans by its full path in the test fonts folder.
			foreach (string name in new[] { "Start.fontbag", "Next.fontbag" })
				File.WriteAllText(Path.Combine(folder, name), "<FontBag><Fonts><Font FileName=\"" + FontyCommonTests.Fonts + "DejaVuSans.ttf\" Index=\"0\" FamilyName=\"DejaVu Sans\" Style=\"None\" /></Fonts></FontBag>");
			// Opening a bag puts it first among the recent FontBags, which the settings keep.
			Func<string> settings = () => Directory.GetFiles(home, "user.config", SearchOption.AllDirectories).Select(File.ReadAllText).FirstOrDefault() ?? "";
			Action<string, string> open = (argument, bag) =>
			{
				// The argument is quoted so the space in the folder name stays inside one
				// argument.
				using (var fonty = Run.Start("Fonty.exe", "\"" + argument + "\"", home, folder))
				{
					try
					{
						// Polls every 100 ms, at most 600 times (about a minute), until the
						// settings hold the bag's full path as a value.
						for (int i = 0; i < 600 && !settings().Contains("<value>" + bag); i++)
							System.Threading.Thread.Sleep(100);
						Assert.Contains("<value>" + bag, settings());
						// The main window is made after the bag is opened: no start failure follows.
						System.Threading.Thread.Sleep(1000);
						Assert.DoesNotContain("Application is exiting", File.ReadAllText(Path.Combine(home, ".config", "Fonty", "Fonty.xml")));
					}
					finally
					{
						// The program is killed rather than closed, whether or not the checks
						// passed.
						fonty.Kill();
					}
				}
			};
			open(Path.Combine(folder, "Start.fontbag"), Path.Combine(folder, "Start.fontbag"));
			// A bare name is read in the current folder, also with Rendering options that were changed.
			string file = Directory.GetFiles(home, "user.config", SearchOption.AllDirectories).Single();
			// Every False value in the settings is turned into True, so the second start runs with
			// the changed Rendering options.
			File.WriteAllText(file, File.ReadAllText(file).Replace("<value>False</value>", "<value>True</value>"));
			open("Next.fontbag", Path.Combine(folder, "Next.fontbag"));
		}
	

		[Fact]
		public void DetailsStackTraceLogAndDeleteAfterAsking()
		{
			string folder = Run.NewFolder(), font = Path.Combine(folder, "DejaVuSans-Bold.ttf");
			File.Copy(FontyCommonTests.Fonts + "DejaVuSans-Bold.ttf", font);
			FontyApp.Do(() => FontyApp.Shell.ShowFontManager(FontBrowsingModes.Folder));
			FontListControl list = FontyApp.List(FontyApp.Shell.Mgr);
			FontyApp.Loaded(FontyApp.Shell.Mgr);
			FontyApp.Do(() => FontyApp.Call(list, "LoadFolder", folder, true));
			FontyApp.Loaded(FontyApp.Shell.Mgr);
			FontyApp.Do(() => FontyApp.Get<Fonty.Controls.DataGridView>(list, "dgvFonts").Rows[0].Selected = true);

			FontyApp.Do(() => FontyApp.Call(list, "mnuViewDetails_Click", null, EventArgs.Empty));
			// The details window's property grid holds a FontSampleDetails for the selected
			// sample, with its file, glyph count and scalability.
			var details = FontyApp.Do(() => (FontSampleDetails)FontyApp.Get<PropertyGrid>(FontyApp.Shell.Details, "pgFont").SelectedObject);
			Assert.Equal(font, details.FileName);
			Assert.True(details.Glyphs > 0 && details.Scalable);

			FontyApp.Do(() => FontyApp.Get<ToolStripMenuItem>(FontyApp.Shell, "mnuWindows_Log").Checked = true);
			// Checking the log menu item shows the log window, which must hold the message from
			// the earlier load.
			Assert.Contains("Loaded 1 font face", FontyApp.Do(() => FontyApp.Find<TextBox>(Shell.Log).Single().Text));
			// Docked at the side and at the bottom, the details and the log are what the dock panel shows there.
			foreach (DockContent docked in new DockContent[] { FontyApp.Shell.Details, Shell.Log })
				Assert.Same(docked.Pane.Parent, FontyApp.Do(() => FontyApp.Shell.MainDockPanel.GetChildAtPoint(FontyApp.Shell.MainDockPanel.PointToClient(docked.PointToScreen(new System.Drawing.Point(docked.Width / 2, docked.Height / 2))))));

			// A character the font lacks is a render error, shown as a stack trace window.
			FontSample sample = FontyApp.Do(() => FontyApp.Samples(FontyApp.Shell.Mgr).Single());
			// The added character U+4E2D makes rendering fail. The stack trace handler then opens
			// a document named after the sample.
			FontyApp.Do(() => { sample.Text = "A\u4E2D"; sample.Render(true); FontyApp.Call(list, "mnuViewStackTrace_Click", null, EventArgs.Empty); });
			RTFDocument trace = FontyApp.Do(() => FontyApp.Shell.MainDockPanel.Documents.OfType<RTFDocument>().Single(d => d.TabText == sample.Name));
			// A font set while the user has the text selected keeps the text.
			FontyApp.Do(() => { trace.Formatter.RichTextBox.Select(0, trace.Formatter.RichTextBox.TextLength); trace.Formatter.SetMonospace(); });
			// The trace names the failing character by its code point.
			Assert.Contains("U+4E2D", FontyApp.Do(() => FontyApp.Find<RichTextBox>(trace).Single().Text));

			// The first delete is cancelled and must leave the file in place. The second deletes
			// it, and the sample then leaves the list.
			FontyApp.Shell.BeginInvoke(new Action(() => FontyApp.Call(list, "mnuDeleteFontFile_Click", null, EventArgs.Empty)));
			FontyApp.Answer("Cancel");
			Assert.True(File.Exists(font));
			FontyApp.Shell.BeginInvoke(new Action(() => FontyApp.Call(list, "mnuDeleteFontFile_Click", null, EventArgs.Empty)));
			FontyApp.Answer("Delete permanently");
			FontyApp.Until(() => !File.Exists(font) && FontyApp.Samples(FontyApp.Shell.Mgr).Count == 0);
		}
	}
}
