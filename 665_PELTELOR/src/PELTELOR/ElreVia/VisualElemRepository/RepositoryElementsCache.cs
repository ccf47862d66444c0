/*
 * Caches visual element identifications by type name and builds the map lazily on the first lookup
 * after it has been emptied. FillCache reads three sources from the profile manager singleton in a
 * fixed order: the active profile's repository content, then each active extension, then the
 * available HTML5 controls. A later source overwrites an earlier entry with the same type name, so
 * an extension element replaces a profile element of that name. The base class clears the map on
 * repository events, and the indexer then refills it from whatever profile state is current at
 * that moment.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class RepositoryElementsCache : RepositoryCacheBase
    {
        /// <summary>
        /// Keys compare ordinally and ignore case, so "Button" and "BUTTON" resolve to one entry.
        /// </summary>
        private Dictionary<string, IVisualElementIdentification4> _dictCache = new Dictionary<string, IVisualElementIdentification4>(StringComparer.OrdinalIgnoreCase);

        public RepositoryElementsCache(VisualElementRepository parent)
            : base(parent)
        { }

        public override void Invalidate()
        {
            _dictCache.Clear();
        }

        /// <summary>
        /// Each source is read only when the manager allows access to the active profile and that
        /// source is not null. If every source is skipped, the map stays empty.
        /// </summary>
        private void FillCache()
        {
            if (VisualProfileManager.Singleton.AccessingGetActiveProfileAllowed && (VisualProfileManager.Singleton._ActiveProfile != null))
            {
                foreach (IVisualElementIdentification4 ident in VisualProfileManager.Singleton._ActiveProfile.RepositoryProfileInternal._Content.Elements)
                {
                    _dictCache[ident.TypeName] = ident;
                }
            }

            if (VisualProfileManager.Singleton.AccessingGetActiveProfileAllowed && (VisualProfileManager.Singleton.ActiveExtensions != null))
            {
                foreach (IVisualizationProfile visuExt in VisualProfileManager.Singleton.ActiveExtensions)
                {
                    // Each extension is cast to the concrete VisualizationProfile type to reach
                    // its internal repository content, and a cast that fails throws
                    // InvalidCastException.
                    foreach (IVisualElementIdentification4 ident in ((VisualizationProfile)visuExt).RepositoryProfileInternal._Content.Elements)
                    {
                        _dictCache[ident.TypeName] = ident;
                    }
                }
            }

            if (VisualProfileManager.Singleton.AccessingGetActiveProfileAllowed && (VisualProfileManager.Singleton.AvailableHtml5Controls != null))
            {
                foreach (IRepositoryContent2 content in VisualProfileManager.Singleton.AvailableHtml5Controls)
                {
                    foreach (IVisualElementIdentification4 ident in content.Elements)
                    {
                        _dictCache[ident.TypeName] = ident;
                    }
                }
            }
        }

        /// <summary>
        /// The stored IVisualElementIdentification4 is returned through the
        /// IVisualElementIdentification type. A type name with no entry yields null.
        /// </summary>
        public IVisualElementIdentification this[string stType]
        {
            get
            {
                // An empty map is treated as not filled, so a fill that adds nothing leads to
                // another FillCache attempt on every later lookup.
                if (_dictCache.Count == 0)
                {
                    FillCache();
                }

                IVisualElementIdentification4 val;
                // TryGetValue sets val to null when the key is missing, so the lookup does not
                // throw for an unknown type name. A null stType throws ArgumentNullException.
                _dictCache.TryGetValue(stType, out val);
                return val;
            }
        }
    }
}
