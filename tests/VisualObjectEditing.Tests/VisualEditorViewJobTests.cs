using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using Xunit;
using TheVisualEditor = PELTELOR.ElreVia.VisualEditor.VisualEditor;

namespace VisualObject.Tests
{
   /// <summary>The visual editor's own jobs (661) in the editor the host creates.</summary>
   [Collection(VisualizationProjectFixture.Collection)]
   public class VisualEditorViewJobTests
   {
      private readonly VisualizationProjectFixture _project;

      public VisualEditorViewJobTests(VisualizationProjectFixture project)
      {
         _project = project;
      }

      private static string UniqueName(string stName) => stName + Guid.NewGuid().ToString("N");


      /// <summary>The toolbox offers the installed elements that the target offers: the rectangle where the target
      /// names it available; not where the target names it not available.</summary>
      [Fact]
      public void TheToolboxOffersTheInstalledElementsTheTargetOffers()
      {
         var (_, view, _) = VisualEditorJobTests.OpenEditor(_project.ProjectHandle, UniqueName("Toolbox"));
         var rectangle = ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>().AllInstalledElements
            .Cast<IVisualElementIdentification>().Single(e => e.TypeName == VisualizationProjectFixture.RectangleTypeName);
         VisualObjectManager.Singleton.ClearTreeBuilder();

         var offered = VisualObjectManager.Singleton.GetAvailableToolBoxItems(view, false, new Hashtable { { rectangle.Name, null } },
            new Hashtable(), new Hashtable(), new Hashtable(), null, 32, true);
         var refused = VisualObjectManager.Singleton.GetAvailableToolBoxItems(view, false, new Hashtable(),
            new Hashtable(), new Hashtable { { rectangle.Name, null } }, new Hashtable(), null, 32, true);

         Assert.Contains(offered.Items.OfType<VisualElemToolBoxItem>(), item => item.ElementIdentification == rectangle);
         Assert.DoesNotContain(offered.Items.OfType<VisualElemToolBoxItem>(), item => item.ElementIdentification.TypeName == VisualizationProjectFixture.FrameTypeName);
         Assert.DoesNotContain(refused.Items.OfType<VisualElemToolBoxItem>(), item => item.ElementIdentification == rectangle);
         Assert.Contains(refused.Items.OfType<VisualElemToolBoxItem>(), item => item.ElementIdentification.TypeName == VisualizationProjectFixture.FrameTypeName);
      }

      /// <summary>The target's rule for an element: an inverse available element only where the available or
      /// additional available elements name it; where only inverse available elements are named available, all
      /// others stay offered; a not available element never.</summary>
      [Theory]
      [InlineData("Inverse", "", "", "", "Inverse", false)]
      [InlineData("Inverse", "", "Inverse", "", "Inverse", true)]
      [InlineData("Other", "Inverse", "", "", "Inverse", true)]
      [InlineData("Other", "Rect", "", "", "", false)]
      [InlineData("Rect", "Rect", "", "Rect", "", false)]
      public void TheTargetOffersAnElementByItsTables(string stName, string stAvailable, string stAdditional, string stNotAvailable, string stInverse, bool bOffered)
      {
         Hashtable Table(string stNames) => new Hashtable(stNames.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToDictionary(n => n, n => (object)null));
         Assert.Equal(bOffered, VisualObjectManager.IsAvailableOnTarget(stName, Table(stAvailable), Table(stAdditional), Table(stNotAvailable), Table(stInverse)));
      }
   }
}
