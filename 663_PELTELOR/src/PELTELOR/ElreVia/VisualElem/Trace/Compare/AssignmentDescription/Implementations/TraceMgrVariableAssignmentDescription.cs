/*
 * Immutable holder for the position of one trace variable in a packet's variable list, which
 * ColorEditableDiffNode uses to pick the variable a color change is written to.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription.Implementations
{
    internal sealed class TraceMgrVariableAssignmentDescription : ITraceMgrVariableAssignmentDescription
    {
        #region construction

        internal TraceMgrVariableAssignmentDescription(int iIndex)
        {
            _iIndex = iIndex;
        }

        #endregion construction

		#region implementation of ITraceMgrVariableAssignmentDescription

        public int Index
        {
            get { return _iIndex; }
        }
        #endregion

        #region data
        /// <summary>
        /// Always overwritten in the constructor, and no range check is made here.
        /// </summary>
        private int _iIndex = -1;
        #endregion data
    }
}
