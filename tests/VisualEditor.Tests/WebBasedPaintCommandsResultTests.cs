using System.Drawing;
using Moq;
using PELTELOR.ElreVia.VisualEditor.WebBased;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using Xunit;

namespace VisualEditor.Tests
{
   public class WebBasedPaintCommandsResultTests
   {
      private delegate void GetRectCallback(ref Rectangle rect, bool bOriginal, bool bNormalize);

      /// <summary>The web-based editor hands an element's paint commands to the browser as one list: the element's
      /// rectangle, its angle (the plain angle where the static position gives none), its centre, its points, the
      /// command count and the used bytes of the paint buffer.</summary>
      [Fact]
      public void AnElementsPaintCommandsGoToTheBrowserWithItsLocation()
      {
         var elem = new Mock<IVisualElem25>();
         elem.SetupGet(e => e.ElementName).Returns("Rectangle");
         elem.SetupGet(e => e.HasCenter).Returns(true);
         elem.SetupGet(e => e.Center).Returns(new Point(25, 40));
         elem.Setup(e => e.GetRect(ref It.Ref<Rectangle>.IsAny, true, true))
            .Callback(new GetRectCallback((ref Rectangle rect, bool bOriginal, bool bNormalize) => rect = new Rectangle(10, 20, 30, 40)));
         elem.Setup(e => e.GetVisualElemMember("m_iAngle")).Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)45));

         var paint = new Mock<IGeneratedPaintResult2>();
         paint.SetupGet(p => p.AvailableCommandCount).Returns(2);
         paint.SetupGet(p => p.PaintInformation).Returns(new byte[] { 7, 8, 9, 0 });
         paint.SetupGet(p => p.AvailableUsedBufferSize).Returns(3);

         var result = new PaintCommandsResult(paint.Object, elem.Object);

         Assert.Equal(new[] { 10, 20, 30, 40, 45, 1, 25, 40, 0, 2, 3, 7, 8, 9 }, result.GetParams());
      }
   }
}
