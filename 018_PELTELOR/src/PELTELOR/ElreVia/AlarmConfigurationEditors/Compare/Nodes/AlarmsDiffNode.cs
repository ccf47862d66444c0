namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// A specialized node matching and displaying all alarms of this alarm group.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.TitledDiffNode" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListNode" />
    internal sealed class AlarmsDiffNode : TitledDiffNode, IDiffGenericListNode
    {
        /// <summary>
        /// Creates an empty diff node.
        /// </summary>
        internal AlarmsDiffNode()
            : base(Strings.CompareAlarms_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall"))
        {
        }


        #region IDiffGenericListNode Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListNode.InsertAndDeleteFromList"/>
        /// </summary>
        public override void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // A hard cast, so the target must be an alarm group.
            IAlarmGroupObject alarmGroup = (IAlarmGroupObject)obj;
            List<AlarmDiffNode> alarmsToAddOrRemove = new List<AlarmDiffNode>();
            HashSet<AlarmDiffNode> alarmsToRemove = new HashSet<AlarmDiffNode>();

            // First we prepare deletions and insertions by sorting them
            bool bDelete = false;
            bool bInsert = false;
            bool bAddTail = false;
            // The foreach casts each member to AlarmDiffNode. Any other member type throws.
            foreach (AlarmDiffNode node in insertions)
            {
                bInsert = true;
                // Having any insertion switches the comparer into add-to-tail mode for the whole
                // combined list.
                bAddTail = true;
                alarmsToAddOrRemove.Add(node);
            }
            foreach (AlarmDiffNode node in deletions)
            {
                bDelete = true;
                alarmsToAddOrRemove.Add(node);
                alarmsToRemove.Add(node);
            }

            if (bInsert || bDelete)
            {
                // Insertions and deletions are sorted together into one list with the same
                // comparer, so their combined order follows ListMemberNodeComparer.
                alarmsToAddOrRemove.Sort(new ListMemberNodeComparer(bAddTail));
                if (bInsert)
                {
                    // Only the nodes in the combined list that came in as insertions get added.
                    foreach (AlarmDiffNode node in alarmsToAddOrRemove)
                    {
                        if (!alarmsToRemove.Contains(node))
                            alarmGroup.AddAlarm(node.Alarm);
                    }
                }
                if (bDelete)
                {
                    // Only the nodes in the combined list that came in as deletions get removed.
                    foreach (AlarmDiffNode node in alarmsToAddOrRemove)
                    {
                        if (alarmsToRemove.Contains(node))
                            alarmGroup.RemoveAlarm(node.Alarm);
                    }
                }
            }
        }

        #endregion
    }
}
