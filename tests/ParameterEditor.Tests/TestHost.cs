/*
 * Supplies host services for the parameter editor tests: each class implements engine interfaces
 * and answers with fixed, mostly empty values or throws NotSupportedException. Shared state sits
 * in static fields (the error list, the sandbox folder, the compiler version, the pre-compile
 * utilities, the primary project and the pre-compile context), so every instance of a class sees
 * the same values. A test must assign the settable ones before the code under test reads them.
 * Every event here has empty accessors, so subscriptions are dropped and no handler registered
 * with these services ever runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ELREVIA.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using Moq;

namespace ParameterEditor.Tests
{
   /// <summary>The host engine: no frame and no message service; its projects are the test's project manager.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine5, IEngine10
   {
      /// <summary>
      /// Frame, message service, resource manager and OEM customization are all null, so code that
      /// reads them from the engine must handle null or fail here with a NullReferenceException.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread, whatever bAsync says, and returns its
      /// result. Because it goes through DynamicInvoke, an exception thrown by the delegate reaches
      /// the caller wrapped in a TargetInvocationException, and args must match the delegate's
      /// parameters in count and type.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Both accessors are empty, so subscribers are dropped and neither Exiting nor UIReady ever
      /// reaches a handler.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   /// <summary>The host's message service: errors are collected for the tests.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      /// <summary>
      /// Static, so every instance and every test in the process append to the same list. Only the
      /// message text is kept; the key and arguments are discarded, and nothing in this class
      /// removes entries.
      /// </summary>
      public static readonly List<string> Errors = new List<string>();
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Errors.Add(stMessage);
      /// <summary>
      /// Warnings and information messages are dropped, so only Error calls leave a trace a test
      /// can check.
      /// </summary>
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      /// <summary>
      /// Every prompt overload answers with the caller's default result without asking, so the code
      /// under test follows its default branch. The list overload sets selection to null, so
      /// callers reading it get null rather than an array.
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
      /// Computed once, when the type is first used: the system temp path plus "PETests" and a guid
      /// in "N" format (32 hex digits, no hyphens), so each test process gets its own folder name.
      /// The path is only built here, not created on disk.
      /// </summary>
      public static readonly string Folder = Path.Combine(Path.GetTempPath(), "PETests" + Guid.NewGuid().ToString("N"));
      public string CommonAppDataPath => Folder;
      /// <summary>
      /// Reports a non-sandboxed environment even though CommonAppDataPath points at the temporary
      /// folder.
      /// </summary>
      public bool IsSandbox => false;
   }

   /// <summary>The host's binary archive writer and reader, by the type guids the plug-in asks for (not used by these jobs).</summary>
   [TypeGuid("{0ac4fa61-b0f0-45ad-ac61-149faa314427}"), SystemInterface("PELTELOR.ElreVia.Core.Objects.IArchiveWriter")]
   public class TestBinaryArchiveWriter : IArchiveWriter
   {
      /// <summary>
      /// Every member of this writer and of the reader below throws NotSupportedException, so any
      /// path that tries to save or load a binary archive fails immediately instead of touching a
      /// file or stream.
      /// </summary>
      public void Initialize(string stFileName, System.Text.Encoding encoding) => throw new NotSupportedException();
      public void Initialize(Stream stream, System.Text.Encoding encoding) => throw new NotSupportedException();
      public void Save(IArchivable rootObject) => throw new NotSupportedException();
   }

   /// <summary>
   /// Carries only a TypeGuid attribute, with no SystemInterface attribute beside it as the writer
   /// has.
   /// </summary>
   [TypeGuid("{786c81e3-e4af-43b8-a8e3-c458229c1e85}")]
   public class TestBinaryArchiveReader : IArchiveReader
   {
      public void Initialize(string stFileName) => throw new NotSupportedException();
      public void Initialize(Stream stream) => throw new NotSupportedException();
      public IArchivable Load() => throw new NotSupportedException();
      public void Fill(IArchivable obj) => throw new NotSupportedException();
   }

   /// <summary>The library repositories: no library is installed.</summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.IManagedLibraryManager")]
   public class TestManagedLibraryManager : IManagedLibraryManager
   {
      /// <summary>
      /// Answers consistently as an empty repository list: count 0, no index valid for
      /// GetRepository, FindRepository -1 for any repository, and empty arrays from the listing
      /// calls.
      /// </summary>
      public int RepositoryCount => 0;
      public IManagedLibraryRepository GetRepository(int nIndex) => throw new ArgumentOutOfRangeException(nameof(nIndex));
      public IManagedLibraryRepository[] GetAllRepositories() => new IManagedLibraryRepository[0];
      public int FindRepository(IManagedLibraryRepository repos) => -1;
      /// <summary>
      /// Calls that would change repositories or install libraries throw NotSupportedException,
      /// while lookups return null or empty results.
      /// </summary>
      public IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName) => throw new NotSupportedException();
      public void InsertRepository(int nIndex, IManagedLibraryRepository repos) => throw new NotSupportedException();
      public void RemoveRepository(IManagedLibraryRepository repos, bool bDestroy) => throw new NotSupportedException();
      public void MoveRepository(IManagedLibraryRepository repos, int nNewIndex) => throw new NotSupportedException();
      public int GetLibraryCount(IManagedLibraryRepository repos) => 0;
      public IManagedLibrary GetLibrary(IManagedLibraryRepository repos, string stDisplayName) => null;
      public IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repos) => new IManagedLibrary[0];
      public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, bool bOverwrite) => throw new NotSupportedException();
      public void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary managedLibrary) => throw new NotSupportedException();
      /// <summary>
      /// repos is set to null along with the null library, so callers see no repository for a
      /// library that is not found.
      /// </summary>
      public IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repos) { repos = null; return null; }
      public IManagedLibrary[] GetAllLibraries(bool bExcludeShadowedLibs) => new IManagedLibrary[0];
      public string GetFilePath(IManagedLibrary managedLibrary) => null;
      /// <summary>
      /// Both consistency checks report success with an empty message array, never null.
      /// </summary>
      public bool CheckConsistency(IManagedLibraryRepository repos, out string[] messages) { messages = new string[0]; return true; }
      public bool CheckConsistency(string stRootFolder, out string[] messages) { messages = new string[0]; return true; }
   }

   /// <summary>The language model services: the compile context is up to date, no loader works in the background.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider5
   {
      /// <summary>
      /// Each read builds a new Moq object, so two reads of the same property return different
      /// instances. The compile service answers IsUpToDate with true for any application guid; the
      /// other mocks have no setups.
      /// </summary>
      public ILMCompileService CompileService => Mock.Of<ILMCompileService>(s => s.IsUpToDate(It.IsAny<Guid>()) == true);
      public ILMLanguageModelProviderService LanguageModelProviderService => Mock.Of<ILMLanguageModelProviderService>();
      public ILMPreCompileSmartCodingService PreCompileSmartCodingService => Mock.Of<ILMPreCompileSmartCodingService>();
      /// <summary>
      /// Caching, downloaded-application and creator services are null, unlike the mocked services
      /// above.
      /// </summary>
      public ILMCachingService CachingService => null;
      public ILMDownloadedApplicationService DownloadedApplicationService => null;
      public ILMCreatorService CreatorService => null;
      public ILMPreCompileService PreCompileService => Mock.Of<ILMPreCompileService>();
   }

   /// <summary>The compiler version of the project (the test sets it).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager7
   {
      /// <summary>
      /// Static and writable, so one value serves every project handle and every instance. A test
      /// that needs another compiler version assigns it before the code under test asks, and the
      /// value stays set for later tests in the same process.
      /// </summary>
      public static Version Version = new Version(3, 5, 10, 0);
      public Version CompilerVersionToUse(int nProjectHandle) => Version;
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => Version >= new Version(nMajor, nMinor, nServicePack, nPatch);
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      public string MapFromInternalToOEMTextSave(Version version) => version.ToString();
   }

   /// <summary>The host's input assistant, variables category and tool tips (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IInputAssistantService")]
   public class TestInputAssistantService : IInputAssistantService
   {
      /// <summary>
      /// Opening the input assistant throws NotSupportedException.
      /// </summary>
      public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, System.Windows.Forms.IWin32Window owner) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory")]
   public class TestVariablesInputAssistantCategory : IVariablesInputAssistantCategory
   {
      /// <summary>
      /// Name is the only member that keeps what is assigned; the other setters discard their
      /// values.
      /// </summary>
      public string Name { get; set; }
      public TypeClass[] typeClasses { set { } }
      public AcceptSignatureEventHandler CallbackSignature { set { } }
      public AcceptVariableEventHandler CallbackVariable { set { } }
      public bool EnableStructuredView => false;
      /// <summary>
      /// Reports empty and returns an empty item array for any project and object, so both answers
      /// agree.
      /// </summary>
      public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
      public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
      public bool Sorted => false;
      public void SetFlag(CategoryFlags cfFlags, bool bSetTrue) { }
      public bool GetFlag(CategoryFlags cfFlag) => false;
   }

   [SystemInterface("PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder")]
   public class TestIntelliSenseBuilder : IIntelliSenseBuilder
   {
      public IInputAssistantCategory[] Categories { set { } }
      /// <summary>
      /// Item lookup throws NotSupportedException; the Categories setter above discards its value.
      /// </summary>
      public IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IToolTipService2")]
   public class TestToolTipService : IToolTipService2
   {
      /// <summary>
      /// Throws for any text, including null.
      /// </summary>
      public string ConvertReStructuredTextDocuCommentToPlainText(string stDocuComment) => throw new NotSupportedException();
   }

   [SystemInterface("PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager")]
   public class TestFeatureSettingsManager : PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager
   {
      /// <summary>
      /// Returns the caller's default for every feature and setting, so behaviour follows the
      /// default given at each call site.
      /// </summary>
      public bool GetFeatureSettingValue(string stFeature, string stSetting, bool bDefault) => bDefault;
   }

   /// <summary>The language-model utilities: the pre-compile utilities the test sets.</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities2")]
   public class TestLanguageModelUtilities : ILanguageModelUtilities2
   {
      /// <summary>
      /// Null until a test assigns it. PreCompileUtils returns whatever is assigned at the time of
      /// the read; CompileUtils is always null.
      /// </summary>
      public static IPreCompileUtilities Utilities;
      public IPreCompileUtilities PreCompileUtils => Utilities;
      public ICompileUtilities CompileUtils => null;
   }

   /// <summary>The host's projects: the primary project is the one the test opened (its file sits in a temporary folder).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static: the project the test opened, assigned before the code under test asks for
      /// projects.
      /// </summary>
      public static IProject Primary;
      public IProject PrimaryProject => Primary;
      /// <summary>
      /// Builds a new array on each read: empty when Primary is null, otherwise holding that one
      /// project.
      /// </summary>
      public IProject[] Projects => Primary == null ? new IProject[0] : new[] { Primary };
      /// <summary>
      /// Ignores the handle and returns Primary, so any handle, valid or not, maps to the one test
      /// project, or to null when none is set.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Primary;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The online manager: nothing is online.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager9
   {
      /// <summary>
      /// No device or application is found for any guid, and every online event drops its
      /// subscribers, so the code under test sees nothing online.
      /// </summary>
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
      public IOnlineApplication GetApplication(Guid guidApplication) => null;
      public event DuringApplicationDownloadEventHandler DuringApplicationDownload { add { } remove { } }
      public event AfterApplicationDownload2EventHandler AfterApplicationDownload2 { add { } remove { } }
      public event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication { add { } remove { } }
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } }
      public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } }
      public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } }
      public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } }
      public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      public event AfterApplicationDownloadEventHandler AfterApplicationDownload { add { } remove { } }
      public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout { add { } remove { } }
   }

   /// <summary>
   /// The language model manager: the compile context of each application is the one the test
   /// built; <see cref="GenerateCode"/> ends like the compiler's code generation, with AfterGenerateCode.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager30
   {
      /// <summary>
      /// Implemented explicitly, so this event is reachable only through an ILanguageModelManager30
      /// reference; like the other events, it drops subscribers.
      /// </summary>
      event EventHandler<CompiledPOUChangedEventArgs> ILanguageModelManager30.CompiledPOUChanged { add { } remove { } }
      /// <summary>
      /// Static pre-compile context built by the test. GetPrecompileContext and
      /// AllPreCompileContexts both hand it out, and it is null until assigned.
      /// </summary>
      public static IPreCompileContext Context;

      /// <summary>
      /// Reports success for any application guid without doing any work.
      /// </summary>
      public bool GenerateCode(Guid guidApplication) => true;
      public event CompileEventHandler AfterGenerateCode { add { } remove { } }
      /// <summary>
      /// Compile contexts are null for every application, so only the pre-compile context in
      /// Context is available.
      /// </summary>
      public ICompileContext GetCompileContext(Guid guidApplication) => null;
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      /// <summary>
      /// The guid is ignored: every application shares the same context.
      /// </summary>
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => Context;
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { }
      /// <summary>
      /// Build-state queries report up to date, and Compile reports success for any guid.
      /// </summary>
      public bool IsUpToDate(Guid guidApplication) => true;
      public bool Compile(Guid guidApplication) => true;
      public event CompileEventHandler AfterLocation { add { } remove { } }
      public event EventHandler BeforeClearAll { add { } remove { } }
      public void ProcessQueuedLibraryPreCompileContexts(bool bWait) { }
      public IVarRef GetVarReference(Guid guidApplication, string stExpression) => null;
      public IVarRef GetVarReference(string stQualifiedExpression) => null;
      public IVarRef GetVarReference(Guid guidApplication, string stExpression, bool bAllowStackVariables) => null;
      public IExpressionTypifier CreateTypifier(Guid guidApplication, IScope scope, bool b1, bool b2) => null;
      public void UpdateDownloadContext(Guid guidApplication) { }
      public void UpdateDownloadContext(Guid guidApplication, bool bKeep) { }
      public void UpdateDownloadContextSynchWriteContext(Guid guidApplication) { }
      public void UpdateDownloadContextSynchWriteContext(Guid guidApplication, bool bKeep) { }
      public IVariable GetVariable(string stQualifiedName, bool bIncludeHidden) => null;
      /// <summary>
      /// Download ids throw NotSupportedException, while GetCompiledIds below returns Guid.Empty
      /// for both ids.
      /// </summary>
      public void GetDownloadIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      public IDownloadInfo GetOnlineBootProjectInfo(Guid guidApplication) => null;
      public void CreateBootDuplicate(Guid guidApplication) { }
      public bool GenerateCodeForSystemApp(Guid guidApplication, string stLibraryId) => false;
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public IApplicationContent BuildApplicationContentFromUpload(byte[] data, bool bPritatroByteOrder, bool bByteSupport) => throw new NotSupportedException();
      public void GetCompiledIds(Guid guidApplication, out Guid codeId, out Guid dataId) { codeId = Guid.Empty; dataId = Guid.Empty; }
      public IConverterToIEC GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public IVarRef GetVarReference(Guid guidApplication, string stSignature, string stExpression, int nPosition, Guid guidObject) => throw new NotSupportedException();
      public bool CanConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => false;
      public ISignature GetBaseSignature(ISignature2 signature) => null;
      public Guid GetParentApplicationGuid(Guid guidApplication) => Guid.Empty;
      /// <summary>
      /// Reference and library context lists are empty arrays, never null.
      /// </summary>
      public ICompileContext[] ReferenceContexts => new ICompileContext[0];
      public event AddLanguageModelEventHandler AddLateLanguageModel { add { } remove { } }
      public event SimulationModeChangedEventHandler AfterSimulationModeChanged { add { } remove { } }
      public event EventHandler<SignatureChangedEventArgs> SignatureInserted { add { } remove { } }
      public event EventHandler<SignatureChangedEventArgs> SignatureChanged { add { } remove { } }
      public event EventHandler<SignatureChangedEventArgs> SignatureDeleted { add { } remove { } }
      public event EventHandler<LibraryContextDeletedEventArgs> LibraryContextDeleted { add { } remove { } }
      public event CompileEventHandler AfterCompile { add { } remove { } }
      public event CompileEventHandler BeforeCompile { add { } remove { } }
      public event EventHandler AfterLazyLibraryLoad { add { } remove { } }
      public event EventHandler AfterClearAll { add { } remove { } }
      public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      public int PendingLibrariesInLoadQueue => 0;
      public ITypeInfo TypeInfo => throw new NotSupportedException();
      public IPreCompileContext[] LibraryContexts => new IPreCompileContext[0];
      public ILanguageModelBuilder CreateLanguageModelBuilder() => throw new NotSupportedException();
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      /// <summary>
      /// No signature is ever found, and context is set to null with it.
      /// </summary>
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) { context = null; return null; }
      /// <summary>
      /// Casts the ISignature2 argument to ISignature and returns its All variables. An argument
      /// that does not implement ISignature throws InvalidCastException, and null throws
      /// NullReferenceException.
      /// </summary>
      public IVariable[] GetAllVariables(ISignature2 signature) => ((ISignature)signature).All;
      /// <summary>
      /// Ignores both flags and returns a one-element array holding Context. When Context is null,
      /// the array still has length 1, with a null element.
      /// </summary>
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => new[] { Context };
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void ForceRebuildAll(Guid guidApplication) { }
      public void ClearDownloadContext(Guid guidApplication) { }
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => false;
      public string GetApplicationNameByGuid(Guid guidApplication) => null;
      public ISignature6 GetSignatureForPrecompileID(int nPrecompileId) => null;
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) => null;
      public Guid GetApplicationGuidByName(string stApplicationName) => Guid.Empty;
      /// <summary>
      /// Saving, clearing and removing language models do nothing.
      /// </summary>
      public void SaveToProject(int nProjectHandle) { }
      public void ClearAll(bool bClearReferenceContexts) { }
      public void RemoveLanguageModelOfProject(string stProjectId) { }
      /// <summary>
      /// Library contexts are never found, and loading them from archives throws
      /// NotSupportedException.
      /// </summary>
      public IPreCompileContext GetLibraryPrecompileContext(string stProjectId) => null;
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      public void EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
   }
}
