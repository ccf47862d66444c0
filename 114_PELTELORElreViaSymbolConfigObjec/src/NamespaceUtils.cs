using System;
using System.Diagnostics;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal static class NamespaceUtils
    {
        internal static bool IsLibraryIdWithNonExactConstraint(string stLibId)
        {
            Debug.Assert(stLibId != null);

            string title;
            string version;
            string company;
            if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibId, out title, out version, out company))
                return false;

            // Only a "*" wildcard counts as non-exact; an unparsable id returns false so the
            // caller does not throw for it.
            return version.IndexOf(@"*") >= 0;    // we don't care about any other constraints, because this function is only used to throw exceptions.
        }

    }
}
