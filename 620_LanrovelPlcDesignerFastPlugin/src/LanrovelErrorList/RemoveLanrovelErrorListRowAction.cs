/*
 * Undoable removal of one row, kept in step between the modifiable text list and the editor's
 * model. Each keeps its own position for the row, since the two may order rows differently.
 */
namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  internal class RemoveLanrovelErrorListRowAction : AbstractLanrovelErrorListAction
  {
    #region Fields

    private LanrovelErrorListRow row;
    private readonly int iPos;
    private readonly int iIndex;

    #endregion

    #region Properties

    public override string Description { get { return string.Empty; } }

    #endregion

    #region Constructors

    public RemoveLanrovelErrorListRowAction(LanrovelErrorListEditorView editor, LanrovelErrorListRow row, int iPos, int iIndex) 
      : base(editor)
    {
      // With no row given, the row is read from the list at iPos now, so Undo can reinsert it
      // after Redo has removed it.
      if (row == null)
      {
        var textList = GetModifiableLanrovelErrorList();
        this.row = textList.GetTextListRowAt(iPos);
      }
      else
      {
        this.row = row;
      }
      this.iPos = iPos;
      this.iIndex = iIndex;
    }

    #endregion

    #region Methods

    public override object Undo()
    {
      GetModifiableLanrovelErrorList().InsertRow(row, iPos);
      // Reinserts the row using its current ID, default text and language texts.
      Editor.Model.Insert(iIndex, row.ID, row.Default, row.LanguageTexts);
      return row;
    }

    public override object Redo()
    {
      GetModifiableLanrovelErrorList().RemoveRow(iPos);
      Editor.Model.Remove(iIndex);
      return row;
    }

    #endregion
  }
}
