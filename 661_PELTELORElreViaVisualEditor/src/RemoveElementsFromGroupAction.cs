/*
 * An undoable editor action that hands the selected element ids and a group id to GroupingHelper,
 * calling its removal routine on Redo and its add routine on Undo. Both calls share the same
 * position array, former-group element list and hotkey dictionary, so what one call records is
 * available to the other. Each call ends by refreshing the editor's property view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Resources;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal class RemoveElementsFromGroupAction : AbstractVisuAction
    {
        System.Guid[] _elemsToRemoveFromGroup;
        List<GroupingHelper.ElementWithLocation> _lstFormerGroupElems = new List<GroupingHelper.ElementWithLocation>();
        bool _moveInsteadOfDelete;
        /// <summary>
        /// Starts null; each helper call writes positions back through the out parameter, and the
        /// next Undo or Redo receives them as input.
        /// </summary>
        GroupingHelper.BaseElementLocation[] _elemPositions;
        /// <summary>
        /// Cleared before each Redo and after each Undo, so its entries only last from a Redo to
        /// the next Undo.
        /// </summary>
        Dictionary<int, ICollection<IHotkeyInput>> _elemsHotkeyDict = new Dictionary<int, ICollection<IHotkeyInput>>();
        System.Guid _gdGroup; 

        public RemoveElementsFromGroupAction(VisualEditor editor, System.Guid[] selectedIds, System.Guid gdGroup, bool moveInsteadOfDelete)
            : base(editor)
        {
            // Null is rejected here, but an empty array is accepted and passed on.
            if (selectedIds == null) { throw new ArgumentNullException("selectedIds"); }
            
            _elemsToRemoveFromGroup = selectedIds;
            _gdGroup = gdGroup;
            _moveInsteadOfDelete = moveInsteadOfDelete;
        }

        public override string Description
        {
            get { return String.Empty; }
        }

        public override object Undo()
        {
            GroupingHelper.AddElementsToGroup(
                GetModifiableVisualElemList(),
                Editor, _gdGroup, _elemsToRemoveFromGroup, _elemPositions, _moveInsteadOfDelete, out _elemPositions, _lstFormerGroupElems,
                _elemsHotkeyDict);
            _elemsHotkeyDict.Clear();
            Editor.UpdatePropertyView();
            
            return null;
        }

        public override object Redo()
        {
            Editor.GetObjectToModify();

            _elemsHotkeyDict.Clear();
            GroupingHelper.RemoveElementsFromGroup(
                GetModifiableVisualElemList(),
                Editor, _gdGroup, _elemsToRemoveFromGroup, _elemPositions, _moveInsteadOfDelete, out _elemPositions, _lstFormerGroupElems,
                _elemsHotkeyDict);
            Editor.UpdatePropertyView();

            return null;
        }
    }
}
