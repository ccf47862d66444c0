/*
 * Groups libraries by a version-free title-and-company key so that the newest version for that key
 * can be found. Names that don't parse use the full name as their key.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class LibraryStorage
	{
		private readonly Dictionary<string, List<ILibraryBrowserLibrary>> _htAllLibraries;

		internal LibraryStorage(IEnumerable<ILibraryBrowserLibrary> allLibraries)
		{
			this._htAllLibraries = new Dictionary<string, List<ILibraryBrowserLibrary>>();
			foreach (var lbl in allLibraries) {
				var stKey = GetKey(lbl);
				if (!this._htAllLibraries.TryGetValue(stKey, out var list)) {
					list = new List<ILibraryBrowserLibrary>();
					this._htAllLibraries.Add(stKey, list);
				}
				list.Add(lbl);
			}
		}

		internal ILibraryBrowserLibrary GetNewestVersion(string stVersionFreeDisplayName)
		{
			if (!this._htAllLibraries.TryGetValue(stVersionFreeDisplayName, out var list))
				return null;
			// A single entry is returned even when its version can't be read.
			if (1 == list.Count)
				return list[0];
			// Because the comparison is strictly less-than, the first entry with the highest exact
			// version wins. Entries that don't parse or lack an ExactVersion are skipped, so null
			// is possible.
			var v = new Version(0, 0, 0, 0);
			ILibraryBrowserLibrary libraryNewest = null;
			foreach (var lbl in list) {
				if (InternalDisplayNameParser.ParseDisplayName(lbl.Name, out _, out var version, out _)) {
					if (version is ExactVersion ev) {
						var vLib = ev.ToVersion();
						if (v < vLib) {
							v = vLib;
							libraryNewest = lbl;
						}
					}
				}
			}
			return libraryNewest;
		}

		internal static string GetKey(string stTitle, string stCompany)
        {
			// For example, title "Util" and company "Org" give "Util * (Org)".
			return stTitle + " * (" + stCompany + ")";
		}

		private string GetKey(ILibraryBrowserLibrary lbl)
        {
			if (InternalDisplayNameParser.ParseDisplayName(lbl.Name, out var title, out _, out var org))
				return LibraryStorage.GetKey(title, org);

			return lbl.Name;
		}
	}
}
