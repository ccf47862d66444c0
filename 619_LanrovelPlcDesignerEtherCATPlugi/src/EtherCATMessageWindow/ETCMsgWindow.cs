/*
 * Hosts a dockable view where the user picks an EtherCAT network master of the primary project and
 * sees its log messages, which an ETCMsgWindowShowLogs helper collects and shows. When the window
 * handle is created, it subscribes to project, object and online events and fills the combo box
 * with one item per master that has a soft PLC logic or motion device among its ancestors. Object
 * add, remove and rename events keep those items in step, and each selection change passes the
 * chosen item to the helper. The 1000 ms timer, shared with the helper, forwards ticks to it
 * except between the start of an application download and the next download-finished or logout
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATMessageWindow
{
  [PELTELOR.ElreVia.Core.Components.TypeGuid("{9B67429D-31D5-49d0-8592-A4EEE1B1C4DB}")]
  public class ETCMsgWindow : UserControl, IView
  {
    /// <summary>
    /// GUID of the edit-copy standard command, the only command that CanExecuteStandardCommand
    /// reports as executable.
    /// </summary>
    private static readonly Guid GUID_EDITCOPYCOMMAND = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");

    #region Member
    /// <summary>
    /// Device type numbers that count as network masters. OnObjectAdded and GetWatchDevices both
    /// compare a device's DeviceIdentification.Type against each entry, so adding a type here
    /// widens both places at once.
    /// </summary>
    private int[] watchDeviceTypes = new int[] { APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster };

    private ETCMsgWindowShowLogs showLogs;
    /// <summary>
    /// Set while a renamed item is removed and reinserted, so the SelectedIndexChanged events that
    /// this causes do not restart logging for a selection that has not really changed.
    /// </summary>
    private bool disableComboBoxSelection = false;
    /// <summary>
    /// True from BeforeApplicationDownload until AfterApplicationDownload or AfterDeviceLogout;
    /// while it is true, timer_Tick skips the helper.
    /// </summary>
    private bool disableEtherCATLogbookMonitoring = false;
    #endregion

    #region Controls
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lbNetworkSel;
    private System.Windows.Forms.ComboBox cbNetworkMaster;
    private System.Windows.Forms.Button btnErrors;
    private System.Windows.Forms.Button btnWarning;
    private System.Windows.Forms.Button btnMessages;
    private System.Windows.Forms.ListView listView;
    private System.Windows.Forms.ColumnHeader columnSeverity;
    private System.Windows.Forms.ColumnHeader columnTimeStamp;
    private System.Windows.Forms.ColumnHeader columnDesc;
    private System.Windows.Forms.ImageList imageList;
    private System.Windows.Forms.Timer timer;
    #endregion

    #region Constructors
    public ETCMsgWindow()
    {
      InitializeComponent();
      // The helper gets the list view, image list, timer and the three filter buttons, so it can
      // only be created after InitializeComponent has built them.
      showLogs = new ETCMsgWindowShowLogs(listView, imageList, timer, btnMessages, btnWarning, btnErrors);
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.HandleCreated"/> event.
    /// </summary>
    /// <param name="e">The <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      // Add event handlers
      APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
      // These subscriptions are made per handle and removed one for one in OnHandleDestroyed, so
      // recreating the handle does not register any handler twice.
      APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
      APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
      APEnvironment.ObjectMgr.ObjectRenaming += ObjectMgr_ObjectRenaming;
      APEnvironment.OnlineMgr.BeforeApplicationDownload += ETCMsgWindow_BeforeApplicationDownload;
      APEnvironment.OnlineMgr.AfterApplicationDownload += ETCMsgWindow_AfterApplicationDownload;
      APEnvironment.OnlineMgr.AfterDeviceLogout += ETCMsgWindow_AfterDeviceLogout;
      
      // Inititialize if a project is already opened
      InitNetworkMasterSelection();
    }

    private void ETCMsgWindow_AfterDeviceLogout(object sender, OnlineEventArgs e)
    {
      disableEtherCATLogbookMonitoring = false;
    }

    private void ETCMsgWindow_AfterApplicationDownload(object sender, OnlineEventArgs e)
    {
      disableEtherCATLogbookMonitoring = false;
    }

    private void ETCMsgWindow_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
    {
      disableEtherCATLogbookMonitoring = true;
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.HandleDestroyed"/> event.
    /// </summary>
    /// <param name="e">The <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);
      // The helper is torn down before the event handlers are removed.
      showLogs.Destroy();

      // Remove event handlers
      APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
      APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
      APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
      APEnvironment.ObjectMgr.ObjectRenaming -= ObjectMgr_ObjectRenaming;
      APEnvironment.OnlineMgr.BeforeApplicationDownload -= ETCMsgWindow_BeforeApplicationDownload;
      APEnvironment.OnlineMgr.AfterApplicationDownload -= ETCMsgWindow_AfterApplicationDownload;
      APEnvironment.OnlineMgr.AfterDeviceLogout -= ETCMsgWindow_AfterDeviceLogout;
    }

    /// <summary>
    /// Releases the resources used by the control.
    /// </summary>
    /// <param name="disposing">True, if managed resources should be disposed.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    #endregion

    #region IView Members

    /// <summary>
    /// Determines, whether the specified standard command is supported and while so, if it can
    /// be executed.
    /// </summary>
    /// <param name="commandGuid">The GUID of the command to query.</param>
    /// <returns>True, if the command can be executed; false, if the command cannot be executed,
    /// due to external reasons or if the command is not supported.</returns>
    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      if (commandGuid == GUID_EDITCOPYCOMMAND)
        return true;

      return false;
    }

    /// <summary>
    /// Returns the caption.
    /// </summary>
    public string Caption { get { return Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties.Resources.ETCMessages; } }

    /// <summary>
    /// Returns the control instance of the view.
    /// </summary>
    public Control Control { get { return this; } }

    /// <summary>
    /// Gets the default docking position of the view.
    /// </summary>
    public DockingPosition DefaultDockingPosition { get { return DockingPosition.Bottom; } }

    /// <summary>
    /// Returns the description.
    /// </summary>
    public string Description { get { return Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties.Resources.ETCMessagesDescription; } }

    /// <summary>
    /// Executes the specified standard command.
    /// </summary>
    /// <param name="commandGuid">The GUID of the command to execute.</param>
    public void ExecuteStandardCommand(Guid commandGuid)
    {
    }

    /// <summary>
    /// Returns the icon with small size.
    /// </summary>
    public Icon LargeIcon { get { return SmallIcon; } }

    /// <summary>
    /// Returns the panes.
    /// </summary>
    /// <remarks>
    /// Panes are defined as visible subregions of a view. Typically these are subframes that cover
    /// the whole view if the view has no defined panes.
    /// </remarks>
    public Control[] Panes { get { return null; } }

    /// <summary>
    /// Gets the possible docking positions of the view.
    /// </summary>
    public DockingPosition PossibleDockingPositions { get { return (DockingPosition.Bottom | DockingPosition.Top | DockingPosition.Left |
         DockingPosition.Right | DockingPosition.Document | DockingPosition.Float); } }

    /// <summary>
    /// Returns the icon with the small size.
    /// </summary>
    public Icon SmallIcon { get { return Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties.Resources.ETCMsgIcon; } }


    #endregion

    #region Hooks
    void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
    {
      // A null new project means the project was closed, so the helper is told and both the combo
      // box and the list are emptied; otherwise the selection is rebuilt for the new project.
      if (newProject == null)
      {
        showLogs.ProjectClosed();
        cbNetworkMaster.Items.Clear();
        listView.Items.Clear();
      }
      else
        InitNetworkMasterSelection();
    }

    void OnObjectAdded(object sender, ObjectEventArgs e)
    {
      // Only devices whose type is in watchDeviceTypes are handled, and the break after the first
      // matching type means the new device adds at most one item per event.
      IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
      if (metaObject.Object is IDeviceObject)
      {
        foreach(int type in watchDeviceTypes)
          if (type == (metaObject.Object as IDeviceObject).DeviceIdentification.Type)
          {
            IMetaObjectStub newDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // A master without a soft PLC logic or motion ancestor gets no item.
            IMetaObjectStub onlineDevice = GetOnlineDeviceOfNetworkMaster(e.ProjectHandle, newDevice);
            if (onlineDevice != null)
            {
              cbNetworkMaster.Items.Add(new ETCMsgWindowSelectionItem(onlineDevice, newDevice, 271065094u));
              // An existing selection is kept; the first item is selected only when nothing is
              // selected yet, and that selection change starts logging for it.
              if (cbNetworkMaster.SelectedItem == null && cbNetworkMaster.Items.Count > 0)
                cbNetworkMaster.SelectedIndex = 0;
            }
            break;
          }
      }
    }

    void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
    {
      // Only the removal of a device that is the network master of some item changes the list.
      if (cbNetworkMaster.Items.Count > 0 && e.MetaObject.Object is IDeviceObject)
      {
        foreach (ETCMsgWindowSelectionItem item in cbNetworkMaster.Items)
        {
          if (item.NetworkMaster.ObjectGuid == e.MetaObject.ObjectGuid)
          {
            // Check if last item with online device is removed
            int nrOfItemsWithOnlineDevice = 0;
            // Counts the items that share this item's online device. For example, with two masters
            // under one PLC, removing one gives a count of 2 and that device's logging stays on;
            // removing the last one gives 1 and stops it.
            foreach (ETCMsgWindowSelectionItem i in cbNetworkMaster.Items)
              if (item.OnlineDevice == i.OnlineDevice)
                nrOfItemsWithOnlineDevice++;
            if (nrOfItemsWithOnlineDevice == 1)
              showLogs.RemoveLoggingOnlineDevice();

            // The break right after Remove ends the enumeration, so the loop never continues over
            // the changed collection.
            cbNetworkMaster.Items.Remove(item);
            if (cbNetworkMaster.SelectedItem == null && cbNetworkMaster.Items.Count > 0)
              cbNetworkMaster.SelectedIndex = 0;
            break;
          }
        }
      }
    }

    private void ObjectMgr_ObjectRenaming(object sender, ObjectRenamingEventArgs e)
    {
      // Rename list items
      if (cbNetworkMaster.Items.Count > 0)
      {
        // Tracks the position of the current item so it can be reinserted at the same index.
        int i = 0;
        foreach (ETCMsgWindowSelectionItem item in cbNetworkMaster.Items)
        {
          // An item matches when the renamed object is either its online device or its network
          // master.
          if (item.OnlineDevice.ObjectGuid == e.ObjectGuid || item.NetworkMaster.ObjectGuid == e.ObjectGuid)
          {
            if (item.OnlineDevice == null)
              break;

            if (item.NetworkMaster == null)
              return;

            bool isSelected = false;
            disableComboBoxSelection = true;

            if (item == cbNetworkMaster.SelectedItem)
              isSelected = true;
                            
            // The new text takes the new name for whichever side was renamed and the current name
            // for the other side.
            item.NewDisplayText((item.OnlineDevice.ObjectGuid == e.ObjectGuid) ? e.NewName : item.OnlineDevice.Name,
                                 (item.NetworkMaster.ObjectGuid == e.ObjectGuid) ? e.NewName : item.NetworkMaster.Name);
            
            // Removing and reinserting at index i makes the combo box show the new text in the
            // same place, and the selection is then restored while disableComboBoxSelection is
            // set.
            cbNetworkMaster.Items.Remove(item);  // Update secection
            cbNetworkMaster.Items.Insert(i, item);
            if (isSelected)
              cbNetworkMaster.SelectedItem = item;
            disableComboBoxSelection = false;

            break;
          }
          ++i;
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Rebuilds the items from scratch for the primary project and selects the first one, which
    /// starts logging for it through SelectedIndexChanged.
    /// </summary>
    private void InitNetworkMasterSelection()
    {
      cbNetworkMaster.Items.Clear();

      IProject project = APEnvironment.Engine.Projects.PrimaryProject;

      // GetWatchDevices returns an empty list for a null project, so project.Handle below is only
      // read when a project exists.
      List<IMetaObjectStub> watchDevices = GetWatchDevices(project);
      foreach (IMetaObjectStub networkMaster in watchDevices)
      {
        IMetaObjectStub onlineDevice = GetOnlineDeviceOfNetworkMaster(project.Handle, networkMaster);
        if (onlineDevice != null)
          cbNetworkMaster.Items.Add(new ETCMsgWindowSelectionItem(onlineDevice, networkMaster, 271065094u));
      }

      if (cbNetworkMaster.Items.Count > 0)
        cbNetworkMaster.SelectedIndex = 0;
    }

    private void cbNetworkMaster_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Skipped when there is no selection, as after Clear, and during a rename reinsertion.
      if (cbNetworkMaster.SelectedItem != null && !disableComboBoxSelection)
        showLogs.NewNetworkMasterSelection(cbNetworkMaster.SelectedItem as ETCMsgWindowSelectionItem);
    }

    /// <summary>
    /// Scans every object of the project, checks the stub's type first and loads only device
    /// objects to read their type number.
    /// </summary>
    private List<IMetaObjectStub> GetWatchDevices(IProject project)
    {
      List<IMetaObjectStub> stubs = new List<IMetaObjectStub>();
      if (project != null)
      {
        Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
        foreach (Guid objectGuid in allObjects)
        {
          IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid);
          if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
          {
            IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objectGuid).Object as IDeviceObject;
            foreach (int type in watchDeviceTypes)
              if (type == deviceObject.DeviceIdentification.Type)
              {
                stubs.Add(stub);
                break;
              }
          }
        }
      }
      return stubs;
    }

    /// <summary>
    /// Walks up the parent chain starting at the master's parent and returns the first device
    /// ancestor whose type is SoftPlcLogic or SoftPlcMotion. The master itself is never tested. It
    /// returns null when the chain reaches a root (empty parent GUID) or a parent stub cannot be
    /// found. For example, master under PLC logic under controller returns the PLC logic stub.
    /// </summary>
    private IMetaObjectStub GetOnlineDeviceOfNetworkMaster(int projectHandle, IMetaObjectStub networkMaster)
    {
      IMetaObjectStub current = networkMaster;
      while (current != null)
      {
        if (current.ParentObjectGuid == Guid.Empty)
          break;

        current = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, current.ParentObjectGuid);
        if (current != null && typeof(IDeviceObject).IsAssignableFrom(current.ObjectType))
        {
          IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, current.ObjectGuid);
          if (metaObject != null)
          {
            IDeviceObject deviceObject = metaObject.Object as IDeviceObject;
            if (deviceObject != null)
            {
              if (deviceObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic ||
                  deviceObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcMotion)
                return current;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Builds the child controls from the form resources. Image list entries 0 to 3 are the info,
    /// warning, error and exception images, which the filter buttons and the list rows share.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ETCMsgWindow));
      this.lbNetworkSel = new System.Windows.Forms.Label();
      this.cbNetworkMaster = new System.Windows.Forms.ComboBox();
      this.btnErrors = new System.Windows.Forms.Button();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.btnWarning = new System.Windows.Forms.Button();
      this.btnMessages = new System.Windows.Forms.Button();
      this.listView = new System.Windows.Forms.ListView();
      this.columnSeverity = new System.Windows.Forms.ColumnHeader();
      this.columnTimeStamp = new System.Windows.Forms.ColumnHeader();
      this.columnDesc = new System.Windows.Forms.ColumnHeader();
      this.timer = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // lbNetworkSel
      // 
      this.lbNetworkSel.AccessibleDescription = null;
      this.lbNetworkSel.AccessibleName = null;
      resources.ApplyResources(this.lbNetworkSel, "lbNetworkSel");
      this.lbNetworkSel.Font = null;
      this.lbNetworkSel.Name = "lbNetworkSel";
      // 
      // cbNetworkMaster
      // 
      this.cbNetworkMaster.AccessibleDescription = null;
      this.cbNetworkMaster.AccessibleName = null;
      resources.ApplyResources(this.cbNetworkMaster, "cbNetworkMaster");
      this.cbNetworkMaster.BackgroundImage = null;
      this.cbNetworkMaster.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbNetworkMaster.Font = null;
      this.cbNetworkMaster.FormattingEnabled = true;
      this.cbNetworkMaster.Name = "cbNetworkMaster";
      this.cbNetworkMaster.SelectedIndexChanged += new System.EventHandler(this.cbNetworkMaster_SelectedIndexChanged);
      // 
      // btnErrors
      // 
      this.btnErrors.AccessibleDescription = null;
      this.btnErrors.AccessibleName = null;
      resources.ApplyResources(this.btnErrors, "btnErrors");
      this.btnErrors.BackColor = System.Drawing.SystemColors.Control;
      this.btnErrors.BackgroundImage = null;
      this.btnErrors.FlatAppearance.BorderColor = System.Drawing.Color.Blue;
      this.btnErrors.Font = null;
      this.btnErrors.ImageList = this.imageList;
      this.btnErrors.Name = "btnErrors";
      this.btnErrors.UseVisualStyleBackColor = false;
      this.btnErrors.Click += new System.EventHandler(this.btnErrors_Click);
      // 
      // imageList
      // 
      this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList.Images.SetKeyName(0, "bitmapMsgInfo.gif");
      this.imageList.Images.SetKeyName(1, "bitmapMsgWarning.gif");
      this.imageList.Images.SetKeyName(2, "bitmapMsgError.gif");
      this.imageList.Images.SetKeyName(3, "bitmapMsgException.gif");
      // 
      // btnWarning
      // 
      this.btnWarning.AccessibleDescription = null;
      this.btnWarning.AccessibleName = null;
      resources.ApplyResources(this.btnWarning, "btnWarning");
      this.btnWarning.BackColor = System.Drawing.SystemColors.Control;
      this.btnWarning.BackgroundImage = null;
      this.btnWarning.FlatAppearance.BorderColor = System.Drawing.Color.Blue;
      this.btnWarning.Font = null;
      this.btnWarning.ImageList = this.imageList;
      this.btnWarning.Name = "btnWarning";
      this.btnWarning.UseVisualStyleBackColor = false;
      this.btnWarning.Click += new System.EventHandler(this.btnWarning_Click);
      // 
      // btnMessages
      // 
      this.btnMessages.AccessibleDescription = null;
      this.btnMessages.AccessibleName = null;
      resources.ApplyResources(this.btnMessages, "btnMessages");
      this.btnMessages.BackColor = System.Drawing.SystemColors.Control;
      this.btnMessages.BackgroundImage = null;
      this.btnMessages.FlatAppearance.BorderColor = System.Drawing.Color.Blue;
      this.btnMessages.Font = null;
      this.btnMessages.ImageList = this.imageList;
      this.btnMessages.Name = "btnMessages";
      this.btnMessages.UseVisualStyleBackColor = false;
      this.btnMessages.Click += new System.EventHandler(this.btnMessages_Click);
      // 
      // listView
      // 
      this.listView.AccessibleDescription = null;
      this.listView.AccessibleName = null;
      resources.ApplyResources(this.listView, "listView");
      this.listView.BackgroundImage = null;
      this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.columnSeverity,
        this.columnTimeStamp,
        this.columnDesc});
      this.listView.Font = null;
      this.listView.GridLines = true;
      this.listView.Name = "listView";
      this.listView.SmallImageList = this.imageList;
      this.listView.UseCompatibleStateImageBehavior = false;
      this.listView.View = System.Windows.Forms.View.Details;
      this.listView.SizeChanged += new System.EventHandler(this.listView_SizeChanged);
      // 
      // columnSeverity
      // 
      resources.ApplyResources(this.columnSeverity, "columnSeverity");
      // 
      // columnTimeStamp
      // 
      resources.ApplyResources(this.columnTimeStamp, "columnTimeStamp");
      // 
      // columnDesc
      // 
      resources.ApplyResources(this.columnDesc, "columnDesc");
      // 
      // timer
      // 
      this.timer.Interval = 1000;
      this.timer.Tick += new System.EventHandler(this.timer_Tick);
      // 
      // ETCMsgWindow
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this.listView);
      this.Controls.Add(this.btnMessages);
      this.Controls.Add(this.btnWarning);
      this.Controls.Add(this.btnErrors);
      this.Controls.Add(this.cbNetworkMaster);
      this.Controls.Add(this.lbNetworkSel);
      this.Font = null;
      this.Name = "ETCMsgWindow";
      this.SizeChanged += new System.EventHandler(this.ETCMsgWindow_SizeChanged);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion 

    #region Button pressed
    /// <summary>
    /// The three filter buttons only forward to the helper, which keeps the filter state.
    /// </summary>
    private void btnMessages_Click(object sender, EventArgs e)
    {
      showLogs.ButtonInormationPressed();
    }

    private void btnErrors_Click(object sender, EventArgs e)
    {
      showLogs.ButtonErrorPressed();
    }

    private void btnWarning_Click(object sender, EventArgs e)
    {
      showLogs.ButtonWarningPressed();
    }

    #endregion

    #region Events

    private void listView_SizeChanged(object sender, EventArgs e)
    {
    }

    private void ETCMsgWindow_SizeChanged(object sender, EventArgs e)
    {
      // The combo box stretches from the label's right edge to the error button's left edge, with
      // a minimum of 40. For example, a label ending at 80 and the button at 300 give a width of
      // 220; a gap of 25 still gives 40.
      int width = btnErrors.Left - lbNetworkSel.Right;
      if (width < 40)
        width = 40;

      cbNetworkMaster.Left = lbNetworkSel.Right;
      cbNetworkMaster.Width = width;

      this.Invalidate();
    }

    private void timer_Tick(object sender, EventArgs e)
    {
      // Ticks during an application download are dropped, so the helper does not poll the logbook
      // while the download runs.
      if (disableEtherCATLogbookMonitoring)
        return;

      showLogs.OnTimerTick();
    }

    #endregion
  }
}
