// Test helper: the host services the project localization plug-in (207) asks for (the IDE host is not
// rebuilt): an engine with an empty frame, the editor manager, and a project manager with one open project.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace ProjectLocalization.Tests
{
   /// <summary>
   /// Implements both the engine and IFrame, so the engine can hand itself back as its own frame.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IFrame
   {
      /// <summary>
      /// Returns this engine, so calls through Frame land on the IFrame members below.
      /// </summary>
      public IFrame Frame => this;
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => null;
      public IOEMCustomization OEMCustomization => null;
      /// <summary>
      /// Runs the delegate synchronously on the caller's thread and ignores bAsync; its return
      /// value is passed back.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Handlers are accepted and dropped, so the engine events never fire.
      /// </summary>
      public event ExitingEventHandler Exiting { add { } remove { } }
      public event EngineStateHandler UIReady { add { } remove { } }
      /// <summary>
      /// Empty lists: the frame reports no open editors or views, even after OpenView.
      /// </summary>
      public IEditorView[] GetEditorViews() => new IEditorView[0];
      public IView[] GetViews() => new IView[0];
      /// <summary>
      /// Creates the component for factoryGuid, casts it to IViewFactory and returns the new view.
      /// stInstanceData is ignored, the view is not remembered, and a component that is not a view
      /// factory causes an InvalidCastException.
      /// </summary>
      public IView OpenView(Guid factoryGuid, string stInstanceData) => ((IViewFactory)ComponentManager.Singleton.CreateInstance(factoryGuid)).Create();
      /// <summary>
      /// Plain stored properties with no side effects; setting them changes nothing else here.
      /// </summary>
      public IEditorView EditorViewInFront { get; set; }
      public IView ActiveView { get; set; }

      /// <summary>
      /// The members that throw mark frame features that the localization job is not expected to
      /// use, so any use of them shows up as an exception.
      /// </summary>
      public Form Form => throw new NotSupportedException();
      public IViewFactoryManager ViewFactoryManager => throw new NotSupportedException();
      public IEditorView OpenEditorView(IMetaObjectStub metaObject, Guid factoryGuid, string stInstanceData) => throw new NotSupportedException();
      public IEditorView[] GetEditorViews(IMetaObjectStub metaObject) => throw new NotSupportedException();
      public IEditorView[] GetEditorViews(int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      public void CloseView(IView view) => throw new NotSupportedException();
      public IView[] GetViews(Guid factoryGuid) => throw new NotSupportedException();
      /// <summary>
      /// Caption updates are accepted and ignored.
      /// </summary>
      public void UpdateCaption(IView view) { }
      public IProgressCallback StartLengthyOperation() => throw new NotSupportedException();
      public void DisplayContextMenu(Guid defaultCommandGuid, Guid[] additionalCommandGuids, ContextMenuFilterCallback filterCallback, Control control, Point clientPos) => throw new NotSupportedException();
      public Guid SelectEditorViewFactory(IMetaObjectStub mos) => throw new NotSupportedException();
      /// <summary>
      /// Stored only, with no effect on any form.
      /// </summary>
      public bool FullScreen { get; set; }
      public Icon GetIconForObject(IMetaObjectStub mos, bool bLargeIcon) => throw new NotSupportedException();
      public Icon GetCommonIcon(string stIconName) => throw new NotSupportedException();
      /// <summary>
      /// View events accept handlers but never fire.
      /// </summary>
      public event ViewCancelEventHandler ViewOpening { add { } remove { } }
      public event ViewEventHandler ViewOpened { add { } remove { } }
      public event ViewEventHandler ViewClosed { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IEditorManager")]
   public class TestEditorManager : IEditorManager
   {
      /// <summary>
      /// Saving all editors does nothing, silent or not, so a job that saves first goes on with the
      /// project unchanged.
      /// </summary>
      public void SaveAllEditors(bool bSilent) { }
   }

   /// <summary>
   /// Every message is dropped, and each prompt returns its defaultResult, so nothing blocks on
   /// user input.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
   public class TestMessageService : IMessageServiceWithKeys
   {
      public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
      public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) { selection = null; return defaultResult; }
      public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
      public void ResetStoredResult(string stStoredResultKey) { }
   }

   /// <summary>
   /// Registered under the ILanguageModelManager21 name. Every member is an explicit
   /// implementation, so it can be reached only through that interface, and nearly all of them
   /// throw.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21")]
   public class TestLanguageModelManager : ILanguageModelManager21
   {
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureInserted { add { } remove { } }
      event EventHandler<SignatureChangedEventArgs> ILanguageModelManager21.SignatureChanged { add { } remove { } }
      ILanguageModelBuilder ILanguageModelManager21.CreateLanguageModelBuilder() => throw new NotSupportedException();
      IScanner ILanguageModelManager21.CreateScanner(string stText, bool b1, bool b2, bool b3, bool b4) => throw new NotSupportedException();
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => throw new NotSupportedException();
      IExpressionTypifier ILanguageModelManager21.CreateTypifier(Guid guidApplication, int nPosition, bool b1, bool b2) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetCompileContext(Guid guidApplication) => throw new NotSupportedException();
      IPreCompileContext ILanguageModelManager21.GetPrecompileContext(Guid guidApplication) => throw new NotSupportedException();
      /// <summary>
      /// Assigns the out parameter and then throws, so the caller gets an exception either way.
      /// </summary>
      ISignature ILanguageModelManager21.FindSignature(Guid guidObject, out IPreCompileContext context) { context = default; throw new NotSupportedException(); }
      IVariable[] ILanguageModelManager21.GetAllVariables(ISignature2 signature) => throw new NotSupportedException();
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => throw new NotSupportedException();
      bool ILanguageModelManager21.IsExcludedFromBuild(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => throw new NotSupportedException();
      void ILanguageModelManager21.RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => throw new NotSupportedException();
      void ILanguageModelManager21.ForceRebuildAll(Guid guidApplication) => throw new NotSupportedException();
      void ILanguageModelManager21.ClearDownloadContext(Guid guidApplication) => throw new NotSupportedException();
      bool ILanguageModelManager21.ExecutionpointLoggingEnabled(Guid guidApplication) => throw new NotSupportedException();
      ICompileContext ILanguageModelManager21.GetReferenceContextIfAvailable(Guid guidApplication) => throw new NotSupportedException();
      string ILanguageModelManager21.GetApplicationNameByGuid(Guid guidApplication) => throw new NotSupportedException();
      int ILanguageModelManager21.PendingLibrariesInLoadQueue { get => throw new NotSupportedException(); }
      ITypeInfo ILanguageModelManager21.TypeInfo { get => throw new NotSupportedException(); }
      IPreCompileContext[] ILanguageModelManager21.LibraryContexts { get => throw new NotSupportedException(); }
      /// <summary>
      /// Compile and library-load events take handlers and drop them.
      /// </summary>
      event CompileEventHandler ILanguageModelManager21.BeforeCompile { add { } remove { } }
      event EventHandler ILanguageModelManager21.AfterLazyLibraryLoad { add { } remove { } }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjects5
   {
      /// <summary>
      /// Static and shared with TestProject.Path: tests set it before the job runs, and the project
      /// reads and writes it here. It keeps its value across tests until it is overwritten.
      /// </summary>
      public static string ProjectPath;
      /// <summary>
      /// A new TestProject on every read, so two reads are different objects. Only Path lasts
      /// between them, through the static field; an Id or ActiveApplication set on one instance is
      /// lost on the next read.
      /// </summary>
      public IProject PrimaryProject => new TestProject();
      /// <summary>
      /// Always a one-element array holding a fresh primary project.
      /// </summary>
      public IProject[] Projects => new IProject[] { PrimaryProject };
      /// <summary>
      /// Ignores the handle and answers the primary project for any value.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => PrimaryProject;
      /// <summary>
      /// None of the project-manager events ever fire.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event QueryProjectConcurrentlyUsedEventHandler QueryProjectConcurrentlyUsed { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// Minimal project that holds only a path, an id and an active application.
   /// </summary>
   public class TestProject : IProject
   {
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
      /// <summary>
      /// Fixed at 1 for every instance.
      /// </summary>
      public int Handle => 1;
      /// <summary>
      /// Reads and writes TestProjectManager.ProjectPath, so a new path set through any project
      /// instance is seen by all later instances.
      /// </summary>
      public string Path { get => TestProjectManager.ProjectPath; set => TestProjectManager.ProjectPath = value; }
      /// <summary>
      /// Defaults to "Test" and is kept per instance, so it resets with each new project from the
      /// manager.
      /// </summary>
      public string Id { get; set; } = "Test";
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      /// <summary>
      /// Reads give an empty array, and assigned selections are dropped.
      /// </summary>
      public ISVNode[] SelectedSVNodes { get => new ISVNode[0]; set { } }
      /// <summary>
      /// No attribute is ever reported, in either overload.
      /// </summary>
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      /// <summary>
      /// Profile lookup throws, so a job that needs the project's profile fails at once.
      /// </summary>
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
   }
}
