using System;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles;
using Xunit;

namespace VisualStyles.Tests
{
   public class VisualStylesTests
   {
      /// <summary>The plug-ins (668 and the parts it references) sit beside the tests.</summary>
      static VisualStylesTests()
      {
         UsePlugInsBesideTests();
      }

      /// <summary>Set before the host first looks in its plug-ins folder (the editor's test may come first): the styles'
      /// repository is found there, as its contract is in the visual object's assembly.</summary>
      internal static void UsePlugInsBesideTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualStylesTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The styles repository, started as the host starts it at the editor's start (it reads its sources once all
      /// system instances are there).
      /// </summary>
      internal static IVisualizationStylesRepository StartedRepository()
      {
         var repository = ComponentManager.Singleton.GetSystemInstance<IVisualizationStylesRepository>();
         if (repository.Sources == null)
         {
            ((ISystemInstanceRequiresInitialization)repository).OnAllSystemInstancesAvailable();
            SystemInstances.Engine.Initialize();
         }
         return repository;
      }

      internal static string StyleFile => Path.Combine(Path.GetDirectoryName(typeof(VisualStylesTests).Assembly.Location), "Blue.visustyle.xml");

      [Fact]
      public void TheHostsStylesRepositoryReadsAStyleFileWhoseColourIsLookedUp()
      {
         var repository = ComponentManager.Singleton.GetSystemInstance<IVisualizationStylesRepository>();

         IVisualizationStyle style = repository.CreateVisualizationStyle(StyleFile);

         Assert.Equal("Blue", style.Identification.Name);
         IVisualizationStyleEntry entry;
         Assert.True(style.TryGetEntry("element-frame-color", out entry));
         Assert.Equal(VisualizationStyleEntryType.Color, entry.Type);
         Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), ((Color)entry.Value).ToArgb());
         Assert.False(style.TryGetEntry("Element-Missing-Color", out entry));
         Assert.True(style.TryGetEntry("Border-Width", out entry));
         Assert.Equal(VisualizationStyleEntryType.Integer, entry.Type);
      }

      /// <summary>Started by the host, the styles repository gets its services from it and, once the engine is
      /// initialized, reads its sources from the options: with none stored, the system repository is its one source.</summary>
      [Fact]
      public void TheStylesRepositoryStartedByTheHostHoldsTheSystemRepository()
      {
         var repository = ComponentManager.Singleton.GetSystemInstance<IVisualizationStylesRepository>();

         ((ISystemInstanceRequiresInitialization)repository).OnAllSystemInstancesAvailable();
         SystemInstances.Engine.Initialize();

         Assert.Equal(new[] { "System" }, repository.Sources.Select(source => source.Name).ToArray());
      }

      /// <summary>A file whose root is no style, or whose colour is no number, is refused with the line it fails at.</summary>
      [Theory]
      [InlineData("<Other/>")]
      [InlineData("<VisualizationStyle><General><StyleInfo><Name>N</Name><Company>C</Company><Version>1.0</Version></StyleInfo></General>"
         + "<StyleDefinition><Colors><Color name='c'>blue</Color></Colors></StyleDefinition></VisualizationStyle>")]
      public void AFileThatIsNoValidStyleIsRefused(string stXml)
      {
         var repository = ComponentManager.Singleton.GetSystemInstance<IVisualizationStylesRepository>();
         using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(stXml)))
         {
            Assert.Throws<VisualStylesInvalidStyleDefinitionRepositoryException>(() => repository.CreateVisualizationStyle(stream, "test"));
         }
      }
   }
}
