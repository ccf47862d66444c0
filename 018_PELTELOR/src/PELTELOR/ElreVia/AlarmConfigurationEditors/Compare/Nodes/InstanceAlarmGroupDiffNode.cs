namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System;
    using System.Text;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// This node the editable alarm group name.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBaseWithProvider" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue" />
    internal sealed class InstanceAlarmGroupDiffNode : AlarmConfigDiffNodeBaseWithProvider, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// The alarm group name.
        /// </summary>
        private readonly string _stAlarmgroup;

        /// <summary>
        /// Kept so that Value can hand the whole instance to AssignValue, which needs both the
        /// group name and the group GUID.
        /// </summary>
        private readonly IAlarmInstance _alarminstance;

        /// <summary>
        /// The gdAlarmConfig parameter is not read by this constructor. The group name is read from
        /// the instance once, at construction time.
        /// </summary>
        public InstanceAlarmGroupDiffNode(IDiffGenericContentProviderBase provider, IAlarmInstance alarmInstance, Guid gdAlarmConfig)
            : base(provider)
        {
            _alarminstance = alarmInstance;
            _stAlarmgroup = _alarminstance.AlarmGroupName;
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue.Value"/>
        /// </summary>
        public Object Value
        {
            get { return _alarminstance; }
        }

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue.AssignValue(PELTELOR.ElreVia.Core.Objects.IObject, System.Object)"/>
        /// the value is already in type format, no converting has to be done. The delegator is responsible for the correct type.
        /// </summary>
        public void AssignValue(IObject modifiableObject, Object value)
        {
            // A target that is not an IAlarmConfigurationObject3 leaves everything unchanged.
            IAlarmConfigurationObject3 alarmConfigurationObjectCopy = modifiableObject as IAlarmConfigurationObject3;
            if (null != alarmConfigurationObjectCopy)
            {
                // The instance is found again in the target by UniqueId. If it is not there,
                // nothing happens.
                IAlarmInstance instance = alarmConfigurationObjectCopy.AlarmInstanceManager.FindById(_alarminstance.UniqueId);
                if (null != instance)
                {
                    // Accepting the value sets both the group name and the group GUID taken from
                    // the accepted instance. The value must be an IAlarmInstance.
                    instance.CreateNewAlarmGroupInternalObject(((IAlarmInstance)value).AlarmGroupName, ((IAlarmInstance)value).AlarmGroupGuid);
                }
            }
        }

        #endregion

        #region IDiffGenericNode Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.EqualsFlat(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode)"/>
        /// </summary>
        /// <param name="other">Here is provided the object this node is checked against.
        /// This node checks it downcasts as it wants,
        /// because idiff algorithm assures that only nodes of the
        /// same sort  come along together.</param>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Nodes of another type never match.
            InstanceAlarmGroupDiffNode otherNode = other as InstanceAlarmGroupDiffNode;
            if (otherNode == null)
            {
                return false;
            }

            // Comparison uses the group name alone. Two instances with the same group name and
            // different GUIDs count as equal.
            return this.GetString() == otherNode.GetString();
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public override string GetString()
        {
            // This is the name as it stood when the node was built.
            return _stAlarmgroup;
        }

        #endregion
    }
}
