using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Purpose: Undoable action in the Hotkeys Editor for adding hotkey inputs.
	/// </summary>
	public class AddHotkeyInputUndoAction : SingleHotkeyInputUndoAction
	{
		///<summary>
		///	Creates a new AddHotkeyInputUndoAction for add to be performed when Redo is called from a HotkeysNode.
		///</summary>
		///<param name="editor"></param>
		///<param name="node"></param>
		public AddHotkeyInputUndoAction (HotkeysEditor editor, HotkeysNode node) : base(editor, node)
		{
		}

		/// <summary>
		/// Creates a new AddHotkeyInputUndoAction for add to be performed when Redo is called from outside the editor
		/// </summary>
		/// <param name="editor"></param>
		/// <param name="bInsertToView">True if the input has to be inserted into the view as well</param>
		/// <param name="hotkeyOrg">A hotkey that has to added. It will be checked for the validity of the name</param>
		/// <param name="iInsertIndex">An index within the array of items, or -1 if the item may be added after all others</param>
		public AddHotkeyInputUndoAction (HotkeysEditor editor,
			bool bInsertToView, IHotkeyInput hotkeyOrg, int iInsertIndex) : base (editor, hotkeyOrg)
		{
			_bInsertToView = bInsertToView;
			_iInsertIndex = iInsertIndex;
		}

		#region overridden / implemented methods

		///<summary>
		///	Undo for adding the event
		///</summary>
		///<returns></returns>
		protected override object DoUndo()
		{
			IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
			System.Diagnostics.Debug.Assert (hotkeys != null);
			hotkeys.RemoveHotkeyInput (HotkeyInputId);
			Editor.RemoveNodeFromView (HotkeyInputId);

			return null;
		}

		///<summary>
		///	Redo for adding the event
		///</summary>
		///<returns>The id of the added hot key</returns>
		protected override object DoRedo()
		{
			IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
			System.Diagnostics.Debug.Assert (hotkeys != null);
			IHotkeyInput newInput;
			// A negative index appends the new input; otherwise it is inserted at that position.
			if (_iInsertIndex < 0)
			{
				newInput = hotkeys.AddHotkeyInput (
					hotkeys.CreateHotkey (NewCanonicalKeyName, NewKewModifiers, NewReactToKeyDown, NewInputAction, NewVisualizationElementId));
			}
			else
			{
				newInput = hotkeys.InsertHotkeyAt (
					_iInsertIndex, hotkeys.CreateHotkey (NewCanonicalKeyName, NewKewModifiers, NewReactToKeyDown, NewInputAction, NewVisualizationElementId));
			}
			// The first redo takes the id given by the configuration; later redos after an undo
			// put back that same id, so other undo steps still find the input.
			if (_bFirstRedoDone)
			{
				// If we perform the redo again after an undo, keep the previous id
				hotkeys.SetHotkeyInputId (newInput, HotkeyInputId);
			}
			else
			{
				// Don't modify the id, if the second redo is to be performed.
				HotkeyInputId = newInput.Id;
			}
            // On the first redo the view is updated only if requested, because a row typed into
            // the editor is already shown; every later redo must add it again.
            if (_bFirstRedoDone || _bInsertToView)
            {
				Editor.AddInputToView (newInput, _iInsertIndex);
			}

			_bFirstRedoDone = true;
			return newInput.Id;
		}

		#endregion
		
		bool _bFirstRedoDone;
		bool _bInsertToView;
		int _iInsertIndex = -1;
	}
}
