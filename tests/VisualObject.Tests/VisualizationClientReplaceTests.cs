using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>Find and replace in the start visualization a visualization client names (IFindReplace.Replace).</summary>
   public class VisualizationClientReplaceTests
   {
      /// <summary>Replace with length -1, the whole text of the position, gives the replacement as the new name of the
      /// web and of the target visualization's start visualization.</summary>
      [Fact]
      public void ReplacingTheWholeStartVisuNameGivesTheReplacement()
      {
         var web = new WebVisualizationObject();
         web.ViewSettings.StartVisu = "MainVisu";
         var webBlock = web.GetSearchableTextBlocks()[0];
         web.Replace(webBlock.PositionIds[1], -1, "Home");

         var target = new TargetVisualizationObject();
         target.ViewSettings.StartVisu = "MainVisu";
         var targetBlock = target.GetSearchableTextBlocks()[0];
         target.Replace(targetBlock.PositionIds[1], -1, "Home");

         Assert.Equal("Home", web.ViewSettings.StartVisu);
         Assert.Equal("Home", target.ViewSettings.StartVisu);
      }
   }
}
