/*
 * Collects the libraries a project depends on, in two ways. GetCachedDependencies reads every
 * library manager object of the project and turns its managed and placeholder items into managed
 * libraries. It then walks their declared dependencies with an explicit stack and returns the
 * lowercased names gathered in a dictionary that also acts as the visited set. GetDependencies
 * instead tries to load each item directly and returns the canonical file paths of items whose
 * load gave no result. Both skip objects that load as unknown objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class ManagedLibraryDependency
    {
        /// <summary>
        /// The project handle and library manager object through which this library was first
        /// reached; nested placeholder dependencies are resolved against them rather than against
        /// the library that declares them.
        /// </summary>
        private readonly IManagedLibrary ManagedLibrary;
        private readonly int RootLibManProjectHandle;
        private readonly Guid RootLibManObjectGuid;

        private ManagedLibraryDependency(IManagedLibrary managedLibrary, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
        {
            ManagedLibrary = managedLibrary;
            RootLibManProjectHandle = nRootLibManProjectHandle;
            RootLibManObjectGuid = rootLibManObjectGuid;
        }

        /// <summary>
        /// Each library is added to the dictionary before it is pushed, and every later lookup
        /// checks the dictionary first, so a library is walked at most once and cycles end.
        /// Example: A depends on B and B on A. A is stored and pushed. Popping A stores and pushes
        /// B. Popping B finds a already present and stops.
        /// </summary>
        public static IEnumerable<string> GetCachedDependencies(ILibraryResolutionContext ctx, int nProjectHandle)
        {
            LDictionary<string, IManagedLibrary> libraries = new LDictionary<string, IManagedLibrary>();
            LStack<ManagedLibraryDependency> dependenciesToWalk = new LStack<ManagedLibraryDependency>();

            IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
            Debug.Assert(libManObjects != null);

            foreach (Guid objectGuid in libManObjects)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                Debug.Assert(mo != null);

                ILibManObject libManObject = mo.Object as ILibManObject;

                if (!(mo.Object is IUnknownObject))
                {
                    Debug.Assert(libManObject != null);

                    ILibManItem[] lmis = libManObject.GetAllLibraries(false);
                    Debug.Assert(lmis != null);

                    foreach (ILibManItem lmi in lmis)
                    {
                        // Items that are neither managed nor placeholder items contribute nothing.
                        if (lmi is IManagedLibManItem)
                        {
                            GetCachedDependenciesOfManagedLibManItem(ctx, nProjectHandle, libraries, dependenciesToWalk, objectGuid, lmi);
                        }
                        else if (lmi is IPlaceholderLibManItem)
                        {
                            GetCachedDependenciesOfPlaceholderLibManItem(ctx, nProjectHandle, libraries, dependenciesToWalk, objectGuid, lmi);
                        }
                    }
                }
            }

            ResolvePlaceholdersAndWalkThroughDependencies(ctx, libraries, dependenciesToWalk);

            return libraries.Keys;
        }

        /// <summary>
        /// Any parse failure, including a null string, gives false with an empty Guid instead of an
        /// exception.
        /// </summary>
        private static bool TryCreateResolverGuid(string stResolverGuid, out Guid resolverGuid)
        {
            resolverGuid = Guid.Empty;

            try
            {
                resolverGuid = new Guid(stResolverGuid);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Depth-first walk: each popped library's dependency names are resolved, and any newly
        /// found library is stored and pushed with the same root context as its parent. An
        /// exception while handling one entry abandons the rest of that entry's dependency list,
        /// but the loop carries on with the remaining stack.
        /// </summary>
        private static void ResolvePlaceholdersAndWalkThroughDependencies(ILibraryResolutionContext ctx, LDictionary<string, IManagedLibrary> libraries, LStack<ManagedLibraryDependency> dependenciesToWalk)
        {
            while (dependenciesToWalk.Count > 0)
            {
                try
                {
                    ManagedLibraryDependency mld = dependenciesToWalk.Pop();
                    Debug.Assert(mld != null);
                    Debug.Assert(mld.ManagedLibrary != null);
                    string[] dependencies = mld.ManagedLibrary.Dependencies;
                    Debug.Assert(dependencies != null);

                    foreach (string dependencyName in dependencies)
                    {
                        // A copy is passed by reference so ResolveDependency can replace a
                        // placeholder name with its resolution.
                        string stResolvedDependency = dependencyName;
                        if (!ResolveDependency(ctx, libraries, mld, ref stResolvedDependency))
                        {
                            // The returned repository is not needed; a name the manager cannot
                            // find is left out without notice.
                            IManagedLibrary ml = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stResolvedDependency, out IManagedLibraryRepository _);
                            if (ml != null)
                            {
                                libraries[stResolvedDependency.ToLowerInvariant()] = ml;
                                dependenciesToWalk.Push(new ManagedLibraryDependency(ml, mld.RootLibManProjectHandle, mld.RootLibManObjectGuid));
                            }
                        }
                    }
                }
                catch
                {
                    // nothing to do
                }
            }
        }

        /// <summary>
        /// A true result means the dependency is skipped: its resolver Guid was unreadable, it
        /// resolved to nothing, or its lowercased name is already collected. False means the caller
        /// looks it up.
        /// </summary>
        private static bool ResolveDependency(ILibraryResolutionContext ctx, LDictionary<string, IManagedLibrary> libraries, ManagedLibraryDependency mld, ref string stResolvedDependency)
        {
            if (ResolveDependency(ctx, mld, ref stResolvedDependency))
                return true;
            if (string.IsNullOrEmpty(stResolvedDependency))
                return true;
            if (libraries.ContainsKey(stResolvedDependency.ToLowerInvariant()))
                return true;

            return false;
        }

        /// <summary>
        /// Only names starting with '#' are placeholders; others pass through unchanged. A trailing
        /// '#' followed by text selects the resolver by Guid. Example: "#Foo#" plus a Guid string
        /// splits at the last '#'. The Guid text picks the resolver, "#Foo" remains, and its first
        /// character is dropped so "Foo" is resolved. For plain "#Foo" the last '#' is at index 0,
        /// so the default placeholder resolver is used. The resolved name, possibly null, is
        /// written back.
        /// </summary>
        private static bool ResolveDependency(ILibraryResolutionContext ctx, ManagedLibraryDependency mld, ref string stResolvedDependency)
        {
            if (stResolvedDependency.StartsWith("#"))
            {
                var resolverGuid = PlaceholderResolution.TypeGuid;
                int n = stResolvedDependency.LastIndexOf('#');
                if (n > 0)
                {
                    string resolverGuidString = stResolvedDependency.Substring(n + 1);
                    stResolvedDependency = stResolvedDependency.Substring(0, n);
                    if (!TryCreateResolverGuid(resolverGuidString, out resolverGuid))
                    {
                        // dependency not resolvable
                        return true;
                    }
                }

                stResolvedDependency = Common.ResolvePlaceholderLibrary(ctx, mld.RootLibManProjectHandle, mld.RootLibManObjectGuid, stResolvedDependency.Substring(1), null, true, resolverGuid, out _, out _, out _);
            }
            return false;
        }

        /// <summary>
        /// The item's own resolver Guid is used when it provides one, else the default placeholder
        /// resolver. The item name loses its first character and its default resolution is passed
        /// along. The resolved name, not the placeholder name, becomes the lowercased key.
        /// </summary>
        private static void GetCachedDependenciesOfPlaceholderLibManItem(ILibraryResolutionContext ctx, int nProjectHandle, LDictionary<string, IManagedLibrary> libraries, LStack<ManagedLibraryDependency> dependenciesToWalk, Guid objectGuid, ILibManItem lmi)
        {
            var resolverGuid = (lmi as IPlaceholderLibManItem2)?.ResolverGuid ?? PlaceholderResolution.TypeGuid;
            string ml = Common.ResolvePlaceholderLibrary(ctx, nProjectHandle, objectGuid, ((IPlaceholderLibManItem)lmi).Name.Substring(1), ((IPlaceholderLibManItem)lmi).DefaultResolution, true, resolverGuid, out _, out _, out _);
            if (!string.IsNullOrEmpty(ml))
            {
                IManagedLibrary m = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, ml, out IManagedLibraryRepository _);
                if (!libraries.ContainsKey(ml.ToLowerInvariant()) && m != null)
                {
                    libraries[ml.ToLowerInvariant()] = m;
                    dependenciesToWalk.Push(new ManagedLibraryDependency(m, nProjectHandle, objectGuid));
                }
            }
        }

        /// <summary>
        /// With TreatManagedLibManItemsAsPlaceholders set, the item name goes through the mapping
        /// resolver as both placeholder and default, and the mapped name becomes the key. Otherwise
        /// the item name is the key. The library then comes from GetManagedLibrary(ctx) where the
        /// item supports it, falling back to the ManagedLibrary property when that is missing or
        /// returns null.
        /// </summary>
        private static void GetCachedDependenciesOfManagedLibManItem(ILibraryResolutionContext ctx, int nProjectHandle, LDictionary<string, IManagedLibrary> libraries, LStack<ManagedLibraryDependency> dependenciesToWalk, Guid objectGuid, ILibManItem lmi)
        {
            if (Common.TreatManagedLibManItemsAsPlaceholders)
            {
                string result = Common.ResolvePlaceholderLibrary(ctx, nProjectHandle, objectGuid, lmi.Name, lmi.Name, false, MappingResolution.TypeGuid, out _, out _, out _);
                if (!string.IsNullOrEmpty(result))
                {
                    IManagedLibrary ml = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, result, out IManagedLibraryRepository _);
                    if (!libraries.ContainsKey(result.ToLowerInvariant()) && ml != null)
                    {
                        libraries[result.ToLowerInvariant()] = ml;
                        dependenciesToWalk.Push(new ManagedLibraryDependency(ml, nProjectHandle, objectGuid));
                    }
                }
            }
            else
            {
                if (!libraries.ContainsKey(lmi.Name.ToLowerInvariant()))
                {
                    IManagedLibrary managedLibrary = (lmi as IManagedLibManItem2)?.GetManagedLibrary(ctx) ?? ((IManagedLibManItem)lmi).ManagedLibrary;
                    if (managedLibrary != null)
                    {
                        libraries[lmi.Name.ToLowerInvariant()] = managedLibrary;
                        dependenciesToWalk.Push(new ManagedLibraryDependency(managedLibrary, nProjectHandle, objectGuid));
                    }
                }
            }
        }

        public static IEnumerable<string> GetDependencies(ILibraryResolutionContext ctx, int nProjectHandle)
        {
            // Values stay null; the dictionary serves only as a set of paths.
            LDictionary<string, string> libraries = new LDictionary<string, string>();

            IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
            Debug.Assert(libManObjects != null);

            foreach (Guid objectGuid in libManObjects)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                Debug.Assert(mo != null);

                var libManObject = mo.Object as ILibManObject;
                if (mo.Object is IUnknownObject)
                    continue;
                Debug.Assert(libManObject != null);

                List<ILibManItem> lmis = new List<ILibManItem>();
                lmis.AddRange(libManObject.GetAllLibraries(true));
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)8, (ushort)0))
                {
                    var libManObject8 = libManObject as ILibManObject8;
                    if (libManObject8 != null)
                    {
                        lmis.AddRange(libManObject8.GetAllInheritedPoolLibraries(true));
                    }
                }

                TryLoadLibraries(ctx, libraries, lmis);
            }

            return libraries.Keys;
        }

        /// <summary>
        /// Records the canonical absolute path of each file-referenced item whose TryLoad returns
        /// null. Items that load, have no file reference or throw are left out, and one failing
        /// item does not stop the others.
        /// </summary>
        private static void TryLoadLibraries(ILibraryResolutionContext ctx, LDictionary<string, string> libraries, List<ILibManItem> lmis)
        {
            foreach (ILibManItem libMan in lmis)
            {
                try
                {
                    if (libMan.TryLoad(ctx) != null)
                        continue;

                    if (libMan.FileReference != null)
                        libraries[Common.CanonicalizePath(libMan.FileReference.GetAbsolutePath(false))] = null;
                }
                catch
                {
                    // just ignore exceptions here..
                }
            }
        }
    }
}
