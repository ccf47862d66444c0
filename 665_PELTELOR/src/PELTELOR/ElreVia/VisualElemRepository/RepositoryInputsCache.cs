/*
 * Caches input information by type name, ignoring case, and fills the map lazily on the first
 * lookup after the base class has cleared it in response to a repository event. Only the active
 * profile's repository inputs are read, and the active extensions and HTML5 controls are not
 * consulted here.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class RepositoryInputsCache : RepositoryCacheBase
    {
        private Dictionary<string, IVisualElementInputInformation2> _dictCache = new Dictionary<string, IVisualElementInputInformation2>(StringComparer.OrdinalIgnoreCase);

        public RepositoryInputsCache(VisualElementRepository parent)
            : base(parent)
        { }

        public override void Invalidate()
        {
            _dictCache.Clear();
        }

        /// <summary>
        /// Nothing is added when profile access is not allowed or there is no active profile. When
        /// two inputs share a type name, the later one overwrites the earlier one.
        /// </summary>
        private void FillCache()
        {
            if (VisualProfileManager.Singleton.AccessingGetActiveProfileAllowed && (VisualProfileManager.Singleton._ActiveProfile != null))
            {
                foreach (IVisualElementInputInformation2 inputInfo in VisualProfileManager.Singleton._ActiveProfile.RepositoryProfileInternal._Content.Inputs)
                {
                    _dictCache[inputInfo.TypeName] = inputInfo;
                }
            }
        }

        public IVisualElementInputInformation2 this[string stType]
        {
            get
            {
                // The map is refilled whenever it is empty, so with no inputs available every
                // lookup retries FillCache. A type name with no entry returns null.
                if (_dictCache.Count == 0)
                {
                    FillCache();
                }

                IVisualElementInputInformation2 val;
                _dictCache.TryGetValue(stType, out val);
                return val;
            }
        }
    }
}
