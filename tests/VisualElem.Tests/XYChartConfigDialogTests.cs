using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using Xunit;

namespace VisualElem.Tests
{
   public class XYChartConfigDialogTests
   {
      private static readonly Guid PacketTypeGuid = new Guid("{FC9792CD-1F09-4064-921E-9BB0CEFF497F}");

      static XYChartConfigDialogTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(XYChartConfigDialogTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The XY chart's configuration dialog, as its editor (XYChartTreeTableViewEditor) opens it, shows a
      /// chart packet made for the test in a window; an axis range changed in the dialog is handed back on OK in the
      /// modified packet, while the packet passed in keeps its range.</summary>
      [Fact]
      public void TheXYChartConfigDialogHandsBackAChangedAxisRangeOnOk()
      {
         var packet = Assert.IsAssignableFrom<IXYChartPropertiesPacket2>(ComponentManager.Singleton.CreateInstance(PacketTypeGuid));
         packet.InsertAxis(0, new XYChartPropertiesAxis { AxisName = "Pressure", MinValue = 0, MaxValue = 100 });

         Type dialogType = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.XYChart.XYChartConfigDialog", true);
         using (var dialog = (Form)Activator.CreateInstance(dialogType, -1, Guid.Empty, Guid.Empty, packet, null))
         {
            bool shown = false;
            dialog.Shown += (sender, e) =>
            {
               shown = true;
               var grid = dialog.Controls.OfType<PropertyGrid>().Single();
               var workingCopy = (IXYChartPropertiesPacket)grid.SelectedObject;
               workingCopy.Axes[0].MaxValue = 250;
               ((IButtonControl)dialog.AcceptButton).PerformClick();
            };

            var result = (DialogResult)dialogType.GetMethod("ShowDialogAndStorePosition", Type.EmptyTypes).Invoke(dialog, null);
            var modified = (IXYChartPropertiesPacket)dialogType.GetProperty("ModifiedPacket").GetValue(dialog);

            Assert.True(shown);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Pressure", modified.Axes[0].AxisName);
            Assert.Equal(250.0, modified.Axes[0].MaxValue);
            Assert.Equal(100.0, packet.Axes[0].MaxValue);
         }
      }
   }
}
