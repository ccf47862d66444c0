using System;
using System.Collections;

using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Static-only holder for the navigator's per-user search settings, each read and written
	/// through its own sub-key of the current-user option root.
	/// </summary>
	internal abstract class OptionsHelper
	{
		private const string MATCH_RULE = "MatchRule";
		private const string MATCH_CASE = "MatchCase";
		private const string PICK_LIST_ITEMS = "PickListItems";
		private const string TRACK_ACTIVE_EDITOR = "TrackActiveEditor";
		private const string SUB_KEY = "{6C5D9272-9FEB-4d87-A9B2-7D83C03CA818}";
		private const int MAX_ITEMPICK_COUNT = 32;

		/// <summary>
		/// Enthält die Suchregel des Nagigators
		/// </summary>
		public static int MatchRule
		{
			// Defaults to rule 0 when no int value has been stored yet.
			get
			{
				if(OptionKey.HasValue(MATCH_RULE, typeof(int)))
					return (int)OptionKey[MATCH_RULE];
				
				return 0;
			}
			set { OptionKey[MATCH_RULE] = value; }
		}
		
		/// <summary>
		/// Enthält des Gross/Kleinschreibung des beim Navigator verwendeten Suchkriteriums
		/// </summary>
		public static bool MatchCase
		{
			get
			{
				// False until a bool has been stored under this name.
				return OptionKey.HasValue(MATCH_CASE, typeof(bool)) && (bool)OptionKey[MATCH_CASE];	
			}
			set { OptionKey[MATCH_CASE] = value; }
		}
		
		/// <summary>
		/// Liefert die Eintrege für die Comboboxliste im Navigator.
		/// </summary>
		public static string[] PickListItems
		{
			// Returns a copy, so changing the array does not alter the stored list; use
			// AddPickListItem for that.
			get 	
			{
				ArrayList list = _PickListItems;
				string[] szItems = new string[list.Count];
				list.CopyTo(szItems, 0);	
				return szItems;
			
			}
			
		}
	
		public static bool TrackActiveEditor
		{
			get 	
			{
				// Defaults to true when no bool has been stored yet.
				return OptionKey.HasValue(TRACK_ACTIVE_EDITOR, typeof(bool)) ? (bool)OptionKey[TRACK_ACTIVE_EDITOR] : true;
			
			}
			set 	
			{
				OptionKey[TRACK_ACTIVE_EDITOR] = value;
			}
		}
		/// <summary>
		/// Fügt ein Element zur Comboboxliste des Navigator hinzu.
		/// </summary>
		/// <param name="stFindWhat"></param>
		public static void AddPickListItem(string stFindWhat)
		{
			// remove existing items that are equal to the new item
			ArrayList pickedItems = _PickListItems;
			// Only the first case-insensitive match is removed, since earlier adds keep the list
			// free of such duplicates.
			for(int iIndex = pickedItems.Count - 1; iIndex >= 0; --iIndex)
			{
				if(string.Compare(stFindWhat, (string)pickedItems[iIndex], StringComparison.OrdinalIgnoreCase) == 0)
				{
					pickedItems.RemoveAt(iIndex);
					break;
				}
			}
			
			// insert the new item in front
			pickedItems.Insert(0, stFindWhat);
			
			// remove items at the end that exceed the maximal list size
			while(pickedItems.Count > MAX_ITEMPICK_COUNT)
			{
				// Drops the oldest terms so at most 32 remain; with 32 stored and a new term, the
				// last one goes.
				pickedItems.RemoveAt(pickedItems.Count - 1);
			}
		}
		
		/* helper properties: */
		
		private static ArrayList _PickListItems
		{
			get 
			{
				// Stores an empty list on first use so callers can always modify the returned
				// instance in place.
				if(!OptionKey.HasValue(PICK_LIST_ITEMS, typeof(ArrayList)))
					OptionKey[PICK_LIST_ITEMS] = new ArrayList();
			
				return (ArrayList)OptionKey[PICK_LIST_ITEMS];
			}

		}
		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(SUB_KEY); }
		}
	
	}
}
