namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;

    /// <summary>
    /// A specialized node representing an alarm.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.TitledDiffNode" />
    internal sealed class AlarmDiffNode : TitledDiffNode
    {
        /// <summary>
        /// The 0 based index of the list node.
        /// </summary>
        private int _iIndex;

        /// <summary>
        /// The alarm this node represents.
        /// </summary>
        private IAlarm _alarm;

        /// <summary>
        /// Creates an alarm diff node.
        /// </summary>
        /// <param name="iIndex">Index of the  alarm.</param>
        /// <param name="alarm">The alarm itself.</param>
        internal AlarmDiffNode(int iIndex, IAlarm alarm)
            : base(string.Format(Strings.CompareAlarm_Text, iIndex + 1), AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmSmall"))
        {
            // The index is zero based. The title shows it plus one, so index 0 appears as alarm 1.
            _iIndex = iIndex;
            _alarm = alarm;
        }

        /// <summary>
        /// Returns the alarm the node represents.
        /// </summary>
        internal IAlarm Alarm
        {
            // Gives the alarm object as it was passed in, which the list node uses to add or
            // remove it.
            get { return _alarm; }
        }

        #region IDiffGenericListMemberNode Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode.VirtualIndex"/>
        /// </summary>
        public override int VirtualIndex
        {
            // The list diff may reassign this position. The title text is built from the original
            // index and does not change.
            get { return _iIndex; }
            set { _iIndex = value; }
        }
        #endregion
    }
}
