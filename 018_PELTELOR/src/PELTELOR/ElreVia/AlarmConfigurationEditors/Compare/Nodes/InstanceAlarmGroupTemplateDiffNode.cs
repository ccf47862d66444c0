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
    /// This node the editable alarm group template name.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBaseWithProvider" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue" />
    internal sealed class InstanceAlarmGroupTemplateDiffNode : AlarmConfigDiffNodeBaseWithProvider, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Reads the template name at construction time, so later changes to the instance do not
        /// change this node's text. A null alarmInstance throws here.
        /// </summary>
        internal InstanceAlarmGroupTemplateDiffNode(IDiffGenericContentProviderBase provider, IAlarmInstance alarmInstance)
            : base(provider)
        {
            this._alarmGroupTemplateName = alarmInstance.AlarmGroupTemplateName;
            _alarmInstance = alarmInstance;
        }

        /// <summary>
        /// The alarm group name.
        /// </summary>
        private readonly string _alarmGroupTemplateName;
        private readonly IAlarmInstance _alarmInstance;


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
            // Only nodes of this same type are compared. Anything else counts as different.
            InstanceAlarmGroupTemplateDiffNode otherNode = other as InstanceAlarmGroupTemplateDiffNode;
            if (otherNode == null)
            {
                return false;
            }

            // Matches on the template name only. The template GUID and library fields are not
            // compared.
            return this.GetString() == otherNode.GetString();
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public override string GetString()
        {
            return _alarmGroupTemplateName;
        }

        #endregion


        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue.Value"/>
        /// </summary>
        public Object Value
        {
            // Hands back the whole instance, not just the name. AssignValue relies on this because
            // it reads the name, GUID and library fields from it.
            get { return _alarmInstance; }
        }

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithSimpleValue.AssignValue(PELTELOR.ElreVia.Core.Objects.IObject, System.Object)"/>
        /// the value is already in type format, no converting has to be done. The delegator is responsible for the correct type.
        /// </summary>
        public void AssignValue(IObject modifiableObject, Object value)
        {
            // An object that is not an IAlarmConfigurationObject3 is ignored without notice.
            IAlarmConfigurationObject3 alarmConfigurationObjectCopy = modifiableObject as IAlarmConfigurationObject3;
            if (null != alarmConfigurationObjectCopy)
            {
                // The target instance is found by the UniqueId of the instance this node was built
                // from. If no instance has that id, nothing is written.
                IAlarmInstance instance = alarmConfigurationObjectCopy.AlarmInstanceManager.FindById(_alarmInstance.UniqueId);
                if (null != instance)
                {
                    // All four template fields are copied from the accepted instance together, so
                    // accepting a name change also carries over its GUID and library details. The
                    // value must be an IAlarmInstance, otherwise the cast throws.
                    instance.SetAlarmGroupTemplateDefinitionValues(((IAlarmInstance)value).AlarmGroupTemplateName, ((IAlarmInstance)value).AlarmGroupTemplateDefinitionGuid, ((IAlarmInstance)value).AlarmGroupTemplateDefinitionLibCompany, ((IAlarmInstance)value).AlarmGroupTemplateDefinitionLibTitle);
                }
            }
        }

        #endregion
    }
}
