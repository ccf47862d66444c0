// Test helper: the host services the navigator control (594) asks for (the IDE host is not rebuilt):
// an engine with an empty frame that hands out the plug-ins' embedded resources, one open project,
// and language-model, online and message services that report nothing.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManager;

namespace NavigatorControl.Tests
{
   /// <summary>
   /// An engine that is its own frame and resource manager: view lists are empty, members needing a
   /// real window throw NotSupportedException, and events drop their handlers.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IFrame, IResourceManager
   {
      /// <summary>
      /// Frame and ResourceManager both return this, so one object answers all three interfaces.
      /// </summary>
      public IFrame Frame => this;
      /// <summary>
      /// No message service is reached through the engine; a separate message service is registered
      /// below.
      /// </summary>
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => this;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// Runs the delegate at once on the calling thread, ignoring bAsync, so callers see its
      /// effect before the call returns.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Handlers are neither stored nor raised; the same pattern holds for every event with empty
      /// add and remove bodies in this file.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }

      /// <summary>
      /// A new empty array on every call.
      /// </summary>
      public IView[] GetViews() => new IView[0];
      public IEditorView[] GetEditorViews() => new IEditorView[0];
      public IEditorView EditorViewInFront { get; set; }
      public IView ActiveView { get; set; }
      public bool FullScreen { get; set; }
      /// <summary>
      /// Any call to these throws NotSupportedException.
      /// </summary>
      public Form Form => throw new NotSupportedException();
      public IViewFactoryManager ViewFactoryManager => throw new NotSupportedException();
      public IView OpenView(Guid factoryGuid, string stInstanceData) => throw new NotSupportedException();
      public IEditorView OpenEditorView(IMetaObjectStub metaObject, Guid factoryGuid, string stInstanceData) => throw new NotSupportedException();
      public IEditorView[] GetEditorViews(IMetaObjectStub metaObject) => new IEditorView[0];
      public IEditorView[] GetEditorViews(int nProjectHandle, Guid objectGuid) => new IEditorView[0];
      public void CloseView(IView view) { }
      public IView[] GetViews(Guid factoryGuid) => new IView[0];
      public void UpdateCaption(IView view) { }
      public IProgressCallback StartLengthyOperation() => throw new NotSupportedException();
      /// <summary>
      /// Showing a context menu does nothing.
      /// </summary>
      public void DisplayContextMenu(Guid defaultCommandGuid, Guid[] additionalCommandGuids, ContextMenuFilterCallback filterCallback, Control control, Point clientPos) { }
      public Guid SelectEditorViewFactory(IMetaObjectStub mos) => Guid.Empty;
      /// <summary>
      /// No icons are provided for objects or by name; both return null.
      /// </summary>
      public Icon GetIconForObject(IMetaObjectStub mos, bool bLargeIcon) => null;
      public Icon GetCommonIcon(string stIconName) => null;
      public event ViewCancelEventHandler ViewOpening { add { } remove { } }
      public event ViewEventHandler ViewOpened { add { } remove { } }
      public event ViewEventHandler ViewClosed { add { } remove { } }

      // The resources embedded in the assembly of the type: "Namespace.File.ext" streams and .resources tables.
      public Icon GetIcon(Type type, string stName) => new Icon(type.Assembly.GetManifestResourceStream(stName));
      /// <summary>
      /// stName must be the full manifest resource name; for an unknown name
      /// GetManifestResourceStream returns null and the constructor then fails.
      /// </summary>
      public Bitmap GetBitmap(Type type, string stName) => new Bitmap(type.Assembly.GetManifestResourceStream(stName));
      public Cursor GetCursor(Type type, string stName) => new Cursor(type.Assembly.GetManifestResourceStream(stName));
      /// <summary>
      /// Without a culture, the current UI culture is used.
      /// </summary>
      public object GetObject(Type type, string stName) => GetObject(type, stName, CultureInfo.CurrentUICulture);
      /// <summary>
      /// A new ResourceManager is built for each lookup from the .resources table named after the
      /// type, so nothing is cached between calls.
      /// </summary>
      public object GetObject(Type type, string stName, CultureInfo culture) => new ResourceManager(type).GetObject(stName, culture);
      public string GetString(Type type, string stName) => GetString(type, stName, CultureInfo.CurrentUICulture);
      public string GetString(Type type, string stName, CultureInfo culture) => new ResourceManager(type).GetString(stName, culture);
   }

