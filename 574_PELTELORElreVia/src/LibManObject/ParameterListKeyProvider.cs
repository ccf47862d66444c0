/*
 * Maps a library item name to the key under which its parameter list is stored. The name is first
 * looked up among names already resolved through library mapping providers. It is then offered to
 * the providers, with the owner's parent object GUID as context, and a mapped name is reduced to
 * title and company without the version. Names that no provider maps are remembered so the
 * providers are not asked again, and the plain name is the fallback.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class ParameterListKeyProvider
	{
		private readonly LibManObject _lmo;

		private readonly Dictionary<string, string> _htLibraryMappingProviderHandledLibraries = new Dictionary<string, string>();
		private readonly HashSet<string> _hsLibrariesNotHandledByLibraryMappingProvider = new HashSet<string>();

		internal ParameterListKeyProvider(LibManObject lmo)
		{
			this._lmo = lmo;
		}

		internal string GetKeyForAccessingParameterList(string stItemName)
		{
			string key;
			// A cached mapping counts only while the object still has a parameter list under that
			// key.
			if (this._htLibraryMappingProviderHandledLibraries.TryGetValue(stItemName, out key) && this._lmo.HasParameterList(key))
			{
				return key;
			}
			Guid contextGuid = this._lmo.MetaObject == null ? Guid.Empty : this._lmo.MetaObject.ParentObjectGuid;
			string stMapping;
			if (!this._hsLibrariesNotHandledByLibraryMappingProvider.Contains(stItemName) && ExistsLibraryMapping(contextGuid, stItemName, out stMapping))
			{
				key = GetVersionFreeDisplayName(stMapping);
				this._htLibraryMappingProviderHandledLibraries[stItemName] = key;
				if (this._lmo.HasParameterList(key))
				{
					return key;
				}
			}
			// This point is also reached when a mapping exists but no list is stored under it. The
			// name is then skipped for provider lookups, while its cached mapping is still checked
			// first on later calls.
			this._hsLibrariesNotHandledByLibraryMappingProvider.Add(stItemName);
			return stItemName;
		}


		private static bool ExistsLibraryMapping(Guid applicationObjectGuid, string stDisplayName, out string stMapping)
		{
			stMapping = null;
			// The first provider that returns a non-null mapping wins.
			foreach (ILibraryMappingProvider provider in APEnvironment.LibraryMappingProviders)
			{
				stMapping = provider.GetMapping(applicationObjectGuid, stDisplayName);
				if (stMapping != null)
				{
					return true;
				}
			}
			return false;
		}

		private static string GetVersionFreeDisplayName(string stDisplayName)
		{
			string title, company;
			string version;
			APEnvironment.LibraryLoader.ParseDisplayName(stDisplayName, out title, out version, out company);
			// For example, the title "Lib" and the company "Vendor" give "Lib, (Vendor)".
			return title + ", (" + company + ")";
		}
	}
}
