using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using PELTELOR.ElreVia.VisualEditor.WebBased;
using Xunit;

namespace VisualEditor.Tests
{
   public class WebBasedSnapLinesTests
   {
      /// <summary>The web-based editor hands the browser the snap lines to draw as their count and nine numbers a line;
      /// border distance lines are not drawn there, so the count is of the lines sent.</summary>
      [Fact]
      public void TheSnapLinesSentToTheBrowserAreCountedWithoutTheBorderDistanceLines()
      {
         var line = new SnapLine(new Point(10, 0), new Point(10, 50)) { RectangleElement = new Rectangle(10, 0, 20, 50) };
         var borderLine = new SnapLine(new Point(0, 60), new Point(10, 60)) { IsBorderDistLine = true };

         Assert.Equal($"1, [{(int)line.LineType},10,0,10,50,10,0,20,50]",
            WebBasedUtilities.GetSnapLinesAsJSString(new List<ISnapLine> { line, borderLine }));
      }
   }
}
