/*
 * Provides undo actions for changes in the hotkey editor. The edit action saves a clone of the
 * current hotkey input in DoRedo before writing the new values from its base class, and DoUndo
 * copies that clone back, so DoRedo must run before DoUndo. Both actions look up the hotkey by
 * HotkeyInputId in the modifiable configuration and refresh or move the matching editor node. The
 * move action keeps two indices and swaps them between redo and undo.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Holds the hotkey's previous state, filled by the first DoRedo, so the change can be
    /// reversed.
    /// </summary>
    public class EditHotkeyInputUndoAction : SingleHotkeyInputUndoAction
    {
        IHotkeyInput2 _storedOldInput;

        public EditHotkeyInputUndoAction(HotkeysEditor editor, HotkeysNode node) : base(editor, node)
        { }

        protected override object DoUndo()
        {
            Debug.Assert(_storedOldInput != null);
            IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
            Debug.Assert(hotkeys != null);
            IHotkeyInput hotkey = hotkeys.GetHotkey(HotkeyInputId);
            Debug.Assert(hotkey != null);
            // Values are copied into the live hotkey field by field instead of replacing it with
            // the clone, so the entry in the configuration is updated in place.
            hotkey.Hotkey.CanonicalKeyName = _storedOldInput.Hotkey.CanonicalKeyName;
            hotkey.Hotkey.Modifiers = _storedOldInput.Hotkey.Modifiers;
            hotkey.Hotkey.ReactToKeyDown = _storedOldInput.Hotkey.ReactToKeyDown;
            hotkey.InputAction = _storedOldInput.InputAction;
            hotkey.ElementId = _storedOldInput.ElementId;
            // AccessRights may be null, if it is to be associated with the Visu
            if (hotkey is IHotkeyInput2)
            {
                // The live hotkey implements IHotkeyInput2, so the cast succeeds.
                IHotkeyInput2 hotkey2 = (IHotkeyInput2)hotkey;
                hotkey2.AccessRights = _storedOldInput.AccessRights;
                Editor.RefreshNode(hotkey2);
            }
            else
                Editor.RefreshNode(hotkey);

            return null;
        }

        protected override object DoRedo()
        {
            IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
            Debug.Assert(hotkeys != null);
            IHotkeyInput hotkey = hotkeys.GetHotkey(HotkeyInputId);
            Debug.Assert(hotkey != null);
            // Saves a clone before anything is overwritten, including AccessRights, which DoUndo
            // restores when the live hotkey supports them.
            _storedOldInput = (IHotkeyInput2)((ICloneable)hotkey).Clone();
            hotkey.Hotkey.CanonicalKeyName = NewCanonicalKeyName;
            hotkey.Hotkey.Modifiers = NewKewModifiers;
            hotkey.Hotkey.ReactToKeyDown = NewReactToKeyDown;
            hotkey.InputAction = NewInputAction;
            hotkey.ElementId = NewVisualizationElementId;
            if (hotkey is IHotkeyInput2)
            {
                IHotkeyInput2 hotkey2 = hotkey as IHotkeyInput2;
                hotkey2.AccessRights = NewAccessRights;
                Editor.RefreshNode(hotkey2);
            }
            else
                Editor.RefreshNode(hotkey);
            return null;
        }
    }

    /// <summary>
    /// Undoable reordering of one hotkey within the configuration.
    /// </summary>
    public class MoveHotkeyInputUndoAction : SingleHotkeyInputUndoAction
    {
        int _iOldIndex;
        int _iNewIndex;

        public MoveHotkeyInputUndoAction(HotkeysEditor editor, HotkeysNode node, int iOffset) : base(editor, node)
        {
            _iOldIndex = node.GetIndex(node);
            // Example: index 3 with offset -1 gives 2. Redo then moves 3 to 2, and undo moves 2
            // back to 3.
            _iNewIndex = _iOldIndex + iOffset;
        }

        protected override object DoUndo()
        {
            MoveHotkey(_iNewIndex, _iOldIndex);
            return (null);
        }

        protected override object DoRedo()
        {
            MoveHotkey(_iOldIndex, _iNewIndex);
            return (null);
        }

        void MoveHotkey(int iOldIndex, int iNewIndex)
        {
            IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
            Debug.Assert(hotkeys != null);
            IHotkeyInput removedHotkey = hotkeys.RemoveHotkeyAt(iOldIndex);
            Debug.Assert(removedHotkey != null);
            // Takes the id from the removed hotkey so the base class keeps pointing at the hotkey
            // that was moved.
            HotkeyInputId = removedHotkey.Id;
            // The removed object itself is reinserted, so all of its data is kept.
            IHotkeyInput insertedHotkey = hotkeys.InsertHotkeyAt(iNewIndex,
                removedHotkey);
            // Re-applies the id after insertion so later undo steps find the hotkey under the same
            // id.
            hotkeys.SetHotkeyInputId(insertedHotkey, HotkeyInputId);
            // Mirrors the move in the editor so its nodes stay in the configuration's order.
            Editor.MoveNodes(iOldIndex, iNewIndex);
        }
    }
}
