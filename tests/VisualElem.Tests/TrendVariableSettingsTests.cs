/*
 * Creates a trace packet and diagram settings holding one variable, builds the trend variable
 * settings control by reflection and initializes it as a trend-recording consumer of the packet.
 * It then passes the diagram settings to the control's manager. The test works on the model of the
 * control's single tree table. A name typed into the empty row is added to the diagram, and a name
 * already listed typed into the next empty row is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The trend appearance dialog's variable settings tab.</summary>
   public class TrendVariableSettingsTests
   {
      static TrendVariableSettingsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TrendVariableSettingsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The tab's table shows the diagram's variable settings and one empty row; a variable typed into the
      /// empty row is added to the diagram's settings (with a new empty row), a variable already listed is refused.</summary>
      [Fact]
      public void AVariableTypedIntoTheEmptyRowIsAddedToTheDiagramsSettings()
      {
         var packet = (ITraceMgrPacket)ComponentManager.Singleton.CreateInstance(new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}"));
         packet.PacketName = "Speeds";
         var diagram = new DiagramSettings();
         // The refresh fills the diagram's settings from this one mocked display info, so the
         // table starts with one variable row plus the empty row.
         diagram.RefreshVariableSettings(new List<ITrendVariableDisplayInfo>
            { Mock.Of<ITrendVariableDisplayInfo>(i => i.VariableName == "PLC_PRG.rSpeed" && i.VisibilityValue == "") });
         Type controlType = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings.TrendVariableSettingsControl", true);

         using (var control = (UserControl)Activator.CreateInstance(controlType))
         {
            controlType.GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic)
               .Invoke(control, new object[] { packet, -1, Guid.Empty, ETraceMgrPacketConsumer.TrendRecording, null, null });
            object manager = controlType.GetProperty("Manager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
            // The overload is picked by its IDiagramSettings parameter type; this binds the table
            // model to the diagram whose settings are checked below.
            manager.GetType().GetMethod("Initialize", new[] { typeof(IDiagramSettings) }).Invoke(manager, new object[] { diagram });
            // Single throws unless the control holds exactly one TreeTableView among its direct
            // children.
            ITreeTableModel table = control.Controls.OfType<TreeTableView>().Single().Model;

            Assert.Equal(2, table.GetRootCount());
            Assert.Equal("PLC_PRG.rSpeed", table.GetRoot(0).GetValue(0));
            // Row 1 is the empty row; once filled, the rows are 0 rSpeed, 1 rTorque and a new
            // empty row 2.
            table.GetRoot(1).SetValue(0, "PLC_PRG.rTorque");
            // rSpeed is already listed, so this entry is refused: the diagram keeps two variables
            // and row 2 stays empty.
            table.GetRoot(2).SetValue(0, "PLC_PRG.rSpeed");

            Assert.Equal(new[] { "PLC_PRG.rSpeed", "PLC_PRG.rTorque" }, diagram.VariableSettings.Select(v => v.VariableName).ToArray());
            Assert.Equal(3, table.GetRootCount());
            Assert.Equal(string.Empty, table.GetRoot(2).GetValue(0));
         }
      }
   }
}
