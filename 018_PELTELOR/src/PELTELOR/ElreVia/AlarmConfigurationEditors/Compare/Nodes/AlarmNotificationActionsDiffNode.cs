namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// A specialized node matching and displaying all notification actions.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.TitledDiffNode" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListNode" />
    internal sealed class AlarmNotificationActionsDiffNode : TitledDiffNode, IDiffGenericListNode
    {
        /// <summary>
        /// Creates an empty diff node.
        /// </summary>
        internal AlarmNotificationActionsDiffNode()
            : base(Strings.CompareAlarmClassNotificationActions_Text, null)
        {
        }

        #region IDiffGenericListNode Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListNode.InsertAndDeleteFromList"/>
        /// </summary>
        public override void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // A hard cast, so the target must be an alarm class.
            IAlarmClassObject alarmclassObject = (IAlarmClassObject) obj;
            List<AlarmNotificationActionDiffNode> alarmNotificationActionsToAddOrRemove = new List<AlarmNotificationActionDiffNode>();
            HashSet<AlarmNotificationActionDiffNode> deletedNodes = new HashSet<AlarmNotificationActionDiffNode>();

            // First we prepare deletions and insertions by sorting them
            bool bDelete = false;
            bool bInsert = false;
            bool bAddTail = false;
            foreach (AlarmNotificationActionDiffNode node in insertions)
            {
                bInsert = true;
                // Any insertion makes the comparer place items toward the tail.
                bAddTail = true;
                alarmNotificationActionsToAddOrRemove.Add(node);
            }
            foreach (AlarmNotificationActionDiffNode node in deletions)
            {
                bDelete = true;
                deletedNodes.Add(node);
                alarmNotificationActionsToAddOrRemove.Add(node);
            }

            if (bInsert || bDelete)
            {
                // Both sets are merged and sorted with a single comparer before they are applied.
                alarmNotificationActionsToAddOrRemove.Sort(new ListMemberNodeComparer(bAddTail));
                if (bInsert)
                {
                    foreach (AlarmNotificationActionDiffNode node in alarmNotificationActionsToAddOrRemove)
                    {
                        // Only the inserted nodes of the combined list get added.
                        if (!deletedNodes.Contains(node))
                        {
                            alarmclassObject.AddNotificationAction(node.AlarmNotificationAction);
                        }
                    }
                }
                if (bDelete)
                {
                    // Removal goes by VirtualIndex, so the deletions are removed from the highest
                    // index down; the insertions appended at the tail shift none of them.
                    alarmNotificationActionsToAddOrRemove.Sort(new ListMemberNodeComparer(false));
                    foreach (AlarmNotificationActionDiffNode node in alarmNotificationActionsToAddOrRemove)
                    {
                        if (deletedNodes.Contains(node))
                        {
                            alarmclassObject.RemoveNotificationActionAt(node.VirtualIndex);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
