namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using PELTELOR.ElreVia.AlarmConfigurationObjects;

    /// <summary>
    /// A specialized node representing an alarm notification action.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.TitledDiffNode" />
    internal sealed class AlarmNotificationActionDiffNode : TitledDiffNode
    {
        /// <summary>
        /// The 0 based index of the list node.
        /// </summary>
        private int _iIndex;

        /// <summary>
        /// The alarm this node represents.
        /// </summary>
        private IAlarmNotificationAction _alarmNotificationAction;

        /// <summary>
        /// Creates an alarm diff node.
        /// </summary>
        /// <param name="iIndex">Index of the  action.</param>
        /// <param name="alarmNotificationAction">The notification action itself.</param>
        internal AlarmNotificationActionDiffNode(int iIndex, IAlarmNotificationAction alarmNotificationAction)
            : base(string.Format(Strings.CompareAlarmClassNotificationAction_Text, iIndex + 1), null)
        {
            // The index is zero based. The title shows index 0 as action 1.
            _iIndex = iIndex;
            _alarmNotificationAction = alarmNotificationAction;
        }

        /// <summary>
        /// Returns the action.
        /// </summary>
        internal IAlarmNotificationAction AlarmNotificationAction
        {
            get { return _alarmNotificationAction; }
        }

        #region IDiffGenericListMemberNode Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode.VirtualIndex"/>
        /// </summary>
        public override int VirtualIndex
        {
            // This is the position that the delete path passes to RemoveNotificationActionAt.
            get { return _iIndex; }
            set { _iIndex = value; }
        }
        #endregion
    }
}
