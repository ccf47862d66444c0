using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The trace's advanced settings dialog (Trace.Advanced), as the record settings open it.</summary>
   public class TraceAdvancedSettingsDialogTests
   {
      private static readonly Guid TracePacketTypeGuid = new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}");

      static TraceAdvancedSettingsDialogTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceAdvancedSettingsDialogTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>On a 10 s time axis and a 10 ms task, the dialog shows the axis' duration; sampling every 5th cycle
      /// shows 50 ms between samples and a buffer for the axis (201 entries); the packet takes the step and buffer on
      /// OK only.</summary>
      [Fact]
      public void TheAdvancedSettingsSizeTheBufferForTheCycleStepAndHandItBackOnOk()
      {
         var created = Assert.IsAssignableFrom<ITraceMgrPacket4>(ComponentManager.Singleton.CreateInstance(TracePacketTypeGuid));
         ITraceMgrPacket packet = created.CreateDefaultInstance();
         packet.Appearance.TimeAxis.Mode = EAxisScaleMode.FixedLength;
         packet.Appearance.TimeAxis.Range = 10000;
         packet.EveryNCycles = 1;
         packet.BufferEntries = 7;

         Type dialogType = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Advanced.AdvancedSettingsDialog", true);
         using (var dialog = (Form)Activator.CreateInstance(dialogType, (ulong?)10000UL, packet))
         {
            string stDuration = null, stBetweenSamples = null, stBufferSize = null;
            uint uiStepBeforeOk = 0;
            dialog.Shown += (sender, e) =>
            {
               stDuration = dialog.Controls.Find("m_lbBufferDuration", true)[0].Text;
               var steps = (ComboBox)dialog.Controls.Find("m_cmbEveryNth", true)[0];
               steps.SelectedItem = 5u;
               stBetweenSamples = dialog.Controls.Find("m_lbTimeBetweenSamples", true)[0].Text;
               stBufferSize = dialog.Controls.Find("m_tbBufferSize", true)[0].Text;
               uiStepBeforeOk = packet.EveryNCycles;
               ((IButtonControl)dialog.AcceptButton).PerformClick();
            };

            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal("10s", stDuration);
            Assert.Equal("50ms", stBetweenSamples);
            Assert.Equal("201", stBufferSize);
            Assert.Equal(1u, uiStepBeforeOk);
            Assert.Equal(5u, packet.EveryNCycles);
            Assert.Equal(201u, packet.BufferEntries);
         }
      }
   }
}
