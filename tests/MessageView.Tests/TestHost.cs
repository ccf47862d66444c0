/*
 * Supplies the host services that the message view tests need, registered as system instances
 * under their interface names. TestEngine serves resources from the plug-ins' assemblies and runs
 * cross-thread calls directly. TestFrame creates each view once through the component manager and
 * hands out editors that a test has put in its table. TestProjectManager reports whatever projects
 * a test adds to its list. The declared events are never raised here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace MessageView.Tests
{
   /// <summary>
   /// The host engine that the platform hands to its plug-ins: a frame that opens the views of the
   /// view factories found by the component manager, the plug-ins' embedded resources, no customization.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine3, IOEMCustomization, IResourceManager
   {
      public IFrame Frame { get; } = new TestFrame();
      public IMessageService MessageService => null;
      public IResourceManager ResourceManager => this;
      public IOEMCustomization OEMCustomization => this;
      public bool HasValue(string stSection, string stKey) => false;
      public object GetValue(string stSection, string stKey) => null;
      /// <summary>
      /// Runs the delegate synchronously on the caller's thread even when bAsync is true, so
      /// callers see its effects at once.
      /// </summary>
      public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
      public event ExitingEventHandler Exiting;
      public event EngineStateHandler UIReady;

      public Icon GetIcon(Type type, string stResourceName)
      {
         // Returns null when the assembly has no resource by that name.
         using (var stream = type.Assembly.GetManifestResourceStream(stResourceName))
            return stream == null ? null : new Icon(stream);
      }

      public Bitmap GetBitmap(Type type, string stResourceName)
      {
         using (var stream = type.Assembly.GetManifestResourceStream(stResourceName))
            return stream == null ? null : new Bitmap(new Bitmap(stream));
      }

      public Cursor GetCursor(Type type, string stResourceName) => null;
      public object GetObject(Type type, string stName) => GetObject(type, stName, null);
      /// <summary>
      /// A new ResourceManager over the type's resources is built on each call. A null culture
      /// means the current UI culture.
      /// </summary>
      public object GetObject(Type type, string stName, CultureInfo culture) => new System.Resources.ResourceManager(type).GetObject(stName, culture);
      public string GetString(Type type, string stName) => GetString(type, stName, null);
      public string GetString(Type type, string stName, CultureInfo culture) => new System.Resources.ResourceManager(type).GetString(stName, culture);
   }

   /// <summary>The host's projects: those a test opens.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public IProject PrimaryProject { get; set; }
      public List<IProject> Opened { get; } = new List<IProject>();
      public IProject[] Projects => Opened.ToArray();
      /// <summary>
      /// Returns null when no opened project has that handle. If several share a handle, the first
      /// one in Opened wins.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => Opened.FirstOrDefault(p => p.Handle == nProjectHandle);
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched, AfterPrimaryProjectSwitched;
   }

   /// <summary>The main window: opens each view once, by its factory's type guid.</summary>
   public class TestFrame : IFrame
   {
      private readonly Dictionary<Guid, IView> _views = new Dictionary<Guid, IView>();

      public IView OpenView(Guid factoryGuid, string stInstanceData)
      {
         IView view;
         // Views are cached per factory guid, so a second OpenView for the same factory returns
         // the first view. stInstanceData is not used.
         if (!_views.TryGetValue(factoryGuid, out view))
         {
            view = ComponentManager.Singleton.CreateInstance<IViewFactory>(factoryGuid).Create();
            _views.Add(factoryGuid, view);
            // Creating the control gives the view a window handle without placing it in a visible
            // form.
            view.Control.CreateControl();
         }
         return view;
      }

      public IView[] GetViews() => _views.Values.ToArray();
      /// <summary>
      /// Because of the cache, this returns at most one view.
      /// </summary>
      public IView[] GetViews(Guid factoryGuid) => _views.Where(v => v.Key == factoryGuid).Select(v => v.Value).ToArray();
      public IView ActiveView { get; set; }
      public void UpdateCaption(IView view) { }
      public void DisplayContextMenu(Guid defaultCommandGuid, Guid[] additionalCommandGuids, ContextMenuFilterCallback filterCallback, Control control, Point clientPos) { }

      public Form Form => null;
      public IViewFactoryManager ViewFactoryManager { get; set; }
      /// <summary>The editors the frame opens, by object guid; no editor opens for any other object.</summary>
      public Dictionary<Guid, IEditorView> Editors { get; } = new Dictionary<Guid, IEditorView>();
      /// <summary>
      /// Only the stub's object guid is used. Objects without an entry in Editors get null.
      /// </summary>
      public IEditorView OpenEditorView(IMetaObjectStub metaObject, Guid factoryGuid, string stInstanceData) => Editors.TryGetValue(metaObject.ObjectGuid, out IEditorView editor) ? editor : null;
      public IEditorView[] GetEditorViews() => new IEditorView[0];
      public IEditorView[] GetEditorViews(IMetaObjectStub metaObject) => new IEditorView[0];
      public IEditorView[] GetEditorViews(int nProjectHandle, Guid objectGuid) => new IEditorView[0];
      /// <summary>
      /// Closing views and lengthy operations throw, so a test fails loudly if the code under test
      /// reaches them.
      /// </summary>
      public void CloseView(IView view) => throw new NotSupportedException();
      public IEditorView EditorViewInFront { get; set; }
      public IProgressCallback StartLengthyOperation() => throw new NotSupportedException();
      public IMessageService MessageService => null;
      public Guid SelectEditorViewFactory(IMetaObjectStub mos) => Guid.Empty;
      public bool FullScreen { get; set; }
      public Icon GetIconForObject(IMetaObjectStub mos, bool bLargeIcon) => null;
      public Icon GetCommonIcon(string stIconName) => null;
      public event ViewCancelEventHandler ViewOpening;
      public event ViewEventHandler ViewOpened;
      public event ViewEventHandler ViewClosed;
   }
}
