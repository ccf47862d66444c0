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
    /// This node is for the checkbox which decides whether the alarm instances
    /// are checked during compilation.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBaseWithProvider" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue" />
    internal sealed class ConfigCheckNodeDiffNode : AlarmConfigDiffNodeBaseWithProvider, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Whether the alarm instances are checked during compilation.
        /// </summary>
        private readonly bool _bCheck;

        /// <summary>
        /// This node holds a plain bool and no instance, because the setting belongs to the
        /// configuration's instance manager as a whole.
        /// </summary>
        public ConfigCheckNodeDiffNode(IDiffGenericContentProviderBase provider, bool bCheck)
            : base(provider)
        {
            _bCheck = bCheck;
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue.Value"/>
        /// </summary>
        public Object Value
        {
            // Unlike the instance nodes, Value here is the boxed bool itself.
            get
            {
                return _bCheck;
            }
        }

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue.AssignValue(PELTELOR.ElreVia.Core.Objects.IObject, System.Object)"/>
        /// </summary>
        public void AssignValue(IObject modifiableObject, Object value)
        {
            IAlarmConfigurationObject3 alarmConfigurationObjectCopy = modifiableObject as IAlarmConfigurationObject3;
            if (null != alarmConfigurationObjectCopy)
            {
               // The value must be a boxed bool, otherwise the unboxing cast throws. The setting
               // applies to every instance in the configuration.
               alarmConfigurationObjectCopy.AlarmInstanceManager.AlarmInstanceCheckDuringCompilation = (bool)value;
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
            ConfigCheckNodeDiffNode otherNode = other as ConfigCheckNodeDiffNode;
            if (otherNode == null)
            {
                return false;
            }

            return this.GetString() == otherNode.GetString();
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public override string GetString()
        {
            // Returns "True" or "False", which EqualsFlat compares.
            return _bCheck.ToString();
        }

        #endregion
    }
}
