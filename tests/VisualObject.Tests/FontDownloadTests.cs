using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.FontSettings;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The font download of the target visualization and the visualization download: which used fonts go
   /// down, and the check of a limited download's character ranges.</summary>
   public class FontDownloadTests
   {
      static FontDownloadTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FontDownloadTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static ISingleFontAndRangeInfo Font(string stName)
      {
         var font = (ISingleFontAndRangeInfo)ComponentManager.Singleton.CreateInstanceOf(typeof(ISingleFontAndRangeInfo));
         font.Fontname = stName;
         font.Fontsize = 12;
         font.Style = FontStyle.Regular;
         font.FontRange = "0x20-0x7F";
         return font;
      }

      /// <summary>Only the used fonts whose download the project permits go down, each once; a font not decided yet
      /// (no dialog asks here) and a font whose download is off stay out.</summary>
      [Fact]
      public void OnlyPermittedUsedFontsAreDownloaded()
      {
         var infos = new FontDownloadPermissionInfoSet();
         infos.AddInfo("Arial", new FontDownloadPermissionInfo("Arial", true, true));
         infos.AddInfo("Courier", new FontDownloadPermissionInfo("Courier", false, true));
         infos.AddInfo("Tahoma", new FontDownloadPermissionInfo("Tahoma", true, false));
         var fonts = new List<ISingleFontAndRangeInfo> { Font("Arial"), Font("Courier"), Font("Tahoma"), Font("Arial"), Font("Verdana") };

         List<string> download = FontDownloadUtilities.ShowFontDownloadDialog(infos, null, fonts);

         Assert.Equal(new[] { "Arial" }, download);
      }

      /// <summary>The limited download's ranges are read as the font data creator reads them: "low-high" in hex with
      /// "U+" or "0x", or a single "U+" value, separated by ';'.</summary>
      [Theory]
      [InlineData("0x20-0x7F", true)]
      [InlineData("U+0020-U+007E;U+00C4;", true)]
      [InlineData("", true)]
      [InlineData("0x7F-0x20", false)]
      [InlineData("20-1FFFF", false)]
      [InlineData("0041", false)]
      [InlineData("U+00G1", false)]
      public void LimitedDownloadRangesAreReadAsTheCreatorReadsThem(string stRange, bool bValid)
      {
         Assert.Equal(bValid, FontDownloadUtilities.IsValidRange(stRange));
      }
   }
}
