/*
 * Builds a table that maps each library display name to one or more namespace paths (arrays of
 * segments, outermost first) for one application in the primary project, then answers lookups from
 * it. The constructor fills the table eagerly. For newer compilers it reads dotted namespace
 * strings from the compile context. Otherwise it walks each library manager's node tree and
 * collects the namespace chain from root to node. For some compiler versions it then adds entries
 * for inherited pool libraries found by title. All lookups go to LibraryId2NamespaceTable, which
 * sorts a library's candidate list shortest first when it is first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    public sealed class NamespaceBuilder : INamespaceBuilder
    {
        private readonly Guid _currentApplication;
        private readonly int _projectHandle;
        /// <summary>
        /// Filled only during construction. Later calls only read it, and reading may sort the
        /// candidate lists in place.
        /// </summary>
        private readonly LibraryId2NamespaceTable _namespaceTable = new LibraryId2NamespaceTable();

        public NamespaceBuilder(int projectHandle, Guid app)
        {
            _projectHandle = projectHandle;
            _currentApplication = app;
            // Throws InvalidOperationException when there is no primary project or projectHandle
            // is not its handle, so an instance exists only with a filled table.
            FillNamespaceTable();
        }

        /// <param name="stLibId"> Display name of library, e.g. "Standard (3.0.0.0)" </param>
        /// <para> BrowserServices.GetDisplayName(lmi) delivers this, also (ILibrary2)lmi.ManagedLibrary.DisplayName </para>
        /// <returns> library namespace as tree, e.g. { "CAA" , "Standard"} </returns>
        public string[] GetNamespaceFromLibraryIdAsArray(string stLibId, bool bCheckVersion)
        {
            // Null or empty ids are rejected here before the table is touched.
            if (string.IsNullOrEmpty(stLibId))
                throw new InvalidOperationException("stLibId must be a valid library identification");

            // A version containing "*" is refused. Ids that cannot be parsed pass this check and
            // are simply looked up.
            if (NamespaceUtils.IsLibraryIdWithNonExactConstraint(stLibId))
                throw new ArgumentException(string.Format("GetNamespaceFromLibraryIdAsArray only allowed with exact version constraints: {0}", stLibId), "stLibId");

            // With bCheckVersion true the id must match a key exactly, ignoring case. With false,
            // keys are matched by the title and version parsed from them. Either way the first
            // candidate with no empty segment is cached, and null means nothing matched.
            return _namespaceTable.GetShortestNamespace(stLibId, bCheckVersion);
        }

        public List<string[]> GetAllNameSpacesShortestFirst(string stLibId)
        {
            // Returns the table's own list, sorted shortest first, or null for an unknown id.
            // Changes a caller makes to it change the table.
            return _namespaceTable.GetAllNameSpacesShortestFirst(stLibId);
        }

        private void FillNamespaceTable_FromCompileContext()
        {
            var cc = APEnvironment.LanguageModelMgr.GetCompileContext(_currentApplication) as ICompileContext16;
            var preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(_currentApplication);
            var preCompileContextParent = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);

            ILibraryTable4 libtab = cc?.LibraryTable as ILibraryTable4;
            // Leaves the table empty when the context or its library table lacks the newer
            // interfaces.
            if (libtab == null) return;

            foreach (var stLibId in libtab.AllReferencedLibraries())
            {
                // The application's precompile context is asked first. The Guid.Empty context is
                // used only when that gives null.
                var namespaceString = libtab.GetLocalLibraryNamespaceRecursive(preCompileContext, stLibId) ??
                    libtab.GetLocalLibraryNamespaceRecursive(preCompileContextParent, stLibId);

                if (namespaceString == null) continue;

                // A namespace string such as "CAA.Standard" becomes { "CAA", "Standard" }.
                var nsArr = namespaceString.Split('.').ToArray();
                _namespaceTable.AddNamespaceInOrder(stLibId, nsArr);
            }
        }

        private void FillNamespaceTable()
        {
            var actualProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (actualProject == null)
                throw new InvalidOperationException(@"FillNamespaceTable only allowed when there is a primary project");
            else if (actualProject.Handle != _projectHandle)
                throw new InvalidOperationException(@"FillNamespaceTable only works for symbol configs in the primary project");

            // get namespace from the compile context for compiler 3.5 sp15 and newer
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 30))
            {
                // Returning here skips both the library manager walk and the inherited pool pass
                // below.
                FillNamespaceTable_FromCompileContext();
                return;
            }

            // fill namespaceTable from libmanager data for all referenced libraries (including libraries with a higher level namespace)
            foreach (ILibManObject9 lmo in GetLibraryManagers())
            {
                // The compact and the full hierarchy are walked the same way. Only the source of
                // the root nodes differs with the compiler version.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0))
                {
                    foreach (var lmn in lmo.GetLibraryHierarchyCompact())
                    {
                        AddLibrariesRecursive(lmo, lmn);
                    }
                }
                else
                {
                    foreach (var lmn in lmo.GetLibraryHierarchy())
                    {
                        AddLibrariesRecursive(lmo, lmn);
                    }
                }
            }
            // CR24242: find AllInheritedPoolLibraries too because not all libs might be accessible in project.GetHierarchy
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 30) ||
                (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 80) &&
                 !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)))
            {
                // iterate ILibManObjectX with X > 6
                foreach (ILibManObject9 lmo in GetLibraryManagers())
                {
                    // Libraries inherited from the pool may not appear in the hierarchies walked
                    // above, so each one is checked here.
                    foreach (var lmi in lmo.GetAllInheritedPoolLibraries(true))
                    {
                        var lmi2 = (IPlaceholderLibManItem)lmi;
                        if (lmi2.EffectiveResolution != null && _namespaceTable.GetShortestNamespace(lmi2.EffectiveResolution.DisplayName, true) == null)
                        {
                            var ns = _namespaceTable.GetShortestNamespace(lmi2.EffectiveResolution.DisplayName, false);
                            // AddDependingNamespace is used because the lookups above may already
                            // have sorted lists, and AddNamespaceInOrder asserts that none are
                            // sorted.
                            if (ns != null)
                                _namespaceTable.AddDependingNamespace(lmi2.EffectiveResolution.DisplayName, ns);
                        }
                    }
                }
            }
        }

        private void AddLibrariesRecursive(ILibManObject6 lmo, ILibManNode lib)
        {
            Debug.Assert(lmo != null, "lmo != null");
            Debug.Assert(lib != null, "lib != null");
            // A node that has a RecursionNode is skipped together with all its children.
            if (lib.RecursionNode != null)
                return;
            if (lib.ManagedLibrary == null)
                return;
            // A library reached through several parents gets one candidate path per route, and the
            // shortest is chosen at lookup time.
            _namespaceTable.AddNamespaceInOrder(lib.ManagedLibrary.DisplayName, GetNamespaceFromNode(lmo, lib));

            foreach (var lmn in lib.ChildNodes)
            {
                AddLibrariesRecursive(lmo, lmn);
            }
        }

        // get namespace of a node in libmanager

        private static string[] GetNamespaceFromNode(ILibManObject6 lmo, ILibManNode lib)
        {
            Debug.Assert(lmo != null, "lmo != null");
            Debug.Assert(lib != null, "");

            // Collects namespaces from this node up to the root, so the list runs innermost first.
            var lst = new LList<string>();
            while (lib != null)
            {
                var lmi = lmo.Find(lib.Id);
                Debug.Assert(lmi != null, "lmi != null");
                lst.Add(lmi.Namespace);
                lib = lib.ParentNode;
            }
            var ns = lst.ToArray();
            // A child "Standard" under a parent "CAA" is collected as { "Standard", "CAA" } and
            // reversed to { "CAA", "Standard" }.
            Array.Reverse(ns);
            return ns;
        }

        /// <summary>
        /// get LibraryManagers for all objects that need them
        /// note: assume that LibraryManagers cannot be inherited because
        /// the meaning of an inherited library manager is unclear
        /// </summary>
        private IEnumerable<ILibManObject6> GetLibraryManagers()
        {
            var slmo = new LList<ILibManObject6>();

            // Library managers are accepted when their parent is Guid.Empty (top level), the
            // current application, or, in the branch below, an ancestor application.
            var lstParentApps = new HashSet<Guid>();
            lstParentApps.Add(Guid.Empty);
            lstParentApps.Add(_currentApplication);

            if (CompilerVersions.GE_V35_10_0)
            {
                var current = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _currentApplication);
                // Walks the parent chain of the current application until a stub has Guid.Empty as
                // its parent, adding each ancestor.
                while (current.ParentObjectGuid != Guid.Empty)
                {
                    lstParentApps.Add(current.ParentObjectGuid);
                    current = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, current.ParentObjectGuid);
                }
            }

            var alMoIds = APEnvironment.ObjectMgr.GetAllObjects(_projectHandle);
            foreach (var moId in alMoIds)
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, moId);
                Debug.Assert(mos != null, "mos != null");
                if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
                {
                    if (lstParentApps.Contains(mos.ParentObjectGuid))
                    {
                        var mo = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, moId);
                        Debug.Assert(mo != null, "mo != null");
                        var lmo = mo.Object as ILibManObject6;
                        // A library manager that matches the type and parent checks but lacks
                        // ILibManObject6 aborts the whole fill.
                        if (lmo == null)
                            throw new InvalidOperationException("Interface ILibManObject6 not implemented. Please use older compilerversion");
                        slmo.Add(lmo);
                    }
                }

            }

            return slmo;
        }
    }
}
