/*
 * Orders managed libraries by ascending Version using the versions' own CompareTo; the constructor
 * is private, so callers share the single Instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	class ManagedLibraryByVersionComparer : IComparer<IManagedLibrary>
	{
		private ManagedLibraryByVersionComparer()
		{
		}

		public int Compare(IManagedLibrary x, IManagedLibrary y)
		{
			return x.Version.CompareTo(y.Version);
		}

		internal static ManagedLibraryByVersionComparer Instance { get; } = new ManagedLibraryByVersionComparer();
	}
}
