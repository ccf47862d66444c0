using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace AlarmConfiguration.Tests
{
   /// <summary>The alarm group's export command, the project compare of two alarm groups and the alarm manager editor (part 018).</summary>
   public class AlarmExportAndCompareTests
   {
      private static readonly Guid ViewFactoryTypeGuid = new Guid("{58585B75-F2B6-4350-BDB4-8AEE170633A0}");
      private static readonly Guid ExportAlarmsCommandTypeGuid = new Guid("{7003635C-E8D3-4184-8A1B-4442522A3F9E}");
      private static readonly Guid AlarmGroupDiffViewerTypeGuid = new Guid("{7CF6668D-9079-4399-9105-0EAFD20D4886}");
      private static readonly Guid AlarmManagerViewFactoryTypeGuid = new Guid("{F4B502D7-A8D5-478C-8951-3EBA0BAC6375}");
      private static readonly Guid RemoteAlarmsFactoryTypeGuid = new Guid("{44C78967-7768-4560-BB8A-3C2958ACF2DF}");
      private static readonly Guid RemoteAlarmsViewFactoryTypeGuid = new Guid("{7030538F-C41D-48D9-820E-E1EEB3183C95}");
      private static readonly Guid RemoteAlarmsDiffViewerTypeGuid = new Guid("{601ED0A6-4494-4633-8800-8A70F47362DE}");

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>
      /// The export command of the alarm group editor in front writes the group's alarms to the file it is given:
      /// the header of the export columns, then one line per alarm with its ID, observation and expression.
      /// </summary>
      [Fact]
      public void TheExportWritesTheAlarmsOfTheGroupInTheEditorInFront()
      {
         Guid gdGroup = AlarmEditorsTests.CreateAlarmGroup(out int nProject, out _);
         string stFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
         using (var form = new Form())
         {
            IEditorView view = AlarmEditorsTests.OpenEditor(nProject, gdGroup, form, ViewFactoryTypeGuid);
            AlarmTestEngine.TestFrame = Moq.Mock.Of<IFrame>(frame => frame.EditorViewInFront == view);
            try
            {
               var command = (ICommand)ComponentManager.Singleton.CreateInstance(ExportAlarmsCommandTypeGuid);
               command.ExecuteBatch(new[] { stFile });
            }
            finally
            {
               AlarmTestEngine.TestFrame = null;
            }
         }
         string[] lines = File.ReadAllLines(stFile, Encoding.Unicode).Where(line => line.Length > 0).ToArray();
         File.Delete(stFile);
         Assert.StartsWith("ID;ObservationType;", lines.First(line => line.StartsWith("ID;")));
         string alarmLine = Assert.Single(lines, line => line.StartsWith("1;"));
         Assert.Contains("PLC_PRG.bOverheat", alarmLine);
      }

      /// <summary>
      /// The host's diff viewer factory of alarm groups builds the compare tree of two groups: an alarm that only the
      /// right group has stands on the right side alone, one both have on both sides.
      /// </summary>
      [Fact]
      public void TheCompareBuildsTheTreeOfTwoAlarmGroups()
      {
         Guid gdLeft = AlarmEditorsTests.CreateAlarmGroup(out int nLeftProject, out _);
         Guid gdRight = AlarmEditorsTests.CreateAlarmGroup(out int nRightProject, out _);
         IMetaObject moRight = ObjectMgr.GetObjectToModify(nRightProject, gdRight);
         var rightGroup = (IAlarmGroupObject)moRight.Object;
         var second = (IAlarm)ComponentManager.Singleton.CreateInstance(new Guid("{24DB3D30-991E-4330-9002-3D2815BBA445}"));
         second.ID = "2";
         second.ObservationType = rightGroup.Alarms[0].ObservationType;
         rightGroup.AddAlarm(second);
         ObjectMgr.SetObject(moRight, true, null);

         var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(AlarmGroupDiffViewerTypeGuid);
         Assert.True(factory.AcceptsObjectType(typeof(IAlarmGroupObject), null));
         var viewer = Assert.IsAssignableFrom<IDiffGenericViewer>(factory.Create(nLeftProject, gdLeft, nRightProject, gdRight, false, false, false, "left", "right"));

         // As the host's compare view: the viewer's contents are built when it is shown.
         viewer.UpdateContents(false);
         IDiffGenericNodePair[] alarms = viewer.FindNodes("SupportsInsertOrDelete").ToArray();
         Assert.Equal(2, alarms.Length);
         Assert.Single(alarms, pair => pair.Left != null && pair.Right != null);
         Assert.Single(alarms, pair => pair.Left == null && pair.Right != null);
      }

      /// <summary>
      /// The host opens the alarm manager editor on an alarm configuration: its instances and settings pages show, and
      /// a storage setting chosen on the settings page goes through its controller and undoable action into the
      /// configuration.
      /// </summary>
      [Fact]
      public void TheAlarmManagerEditorOpensAndASettingChosenReachesTheConfiguration()
      {
         Guid gdGroup = AlarmEditorsTests.CreateAlarmGroup(out int nProject, out _);
         Guid gdConfiguration = ObjectMgr.GetMetaObjectStub(nProject, gdGroup).ParentObjectGuid;
         // The alarm manager's instances page works on the primary project.
         AlarmTestProjectManager.TestPrimaryProject = Moq.Mock.Of<PELTELOR.ElreVia.Core.IProject>(project => project.Handle == nProject);
         try
         {
            using (var form = new Form())
            {
               IEditorView view = AlarmEditorsTests.OpenEditor(nProject, gdConfiguration, form, AlarmManagerViewFactoryTypeGuid);
               TabControl pages = Assert.IsAssignableFrom<TabControl>(Assert.Single(view.Control.Controls.Find("_tabControl", true)));
               Assert.Equal(2, pages.TabPages.Count);
               Assert.False(((IAlarmConfigurationObject5)ObjectMgr.GetObjectToRead(nProject, gdConfiguration).Object).ChangeStateToNormal);

               var checkBox = Assert.IsAssignableFrom<CheckBox>(Assert.Single(view.Control.Controls.Find("_cbChangeStateToNormal", true)));
               checkBox.Checked = true;
               view.Editor.Save(true);

               Assert.True(((IAlarmConfigurationObject5)ObjectMgr.GetObjectToRead(nProject, gdConfiguration).Object).ChangeStateToNormal);
            }
         }
         finally
         {
            AlarmTestProjectManager.TestPrimaryProject = null;
         }
      }

      /// <summary>The host opens the remote alarms editor on a remote alarms object: its table shows the object's remote device.</summary>
      [Fact]
      public void TheRemoteAlarmsEditorShowsTheRemoteDevices()
      {
         Guid gdGroup = AlarmEditorsTests.CreateAlarmGroup(out int nProject, out _);
         Guid gdConfiguration = ObjectMgr.GetMetaObjectStub(nProject, gdGroup).ParentObjectGuid;
         var remoteAlarms = (PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms.IRemoteAlarmsObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(RemoteAlarmsFactoryTypeGuid)).Create();
         remoteAlarms.AddRemoteDevice("Remote_PLC");
         Guid gdRemoteAlarms = ObjectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), remoteAlarms, "RemoteAlarms", -1);
         using (var form = new Form())
         {
            IEditorView view = AlarmEditorsTests.OpenEditor(nProject, gdRemoteAlarms, form, RemoteAlarmsViewFactoryTypeGuid);
            var table = Assert.IsAssignableFrom<PELTELOR.ElreVia.Controls.Controls.TreeTableView>(Assert.Single(view.Control.Controls.Find("_ttvGroupsAndClasses", true)));
            Assert.Equal(1, table.Model.Sentinel.ChildCount);
            Assert.Contains("Remote_PLC", table.Model.Sentinel.GetChild(0).GetValue(0).ToString());
         }
      }

      /// <summary>A remote alarms object below the configuration: each device named has an alarm class and an alarm group of each name.</summary>
      private static Guid AddRemoteAlarms(int nProject, Guid gdConfiguration, string stObjectName, params string[] names)
      {
         var remoteAlarms = (IRemoteAlarmsObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(RemoteAlarmsFactoryTypeGuid)).Create();
         foreach (string stDevice in names)
         {
            IRemoteAlarmConfiguration alarms = remoteAlarms.AddRemoteDevice(stDevice).AlarmConfiguration;
            foreach (string stName in names)
            {
               alarms.AddAlarmClass(stName);
               alarms.AddAlarmGroup(stName, 1);
            }
         }
         return ObjectMgr.AddObject(nProject, gdConfiguration, Guid.NewGuid(), remoteAlarms, stObjectName, -1);
      }

      private static IEnumerable<ITreeTableNode> Rows(ITreeTableNode parent) =>
         Enumerable.Range(0, parent.ChildCount).Select(parent.GetChild).SelectMany(row => new[] { row }.Concat(Rows(row)));

      /// <summary>
      /// The user accepts every insertion and deletion of the compare of two remote alarms objects and commits: the
      /// left object's devices, and the alarm classes and groups of a device on both sides, become the right ones.
      /// The right lists start with an entry that the left lacks, and the left's second entry is not on the right.
      /// </summary>
      [Fact]
      public void AcceptingTheRemoteAlarmsCompareGivesTheLeftTheRightDevicesClassesAndGroups()
      {
         Guid gdGroup = AlarmEditorsTests.CreateAlarmGroup(out int nProject, out _);
         Guid gdConfiguration = ObjectMgr.GetMetaObjectStub(nProject, gdGroup).ParentObjectGuid;
         Guid gdLeft = AddRemoteAlarms(nProject, gdConfiguration, "Left", "A", "B", "C");
         Guid gdRight = AddRemoteAlarms(nProject, gdConfiguration, "Right", "X", "A", "C");
         var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(RemoteAlarmsDiffViewerTypeGuid);
         var viewer = (IDiffGenericViewer)factory.Create(nProject, gdLeft, nProject, gdRight, false, false, false, "left", "right");
         viewer.UpdateContents(false);
         using (var form = new Form())
         {
            // As the host's compare view: the viewer's tree shows its rows once it is shown.
            form.Controls.Add(viewer.EmbeddedControl);
            form.Show();
            var table = Assert.IsAssignableFrom<TreeTableView>(Assert.Single(viewer.EmbeddedControl.Controls.Find("_diffView", true)));

            foreach (ITreeTableNode row in Rows(table.Model.Sentinel).ToArray())
            {
               table.DeselectAll();
               table.GetViewNode(row).Selected = true;
               IDiffGenericNodePair pair = Assert.Single(viewer.SelectedNodes);
               if ((pair.Left == null || pair.Right == null) && viewer.CanAcceptSingle)
                  viewer.AcceptSingle();
            }
            viewer.Finish(true);
         }

         var left = (IRemoteAlarmsObject)ObjectMgr.GetObjectToRead(nProject, gdLeft).Object;
         Assert.Equal(new[] { "X", "A", "C" }, left.RemoteDevices.Select(device => device.Name));
         IRemoteAlarmConfiguration alarms = left.RemoteDevices.Single(device => device.Name == "A").AlarmConfiguration;
         Assert.Equal(new[] { "X", "A", "C" }, alarms.AlarmClasses.Select(alarmClass => alarmClass.Name));
         Assert.Equal(new[] { "X", "A", "C" }, alarms.AlarmGroups.Select(group => group.Name));
      }
   }
}
