/*
 * Hosts an editor for one remote-alarms object: a tree table of remote devices, their
 * applications, and the alarm classes and groups under them, with its nodes held by a
 * RemoteAlarmsModel. SetObject binds the editor to a project handle and object GUID, and Reload
 * rebuilds both the tree and the sorted list of local alarm class names. While the control has a
 * window handle, object manager add, remove, modify and rename events keep that list current and
 * mark device subtrees available or unavailable as data sources change. Delete, the update dialog
 * and local class mapping each build an action, apply it once and push it onto this editor's undo
 * manager, so Undo and Redo replay it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
  /// <summary>
  /// Editor control for a single remote-alarms object; the attribute links the control to its
  /// online help topic.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_remote_alarms.htm")]
  public class RemoteAlarmsObjectEditor : UserControl, IEditor, IEditorView, IView
  {
    /// <summary>
    /// Command identifiers that CanExecuteStandardCommand and ExecuteStandardCommand compare
    /// against to route delete, undo and redo to this editor.
    /// </summary>
    static readonly Guid GUID_EDITDELETECOMMAND = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
    static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
    static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
    /// <summary>
    /// Names of the alarm classes that sit directly under the alarm configuration owning the edited
    /// object. Reload rebuilds the list, and the object manager handlers patch it, checking
    /// Contains so a name is never added twice and sorting again after each insert.
    /// </summary>
    internal LList<string> _lstLocalAlarmClasses = new LList<string>();
    /// <summary>
    /// Together with _objectGuid, this identifies the edited object for every object manager lookup
    /// and for Equals and GetHashCode; both are set by SetObject.
    /// </summary>
    private int _projectHandle;
    private Guid _objectGuid;
    /// <summary>
    /// Cached meta object, which may be a read copy or a modifiable copy. GetObjectToModify swaps
    /// in a modifiable copy, and Save clears the cache after storing, so the next read fetches the
    /// stored state.
    /// </summary>
    private IMetaObject _metaObject;
    /// <summary>
    /// Undo stack owned by this editor instance; each editing action is pushed here only after it
    /// has already been applied once.
    /// </summary>
    private IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();
    private RemoteAlarmsModel _model;

    public RemoteAlarmsObjectEditor()
      : base()
    {
      InitializeComponent();
      // The model is given a reference to the editor and then attached to the tree table view,
      // which draws its nodes from it.
      _model = new RemoteAlarmsModel(this);
      _ttvGroupsAndClasses.Model = _model;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      // Subscriptions follow the window handle lifetime, so events reach the editor only while it
      // has a handle; OnHandleDestroyed removes the same four handlers.
      APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(this.OnObjectAdded);
      APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(this.OnObjectRemoved);
      APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(this.OnObjectModified);
      APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(this.OnObjectRenamed);
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);
      // Removing a newly created delegate works because delegate equality compares target and
      // method, so this detaches the handler added in OnHandleCreated.
      APEnvironment.ObjectMgr.ObjectAdded -= new ObjectEventHandler(this.OnObjectAdded);
      APEnvironment.ObjectMgr.ObjectRemoved -= new ObjectRemovedEventHandler(this.OnObjectRemoved);
      APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(this.OnObjectModified);
      APEnvironment.ObjectMgr.ObjectRenamed -= new ObjectRenamedEventHandler(this.OnObjectRenamed);
    }

    //<summary>Handles an added object in the object manager.</summary>
    //<param name="sender">The sending instance.</param>
    //<param name="e">The event arguments.</param>
    private void OnObjectAdded(object sender, ObjectEventArgs e)
    {
      // Events can still arrive after the edited object has been deleted; this guard stops the
      // owner lookups below from starting at an object that no longer exists.
      if (!APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _objectGuid))
      {
        return;
      }

      // Only the stub is fetched, so the type of the added object can be tested without loading
      // the object itself.
      IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

      if (typeof(IDataSourceObject).IsAssignableFrom(stub.ObjectType))
      {
        //data source was added -> update device and applications
        IMetaObjectStub stubParentApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.ProjectHandle, e.ObjectGuid, typeof(IApplicationObject));
        // The data source's owning application and the edited object's owning application are
        // found the same way; only a data source in the same application affects this tree, so one
        // added elsewhere is ignored.
        IMetaObjectStub stubOwningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_projectHandle, _objectGuid, typeof(IApplicationObject));
        if (stubParentApplication.ObjectGuid == stubOwningApplication.ObjectGuid)
        {
          //if data source is of an application that is owned by the current triggered by event remote alarms object
          IDataSourceObject dataSource = (IDataSourceObject)APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object;
          HandleDataSourceAddedOrModified(dataSource);
        }
      }
      else if (typeof(IAlarmClassObject).IsAssignableFrom(stub.ObjectType))
      {
        // For alarm classes the direct parent is compared rather than an owning application, so a
        // class counts as local only when its parent is the alarm configuration that owns the
        // edited object.
        IMetaObjectStub stubParentApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, stub.ParentObjectGuid);
        IMetaObjectStub stubOwningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_projectHandle, _objectGuid, typeof(IAlarmConfigurationObject));
        if (stubParentApplication.ObjectGuid == stubOwningApplication.ObjectGuid && !_lstLocalAlarmClasses.Contains(stub.Name))
        {
          //if alarm class is of an alarm configuration that is owned by the current triggered by event remote alarms object
          _lstLocalAlarmClasses.Add(stub.Name);
          _lstLocalAlarmClasses.Sort();
        }
      }
    }

    //<summary>Handles a removed object in the object manager.</summary>
    //<param name="sender">The sending instance.</param>
    //<param name="e">The event arguments.</param>
    private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
    {
      if (!APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _objectGuid))
      {
        return;
      }

      // On removal the handler tests the object carried in the event and starts the owner search
      // from its parent GUID rather than from the removed object's own GUID.
      if (e.MetaObject.Object is IDataSourceObject)
      {
        //data source was removed -> update device and applications
        IMetaObjectStub stubParentApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid, typeof(IApplicationObject));
        IMetaObjectStub stubOwningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_projectHandle, _objectGuid, typeof(IApplicationObject));
        if (stubParentApplication.ObjectGuid == stubOwningApplication.ObjectGuid)
        {
          //if data source is of an application that is owned by the current triggered by event remote alarms object
          HandleDataSourceRemovedOrRenamed(e.MetaObject.Name);
        }
      }
      else if (e.MetaObject.Object is IAlarmClassObject)
      {
        // Same direct-parent test as in OnObjectAdded, applied to the removed class's former
        // parent.
        IMetaObjectStub stubParentApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
        IMetaObjectStub stubOwningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_projectHandle, _objectGuid, typeof(IAlarmConfigurationObject));
        if (stubParentApplication.ObjectGuid == stubOwningApplication.ObjectGuid && _lstLocalAlarmClasses.Contains(e.MetaObject.Name))
        {
          //if alarm class is of an alarm configuration that is owned by the current triggered by event remote alarms object
          _lstLocalAlarmClasses.Remove(e.MetaObject.Name);
        }
      }
    }

    //<summary>Handles a modified object in the object manager.</summary>
    //<param name="sender">The sending instance.</param>
    //<param name="e">The event arguments.</param>
    private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
    {
      if (!APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _objectGuid))
      {
        return;
      }

      // Only data source modifications are handled; a modified alarm class does not change the
      // local name list here.
      IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

      if (typeof(IDataSourceObject).IsAssignableFrom(stub.ObjectType))
      {
        //data source was modified -> update device and application
        IMetaObjectStub stubParentApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.ProjectHandle, e.ObjectGuid, typeof(IApplicationObject));
        IMetaObjectStub stubOwningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_projectHandle, _objectGuid, typeof(IApplicationObject));
        if (stubParentApplication.ObjectGuid == stubOwningApplication.ObjectGuid)
        {
          //if data source is of an application that is owned by the current triggered by event remote alarms object
          IDataSourceObject dataSource = (IDataSourceObject)APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object;
          HandleDataSourceAddedOrModified(dataSource);
        }
      }
    }

    //<summary>Handles a renamed object in the object manager.</summary>
    //<param name="sender">The sending instance.</param>
    //<param name="e">The event arguments.</param>
    private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
    {
      if (!APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _objectGuid))
      {
        return;
      }

      IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

      // A renamed data source is passed by its old name, so the device node still named after it
      // is marked unavailable just as it would be on removal.
      if (typeof(IDataSourceObject).IsAssignableFrom(stub.ObjectType))
      {
        //data source was renamed -> update device and applications
        IMetaObjectStub stubParentApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.ProjectHandle, e.ObjectGuid, typeof(IApplicationObject));
        IMetaObjectStub stubOwningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_projectHandle, _objectGuid, typeof(IApplicationObject));
        if (stubParentApplication.ObjectGuid == stubOwningApplication.ObjectGuid)
        {
          //if data source is of an application that is owned by the current triggered by event remote alarms object
          HandleDataSourceRemovedOrRenamed(e.OldName);
        }
      }
      else if (typeof(IAlarmClassObject).IsAssignableFrom(stub.ObjectType))
      {
        IMetaObjectStub stubParentApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, stub.ParentObjectGuid);
        IMetaObjectStub stubOwningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_projectHandle, _objectGuid, typeof(IAlarmConfigurationObject));
        // A class rename is handled as removing the old name and then inserting the new one. For
        // example, renaming B to D in [A, B, C] gives [A, C, D] after the sort.
        if (stubParentApplication.ObjectGuid == stubOwningApplication.ObjectGuid && _lstLocalAlarmClasses.Contains(e.OldName))
        {
          //if alarm class is of an alarm configuration that is owned by the current triggered by event remote alarms object
          _lstLocalAlarmClasses.Remove(e.OldName);
        }
        if (stubParentApplication.ObjectGuid == stubOwningApplication.ObjectGuid && !_lstLocalAlarmClasses.Contains(stub.Name))
        {
          _lstLocalAlarmClasses.Add(stub.Name);
          _lstLocalAlarmClasses.Sort();
        }
      }
    }

    ///<summary>Called when a data source is added or modified.</summary>
    ///<param name="dataSource">The data source.</param>
    private void HandleDataSourceAddedOrModified(IDataSourceObject dataSource)
    {
      //check information
      IAlarmConfigInfo alarmConfigInfo = null;
      // All three stay null when the data source has no browse result or no entry is an
      // IAlarmConfigInfo; every application and child below is then marked unavailable.
      IAlarmClassInfo[] rgAlarms = null;
      IAlarmGroupInfo[] rgAlarmGroups = null;
      if (dataSource.LastAdditionalBrowseInfoResult != null)
      {
        foreach (IAdditionalBrowseInfo info in dataSource.LastAdditionalBrowseInfoResult)
        {
          if (info is IAlarmConfigInfo)
          {
            alarmConfigInfo = (IAlarmConfigInfo)info;
            rgAlarms = alarmConfigInfo.GetAlarmClasses();
            rgAlarmGroups = alarmConfigInfo.GetAlarmGroups();
            // The first alarm configuration entry wins, and any later entries are ignored.
            break;
          }
        }
      }

      //search device node
      foreach (TreeTableViewNode node in _ttvGroupsAndClasses.Nodes)
      {
        // Root nodes are cast directly to device nodes, so the model must place only devices at
        // the top level, or the cast throws.
        RemoteDeviceTreeTableNode rdNode = (RemoteDeviceTreeTableNode)_ttvGroupsAndClasses.GetModelNode(node);
        if (rdNode.RemoteDevice.Name == dataSource.MetaObject.Name)
        {
          // A device is matched to the data source by name and becomes available again once that
          // data source is added or modified.
          rdNode.Unavailable = false;
          //update device -> set applications (and alarm instances if deletion is the only change) unavailable
          foreach (RemoteApplicationTreeTableNode raNode in rdNode.Children)
          {
            // An application stays available only when the browse result describes the same
            // application. For example, a node for App1 is flagged unavailable when the browse
            // result reports App2.
            raNode.Unavailable = rdNode.Unavailable || alarmConfigInfo == null || raNode.AlarmConfiguration.Application != alarmConfigInfo.Application;
            foreach (AbstractRemoteAlarmsTreeTableNode childNode in raNode.Children)
            {
              if (childNode is RemoteAlarmClassTreeTableNode)
              {
                // A class node stays available only if a class with the same name is in the latest
                // browse result; a missing class is flagged, not removed, so its node and settings
                // remain.
                childNode.Unavailable = raNode.Unavailable || rgAlarms == null ||
                  rgAlarms.FirstOrDefault(x => x.Name == ((RemoteAlarmClassTreeTableNode)childNode).AlarmClass.Name) == null;
              }
              else
              {
                // Every child that is not a class node is cast to a group node and checked by name
                // against the browsed groups in the same way.
                childNode.Unavailable = raNode.Unavailable || rgAlarmGroups == null ||
                  rgAlarmGroups.FirstOrDefault(x => x.Name == ((RemoteAlarmGroupTreeTableNode)childNode).AlarmGroup.Name) == null;
              }
            }
          }

          // The change is raised on the device node so the view redraws that subtree; the method
          // stops at the first device with a matching name.
          _model.RaiseChanged(rdNode);
          return;
        }
      }
    }

    ///<summary>Called when a data source is removed or renamed.</summary>
    ///<param name="stDataSource">The name of the data source.</param>
    private void HandleDataSourceRemovedOrRenamed(string stDataSource)
    {
      //search device node      
      foreach (TreeTableViewNode node in _ttvGroupsAndClasses.Nodes)
      {
        RemoteDeviceTreeTableNode rdNode = (RemoteDeviceTreeTableNode)_ttvGroupsAndClasses.GetModelNode(node);
        if (rdNode.RemoteDevice.Name == stDataSource)
        {
          // Nodes are only flagged, not removed, so a data source that reappears can clear the
          // flags through HandleDataSourceAddedOrModified.
          rdNode.Unavailable = true;
          //update device -> set applications, alarm classes and alarm groups unavailable
          foreach (RemoteApplicationTreeTableNode raNode in rdNode.Children)
          {
            raNode.Unavailable = true;
            foreach (ITreeTableNode childNode in raNode.Children)
            {
              ((AbstractRemoteAlarmsTreeTableNode)childNode).Unavailable = true;
            }
          }

          _model.RaiseChanged(rdNode);
          return;
        }
      }      
    }

    internal LList<string> LocalAlarmClasses
    {
      get { return _lstLocalAlarmClasses; }
    }

    internal RemoteAlarmsModel RemoteAlarmsModel
    {
      get { return _model; }
    }

    internal TreeTableView RemoteAlarmsView
    {
      get { return _ttvGroupsAndClasses; }
    }

    #region IEditor Members

    public string Caption
    {
      // The name is read from the stub on each call, so a rename of the edited object is picked up
      // the next time the caption is requested.
      get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid).Name; }
    }

    public Control Control
    {
      get { return this; }
    }

    public DockingPosition DefaultDockingPosition
    {
      get { return DockingPosition.Document; }
    }

    public string Description
    {
      get { return APEnvironment.ObjectMgr.GetFullName(_projectHandle, _objectGuid); }
    }

    public IEditor Editor
    {
      get { return this; }
    }
    public Icon LargeIcon
    {
      get { return AlarmConfigurationEditors.Common.Utils.GetIcon("DistributedAlarmsLarge"); }
    }

    public Guid ObjectGuid
    {
      get { return _objectGuid; }
    }

    public Control[] Panes
    {
      get { return new Control[] { this }; }
    }

    public DockingPosition PossibleDockingPositions
    {
      get { return DockingPosition.Document; }
    }

    public int ProjectHandle
    {
      get { return _projectHandle; }
    }

    public Icon SmallIcon
    {
      get { return AlarmConfigurationEditors.Common.Utils.GetIcon("DistributedAlarmsSmall"); }
    }
    #endregion

    #region IView Members

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      // Delete is always offered; Delete itself returns without action when nothing usable is
      // selected.
      if (commandGuid == GUID_EDITDELETECOMMAND)
      {
        return true;
      }
      if (commandGuid == GUID_EDITUNDO)
      {
        return _undoMgr.CanUndo;
      }
      if (commandGuid == GUID_EDITREDO)
      {
        return _undoMgr.CanRedo;
      }

      return false;
    }

    /// <summary>
    /// The editor has no text positions, so every pair of positions compares as equal.
    /// </summary>
    public int ComparePositions(long nPosition1, long nPosition2)
    {
      return 0;
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      if (commandGuid == GUID_EDITDELETECOMMAND)
      {
        Delete();
      }
      else if (commandGuid == GUID_EDITUNDO)
      {
        Undo();
      }
      else if (commandGuid == GUID_EDITREDO)
      {
        Redo();
      }
    }

    /// <summary>
    /// Reuses the cache when it already holds a modifiable copy; otherwise it requests one, which
    /// replaces any read copy in the cache. Any exception gives null, and each editing path checks
    /// for null before acting.
    /// </summary>
    public IMetaObject GetObjectToModify()
    {
      try
      {
        if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
        {
          return _metaObject;
        }
        _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid);
        return _metaObject;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Returns whatever is cached, which may be the modifiable copy; the manager is asked only when
    /// the cache is empty.
    /// </summary>
    public IMetaObject GetObjectToRead()
    {
      if (_metaObject == null)
      {
        _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid);
      }
      return _metaObject;
    }

    public void GetSelection(out long nPosition, out int nLength)
    {
      nPosition = -1;
      nLength = 0;
    }

    public void Mark(long nPosition, int nLength, object tag)
    {
    }

    /// <summary>
    /// Reads the object, rebuilds the sorted local class names, and then clears and refills the
    /// tree between BeginUpdate and EndUpdate so the view repaints once.
    /// </summary>
    public void Reload()
    {
      IRemoteAlarmsObject objRemoteAlarms = GetObjectToRead().Object as IRemoteAlarmsObject;

      try
      {
        // Only the names of the local classes are kept, then sorted so the event handlers can keep
        // the list ordered.
        _lstLocalAlarmClasses = GetLocalAlarmClasses(objRemoteAlarms.MetaObject).Select(x => x.MetaObject.Name).ToLList();
        _lstLocalAlarmClasses.Sort();

        _ttvGroupsAndClasses.BeginUpdate();

        _model.RemoveAllNodes();

        // Without remote devices the tree stays empty after RemoveAllNodes.
        if (objRemoteAlarms != null && objRemoteAlarms.RemoteDevices != null)
        {
          IEnumerable<IDataSourceObject> dataSources = GetDataSources(objRemoteAlarms.MetaObject);
          // The data sources of the owning device are passed to the model together with the stored
          // devices when refilling.
          _model.Refill(objRemoteAlarms.RemoteDevices, dataSources);
        }

        _ttvGroupsAndClasses.ExpandAll();
      }
      finally
        {
        // EndUpdate sits in finally so a failing refill cannot leave the view frozen.
        _ttvGroupsAndClasses.EndUpdate();
        }

      // Column widths are fitted only after EndUpdate, when the refilled content is in place.
      UpdateColumnWidths();
    }

    /// <summary>
    /// Only a modifiable copy is written back, and a read copy in the cache makes this a no-op.
    /// Clearing the cache afterwards makes the next GetObjectToRead fetch the stored state.
    /// </summary>
    public void Save(bool bCommit)
    {
      if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
      {
        APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
        _metaObject = null;
      }
    }

    public void Select(long nPosition, int nLength)
    {
    }

    /// <summary>
    /// Must be called before the other members, because they all look up the object through this
    /// handle and GUID; the read copy is cached at once.
    /// </summary>
    public void SetObject(int nProjectHandle, Guid objectGuid)
    {
      _projectHandle = nProjectHandle;
      _objectGuid = objectGuid;
      _metaObject = GetObjectToRead();
    }

    public void UnmarkAll(object tag)
    {
    }

    #endregion

    /// <summary>
    /// Two editors are equal when they edit the same object in the same project, so a host can find
    /// an already open editor for an object.
    /// </summary>
    public override bool Equals(object obj)
    {
      RemoteAlarmsObjectEditor oe = obj as RemoteAlarmsObjectEditor;      
      return oe != null && _projectHandle == oe._projectHandle && _objectGuid == oe._objectGuid;
    }

    public override int GetHashCode()
    {
      // XOR of the two identity parts keeps the hash consistent with Equals.
      return _projectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
    }

    #region Control Event Handlers
    /// <summary>
    /// Wired to the view's SizeChanged in InitializeComponent, so column widths follow resizing.
    /// </summary>
    private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
    {
      UpdateColumnWidths();
    }

    /// <summary>
    /// Opens the update dialog on the data source manager of the owning device. Only after OK does
    /// it take a modifiable copy and apply the update as a single undoable action.
    /// </summary>
    private void OnUpdateButtonClick(object sender, EventArgs e)
    {
      IMetaObject metaObject = this.GetObjectToRead();
      IRemoteAlarmsObject objRemoteAlarms = metaObject.Object as IRemoteAlarmsObject;

      //show the update remote alarms dialog
      IMetaObjectStub stubAlarmsObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
      UpdateRemoteAlarmsDialog dlg = new UpdateRemoteAlarmsDialog(
        GetDataSourceManager(metaObject), objRemoteAlarms);
      if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
      {
        //update the remote alarms object, i.e. the tree view and the list of remote alarms
        IMetaObject metaObjectToModify = GetObjectToModify();
        if (metaObjectToModify == null)
        {
          return;
        }

        // The current root device nodes are collected before the action is built, because the
        // action receives them along with the data sources chosen in the dialog.
        LList<RemoteDeviceTreeTableNode> lstDevices = new LList<RemoteDeviceTreeTableNode>();
        foreach (TreeTableViewNode node in _ttvGroupsAndClasses.Nodes)
        {
          RemoteDeviceTreeTableNode rdNode = (RemoteDeviceTreeTableNode)_ttvGroupsAndClasses.GetModelNode(node);
          lstDevices.Add(rdNode);
        }

        try
        {
          _undoMgr.BeginCompoundAction(string.Empty);

          UpdateRemoteAlarmsAction action = new UpdateRemoteAlarmsAction(this, lstDevices, dlg.SelectedDataSources);
          // The action is applied once through Redo before it is recorded, so the undo manager
          // holds it in its applied state; finally closes the compound action even if applying
          // throws.
          action.Redo();

          _undoMgr.AddAction(action);
        }
        finally
        {
          _undoMgr.EndCompoundAction();
        }
      }
    }
    #endregion

    /// <summary>
    /// Each column is fitted to its content and then widened by 100; for example, a column fitted
    /// to 80 ends at 180.
    /// </summary>
    private void UpdateColumnWidths()
    {
      if (_ttvGroupsAndClasses.Columns.Count > 0)
      {
        for (int i = 0; i < _ttvGroupsAndClasses.Columns.Count; i++)
        {
          _ttvGroupsAndClasses.AdjustColumnWidth(i, true);
          _ttvGroupsAndClasses.Columns[i].Width += 100;
        }
      }
    }

    #region Standard commands
    /// <summary>
    /// Collects the data of the selected removable nodes and deletes them all through one undoable
    /// action.
    /// </summary>
    private void Delete()
    {
      IMetaObject metaObjectToModify = GetObjectToModify();
      if (metaObjectToModify == null)
      {
        return;
      }

      if (_ttvGroupsAndClasses.SelectedNodes == null || _ttvGroupsAndClasses.SelectedNodes.Count == 0)
      {
        return;
      }

      LList<DeleteRemoteAlarmTreeTableNodeAction.DeleteRemoteAlarmTreeTableNodeData> lstNodeData = new LList<DeleteRemoteAlarmTreeTableNodeAction.DeleteRemoteAlarmTreeTableNodeData>();
      foreach (TreeTableViewNode selNode in _ttvGroupsAndClasses.SelectedNodes)
      {
        // A node whose grandparent is selected is skipped, because the grandparent device's branch
        // below already adds it; without this skip it would appear twice.
        if (selNode.Parent != null && selNode.Parent.Parent != null && selNode.Parent.Parent.Selected)
        {
          continue;
        }
        ITreeTableNode node = _ttvGroupsAndClasses.GetModelNode(selNode);

        // Application nodes are never deleted on their own; they are removed only with their
        // device.
        if (node is RemoteApplicationTreeTableNode)
        {
          //deletion of remote application not allowed
          continue;
        }
        else if (node is RemoteAlarmClassDiffNode && selNode.Parent.Selected)
        {
          //alarmclass diff nodes (local class unavailable) can only be deleted if their parent node is not selected too
          continue;
        }
        else if (node is RemoteAlarmGroupDiffNode && selNode.Parent.Selected)
        {
          //alarmgroup diff nodes (local group unavailable) can only be deleted if their parent node is not selected too
          continue;
        }

        // Non-device nodes sit at depth three (device, application, child), so node.Parent.Parent
        // is their device. Every entry stores its device's index, and a selected device stores its
        // own index.
        int nParentIndex = _model.GetIndex(node is RemoteDeviceTreeTableNode ? node : node.Parent.Parent);
        lstNodeData.Add(new DeleteRemoteAlarmTreeTableNodeAction.DeleteRemoteAlarmTreeTableNodeData(_model.GetIndex(node), nParentIndex, (AbstractRemoteAlarmsTreeTableNode)node));
        // For a device, the grandchildren under each application are added too, while the
        // application nodes themselves are not added.
        if (node is RemoteDeviceTreeTableNode)
        {
          //if the user deletes a device node, all childs have to be deleted too
          foreach (object applicationNode in selNode.Nodes)
          {
            foreach (TreeTableViewNode childNode in ((TreeTableViewNode)applicationNode).Nodes)
            {
              ITreeTableNode childTTNode = _ttvGroupsAndClasses.GetModelNode(childNode);
              lstNodeData.Add(new DeleteRemoteAlarmTreeTableNodeAction.DeleteRemoteAlarmTreeTableNodeData(_model.GetIndex(childTTNode), nParentIndex, (AbstractRemoteAlarmsTreeTableNode)childTTNode));
            }
          }
        }
      }

      // When every selected node was skipped, no action is recorded.
      if (lstNodeData.Count > 0)
      {
        try
        {
          _undoMgr.BeginCompoundAction(string.Empty);

          DeleteRemoteAlarmTreeTableNodeAction action = new DeleteRemoteAlarmTreeTableNodeAction(this, lstNodeData.ToArray());
          action.Redo();

          _undoMgr.AddAction(action);
        }
        finally
        {
          _undoMgr.EndCompoundAction();
        }
      }
    }
    /// <summary>
    /// Undo needs a modifiable copy first; the wait cursor and update block are reset in finally,
    /// so a failing undo still restores the view.
    /// </summary>
    private void Undo()
    {
      if (GetObjectToModify() != null)
      {
        try
        {
          this.Cursor = Cursors.WaitCursor;
          _ttvGroupsAndClasses.BeginUpdate();
          _undoMgr.Undo();
        }
        finally
        {
          _ttvGroupsAndClasses.EndUpdate();
          this.Cursor = Cursors.Default;
        }
      }
    }

    /// <summary>
    /// Mirrors Undo, including the modifiable-copy check and the cursor and update handling.
    /// </summary>
    private void Redo()
    {
      if (GetObjectToModify() != null)
      {
        try
        {
          this.Cursor = Cursors.WaitCursor;
          _ttvGroupsAndClasses.BeginUpdate();
          _undoMgr.Redo();
        }
        finally
        {
          _ttvGroupsAndClasses.EndUpdate();
          this.Cursor = Cursors.Default;
        }
      }
    }
    #endregion

    #region Actions helper methods
    /// <summary>
    /// Records a mapping from a remote alarm class, identified by PLC, application and class name,
    /// to a local alarm class as one undoable action; does nothing when no modifiable copy can be
    /// obtained.
    /// </summary>
    internal void SetMappedLocalAlarmClass(string stRemotePlcName, string stRemoteApplication, string stRemoteAlarmClass, string stLocalAlarmClass)
    {
      if (GetObjectToModify() == null)
      {
        return;
      }

      try
      {
        _undoMgr.BeginCompoundAction(string.Empty);

        MapToLocalAlarmClassAction action1 = new MapToLocalAlarmClassAction(this, stRemotePlcName, stRemoteApplication, stRemoteAlarmClass, stLocalAlarmClass);
        action1.Redo();

        _undoMgr.AddAction(action1);
      }
      finally
      {
        _undoMgr.EndCompoundAction();
      }
    }
    #endregion

    /// <summary>
    /// Walks up from the remote-alarms object to its parent, then to that parent's parent, and
    /// returns the first child of the latter whose type is a data sources object; returns null when
    /// there is none or the child list is null.
    /// </summary>
    internal static IDataSourcesObject GetDataSourceManager(IMetaObject moRemoteAlarms)
    {
      IMetaObjectStub stubAlarmConfiguration = APEnvironment.ObjectMgr.GetMetaObjectStub(moRemoteAlarms.ProjectHandle, moRemoteAlarms.ParentObjectGuid);
      IMetaObjectStub stubDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(moRemoteAlarms.ProjectHandle, stubAlarmConfiguration.ParentObjectGuid);
      if (stubDevice.SubObjectGuids != null)
      {
        foreach (Guid guid in stubDevice.SubObjectGuids)
        {
          IMetaObjectStub stub1 = APEnvironment.ObjectMgr.GetMetaObjectStub(moRemoteAlarms.ProjectHandle, guid);
          if (typeof(IDataSourcesObject).IsAssignableFrom(stub1.ObjectType))
          {
            return APEnvironment.ObjectMgr.GetObjectToRead(moRemoteAlarms.ProjectHandle, guid).Object as IDataSourcesObject;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Loads every direct child of the data source manager that is a data source, giving an empty
    /// list when no manager is found.
    /// </summary>
    internal static LList<IDataSourceObject> GetDataSources(IMetaObject moRemoteAlarms)
    {
      LList<IDataSourceObject> lstDataSources = new LList<IDataSourceObject>();
      IDataSourcesObject dsMgr = GetDataSourceManager(moRemoteAlarms);
      if (dsMgr != null)
      {
        foreach (Guid guid in dsMgr.MetaObject.SubObjectGuids)
        {
          IMetaObjectStub stub1 = APEnvironment.ObjectMgr.GetMetaObjectStub(moRemoteAlarms.ProjectHandle, guid);
          if (typeof(IDataSourceObject).IsAssignableFrom(stub1.ObjectType))
          {
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(moRemoteAlarms.ProjectHandle, guid);
            lstDataSources.Add((IDataSourceObject)metaObject.Object);
          }
        }
      }
      return lstDataSources;
    }

    /// <summary>
    /// Loads the alarm classes that are direct children of the edited object's parent; deeper
    /// descendants are not searched.
    /// </summary>
    internal static LList<IAlarmClassObject> GetLocalAlarmClasses(IMetaObject moRemoteAlarms)
    {
      LList<IAlarmClassObject> lstAlarmClasses = new LList<IAlarmClassObject>();
      IMetaObjectStub stubParentApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(moRemoteAlarms.ProjectHandle, moRemoteAlarms.ParentObjectGuid);
      foreach (Guid guid in stubParentApplication.SubObjectGuids)
      {
        IMetaObjectStub stub1 = APEnvironment.ObjectMgr.GetMetaObjectStub(moRemoteAlarms.ProjectHandle, guid);
        if (typeof(IAlarmClassObject).IsAssignableFrom(stub1.ObjectType))
        {
          IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(moRemoteAlarms.ProjectHandle, guid);
          lstAlarmClasses.Add((IAlarmClassObject)metaObject.Object);
        }
      }
      return lstAlarmClasses;
    }

    #region Dispose
    /// <summary>
    /// Disposes designer components before the base control cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code
    private System.ComponentModel.IContainer components;
    private ToolStrip _menuStrip;
    private ToolStripDropDownButton _updateButton;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvGroupsAndClasses;

    /// <summary>
    /// Designer layout: builds the toolbar with the update button and the multi-select tree table,
    /// and wires the button click and the view's size change to their handlers.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteAlarmsObjectEditor));
      this._menuStrip = new System.Windows.Forms.ToolStrip();
      this._updateButton = new System.Windows.Forms.ToolStripDropDownButton();
      this._ttvGroupsAndClasses = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._menuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // _menuStrip
      // 
      this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._updateButton});
      resources.ApplyResources(this._menuStrip, "_menuStrip");
      this._menuStrip.Name = "_menuStrip";
      // 
      // _updateButton
      // 
      this._updateButton.Name = "_updateButton";
      this._updateButton.ShowDropDownArrow = false;
      resources.ApplyResources(this._updateButton, "_updateButton");
      this._updateButton.Click += new System.EventHandler(this.OnUpdateButtonClick);
      // 
      // _ttvGroupsAndClasses
      // 
      this._ttvGroupsAndClasses.AllowColumnReorder = false;
      this._ttvGroupsAndClasses.AutoRestoreSelection = true;
      this._ttvGroupsAndClasses.BackColor = System.Drawing.SystemColors.Window;
      this._ttvGroupsAndClasses.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this._ttvGroupsAndClasses, "_ttvGroupsAndClasses");
      this._ttvGroupsAndClasses.DoNotShrinkColumnsAutomatically = false;
      this._ttvGroupsAndClasses.ForceFocusOnClick = false;
      this._ttvGroupsAndClasses.GridLines = true;
      this._ttvGroupsAndClasses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this._ttvGroupsAndClasses.ImmediateEdit = true;
      this._ttvGroupsAndClasses.Indent = 20;
      this._ttvGroupsAndClasses.KeepColumnWidthsAdjusted = false;
      this._ttvGroupsAndClasses.Model = null;
      this._ttvGroupsAndClasses.MultiSelect = true;
      this._ttvGroupsAndClasses.Name = "_ttvGroupsAndClasses";
      this._ttvGroupsAndClasses.NoSearchStrings = false;
      this._ttvGroupsAndClasses.OnlyWhenFocused = false;
      this._ttvGroupsAndClasses.OpenEditOnDblClk = true;
      this._ttvGroupsAndClasses.ReadOnly = false;
      this._ttvGroupsAndClasses.Scrollable = true;
      this._ttvGroupsAndClasses.ShowLines = true;
      this._ttvGroupsAndClasses.ShowPlusMinus = true;
      this._ttvGroupsAndClasses.ShowRootLines = true;
      this._ttvGroupsAndClasses.SmallImageList = null;
      this._ttvGroupsAndClasses.ToggleOnDblClk = false;
      this._ttvGroupsAndClasses.SizeChanged += this.OnTreeTableViewSizeChanged;
      // 
      // RemoteAlarmsObjectEditor
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this._ttvGroupsAndClasses);
      this.Controls.Add(this._menuStrip);
      resources.ApplyResources(this, "$this");
      this.Name = "RemoteAlarmsObjectEditor";
      this._menuStrip.ResumeLayout(false);
      this._menuStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
