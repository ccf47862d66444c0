using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualEditor
{
	// In no part: written from its callers (the editor view and the factory in Editor.cs), which insert the library
	// that an added trend, trace or client element needs; as the trend recording's and the visualization's library
	// utilities do (657, 666): a placeholder with its default resolution, loaded once per project and application.
	internal static class LibraryUtility
	{
		internal static bool TryToInsertTrendStorageAccessLibrary(int nProjectHandle, Guid gdApplication)
		{
			return TryLoadLibrary(nProjectHandle, gdApplication, "VisuTrendStorageAccess", "VisuTrendStorageAccess, 4.6.0.0 (System)");
		}

		internal static bool TryToInsertTraceManagerLibrary(int nProjectHandle, Guid gdApplication)
		{
			return TryLoadLibrary(nProjectHandle, gdApplication, "TraceManager", "TraceManager, * (System)");
		}

		internal static bool TryToInsertCmpTraceMgrLibrary(int nProjectHandle, Guid gdApplication)
		{
			return TryLoadLibrary(nProjectHandle, gdApplication, "CmpTraceMgr", "CmpTraceMgr, * (System)");
		}

		internal static bool TryToInsertVisuGlobalClientManagerLibrary(int nProjectHandle, Guid gdApplication)
		{
			return TryLoadLibrary(nProjectHandle, gdApplication, "VisuGlobalClientManager", "VisuGlobalClientManager, * (System)");
		}

		private static bool TryLoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholder, string stDefaultDisplayName)
		{
			try
			{
				List<string> stsLibs = new List<string>();
				stsLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));
				if (gdApplication != Guid.Empty)
					stsLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));

				// Nothing is loaded where a library of the same name is referenced already, whatever its version.
				string stName, stCompany, stVersion;
				if (APEnvironment.LibraryLoader.ParseDisplayName(stDefaultDisplayName, out stName, out stCompany, out stVersion))
				{
					foreach (string stLib in stsLibs)
					{
						string stName1, stCompany1, stVersion1;
						if (APEnvironment.LibraryLoader.ParseDisplayName(stLib, out stName1, out stCompany1, out stVersion1) &&
							string.Equals(stName, stName1, StringComparison.OrdinalIgnoreCase))
							return true;
					}
				}
				APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholder, stDefaultDisplayName, nProjectHandle, gdApplication, Guid.Empty, true);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
