/*
 * Undoable sort of the editor's rows. It is replayed by reordering the model from an ID-to-index
 * mapping rather than by sorting again.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  internal class SortLanrovelErrorListColumnAction : AbstractLanrovelErrorListAction
  {
    private readonly Dictionary<string, int> idToIndexMappingBefore;

    private readonly Dictionary<string, int> idToIndexMappingAfter;

    #region Properties

    public override String Description { get { return String.Empty; } }

    #endregion

    #region Constructor

    public SortLanrovelErrorListColumnAction(LanrovelErrorListEditorView editor, Dictionary<String, int> idToIndexMappingBefore,
      Dictionary<String, int> idToIndexMappingAfter)
      : base(editor)
    {
      // Keeps the caller's dictionaries themselves, not copies, so they must not be changed after
      // the action is created.
      this.idToIndexMappingBefore = idToIndexMappingBefore;
      this.idToIndexMappingAfter = idToIndexMappingAfter;
    }

    #endregion

    #region Methods

    public override object Undo()
    {
      Editor.Model.SortByIndexMapping(idToIndexMappingBefore);
      // Returns null because no single row is affected.
      return null;
    }

    public override object Redo()
    {
      Editor.Model.SortByIndexMapping(idToIndexMappingAfter);
      return null;
    }

    #endregion
  }
}
