using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualPaintCommands;
using Xunit;

namespace VisualPaintCommands.Tests
{
   /// <summary>Where the offline paint commands that the host's factory makes are placed and drawn, and the text the
   /// host's line break processor hands on.</summary>
   public class OfflineCommandPlacementTests
   {
      private static readonly Guid OfflineFactoryTypeGuid = new Guid("{906C5EBD-1B6B-41DB-A24A-380CE6CB62B1}");
      private static readonly Guid LinebreakProcessorTypeGuid = new Guid("{F6045A1E-4041-41FD-9DE9-7CFEDC5510B9}");
      private const uint DrawRectTag = 1;
      private const uint DrawPolygonTag = 2;
      private const uint DrawPieTag = 36;

      static OfflineCommandPlacementTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(OfflineCommandPlacementTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IOfflinePaintCommandFactoryEx3 Factory()
      {
         return (IOfflinePaintCommandFactoryEx3)ComponentManager.Singleton.CreateInstance(OfflineFactoryTypeGuid);
      }

      private static IVisualPaintCommand Command(List<byte> record)
      {
         byte[] data = record.ToArray();
         return Factory().CreateCommand(data, true, (uint)data.Length);
      }

      /// <summary>A polygon away from the origin is surrounded by the box of its own points, not one that reaches
      /// back to the origin.</summary>
      [Fact]
      public void APolygonAwayFromTheOriginIsSurroundedByItsOwnPoints()
      {
         var record = new List<byte>(BitConverter.GetBytes(DrawPolygonTag));
         record.AddRange(BitConverter.GetBytes((ushort)0));
         record.AddRange(BitConverter.GetBytes((ushort)3));
         Points(record, new Point(10, 10), new Point(40, 10), new Point(25, 30));

         var polygon = Assert.IsAssignableFrom<IOfflinePositionablePaintCommand>(Command(record));

         Assert.Equal(new Rectangle(10, 10, 30, 20), polygon.SurroundingRectangle);
      }

      /// <summary>A rectangle mirrored at a point left of it lands on the other side of that point; an HTML5 control
      /// moved as the editor moves a selection is shifted by the delta.</summary>
      [Fact]
      public void AMirroredRectangleAndAMovedHtml5ControlLandWhereTheEditorPutsThem()
      {
         var record = new List<byte>(BitConverter.GetBytes(DrawRectTag));
         record.AddRange(BitConverter.GetBytes((ushort)0));
         Points(record, new Point(40, 10), new Point(60, 10), new Point(60, 30), new Point(40, 30));
         var rect = (IOfflinePositionablePaintCommand)Command(record);
         var html5 = (IOfflinePositionablePaintCommand)Factory().CreateDrawHTML5Control(new Rectangle(40, 10, 20, 20));

         rect.Scale(new Point(30, 10), -1, 1);
         html5.Offset(5, 3);

         Assert.Equal(new Rectangle(0, 10, 20, 20), rect.SurroundingRectangle);
         Assert.Equal(new Rectangle(45, 13, 20, 20), html5.SurroundingRectangle);
      }

      /// <summary>A pie with a sweep of a full turn is drawn as the whole disc.</summary>
      [Fact]
      public void APieOfAFullTurnIsDrawnAsTheWholeDisc()
      {
         var record = new List<byte>(BitConverter.GetBytes(DrawPieTag));
         Points(record, new Point(10, 10), new Point(40, 10), new Point(40, 40), new Point(10, 40));
         record.AddRange(BitConverter.GetBytes((ushort)45));
         record.AddRange(BitConverter.GetBytes((ushort)360));
         record.AddRange(BitConverter.GetBytes((ushort)1));
         IVisualPaintCommand pie = Command(record);

         using (var bitmap = new Bitmap(50, 50))
         {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
               g.Clear(Color.White);
               pie.Execute(g, new VisualPaintCommandsTests.TestRenderer());
            }
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(15, 25).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(25, 35).ToArgb());
         }
      }

      /// <summary>A text that starts with a line break keeps one line break there, as one that has it in the middle
      /// does.</summary>
      [Fact]
      public void ALeadingCarriageReturnBecomesOneLineBreak()
      {
         var processor = Assert.IsAssignableFrom<ILinebreakProcessor>(ComponentManager.Singleton.CreateInstance(LinebreakProcessorTypeGuid));

         Assert.Equal("\nAB", processor.ProcessLinebreaks("\rAB", false));
         Assert.Equal("\nAB", processor.ProcessLinebreaks("\r\nAB", false));
         Assert.Equal("A\nB", processor.ProcessLinebreaks("A\r\nB", false));
      }

      private static void Points(List<byte> record, params Point[] points)
      {
         foreach (Point p in points)
         {
            record.AddRange(BitConverter.GetBytes((short)p.X));
            record.AddRange(BitConverter.GetBytes((short)p.Y));
         }
      }
   }
}
