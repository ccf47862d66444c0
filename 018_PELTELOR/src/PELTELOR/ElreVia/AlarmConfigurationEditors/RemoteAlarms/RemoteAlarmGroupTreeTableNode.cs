/*
 * Leaf node for one remote alarm group, shown with a group icon and its name. Groups have no local
 * mapping. The map-to-local column shows empty text, and the node keeps the base read-only
 * behaviour, so IsEditable is false and SetValue throws.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    internal class RemoteAlarmGroupTreeTableNode : AbstractRemoteAlarmsTreeTableNode
    {
        #region Construction and Destruction
        internal RemoteAlarmGroupTreeTableNode(RemoteAlarmsModel model, AbstractRemoteAlarmsTreeTableNode parent, bool bUnavailable, IRemoteAlarmGroup alarmGroup)
            : base(model, parent, bUnavailable)
        {
            _alarmGroup = alarmGroup;
        }
        #endregion

        #region Properties
        internal IRemoteAlarmGroup AlarmGroup
        {
            get { return _alarmGroup; }
        }

        /// <summary>
        /// A group node is always a leaf, so GetChild returns null, GetIndex returns -1 and
        /// SwapChildren does nothing.
        /// </summary>
        public override bool HasChildren
        {
            get { return false; }
        }

        public override int ChildCount
        {
            get { return 0; }
        }
        #endregion

        #region Operations
        public override ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public override int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public override void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case RemoteAlarmsModel.COLUMN_IDX_NAME:
                {
                    Icon icon = AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall");
                    return new IconLabelTreeTableViewCellData(icon == null ? null : Bitmap.FromHicon(icon.Handle), _alarmGroup.Name);
                }
                case RemoteAlarmsModel.COLUMN_IDX_MAPTOLOCAL:
                {
                    // Groups are not mapped, so this column holds empty text, and the inherited
                    // IsEditable keeps it from being edited.
                    return string.Empty;
                }
            }
            // Any column other than name and map-to-local throws.
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }
        #endregion

        #region Data
        private IRemoteAlarmGroup _alarmGroup;
        #endregion
    }
}
