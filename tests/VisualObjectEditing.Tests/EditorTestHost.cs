using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace VisualObject.Tests
{
   /// <summary>Test helper: the host's DPI adapter as the visual editor asks for it: controls keep their size.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.Views.IDpiAdapter")]
   public class EditorTestDpiAdapter : IDpiAdapter
   {
      public void AdaptControl(Control control) { }
      public void AdaptControl(Control control, ref Size size) { }
   }

   /// <summary>Test helper: the host's main window (not rebuilt), whose form the editor reads through the frame form
   /// (227); it holds no views; the editor in front is the one a test sets.</summary>
   public class EditorTestFrame : IFrame
   {
      private readonly Lazy<Form> _form = new Lazy<Form>(() => new Form { Text = "Test" });
      public IEditorView EditorViewInFront { get; set; }
      IEditorView IFrame.OpenEditorView(IMetaObjectStub metaObject, Guid factoryGuid, string stInstanceData) => null;
      IEditorView[] IFrame.GetEditorViews() => new IEditorView[0];
      IEditorView[] IFrame.GetEditorViews(IMetaObjectStub metaObject) => new IEditorView[0];
      IEditorView[] IFrame.GetEditorViews(int nProjectHandle, Guid objectGuid) => new IEditorView[0];
      IView IFrame.OpenView(Guid factoryGuid, string stInstanceData) => null;
      void IFrame.CloseView(IView view) { }
      IView[] IFrame.GetViews() => new IView[0];
      IView[] IFrame.GetViews(Guid factoryGuid) => new IView[0];
      void IFrame.UpdateCaption(IView view) { }
      IProgressCallback IFrame.StartLengthyOperation() => null;
      void IFrame.DisplayContextMenu(Guid defaultCommandGuid, Guid[] additionalCommandGuids, ContextMenuFilterCallback filterCallback, Control control, Point clientPos) { }
      Guid IFrame.SelectEditorViewFactory(IMetaObjectStub mos) => Guid.Empty;
      Icon IFrame.GetIconForObject(IMetaObjectStub mos, bool bLargeIcon) => null;
      Icon IFrame.GetCommonIcon(string stIconName) => null;
      public Form Form => _form.Value;
      IViewFactoryManager IFrame.ViewFactoryManager => null;
      /// <summary>The view in front, which the editor's commands read (the one a test sets).</summary>
      public IView ActiveView { get; set; }
      IMessageService IFrame.MessageService => null;
      bool IFrame.FullScreen { get => false; set { } }
      event ViewCancelEventHandler IFrame.ViewOpening { add { } remove { } }
      event ViewEventHandler IFrame.ViewOpened { add { } remove { } }
      event ViewEventHandler IFrame.ViewClosed { add { } remove { } }
   }
}
