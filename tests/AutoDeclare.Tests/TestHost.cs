using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;

namespace AutoDeclare.Tests
{
   /// <summary>The host engine: its main window opens the editors the auto declare asks for; its resources are the names.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
   public class TestEngine3 : IEngine3, IResourceManager
   {
      /// <summary>
      /// Static, so every engine instance and every test share one frame and one OpenedEditors
      /// list.
      /// </summary>
      public static readonly TestFrame TheFrame = new TestFrame();

      public IFrame Frame => TheFrame;
      public IMessageService MessageService => throw new NotSupportedException();
      public IResourceManager ResourceManager => this;
      public IOEMCustomization OEMCustomization => throw new NotSupportedException();
      /// <summary>
      /// Runs the delegate synchronously on the calling thread and ignores bAsync, so work meant
      /// for the primary thread is finished before the call returns.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      /// <summary>
      /// Handlers are discarded here and in the next line, so UIReady and Exiting never reach a
      /// subscriber.
      /// </summary>
      public event EngineStateHandler UIReady { add { } remove { } }
      public event ExitingEventHandler Exiting { add { } remove { } }
      /// <summary>
      /// Returns the resource name itself and ignores the type, so any message built from resources
      /// contains key names rather than localized text; the overload below also ignores the
      /// culture.
      /// </summary>
      public string GetString(Type type, string stName) => stName;
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => stName;
      /// <summary>
      /// No icons, bitmaps, cursors or resource objects are provided; every such lookup returns
      /// null.
      /// </summary>
      public Icon GetIcon(Type type, string stResourceName) => null;
      public Bitmap GetBitmap(Type type, string stResourceName) => null;
      public Cursor GetCursor(Type type, string stResourceName) => null;
      public object GetObject(Type type, string stName) => null;
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => null;
   }

   /// <summary>The host's main window (not rebuilt): it keeps the objects whose editors were opened.</summary>
   public class TestFrame : IFrame, IViewFactoryManager
   {
      /// <summary>
      /// Appended to and never cleared, so a guid can appear several times and entries from earlier
      /// tests remain.
      /// </summary>
      public readonly List<Guid> OpenedEditors = new List<Guid>();

