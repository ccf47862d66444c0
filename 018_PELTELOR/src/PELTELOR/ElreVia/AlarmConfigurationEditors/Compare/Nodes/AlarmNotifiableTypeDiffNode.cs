/*
 * Diff node for the notifiable kind of one notification action in an alarm class. The assignment
 * description's Index picks which entry of NotificationActions this node stands for. When the view
 * replaces its children, AssignChildReplacements takes the notifiable from the replacement node
 * and writes it into that entry's Executable on the modifiable alarm class. CanAcceptSingle finds
 * the nearest checker parent on each side. It allows a single accept only when both parents are of
 * this type and both notifiables are of the same kind: variable, execute or call.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.NotificationActions;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// A specialized node representing the alarm notifiable type.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.TitledDiffNode" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithReplacableChildren" />
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.IAcceptSingleChecker" />
    internal sealed class AlarmNotifiableTypeDiffNode : TitledDiffNode, IDiffGenericNodeWithReplacableChildren, IAcceptSingleChecker
    {
        /// <summary>
        /// The alarm notifiable.
        /// </summary>
        private IAlarmNotifiable _alarmNotifiable;

        /// <summary>
        /// The assignment description which is used at editing.
        /// </summary>
        private INotificationActionAssignmentDescription _notificationActionAssignmentDescription;

        /// <summary>
        /// Creates an alarm notification diff node.
        /// </summary>
        /// <param name="alarmNotifiable">The alarm notifiabley of the alarm class at the given index.</param>
        /// <param name="notificationActionAssignmentDescription">The alarn class assignment description of this notificable object which should be displayed.</param>
        internal AlarmNotifiableTypeDiffNode(IAlarmNotifiable alarmNotifiable, INotificationActionAssignmentDescription notificationActionAssignmentDescription)
            : base(Strings.CompareAlarmClassDetails_Text, null)
        {
            this._alarmNotifiable = alarmNotifiable;
            // This description's Index is used in AssignChildReplacements, even when the
            // notifiable written comes from the replacement node.
            _notificationActionAssignmentDescription = notificationActionAssignmentDescription;
        }

        #region IDiffGenericNodeWithReplacableChildren Members
       
        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithReplacableChildren.AssignChildReplacements"/>
        /// </summary>
        public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
        {
            IEnumerator enumerator = replacements.GetEnumerator();
            enumerator.MoveNext(); // Always exactly one replacement
            // Only the first replacement is read; any further ones are ignored.
            AlarmNotifiableTypeDiffNode node = ((IDiffGenericChildReplacement)enumerator.Current).Replacement as AlarmNotifiableTypeDiffNode;
            // Nothing is written if the replacement is another node type or the target is not an
            // alarm class. Otherwise the target entry is this node's index and the new value is
            // the replacement's notifiable.
            if (node != null && modifiableObject is IAlarmClassObject)
            {
                ((IAlarmClassObject)modifiableObject).NotificationActions[_notificationActionAssignmentDescription.Index].Executable = node._alarmNotifiable;
            }
        }

        #endregion
        #region IAcceptSingleChecker Members

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmNotifiableTypeDiffNode.CanAcceptSingle"/>
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericViewer viewer, IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {
            // The boolean argument tells the helper which side it is walking: true for the left
            // side, false for the right.
            AlarmNotifiableTypeDiffNode left = NodeUtilities.GetAcceptSingleCheckerParent(nodeLeft, viewer, true) as AlarmNotifiableTypeDiffNode;
            AlarmNotifiableTypeDiffNode right = NodeUtilities.GetAcceptSingleCheckerParent(nodeRight, viewer, false) as AlarmNotifiableTypeDiffNode;
            // If either side has no AlarmNotifiableTypeDiffNode parent, control falls through to
            // return false.
            if (left != null && right != null)
            {
                {
                    // The casts use as, so a null or non-matching notifiable gives null, and that
                    // block does not return true.
                    IVariableNotifiable leftNotifiable = left._alarmNotifiable as IVariableNotifiable;
                    IVariableNotifiable rightNotifiable = right._alarmNotifiable as IVariableNotifiable;
                    if (leftNotifiable != null && rightNotifiable != null)
                    {
                        return true;
                    }
                }

                {
                    // The kinds are tested in order. For example, with a variable notifiable on
                    // the left and an execute one on the right, the first and second blocks both
                    // fail and the third returns false.
                    IExecuteNotifiable leftNotifiable = left._alarmNotifiable as IExecuteNotifiable;
                    IExecuteNotifiable rightNotifiable = right._alarmNotifiable as IExecuteNotifiable;
                    if (leftNotifiable != null && rightNotifiable != null)
                    {
                        return true;
                    }
                }

                {
                    ICallNotifiable leftNotifiable = left._alarmNotifiable as ICallNotifiable;
                    ICallNotifiable rightNotifiable = right._alarmNotifiable as ICallNotifiable;
                    // The last block returns in every case, so once both parents are found the
                    // method ends here.
                    return leftNotifiable != null && rightNotifiable != null;
                }
            }

            return false;
        }

        #endregion
    }
}
