// Test helper: the host services the alarm configuration objects (019) ask the component manager for and that no
// built part serves here (the IDE host is not rebuilt; the visual parts' token replacer is out of the build; the image
// pool's searchers, three input assistant categories of the IEC editors, the input assistant's tool tips, the open
// projects and the literal reading of the language model manager, which the editors (018) ask for).
// None does work in these jobs.
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace AlarmConfiguration.Tests
{
   /// <summary>
   /// Reports no online state: each device and application lookup returns null, and every event's
   /// add and remove accessors are empty, so subscribed handlers are dropped and never called.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class AlarmTestOnlineManager : IOnlineManager9
   {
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
   /// Serves an engine whose main window comes from the static TestFrame field, with no message
   /// service; each read of ResourceManager or OEMCustomization builds a new object instead of
   /// keeping one.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine8")]
   public class AlarmTestEngine : IEngine8
   {
      /// <summary>The host's main window; a test that needs the editor in front sets one (none by default).</summary>
      public static PELTELOR.ElreVia.Core.Views.IFrame TestFrame;
      /// <summary>
      /// TestFrame is static, so a frame set by one test stays visible to every later engine
      /// instance until that test sets it back to null.
      /// </summary>
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => TestFrame;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => new AlarmTestResourceManager();
      public IOEMCustomization OEMCustomization => new HostOEMCustomization();
      /// <summary>
      /// Runs the delegate at once on the calling thread and returns its result, whatever bAsync
      /// says; because DynamicInvoke is used, an exception thrown by the delegate reaches the
      /// caller wrapped in a TargetInvocationException.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// The argument is dropped, so MessageService keeps returning null after this call.
      /// </summary>
      public void SetMessageService(IMessageService messageService) { }
      /// <summary>
      /// Does nothing, and ConsoleReady below keeps no handler, so a caller waiting on that event
      /// is never notified.
      /// </summary>
      public void ReportConsoleReady() { }
      public event EngineStateHandler ConsoleReady { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      public event ExitingEventHandler Exiting { add { } remove { } }
   }

   /// <summary>The engine as the option storage (316) and the editors ask for it: an installation without OEM customization.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class AlarmTestEngine3 : AlarmTestEngine
   {
   }

   /// <summary>
   /// Registered only so a request for this interface finds an instance; the class adds no members
   /// of its own.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.IExpressionFinder")]
   public class AlarmTestExpressionFinder : IExpressionFinder
   {
   }

   /// <summary>
   /// Every lookup fails: each FindVisualization overload sets the project handle to -1 and the
   /// object guid to Guid.Empty and returns false, and each path or name query returns null, so
   /// callers find no visualization anywhere.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms")]
   public class AlarmTestVisualObjectSearch : IVisualObjectSearchAlgorithms3
   {
      public bool FindVisualization(string stPath, out int iProjectHandle, out Guid gdObject) { iProjectHandle = -1; gdObject = Guid.Empty; return false; }
      public string GetVisualizationPath(int iProjectHandle, Guid gdVisualization) => null;
      public string GetVisualizationPath(int iProjectHandle, Guid gdVisualization, int iProjectHandleApp, Guid gdApp) => null;
      public string GetLibraryDisplayName(int iProjectHandle) => null;
      public bool FindVisualization(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication, out int iProjectHandle, out Guid gdObject) { iProjectHandle = -1; gdObject = Guid.Empty; return false; }
      public bool FindVisualization(string stPath, int iSearchingProjectHandle, out int iProjectHandle, out Guid gdObject) { iProjectHandle = -1; gdObject = Guid.Empty; return false; }
      public string GetVisualizationPathWithContext(int iProjectHandle, Guid gdVisualization, int iProjectHandleApp, Guid gdApp) => null;
      public string GetObjectPathWithContext(int iProjectHandle, Guid gdObject, int iProjectHandleApp, Guid gdApp) => null;
   }

   /// <summary>
   /// PreCompileUtils returns null on every read, so no pre-compile utilities are offered.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class AlarmTestLanguageModelUtilities : ILanguageModelUtilities
   {
      public IPreCompileUtilities PreCompileUtils => null;
   }

   /// <summary>
   /// Registered by type guid rather than by system interface; Initialize ignores its arguments and
   /// every search returns null, so no image pool is ever found.
   /// </summary>
   [TypeGuid("{6E1D2B70-3C55-4C8A-9C4B-1A2B3C4D5E01}")]
   public class AlarmTestImagePoolSearcher : PELTELOR.ElreVia.ImagePool.IImagePoolSearcher
   {
      public void Initialize(int nProjectHandle, Guid gdSearchingObject, bool bSearchingObjIsApplication) { }
      public IImagePoolObject SearchForImagePool(string stImageId) => null;
   }

   /// <summary>
   /// Works like the searcher above for the global lookup, and also sets bPrecompiled to false and
   /// stHierarchy to null before returning no stub.
   /// </summary>
   [TypeGuid("{6E1D2B70-3C55-4C8A-9C4B-1A2B3C4D5E02}")]
   public class AlarmTestGlobalImagePoolSearcher : PELTELOR.ElreVia.ImagePool.IGlobalImagePoolSearcher
   {
      public void Initialize(int nProjectHandle, Guid gdSearchingObject, bool bSearchingObjIsApplication) { }
      public PELTELOR.ElreVia.Core.Objects.IMetaObjectStub SearchForImagePool(string stImageId, out bool bPrecompiled, out string stHierarchy) { bPrecompiled = false; stHierarchy = null; return null; }
   }

   /// <summary>An input assistant category with no items.</summary>
   public abstract class AlarmTestInputAssistantCategory : INamedInputAssistantCategory
   {
      /// <summary>
      /// Name is the only state a category keeps; it is stored as set and returned unchanged, while
      /// every other member returns a constant.
      /// </summary>
      public string Name { get; set; }
      public bool EnableStructuredView => false;
      /// <summary>
      /// Returns a new empty array on each call, whatever view, project or object is asked for,
      /// which matches IsEmpty always answering true.
      /// </summary>
      public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => new IInputAssistantItem[0];
      public bool Sorted => true;
      public bool GetFlag(CategoryFlags cfFlag) => false;
      /// <summary>
      /// The flag is discarded, so GetFlag still returns false even right after SetFlag(flag,
      /// true).
      /// </summary>
      public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
      public bool IsEmpty(int nProjectHandle, Guid objectGuid) => true;
   }

   /// <summary>
   /// Each concrete category adds only its marker interface to the empty base and is found through
   /// its own type guid.
   /// </summary>
   [TypeGuid("{6E1D2B70-3C55-4C8A-9C4B-1A2B3C4D5E03}")]
   public class AlarmTestKeywordsCategory : AlarmTestInputAssistantCategory, ISTImplementationKeywordsInputAssistantCategory { }

   [TypeGuid("{6E1D2B70-3C55-4C8A-9C4B-1A2B3C4D5E04}")]
   public class AlarmTestConversionOperatorsCategory : AlarmTestInputAssistantCategory, IConversionOperatorsInputAssistantCategory { }

   /// <summary>
   /// The instance-calls category also accepts three callbacks; the setters have empty bodies, so
   /// the delegates are not kept and never invoked.
   /// </summary>
   [TypeGuid("{6E1D2B70-3C55-4C8A-9C4B-1A2B3C4D5E05}")]
   public class AlarmTestInstanceCallsCategory : AlarmTestInputAssistantCategory, IInstanceCallsInputAssistantCategory
   {
      public AcceptSignatureEventHandler CallbackSignature { set { } }
      public AcceptSubSignatureEventHandler CallbackSubSignature { set { } }
      public AcceptVariableEventHandler CallbackVariable { set { } }
   }

   /// <summary>
   /// Converts nothing: the documentation comment comes back exactly as passed, so tool tips show
   /// the raw text, and a null comes back as null.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IToolTipService2")]
   public class AlarmTestToolTipService : IToolTipService2
   {
      public string ConvertReStructuredTextDocuCommentToPlainText(string stDocuComment) => stDocuComment;
   }

   /// <summary>The host's projects: no library project is open beside the test's project.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class AlarmTestProjectManager : IProjectManager
   {
      /// <summary>The primary project; a test whose editor works on the primary project sets it (none by default).</summary>
      public static IProject TestPrimaryProject;
      /// <summary>
      /// Reads the static TestPrimaryProject on each access, so a value set by a test takes effect
      /// at once for every instance.
      /// </summary>
      public IProject PrimaryProject => TestPrimaryProject;
      /// <summary>
      /// Always an empty array, even while a primary project is set, so code that walks Projects
      /// sees no project at all.
      /// </summary>
      public IProject[] Projects => new IProject[0];
      /// <summary>
      /// Finds only the primary project and only on an exact handle match; with no primary set, or
      /// with another handle, it returns null. For example, with a primary of handle 3,
      /// GetProjectByHandle(3) returns it and GetProjectByHandle(4) returns null.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => TestPrimaryProject != null && TestPrimaryProject.Handle == nProjectHandle ? TestPrimaryProject : null;
      /// <summary>
      /// None of the three switch events keeps its handlers, and setting TestPrimaryProject raises
      /// nothing.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The host resource manager: the icons, pictures and texts a plug-in keeps in its assembly.</summary>
   public class AlarmTestResourceManager : IResourceManager
   {
      /// <summary>
      /// Every member except GetBitmap forwards to the property object tests' resource manager with
      /// the same arguments.
      /// </summary>
      private readonly PropertyObject.Tests.TestResourceManager _resources = new PropertyObject.Tests.TestResourceManager();
      public System.Drawing.Icon GetIcon(Type type, string stResourceName) => _resources.GetIcon(type, stResourceName);
      public System.Drawing.Bitmap GetBitmap(Type type, string stResourceName)
      {
         // The bitmap is read straight from the manifest resources of the given type's assembly,
         // with stResourceName used as the full resource name.
         System.IO.Stream stream = type.Assembly.GetManifestResourceStream(stResourceName);
         // A missing resource gives a null stream, and then null is returned instead of a bitmap
         // being constructed.
         return stream == null ? null : new System.Drawing.Bitmap(stream);
      }
      public System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName) => _resources.GetCursor(type, stResourceName);
      public object GetObject(Type type, string stName) => _resources.GetObject(type, stName);
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => _resources.GetObject(type, stName, culture);
      public string GetString(Type type, string stName) => _resources.GetString(type, stName);
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => _resources.GetString(type, stName, culture);
   }

   /// <summary>
   /// The language model manager as the alarm editors ask for it (version 22): the property object tests' manager, with
   /// the compiler's literal reading of version 14 (not rebuilt: it reads no literal here); it keeps the language models
   /// the alarm objects put (no compiler here reads them) and raises its before-compile event where a test compiles an
   /// application; the events of versions 25 and 30 (the event listener subscribes to them) are never raised.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22")]
   public class AlarmTestLanguageModelManager : PropertyObject.Tests.TestLanguageModelManager, ILanguageModelManager14, ILanguageModelManager21, ILanguageModelManager30
   {
      /// <summary>
      /// Records, in call order, each provider passed to PutLanguageModel; nothing here clears it
      /// and duplicates stay, so a test clears it itself before the step it checks.
      /// </summary>
      public readonly System.Collections.Generic.List<ILanguageModelProvider> PutProviders = new System.Collections.Generic.List<ILanguageModelProvider>();
      /// <summary>
      /// Holds the only event handlers this manager keeps; RaiseBeforeCompile invokes them
      /// synchronously in subscription order with the given application guid, and does nothing when
      /// none is subscribed.
      /// </summary>
      private CompileEventHandler _beforeCompile;
      public void RaiseBeforeCompile(Guid guidApplication) => _beforeCompile?.Invoke(this, new CompileEventArgs(guidApplication));
      /// <summary>
      /// Implemented explicitly, so it is reached only through an ILanguageModelManager21
      /// reference; bUpdate is ignored and the provider is only recorded.
      /// </summary>
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => PutProviders.Add(provider);
      /// <summary>
      /// Also explicit; add and remove go to _beforeCompile, so a removed handler is no longer
      /// called by RaiseBeforeCompile.
      /// </summary>
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { _beforeCompile += value; } remove { _beforeCompile -= value; } }
      /// <summary>
      /// These events, unlike BeforeCompile, drop every handler.
      /// </summary>
      public event CompileEventHandler AfterLocation { add { } remove { } }
      public event EventHandler BeforeClearAll { add { } remove { } }
      public event AddLanguageModelEventHandler AddLateLanguageModel { add { } remove { } }
      public event SimulationModeChangedEventHandler AfterSimulationModeChanged { add { } remove { } }
      public event CompileEventHandler AfterGenerateCode { add { } remove { } }
      public event EventHandler<LibraryContextDeletedEventArgs> LibraryContextDeleted { add { } remove { } }
      public event EventHandler<SignatureChangedEventArgs> SignatureDeleted { add { } remove { } }
      public event CompileEventHandler AfterCompile { add { } remove { } }
      public event EventHandler<CompiledPOUChangedEventArgs> CompiledPOUChanged { add { } remove { } }
      /// <summary>
      /// From here most members throw NotSupportedException, so any code path that reaches them
      /// fails the test at once; only the members that return null or a mock can be called without
      /// failing.
      /// </summary>
      public void ProcessQueuedLibraryPreCompileContexts(bool bWait) => throw new NotSupportedException();
      /// <summary>
      /// Explicit version-30 member with the same name and parameters as the public
      /// GetConverterToIEC below, which returns ILiteralConverter instead; both throw.
      /// </summary>
      IConverterToIEC ILanguageModelManager30.GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public bool IsUpToDate(Guid guidApplication) => throw new NotSupportedException();
      public bool Compile(Guid guidApplication) => throw new NotSupportedException();
      public bool GenerateCode(Guid guidApplication) => throw new NotSupportedException();
      public void GetCompiledIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      public Guid GetParentApplicationGuid(Guid guidApplication) => throw new NotSupportedException();
      public ISignature GetBaseSignature(ISignature2 signature) => throw new NotSupportedException();
      public ICompileContext[] ReferenceContexts => throw new NotSupportedException();
      public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags) => throw new NotSupportedException();
      public IVarRef GetVarReference(Guid guidApplication, string stSignature, string stExpression, int nPosition, Guid guidObject) => throw new NotSupportedException();
      public IVarRef GetVarReference(Guid guidApplication, string stExpression) => throw new NotSupportedException();
      public IVarRef GetVarReference(string stQualifiedExpression) => throw new NotSupportedException();
      public IVarRef GetVarReference(Guid guidApplication, string stExpression, bool bAllowStackVariables) => throw new NotSupportedException();
      public IExpressionTypifier CreateTypifier(Guid guidApplication, IScope scope, bool b1, bool b2) => throw new NotSupportedException();
      public void UpdateDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      public IVariable GetVariable(string stQualifiedName, bool bIncludeHidden) => throw new NotSupportedException();
      public void GetDownloadIds(Guid guidApplication, out Guid codeId, out Guid dataId) => throw new NotSupportedException();
      public IDownloadInfo GetOnlineBootProjectInfo(Guid guidApplication) => throw new NotSupportedException();
      public void UpdateDownloadContext(Guid guidApplication, bool bKeep) => throw new NotSupportedException();
      public void UpdateDownloadContextSynchWriteContext(Guid guidApplication) => throw new NotSupportedException();
      public void UpdateDownloadContextSynchWriteContext(Guid guidApplication, bool bKeep) => throw new NotSupportedException();
      public void CreateBootDuplicate(Guid guidApplication) => throw new NotSupportedException();
      public bool GenerateCodeForSystemApp(Guid guidApplication, string stLibraryId) => throw new NotSupportedException();
      public IApplicationContent BuildApplicationContentFromUpload(byte[] data, bool bPritatroByteOrder, bool bByteSupport) => throw new NotSupportedException();
      /// <summary>
      /// Returns null rather than throwing, so a caller finds no reference context for any
      /// application.
      /// </summary>
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      /// <summary>
      /// Also returns null rather than throwing, as GetPrecompileContext below does.
      /// </summary>
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => null;
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => null;
      /// <summary>
      /// Creates a new Moq mock with no setups on each call instead of throwing.
      /// </summary>
      public IConverterFromIEC GetConverterFromIEC() => Moq.Mock.Of<IConverterFromIEC>();
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
   }

   /// <summary>The project's compiler version (not rebuilt: a test's version, the newest by default); it never changes.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6")]
   public class AlarmTestCompilerVersionManager : ICompilerVersionManager8
   {
      /// <summary>
      /// A public mutable field that a test may overwrite; it is read on each comparison, and
      /// CompilerVersionChanged is not raised when it changes.
      /// </summary>
      public Version Version = new Version(3, 5, 19, 0);
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      public event EventHandler<CompilerVersionChangingEventArgs> CompilerVersionChanging { add { } remove { } }
      /// <summary>
      /// Compares the four parts in order by System.Version rules: with the default value,
      /// CompilerVersionGreaterEq(3, 5, 19, 0) and (3, 4, 99, 0) are true, while (3, 5, 20, 0) and
      /// (3, 6, 0, 0) are false; a negative part makes the Version constructor throw
      /// ArgumentOutOfRangeException.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => Version >= new Version(nMajor, nMinor, nServicePack, nPatch);
   }
}
