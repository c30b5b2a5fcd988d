using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELLARIO.Fonty;
using Xunit;

namespace ELLARIO.Tests
{
	[Collection("Fonty")]
	public class FontyTests
	{
		static string FontsFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.Fonts); } }

		[Fact]
		public void StartsWithHomeAndTheVersion()
		{
			Assert.Equal("Fonty v" + ELLARIO.Utility.ApplicationUtility.ApplicationInfo.ProductVersion, FontyApp.Do(() => FontyApp.Get<ToolStripStatusLabel>(FontyApp.Shell, "lblVersion").Text));
			Assert.Equal(WeifenLuo.WinFormsUI.Docking.DockState.Document, FontyApp.Do(() => FontyApp.Shell.Home.DockState));
		}

		[Fact]
		public void SystemFontsListsTheFontsFolderAndInstalledFamiliesAndFilters()
		{
			Directory.CreateDirectory(FontsFolder);
			File.Copy(FontyCommonTests.Fonts + "DejaVuSerif-Bold.ttf", Path.Combine(FontsFolder, "DejaVuSerif-Bold.ttf"), true);

			FontyApp.Do(() => FontyApp.Shell.ShowFontManager(FontBrowsingModes.SystemFonts));
			FontSampleCollection samples = FontyApp.Samples(FontyApp.Shell.Mgr);
			FontyApp.Until(() => samples.Any(s => s.Format == "Installed") && FontyApp.List(FontyApp.Shell.Mgr).Enabled && FontyApp.Get<SplitContainer>(FontyApp.List(FontyApp.Shell.Mgr), "splitContainer1").Panel1.Enabled);

			FontSample fromFile = FontyApp.Do(() => samples.Single(s => s.FileName != null));
			Assert.Equal("DejaVu Serif Bold", fromFile.DisplayName);
			Assert.Equal(FontStatus.Installed, fromFile.Status);
			FontyApp.Until(() => fromFile.Image != null);

			FontyApp.Do(() => FontyApp.Get<TextBox>(FontyApp.List(FontyApp.Shell.Mgr), "txtFilterFontName").Text = "Serif");
			Assert.True(FontyApp.Do(() => samples.Count > 0 && samples.All(s => s.Name.Contains("Serif")) && samples.FilteredCount > 0));
			FontyApp.Do(() => FontyApp.Get<TextBox>(FontyApp.List(FontyApp.Shell.Mgr), "txtFilterFontName").Text = "");
		}
	}
}
