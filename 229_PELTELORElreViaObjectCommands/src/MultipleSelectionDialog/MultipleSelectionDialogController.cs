/*
 * Runs a two-list selection dialog: items move between an available list and a selected list, and
 * after each change the controller works out which controls may be enabled. Initialize wraps the
 * offered items as list box items, sorts them by display text, and pushes them and the
 * all-selected flag to the view through IMultipleSelectionDialogModelListener. It then stores
 * everything in a MultipleSelectionDialogModel and moves in advance the items whose names were
 * passed as already selected. The view reports highlighted indices through
 * SelectedAvailableItemsChanged and SelectedSelectedItemsChanged, and Select and Unselect act on
 * those stored indices, so the indices must be reported before the move is started. Ok reads the
 * final selected list back out.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.ObjectCommands.MultipleSelectionDialog
{
	#region MultipleSelectionDialogController

	/// <summary>
	/// Each handler that changes state ends with CheckAccessibility, so the enabled state of the
	/// controls follows the model after every call.
	/// </summary>
	internal sealed class MultipleSelectionDialogController : IMultipleSelectionDialogViewListener
	{

		/// <summary>
		/// Shared empty index array meaning nothing is highlighted; since it is empty it cannot be
		/// altered, so one instance serves both index fields.
		/// </summary>
		private static readonly int[] NO_SELECTION = new int[0];

		private IMultipleSelectionDialogModelListener _multipleSelectionDialogModelListener;
		/// <summary>
		/// Created once in the constructor and never replaced; Initialize overwrites all of its
		/// contents.
		/// </summary>
		private MultipleSelectionDialogModel _model;

		internal MultipleSelectionDialogController(IMultipleSelectionDialogModelListener multipleSelectionDialogModelListener)
		{
			_multipleSelectionDialogModelListener = multipleSelectionDialogModelListener;
			_model = new MultipleSelectionDialogModel();
		}

		/// <summary>
		/// When AllSelected is set, the two lists and the four move buttons are disabled and Ok is
		/// enabled whatever the selection. Otherwise the move buttons follow the highlights and
		/// list contents, and Ok follows the cardinality rule, which needs Initialize to have set
		/// SelectionConfiguration and both lists.
		/// </summary>
		private void CheckAccessibility()
		{
			// check _bAll first
			bool bAvailable = _model.AllSelected;
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.AvailableItems, !bAvailable);
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.SelectedItems, !bAvailable);

			// if allow all -> disable all buttons
			if (bAvailable)
			{
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Select, false);
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.SelectAll, false);
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Unselect, false);
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.UnselectAll, false);
				_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Ok, true);
				return;
			}

			// 6374: trivial selection: ok is enabled, if no item in multi select is possible and exactly one item can be selected
			bool trivialSelection = (_model.SelectionConfiguration.SelectionCardinality == SelectionCardinality.exactly) && (_model.SelectionConfiguration.Count == 1);

			// Select
			ICollection<int> intCollection = _model.SelectedIndicesAvailable;
			// A null or empty highlight collection counts as nothing highlighted and leaves Select
			// disabled.
			bool b = ((intCollection != null) && (0 < intCollection.Count));
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Select, b);

			// Unselect
			intCollection = _model.SelectedIndicesSelected;
			b = ((intCollection != null) && (0 < intCollection.Count));
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Unselect, b);

			// SelectAll
			b = ((0 < _model.AvailableItems.Count) && (!trivialSelection));
			// If exactly one item is required (cardinality exactly with Count 1), SelectAll and
			// UnselectAll stay disabled; for example, with that rule and 5 available items
			// SelectAll is still off.
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.SelectAll, b);

			// UnselectAll
			b = ((0 < _model.SelectedItems.Count) && (!trivialSelection));
			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.UnselectAll, b);

			// Ok
			switch (_model.SelectionConfiguration.SelectionCardinality)
			{
				case SelectionCardinality.exactly:
					// For example, exactly with Count 2 enables Ok when 2 items are selected, but
					// not when 1 or 3 are.
					b = ((uint) _model.SelectionConfiguration.Count == _model.SelectedItems.Count);
					break;
				case SelectionCardinality.atLeast1:
					b = (0 < _model.SelectedItems.Count);
					break;
				case SelectionCardinality.atLeast:
					// For example, atLeast with Count 3 enables Ok for 3 or more selected items
					// and disables it for 2.
					b = ((uint) _model.SelectionConfiguration.Count <= _model.SelectedItems.Count);
					break;
				default:
					// Any cardinality not listed disables Ok; the empty-selection exception below
					// applies only to atLeast1.
					b = false;
					break;
			}

			if (!b)
			{
				// Only a failed check can be overridden: with AllowEmptySelection and atLeast1, Ok
				// is enabled again when no item is selected, so both zero and one or more selected
				// items are accepted.
				if ((_model.SelectionConfiguration.AllowEmptySelection) && (SelectionCardinality.atLeast1 == _model.SelectionConfiguration.SelectionCardinality))
				{
					// 5752 special: SelectionCardinality.atLeast1 with selectedIndexes == 0
					b = (_model.SelectedItems.Count == 0);
				}
			}

			_multipleSelectionDialogModelListener.SetEnabled(EditorPosition.Ok, b);
		}

		/// <summary>
		/// Copies the reported indices into a new array in their enumeration order, so later
		/// changes to the caller's collection do not reach the model.
		/// </summary>
		private int[] ToArray(ICollection<int> intCollection)
		{
			LList<int> _intCollection = new LList<int>();
			foreach (int i in intCollection)
			{
				_intCollection.Add(i);
			}
			return _intCollection.ToArray();
		}

		private void Sort(LList<MultipleSelectionItemListboxItem> list)
		{
			// Orders by display text; each move re-sorts only the list that received items,
			// because removal keeps the other list's order.
			list.Sort(new MetaObjectStubListboxItemComparer());
		}

		public void Initialize(ICollection<IMetaObjectStub> mosApplObjects, Type typeToDisplay, Icon associatedIcon, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration)
		{
			// Wraps the application objects and type in a selection provider and continues with
			// the provider overload, so both entry points share one setup path.
			ApplicationMultipleSelectionProvider selectionProvider = new ApplicationMultipleSelectionProvider(mosApplObjects, typeToDisplay);
			this.Initialize(selectionProvider, associatedIcon, stAlreadySelected, bAllSelected, selectionConfiguration);
		}

		/// <summary>
		/// Resets all model state, so calling it again reloads the dialog; items given as already
		/// selected are moved through the normal Select path, which sends both lists to the view a
		/// second time.
		/// </summary>
		public void Initialize(IMultipleSelectionProvider selectionProvider, Icon associatedIcon, string[] stAlreadySelected, bool bAllSelected, ISelectionConfiguration selectionConfiguration)
		{
			// get available items from selection provider as list box items
			ICollection<IMultipleSelectionItem> cSelectableItems = selectionProvider.GetSelectableItems();
			LList<MultipleSelectionItemListboxItem> lAvailableItems = new LList<MultipleSelectionItemListboxItem>();
			LList<MultipleSelectionItemListboxItem> lSelectedItems = new LList<MultipleSelectionItemListboxItem>();
			foreach (IMultipleSelectionItem item in cSelectableItems)
			{
				// Every selectable item gets the same icon.
				lAvailableItems.Add(new MultipleSelectionItemListboxItem(item, associatedIcon));
			}

			// sort
			Sort(lAvailableItems);

			// put all available items in available items box
			_multipleSelectionDialogModelListener.SetAvailableItems(lAvailableItems);

			// allow all
			_multipleSelectionDialogModelListener.AllChanged(bAllSelected);

			// configure model
			_model.AvailableItems = lAvailableItems;
			// The selected list starts empty; items named in stAlreadySelected reach it only by
			// being moved from the available list below.
			_model.SelectedItems = lSelectedItems;
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;
			_model.SelectionConfiguration = selectionConfiguration;
			_model.AllSelected = bAllSelected;

			// already selected items
			if ((stAlreadySelected != null) && (stAlreadySelected.Length > 0))
			{
				// Duplicate names in stAlreadySelected collapse here, and names that match no
				// available item are ignored.
				LHashSet<string> lSelectedStringArray = new LHashSet<string>();
				for (int i = stAlreadySelected.Length - 1; i >= 0; i--)
				{
					lSelectedStringArray.Add(stAlreadySelected[i]);
				}

				LList<int> lSelectedIndices = new LList<int>();
				int j = 0;
				foreach (MultipleSelectionItemListboxItem item in lAvailableItems)
				{
					IMultipleSelectionItem iMsItem = item.Item;

					// Matching is by item Name, not by display text; every available item with a
					// matching name is chosen, and its index is added in ascending order.
					if (lSelectedStringArray.Contains(iMsItem.Name))
					{
						lSelectedIndices.Add(j);
					}
					++j;
				}

				// select items
				this.SelectedAvailableItemsChanged(lSelectedIndices);
				// The indices stored just above drive this move; for example, matches at 1 and 4
				// are removed 4 first, then 1, so index 1 still points at the right item.
				this.Select();
			}
			// configure buttons
			CheckAccessibility();
		}

		/// <summary>
		/// The available list is cleared rather than replaced, so the model keeps the same list
		/// instances.
		/// </summary>
		public void SelectAll()
		{

			// remove from available and add to selected
			LList<MultipleSelectionItemListboxItem> available = _model.AvailableItems;
			LList<MultipleSelectionItemListboxItem> selected = _model.SelectedItems;
			selected.AddRange(available);
			available.Clear();

			// sort
			this.Sort(selected);

			// refresh view
			_multipleSelectionDialogModelListener.SetAvailableItems(available);
			_multipleSelectionDialogModelListener.SetSelectedItems(selected);

			// no selection
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;

			// configure buttons
			CheckAccessibility();
		}

		public void Select()
		{

			int[] selectedIndices = _model.SelectedIndicesAvailable;
			LList<MultipleSelectionItemListboxItem> available = _model.AvailableItems;
			LList<MultipleSelectionItemListboxItem> selected = _model.SelectedItems;

			// remove from available and add to selected
			for (int i = selectedIndices.Length - 1; i >= 0; i--)
			{
				// Walks the stored indices from last to first so that each RemoveAt leaves lower
				// indices in place; this holds when the indices are ascending, as Initialize
				// supplies them.
				int nIndex = selectedIndices[i];
				MultipleSelectionItemListboxItem item = available[nIndex];
				available.RemoveAt(nIndex);
				// Items are appended in reverse index order; the Sort below restores display-text
				// order.
				selected.Add(item);
			}

			// sort
			this.Sort(selected);

			// refresh view
			_multipleSelectionDialogModelListener.SetAvailableItems(available);
			_multipleSelectionDialogModelListener.SetSelectedItems(selected);

			// no selection
			_model.SelectedIndicesAvailable = NO_SELECTION;
			// Both highlight arrays are reset because the removals shifted the positions they
			// pointed to; a stale index could move the wrong item or fall out of range.
			_model.SelectedIndicesSelected = NO_SELECTION;

			// configure buttons
			CheckAccessibility();
		}

		public void UnselectAll()
		{

			// remove from selected and add to available
			LList<MultipleSelectionItemListboxItem> available = _model.AvailableItems;
			LList<MultipleSelectionItemListboxItem> selected = _model.SelectedItems;
			// The mirror of SelectAll: the selected list is emptied into the available list, and
			// only the available list is re-sorted.
			available.AddRange(selected);
			selected.Clear();

			// sort
			this.Sort(available);

			// refresh view
			_multipleSelectionDialogModelListener.SetAvailableItems(available);
			_multipleSelectionDialogModelListener.SetSelectedItems(selected);

			// no selection
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;

			// configure buttons
			CheckAccessibility();
		}

		public void Unselect()
		{

			int[] selectedIndices = _model.SelectedIndicesSelected;
			LList<MultipleSelectionItemListboxItem> available = _model.AvailableItems;
			LList<MultipleSelectionItemListboxItem> selected = _model.SelectedItems;

			// remove from selected and add to available
			for (int i = selectedIndices.Length - 1; i >= 0; i--)
			{
				// Same last-to-first removal as Select, applied to the selected list using the
				// indices reported by SelectedSelectedItemsChanged.
				int nIndex = selectedIndices[i];
				MultipleSelectionItemListboxItem item = selected[nIndex];
				selected.RemoveAt(nIndex);
				available.Add(item);
			}

			// sort
			this.Sort(available);

			// update view
			_multipleSelectionDialogModelListener.SetAvailableItems(available);
			_multipleSelectionDialogModelListener.SetSelectedItems(selected);

			// no selection
			_model.SelectedIndicesAvailable = NO_SELECTION;
			_model.SelectedIndicesSelected = NO_SELECTION;

			// configure buttons
			CheckAccessibility();
		}

		/// <summary>
		/// Unwraps the selected list box items into a new collection in their current sorted order
		/// and returns the AllSelected flag beside it; it changes no state and does not check the
		/// cardinality rule itself.
		/// </summary>
		public void Ok(out ICollection<IMultipleSelectionItem> selected, out bool bAllSelected)
		{

			LList<MultipleSelectionItemListboxItem> selectedItems = _model.SelectedItems;
			// convert listbox items back to multiple selection items
			selected = new LList<IMultipleSelectionItem>();
            foreach (MultipleSelectionItemListboxItem msilItem in selectedItems)
            {
                selected.Add(msilItem.Item);
            }

			// feedback for "all selected" toggle
			bAllSelected = _model.AllSelected;
		}

		public void SelectedAvailableItemsChanged(ICollection<int> selectedIndices)
		{
			// Only records the highlight and refreshes the buttons; no item moves until Select is
			// called.
			_model.SelectedIndicesAvailable = ToArray(selectedIndices);
			// configure buttons
			CheckAccessibility();
		}

		public void SelectedSelectedItemsChanged(ICollection<int> selectedIndices)
		{
			_model.SelectedIndicesSelected = ToArray(selectedIndices);
			// configure buttons
			CheckAccessibility();
		}

		public void AllChanged(bool bAll)
		{
			// Only stores the flag and leaves both lists as they are, so clearing the flag again
			// shows the earlier manual selection.
			_model.AllSelected = bAll;
			// configure buttons
			CheckAccessibility();
		}

		/// <summary>
		/// Used by Sort for both lists, so available and selected items are shown in the same text
		/// order.
		/// </summary>
		class MetaObjectStubListboxItemComparer : IComparer<MultipleSelectionItemListboxItem>
		{
			#region IComparer<MultipleSelectionItemListboxItem> Members

			public int Compare(MultipleSelectionItemListboxItem x, MultipleSelectionItemListboxItem y)
			{
				return x.TextToDisplay.CompareTo(y.TextToDisplay);
			}

			#endregion
		}
	}
	#endregion // MultipleSelectionDialogController

}
