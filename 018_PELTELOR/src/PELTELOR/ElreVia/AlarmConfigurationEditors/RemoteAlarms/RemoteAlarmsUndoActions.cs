/*
 * Two undoable actions for the remote alarms editor keep the edited remote alarms object and the
 * editor's tree model and view in step. The delete action removes remote devices, alarm classes
 * and alarm groups by stored index on Redo, and puts them back at those indices on Undo. The
 * update action clears the whole object and tree, then rebuilds them either from the previous
 * device nodes or from a new selection of data sources. Both actions find a data source by device
 * name and read its first alarm configuration browse info to set the unavailable flag on each
 * rebuilt node. Both also group their view changes between BeginUpdate and EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
  /// <summary>
  /// Deletes one or more tree table nodes as a single undo step. Redo performs the deletion and
  /// Undo restores the deleted items.
  /// </summary>
  internal class DeleteRemoteAlarmTreeTableNodeAction : IUndoableAction
  {
    /// <summary>
    /// Holds one deleted node. For a device node, Index is its position among the remote devices.
    /// For a class or group node, IndexRemoteDevice selects the owning device and Index is the
    /// position under the application node, where classes come before groups.
    /// </summary>
    internal class DeleteRemoteAlarmTreeTableNodeData
    {
      public DeleteRemoteAlarmTreeTableNodeData(int nIndex, int nIndexRemoteDevice, AbstractRemoteAlarmsTreeTableNode node)
      {
        _nIndex = nIndex;
        _nIndexRemoteDevice = nIndexRemoteDevice;
        _node = node;
      }

      public int Index
      {
        get { return _nIndex; }
      }

      public int IndexRemoteDevice
      {
        get { return _nIndexRemoteDevice; }
      }

      public AbstractRemoteAlarmsTreeTableNode Node
      {
        get { return _node; }
      }

      private int _nIndex;
      private int _nIndexRemoteDevice;
      private AbstractRemoteAlarmsTreeTableNode _node;
    }

    /// <summary>
    /// Undo walks the array forward and Redo walks it backward, so stored indices stay consistent
    /// when the entries are in ascending order.
    /// </summary>
    internal DeleteRemoteAlarmTreeTableNodeAction(RemoteAlarmsObjectEditor editor, DeleteRemoteAlarmTreeTableNodeData[] nodesToDelete)
    {
      _editor = editor;
      _nodesToDelete = nodesToDelete;
    }

    #region IUndoableAction implementation
    public string Description
    {
      get { return Strings.DeleteRemoteAlarmTreeTableNodeAction_Description; }
    }

    public object Undo()
    {
      try
      {
        // Stops view refreshes while nodes are put back. The finally block always resumes them,
        // even if an insertion throws.
        _editor.RemoteAlarmsView.BeginUpdate();

        IRemoteAlarmsObject obj = _editor.GetObjectToModify().Object as IRemoteAlarmsObject;
        // Data sources are matched to devices by name. A match supplies the browse info, and no
        // match marks the device node as unavailable.
        var dataSources = RemoteAlarmsObjectEditor.GetDataSources(obj.MetaObject);
        for (int i = 0; i < _nodesToDelete.Length; ++i)
        {
          if (_nodesToDelete[i].Node is RemoteDeviceTreeTableNode)
          {
            var dataSourceObject = dataSources.Where(x => x.MetaObject.Name == ((RemoteDeviceTreeTableNode)_nodesToDelete[i].Node).RemoteDevice.Name).FirstOrDefault();
            var alarmConfigInfoOld = ((RemoteDeviceTreeTableNode)_nodesToDelete[i].Node).RemoteDevice.AlarmConfiguration as IRemoteAlarmConfigInfo;
            // Puts the device back at its old position with its old alarm configuration, and puts
            // its model node at the same index. The last argument is true when no data source has
            // the device's name.
            var remoteDevice = obj.InsertRemoteDevice(_nodesToDelete[i].Index, ((RemoteDeviceTreeTableNode)_nodesToDelete[i].Node).RemoteDevice.Name, alarmConfigInfoOld);
            var remoteDeviceNode = _editor.RemoteAlarmsModel.InsertNode(_nodesToDelete[i].Index, remoteDevice, dataSourceObject == null);

            IAlarmConfigInfo alarmConfigInfoData = null;
            // Only the first IAlarmConfigInfo in the last browse result is used.
            if (dataSourceObject != null && dataSourceObject.LastAdditionalBrowseInfoResult != null)
            {
              foreach (IAdditionalBrowseInfo info in dataSourceObject.LastAdditionalBrowseInfoResult)
              {
                if (info is IAlarmConfigInfo)
                {
                  alarmConfigInfoData = (IAlarmConfigInfo)info;
                  alarmConfigInfoData.GetAlarmClasses();
                  alarmConfigInfoData.GetAlarmGroups();
                  break;
                }
              }
            }
            // The application node is flagged when there is no browse info, or when its
            // Application differs from the Application of the stored configuration.
            var appNode = remoteDeviceNode.AddChild(remoteDevice.AlarmConfiguration, alarmConfigInfoData == null || alarmConfigInfoData.Application != remoteDevice.AlarmConfiguration.Application);
            _editor.RemoteAlarmsView.GetViewNode(remoteDeviceNode).Expand();
            _editor.RemoteAlarmsView.GetViewNode(appNode).Expand();
          }
          else
          {
            // For a class or group entry, the owning device must still exist at IndexRemoteDevice,
            // both in the object and as a top-level view node.
            var remoteDevice = obj.RemoteDevices.ElementAt(_nodesToDelete[i].IndexRemoteDevice);
            var dataSourceObject = dataSources.Where(x => x.MetaObject.Name == remoteDevice.Name).FirstOrDefault();
            var remoteDeviceNode = _editor.RemoteAlarmsView.GetModelNode(_editor.RemoteAlarmsView.Nodes[_nodesToDelete[i].IndexRemoteDevice]) as RemoteDeviceTreeTableNode;

            IAlarmConfigInfo alarmConfigInfoData = null;
            IAlarmClassInfo[] alarmClassInfoList = null;
            IAlarmGroupInfo[] alarmGroupInfoList = null;
            if (dataSourceObject != null && dataSourceObject.LastAdditionalBrowseInfoResult != null)
            {
              foreach (IAdditionalBrowseInfo info in dataSourceObject.LastAdditionalBrowseInfoResult)
              {
                if (info is IAlarmConfigInfo)
                {
                  alarmConfigInfoData = (IAlarmConfigInfo)info;
                  alarmClassInfoList = alarmConfigInfoData.GetAlarmClasses();
                  alarmGroupInfoList = alarmConfigInfoData.GetAlarmGroups();
                  break;
                }
              }
            }

            // Reuses the existing application node at child 0, or creates it again when the device
            // node has no children.
            var appNode = (remoteDeviceNode.ChildCount > 0) ? remoteDeviceNode.GetChild(0) as RemoteApplicationTreeTableNode : remoteDeviceNode.AddChild(remoteDeviceNode.RemoteDevice.AlarmConfiguration, alarmConfigInfoData == null || alarmConfigInfoData.Application != remoteDevice.AlarmConfiguration.Application);

            if (_nodesToDelete[i].Node is RemoteAlarmClassTreeTableNode)
            {
              var remoteAlarmClass = remoteDevice.AlarmConfiguration.InsertAlarmClass(_nodesToDelete[i].Index, ((RemoteAlarmClassTreeTableNode)_nodesToDelete[i].Node).AlarmClass.Name, ((RemoteAlarmClassTreeTableNode)_nodesToDelete[i].Node).AlarmClass.MappedLocalAlarmClass);
              var alarmClassInfoData = alarmClassInfoList != null ? alarmClassInfoList.Where(x => x.Name == remoteAlarmClass.Name).FirstOrDefault() : null;
              // A class node is flagged when its application node is flagged or when the browse
              // info lists no class with the same name.
              appNode.InsertChild(_nodesToDelete[i].Index, remoteAlarmClass, appNode.Unavailable || alarmClassInfoData == null);
            }
            else
            {
              // Index counts classes first, so the group position is Index minus the current class
              // count. Example: with 3 classes, Index 4 puts the group back at position 1. When
              // entries are in ascending order, classes are restored before groups, so this count
              // is correct.
              var remoteAlarmGroup = remoteDevice.AlarmConfiguration.InsertAlarmGroup(_nodesToDelete[i].Index - remoteDevice.AlarmConfiguration.AlarmClasses.Count(), ((RemoteAlarmGroupTreeTableNode)_nodesToDelete[i].Node).AlarmGroup.Name, ((RemoteAlarmGroupTreeTableNode)_nodesToDelete[i].Node).AlarmGroup.CountAlarms);
              var alarmGroupInfoData = alarmGroupInfoList != null ? alarmGroupInfoList.Where(x => x.Name == remoteAlarmGroup.Name).FirstOrDefault() : null;
              appNode.InsertChild(_nodesToDelete[i].Index, remoteAlarmGroup, appNode.Unavailable || alarmGroupInfoData == null);
            }
            _editor.RemoteAlarmsView.GetViewNode(appNode).Expand();
          }
        }
      }
      finally
      {
        _editor.RemoteAlarmsView.EndUpdate();
      }

      return null;
    }

    public object Redo()
    {
      try
      {
        _editor.RemoteAlarmsView.BeginUpdate();

        IRemoteAlarmsObject obj = _editor.GetObjectToModify().Object as IRemoteAlarmsObject;
        // Goes from the last entry to the first, so removing a later index does not shift the
        // position of an earlier entry that is still to be removed.
        for (int i = _nodesToDelete.Length - 1; i >= 0; --i)
        {
          if (_nodesToDelete[i].Node is RemoteDeviceTreeTableNode)
          {
            obj.RemoveRemoteDevice(_nodesToDelete[i].Index);
            _editor.RemoteAlarmsModel.RemoveNode(_nodesToDelete[i].Index);
          }
          else
          {
            var remoteDevice = obj.RemoteDevices.ElementAt(_nodesToDelete[i].IndexRemoteDevice);
            // For a group, the position among groups is Index minus the class count. With
            // ascending entries, groups are removed before any classes, so the count is still the
            // original one.
            if (_nodesToDelete[i].Node is RemoteAlarmClassTreeTableNode)
              remoteDevice.AlarmConfiguration.RemoveAlarmClass(_nodesToDelete[i].Index);
            else
              remoteDevice.AlarmConfiguration.RemoveAlarmGroup(_nodesToDelete[i].Index - remoteDevice.AlarmConfiguration.AlarmClasses.Count());

            var remoteDeviceNode = _editor.RemoteAlarmsView.GetModelNode(_editor.RemoteAlarmsView.Nodes[_nodesToDelete[i].IndexRemoteDevice]) as RemoteDeviceTreeTableNode;
            // The tree is changed only when the device node still has its application node at
            // child 0.
            if (remoteDeviceNode.ChildCount > 0)
            {
              var appNode = remoteDeviceNode.GetChild(0) as RemoteApplicationTreeTableNode;
              appNode.RemoveChild(_nodesToDelete[i].Index);
            }
          }
        }
      }
      finally
      {
        _editor.RemoteAlarmsView.EndUpdate();
      }
      return null;
    }

    /// <summary>
    /// Never merges with another action, so each deletion stays its own undo step.
    /// </summary>
    public bool Merge(IUndoableAction action)
    {
      return false;
    }
    #endregion

    private RemoteAlarmsObjectEditor _editor;
    private DeleteRemoteAlarmTreeTableNodeData[] _nodesToDelete;
  }

  /// <summary>
  /// Replaces the whole set of remote devices. Redo rebuilds it from the newly selected data
  /// sources and Undo rebuilds it from the device nodes that existed before.
  /// </summary>
  internal class UpdateRemoteAlarmsAction : IUndoableAction
  {
    internal UpdateRemoteAlarmsAction(RemoteAlarmsObjectEditor editor, IEnumerable<RemoteDeviceTreeTableNode> remoteDevicesOld, IEnumerable<SelectedDataSources> remoteDevicesNew)
    {
      _editor = editor;
      _remoteDevicesOld = remoteDevicesOld;
      _remoteDevicesNew = remoteDevicesNew;
    }

    #region IUndoableAction implementation
    public string Description
    {
      get { return Strings.UpdateRemoteAlarmTreeTableNodeAction_Description; }
    }

    public object Undo()
    {
      try
      {
        _editor.RemoteAlarmsView.BeginUpdate();

        IRemoteAlarmsObject obj = _editor.GetObjectToModify().Object as IRemoteAlarmsObject;
        // Clears the object and every tree node first. If the old list is null, the editor is left
        // empty.
        obj.RemoveRemoteDevices();
        _editor.RemoteAlarmsModel.RemoveAllNodes();
        if (_remoteDevicesOld != null)
        {
          var dataSources = RemoteAlarmsObjectEditor.GetDataSources(obj.MetaObject);
          foreach (var remoteDeviceOld in _remoteDevicesOld)
          {
            var dataSourceObject = dataSources.Where(x => x.MetaObject.Name == remoteDeviceOld.RemoteDevice.Name).FirstOrDefault();
            var alarmConfigInfoOld = remoteDeviceOld.RemoteDevice.AlarmConfiguration as IRemoteAlarmConfigInfo;

            var remoteDevice = obj.AddRemoteDevice(remoteDeviceOld.RemoteDevice.Name, alarmConfigInfoOld);
            // The device node is flagged when no data source has the device's name.
            var remoteDeviceNode = _editor.RemoteAlarmsModel.AddNode(remoteDevice, dataSourceObject == null);
            _editor.RemoteAlarmsView.GetViewNode(remoteDeviceNode).Expand();

            IAlarmConfigInfo alarmConfigInfoData = null;
            IAlarmClassInfo[] alarmClassInfoList = null;
            IAlarmGroupInfo[] alarmGroupInfoList = null;
            if (dataSourceObject != null && dataSourceObject.LastAdditionalBrowseInfoResult != null)
            {
              foreach (IAdditionalBrowseInfo info in dataSourceObject.LastAdditionalBrowseInfoResult)
              {
                if (info is IAlarmConfigInfo)
                {
                  alarmConfigInfoData = (IAlarmConfigInfo)info;
                  alarmClassInfoList = alarmConfigInfoData.GetAlarmClasses();
                  alarmGroupInfoList = alarmConfigInfoData.GetAlarmGroups();
                  break;
                }
              }
            }
            // The application node is flagged when there is no browse info or when the browse
            // info's Application differs from the rebuilt configuration's Application.
            var appNode = remoteDeviceNode.AddChild(remoteDevice.AlarmConfiguration, alarmConfigInfoData == null || alarmConfigInfoData.Application != remoteDevice.AlarmConfiguration.Application);
            // Copies each old class with its mapped local class and each old group with its alarm
            // count. A class or group node is flagged when its application node is flagged or when
            // the browse info has no entry with the same name.
            if (remoteDeviceOld.RemoteDevice.AlarmConfiguration.AlarmClasses != null)
            {
              foreach (var alarmClass in remoteDeviceOld.RemoteDevice.AlarmConfiguration.AlarmClasses)
              {
                var remoteAlarmClass = remoteDevice.AlarmConfiguration.AddAlarmClass(alarmClass.Name, alarmClass.MappedLocalAlarmClass);
                var alarmClassInfoData = alarmClassInfoList != null ? alarmClassInfoList.Where(x => x.Name == remoteAlarmClass.Name).FirstOrDefault() : null;
                appNode.AddChild(remoteAlarmClass, appNode.Unavailable || alarmClassInfoData == null);
              }
            }
            if (remoteDeviceOld.RemoteDevice.AlarmConfiguration.AlarmGroups != null)
            {
              foreach (var alarmGroup in remoteDeviceOld.RemoteDevice.AlarmConfiguration.AlarmGroups)
              {
                var remoteAlarmGroup = remoteDevice.AlarmConfiguration.AddAlarmGroup(alarmGroup.Name, alarmGroup.CountAlarms);
                var alarmGroupInfoData = alarmGroupInfoList != null ? alarmGroupInfoList.Where(x => x.Name == remoteAlarmGroup.Name).FirstOrDefault() : null;
                appNode.AddChild(remoteAlarmGroup, appNode.Unavailable || alarmGroupInfoData == null);
              }
            }
            _editor.RemoteAlarmsView.GetViewNode(appNode).Expand();
          }
        }
      }
      finally
      {
        _editor.RemoteAlarmsView.EndUpdate();
      }

      return null;
    }

    public object Redo()
    {
      try
      {
        _editor.RemoteAlarmsView.BeginUpdate();

        IRemoteAlarmsObject obj = _editor.GetObjectToModify().Object as IRemoteAlarmsObject;
        obj.RemoveRemoteDevices();
        _editor.RemoteAlarmsModel.RemoveAllNodes();
        if (_remoteDevicesNew != null)
        {
          var dataSources = RemoteAlarmsObjectEditor.GetDataSources(obj.MetaObject);

          // Collects the names of selections whose TransInfoValid is false. Those devices are not
          // added, and their names appear in one warning after the loop.
          LList<string> errorText = new LList<string>();

          foreach (var remoteDeviceNew in _remoteDevicesNew)
          {
            if (!remoteDeviceNew.TransInfoValid)
            {
              errorText.Add(remoteDeviceNew.Name);
              continue;
            }

            var dataSourceObject = dataSources.Where(x => x.MetaObject.Name == remoteDeviceNew.Name).FirstOrDefault();

            // The selection itself is passed as the alarm configuration source for the new device.
            var remoteDevice = obj.AddRemoteDevice(remoteDeviceNew.Name, remoteDeviceNew);
            var remoteDeviceNode = _editor.RemoteAlarmsModel.AddNode(remoteDevice, dataSourceObject == null);
            _editor.RemoteAlarmsView.GetViewNode(remoteDeviceNode).Expand();

            IAlarmConfigInfo alarmConfigInfoData = null;
            IAlarmClassInfo[] alarmClassInfoList = null;
            IAlarmGroupInfo[] alarmGroupInfoList = null;
            if (dataSourceObject != null && dataSourceObject.LastAdditionalBrowseInfoResult != null)
            {
              foreach (IAdditionalBrowseInfo info in dataSourceObject.LastAdditionalBrowseInfoResult)
              {
                if (info is IAlarmConfigInfo)
                {
                  alarmConfigInfoData = (IAlarmConfigInfo)info;
                  alarmClassInfoList = alarmConfigInfoData.GetAlarmClasses();
                  alarmGroupInfoList = alarmConfigInfoData.GetAlarmGroups();
                  break;
                }
              }
            }
            var appNode = remoteDeviceNode.AddChild(remoteDevice.AlarmConfiguration, alarmConfigInfoData == null || alarmConfigInfoData.Application != remoteDevice.AlarmConfiguration.Application);
            if (remoteDeviceNew.AlarmClasses != null)
            {
              // Item1 is the class name. Item2 is passed as its mapped local alarm class, the same
              // argument Undo fills from MappedLocalAlarmClass.
              foreach (var alarmClassDNSAddress in remoteDeviceNew.AlarmClasses)
              {
                var remoteAlarmClass = remoteDevice.AlarmConfiguration.AddAlarmClass(alarmClassDNSAddress.Item1, alarmClassDNSAddress.Item2);
                var alarmClassInfoData = alarmClassInfoList != null ? alarmClassInfoList.Where(x => x.Name == remoteAlarmClass.Name).FirstOrDefault() : null;
                appNode.AddChild(remoteAlarmClass, appNode.Unavailable || alarmClassInfoData == null);
              }
            }
            if (remoteDeviceNew.AlarmGroups != null)
            {
              // Item1 is the group name and Item2 is its alarm count.
              foreach (var alarmGroup in remoteDeviceNew.AlarmGroups)
              {
                var remoteAlarmGroup = remoteDevice.AlarmConfiguration.AddAlarmGroup(alarmGroup.Item1, alarmGroup.Item2);
                var alarmGroupInfoData = alarmGroupInfoList != null ? alarmGroupInfoList.Where(x => x.Name == remoteAlarmGroup.Name).FirstOrDefault() : null;
                appNode.AddChild(remoteAlarmGroup, appNode.Unavailable || alarmGroupInfoData == null);
              }
            }
            _editor.RemoteAlarmsView.GetViewNode(appNode).Expand();
          }

          // Example: two invalid selections named A and B produce one warning with the argument
          // "A, B".
          if (errorText.Count > 0)
            APEnvironment.MessageService.Warning(String.Format(Strings.RemoteAlarmsAddAlarmClassesAndGroups_Error, String.Join(", ", errorText)), "WarningRemoteAlarmsAddAlarmClassesAndGroups", new object[0]);
        }
      }
      finally
      {
        _editor.RemoteAlarmsView.EndUpdate();
      }
      return null;
    }

    /// <summary>
    /// Never merges with another action, so each update stays its own undo step.
    /// </summary>
    public bool Merge(IUndoableAction action)
    {
      return false;
    }
    #endregion

    private RemoteAlarmsObjectEditor _editor;
    private IEnumerable<RemoteDeviceTreeTableNode> _remoteDevicesOld;
    private IEnumerable<SelectedDataSources> _remoteDevicesNew;
  }
}
