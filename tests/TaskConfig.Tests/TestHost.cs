/*
 * Supplies the host services and object types that the plug-ins under test ask for, registered
 * under the host's interface names through SystemInterface or marked with TypeGuid. The engine and
 * message service answer with nulls, false or the given default, so nothing waits on a user, and
 * the primary-thread call runs the delegate directly. The sandbox and archive writer only need to
 * be found, and the archive writer throws if it is used. TestTask keeps its settings and POU calls
 * in memory so that tests can read them back.
 */
using System;
using System.Collections;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace TaskConfig.Tests
{
   /// <summary>The host engine, without a main window or customization.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine10, IOEMCustomization
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      /// <summary>
      /// Returns itself, so customization queries land on HasValue and GetValue, which report no
      /// value for any section or key.
      /// </summary>
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread, whether or not bAsync asks for an
      /// asynchronous call, and returns its result.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public void UpdateLanguageModel(int nProjectHandle) { }
      public void UpdateLanguageModel(int nProjectHandle, Guid guidObject) { }
      /// <summary>
      /// Declared to satisfy the interface, but neither event is ever raised.
      /// </summary>
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
   }

   /// <summary>The host's message service.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Every prompt answers with the caller's default result, so the code under test takes its
      /// default branch.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Reports no selection: selection is null, not an array of false values.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The sandbox (not used by these jobs).</summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ELREVIA.Engine.ISandboxService
   {
      /// <summary>
      /// Points common application data at the temp folder.
      /// </summary>
      public string CommonAppDataPath => System.IO.Path.GetTempPath();
      public bool IsSandbox => false;
   }

   /// <summary>The host's binary archive writer (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestArchiveWriter : IArchiveWriter
   {
      /// <summary>
      /// Any use fails with NotSupportedException, so a test that saves an archive fails loudly.
      /// </summary>
      public void Initialize(string stFileName, System.Text.Encoding encoding) => throw new NotSupportedException();
      public void Initialize(System.IO.Stream stream, System.Text.Encoding encoding) => throw new NotSupportedException();
      public void Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   /// <summary>A task configuration object (in place of part 098's), without target task info.</summary>
   [TypeGuid("{5f3c0a3e-9e41-4c55-8d7b-38b2a0c97a01}")]
   public class TestTaskConfig : ITaskConfigObject2
   {
      public void HandleRenamed() { }
      public Guid Namespace => Guid.Empty;
      public string GetLanguageModel() => null;
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
      public IMetaObject MetaObject { get; set; }
      public IUniqueIdGenerator UniqueIdGenerator => null;
      public ITaskChecker Checker => null;
      public ISystemEvent CreateSystemEvent() => null;
      /// <summary>
      /// Both target-task-info accessors return null, as do SystemEvents and Tasks, so callers get
      /// nothing to iterate.
      /// </summary>
      public TargetTaskInfo GetTargetTaskInfo() => null;
      public ITargetTaskInfo GetITargetTaskInfo() => null;
      public ISystemEventList SystemEvents => null;
      public ITaskObject[] Tasks => null;
   }

   /// <summary>A task object (in place of part 133's): its settings and its POU calls.</summary>
   [TypeGuid("{5f3c0a3e-9e41-4c55-8d7b-38b2a0c97a02}")]
   public class TestTask : ITaskObject
   {
      public void HandleRenamed() { }
      public Guid Namespace => Guid.Empty;
      /// <summary>
      /// A typed list over ArrayList: the IPouObject overloads forward to the untyped base, and the
      /// indexer hides the base indexer so it can cast on read.
      /// </summary>
      private sealed class PouList : ArrayList, IPouObjectList
      {
         public int Add(IPouObject pou) => base.Add(pou);
         public void Insert(int nIndex, IPouObject pou) => base.Insert(nIndex, pou);
         public void Remove(IPouObject pou) => base.Remove(pou);
         public new IPouObject this[int nIndex] { get => (IPouObject)base[nIndex]; set => base[nIndex] = value; }
      }

      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
      public IMetaObject MetaObject { get; set; }
      public IUniqueIdGenerator UniqueIdGenerator => null;
      /// <summary>
      /// Read through MetaObject, so it fails with NullReferenceException while MetaObject is
      /// unset.
      /// </summary>
      public string Name => MetaObject.Name;
      /// <summary>
      /// Settable so that whoever creates the task can fill in its kind, priority, interval and
      /// unit; the test reads back Cyclic, "0", "50" and "ms".
      /// </summary>
      public KindOfTask KindOf { get; set; }
      public Guid EventPOUGuid => Guid.Empty;
      public string Priority { get; set; }
      public string Interval { get; set; }
      public string IntervalUnit { get; set; }
      public IWatchdog Watchdog => null;
      public string Event { get; set; }
      public string ExternalEvent { get; set; }
      /// <summary>
      /// Created once per task and never replaced; callers add and remove calls on this list.
      /// </summary>
      public IPouObjectList POUs { get; } = new PouList();
      /// <summary>
      /// Returns a Moq object whose Name is the given name, so the POU names a test reads come
      /// straight from the argument.
      /// </summary>
      public IPouObject CreatePOU(string stPOUName) => Mock.Of<IPouObject>(p => p.Name == stPOUName);
      public IParamInstanceList CustomParameters => null;
      public IParamInstanceList EventParameters => null;
      public IParamInstanceList IntervalParameters => null;
      public IParamInstanceList ExternalEventParameters => null;
      public IParamInstanceList FreewheelingParameters => null;
   }
}
