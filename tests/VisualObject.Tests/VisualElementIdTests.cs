using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The ids the visualization hands out for new elements (VisualObject.UniqueId).</summary>
   public class VisualElementIdTests
   {
      private static readonly Guid VisualObjectTypeGuid = new Guid("{F18BEC89-9FEF-401d-9953-2F11739A6808}");

      static VisualElementIdTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualElementIdTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The wizards number the nested elements of a group one after the other before the group joins the
      /// visualization: each id taken in turn is another one.</summary>
      [Fact]
      public void IdsTakenBeforeTheElementsJoinTheVisualizationDiffer()
      {
         var visu = Assert.IsType<PELTELOR.ElreVia.VisualObject.VisualObject>(ComponentManager.Singleton.CreateInstance(VisualObjectTypeGuid));

         int nFirst = visu.UniqueId;
         int nSecond = visu.UniqueId;

         Assert.NotEqual(nFirst, nSecond);
      }
   }
}
