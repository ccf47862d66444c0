/*
 * Shows two tree-table views: the left one lists devices found by a scan after filtering, and the
 * right one lists the devices read from the project below the root device. The right one is
 * visible only while the not-in-project check box is ticked. GetDevicesFromScan turns the flat
 * scan input set through ScannedDevices into the _allDevices hierarchy. ApplyFilter then copies
 * matching entries into _filteredDevices while comparing them with _ConfigDevices, and
 * RebuildDeviceTable fills both models. RefreshDeviceList wraps that rebuild, saving and restoring
 * expanded nodes, the top row and the selection, and ends with UpdateButtons, which decides which
 * copy, change and delete actions are enabled. The copy, change and delete handlers edit
 * _ConfigDevices in place and then call RefreshDeviceList, so both trees and all equality flags
 * are rebuilt from the lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using Utilities = PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;
using _3S.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
    public partial class ScanControl : UserControl
    {
        /// <summary>
        /// Creates the designer controls and hides the identify, nominate and upload buttons until
        /// a scanned device or a root-device driver reports support for them. Both models are
        /// created here and bound to their views before the first RefreshDeviceList, so every later
        /// refresh clears and refills these same two model instances.
        /// </summary>
        public ScanControl()
        {
            InitializeComponent();
            _btIdentify.Visible = false;
            _btNominate.Visible = false;
            _btUpload.Visible = false;
            // Panel2 holds the configured-devices tree. It is shown exactly when the differences
            // mode is on, the same rule that checkNotInProject_CheckedChanged applies later.
            _splitContainer.Panel2Collapsed = !checkNotInProject.Checked;
            _parametersTree.BeginUpdate();
            // Each DeviceScanModel is constructed with the view it serves. Only the left model
            // later gets extra columns for additional parameters, in ApplySubDeviceFilter; the
            // configured model keeps its initial columns.
            _model = new DeviceScanModel(_parametersTree);
            this._parametersTree.Model = _model;
            _configuredModel = new DeviceScanModel(_treeConfiguredDevices);
            _treeConfiguredDevices.Model = _configuredModel;
            // No factory, root device or device list is set yet, so this first refresh skips the
            // driver checks, adds no rows, and ends with UpdateButtons seeing no selection on
            // either side.
            RefreshDeviceList();
            _parametersTree.EndUpdate();
            // groupBox3 contains the configured tree and its action buttons. MouseMove over the
            // group box shows the tooltip of a disabled child button, which the tooltip component
            // does not display by itself for a disabled control.
            groupBox3.MouseMove += new MouseEventHandler(MouseMove);
        }

        /// <summary>
        /// If the parameter tree still has an in-place editor open on its focused node when the
        /// window handle is destroyed, that edit is ended first. Only then does the base class
        /// finish the handle cleanup.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if(_parametersTree != null && _parametersTree.FocusedNode != null)
            {
                // iCtx is filled by IsFocused, and the same value is passed to IsEditing and
                // EndEdit, so the check and the end of the edit refer to the same cell context.
                int iCtx;
                TreeTableViewNode focusNode = _parametersTree.FocusedNode;
                if(focusNode != null && focusNode.IsFocused(out iCtx) && focusNode.IsEditing(iCtx))
                    focusNode.EndEdit(iCtx, true);
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Forwards only to the parameter tree. The configured tree is forced to single selection
        /// in checkNotInProject_CheckedChanged and is not affected by this property.
        /// </summary>
        public bool MultiSelect
        {
            get { return _parametersTree.MultiSelect; }
            set { _parametersTree.MultiSelect = value; }
        }

        /// <summary>
        /// Auto-sizes every column of both trees, passing true to AdjustColumnWidth.
        /// RefreshDeviceList calls it after the models are refilled, so parameter columns added
        /// during filtering also get a width.
        /// </summary>
        public void AdjustColumnWidths(bool bAll)
        {
            for(int i = 0; i < _parametersTree.Columns.Count; ++i)
            {
                _parametersTree.AdjustColumnWidth(i, true);
            }
            for(int i = 0; i < _treeConfiguredDevices.Columns.Count; ++i)
            {
                _treeConfiguredDevices.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Walks a view subtree depth first and records the model node of every expanded view node,
        /// with children recorded before their parent. The walk descends only through expanded
        /// nodes, so an expanded node below a collapsed parent is not recorded.
        /// RestoreExpandedNodes later matches these entries by devIdent and DeviceName rather than
        /// by object identity, because the models are cleared and rebuilt with new node objects in
        /// between.
        /// </summary>
        internal void GetExpandedNodes(Utilities.LList<DeviceScanNode> alExpanded, TreeTableViewNode viewNode, TreeTableView tree)
        {
            if (viewNode.Expanded)
            {
                DeviceScanNode node = (DeviceScanNode)tree.GetModelNode(viewNode);
                if(node != null)
                {
                    if(node.HasChildren)
                    {
                        // Children come from the model and are mapped back to view nodes. A child
                        // that has no view node is skipped together with its whole subtree.
                        for (int i = 0; i < node.ChildCount; ++i)
                        {
                            DeviceScanNode subNode = node.GetChild(i) as DeviceScanNode;
                            if (subNode != null)
                            {
                                TreeTableViewNode subViewNode = tree.GetViewNode(subNode);
                                if (subViewNode != null)
                                    GetExpandedNodes(alExpanded, subViewNode, tree);
                            }
                        }
                    }
                    if (node != null)
                        alExpanded.Add(node);
                }
            }
        }

        /// <summary>
        /// Takes separate snapshots for the two trees, clearing each list first so it holds only
        /// the state from just before this refresh. This must run before the models are cleared,
        /// because it reads the view nodes that the clear removes.
        /// </summary>
        internal void StoreExpandedNodes()
        {
            _alExpanded1.Clear();
            foreach (TreeTableViewNode viewNode in _parametersTree.Nodes)
            {
                GetExpandedNodes(_alExpanded1, viewNode, _parametersTree);
            }

            _alExpanded2.Clear();
            foreach (TreeTableViewNode viewNode in _treeConfiguredDevices.Nodes)
            {
                GetExpandedNodes(_alExpanded2, viewNode, _treeConfiguredDevices);
            }
        }

        /// <summary>
        /// Searches the subtree rooted at viewNode for nodes whose devIdent and DeviceName equal
        /// those of nodeToExpand, and expands each one found. The search does not descend below a
        /// match, but because the return value is not propagated, other branches keep searching.
        /// Two devices with the same identification and name are therefore both expanded.
        /// </summary>
        internal void ExpandNodes(DeviceScanNode nodeToExpand, TreeTableViewNode viewNode, TreeTableView tree)
        {
            DeviceScanNode node = (DeviceScanNode)tree.GetModelNode(viewNode);
            if (node != null && 
                (nodeToExpand.ItemData.devIdent == node.ItemData.devIdent) && 
                (nodeToExpand.ItemData.DeviceName == node.ItemData.DeviceName))
            {
                viewNode.Expand();
                return;
            }
            else
            {
                if (node != null && node.HasChildren)
                {
                    for (int i = 0; i < node.ChildCount; ++i)
                    {
                        DeviceScanNode subNode = node.GetChild(i) as DeviceScanNode;
                        if (subNode != null)
                        {
                            TreeTableViewNode subViewNode = tree.GetViewNode(subNode);
                            if (subViewNode != null)
                                ExpandNodes(nodeToExpand, subViewNode, tree);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as ExpandNodes, but it matches on DeviceID and DeviceName, selects the first
        /// hit, and returns true so the caller can stop scanning further root nodes.
        /// </summary>
        internal bool SelectNodes(DeviceScanNode nodeToSelect, TreeTableViewNode viewNode, TreeTableView tree)
        {
            DeviceScanNode node = (DeviceScanNode)tree.GetModelNode(viewNode);
            if (node != null &&
                (nodeToSelect.ItemData.DeviceID == node.ItemData.DeviceID) &&
                (nodeToSelect.ItemData.DeviceName == node.ItemData.DeviceName))
            {
                viewNode.Selected = true;
                return true;
            }
            else
            {
                if (node != null && node.HasChildren)
                {
                    for (int i = 0; i < node.ChildCount; ++i)
                    {
                        DeviceScanNode subNode = node.GetChild(i) as DeviceScanNode;
                        if (subNode != null)
                        {
                            TreeTableViewNode subViewNode = tree.GetViewNode(subNode);
                            if (subViewNode != null && 
                                SelectNodes(nodeToSelect, subViewNode, tree))
                                    return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the first view node whose DeviceID and DeviceName match topNode and makes it the
        /// tree's top row. RefreshDeviceList uses this to bring back the scroll position it had
        /// before the rebuild.
        /// </summary>
        internal bool SelectTopNode(DeviceScanNode topNode, TreeTableViewNode viewNode, TreeTableView tree)
        {
            DeviceScanNode node = (DeviceScanNode)tree.GetModelNode(viewNode);
            if (node != null &&
                (topNode.ItemData.DeviceID == node.ItemData.DeviceID) &&
                (topNode.ItemData.DeviceName == node.ItemData.DeviceName))
            {
                tree.TopNode = viewNode;
                return true;
            }
            else
            {
                if (node != null && node.HasChildren)
                {
                    for (int i = 0; i < node.ChildCount; ++i)
                    {
                        DeviceScanNode subNode = node.GetChild(i) as DeviceScanNode;
                        if (subNode != null)
                        {
                            TreeTableViewNode subViewNode = tree.GetViewNode(subNode);
                            if (subViewNode != null && 
                                SelectTopNode(topNode, subViewNode, tree))
                                    return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For each tree that has a snapshot, collapses everything and re-expands every remembered
        /// node by searching from all root nodes, so the cost grows with the number of entries
        /// times the size of the tree. A tree with an empty snapshot is left exactly as rebuilt.
        /// </summary>
        internal void RestoreExpandedNodes()
        {
            if (_alExpanded1.Count > 0)
            {
                try
                {
                    _parametersTree.BeginUpdate();
                    // CollapseAll also discards the expansions that AddDeviceToTable and
                    // AddConfigDeviceToTable made to reveal differing devices; only the remembered
                    // nodes are opened again.
                    _parametersTree.CollapseAll();
                    foreach (DeviceScanNode expnode in _alExpanded1)
                    {
                        foreach (TreeTableViewNode viewNode in _parametersTree.Nodes)
                        {
                            ExpandNodes(expnode, viewNode, _parametersTree);
                        }
                    }
                }
                finally
                {
                    _parametersTree.EndUpdate();
                }
            }

            if (_alExpanded2.Count > 0)
            {
                try
                {
                    _treeConfiguredDevices.BeginUpdate();
                    _treeConfiguredDevices.CollapseAll();
                    foreach (DeviceScanNode expnode in _alExpanded2)
                    {
                        foreach (TreeTableViewNode viewNode in _treeConfiguredDevices.Nodes)
                        {
                            ExpandNodes(expnode, viewNode, _treeConfiguredDevices);
                        }
                    }
                }
                finally
                {
                    _treeConfiguredDevices.EndUpdate();
                }
            }
        }
        /// <summary>
        /// Runs only when the scan produced devices. It aligns the chosen description of each
        /// multi-description device with the configured device at the same position. The scan tree
        /// is rebuilt with bSelect true only if that changed something and the factory implements
        /// IDeviceScannerTree2. Any exception from the rebuild is caught and ignored here, and the
        /// trees are not refreshed.
        /// </summary>
        public void CheckForMultipleDevices()
        {
            if (_allDevices.Count > 0)
            {
                if (CheckForMultipleDevices(_allDevices, _ConfigDevices))
                {
                    if (_factory is IDeviceScannerTree2)
                    {
                        try
                        {
                            GetDevicesFromScan(true);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs srcList and configList strictly by position: the n-th scanned device is compared
        /// with the n-th configured one, and scanned devices beyond the end of configList are
        /// skipped. For a device with more than one candidate description, a candidate whose device
        /// name and identification match the configured device, and which is not already selected,
        /// becomes the selection. Type, ID and name are then taken from the configured device. If
        /// several candidates match, the last one wins.
        /// </summary>
        private bool CheckForMultipleDevices(Utilities.LList<ScannedDevice> srcList, Utilities.LList<ScannedDevice> configList)
        {
            ScannedDevice compareDevice = null;
            int index = 0;
            bool bModified = false;
            foreach (ScannedDevice device in srcList)
            {
                if (configList != null && configList.Count > index)
                {
                    compareDevice = configList[index];
                    index++;
                    if (device.subDevices.Count > 0)
                    {
                        // Sub-devices are compared first, using the same positional pairing on the
                        // children. Their result is OR-ed in, so a change anywhere below this
                        // device is reported to the caller.
                        bModified |= CheckForMultipleDevices(device.subDevices, compareDevice.subDevices);
                    }
                    if (device.MultiDevDesc.DeviceDescriptions.Count > 1)
                    {
                        for (int i = 0; i < device.MultiDevDesc.DeviceDescriptions.Count; i++)
                        {
                            IDeviceDescription infoDev = device.MultiDevDesc.DeviceDescriptions[i];
                            if ((compareDevice.DeviceType == infoDev.DeviceInfo.Name) &&
                                 (compareDevice.devIdent != null) &&
                                 (compareDevice.devIdent.Equals(infoDev.DeviceIdentification)) &&
                                 (device.MultiDevDesc.SelectedIndex != i))
                            {
                                device.MultiDevDesc.SelectedIndex = i;
                                device.DeviceType = compareDevice.DeviceType;
                                device.DeviceID = compareDevice.DeviceID;
                                device.DeviceName = compareDevice.DeviceName;
                                // A selection change counts as a modification only when the device
                                // has an origin device. The new description object is written back
                                // to that origin; a device without origin still changes its
                                // selection but reports no modification.
                                if (device.OriginDevices != null)
                                {
                                    device.OriginDevices.devsdesc = device.devsdesc;
                                    bModified = true;
                                }
                            }
                        }
                    }
                }
            }
            return bModified;
        }

        /// <summary>
        /// Returns null for a null view node and for a model node that is not a DeviceScanNode, so
        /// callers only need a null check.
        /// </summary>
        internal DeviceScanNode GetNode(TreeTableViewNode node)
        {
            if (node != null)
                return _parametersTree.GetModelNode(node) as DeviceScanNode;
            return null;
        }

        /// <summary>
        /// Rebuilds both trees from the current lists while keeping what the user sees. The top row
        /// and the selection are captured as model nodes before the models are cleared and are
        /// looked up again in the new trees by DeviceID and DeviceName. The control is disabled
        /// during the rebuild and re-enabled in the finally block even if filtering throws. Button
        /// visibility only ever grows here (|=), so a button once shown stays visible for the rest
        /// of the control's life.
        /// </summary>
        public void RefreshDeviceList()
        {
            this.Enabled = false;
            // These are nodes of the old model. They are used only for their ItemData when
            // matching against the rebuilt tree, never as nodes of the new model.
            DeviceScanNode topNode = GetNode(_parametersTree.TopNode);
            Utilities.LList<DeviceScanNode> selNodes = new Utilities.LList<DeviceScanNode>();
            foreach (TreeTableViewNode node in _parametersTree.SelectedNodes)
            {
                DeviceScanNode dNode = GetNode(node);
                if (dNode != null)
                    selNodes.Add(dNode);
            }
            try
            {
                // Must come before ClearRootNodes below, which removes the view nodes that the
                // snapshot walks.
                StoreExpandedNodes();
                if (_rootdevice != null)
                {
                    // The root device's driver and the driver of each of its connectors are OR-ed
                    // together, so support by any one of them sets the flag. The flags are fields
                    // that are never reset, so support found in an earlier refresh persists.
                    IDriverInfo3 driverRoot = (IDriverInfo3)((IDeviceObject2)_rootdevice).DriverInfo;
                    _bRootdeviceIdentifyAvailable |= driverRoot.DeviceIdentifySupported;
                    _bRootdeviceNominateAvailable |= driverRoot.DeviceNominateSupported;
                    _bRootdeviceUploadDescriptionAvailable |= driverRoot.DeviceUploadDescriptionSupported;

                    foreach (IConnector con in _rootdevice.Connectors)
                    {
                        driverRoot = (IDriverInfo3)((IConnector2)con).DriverInfo;
                        _bRootdeviceIdentifyAvailable |= driverRoot.DeviceIdentifySupported;
                        _bRootdeviceNominateAvailable |= driverRoot.DeviceNominateSupported;
                        _bRootdeviceUploadDescriptionAvailable |= driverRoot.DeviceUploadDescriptionSupported;
                    }
                }
                _btIdentify.Visible |= _bRootdeviceIdentifyAvailable;
                _btNominate.Visible |= _bRootdeviceNominateAvailable;
                _btUpload.Visible |= _bRootdeviceUploadDescriptionAvailable;
                // Both models lose all rows. ApplyFilter then recomputes _filteredDevices and the
                // equality flags from _allDevices and _ConfigDevices, and appends rows to both
                // models through RebuildDeviceTable.
                _model.ClearRootNodes();
                _configuredModel.ClearRootNodes();
                ApplyFilter();
                AdjustColumnWidths(true);
                // _bConfigEqual starts true and is cleared as soon as any visited device, at any
                // depth, is not marked equal; it drives the Copy All button in UpdateButtons. The
                // configured list is checked only in differences mode, so outside that mode extra
                // configured devices do not make the configuration unequal.
                _bConfigEqual = true;
                CheckConfigEquality(_filteredDevices);
                if (ShowDifferencesActive)
                    CheckConfigEquality(_ConfigDevices);
            }
            finally
            {
                RestoreExpandedNodes();
                this.Enabled = true;
            }
            // This runs after the finally block, so the top row and the selection are searched in
            // the tree as RestoreExpandedNodes left it.
            if (topNode != null)
            {
                foreach (TreeTableViewNode viewNode in _parametersTree.Nodes)
                {
                    if(SelectTopNode(topNode, viewNode, _parametersTree))
                        break;
                }
            }
            // If nothing was selected before the refresh, the three device action buttons are
            // disabled. Otherwise each remembered node is reselected, taking the first matching
            // view node found from the roots.
            if (selNodes != null && selNodes.Count > 0)
            {
                foreach (DeviceScanNode node in selNodes)
                {
                    foreach (TreeTableViewNode viewNode in _parametersTree.Nodes)
                    {
                        if(SelectNodes(node, viewNode, _parametersTree))
                            break;
                    }
                }
            }
            else
            {
                _btIdentify.Enabled = false;
                _btNominate.Enabled = false;
                _btUpload.Enabled = false;
            }

            // Runs last, after the selection is restored and _bConfigEqual is recomputed, so the
            // button states reflect the rebuilt trees.
            UpdateButtons();
        }

        /// <summary>
        /// Depth first over the device tree. It clears _bConfigEqual when any device at any depth
        /// has bDeviceIsEqual false and never sets it back to true, which is why RefreshDeviceList
        /// resets it before the first call.
        /// </summary>
        private void CheckConfigEquality(Utilities.LList<ScannedDevice> devices)
        {
            foreach (ScannedDevice device in devices)
            {
                CheckConfigEquality(device.subDevices);
                if (!device.bDeviceIsEqual)
                    _bConfigEqual = false;
            }
        }

        /// <summary>
        /// Fills the left model from _filteredDevices and the right model from _ConfigDevices. The
        /// name list is shared across the whole left tree, so scanned names are made unique
        /// tree-wide rather than per level. The first-difference flag is reset before the right
        /// tree, so each tree scrolls to its own first differing device.
        /// </summary>
        private void RebuildDeviceTable()
        {
            bool firstDiff = true;
            Utilities.LList<string> namelist = new Utilities.LList<string>();
            AddDeviceToTable(_filteredDevices, namelist, null, ref firstDiff);
            firstDiff = true;
            AddConfigDeviceToTable(_ConfigDevices, null, ref firstDiff);
        }

        /// <summary>
        /// Adds devices depth first, renaming each one with CreateUniqueDeviceName against the
        /// names already added. A device marked as an error is renamed, but its name is not
        /// registered, so later devices may reuse it. For a non-root device that is not equal to
        /// the configuration, its parent is expanded, and the first such device in the tree is
        /// scrolled into view. Root-level differences neither scroll nor expand anything.
        /// </summary>
        private void AddDeviceToTable(Utilities.LList<ScannedDevice> devices, Utilities.LList<string> liNames, DeviceScanNode parentnode, ref bool bFirstDifference)
        {
            foreach (ScannedDevice device in devices)
            {
                CreateUniqueDeviceName(device, liNames);
                if (!device.bDeviceError)
                    liNames.Add(device.DeviceName);
                DeviceScanNode node = null;
                // Exceptions are caught and ignored. If AddRootNode or AddChild itself threw, node
                // stays null and the device's subtree is skipped. If only locating, scrolling or
                // expanding the view node failed, the children are still added.
                try
                {
                    if (parentnode == null)
                        node = _model.AddRootNode(device);
                    else
                    {
                        node = _model.AddChild(device, parentnode);
                        if (!(device.bDeviceIsEqual))
                        {
                            if (bFirstDifference)
                            {
                                _parametersTree.GetViewNode(node).EnsureVisible(0);
                                bFirstDifference = false;
                            }
                            _parametersTree.GetViewNode(parentnode).Expand();
                        }

                    }
                }
                catch
                {
                }
                if (node != null && device.subDevices.Count > 0)
                    AddDeviceToTable(device.subDevices, liNames, node, ref bFirstDifference);
            }
        }

        /// <summary>
        /// Same walk for the configured tree, but without renaming: configured devices keep the
        /// names they have in the project, and no name list is built.
        /// </summary>
        private void AddConfigDeviceToTable(Utilities.LList<ScannedDevice> devices, DeviceScanNode parentnode, ref bool bFirstDiff)
        {
            foreach (ScannedDevice device in devices)
            {
                DeviceScanNode node = null;
                try
                {
                    if (parentnode == null)
                        node = _configuredModel.AddRootNode(device);
                    else
                    {
                        node = _configuredModel.AddChild(device, parentnode);
                        if (!(device.bDeviceIsEqual))
                        {
                            if (bFirstDiff)
                            {
                                _treeConfiguredDevices.GetViewNode(node).EnsureVisible(0);
                                bFirstDiff = false;
                            }
                            _treeConfiguredDevices.GetViewNode(parentnode).Expand();
                        }
                    }
                }
                catch
                {
                }
                if (node != null && device.subDevices.Count > 0)
                    AddConfigDeviceToTable(device.subDevices, node, ref bFirstDiff);
            }
        }

        /// <summary>
        /// Handles clicks on the extra controls supplied by the factory. Controls are identified by
        /// Text, not by reference. The click refreshes the list only if some top-level scanned
        /// device lists a control with the sender's text and the panel also holds one with that
        /// text. The refresh runs once for each such panel control.
        /// </summary>
        private void control_MouseClick(object sender, MouseEventArgs e)
        {
            bool bFound = false;
            if (sender is Control)
            {
                foreach (ScannedDevice devs in _allDevices)
                {
                    if (devs.AdditionalControls != null)
                    {
                        foreach (Control control in devs.AdditionalControls)
                        {
                            if (control.Text == ((Control)sender).Text)
                                bFound = true;
                        }
                    }
                }
                if (bFound)
                {
                    foreach (Control control in this.tableLayoutAdditionalControls.Controls)
                    {
                        if (control.Text == ((Control)sender).Text)
                            this.RefreshDeviceList();
                    }
                }
            }
        }

        /// <summary>
        /// True while the not-in-project box is ticked, that is, while the configured tree is shown
        /// and compared with the scan.
        /// </summary>
        internal bool ShowDifferencesActive
        {
            get { return checkNotInProject.Checked; }
        }

        internal bool DeleteDevices
        {
            get { return checkDeleteDevices.Checked; }
        }

        internal bool DeleteDevicesEnabled
        {
            get { return checkDeleteDevices.Enabled; }
        }

        internal CheckBox CheckNotInProject
        {
            get { return checkNotInProject; }
        }

        /// <summary>
        /// Result of the last RefreshDeviceList: true when every device visited by
        /// CheckConfigEquality was marked equal.
        /// </summary>
        internal bool ConfigIsEqual
        {
            get { return _bConfigEqual; }
        }

        /// <summary>
        /// Turning differences mode on shows the configured tree, sets the filter flag, switches
        /// the parameter tree to single selection, and disables and clears the delete-devices
        /// option. Turning it off enables multi-select and the option again. A full refresh
        /// follows, so equality is recomputed under the new filter flag.
        /// </summary>
        private void checkNotInProject_CheckedChanged(object sender, EventArgs e)
        {
            _splitContainer.Panel2Collapsed = !checkNotInProject.Checked;
            SetFilterNotInProject(checkNotInProject.Checked);
            _treeConfiguredDevices.MultiSelect = false;
            _parametersTree.MultiSelect = !checkNotInProject.Checked;
            checkDeleteDevices.Enabled = !checkNotInProject.Checked;
            if (checkNotInProject.Checked)
                checkDeleteDevices.Checked = false;
            RefreshDeviceList();


        }

        /// <summary>
        /// Validates an edit before it is accepted. Column 1 must yield an int and every other
        /// column a string; otherwise e.Cancel is set. Then each additional parameter bound to the
        /// edited column is passed to its factory's CheckInput, and a true result also cancels the
        /// edit. This check runs even after a type rejection, and any exception in it is caught and
        /// ignored.
        /// </summary>
        private void _parametersTree_AfterEdit(object sender, TreeTableViewEditEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                if (!(e.Value is int))
                {
                    e.Cancel = true;
                }
            }
            else if(!(e.Value is string))
            {
                e.Cancel = true;
            }
            try
            {
                DeviceScanNode devnode = (DeviceScanNode)_parametersTree.GetModelNode(e.Node);
                if (devnode.ItemData.AdditionalParams != null)
                {
                    foreach (DeviceScanAdditionalParameters parameter in devnode.ItemData.AdditionalParams)
                    {
                        if (parameter.nColumnIndex == e.ColumnIndex)
                        {
                            if (parameter.factory != null && parameter.factory.CheckInput(parameter, e.Value as string))
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the model node of the first selected row of the parameter tree, or null when
        /// nothing is selected or the node is not a DeviceScanNode. With multi-select on, the other
        /// selected rows are ignored by every caller of this method.
        /// </summary>
        private DeviceScanNode GetSelectedNode()
        {
            DeviceScanNode selNode = null;
            if (_parametersTree.SelectedNodes.Count == 0)
                return null;
            try
            {
                TreeTableViewNode viewNode = _parametersTree.SelectedNodes[0];
                selNode = (DeviceScanNode)_parametersTree.GetModelNode(viewNode);
            }
            catch
            {
                return null;
            }
            return selNode;
        }

        /// <summary>
        /// Same as GetSelectedNode, but for the configured tree. The copy, change and delete
        /// handlers act on this first selected configured row.
        /// </summary>
        private DeviceScanNode GetConfigSelectedNode()
        {
            DeviceScanNode selNode = null;
            if (_treeConfiguredDevices.SelectedNodes.Count == 0)
                return null;
            try
            {
                TreeTableViewNode viewNode = _treeConfiguredDevices.SelectedNodes[0];
                selNode = (DeviceScanNode)_treeConfiguredDevices.GetModelNode(viewNode);
            }
            catch
            {
                return null;
            }
            return selNode;
        }

        /// <summary>
        /// Copies the whole parameter tree into new ScannedDevice objects and marks which ones
        /// should be inserted. Every root entry is returned; the selection only affects the
        /// bShouldInserted flags. With no selection at all, bInsertAll keeps every node's copied
        /// flag unchanged.
        /// </summary>
        private Utilities.LList<ScannedDevice> GetSelectedNodes()
        {
            bool bInsertAll = false;
            if (_parametersTree.SelectedNodes.Count == 0)
                bInsertAll = true;
            Utilities.LList<ScannedDevice> selDevices = new Utilities.LList<ScannedDevice>();
            foreach (TreeTableViewNode node in _parametersTree.Nodes)
            {
                ScannedDevice sNode = FillSelectionList(node, bInsertAll);
                if (sNode != null)
                {
                    selDevices.Add(sNode);
                }
            }
            return selDevices;
        }

        /// <summary>
        /// Returns detached copies of only the selected rows as a flat list, in the order
        /// SelectedNodes yields them, without the hierarchy that GetSelectedNodes builds.
        /// </summary>
        internal Utilities.LList<ScannedDevice> GetSelectedDevices()
        {
            Utilities.LList<ScannedDevice> selDevices = new Utilities.LList<ScannedDevice>();
            foreach (TreeTableViewNode node in _parametersTree.SelectedNodes)
            {
                DeviceScanNode dnode = (DeviceScanNode)_parametersTree.GetModelNode(node);
                ScannedDevice newDevice = new ScannedDevice();
                dnode.ItemData.CopyTo(newDevice);
                selDevices.Add(newDevice);
            }
            return selDevices;
        }

        /// <summary>
        /// Copies one view node and, recursively, its view children. A node loses its insert flag
        /// when it is not selected and its parent passed false down. A child coming back marked for
        /// insertion marks this node too, so the ancestors of a selection are included. Example,
        /// assuming every copied flag starts true, with root R, child A and grandchild B and only A
        /// selected: R is set false; A keeps true and passes true down, so B stays true. B then
        /// marks A, and A marks R, so all three are inserted.
        /// </summary>
        private ScannedDevice FillSelectionList(TreeTableViewNode node, bool bInsertAll)
        {
            DeviceScanNode dnode = (DeviceScanNode)_parametersTree.GetModelNode(node);
            ScannedDevice newDevice = new ScannedDevice();
            dnode.ItemData.CopyTo(newDevice);
            if (!node.Selected && !bInsertAll)
                newDevice.bShouldInserted = false;

            // bChildSelected records whether any child came back marked for insertion, not whether
            // a child row is selected in the view.
            bool bChildSelected = false;

            bool bInsertAvail = newDevice.bShouldInserted;
            foreach (TreeTableViewNode subnode in node.Nodes)
            {
                ScannedDevice sNode = FillSelectionList(subnode, bInsertAvail);
                if (sNode != null)
                {
                    newDevice.subDevices.Add(sNode);
                    if (sNode.bShouldInserted)
                    {
                        newDevice.bShouldInserted = true;
                        bChildSelected = true;
                    }
                }
            }
            // A selected node whose children all came back unmarked marks all of its direct
            // children for insertion.
            if(!bChildSelected && node.Selected)
            {
                foreach (ScannedDevice subnode in newDevice.subDevices)
                {
                    subnode.bShouldInserted = true;
                }
            }
            return newDevice;
        }

        /// <summary>
        /// Sends the selected device's additional parameters to the factory, or an empty list when
        /// nothing is selected, and sets the identify toggle to the state stored on the device.
        /// Each action button is enabled if the device supports the action or the root driver does.
        /// Selecting a scanned device disables and unticks the delete-devices option; clearing the
        /// selection enables it again.
        /// </summary>
        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
        {
            DeviceScanNode selNode = GetSelectedNode();

            if (selNode != null)
            {
                if (_factory != null)
                    _factory.DeviceSelectChanged(selNode.ItemData.AdditionalParams);

                _btIdentify.Checked = selNode.ItemData.bIdentifyActive;
                if (selNode.ItemData.bIdentifyAvailable)
                    _btIdentify.Enabled = true;
                else
                    _btIdentify.Enabled = false;
                if (selNode.ItemData.bNominateAvailable)
                    _btNominate.Enabled = true;
                else
                    _btNominate.Enabled = false;
                if (selNode.ItemData.bUploadDescriptionAvailable)
                    _btUpload.Enabled = true;
                else
                    _btUpload.Enabled = false;

                // Support by the root device or its connectors enables the buttons for any
                // selected row, whatever the device's own flags say.
                _btIdentify.Enabled |= _bRootdeviceIdentifyAvailable;
                _btNominate.Enabled |= _bRootdeviceNominateAvailable;
                _btUpload.Enabled |= _bRootdeviceUploadDescriptionAvailable;

                checkDeleteDevices.Enabled = false;
                checkDeleteDevices.Checked = false;
            }
            else
            {
                _btIdentify.Enabled = false;
                _btIdentify.Checked = false;
                _btNominate.Enabled = false;
                _btUpload.Enabled = false;
                if (_factory != null)
                    _factory.DeviceSelectChanged(new List<DeviceScanAdditionalParameters>());
                checkDeleteDevices.Enabled = true;
            }
            UpdateButtons();
        }

        /// <summary>
        /// _btIdentify is a CheckBox used as a toggle. Its Checked state after the click is stored
        /// on the device and passed to IdentifyNominateDevice as the on/off value. The factory can
        /// veto the call by returning false; the stored flag has already changed by then, but
        /// nothing is sent. The button is disabled while this runs and re-enabled in finally,
        /// whatever the device supports.
        /// </summary>
        private void _btIdentify_Click(object sender, EventArgs e)
        {
            _btIdentify.Enabled = false;
            try
            {
                bool bStart = true;

                DeviceScanNode selNode = GetSelectedNode();
                if (selNode != null)
                {
                    selNode.ItemData.bIdentifyActive = _btIdentify.Checked;
                    if (_factory != null)
                        bStart = _factory.IdentifyButtonClicked(selNode.ItemData.AdditionalParams, selNode.ItemData.devsdesc);
                    if (bStart)
                    {
                        // ScanDeviceFromTarget.Instance is a single shared object, and the current
                        // factory is assigned to it right before each identify, nominate and
                        // upload call.
                        ScanDeviceFromTarget.Instance.Factory = _factory;
                        ScanDeviceFromTarget.Instance.IdentifyNominateDevice(true, _rootdevice, selNode.ItemData, _btIdentify.Checked, _iModuleType);
                    }
                }
                else
                    _btIdentify.Checked = false;
            }
            finally
            {
                _btIdentify.Enabled = true;
            }
        }

        /// <summary>
        /// Unlike identify, nominate refreshes the whole list afterwards, even when the factory
        /// vetoed the call. The button's final enabled state depends only on whether a row is
        /// selected after that refresh.
        /// </summary>
        private void _btNominate_Click(object sender, EventArgs e)
        {
            _btNominate.Enabled = false;
            try
            {
                DeviceScanNode selNode = GetSelectedNode();

                if (selNode != null)
                {
                    bool bStart = true;
                    if (_factory != null)
                        bStart = _factory.NominateButtonClicked(selNode.ItemData.AdditionalParams, selNode.ItemData.devsdesc);

                    if (bStart)
                    {
                        ScanDeviceFromTarget.Instance.Factory = _factory;
                        ScanDeviceFromTarget.Instance.IdentifyNominateDevice(false, _rootdevice, selNode.ItemData, false, _iModuleType);
                    }
                    // The refresh rebuilds both trees, so the node held in selNode is no longer
                    // part of the displayed model after this call.
                    RefreshDeviceList();
                }
            }
            finally
            {
                _btNominate.Enabled = GetSelectedNode() != null ? true : false;
            }
        }

        /// <summary>
        /// Uploads the selected device's description through ScanDeviceFromTarget and only then
        /// informs the factory, which is the reverse of the order used by identify and nominate.
        /// The list is refreshed afterwards. With no selection the method returns early, and
        /// finally still re-enables the button.
        /// </summary>
        private void _btUpload_Click(object sender, EventArgs e)
        {
            _btUpload.Enabled = false;
            try
            {
                ScanDeviceFromTarget.Instance.Factory = _factory;
                DeviceScanNode selNode = GetSelectedNode();
                if (selNode == null)
                    return;
                ScanDeviceFromTarget.Instance.UploadDeviceDescription(_rootdevice, selNode.ItemData);
                if (_factory != null)
                {
                    _factory.UploadButtonClicked(selNode.ItemData.AdditionalParams, selNode.ItemData.devsdesc);
                }
                RefreshDeviceList();
            }
            finally
            {
                _btUpload.Enabled = true;
            }
        }

        /// <summary>
        /// Copies each device of srcList that passes the vendor, product and type filter into
        /// destList as a new ScannedDevice linked back through OriginDevices, recursing into
        /// sub-devices. It sets bDeviceIsEqual on both the copy and its configured counterpart. By
        /// default the counterpart is the configured device at the same index. A factory that
        /// implements IScannerBusPositionIndependent with BusPositionIndependent set instead
        /// chooses it by project GUID. The method also adds factory controls to the button panel
        /// and adds grid columns for visible additional parameters.
        /// </summary>
        private void ApplySubDeviceFilter(Utilities.LList<ScannedDevice> destList, Utilities.LList<ScannedDevice> srcList, Utilities.LList<ScannedDevice> configList, bool bIsSubDevice=false)
        {
            // bForceAsNotEqual skips the positional equality checks after the position-independent
            // path has run; only an unmatched sub-device clears it. bAddedDevice, once set by an
            // unmatched device, stays set for the rest of this list and blocks the positional
            // equal marking in the general branch.
            bool bForceAsNotEqual = false;
            bool bAddedDevice = false;            

            ScannedDevice compareDevice = null;
            int index = 0;
            foreach (ScannedDevice device in srcList)
            {
                // Example of positional pairing: with three scanned and two configured devices,
                // the pairs are (0,0), (1,1) and (2, none).
                if (configList != null && configList.Count > index)
                {
                    compareDevice = configList[index];
                    index++;
                }
                else
                {
                    compareDevice = null;
                }

                // Position-independent matching. The device starts as not equal. Every configured
                // device with a non-empty guidConfig is collected once into dictConfigEquals. A
                // configured device becomes equal when any scanned device in srcList already
                // carries its GUID, or when it shares an origin with the current device through
                // DeviceEquals.
                if (_factory != null && _factory is IScannerBusPositionIndependent)
                {
                    var posIndependent = _factory as IScannerBusPositionIndependent;
                    if (posIndependent.BusPositionIndependent)
                    {
                        device.bDeviceIsEqual = false;
                        bForceAsNotEqual = true;
                        Utilities.LDictionary<Guid, ScannedDevice> dictConfigEquals = new Utilities.LDictionary<Guid, ScannedDevice>();

                        if (configList != null)
                        {
                            foreach (ScannedDevice configuredDevice in configList)
                            {
                                // Configured entries whose guidConfig is Guid.Empty or already
                                // collected are not added to dictConfigEquals, so they are not
                                // offered to FindMatchingDevice.
                                if (configuredDevice.guidConfig != Guid.Empty && !dictConfigEquals.ContainsKey(configuredDevice.guidConfig))
                                {
                                    foreach(var scandevice in srcList)
                                    {
                                        if(scandevice.guidConfig == configuredDevice.guidConfig)
                                        {
                                            configuredDevice.bDeviceIsEqual = true;
                                        }
                                    }
                                    dictConfigEquals.Add(configuredDevice.guidConfig, configuredDevice);
                                }
                                if (DeviceEquals(configuredDevice, device))
                                {
                                    configuredDevice.bDeviceIsEqual = true;
                                    device.bDeviceIsEqual = true;
                                    configuredDevice.bShowDifferencesActive = _filter.NotInProject;
                                }
                            }
                        }
                        // All collected GUIDs are passed to FindMatchingDevice together with the
                        // root object's project handle. A returned Guid.Empty sends the device
                        // into the unmatched branch below.
                        Guid[] IDs = new Guid[dictConfigEquals.Count];
                        dictConfigEquals.Keys.CopyTo(IDs, 0);
                        int handle = ((Core.Objects.IObject)_rootdevice).MetaObject.ProjectHandle;

                        ScannerDeviceItem dev = device.ToScannerItem();

                        Guid conId = posIndependent.FindMatchingDevice(dev, handle, IDs);
                        // With a match, compareDevice becomes the configured device with that GUID
                        // (the last one if several share it), and the GUID is stored on the
                        // scanned device. If the GUID was among the collected ones, both sides
                        // become equal and a non-error device takes over the project name.
                        if(conId != Guid.Empty)
                        {
                            foreach (ScannedDevice configuredDevice in configList)
                            {
                                if(conId == configuredDevice.guidConfig)
                                {
                                    compareDevice = configuredDevice;
                                }
                            }
                            device.guidConfig = conId;
                            if (dictConfigEquals.ContainsKey(conId))
                            {
                                device.bDeviceIsEqual = true;
                                dictConfigEquals[conId].bDeviceIsEqual = true;
                                if (!device.bDeviceError)
                                {
                                    device.DeviceName = dictConfigEquals[conId].DeviceName;
                                }
                            }
                            // Each additional parameter gets an info entry recording whether its
                            // scanned value equals the value of the matched project object, as
                            // reported by GetParameterEquality.
                            if (device.AdditionalParams != null)
                            {
                                foreach (DeviceScanAdditionalParameters paramScan in device.AdditionalParams)
                                {
                                    var addParamInfo = new DeviceScanAdditionalInfo();
                                    addParamInfo.bValueEqualToConfig = posIndependent.GetParameterEquality(paramScan, handle, conId);
                                    device.AdditionalInfo[paramScan] = addParamInfo;
                                }
                            }
                        }
                        else
                        {
                            // No match: the device counts as newly added. For a sub-device,
                            // bForceAsNotEqual is cleared, so the positional checks below still
                            // run for it; at top level it stays forced.
                            bAddedDevice = true;
                            if(bIsSubDevice)
                            {
                                bForceAsNotEqual = false;
                            }
                        }
                    }
                }

                // A negative VendorId or DeviceId and an empty DeviceType each switch that
                // criterion off. A device that fails the filter is dropped together with its whole
                // subtree, and neither its controls nor its parameter columns are added.
                ScannedDevice newdevice = new ScannedDevice();
                if (_filter.VendorId < 0 || (_filter.VendorId == device.uiVendorId))
                {
                    if (_filter.DeviceId < 0 || (_filter.DeviceId == device.uiProductID))
                    {
                        if (_filter.DeviceType == string.Empty || (device.DeviceType.Equals(_filter.DeviceType)))
                        {
                            // OriginDevices links the copy back to its source in srcList;
                            // DeviceEquals, CheckDeviceInConfig and CreateUniqueDeviceName follow
                            // this chain.
                            newdevice.OriginDevices = device;
                            device.CopyTo(newdevice);
                            // Children are filtered against the children of the paired configured
                            // device, so positional pairing continues level by level. Without a
                            // counterpart, every child is filtered against no configured list.
                            if (device.subDevices.Count > 0)
                            {
                                if (compareDevice != null)
                                    ApplySubDeviceFilter(newdevice.subDevices, device.subDevices, compareDevice.subDevices, true);
                                else
                                    ApplySubDeviceFilter(newdevice.subDevices, device.subDevices, null, true);
                            }
                            if (compareDevice != null)
                            {
                                compareDevice.bShowDifferencesActive = _filter.NotInProject;
                            }
                            // Both sides carry the current not-in-project flag, so the model can
                            // tell whether differences are being shown for them.
                            newdevice.bShowDifferencesActive = _filter.NotInProject;
                            if (!bForceAsNotEqual)
                            {
                                // Differences mode with a counterpart that has the same numeric
                                // type, type name and identification: the copy is always added.
                                // When a factory is set, differing slot numbers make the copy
                                // unequal. On a match, the configured device becomes equal, the
                                // copy takes the project name, and slot number and module type are
                                // copied onto the configured device. FilterData is not consulted
                                // in this branch.
                                if (_filter.NotInProject && compareDevice != null && 
                                    compareDevice.iDeviceType == device.iDeviceType &&
                                    compareDevice.DeviceType == device.DeviceType &&
                                    compareDevice.devIdent != null && device.devIdent != null &&
                                    compareDevice.devIdent.Equals(device.devIdent))
                                {
                                    bool sameSlotNbr = true;
                                    if(_factory != null || _factory is IScannerBusPositionIndependent)
                                    {
                                        if (compareDevice.iSlotnumber != newdevice.iSlotnumber)
                                        {
                                            sameSlotNbr = false;
                                        }
                                    }
                                    if (sameSlotNbr)
                                    {
                                        compareDevice.bDeviceIsEqual = true;
                                        newdevice.DeviceName = compareDevice.DeviceName;
                                        compareDevice.iSlotnumber = newdevice.iSlotnumber;
                                        compareDevice.uiModuleType = newdevice.uiModuleType;
                                    }
                                    newdevice.bDeviceIsEqual = sameSlotNbr;
                                    destList.Add(newdevice);
                                }
                                else
                                {
                                    // Otherwise the factory can drop the device by returning false
                                    // from FilterData. A kept device is equal only when its
                                    // counterpart has the same type and identification and no
                                    // unmatched device was met earlier in this list. On a mismatch
                                    // the counterpart is marked unequal too.
                                    bool bNoDevice = false;
                                    if (_factory != null && !_factory.FilterData(newdevice.AdditionalParams))
                                    {
                                        bNoDevice = true;
                                    }
                                    if (!bNoDevice)
                                    {
                                        if (compareDevice != null &&
                                            compareDevice.iDeviceType == device.iDeviceType &&
                                            compareDevice.DeviceType == device.DeviceType &&
                                            compareDevice.devIdent != null && device.devIdent != null &&
                                            compareDevice.devIdent.Equals(device.devIdent) && !bAddedDevice)
                                        {
                                            newdevice.bDeviceIsEqual = true;
                                            newdevice.DeviceName = compareDevice.DeviceName;
                                        }
                                        else
                                        {
                                            newdevice.bDeviceIsEqual = false;
                                            if (compareDevice != null)
                                                compareDevice.bDeviceIsEqual = false;
                                        }
                                        destList.Add(newdevice);
                                    }
                                }
                            }
                            else
                            {
                                // Under bForceAsNotEqual, equality was already decided above; here
                                // only the factory filter decides whether the copy is added.
                                bool bNoDevice = false;
                                if (_factory != null && !_factory.FilterData(newdevice.AdditionalParams))
                                {
                                    bNoDevice = true;
                                }
                                if (!bNoDevice)
                                {
                                    destList.Add(newdevice);
                                }
                            }
                            //Inserting Controls into Panel
                            if (newdevice.AdditionalControls != null)
                            {
                                // Factory controls are appended to tableLayoutAdditionalControls
                                // in a new auto-size column each. A control whose Text matches one
                                // already in the panel is skipped, so a control shared by several
                                // devices is added once. db accumulates a width estimate used to
                                // widen the parent form's scroll area.
                                this.SuspendLayout();
                                Panel panel = this.tableLayoutPanel1;
                                int x = panel.Location.X;
                                int db = panel.Location.X;

                                foreach (Control control in newdevice.AdditionalControls)
                                {
                                    // db grows for every control of the device, including the
                                    // skipped duplicates, so the estimate covers all of this
                                    // device's controls.
                                    db = db + control.Width + 10;
                                    bool bFound = false;
                                    foreach (Control actcontrol in this.tableLayoutAdditionalControls.Controls)
                                    {
                                        if (actcontrol.Text == control.Text)
                                            bFound = true;
                                    }
                                    if (!bFound)
                                    {
                                        control.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
                                        control.Location = new System.Drawing.Point(x, panel.Height - 24 + (24- control.Height) / 2 - 3);
                                        x = x + control.Width + 10;
                                        control.MouseClick += new MouseEventHandler(control_MouseClick);
                                        // ColumnCount is raised before Controls.Add, so the column
                                        // at index ColumnCount-1 exists when the control is placed
                                        // into it.
                                        this.tableLayoutAdditionalControls.ColumnCount = this.tableLayoutAdditionalControls.ColumnCount + 1;
                                        this.tableLayoutAdditionalControls.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                                        this.tableLayoutAdditionalControls.Controls.Add(control, this.tableLayoutAdditionalControls.ColumnCount-1, 0);
                                        APEnvironment.DpiAdapter.AdaptControl(control);
                                        control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                                    }
                                }
                                if (_btIdentify.Visible)
                                    db = db + _btIdentify.Width + 10;
                                if (_btNominate.Visible)
                                    db = db + _btNominate.Width + 10;
                                if (_btUpload.Visible)
                                    db = db + _btUpload.Width + 10;
                                if (checkNotInProject.Visible)
                                    db = db + checkNotInProject.Width + 10;
                                // Example: with panel X at 0, two controls 80 and 60 wide and only
                                // the identify button visible at 75 wide, db = 90 + 70 + 85 + 30 =
                                // 275. If the parent Form's AutoScrollMinSize width is below 275,
                                // it is raised to 275; it is never reduced here.
                                db = db + 30;
                                if(this.Parent is Form)
                                {
                                    if(db > ((Form)this.Parent).AutoScrollMinSize.Width)
                                    {
                                        ((Form)this.Parent).AutoScrollMinSize = new System.Drawing.Size(db, ((Form)this.Parent).AutoScrollMinSize.Height);
                                    }
                                }
                                this.ResumeLayout();
                            }       
                            // Each visible additional parameter is bound to a left-tree column by
                            // name. An existing column with that name is reused; otherwise one is
                            // added with a plain label renderer and the parameter's editor, or a
                            // text box editor when the parameter has none. nColumnIndex stores the
                            // column, and AfterEdit uses it to find the parameter behind an edited
                            // cell. Unnamed parameters are renamed Unknown and so share one
                            // column.
                            if (newdevice.AdditionalParams != null)
                            {
                                foreach (DeviceScanAdditionalParameters param in newdevice.AdditionalParams)
                                {
                                    if (!param.bHidden)
                                    {
                                        bool bFound = false;
                                        // Add Additional Columns
                                        if (string.IsNullOrEmpty(param.stColumnName))
                                            param.stColumnName = "Unknown";
                                        for (int k = 0; k < _model.ColumnCount; k++)
                                        {
                                            if (_model.GetColumnName(k) == param.stColumnName)
                                            {
                                                bFound = true;
                                                param.nColumnIndex = k;
                                            }
                                        }

                                        // After adding, the column index is found again by name;
                                        // if several columns carry that name, the last one wins,
                                        // as in the search above.
                                        if (!bFound)
                                        {
                                            ITreeTableViewRenderer pRenderer = MyLabelTreeTableViewRenderer.NormalString;
                                            ITreeTableViewEditor pEditor = param.editor as ITreeTableViewEditor;
                                            if (pEditor == null)
                                                pEditor = TextBoxTreeTableViewEditor.TextBox;
                                            _model.AddColumn(param.stColumnName, param.alignment, pRenderer, pEditor, true);
                                            for (int k = 0; k < _model.ColumnCount; k++)
                                            {
                                                if (_model.GetColumnName(k) == param.stColumnName)
                                                    param.nColumnIndex = k;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recomputes _filteredDevices from scratch and appends rows to both models. With an empty
        /// scan list the filter step is skipped and only the configured tree gets rows. The models
        /// are not cleared here, so they must be empty beforehand, as RefreshDeviceList ensures.
        /// </summary>
        public void ApplyFilter()
        {
            _filteredDevices.Clear();
            if (_allDevices.Count > 0)
            {
                ApplySubDeviceFilter(_filteredDevices, _allDevices, _ConfigDevices);
            }
            RebuildDeviceTable();
        }

        /// <summary>
        /// A fresh DeviceFilter also replaces the not-in-project flag, which stays at its default
        /// until SetFilterNotInProject runs again. Nothing is refreshed here.
        /// </summary>
        public void ResetFilter()
        {
            _filter = new DeviceFilter();
        }
        /// <summary>
        /// The filter setters only store values; the trees change only after ApplyFilter or
        /// RefreshDeviceList runs.
        /// </summary>
        public void SetFilterDeviceType(string deviceType)
        {
            _filter.DeviceType = deviceType;
        }
        public void SetFiterVendorId(int vendorId)
        {
            _filter.VendorId = vendorId;
        }
        public void SetFilterDeviceId(int deviceId)
        {
            _filter.DeviceId = deviceId;
        }
        public void SetFilterNotInProject(bool set)
        {
            _filter.NotInProject = set;
        }

        /// <summary>
        /// Inserts a copy of the selected scanned device just before the selected configured
        /// device, in whichever list holds it. With nothing selected on the right, the copy goes to
        /// the start of the top level instead. The copy is flagged bIsCopied, every configured
        /// equality flag is cleared, and the refresh recomputes equality.
        /// </summary>
        private void _btCopyBefore_Click(object sender, EventArgs e)
        {
            DeviceScanNode leftNode = GetSelectedNode();
            DeviceScanNode rightNode = GetConfigSelectedNode();
            if (leftNode != null && rightNode != null)
            {
                ScannedDevice newDevice = new ScannedDevice();
                leftNode.ItemData.CopyTo(newDevice);
                newDevice.bIsCopied = true;
                ChangeConfigDevice(_ConfigDevices, rightNode.ItemData, newDevice, ConfigChange.ADDBEFORE);
                ResetEquality(_ConfigDevices);
                RefreshDeviceList();
            }
            if (leftNode != null && rightNode == null)
            {
                ScannedDevice newDevice = new ScannedDevice();
                leftNode.ItemData.CopyTo(newDevice);
                newDevice.bIsCopied = true;
                ChangeConfigDevice(_ConfigDevices, null, newDevice, ConfigChange.ADDATBEGIN);
                ResetEquality(_ConfigDevices);
                RefreshDeviceList();
            }

        }

        /// <summary>
        /// Places a copy of the selected scanned device according to connector compatibility,
        /// following the same rules UpdateButtons used to enable this button. With nothing selected
        /// on the right, the copy is appended at the end of the top level, and in that case
        /// bIsCopied is not set.
        /// </summary>
        private void _btCopyAfter_Click(object sender, EventArgs e)
        {
            DeviceScanNode leftNode = this.GetSelectedNode();
            DeviceScanNode rightNode = this.GetConfigSelectedNode();
            if (leftNode != null && rightNode != null)
            {
                ScannedDevice newDevice = new ScannedDevice();
                leftNode.ItemData.CopyTo(newDevice);
                newDevice.bIsCopied = true;
                // First choice: if both devices plug into the same kind of parent (Child role),
                // the copy becomes the next sibling of the configured device.
                if (CheckInsert(leftNode.ItemData, rightNode.ItemData, ConnectorRole.Child))
                    ChangeConfigDevice(_ConfigDevices, rightNode.ItemData, newDevice, ConfigChange.ADDAFTER);
                else
                {
                    // Otherwise, if the configured device has children, the copy goes after the
                    // last child when it can be that child's sibling, or is appended under the
                    // configured device when it fits below it. Without children, it is placed
                    // under the device, or under the device's parent as the last option. If none
                    // of these fit, nothing is inserted, but equality is still reset and the list
                    // refreshed.
                    int count = rightNode.ItemData.subDevices.Count;
                    if (count > 0)
                    {
                        ScannedDevice SubRightItem = rightNode.ItemData.subDevices[count - 1];
                        if (CheckInsert(leftNode.ItemData, SubRightItem, ConnectorRole.Child))
                            ChangeConfigDevice(_ConfigDevices, SubRightItem, newDevice, ConfigChange.ADDAFTER);
                        else if (CheckInsert(leftNode.ItemData, rightNode.ItemData, ConnectorRole.Parent))
                            ChangeConfigDevice(_ConfigDevices, rightNode.ItemData, newDevice, ConfigChange.ADDUNDER);
                    }
                    else if (CheckInsert(leftNode.ItemData, rightNode.ItemData, ConnectorRole.Parent))
                        ChangeConfigDevice(_ConfigDevices, rightNode.ItemData, newDevice, ConfigChange.ADDUNDER);
                    else
                    {
                        // Parent is the model parent of the selected configured node; a top-level
                        // device has none, and then nothing is inserted.
                        DeviceScanNode parentDeviceNode = rightNode.Parent as DeviceScanNode;
                        if (parentDeviceNode != null && CheckInsert(leftNode.ItemData, parentDeviceNode.ItemData, ConnectorRole.Parent))
                            ChangeConfigDevice(_ConfigDevices, parentDeviceNode.ItemData, newDevice, ConfigChange.ADDUNDER);
                    }
                }
                ResetEquality(_ConfigDevices);
                RefreshDeviceList();
            }
            if (leftNode != null && rightNode == null)
            {
                ScannedDevice newDevice = new ScannedDevice();
                leftNode.ItemData.CopyTo(newDevice);
                ChangeConfigDevice(_ConfigDevices, null, newDevice, ConfigChange.ADDATEND);
                ResetEquality(_ConfigDevices);
                RefreshDeviceList();
            }
        }

        /// <summary>
        /// Overwrites the selected configured device in place with the scanned device's data
        /// through CopyTo. Equality is reset and the list refreshed even when one of the two
        /// selections is missing.
        /// </summary>
        private void _btChangeTo_Click(object sender, EventArgs e)
        {
            DeviceScanNode leftNode = this.GetSelectedNode();
            DeviceScanNode rightNode = this.GetConfigSelectedNode();
            if (leftNode != null && rightNode != null)
            {
                leftNode.ItemData.CopyTo(rightNode.ItemData);
            }
            ResetEquality(_ConfigDevices);
            RefreshDeviceList();
        }

        /// <summary>
        /// Replaces the whole configured list with copies of the filtered scan tree, each marked
        /// unequal. Only the top level is sorted with ScanComparer before the refresh.
        /// </summary>
        private void _btCopyAll_Click(object sender, EventArgs e)
        {
            _ConfigDevices.Clear();
            CopyConfig(_filteredDevices, _ConfigDevices);
            _ConfigDevices.Sort(new ScanComparer());
            RefreshDeviceList();
        }

        /// <summary>
        /// Recursive: each device is copied with CopyTo, marked unequal and appended, then its own
        /// children are copied into the new device's subDevices list.
        /// </summary>
        private void CopyConfig(Utilities.LList<ScannedDevice> srcList, Utilities.LList<ScannedDevice> destList)
        {
            foreach (ScannedDevice device in srcList)
            {
                ScannedDevice newDev = new ScannedDevice();
                device.CopyTo(newDev);
                newDev.bDeviceIsEqual = false;
                destList.Add(newDev);
                CopyConfig(device.subDevices, newDev.subDevices);
            }
        }

        private enum Columns
        {
            StationName = 0,
            DeviceType
        }

        /// <summary>
        /// REMOVE, ADDAFTER, ADDBEFORE and ADDUNDER first locate deviceToChange in the tree;
        /// ADDATBEGIN and ADDATEND act directly on the list passed in.
        /// </summary>
        private enum ConfigChange
        {
            REMOVE = 1,
            ADDAFTER,
            ADDBEFORE,
            ADDUNDER,
            ADDATBEGIN,
            ADDATEND
        }
        /// <summary>
        /// Searches the list depth first, children before each device itself, for the device that
        /// Equals deviceToChange, and applies the action in the list holding it. Every list visited
        /// then gets iIndex renumbered 0..n-1 in list order. Example: in [A, B, C], ADDBEFORE B
        /// with N gives [A, N, B, C], indexed 0, 1, 2, 3.
        /// </summary>
        private void ChangeConfigDevice(Utilities.LList<ScannedDevice> devices, ScannedDevice deviceToChange, ScannedDevice newDevice, ConfigChange action)
        {
            if ((action != ConfigChange.ADDATBEGIN) && (action != ConfigChange.ADDATEND))
            {
                foreach (ScannedDevice device in devices)
                {
                    // The recursion runs before the test on the device itself, so a match deeper
                    // in the tree is handled while the outer loop keeps going.
                    ChangeConfigDevice(device.subDevices, deviceToChange, newDevice, action);
                    if (device.Equals(deviceToChange))
                    {
                        switch (action)
                        {
                            case ConfigChange.REMOVE:
                                devices.Remove(deviceToChange);
                                break;
                            case ConfigChange.ADDAFTER:
                                devices.Insert(devices.IndexOf(deviceToChange) + 1, newDevice);
                                break;
                            case ConfigChange.ADDBEFORE:
                                int iIdx = devices.IndexOf(deviceToChange);
                                devices.Insert(iIdx, newDevice);
                                break;
                            case ConfigChange.ADDUNDER:
                                deviceToChange.subDevices.Add(newDevice);
                                break;
                        }
                        // Leaving the loop right after the action is required, because Remove and
                        // Insert have just changed the list this foreach is iterating.
                        break;
                    }
                }
            }
            // These two actions skip the search, so deviceToChange may be null for them, as the
            // copy handlers pass it.
            if (action == ConfigChange.ADDATBEGIN)
                devices.Insert(0, newDevice);
            if (action == ConfigChange.ADDATEND)
                devices.Add(newDevice);

            int count = 0;
            foreach (ScannedDevice device in devices)
            {
                device.iIndex = count++;
            }
        }

        /// <summary>
        /// Clears bDeviceIsEqual on every device at every depth. The next refresh then decides
        /// equality afresh instead of keeping flags from before an edit.
        /// </summary>
        private void ResetEquality(Utilities.LList<ScannedDevice> devices)
        {
            foreach (ScannedDevice dev in devices)
            {
                ResetEquality(dev.subDevices);
                dev.bDeviceIsEqual = false;
            }
        }

        /// <summary>
        /// Removes the selected configured device, with its sub-devices, from whichever list holds
        /// it, then resets equality and refreshes.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {
            DeviceScanNode node = GetConfigSelectedNode();
            if(node != null)
            {
                ChangeConfigDevice(_ConfigDevices, node.ItemData, null, ConfigChange.REMOVE);
                ResetEquality(_ConfigDevices);
                RefreshDeviceList();
            }
        }

        /// <summary>
        /// Recomputes the buttons and passes the configured tree's selection to the view model.
        /// </summary>
        private void _treeConfiguredDevices_SelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
            ViewModel.UpdateSelectedConfiguredNodes(_treeConfiguredDevices);
        }

        /// <summary>
        /// Both devices need a device identification and a description; if either is missing,
        /// insertion is reported as impossible.
        /// </summary>
        private bool CheckInsert(ScannedDevice leftDevice, ScannedDevice rightDevice, ConnectorRole conrole)
        {

            if (leftDevice != null && rightDevice != null)
            {
                if (leftDevice.devIdent != null && rightDevice.devIdent != null)
                {
                    if (leftDevice.devsdesc != null && rightDevice.devsdesc != null)
                    {
                        return CheckInsert(leftDevice.devsdesc, rightDevice.devsdesc, conrole);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when some child-role connector of the left description meets some connector of the
        /// right description that has the requested role. Interfaces match when they are equal,
        /// when one side lists the other's main interface among its IConnector7 additional
        /// interfaces, or when both list a shared one. With Parent, the left device can sit below
        /// the right one; with Child, both plug into the same kind of parent.
        /// </summary>
        private bool CheckInsert(IDeviceDescription leftDeviceDesc, IDeviceDescription rightDeviceDesc, ConnectorRole conrole)
        {
            if (leftDeviceDesc != null && rightDeviceDesc != null)
            {
                foreach (IConnector conLeft in leftDeviceDesc.Connectors)
                {
                    if (conLeft.ConnectorRole == ConnectorRole.Child)
                    {
                        foreach (IConnector conRight in rightDeviceDesc.Connectors)
                        {
                            if (conLeft.Interface == conRight.Interface && conRight.ConnectorRole == conrole)
                            {
                                return true;
                            }
                            // Example: a left child connector with interface X and a right parent
                            // connector whose additional interfaces contain X give true for
                            // conrole Parent, even though the main interfaces differ.
                            if (conRight is IConnector7 || conLeft is IConnector7)
                            {
                                if (conRight is IConnector7 && (conRight as IConnector7).AdditionalInterfaces.Contains(conLeft.Interface) && conRight.ConnectorRole == conrole)
                                {
                                    return true;
                                }

                                if (conLeft is IConnector7)
                                foreach (string intfLeft in (conLeft as IConnector7).AdditionalInterfaces)
                                {
                                    if (intfLeft == conRight.Interface || (conRight is IConnector7 && (conRight as IConnector7).AdditionalInterfaces.Contains(intfLeft)))
                                    {
                                        if (conRight.ConnectorRole == conrole)
                                        {
                                            return true;
                                        }
                                    }
                                }

                            }

                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Enables the configured-tree actions from the current selections on both sides. Delete
        /// needs only a configured selection, and Copy All is enabled whenever the last refresh
        /// found differences. Change To needs a selection on both sides plus a type, ID or
        /// empty-slot condition. Copy Before and Copy After follow CheckInsert, with fallbacks
        /// through the parent devices.
        /// </summary>
        private void UpdateButtons()
        {
            bool bExistsREchredter = false;
            bool bExistsRechterSelekted = false;
            bool bCopyPossible = false;
            bool bChangePossible = false;
            bool bCopyBefore = false;
            bool bCopyAfter = false;
            bool bEmptySlot = false;

            // bExistsREchredter is set when the configured tree has a selection, and
            // bExistsRechterSelekted when the parameter tree has one.
            if (_treeConfiguredDevices.SelectedNodes != null)
            {
                if (_treeConfiguredDevices.SelectedNodes.Count > 0)
                    bExistsREchredter = true;
            }
            if (_parametersTree.SelectedNodes != null)
            {
                if (_parametersTree.SelectedNodes.Count > 0)
                {
                    bExistsRechterSelekted = true;
                }
            }

            DeviceScanNode leftNode = GetSelectedNode();
            DeviceScanNode rightNode = GetConfigSelectedNode();
            if (leftNode != null && rightNode != null)
            {
                ScannedDevice leftDevice = leftNode.ItemData;
                ScannedDevice rightDevice = rightNode.ItemData;

                // Same type name while the configured device is not yet equal allows Change To.
                if (rightDevice.DeviceType == leftDevice.DeviceType && !rightDevice.bDeviceIsEqual)
                    bCopyPossible = true;

                // Same DeviceID but a different name also allows Change To, and so does any
                // alternative description of the scanned device whose Id equals the configured
                // DeviceID.
                if (leftDevice.DeviceName != rightDevice.DeviceName && leftDevice.DeviceID == rightDevice.DeviceID)
                    bChangePossible = true;

                if (leftDevice.DeviceName != rightDevice.DeviceName && leftDevice.MultiDevDesc.DeviceDescriptions.Count > 1)
                {
                    foreach (IDeviceDescription descr in leftDevice.MultiDevDesc.DeviceDescriptions)
                    {
                        if (descr.DeviceIdentification.Id == rightDevice.DeviceID)
                            bChangePossible = true;
                    }
                }

                // Sibling compatibility enables both copy buttons. Otherwise only Copy After can
                // be enabled, when the scanned device fits below the configured one, which matches
                // the ADDUNDER path in _btCopyAfter_Click.
                bCopyBefore = CheckInsert(leftDevice, rightDevice, ConnectorRole.Child);
                if (bCopyBefore)
                    bCopyAfter = true;
                else
                    bCopyAfter = CheckInsert(leftDevice, rightDevice, ConnectorRole.Parent);
                // If neither works and the scanned device has a parent, there are two cases. With
                // a configured parent too, fitting below that parent enables both buttons, and the
                // scanned parent fitting there enables Copy After. With the configured device at
                // top level, Copy After depends on the scanned parent being a sibling of the
                // configured device.
                if (!bCopyBefore && !bCopyAfter)
                {
                    //Search for possibility to insert at same level
                    DeviceScanNode leftParent = leftNode.Parent as DeviceScanNode;
                    DeviceScanNode rightParent = rightNode.Parent as DeviceScanNode;
                    if (leftParent != null)
                    {
                        ScannedDevice leftParentDevice = leftParent.ItemData;
                        if (rightParent != null)
                        {
                            ScannedDevice rightParentDevice = rightParent.ItemData;
                            bCopyBefore = CheckInsert(leftDevice, rightParentDevice, ConnectorRole.Parent);
                            if (bCopyBefore)
                                bCopyAfter = true;
                            else
                                bCopyAfter = CheckInsert(leftParentDevice, rightParentDevice, ConnectorRole.Parent);
                        }
                        else
                        {
                            bCopyAfter = CheckInsert(leftParentDevice, rightDevice, ConnectorRole.Child);
                        }
                    }
                }
                // An identification Type of 0 marks an empty slot on either side; it allows Change
                // To regardless of the type and ID checks.
                if (rightDevice.devIdent != null && leftDevice.devIdent != null)
                    bEmptySlot = rightDevice.devIdent.Type == 0 || leftDevice.devIdent.Type == 0;
            }
            // With no configured selection but a root device, both copy buttons follow whether the
            // scanned device fits directly under the root device's description without simulation.
            // This matches the top-level inserts ADDATBEGIN and ADDATEND.
            if (leftNode != null && rightNode == null && RootDevice != null)
            {
                ScannedDevice leftDevice = leftNode.ItemData;
                IDeviceDescription rootDevDesc = APEnvironment.DeviceRepository.GetDevice((RootDevice as IDeviceObject5).DeviceIdentificationNoSimulation);
                bCopyBefore = bCopyAfter = CheckInsert(leftDevice.devsdesc, rootDevDesc, ConnectorRole.Parent);
            }
            // When both are possible but the scanned device is already in the configuration, found
            // by project GUID or by shared origin, both buttons are disabled again.
            if (bCopyAfter && bCopyBefore)
            {
                if (CheckDeviceInConfig(_ConfigDevices, leftNode.ItemData))
                {
                    bCopyAfter = false;
                    bCopyBefore = false;
                }
            }

            // Update States of Buttons with Application of Logical-Operation on Booleans
            _btCopyAll.Enabled = !_bConfigEqual;
            // Change To additionally needs one of the conditions collected above. Copy Before and
            // Copy After need the parameter-tree selection besides their own flags.
            _btDelete.Enabled = bExistsREchredter;
            _btChangeTo.Enabled = (bExistsRechterSelekted && bExistsREchredter && (bChangePossible || bCopyPossible || bEmptySlot));
            _btCopyAfter.Enabled = (bExistsRechterSelekted && bCopyAfter);
            _btCopyBefore.Enabled = (bExistsRechterSelekted  && bCopyBefore);
        }

        /// <summary>
        /// Two devices count as equal when their OriginDevices chains share any object by
        /// reference; the devices themselves are not compared, so devices without origins are never
        /// equal. Example: A.Origin = X, X.Origin = S and B.Origin = S share S, so the result is
        /// true. The cost is the product of the two chain lengths.
        /// </summary>
        private bool DeviceEquals(ScannedDevice device1, ScannedDevice device2)
        {
            for (ScannedDevice i = device1.OriginDevices; i != null; i = i.OriginDevices)
            {
                for (ScannedDevice j = device2.OriginDevices; j != null; j = j.OriginDevices)
                {
                    if (i == j)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search for a configured device with the same non-empty project GUID as
        /// searchDevice, or with an origin chain it shares.
        /// </summary>
        private bool CheckDeviceInConfig(Utilities.LList<ScannedDevice> devices, ScannedDevice searchDevice)
        {
            if (devices != null)
            {
                foreach (ScannedDevice device in devices)
                {
                    if (searchDevice.guidConfig != Guid.Empty && (searchDevice.guidConfig == device.guidConfig))
                        return true;
                    if (DeviceEquals(device, searchDevice))
                        return true;
                    if (CheckDeviceInConfig(device.subDevices, searchDevice))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the names of all non-error devices in the tree, children before parents, and
        /// leaves out deviceToIgnore by reference, so a device is not compared against its own
        /// name.
        /// </summary>
        private void CollectNames(Utilities.LList<ScannedDevice> devices, ScannedDevice deviceToIgnore, Utilities.LList<string> liNames)
        {
            foreach (ScannedDevice device in devices)
            {
                CollectNames(device.subDevices, deviceToIgnore, liNames);
                if (!device.bDeviceError && !Object.ReferenceEquals(device, deviceToIgnore))
                {
                    liNames.Add(device.DeviceName);
                }
            }
        }
        /// <summary>
        /// Makes one device's name unique against all other devices in _filteredDevices;
        /// AfterEditAccepted uses it after a name is edited in column 0.
        /// </summary>
        private bool CreateUniqueDeviceName(ScannedDevice deviceToChange)
        {
            Utilities.LList<string> liNames = new Utilities.LList<string>();
            CollectNames(_filteredDevices, deviceToChange, liNames);
            if (CreateUniqueDeviceName(deviceToChange, liNames))
                return true;
            return false;
        }

        /// <summary>
        /// Appends _1, _2 and so on to the original name until the result is not in liNames; each
        /// candidate is built from the original, so suffixes never stack. Example: name Dev with
        /// liNames {Dev, Dev_1}: Dev and Dev_1 are taken, so the device becomes Dev_2. Null or
        /// empty names are left unchanged and return false.
        /// </summary>
        private bool CreateUniqueDeviceName(ScannedDevice deviceToChange, Utilities.LList<string> liNames)
        {
            int count = 1;
            if (string.IsNullOrEmpty(deviceToChange.DeviceName))
                return false;
            string newName = deviceToChange.DeviceName;
            do
            {
                if (liNames.Contains(newName))
                {
                    newName = deviceToChange.DeviceName + '_' + count;
                    count++;
                }
            } while (liNames.Contains(newName));

            // A rename is also written to the origin device, so the next filter pass, which copies
            // from the origin, brings the new name back.
            if (deviceToChange.DeviceName != newName)
            {
                deviceToChange.DeviceName = newName;
                if (deviceToChange.OriginDevices != null)
                    deviceToChange.OriginDevices.DeviceName = deviceToChange.DeviceName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Column 0 holds names: the edited name is made unique, and if it changed, the model
        /// raises a change for that node so the cell shows the final name. Column 1 selects the
        /// description: the new description is written to the origin of the node's origin,
        /// configured equality is reset, the scan tree is rebuilt when the factory supports it, and
        /// the list is refreshed.
        /// </summary>
        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                DeviceScanNode devnode = _parametersTree.GetModelNode(e.Node) as DeviceScanNode;
                if (CreateUniqueDeviceName(devnode.ItemData))
                {
                    _model.RaiseChanged(new TreeTableModelEventArgs(devnode, 0, devnode));
                }
            }
            if (e.ColumnIndex == 1)
            {
                DeviceScanNode node = _parametersTree.GetModelNode(e.Node) as DeviceScanNode;
                if(node != null)
                {
                    if(node.ItemData.devsdesc != null)
                    {
                        if(node.ItemData.OriginDevices != null)
                        {
                            if(node.ItemData.OriginDevices.OriginDevices != null)
                            {
                                node.ItemData.OriginDevices.OriginDevices.devsdesc = node.ItemData.devsdesc;
                            }
                        }
                    }
                }
                // Only equality is reset here; the configured devices themselves are unchanged.
                // The refresh below recomputes the equality flags under the new description.
                ResetEquality(_ConfigDevices);
                if (_factory is IDeviceScannerTree2)
                {
                    try
                    {
                        GetDevicesFromScan(true);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    _parametersTree.BeginUpdate();
                    RefreshDeviceList();
                }
                finally
                {
                    _parametersTree.EndUpdate();
                }
            }
        }

        #region scanToRebuild

        /// <summary>
        /// Raw scan input as set through ScannedDevices; GetDevicesFromScan builds _allDevices from
        /// it.
        /// </summary>
        private Utilities.LList<ScannedDevice> _ScannedDevices = new Utilities.LList<ScannedDevice>();
        /// <summary>
        /// Devices read from the project by GetActualDeviceConfig and later edited by the copy,
        /// change and delete handlers; shown in the right tree.
        /// </summary>
        private Utilities.LList<ScannedDevice> _ConfigDevices = new Utilities.LList<ScannedDevice>();
        /// <summary>
        /// Hierarchy built from the scan by GetDevicesFromScan and the input to ApplyFilter.
        /// </summary>
        private Utilities.LList<ScannedDevice> _allDevices = new Utilities.LList<ScannedDevice>();
        /// <summary>
        /// Filtered copies of _allDevices entries, each linked back through OriginDevices; shown in
        /// the left tree and rebuilt from scratch by every ApplyFilter.
        /// </summary>
        private Utilities.LList<ScannedDevice> _filteredDevices = new Utilities.LList<ScannedDevice>();
        /// <summary>
        /// Filter criteria plus the not-in-project flag; the setters below change it, and
        /// ApplyFilter reads it.
        /// </summary>
        private DeviceFilter _filter = new DeviceFilter();
        /// <summary>
        /// View model that receives the scanner items when ScannedDevices is set and the
        /// configured-tree selection when it changes.
        /// </summary>
        private ScanDialogModel _viewModel = new ScanDialogModel();

        readonly public static Guid GUID_DEVICEIDENTIFACTION = new Guid("{05ee0b98-6639-4276-bc32-b75578b819ef}");
        readonly public static Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");

        /// <summary>
        /// Most optional behaviour depends on the interfaces the factory implements: the
        /// scan-to-tree path taken in GetDevicesFromScan, per-device buttons, extra parameters and
        /// controls, and position-independent matching. Setting it does not trigger a refresh.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDeviceScannerFactory ScanFactory
        {
            get { return _factory; }
            set { _factory = value; }
        }

        /// <summary>
        /// Object whose project sub-objects form the configured list and whose connectors define
        /// what can attach at top level. RefreshDeviceList, UpdateButtons and GetDevicesFromScan
        /// cast it to further device and object interfaces.
        /// </summary>
        [Browsable(false)]
        public IDeviceObject RootDevice
        {
            get { return _rootdevice; }
            set { _rootdevice = value; }
        }

        /// <summary>
        /// Passed unchanged to IdentifyNominateDevice for identify and nominate calls.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ModuleType
        {
            get { return _iModuleType; }
            set { _iModuleType = value; }
        }

        /// <summary>
        /// When set, its interface and IConnector7 additional interfaces replace the root device's
        /// non-child connectors as the interfaces a scanned device may attach to at top level in
        /// GetDevicesFromScan.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IExplicitConnector ExplicitCon
        {
            get { return _excon; }
            set { _excon = value; }
        }

        #endregion

        #region scanToRebuild

        private IDeviceScannerFactory _factory;
        private IDeviceObject _rootdevice;
        private IExplicitConnector _excon;
        private int _iModuleType;
        /// <summary>
        /// These three flags are OR-accumulated in RefreshDeviceList and never cleared. Once true,
        /// they keep the matching button visible and enable it for any selected row.
        /// </summary>
        private bool _bRootdeviceIdentifyAvailable;
        private bool _bRootdeviceNominateAvailable;
        private bool _bRootdeviceUploadDescriptionAvailable;

        /// <summary>
        /// Reads the project objects below metaobject into ScannedDevice entries. Hidden device
        /// objects are skipped with their subtree, and devices whose devIdent has Type 0 are marked
        /// equal and kept only when bEmptySlots is true. For a device, the children are sorted with
        /// ScanComparer unless the factory implements IScannerBusPositionIndependent.
        /// </summary>
        private void GetSubObjects(Core.Objects.IMetaObject metaobject, Utilities.LList<ScannedDevice> subList, bool bEmptySlots, int iExplicitConnectorId, int iExplicitIndex)
        {
            // parentId and parentIndex keep the values of the most recent explicit connector met
            // in this loop. They are passed to the children of every later object in the loop.
            int parentIndex = -1;
            int parentId = -1;

            foreach (Guid ID in metaobject.SubObjectGuids)
            {
                Core.Objects.IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(metaobject.ProjectHandle, ID);
                if (mo != null)
                {
                    Utilities.LList<ScannedDevice> childList = null;
                    ScannedDevice device = new ScannedDevice();
                    if (typeof(IExplicitConnector).IsAssignableFrom(mo.Object.GetType()))
                    {
                        parentId = ((IConnector)(mo.Object as IExplicitConnector)).ConnectorId;
                        childList = subList;
                        parentIndex = mo.Index;
                    }
                    if (typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
                    {
                        IDeviceObject devo = (IDeviceObject)mo.Object;
                        // A hidden device is skipped before it is added, so its sub-objects are
                        // not read at all.
                        if (mo.Object is Core.Objects.IHiddenObject)
                        {
                            continue;
                        }

                        int devtypenumber = devo.DeviceIdentification.Type;
                        device.iDeviceType = devtypenumber;
                        device.DeviceType = devo.DeviceInfo.Name;
                        device.DeviceName = mo.Name;
                        device.iIndex = mo.Index;
                        device.iExplicitConnectorID = iExplicitConnectorId;
                        // A device under an explicit connector takes the connector's index as
                        // iExplicitIndex; otherwise its own index is used, which ScanComparer
                        // relies on when comparing across connectors.
                        if (iExplicitIndex >= 0)
                            device.iExplicitIndex = iExplicitIndex;
                        else
                            device.iExplicitIndex = device.iIndex;
                        device.devsdesc = APEnvironment.DeviceRepository.GetDevice(devo.DeviceIdentification);
                        device.DeviceID = devo.DeviceIdentification.Id;
                        device.guidConfig = ID;
                        device.bShowDifferencesActive = true;

                        // The device entry is already filled in, but an empty slot is not added
                        // unless empty slots were seen in the scan, and then its subtree is not
                        // read either.
                        if (device.devIdent != null && device.devIdent.Type == 0)
                        {
                            device.bDeviceIsEqual = true;
                            if (!bEmptySlots)
                                continue;
                        }

                        subList.Add(device);
                        childList = device.subDevices;
                    }

                    if (childList != null)
                    {
                        if (mo.SubObjectGuids != null && mo.SubObjectGuids.Length > 0)
                        {
                            GetSubObjects(mo, childList, bEmptySlots, parentId, parentIndex);
                            if (!(_factory is IScannerBusPositionIndependent))
                                device.subDevices.Sort(new ScanComparer());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads _ConfigDevices from the project below the root device and sorts the top level.
        /// _bEmptySlots is set only by GetDevicesFromScan, so a scan containing an empty slot must
        /// run first for empty configured slots to be included.
        /// </summary>
        public void GetActualDeviceConfig()
        {
            if (_rootdevice != null && ((Core.Objects.IObject)RootDevice).MetaObject != null)
            {
                _ConfigDevices.Clear();
                GetSubObjects(((Core.Objects.IObject)_rootdevice).MetaObject, _ConfigDevices, _bEmptySlots, -1, -1);
                _ConfigDevices.Sort(new ScanComparer());
            }
        }

        /// <summary>
        /// Devices under the same explicit connector, or both under none, order by iIndex. Devices
        /// under different connectors order by iExplicitIndex. Example: A under connector 5 with
        /// explicit index 2 and B under no connector with explicit index 1 have different connector
        /// IDs, so B sorts before A.
        /// </summary>
        private class ScanComparer : IComparer<ScannedDevice> 
        {
            public int Compare(ScannedDevice x, ScannedDevice y) 
            { 
                if(x.iExplicitConnectorID == y.iExplicitConnectorID)
                {
                    if(x.iIndex == y.iIndex)
                        return 0;
                    else if(x.iIndex < y.iIndex)
                        return -1;
                    else
                        return 1;
                }
                else
                {
                    if(x.iExplicitIndex < y.iExplicitIndex)
                        return -1;
                    else if(x.iExplicitIndex == y.iExplicitIndex)
                        return 0;
                    else
                        return 1;
                }
            } 
        }

        /// <summary>
        /// Returns the live list, not a copy; changes made by callers show up in the next
        /// ApplyFilter.
        /// </summary>
        public Utilities.LList<ScannedDevice> Devices
        {
            get { return _allDevices; }
        }
        public Utilities.LList<ScannedDevice> ConfigDevices
        {
            get { return _ConfigDevices; }
        }

        /// <summary>
        /// Builds a new list of every scanned device, at any depth, that has no device description;
        /// children are listed before their parent.
        /// </summary>
        public Utilities.LList<ScannedDevice> MissingDevDesc
        {
            get
            {
                Utilities.LList<ScannedDevice> missingList = new Utilities.LList<ScannedDevice>();
                if (_allDevices.Count > 0)
                {
                    CollectMissingDevDescs(missingList, _allDevices);
                }
                return missingList;
            }
        }

	    private static void CollectMissingDevDescs(Utilities.LList<ScannedDevice> liMissing, Utilities.LList<ScannedDevice> liDevices)
		{
			foreach(ScannedDevice item in liDevices)
			{
				if (item.subDevices != null)
				{
					CollectMissingDevDescs (liMissing, item.subDevices);
				}
				if (item.devsdesc == null)
				{
					liMissing.Add (item);
				}
			}
		}

        /// <summary>
        /// Setting the raw scan list rebuilds _allDevices at once, with bSelect false, and hands a
        /// scanner-item copy to the view model. The trees are not refreshed, so RefreshDeviceList
        /// must follow for them to show the new scan.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Utilities.LList<ScannedDevice> ScannedDevices
        {
            get { return _ScannedDevices; }
            set
            {
                _ScannedDevices = value;
                GetDevicesFromScan(false);
                ViewModel.ScannedDevicesInternal = ScanDialogModel.CreateScannerItemList(ScannedDevices);
            }
        }

        public ScanDialogModel ViewModel
        {
            get { return _viewModel; }
            set { _viewModel = value; }
        }

        /// <summary>
        /// Null in differences mode or when nothing is selected; otherwise the whole-tree copy from
        /// GetSelectedNodes, with insert flags derived from the selection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Utilities.LList<ScannedDevice> SelectedDevices
        {
            get
            {
                if (!CheckNotInProject.Checked && NumberSelected > 0)
                {
                    return GetSelectedNodes();
                }
                return null;
            }
        }

        public int NumberSelected
        {
            get { return _parametersTree.SelectedNodes.Count; }
        }

        

        /// <summary>
        /// Among the descriptions related to dev's identification, returns the first whose module
        /// identification has the same ModuleId as the scanned item; the caller passes only items
        /// whose devIdent is a module identification.
        /// </summary>
        private IDeviceDescription FindModule(IDeviceDescription dev, ScannedDevice lastnewitem)
        {
            foreach (IDeviceDescription dd in APEnvironment.DeviceRepository.GetAllDevices(dev.DeviceIdentification))
            {
                IModuleIdentification ident = dd.DeviceIdentification as IModuleIdentification;
                if (ident != null && ident.ModuleId == (lastnewitem.devIdent as IModuleIdentification).ModuleId)
                {
                    return dd;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves a description in this order: one already attached to the item; the last match
        /// from an IScanDevdescProvider factory, queried with index 0; then the first repository
        /// description whose Id starts with the item's type name, ignoring case, and whose numeric
        /// type matches. For module items the last step is narrowed to the module description.
        /// </summary>
        private IDeviceDescription FindDevDesc(IDeviceCollection devs, ScannedDevice lastnewitem)
        {
            if (lastnewitem.devsdesc != null)
                return lastnewitem.devsdesc;
            if (_factory is IScanDevdescProvider)
            {
                List<IDeviceDescription> matching = (_factory as IScanDevdescProvider).FindMatchingDevdescs(0, lastnewitem.ToScannerItem());
                if (matching.Count > 0)
                    return matching[matching.Count-1];
            }
            foreach (IDeviceDescription dev in devs)
            {
                if ((dev.DeviceIdentification.Id.ToUpperInvariant().StartsWith(lastnewitem.DeviceType.ToUpperInvariant())) &&
                    (dev.DeviceIdentification.Type == lastnewitem.iDeviceType))
                {
                    if (lastnewitem.devIdent is IModuleIdentification)
                    {
                        return FindModule(dev, lastnewitem);
                    }
                    else
                    {
                        return dev;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Decides whether the current scanned item belongs below the previously placed item. If
        /// the last item's description has a parent-role connector offering stInterface, as its
        /// main or an additional interface, that description's Id, type and name are appended to
        /// arrayDevices and bBelowLastLevel is set. Otherwise the check repeats on the last item's
        /// last sub-device.
        /// </summary>
        private bool CheckLastItem(IDeviceCollection devs, ref ScannedDevice lastnewitem, string stInterface, Utilities.LList<string[]> arrayDevices, out bool bBelowLastLevel)
        {
            bBelowLastLevel = false;
            IDeviceDescription dev = FindDevDesc(devs, lastnewitem);
            if (dev == null)
                return false;
            foreach (IConnector connector in dev.Connectors)
            {
                if (connector.ConnectorRole == ConnectorRole.Parent)
                {
                    Utilities.LList<string> intlist = new Utilities.LList<string>();
                    if (connector is IConnector7)
                    {
                        intlist.Add(connector.Interface);
                        string[] inttab = new string[(connector as IConnector7).AdditionalInterfaces.Count];
                        (connector as IConnector7).AdditionalInterfaces.CopyTo(inttab, 0);
                        intlist.AddRange(inttab);
                    }
                    else
                    {
                        intlist.Add(connector.Interface);
                    }
                    if (intlist.Contains(stInterface))
                    {
                        bBelowLastLevel = true;
                        string[] array = new string[] { dev.DeviceIdentification.Id, dev.DeviceIdentification.Type.ToString(), dev.DeviceInfo.Name };
                        arrayDevices.Add(array);
                        return true;
                    }
                }
            }
            // Descending only through the last child at each level means the item attaches at the
            // first level, going down that last-child chain, that accepts it; on success,
            // lastnewitem moves down to that level.
            if (lastnewitem.subDevices != null && lastnewitem.subDevices.Count > 0)
            {
                ScannedDevice subitem = lastnewitem.subDevices[lastnewitem.subDevices.Count - 1];
                if (CheckLastItem(devs, ref subitem, stInterface, arrayDevices, out bBelowLastLevel))
                {
                    lastnewitem = subitem;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the flat _ScannedDevices list into the _allDevices hierarchy. A factory
        /// implementing IDeviceScannerTree builds the tree itself, after which only parameter
        /// metadata and factory extras are filled in. Otherwise each item is matched against the
        /// device repository by type, and its child connectors are checked against the top-level
        /// interfaces, against the previously placed item, and against any repository device with a
        /// matching parent connector.
        /// </summary>
        private void GetDevicesFromScan(bool bSelect)
        {

            if (_factory is IDeviceScannerTree)
            {
                IList<IScannedDevice> inputlist = new List<IScannedDevice>();
                foreach (ScannedDevice dev in _ScannedDevices)
                {
                    // The factory receives copies with their description choices cleared. Empty
                    // slots (numeric type 0) become <Empty> placeholders, and seeing one sets
                    // _bEmptySlots for later project reads.
                    ScannedDevice backupdev = new ScannedDevice();
                    dev.CopyTo(backupdev);
                    inputlist.Add(backupdev);
                    backupdev.MultiDevDesc.ClearDevDescs();
                    if (backupdev.iDeviceType == 0)
                    {
                        _bEmptySlots = true;
                        backupdev.DeviceName = @"<Empty>";
                        backupdev.DeviceID = string.Empty;
                        backupdev.iDeviceType = 0;
                        backupdev.IsEmptySlot = true;
                        backupdev.DeviceType = backupdev.DeviceName;
                    }
                }
                try
                {
                    IList<IScannedDevice> result;
                    // bSelect true, passed by CheckForMultipleDevices and by column-1 edits, uses
                    // the after-selection variants. IDeviceScannerTreeNewList takes precedence:
                    // its list is turned into fresh ScannedDevice objects, each linked to the
                    // first unused original with the same type name and numeric type, and these
                    // are then passed through ScanDevicesToTree.
                    if (bSelect && (_factory is IDeviceScannerTree2 || _factory is IDeviceScannerTreeNewList))
                    {
                        if (_factory is IDeviceScannerTreeNewList)
                        {
                            IList<ScannerDeviceItem> newlist = (_factory as IDeviceScannerTreeNewList).ScanDevicesToTreeAfterMultiNewList(inputlist);
                            List<IScannedDevice> newinputlist = new List<IScannedDevice>();
                            List<ScannedDevice> usedscanneddevices = new List<ScannedDevice>();
                            usedscanneddevices.AddRange(_ScannedDevices);
                            foreach (ScannerDeviceItem newentry in newlist)
                            {
                                ScannedDevice newdev = new ScannedDevice();
                                newdev.uiVendorId = (uint)newentry.iVendorId;
                                newdev.uiProductID = (uint)newentry.iProductID;
                                newdev.uiRevision = (uint)newentry.iRevision;
                                newdev.iSlotnumber = newentry.iSlotnumber;
                                newdev.DeviceType = newentry.DeviceType;
                                newdev.DeviceID = newentry.DeviceType;
                                newdev.ConverterType = newentry.ConverterType;
                                newdev.AdditionalParams = newentry.AdditionalParams;
                                newdev.iDeviceType = newentry.iDeviceType;
                                // Removing the matched original means each original is linked at
                                // most once: two scanned devices of one type pair with the first
                                // two new entries of that type.
                                foreach (ScannedDevice dev in usedscanneddevices)
                                {
                                    if (dev.DeviceType == newentry.DeviceType && dev.iDeviceType == newentry.iDeviceType)
                                    {
                                        newdev.OriginDevices = dev;
                                        usedscanneddevices.Remove(dev);
                                        break;
                                    }
                                }
                                newinputlist.Add(newdev);
                            }
                            result = (_factory as IDeviceScannerTree).ScanDevicesToTree(newinputlist);
                            inputlist = newinputlist;
                        }
                        else
                        {
                            result = (_factory as IDeviceScannerTree2).ScanDevicesToTreeAfterMultiSelect(inputlist);
                        }
                    }
                    else
                    {
                        result = (_factory as IDeviceScannerTree).ScanDevicesToTree(inputlist as List<IScannedDevice>);
                    }
                    // _allDevices is cleared only after the factory returned a result, and only
                    // result entries that are ScannedDevice objects are kept.
                    _allDevices.Clear();
                    foreach (IScannedDevice retval in result)
                    {
                        if (retval is ScannedDevice)
                            _allDevices.Add(retval as ScannedDevice);
                    }
                    // This pass fills in parameter metadata on the inputlist entries from the host
                    // parameters of the candidate descriptions' connectors, and attaches factory
                    // buttons, parameters and controls by numeric device type.
                    foreach (IScannedDevice inputdev in inputlist)
                    {
                        ScannedDevice newdev = inputdev as ScannedDevice;
                        if (newdev != null)
                        {
                            // paramIndex counts only parameters found with a base type, across all
                            // candidate descriptions and connectors, so a parameter found in two
                            // descriptions is numbered twice and keeps the later number. ReadWrite
                            // or Write access makes it editable.
                            int paramIndex = 0;
                            foreach (DeviceScanAdditionalParameters parameter in newdev.AdditionalParams)
                            {
                                foreach (IDeviceDescription dd in newdev.MultiDevDesc.DeviceDescriptions)
                                {
                                    foreach(IConnector conn in dd.Connectors)
                                    {
                                        if(conn.HostParameterSet.Contains(parameter.lParameterID))
                                        {
                                            IParameter param = conn.HostParameterSet.GetParameter(parameter.lParameterID);
                                            if(param is IDataElement2 && ((IDataElement2)param).HasBaseType)
                                            {
                                                parameter.stColumnName = ((IDataElement)param).VisibleName;
                                                if (param.GetAccessRight(false) == AccessRight.ReadWrite ||
                                                    param.GetAccessRight(false) == AccessRight.Write)
                                                {
                                                    parameter.bEditable = true;
                                                }
                                                else
                                                {
                                                    parameter.bEditable = false;
                                                }
                                                parameter.nIndex = paramIndex;
                                                parameter.alignment = System.Windows.Forms.HorizontalAlignment.Left;
                                                paramIndex++;
                                            }
                                        }
                                    }
                                }
                            }
                            // Support for any action reported by the factory for any device makes
                            // that button visible; nothing here hides a button again.
                            if (_factory != null)
                            {
                                if (_factory.GetMatch(newdev.iDeviceType))
                                {
                                    newdev.bNominateAvailable = _factory.NominateButtonAvailable(newdev.iDeviceType);
                                    newdev.bIdentifyAvailable = _factory.IdentifyButtonAvailable(newdev.iDeviceType);
                                    newdev.bUploadDescriptionAvailable = _factory.UploadDeviceDescriptionAvailable(newdev.iDeviceType);
                                    if (newdev.bIdentifyAvailable)
                                        _btIdentify.Visible = true;
                                    if (newdev.bNominateAvailable)
                                        _btNominate.Visible = true;
                                    if (newdev.bUploadDescriptionAvailable)
                                        _btUpload.Visible = true;
                                    // Factory parameters replace the scanned ones, but value,
                                    // length, type and editability are taken over from the scanned
                                    // parameter with the same lParameterID. Factory parameters
                                    // without such a counterpart keep their factory values.
                                    List<DeviceScanAdditionalParameters> oldparams = newdev.AdditionalParams;
                                    newdev.AdditionalParams = _factory.GetAdditionalParameters(newdev.iDeviceType);
                                    if (newdev.AdditionalParams != null)
                                    {
                                        foreach (DeviceScanAdditionalParameters newparams in newdev.AdditionalParams)
                                        {
                                            newparams.factory = _factory;
                                            foreach (DeviceScanAdditionalParameters oldparam in oldparams)
                                            {
                                                if (oldparam.lParameterID == newparams.lParameterID)
                                                {
                                                    newparams.stValue = oldparam.stValue;
                                                    newparams.wLen = oldparam.wLen;
                                                    newparams.wType = oldparam.wType;
                                                    newparams.bEditable = oldparam.bEditable;
                                                }
                                            }
                                        }
                                    }
                                    // Controls are cleared and set again from the factory, so
                                    // repeated scans do not accumulate controls on the entry.
                                    newdev.AdditionalControls.Clear();
                                    List<Control> controls = _factory.GetAdditionalControls(newdev.iDeviceType);
                                    if (controls != null)
                                    {
                                        newdev.AdditionalControls.AddRange(controls);
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                // Any exception in the tree path is caught and ignored, and the method returns, so
                // the repository matching below never runs when the factory implements
                // IDeviceScannerTree.
                return;
            }
            // strConList holds the interfaces a top-level device may attach to: those of the
            // explicit connector when one is set, otherwise those of every non-child connector of
            // the root device, each with its IConnector7 additional interfaces.
            _allDevices.Clear();
            Utilities.LList<string> strConList = null;
            if (_excon != null)
            {
                strConList = new Utilities.LList<string>();
                strConList.Add(_excon.Interface);
                if(_excon is IConnector7 && (_excon as IConnector7).AdditionalInterfaces.Count > 0 )
                {
                    foreach(string additionalint in (_excon as IConnector7).AdditionalInterfaces)
                    {
                        strConList.Add(additionalint);
                    }
                }
                
            }
            else
            {
                strConList = new Utilities.LList<string>();
                foreach (IConnector conItem in _rootdevice.Connectors)
                {
                    if (conItem.ConnectorRole != ConnectorRole.Child)
                    {
                        strConList.Add(conItem.Interface);
                        if (conItem is IConnector7 && (conItem as IConnector7).AdditionalInterfaces.Count > 0)
                        {
                            foreach (string additionalint in (conItem as IConnector7).AdditionalInterfaces)
                            {
                                strConList.Add(additionalint);
                            }
                        }
                    }
                }
            }

            // The full repository list is read once and reused for every scanned item and for
            // CheckLastItem.
            IDeviceCollection devs = APEnvironment.DeviceRepository.GetAllDevices();

            // lastnewitem is the most recently placed top-level device, or the device
            // CheckLastItem descended to; later items are checked against it.
            ScannedDevice lastnewitem = null;
            int index = 0;
            foreach (ScannedDevice item in _ScannedDevices)
            {
                IDeviceDescription actdev = null;
                Utilities.LList<IDeviceDescription> actDevs = new Utilities.LList<IDeviceDescription>();
                bool bFound = false;
                bool bBelowLastLevel = false;
                Utilities.LList<string[]> arrayDevices = new Utilities.LList<string[]>();
                if (item.iDeviceType != 0)
                {
                    // With an IScanDevdescProvider factory, the provider's last candidate becomes
                    // the description, and its index argument counts only non-empty items. Without
                    // one, every repository description whose Id starts with the item's type name
                    // and whose numeric type matches becomes a candidate, and the last one found
                    // wins.
                    if (_factory is IScanDevdescProvider)
                    {

                        List<IDeviceDescription> matchingDescriptions = (_factory as IScanDevdescProvider).FindMatchingDevdescs(index++, item.ToScannerItem());
                        actDevs.Clear();
                        if (matchingDescriptions != null)
                            actDevs.AddRange(matchingDescriptions);

                        if (actDevs.Count > 0)
                        {
                            actdev = actDevs[actDevs.Count - 1];
                            bFound = true;
                        }
                    }
                    else
                    {
                        foreach (IDeviceDescription dev in devs)
                        {
                            if ((dev.DeviceIdentification.Id.ToUpperInvariant().StartsWith(item.DeviceType.ToUpperInvariant())) &&
                                (dev.DeviceIdentification.Type == item.iDeviceType))
                            {
                                actdev = dev;
                                actDevs.Add(dev);
                                bFound = true;
                            }
                        }
                        // No direct match: look for a module description whose ModuleId contains
                        // the item's type name, among the devices related to the previous item, or
                        // to the root device's identification without simulation when nothing has
                        // been placed yet.
                        if (!bFound)
                        {
                            if (lastnewitem != null)
                            {
                                foreach (IDeviceDescription dev in devs)
                                {
                                    if (dev.DeviceIdentification.Id.ToUpperInvariant().Contains(lastnewitem.DeviceID.ToUpperInvariant()) ||
                                        dev.DeviceIdentification.Id.ToUpperInvariant().Contains(lastnewitem.DeviceType.ToUpperInvariant()))
                                    {
                                        if (dev.DeviceIdentification.Type == lastnewitem.iDeviceType)
                                        {
                                            foreach (IDeviceDescription subdev in APEnvironment.DeviceRepository.GetAllDevices(dev.DeviceIdentification))
                                            {
                                                if (subdev.DeviceIdentification is IModuleIdentification)
                                                {
                                                    if ((subdev.DeviceIdentification as IModuleIdentification).ModuleId.ToUpperInvariant().Contains(item.DeviceType.ToUpperInvariant()))
                                                    {
                                                        actdev = subdev;
                                                        actDevs.Add(subdev);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                IDeviceIdentification rootIdent = (_rootdevice as IDeviceObject5).DeviceIdentificationNoSimulation;
                                foreach (IDeviceDescription subdev in APEnvironment.DeviceRepository.GetAllDevices(rootIdent))
                                {
                                    if (subdev.DeviceIdentification is IModuleIdentification)
                                    {
                                        if ((subdev.DeviceIdentification as IModuleIdentification).ModuleId.ToUpperInvariant().Contains(item.DeviceType.ToUpperInvariant()))
                                        {
                                            actdev = subdev;
                                            actDevs.Add(subdev);
                                        }
                                    }
                                }
                            }
                        }


                    }
                    // With a description, its child connectors are tested against strConList. A
                    // hit records the description as a one-entry path in arrayDevices, and the
                    // item is placed at top level below.
                    if (actdev != null)
                    {
                        bFound = false;
                        foreach (IConnector con in actdev.Connectors)
                        {
                            if (con.ConnectorRole == ConnectorRole.Child)
                            {
                                string[] conList;
                                if (con is IConnector7)
                                {
                                    conList = new string[(con as IConnector7).AdditionalInterfaces.Count + 1];
                                    conList[0] = con.Interface;
                                    (con as IConnector7).AdditionalInterfaces.CopyTo(conList, 1);

                                }
                                else
                                {
                                    conList = new string[1];
                                    conList[0] = con.Interface;
                                }
                                if (!bFound)
                                {
                                    foreach (string stInterface in conList)
                                    {
                                        if (strConList != null)
                                        {
                                            foreach (string stCon in strConList)
                                            {
                                                if (stCon == stInterface)
                                                {

                                                    string[] array = new string[] { actdev.DeviceIdentification.Id, actdev.DeviceIdentification.Type.ToString(), actdev.DeviceInfo.Name };
                                                    arrayDevices.Add(array);
                                                    bFound = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (bFound)
                                            break;
                                    }
                                }
                            }
                            if (bFound)
                                break;
                        }
                        // No top-level fit: for each child-connector interface, strConList is
                        // tried again, then CheckLastItem to place the item under the previous
                        // one, and finally the repository is searched for a device with a parent
                        // connector of that interface.
                        if (!bFound)
                        {
                            foreach (IConnector con in actdev.Connectors)
                            {
                                if (con.ConnectorRole == ConnectorRole.Child)
                                {
                                    string[] conList;
                                    if (con is IConnector7)
                                    {
                                        conList = new string[(con as IConnector7).AdditionalInterfaces.Count + 1];
                                        conList[0] = con.Interface;
                                        (con as IConnector7).AdditionalInterfaces.CopyTo(conList, 1);
                                    }
                                    else
                                    {
                                        conList = new string[1];
                                        conList[0] = con.Interface;
                                    }
                                    foreach (string stConInterface in conList)
                                    {
                                        string stInterface = stConInterface;
                                        if (strConList != null && !bFound)
                                        {
                                            foreach (string stCon in strConList)
                                            {
                                                if (stCon == stInterface)
                                                {
                                                    string[] array = new string[] { actdev.DeviceIdentification.Id, actdev.DeviceIdentification.Type.ToString(), actdev.DeviceInfo.Name };
                                                    arrayDevices.Add(array);
                                                    bFound = true;
                                                    break;
                                                }
                                            }
                                            if (bFound)
                                                break;
                                        }
                                        if (!bFound && lastnewitem != null)
                                        {
                                            bFound = CheckLastItem(devs, ref lastnewitem, stInterface, arrayDevices, out bBelowLastLevel);

                                        }
                                        if (bFound == false)
                                        {
                                            bool bParentFound = false;
                                            foreach (IDeviceDescription device in devs)
                                            {
                                                foreach (IConnector devcon in device.Connectors)
                                                {
                                                    if (devcon.ConnectorRole == ConnectorRole.Parent)
                                                    {
                                                        string[] conParentList;
                                                        if (devcon is IConnector7)
                                                        {
                                                            conParentList = new string[(devcon as IConnector7).AdditionalInterfaces.Count + 1];
                                                            conParentList[0] = devcon.Interface;
                                                            (devcon as IConnector7).AdditionalInterfaces.CopyTo(conParentList, 1);

                                                        }
                                                        else
                                                        {
                                                            conParentList = new string[1];
                                                            conParentList[0] = devcon.Interface;
                                                        }
                                                        foreach (string stParent in conParentList)
                                                        {
                                                            if (stParent == stInterface)
                                                            {
                                                                bParentFound = true;
                                                                string[] array = new string[] { device.DeviceIdentification.Id, device.DeviceIdentification.Type.ToString(), device.DeviceInfo.Name };
                                                                arrayDevices.Insert(0, array);
                                                                bool bParentFromSecondModuleDevice = false;
                                                                foreach (IConnector con2 in device.Connectors)
                                                                {
                                                                    if (con2.ConnectorRole == ConnectorRole.Child)
                                                                    {
                                                                        stInterface = con2.Interface;
                                                                        bParentFromSecondModuleDevice = true;
                                                                        break;
                                                                    }
                                                                }
                                                                if (bParentFromSecondModuleDevice || bFound) break;
                                                                else return;

                                                            }
                                                        }
                                                    }
                                                }
                                                if (bParentFound) break;
                                            }
                                            if (bParentFound)
                                                break;
                                        }
                                        if (bFound)
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                
                {
                    
                        ScannedDevice newitem = null;
                        

                        // Empty slots become <Empty> placeholder entries with no ID; placed at top
                        // level, they become the new lastnewitem.
                        if (item.iDeviceType == 0)
                        {
                            _bEmptySlots = true;
                            newitem = new ScannedDevice();
                            item.CopyTo(newitem);
                            newitem.DeviceName = @"<Empty>";
                            newitem.DeviceID = string.Empty;
                            newitem.iDeviceType = 0;
                            newitem.IsEmptySlot = true;
                            newitem.DeviceType = newitem.DeviceName;
                            if (bBelowLastLevel)
                            {
                                newitem.iIndex = lastnewitem.subDevices.Count;
                                lastnewitem.subDevices.Add(newitem);
                            }
                            else
                            {
                                newitem.iIndex = _allDevices.Count;
                                _allDevices.Add(newitem);
                                lastnewitem = newitem;
                            }
                        }
                        else
                        {
                            if (bFound)
                            {
                                // A path with more than one entry is created level by level from
                                // the top. Earlier levels reuse an entry with the same DeviceID in
                                // the current list, missing levels get new entries named from
                                // their type, and the last level is always a new entry built from
                                // the path alone. Example: path [Coupler, Module] with a Coupler
                                // already at top level adds Module as a new child of it, and the
                                // Coupler becomes lastnewitem.
                                if (arrayDevices.Count > 1)
                                {
                                    Utilities.LList<ScannedDevice> devList = _allDevices;
                                    for (int count = 0; count < arrayDevices.Count; count++)
                                    {
                                        bool bAlreadyFound = false;
                                        if (count < arrayDevices.Count - 1)
                                        {
                                            foreach (ScannedDevice subdev in devList)
                                            {
                                                string[] array = arrayDevices[count];
                                                string stId = array[0];
                                                if (subdev.DeviceID == stId)
                                                {
                                                    devList = subdev.subDevices;
                                                    bAlreadyFound = true;
                                                    if (count == 0)
                                                        lastnewitem = subdev;
                                                }
                                            }
                                        }
                                        if (!bAlreadyFound)
                                        {
                                            newitem = new ScannedDevice();
                                            string[] array = arrayDevices[count];
                                            newitem.DeviceType = array[2];
                                            newitem.DeviceID = array[0];
                                            int.TryParse(array[1], out newitem.iDeviceType);
                                            string stNewName = ScannedDevice.BuildIecIdentifier(newitem.DeviceType);
                                            
                                            newitem.DeviceName = stNewName;
                                            newitem.iIndex = devList.Count;
                                            devList.Add(newitem);
                                            devList = newitem.subDevices;
                                        }
                                    }

                                }
                                else
                                {
                                    // Single-entry path: the item is copied and, when it has a
                                    // description, takes that description's type name, ID and
                                    // numeric type. Its name is built from the description's
                                    // default instance name when one exists, otherwise from the
                                    // type name. It goes under the previous item when
                                    // CheckLastItem placed it there; otherwise it goes to top
                                    // level and becomes lastnewitem.
                                    newitem = new ScannedDevice();
                                    item.CopyTo(newitem);
                                    if (actdev != null)
                                    {
                                        newitem.DeviceType = actdev.DeviceInfo.Name;
                                        newitem.DeviceID = actdev.DeviceIdentification.Id;
                                        newitem.iDeviceType = actdev.DeviceIdentification.Type;
                                        string stNewName = ScannedDevice.BuildIecIdentifier(actdev.DeviceInfo.Name);
                                        if (actdev.DeviceInfo is IDeviceInfo2)
                                        {
                                            string defName = (actdev.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
                                            if (!string.IsNullOrEmpty(defName))
                                            {
                                                stNewName = ScannedDevice.BuildIecIdentifier(defName);
                                            }
                                        }
                                        newitem.DeviceName = stNewName;
                                    }
                                    if (bBelowLastLevel)
                                    {
                                        newitem.iIndex = lastnewitem.subDevices.Count;
                                        lastnewitem.subDevices.Add(newitem);
                                    }
                                    else
                                    {
                                        newitem.iIndex = _allDevices.Count;
                                        _allDevices.Add(newitem);
                                        lastnewitem = newitem;
                                    }

                                }
                            }
                            else
                            {
                                // An item that could not be placed becomes a top-level error entry
                                // only when it has no description, or when its description has a
                                // child connector. A description without any child connector
                                // produces no entry. Error entries are not made lastnewitem.
                                bool bHasChild = true;
                                if (actdev != null)
                                {
                                    foreach (IConnector connector in actdev.Connectors)
                                    {
                                        if (connector.ConnectorRole == ConnectorRole.Child)
                                            bHasChild = false;
                                    }
                                }
                                else
                                    bHasChild = false;

                                if (!bHasChild)
                                {
                                    newitem = new ScannedDevice();
                                    item.CopyTo(newitem);
                                    newitem.DeviceType = strings.DeviceNotFound + " " + item.DeviceType;
                                    newitem.DeviceName = strings.DeviceAttention;
                                    newitem.iIndex = _allDevices.Count;
                                    newitem.bDeviceError = true;
                                    newitem.iDeviceType = item.iDeviceType;
                                    _allDevices.Add(newitem);
                                }
                            }
                            // Without a factory, the item's button flags are carried over, all
                            // candidate descriptions are attached as alternatives, and parameter
                            // metadata is read from their host parameters, as in the tree path.
                            if (newitem != null && _factory == null && item.AdditionalParams != null && actDevs.Count > 0)
                            {
                                int paramIndex = 0;
                                newitem.bIdentifyAvailable = item.bIdentifyAvailable;
                                newitem.bNominateAvailable = item.bNominateAvailable;
                                newitem.bUploadDescriptionAvailable = item.bUploadDescriptionAvailable;
                                newitem.AddMultiDevDesc(actDevs);
                                foreach (DeviceScanAdditionalParameters parameter in item.AdditionalParams)
                                {
                                    foreach (IDeviceDescription dd in actDevs)
                                    {
                                        foreach (IConnector conn in dd.Connectors)
                                        {
                                            if (conn.HostParameterSet.Contains(parameter.lParameterID))
                                            {
                                                IParameter param = conn.HostParameterSet.GetParameter(parameter.lParameterID);
                                                if (param is IDataElement2 && ((IDataElement2)param).HasBaseType)
                                                {
                                                    parameter.stColumnName = ((IDataElement)param).VisibleName;
                                                    if (param.GetAccessRight(false) == AccessRight.ReadWrite ||
                                                        param.GetAccessRight(false) == AccessRight.Write)
                                                    {
                                                        parameter.bEditable = true;
                                                    }
                                                    else
                                                    {
                                                        parameter.bEditable = false;
                                                    }
                                                    parameter.nIndex = paramIndex;
                                                    parameter.alignment = System.Windows.Forms.HorizontalAlignment.Left;
                                                    paramIndex++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // With a factory that matches the item's numeric type, buttons,
                            // parameters and controls come from the factory. Scanned values,
                            // lengths and types are carried over by lParameterID, but unlike the
                            // tree path, editability stays as the factory set it.
                            if (_factory != null)
                            {
                                if (newitem != null)
                                {
                                    if (_factory.GetMatch(item.iDeviceType))
                                    {
                                        newitem.bNominateAvailable = _factory.NominateButtonAvailable(item.iDeviceType);
                                        newitem.bIdentifyAvailable = _factory.IdentifyButtonAvailable(item.iDeviceType);
                                        newitem.bUploadDescriptionAvailable = _factory.UploadDeviceDescriptionAvailable(item.iDeviceType);
                                        newitem.AddMultiDevDesc(actDevs);
                                        if (newitem.bIdentifyAvailable)
                                            _btIdentify.Visible = true;
                                        if (newitem.bNominateAvailable)
                                            _btNominate.Visible = true;
                                        if (newitem.bUploadDescriptionAvailable)
                                            _btUpload.Visible = true;
                                        newitem.AdditionalParams = _factory.GetAdditionalParameters(item.iDeviceType);
                                        if (newitem.AdditionalParams != null)
                                        {
                                            foreach (DeviceScanAdditionalParameters newparams in newitem.AdditionalParams)
                                            {
                                                newparams.factory = _factory;
                                                foreach (DeviceScanAdditionalParameters oldparam in item.AdditionalParams)
                                                {
                                                    if (oldparam.lParameterID == newparams.lParameterID)
                                                    {
                                                        newparams.stValue = oldparam.stValue;
                                                        newparams.wLen = oldparam.wLen;
                                                        newparams.wType = oldparam.wType;
                                                    }
                                                }
                                            }
                                        }
                                        newitem.AdditionalControls.Clear();
                                        List<Control> controls = _factory.GetAdditionalControls(item.iDeviceType);
                                        if (controls != null)
                                        {
                                            newitem.AdditionalControls.AddRange(controls);
                                        }
                                    }
                                }
                            }
                        }
                }
            }
        }

    #endregion


        #region My Members

        /// <summary>
        /// Expanded-node snapshots for the parameter tree and the configured tree, written by
        /// StoreExpandedNodes and read by RestoreExpandedNodes during every refresh.
        /// </summary>
        private Utilities.LList<DeviceScanNode> _alExpanded1 = new Utilities.LList<DeviceScanNode>();
        private Utilities.LList<DeviceScanNode> _alExpanded2 = new Utilities.LList<DeviceScanNode>();
        /// <summary>
        /// Starts true, so a control that has never been refreshed reports an equal configuration.
        /// </summary>
        private bool _bConfigEqual = true;

        #endregion

        /// <summary>
        /// Models behind the parameter tree and the configured tree, created once in the
        /// constructor and only cleared and refilled afterwards.
        /// </summary>
        private DeviceScanModel _model;
        private DeviceScanModel _configuredModel;
        /// <summary>
        /// Set by GetDevicesFromScan as soon as any empty slot is scanned and never cleared in this
        /// class; GetActualDeviceConfig uses it to keep empty configured slots.
        /// </summary>
        private bool _bEmptySlots;

        /// <summary>
        /// Over a visible but disabled child of groupBox3, shows that child's tooltip at its centre
        /// and stores the child in toolTip1.Tag so the tooltip is shown once. Moving onto an
        /// enabled child or empty space hides the tooltip for the stored control and clears Tag.
        /// </summary>
        private void MouseMove(object sender, MouseEventArgs e)
        {
            Control ctrlParent = sender as Control;
            if (ctrlParent == null)
                return;
            Control ctrl = ctrlParent.GetChildAtPoint(e.Location);
            if (ctrl != null && !ctrl.Enabled)
            {
                if (ctrl.Visible && toolTip1.Tag == null)
                {
                    string stTip = toolTip1.GetToolTip(ctrl);
                    toolTip1.Show(stTip, ctrl, ctrl.Width / 2, ctrl.Height / 2);
                    toolTip1.Tag = ctrl;
                }
            }
            else
            {
                ctrl = toolTip1.Tag as Control;
                if (ctrl != null)
                {
                    toolTip1.Hide(ctrl);
                    toolTip1.Tag = null;
                }
            }    
        }
    }
}
