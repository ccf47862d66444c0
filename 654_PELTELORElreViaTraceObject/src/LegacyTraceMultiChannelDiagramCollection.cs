/*
 * Presents a trace record's variables as legacy diagrams, one diagram per variable of type
 * ITraceVariable3, built when the collection is constructed. Reads go to that fixed list,
 * whole-diagram assignment is refused, and CreateDiagram produces a new diagram without adding it
 * here. Membership tests map a null diagram to -1 and cast any other one to the legacy diagram
 * type before searching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceConfigInterface;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    #region LegacyTraceMultiChannelDiagramCollection

    internal class LegacyTraceMultiChannelDiagramCollection : LegacyTraceDiagramCollectionBase
    {
        /// <summary>
        /// Filled only in the constructor; no member shown here adds or removes entries afterwards.
        /// </summary>
        private readonly LList<LegacyTraceMultiChannelDiagram> _diagrams = new LList<LegacyTraceMultiChannelDiagram>();

        internal LegacyTraceMultiChannelDiagramCollection(TraceRecord tr)
            : base(tr)
        {
            Debug.Assert(_tr != null, "_tr != null");
            for (var i = 0; i < _tr.VariableList.Count; i++)
            {
                var tv = _tr.VariableList[i] as ITraceVariable3;
                if (tv != null)
                {
                    // The number passed is the variable's position plus one, so entries skipped by
                    // the type test leave gaps: if entry 1 is not an ITraceVariable3, the diagrams
                    // are numbered 1 and 3.
                    _diagrams.Add(new LegacyTraceMultiChannelDiagram(_tr, tv, i + 1));
                }
            }
        }

        #region Overrides of LegacyTraceDiagramCollectionBase

        public override DiagramCompatibilityOption CompatibilityOption
        {
            get { return DiagramCompatibilityOption.AllowMultipleVariablesForLegacyDiagrams; }
        }

        public override ITraceDiagram CreateDiagram()
        {
            // The new diagram gets no variable and the number Count + 1; it is returned to the
            // caller and not stored in _diagrams.
            return new LegacyTraceMultiChannelDiagram(_tr, null, _diagrams.Count + 1);
        }

        #region Implementation of ICollection<ITraceDiagram>

        public override ITraceDiagram this[int index]
        {
            get { return _diagrams[index]; }
            set { throw new InvalidOperationException("Assignment of whole diagrams is not supported in legacy mode"); }
        }

        public override int Count
        {
            get { return _diagrams.Count; }
        }

        public override bool Contains(ITraceDiagram item)
        {
            return IndexOf(item) >= 0;
        }

        public override void CopyTo(ITraceDiagram[] array, int arrayIndex)
        {
            // Copies through a newly built list of the base interface type, because the stored
            // list holds the concrete diagram type.
            _diagrams.Cast<ITraceDiagram>().ToLList().CopyTo(array, arrayIndex);
        }

        public override IEnumerator<ITraceDiagram> GetEnumerator()
        {
            return _diagrams.GetEnumerator();
        }

        #endregion

        #region Implementation of IList<ITraceDiagram>

        public override int IndexOf(ITraceDiagram item)
        {
            if (item == null) {
                return -1;
            }
            // Passing false for allowNull is consistent with the null case already having returned
            // -1 above.
            return _diagrams.IndexOf(CheckedCast(item, false, "item"));
        }

        #endregion

        #endregion

        private static LegacyTraceMultiChannelDiagram CheckedCast(ITraceDiagram diagram, bool allowNull, string paramName)
        {
            return DiagramUtils.CheckedCast<LegacyTraceMultiChannelDiagram, ITraceDiagram>(diagram, allowNull, paramName);
        }
    }

    #endregion
}
