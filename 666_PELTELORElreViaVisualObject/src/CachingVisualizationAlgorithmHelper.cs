/*
 * Finds visualizations by path and remembers every answer per helper instance, whether the search
 * succeeded or not. Both FindVisualization overloads first reject dotted paths when the instance
 * was built to ignore libraries, and otherwise call FindObject. FindObject keys a dictionary on
 * the path, the searching project handle, the searching application GUID and the
 * returnAllProjectLibMans flag. On a miss, ObjectUtils.FindObject runs once with the shared or
 * private LibraryInfoCache, and its out values and result are stored. A later identical query
 * returns the stored values without searching again, and nothing in this class removes entries.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{BDF35711-9D78-4929-A9B3-FBEA729D6915}")]
    public class CachingVisualizationAlgorithmHelper : VisualizationAlgorithmHelper
    {
        private readonly LibraryInfoCache _libInfo;
        private readonly bool _ignoreLibraries;

        /// <summary>
        /// The parameterless form also searches libraries, because _ignoreLibraries is false.
        /// </summary>
        public CachingVisualizationAlgorithmHelper() : this(false)
        {
            
        }

        public CachingVisualizationAlgorithmHelper(bool ignoreLibraries)
        {
            // Reuses the singleton cached searcher's LibraryInfoCache when that searcher exists
            // and CompilerVersions.GE_V35_8 is true, so library information is shared with it;
            // otherwise this instance builds its own cache.
            if (ProjectHandleToNamespaceMapping.Singleton.CachedSearcher != null && CompilerVersions.GE_V35_8)
            {
                _libInfo = ProjectHandleToNamespaceMapping.Singleton.CachedSearcher.LibInfoCache;
            }
            else
            {
                _libInfo = new LibraryInfoCache();
            }

            _ignoreLibraries = ignoreLibraries;
        }

        /// <summary>
        /// Cache value holding the project handle and object GUID the search returned plus its bool
        /// result, so a failed search (false, with whatever out values it produced) is replayed
        /// exactly like a successful one.
        /// </summary>
        class ProjectObjectKeyWithResult : ProjectObjectKey
        {
            private readonly bool _result;

            internal ProjectObjectKeyWithResult(int nProjectHandle, Guid gd, bool result) : base(nProjectHandle, gd)
            {
                _result = result;
            }

            public bool Result { get { return _result; } }

            protected bool Equals(ProjectObjectKeyWithResult other)
            {
                return base.Equals(other) && _result == other._result;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                return Equals((ProjectObjectKeyWithResult) obj);
            }

            public override int GetHashCode()
            {
                // Mixes the base key hash with the result flag; equal objects give equal hashes
                // because Equals compares the same base key and flag.
                return base.GetHashCode() * 397 ^ _result.GetHashCode();
            }
        }

        /// <summary>
        /// Cache key: two lookups share an entry only if the path (ordinal string equality, null
        /// allowed), the searching project handle, the application GUID and the flag all match.
        /// </summary>
        class PathSearchingProjectHandleObjectGuidKey
        {
            private readonly string _stPath;
            private readonly int _iSearchingProjectHandle;
            private readonly Guid _gdSearchingApplication;
            private readonly bool _returnAllProjectLibMans;

            protected bool Equals(PathSearchingProjectHandleObjectGuidKey other)
            {
                return _stPath == other._stPath && _iSearchingProjectHandle == other._iSearchingProjectHandle &&
                    _gdSearchingApplication.Equals(other._gdSearchingApplication) && _returnAllProjectLibMans == other._returnAllProjectLibMans;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                return Equals((PathSearchingProjectHandleObjectGuidKey) obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    int hashCode = (_stPath != null ? _stPath.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ _iSearchingProjectHandle;
                    hashCode = (hashCode * 397) ^ _gdSearchingApplication.GetHashCode();
                    hashCode = (hashCode * 397) ^ _returnAllProjectLibMans.GetHashCode();
                    return hashCode;
                }
            }

            internal PathSearchingProjectHandleObjectGuidKey(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication, bool returnAllProjectLibMans)
            {
                _stPath = stPath;
                _iSearchingProjectHandle = iSearchingProjectHandle;
                _gdSearchingApplication = gdSearchingApplication;
                this._returnAllProjectLibMans = returnAllProjectLibMans;
            }
        }
        
        readonly Dictionary<PathSearchingProjectHandleObjectGuidKey, ProjectObjectKeyWithResult> _cacheFindObject = new Dictionary<PathSearchingProjectHandleObjectGuidKey, ProjectObjectKeyWithResult>();

        public override bool FindVisualization(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication, out int iProjectHandle, out Guid gdObject)
        {
            // A dot after the first character, e.g. "Lib.Visu" with the dot at index 3, fails at
            // once with handle 0 and Guid.Empty, and nothing is cached. A path with no dot, or a
            // leading dot (index 0), is searched normally. A null path throws here before any
            // lookup.
            if (stPath.IndexOf('.') > 0 && _ignoreLibraries)
            {
                // don't search in libraries 
                iProjectHandle = 0;
                gdObject = Guid.Empty;
                return false;
            }

            // Passes the caller's application GUID and returnAllProjectLibMans false into the key
            // and the search.
            return FindObject<IVisualObject>(stPath, iSearchingProjectHandle, gdSearchingApplication, _libInfo, false, out iProjectHandle, out gdObject);
        }

        public override bool FindVisualization(string stPath, int iSearchingProjectHandle, out int iProjectHandle, out Guid gdObject)
        {
            if (stPath.IndexOf('.') > 0 && _ignoreLibraries)
            {
                // don't search in libraries 
                iProjectHandle = 0;
                gdObject = Guid.Empty;
                return false;
            }

            // Uses Guid.Empty as the application and returnAllProjectLibMans true, so this
            // overload's cache entries never share a key with the other overload's, whose flag is
            // false.
            return FindObject<IVisualObject>(stPath, iSearchingProjectHandle, Guid.Empty, _libInfo, true, out iProjectHandle, out gdObject);
        }

        private bool FindObject<T>(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication, LibraryInfoCache libInfo, bool returnAllProjectLibMans, out int iProjectHandle, out Guid gdObject)
        {
            PathSearchingProjectHandleObjectGuidKey key = new PathSearchingProjectHandleObjectGuidKey(stPath, iSearchingProjectHandle, gdSearchingApplication, returnAllProjectLibMans);

            ProjectObjectKeyWithResult val;
            // On a hit, the out values and result come from the first search made with this key,
            // and ObjectUtils is not called again.
            if (_cacheFindObject.TryGetValue(key, out val))
            {
                iProjectHandle = val.ProjectHandle;
                gdObject = val.ObjectGuid;
                return val.Result;
            }

            bool b = ObjectUtils.FindObject<T>(stPath, iSearchingProjectHandle, gdSearchingApplication, libInfo,
                returnAllProjectLibMans, out iProjectHandle, out gdObject);
            
            // Add cannot meet an existing key because TryGetValue just missed. T is not part of
            // the key; every caller in this class passes IVisualObject.
            _cacheFindObject.Add(key, new ProjectObjectKeyWithResult(iProjectHandle, gdObject, b));

            return b;
        }
    }
}
