/*
 * Holds the dialog state: the selection rules, the two item lists, the highlighted indices in each
 * list and the all-selected flag. The properties store and return references without checking
 * them, so when the controller edits a returned list in place it changes the model directly, and
 * every field stays null until Initialize sets it.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectCommands.MultipleSelectionDialog
{
	internal sealed class MultipleSelectionDialogModel
	{
		private ISelectionConfiguration _selectionConfiguration;
		/// <summary>
		/// These are positions in _availableItems that go stale after any move, which is why the
		/// controller resets them to an empty array.
		/// </summary>
		private int[] _selectedIndicesAvailable;
		private int[] _selectedIndicesSelected;
		private LList<MultipleSelectionItemListboxItem> _availableItems;
		private LList<MultipleSelectionItemListboxItem> _selectedItems;
		private bool _bAll;

		internal ISelectionConfiguration SelectionConfiguration
		{
			get
			{
				return _selectionConfiguration;
			}
			set
			{
				_selectionConfiguration = value;
			}
		}

		internal int[] SelectedIndicesAvailable
		{
			get
			{
				return _selectedIndicesAvailable;
			}
			set
			{
				_selectedIndicesAvailable = value;
			}
		}

		internal int[] SelectedIndicesSelected
		{
			get
			{
				return _selectedIndicesSelected;
			}
			set
			{
				_selectedIndicesSelected = value;
			}
		}

		internal LList<MultipleSelectionItemListboxItem> AvailableItems
		{
			get
			{
				return _availableItems;
			}

			set
			{
				_availableItems = value;
			}
		}

		internal LList<MultipleSelectionItemListboxItem> SelectedItems
		{
			get
			{
				return _selectedItems;
			}

			set
			{
				_selectedItems = value;
			}
		}

		internal bool AllSelected
		{
			get
			{
				return _bAll;
			}
			set
			{
				_bAll = value;
			}
		}
	}

}
