/*
 * Shows the devices below an EtherCAT master as a tree of hot-connect groups and lets the user
 * edit a group head's parameters, create or detach groups, and move devices by drag and drop.
 * UpdateView rebuilds everything in four stages over one shared list: ModelBuilderPre flattens the
 * module tree into items with depth levels, ModelBuilder attaches a HotConnectSlave with an
 * address to each child device, ModelBuilderPost links members to their heads and computes insert
 * positions, and Show renders the list into tvGroups. Edits go through GetObjectToModify and
 * SetObject with this page as editor, so ObjectModified skips its own changes, and per-control
 * in-progress flags stop programmatic writes from echoing back into the device. Application login
 * locks the editing controls and logout unlocks them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;

using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATTabPages.HotConnect;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.HotConnect;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATTabPages
{
  public class EtherCATTabPageHotConnect : UserControl, IEditorPage, IMyEditorPage, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
  {
    private const string ONLINEHELP_HC_URL = "LanrovelEtherCAT.chm::/LanrovelEtherCAT_200000.html";

    /// <summary>
    /// Detaches the four handlers from the online and object managers when the window handle goes
    /// away, so the environment stops calling into a control without a window.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      APEnvironment.OnlineMgr.AfterApplicationLogin -= EtherCATTabPageHotConnect_AfterApplicationLogin;
      APEnvironment.OnlineMgr.AfterApplicationLogout -= EtherCATTabPageHotConnect_AfterApplicationLogout;
      APEnvironment.OnlineMgr.AfterDeviceLogout -= OnlineMgr_AfterDeviceLogout;
      APEnvironment.ObjectMgr.ObjectModified -= ObjectMgr_ObjectModified;
    }

    /// <summary>
    /// Runs for object changes made by anyone but this page: changes this page commits itself carry
    /// e.Editor == this and are skipped, so typing into a field does not rebuild the tree under the
    /// user. Any other change rebuilds the view, and a device change also renames its node.
    /// </summary>
    private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
    {
      if (e.Editor == this)
      {
        return;
      }

      UpdateView();

      var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
      // Only device objects can match the DevObjGuid of a HotConnectSlave, so other object types
      // need no rename.
      if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
      {
        return;
      }

      var nodes = tvGroups.Nodes;
      // The search stops at the first node whose slave refers to the changed device.
      foreach (TreeNode node in nodes)
      {
        if (RenameTreeNodeTextRecursive(node, stub))
        {
          return;
        }
      }
    }

    /// <summary>
    /// Depth-first, pre-order search that returns true as soon as a node is renamed, so every
    /// caller up the recursion stops at once. With grouping shown, the first node found for a head
    /// is its group folder, whose first child is the head's own device node; renaming that child
    /// keeps the folder's group label.
    /// </summary>
    bool RenameTreeNodeTextRecursive(TreeNode treeNode, IMetaObjectStub modDeviceObject)
    {
      if (treeNode == null)
      {
        return false;
      }

      var treeModel = treeNode.Tag as HotConnectSlave;

      if (treeModel != null && treeModel.DevObjGuid == modDeviceObject.ObjectGuid)
      {
        if (treeModel.HcGroupHead && treeNode.Nodes.Count > 0)
        {
          treeNode.Nodes[0].Text = modDeviceObject.Name;
          return true;
        }
        treeNode.Text = modDeviceObject.Name;
        return true;
      }
      foreach (TreeNode node in treeNode.Nodes)
      {
        if (RenameTreeNodeTextRecursive(node, modDeviceObject))
        {
          return true;
        }
      }
      return false;
    }

    private void EtherCATTabPageHotConnect_AfterApplicationLogin(object sender, OnlineEventArgs e)
    {
      // Objects that are not applications are ignored; login locks editing only when the
      // application belongs to the device that hosts this page's connector.
      var appObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.GuidObject).Object as PELTELOR.ElreVia.ApplicationObject.IApplicationObject;
      if (appObject == null)
      {
        return;
      }
      var myConnector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
      var myDeviceObjGuid = ((IConnector5)myConnector).GetHost().MetaObject.ObjectGuid;

      if (appObject.DeviceGuid == ((IConnector5)myConnector).GetHost().MetaObject.ObjectGuid)
      {
        SetOnline();
      }
    }

    private void OnlineMgr_AfterDeviceLogout(object sender, OnlineEventArgs e)
    {
      // A device logout for the host device re-enables editing, the same as an application logout.
      var appObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.GuidObject).Object as PELTELOR.ElreVia.ApplicationObject.IApplicationObject;
      if (appObject == null)
      {
        return;
      }
      var myConnector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
      var myDeviceObjGuid = ((IConnector5)myConnector).GetHost().MetaObject.ObjectGuid;

      if (appObject.DeviceGuid == ((IConnector5)myConnector).GetHost().MetaObject.ObjectGuid)
      {
        SetOffline();
      }
    }

    private void EtherCATTabPageHotConnect_AfterApplicationLogout(object sender, OnlineEventArgs e)
    {
      // Application logout for the host device re-enables editing.
      var appObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.GuidObject).Object as PELTELOR.ElreVia.ApplicationObject.IApplicationObject;
      if (appObject == null)
      {
        return;
      }
      var myConnector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
      var myDeviceObjGuid = ((IConnector5)myConnector).GetHost().MetaObject.ObjectGuid;

      if (appObject.DeviceGuid == ((IConnector5)myConnector).GetHost().MetaObject.ObjectGuid)
      {
        SetOffline();
      }
    }
    /// <summary>
    /// The tree itself stays enabled, so selecting a node still fills the property fields while
    /// online, but nothing can be edited, regrouped or dropped.
    /// </summary>
    private void SetOnline()
    {
      pnGroupButtons.Enabled = false;
      pnExperts.Enabled = false;
      gbGroupProperties.Enabled = false;
      tvGroups.AllowDrop = false;
    }
    /// <summary>
    /// Reverses SetOnline; AllowDrop true matches the designer's start value.
    /// </summary>
    private void SetOffline()
    {
      pnGroupButtons.Enabled = true;
      pnExperts.Enabled = true;
      gbGroupProperties.Enabled = true;
      tvGroups.AllowDrop = true;
    }

    #region IEditorPage Members

    public Control Control
    {
      get { return this; }
    }

    public Icon Icon
    {
      get { return null; }
    }

    public string PageName
    {
      get { return Resources.ETCMasterHotConenctPageName; }
    }

    public void ConnectorEditorFrameAssigned()
    {
    }

    public void ConnectorEditorFrameReleased()
    {
    }

    public void Reload()
    {
    }

    public void Save(bool bCommit)
    {
    }

    #endregion IEditorPage Members


    #region IVisibleEditor Members

    public bool IsHidden { get; set; } = true;

    #endregion IVisibleEditor Members

    #region IEditorPageAppearance2 Members

    public string PageIdentifier
    {
      get { return "LanrovelEtherCATHotConnect"; }
    }

    public bool HasOnlineMode
    {
      get { return true; }
    }

    public string GetOnlineHelpKeyword()
    {
      return null;
    }

    public string GetOnlineHelpUrl()
    {
      return ONLINEHELP_HC_URL;
    }

    #endregion IEditorPageAppearance2 Members


    //**************************************************

    private readonly List<HotConnectDeviceTreeItem> m_devTreeItems = [];

    /// <summary>
    /// Re-entry guards, one per editable control: each is set while code writes that control or its
    /// device parameter, so the TextChanged or CheckedChanged events raised meanwhile return early
    /// instead of writing back to the device object.
    /// </summary>
    bool _groupNameUpdateInProgress = false;
    bool _identValueUpdateInProgress = false;
    bool _identModeUpdateInProgress = false;
    bool _autoOperationaInProgress = false;

    /// <summary>
    /// Gives access to the connector editor frame and connector id; the master connector is looked
    /// up through it on every rebuild, and it is passed to the group and move operations.
    /// </summary>
    IConnectorEditor _editor;

    IConnector _conMaster;

    /// <summary>
    /// Until the first UpdateView, the tree holds only the node loaded from the designer resources.
    /// </summary>
    public EtherCATTabPageHotConnect(IConnectorEditor editor, IConnector connector)
    {
      InitializeComponent();

      _editor = editor;
      _conMaster = connector;
    }

    //**************************************************

    private void UpdateView()
    {
      // The master connector is fetched again on every rebuild rather than cached, so the model
      // always reflects the current device tree.
      var conConnector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
      var master = conConnector.GetDeviceObject();

      // A disabled master leaves the previous list and tree untouched.
      if (master.Disable)
      {
        return;
      }

      // Every later stage indexes the list from position 0, which must be the master's own
      // connector, so it is refilled from scratch.
      m_devTreeItems.Clear();

      ModelBuilderPre(master, m_devTreeItems);

      ModelBuilder(conConnector, m_devTreeItems);

      ModelBuilderPost(m_devTreeItems);

      Show(m_devTreeItems);
    }

    //**************************************************
    // The following functions are used to collect all connectors below the EtherCAT master.
    // There are several different sources for connectors:
    // 1) Childs in the tree (ConnectorRole=Child)
    // 2) Modules below a connectorid (IIoModuleIterator)
    // 3) Other sources are not used e.g. slots from modular machine devices (like BusMaster.GetSlots())

    void ModelBuilderPre(IDeviceObject master, List<HotConnectDeviceTreeItem> devtreeItems)
    {
      // Starts one walk per non-child connector of the master; each walk begins at level 0 on that
      // connector's own module, which puts the master's connector at index 0 ahead of everything
      // below it.
      if (master == null)
      {
        return;
      }

      foreach (IConnector5 connector in master.Connectors)
      {
        if (connector.ConnectorRole != ConnectorRole.Child)
        {
          var moduleIterator = connector.CreateModuleIterator();
          ModelBuilderPre(moduleIterator, 0, devtreeItems);
        }
      }
    }

    /// <summary>
    /// Recursive pre-order walk over one shared iterator. The current module is added with its
    /// depth when it is a connector with ModuleType 64 to 67 and one of the three listed
    /// interfaces; then its children are visited at level + 1. Example: master (0) with children A
    /// and B, A having child C, yields levels 0, 1, 2, 1 in the order master, A, C, B.
    /// </summary>
    bool ModelBuilderPre(IIoModuleIterator iterator, uint level, ICollection<HotConnectDeviceTreeItem> deviceTreeItems)
    {
      var moduleReference = iterator.Current as IIoModule;
      IConnector connector = null;

      // Modules that are not connectors give no connector and add no item, but their children are
      // still walked.
      if (moduleReference.IsConnector)
      {
        using var helper = moduleReference.CreateEditorHelper() as IIoModuleEditorHelper;
        // The helper is disposed at the end of this block by the using declaration.
        connector = helper.GetConnector(false);
      }

      if (connector != null && connector.ModuleType >= 64 && connector.ModuleType <= 67)
      {
        if (connector.Interface == "Common.Ethercat" || connector.Interface == "Common.Ethercat.ModuleSubDevice" || connector.Interface == "Common.Ethercat.Module")
        {
          var item = new HotConnectDeviceTreeItem(connector, (int)level);
          deviceTreeItems.Add(item);
        }
      }

      // A disabled device stays in the list but its whole subtree is left out.
      if (connector?.GetDeviceObject()?.Disable == true)
      {
        return true;
      }

      try
      {
        if (iterator.MoveToFirstChild())
        {
          ModelBuilderPre(iterator, level + 1, deviceTreeItems);

          try
          {
            while (iterator.MoveToNextSibling())
            {
              ModelBuilderPre(iterator, level + 1, deviceTreeItems);
            }
          }
          catch
          {
            return false; // Exit Condition for recursion
          }

          // Puts the iterator back on the node this call started from, so the caller's
          // MoveToNextSibling continues among its own siblings.
          iterator.MoveToParent();
        }
      }
      catch
      {
        return false; // Exit Condition for recursion
      }
      return true;
    }

    void ModelBuilder(IConnector conMaster, List<HotConnectDeviceTreeItem> deviceTreeItems)
    {
      // Item 0 becomes the master slave with address 0 and level 0; this needs a non-empty list
      // whose first item is the master's connector.
      deviceTreeItems[0].Slave = new HotConnectSlave(conMaster, 0, 0);

      int index = 1;
      // Addresses count up from 1001 in list order, one per child device; index and addr are
      // passed by ref so every recursion level shares them.
      ushort addr = 1001;
      bool inHcGroup = false;
      ModelBuilder(ref index, 1, deviceTreeItems, ref addr, ref inHcGroup);
    }

    /// <summary>
    /// Consumes items in order while their level matches, recurses one level deeper for deeper
    /// items and returns on shallower ones. With levels 1, 2, 2, 1 after the master, the first item
    /// is handled here, the next two by one recursive call that returns on the last item, which is
    /// then handled here again. Only child connectors get a slave and address; others just advance
    /// the index.
    /// </summary>
    void ModelBuilder(ref int index, uint level, List<HotConnectDeviceTreeItem> devtreeItems, ref ushort addr, ref bool inHcGroup)
    {
      while (index < devtreeItems.Count)
      {
        var item = devtreeItems[index];

        if (item.Level == level)
        {
          if (item.Connector.ConnectorRole == ConnectorRole.Child)
          {
            var slave = new HotConnectSlave(item.Connector, addr++, item.Level);
            item.Slave = slave;

            // Once a head is seen, inHcGroup stays true, so every later non-head child device at
            // any level is marked as a group member.
            if (slave.IsHead())
            {
              slave.HcGroupHead = true;
              inHcGroup = true;
            }
            else if (inHcGroup)
            {
              slave.HcGroupMember = true;
            }
          }
          index++;
        }
        else if (item.Level > level)
        {
          ModelBuilder(ref index, level + 1, devtreeItems, ref addr, ref inHcGroup);
        }
        else if (item.Level < level)
        {
          return; // Exit Condition for recursion
        }
      }
    }

    /// <summary>
    /// Walks only level-1 items, with the master as the first head. When a new head appears, the
    /// previous head gets AppendIndex = the new head's object index and Count = items since it;
    /// other items join the current head's HcGroupMembers. Example: A, head B, C, D gives the
    /// master members [A], Count 1 and AppendIndex = index of B; B gets members C and D.
    /// </summary>
    void ModelBuilderPost(List<HotConnectDeviceTreeItem> devTreeItems)
    {
      var head = devTreeItems[0];
      HotConnectDeviceTreeItem lastMember = null;

      int memberCount = 0;
      int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

      foreach (var item in devTreeItems)
      {
        if (item.Level == 1)
        {
          if (item.Slave.IsHead())
          {
            head.Slave.AppendIndex = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, item.DeviceObjectGuid).Index;
            head.Slave.Count = memberCount;
            head = item;
            memberCount = 0;
          }
          else
          {
            head.Slave.HcGroupMembers.Add(item.Slave);
          }
          // The counter is reset to 0 and then incremented for the head too, so a head's Count
          // includes itself: B above ends with Count 3.
          memberCount++;
          lastMember = item;
        }
      }

      // The last head has no following head; if its AppendIndex is still 0, it becomes one past
      // its last item's object index, for example 9 when D sits at index 8.
      if (head.Slave.AppendIndex == 0 && lastMember != null)
      {
        head.Slave.AppendIndex = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, lastMember.DeviceObjectGuid).Index + 1;
      }

      if (head.Slave.Count == 0)
      {
        head.Slave.Count = memberCount;
      }
    }

    //**************************************************

    private void Show(List<HotConnectDeviceTreeItem> devtreeItems)
    {
      // Index starts at 1 because item 0, the master, is the root node created below; selecting
      // that root fires AfterSelect, which fills the property fields for the master.
      int index = 1;

      // BeginUpdate and EndUpdate stop the tree from redrawing while its nodes are rebuilt.
      tvGroups.BeginUpdate();
      tvGroups.Nodes.Clear();

      var headNode = tvGroups.Nodes.Add("EtherCAT_Master");
      headNode.Tag = devtreeItems[0].Slave;
      tvGroups.SelectedNode = headNode;

      Show(ref index, 1, headNode, devtreeItems);

      // Expand the complete tree
      foreach (TreeNode node in tvGroups.Nodes)
      {
        node.Expand();
      }

      tvGroups.EndUpdate();
    }

    /// <summary>
    /// Walks the levels the same way as ModelBuilder. treenode holds the last node added at this
    /// level so deeper items attach beneath it, and anchor is where nodes of this level go.
    /// groupIndex is local, so group numbering restarts in each recursive call.
    /// </summary>
    private void Show(ref int index, uint level, TreeNode anchor, List<HotConnectDeviceTreeItem> devtreeItems)
    {
      TreeNode treenode = anchor;
      int groupIndex = 1;
      int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

      while (index < devtreeItems.Count)
      {
        var item = devtreeItems[index];

        if (item.Level == level)
        {
          if (item.Connector.ConnectorRole == ConnectorRole.Child)
          {
            treenode = new TreeNode();
            treenode.Name = treenode.Text = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, item.DeviceObjectGuid).Name;

            treenode.ImageIndex = treenode.SelectedImageIndex = 0;
            treenode.Tag = item.Slave;

            // With grouping on, each head opens a new top-level folder and becomes the anchor, so
            // the head and the following items of this level land under it until the next head,
            // e.g. "Group [ 1 ]: " plus the name parameter, or "<missing>" without one.
            if (item.Slave.HcGroupHead)
            {
              if (cbGrouping.Checked)
              {
                var name = "Group [ " + groupIndex++ + " ]: " + (item.Slave.ParName != null ? item.Slave.ParName.Value : "<missing>");
                var treenodeGroup = tvGroups.Nodes.Add(name);
                treenodeGroup.ImageIndex = treenodeGroup.SelectedImageIndex = 4;
                treenodeGroup.Tag = item.Slave;
                item.Slave.TnGroup = treenodeGroup;
                anchor = treenodeGroup;
              }

              // Image indices follow the designer's image list: 0 plain device, 1 group head, 2
              // group member, 4 group folder.
              treenode.ImageIndex = treenode.SelectedImageIndex = 1;
            }
            else if (item.Slave.HcGroupMember)
            {
              treenode.ImageIndex = treenode.SelectedImageIndex = 2;
            }

            anchor.Nodes.Add(treenode);
            if (cbShowNodeInfo.Checked)
            {
              treenode.Nodes.Add(item.GetInfo());
            }
          }
          else if (cbParendConnector.Checked)
          {
            treenode = new TreeNode();
            treenode.Name = treenode.Text = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, item.DeviceObjectGuid).Name;
            treenode.ImageIndex = treenode.SelectedImageIndex = 0;

            anchor.Nodes.Add(treenode);
            if (cbShowNodeInfo.Checked)
            {
              treenode.Nodes.Add(item.GetInfo());
            }
          }
          index++;
        }
        else if (item.Level > level)
        {
          Show(ref index, level + 1, treenode, devtreeItems);
        }
        else if (item.Level < level)
        {
          return; // Exit Condition for recursion
        }
      }
    }

    //**************************************************

    private void rbMode_CheckedChanged(object sender, EventArgs e)
    {
      // Each of the three radio buttons routes its CheckedChanged here; the value comes from
      // whichever button is checked at the time, 1, 2 or 3, and stays 0 when none is.
      ushort value = 0;

      if (_identModeUpdateInProgress)
      {
        return;
      }

      if (tvGroups.SelectedNode == null)
      {
        return;
      }

      var hcSlave = tvGroups.SelectedNode.Tag as HotConnectSlave;

      if (hcSlave == null || hcSlave.ParMode == null)
      {
        return;
      }

      _identModeUpdateInProgress = true;

      if (rbSSA.Checked)
      {
        value = 1;
      }
      else if (rbEDI.Checked)
      {
        value = 2;
      }
      else if (rbDW.Checked)
      {
        value = 3;
      }

      // Opens the selected device for modification, sets the parameter with this ID on each of its
      // connectors that has it, and commits with this page as editor so ObjectModified skips the
      // rebuild.
      var objMeta = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, hcSlave.DevObjGuid);
      var deviceObj = objMeta?.Object as IDeviceObject;

      if (deviceObj?.Connectors != null)
      {
        foreach (IConnector5 conMaster in deviceObj?.Connectors)
        {
          var paramMode = conMaster.HostParameterSet.GetParameter(1074855942L);
          if (paramMode != null)
          {
            // Stored as the string "1", "2" or "3", which is what the mode switch in
            // tvGroups_AfterSelect reads back.
            paramMode.Value = value.ToString();
          }
        }
      }
      APEnvironment.ObjectMgr.SetObject(objMeta, true, this);

      _identModeUpdateInProgress = false;
    }

    private void cbAutoOperational_CheckedChanged(object sender, EventArgs e)
    {
      if (_autoOperationaInProgress)
      {
        return;
      }

      if (tvGroups.SelectedNode == null)
      {
        return;
      }

      var hcSlave = tvGroups.SelectedNode.Tag as HotConnectSlave;

      if ((hcSlave == null) || (hcSlave.ParAutoop == null))
      {
        return;
      }
      _autoOperationaInProgress = true;

      var objMeta = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, hcSlave.DevObjGuid);
      var deviceObj = objMeta?.Object as IDeviceObject;

      if (deviceObj?.Connectors != null)
      {
        foreach (IConnector5 conMaster in deviceObj?.Connectors)
        {
          var paramAutoop = conMaster.HostParameterSet.GetParameter(2147520516L);
          if (paramAutoop != null)
          {
            // Written as "TRUE" or "FALSE", the same strings tvGroups_AfterSelect compares
            // against.
            paramAutoop.Value = cbAutoOperational.Checked ? "TRUE" : "FALSE";
          }
        }
      }
      APEnvironment.ObjectMgr.SetObject(objMeta, true, this);

      _autoOperationaInProgress = false;
    }

    private void btnRefresh_Click(object sender, EventArgs e)
    {
      // The label shows TimeSpan.Milliseconds, the millisecond part of the elapsed time from 0 to
      // 999, so a 1.25 s rebuild shows 250.
      var start = DateTime.Now;
      UpdateView();
      var stop = DateTime.Now;
      btnRefresh.Text = string.Format("Refresh [{0} ms]", (stop - start).Milliseconds);
    }

    private void tvGroups_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // Nodes without a slave, such as info nodes, shown parent connectors or the designer's
      // resource node, clear and disable every field.
      var hcSlave = e.Node.Tag as HotConnectSlave;

      if (hcSlave == null)
      {
        tbName.Text = string.Empty;
        ntbFixedAddress.Text = string.Empty;

        tbGroupName.Text = string.Empty;
        tbGroupName.Enabled = false;

        ntbIdentValue.Text = string.Empty;
        ntbIdentValue.Enabled = false;

        rbSSA.Checked = false;
        rbSSA.Enabled = false;

        rbEDI.Checked = false;
        rbEDI.Enabled = false;

        rbDW.Checked = false;
        rbDW.Enabled = false;

        ntbDataWord.Enabled = false;
        cbAutoOperational.Checked = false;
        cbAutoOperational.Enabled = false;

        btnNewGroup.Enabled = false;
        btnDetach.Enabled = false;
      }
      else
      {
        tbName.Text = hcSlave.Name;
        ntbFixedAddress.Text = hcSlave.FixedAddress.ToString();

        // All four guards are set before any field is written, so the change events raised below
        // do not write back into the device object.
        _identValueUpdateInProgress = true;
        _identModeUpdateInProgress = true;
        _groupNameUpdateInProgress = true;
        _autoOperationaInProgress = true;

        // Parameters are reloaded before they are read, so the fields show the device's current
        // values.
        hcSlave.Reload();
        if (hcSlave.IsHead())
        {
          if (hcSlave.ParName != null)
          {
            // The stored name is wrapped in single quotes by tbGroupName_TextChanged; they are
            // stripped for editing, so 'Line A' shows as Line A.
            tbGroupName.Text = hcSlave.ParName.Value.ToString().Replace("'", "");
          }
          else
          {
            tbGroupName.Text = string.Empty;
          }

          tbGroupName.Enabled = true;

          // ************** HC Group Config  *****************
          ntbIdentValue.Text = hcSlave.ParValue.Value.ToString();
          ntbIdentValue.Enabled = true;

          if (hcSlave.ParAutoop != null)
          {
            cbAutoOperational.Checked = hcSlave.ParAutoop.Value == "TRUE" ? true : false;
            cbAutoOperational.Enabled = true;
          }
          else
          {
            cbAutoOperational.Checked = false;
            cbAutoOperational.Enabled = true;
          }

          // Any other mode value leaves the radio buttons as they were for the previously selected
          // node.
          switch (hcSlave.ParMode.Value)
          {
            case "1":
              rbSSA.Checked = true;
              rbEDI.Checked = false;
              rbDW.Checked = false;
              break;
            case "2":
              rbSSA.Checked = false;
              rbEDI.Checked = true;
              rbDW.Checked = false;
              break;
            case "3":
              rbSSA.Checked = false;
              rbEDI.Checked = false;
              rbDW.Checked = true;
              break;
            default:
              break;
          }

          rbSSA.Enabled = true;
          rbEDI.Enabled = true;
          // The third mode button and the data word field are never enabled from this page.
          rbDW.Enabled = false;

        }
        else
        {
          tbGroupName.Text = string.Empty;
          tbGroupName.Enabled = false;

          ntbIdentValue.Text = string.Empty;
          ntbIdentValue.Enabled = false;

          cbAutoOperational.Checked = false;
          cbAutoOperational.Enabled = false;

          rbSSA.Checked = false;
          rbSSA.Enabled = false;

          rbEDI.Checked = false;
          rbEDI.Enabled = false;

          rbDW.Checked = false;
          rbDW.Enabled = false;


        }

        // Both buttons are left to the slave's own rules for whether a group may start or be
        // removed here.
        btnNewGroup.Enabled = hcSlave.NewGroupAllowed();
        btnDetach.Enabled = hcSlave.DetachAllowed();

        ntbDataWord.Enabled = false;

        _identValueUpdateInProgress = false;
        _identModeUpdateInProgress = false;
        _groupNameUpdateInProgress = false;
        _autoOperationaInProgress = false;
      }
    }

    private void btnNewGroup_Click(object sender, EventArgs e)
    {
      if (tvGroups.SelectedNode == null)
      {
        return;
      }

      var hcSlave = tvGroups.SelectedNode.Tag as HotConnectSlave;

      if (hcSlave == null)
      {
        return;
      }

      // After the group operation the whole view is rebuilt, which recalculates addresses, heads,
      // members and append indexes.
      HotConnectFunctions.AddHotConnectGroup(hcSlave.DevObjGuid, _editor);

      UpdateView();
    }
    private void btnDetach_Click(object sender, EventArgs e)
    {
      if (tvGroups.SelectedNode == null)
      {
        return;
      }

      var hcSlave = tvGroups.SelectedNode.Tag as HotConnectSlave;

      if (hcSlave == null)
      {
        return;
      }

      // Detaching is followed by the same full rebuild as creating a group.
      HotConnectFunctions.RemoveHotConnectGroup(hcSlave.DevObjGuid, _editor);

      UpdateView();
    }

    private void ntbIdentValue_TextChanged(object sender, EventArgs e)
    {
      ushort value = 0;
      if (_identValueUpdateInProgress)
      {
        return;
      }

      if (tvGroups.SelectedNode == null)
      {
        return;
      }

      var hcSlave = tvGroups.SelectedNode.Tag as HotConnectSlave;

      if ((hcSlave == null) || (hcSlave.ParValue == null))
      {
        return;
      }

      _identValueUpdateInProgress = true;

      // Only text that parses as a ushort (0 to 65535) is written; empty text or 70000 changes
      // nothing. Focus returns to the box after the commit.
      if (ushort.TryParse(ntbIdentValue.Text, out value))
      {
        var objMeta = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, hcSlave.DevObjGuid);
        var deviceObj = objMeta?.Object as IDeviceObject;

        if (deviceObj?.Connectors != null)
        {
          foreach (IConnector5 conMaster in deviceObj?.Connectors)
          {
            var paramIdentValue = conMaster.HostParameterSet.GetParameter(1074855938L);
            if (paramIdentValue != null)
            {
              paramIdentValue.Value = value.ToString();
            }
          }
        }
        APEnvironment.ObjectMgr.SetObject(objMeta, true, this);
        ntbIdentValue.Focus();
      }

      _identValueUpdateInProgress = false;
    }

    private void tbGroupName_TextChanged(object sender, EventArgs e)
    {
      if (_groupNameUpdateInProgress)
      {
        return;
      }

      if (tvGroups.SelectedNode == null)
      {
        return;
      }

      var hcSlave = tvGroups.SelectedNode.Tag as HotConnectSlave;

      if (hcSlave == null || hcSlave.ParName == null)
      {
        return;
      }

      _groupNameUpdateInProgress = true;

      // Every keystroke commits the name at once, wrapped in single quotes: Line A is stored as
      // 'Line A'.
      var objMeta = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, hcSlave.DevObjGuid);
      var deviceObj = objMeta?.Object as IDeviceObject;

      if (deviceObj?.Connectors != null)
      {
        foreach (IConnector5 conMaster in deviceObj?.Connectors)
        {
          var paramName = conMaster.HostParameterSet.GetParameter(2147520512L);
          if (paramName != null)
          {
            paramName.Value = "'" + tbGroupName.Text + "'";
          }
        }
      }
      APEnvironment.ObjectMgr.SetObject(objMeta, true, this);
      tbGroupName.Focus();

      if (hcSlave.TnGroup != null)
      {
        // The folder label switches to the form "Group: 'Line A'" until the next rebuild draws it
        // again as "Group [ n ]: ...".
        hcSlave.TnGroup.Text = "Group: '" + tbGroupName.Text + "'";
      }

      _groupNameUpdateInProgress = false;
    }

    //**************************************************

    private void tvGroups_ItemDrag(object sender, ItemDragEventArgs e)
    {
      var treeNode = e.Item as TreeNode;
      var hcSlave = treeNode?.Tag as HotConnectSlave;
      // Only a left-button drag of a device node whose slave could become a head starts a move;
      // group folders, image 4, carry the head's slave but cannot be dragged.
      if (hcSlave != null && hcSlave.IsHeadPossible() && treeNode.ImageIndex != 4 && e.Button == MouseButtons.Left)
      {
        DoDragDrop(e.Item, DragDropEffects.Move);
      }
    }

    private void tvGroups_DragEnter(object sender, DragEventArgs e)
    {
      // Accepts whatever the source allows on entry; DragOver then narrows the effect per node.
      e.Effect = e.AllowedEffect;
    }

    private void tvGroups_DragDrop(object sender, DragEventArgs e)
    {
      int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      var dragItem = ((TreeNode)e.Data.GetData(typeof(TreeNode))).Tag as HotConnectSlave;

      var pt = tvGroups.PointToClient(new Point(e.X, e.Y));
      var dropItem = tvGroups.GetNodeAt(pt).Tag as HotConnectSlave;
      Guid parentDevObjGuid;
      int appIndex = 0;

      // Dropping on the master or a head inserts under the master device at that slave's
      // AppendIndex, the object index of the next head. With heads at indexes 3 and 7, dropping on
      // the first head gives 7, placing the device at the end of the first group; dropping on the
      // master gives 3, among the ungrouped devices.
      if (dropItem != null && dropItem.IsMaster()) // head
      {
        parentDevObjGuid = m_devTreeItems[0].DeviceObjectGuid;
        appIndex = dropItem.AppendIndex;
      }
      else if (dropItem.IsHead()) // head
      {
        parentDevObjGuid = m_devTreeItems[0].DeviceObjectGuid;
        appIndex = dropItem.AppendIndex;
      }
      else // member
      {
        // Dropping on a member inserts under that member's connected parent device at the member's
        // own object index.
        parentDevObjGuid = HotConnectSlave.GetConnectedParentDev(dropItem.DevObjGuid).MetaObject.ObjectGuid;
        appIndex = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, dropItem.DevObjGuid).Index;
      }
      dragItem?.Move(_editor, parentDevObjGuid, appIndex);
    }

    private void tvGroups_DragLeave(object sender, EventArgs e)
    {
    }

    private void tvGroups_DragOver(object sender, DragEventArgs e)
    {
      // Move is offered over nodes whose slave could be a head or is the master, including group
      // folders, which carry their head's slave; any other node or empty space shows no drop.
      var pt = tvGroups.PointToClient(new Point(e.X, e.Y));
      var dropItem = tvGroups.GetNodeAt(pt);

      if (dropItem != null)
      {
        var hcSlave = dropItem.Tag as HotConnectSlave;

        if (hcSlave != null && hcSlave.IsHeadPossible())
        {
          e.Effect = DragDropEffects.Move;
        }
        else if (hcSlave != null && hcSlave.IsMaster())
        {
          e.Effect = DragDropEffects.Move;
        }
        else
        {
          e.Effect = DragDropEffects.None;
        }
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    //**************************************************

    private IContainer components;
    private TreeView tvGroups;
    private Button btnRefresh;
    private GroupBox gbGroupProperties;
    private Label lbMasterShiftTime;
    private NumTextBox ntbIdentValue;
    private Label label1;
    private RadioButton rbEDI;
    private Label label2;
    private RadioButton rbSSA;
    private RadioButton rbDW;
    private NumTextBox ntbFixedAddress;
    private Label label3;
    private NumTextBox ntbDataWord;
    private TextBox tbName;
    private ImageList imageList1;
    private Button btnNewGroup;
    private Button btnDetach;
    private CheckBox cbParendConnector;
    private CheckBox cbGrouping;
    private CheckBox cbShowNodeInfo;
    private CheckBox cbAutoOperational;
    private Label label4;
    private Label label5;
    private TextBox tbGroupName;
    private Panel pnGroupButtons;
    private Panel pnExperts;

    /// <summary>
    /// The components container owns imageList1, so disposing it also releases the image list.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls, loads layout and texts from the resources and wires the handlers. The
    /// image list order sets the indices Show uses; grouping starts checked; name and fixed address
    /// are read-only. cbParendConnector, cbShowNodeInfo and cbGrouping have no handlers and are
    /// read only by Show, so changing them takes effect on the next rebuild, such as a Refresh.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      var resources = new ComponentResourceManager(typeof(EtherCATTabPageHotConnect));
      tvGroups = new TreeView();
      imageList1 = new ImageList(components);
      btnRefresh = new Button();
      gbGroupProperties = new GroupBox();
      tbGroupName = new TextBox();
      label5 = new Label();
      label4 = new Label();
      cbAutoOperational = new CheckBox();
      tbName = new TextBox();
      ntbFixedAddress = new NumTextBox();
      label3 = new Label();
      ntbDataWord = new NumTextBox();
      rbDW = new RadioButton();
      rbEDI = new RadioButton();
      label2 = new Label();
      rbSSA = new RadioButton();
      ntbIdentValue = new NumTextBox();
      label1 = new Label();
      lbMasterShiftTime = new Label();
      btnNewGroup = new Button();
      btnDetach = new Button();
      cbParendConnector = new CheckBox();
      cbGrouping = new CheckBox();
      cbShowNodeInfo = new CheckBox();
      pnGroupButtons = new Panel();
      pnExperts = new Panel();
      gbGroupProperties.SuspendLayout();
      pnGroupButtons.SuspendLayout();
      pnExperts.SuspendLayout();
      SuspendLayout();
      //
      // tvGroups
      //
      resources.ApplyResources(tvGroups, "tvGroups");
      tvGroups.AllowDrop = true;
      tvGroups.HideSelection = false;
      tvGroups.ImageList = imageList1;
      tvGroups.Name = "tvGroups";
      tvGroups.Nodes.AddRange(new TreeNode[] { (TreeNode)resources.GetObject("tvGroups.Nodes") });
      tvGroups.ItemDrag += tvGroups_ItemDrag;
      tvGroups.AfterSelect += tvGroups_AfterSelect;
      tvGroups.DragDrop += tvGroups_DragDrop;
      tvGroups.DragEnter += tvGroups_DragEnter;
      tvGroups.DragOver += tvGroups_DragOver;
      tvGroups.DragLeave += tvGroups_DragLeave;
      //
      // imageList1
      //
      imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
      imageList1.TransparentColor = Color.Transparent;
      imageList1.Images.SetKeyName(0, "HCnone.ico");
      imageList1.Images.SetKeyName(1, "HCred.ico");
      imageList1.Images.SetKeyName(2, "HCgray.ico");
      imageList1.Images.SetKeyName(3, "HCgroup.ico");
      imageList1.Images.SetKeyName(4, "folderClosed.ico");
      //
      // btnRefresh
      //
      resources.ApplyResources(btnRefresh, "btnRefresh");
      btnRefresh.Name = "btnRefresh";
      btnRefresh.UseVisualStyleBackColor = true;
      btnRefresh.Click += btnRefresh_Click;
      //
      // gbGroupProperties
      //
      resources.ApplyResources(gbGroupProperties, "gbGroupProperties");
      gbGroupProperties.Controls.Add(tbGroupName);
      gbGroupProperties.Controls.Add(label5);
      gbGroupProperties.Controls.Add(label4);
      gbGroupProperties.Controls.Add(cbAutoOperational);
      gbGroupProperties.Controls.Add(tbName);
      gbGroupProperties.Controls.Add(ntbFixedAddress);
      gbGroupProperties.Controls.Add(label3);
      gbGroupProperties.Controls.Add(ntbDataWord);
      gbGroupProperties.Controls.Add(rbDW);
      gbGroupProperties.Controls.Add(rbEDI);
      gbGroupProperties.Controls.Add(label2);
      gbGroupProperties.Controls.Add(rbSSA);
      gbGroupProperties.Controls.Add(ntbIdentValue);
      gbGroupProperties.Controls.Add(label1);
      gbGroupProperties.Controls.Add(lbMasterShiftTime);
      gbGroupProperties.Name = "gbGroupProperties";
      gbGroupProperties.TabStop = false;
      //
      // tbGroupName
      //
      resources.ApplyResources(tbGroupName, "tbGroupName");
      tbGroupName.Name = "tbGroupName";
      tbGroupName.TextChanged += tbGroupName_TextChanged;
      //
      // label5
      //
      resources.ApplyResources(label5, "label5");
      label5.Name = "label5";
      //
      // label4
      //
      resources.ApplyResources(label4, "label4");
      label4.Name = "label4";
      //
      // cbAutoOperational
      //
      resources.ApplyResources(cbAutoOperational, "cbAutoOperational");
      cbAutoOperational.Name = "cbAutoOperational";
      cbAutoOperational.UseVisualStyleBackColor = true;
      cbAutoOperational.CheckedChanged += cbAutoOperational_CheckedChanged;
      //
      // tbName
      //
      resources.ApplyResources(tbName, "tbName");
      tbName.Name = "tbName";
      tbName.ReadOnly = true;
      //
      // ntbFixedAddress
      //
      resources.ApplyResources(ntbFixedAddress, "ntbFixedAddress");
      ntbFixedAddress.AllowSpace = false;
      ntbFixedAddress.Name = "ntbFixedAddress";
      ntbFixedAddress.ReadOnly = true;
      //
      // label3
      //
      resources.ApplyResources(label3, "label3");
      label3.Name = "label3";
      //
      // ntbDataWord
      //
      resources.ApplyResources(ntbDataWord, "ntbDataWord");
      ntbDataWord.AllowSpace = false;
      ntbDataWord.Name = "ntbDataWord";
      //
      // rbDW
      //
      resources.ApplyResources(rbDW, "rbDW");
      rbDW.Name = "rbDW";
      rbDW.TabStop = true;
      rbDW.UseVisualStyleBackColor = true;
      rbDW.CheckedChanged += rbMode_CheckedChanged;
      //
      // rbEDI
      //
      resources.ApplyResources(rbEDI, "rbEDI");
      rbEDI.Name = "rbEDI";
      rbEDI.TabStop = true;
      rbEDI.UseVisualStyleBackColor = true;
      rbEDI.CheckedChanged += rbMode_CheckedChanged;
      //
      // label2
      //
      resources.ApplyResources(label2, "label2");
      label2.Name = "label2";
      //
      // rbSSA
      //
      resources.ApplyResources(rbSSA, "rbSSA");
      rbSSA.Name = "rbSSA";
      rbSSA.TabStop = true;
      rbSSA.UseVisualStyleBackColor = true;
      rbSSA.CheckedChanged += rbMode_CheckedChanged;
      //
      // ntbIdentValue
      //
      resources.ApplyResources(ntbIdentValue, "ntbIdentValue");
      ntbIdentValue.AllowSpace = false;
      ntbIdentValue.Name = "ntbIdentValue";
      ntbIdentValue.TextChanged += ntbIdentValue_TextChanged;
      //
      // label1
      //
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";
      //
      // lbMasterShiftTime
      //
      resources.ApplyResources(lbMasterShiftTime, "lbMasterShiftTime");
      lbMasterShiftTime.Name = "lbMasterShiftTime";
      //
      // btnNewGroup
      //
      resources.ApplyResources(btnNewGroup, "btnNewGroup");
      btnNewGroup.Name = "btnNewGroup";
      btnNewGroup.UseVisualStyleBackColor = true;
      btnNewGroup.Click += btnNewGroup_Click;
      //
      // btnDetach
      //
      resources.ApplyResources(btnDetach, "btnDetach");
      btnDetach.Name = "btnDetach";
      btnDetach.UseVisualStyleBackColor = true;
      btnDetach.Click += btnDetach_Click;
      //
      // cbParendConnector
      //
      resources.ApplyResources(cbParendConnector, "cbParendConnector");
      cbParendConnector.Name = "cbParendConnector";
      cbParendConnector.UseVisualStyleBackColor = true;
      //
      // cbGrouping
      //
      resources.ApplyResources(cbGrouping, "cbGrouping");
      cbGrouping.Checked = true;
      cbGrouping.CheckState = CheckState.Checked;
      cbGrouping.Name = "cbGrouping";
      cbGrouping.UseVisualStyleBackColor = true;
      //
      // cbShowNodeInfo
      //
      resources.ApplyResources(cbShowNodeInfo, "cbShowNodeInfo");
      cbShowNodeInfo.Name = "cbShowNodeInfo";
      cbShowNodeInfo.UseVisualStyleBackColor = true;
      //
      // pnGroupButtons
      //
      resources.ApplyResources(pnGroupButtons, "pnGroupButtons");
      pnGroupButtons.Controls.Add(btnDetach);
      pnGroupButtons.Controls.Add(btnNewGroup);
      pnGroupButtons.Name = "pnGroupButtons";
      //
      // pnExperts
      //
      resources.ApplyResources(pnExperts, "pnExperts");
      pnExperts.Controls.Add(btnRefresh);
      pnExperts.Controls.Add(cbParendConnector);
      pnExperts.Controls.Add(cbShowNodeInfo);
      pnExperts.Controls.Add(cbGrouping);
      pnExperts.Name = "pnExperts";
      //
      // EtherCATTabPageHotConnect
      //
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(pnExperts);
      Controls.Add(pnGroupButtons);
      Controls.Add(gbGroupProperties);
      Controls.Add(tvGroups);
      Name = "EtherCATTabPageHotConnect";
      gbGroupProperties.ResumeLayout(false);
      gbGroupProperties.PerformLayout();
      pnGroupButtons.ResumeLayout(false);
      pnExperts.ResumeLayout(false);
      pnExperts.PerformLayout();
      ResumeLayout(false);
    }
  }
}
