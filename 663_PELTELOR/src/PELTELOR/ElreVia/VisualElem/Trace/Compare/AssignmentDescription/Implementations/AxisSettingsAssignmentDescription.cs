/*
 * Immutable holder saying which axis of a trace packet's appearance a color edit targets.
 * ColorEditableDiffNode reads TimeAxis first, then YAxisCommon. Only when both are false does it
 * look up the additional Y axis at AdditionalAxisIndex, so the index is ignored whenever either
 * flag is set.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription.Implementations
{
    internal sealed class AxisSettingsAssignmentDescription : IAxisSettingsAssignmentDescription
    {
        #region construction

        internal AxisSettingsAssignmentDescription(bool bTimeAxis, bool bYAxisCommon, int iAdditionalAxis)
        {
            _bTimeAxis = bTimeAxis;
            _bYAxisCommon = bYAxisCommon;
            _iAdditionalAxis = iAdditionalAxis;
        }

        #endregion construction

		#region implementation of IAxisSettingsAssignmentDescription

        public bool TimeAxis
        {
            get { return _bTimeAxis; }
        }

        public bool YAxisCommon
        {
            get { return _bYAxisCommon; }
        }

        public int AdditionalAxisIndex
        {
            get { return _iAdditionalAxis; }
        }
        #endregion

        #region data
        private bool _bTimeAxis = false;
        private bool _bYAxisCommon = false;
        /// <summary>
        /// The -1 initializer is always replaced by the constructor argument; an index that matches
        /// no additional axis leaves the target axis unresolved.
        /// </summary>
        private int _iAdditionalAxis = -1;
        #endregion data
    }
}
