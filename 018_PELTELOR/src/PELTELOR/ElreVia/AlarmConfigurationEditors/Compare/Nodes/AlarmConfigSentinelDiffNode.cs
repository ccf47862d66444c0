namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System.Collections.Generic;
    using System.Text;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// All Child nodes must be of type <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.InstanceAlarmVariableDiffNode"/>
    /// and will be handled through <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigSentinelDiffNode.InsertAndDeleteFromList"/>
    /// Unlike list nodes, their parent, sentinel nodes, do match in their GetString() method.
    /// 
    /// The user must not write anything.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBase" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListNode" />
    internal sealed class AlarmConfigSentinelDiffNode : AlarmConfigDiffNodeBaseWithProvider, IDiffGenericListNode
    {
        /// <summary>
        /// Creates an empty diff node.
        /// </summary>
        /// <param name="provider">The content provider to which this node belongs.</param>
        internal AlarmConfigSentinelDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider)
        {
        }


        #region IDiffGenericNode Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.EqualsFlat(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode)"/>
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // A sentinel never counts as flat-equal, not even to another sentinel, so matching
            // rests on its children and never on the sentinel itself.
            return false;
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public override string GetString()
        {
            // A null display string marks the sentinel as having no text of its own, which fits
            // the rule that the user must not write anything here.
            return null;
        }

        #endregion


        #region IDiffGenericListNode Members

        /// <summary>
        /// The alarm configuration is the only node in this project compare view which does 
        /// not live in an alarm group. Instead, the specific listed alarm variables instances
        /// belong to several alamrgroups. The actions by the user cause
        /// the deletion of a instance alarm variable (list item) from a alarmgroup and the
        /// insertion to another alarm configuration.
        /// This is achieved through the ALarmConfiguration himself (I know, it would be logically to
        /// create a new sentinel node having their parents as a co-sentinel node, but having them in the alarm configuration
        /// simplifies handling).
        /// Precondition: sentinel node is alarmconfiguration's sentinel node.
        /// Precondition: all Child nodes must be of type <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.InstanceAlarmVariableDiffNode"/>.
        /// Precondition: all child nodes must belong to alarm configuration.
        /// Precondition: none of the child nodes may belong to an alarm group.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, System.Collections.Generic.IEnumerable<IDiffGenericListMemberNode> insertions, System.Collections.Generic.IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // A hard cast, so the target object must be an alarm configuration that implements
            // IAlarmConfigurationObject3.
            IAlarmConfigurationObject3 configObj = (IAlarmConfigurationObject3)obj;

            // The foreach casts every member to InstanceAlarmVariableDiffNode, so any other member
            // type throws InvalidCastException. The null check below only skips null entries.
            foreach (InstanceAlarmVariableDiffNode node in insertions)
            {
                if(null != node)
                {
                    // Insertions go through the project compare manager, which receives the
                    // configuration as the owner of the added instance.
                    configObj.AlarmInstanceProjectCompareManager.AddAlarmInstanceViaProjectCompare(node.AlarmInstance, (IAlarmConfigurationObject)configObj);
                }
            }
            // All insertions run before any deletion. Deletions look instances up by name, so they
            // act on the state that already includes the insertions.
            foreach (InstanceAlarmVariableDiffNode node in deletions)
            {
                if (null != node)
                {
                    // Deletion uses the variable instance string from GetString() as its key. A
                    // node whose instance is null yields an empty string.
                    configObj.AlarmInstanceManager.RemoveAlarmInstance(node.GetString());
                }
            }
        }

        #endregion
    }
}