      /// <summary>
      /// Records the object's guid and returns null instead of a view; no editor is created.
      /// </summary>
      IEditorView IFrame.OpenEditorView(IMetaObjectStub metaObject, Guid factoryGuid, string stInstanceData) { OpenedEditors.Add(metaObject.ObjectGuid); return null; }
      /// <summary>
      /// The frame serves as its own view factory manager, which is why it implements both
      /// interfaces.
      /// </summary>
      IViewFactoryManager IFrame.ViewFactoryManager => this;
      /// <summary>
      /// No editor is ever in front, and assignments are ignored.
      /// </summary>
      IEditorView IFrame.EditorViewInFront { get => null; set { } }
      /// <summary>
      /// Reports Guid.Empty as the default editor factory for every object type.
      /// </summary>
      Guid IViewFactoryManager.GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes) => Guid.Empty;
      IEditorView[] IFrame.GetEditorViews() => throw new NotSupportedException();
      IEditorView[] IFrame.GetEditorViews(IMetaObjectStub metaObject) => throw new NotSupportedException();
      IEditorView[] IFrame.GetEditorViews(int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      IView IFrame.OpenView(Guid factoryGuid, string stInstanceData) => throw new NotSupportedException();
      void IFrame.CloseView(IView view) => throw new NotSupportedException();
      IView[] IFrame.GetViews() => throw new NotSupportedException();
      IView[] IFrame.GetViews(Guid factoryGuid) => throw new NotSupportedException();
      void IFrame.UpdateCaption(IView view) => throw new NotSupportedException();
      IProgressCallback IFrame.StartLengthyOperation() => throw new NotSupportedException();
      void IFrame.DisplayContextMenu(Guid defaultCommandGuid, Guid[] additionalCommandGuids, ContextMenuFilterCallback filterCallback, Control control, Point clientPos) => throw new NotSupportedException();
      Guid IFrame.SelectEditorViewFactory(IMetaObjectStub mos) => throw new NotSupportedException();
      Icon IFrame.GetIconForObject(IMetaObjectStub mos, bool bLargeIcon) => throw new NotSupportedException();
      Icon IFrame.GetCommonIcon(string stIconName) => throw new NotSupportedException();
      Form IFrame.Form => throw new NotSupportedException();
      IView IFrame.ActiveView { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      IMessageService IFrame.MessageService => throw new NotSupportedException();
      bool IFrame.FullScreen { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      event ViewCancelEventHandler IFrame.ViewOpening { add { } remove { } }
      event ViewEventHandler IFrame.ViewOpened { add { } remove { } }
      event ViewEventHandler IFrame.ViewClosed { add { } remove { } }
      Guid[] IViewFactoryManager.ViewFactories => throw new NotSupportedException();
      IViewFactory IViewFactoryManager.GetViewFactory(Guid factoryGuid) => throw new NotSupportedException();
      Guid[] IViewFactoryManager.EditorViewFactories => throw new NotSupportedException();
      IEditorViewFactory IViewFactoryManager.GetEditorViewFactory(Guid factoryGuid) => throw new NotSupportedException();
      Guid[] IViewFactoryManager.GetEditorViewFactories(Type objectType, Type[] embeddedObjectTypes) => throw new NotSupportedException();
      void IViewFactoryManager.SetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes, Guid factoryGuid) => throw new NotSupportedException();
   }

   /// <summary>The host's projects: the one the test opened is the primary project (it has no active application).</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Set by the tests for each new project; null until the first test sets it.
      /// </summary>
      public static IProject Primary;

      public IProject PrimaryProject => Primary;
      /// <summary>
      /// Wraps Primary even when it is null, so the array always has exactly one element.
      /// </summary>
      public IProject[] Projects => new[] { Primary };
      /// <summary>
      /// With no primary project, Primary?.Handle is null, which never equals an int, so the result
      /// is null; otherwise only the primary's own handle matches.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Primary?.Handle == nProjectHandle ? Primary : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>A project the test opens.</summary>
   public class TestProject : IProject
   {
      public TestProject(int nHandle) { Handle = nHandle; }
      public int Handle { get; }
      public string Path { get; set; }
      public string Id { get; set; }
      /// <summary>
      /// Never set by the tests, so it stays Guid.Empty.
      /// </summary>
      public Guid ActiveApplication { get; set; }
      public bool Library => false;
      /// <summary>
      /// Each read returns a new empty array, and assignments are ignored.
      /// </summary>
      public ISVNode[] SelectedSVNodes { get => new ISVNode[0]; set { } }
      /// <summary>
      /// The project reports no attributes of either kind.
      /// </summary>
      public bool HasAttribute(Guid attribute) => false;
      public bool HasAttribute(ProjectAttributes attribute) => false;
      public bool GetProfile(out Profile profile, out string stProfileName) => throw new NotSupportedException();
      public event ProjectChangedEventHandler SelectionChanged { add { } remove { } }
      public event ActiveApplicationChangedEventHandler ActiveApplicationChanged { add { } remove { } }
      public event ProjectPathChangedHandler PathChanged { add { } remove { } }
   }

   /// <summary>The online UI services (408 holds only their contract): the editors open offline.</summary>
   [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
   public class TestOnlineUIServices : IOnlineUIServices
   {
      /// <summary>
      /// Preselection calls are accepted and do nothing, so no online state is preselected.
      /// </summary>
      public void BeginPreselectOnlineState(OnlineState onlineState) { }
      public void EndPreselectOnlineState() { }
      /// <summary>
      /// Selecting an online state throws in both variants.
      /// </summary>
      bool IOnlineUIServices.SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState) => throw new NotSupportedException();
      bool IOnlineUIServices.SelectOnlineStateFormatted(int nProjectHandle, Guid objectGuid, IInstanceFormatter formatter, out OnlineState onlineState) => throw new NotSupportedException();
   }

   /// <summary>The tool tip service (not used by these jobs).</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IToolTipService2")]
   public class TestToolTipService2 : PELTELOR.ElreVia.LanguageModelUtilities.IToolTipService2
   {
      /// <summary>
      /// Throws if any code tries to convert a documentation comment.
      /// </summary>
      string PELTELOR.ElreVia.LanguageModelUtilities.IToolTipService2.ConvertReStructuredTextDocuCommentToPlainText(string stDocuComment) => throw new NotSupportedException();
   }
}