   /// <summary>
   /// Knows at most one project, the one in the static Primary field that the tests set when they
   /// open a project.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Static, so it outlives a single test and is replaced by each newly opened project.
      /// </summary>
      public static TestProject Primary;
      public IProject PrimaryProject => Primary;
      /// <summary>
      /// An empty array while no project is set.
      /// </summary>
      public IProject[] Projects => Primary == null ? new IProject[0] : new IProject[] { Primary };
      /// <summary>
      /// Only the handle of the current project matches; any other handle gives null.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Primary != null && Primary.Handle == nProjectHandle ? Primary : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// Holds the handle and the active application; the path ignores writes and the selection is
   /// always empty.
   /// </summary>
   public class TestProject : IProject
   {
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public TestProject(int nHandle) { Handle = nHandle; }
      public int Handle { get; }
      public string Path { get => null; set { } }
      public string Id { get; set; } = "Test";
      /// <summary>
      /// The code indicator test sets this to the application it later compiles.
      /// </summary>
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      /// <summary>
      /// Assigned selections are dropped; every read gives a new empty array.
      /// </summary>
      public ISVNode[] SelectedSVNodes { get => new ISVNode[0]; set { } }
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
   }

   /// <summary>
   /// Swallows every error, warning and information message; prompts answer with the given default
   /// result.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      /// <summary>
      /// Returns no selection of items, just the default result.
      /// </summary>
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>
   /// Nothing is ever online: no devices or applications are found and no online events fire.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager2")]
   public class TestOnlineManager : IOnlineManager2
   {
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } } public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } } public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } } public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } } public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
      public IOnlineApplication GetApplication(Guid guidApplication) => null;
      public event AfterApplicationDownloadEventHandler AfterApplicationDownload { add { } remove { } }
      public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout { add { } remove { } }
      public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload { add { } remove { } }
      public event BeforeApplicationLoginEventHandler BeforeApplicationLogin { add { } remove { } }
      /// <summary>
      /// Creating a watch throws NotSupportedException.
      /// </summary>
      public IOnlineVarRef CreateWatch(IVarRef varRef) => throw new NotSupportedException();
   }

   /// <summary>The code of the application as compiled last and as downloaded last.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9")]
   public class TestLanguageModelManager : ILanguageModelManager9, ICompilerVersionManager6
   {
      /// <summary>
      /// Explicit implementations are reachable only through an ILanguageModelManager21 reference.
      /// </summary>
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      /// <summary>
      /// Static, so a test sets both contexts before the system instances are created, and every
      /// instance returns the same contexts.
      /// </summary>
      public static TestCompileContext Compiled;
      public static TestCompileContext Downloaded;
      /// <summary>
      /// Compiles nothing: it only raises AfterCompile for the given application, and does nothing
      /// when no handler is attached.
      /// </summary>
      public void Compile(Guid guidApplication) => AfterCompile?.Invoke(this, new CompileEventArgs(guidApplication));
      /// <summary>
      /// Through ILanguageModelManager9 this gives the downloaded context, while the
      /// ILanguageModelManager21 member of the same name gives null, so the result depends on the
      /// interface used.
      /// </summary>
      IReferenceContext ILanguageModelManager9.GetReferenceContextIfAvailable(Guid guidApplication) => Downloaded;
      /// <summary>
      /// The only event here that keeps its handlers.
      /// </summary>
      public event CompileEventHandler AfterCompile;
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
      /// <summary>
      /// Every compiler version counts as supported.
      /// </summary>
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      /// <summary>
      /// The compiled context is returned for any application GUID.
      /// </summary>
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) => Compiled;
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => null;
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = null; return null; }
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) => new IVariable[0];
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => new IPreCompileContext[0];
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => false;
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => false;
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) => null;
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => null;
      int ILanguageModelManager21.PendingLibrariesInLoadQueue => 0;
      ITypeInfo ILanguageModelManager21.TypeInfo => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts => new IPreCompileContext[0];
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
   }

   /// <summary>
   /// Maps object GUIDs to checksums and serves both as compile context and as reference context;
   /// Add returns this so calls can be chained.
   /// </summary>
   public class TestCompileContext : ICompileContext, IReferenceContext
   {
      private readonly System.Collections.Generic.Dictionary<Guid, long> _checksums = new System.Collections.Generic.Dictionary<Guid, long>();
      /// <summary>
      /// Uses the indexer, so adding the same GUID twice keeps the last checksum.
      /// </summary>
      public TestCompileContext Add(Guid objectGuid, long checksum) { _checksums[objectGuid] = checksum; return this; }
      /// <summary>
      /// Returns a new compiled POU on each call, or null for an unknown GUID; in the code
      /// indicator test "Edited" gives 2 compiled against 1 downloaded and "Kept" 7 against 7.
      /// </summary>
      public ICompiledPOU GetCompiledPOU(Guid objectGuid) => _checksums.ContainsKey(objectGuid) ? new TestCompiledPOU(_checksums[objectGuid]) : null;
      public ISignature GetSignatureById(int nSignatureId) => null;
      public IScope CreateGlobalIScope() => throw new NotSupportedException();
      public ISignature GetSignature(Guid objectGuid) => throw new NotSupportedException();
      /// <summary>
      /// Always Guid.Empty, whatever application the context was made for.
      /// </summary>
      public Guid ApplicationGuid => Guid.Empty;
      public ISignature GetSignature(string stName) => null;
      public IScope CreateIScope(int nSignatureId) => throw new NotSupportedException();
      public string[] InstancePaths(ISignature signature, out IVariable[] variables, out ISignature[] signatures) => throw new NotSupportedException();
   }

   /// <summary>
   /// A compiled POU that carries only its checksum; every other member is empty or null.
   /// </summary>
   public class TestCompiledPOU : ICompiledPOU3
   {
      public TestCompiledPOU(long checksum) { Checksum = checksum; }
      public long Checksum { get; }
      public int SignatureId => 0;
      public IBreakpointList BreakpointList => null;
      public string Name => null;
      public IStatement ParseTree => null;
   }

   /// <summary>A program organisation unit (the object type the code indicators are shown for).</summary>
   [TypeGuid("{0E3C5A57-91B4-4E7A-A2B8-6C1F7D3E9A10}")]
   public class TestPou : PELTELOR.ElreVia.POUObject.IPOUObject
   {
      public void HandleRenamed() { }
      public Guid Namespace => Guid.Empty;
      public IMetaObject MetaObject { get; set; }
      public IUniqueIdGenerator UniqueIdGenerator => null;
      /// <summary>
      /// Returns an empty string and leaves the position and length as they were.
      /// </summary>
      public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
      public PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface => null;
      public PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }
   }

   /// <summary>
   /// Takes all behaviour from the library's MessageStorage and only adds the registration under
   /// the storage interface.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageStorage2")]
   public class TestMessageStorage : PELTELOR.ElreVia.MessageStorage.MessageStorage, IMessageStorage2
   {
   }

   /// <summary>
   /// Registered by type GUID instead of a system interface name.
   /// </summary>
   [TypeGuid("{5B7A6E0C-2C57-4C8E-9F0D-0A8F3C1D2E41}")]
   public class TestToolTipService : IToolTipService2
   {
      /// <summary>
      /// Hands back the comment text unchanged.
      /// </summary>
      public string ConvertReStructuredTextDocuCommentToPlainText(string stDocuComment) => stDocuComment;
   }

   /// <summary>
   /// Provides no structured views: null and Guid.Empty for any root object type.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.ObjectManager.IStructuredViewDeterminator")]
   public class TestStructuredViewDeterminator : IStructuredViewDeterminator
   {
      public IStructuredView GetStructuredViewForRootObjectType(int nProjectHandle, Type rootObjectType) => null;
      public Guid GetStructuredViewGuidForRootObjectType(Type rootObjectType) => Guid.Empty;
   }
}
