/*
 * Runs the MRP configuration page, with a ring view that lists the domains and a node view that
 * lists the member instances of whichever domain is selected. register must run before the other
 * members, because it sets the editor, the icon source and the controller that DisplayData, Save,
 * the command handlers and the selection events all use. DisplayData rebuilds the domain rows from
 * a view model and builds each domain's instance nodes ahead of time. Selecting a domain swaps its
 * prebuilt nodes into the node view and tells the controller which domain or instance is selected.
 * Going online makes both views read-only and turns off deletion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{

    /// <summary>
    /// MRP (Medien Redundanz Protokoll) configuration
    /// </summary>
    public partial class MRPConfigControl : UserControl, IEditorPage3
    {
        /// <summary>
        /// Created in register, so it is null until then and any member that reaches it earlier
        /// throws.
        /// </summary>
        private MRPConfigController configController;
        internal PNIOMasterConnectorEditor _editor;

        /// <summary>
        /// Backing value for IsOnline, whose setter also switches both views to read-only.
        /// </summary>
        private bool _IsOnline = false;

        /// <summary>
        /// One root row per MRP domain, refilled on every DisplayData call.
        /// </summary>
        private DefaultTreeTableModel ringModel = new DefaultTreeTableModel();
        /// <summary>
        /// Holds only the instances of the currently selected domain, and UpdateMemberNodes
        /// replaces them on every ring selection change.
        /// </summary>
        private DefaultTreeTableModel nodeModel = new DefaultTreeTableModel();

        // to get assigned icons for device types
        private IHasDynamicIcons icons;

        #region designer generated file access
        /// <summary>
        /// Declared here instead of with the other designer fields; InitializeComponent still
        /// assigns it.
        /// </summary>
        public TreeTableView nodeView;
        #endregion

        /// <summary>
        /// Initializes a new instance of the MRPConfigControl class.
        /// </summary>
        public MRPConfigControl() : base()
        {
            // Must come first, because ringView and nodeView are created there and the models
            // below are attached to them.
            InitializeComponent();

            // create model for main tree control
            ringModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, false);

            // Column order fixes the indexes that MRPConfigRingViewNode uses: column 0 is the
            // index text, column 1 this enable checkbox and column 2 the domain name, matching its
            // GetValue and SetValue cases.
            ringModel.AddColumn(MrpResources.ColumnEnable, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);

            ringModel.AddColumn(MrpResources.ColumnMRPDomain, HorizontalAlignment.Left, MRPDomainNameRenderer.NormalString, (ITreeTableViewEditor)new MRPDomainNameCellEditor(), true);

            // The model is attached only after all its columns exist.
            ringView.Model = ringModel;
            ringView.ShowRootLines = false;
            ringView.KeepColumnWidthsAdjusted = true;
            ringView.DoNotShrinkColumnsAutomatically = true;

            // create model for node tree control
            nodeModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, false);
            // Column 1 draws the icon that DisplayData sets on each instance node next to the
            // device label.
            nodeModel.AddColumn(MrpResources.ColumnDevice, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false),
                TextBoxTreeTableViewEditor.TextBox, false);
            nodeModel.AddColumn(ScanRes.ColumnStationName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);

            // The domain column uses a selector editor, unlike the free-text name editor in the
            // ring view.
            nodeModel.AddColumn(MrpResources.ColumnMRPDomain, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new MRPDomainSelectorEditor(), true);

            nodeModel.AddColumn(MrpResources.ColumnMRPInstance, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            nodeModel.AddColumn(MrpResources.ColumnMRPRole, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, (ITreeTableViewEditor)new MRPRoleEditor(), true);


            nodeModel.AddColumn(MrpResources.ColumnRingPort1, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            nodeModel.AddColumn(MrpResources.ColumnRingPort2, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);



            // Same attach-after-columns order as for the ring view.
            nodeView.Model = nodeModel;
            nodeView.ShowRootLines = false;
            nodeView.KeepColumnWidthsAdjusted = true;
            nodeView.DoNotShrinkColumnsAutomatically = true;
        }

        /// <summary>
        /// Needs register first, since it uses configController, _editor and icons. Each instance
        /// node is bound to nodeModel but not added to it; it is kept on its ring node and only
        /// shown once that domain is selected.
        /// </summary>
        internal void DisplayData(MRPConfigViewModel viewModel)
        {
            ringView.BeginUpdate();
            try
            {
                ringModel.ClearRootNodes();
                foreach (MRPDomainItem domainItem in viewModel.DomainItems)
                {
                    MRPConfigRingViewNode ringNode = new MRPConfigRingViewNode(configController, domainItem, ringModel, ringModel.Sentinel);
                    ringModel.AddRootNode(ringNode);
                    List<MRPConfigInstanceViewNode> memberNodes = new List<MRPConfigInstanceViewNode>();
                    foreach (MRPInstanceItem mrpInstanceItem in domainItem.instanceItems)
                    {
                        MRPConfigInstanceViewNode instanceNode = new MRPConfigInstanceViewNode(configController, mrpInstanceItem, nodeModel, nodeModel.Sentinel);
                        // The icon comes from the object stub found through the project handle and
                        // the guid of the instance's slave configuration.
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._editor.projectHandle, instanceNode.SlaveConfig.guid);
                        Icon icon = icons.GetSmallIcon(stub);
                        instanceNode.Icon = icon;
                        memberNodes.Add(instanceNode);
                    }
                    ringNode.InstanceNodes = memberNodes;
                }
            }
            finally
            {
                // Runs even if building a node or looking up an icon throws, so the ring view
                // always leaves update mode.
                ringView.EndUpdate();
            }
            // select head of ring
            TreeTableViewNode headOfRingTreeNode = ringView.TopNode;
            // Selecting the top row raises SelectionChanged, which fills the node view with that
            // domain's instances; when there are no domains, nothing is selected here.
            if (headOfRingTreeNode != null)
                headOfRingTreeNode.Selected = true;
        }

        /// <summary>
        /// Stores the editor and the icon factory before creating the controller, which is given
        /// this control.
        /// </summary>
        internal void register(PNIOMasterConnectorEditor editor)
        {
            this._editor = editor;
            this.icons = APEnvironment.CreateDeviceEditorFactoryAsIHasDynamicIcons();

            configController = new MRPConfigController(this);
        }

        internal void unregister(PNIOMasterConnectorEditor editor)
        {
            // Only detaches the controller's events; the editor argument is not used.
            configController.DetachEvents();
        }

        internal void Reload()
        {
            configController.Reload();
        }

        /// <summary>
        /// Any cell edit still open in either view is ended first, so a value typed into a cell is
        /// handled before the controller saves. Exceptions from that step are swallowed, and the
        /// save still runs.
        /// </summary>
        internal void Save(bool bCommit)
        {
            // Check if editng container controls in the tree is active.
            // If so end edit before saving

            try // Only syncronisation problems, that can never be indicated, if something goes wrong
            {
                if (ringView.FocusedNode != null)
                {
                    int nColumnIndex;
                    TreeTableViewNode node = ringView.FocusedNode;
                    // The column index from IsFocused is needed to ask whether that exact cell is
                    // being edited and to end the edit there.
                    if (node != null && node.IsFocused(out nColumnIndex) && node.IsEditing(nColumnIndex))
                    {
                        node.EndEdit(nColumnIndex, false);
                    }
                }

                if (nodeView.FocusedNode != null)
                {
                    int nColumnIndex;
                    TreeTableViewNode node = nodeView.FocusedNode;
                    if (node != null && node.IsFocused(out nColumnIndex) && node.IsEditing(nColumnIndex))
                    {
                        node.EndEdit(nColumnIndex, false);
                    }
                }
            }
            catch
            {
            }

            configController.Save();
        }

        /// <summary>
        /// Fixed key that names this page.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "MRPConfig";
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The page has no icon of its own.
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        #region IEditorPage implementation
        public string PageName
        {
            get
            {
                return MrpResources.PageName;
            }
        }

        /// <summary>
        /// This page has no text positions, so all three values are zero.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        /// <summary>
        /// Moves no selection; it only reports whether the validation position belongs to this
        /// page, which is true just for ValidationPos.MRPDomain.
        /// </summary>
        internal bool TrySelect(long lPosition, int nLength)
        {
            var pos = (ValidationPos)lPosition;
            return pos == ValidationPos.MRPDomain;
        }

        #endregion

        #region IEditorPage2 implementation
        public bool HasOnlineMode
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a new list on each call that holds both tree views.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                var controls = new Control[] { this.ringView, this.nodeView };
                return new List<Control>(controls);
            }
        }

        public bool IsOnline
        {
            get { return this._IsOnline; }
            // Changing the online state also sets both views to read-only while online and back to
            // editable while offline.
            set
            {
                _IsOnline = value;
                ringView.ReadOnly = _IsOnline;
                nodeView.ReadOnly = _IsOnline;
            }
        }

        #endregion

        #region IEditorPageAppearance2 implementation
        /// <summary>
        /// Delete is offered only offline, and which view has focus decides the check: the ring
        /// view needs a selected domain, the node view a selected instance, and focus anywhere else
        /// gives false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == CommandGuids.GUID_EDITDELETE && !IsOnline)
            {
                if (ringView.ContainsFocus)
                {
                    return configController.viewModel.SelectedDomainItem != null;
                }
                if (this.nodeView.ContainsFocus)
                {
                    return this.configController.viewModel.SelectedInstanceItem != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the same focus rules as CanExecuteStandardCommand; in the node view it calls
        /// ResetInstanceNodes, not a delete.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == CommandGuids.GUID_EDITDELETE && !IsOnline)
            {
                if (ringView.ContainsFocus)
                {
                    configController.DeleteDomain();
                }
                else if (this.nodeView.ContainsFocus)
                {
                    configController.ResetInstanceNodes();
                }
            }
        }
        #endregion

        internal PNIOMasterConnectorEditor ConnectorEditor
        {
            get { return _editor; }
        }

        /// <summary>
        /// Returns early once the control is disposed. Only the first selected node is used, and an
        /// empty selection or a row that is not a ring node passes null.
        /// </summary>
        private void ringView_SelectionChanged(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            MRPConfigRingViewNode selRingNode = null;
            foreach (TreeTableViewNode node in ringView.SelectedNodes)
            {
                selRingNode = ringView.GetModelNode(node) as MRPConfigRingViewNode;
                break;
            }
            UpdateSelectedRing(selRingNode);
        }

        /// <summary>
        /// A null ring node clears the controller's selected domain and empties the instance view.
        /// </summary>
        internal void UpdateSelectedRing(MRPConfigRingViewNode ringNode)
        {
            MRPDomainItem selectedRing = null;
            if (ringNode != null)
            {
                selectedRing = ringNode.DomainItem;
            }
            configController.UpdateSelectedDomainItem(selectedRing);

            if (ringNode != null)
            {
                UpdateMemberNodes(ringNode.InstanceNodes);
            }
            else
            {
                UpdateMemberNodes(new List<MRPConfigInstanceViewNode>());
            }
        }

        /// <summary>
        /// Puts the given prebuilt node objects into the node view as root rows, after clearing the
        /// old ones, inside one update.
        /// </summary>
        private void UpdateMemberNodes(List<MRPConfigInstanceViewNode> memberNodes)
        {
            this.nodeView.BeginUpdate();
            try
            {
                this.nodeModel.ClearRootNodes();
                foreach (MRPConfigInstanceViewNode memberNode in memberNodes)
                {
                    this.nodeModel.AddRootNode(memberNode);
                }
            }
            finally
            {
                nodeView.EndUpdate();
            }
        }

        /// <summary>
        /// Takes the first selected row, or null, and passes its instance item to the controller as
        /// the current selection.
        /// </summary>
        private void nodeView_SelectionChanged(object sender, EventArgs e)
        {
            MRPConfigInstanceViewNode selnode = null;
            foreach (TreeTableViewNode node in nodeView.SelectedNodes)
            {
                selnode = nodeView.GetModelNode(node) as MRPConfigInstanceViewNode;
                break;
            }
            UpdateSelectedInstanceNode(selnode);
        }

        private void UpdateSelectedInstanceNode(MRPConfigInstanceViewNode instanceNode)
        {
            MRPInstanceItem selectedRing = null;
            if (instanceNode != null)
            {
                selectedRing = instanceNode.instanceItem;
            }
            configController.UpdateSelectedInstance(selectedRing);
        }


        /// <summary>
        /// The toolbar button calls DeleteDomain directly, with no focus or online check like the
        /// one in ExecuteStandardCommand.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            configController.DeleteDomain();
        }

        /// <summary>
        /// Passes modify through to the editor frame for this editor's connector id.
        /// </summary>
        internal IConnector GetConnector(bool modify)
        {
            return _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, modify);
        }

        /// <summary>
        /// Raises a structure change from the sentinel, so the node view redraws all of its rows
        /// when instance data changed in place.
        /// </summary>
        internal void RefreshInstancesView()
        {
            this.nodeModel.RaiseStructureChanged(new TreeTableModelEventArgs(null, 0, nodeModel.Sentinel));
        }
    }
}
