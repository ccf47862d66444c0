using System;
using System.IO;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.FontSettings;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>Find and replace in the visualization manager's fonts per language.</summary>
   [Collection(VisualManagerProjectFixture.Collection)]
   public class LanguageFontsReplaceTests
   {
      /// <summary>Find and replace hands the visual manager the position it builds from the font's searchable block and
      /// the match's offset; the manager passes it to its fonts per language, which change that font name.</summary>
      [Fact]
      public void AMatchInsideAFontNameIsReplaced()
      {
         var font = new Mock<IAdditionalFontsForLanguage>();
         font.Setup(f => f.Language).Returns("en");
         font.Setup(f => f.GetAllFontsEnumerable).Returns(new[] { "Arial Narrow" });
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "fonts", Path.GetTempPath());
         try
         {
            var created = (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{4D3FDB8F-AB50-4c35-9D3A-D4BB9BB9A628}"));
            Guid gdManager = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), created, "Visualization Manager", -1);
            var manager = (VisualManagerObject)objectMgr.GetObjectToModify(nProject, gdManager).Object;
            var config = new LanguageFontsConfiguration();
            config.AddLanguage(font.Object);
            manager.LanguageFontsConfig = config;

            SearchableTextBlock block = Assert.Single(manager.GetSearchableTextBlocks());
            Assert.Equal("Arial Narrow", block.Text);
            int nOffset = block.Text.IndexOf("Narrow");
            long nPosition = PositionHelper.CombinePosition(block.PositionIds[block.PositionIds.Length - 1], (short)nOffset);

            manager.Replace(nPosition, "Narrow".Length, "Black");

            font.Verify(f => f.SetFont(It.IsAny<int>(), "Arial Black"), Times.Once());
         }
         finally
         {
            objectMgr.CloseProject(nProject);
         }
      }
   }
}
