/*
 * Tests the script side of a trace. A trace is created in a project loaded from minimal XML, under
 * an application or device parent. The trace extender, created from its type guid, then turns a
 * mocked script object holding the project handle and trace guid into a ScriptTraceObject. Each
 * property set from the script side is checked by reading the trace back through the object
 * manager, which shows it reached the project's trace record. TestScriptEngine is registered as
 * the system script engine; it returns types unchanged and builds dictionaries, lists and tuples
 * from ordinary collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptDriverTraceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.TraceObject;
using Xunit;
using Trace = PELTELOR.ElreVia.TraceObject.TraceObject;

namespace TraceObject.Tests
{
   /// <summary>The script engine of the program that runs the scripts: it prepares nothing for these tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.ScriptEngine.IScriptEngine")]
   public class TestScriptEngine : IScriptEngine
   {
      public void Execute(string stScript) => throw new NotSupportedException();
      public bool TracingEnabledByDefault { get; set; }
      public IScriptExecutor CreateScriptExecutor() => throw new NotSupportedException();
      /// <summary>
      /// Returns the type exactly as passed.
      /// </summary>
      public object PrepareType(Type classOrEnum) => classOrEnum;
      public IExtendedObject<T> CreateExtendedObject<T>(T baseObject) where T : IBaseObject<T> => throw new NotSupportedException();
      public IDictionary<object, object> CreatePythonDictionary() => new Dictionary<object, object>();
      public IList<object> CreatePythonList() => new List<object>();
      /// <summary>
      /// The params overload returns the argument array itself, while the IEnumerable overload
      /// copies into a new array.
      /// </summary>
      public IList<object> CreatePythonTuple(params object[] contents) => contents;
      public IList<object> CreatePythonTuple(IEnumerable<object> contents) => contents.ToArray();
   }

   public class ScriptDriverTraceTests
   {
      private static readonly Guid TraceObjectFactoryTypeGuid = new Guid("{8AAB342B-2B2B-47c1-8735-10E4CF3C6D8E}");
      private static readonly Guid TraceObjectExtenderTypeGuid = new Guid("{0DC47D0C-B8AD-477E-B7E2-40283574480E}");

      static ScriptDriverTraceTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ScriptDriverTraceTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>A project with a trace that the host's factory created below the parent (an application or a device).</summary>
      private static (IObjectManager ObjectMgr, int Project, Guid Trace) CreateTrace(IObject parent)
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid gdParent = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), parent, "Parent", -1);
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TraceObjectFactoryTypeGuid);
         Assert.NotNull(factory.WizardPage);
         // The trace is created with no arguments, as a batch would create it.
         Guid gdTrace = objectMgr.AddObject(nProject, gdParent, Guid.NewGuid(), factory.Create(new string[0]), "SpeedTrace", -1);
         // ObjectCreated comes after AddObject, once the trace has its guid in the project.
         factory.ObjectCreated(nProject, gdTrace);
         return (objectMgr, nProject, gdTrace);
      }

      /// <summary>The script's trace: the extension the component manager's extender gives the script object of the trace.</summary>
      private static ScriptTraceObject ScriptTrace(int nProject, Guid gdTrace)
      {
         // The extender must list IScriptObject among its extendable types before it is asked for
         // extensions.
         var extender = (IObjectExtender)ComponentManager.Singleton.CreateInstance(TraceObjectExtenderTypeGuid);
         Assert.Contains(typeof(IScriptObject), extender.ExtendableTypes);
         // With DefaultValue.Mock, members that are not set up return further mocks instead of
         // null. Only handle and guid are fixed: they carry the project handle and trace guid into
         // the script trace.
         var scriptObject = new Mock<IScriptObject> { DefaultValue = DefaultValue.Mock };
         scriptObject.Setup(o => o.handle).Returns(nProject);
         scriptObject.Setup(o => o.guid).Returns(gdTrace);
         // A LINQ to Mocks expression: an extended object whose BaseObject is the script object
         // mock above.
         var extended = Mock.Of<IExtendedObject<IScriptObject>>(e => e.BaseObject == scriptObject.Object);
         // The extender must give exactly one extension, and it must be a ScriptTraceObject.
         return Assert.IsType<ScriptTraceObject>(Assert.Single(extender.GetExtensions(extended)));
      }

      // A script asks for its trace object and sets the task and the record condition: both reach
      // the trace in the project.
      [Fact]
      public void AScriptSetsTheTaskAndRecordConditionOfItsTrace()
      {
         var (objectMgr, nProject, gdTrace) = CreateTrace(Mock.Of<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>());
         ScriptTraceObject trace = ScriptTrace(nProject, gdTrace);

         trace.task_name = "FastTask";
         trace.record_condition = "PLC_PRG.bRecord";

         // Read back through the object manager. The cast to ITraceRecord7 gives access to
         // RecordCondition.
         var record = (ITraceRecord7)((Trace)objectMgr.GetObjectToRead(nProject, gdTrace).Object).Record;
         Assert.Equal("FastTask", record.stTaskName);
         Assert.Equal("PLC_PRG.bRecord", record.RecordCondition);
         // The getter returns the task name that was stored.
         Assert.Equal("FastTask", trace.task_name);
      }

      // Switching the trigger on and off from a script changes only the trigger bit of the flags.
      [Fact]
      public void TheTriggerSwitchKeepsTheOtherTriggerFlags()
      {
         var (objectMgr, nProject, gdTrace) = CreateTrace(Mock.Of<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>());
         // GetObjectToModify, change, then SetObject: POSTPONED is written into the project before
         // the script trace is made.
         IMetaObject mo = objectMgr.GetObjectToModify(nProject, gdTrace);
         ((Trace)mo.Object).Record.tfTriggerFlags = TriggerFlags.POSTPONED;
         objectMgr.SetObject(mo, true, null);
         ScriptTraceObject trace = ScriptTrace(nProject, gdTrace);

         trace.trigger_enabled = true;
         // true adds TF_Trigger to the flags and keeps POSTPONED. false below clears only that
         // bit.
         Assert.Equal(TriggerFlags.POSTPONED | TriggerFlags.TF_Trigger, ((Trace)objectMgr.GetObjectToRead(nProject, gdTrace).Object).Record.tfTriggerFlags);
         trace.trigger_enabled = false;
         Assert.Equal(TriggerFlags.POSTPONED, ((Trace)objectMgr.GetObjectToRead(nProject, gdTrace).Object).Record.tfTriggerFlags);
         Assert.False(trace.trigger_enabled);
      }

      // A device trace has no task or record name of its own: a script that sets one is refused.
      [Fact]
      public void AScriptCannotNameTheTaskOfADeviceTrace()
      {
         // Same setup with a mocked device object as the parent.
         var (objectMgr, nProject, gdTrace) = CreateTrace(Mock.Of<PELTELOR.ElreVia.DeviceObject.IDeviceObject>());
         ScriptTraceObject trace = ScriptTrace(nProject, gdTrace);

         Assert.Throws<InvalidOperationException>(() => trace.task_name = "FastTask");
         // The refused set leaves the record's task name unchanged.
         Assert.NotEqual("FastTask", ((Trace)objectMgr.GetObjectToRead(nProject, gdTrace).Object).Record.stTaskName);
      }
   }
}
