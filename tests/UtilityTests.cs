using System.IO;
using ELLARIO.Utility.IOUtility;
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

			Assert.Equal("./fonts/sans/a.ttf", PathUtility.GetRelativePath(root, font));
			Assert.Equal("../fonts/sans/a.ttf", PathUtility.GetRelativePath(bag, font));
			Assert.Equal(Path.GetFullPath(font), Path.GetFullPath(Path.Combine(Path.GetDirectoryName(bag), PathUtility.GetRelativePath(bag, font))));
		}

		[Fact]
		public void RelativePathNeedsBothPathsToExist()
		{
			Assert.Throws<FileNotFoundException>(() => PathUtility.GetRelativePath(Run.NewFolder(), "/no/such/file.ttf"));
		}
	}
}
