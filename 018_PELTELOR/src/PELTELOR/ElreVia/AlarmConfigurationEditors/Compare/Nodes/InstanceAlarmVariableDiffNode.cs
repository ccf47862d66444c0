namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// This Node represents an instance alarm varibale, which belongs to the alarm configuration,
    /// and it never differs between by the specific values
    /// of the node itself, but by the continuous index. (This node
    /// is added as a child more than once). This node is never editable,
    /// by the user.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBaseWithProvider" />
    /// <seealso cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode" />
    internal sealed class InstanceAlarmVariableDiffNode : AlarmConfigDiffNodeBaseWithProvider, IDiffGenericListMemberNode
    {
        /// <summary>
        /// Starts at -1 until the list diff assigns a position.
        /// </summary>
        public int VirtualIndex { get; set; } = -1;

        /// <summary>
        /// This instance alarm variable is a copy of another instance alarm variable on behalf of project compare
        /// It may also have changes.
        /// </summary>
        private readonly IAlarmInstance _alarmInstance;

        internal InstanceAlarmVariableDiffNode(IDiffGenericContentProviderBase provider, IAlarmInstance instance)
            : base(provider)
        {
            _alarmInstance = instance;
        }

        public IAlarmInstance AlarmInstance
        {
            get { return _alarmInstance; }
        }

        #region IDiffGenericNode Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.AlarmConfigDiffNodeBase.EqualsFlat(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode)"/>
        /// </summary>
        /// <param name="other">Here is provided the object this node is checked against.
        /// This node checks it downcasts as it wants,
        /// because idiff algorithm assures that only nodes of the
        /// same sort  come along together.</param>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // A node of another type never matches.
            InstanceAlarmVariableDiffNode otherNode = other as InstanceAlarmVariableDiffNode;
            if (otherNode == null)
            {
                return false;
            }

            // Two nodes match when they have the same variable instance string. Two nodes whose
            // instance is null both yield an empty string, so they match each other.
            return this.GetString() == otherNode.GetString();
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public override string GetString()
        {
            // A null instance gives an empty string instead of throwing, so comparing and deleting
            // by name still work.
            if(_alarmInstance != null)
            {
                return _alarmInstance.VariableInstance;
            }
            return string.Empty;
        }

        #endregion
    }
}
