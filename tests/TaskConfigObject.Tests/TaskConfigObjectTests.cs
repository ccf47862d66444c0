/*
 * Integration tests for the task configuration: they load its plug-ins into the component manager,
 * build an in-memory project with a mocked device and application, and drive the configuration
 * through the object manager. The static constructor has to run before any helper, because every
 * helper fetches `ObjectMgr` or other system instances it creates. NewApplication registers the
 * caller's DeviceSettings under a fresh device identification, so that project's device reads only
 * the values the test put in. AddTaskConfiguration and AddTask then build the tree parent before
 * child. The helpers are internal static so the editor tests reuse the same setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace TaskConfigObject.Tests
{
   public class TaskConfigObjectTests
   {
      /// <summary>
      /// Type guid given to ComponentManager.CreateInstance; the casts that follow expect the
      /// created instance to be a task configuration (`IObject`, `ITaskConfigObject7`).
      /// </summary>
      private static readonly Guid TaskConfigObjectTypeGuid = new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}");
      /// <summary>
      /// Type guid for the task factory; AddTask casts the created instance to `IObjectFactory`.
      /// </summary>
      private static readonly Guid TaskObjectFactoryTypeGuid = new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}");

      /// <summary>
      /// The name indexer uses List.Find, so an unknown name yields null and, with duplicate names,
      /// the first section added wins.
      /// </summary>
      private sealed class SectionList : List<ITargetSection>, ITargetSectionCollection
      {
         public ITargetSection this[string stName] => Find(s => s.Name == stName);
      }

      /// <summary>The device's target settings as its description sets them: values by path, and its sections.</summary>
      internal sealed class DeviceSettings : ITargetSettings
      {
         /// <summary>
         /// Keys are exact, case-sensitive paths such as @"taskconfiguration\cycletimedefault". The
         /// typed getters cast the stored object, so the stored type must match the getter used; an
         /// int read through GetStringValue throws InvalidCastException.
         /// </summary>
         public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
         public ITargetSectionCollection Sections { get; } = new SectionList();
         /// <summary>
         /// A missing path gives the caller's default. For example,
         /// GetIntValue(@"taskconfiguration\defaulttaskpriority", 0) returns 3 once a test has
         /// stored 3, and 0 otherwise.
         /// </summary>
         public bool GetBoolValue(string stPath, bool bDefault) => Values.TryGetValue(stPath, out object o) ? (bool)o : bDefault;
         public int GetIntValue(string stPath, int nDefault) => Values.TryGetValue(stPath, out object o) ? (int)o : nDefault;
         public string GetStringValue(string stPath, string stDefault) => Values.TryGetValue(stPath, out object o) ? (string)o : stDefault;
         /// <summary>
         /// Every CDATA path reads as empty, whatever Values holds.
         /// </summary>
         public string GetCDATAValue(string stPath) => string.Empty;
      }

      /// <summary>
      /// Set once by the static constructor and shared by every test in both test classes; each
      /// test still works in its own project handle.
      /// </summary>
      internal static readonly IObjectManager ObjectMgr;

      /// <summary>
      /// Runs once, before the class is first used, so all tests share one component manager and
      /// its system instances. The assemblies are loaded by name before CreateSystemInstances is
      /// called.
      /// </summary>
      static TaskConfigObjectTests()
      {
         // the plug-ins the host loads from its plug-in folder
         foreach (string stPlugIn in new[] { "PELTELOR.ElreVia.TaskConfigObject", "PELTELOR.ElreVia.TaskObject", "PELTELOR.ElreVia.TaskEditor", "PELTELOR.ElreVia.UndoManager", "PELTELOR.ElreVia.ProjectCompare", "_3S.ElreVia.TargetSettings", "PELTELOR.ElreVia.ObjectManagerUtilities" })
            System.Reflection.Assembly.Load(stPlugIn);
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      /// <summary>A project with a device of these target settings and an application on it; returns the application.</summary>
      internal static Guid NewApplication(DeviceSettings ts, out int nHandle)
      {
         // Each call loads a new empty project from a minimal XML stream, so tests never share
         // objects; the returned handle addresses that project in every later call.
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         TestProjectManager.PrimaryHandle = nHandle;
         // The fresh Id makes each identification distinct, so the settings registered below
         // belong to this device only, even when the same DeviceSettings instance is passed twice.
         IDeviceIdentification id = Mock.Of<IDeviceIdentification>(i => i.Type == 4096 && i.Id == Guid.NewGuid().ToString() && i.Version == "3.5.16.0");
         ((TargetSettingsList)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>().Settings).Add(id, ts);
         // The device goes at the project root (parent Guid.Empty) and the application below it;
         // the task configuration later reads its device's settings through this chain.
         Guid device = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(d => d.DeviceIdentification == id), "PLC", -1);
         return ObjectMgr.AddObject(nHandle, device, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "Application", -1);
      }

      /// <summary>Adds the task configuration below the application, as the host creates it by its type guid.</summary>
      internal static ITaskConfigObject7 AddTaskConfiguration(int nHandle, Guid application)
      {
         // The instance passed in is not returned; the object is read back from the object manager
         // after it has been added.
         IObject tco = (IObject)ComponentManager.Singleton.CreateInstance(TaskConfigObjectTypeGuid);
         Guid guid = ObjectMgr.AddObject(nHandle, application, Guid.NewGuid(), tco, "Task Configuration", -1);
         return (ITaskConfigObject7)ObjectMgr.GetObjectToRead(nHandle, guid).Object;
      }

      /// <summary>Adds a task as the host's add-object command does: the factory accepts the parent, creates, is told.</summary>
      internal static void AddTask(int nHandle, ITaskConfigObject7 tco, string stName)
      {
         // Follows the add-object order: check that the parent is accepted, create, add under the
         // configuration's guid, then call ObjectCreated with the guid that now exists in the
         // project.
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TaskObjectFactoryTypeGuid);
         Assert.True(factory.AcceptsParentObject(tco));
         Guid task = ObjectMgr.AddObject(nHandle, tco.MetaObject.ObjectGuid, Guid.NewGuid(), factory.Create(), stName, -1);
         factory.ObjectCreated(nHandle, task);
      }

      /// <summary>
      /// Only two device values are set; the test expects the rest (kind, interval unit, task
      /// group) to come from the configuration itself.
      /// </summary>
      [Fact]
      public void TasksAddedToTheConfigurationTakeTheDevicesDefaultsUntilEachKindIsFull()
      {
         var ts = new DeviceSettings();
         ts.Values[@"taskconfiguration\cycletimedefault"] = "t#10ms";
         ts.Values[@"taskconfiguration\defaulttaskpriority"] = 3;
         Guid application = NewApplication(ts, out int nHandle);
         ITaskConfigObject7 tco = AddTaskConfiguration(nHandle, application);

         AddTask(nHandle, tco, "Main");
         AddTask(nHandle, tco, "Background");   // the device allows one cyclic task: the next is freewheeling

         // Tasks lists "Background" before "Main" even though Main was added first, which is why
         // Main is read at index 1.
         Assert.Equal(new[] { "Background", "Main" }, tco.Tasks.Select(t => t.Name));
         ITaskObject main = tco.Tasks[1];
         Assert.Equal(KindOfTask.Cyclic, main.KindOf);
         Assert.Equal("t#10ms", main.Interval);
         // The unit "ms" is expected to follow from the default interval "t#10ms".
         Assert.Equal("ms", main.IntervalUnit);
         // The device stores the priority as the int 3; the task exposes it as the string "3".
         Assert.Equal("3", main.Priority);
         Assert.Equal(KindOfTask.Freewheeling, tco.Tasks[0].KindOf);
         // No group was created by the test, yet one group, "IEC-Tasks", is expected.
         Assert.Equal(new[] { "IEC-Tasks" }, tco.GetTaskGroups().Select(g => g.Groupname));
      }

      /// <summary>
      /// Checks the name rules through the configuration's checker, with the device's runtime
      /// version deciding the length limit.
      /// </summary>
      [Fact]
      public void TaskNamesMustBeIdentifiersOtherThanSystemOrPoolAndNoLongerThanTheRuntimeAllows()
      {
         var ts = new DeviceSettings();
         ts.Values[@"runtime_identification\version"] = "3.5.9.0";
         Guid application = NewApplication(ts, out int nHandle);
         var checker = (ITaskChecker6)AddTaskConfiguration(nHandle, application).Checker;

         Assert.True(checker.CheckTaskName("Main", out string stMessage));
         // Lower-case "pool" is rejected, so the reserved-name check does not depend on case.
         Assert.False(checker.CheckTaskName("pool", out stMessage));
         Assert.Equal("ErrTaskNameNotAllowed", stMessage);
         Assert.False(checker.CheckTaskName("1st", out stMessage));
         Assert.Equal("ErrIdentifierExpected", stMessage);
         Assert.False(checker.CheckTaskName("Task_with_20_chars__", out stMessage));
         Assert.Equal("TaskNameTooLong", stMessage);

         // runtimes from 3.5.10.0 take longer names
         ts.Values[@"runtime_identification\version"] = "3.5.10.0";
         // ts is the same instance as before, now changed, and is registered again under a new
         // identification; a new project and configuration read the newer version.
         Guid application2 = NewApplication(ts, out int nHandle2);
         Assert.True(((ITaskChecker6)AddTaskConfiguration(nHandle2, application2).Checker).CheckTaskName("Task_with_20_chars__", out stMessage));
      }

      /// <summary>
      /// Every change goes through GetObjectToModify and then SetObject, each time on a fresh
      /// modify handle.
      /// </summary>
      [Fact]
      public void TheTaskManagerGetsTheApplicationsStackSizeOnlyWhereTheConfigurationSetsItsOwn()
      {
         Guid application = NewApplication(new DeviceSettings(), out int nHandle);
         Guid tcoGuid = AddTaskConfiguration(nHandle, application).MetaObject.ObjectGuid;
         Guid other = NewApplication(new DeviceSettings(), out int nOtherHandle);
         var provider = ComponentManager.Singleton.GetSystemInstance<ITaskStackSizeProvider>();

         IMetaObject mo = ObjectMgr.GetObjectToModify(nHandle, tcoGuid);
         ((ITaskConfigObject8)mo.Object).StackSize = 4096;
         ObjectMgr.SetObject(mo, true, null);
         // With StackSize set but UseConfigurableStackSize still false, the provider reports 0.
         Assert.Equal(0u, provider.GetOverriddenStackSize(nHandle, application));

         mo = ObjectMgr.GetObjectToModify(nHandle, tcoGuid);
         ((ITaskConfigObject8)mo.Object).UseConfigurableStackSize = true;
         ObjectMgr.SetObject(mo, true, null);
         // Once both are set, the provider reports 4096 for this application, while another
         // project's application with no configuration still reports 0.
         Assert.Equal(4096u, provider.GetOverriddenStackSize(nHandle, application));
         Assert.Equal(0u, provider.GetOverriddenStackSize(nOtherHandle, other));
      }

      /// <summary>
      /// Target starts with the default "IEC-Tasks" group and the event "IRQ1"; source lives in no
      /// project.
      /// </summary>
      [Fact]
      public void AConfigurationMergedIntoAnotherAddsTheGroupsAndExternalEventsTheTargetLacks()
      {
         Guid application = NewApplication(new DeviceSettings(), out int nHandle);
         ITaskConfigObject7 target = AddTaskConfiguration(nHandle, application);
         ((ITaskConfigObject5)target).AddExternalEvent("IRQ1");

         // a configuration from elsewhere (another project's, an import)
         var source = (ITaskConfigObject7)ComponentManager.Singleton.CreateInstance(TaskConfigObjectTypeGuid);
         ITaskGroup motion = source.CreateTaskGroup();
         motion.Groupname = "Motion";
         ITaskGroup iec = source.CreateTaskGroup();
         iec.Groupname = "iec-tasks";
         source.SetTaskGroups(new[] { motion, iec });
         ((ITaskConfigObject5)source).AddExternalEvent(" irq1 ");
         ((ITaskConfigObject5)source).AddExternalEvent("irq2");

         IObjectMerger merger = ((IMergeableObject)target).CreateMerger(source);
         ((IObjectManager4)ObjectMgr).MergeObject(merger, source, nHandle, target.MetaObject.ObjectGuid);

         var merged = (ITaskConfigObject7)ObjectMgr.GetObjectToRead(nHandle, target.MetaObject.ObjectGuid).Object;
         // "iec-tasks" matches the existing "IEC-Tasks" regardless of case and keeps the target's
         // spelling, so only "Motion" is added.
         Assert.Equal(new[] { "IEC-Tasks", "Motion" }, merged.GetTaskGroups().Select(g => g.Groupname));
         // " irq1 " is expected to match "IRQ1" after trimming and case folding, and "irq2" is
         // added as "IRQ2".
         Assert.Equal(new[] { "IRQ1", "IRQ2" }, ((ITaskConfigObject5)merged).ExternalEvents);
      }
   }
}
