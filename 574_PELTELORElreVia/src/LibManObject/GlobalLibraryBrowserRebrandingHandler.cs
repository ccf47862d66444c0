/*
 * Removes from a library list each library whose company has a rebranding entry when a library
 * with the same title under the mapped product owner exists. LibraryStorage finds that owner's
 * library by its title-and-company key. Without a RebrandingHandler, the input is returned
 * unchanged.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
	internal static class GlobalLibraryBrowserRebrandingHandler
	{
		internal static IEnumerable<ILibraryBrowserLibrary> GetLibrariesIgnoreRebranded(IEnumerable<ILibraryBrowserLibrary> allLibraries)
		{
			var rebrandingHandler = APEnvironment.RebrandingHandler as RebrandingHandler;
			if (rebrandingHandler != null) {
				var dictRebranding = rebrandingHandler.GetAllRebrandings();
				var libraryStorage = new LibraryStorage(allLibraries);
				var libraries = new List<ILibraryBrowserLibrary>();
				foreach (var lbl in allLibraries) {
					// Names that don't parse into title, version and company are kept as they are.
					if (!InternalDisplayNameParser.ParseDisplayName(lbl.Name, out var stTitle, out var ilv, out var stCompany))
						libraries.Add(lbl);
					else {
						if (!dictRebranding.TryGetValue(stCompany, out var stProductOwner)) {
							// no rebranding defined
							libraries.Add(lbl);
						}
						else {
							// find newest version of assignee
							var stKey = LibraryStorage.GetKey(stTitle, stProductOwner);
							var lblProductOwner = libraryStorage.GetNewestVersion(stKey);
							if (lblProductOwner == null) {
								// no fitting library
								libraries.Add(lbl);
							}
						}
					}
				}

				return libraries;
			}

			// no rebranding handler found
			return allLibraries;
		}
	}
}
