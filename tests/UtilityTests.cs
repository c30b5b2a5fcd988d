/*
 * Tests ELLARIO.Utility: relative paths between files and folders that exist, several small
 * helpers, and SimpleSettingsProvider. Files are made under fresh folders from Run.NewFolder. The
 * settings test reads values back through new provider instances to check what an earlier instance
 * stored.
 */
using System.Configuration;
using System.IO;
using ELLARIO.Utility;
using ELLARIO.Utility.EnumUtility;
using ELLARIO.Utility.Extensions;
using ELLARIO.Utility.IOUtility;
using ELLARIO.Utility.Settings;
using Xunit;

namespace ELLARIO.Tests
{
	public class UtilityTests
	{
		[Fact]
		public void RelativePathGoesDownFromAFolderAndUpFromAFile()
		{
			var root = Run.NewFolder();
			var fonts = Directory.CreateDirectory(Path.Combine(root, "fonts", "sans")).FullName;
			var font = Path.Combine(fonts, "a.ttf");
			File.WriteAllText(font, "");
			var bag = Path.Combine(root, "bags", "my.fontbag");
			Directory.CreateDirectory(Path.GetDirectoryName(bag));
			File.WriteAllText(bag, "");

			// From a folder the path starts with "./" and uses forward slashes.
			Assert.Equal("./fonts/sans/a.ttf", PathUtility.GetRelativePath(root, font));
			// From a file the path starts at the file's folder, so one ".." climbs from bags to
			// the root.
			Assert.Equal("../fonts/sans/a.ttf", PathUtility.GetRelativePath(bag, font));
			// Joining the result to the bag's folder must lead back to the font itself.
			Assert.Equal(Path.GetFullPath(font), Path.GetFullPath(Path.Combine(Path.GetDirectoryName(bag), PathUtility.GetRelativePath(bag, font))));
		}

		[Fact]
		public void RelativePathNeedsBothPathsToExist()
		{
			// A target that does not exist makes it throw FileNotFoundException.
			Assert.Throws<FileNotFoundException>(() => PathUtility.GetRelativePath(Run.NewFolder(), "/no/such/file.ttf"));
		}

		[Fact]
		public void HelpersGiveTheirResultsForEveryInput()
		{
			// The number 99, which the test does not tie to any member, comes back as its text.
			Assert.Equal("99", new EnumDescriptionConverter(typeof(WindowsVersions)).ConvertTo("99", typeof(string)));
			Assert.False(((object)5).IsNullOrEmpty());
			Assert.True(((object)"").IsNullOrEmpty());
			// Each placeholder is renamed, including one that carries a format such as :N2.
			Assert.Equal("{b} and {b:N2}", Formats.FormatRewriter.Replace("{a} and {a:N2}", "a", "b"));
			Assert.Equal(0, new FormSettingsElementCollection().Count);
		}

		[Fact]
		public void SettingsResetGoesBackToTheDefaults()
		{
			var properties = new SettingsPropertyCollection();
			foreach (var name in new[] { "Colour", "Shape" })
			{
				var property = new SettingsProperty(name) { PropertyType = typeof(string), DefaultValue = "Red", SerializeAs = SettingsSerializeAs.String };
				property.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());
				properties.Add(property);
			}
			var context = new SettingsContext();
			var provider = new SimpleSettingsProvider();
			var values = provider.GetPropertyValues(context, properties);
			values["Colour"].PropertyValue = "Blue";
			provider.SetPropertyValues(context, values);
			// A separate provider reads Blue back, so the value was stored, not just kept in
			// memory.
			Assert.Equal("Blue", new SimpleSettingsProvider().GetPropertyValues(context, properties)["Colour"].PropertyValue);

			// A provider that has read nothing yet resets too; the next save keeps the reset.
			provider = new SimpleSettingsProvider();
			// Reset is called before this provider has read anything.
			provider.Reset(context);
			values["Shape"].PropertyValue = "Round";
			// The collection still holds Colour as Blue, yet after this save Colour reads back as
			// its default Red while the new Shape value Round is kept.
			provider.SetPropertyValues(context, values);
			values = new SimpleSettingsProvider().GetPropertyValues(context, properties);
			Assert.Equal("Red", values["Colour"].PropertyValue);
			Assert.Equal("Round", values["Shape"].PropertyValue);
		}
	}
}
