using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// Base of the undoable actions of the error list editor: each acts on the editor's view model and
  /// on the error list taken for modification.
  /// </summary>
  internal abstract class AbstractLanrovelErrorListAction : IUndoableAction
  {
    protected AbstractLanrovelErrorListAction(LanrovelErrorListEditorView editor)
    {
      this.Editor = editor ?? throw new ArgumentNullException("editor");
    }

    public LanrovelErrorListEditorView Editor { get; }

    /// <summary>
    /// The edited error list, taken for modification first.
    /// </summary>
    public ILanrovelErrorListObject GetModifiableLanrovelErrorList()
    {
      this.Editor.GetObjectToModify();
      return this.Editor.CurrentLanrovelErrorList ?? throw new InvalidOperationException("Cannot modify this object.");
    }

    public abstract string Description { get; }

    public abstract object Undo();

    public abstract object Redo();

    public bool Merge(IUndoableAction action)
    {
      return false;
    }
  }

  /// <summary>
  /// Appends an empty row to the error list and to the view model; undo removes the last row again.
  /// </summary>
  internal class AddLanrovelErrorListRowAction : AbstractLanrovelErrorListAction
  {
    private readonly int iPos;

    public override string Description => string.Empty;

    public AddLanrovelErrorListRowAction(LanrovelErrorListEditorView editor, LanrovelErrorListRow row, int iPos, int iIndex)
      : base(editor)
    {
      this.iPos = iPos;
    }

    public override object Undo()
    {
      this.GetModifiableLanrovelErrorList().RemoveRow(this.iPos);
      this.Editor.Model.Remove(this.iPos);
      return null;
    }

    public override object Redo()
    {
      ILanrovelErrorListObject errorList = this.GetModifiableLanrovelErrorList();
      errorList.AddEmptyRow();
      LanrovelErrorListRow row = errorList.GetTextListRowAt(errorList.Count - 1);
      this.Editor.Model.Insert(errorList.Count - 1, row.ID, row.Default, row.LanguageTexts);
      return null;
    }
  }

  /// <summary>
  /// Replaces a row of the error list by its new copy (redo) or its old copy (undo) and shows that
  /// copy in the view model's node of the same ID.
  /// </summary>
  internal class ChangeLanrovelErrorListRowAction : AbstractLanrovelErrorListAction
  {
    private readonly LanrovelErrorListRow oldRow;
    private readonly LanrovelErrorListRow newRow;
    private readonly int iPos;
    private readonly int iIndex;

    public override string Description => string.Empty;

    public ChangeLanrovelErrorListRowAction(LanrovelErrorListEditorView editor, LanrovelErrorListRow oldRow, LanrovelErrorListRow newRow, int iPos, int iIndex)
      : base(editor)
    {
      this.oldRow = oldRow ?? throw new ArgumentNullException("oldRow");
      this.newRow = newRow ?? throw new ArgumentNullException("newRow");
      this.iPos = iPos;
      this.iIndex = iIndex;
    }

    public override object Undo()
    {
      return this.Apply(this.newRow, this.oldRow);
    }

    public override object Redo()
    {
      return this.Apply(this.oldRow, this.newRow);
    }

    private object Apply(LanrovelErrorListRow from, LanrovelErrorListRow to)
    {
      int index = this.Editor.Model.IndexOf(from.ID, this.iIndex);
      ILanrovelErrorListObject errorList = this.GetModifiableLanrovelErrorList();
      errorList.RemoveRow(this.iPos);
      LanrovelErrorListRow row = (LanrovelErrorListRow)to.Clone();
      errorList.InsertRow(row, this.iPos);
      if (index >= 0 && index < this.Editor.Model.Sentinel.ChildCount)
      {
        LanrovelErrorListNode node = (LanrovelErrorListNode)this.Editor.Model.Sentinel.GetChild(index);
        node.Id = row.ID;
        node.Default = row.Default;
        node.LanguageTexts = row.LanguageTexts;
        this.Editor.Model.RaiseChanged(new TreeTableModelEventArgs(this.Editor.Model.Sentinel, index, node));
      }
      return row;
    }
  }
}
