using System;
using System.Collections.Generic;
using Diag = System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.VisualElemRepository;

using PELTELOR.ElreVia.VisualElem.Obsolete;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Resolves names and descriptions through per-library or per-element text loaders and caches
    /// both the loaders and every looked-up text, including misses, until the culture, project or
    /// active profile changes.
    /// </summary>
    public class LocalizedPropertiesVisualRepository : LocalizedPropertiesBase
    {
        /// <summary>
        /// A type for building keys for the dictionary.
        /// </summary>
        private class Key {
            /// <summary>
            /// Holds either a library id or an element id; both kinds share one dictionary, so the
            /// same string used as both would map to one entry.
            /// </summary>
            private readonly String _stLib;
            private readonly String _stDispId;

            public Key(String stLib, String stDispId) {
                Diag.Debug.Assert(stLib != null);
                Diag.Debug.Assert(stDispId != null);
                _stLib = stLib;
                _stDispId = stDispId;
            }

            /// <summary>
            /// XOR of the two hashes is symmetric, so ("a","b") and ("b","a") collide; Equals still
            /// tells them apart.
            /// </summary>
            public override Int32 GetHashCode() {
    	        return _stLib.GetHashCode()
                     ^ _stDispId.GetHashCode();
            }
    
            public override Boolean Equals(Object obj) {
                Key k = obj as Key;
                // Comparison is ordinal and case-sensitive, unlike the loader dictionary, which
                // ignores case in its ids.
                Boolean b = (k != null) && k._stDispId == _stDispId && k._stLib == _stLib;
                return b;
            }
        }

        #region Members
    	
        /// <summary>Overall I18n but neutral culture</summary>
        private String _stLanguageIdNeutral;
        /// <summary>Overall I18n but session culture</summary>
        private String _stLanguageIdSpecific;
        /// <summary>
        /// Text Display Id to localized text translation;
        /// contains NULL entries (NULL, meaning "read maybe but no localization found");
        /// entries are never removed as the complete NULL string can be a valid language translation
        /// </summary>
        private readonly Dictionary<Key, String> _dictKey2Localization = new Dictionary<Key, String>();
        /// <summary>
        /// Library identifier to IVisualizationTextsLocalization reference translation;
        /// contains NULL entries (NULL, ie. null-reference, meaning "tried to get but nothing found");
        /// </summary>
        private readonly Dictionary<String, IVisualizationTextsLocalization> _dictLibId2TextLoader = new Dictionary<String,IVisualizationTextsLocalization>(StringComparer.OrdinalIgnoreCase);

        #endregion // Members

        #region c'tor

        /// <summary>
        /// Both language ids are taken once here and refreshed only by the culture-changed handler.
        /// </summary>
        public LocalizedPropertiesVisualRepository() {
            _stLanguageIdSpecific = ComponentManager.Singleton.EffectiveCulture.Name;
            _stLanguageIdNeutral = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
        }

        #endregion // c'tor
        
        #region IProjectNodeLocalization Members

        /// <summary>
        /// Returns the value of the property "Description"
        /// </summary>
        /// <param name="tn">any ProjectNode</param>
        /// <returns>localized text</returns>
        public override String GetDescription(ITypeNode tn)
        {
            INodeWithDescription nwd = (tn as INodeWithDescription);
            if (nwd == null)
                // structure element without description, e.g. member of struct
                return String.Empty;
            // Only nodes flagged to inherit and that have a parent take the parent's text; a root
            // node falls through to its own lookup.
            if (nwd.UseParentDescription && tn.Parent != null)
                return TryGetParentDescription(tn);

            String stDescription = String.Empty;
            ITypeNode4 tn3 = tn as ITypeNode4;
            // Element ids take precedence over library ids; a localizable node without an element
            // id still gets the library lookup.
            if (tn3 != null && tn3.IsLocalizable && !String.IsNullOrEmpty(tn3.ElementId)
            && nwd.DescriptionTextId != null)
                stDescription = GetCachedLocalizationByElementId(tn3.ElementId, nwd.DescriptionTextId);
            else {
                ITypeNode3 tn2 = tn as ITypeNode3;
                if (tn2 != null
                && tn2.LibraryId != null
                && nwd.DescriptionTextId != null)
                    stDescription = GetCachedLocalization(tn2.LibraryId, nwd.DescriptionTextId);
            }
            // Cached misses are stored as null, so the caller always gets String.Empty instead.
            return stDescription ?? String.Empty;
        }

        /// <summary>
        /// If not yet defined, the given type node can inherit the description of its 
        /// (TS)direct(!) parent, e.g. typenode->pointer->base type.
        /// </summary>
        /// <param name="tn">A type node implementing IProjectNode, that has a description</param>
        /// <returns>parent description or String.Empty</returns>
        private String TryGetParentDescription(ITypeNode tn) {
            INodeWithDescription nwd = (tn as INodeWithDescription);
            if (nwd == null)
                return String.Empty;
            // Recurses through GetDescription, so a chain of inheriting parents is followed upward
            // until one yields a text.
            String stDescriptionParent = GetDescription(tn.Parent);
            if (!String.IsNullOrEmpty(stDescriptionParent))
                return stDescriptionParent;
            // one more time for pointer and array parents:
            if (tn.Parent.Parent != null) {
                // A second step up is taken only when the grandparent is a pointer or array, e.g.
                // a description placed on the pointer above a base type.
                if (tn.Parent.Parent is IPointerTypeNode
                ||  tn.Parent.Parent is IArrayTypeNode) {
                    return GetDescription(tn.Parent.Parent);
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns the value of the property "Name"
        /// </summary>
        /// <param name="tn"></param>
        /// <returns>the name</returns>
        public override String GetName(ITypeNode tn)
        {
            // Whitespace-only names are treated as empty and returned as String.Empty.
            String stNameDefault = String.IsNullOrWhiteSpace(tn.Name) ? String.Empty : tn.Name;
            ITypeNode4 tn4 = tn as ITypeNode4;
            if (tn4 != null && tn4.IsLocalizable && !String.IsNullOrEmpty(tn4.ElementId)) {
                // An empty or missing element translation falls through to the library lookup and
                // then to the raw name.
                String str = GetCachedLocalizationByElementId(tn4.ElementId, tn4.DisplayTextId);
                if (!String.IsNullOrEmpty(str))
                    return str;
            }
            ITypeNode3 tn3 = tn as ITypeNode3;
            // A localizable ITypeNode3 whose LibraryId is null keeps its default name.
            if (tn3 != null && tn3.IsLocalizable) {
                String str = tn3.LibraryId != null ? GetCachedLocalization(tn3.LibraryId, tn3.DisplayTextId) : null;
                if (!String.IsNullOrEmpty(str))
                    return str;
            } else if (tn.Parent == null || !(tn.Parent is IVisualizationNode)) {
                // Standard library itself:
                // ITypeNode3 instances don't delivers LibraryId,
                // so don't localize: name not always translateable, some may even be overwritten
                return PELTELOR.ElreVia.VisualElem.Obsolete.ObsoletePropertyNames.Singleton[stNameDefault];
            }
            return stNameDefault;
        }

        /// <summary>
        /// Returns the new localized value of the property "Name"
        /// </summary>
        /// <param name="stLibraryId">a library id</param>
        /// <param name="stDisplayTextId">a display text id</param>
        /// <returns>a localized text</returns>
        public String GetCachedLocalization(String stLibraryId, String stDisplayTextId) {
            if (stLibraryId == null)    throw new ArgumentNullException("stLibraryId");
            if (stDisplayTextId == null)throw new ArgumentNullException("stDisplayTextId");

            String stLocalizedString;
            // A cached null is a hit too: a miss is remembered and never retried until
            // InvalidateCache runs.
            if (_dictKey2Localization.TryGetValue(new Key(stLibraryId, stDisplayTextId), out stLocalizedString))
                return stLocalizedString;

            IVisualizationTextsLocalization i18nLoader = null;
            // The loader is created once per library id, ignoring case; a failed creation is
            // stored as null so later lookups skip it.
            if (!_dictLibId2TextLoader.TryGetValue(stLibraryId, out i18nLoader)) {
                try {
                    // may be null
                    i18nLoader = APEnvironment.CreateActiveProfileLocalizationHelper();
                    // may throw
                    i18nLoader.Initialize(stLibraryId);
                }
                catch (Exception) {
                    /* @doc _dictLibId2TextLoader may contain NULL entries (NULL, meaning "tried to get but nothing found") */
                }
                // Runs after a thrown Initialize as well, so the loader that failed to initialize
                // is still cached and used.
                _dictLibId2TextLoader.Add(stLibraryId, i18nLoader);
            }

            LocalizationResult res = default(LocalizationResult);
            if (i18nLoader != null) {
                stLocalizedString = i18nLoader.GetLocalizedText(stDisplayTextId, _stLanguageIdSpecific, out res);
                // On FailedFallback from the specific culture (e.g. "de-AT") the neutral one (e.g.
                // "de") is tried; its result is taken as is.
                if (res == LocalizationResult.FailedFallback)
                    // fallback, try again with neutral language ids
                    stLocalizedString = i18nLoader.GetLocalizedText(stDisplayTextId, _stLanguageIdNeutral, out res);
            }
            else
                stLocalizedString = null;

            // Add would throw on a duplicate key, which cannot happen here since the key was
            // checked above and the cache is not shared across threads by this code.
            _dictKey2Localization.Add(new Key(stLibraryId, stDisplayTextId), stLocalizedString);
            return stLocalizedString;
        }

        /// <summary>
        /// Returns the new localized value of the property "Name"
        /// </summary>
        /// <param name="stElementId">a element unique id</param>
        /// <param name="stDisplayTextId">a display text id</param>
        /// <returns>a localized text</returns>
        public String GetCachedLocalizationByElementId(String stElementId, String stDisplayTextId) {
            if (stElementId == null)    throw new ArgumentNullException("stElementId");
            if (stDisplayTextId == null)throw new ArgumentNullException("stDisplayTextId");

            String stLocalizedString;
            if (_dictKey2Localization.TryGetValue(new Key(stElementId, stDisplayTextId), out stLocalizedString))
                return stLocalizedString;

            IVisualizationTextsLocalization i18nLoader = null;
            // Element ids share the loader dictionary with library ids, so an identical string
            // would reuse the other kind's loader.
            if (!_dictLibId2TextLoader.TryGetValue(stElementId, out i18nLoader)) {
                try {
                    // may be null
                    i18nLoader = APEnvironment.CreateActiveProfileLocalizationHelper();
                    // may throw
                    if ((i18nLoader as IVisualizationTextsLocalizationWithLocalizationContext) != null) {
                        IVisualizationTextsLocalizationWithLocalizationContext i18nWithContext = i18nLoader as IVisualizationTextsLocalizationWithLocalizationContext;
                        Html5ControlLocalizationContext context = new Html5ControlLocalizationContext(stElementId);
                        i18nWithContext.Initialize(context);
                    }
                }
                catch (Exception) {
                    /* @doc _dictLibId2TextLoader may contain NULL entries (NULL, meaning "tried to get but nothing found") */
                }
                _dictLibId2TextLoader.Add(stElementId, i18nLoader);
            }

            LocalizationResult res = default(LocalizationResult);
            if (i18nLoader != null) {
                stLocalizedString = i18nLoader.GetLocalizedText(stDisplayTextId, _stLanguageIdSpecific, out res);
                if (res == LocalizationResult.FailedFallback)
                // fallback, try again with neutral language ids
                    stLocalizedString = i18nLoader.GetLocalizedText(stDisplayTextId, _stLanguageIdNeutral, out res);
            }
            else
                stLocalizedString = null;

            // Stores the result even when it is null, so an element without a translation is not
            // looked up again.
            _dictKey2Localization.Add(new Key(stElementId, stDisplayTextId), stLocalizedString);
            return stLocalizedString;
        }

        #endregion // IProjectNodeLocalization Members

        #region OnBeforeProjectNode4InstanceCreated

        /// <summary>
        /// Must run after the engine, profile manager and component manager exist; until then the
        /// caches are never reset.
        /// </summary>
        public void OnAllSystemInstancesAvailable() {
            APEnvironment.VisualProfileMgr.AfterActiveProfileChanged += new VisualizationProfileChangedEventHandler(OnAfterActiveProfileChanged);
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);

            ComponentManager.Singleton.EffectiveCultureChanged += new EventHandler(OnComponentManagerCultureChanged);
        }

        private void OnComponentManagerCultureChanged(Object sender, EventArgs e) {
            // Clears first, so no text from the old culture survives once the new language ids are
            // set.
            InvalidateCache();
            _stLanguageIdSpecific = ComponentManager.Singleton.EffectiveCulture.Name;
            _stLanguageIdNeutral = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
        }

        private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject) {
            InvalidateCache();
        }

        private void OnAfterActiveProfileChanged(Object sender, VisualizationProfileChangedEventArgs e) {
            InvalidateCache();
        }

        /// <summary>
        /// Performs a hard reset of the caches by clearing all cached
        /// localized texts and text loaders.
        /// </summary>
        private void InvalidateCache() {
            // Loaders are dropped too, since they were created for the previous profile.
            _dictKey2Localization.Clear();
            _dictLibId2TextLoader.Clear();
        }

        #endregion
    }
}
