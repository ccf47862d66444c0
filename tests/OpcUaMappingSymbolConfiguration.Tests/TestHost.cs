/*
 * Supplies the host services that the symbol configuration tests need. Each class carries a
 * SystemInterface attribute with the full name of the host interface it implements. Most members
 * return null, false, an empty array or the caller's default, or do nothing, so code using them
 * sees a host with no messages, no undo history and no online device. State lives in static
 * fields: TestProjectManager.Primary is set by a test and returned for every project query,
 * TestMessageService.Errors gathers error texts, and TestSandboxService.Folder is a temporary path
 * for each run. Undo, redo and every archive method throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ELREVIA.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace OpcUaMappingSymbolConfiguration.Tests
{
   /// <summary>The host engine (its projects are the TestProjectManager).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine5")]
   public class TestEngine : IEngine5, IEngine10
   {
      /// <summary>
      /// Frame, MessageService, ResourceManager and OEMCustomization are all null.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
      /// <summary>
      /// Runs the delegate on the calling thread whatever bAsync says, and returns its result. An
      /// exception thrown by the delegate comes back wrapped in TargetInvocationException by
      /// DynamicInvoke.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
   }

   /// <summary>The host's projects: the primary project is the one a test sets.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static, so the value a test sets reaches any instance of this class. It stays null until a
      /// test sets it, and then the queries below return null or an array holding null.
      /// </summary>
      public static IProject Primary;
      public IProject PrimaryProject => Primary;
      public IProject[] Projects => new[] { Primary };
      /// <summary>
      /// Any handle maps to the primary project.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Primary;
      /// <summary>
      /// Project switch events are never raised, because only this class could raise them.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IUndoManager")]
   public class TestUndoManager : IUndoManager
   {
      /// <summary>
      /// Reports no recording, no history and a clean state. Added actions and compound actions are
      /// dropped.
      /// </summary>
      public bool Recording => false;
      public void Clear() { }
      public bool CanUndo => false;
      public bool CanRedo => false;
      public string NextUndoAction => null;
      public string NextRedoAction => null;
      public string[] UndoActions => new string[0];
      public string[] RedoActions => new string[0];
      /// <summary>
      /// Throws NotSupportedException, in line with CanUndo and CanRedo being false.
      /// </summary>
      public object Undo() => throw new NotSupportedException();
      public object Redo() => throw new NotSupportedException();
      public void BeginCompoundAction(string stDescription) { }
      public void EndCompoundAction() { }
      public bool InCompoundAction => false;
      public bool InUndo => false;
      public bool InRedo => false;
      public void AddAction(IUndoableAction action) { }
      public void SetSavePoint() { }
      public bool Dirty => false;
      public event UndoEventHandler ActionPerformed;
      public event UndoEventHandler ActionUndone;
      public event UndoEventHandler ActionRedone;
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageStorage2")]
   public class TestMessageStorage : IMessageStorage2
   {
      /// <summary>
      /// No category exists, and added or cleared messages are dropped.
      /// </summary>
      public IMessageCategory[] Categories => new IMessageCategory[0];
      public void AddMessage(IMessageCategory category, IMessage message) { }
      public void ClearMessages(IMessageCategory category) { }
      public event MessageCategoryEventHandler CategoryAdded;
      public event EventHandler<MessageCategoryEventArgs> CategoryRemoved;
      public event MessageEventHandler MessageAdded;
      public event MessageCategoryEventHandler MessagesCleared;
      public event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager12")]
   public class TestLanguageModelManager : ILanguageModelManager12
   {
      /// <summary>
      /// No reference compile context is ever available.
      /// </summary>
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
   }

   /// <summary>The compile events that the mapping editor plug-in (626) hooks.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManagerCompileEvents")]
   public class TestLanguageModelManagerCompileEvents : TestLanguageModelManager, ILanguageModelManagerCompileEvents
   {
      /// <summary>
      /// Both accessors are empty, so handlers attached to these compile events are dropped and
      /// never called.
      /// </summary>
      public event CompileEventHandler AfterGenerateCode { add { } remove { } }
      public event CompileEventHandler BeforeGenerateCompiledCode { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager
   {
      /// <summary>
      /// Login, logout and state events drop their handlers, so they are never called.
      /// </summary>
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } } public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } } public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } } public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } } public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      /// <summary>
      /// No online device is ever returned.
      /// </summary>
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
   }

   /// <summary>The host's message service: errors are collected for the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Static, so errors from every instance and every test gather in one list.
      /// </summary>
      public static readonly List<string> Errors = new List<string>();
      /// <summary>
      /// Keeps only the message text; the key and the arguments are dropped.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Errors.Add(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Every prompt overload shows nothing and returns the given default. The overload with items
      /// sets selection to null.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The sandbox: the common application data folder is a folder of the test run.</summary>
   [SystemInterface("ELREVIA.Engine.ISandboxService")]
   public class TestSandboxService : ISandboxService
   {
      /// <summary>
      /// A new GUID per run names the folder. The folder is not created here.
      /// </summary>
      public static readonly string Folder = Path.Combine(Path.GetTempPath(), "OpcUaMappingSandbox" + Guid.NewGuid().ToString("N"));
      public string CommonAppDataPath => Folder;
      /// <summary>
      /// Reports that the host is not running as a sandbox.
      /// </summary>
      public bool IsSandbox => false;
   }

   /// <summary>The host's binary archive writer (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestArchiveWriter : PELTELOR.ElreVia.Core.Objects.IArchiveWriter
   {
      /// <summary>
      /// Every archive method throws NotSupportedException.
      /// </summary>
      public void Initialize(string stFileName, Encoding encoding) => throw new NotSupportedException();
      public void Initialize(Stream stream, Encoding encoding) => throw new NotSupportedException();
      public void Save(PELTELOR.ElreVia.Core.Objects.IArchivable rootObject) => throw new NotSupportedException();
   }
}
