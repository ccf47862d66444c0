/*
 * Host services for the tests, each registered through its SystemInterface attribute, so that
 * ComponentManager hands these classes out as system instances. Most members return empty or
 * neutral values, ignore their input, or throw NotSupportedException. Events accept and drop
 * handlers, apart from the language model manager's AfterGenerateCode. Tests steer the services
 * through public static fields: the primary project, the compile context per application, the
 * compiler version and the IecVarAccess version. GetPlcDevice walks up the object tree to the
 * nearest device. GenerateCode does no compiling; it only raises AfterGenerateCode so the code
 * waiting for code generation runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace SymbolConfig.Tests
{
   /// <summary>The host engine: no frame, an installation without customized values; its projects are the test's project manager.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IOEMCustomization
   {
      /// <summary>
      /// No key is ever customized, so callers should check HasValue before GetValue.
      /// </summary>
      public bool HasValue(string stSection, string stKey) => false;
      /// <summary>
      /// Throws KeyNotFoundException with "section/key", e.g. "A/B", for any key.
      /// </summary>
      public object GetValue(string stSection, string stKey) => throw new KeyNotFoundException(stSection + "/" + stKey);
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      /// <summary>
      /// The engine is its own OEM customization.
      /// </summary>
      public IOEMCustomization OEMCustomization => this;
      /// <summary>
      /// Runs the delegate at once on the calling thread and returns its result; bAsync is ignored,
      /// so an "async" call also finishes before this returns.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Empty accessors: handlers are dropped and the event is never raised.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
   }

   /// <summary>The host's projects: the primary project is the one the test opened (its file sits in a temporary folder).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Set by the test code: first with handle 0, then pointed at the loaded project's handle.
      /// </summary>
      public static IProject Primary;
      public IProject PrimaryProject => Primary;
      /// <summary>
      /// An empty array before any plant exists, otherwise exactly the one primary project.
      /// </summary>
      public IProject[] Projects => Primary == null ? new IProject[0] : new[] { Primary };
      /// <summary>
      /// Any handle, even an unknown one, gives the primary project.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Primary;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The message service: prompts answer their default.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys2
   {
      /// <summary>
      /// Supports multiple-choice prompts and always answers with the default choice.
      /// </summary>
      public bool SupportsMultipleChoicePrompt => true;
      public int MultipleChoicePrompt(string stMessage, string[] options, int defaultChoiceIndex, bool withCancel, string key, params object[] messageArguments) => defaultChoiceIndex;
      public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { }
      public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { }
      public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { }
      public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// The selection has one false entry per item, so nothing is selected; a null items array
      /// throws NullReferenceException.
      /// </summary>
      public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { selection = new bool[items.Length]; return defaultResult; }
      public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Returns the initial selection unchanged.
      /// </summary>
      public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => nInitialSelection;
      public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Errors, warnings and information are dropped here; messages that are stored in the message
      /// storage are not affected by this service.
      /// </summary>
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = new bool[items.Length]; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// No results are stored, so there is nothing to reset.
      /// </summary>
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>The online manager: nothing is online.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager9
   {
      /// <summary>
      /// No online device or application exists for any GUID.
      /// </summary>
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
      public IOnlineApplication GetApplication(Guid guidApplication) => null;
      /// <summary>
      /// None of these download, login or state events is ever raised.
      /// </summary>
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

   /// <summary>The device manager: no device is updated while the tests run; the PLC device of an object is the device above it.</summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager10
   {
      /// <summary>
      /// Walks up from the object: Symbol Configuration, then App, then Plc Logic, then Plc. It
      /// returns the first stub whose ObjectType implements IDeviceObject, which is the starting
      /// object itself if that is a device.
      /// </summary>
      public IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid objectGuid)
      {
         IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // The loop ends with null when a stub is missing or when a top-level object (empty parent
         // GUID) has been checked without finding a device.
         for (IMetaObjectStub mos = objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid); mos != null; mos = mos.ParentObjectGuid == Guid.Empty ? null : objectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid))
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
               return mos;
         return null;
      }
      /// <summary>
      /// Device dialogs and connector changes are not supported while the tests run.
      /// </summary>
      public ICreateDeviceDialog GetCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter customFilter) => throw new NotSupportedException();
      public void ChangeActiveChildConnector(int projectHandle, Guid deviceGuid, int connectorID) => throw new NotSupportedException();
      /// <summary>
      /// Every I/O channel counts as updated.
      /// </summary>
      public bool CheckIOChannelIsUpdated(int nProjectHandle, Guid appGuid, string stChannelVariable) => true;
      public event DeviceShowExeptionHandler DeviceShowException { add { } remove { } }
      public bool IsPLCOpenXMLImport => false;
      public event DeviceAddressChangingEventHandler DeviceAddressChanging { add { } remove { } }
      /// <summary>
      /// No logical identifications are in use.
      /// </summary>
      public ICollection<uint> GetLogicalIdentifications(int nProjectHandle, Guid guidToIgnore) => new uint[0];
      public event EventHandler<DeviceCancelEventArgs> UpdateDeviceRemoving { add { } remove { } }
      /// <summary>
      /// A plain auto-property that only stores what a caller sets.
      /// </summary>
      public bool SkipObjectEventsForNonPrimaryProjects { get; set; }
      public event EventHandler<LogicalDeviceCancelEventArgs> LogicalDeviceRenaming { add { } remove { } }
      public event DeviceCancelEventHandler DeviceUpdating { add { } remove { } }
      public event DeviceEventHandler DeviceUpdated { add { } remove { } }
      public event DeviceCancelEventHandler DevicePlugging { add { } remove { } }
      public event DeviceEventHandler DevicePlugged { add { } remove { } }
      /// <summary>
      /// Buffers and infos are not supported; child devices are empty and parents null.
      /// </summary>
      public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => throw new NotSupportedException();
      public IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentCon) => new IDeviceManagerInfo[0];
      public IDeviceManagerInfo GetParent(IConnector iConnector) => null;
      public IDeviceManagerInfo CreateInfo(IObject iObject) => throw new NotSupportedException();
      public IDeviceManagerInfo CreateInfo(int projectHandle, Guid guid) => throw new NotSupportedException();
   }

   /// <summary>The library repositories: no library is installed.</summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.IManagedLibraryManager")]
   public class TestManagedLibraryManager : IManagedLibraryManager
   {
      /// <summary>
      /// No repositories, so every index passed to GetRepository is out of range.
      /// </summary>
      public int RepositoryCount => 0;
      public IManagedLibraryRepository GetRepository(int nIndex) => throw new ArgumentOutOfRangeException(nameof(nIndex));
      public IManagedLibraryRepository[] GetAllRepositories() => new IManagedLibraryRepository[0];
      /// <summary>
      /// -1 because no repository can be found.
      /// </summary>
      public int FindRepository(IManagedLibraryRepository repos) => -1;
      /// <summary>
      /// Repositories cannot be added, removed or moved.
      /// </summary>
      public IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName) => throw new NotSupportedException();
      public void InsertRepository(int nIndex, IManagedLibraryRepository repos) => throw new NotSupportedException();
      public void RemoveRepository(IManagedLibraryRepository repos, bool bDestroy) => throw new NotSupportedException();
      public void MoveRepository(IManagedLibraryRepository repos, int nNewIndex) => throw new NotSupportedException();
      public int GetLibraryCount(IManagedLibraryRepository repos) => 0;
      /// <summary>
      /// No libraries, so lookups give null and lists are empty.
      /// </summary>
      public IManagedLibrary GetLibrary(IManagedLibraryRepository repos, string stDisplayName) => null;
      public IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repos) => new IManagedLibrary[0];
      /// <summary>
      /// Installing and uninstalling libraries are not supported.
      /// </summary>
      public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, bool bOverwrite) => throw new NotSupportedException();
      public void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary managedLibrary) => throw new NotSupportedException();
      /// <summary>
      /// Finds nothing and sets repos to null.
      /// </summary>
      public IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repos) { repos = null; return null; }
      public IManagedLibrary[] GetAllLibraries(bool bExcludeShadowedLibs) => new IManagedLibrary[0];
      public string GetFilePath(IManagedLibrary managedLibrary) => null;
      /// <summary>
      /// Consistency checks always pass, with an empty message list.
      /// </summary>
      public bool CheckConsistency(IManagedLibraryRepository repos, out string[] messages) { messages = new string[0]; return true; }
      public bool CheckConsistency(string stRootFolder, out string[] messages) { messages = new string[0]; return true; }
   }

   /// <summary>
   /// The library loader of the project: placeholders resolve to the test's IecVarAccess version;
   /// display names read "Title, Version (Company)".
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
   public class TestLibraryLoader : ILibraryLoader12
   {
      /// <summary>
      /// Public static version that every placeholder resolves to; tests may change it.
      /// </summary>
      public static string IecVarAccessVersion = "3.5.17.0";
      private string Resolve(string stDefaultResolution)
      {
         ParseDisplayName(stDefaultResolution, out string stTitle, out string stVersion, out string stCompany);
         return stTitle + ", " + IecVarAccessVersion + " (" + stCompany + ")";
      }
      public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany)
      {
         int comma = stDisplayName.IndexOf(',');
         int open = stDisplayName.LastIndexOf('(');
         stTitle = stDisplayName.Substring(0, comma).Trim();
         stVersion = stDisplayName.Substring(comma + 1, open - comma - 1).Trim();
         stCompany = stDisplayName.Substring(open + 1).TrimEnd(')').Trim();
         return true;
      }
      /// <summary>
      /// No default placeholder resolver type.
      /// </summary>
      public Guid DefaultPlaceholderResolverTypeGuid => Guid.Empty;
      /// <summary>
      /// The resolution has no info text and is not offline; the result comes only from
      /// defaultResolution.
      /// </summary>
      public string ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool isOffline) { resolutionInfo = null; isOffline = false; return Resolve(defaultResolution); }
      public string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary) => Resolve(stDefaultResolution);
      /// <summary>
      /// No referenced libraries, whatever the title, company or flags.
      /// </summary>
      public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany) => new string[0];
      public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution) => new string[0];
      public string LoadTemporaryLibrary(IManagedLibrary library, string stPath, out PELTELOR.ElreVia.Core.External.IFileReference fr) => throw new NotSupportedException();
      public void UnloadTemporaryLibrary(string stTemporaryLibraryId) => throw new NotSupportedException();
      public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll) => Resolve(stDefaultResolution);
      public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => Resolve(stDefaultResolution);
      public event EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged { add { } remove { } }
      /// <summary>
      /// No language model stream for compiled libraries.
      /// </summary>
      public Stream GetLanguageModelStreamOfCompiledLibrary(int projectHandle) => null;
      public ILibraryResolutionContext CreateResolutionContext() => throw new NotSupportedException();
      /// <summary>
      /// Loading, unloading and resolving libraries do nothing.
      /// </summary>
      public void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary) { }
      public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) { }
      public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll) { }
      public void UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) { }
      public void UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) { }
      /// <summary>
      /// No project handle for any path.
      /// </summary>
      public int GetProjectHandle(string stPath) => -1;
      /// <summary>
      /// Replacing a library never succeeds and never prompts.
      /// </summary>
      public bool ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser) => false;
      public event LoadLibrariesEventHandler BeforeLoadingAllLibraries { add { } remove { } }
      public event LoadLibrariesEventHandler AfterLoadingAllLibraries { add { } remove { } }
      public void ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid) { }
   }

   /// <summary>A library the symbol configuration requires (a placeholder and its default resolution).</summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.IRequiredPlaceholderLibrary")]
   public class TestRequiredPlaceholderLibrary : IRequiredPlaceholderLibrary
   {
      /// <summary>
      /// A plain property bag that stores what the caller sets.
      /// </summary>
      public string Placeholder { get; set; }
      public string DefaultResolution { get; set; }
      public bool LinkAll { get; set; }
   }

   /// <summary>The cross references (not searched by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICrossReferenceService2")]
   public class TestCrossReferenceService : ICrossReferenceService2
   {
      /// <summary>
      /// Source positions, access infos and nodes cannot be created.
      /// </summary>
      public ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short? sColumn, short sLength) => throw new NotSupportedException();
      public IAccessInfo2 CreateAccessInfo(ISourcePosition position, AccessFlag flags, Guid applicationGuid, Guid contextGuid) => throw new NotSupportedException();
      public PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode CreateNode(string stName, IAccessInfo accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType) => throw new NotSupportedException();
      /// <summary>
      /// No related signatures for any signature.
      /// </summary>
      public IEnumerable<IRelatedSignature> GetRelatedSignatures(ISignature signature, PELTELOR.ElreVia.LanguageModelUtilities.SignatureRelationFlags flags) => new IRelatedSignature[0];
   }

   /// <summary>The language model services: the compile context is up to date, no loader works in the background.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
   public class TestLMServiceProvider : ILMServiceProvider5
   {
      /// <summary>
      /// Each read creates a new Moq object whose IsUpToDate is true for every GUID.
      /// </summary>
      public ILMCompileService CompileService => Mock.Of<ILMCompileService>(s => s.IsUpToDate(It.IsAny<Guid>()) == true);
      /// <summary>
      /// Default Moq objects, also new on each read; their members return defaults.
      /// </summary>
      public ILMLanguageModelProviderService LanguageModelProviderService => Mock.Of<ILMLanguageModelProviderService>();
      public ILMPreCompileSmartCodingService PreCompileSmartCodingService => Mock.Of<ILMPreCompileSmartCodingService>();
      /// <summary>
      /// Caching, downloaded-application and creator services are absent (null).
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
      public static Version Version = new Version(3, 5, 10, 0);
      public Version CompilerVersionToUse(int nProjectHandle) => Version;
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => Version >= new Version(nMajor, nMinor, nServicePack, nPatch);
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      /// <summary>
      /// The version's own text, with no OEM mapping.
      /// </summary>
      public string MapFromInternalToOEMTextSave(Version version) => version.ToString();
   }

   /// <summary>The language model utilities of the host: all compile contexts of the test are present.</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestLanguageModelUtilities : PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities
   {
      /// <summary>
      /// A new IPreCompileUtilities6 Moq object on each read.
      /// </summary>
      public PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities PreCompileUtils => Mock.Of<PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities6>();
   }

   /// <summary>
   /// The language model manager: the compile context of each application is the one the test
   /// built; <see cref="GenerateCode"/> ends like the compiler's code generation, with AfterGenerateCode.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager30
   {
      /// <summary>
      /// Implemented explicitly and with empty accessors, so handlers are dropped.
      /// </summary>
      event EventHandler<CompiledPOUChangedEventArgs> ILanguageModelManager30.CompiledPOUChanged { add { } remove { } }
      /// <summary>
      /// Compile context per application GUID, filled by CreatePlant; entries are never removed, so
      /// contexts of earlier plants stay.
      /// </summary>
      public static readonly Dictionary<Guid, ICompileContext> Contexts = new Dictionary<Guid, ICompileContext>();
      /// <summary>
      /// Every language model text passed to PutLanguageModel, kept in order across tests.
      /// </summary>
      public static readonly List<string> LanguageModels = new List<string>();
      /// <summary>
      /// Backing field, so AfterGenerateCode, unlike the other events, really calls its handlers.
      /// </summary>
      private CompileEventHandler _afterGenerateCode;

      /// <summary>
      /// No code is compiled. The handlers of AfterGenerateCode run synchronously with the
      /// application GUID before true is returned, and an exception in a handler passes to the
      /// caller.
      /// </summary>
      public bool GenerateCode(Guid guidApplication)
      {
         _afterGenerateCode?.Invoke(this, new CompileEventArgs(guidApplication));
         return true;
      }
      public event CompileEventHandler AfterGenerateCode { add { _afterGenerateCode += value; } remove { _afterGenerateCode -= value; } }
      /// <summary>
      /// null for an application without a registered context.
      /// </summary>
      public ICompileContext GetCompileContext(Guid guidApplication) => Contexts.TryGetValue(guidApplication, out ICompileContext context) ? context : null;
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => null;
      /// <summary>
      /// Calls provider.GetLanguageModel at once and stores its text; bUpdate is ignored.
      /// </summary>
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => LanguageModels.Add(provider.GetLanguageModel());
      /// <summary>
      /// Every application is up to date and compiles successfully.
      /// </summary>
      public bool IsUpToDate(Guid guidApplication) => true;
      public bool Compile(Guid guidApplication) => true;
      /// <summary>
      /// These compile and signature events are never raised.
      /// </summary>
      public event CompileEventHandler AfterLocation { add { } remove { } }
      public event EventHandler BeforeClearAll { add { } remove { } }
      public void ProcessQueuedLibraryPreCompileContexts(bool bWait) { }
      /// <summary>
      /// No variable references are resolved.
      /// </summary>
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
      /// Download ids are not supported, while GetCompiledIds gives Guid.Empty for both ids.
      /// </summary>
      public void GetDownloadIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      public IDownloadInfo GetOnlineBootProjectInfo(Guid guidApplication) => null;
      public void CreateBootDuplicate(Guid guidApplication) { }
      public bool GenerateCodeForSystemApp(Guid guidApplication, string stLibraryId) => false;
      /// <summary>
      /// Raw value conversions are not supported.
      /// </summary>
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public IApplicationContent BuildApplicationContentFromUpload(byte[] data, bool bPritatroByteOrder, bool bByteSupport) => throw new NotSupportedException();
      public void GetCompiledIds(Guid guidApplication, out Guid codeId, out Guid dataId) { codeId = Guid.Empty; dataId = Guid.Empty; }
      public IConverterToIEC GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public IVarRef GetVarReference(Guid guidApplication, string stSignature, string stExpression, int nPosition, Guid guidObject) => throw new NotSupportedException();
      public bool CanConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      /// <summary>
      /// No signature is hidden and none has a base signature.
      /// </summary>
      public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => false;
      public ISignature GetBaseSignature(ISignature2 signature) => null;
      public Guid GetParentApplicationGuid(Guid guidApplication) => Guid.Empty;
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
      public ISignature FindSignature(Guid guidObject, out IPreCompileContext context) { context = null; return null; }
      /// <summary>
      /// The variables of the signature's All property, i.e. for a Gvl signature the variables
      /// passed to it. An object that does not implement ISignature throws InvalidCastException.
      /// </summary>
      public IVariable[] GetAllVariables(ISignature2 signature) => ((ISignature)signature).All;
      public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => new IPreCompileContext[0];
      /// <summary>
      /// Nothing is excluded from the build.
      /// </summary>
      public bool IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      /// <summary>
      /// Removing, rebuilding, clearing and saving do nothing.
      /// </summary>
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { }
      public void ForceRebuildAll(Guid guidApplication) { }
      public void ClearDownloadContext(Guid guidApplication) { }
      public bool ExecutionpointLoggingEnabled(Guid guidApplication) => false;
      public string GetApplicationNameByGuid(Guid guidApplication) => null;
      public ISignature6 GetSignatureForPrecompileID(int nPrecompileId) => null;
      public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) => null;
      public Guid GetApplicationGuidByName(string stApplicationName) => Guid.Empty;
      public void SaveToProject(int nProjectHandle) { }
      public void ClearAll(bool bClearReferenceContexts) { }
      public void RemoveLanguageModelOfProject(string stProjectId) { }
      public IPreCompileContext GetLibraryPrecompileContext(string stProjectId) => null;
      /// <summary>
      /// Library compatibility checks and loading contexts from archives are not supported.
      /// </summary>
      public IPreCompileContext CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) => throw new NotSupportedException();
      public void EnqueueSetLibraryPreCompileContextFromArchive(Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) => throw new NotSupportedException();
      public void SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) => throw new NotSupportedException();
   }
}
