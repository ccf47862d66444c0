using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands;
using Xunit;

namespace VisualPaintCommands.Tests
{
   public class VisualPaintCommandsTests
   {
      private static readonly Guid OfflineFactoryTypeGuid = new Guid("{906C5EBD-1B6B-41DB-A24A-380CE6CB62B1}");
      private static readonly Guid CommandReaderTypeGuid = new Guid("{1FE8715E-840B-44A3-A057-EA1CF1969F79}");
      private const uint DrawRectTag = 1;

      static VisualPaintCommandsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualPaintCommandsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host creates the offline paint command factory by its type guid; a rectangle element made for the
      /// test is turned into its paint command, moved as the editor moves an element, and drawn: it is seen at the new
      /// place and no longer at the old one.</summary>
      [Fact]
      public void AMovedRectangleElementIsDrawnAtItsNewPlace()
      {
         var factory = Assert.IsAssignableFrom<IOfflinePaintCommandFactoryEx3>(ComponentManager.Singleton.CreateInstance(OfflineFactoryTypeGuid));
         byte[] data = DrawRectRecord(new Rectangle(10, 10, 20, 20));
         IVisualPaintCommand command = factory.CreateCommand(data, true, (uint)data.Length);

         var element = Assert.IsAssignableFrom<IOfflinePositionablePaintCommand>(command);
         Assert.Equal(new Rectangle(10, 10, 20, 20), element.SurroundingRectangle);
         element.Offset(40, 5);
         Assert.Equal(new Rectangle(50, 15, 20, 20), element.SurroundingRectangle);

         using (var bitmap = Draw(command))
         {
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(60, 25).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(20, 20).ToArgb());
         }
      }

      /// <summary>An element resized about a reference point: its rectangle grows from that point, a negative factor
      /// mirrors it at the point (its left edge here), and a tiny factor leaves it one pixel wide instead of none.</summary>
      [Fact]
      public void AResizedElementScalesAboutTheReferencePointMirrorsAndKeepsAPixel()
      {
         var factory = (IVisualPaintCommandFactoryEx)ComponentManager.Singleton.CreateInstance(OfflineFactoryTypeGuid);
         IOfflinePositionablePaintCommand Element()
         {
            byte[] data = DrawRectRecord(new Rectangle(10, 10, 20, 20));
            return (IOfflinePositionablePaintCommand)factory.CreateCommand(data, true, (uint)data.Length);
         }

         IOfflinePositionablePaintCommand grown = Element(), mirrored = Element(), tiny = Element();
         mirrored.Offset(20, 0);
         grown.Scale(new Point(10, 10), 2, 1.5);
         mirrored.Scale(new Point(30, 10), -1, 1);
         tiny.Scale(new Point(0, 0), 0.01, 1);

         Assert.Equal(new Rectangle(10, 10, 40, 30), grown.SurroundingRectangle);
         Assert.Equal(new Rectangle(10, 10, 20, 20), mirrored.SurroundingRectangle);
         Assert.Equal(new Rectangle(0, 10, 1, 20), tiny.SurroundingRectangle);
      }

      /// <summary>The host creates the command reader by its type guid; it reads the runtime's buffer of online
      /// commands: a rectangle, then a command of a tag it does not know, which becomes a command that draws nothing,
      /// so the rest of the stream is still read.</summary>
      [Fact]
      public void TheReaderReadsTheOnlineBufferAndPassesOverUnknownCommands()
      {
         var reader = Assert.IsAssignableFrom<ICommandReaderUtility2>(ComponentManager.Singleton.CreateInstance(CommandReaderTypeGuid));
         var buffer = new TestCommandBuffer(2, Framed(DrawRectRecord(new Rectangle(0, 0, 10, 10))), Framed(BitConverter.GetBytes(9999u)));
         reader.Initialize(buffer);

         IVisualPaintCommand[] commands = reader.ReadOnlineCommands();

         Assert.Equal(2, commands.Length);
         Assert.IsType<DummyPaintCommand>(commands[1]);
         using (var bitmap = Draw(commands))
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
      }

      /// <summary>A record whose length runs past the end of the buffer ends the reading: the commands before it are
      /// kept. Reading before a buffer is given is refused.</summary>
      [Fact]
      public void TheReaderStopsAtARecordLongerThanTheBufferAndRefusesToReadUninitialized()
      {
         var reader = (ICommandReaderUtility)ComponentManager.Singleton.CreateInstance(CommandReaderTypeGuid);
         Assert.Throws<InvalidOperationException>(() => reader.ReadOnlineCommands());

         byte[] broken = Framed(DrawRectRecord(new Rectangle(0, 0, 10, 10)));
         broken[0] = 200;
         reader.Initialize(new TestCommandBuffer(2, Framed(DrawRectRecord(new Rectangle(0, 0, 10, 10))), broken));

         Assert.Single(reader.ReadOnlineCommands());
      }

      // A DrawRect record as the runtime writes it: tag, rectangle kind (normal), four corners clockwise from top left.
      private static byte[] DrawRectRecord(Rectangle r)
      {
         var bytes = new List<byte>(BitConverter.GetBytes(DrawRectTag));
         bytes.AddRange(BitConverter.GetBytes((ushort)0));
         foreach (Point p in new[] { new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Right, r.Bottom), new Point(r.Left, r.Bottom) })
         {
            bytes.AddRange(BitConverter.GetBytes((short)p.X));
            bytes.AddRange(BitConverter.GetBytes((short)p.Y));
         }
         return bytes.ToArray();
      }

      // A record in the runtime's buffer: its length (the length field included) in front.
      private static byte[] Framed(byte[] record)
      {
         var bytes = new List<byte>(BitConverter.GetBytes((uint)record.Length + 4));
         bytes.AddRange(record);
         return bytes.ToArray();
      }

      private static Bitmap Draw(params IVisualPaintCommand[] commands)
      {
         var bitmap = new Bitmap(100, 50);
         var renderer = new TestRenderer();
         using (Graphics g = Graphics.FromImage(bitmap))
         {
            g.Clear(Color.White);
            foreach (IVisualPaintCommand command in commands)
               command.Execute(g, renderer);
         }
         return bitmap;
      }

      // The runtime's buffer of online paint commands.
      private sealed class TestCommandBuffer : IPaintCommandBuffer
      {
         public TestCommandBuffer(int count, params byte[][] records)
         {
            var bytes = new List<byte>();
            foreach (byte[] record in records)
               bytes.AddRange(record);
            Data = bytes.ToArray();
            CommandCount = count;
         }

         public byte[] Data { get; }

         public int CommandCount { get; }

         public bool IntelByteOrder => true;
      }

      // The visual editor's renderer (661, not built): its current fill and line are red.
      internal sealed class TestRenderer : IVisualEditorRenderer, IVisuState
      {
         public IVisuStateData Data { get; set; }

         public IVisuState VisuState => this;

         public Font FontState { get; set; }

         public Brush FontBrush { get; set; }

         public StringFormat FontFormat { get; set; }

         public Pen LineState { get; set; } = new Pen(Color.Red);

         public Brush FillState { get; set; } = new SolidBrush(Color.Red);

         public void AddInvalidRect(Rectangle rect) { }

         public void ClearToBackground(Rectangle rect) { }

         public void ClipRect(Rectangle rect) { }

         public void UnClipRect(Rectangle rect) { }

         public void Paint(Graphics g) { }
      }
   }
}
