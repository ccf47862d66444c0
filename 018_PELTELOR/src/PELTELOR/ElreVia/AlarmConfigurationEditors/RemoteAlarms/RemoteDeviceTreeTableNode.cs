/*
 * Root level of the remote alarms tree, with one node per remote device labelled by the device
 * name and without a parent. Its children are application nodes built from the device's alarm
 * configuration. Adding or removing one raises the model's insert or remove event with the child's
 * index. The node is read-only and its map-to-local column is empty.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    internal class RemoteDeviceTreeTableNode : AbstractRemoteAlarmsTreeTableNode
    {
        #region Construction and Destruction
        /// <summary>
        /// Uses the parentless base constructor, so Parent is null, and RemoteAlarmsModel relies on
        /// that to treat this node as a root.
        /// </summary>
        internal RemoteDeviceTreeTableNode(RemoteAlarmsModel model, IRemoteDevice remoteDevice, bool bUnavailable)
            : base(model, bUnavailable)
        {
            _remoteDevice = remoteDevice;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the live list, and direct edits to it bypass the model events.
        /// </summary>
        internal LList<ITreeTableNode> Children
        {
            get { return _children; }
        }

        internal IRemoteDevice RemoteDevice
        {
            get { return _remoteDevice; }
        }

        public override bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public override int ChildCount
        {
            get { return _children.Count; }
        }
        #endregion

        #region Operations
        public override ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public override int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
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
                    Icon icon = AlarmConfigurationEditors.Common.Utils.GetIcon("DeviceSmall");
                    return new IconLabelTreeTableViewCellData(icon == null ? null : Bitmap.FromHicon(icon.Handle), _remoteDevice.Name);
                }
                case RemoteAlarmsModel.COLUMN_IDX_MAPTOLOCAL:
                {
                    return string.Empty;
                }
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        internal void RemoveChild(int index)
        {
            // The child is read before removal so the remove event can carry it with its former
            // index.
            ITreeTableNode child = _children[index];
            _children.RemoveAt(index);

            Model.RaiseRemoved(new TreeTableModelEventArgs(this, index, child));
        }

        /// <summary>
        /// Refill calls this once per device, so a device built there has exactly one application
        /// child.
        /// </summary>
        internal RemoteApplicationTreeTableNode AddChild(IRemoteAlarmConfiguration alarmConfigInfo, bool bUnavailable)
        {
            RemoteApplicationTreeTableNode childNode = new RemoteApplicationTreeTableNode(Model, this, bUnavailable, alarmConfigInfo);
            _children.Add(childNode);

            // After Add the child is last, so IndexOf gives the previous child count.
            Model.RaiseInserted(new TreeTableModelEventArgs(this, _children.IndexOf(childNode), childNode));

            return childNode;
        }

        internal RemoteApplicationTreeTableNode InsertChild(int index, IRemoteAlarmConfiguration alarmConfigInfo, bool bUnavailable)
        {
            RemoteApplicationTreeTableNode childNode = new RemoteApplicationTreeTableNode(Model, this, bUnavailable, alarmConfigInfo);
            // The new child takes position index, and the event reports that same index.
            _children.Insert(index, childNode);

            Model.RaiseInserted(new TreeTableModelEventArgs(this, index, childNode));

            return childNode;
        }
        #endregion

        #region Data
        private IRemoteDevice _remoteDevice;
        private LList<ITreeTableNode> _children = new LList<ITreeTableNode>();
        #endregion
    }
}
