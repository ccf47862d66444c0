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
    /// This node is for the checkbox, decides whether the variable for the instance alarm
    /// variable should be created automatically by the systems.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBaseWithProvider" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue" />
    internal sealed class InstanceCreateColumnDiffNode : AlarmConfigDiffNodeBaseWithProvider, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Whether the variable should be created.
        /// </summary>
        private readonly bool _bCreate;

        /// <summary>
        /// The CreateAlarm flag is read once, when the node is built. A null instance throws here.
        /// </summary>
        public InstanceCreateColumnDiffNode(IDiffGenericContentProviderBase provider, IAlarmInstance alarmInstance)
            : base(provider)
        {
            _alarminstance = alarmInstance;
            _bCreate = alarmInstance.CreateAlarm;
        }

        /// <summary>
        /// Kept so that AssignValue can look up the target instance by its UniqueId.
        /// </summary>
        private readonly IAlarmInstance _alarminstance;

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue.Value"/>
        /// </summary>
        public Object Value
        {
            // Value is the whole instance, not the bool, so AssignValue casts it to
            // IAlarmInstance.
            get { return _alarminstance; }
        }

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue.AssignValue(PELTELOR.ElreVia.Core.Objects.IObject, System.Object)"/>
        /// the value is already in type format, no converting has to be done. The delegator is responsible for the correct type.
        /// </summary>
        public void AssignValue(IObject modifiableObject, Object value)
        {
            // A target that is not an IAlarmConfigurationObject3 is ignored.
            IAlarmConfigurationObject3 alarmConfigurationObjectCopy = modifiableObject as IAlarmConfigurationObject3;
            if (null != alarmConfigurationObjectCopy)
            {
                // If no instance in the target has this UniqueId, nothing is written.
                IAlarmInstance instance = alarmConfigurationObjectCopy.AlarmInstanceManager.FindById(_alarminstance.UniqueId);
                if (null != instance)
                {
                    // Only CreateAlarm is copied. Other fields of the instance stay unchanged.
                    instance.CreateAlarm = ((IAlarmInstance)value).CreateAlarm;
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
            InstanceCreateColumnDiffNode otherNode = other as InstanceCreateColumnDiffNode;
            if (otherNode == null)
            {
                return false;
            }

            // Compares the bool as text, so "True" and "False" are the only two results.
            return this.GetString() == otherNode.GetString();
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public override string GetString()
        {
            // bool.ToString yields "True" or "False". These strings are used for matching, and
            // they are not localized.
            return _bCreate.ToString();
        }

        #endregion
    }
}
