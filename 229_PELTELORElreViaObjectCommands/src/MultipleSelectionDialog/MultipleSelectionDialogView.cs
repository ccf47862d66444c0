/*
 * Declares the contract between the dialog view and its controller. The controller calls
 * IMultipleSelectionDialogModelListener to refill the two lists, enable or disable controls and
 * pass on the all-selected flag. The view reports user actions and highlights through
 * IMultipleSelectionDialogViewListener, and EditorPosition names each control that SetEnabled can
 * switch.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands.MultipleSelectionDialog
{
	/// <summary>
	/// Undefined is 0, the enum default; the controller never passes it to SetEnabled.
	/// </summary>
	public enum EditorPosition { Undefined = 0, Select, SelectAll, Unselect, UnselectAll, Ok, AvailableItems, SelectedItems };

	#region IMultipleSelectionDialogModelListener
	internal interface IMultipleSelectionDialogModelListener
	{
		void SetAvailableItems(ICollection<MultipleSelectionItemListboxItem> items);
		void SetSelectedItems(ICollection<MultipleSelectionItemListboxItem> items);
		void SetEnabled(EditorPosition editorPosition, bool bEnable);
		void AllChanged(bool bAll);
	}
	#endregion

	#region IMultipleSelectionDialogViewListener
	internal interface IMultipleSelectionDialogViewListener
	{
		void Initialize(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay, System.Drawing.Icon associatedIcon, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration);
		void Initialize(IMultipleSelectionProvider selectionProvider, System.Drawing.Icon associatedIcon, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration);
		void SelectAll();
		void Select();
		void UnselectAll();
		void Unselect();
		/// <summary>
		/// Returns its results through out parameters: the chosen items and whether all-selected
		/// was set.
		/// </summary>
		void Ok(out ICollection<IMultipleSelectionItem> selected, out bool bAllSelected);
		void SelectedAvailableItemsChanged(ICollection<int> selectedIndices);
		void SelectedSelectedItemsChanged(ICollection<int> selectedIndices);
		void AllChanged(bool bAll);
	}
	#endregion

}
