using System.Drawing;
using Moq;
using PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier.VisualElemPositionAccessor;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualEditor.Tests
{
   public class MultiplierPositionTests
   {
      /// <summary>The element multiplier places each copy through the position accessor of the element's creator: a
      /// rectangular element by its rectangle and center, an element without a center of its own by its rectangle
      /// (its center the rectangle's middle), a polygon by the bounds of its points, which a new rectangle moves; an
      /// element with no position gets no accessor, and the multiplier refuses it.</summary>
      [Fact]
      public void EachElementKindIsPlacedByItsOwnPosition()
      {
         var rectangular = new Mock<IVisualElemCreator>();
         rectangular.As<IRectangularElementCreator>().SetupProperty(c => c.Position, new Rectangle(10, 20, 30, 40));
         rectangular.As<IRectangularElementCreator>().SetupProperty(c => c.Center, new Point(5, 5));
         IVisualElemPositionAccessor accessor = VisualElemPositionAccessorFactory.CreateInstance(rectangular.Object);
         Assert.Equal(new Rectangle(10, 20, 30, 40), accessor.SurroundingRectangle);
         accessor.SurroundingRectangle = new Rectangle(50, 20, 30, 40);
         accessor.Center = new Point(45, 5);
         Assert.Equal(new Rectangle(50, 20, 30, 40), ((IRectangularElementCreator)rectangular.Object).Position);
         Assert.Equal(new Point(45, 5), ((IRectangularElementCreator)rectangular.Object).Center);

         var simple = new Mock<IVisualElemCreator>();
         simple.As<ISimpleRectangularElementCreator>().SetupProperty(c => c.Position, new Rectangle(0, 0, 20, 10));
         accessor = VisualElemPositionAccessorFactory.CreateInstance(simple.Object);
         Assert.Equal(new Point(10, 5), accessor.Center);
         accessor.Center = new Point(99, 99);
         Assert.Equal(new Rectangle(0, 0, 20, 10), accessor.SurroundingRectangle);

         var polygon = new Mock<IVisualElemCreator>();
         polygon.As<IPolygonCreator>().SetupProperty(c => c.Position, new[] { new Point(10, 10), new Point(30, 10), new Point(20, 40) });
         accessor = VisualElemPositionAccessorFactory.CreateInstance(polygon.Object);
         Assert.Equal(new Rectangle(10, 10, 20, 30), accessor.SurroundingRectangle);
         accessor.SurroundingRectangle = new Rectangle(110, 60, 20, 30);
         Assert.Equal(new[] { new Point(110, 60), new Point(130, 60), new Point(120, 90) }, ((IPolygonCreator)polygon.Object).Position);

         Assert.Null(VisualElemPositionAccessorFactory.CreateInstance(new Mock<IVisualElemCreator>().Object));
      }
   }
}
