/*
 * Drives the task-configuration editor end to end against the shared object manager and the host
 * doubles. The static constructor loads the plug-in assemblies and creates the system instances
 * once. NewTaskConfiguration builds a project with a device, an application, a task configuration
 * and one task, and OpenEditor creates the editor through its factory and shows it in a form. Each
 * test then finds controls in the editor's control tree by type or name, acts on them as a user
 * would, calls Save(true), and reads the configuration back through the object manager to check
 * what was stored. The tests share the object manager and the static fields of TestMessageService
 * and TestProjectManager, so a test that depends on those fields sets them before acting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace TaskConfigEditor.Tests
{
   /// <summary>
   /// Has no instance state: each test calls NewTaskConfiguration, which loads a fresh project and
   /// returns its own handle.
   /// </summary>
   public class TaskConfigEditorTests
   {
      /// <summary>
      /// Type guid passed to CreateInstance to make the task configuration object that
      /// NewTaskConfiguration adds under the application.
      /// </summary>
      private static readonly Guid TaskConfigObjectTypeGuid = new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}");
      /// <summary>
      /// Type guid of the task object factory, whose Create and ObjectCreated build the task
      /// "Main".
      /// </summary>
      private static readonly Guid TaskObjectFactoryTypeGuid = new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}");
      /// <summary>
      /// Type guid of the editor factory; OpenEditor asserts that it accepts the configuration's
      /// runtime type before creating the view.
      /// </summary>
      private static readonly Guid TaskConfigEditorFactoryTypeGuid = new Guid("{6A9ABA34-B09D-49ad-9563-DF41426A3701}");

      /// <summary>
      /// The name indexer returns the first section whose Name matches exactly, or null when none
      /// does, because List.Find yields default on no match.
      /// </summary>
      private sealed class SectionList : List<ITargetSection>, ITargetSectionCollection
      {
         public ITargetSection this[string stName] => Find(s => s.Name == stName);
      }

      /// <summary>The device's target settings as its description sets them: a multicore runtime with task groups and a configurable stack size.</summary>
      private sealed class DeviceSettings : ITargetSettings
      {
         /// <summary>
         /// Lookups use these exact path strings, backslashes included; any other path falls back
         /// to the default the caller passes to the Get methods below.
         /// </summary>
         public readonly Dictionary<string, object> Values = new Dictionary<string, object>
         {
            [@"runtime_identification\version"] = "3.5.21.0",
            [@"runtime_features\support-multicore"] = true,
            [@"taskconfiguration\taskgroups\taskgroups-editable"] = true,
         };
         public ITargetSectionCollection Sections { get; } = new SectionList();
         /// <summary>
         /// A present key is cast straight to bool, so a value of another type stored under a path
         /// that is read as bool throws InvalidCastException.
         /// </summary>
         public bool GetBoolValue(string stPath, bool bDefault) => Values.TryGetValue(stPath, out object o) ? (bool)o : bDefault;
         /// <summary>
         /// No path in Values holds an int, so as long as the dictionary is left as built, every
         /// call returns nDefault.
         /// </summary>
         public int GetIntValue(string stPath, int nDefault) => Values.TryGetValue(stPath, out object o) ? (int)o : nDefault;
         public string GetStringValue(string stPath, string stDefault) => Values.TryGetValue(stPath, out object o) ? (string)o : stDefault;
         public string GetCDATAValue(string stPath) => string.Empty;
      }

      /// <summary>
      /// Set once in the static constructor, after the system instances exist, and shared by every
      /// test in the class.
      /// </summary>
      private static readonly IObjectManager ObjectMgr;

      /// <summary>
      /// Runs once before the first test: the plug-in assemblies are loaded into the process first,
      /// so their types are present when CreateSystemInstances runs.
      /// </summary>
      static TaskConfigEditorTests()
      {
         // the plug-ins the host loads from its plug-in folder
         foreach (string stPlugIn in new[] { "PELTELOR.ElreVia.TaskConfigEditor", "PELTELOR.ElreVia.TaskConfigObject", "PELTELOR.ElreVia.TaskObject", "_3S.ElreVia.TargetSettings", "PELTELOR.ElreVia.ObjectManagerUtilities", "PELTELOR.ElreVia.UndoManager", "PELTELOR.ElreVia.POUObject", "PELTELOR.ElreVia.ProjectCompare" })
            System.Reflection.Assembly.Load(stPlugIn);
         ComponentManager.Singleton.CreateSystemInstances();
         // This must come after CreateSystemInstances, which creates the instance being fetched
         // here.
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      /// <summary>
      /// A project with a device, its application and the application's task configuration holding the task
      /// "Main", added as the host's add-object command adds them; returns the configuration.
      /// </summary>
      private static ITaskConfigObject7 NewTaskConfiguration(out int nHandle)
      {
         // Loads a project from a one-element in-memory XML document; the returned handle
         // identifies this project in every later object-manager call of the test.
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         // From here on, TestProjectManager reports a project with this handle as the primary
         // project.
         TestProjectManager.PrimaryHandle = nHandle;
         // A new Id on every call gives each test its own identification, which is the key the
         // next line registers a fresh DeviceSettings under.
         IDeviceIdentification id = Mock.Of<IDeviceIdentification>(i => i.Type == 4096 && i.Id == Guid.NewGuid().ToString() && i.Version == "3.5.16.0");
         ((TargetSettingsList)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>().Settings).Add(id, new DeviceSettings());
         // Parent Guid.Empty puts the device at the project root; the mock exposes the
         // identification whose settings were just registered.
         Guid device = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(d => d.DeviceIdentification == id), "PLC", -1);
         // Each AddObject returns the new object's guid, which becomes the parent of the next
         // object: device, then application, then task configuration.
         Guid application = ObjectMgr.AddObject(nHandle, device, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "Application", -1);
         Guid tcoGuid = ObjectMgr.AddObject(nHandle, application, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(TaskConfigObjectTypeGuid), "Task Configuration", -1);
         // Fetched back through GetObjectToRead under its guid; later comparisons read the stored
         // object again the same way, through the MetaObject's ObjectGuid.
         var tco = (ITaskConfigObject7)ObjectMgr.GetObjectToRead(nHandle, tcoGuid).Object;

         // The task object comes from the factory rather than from CreateInstance.
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TaskObjectFactoryTypeGuid);
         Guid task = ObjectMgr.AddObject(nHandle, tcoGuid, Guid.NewGuid(), factory.Create(), "Main", -1);
         // ObjectCreated takes the guid that AddObject returned, so it can only be called after
         // the task has been added.
         factory.ObjectCreated(nHandle, task);
         return tco;
      }

      /// <summary>The editor as the host opens it: its factory, created by type guid, accepts the object and creates the view.</summary>
      private static IEditorView OpenEditor(int nHandle, ITaskConfigObject7 tco, Form frame)
      {
         // The factory is created by type guid through the component manager, not by constructor,
         // as the editor summary above describes.
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(TaskConfigEditorFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(tco.GetType(), null));
         IEditorView view = factory.Create();
         ((IEditor)view).SetObject(nHandle, tco.MetaObject.ObjectGuid);
         view.Control.Dock = DockStyle.Fill;
         // The control fills the form and is added before Show, so it is part of the visible
         // window when Reload fills it.
         frame.Controls.Add(view.Control);
         frame.Show();
         ((IEditor)view).Reload();   // as the frame does once the editor has its object
         // Pumps pending window messages so that work queued during Show and Reload runs before
         // any test inspects the controls.
         Application.DoEvents();
         return view;
      }

      /// <summary>
      /// Depth-first, pre-order list of every descendant of control, not including control itself;
      /// a panel holding a button yields the panel and then the button.
      /// </summary>
      private static IEnumerable<Control> AllControls(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

      /// <summary>
      /// Each Single makes the test fail unless the editor holds exactly one TaskGroupsWindow and
      /// that window holds exactly one direct TreeTableView child.
      /// </summary>
      private static TreeTableView TaskGroupsTable(IEditorView view) => AllControls(view.Control).OfType<PELTELOR.ElreVia.TaskConfigEditor.TaskGroups.TaskGroupsWindow>().Single().Controls.OfType<TreeTableView>().Single();

      /// <summary>
      /// Reads the configuration back through the object manager as ITaskConfigObject8; the stack
      /// tests compare the tuple with (8192u, true) and (0u, false).
      /// </summary>
      private static (uint, bool) SavedStackSize(int nHandle, ITaskConfigObject7 tco)
      {
         var saved = (ITaskConfigObject8)ObjectMgr.GetObjectToRead(nHandle, tco.MetaObject.ObjectGuid).Object;
         return (saved.StackSize, saved.UseConfigurableStackSize);
      }

      /// <summary>
      /// Searches only the model's root nodes, which are the groups. Column 0 holds the group name,
      /// and Single throws if no root or more than one root has that name.
      /// </summary>
      private static ITreeTableNode GroupNode(TreeTableView table, string stName)
      {
         ITreeTableModel model = table.Model;
         return Enumerable.Range(0, model.GetRootCount()).Select(model.GetRoot).Single(n => (string)n.GetValue(0) == stName);
      }

      /// <summary>
      /// Finds the item named _buttonAddGroup among all ToolStrips in the editor; PerformClick
      /// raises its Click event as a mouse click would.
      /// </summary>
      private static void ClickAddGroup(IEditorView view) =>
         AllControls(view.Control).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Name == "_buttonAddGroup").PerformClick();

      [Fact]
      public void TheEditorTheHostOpensShowsTheConfigurationsTaskGroupWithItsTask()
      {
         ITaskConfigObject7 tco = NewTaskConfiguration(out int nHandle);
         using (var frame = new Form())
         {
            IEditorView view = OpenEditor(nHandle, tco, frame);

            // IEC-Tasks is the group that holds the task NewTaskConfiguration added, so it has
            // exactly one child.
            ITreeTableNode group = GroupNode(TaskGroupsTable(view), "IEC-Tasks");
            Assert.Equal(1, group.ChildCount);
            // Column 0 of a task node holds the ITaskObject itself, whereas column 0 of a group
            // node holds the name string that GroupNode matches.
            Assert.Equal("Main", ((ITaskObject)group.GetChild(0).GetValue(0)).Name);
            // the monitor page lists the task too
            Assert.Contains("Main", AllControls(view.Control).OfType<ListView>().SelectMany(l => l.Items.Cast<ListViewItem>()).Select(i => i.Text));
         }
      }

      [Fact]
      public void AGroupAddedAndRenamedInTheEditorReachesTheConfigurationWhenTheHostSavesIt()
      {
         ITaskConfigObject7 tco = NewTaskConfiguration(out int nHandle);
         using (var frame = new Form())
         {
            IEditorView view = OpenEditor(nHandle, tco, frame);
            // The click adds a root node named NewGroup, which the next step renames to Motion.
            ClickAddGroup(view);
            // the cell editor commits the new name into the group's node
            GroupNode(TaskGroupsTable(view), "NewGroup").SetValue(0, "Motion");
            ((IEditor)view).Save(true);

            var saved = (ITaskConfigObject7)ObjectMgr.GetObjectToRead(nHandle, tco.MetaObject.ObjectGuid).Object;
            // The expected order shows the new group stored after the existing IEC-Tasks group.
            Assert.Equal(new[] { "IEC-Tasks", "Motion" }, saved.GetTaskGroups().Select(g => g.Groupname));
         }
      }

      [Fact]
      public void AGroupRenamedToAnotherGroupsNameInAnyCaseIsRefusedWithAnError()
      {
         ITaskConfigObject7 tco = NewTaskConfiguration(out int nHandle);
         using (var frame = new Form())
         {
            IEditorView view = OpenEditor(nHandle, tco, frame);
            ClickAddGroup(view);
            // Errors is static and shared across tests, so it is emptied just before the action
            // whose messages are checked.
            TestMessageService.Errors.Clear();
            // iec-tasks differs from the existing IEC-Tasks only in letter case.
            GroupNode(TaskGroupsTable(view), "NewGroup").SetValue(0, "iec-tasks");
            ((IEditor)view).Save(true);

            Assert.Equal(new[] { "Duplicate group name" }, TestMessageService.Errors);
            var saved = (ITaskConfigObject7)ObjectMgr.GetObjectToRead(nHandle, tco.MetaObject.ObjectGuid).Object;
            // After the refusal, the stored configuration still has the group under its default
            // name NewGroup.
            Assert.Equal(new[] { "IEC-Tasks", "NewGroup" }, saved.GetTaskGroups().Select(g => g.Groupname));
         }
      }

      [Fact]
      public void AStackSizeOfItsOwnIsResetToTheTargetsAndComesBackOnUndo()
      {
         ITaskConfigObject7 tco = NewTaskConfiguration(out int nHandle);
         using (var frame = new Form())
         {
            IEditorView view = OpenEditor(nHandle, tco, frame);
            // the user opens the stack usage page
            Control page = AllControls(view.Control).OfType<PELTELOR.ElreVia.TaskConfigEditor.StackUsage.StackUsageWindow>().Single();
            // The page's parent is its TabPage; selecting that tab and pumping messages brings the
            // page on screen before its controls are used.
            AllControls(view.Control).OfType<TabControl>().Single().SelectedTab = (TabPage)page.Parent;
            Application.DoEvents();

            // the user overrides the target's stack size, confirms the prompt and types the size
            TestMessageService.Answer = PromptResult.Yes;
            // Answer is static, so it stays Yes for any test that runs later in the same process.
            AllControls(page).OfType<CheckBox>().Single().Checked = true;
            // The text box is found by its Name anywhere under the page.
            AllControls(page).Single(c => c.Name == "_tbStackSize").Text = "8192";
            ((IEditor)view).Save(true);
            // The stored configuration now holds 8192 with the override flag set.
            Assert.Equal((8192u, true), SavedStackSize(nHandle, tco));

            // The reset button returns the configuration to the target's stack size, which is
            // stored as size 0 with the flag cleared.
            AllControls(page).OfType<Button>().Single(b => b.Name == "_btnReset").PerformClick();
            ((IEditor)view).Save(true);
            Assert.Equal((0u, false), SavedStackSize(nHandle, tco));

            // Undo takes back the reset, so the next save stores 8192 and true again.
            view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));   // undo
            ((IEditor)view).Save(true);
            Assert.Equal((8192u, true), SavedStackSize(nHandle, tco));
         }
      }

      [Fact]
      public void AStackSizeTypedWithTheDigitGroupingThePageShowsIsTaken()
      {
         CultureInfo culture = CultureInfo.CurrentCulture;
         // With en-US, the comma in "8,193" is the group separator; the finally block restores the
         // previous culture even if an assertion throws.
         CultureInfo.CurrentCulture = new CultureInfo("en-US");
         try
         {
            ITaskConfigObject7 tco = NewTaskConfiguration(out int nHandle);
            using (var frame = new Form())
            {
               IEditorView view = OpenEditor(nHandle, tco, frame);
               Control page = AllControls(view.Control).OfType<PELTELOR.ElreVia.TaskConfigEditor.StackUsage.StackUsageWindow>().Single();
               AllControls(view.Control).OfType<TabControl>().Single().SelectedTab = (TabPage)page.Parent;
               Application.DoEvents();

               TestMessageService.Answer = PromptResult.Yes;
               AllControls(page).OfType<CheckBox>().Single().Checked = true;
               // the user edits the size as the page shows it, keeping its digit grouping
               AllControls(page).Single(c => c.Name == "_tbStackSize").Text = "8,193";
               ((IEditor)view).Save(true);

               // The grouped text "8,193" is stored as the number 8193.
               Assert.Equal((8193u, true), SavedStackSize(nHandle, tco));
            }
         }
         finally
         {
            CultureInfo.CurrentCulture = culture;
         }
      }
   }
}
