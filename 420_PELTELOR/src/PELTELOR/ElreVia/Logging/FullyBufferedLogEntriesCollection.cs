/*
 * Keeps each log category's entries in memory, keyed by integer id and wrapped in MyLogEntry with
 * a Stored flag. BeforeAccess creates a category's list on first use and fills it from the
 * backend, and AddEntry and ClearEntries also create lists on demand, but GetEntries,
 * GetEntriesCount, ClearBefore, ToStore and AllEntriesStored index the dictionary directly and
 * throw KeyNotFoundException for an unknown id. ToStore, GetEntriesToStore and AllEntriesStored
 * all work on the run of unstored entries at the tail of a list, and the events report additions,
 * clears and removals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Logging
{
	public class FullyBufferedLogEntriesCollection : ILogEntriesCollection
	{
		private Dictionary<int, List<MyLogEntry>> _dictCategoryId2Entries = new Dictionary<int, List<MyLogEntry>>();

		#region ILogEntriesCollection Members

		public void GetEntries(int iId, ILogBackend backend, int iOffset, int iMaximalCount, out ILogEntry[] entries)
		{
			List<MyLogEntry> listEntries = _dictCategoryId2Entries[iId];
			if (iOffset < listEntries.Count)
			{
				// The page is capped by what is left after the offset: with 10 entries, offset 8
				// and maximum 5, a 2-element array holding entries 8 and 9 is returned; an offset
				// at or past the end yields an empty array.
				entries = new ILogEntry[Math.Min(iMaximalCount, listEntries.Count - iOffset)];
				for (int i = iOffset; i < Math.Min(iOffset + iMaximalCount, listEntries.Count); ++i)
					entries[i - iOffset] = listEntries[i].Entry;
			}
			else
				entries = new ILogEntry[0];
		}

		public void AddEntry(int iId, ILogEntry entry, ILogBackend backend)
		{
			AssureAvailable(iId).Add(new MyLogEntry(entry));
			// Events are raised without a null check, so a handler must be attached to each one
			// before the matching method runs or it throws NullReferenceException.
			EntryAdded(iId, entry);
		}

		public void ClearEntries(int iId)
		{
			AssureAvailable(iId);
			_dictCategoryId2Entries[iId].Clear();
			EntriesCleared(iId);
		}

		public bool ContainsId(int iId)
		{
			return _dictCategoryId2Entries.ContainsKey(iId);
		}

		public int GetEntriesCount(int iId, ILogBackend backend)
		{
			return _dictCategoryId2Entries[iId].Count;
		}

		public void ClearBefore(int iId, DateTime timeStamp)
		{
			List<MyLogEntry> listEntries = _dictCategoryId2Entries[iId];
			TimeStampPredicate pred = new TimeStampPredicate(timeStamp);
			// RemoveAll drops every entry whose time stamp is earlier than timeStamp and keeps
			// those at or after it.
			listEntries.RemoveAll(pred.NewerThan);
			EntriesChanged(iId);
		}

		public void BeforeAccess(int iId, ILogBackend backend)
		{
			if (backend == null)
				throw new ArgumentNullException("backend");
			bool bCreated;
			List<MyLogEntry> listEntries = AssureAvailable(iId, out bCreated);
			// Only a list created by this call is loaded from the backend, so later calls for the
			// same id keep the in-memory entries as they are.
			if (bCreated)
				Utilities.LoadAllEntries(listEntries, backend);
		}

		public void RemoveCategory(int iid)
		{
			// Remove ignores an unknown id; after removal, the next BeforeAccess for the id loads
			// the category from its backend again.
			_dictCategoryId2Entries.Remove(iid);
		}

		class TimeStampPredicate
		{
			private DateTime _dt;
			public TimeStampPredicate(DateTime dt)
			{
				_dt = dt;
			}
			public bool NewerThan(MyLogEntry entry)
			{
				return entry.Entry.TimeStamp < _dt;
			}
		}

		#endregion

		#region LogEntryCache Members

		public event LogCategoryChangedByIdAndEntryEventHandler EntryAdded;
		public event LogCategoryChangedByIdEventHandler EntriesCleared;
		public event LogCategoryChangedByIdEventHandler EntriesChanged;

		/// <summary>
		/// Checks if the given log is to be stored.
		/// </summary>
		public bool ToStore(int iid)
		{
			int nToStore = 0;
			List<MyLogEntry> entries = _dictCategoryId2Entries[iid];
			// Counts back from the end until the first stored entry: 120 entries whose last 30 are
			// unstored give 30, so false is returned.
			for (int i = entries.Count - 1; i >= 0; i--)
			{
				if (entries[i].Stored)
					break;
				nToStore++;
			}			
			return nToStore >= 100;
		}

		public void AllEntriesStored(int iid)
		{
			// Marks the same unstored tail that GetEntriesToStore returns, stopping at the first
			// entry already stored.
			List<MyLogEntry> entries = _dictCategoryId2Entries[iid];
			for (int i = entries.Count - 1; i >= 0; i--)
			{
				if (entries[i].Stored)
					break;
				entries[i].Stored = true;
			}	
		}

		public ILogEntry[] GetEntriesToStore(int iid)
		{
			List<ILogEntry> entriesToStore = new List<ILogEntry>();
			List<MyLogEntry> entries;
			// Unlike ToStore and AllEntriesStored, an unknown id gives an empty array here instead
			// of an exception.
			if (!_dictCategoryId2Entries.TryGetValue(iid, out entries))
				return new ILogEntry[0];
			int nFirstIndex = -1;
			// nFirstIndex ends at the oldest index of the unstored tail, or stays -1 for an empty
			// list or a stored last entry; with 5 entries where only indexes 3 and 4 are unstored
			// it becomes 3 and entries 3 and 4 are returned.
			for (int i = entries.Count - 1; i >= 0; i--)
			{
				if (entries[i].Stored)
					break;
				nFirstIndex = i;
			}	
			if (nFirstIndex != -1)
			{
				for (int i = nFirstIndex; i < entries.Count; i++)
				{
					entriesToStore.Add(entries[i].Entry);
				}
			}
			return entriesToStore.ToArray();
		}

		#endregion

		#region private members

		private List<MyLogEntry> AssureAvailable(int iid)
		{
			bool tempFlag;
			return AssureAvailable(iid, out tempFlag);
		}

		/// <summary>
		/// Creates and registers an empty list for an unknown id and reports through bCreated
		/// whether it did.
		/// </summary>
		private List<MyLogEntry> AssureAvailable(int iid, out bool bCreated)
		{
			bCreated = false;
			List<MyLogEntry> entries;
			if (!_dictCategoryId2Entries.TryGetValue(iid, out entries))
			{
				bCreated = true;
				entries = new List<MyLogEntry>();
				_dictCategoryId2Entries.Add(iid, entries);
			}
			return entries;
		}

		#endregion
	}
}
