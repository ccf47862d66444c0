/*
 * Resolves the libraries referenced by a project or application into loaded IProject instances.
 * Initialize first builds an index of all loaded projects by Id. It then creates the inner
 * implementation, which collects the referenced library ids in its constructor, sorts them and
 * looks each one up in that index. AllLibraryProjects returns that snapshot, so Initialize must
 * run first, and the result does not change until Initialize runs again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{1FC3F153-5BE3-4d1f-B60B-EDCCC30E4745}")]
    public class ReferencedLibrariesHelper : IReferencedLibrariesSearcher
    {
        /// <summary>
        /// Keys are compared case-insensitively. If two projects share an Id, only the first one
        /// enumerated is kept.
        /// </summary>
        private readonly Dictionary<string, IProject> _dictAllLibraries = new Dictionary<string, IProject>(StringComparer.OrdinalIgnoreCase); 
        private ILibReferenceImplementation _impl = null;

        public ReferencedLibrariesHelper()
        {
        }

        /// <summary>
        /// A Guid.Empty application selects the pool-level references instead of one application's.
        /// Calling this again keeps earlier index entries, adds any new ones and rebuilds the
        /// implementation.
        /// </summary>
        public void Initialize(int iProjectHandle, Guid gdApp)
        {
            foreach (IProject p in APEnvironment.Engine.Projects.Projects)
            {
                if (!string.IsNullOrEmpty(p.Id) && !_dictAllLibraries.ContainsKey(p.Id))
                {
                    _dictAllLibraries.Add(p.Id, p);
                }
            }

            // Must come after the index is filled, because the implementation resolves ids against
            // it while it is being constructed.
            _impl = new LibReferenceImplementationRecent(iProjectHandle, gdApp, this);
        }

        /// <summary>
        /// Returns a new array on each call, so callers can change it without affecting the cached
        /// collection.
        /// </summary>
        public IProject[] AllLibraryProjects
        {
            get
            {
                Debug.Assert(_impl != null);
                var all = _impl.AllLibraryProjects;
                var result = new IProject[all.Count];
                all.CopyTo(result, 0);

                return result;
            }
        }

        /// <summary>
        /// Does all its work in the constructor and keeps only the resolved project list.
        /// </summary>
        private class LibReferenceImplementationRecent : ILibReferenceImplementation
        {
            private readonly ICollection<IProject> _result;

            public LibReferenceImplementationRecent(int iProjectHandle, Guid gdApp,
                ReferencedLibrariesHelper parent)
            {
                Debug.Assert(parent != null);
                Debug.Assert(parent._dictAllLibraries != null);
                IEnumerable<string> allLibraryIds;
                if (gdApp != Guid.Empty)
                {
                    allLibraryIds = CollectAppLibraries(iProjectHandle, gdApp);
                }
                else
                {
                    allLibraryIds = CollectPoolLibraries(iProjectHandle);
                }

                // Uses the default string comparer on the ids, so every caller sees the same order
                // regardless of the collection the ids came from.
                allLibraryIds = allLibraryIds.OrderBy(s => s); /* to ensure same list order accross multiple clients */

                var result = new List<IProject>();
                foreach (string stId in allLibraryIds)
                {
                    IProject p;
                    // Ids that have no loaded project are dropped without any error.
                    if(parent._dictAllLibraries.TryGetValue(stId, out p))
                    {
                        result.Add(p);
                    }
                }
                _result = result;
            }

            /// <summary>
            /// Returns false when there is no primary project.
            /// </summary>
            private bool IsPrimaryProject(Int32 projectHandle)
            {
                return (APEnvironment.Engine.Projects.PrimaryProject != null && 
                    APEnvironment.Engine.Projects.PrimaryProject.Handle == projectHandle);
            }

            /// <summary>
            /// The fallback cache is keyed by project handle and application. Guid.Empty selects
            /// the pool entry.
            /// </summary>
            private IEnumerable<string> CollectPoolLibraries(int projectHandle)
            {
                return LibraryReferencesCacheFallback.Singleton.GetReferencedLibraries(projectHandle, Guid.Empty);
            }

            /// <summary>
            /// Uses the precompile set's library table when one is available. Otherwise it merges
            /// the application's and the pool's cached references into a case-insensitive set, so
            /// an id listed in both appears once.
            /// </summary>
            private IEnumerable<string> CollectAppLibraries(int projectHandle, Guid app)
            {
                ILMPreCompileSet preCompileSet = TryGetPrecompileSet(projectHandle, app);
                if (preCompileSet != null)
                {
                    ILibraryTable4 libTable = preCompileSet.GetLibraryTable(app) as ILibraryTable4;
                    Debug.Assert(libTable != null, "_libraryTable != null");

                    return libTable.AllReferencedLibraries();
                }

                /* This is legacy code and should have the same functionality as the LanguageModel is supposed to provide.
                 * It unites recent libraries with those defined last time by "plc library references".
                 */
                HashSet<string> libs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                libs.AddRange(LibraryReferencesCacheFallback.Singleton.GetReferencedLibraries(projectHandle, app));
                libs.AddRange(LibraryReferencesCacheFallback.Singleton.GetReferencedLibraries(projectHandle, Guid.Empty));

                return libs;
            }

            /// <summary>
            /// Only the primary project can supply a precompile set. A null result sends the caller
            /// to the cache fallback.
            /// </summary>
            private ILMPreCompileSet TryGetPrecompileSet(int projectHandle, Guid app)
            {
                if (!IsPrimaryProject(projectHandle))
                {
                    return null;
                }

                return APEnvironment.LMServiceProvider.PreCompileService.GetPreCompileSet(app);
            }

            public ICollection<IProject> AllLibraryProjects
            {
                get { return _result; }
            }

        }


        /// <summary>
        /// Lets the outer class read the resolved projects without depending on the concrete
        /// implementation.
        /// </summary>
        private interface ILibReferenceImplementation
        {
            ICollection<IProject> AllLibraryProjects { get; }
        }
    }
}
