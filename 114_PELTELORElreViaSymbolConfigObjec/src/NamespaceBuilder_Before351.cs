/*
 * Builds the same library-id-to-namespace table through another route, for older compilers. It
 * scans projects recursively instead of using the library manager hierarchy. In each project it
 * reads the library managers placed at top level or under the current application. Each library is
 * recorded with the stack of enclosing namespaces plus its own. The scan then descends into any
 * loaded library project that matches that library. Placeholder items are replaced by the items
 * registered under the same placeholder name. This table is filled once, from the first
 * application-level library manager met. Exceptions raised while handling any single library are
 * swallowed, so one bad entry does not stop the scan.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public sealed class NamespaceBuilder_Before351 : INamespaceBuilder
    {
        private readonly Guid _gdCurrentApplication;
        /// <summary>
        /// Set after the first fill so that later library managers, including those in nested
        /// projects, add no placeholders.
        /// </summary>
        private bool _bPlaceholdersFilled;
        private readonly LibraryId2NamespaceTable _namespaceTable = new LibraryId2NamespaceTable();
        /// <summary>
        /// Keys are placeholder names. The first item found for a name wins.
        /// </summary>
        private readonly LDictionary<string, ILibManItem> _dictPlaceholders = new LDictionary<string, ILibManItem>();

        public NamespaceBuilder_Before351(Guid gdCurrentApplication)
        {
            _gdCurrentApplication = gdCurrentApplication;
            // The whole table is built here. Lookups never scan projects again.
            FillLibrariesTable();
        }

        private void FillLibrariesTable()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new InvalidOperationException(@"FillLibrariesTable only allowed if there is a primary project");
            var stNamespacePath = new LStack<string>();
            // Starts with an empty stack, so libraries referenced directly by the primary project
            // get a one-segment path.
            FillLibrariesTableRecursive(stNamespacePath, APEnvironment.Engine.Projects.PrimaryProject);
        }

        /// <param name="stLibId"> Display name of library, e.g. "Standard (3.0.0.0)" </param>
        /// <para> BrowserServices.GetDisplayName(lmi) delivers this, also (ILibrary2)lmi.ManagedLibrary.DisplayName </para>
        /// <returns> library namespace as tree, e.g. { "CAA" , "Standard"} </returns>
        public string[] GetNamespaceFromLibraryIdAsArray(string stLibId, bool bCheckVersion)
        {
            if (string.IsNullOrEmpty(stLibId))
                throw new InvalidOperationException("stLibId must be a valid library identification");

            // Same guard as in NamespaceBuilder: only version strings containing "*" are refused.
            if (NamespaceUtils.IsLibraryIdWithNonExactConstraint(stLibId))
                throw new ArgumentException(string.Format("GetNamespaceFromLibraryIdAsArray only allowed with exact version constraints: {0}", stLibId), "stLibId");

            // Lookup, matching rules and caching are those of
            // LibraryId2NamespaceTable.GetShortestNamespace.
            return _namespaceTable.GetShortestNamespace(stLibId, bCheckVersion);
        }

        private static bool LibrariesEqualByStringAndEffectiveVersion(string stLibDisplayName, string stProjectId, string stEffectiveVersion, bool bCheckVersion)
        {
            Debug.Assert(stLibDisplayName != null,
                         "GetNamespaceFromLibraryIdAsArray should recognize invalid arguments some parsing routine");
            Debug.Assert(stProjectId != null, "Same");
            Debug.Assert(stEffectiveVersion != null, "Same");

            string stVersion1, stVersion2, stTitle1, stTitle2, stCompany1, stCompany2;

            // Either id failing to parse counts as not equal.
            if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibDisplayName,
                                                       out stTitle1, out stVersion1, out stCompany1))
            {
                return false;
            }
            if (!APEnvironment.LibraryLoader.ParseDisplayName(stProjectId,
                                                       out stTitle2, out stVersion2, out stCompany2))
            {
                return false;
            }
            if (string.Compare(stTitle1, stTitle2, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (string.Compare(stCompany1, stCompany2, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            // The version compared is the managed library's effective version, not the one parsed
            // from stLibDisplayName, and only when bCheckVersion is set. Title and company must
            // always match, ignoring case.
            if (bCheckVersion && string.Compare(stEffectiveVersion, stVersion2, StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            return true;
        }

        private static bool LibrariesEqualByString(string stLib1, string stLib2)
        {
            Debug.Assert(stLib1 != null, "stLib1 != null");
            Debug.Assert(stLib2 != null, "stLib2 != null");

            return string.Compare(stLib1, stLib2, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <param name="stNamespacePath"> current order of this library in nested namespaces (recursive) </param>
        /// <param name="proToLookIn"> project whose library managers are searched </param>
        private void FillLibrariesTableRecursive(LStack<string> stNamespacePath, IProject proToLookIn)
        {
            Debug.Assert(proToLookIn != null, "proToLookIn != null");
            Debug.Assert(stNamespacePath != null);

            // Scans every object in the project, whether it is the primary project or a library
            // project reached through recursion.
            var gaMoIds = APEnvironment.ObjectMgr.GetAllObjects(proToLookIn.Handle);
            var sLMan = new LList<ILibManObject>();
            foreach (var gdMo in gaMoIds)
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proToLookIn.Handle, gdMo);
                if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
                {
                    var gdParentObject = mos.ParentObjectGuid;
                    // Only library managers at top level or directly under the current application
                    // count. Inside a library project the application guid usually matches none,
                    // so mainly top-level managers are read there.
                    if (gdParentObject == Guid.Empty || gdParentObject == _gdCurrentApplication)
                    {
                        var mo = APEnvironment.ObjectMgr.GetObjectToRead(proToLookIn.Handle, gdMo);
                        sLMan.Add((ILibManObject)mo.Object);
                        // Placeholders come only from an application-level manager. Since all
                        // objects are read before the library loops below, the placeholder table
                        // is ready when the first library is resolved.
                        if (gdParentObject != Guid.Empty)
                            FillPlaceholderTable((ILibManObject)mo.Object);
                    }
                }
            }

            foreach (var lmo in sLMan)
            {
                var alLMI = lmo.GetAllLibraries(false);
                foreach (var lmi in alLMI)
                {
                    try
                    {
                        // Swaps a placeholder for the item registered under its name, so the
                        // namespace and id come from the resolved library.
                        var lmiResolved = GetCorrectlyResolvedLibManItem(lmi);

                        stNamespacePath.Push(lmiResolved.Namespace);
                        var stLibId = LibraryIdByLibManItem(lmiResolved);
                        if (stLibId != null)
                        {
                            // The stack enumerates top first, so the array is reversed. For
                            // example, stack "Standard" over "CAA" gives { "CAA", "Standard" }.
                            var nsArr = stNamespacePath.ToArray();
                            Array.Reverse(nsArr);
                            _namespaceTable.AddNamespaceInOrder(stLibId, nsArr);
                        }
                        stNamespacePath.Pop();
                    }
                    catch (Exception)
                    {
                    }
                }

                // Runs as a second pass, so every library of this manager is recorded at the
                // current depth before any library project is entered.
                foreach (var lmi in alLMI)
                {
                    try
                    {
                        var lmiResolved = GetCorrectlyResolvedLibManItem(lmi);
                        // Looks for an open library project whose id matches by name, title,
                        // company and effective version.
                        var proj = GetProjectFromLibManItem(lmiResolved, true);
                        if (proj == null)    // localversions should always be found.
                            continue;

                        // fix errors that occur when libraries depend on themselves, e.g. standard.library
                        if (!stNamespacePath.Contains(lmiResolved.Namespace))
                        {
                            // Pushes the library's namespace as the enclosing path for its own
                            // project's libraries and pops it after the recursion, keeping the
                            // stack balanced for the next sibling.
                            stNamespacePath.Push(lmiResolved.Namespace);
                            FillLibrariesTableRecursive(stNamespacePath, proj);
                            stNamespacePath.Pop();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void FillPlaceholderTable(ILibManObject lmo)
        {
            Debug.Assert(lmo != null);
            if (_bPlaceholdersFilled)
                return;
            var lmis = lmo.GetAllLibraries(true);
            foreach (var lmi in lmis)
            {
                var placeholder = lmi as IPlaceholderLibManItem;
                if (placeholder != null && !_dictPlaceholders.ContainsKey(placeholder.PlaceholderName))
                    _dictPlaceholders.Add(placeholder.PlaceholderName, lmi);
            }
            _bPlaceholdersFilled = true;
        }

        private ILibManItem GetCorrectlyResolvedLibManItem(ILibManItem lmi)
        {
            var placeholder = lmi as IPlaceholderLibManItem;
            ILibManItem lmr;
            // Items with no registered placeholder, and items that are not placeholders, are
            // returned unchanged.
            if (placeholder != null && _dictPlaceholders.TryGetValue(placeholder.PlaceholderName, out lmr))
                return lmr;
            else
                return lmi;
        }

        private static string LibraryIdByLibManItem(ILibManItem lmi)
        {
            Debug.Assert(lmi != null, "lmi != null");
            var mlmi = lmi as IManagedLibManItem;
            var plmi = lmi as IPlaceholderLibManItem;
            // A managed library's display name is preferred. For a placeholder, the display name
            // of its effective resolution is used.
            if (mlmi != null && mlmi.ManagedLibrary != null)
                return mlmi.ManagedLibrary.DisplayName;
            // Example - at least for SP11: CAA library 3.5.14.0 is required by SYS libs, but DIA is unable to resolve the (incorrect) libpool.plannedreference.xml.
            // Fixed now by different workaround, but can still happen (e.g. it you have a versioned project with newer compiler that was saved with an older compiler). 
            else if (plmi != null && plmi.EffectiveResolution != null)
                return plmi.EffectiveResolution.DisplayName;
            return null;
        }

        private static bool LibraryEqualsIdByLibManItem(string stProjectId, ILibManItem lmi, bool bCheckVersion)
        {
            Debug.Assert(stProjectId != null, "stProjectId != null");
            Debug.Assert(lmi != null, "lmi != null");
            var mlmi = lmi as IManagedLibManItem;
            var plmi = lmi as IPlaceholderLibManItem;
            // Tried in order: the item name equal to the project id, then the managed library's
            // effective version, then the placeholder's resolved library. The first match wins.
            if (LibrariesEqualByString(lmi.Name, stProjectId))
                return true;
            if (mlmi != null && LibraryEqualsByManagedLibrary(lmi.Name, mlmi.ManagedLibrary, stProjectId, bCheckVersion))
                return true;
            if (plmi != null && plmi.EffectiveResolution != null && LibraryEqualsByManagedLibrary(plmi.EffectiveResolution.DisplayName, plmi.EffectiveResolution, stProjectId, bCheckVersion))
                return true;
            return false;
        }

        private static bool LibraryEqualsByManagedLibrary(string stLibDisplayName, IManagedLibrary ml, string stProjectId, bool bCheckVersion)
        {
            Debug.Assert(stProjectId != null, "LibrariesEqualByString: stProjectId != null");
            Debug.Assert(stLibDisplayName != null, "LibrariesEqualByString: stLibDisplayName != null");

            // Returns false when there is no managed library, so a missing resolution simply fails
            // to match.
            if (ml != null && LibrariesEqualByStringAndEffectiveVersion(stLibDisplayName, stProjectId, ml.Version.ToString(), bCheckVersion))
                return true;
            return false;
        }

        private static IProject GetProjectFromLibManItem(ILibManItem lmi, bool bCheckVersion)
        {
            Debug.Assert(lmi != null, "GetProjectFromLibManItem bug: lmi != null");

            foreach (var ip in APEnvironment.Engine.Projects.Projects)
            {
                // Only projects flagged as libraries are candidates, and the first match among the
                // open projects is returned.
                if (ip.Library && LibraryEqualsIdByLibManItem(ip.Id, lmi, bCheckVersion))
                {
                    return ip;
                }
            }
            return null;
        }

        public List<string[]> GetAllNameSpacesShortestFirst(string stLibId)
        {
            return _namespaceTable.GetAllNameSpacesShortestFirst(stLibId);
        }
    }
}
