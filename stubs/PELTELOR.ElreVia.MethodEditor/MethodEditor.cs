// Stand-in for the platform's method editor plug-in (no part holds it): the component manager creates it for the
// ST (331) and ladder (587) method editor factories. It frames the editor view of the method's body, keeps the
// method's meta object for that view (which reads and modifies it through this editor) and writes it back to the
// object manager on save. It shows no declaration pane.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.MethodEditor
{
   [TypeGuid("{8E3A4C71-5B2D-4F6E-A1C9-7D0B3E52F964}")]
   public class MethodEditor : UserControl, IMethodEditor
   {
      private IEditorView _implementationEditorView;
      private IMetaObject _metaObject;

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      private IEditorView Inner => _implementationEditorView ?? throw new ApplicationException("The sub-editor of this method editor instance has not been set yet.");

      public void Initialize(IEditorView implementationEditorView)
      {
         _implementationEditorView = implementationEditorView ?? throw new ArgumentNullException(nameof(implementationEditorView));
         _implementationEditorView.Control.Dock = DockStyle.Fill;
         Controls.Clear();
         Controls.Add(_implementationEditorView.Control);
      }

      public int ProjectHandle { get; private set; }

      public Guid ObjectGuid { get; private set; }

      public void SetObject(int nProjectHandle, Guid objectGuid)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         _metaObject = null;
         if (Inner.Editor != this)
            Inner.Editor.SetObject(nProjectHandle, objectGuid);
      }

      public IMetaObject GetObjectToRead() => _metaObject ?? (_metaObject = ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid));

      public IMetaObject GetObjectToModify()
      {
         if (_metaObject == null || !ObjectMgr.IsObjectToModify(_metaObject))
            _metaObject = ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
         return _metaObject;
      }

      public void Reload()
      {
         _metaObject = null;
         if (Inner.Editor != this)
            Inner.Editor.Reload();
      }

      /// <summary>The body's view saves into the object it modified through this editor, which then goes back.</summary>
      public void Save(bool bCommit)
      {
         if (Inner.Editor != this)
            Inner.Editor.Save(bCommit);
         if (_metaObject != null && ObjectMgr.IsObjectToModify(_metaObject))
         {
            ObjectMgr.SetObject(_metaObject, bCommit, this);
            _metaObject = null;
         }
      }

      public IEditor Editor => this;
      public Control Control => this;
      public Control[] Panes => new[] { Inner.Control };
      public string Caption => ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;
      public string Description => ObjectMgr.GetFullName(ProjectHandle, ObjectGuid);
      public Icon SmallIcon => _implementationEditorView?.SmallIcon;
      public Icon LargeIcon => _implementationEditorView?.LargeIcon;
      public DockingPosition DefaultDockingPosition => DockingPosition.Document;
      public DockingPosition PossibleDockingPositions => DockingPosition.Document;
      public bool CanExecuteStandardCommand(Guid commandGuid) => _implementationEditorView != null && _implementationEditorView.CanExecuteStandardCommand(commandGuid);
      public void ExecuteStandardCommand(Guid commandGuid) => Inner.ExecuteStandardCommand(commandGuid);
      public void Mark(long nPosition, int nLength, object tag) => Inner.Mark(nPosition, nLength, tag);
      public void UnmarkAll(object tag) => Inner.UnmarkAll(tag);
      public void Select(long nPosition, int nLength) => Inner.Select(nPosition, nLength);
      public void GetSelection(out long nPosition, out int nLength) => Inner.GetSelection(out nPosition, out nLength);
      public int ComparePositions(long nPosition1, long nPosition2) => Inner.ComparePositions(nPosition1, nPosition2);
   }
}
