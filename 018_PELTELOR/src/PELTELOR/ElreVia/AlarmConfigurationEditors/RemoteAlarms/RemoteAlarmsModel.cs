/*
 * Tree table model that lists configured remote devices. Each device gets one application node,
 * whose children are that configuration's alarm classes followed by its alarm groups. Construction
 * defines the name column and the map-to-local column. Refill matches each device to a data source
 * by name and uses that source's last browse result to flag missing devices, applications, classes
 * and groups as Unavailable. Nodes report inserts, removals and changes through this model so the
 * view stays in step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    internal class RemoteAlarmsModel : AbstractTreeTableModel
    {
        #region Construction and Destruction
        internal RemoteAlarmsModel(RemoteAlarmsObjectEditor editor)
        {
            Editor = editor;
            // Column order must match COLUMN_IDX_NAME (0) and COLUMN_IDX_MAPTOLOCAL (1), which the
            // nodes use in GetValue, IsEditable and SetValue.
            UnderlyingModel.AddColumn(
                Strings.RemoteAlarmsColumnNameGroupsAndClasses,
                HorizontalAlignment.Left,
                ColouredIconLabelRemoteAlarmsTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            UnderlyingModel.AddColumn(Strings.RemoteAlarmsColumnNameMapToLocal,
                HorizontalAlignment.Left,
                ColouredLabelRemoteAlarmsRenderer.NormalString,
                new GenericSelectionTreeTableViewEditor(),
                true);
        }
        #endregion

        #region Operations

        /// <summary>
        /// Appends to the existing root nodes and never clears them, so calling it twice without
        /// RemoveAllNodes lists every device twice.
        /// </summary>
        internal void Refill(IEnumerable<IRemoteDevice> remoteDevices, IEnumerable<IDataSourceObject> dataSources)
        {
            foreach (IRemoteDevice remoteDevice in remoteDevices)
            {
                // Takes the first data source whose meta-object name equals the device name; if
                // none matches, the device is added as Unavailable.
                IDataSourceObject dataSource = dataSources
                    .Where(x => x.MetaObject.Name == remoteDevice.Name)
                    .FirstOrDefault();

                RemoteDeviceTreeTableNode remoteDeviceTreeTableNode = AddNode(remoteDevice, dataSource == null);

                IAlarmConfigInfo alarmConfigInfo = null;
                IAlarmClassInfo[] alarmClasses = null;
                IAlarmGroupInfo[] alarmGroups = null;

                // Only the first browse info that implements IAlarmConfigInfo2 is used, and its
                // class and group lists are searched by name below.
                if (dataSource != null && dataSource.LastAdditionalBrowseInfoResult != null)
                {
                    foreach (IAdditionalBrowseInfo info in dataSource.LastAdditionalBrowseInfoResult)
                    {
                        if (info is IAlarmConfigInfo2)
                        {
                            alarmConfigInfo = (IAlarmConfigInfo)info;
                            alarmClasses = alarmConfigInfo.GetAlarmClasses();
                            alarmGroups = alarmConfigInfo.GetAlarmGroups();
                            break;
                        }
                    }
                }

                // The application is Unavailable when no alarm config info was found or when its
                // application differs from the configured one. For example, a configured "AppA"
                // against a browsed "AppB" gives Unavailable, and then every class and group below
                // is flagged too.
                RemoteApplicationTreeTableNode applicationNode = remoteDeviceTreeTableNode.AddChild(remoteDevice.AlarmConfiguration, alarmConfigInfo == null || alarmConfigInfo.Application != remoteDevice.AlarmConfiguration.Application);
                if (remoteDevice.AlarmConfiguration.AlarmClasses != null)
                {
                    foreach (IRemoteAlarmClass remoteAlarmClass in remoteDevice.AlarmConfiguration.AlarmClasses)
                    {
                        // A class counts as present when a browsed class has the same name.
                        // Without browse lists, every class is unavailable.
                        IAlarmClassInfo alarmClassInfo = alarmClasses != null ?
                            alarmClasses
                                .Where(x => x.Name == remoteAlarmClass.Name)
                                .FirstOrDefault() :
                            null;

                        // Classes are added before groups, so class nodes come before group nodes
                        // under an application.
                        applicationNode.AddChild(remoteAlarmClass, applicationNode.Unavailable || alarmClassInfo == null);
                    }
                }

                if (remoteDevice.AlarmConfiguration.AlarmGroups != null)
                {
                    foreach (IRemoteAlarmGroup remoteAlarmGroup in remoteDevice.AlarmConfiguration.AlarmGroups)
                    {
                        // Group matching works like class matching: same name in the browsed
                        // groups, otherwise unavailable.
                        IAlarmGroupInfo alarmGroupInfo = alarmGroups != null ?
                            alarmGroups
                                .Where(x => x.Name == remoteAlarmGroup.Name)
                                .FirstOrDefault() :
                            null;

                        applicationNode.AddChild(remoteAlarmGroup, applicationNode.Unavailable || alarmGroupInfo == null);
                    }
                }
            }
        }

        internal void RemoveAllNodes()
        {
            UnderlyingModel.ClearRootNodes();
        }

        /// <summary>
        /// The index counts root device nodes only.
        /// </summary>
        internal void RemoveNode(int index)
        {
            UnderlyingModel.RemoveRootNode(index);
        }

        internal RemoteDeviceTreeTableNode AddNode(IRemoteDevice remoteDevice, bool bUnavailable)
        {
            RemoteDeviceTreeTableNode remoteDeviceTreeTableNode = new RemoteDeviceTreeTableNode(this, remoteDevice, bUnavailable);
            UnderlyingModel.AddRootNode(remoteDeviceTreeTableNode);

            return remoteDeviceTreeTableNode;
        }

        internal RemoteDeviceTreeTableNode InsertNode(int index, IRemoteDevice remoteDevice, bool bUnavailable)
        {
            RemoteDeviceTreeTableNode remoteDeviceTreeTableNode = new RemoteDeviceTreeTableNode(this, remoteDevice, bUnavailable);
            UnderlyingModel.InsertRootNode(index, remoteDeviceTreeTableNode);

            return remoteDeviceTreeTableNode;
        }

        /// <summary>
        /// Device nodes are roots with a null Parent, so their index comes from the model's
        /// sentinel, and every other node asks its parent.
        /// </summary>
        internal int GetIndex(ITreeTableNode node)
        {
            if (node is RemoteDeviceTreeTableNode)
            {
                return UnderlyingModel.Sentinel.GetIndex(node);
            }
            else
            {
                return node.Parent.GetIndex(node);
            }
        }

        /// <summary>
        /// As in GetIndex, a root node reports the sentinel as its parent and is looked up there.
        /// </summary>
        internal void RaiseChanged(AbstractRemoteAlarmsTreeTableNode node)
        {
            TreeTableModelEventArgs e = new TreeTableModelEventArgs(
                node.Parent != null ? node.Parent : Sentinel,
                node.Parent != null ? node.Parent.GetIndex(node) : Sentinel.GetIndex(node),
                node);

            base.RaiseChanged(e);
        }
        #endregion

        #region Data
        internal const int COLUMN_IDX_NAME = 0;
        internal const int COLUMN_IDX_MAPTOLOCAL = 1;
        internal readonly RemoteAlarmsObjectEditor Editor;
        #endregion
    }
}
