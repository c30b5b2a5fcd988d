/*
 * Runs the separate font installer program against a one-font FontBag and checks its exit codes
 * and effects. These are the copy in the home's .fonts folder, the registrations read from a
 * values.xml file under Run.RegistryPath, and the files that fc-list reports. Each test instance
 * gets its own home and work folder from Run.NewFolder, so installs from one test do not show up
 * in another.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ELLARIO.Tests
{
	[Collection("Fonty")]
	public class InstallerTests
	{
		readonly string _home = Run.NewFolder();
		readonly string _folder = Run.NewFolder();

		string Fonts { get { return Path.Combine(_home, ".fonts"); } }

		internal static string RegisteredFonts
		{
			get
			{
				// Returns the stored font registry values, or an empty string when the file does
				// not exist.
				var values = Path.Combine(Run.RegistryPath, "LocalMachine", "software", "microsoft", "windows nt", "currentversion", "fonts", "values.xml");
				return File.Exists(values) ? File.ReadAllText(values) : "";
			}
		}

		/// <summary>
		/// Copies the font into the work folder and writes fonts.fontbag naming that copy, with the
		/// family DejaVu Serif and the given style. Each call overwrites the bag.
		/// </summary>
		string Bag(string fontFile, string style = "Regular")
		{
			string copy = Path.Combine(_folder, Path.GetFileName(fontFile));
			File.Copy(fontFile, copy, true);
			string bag = Path.Combine(_folder, "fonts.fontbag");
			File.WriteAllText(bag, "<?xml version=\"1.0\" encoding=\"utf-8\"?><FontBag><PointSize>0</PointSize><Fonts>" +
				"<Font FileName=\"" + copy + "\" Index=\"0\" FamilyName=\"DejaVu Serif\" Style=\"" + style + "\" /></Fonts></FontBag>");
			return bag;
		}

		/// <summary>The font files of this home that fontconfig, as the session's programs use it, lists.</summary>
		string Available()
		{
			// fc-list prints each font's file. HOME is set to the test home, and only lines
			// starting with that home are kept, so fonts found elsewhere are ignored.
			var si = new System.Diagnostics.ProcessStartInfo("fc-list", ": file") { UseShellExecute = false, RedirectStandardOutput = true };
			si.EnvironmentVariables["HOME"] = _home;
			using (var fcList = System.Diagnostics.Process.Start(si))
				return string.Join("\n", fcList.StandardOutput.ReadToEnd().Split('\n').Where(line => line.StartsWith(_home)));
		}

		int Installer(string command, string bag)
		{
			// Passes the command and the quoted bag path and returns what Run.Program gives back,
			// which the tests compare with 0 for success and 1, 2 or 3 for failures.
			return Run.Program("Fonty.FontInstaller.exe", command + " \"" + bag + "\"", _home, "Fonty.FontInstaller");
		}

		[Fact]
		public void InstallCopiesAndRegistersTheFontAndUninstallTakesBothAway()
		{
			string bag = Bag(FontyCommonTests.Fonts + "DejaVuSerif.ttf");

			Assert.Equal(0, Installer("-install", bag));
			Assert.True(File.Exists(Path.Combine(Fonts, "DejaVuSerif.ttf")));
			Assert.Contains("\"DejaVu Serif (TrueType)\"", RegisteredFonts);

			Assert.Equal(0, Installer("-uninstall", bag));
			Assert.False(File.Exists(Path.Combine(Fonts, "DejaVuSerif.ttf")));
			Assert.DoesNotContain("DejaVuSerif.ttf", RegisteredFonts);

			// A style is named by its word.
			Assert.Equal(0, Installer("-install", Bag(FontyCommonTests.Fonts + "DejaVuSerif-Bold.ttf", "Bold")));
			Assert.Contains("\"DejaVu Serif Bold (TrueType)\"", RegisteredFonts);
		}

		[Fact]
		public void ActivateAndDeactivateLeaveTheFontWhereItLies()
		{
			string bag = Bag(FontyCommonTests.Fonts + "DejaVuSerif.ttf");

			Assert.Equal(0, Installer("-activate", bag));
			Assert.Contains("DejaVuSerif.ttf", Available());
			Assert.Equal(0, Installer("-deactivate", bag));
			// After deactivating, fontconfig lists nothing under home, and no .fonts folder was
			// ever created.
			Assert.Equal("", Available());
			Assert.False(Directory.Exists(Fonts));
		}

		[Fact]
		public void BadCommandUnreadableBagAndBrokenFontFail()
		{
			string bag = Bag(FontyCommonTests.Fonts + "DejaVuSerif.ttf");
			// Exit codes tell the failures apart: 1 for an unknown command, 2 for a bag that is
			// missing or cannot be parsed, 3 for a font file that cannot be read.
			Assert.Equal(1, Installer("-reinstall", bag));
			Assert.Equal(2, Installer("-install", Path.Combine(_folder, "missing.fontbag")));

			File.WriteAllText(Path.Combine(_folder, "broken.fontbag"), "<FontBag><Fonts>");
			Assert.Equal(2, Installer("-install", Path.Combine(_folder, "broken.fontbag")));

			// A file that is no font is left neither in the fonts folder nor in the registry.
			File.WriteAllText(Path.Combine(_folder, "DejaVuSerif.ttf"), "no font");
			Assert.Equal(3, Installer("-install", bag));
			Assert.False(File.Exists(Path.Combine(Fonts, "DejaVuSerif.ttf")));
			Assert.DoesNotContain(">DejaVuSerif.ttf<", RegisteredFonts);
		}
	}
}
