// Test helper: the host services that the project language-model provider's dependency bag requires (the IDE
// host is not rebuilt). The project manager and the language-model manager do work; the other members are not
// reached by the tests.
using System;
using System.Collections.Generic;
using System.IO;
using ELREVIA.ProjectFormat;
using ELREVIA.ProjectFormat.SideCar;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ProjectFormat.Tests
{
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine10
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread and returns its result, whatever bAsync
      /// says. A test therefore sees any primary-thread work finish before the call returns, and an
      /// exception from the delegate comes back wrapped by DynamicInvoke.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Declared with no add or remove body, so handlers are stored, but nothing in this class
      /// ever raises Exiting or UIReady.
      /// </summary>
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;
   }

   /// <summary>The host's projects: the tests set the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static, so every TestProjectManager instance shares the same project. A test assigns it
      /// before it runs the code under test, and it stays set for later tests in the same process
      /// until one of them overwrites it.
      /// </summary>
      public static IProject Primary;
      public IProject PrimaryProject => Primary;
      /// <summary>
      /// A fresh array on each read: empty while Primary is null, otherwise one element. The list
      /// never holds more than that single project.
      /// </summary>
      public IProject[] Projects => Primary == null ? new IProject[0] : new[] { Primary };
      /// <summary>
      /// Answers Primary only when its handle matches. For example, with Primary.Handle 1, a
      /// request for 1 returns Primary, a request for 2 returns null, and any request returns null
      /// while Primary is unset.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Primary != null && Primary.Handle == nProjectHandle ? Primary : null;
      /// <summary>
      /// These three events are kept as fields but never raised, so code that waits for a project
      /// switch gets no call.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched, AfterPrimaryProjectSwitched;
   }

   /// <summary>The compiler's language model: the providers put in are recorded.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager22
   {
      /// <summary>
      /// Explicit implementations with empty add and remove bodies, so subscriptions are accepted
      /// and dropped, and these signature events never fire.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      /// <summary>
      /// The members that throw NotSupportedException make any unexpected use fail at once with a
      /// clear exception, instead of handing back a half-working object.
      /// </summary>
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      /// <summary>
      /// Static and shared by every instance, so a test can read what the provider registered
      /// without holding the manager the host created. Entries are added in call order, duplicates
      /// are kept, and nothing here clears the list, so earlier tests in the same process leave
      /// their entries behind.
      /// </summary>
      public static readonly List<ILanguageModelProvider> Put = new List<ILanguageModelProvider>();
      /// <summary>
      /// Records the provider and ignores bUpdate, so a first put and an update look the same in
      /// Put.
      /// </summary>
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => Put.Add(provider);
      /// <summary>
      /// The remove, save and clear calls do nothing, so a model that was put stays in Put.
      /// </summary>
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void SaveToProject(int nProjectHandle) { }
      public void ClearAll(bool bClearReferenceContexts) { }
      public void RemoveLanguageModelOfProject(string stProjectId) { }
      /// <summary>
      /// No object is ever excluded from the build, so callers take their normal path for every
      /// object.
      /// </summary>
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      /// <summary>
      /// Null here, and the empty arrays for LibraryContexts and AllPreCompileContexts below, tell
      /// callers that no reference or library context exists, without throwing.
      /// </summary>
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public ISignature6 GetSignatureForPrecompileID(int nPrecompileId) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      public ICompileContext GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      public Guid GetApplicationGuidByName(string stApplicationName) => throw new NotSupportedException();
      public string GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }
      /// <summary>
      /// No libraries are ever waiting to load, so a caller that waits for the queue to drain
      /// continues at once.
      /// </summary>
      public int PendingLibrariesInLoadQueue => 0;
      public ITypeInfo TypeInfo => throw new NotSupportedException();
      public IPreCompileContext[] LibraryContexts => new IPreCompileContext[0];
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) => throw new NotSupportedException();
      public IVariable[] GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => new IPreCompileContext[0];
      public void ForceRebuildAll(Guid guidApplication) { }
      public void ClearDownloadContext(Guid guidApplication) { }
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => false;
      public event EventHandler AfterClearAll { add { } remove { } }
      public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      /// <summary>
      /// Null for every project id, so callers see no library context for any project.
      /// </summary>
      public IPreCompileContext GetLibraryPrecompileContext(string stProjectId) => null;
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      /// <summary>
      /// The archive-loading members throw, so loading a library context from an archive is not
      /// available through this manager.
      /// </summary>
      public void EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream stream, Guid archiveReaderTypeGuid, string stProjectId, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(PELTELOR.ElreVia.Core.Objects.IArchiveReader2 reader, string stProjectId, PELTELOR.ElreVia.Core.Objects.ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager7
   {
      /// <summary>
      /// Answers true for any version, so every check for a minimum compiler version passes and the
      /// newest code path is taken.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      /// <summary>
      /// Throws, so code that asks which compiler version a project should use fails at once.
      /// </summary>
      public Version CompilerVersionToUse(int nProjectHandle) => throw new NotSupportedException();
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      public string MapFromInternalToOEMTextSave(Version version) => throw new NotSupportedException();
   }

   /// <summary>
   /// Every service getter throws, so any attempt to reach a caching, compile or other
   /// language-model service through this provider fails immediately.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider2
   {
      public ILMCachingService CachingService => throw new NotSupportedException();
      public ILMDownloadedApplicationService DownloadedApplicationService => throw new NotSupportedException();
      public ILMCreatorService CreatorService => throw new NotSupportedException();
      public ILMPreCompileService PreCompileService => throw new NotSupportedException();
      public ILMCompileService CompileService => throw new NotSupportedException();
      public ILMLanguageModelProviderService LanguageModelProviderService => throw new NotSupportedException();
      public ILMPreCompileSmartCodingService PreCompileSmartCodingService => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Static, shared by every instance, and never cleared here. Errors and warnings both land in
      /// it as plain message text; keys and arguments are dropped, so a test cannot tell an error
      /// from a warning.
      /// </summary>
      public static readonly List<string> Warnings = new List<string>();
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Warnings.Add(stMessage);
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warnings.Add(stMessage);
      /// <summary>
      /// Information messages are discarded, not recorded.
      /// </summary>
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Every prompt overload returns defaultResult at once, so the code under test continues as
      /// if the user had accepted the offered default.
      /// </summary>
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// The selection is set to null, so a caller that indexes into it without a null check would
      /// throw.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   [SystemInterface("ELREVIA.ProjectFormat.SideCar.IProjectSideCarService")]
   public class TestSideCarService : IProjectSideCarService
   {
      public Uri GetLocation(int nProjectHandle) => throw new NotSupportedException();
      public bool SetLocation(int nProjectHandle, Uri projectLocation, IStorage storage) => throw new NotSupportedException();
      public bool ExistsBase(int nProjectHandle) => throw new NotSupportedException();
      public IEnumerable<string> GetEntries(int nProjectHandle) => throw new NotSupportedException();
      public bool ExistsEntry(int nProjectHandle, string name) => throw new NotSupportedException();
      public Stream OpenEntryForRead(int nProjectHandle, string name) => throw new NotSupportedException();
      public ITransactionalStream OpenEntryForWrite(int nProjectHandle, string name) => throw new NotSupportedException();
      public void DeleteEntry(int nProjectHandle, string name) => throw new NotSupportedException();
      public void CopyEntry(int nProjectHandle, string srcName, string destName, bool overwrite) => throw new NotSupportedException();
      public ISideCarEntry GetEntry(int nProjectHandle, string name) => throw new NotSupportedException();
      /// <summary>
      /// Also throws, so even lookups that need no project handle are unavailable.
      /// </summary>
      public ISideCarEntry GetEntryWithoutHandle(Uri projectLocation, string name, IStorage storage) => throw new NotSupportedException();
   }
}
