/*
 * Caches which visualization a frame's path resolves to, and how large its painted content is, per
 * searching project and application, so frame painting does not repeat the search or the size
 * measurement. The indexer and GetSizeOfReference build a combined key from path, project handle
 * and application guid. Only on a miss do they call the search helpers or the content painter. The
 * single instance subscribes to object manager and project events, and each handler drops the
 * cached entries that the change could make stale. Failed searches are cached too, as invalid
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    [TypeGuid("{995E9FA1-D624-4640-9808-4E4D486AAA54}")]
    [SystemInterface("PELTELOR.ElreVia.VisualEditor.FramesPaintCache")]
    internal class FramesPaintCache : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Set by the constructor and returned by Singleton; it stays null until an instance has
        /// been built.
        /// </summary>
        private static FramesPaintCache s_Singleton;
        /// <summary>
        /// Holds two forward maps, from combined key to entry and from combined key to size, and
        /// two reverse maps from entry and from project handle to combined keys, so invalidation
        /// finds keys without scanning. The inner dictionaries act as sets; their values are always
        /// null.
        /// </summary>
        private class ObjectsCache
        {
            /// <summary>
            /// Keys are combined search paths compared without case, so paths differing only in
            /// letter case share one entry.
            /// </summary>
            private Dictionary<string, ObjectEntry> _dictPath2Object = new Dictionary<string, ObjectEntry>(StringComparer.OrdinalIgnoreCase);
            private Dictionary<string, Size> _dictPath2Size = new Dictionary<string, Size>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Only valid entries are listed here, so removal by object never reaches cached
            /// misses.
            /// </summary>
            private Dictionary<ObjectEntry, Dictionary<string, object>> _dictObject2Paths = new Dictionary<ObjectEntry, Dictionary<string, object>>();
            private Dictionary<int, Dictionary<string, object>> _dictProjectHandles2Paths = new Dictionary<int, Dictionary<string, object>>();

            public void Add(string stPath, ObjectEntry oe)
            {
                if (stPath == null)
                {
                    throw new ArgumentNullException("stPath");
                }

                if (oe == null)
                {
                    throw new ArgumentNullException("oe");
                }

                // Dictionary.Add throws on an existing key; the indexer checks TryGetByPath first,
                // so it only adds new keys.
                _dictPath2Object.Add(stPath, oe);

                Dictionary<string, object> dictPaths;

                if (!oe.Invalid)
                {
                    if (!_dictObject2Paths.TryGetValue(oe, out dictPaths))
                    {
                        dictPaths = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        _dictObject2Paths.Add(oe, dictPaths);
                    }

                    if (!dictPaths.ContainsKey(stPath))
                    {
                        dictPaths.Add(stPath, null);
                    }
                }

                // Every entry, valid or invalid, is filed under its ProjectHandle, so
                // project-level removals also reach cached misses.
                if (!_dictProjectHandles2Paths.TryGetValue(oe.ProjectHandle, out dictPaths))
                {
                    dictPaths = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    _dictProjectHandles2Paths.Add(oe.ProjectHandle, dictPaths);
                }

                if (!dictPaths.ContainsKey(stPath))
                {
                    dictPaths.Add(stPath, null);
                }
            }

            public void AddSize(string stPath, Size sz)
            {
                if (stPath == null)
                {
                    throw new ArgumentNullException("stPath");
                }

                // Sizes are not filed in the reverse maps themselves; a removal reaches a size
                // only through a key that Add filed under a project or object.
                _dictPath2Size.Add(stPath, sz);
            }

            private void RemoveObjectEntryByPath(string stPath)
            {
                _dictPath2Object.Remove(stPath);
            }

            private void RemoveSizeByPath(string stPath)
            {
                _dictPath2Size.Remove(stPath);
            }

            public bool TryGetByPath(string stPath, out ObjectEntry oe)
            {
                return _dictPath2Object.TryGetValue(stPath, out oe);
            }

            public bool TryGetSizeByPath(string stPath, out Size sz)
            {
                return _dictPath2Size.TryGetValue(stPath, out sz);
            }

            public void RemoveByProjectHandle(int nProjectHandle)
            {
                Dictionary<string, object> dictPaths;

                if (_dictProjectHandles2Paths.TryGetValue(nProjectHandle, out dictPaths))
                {
                    // Only the forward maps change inside the loop, so enumerating dictPaths.Keys
                    // directly is allowed; the project's set is dropped afterwards.
                    foreach (string path in dictPaths.Keys)
                    {
                        RemoveObjectEntryByPath(path);
                        RemoveSizeByPath(path);
                    }

                    _dictProjectHandles2Paths.Remove(nProjectHandle);
                }
            }

            public void RemoveInvalidEntriesByProjectHandle(int nProjectHandle)
            {
                Dictionary<string, object> dictPaths;

                if (_dictProjectHandles2Paths.TryGetValue(nProjectHandle, out dictPaths))
                {
                    // The keys are copied because dictPaths itself is modified in the loop, and
                    // changing a dictionary while enumerating it throws.
                    string[] arrPaths = new string[dictPaths.Keys.Count];
                    dictPaths.Keys.CopyTo(arrPaths, 0);

                    foreach (string path in arrPaths)
                    {
                        ObjectEntry oe;

                        if (_dictPath2Object.TryGetValue(path, out oe))
                        {
                            if (oe.Invalid)
                            {
                                _dictPath2Object.Remove(path);
                                dictPaths.Remove(path);
                            }
                        }

                        Size size;

                        // Any cached size on the path is dropped whether or not its entry was
                        // invalid, and the path then leaves the project's set.
                        if (_dictPath2Size.TryGetValue(path, out size))
                        {
                            _dictPath2Size.Remove(path);
                            dictPaths.Remove(path);
                        }
                    }
                }
            }

            public void RemoveByObject(int nProjectHandle, Guid gdObject)
            {
                // The lookup relies on a freshly built ObjectEntry matching the stored key by its
                // project handle and object guid.
                ObjectEntry oe = new ObjectEntry(nProjectHandle, gdObject);
                Dictionary<string, object> dictPaths;

                if (_dictObject2Paths.TryGetValue(oe, out dictPaths))
                {
                    foreach (string path in dictPaths.Keys)
                    {
                        RemoveObjectEntryByPath(path);
                        RemoveSizeByPath(path);
                    }

                    // Only the object's set is removed; its paths stay listed under their project
                    // handle.
                    _dictObject2Paths.Remove(oe);
                }
            }

            public void Clear()
            {
                _dictObject2Paths.Clear();
                _dictPath2Object.Clear();
                _dictPath2Size.Clear();
                _dictProjectHandles2Paths.Clear();
            }
        }

        private ObjectsCache _cache = new ObjectsCache();

        /// <summary>
        /// A second construction throws, so the static field always refers to the first instance.
        /// </summary>
        public FramesPaintCache()
        {
            if (s_Singleton != null)
            {
                throw new InvalidOperationException("Only one instance of FramesPaintCache allowed");
            }

            s_Singleton = this;
        }

        /// <summary>
        /// Nothing invalidates the cache until these subscriptions are made.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
            APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
            APEnvironment.ObjectMgr.ProjectLoaded += new ProjectLoadedEventHandler(OnProjectLoaded);
            APEnvironment.ObjectMgr.ObjectMoved += new ObjectMovedEventHandler(OnObjectMoved);
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
        }

        public static FramesPaintCache Singleton
        {
            get { return s_Singleton; }
        }

        /// <summary>
        /// Walks the frame's contained visualization paths in order and returns the first that
        /// resolves to a valid entry; every lookup goes through the cached indexer.
        /// </summary>
        public ObjectEntry GetFirstValidFrameReference(IVisualElem frame, int callerVisuProjectHandle, Guid optApp)
        {
            System.Diagnostics.Debug.Assert(frame != null, "frame != null");
            System.Diagnostics.Debug.Assert(frame.FrameInformation != null, "FrameInformation != null");

            ObjectEntry oe = ObjectEntry.InvalidEntry;

            for (int i = 0; i < frame.FrameInformation.ContainedVisualizations.Length; i++)
            {
                oe = this[frame.FrameInformation.ContainedVisualizations[i], callerVisuProjectHandle, optApp];

                if (!oe.Invalid)
                {
                    break;
                }
            }

            // An empty ContainedVisualizations array returns InvalidEntry; if no path resolves,
            // the last (invalid) lookup result is returned.
            return oe;
        }

        /// <summary>
        /// Returns the cached entry for the combined key, searching and caching on a miss.
        /// </summary>
        public ObjectEntry this[string stPath, int nSearchingProjectHandle, Guid gdSearchingApp]
        {
            get
            {
                ObjectEntry oe;
                string stComboPath = GetSearchPath(stPath, nSearchingProjectHandle, gdSearchingApp);

                if (!_cache.TryGetByPath(stComboPath, out oe))
                {
                    oe = FindEntryByPath(stPath, nSearchingProjectHandle, gdSearchingApp);

                    // The result is stored even when invalid, so a missing visualization is not
                    // searched again until its entry is removed or the cache cleared.
                    _cache.Add(stComboPath, oe);
                }

                return oe;
            }
        }

        /// <summary>
        /// The painter is asked only on the first request per combined key; later requests return
        /// the stored size whatever tag they pass.
        /// </summary>
        public Size GetSizeOfReference(string stPath, int nSearchingProjectHandle, Guid gdSearchingApp,
            FrameContentPainter frameContentPainter, object tag)
        {
            Size size;
            string stComboPath = GetSearchPath(stPath, nSearchingProjectHandle, gdSearchingApp);

            if (!_cache.TryGetSizeByPath(stComboPath, out size))
            {
                size = frameContentPainter.GetContentSize(tag);
                _cache.AddSize(stComboPath, size);
            }

            return size;
        }

        /// <summary>
        /// For path "Main", handle 3 and an application guid, this gives "Main$3$" followed by the
        /// guid in its default string form. Including handle and app keeps the same path searched
        /// from different projects apart.
        /// </summary>
        private string GetSearchPath(string stPath, int nSearchingProjectHandle, Guid gdSearchingApp)
        {
            return string.Format("{0}${1}${2}", stPath, nSearchingProjectHandle, gdSearchingApp);
        }

        /// <summary>
        /// Tries the current search helper first, then the older helper only if the first failed
        /// and the fallback switch is set; returns InvalidEntry when neither finds the path.
        /// </summary>
        private ObjectEntry FindEntryByPath(string stPath, int nSearchingProjectHandle, Guid gdSearchingApp)
        {
            int nTargetProjectHandle = -1;
            Guid gdTargetVisualization = Guid.Empty;

            bool bFound = false;

            if (SearchHelper != null)
            {
                bFound = SearchHelper.FindVisualization(
                    stPath, nSearchingProjectHandle, gdSearchingApp, out nTargetProjectHandle, out gdTargetVisualization);
            }

            if (!bFound && FindVisuFallback)
            {
                bFound = CreateSearchHelperOld().FindVisualization(stPath, out nTargetProjectHandle, out gdTargetVisualization);
            }

            if (bFound)
            {
                return new ObjectEntry(nTargetProjectHandle, gdTargetVisualization);
            }
            else
            {
                return ObjectEntry.InvalidEntry;
            }
        }

        /// <summary>
        /// Nullable so the command line is queried once per process and the answer reused.
        /// </summary>
        private static bool? s_findVisuFallback;
        private static bool FindVisuFallback
        {
            get
            {
                if (s_findVisuFallback == null)
                {
                    s_findVisuFallback = HasCommandlineSwitch("findvisufallback");
                }

                return (bool)s_findVisuFallback;
            }
        }

        private static bool HasCommandlineSwitch(string st)
        {
            Debug.Assert(st != null, "st != null");
            return APEnvironment.Engine.CommandLineManager.HasSwitch(st);
        }

        internal void Clear()
        {
            _cache.Clear();
        }

        #region ObjectManager callbacks

        private void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
        {
            // A newly loaded project can change how any path resolves, so everything is dropped.
            _cache.Clear();
        }


        /// <summary>
        /// Adding a visual object may make a failed search succeed, so that project's invalid
        /// entries and its cached sizes are dropped for a fresh search.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            Type ObjectType = mos.ObjectType;

            if ((typeof(IVisualObject).IsAssignableFrom(ObjectType)))
            {
                _cache.RemoveInvalidEntriesByProjectHandle(e.ProjectHandle);
            }
        }

        /// <summary>
        /// Removal, move, modification and rename all drop every cached path that resolved to the
        /// affected object.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            _cache.RemoveByObject(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);
        }

        private void OnObjectMoved(object sender, ObjectMovedEventArgs e)
        {
            _cache.RemoveByObject(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            _cache.RemoveByObject(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            // Drops all paths filed under the closed project's handle, including its cached
            // misses.
            _cache.RemoveByProjectHandle(e.ProjectHandle);
        }

        void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // The primary project takes part in resolution, so a switch clears all entries.
            _cache.Clear();
        }

        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            _cache.RemoveByObject(e.ProjectHandle, e.ObjectGuid);
        }

        #endregion

        #region SearchHelper Handling

        private IVisualObjectSearchAlgorithms2 _searchHelper;
        /// <summary>
        /// Created on first use; if creation yields null, it is retried on the next access and the
        /// search falls through to the fallback.
        /// </summary>
        private IVisualObjectSearchAlgorithms2 SearchHelper
        {
            get
            {
                if (_searchHelper == null)
                {
                    _searchHelper = APEnvironment.CreateVisualizationAlgorithmHelper();
                }

                return _searchHelper;
            }
        }

        /// <summary>
        /// A new helper is created on each call rather than kept.
        /// </summary>
        private IVisualObjectSearchAlgorithms CreateSearchHelperOld()
        {
            return APEnvironment.CreateBefore33VisualizationAlgorithmHelper();
        }
        #endregion SearchHelper Handling
    }
}
