/*
 * Translates between visible table column positions and logical hotkey columns, in both
 * directions. Key and ReactToKeyDown sit at 0 and 1, then one column for each available modifier
 * in Shift, Ctrl, Alt order, then ActionType, Action, an Element column only when an element
 * provider exists, and AccessRight. This order matches the columns HotkeysModel.CreateColumns
 * adds, so both must change together.
 */
using System;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects.TargetSettings;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	internal class HotkeysColumnsCalculator
	{		
		/// <summary>
		/// A null optElementProvider means the table has no Element column, so AccessRight moves up
		/// one position.
		/// </summary>
		public HotkeysColumnsCalculator(IAvailableHotkeysProvider provider, IVisualElementForHotkeysProvider optElementProvider)
		{
			if (provider == null)
				throw new ArgumentNullException("provider");
			_provider = provider;
			_optElementProvider = optElementProvider;
		}

		/// <summary>
		/// Each available modifier takes one position, so the index is lowered once per present
		/// modifier until it is known to be past them. With all three modifiers, index 2 becomes 1
		/// and is Shift; index 5 becomes 2 and is ActionType.
		/// </summary>
		public HotkeysModelLogicalColumn GetLogicalColumn(int nColumnIndex)
		{
			if (nColumnIndex == COLUMN_KEY)
				return HotkeysModelLogicalColumn.Key;
			if (nColumnIndex == COLUMN_REACTTODOWN)
				return HotkeysModelLogicalColumn.ReactToKeyDown;
			if ((_provider.AvailableModifiers & HotkeyModifiers.Shift) != 0)
			{
				nColumnIndex--;
				if (nColumnIndex == COLUMN_LASTFIXEDINDEX)
					return HotkeysModelLogicalColumn.Shift;
			}
			if ((_provider.AvailableModifiers & HotkeyModifiers.Ctrl) != 0)
			{
				nColumnIndex--;
				if (nColumnIndex == COLUMN_LASTFIXEDINDEX)
					return HotkeysModelLogicalColumn.Ctrl;
			}
			if ((_provider.AvailableModifiers & HotkeyModifiers.Alt) != 0)
			{
				nColumnIndex--;
				if (nColumnIndex == COLUMN_LASTFIXEDINDEX)
					return HotkeysModelLogicalColumn.Alt;
			}
			// Here the index is relative to a table without modifier columns. Without an element
			// provider, position 4 is already AccessRight, and position 5 has no column.
			switch (nColumnIndex)
			{
				case COLUMN_REST_ACTIONTYPE:
					return HotkeysModelLogicalColumn.ActionType;
				case COLUMN_REST_ACTION:
					return HotkeysModelLogicalColumn.Action;
				case COLUMN_REST_ELEMENT:
					return ((_optElementProvider == null) ? HotkeysModelLogicalColumn.AccessRight : HotkeysModelLogicalColumn.Element);
				case COLUMN_ACCESS_RIGHTS:
					return HotkeysModelLogicalColumn.AccessRight;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		
		/// <summary>
		/// Reverses GetLogicalColumn. For Ctrl with Shift also available, the offset reaches 2,
		/// giving index 3.
		/// </summary>
		public int GetColumnIndex(HotkeysModelLogicalColumn column)
		{
			// Consider fixed columns first
			if (column == HotkeysModelLogicalColumn.Key)
				return COLUMN_KEY;
			if (column == HotkeysModelLogicalColumn.ReactToKeyDown)
				return COLUMN_REACTTODOWN;
			// Counts the modifier columns passed so far; when the switch is reached it equals the
			// number of available modifiers. A modifier that is not available also reaches the
			// switch and throws.
			int nColumnOffset = 0;
			if (IsModifierColumn(HotkeyModifiers.Shift, column, HotkeysModelLogicalColumn.Shift, ref nColumnOffset))
				return COLUMN_LASTFIXEDINDEX + nColumnOffset;
			if (IsModifierColumn(HotkeyModifiers.Ctrl, column, HotkeysModelLogicalColumn.Ctrl, ref nColumnOffset))
				return COLUMN_LASTFIXEDINDEX + nColumnOffset;
			if (IsModifierColumn(HotkeyModifiers.Alt, column, HotkeysModelLogicalColumn.Alt, ref nColumnOffset))
				return COLUMN_LASTFIXEDINDEX + nColumnOffset;

			// Then consider varying columns
			// All other columns
			switch (column)
			{
				case HotkeysModelLogicalColumn.ActionType:
					// With all three modifiers available, ActionType is 2 + 3 = 5.
					return nColumnOffset + 2;
				case HotkeysModelLogicalColumn.Action:
					return nColumnOffset + 3;
				case HotkeysModelLogicalColumn.Element:
					return nColumnOffset + 4;
				case HotkeysModelLogicalColumn.AccessRight:
					return (_optElementProvider == null) ? nColumnOffset + 4 : nColumnOffset + 5;
				default:
					throw new ArgumentException("column");
			}
		}

		/// <summary>
		/// Adds one to the offset for every available modifier checked, even when it is not the one
		/// asked for, so later checks see the right position.
		/// </summary>
		private bool IsModifierColumn(HotkeyModifiers modifier, HotkeysModelLogicalColumn columnToCheck, HotkeysModelLogicalColumn columnToCheckFor, ref int iColumnOffset)
		{
			if ((_provider.AvailableModifiers & modifier) != 0)
			{
				iColumnOffset++;
				if (columnToCheck == columnToCheckFor)
					return true;
			}
			return false;
		}

		//=== Fields ========================================================================

		private IAvailableHotkeysProvider 			_provider;			// Available keys
		private IVisualElementForHotkeysProvider	_optElementProvider;
		private const int COLUMN_KEY = 0;
		private const int COLUMN_REACTTODOWN = 1;
		/// <summary>
		/// Equal to COLUMN_REACTTODOWN; modifier indices are counted from this last fixed column.
		/// </summary>
		private const int COLUMN_LASTFIXEDINDEX = 1;
		private const int COLUMN_REST_ACTIONTYPE = 2;
		private const int COLUMN_REST_ACTION = 3;
		private const int COLUMN_REST_ELEMENT = 4;
		private const int COLUMN_ACCESS_RIGHTS = 5;
	}
}
