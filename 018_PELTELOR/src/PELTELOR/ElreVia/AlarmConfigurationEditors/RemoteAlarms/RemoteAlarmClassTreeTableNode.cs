/*
 * Leaf node for one remote alarm class, and the only node type whose map-to-local column can be
 * edited. It shows the class name with an icon, the mapped local alarm class, and a tooltip naming
 * that mapping. Edits are not stored on the node. They go to the editor together with the device
 * name from the grandparent node and the application from the parent node. The choices offered
 * come from the editor's local alarm class list.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    internal class RemoteAlarmClassTreeTableNode : AbstractRemoteAlarmsTreeTableNode, ITreeTableNode2
    {
        #region Construction and Destruction
        internal RemoteAlarmClassTreeTableNode(RemoteAlarmsModel model, AbstractRemoteAlarmsTreeTableNode parent, bool bUnavailable, IRemoteAlarmClass alarmClass)
            : base(model, parent, bUnavailable)
        {
            _alarmClass = alarmClass;
        }
        #endregion

        #region Properties
        internal IRemoteAlarmClass AlarmClass
        {
            get { return _alarmClass; }
        }

        /// <summary>
        /// A class node is always a leaf, so GetChild returns null, GetIndex returns -1 and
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
                    // The icon may be missing, and then the cell carries a null image and only the
                    // name.
                    Icon icon = AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmClassSmall");
                    return new IconLabelTreeTableViewCellData(icon == null ? null : Bitmap.FromHicon(icon.Handle), _alarmClass.Name);
                }
                case RemoteAlarmsModel.COLUMN_IDX_MAPTOLOCAL:
                {
                    return AlarmClass.MappedLocalAlarmClass;
                }
            }
            // Reached for any column index other than the two defined in RemoteAlarmsModel.
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == RemoteAlarmsModel.COLUMN_IDX_MAPTOLOCAL;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case RemoteAlarmsModel.COLUMN_IDX_MAPTOLOCAL:
                {
                    // Relies on the tree shape that RemoteAlarmsModel.Refill builds, where a class
                    // node sits under an application node and that sits under a device node. A
                    // class node with any other parent makes these casts throw.
                    var remoteDeviceTreeTableNode = (RemoteDeviceTreeTableNode)Parent.Parent;
                    var remoteApplicationTreeTableNode = (RemoteApplicationTreeTableNode)Parent;
                    // The value is cast to the chosen local alarm class name. The editor gets the
                    // device, application and class names so it can locate the mapping to change.
                    Model.Editor.SetMappedLocalAlarmClass(remoteDeviceTreeTableNode.RemoteDevice.Name, remoteApplicationTreeTableNode.AlarmConfiguration.Application, _alarmClass.Name, (string)value);
                    break;
                }
                default:
                {
                    throw new InvalidOperationException("This node is read-only");
                }
            }
        }

        public string GetToolTipText(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case RemoteAlarmsModel.COLUMN_IDX_MAPTOLOCAL:
                {
                    // An empty or whitespace-only mapping gives no tooltip.
                    if (!string.IsNullOrWhiteSpace(_alarmClass.MappedLocalAlarmClass))
                    {
                        return string.Format(Strings.MapToLocal_Info, _alarmClass.MappedLocalAlarmClass);
                    }
                    return null;
                }
            }
            return null;
        }

        internal override LList<string> GetChoice()
        {
            // Choices for the map-to-local selection come from the editor's local alarm class
            // list.
            return Model.Editor.LocalAlarmClasses;
        }
        #endregion

        #region Data
        private IRemoteAlarmClass _alarmClass;
        #endregion
    }
}
