namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// A specialized node representing the alarm observation type.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.TitledDiffNode" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithReplacableChildren" />
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.IAcceptSingleChecker" />
    internal sealed class AlarmObservationTypeDiffNode : TitledDiffNode, IDiffGenericNodeWithReplacableChildren, IAcceptSingleChecker
    {
        /// <summary>
        /// The observation type.
        /// </summary>
        private IObservationType _observationType;

        /// <summary>
        /// The assignment description which is used at editing.
        /// </summary>
        private IAlarmAssignmentDescription _alarmAssignmentDescription;

        /// <summary>
        /// Creates an alarm observation diff node.
        /// </summary>
        /// <param name="observationType">The observation type of the alarm at the given index.</param>
        /// <param name="alarmAssignmentDescription">The alarm- assignment description of this observation type which should be displayed.</param>
        internal AlarmObservationTypeDiffNode(IObservationType observationType, IAlarmAssignmentDescription alarmAssignmentDescription)
            : base(Strings.CompareAlarmObservationType_Text, null)
        {
            // The observation type is kept so that, when this node is the accepted replacement,
            // its value can be written into the target alarm.
            this._observationType = observationType;
            _alarmAssignmentDescription = alarmAssignmentDescription;
        }

        #region IDiffGenericNodeWithReplacableChildren Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithReplacableChildren.AssignChildReplacements"/>
        /// </summary>
        public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
        {
            // Only the first replacement is used, and any others are ignored. An empty sequence
            // would leave Current undefined.
            IEnumerator enumerator = replacements.GetEnumerator();
            enumerator.MoveNext(); // Always exactly one replacement
            // The alarm at the index named in this node's own assignment description receives the
            // observation type from the replacement node. This means both sides are expected to
            // refer to the same alarm index.
            AlarmObservationTypeDiffNode node = ((IDiffGenericChildReplacement)enumerator.Current).Replacement as AlarmObservationTypeDiffNode;
            // Nothing is written if the replacement is a different node type or if the target is
            // not an alarm group.
            if (node != null && modifiableObject is IAlarmGroupObject)
            {
                ((IAlarmGroupObject)modifiableObject).Alarms[_alarmAssignmentDescription.Index].ObservationType = node._observationType;
            }
        }

        #endregion


        #region IAcceptSingleChecker Members

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmObservationTypeDiffNode.CanAcceptSingle"/>
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericViewer viewer, IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {
            // The checker parent is looked up for each side, and the second argument tells which
            // side it is.
            AlarmObservationTypeDiffNode left = NodeUtilities.GetAcceptSingleCheckerParent(nodeLeft, viewer, true) as AlarmObservationTypeDiffNode;
            AlarmObservationTypeDiffNode right = NodeUtilities.GetAcceptSingleCheckerParent(nodeRight, viewer, false) as AlarmObservationTypeDiffNode;
            if (left != null && right != null)
            {
                // A single accept is allowed only when both observation types have the same Type.
                // If the types differ, the whole node has to be replaced.
                return left._observationType.Type.Equals(right._observationType.Type);
            }

            return false;
        }

        #endregion
    }
}
