/*
 * Exercises the element model's trace copy controller in two ways. The first test converts a
 * project's trace object straight into a trace packet through the converter interface. The second
 * drives the copy dialog modally, with a Shown handler that picks a trace and clicks OK. Each test
 * loads its own in-memory project through the host's object manager and adds trace objects to it.
 * The component manager finds the controller and object manager in the plug-ins beside the test
 * assembly, which the static constructor sets up before any test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using OnlineTriggerEdge = PELTELOR.ElreVia.Core.Online.TriggerEdge;

namespace VisualElem.Tests
{
   /// <summary>The trace copy's controller, which also converts a trace object for a runtime trace element.</summary>
   public class TraceCopyTests
   {
      /// <summary>
      /// Type guid under which the component manager creates the copy controller, used here as the
      /// trace object converter.
      /// </summary>
      private static readonly Guid CopyFromTraceDialogControllerTypeGuid = new Guid("{7C8294A7-ADFB-47C3-A567-E5D2D1CDE595}");

      static TraceCopyTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(TraceCopyTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>A trace object of a project converted by the host's copy controller: the packet takes the record's task,
      /// trigger, time resolution, variables (marked neither drawn nor recorded) and the time axis, its fixed-size mode
      /// as the element's fixed length.</summary>
      [Fact]
      public void ATraceObjectIsConvertedIntoATracePacket()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // A minimal project document read from memory is enough to get a project handle for
         // adding objects; the temp folder serves as its location.
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid gdTrace = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.TraceObject.TraceObject(), "SpeedTrace", -1);
         var trace = (ITraceObject6)objectMgr.GetObjectToRead(nProject, gdTrace).Object;
         var record = (ITraceRecord6)trace.Record;
         record.stTaskName = "MainTask";
         record.uiEveryNCycles = 2;
         record.stTriggerVariable = "PLC_PRG.bStart";
         // The record's falling edge is expected back as the packet's negative trigger edge, and
         // the microsecond flag as the microsecond timestamp packet flag.
         record.teTriggerEdge = OnlineTriggerEdge.Falling;
         record.bMicroSeconds = true;
         foreach (string stName in new[] { "PLC_PRG.rSpeed", "PLC_PRG.rTorque" })
         {
            ITraceVariable variable = ((PELTELOR.ElreVia.TraceObject.TraceObject)trace).CreateTraceVariable();
            variable.stVariableName = stName;
            record.VariableList.Add(variable);
         }
         // This is the trace object's own axis mode enum; the packet uses the element model's
         // enum, where the fixed-size mode maps to fixed length.
         record.TimeAxis.Mode = PELTELOR.ElreVia.TraceObject.EAxisScaleMode.FixedSize;
         record.TimeAxis.Range = 2500;

         var converter = (ITraceObjectConverter)ComponentManager.Singleton.CreateInstance(CopyFromTraceDialogControllerTypeGuid);
         ITraceMgrPacket packet = converter.Convert(trace);

         Assert.Equal("MainTask", packet.TaskName);
         Assert.Equal(2u, packet.EveryNCycles);
         Assert.Equal("PLC_PRG.bStart", packet.TriggerVariable);
         Assert.Equal(TriggerEdge.Negative, packet.TriggerEdge);
         Assert.Equal(PacketFlags.Timestamp_US, packet.PacketFlags);
         Assert.Equal(new[] { "PLC_PRG.rSpeed", "PLC_PRG.rTorque" }, packet.Variables.Select(v => v.VariableName).ToArray());
         Assert.All(packet.Variables, v => Assert.Equal(EGraphType.EGT_SkipGraphAndRecord, v.GraphType));
         Assert.Equal(PELTELOR.ElreVia.VisualElem.EAxisScaleMode.FixedLength, packet.Appearance.TimeAxis.Mode);
         Assert.Equal(2500, packet.Appearance.TimeAxis.Range);
      }

      /// <summary>The copy dialog, as the record settings open it, lists the project's traces; the trace the user picks
      /// is copied into the packet on OK.</summary>
      [Fact]
      public void TheCopyDialogCopiesThePickedTraceIntoThePacketOnOk()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         foreach (string stTask in new[] { "MainTask", "FastTask" })
         {
            var trace = new PELTELOR.ElreVia.TraceObject.TraceObject();
            trace.Record.stTaskName = stTask;
            objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), trace, stTask + "Trace", -1);
         }
         // The trace element's new packet (with its default appearance), as the element creates it.
         var packet = (ITraceMgrPacket)typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Objects.TraceMgrPacket", true)
            .GetMethod("CreateInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
         // A task name neither trace has, so the final assertion can only pass if OK copied the
         // picked trace into the packet.
         packet.TaskName = "OtherTask";

         Type dialogType = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Trace.Copy.CopyFromTraceDialog", true);
         // The dialog's constructor is non-public and takes the project handle to list traces from
         // and the packet to copy into.
         using (var dialog = (Form)Activator.CreateInstance(dialogType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { nProject, packet }, null))
         {
            string[] listed = null;
            string picked = null;
            dialog.Shown += (sender, e) =>
            {
               // The first trace is preselected; the user picks the other one.
               var combo = dialog.Controls.OfType<IconComboBox>().Single();
               // The listed names are sorted, so the comparison does not depend on the order the
               // dialog fills the combo box.
               listed = combo.Items.Cast<IconComboBoxItem>().Select(i => i.ToString()).OrderBy(t => t).ToArray();
               // With exactly two items, 1 - index swaps the selection: 0 becomes 1 and 1 becomes
               // 0, so the trace that was not preselected is picked.
               combo.SelectedIndex = 1 - combo.SelectedIndex;
               picked = combo.SelectedItem.ToString();
               ((IButtonControl)dialog.AcceptButton).PerformClick();
            };

            // ShowDialog returns only after the Shown handler has pressed the accept button, so
            // the captured values are set by then.
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal(new[] { "FastTaskTrace", "MainTaskTrace" }, listed);
            // Trace names are the task name plus "Trace", so for example "FastTaskTrace" yields
            // the expected task "FastTask".
            Assert.Equal(picked.Replace("Trace", string.Empty), packet.TaskName);
         }
      }
   }
}
