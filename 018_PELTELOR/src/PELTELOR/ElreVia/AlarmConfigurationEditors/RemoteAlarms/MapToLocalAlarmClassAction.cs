/*
 * Changes which local alarm class a named remote alarm class on a named remote device is mapped
 * to, and can apply or revert that change. Each call edits the configuration object that the
 * editor exposes for modification and also the matching alarm class node in the editor's tree
 * view. Redo saves the mapping it overwrites before writing the new one, and Undo writes that
 * saved value back. The saved value starts as an empty string and is filled only by Redo, so Redo
 * must run before Undo for Undo to restore the earlier mapping. Both methods find their targets by
 * name, stop at the first match and raise a change on the tree model so the view redraws the node.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    /// <summary>
    /// Undoable action that assigns a local alarm class to a remote alarm class.
    /// </summary>
    internal class MapToLocalAlarmClassAction : IUndoableAction
    {
        private readonly RemoteAlarmsObjectEditor _editor;
        private readonly string _stRemoteDevice;
        private readonly string _stRemoteApplication;
        private readonly string _stRemoteAlarmClass;
        private readonly string _stMappedLocalAlarmClassNew;
        /// <summary>
        /// Filled by Redo with the mapping read from the configuration object just before Redo
        /// overwrites it. It is not readonly because its value is only known once Redo has run.
        /// </summary>
        private string _stMappedLocalAlarmClassOld;

        /// <summary>
        /// Stores the lookup keys and the new mapping only; nothing is modified until Redo is
        /// called.
        /// </summary>
        internal MapToLocalAlarmClassAction(
            RemoteAlarmsObjectEditor editor,
            string stRemoteDevice,
            string stRemoteApplication,
            string stRemoteAlarmClass,
            string stLocalAlarmClass)
        {
            _editor = editor;
            _stRemoteDevice = stRemoteDevice;
            _stRemoteApplication = stRemoteApplication;
            _stRemoteAlarmClass = stRemoteAlarmClass;
            _stMappedLocalAlarmClassNew = stLocalAlarmClass;
            _stMappedLocalAlarmClassOld = string.Empty;
        }

        public string Description => Strings.MapToLocalAlarmClassAction_Description;

        /// <summary>
        /// Reverts the mapping in the same two steps as Redo: first the configuration object, then
        /// the tree node. It returns null.
        /// </summary>
        public object Undo()
        {
            IRemoteAlarmsObject remoteAlarmsObject = _editor.GetObjectToModify().Object as IRemoteAlarmsObject;
            if (remoteAlarmsObject.RemoteDevices != null)
            {
                foreach (IRemoteDevice remoteDevice in remoteAlarmsObject.RemoteDevices)
                {
                    // String == compares ordinally and is case-sensitive, so a device named "Plc1"
                    // does not match "plc1".
                    if (remoteDevice.Name == _stRemoteDevice)
                    {
                        if (remoteDevice.AlarmConfiguration.AlarmClasses != null)
                        {
                            foreach (IRemoteAlarmClass remoteAlarmClass in remoteDevice.AlarmConfiguration.AlarmClasses)
                            {
                                if (remoteAlarmClass.Name == _stRemoteAlarmClass)
                                {
                                    remoteAlarmClass.MappedLocalAlarmClass = _stMappedLocalAlarmClassOld;
                                    break;
                                }
                            }
                        }

                        // Ends the device search at the first device with a matching name, whether
                        // or not the alarm class was found in it.
                        break;
                    }
                }
            }

            // Each root node of the view is mapped back to its model node, and the cast requires
            // that model node to be a RemoteDeviceTreeTableNode. Only the first
            // RemoteApplicationTreeTableNode child of each device is searched for the alarm class
            // node.
            foreach (TreeTableViewNode treeTableViewNodeRemoteDevice in _editor.RemoteAlarmsView.Nodes)
            {
                RemoteDeviceTreeTableNode remoteDeviceTreeTableNode =
                    (RemoteDeviceTreeTableNode)_editor.RemoteAlarmsView.GetModelNode(treeTableViewNodeRemoteDevice);
                RemoteApplicationTreeTableNode remoteApplicationTreeTableNode =
                    remoteDeviceTreeTableNode.Children.OfType<RemoteApplicationTreeTableNode>().FirstOrDefault();
                if (remoteDeviceTreeTableNode.RemoteDevice.Name == _stRemoteDevice &&
                    remoteApplicationTreeTableNode != null)
                {
                    foreach (AbstractRemoteAlarmsTreeTableNode abstractRemoteAlarmsTreeTableNode in
                        remoteApplicationTreeTableNode.Children.OfType<AbstractRemoteAlarmsTreeTableNode>())
                    {
                        if (abstractRemoteAlarmsTreeTableNode is RemoteAlarmClassTreeTableNode &&
                            ((RemoteAlarmClassTreeTableNode)abstractRemoteAlarmsTreeTableNode).AlarmClass.Name ==
                            _stRemoteAlarmClass)
                        {
                            RemoteAlarmClassTreeTableNode nodeToChange =
                                (RemoteAlarmClassTreeTableNode)abstractRemoteAlarmsTreeTableNode;
                            nodeToChange.AlarmClass.MappedLocalAlarmClass = _stMappedLocalAlarmClassOld;
                            // Notifies the model's listeners so the view redraws this node with
                            // the restored mapping.
                            _editor.RemoteAlarmsModel.RaiseChanged(nodeToChange);
                            break;
                        }
                    }

                    // Stops after the first device that matches by name and has an application
                    // node.
                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the new mapping to the configuration object, saving the previous value there for
        /// Undo, and then to the matching tree node. It returns null.
        /// </summary>
        public object Redo()
        {
            IRemoteAlarmsObject remoteAlarmsObject = _editor.GetObjectToModify().Object as IRemoteAlarmsObject;
            if (remoteAlarmsObject.RemoteDevices != null)
            {
                foreach (IRemoteDevice remoteDevice in remoteAlarmsObject.RemoteDevices)
                {
                    if (remoteDevice.Name == _stRemoteDevice)
                    {
                        if (remoteDevice.AlarmConfiguration.AlarmClasses != null)
                        {
                            foreach (IRemoteAlarmClass remoteAlarmClass in remoteDevice.AlarmConfiguration.AlarmClasses)
                            {
                                if (remoteAlarmClass.Name == _stRemoteAlarmClass)
                                {
                                    // This read must come before the write on the next line. If
                                    // the two were swapped, the new value would be saved as the
                                    // old one and Undo would change nothing.
                                    _stMappedLocalAlarmClassOld = remoteAlarmClass.MappedLocalAlarmClass;
                                    remoteAlarmClass.MappedLocalAlarmClass = _stMappedLocalAlarmClassNew;
                                    break;
                                }
                            }
                        }

                        break;
                    }
                }
            }

            foreach (TreeTableViewNode treeTableViewNodeRemoteDevice in _editor.RemoteAlarmsView.Nodes)
            {
                RemoteDeviceTreeTableNode remoteDeviceTreeTableNode =
                    (RemoteDeviceTreeTableNode)_editor.RemoteAlarmsView.GetModelNode(treeTableViewNodeRemoteDevice);
                if (remoteDeviceTreeTableNode.RemoteDevice.Name == _stRemoteDevice)
                {
                    RemoteApplicationTreeTableNode remoteApplicationTreeTableNode =
                        remoteDeviceTreeTableNode.Children.OfType<RemoteApplicationTreeTableNode>().FirstOrDefault();
                    if (remoteApplicationTreeTableNode != null)
                    {
                        foreach (AbstractRemoteAlarmsTreeTableNode abstractRemoteAlarmsTreeTableNode in
                            remoteApplicationTreeTableNode.Children.OfType<AbstractRemoteAlarmsTreeTableNode>())
                        {
                            if (abstractRemoteAlarmsTreeTableNode is RemoteAlarmClassTreeTableNode &&
                                ((RemoteAlarmClassTreeTableNode)abstractRemoteAlarmsTreeTableNode).AlarmClass.Name ==
                                _stRemoteAlarmClass)
                            {
                                RemoteAlarmClassTreeTableNode nodeToChange =
                                    (RemoteAlarmClassTreeTableNode)abstractRemoteAlarmsTreeTableNode;
                                nodeToChange.AlarmClass.MappedLocalAlarmClass = _stMappedLocalAlarmClassNew;
                                // Raises a change for the node so the view shows the new mapping.
                                _editor.RemoteAlarmsModel.RaiseChanged(nodeToChange);
                                break;
                            }
                        }

                        // Ends the device search once a matching device that has an application
                        // node has been handled.
                        break;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Always returns false, so this action never absorbs another action.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
