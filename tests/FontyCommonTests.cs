/*
 * Tests of Fonty's rendering and data classes, run against the DejaVu fonts in the system font
 * folder through one shared FreeType library. Sample opens a face, builds a FontSample in black on
 * white, renders it and disposes the face again, so every later check works only from what the
 * sample kept. The tests check image sizes, colors and ink positions, the sample collection's
 * filtering and sorting, a font bag saved and reopened with relative and absolute paths,
 * navigation history, and FontBagFont equality. No Fonty window is started here.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELLARIO.Fonty;
using SharpFont;
using Xunit;

namespace ELLARIO.Tests
{
	public class FontyCommonTests
	{
		public const string Fonts = "/usr/share/fonts/truetype/dejavu/";
		static readonly Library Library = new Library();

		public static FontSample Sample(string file, float size, string text)
		{
			// A bare file name is taken from the DejaVu folder, while a rooted path is used as
			// given.
			if (!Path.IsPathRooted(file)) file = Fonts + file;
			using (Face face = Library.NewFace(file, 0))
			{
				var sample = new FontSample(face, new FileInfo(file), size, text) { ForeColor = Color.Black, BackColor = Color.White };
				sample.Render(true);
				return sample;
			}
		}

		/// <summary>
		/// Pixels must match the color's ARGB value exactly, so antialiased edge pixels never
		/// count; the check needs at least one solid pixel, such as the inside of a black stem.
		/// </summary>
		static bool HasColor(Image image, Color color)
		{
			var bitmap = (Bitmap)image;
			for (int y = 0; y < bitmap.Height; y++)
				for (int x = 0; x < bitmap.Width; x++)
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()) return true;
			return false;
		}

		[Fact]
		public void SampleImageFollowsPointSizeAndText()
		{
			FontSample small = Sample("DejaVuSans.ttf", 12, "Hello"), large = Sample("DejaVuSans.ttf", 24, "Hello"), longer = Sample("DejaVuSans.ttf", 12, "Hello Hello");

			Assert.Equal("DejaVu Sans", small.Name);
			Assert.Empty(small.RenderErrors);
			Assert.True(HasColor(small.Image, Color.Black));
			// A 24 pt sample should be about twice as tall as a 12 pt one. If the small image is
			// 20 px high, the large one must be 30 to 50 px (20*3/2 and 20*5/2 in integer
			// division). The width check on the doubled text works the same way.
			Assert.InRange(large.Image.Height, small.Image.Height * 3 / 2, small.Image.Height * 5 / 2);
			Assert.InRange(longer.Image.Width, small.Image.Width * 3 / 2, small.Image.Width * 5 / 2);
		}

		[Fact]
		public void MissingCharacterIsAnErrorHighlightedOrDrawnWithTheReplacementFont()
		{
			// DejaVu Serif has no Arabic; DejaVu Sans has.
			FontSample sample = Sample("DejaVuSerif.ttf", 24, "A\u0627");
			// The face opened in Sample is already disposed here, so this render depends only on
			// what the FontSample kept from it.
			sample.HighlightErrorCharacters = true;
			sample.Render(true);
			// The single missing character, the Arabic letter, gives exactly one render error.
			// With highlighting on, the error color must appear somewhere in the image.
			Assert.Single(sample.RenderErrors);
			Assert.True(HasColor(sample.Image, sample.CharErrorBackColor));

			// These are static calls on FallbackFontRenderer, not settings of this sample.
			FallbackFontRenderer.SetFont(Fonts + "DejaVuSans.ttf");
			FallbackFontRenderer.SetForeColor(Color.Blue);
			sample.HighlightErrorCharacters = false;
			sample.AlwaysUseReplacementFont = true;
			sample.Render(true);
			// Drawn with the replacement font, the character still counts as a render error. The
			// blue ink shows that the fallback font drew it, and the error color must be gone.
			Assert.Single(sample.RenderErrors);
			Assert.True(HasColor(sample.Image, Color.Blue));
			Assert.False(HasColor(sample.Image, sample.CharErrorBackColor));
		}

		[Fact]
		public void CasingChangesTheRenderedText()
		{
			// The sample named upper starts as lowercase "abc" and is switched to Casing.Upper, so
			// that its size can be compared with a sample typed in capitals.
			FontSample upper = Sample("DejaVuSans.ttf", 24, "abc"), capitals = Sample("DejaVuSans.ttf", 24, "ABC");
			int lowerWidth = upper.Image.Width;
			upper.Casing = Casing.Upper;
			upper.Render(false);

			Assert.NotEqual(lowerWidth, upper.Image.Width);
			// The same size as "ABC" shows that the casing changes the text before it is measured.
			Assert.Equal(capitals.Image.Size, upper.Image.Size);
		}

		[Fact]
		public void CollectionFiltersSortsAndTracksChanges()
		{
			var samples = new FontSampleCollection();
			samples.Add(Sample("DejaVuSerif.ttf", 12, null));
			samples.Add(Sample("DejaVuSans-Bold.ttf", 12, null));
			samples.Add(Sample("DejaVuSans.ttf", 12, null));
			// Adding fonts marks the collection dirty. ClearDirty resets that flag, so the later
			// check proves that setting Filter marks it dirty again.
			Assert.True(samples.Dirty);
			samples.ClearDirty();

			// Of the three faces, only the bold one fails the filter. Count gives the 2 faces
			// still shown, FilteredCount the 1 face hidden, and UnfilteredCount all 3.
			samples.Filter = s => s.Style == FontStyleFlags.None;
			Assert.Equal(2, samples.Count);
			Assert.Equal(1, samples.FilteredCount);
			Assert.Equal(3, samples.UnfilteredCount);
			Assert.True(samples.Contains("DejaVu Sans"));
			Assert.True(samples.Dirty);

			// BindingSource.Sort needs a data source that supports sorting as a binding list.
			// Ascending order puts Sans before Serif, and descending order puts Serif first.
			var binding = new BindingSource { DataSource = samples, Sort = "DisplayName" };
			Assert.Equal(new[] { "DejaVu Sans Book", "DejaVu Serif Book" }, binding.Cast<FontSample>().Select(s => s.DisplayName));
			binding.Sort = "DisplayName DESC";
			Assert.Equal("DejaVu Serif Book", ((FontSample)binding[0]).DisplayName);

			// Clearing the filter brings the hidden bold face back, so Count is 3 again.
			samples.Filter = null;
			Assert.Equal(3, samples.Count);
			Assert.Contains(samples, s => s.DisplayName == "DejaVu Sans Bold");
		}

		[Fact]
		public void FontBagSavesAndOpensAbsoluteAndRelativeFonts()
		{
			// The bag file sits in the new folder, and one font is copied into its fonts
			// subfolder. The other font stays in the system folder, so one path can be stored
			// relative and the other must stay absolute.
			var folder = new DirectoryInfo(Run.NewFolder());
			var fontFolder = Directory.CreateDirectory(Path.Combine(folder.FullName, "fonts"));
			File.Copy(Fonts + "DejaVuSans.ttf", Path.Combine(fontFolder.FullName, "DejaVuSans.ttf"));
			FontSample copied, absolute = Sample("DejaVuSerif.ttf", 12, null);
			using (Face face = Library.NewFace(Path.Combine(fontFolder.FullName, "DejaVuSans.ttf"), 0))
				copied = new FontSample(face, new FileInfo(Path.Combine(fontFolder.FullName, "DejaVuSans.ttf")));

			var bag = new FontBag();
			Assert.False(bag.IsDirty);
			bag.Add(copied);
			bag.Add(absolute);
			Assert.True(bag.IsDirty);
			// Only the first font is made relative. The second keeps its absolute path, which is
			// checked after the bag is reopened.
			bag.Fonts[0].SetRelativeTo(folder);
			bag.FontFileHandling = FontFileHandling.LinkToFontsRelative;
			var file = new FileInfo(Path.Combine(folder.FullName, "my.fontbag"));
			bag.Save(file, folder, "Sample", 30);
			Assert.False(bag.IsDirty);
			// The relative name is saved with a forward slash, and it is relative to the folder
			// passed to Save.
			Assert.Contains("FileName=\"fonts/DejaVuSans.ttf\"", File.ReadAllText(file.FullName));

			FontBag opened = FontBag.Open(file.FullName);
			// The test expects the reopened bag to report Move, not the LinkToFontsRelative
			// setting it was saved with.
			Assert.Equal(FontFileHandling.Move, opened.FontFileHandling);
			Assert.Equal("Sample", opened.SampleText);
			Assert.Equal(new[] { "DejaVu Sans", "DejaVu Serif" }, opened.Fonts.Select(f => f.FamilyName));
			// The reopened name is still relative. SetAbsoluteFrom joins it with the folder to
			// give back the full path of the copy.
			opened.Fonts[0].SetAbsoluteFrom(folder, opened.Fonts[0].FileName);
			Assert.Equal(Path.Combine(fontFolder.FullName, "DejaVuSans.ttf"), opened.Fonts[0].FileName);
			Assert.Equal(Fonts + "DejaVuSerif.ttf", opened.Fonts[1].FileName);
		}

		/// <summary>
		/// Scans columns from left to right and returns the first x that has a pixel darker than
		/// half brightness in rows top to bottom-1. It returns -1 when the band has no ink.
		/// </summary>
		static int LeftmostInk(Bitmap bitmap, int top, int bottom)
		{
			for (int x = 0; x < bitmap.Width; x++)
				for (int y = top; y < bottom; y++)
					if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f) return x;
			return -1;
		}

		[Fact]
		public void RendererKernsEachTextAnewAndStartsEveryLineAlike()
		{
			// Padding takes left, top, right, bottom: 4 px at the sides and 2 px above and below.
			var margin = new Padding(4, 2, 4, 2);
			using (Face face = Library.NewFace(Fonts + "DejaVuSans.ttf", 0))
			{
				var reused = new FontRenderer(face, 24);
				// The renderer first lays out "AV", a pair whose letters a font may kern. Its
				// width for "AA" must then equal that of a fresh renderer, so nothing from the
				// earlier string may carry over.
				reused.RenderString(face, "AV", margin).Dispose();
				Assert.Equal(new FontRenderer(face, 24).RenderString(face, "AA", margin).Width, reused.RenderString(face, "AA", margin).Width);
			}

			var lines = (Bitmap)Sample("DejaVuSans.ttf", 24, "I\nI").Image;
			Assert.Equal(LeftmostInk(lines, 0, lines.Height / 2), LeftmostInk(lines, lines.Height / 2, lines.Height));
		}

		[Fact]
		public void NavigationHistoryKeepsEachVisitAndRestoresOnlyValidLists()
		{
			var history = new NavigationList();
			// Visiting "a" again adds a new entry instead of returning to the first one. This
			// gives a, b, a, d, so two steps back land on "a" and then on "b".
			foreach (string page in new[] { "a", "b", "a", "d" })
				history.AddNew(page);
			history.GoBack();
			Assert.Equal("a", history.CurrentItem);
			history.GoBack();
			Assert.Equal("b", history.CurrentItem);

			// The leading field is read as a position. "x" is not a number, and 5 is past the two
			// items, so both lists come back with no current item.
			Assert.Null(NavigationList.Deserialize("x|a").CurrentItem);
			Assert.Null(NavigationList.Deserialize("5|a|b").CurrentItem);
		}

		[Fact]
		public void FontBagFontsAreEqualOnlyWithTheSameFields()
		{
			var bold = new FontBagFont { FileName = "a.ttc", FamilyName = "A", Style = FontStyleFlags.Bold, Index = 0 };
			// Here Index holds the bold flag's value and Style is None. A comparison that mixed
			// the two fields up could call these equal, but they must differ, and two fonts are
			// equal only when all four fields match.
			var second = new FontBagFont { FileName = "a.ttc", FamilyName = "A", Style = FontStyleFlags.None, Index = (int)FontStyleFlags.Bold };
			Assert.NotEqual(bold, second);
			Assert.Equal(bold, new FontBagFont { FileName = "a.ttc", FamilyName = "A", Style = FontStyleFlags.Bold, Index = 0 });
		}
	}
}
