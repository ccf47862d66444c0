/*
 * Keeps a set of display names, matched case-insensitively, that the profile manager loads, merges
 * and writes back as blacklist entries.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ImportLibraryProfile
{
	class LibraryProfileBlacklist
	{
		public string[] GetEntries()
		{
			string[] entries = new string[_set.Count];

			int i=0;
			foreach (string displayName in _set.Keys)
				entries[i++] = displayName;

			return entries;
		}

		public bool Contains(string displayName)
		{
			return _set.ContainsKey(displayName);
		}

		public void Add(string displayName)
		{
			_set[displayName] = null;
		}

		public void Remove(string displayName)
		{
			_set.Remove(displayName);
		}

		/// <summary>
		/// Only the keys matter and values stay null, so adding a name that is already present
		/// keeps a single key.
		/// </summary>
		Dictionary<string, object> _set = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
	}
}
