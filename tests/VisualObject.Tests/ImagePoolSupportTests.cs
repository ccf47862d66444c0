using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImagePool;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>What the visual object tells the image pool's code generation about image paths.</summary>
   public class ImagePoolSupportTests
   {
      static ImagePoolSupportTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ImagePoolSupportTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IImagePoolObject Pool(string stName)
      {
         var pool = new Mock<IImagePoolObject> { DefaultValue = DefaultValue.Mock };
         pool.Setup(p => p.MetaObject.Name).Returns(stName);
         return pool.Object;
      }

      /// <summary>The host creates the code generation environment for its contract; the generated code reads the
      /// project path, the file extensions and the transfer flag from the visual manager's list; only the styles'
      /// image pool is handled specially, and no pool is refused.</summary>
      [Fact]
      public void TheEnvironmentNamesTheManagersPathsAndHandlesOnlyTheStylesPoolSpecially()
      {
         var environment = Assert.IsAssignableFrom<IImagePoolCodeGenerationEnvironment>(ComponentManager.Singleton.CreateInstanceOf(typeof(IImagePoolCodeGenerationEnvironment)));

         Assert.Equal("Visu__VisualManager__GVL__3.__VISU_PROJECTPATH", environment.PathAdjustmentExpressions.ProjectPath);
         Assert.Equal("Visu__VisualManager__GVL__3.__VISU_SVGFILE_EXTENSION", environment.PathAdjustmentExpressions.SVGFileExtension);
         Assert.Equal("Visu__VisualManager__GVL__3.g_bTransferFilesToPlc", environment.PathAdjustmentExpressions.TransferFilesToPlc);
         Assert.Null(environment.IsHandledSpecially(Pool("GlobalImagePool")));
         Assert.Throws<ArgumentNullException>(() => environment.IsHandledSpecially(null));
      }
   }
}
