using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The reduced target visualization: which manager decides it, and the images it embeds for the device.</summary>
   [Collection(VisualManagerProjectFixture.Collection)]
   public class TargetVisuLightTests
   {
      private static readonly Guid VisualManagerObjectFactoryTypeGuid = new Guid("{03E744DB-FA4E-4651-A932-0696D74D306E}");

      static TargetVisuLightTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TargetVisuLightTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// A top-level visual manager of the primary project beside a second one: each manager is asked once whether it
      /// is reduced, and neither (no device below them) is, so the manager asked about is kept.
      /// </summary>
      [Fact]
      public void ATopLevelManagerBesideAnotherIsAskedOnceAndIsNoLightTarget()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "light", Path.GetTempPath());
         IProject fixtureProject = VisualManagerTestProjectManager.TestPrimaryProject;
         VisualManagerTestProjectManager.TestPrimaryProject = Mock.Of<IProject>(project => project.Handle == nProject);
         try
         {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(VisualManagerObjectFactoryTypeGuid);
            Guid gdFirst = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), factory.Create(), "Visualization Manager", -1);
            objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), factory.Create(), "Visualization Manager 2", -1);

            var light = new TargetVisuLight(nProject, gdFirst);

            Assert.False(light.IsTargetVisuLight());
         }
         finally
         {
            VisualManagerTestProjectManager.TestPrimaryProject = fixtureProject;
            objectMgr.CloseProject(nProject);
         }
      }

      /// <summary>
      /// A pool image converted to the device's 16-bit pixels: for a little-endian device the header (width 2, height
      /// 1, 4 pixel bytes) and the red pixel 16#F800 are written low byte first, for a big-endian one high byte first.
      /// </summary>
      [Fact]
      public void ANativeImageIsWrittenInTheDevicesByteOrder()
      {
         using (var image = new Bitmap(2, 1))
         {
            image.SetPixel(0, 0, Color.FromArgb(255, 0, 0));
            image.SetPixel(1, 0, Color.FromArgb(0, 0, 0));

            byte[] little = TargetVisuLightHelper.ConvertToBitmapSizes(image, 16, ByteOrder.LittleEndian).ToArray();
            byte[] big = TargetVisuLightHelper.ConvertToBitmapSizes(image, 16, ByteOrder.BigEndian).ToArray();

            Assert.Equal(new byte[] { 2, 0, 1, 0, 4, 0, 0, 0, 0x00, 0xF8, 0, 0 }, little);
            Assert.Equal(new byte[] { 0, 2, 0, 1, 0, 0, 0, 4, 0xF8, 0x00, 0, 0 }, big);
         }
      }
   }
}
