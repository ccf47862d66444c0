using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The trace and XY chart dialogs' shared helpers (Trace.Common.Utils).</summary>
   public class TraceUtilsTests
   {
      private static readonly Guid TracePacketTypeGuid = new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}");
      private static readonly Type Utils = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Common.Utils", true);

      static TraceUtilsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceUtilsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static object Call(string name, params object[] args)
      {
         return Utils.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
      }

      /// <summary>The trace buffer is sized so that one full time axis fits (one entry more for both ends), set on the
      /// packet; the packet's time stamp flags give its resolution, milliseconds winning where both are set.</summary>
      [Fact]
      public void TheTraceBufferFitsTheTimeAxisInThePacketsResolution()
      {
         var packet = Assert.IsAssignableFrom<ITraceMgrPacket>(ComponentManager.Singleton.CreateInstance(TracePacketTypeGuid));

         object size = Call("CalculateBufferSize", 10000000UL, (ulong?)1000UL, 2UL, packet);
         Assert.Equal((ulong?)5001UL, (ulong?)size);
         Assert.Equal(5001u, packet.BufferEntries);
         Assert.Equal(5001u, packet.BufferPerVariable);
         Assert.Null(Call("CalculateBufferSize", 10000000UL, null, 2UL, packet));

         packet.PacketFlags = PacketFlags.Timestamp_US;
         Assert.True((bool)Call("IsResolutionMicroseconds", packet));
         packet.PacketFlags = PacketFlags.Timestamp_US | PacketFlags.Timestamp_MS;
         Assert.False((bool)Call("IsResolutionMicroseconds", packet));
      }

      /// <summary>A trace font's device flags (italic 1, bold 2, underline 4, strikeout 8) become the font style of the
      /// explicit font description the dialogs show, and a font's style gives the same flags back.</summary>
      [Fact]
      public void ATraceFontsFlagsGiveItsStyleAndBack()
      {
         var fontDesc = new Mock<IFontDesc2>();
         fontDesc.SetupGet(f => f.Name).Returns("Arial");
         fontDesc.SetupGet(f => f.Size).Returns(12);
         fontDesc.SetupGet(f => f.Flags).Returns(1u | 2u | 8u);

         Type descType = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Common.ExplicitFontDescription", true);
         object desc = Activator.CreateInstance(descType, BindingFlags.Instance | BindingFlags.NonPublic, null,
            new object[] { fontDesc.Object, fontDesc.Object }, null);

         Assert.Equal(FontStyle.Italic | FontStyle.Bold | FontStyle.Strikeout, (FontStyle)descType.GetProperty("Style").GetValue(desc));
         MethodInfo getFontFlags = Utils.GetMethod("GetFontFlags", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(FontStyle) }, null);
         Assert.Equal((ushort)(2 | 4), (ushort)getFontFlags.Invoke(null, new object[] { FontStyle.Bold | FontStyle.Underline }));
      }
   }
}
