/*
 * Middle tree level, with one node per remote alarm configuration labelled by its application
 * name. Its alarm class and alarm group children share one list. Children are created only through
 * AddChild or InsertChild, which build the node with this one as parent and then raise an insert
 * event through the model with the child's index. RemoveChild raises the matching remove event.
 * The map-to-local column is empty and the node is read-only.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    internal class RemoteApplicationTreeTableNode : AbstractRemoteAlarmsTreeTableNode
    {
        #region Construction and Destruction
        internal RemoteApplicationTreeTableNode(RemoteAlarmsModel model, AbstractRemoteAlarmsTreeTableNode parent, bool bUnavailable, IRemoteAlarmConfiguration alarmConfiguration)
            : base(model, parent, bUnavailable)
        {
            _alarmConfiguration = alarmConfiguration;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the live list, and changing it directly raises no model events.
        /// </summary>
        internal LList<ITreeTableNode> Children
        {
            get { return _children; }
        }

        internal IRemoteAlarmConfiguration AlarmConfiguration
        {
            get { return _alarmConfiguration; }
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
                    Icon icon = AlarmConfigurationEditors.Common.Utils.GetIcon("ApplicationSmall");
                    return new IconLabelTreeTableViewCellData(icon == null ? null : Bitmap.FromHicon(icon.Handle), _alarmConfiguration.Application);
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

        internal RemoteAlarmClassTreeTableNode AddChild(IRemoteAlarmClass alarmClass, bool bUnavailable)
        {
            RemoteAlarmClassTreeTableNode childNode = new RemoteAlarmClassTreeTableNode(Model, this, bUnavailable, alarmClass);
            _children.Add(childNode);

            // After Add the child is last, so its reported index equals the old count, for example
            // 3 when three children already existed.
            Model.RaiseInserted(new TreeTableModelEventArgs(this, _children.IndexOf(childNode), childNode));

            return childNode;
        }

        internal RemoteAlarmClassTreeTableNode InsertChild(int index, IRemoteAlarmClass alarmClass, bool bUnavailable)
        {
            RemoteAlarmClassTreeTableNode childNode = new RemoteAlarmClassTreeTableNode(Model, this, bUnavailable, alarmClass);
            // The index counts all children, classes and groups alike, and the event reports the
            // same index.
            _children.Insert(index, childNode);

            Model.RaiseInserted(new TreeTableModelEventArgs(this, index, childNode));

            return childNode;
        }

        /// <summary>
        /// Same as the class overload; the argument type picks which one runs.
        /// </summary>
        internal RemoteAlarmGroupTreeTableNode AddChild(IRemoteAlarmGroup alarmGroup, bool bUnavailable)
        {
            RemoteAlarmGroupTreeTableNode childNode = new RemoteAlarmGroupTreeTableNode(Model, this, bUnavailable, alarmGroup);
            _children.Add(childNode);

            Model.RaiseInserted(new TreeTableModelEventArgs(this, _children.IndexOf(childNode), childNode));

            return childNode;
        }

        internal RemoteAlarmGroupTreeTableNode InsertChild(int index, IRemoteAlarmGroup alarmGroup, bool bUnavailable)
        {
            RemoteAlarmGroupTreeTableNode childNode = new RemoteAlarmGroupTreeTableNode(Model, this, bUnavailable, alarmGroup);
            _children.Insert(index, childNode);

            Model.RaiseInserted(new TreeTableModelEventArgs(this, index, childNode));

            return childNode;
        }
        #endregion

        #region Data
        private IRemoteAlarmConfiguration _alarmConfiguration;
        private LList<ITreeTableNode> _children = new LList<ITreeTableNode>();
        #endregion
    }
}
