using System.Drawing;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using Xunit;

namespace VisualEditor.Tests
{
   public class AttachedElementLocationTests
   {
      /// <summary>The trend wizard finds where the trend's existing selectors and legend stand: a date range selector of
      /// the trend's width below it is Below; a time selector flush with its left edge above it AboveLeftAligned; a
      /// legend flush with its right edge below it BelowRightAligned; one of the trend's height right of it Right; an
      /// element across the trend nowhere. Of the chosen locations, a side and one of its aligned places overlap (the
      /// wizard refuses them), an undefined one is no place.</summary>
      [Fact]
      public void TheWizardPlacesAttachedElementsAroundTheTrend()
      {
         var trend = new Rectangle(100, 100, 400, 200);
         Assert.Equal(AttachedElementLocation.Below, AttachedElementLocationHelper.DetermineLocation(trend, new Rectangle(100, 300, 400, 45)));
         Assert.Equal(AttachedElementLocation.AboveLeftAligned, AttachedElementLocationHelper.DetermineLocation(trend, new Rectangle(100, 70, 40, 30)));
         Assert.Equal(AttachedElementLocation.BelowRightAligned, AttachedElementLocationHelper.DetermineLocation(trend, new Rectangle(380, 310, 120, 20)));
         Assert.Equal(AttachedElementLocation.Right, AttachedElementLocationHelper.DetermineLocation(trend, new Rectangle(510, 100, 140, 200)));
         Assert.Equal(AttachedElementLocation.Undefined, AttachedElementLocationHelper.DetermineLocation(trend, new Rectangle(150, 150, 40, 30)));

         Assert.True(AttachedElementLocationHelper.IsOverlapping(new[] { AttachedElementLocation.Above, AttachedElementLocation.AboveLeftAligned }));
         Assert.False(AttachedElementLocationHelper.IsOverlapping(new[] { AttachedElementLocation.Below, AttachedElementLocation.AboveLeftAligned,
            AttachedElementLocation.AboveRightAligned, AttachedElementLocation.Undefined, AttachedElementLocation.Undefined }));
      }
   }
}
