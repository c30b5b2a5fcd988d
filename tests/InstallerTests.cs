using System.IO;
using Xunit;

namespace ELLARIO.Tests
{
	[Collection("Fonty")]
	public class InstallerTests
	{
		readonly string _home = Run.NewFolder();
		readonly string _folder = Run.NewFolder();

		string Fonts { get { return Path.Combine(_home, ".fonts"); } }

		static string RegisteredFonts
		{
			get
			{
				var values = Path.Combine(Run.RegistryPath, "LocalMachine", "software", "microsoft", "windows nt", "currentversion", "fonts", "values.xml");
				return File.Exists(values) ? File.ReadAllText(values) : "";
			}
		}

		string Bag(string fontFile, string style = "Regular")
		{
			string copy = Path.Combine(_folder, Path.GetFileName(fontFile));
			File.Copy(fontFile, copy, true);
			string bag = Path.Combine(_folder, "fonts.fontbag");
			File.WriteAllText(bag, "<?xml version=\"1.0\" encoding=\"utf-8\"?><FontBag><PointSize>0</PointSize><Fonts>" +
				"<Font FileName=\"" + copy + "\" Index=\"0\" FamilyName=\"DejaVu Serif\" Style=\"" + style + "\" /></Fonts></FontBag>");
			return bag;
		}

		int Installer(string command, string bag)
		{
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
			Assert.Equal(0, Installer("-deactivate", bag));
			Assert.False(Directory.Exists(Fonts));
		}

		[Fact]
		public void BadCommandUnreadableBagAndBrokenFontFail()
		{
			string bag = Bag(FontyCommonTests.Fonts + "DejaVuSerif.ttf");
			Assert.Equal(1, Installer("-reinstall", bag));
			Assert.Equal(2, Installer("-install", Path.Combine(_folder, "missing.fontbag")));

			File.WriteAllText(Path.Combine(_folder, "broken.fontbag"), "<FontBag><Fonts>");
			Assert.Equal(2, Installer("-install", Path.Combine(_folder, "broken.fontbag")));

			File.WriteAllText(Path.Combine(_folder, "DejaVuSerif.ttf"), "no font");
			Assert.Equal(3, Installer("-activate", bag));
		}
	}
}
