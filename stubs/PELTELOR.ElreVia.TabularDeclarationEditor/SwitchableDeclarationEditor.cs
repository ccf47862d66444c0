// Stand-in for the platform's switchable declaration editor (textual or tabular view of a declaration), which the
// object editors embed and ask the component manager for. No part holds it: this one shows the textual view only,
// the IEC text editor (506) created by the component manager, and hands every call on to it. Called members only.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
   /// <summary>Where a declaration that is used but not declared may be declared.</summary>
   [Flags]
   public enum UnresolvedDeclarationContext
   {
      InPOUAllowed = 1,
      InGlobalVarListAllowed = 2,
      LogicalVariable = 4,
      // The POU editor's (201) context: the declaration part of a POU, where both may be declared.
      Pou2 = InPOUAllowed | InGlobalVarListAllowed,
      // The GVL editors' (238) contexts: nothing declared elsewhere, and a task-local list (a bit of its own).
      None = 0,
      GlobalVariableTasklocal = 0x2000
   }

   [ReleasedInterface]
   public interface ISwitchableDeclarationEditor : IEditorView
   {
      void Initialize(IEditor editor, Icon smallIcon, Icon largeIcon, ITextDocumentProvider textDocumentProvider, UnresolvedDeclarationContext unresolvedDeclarationContext);

      void SetObject(int nProjectHandle, Guid objectGuid);

      void Reload();

      void Save(bool bCommit);

      /// <summary>The view shown (the GVL editor, 238, freezes a selection in the table only).</summary>
      SwitchableDeclarationEditorMode Mode { get; }
   }

   [ReleasedInterface]
   public interface ISwitchableDeclarationEditor2 : ISwitchableDeclarationEditor
   {
   }

   [ReleasedInterface]
   public interface ISwitchableDeclarationEditor3 : ISwitchableDeclarationEditor2
   {
      bool EnableThemes { get; set; }
   }

   [TypeGuid("{6B0E4C1D-7F2A-4E8B-9C3D-2A5F1E7B8D40}")]
   public class SwitchableDeclarationEditor : UserControl, ISwitchableDeclarationEditor4, IEditor
   {
      private static readonly Guid IECTextEditorTypeGuid = new Guid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}");

      private IIECTextEditor _textEditor;

      public void Initialize(IEditor editor, Icon smallIcon, Icon largeIcon, ITextDocumentProvider textDocumentProvider, UnresolvedDeclarationContext unresolvedDeclarationContext)
      {
         _textEditor = (IIECTextEditor)ComponentManager.Singleton.CreateInstance(IECTextEditorTypeGuid);
         _textEditor.Initialize(editor, smallIcon, largeIcon, textDocumentProvider, MonitoringMode.Hierarchical, false);
         _textEditor.Control.Dock = DockStyle.Fill;
         Controls.Add(_textEditor.Control);
      }

      public bool EnableThemes { get; set; }

      // Only the textual view is shown; the context flags are kept, as the textual view declares nothing itself.
      public SwitchableDeclarationEditorMode Mode => SwitchableDeclarationEditorMode.Textual;

      public UnresolvedDeclarationContextFlags UnresolvedDeclarationContextFlags { get; set; }

      public void SetObject(int nProjectHandle, Guid objectGuid) => _textEditor.SetObject(nProjectHandle, objectGuid);

      public void Reload() => _textEditor.Reload();

      public void Save(bool bCommit) => _textEditor.Save(bCommit);

      public IEditor Editor => _textEditor.Editor;

      // As an editor (the POU editor, 201, reloads and saves its panes as editors): the object of the editor it serves.
      public int ProjectHandle => Editor.ProjectHandle;

      public Guid ObjectGuid => Editor.ObjectGuid;

      public IMetaObject GetObjectToRead() => Editor.GetObjectToRead();

      public IMetaObject GetObjectToModify() => Editor.GetObjectToModify();

      public void Mark(long nPosition, int nLength, object tag) => _textEditor.Mark(nPosition, nLength, tag);

      public void UnmarkAll(object tag) => _textEditor.UnmarkAll(tag);

      public void Select(long nPosition, int nLength) => _textEditor.Select(nPosition, nLength);

      public void GetSelection(out long nPosition, out int nLength) => _textEditor.GetSelection(out nPosition, out nLength);

      public int ComparePositions(long nPosition1, long nPosition2) => _textEditor.ComparePositions(nPosition1, nPosition2);

      public Control Control => this;

      public Control[] Panes => _textEditor.Panes;

      public string Caption => _textEditor.Caption;

      public string Description => _textEditor.Description;

      public Icon SmallIcon => _textEditor.SmallIcon;

      public Icon LargeIcon => _textEditor.LargeIcon;

      public bool CanExecuteStandardCommand(Guid commandGuid) => _textEditor.CanExecuteStandardCommand(commandGuid);

      public void ExecuteStandardCommand(Guid commandGuid) => _textEditor.ExecuteStandardCommand(commandGuid);

      public DockingPosition DefaultDockingPosition => _textEditor.DefaultDockingPosition;

      public DockingPosition PossibleDockingPositions => _textEditor.PossibleDockingPositions;
   }
}
