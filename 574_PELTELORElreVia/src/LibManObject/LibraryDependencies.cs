using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Provides access to libraries a project depends on.
    /// </summary>
    public class LibraryDependencies 
    {
        #region declarations

        /// <summary>
        /// Cached lists are never handed out directly; each one is copied per request.
        /// </summary>
        private LDictionary<string/*canonical path*/, IList<ILibManItem>> Dependencies { get; } = new LDictionary<string, IList<ILibManItem>>();

        #endregion

        #region construction

        /// <summary>
        /// Standard contructor.
        /// </summary>
        public LibraryDependencies()
        {
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Removes the cache entry for the file denoted by <paramref name="stPath"/>.
        /// </summary>
        public void RemoveDependency(string stPath)
        {
            // The path is used exactly as given, so it must already be in canonical form or the
            // stored entry will not be found.
            this.Dependencies.Remove(stPath);
        }

        /// <summary>
        /// Removes all cache entries.
        /// </summary>
        public void ClearDependencies()
        {
            this.Dependencies.Clear();
        }

        /// <summary>Retrieves all libman items from the specified library file.</summary>
        /// <param name="ctx">
        /// <para>
        /// The library resolution context.</para>
        /// <para>
        /// May be <see langword="null"/>.</para>
        /// </param>
        /// <param name="stPath">
        /// <para>
        /// Path and file name of the library file.</para>
        /// <para>
        /// Must not be <see langword="null"/>.</para>
        /// </param>
        /// <param name="nRootLibManProjectHandle">
        /// The project handle of the libman module owning the libman items.
        /// </param>
        /// <param name="rootLibManObjectGuid">
        /// The GUID of the libman module owning the libman items.
        /// </param>
        /// <param name="rootLibMan">
        /// The libman module owning the libman items.
        /// </param>
        /// <returns>The library manager items referencing the specified library even indirectly
        /// (via libman projects in the library).</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="stPath"/> is a <see langword="null"/> reference.
        /// </exception>
        public ILibManItem[] GetDependencies(
            ILibraryResolutionContext ctx, string stPath, int nRootLibManProjectHandle,
            Guid rootLibManObjectGuid, LibManObject rootLibMan)
        {
            if (stPath == null)
                throw new ArgumentNullException("stPath");

            stPath = Common.CanonicalizePath(stPath);
            IList<ILibManItem> items;

            // check cache first
            if (this.Dependencies.TryGetValue(stPath, out items))
            {
                Debug.Assert(items != null);
                // Callers always receive fresh copies, so changes made by one project never reach
                // the cached items or another project's copies.
                return CloneAndAssignContainingLibManObject(
                    ctx, items, nRootLibManProjectHandle, rootLibManObjectGuid, rootLibMan);
            }

            int nProjectHandle = APEnvironment.LibraryLoader.GetProjectHandle(stPath);

            // A negative handle means the library file could not be loaded. That result is not
            // cached, so the load is attempted again on the next call.
            if (nProjectHandle < 0)
                return Array.Empty<ILibManItem>();

            // find libman objects in the project
            IList<Guid> objectGuids = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
            Debug.Assert(objectGuids != null);

            items = new LList<ILibManItem>();

            // read libman items
            foreach (Guid objectGuid in objectGuids)
                try
                {
                    Core.Objects.IMetaObject metaObject =
                        APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                    Debug.Assert(metaObject != null);
                    ILibManObject libmanobject = metaObject.Object as ILibManObject;
                    Debug.Assert(libmanobject != null);

                    items.AddRange(libmanobject.GetAllLibraries(false));
                }
                catch
                {
                }

            // Entries are stored under the canonical path, so two spellings of the same file share
            // one cache entry. A file whose entries could not be read gets an empty list, and
            // later calls return an empty array without reloading.
            this.Dependencies[stPath] = items;
            return CloneAndAssignContainingLibManObject(
                ctx, items, nRootLibManProjectHandle, rootLibManObjectGuid, rootLibMan);
        }

        private static ILibManItem[] CloneAndAssignContainingLibManObject(
            ILibraryResolutionContext ctx, IList<ILibManItem> items,
            int nRootLibManProjectHandle, Guid rootLibManObjectGuid, LibManObject rootLibMan)
        {
            Debug.Assert(items != null);
            var cloned = new ILibManItem[items.Count];

            for (int i = 0; i < cloned.Length; i++)
            {
                AbstractLibManItem cast0 = items[i] as AbstractLibManItem;

                if (cast0 != null)
                {
                    // This branch is checked first because AbstractLibManItem ties the copy to the
                    // requesting root libman module. The other branches copy the item without that
                    // assignment.
                    cloned[i] = cast0.CloneAndAssignRootObject(ctx, nRootLibManProjectHandle, rootLibManObjectGuid, rootLibMan);
                    continue;
                }

                ILibManItem5 cast5 = items[i] as ILibManItem5;

                if (cast5 != null)
                {
                    cloned[i] = (ILibManItem)cast5.Clone(ctx);
                    continue;
                }

                // Items matching neither type must implement ICloneable, otherwise this cast
                // throws InvalidCastException.
                cloned[i] = (ILibManItem)((ICloneable)items[i]).Clone();
            }

            return cloned;
        }
        #endregion
    }
}
