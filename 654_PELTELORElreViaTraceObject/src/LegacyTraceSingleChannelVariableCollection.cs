/*
 * Editable list of diagram variables, seeded in the constructor with one diagram variable per
 * ITraceVariable in the trace record, in list order. Apart from seeding, every member delegates to
 * the inner list, with null checks on the paths that store or search items. Because the
 * constructor, Add, Insert and the indexer setter all refuse null, the list never holds a null
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    internal class LegacyTraceSingleChannelVariableCollection : LegacyTraceDiagramVariableCollectionBase
    {
        /// <summary>
        /// Entries of the variable list that are not ITraceVariable are skipped, so positions here
        /// can differ from positions in the record's variable list.
        /// </summary>
        private readonly LList<ITraceDiagramVariable> _vars = new LList<ITraceDiagramVariable>();

        internal LegacyTraceSingleChannelVariableCollection(TraceRecord tr)
        {
            Debug.Assert(tr != null, "tr != null");
            foreach (var item in tr.VariableList)
            {
                var tv = item as ITraceVariable;
                if (tv != null)
                {
                    // CreateVar throws on null, which the type test above rules out.
                    _vars.Add(CreateVar(tv));
                }
            }
        }

        #region Overrides of LegacyTraceDiagramVariableCollectionBase

        /// <summary>
        /// In future versions of trace, assignment will no longer be allowed. Please consider using innovative 
        /// methods offered by <see cref="ITraceDiagramVariableCollection"/> to replace the collection as a whole.
        /// </summary>
        public override ITraceDiagramVariable this[int index]
        {
            get { return _vars[index]; }
            // Rejecting null keeps the no-null invariant that IndexOf and the constructor also
            // rely on.
            set
            {
                if (value == null) {
                    throw new ArgumentNullException("LegacyTraceSingleChannelVariables.indexer");
                }
                _vars[index] = value;
            }
        }

        public override int Count
        {
            get { return _vars.Count; }
        }

        public override void Add(ITraceDiagramVariable item)
        {
            // Unlike the multi-channel collection, any number of variables can be added here.
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            _vars.Add(item);
        }

        public override void Clear()
        {
            _vars.Clear();
        }

        public override bool Contains(ITraceDiagramVariable item)
        {
            return IndexOf(item) >= 0;
        }

        public override void CopyTo(ITraceDiagramVariable[] array, int arrayIndex)
        {
            _vars.CopyTo(array, arrayIndex);
        }

        public override IEnumerator<ITraceDiagramVariable> GetEnumerator()
        {
            return _vars.GetEnumerator();
        }

        public override int IndexOf(ITraceDiagramVariable item)
        {
            // Null throws here, so Contains(null) throws as well.
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            return _vars.IndexOf(item);
        }

        public override void Insert(int index, ITraceDiagramVariable item)
        {
            // The null check runs before the index is passed to the list, so a null item is
            // reported even for an invalid index.
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            _vars.Insert(index, item);
        }

        public override bool Remove(ITraceDiagramVariable item)
        {
            // Unlike IndexOf, Remove passes null straight through to the list without throwing.
            return _vars.Remove(item);
        }

        public override void RemoveAt(int index)
        {
            _vars.RemoveAt(index);
        }

        #endregion
    }
}
