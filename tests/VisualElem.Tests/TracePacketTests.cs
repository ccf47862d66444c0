using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   public class TracePacketTests
   {
      private static readonly Guid TracePacketTypeGuid = new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}");

      static TracePacketTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TracePacketTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host's trace packet gives a default packet (as the trend recording and the visual editor make one); its deep copy (the trace dialog controller's copy) carries
      /// the packet's settings, with an appearance of its own, and a change of the copy leaves the packet as it was.</summary>
      [Fact]
      public void TheTracePacketsDeepCopyCarriesItsSettingsAndIsItsOwn()
      {
         var created = Assert.IsAssignableFrom<ITraceMgrPacket3>(ComponentManager.Singleton.CreateInstance(TracePacketTypeGuid));
         var packet = Assert.IsAssignableFrom<ITraceMgrPacket2>(created.CreateDefaultInstance());
         packet.PacketName = "Pressure";
         packet.TaskName = "MainTask";
         packet.BufferEntries = 250;
         packet.TriggerVariable = "PLC_PRG.bStart";
         packet.AdditionalRuntimeBufferForNMilliseconds = 3000;

         var copy = Assert.IsAssignableFrom<ITraceMgrPacket2>(((ITraceMgrPacket4)packet).GetDeepCopy(packet));
         copy.PacketName = "Copy";

         Assert.NotSame(packet, copy);
         Assert.Equal("Pressure", packet.PacketName);
         Assert.Equal("MainTask", copy.TaskName);
         Assert.Equal(250u, copy.BufferEntries);
         Assert.Equal("PLC_PRG.bStart", copy.TriggerVariable);
         Assert.Equal(3000u, copy.AdditionalRuntimeBufferForNMilliseconds);
         Assert.NotNull(copy.Appearance);
         Assert.NotSame(packet.Appearance, copy.Appearance);
      }
   }
}
