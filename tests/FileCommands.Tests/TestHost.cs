/*
 * Provides the host services the file command tests need. Each class carries either a
 * SystemInterface attribute naming a host interface or a TypeGuid attribute. Members that return
 * values give fixed, empty answers, such as a null frame, no online devices, no selected nodes or
 * false for exclusion from build. Most other members throw NotSupportedException rather than
 * return a made-up value. Event accessors accept and drop their handlers, so subscribing succeeds
 * but no event is ever raised. The only state is the static TestProjectManager.Primary field,
 * which the tests set and clear themselves.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.WebView2Wrapper;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineCommands;

namespace FileCommands.Tests
{
   /// <summary>
   /// The attribute names the base IEngine interface, while the class implements IEngine11. Every
   /// member is implemented explicitly, so each is reachable only through a reference of the
   /// interface that declares it.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine11
   {
      // No frame: the commands run as from a script.
      PELTELOR.ElreVia.Core.Views.IFrame IEngine.Frame { get => null; }
      /// <summary>
      /// The message service and the resource manager throw instead of returning null, so a command
      /// that asks for either fails at once with NotSupportedException rather than later with a
      /// null reference.
      /// </summary>
      IMessageService IEngine.MessageService { get => throw new NotSupportedException(); }
      IResourceManager IEngine.ResourceManager { get => throw new NotSupportedException(); }
      /// <summary>
      /// The accessors drop the handler, so UIReady, Exiting and Initialized can be subscribed but
      /// never fire.
      /// </summary>
      event EngineStateHandler IEngine.UIReady { add { } remove { } }
      IOEMCustomization IEngine3.OEMCustomization { get => throw new NotSupportedException(); }
      event ExitingEventHandler IEngine3.Exiting { add { } remove { } }
      /// <summary>
      /// No delegate is run here: any request to invoke on the primary thread throws.
      /// </summary>
      object IEngine3.InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) { throw new NotSupportedException(); }
      event EngineStateHandler IEngine9.Initialized { add { } remove { } }
   }

   /// <summary>
   /// Every method throws NotSupportedException, so any error, warning, information or prompt
   /// raised through this service ends the call with an exception instead of waiting for an answer.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      void IMessageServiceWithKeys.Error(string stMessage, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      void IMessageServiceWithKeys.Warning(string stMessage, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      void IMessageServiceWithKeys.Information(string stMessage, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      /// <summary>
      /// The out parameter gets its default before the throw; the caller never sees it, because the
      /// method never returns normally.
      /// </summary>
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = default; throw new NotSupportedException(); }
      PromptResult IMessageServiceWithKeys.Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) { throw new NotSupportedException(); }
      void IMessageServiceWithKeys.ResetStoredResult(string stStoredResultKey) { throw new NotSupportedException(); }
   }

   /// <summary>
   /// The members of ILanguageModelManager21 and ILanguageModelManager22 are implemented
   /// explicitly. By the usual C# rules, the public members further down implement every other
   /// interface member with a matching signature. Apart from event accessors, the only member that
   /// answers without throwing is the public IsExcludedFromBuild.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
   public class TestLanguageModelManager : ILanguageModelManager17, ILanguageModelManager22
   {
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      event EventHandler ILanguageModelManager22.AfterClearAll { add { } remove { } }
      event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> ILanguageModelManager22.SetLibraryPreCompileContextCompletionPostProcess { add { } remove { } }
      ISignature6 ILanguageModelManager22.GetSignatureForPrecompileID(int nPrecompileId) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature signature) { throw new NotSupportedException(); }
      Guid ILanguageModelManager22.GetApplicationGuidByName(string stApplicationName) { throw new NotSupportedException(); }
      void ILanguageModelManager22.SaveToProject(int nProjectHandle) { throw new NotSupportedException(); }
      void ILanguageModelManager22.ClearAll(bool bClearReferenceContexts) { throw new NotSupportedException(); }
      void ILanguageModelManager22.RemoveLanguageModelOfProject(string stProjectId) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager22.GetLibraryPrecompileContext(string stProjectId) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager22.CheckInterfaceLibraryCompatibility(IPreCompileContext master, IPreCompileContext client) { throw new NotSupportedException(); }
      void ILanguageModelManager22.EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream stream, Guid archiveReaderTypeGuid, string stProjectId, ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData) { throw new NotSupportedException(); }
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader reader, string stProjectId) { throw new NotSupportedException(); }
      void ILanguageModelManager22.SetLibraryPreCompileContextFromArchive(IArchiveReader2 reader, string stProjectId, ISharedDataStorage sharedDataStorage) { throw new NotSupportedException(); }
      int ILanguageModelManager21.PendingLibrariesInLoadQueue { get => throw new NotSupportedException(); }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => throw new NotSupportedException(); }
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) { throw new NotSupportedException(); }
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) { throw new NotSupportedException(); }
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) { throw new NotSupportedException(); }
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) { throw new NotSupportedException(); }
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) { throw new NotSupportedException(); }
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = default; throw new NotSupportedException(); }
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) { throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) { throw new NotSupportedException(); }
      /// <summary>
      /// The explicit version throws, so IsExcludedFromBuild called through an
      /// ILanguageModelManager21 reference fails, even though the public version below returns
      /// false.
      /// </summary>
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) { throw new NotSupportedException(); }
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) { throw new NotSupportedException(); }
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) { throw new NotSupportedException(); }
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) { throw new NotSupportedException(); }
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) { throw new NotSupportedException(); }
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) { throw new NotSupportedException(); }
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) { throw new NotSupportedException(); }
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) { throw new NotSupportedException(); }
      /// <summary>
      /// Through any interface that this public member implements, no object is ever reported as
      /// excluded from build, whatever handle or GUID is passed.
      /// </summary>
      public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid) => false;
      public IScanner CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      public event SimulationModeChangedEventHandler AfterSimulationModeChanged { add { } remove { } }
      public IParser CreateParser(IScanner scanner) => throw new NotSupportedException();
      /// <summary>
      /// This public two-argument CreateTypifier is a different overload from the explicit
      /// four-argument one above, and it throws as well.
      /// </summary>
      public IExpressionTypifier CreateTypifier(Guid guidApplication, int nPosition) => throw new NotSupportedException();
      public IPreCompileContext GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      public IConverterFromIEC GetConverterFromIEC() => throw new NotSupportedException();
      public ILiteralConverter GetConverterToIEC(bool b1, bool b2, DisplayMode mode) => throw new NotSupportedException();
      public byte[] ConvertToRaw(object value, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public object ConvertRaw(byte[] raw, IType type, Guid guidApplication, ByteOrder byteOrder) => throw new NotSupportedException();
      public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
   }

   /// <summary>
   /// Builds the text with Version.ToString: version 3.5.17 gives "3.5.17", and a null version
   /// gives null rather than an exception.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
   public class TestCompilerVersionManager : ICompilerVersionManager5
   {
      public string MapFromInternalToOEMText(Version internalVersion) => internalVersion?.ToString();
   }

   /// <summary>
   /// No device or application is ever online: the two lookups return null and no login, logout,
   /// download or state event fires. Only CreateWatch throws.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
   public class TestOnlineManager : IOnlineManager2
   {
      /// <summary>
      /// All five events on this line drop their handlers the same way as the events below.
      /// </summary>
      public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } } public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } } public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } } public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } } public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
      public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
      public IOnlineApplication GetApplication(Guid guidApplication) => null;
      public event AfterApplicationDownloadEventHandler AfterApplicationDownload { add { } remove { } }
      public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout { add { } remove { } }
      public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload { add { } remove { } }
      public event BeforeApplicationLoginEventHandler BeforeApplicationLogin { add { } remove { } }
      public IOnlineVarRef CreateWatch(IVarRef varRef) => throw new NotSupportedException();
   }

   /// <summary>
   /// Serves the static Primary field as the one open project, or none when it is null.
   /// PrimaryProject returns it and Projects holds it alone. GetProjectByHandle returns it only
   /// when its Handle equals the one asked for: with handle 5, asking for 5 gives Primary and
   /// asking for 6 gives null. Assigning Primary raises none of the switch events.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>The project the test opened; null where none is.</summary>
      public static TestProject Primary;
      public IProject PrimaryProject => Primary;
      /// <summary>
      /// Each read builds a new array, so a caller that changes the array leaves the next read
      /// unaffected.
      /// </summary>
      public IProject[] Projects => Primary == null ? new IProject[0] : new IProject[] { Primary };
      public IProject GetProjectByHandle(int nProjectHandle) => Primary != null && Primary.Handle == nProjectHandle ? Primary : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>A project the test opens.</summary>
   public class TestProject : IProject
   {
      /// <summary>
      /// Handle is fixed at construction. Path, Id and ActiveApplication can be set freely, but
      /// setting them raises neither PathChanged nor ActiveApplicationChanged, whose accessors drop
      /// handlers.
      /// </summary>
      public TestProject(int nHandle, string stPath) { Handle = nHandle; Path = stPath; }
      public int Handle { get; }
      public string Path { get; set; }
      public string Id { get; set; }
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      /// <summary>
      /// The selection is always empty: the setter discards what it is given, and each read returns
      /// a new empty array.
      /// </summary>
      public ISVNode[] SelectedSVNodes { get => new ISVNode[0]; set { } }
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      /// <summary>
      /// GetProfile throws, so any code that needs the project's profile cannot run against this
      /// project.
      /// </summary>
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
   }

   /// <summary>
   /// Identified by a TypeGuid rather than a SystemInterface attribute. Every login operation
   /// throws, and the four compound login events drop their handlers.
   /// </summary>
   [TypeGuid("{7A2E4D9C-AF63-4B58-9C30-5E9D7FB14A82}")]
   public class TestLoginService : ILoginService2
   {
      public LoginServiceFlags ServiceFlags => throw new NotSupportedException();
      public void ConfigureLogin(object owner, List<Guid> guidApplications, LoginServiceFlags flags, OnlineChangeDialogDelegate dlgOnlineChange, PromptDialogDelegate dlgPromptDialog) => throw new NotSupportedException();
      public void ConfigureLogin(object owner, IList<Guid> guidApplications, LoginServiceFlags flags, OnlineChangeDialogHandlerDelegate dlgOnlineChange, LoginDialogHandlerDelegate dlgPromptDialog) => throw new NotSupportedException();
      public bool BeginLogin(object owner) => throw new NotSupportedException();
      public void EndLogin(object owner) => throw new NotSupportedException();
      public PromptResult ShowDefaultLoginPrompt(Guid applicationGuid, PromptChoice choice, LoginPromptType promptType, string[] options) => throw new NotSupportedException();
      public PromptOnlineChangeResult ShowDefaultOnlineChangePrompt(Guid applicationGuid, OnlineChangePromptType promptType, out BootProjectTransferMode transferMode) => throw new NotSupportedException();
      public event CompoundLoginStartedHandler CompoundLoginStarted { add { } remove { } }
      public event CompoundLoginAbortedHandler CompoundLoginAborted { add { } remove { } }
      public event CompoundLoginFinishedHandler CompoundLoginFinished { add { } remove { } }
      public event CompoundAfterLoginFinishedHandler CompoundAfterLoginFinished { add { } remove { } }
   }

   /// <summary>
   /// Navigation reports no history: CanGoBack and CanGoForward are false, and Back, Forward and
   /// ResetBrowser do nothing. Anything that shows content throws: the control, opening a URL,
   /// loading HTML and loading the browser. Settings and PageLoadErrorHtml only store what is
   /// assigned.
   /// </summary>
   [TypeGuid("{8B3F5EAD-B074-4C69-AD41-6FAE80C25B93}")]
   public class TestWebView2Wrapper : IWebView2Wrapper
   {
      public Control Control => throw new NotSupportedException();
      public string PageLoadErrorHtml { get; set; }
      public void OpenUrl(string url) => throw new NotSupportedException();
      public WebView2WrapperSettings Settings { get; set; }
      public bool CanGoBack => false;
      public bool CanGoForward => false;
      public event EventHandler<EventArgs> HistoryChanged { add { } remove { } }
      public System.Threading.Tasks.Task LoadBrowserAsync() => throw new NotSupportedException();
      public void LoadHtml(string htmlContent) => throw new NotSupportedException();
      public void ResetBrowser() { }
      public void Back() { }
      public void Forward() { }
   }
}
