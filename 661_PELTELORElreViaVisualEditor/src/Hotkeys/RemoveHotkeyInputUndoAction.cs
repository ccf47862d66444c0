using System;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Purpose: Undoable action for the deletion of HotkeyInputs
	/// </summary>
	public class RemoveHotkeyInputUndoAction : AbstractUndoAction
	{
		#region Constructors

		///<summary>
		///	Creates a RemoveHotkeyInputUndoAction
		///</summary>
		///<param name="editor"></param>
		///<param name="hotkeys">The list of hotkeys to be deleted. If there the list does not
		///have the same order as the one of the view, it is sorted.</param>
		///<exception cref="ArgumentNullException">If the input is null</exception>
		public RemoveHotkeyInputUndoAction (
			HotkeysEditor editor, HotkeyIdentificationAndLocation[] hotkeys) : base(editor)
		{
			if (hotkeys == null)
			{
				throw new ArgumentNullException ("hotkeys");
			}
			// Sort ascending to keep the order after undo
			Array.Sort (hotkeys, delegate (HotkeyIdentificationAndLocation hk1, HotkeyIdentificationAndLocation hk2)
			{
				return hk1.Index - hk2.Index;
			});
			_hotkeyInfoToDelete = hotkeys;
		}

		#endregion
		
		#region overridden / implemented methods

		protected override object DoUndo()
		{
			IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
			Debug.Assert (hotkeys != null);
			Debug.Assert (_storedInputs != null);
			Debug.Assert (_hotkeyInfoToDelete != null);
			// Undo needs one stored input per deleted entry, captured by the preceding redo.
			Debug.Assert (_storedInputs.Length == _hotkeyInfoToDelete.Length);
			
			for (int i = 0; i < _storedInputs.Length; i++)
			{
				HotkeyIdentificationAndLocation hkInfo = _hotkeyInfoToDelete[i];
				IHotkeyInput hotkeyInput = _storedInputs[i];

				// Reinserts a stored copy, then puts back the old id so later undo steps that
				// refer to it still match.
				IHotkeyInput newInput = hotkeys.InsertHotkeyAt (hkInfo.Index, hotkeyInput);
				hotkeys.SetHotkeyInputId (newInput, hotkeyInput.Id);
				
				Editor.AddInputToView (newInput, hkInfo.Index);
			}
			return null;
		}

		protected override object DoRedo()
		{
			IHotkeysConfiguration hotkeys = GetModifiableHotkeys();
			Debug.Assert (hotkeys != null);

			// Store object model info in case a future undo will be required
			List<IHotkeyInput> store = new List<IHotkeyInput>();
			List<HotkeyIdentificationAndLocation> ids = new List<HotkeyIdentificationAndLocation>();
			foreach (HotkeyIdentificationAndLocation hkInfo in _hotkeyInfoToDelete)
			{
				IHotkeyInput hkInput = hotkeys.GetHotkey (hkInfo.Id);
				// An id that no longer exists is not stored but is still kept in the id list; the
				// length assert in DoUndo then fails.
				if (hkInput != null)
				{
					// A clone is kept because the live input is removed from the configuration.
					store.Add ((IHotkeyInput) ((ICloneable) hkInput).Clone());
				}
				
				hotkeys.RemoveHotkeyInput (hkInfo.Id);
				Editor.RemoveNodeFromView (hkInfo.Id);
				
				// Also store the input info for a future undo
				ids.Add (hkInfo);
			}
			_storedInputs = store.ToArray ();
			_hotkeyInfoToDelete = ids.ToArray();
			
			return null;
		}
		
		#endregion
	
		#region member variables

		// Identification for the elements that are deleted by Redo
		HotkeyIdentificationAndLocation[] _hotkeyInfoToDelete;

		// Needed for the future Undo actions
		IHotkeyInput[] _storedInputs;

		#endregion

	}
}
