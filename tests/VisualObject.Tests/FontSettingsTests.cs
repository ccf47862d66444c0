using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The visualization's font settings: the fonts it uses and the font download configuration.</summary>
   public class FontSettingsTests
   {
      static FontSettingsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FontSettingsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static ISingleFontAndRangeInfo Font(string stName, int nSize, FontStyle style, string stRange)
      {
         var font = Assert.IsAssignableFrom<ISingleFontAndRangeInfo>(ComponentManager.Singleton.CreateInstanceOf(typeof(ISingleFontAndRangeInfo)));
         font.Fontname = stName;
         font.Fontsize = nSize;
         font.Style = style;
         font.FontRange = stRange;
         return font;
      }

      /// <summary>The host creates a used font for its contract (as the XY chart's dialog asks it); two entries of
      /// one font with other character ranges are the same font without the range, but not equal; another size is
      /// another font.</summary>
      [Fact]
      public void AFontWithAnotherRangeIsTheSameFontButNotEqual()
      {
         ISingleFontAndRangeInfo first = Font("Arial", 12, FontStyle.Bold, "0x20-0x7F");
         ISingleFontAndRangeInfo second = Font("Arial", 12, FontStyle.Bold, "0x20-0xFF");

         Assert.True(first.EqualsWithoutFontRange(second));
         Assert.False(first.Equals(second));
         Assert.True(first.Equals(Font("Arial", 12, FontStyle.Bold, "0x20-0x7F")));
         Assert.False(first.EqualsWithoutFontRange(Font("Arial", 14, FontStyle.Bold, "0x20-0x7F")));
      }

      /// <summary>A new font download configuration downloads the used fonts only; a chosen setting and range are
      /// saved with the project and read back.</summary>
      [Fact]
      public void TheFontDownloadConfigurationStartsWithTheUsedFontsAndIsSavedAndReadBack()
      {
         var config = Assert.IsAssignableFrom<IFontDownloadConfig>(ComponentManager.Singleton.CreateInstanceOf(typeof(IFontDownloadConfig)));
         Assert.Equal(FontDownloadSetting.MinimalDownload, config.FontDownloadSetting);

         config.FontDownloadSetting = FontDownloadSetting.LimitedDownload;
         config.FontDownloadRange = "0x20-0x7F";
         var read = (IFontDownloadConfig)VisualObjectTests.SavedAndReadBack((IArchivable)config);

         Assert.Equal(FontDownloadSetting.LimitedDownload, read.FontDownloadSetting);
         Assert.Equal("0x20-0x7F", read.FontDownloadRange);
      }
   }
}
