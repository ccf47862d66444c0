using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualStyles.Editor;
using Xunit;

namespace VisualStyles.Tests
{
   public class StyleModelTests
   {
      static StyleModelTests()
      {
         VisualStylesTests.UsePlugInsBesideTests();
      }

      /// <summary>The style editor's model (the one 669 opens a style file with) reads the test's style, finds it valid
      /// and saves it; the repository reads the saved file back with its entries.</summary>
      [Fact]
      public void TheStyleEditorsModelLoadsChecksAndSavesAStyleThatTheRepositoryReadsBack()
      {
         var model = new StyleModel();
         model.Initialize(false);
         model.Load(VisualStylesTests.StyleFile);
         string stPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "styledef.xml");
         Directory.CreateDirectory(Path.GetDirectoryName(stPath));
         try
         {
            Assert.Null(model.Validate());
            Assert.True(model.Save(stPath));
            Assert.False(model.Modified);

            var repository = ComponentManager.Singleton.GetSystemInstance<IVisualizationStylesRepository>();
            IVisualizationStyle style = repository.CreateVisualizationStyle(stPath);
            Assert.Equal("Blue", style.Identification.Name);
            IVisualizationStyleEntry entry;
            Assert.True(style.TryGetEntry("Border-Width", out entry));
            Assert.Equal(3, Convert.ToInt32(entry.Value));
         }
         finally
         {
            Directory.Delete(Path.GetDirectoryName(stPath), true);
         }
      }
   }
}
