/*
 * Holds one visualization style's entries and localization table. When the style names a base
 * style, it resolves the base chain and merges the bases' entries and texts into its own. Entries
 * are added first with AddEntry, and then ResolveBaseStyles walks the chain through the
 * repository, marking cycles and missing bases. Only when the whole chain resolves is the state
 * split: the local entries and texts are kept as they are, and a merged copy becomes the effective
 * one. The members ending in WithoutBase read the local state, and all other members read the
 * effective state.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using PELTELOR.ElreVia.VisualStyles.Editor;

namespace PELTELOR.ElreVia.VisualStyles
{
    [DebuggerDisplay("Ident: {_ident.DisplayName}, Nr. of entries: {_dictEntries.Count}")]
    public class VisualizationStyle : IVisualizationStyle2
    {
        private IVisualizationStyleIdentification _ident;
        private StyleEntriesCollection _localEntries; //set only if style is partial, keeps own entries in presence of base style

        /// <summary>
        /// Contains the effective entries if not ambigous, otherwise local entries overwrite existing ones
        /// </summary>
        private StyleEntriesCollection _entries = new StyleEntriesCollection();

        /// <summary>
        /// Set only through the internal setter and reported by IsPartialStyle.
        /// </summary>
        private bool _partial;
        /// <summary>
        /// Display name of the base style. Null means the style has no base.
        /// </summary>
        private string _baseStyleDisplayname;

        private ILocalizationTableMergeable _localization; //contains the effective localization
        private ILocalizationTableMergeable _localizationLocally; //set only if style is partial, keeps own localization in presence of base style

        /// <summary>
        /// Starts as Unknown and is set once by ResolveBaseStyles. Any later call returns early.
        /// </summary>
        private BaseStyleResolution _base = BaseStyleResolution.Unknown;
        /// <summary>
        /// An explicitly set value is kept. When it is null, the base's value is taken during
        /// resolution.
        /// </summary>
        private Version _optRequiredVersion;

        internal VisualizationStyle(IVisualizationStyleIdentification ident, ILocalizationTableMergeable localization)
        {
            if (ident == null)
            {
                throw new ArgumentException("ident");
            }
            if (localization == null)
            {
                throw new ArgumentNullException("localization");
            }
            _ident = ident;
            _localization = localization;
        }

        /// <summary>
        /// Entries added before resolution become this style's own entries. A duplicate key,
        /// compared ignoring case, throws.
        /// </summary>
        internal void AddEntry(IVisualizationStyleEntry entry)
        {
            _entries.AddEntry(entry);
        }

        internal void ResolveBaseStyles(IRepositorySource src)
        {
            // Display names already on the chain, compared ignoring case, used to detect cycles.
            var visitedStyles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            ResolveBaseStyles(src, visitedStyles);
            // Merging happens only for a complete chain. In every other state _entries and
            // _localization keep only this style's own content.
            if (_base.State == BaseStyleResolutionInfo.Complete)
            {
                AdjustDictionariesDueToHierarchy();
            }
        }

        /// <summary>
        /// Resolves this style's base first, then derives its own state from the base's state. For
        /// A based on B and B based on A: A adds "A" to the set, B finds its base "A" already there
        /// and becomes CyclicDependency, so A ends up SubBaseMissing.
        /// </summary>
        void ResolveBaseStyles(IRepositorySource src, HashSet<string> visitedStyles)
        {
            if (_base.State != BaseStyleResolutionInfo.Unknown)
            {
                //already resolved
                return;
            }
            if(_baseStyleDisplayname == null)
            {
                _base = BaseStyleResolution.NoBase;
                return;
            }
            if (visitedStyles.Contains(_baseStyleDisplayname))
            {
                _base = BaseStyleResolution.CyclicDependency;
                return;
            }
            // A style of another type counts as missing, because of the 'as' cast.
            VisualizationStyle baseSt = Repository.Singleton.FindStyleUnchecked(_baseStyleDisplayname, src) as VisualizationStyle;
            if (baseSt == null)
            {
                _base = BaseStyleResolution.DirectBaseMissing;
                return;
            }
            // Added after the lookup but before recursing, so every deeper style sees this name.
            visitedStyles.Add(_ident.DisplayName);
            baseSt.ResolveBaseStyles(src, visitedStyles);
            if (_optRequiredVersion == null)
            {
                _optRequiredVersion = baseSt.OptionalRequiredVisuLibraryVersion;
            }
            // Complete only when the base itself is complete. Otherwise the state is
            // SubBaseMissing.
            BaseStyleResolutionInfo state = baseSt.BaseStyleInfo.State == BaseStyleResolutionInfo.Complete ? BaseStyleResolutionInfo.Complete : BaseStyleResolutionInfo.SubBaseMissing;
            _base = new BaseStyleResolution(state, baseSt);
        }

        /// <summary>
        /// Keeps the local entries and texts unchanged and builds merged copies by walking from the
        /// direct base upward. AddIfNew skips keys that already exist, so an entry in this style or
        /// in a nearer base wins over the same key further up.
        /// </summary>
        private void AdjustDictionariesDueToHierarchy()
        {
            _localEntries = _entries;
            _entries = _localEntries.Clone(); //Preserve unchanged copy in _localEntries
            _localizationLocally = _localization;
            // The walk stops when a style reports no base.
            for (IVisualizationStyle2 style = _base.Base; style != null; style = style.BaseStyleInfo.Base)
            {
                _entries.AddIfNew(style.StyleEntries); //merges entris of visu styles along the base style hierarchy to one dictionary

                ILocalizationTableMergeable mergeable = style.Localization as ILocalizationTableMergeable;
                _localization = _localization.MergedClone(mergeable); //merges localization table along the hierarchy to one dictionary

                // Runs once per base. For each key this style localizes itself, the merged entry
                // with that key takes its LocalizedKey from this style's own table.
                foreach (string stKey in _localizationLocally.TextKeys)
                {
                    IVisualizationStyleEntry entry;
                    if (_entries.TryGetEntry(stKey, out entry))
                    {
                        VisualizationStyleEntry Content_Base_Color_Brush = entry as VisualizationStyleEntry;
                        if (Content_Base_Color_Brush != null)
                        {
                            Content_Base_Color_Brush.LocalizedKey = _localizationLocally.GetLocalizedText(stKey);
                        }
                    }
                }
            }
        }

        #region IVisualizationStyle Members
        public IVisualizationStyleIdentification Identification
        {
            get { return _ident; }
        }

        public ICollection<IVisualizationStyleEntry> StyleEntries
        {
            get
            {
                return _entries.Entries;
            }
        }

        public bool TryGetEntry(string stKey, out IVisualizationStyleEntry entry)
        {
            if (stKey == null)
            {
                throw new ArgumentNullException("stKey");
            }
            return _entries.TryGetEntry(stKey, out entry);
        }

        public ILocalizationTable Localization
        {
            get
            {
                // A new wrapper is built on every read.
                return new LocalizationTableWrapper(_localization);
            }
        }

        public bool IsPartialStyle
        {
            get { return _partial; }
            internal set { _partial = value; }
        }


        public string BaseStyleDisplayName
        {
            get { return _baseStyleDisplayname; }
            internal set { _baseStyleDisplayname = value; }
        }

        public IBaseStyleResolutionInfo BaseStyleInfo
        {
            get { return _base; }
        }

        public ICollection<IVisualizationStyleEntry> StyleEntriesWithoutBase
        {
            get { return EffectiveLocalEntries.Entries; }
        }

        public bool TryGetEntryWithoutBase(string stKey, out IVisualizationStyleEntry entry)
        {
            return EffectiveLocalEntries.TryGetEntry(stKey, out entry);
        }

        public ILocalizationTable LocalizationWithoutBase
        {
            get
            {
                // Before any merge, or when the style has no base, the effective table is also the
                // local one.
                return new LocalizationTableWrapper(_localizationLocally == null ? _localization : _localizationLocally);
            }
        }
        #endregion

        #region IVisualizationStyle2 Members


        public Version OptionalRequiredVisuLibraryVersion
        {
            get { return _optRequiredVersion; }
            internal set { _optRequiredVersion = value; }
        }

        #endregion

        private StyleEntriesCollection EffectiveLocalEntries
        {
            // Before any merge, or when the style has no base, the local entries are the effective
            // entries.
            get { return _localEntries == null ? _entries : _localEntries; }
        }

        #region Inner Classes
        /// <summary>
        /// Keeps the same entries twice: in a dictionary for lookup by key ignoring case, and in a
        /// linked list for display order.
        /// </summary>
        class StyleEntriesCollection
        {
            private Dictionary<string, IVisualizationStyleEntry> _dictEntries = new Dictionary<string, IVisualizationStyleEntry>(StringComparer.OrdinalIgnoreCase);
            private LinkedList<IVisualizationStyleEntry> _lstEntries = new LinkedList<IVisualizationStyleEntry>();

            internal void AddEntry(IVisualizationStyleEntry entry)
            {
                if (_dictEntries.ContainsKey(entry.Key))
                {
                    // Rejects a duplicate key before validating the name, so neither collection is
                    // changed on failure.
                    throw new VisualStylesException(string.Format(Strings.DuplicatedStyleEntries, entry.Key));
                }
                Utilities.ValidateStyleNameOrThrow(entry.Key, entry.Type);
                _dictEntries.Add(entry.Key, entry);
                _lstEntries.AddLast(entry);
            }

            internal void AddIfNew(ICollection<IVisualizationStyleEntry> entries)
            {
                // Example: local [x, y] and base [a, x, b]. In reverse, b is put in front, giving
                // [b, x, y]; x is skipped; a is put in front, giving [a, b, x, y].
                foreach (var entry in Fun.Reversed(entries)) //reversed, so that the new entries keep their order when each is inserted at the front
                {
                    if (!_dictEntries.ContainsKey(entry.Key))
                    {
                        _dictEntries.Add(entry.Key, entry);
                        if(_lstEntries.First!=null)
                            _lstEntries.AddBefore(_lstEntries.First, entry);
                        else
                            _lstEntries.AddFirst(entry);
                    }
                }
                //Bubble up the entrie to reflect the dependencies defined in the style
                var resortedEntries = new HashSet<VisualizationStyleEntry>();
                // Walks from last to first. Each entry whose DisplayAfter names a key in the list
                // is moved right after that key's node, at most once, and the walk goes on from
                // the moved node's old predecessor. For [a, b, c] with a displayed after c, a is
                // moved and the list becomes [b, c, a].
                for (LinkedListNode<IVisualizationStyleEntry> current = _lstEntries.Last; current != null; )
                {
                    var currentStyleEntry = current.Value as VisualizationStyleEntry;
                    // Entries that are not VisualizationStyleEntry instances are never moved.
                    string objectInLeftIsPlacedBefore = currentStyleEntry != null ? currentStyleEntry.DisplayAfter : null;
                    if (objectInLeftIsPlacedBefore != null && !resortedEntries.Contains(currentStyleEntry))
                    {
                        LinkedListNode<IVisualizationStyleEntry> leftNode = FindNodeByName(objectInLeftIsPlacedBefore);
                        if (leftNode != null)
                        {
                            resortedEntries.Add(currentStyleEntry);
                            IVisualizationStyleEntry s = current.Value;
                            var oldCurrent = current;
                            current = current.Previous;
                            _lstEntries.Remove(oldCurrent);
                            _lstEntries.AddAfter(leftNode, s);
                            continue;
                        }
                    }
                    current = current.Previous;
                }
            }

            private LinkedListNode<IVisualizationStyleEntry> FindNodeByName(string name)
            {
                // Linear search that returns the first node whose key matches, ignoring case.
                for (var current = _lstEntries.First; current != null; current = current.Next)
                {
                    if (current.Value.Key.Equals(name, StringComparison.OrdinalIgnoreCase))
                        return current;
                }
                return null;
            }

            internal ICollection<IVisualizationStyleEntry> Entries
            {
                get
                {
                    // The live list itself is exposed, not a copy, so callers see later changes.
                    return _lstEntries;
                }
            }

            internal bool TryGetEntry(string stKey, out IVisualizationStyleEntry entry)
            {
                return _dictEntries.TryGetValue(stKey, out entry);
            }

            /// <summary>
            /// The new dictionary and list hold the same entry references. Adding to the clone
            /// leaves the original's keys and order unchanged, which is what keeps _localEntries
            /// intact after merging.
            /// </summary>
            internal StyleEntriesCollection Clone()
            {
                return new StyleEntriesCollection()
                {
                    _dictEntries = new Dictionary<string, IVisualizationStyleEntry>(_dictEntries, StringComparer.OrdinalIgnoreCase),
                    _lstEntries = new LinkedList<IVisualizationStyleEntry>(_lstEntries)
                };
            }
        }
        #endregion
    }
}
