using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   public class TraceConfigDialogTests
   {
      private static readonly Guid TracePacketTypeGuid = new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}");

      static TraceConfigDialogTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceConfigDialogTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The trace element's configuration dialog, as its editor (TraceTreeTableViewEditor) opens it, shows a
      /// packet made for the test in a window; a setting changed in the dialog is handed back on OK in the modified
      /// packet, while the packet passed in stays as it was.</summary>
      [Fact]
      public void TheTraceConfigDialogHandsBackAChangedSettingOnOk()
      {
         var packet = Assert.IsAssignableFrom<ITraceMgrPacket>(ComponentManager.Singleton.CreateInstance(TracePacketTypeGuid));
         packet.PacketName = "Pressure";
         packet.TaskName = "MainTask";
         packet.BufferEntries = 250;

         Type dialogType = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.TraceConfigDialog", true);
         using (var dialog = (Form)Activator.CreateInstance(dialogType, -1, Guid.Empty, Guid.Empty, packet, null, null))
         {
            bool shown = false;
            dialog.Shown += (sender, e) =>
            {
               shown = true;
               var grid = dialog.Controls.OfType<PropertyGrid>().Single();
               var workingCopy = (ITraceMgrPacket)grid.SelectedObject;
               workingCopy.TaskName = "FastTask";
               workingCopy.BufferEntries = 1000;
               ((IButtonControl)dialog.AcceptButton).PerformClick();
            };

            var result = (DialogResult)dialogType.GetMethod("ShowDialogAndStorePosition", Type.EmptyTypes).Invoke(dialog, null);
            var modified = (ITraceMgrPacket)dialogType.GetProperty("ModifiedPacket").GetValue(dialog);

            Assert.True(shown);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("FastTask", modified.TaskName);
            Assert.Equal(1000u, modified.BufferEntries);
            Assert.Equal("Pressure", modified.PacketName);
            Assert.Equal("MainTask", packet.TaskName);
            Assert.Equal(250u, packet.BufferEntries);
         }
      }
   }
}
