/*
 * Keeps an ordered list of user-defined search filters that can be added, replaced as a whole, and
 * found or removed by persistent name. Duplicate names are not prevented.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.FindReplace
{
	#region UserDefinedSearchFilters
	
	internal class UserDefinedSearchFilters
	{
		public string[] FilterNames
		{
			get
			{
				string[] names = new string[_filters.Count];
				for (int i = 0; i < _filters.Count; i++)
				{
					names[i] = _filters[i].PersistentName;
				}
				return names;
			}
		}
		
		/// <summary>
		/// Returns the first filter whose name matches, or null if none does.
		/// </summary>
		public UserDefinedSearchFilter GetFilter(string stFilter)
		{
			for (int i = 0; i < _filters.Count; i++)
			{
				if (stFilter == _filters[i].PersistentName)
				{
					return _filters[i];
				}
			}
			return null;
		}
		
		public void RemoveFilter(string stFilter)
		{
			// The search runs from the end, so only the last filter with the given name is
			// removed.
			for (int i = _filters.Count - 1; i >= 0; i--)
			{
				if (stFilter == _filters[i].PersistentName)
				{
					_filters.RemoveAt(i);
					break;
				}
			}
		}

		public void AddFilter(UserDefinedSearchFilter filter)
		{
			_filters.Add(filter);
		}
		
		public UserDefinedSearchFilter[] Filters
		{
			get
			{
				return _filters.ToArray();
			}

			set
			{
				// The setter clears the current filters before it adds the new ones.
				_filters.Clear();
				_filters.AddRange(value);
			}
		}

		private LList<UserDefinedSearchFilter> _filters = new LList<UserDefinedSearchFilter>();
	}
	#endregion UserDefinedSearchFilters
}
