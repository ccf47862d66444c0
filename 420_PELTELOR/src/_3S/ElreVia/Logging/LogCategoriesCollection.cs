using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UserManagement;

namespace _3S.ElreVia.Logging
{
	#region Guid Manager
	/// <summary>
	/// Each read of NextId returns the current value and then increments it: 0, 1, 2 and so on. Ids
	/// are unique only among collections that share one manager.
	/// </summary>
	public class IdManager
	{
		public const int InvalidId = -1;

		private int _iNextId = 0;

		public int NextId { get { return _iNextId++; } }

	}
	#endregion

	/// <summary>
	/// This interface defines the collection of categories. This is needed to globally share the same categories also across (tcp) remoting
	/// boundrys.
	/// </summary>
	public class LogCategoriesCollection
	{
		#region CTOR
		public LogCategoriesCollection(IdManager idMan)
		{
			if (idMan == null)
				throw new ArgumentNullException("idMan");

			_idMan = idMan;
		}
		#endregion
		private IdManager _idMan;

		#region Private data
		private Dictionary<LogCategoryKey, int> _dictCategory2Id = new Dictionary<LogCategoryKey, int>();
		private Dictionary<int, ILogCategory> _dictId2Category = new Dictionary<int, ILogCategory>();

		#endregion

		#region Wrappers for Browsing/Listing
		public ILogCategory[] AllCategories
		{
			get
			{
				ILogCategory[] cats = new ILogCategory[_dictId2Category.Count];
				_dictId2Category.Values.CopyTo(cats, 0);
				return cats;
			}
		}
		#endregion

		#region events
		public event LogCategoryEventHandler CategoryAdded;
		#endregion

		/// <summary>
		/// An unknown id throws KeyNotFoundException.
		/// </summary>
		public ILogCategory GetCategoryForId(int iId)
		{
			return _dictId2Category[iId];
		}


		/// <summary>
		/// This is the method that gets an id for a new Category or for an existing Category. 
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		public int GetIdForLogCategory(ILogCategory category)
		{
			Debug.Assert(category != null);

			int iId = FindIdOfLogCategory(category);
			if (iId != IdManager.InvalidId)
				return iId;

			// create new id
			return AddLogCategory(category);
		}

		/// <summary>
		/// This is just like the GetIdForLogCategory, but it returns all the Ids if the passed category is a parent category. Therefore, all
		/// log entries for all sub categories of the passed category are returned with this method.
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		public int[] GetIdsForLogEntries(ILogCategory category)
		{
			List<int> ids = new List<int>();
			ids.Add(GetIdForLogCategory(category));

			// If no sub category exists and we need to enhance the list
			if (category.SubCategory == null)
			{
				// find all categories that start with the same
				foreach( KeyValuePair<LogCategoryKey, int> kv in _dictCategory2Id)
				{
					if (kv.Key.IsEqualWithoutSubCategory(category))
					{
						ids.Add(kv.Value);
					}
				}
			}
			return ids.ToArray();
		}
		#region helpers

		private void RaiseCategoryAdded(ILogCategory category)
		{
			if (CategoryAdded != null)
				CategoryAdded(category);
		}

		private int FindIdOfLogCategory(ILogCategory category)
		{
			int iId;
			if (_dictCategory2Id.TryGetValue(new LogCategoryKey(category), out iId))
				return iId;

			return IdManager.InvalidId;
		}
		private int AddLogCategory(ILogCategory category)
		{
			LogCategoryKey strKey = new LogCategoryKey(category);
			int iNewId = _idMan.NextId;
			_dictCategory2Id.Add(strKey, iNewId);
			_dictId2Category.Add(iNewId, category);
			RaiseCategoryAdded(category);
			return iNewId;
		}

		internal int[] GetProjectOnlyCategories()
		{
			List<int> ids = new List<int>();
			foreach (KeyValuePair<int, ILogCategory> kv in _dictId2Category)
			{
				if (kv.Value.Validity == LogCategoryValidity.ProjectOnly)
				{
					ids.Add(kv.Key);
				}
			}
			return ids.ToArray();
		}

		/// <summary>
		/// Resets the project-only backends so they reload their index for the next project. The
		/// key is found by a linear scan because it is not stored by id.
		/// </summary>
		internal void RemoveProjectOnlyCategories(out int[] removedIds)
		{
			int[] projOnlys = GetProjectOnlyCategories();
			foreach (int id in projOnlys)
			{
				ILogBackend backend = _dictId2Category[id].Backend;
				if (backend is ILogBackendProjectOnly)
				{
					((ILogBackendProjectOnly)backend).Reset();
				}

				// find the entry in the dictCategory2Id, and remove this too
				_dictId2Category.Remove(id);

				LogCategoryKey keyToRemove = null;
				foreach (KeyValuePair<LogCategoryKey, int> kv in _dictCategory2Id)
				{
					if (kv.Value == id)
					{
						keyToRemove = kv.Key;
						break;
					}
				}
				Debug.Assert(keyToRemove != null);
				_dictCategory2Id.Remove(keyToRemove);
			}
			Debug.Assert(_dictCategory2Id.Count == _dictId2Category.Count);
			removedIds = projOnlys;
		}
		#endregion

		#region class LogCategoryKey
		/// <summary>
		/// This class simply has been introduced to have a good implementation of the IsEqualWithoutSubCategory function.
		/// </summary>
		private class LogCategoryKey
		{
			/// <summary>
			/// The category Guid in the default "D" format, followed by the sub-category's
			/// comparison key. A parent key is therefore the Guid string alone.
			/// </summary>
			private string _stKey;

			public LogCategoryKey(ILogCategory category)
			{
				_stKey = GetCategoryOnlySearchString(category);

				if (category.SubCategory != null)
				{
					_stKey += category.SubCategory.ComparisonKey;
				}
			}

			/// <summary>
			/// This method makes it possible to determine, if some key is of the same category, but has a subcategory.
			/// </summary>
			/// <param name="category"></param>
			/// <returns></returns>
			public bool IsEqualWithoutSubCategory(ILogCategory category)
			{
				Debug.Assert(category != null);
				string stParentCat = GetCategoryOnlySearchString(category);

				// A prefix match finds the keys that have a sub-category, and the inequality drops
				// the parent's own key.
				return _stKey.StartsWith(stParentCat) && _stKey != stParentCat;
			}

			override public bool Equals(object obj)
			{
				if (obj == null)
					return false;
				
				if (obj.GetType() != this.GetType())
					return false;

				return _stKey == ((LogCategoryKey)obj)._stKey;
			}

			public override int GetHashCode()
			{
				return _stKey.GetHashCode();
			}

			private string GetCategoryOnlySearchString(ILogCategory category)
			{
				return PELTELOR.ElreVia.Logging.Utilities.GetCategoryGuid(category).ToString();
			}
		}
		#endregion

	}
}
