using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

using Lanrovel.PlcDesigner.CamEditor.Contracts;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Commands
{
    /// <summary>
    /// Export dialog class for Export command
    /// </summary>
    internal sealed class ExportDialog : Form, IHasAssociatedOnlineHelpTopic
    {
        #region Data Members
        /// <summary>
        /// List of profiles selected for export
        /// </summary>
        private List<Guid> listCurveTracks;

        /// <summary>
        /// Selected export folder path
        /// </summary>
        private string selectedPath;

        /// <summary>
        /// Performs check operation of all the child node
        /// </summary>
        private bool isCheckedOpertaionPerforming;

        /// <summary>
        /// Required designer variable
        /// </summary>
        private IContainer components;

        private Panel panel1;
        private Panel panel2;
        private Button CloseButton;
        private TreeView tvProfileData;
        private Button ExportButton;
        #endregion Data Members

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ExportDialog class
        /// </summary>
        public ExportDialog()
        {
            InitializeComponent();

            // Initialize the member variables
            this.Text = Resources.Export;
            listCurveTracks = new List<Guid>();
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets the profiles selected for export
        /// </summary>
        public ReadOnlyCollection<Guid> SelectedTracks
        {
            // Both properties wrap the same list, and the read-only wrapper is a view, so it
            // reflects any later Clear or Add.
            get { return listCurveTracks.AsReadOnly(); }
        }
        /// <summary>
        /// Gets the tracks selected for export
        /// </summary>
        public ReadOnlyCollection<Guid> SelectedTappetTracks
        {
            get { return listCurveTracks.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the selected path of the device
        /// </summary>
        public string SelectedPath
        {
            // Stays null until the user confirms a folder in the folder browser.
            get { return selectedPath; }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Show the tree for selection
        /// </summary>
        /// <param name="rootObject">Root node object which need to be shown</param>
        public void ShowSelectionTree(IPSNode rootObject)
        {
            // Populate the tree and expand it completely
            tvProfileData.Nodes.Add(this.PopulateTree(rootObject));
            // Expanding everything makes every selectable track visible without the user having to
            // open folders.
            tvProfileData.ExpandAll();
        }
        #endregion Public Methods

        #region Element Event Handlers
        /// <summary>
        /// CloseButton carries DialogResult.Cancel, so closing here reports Cancel to the caller.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion Element Event Handlers

        #region Private Methods
        /// <summary>
        /// Populates the Export dialog tree and gets the selected objects for export
        /// </summary>
        /// <param name="nodeObject">Root node object for export</param>
        /// <returns>Resultant tree node</returns>
        private TreeNode PopulateTree(IPSNode nodeObject)
        {
            // Create the tree node out of the object
            TreeNode tnObject = new TreeNode(nodeObject.GetName(true));
            // The tag keeps the type and GUID so the selection can be filtered later without
            // querying the project structure again.
            tnObject.Tag = new MetaObjectTagValue()
            {
                ObjectType = nodeObject.ObjectType,
                ObjectGuid = nodeObject.ObjectGuid
            };

            // Populate the child nodes
            if (nodeObject.GetNodes().Length > 0)
            {
                foreach (IPSNode childNode in nodeObject.GetNodes())
                {

                    /**
                        * This block is added, since the project structure browser interface
                        * requires the children nodes to be 'repoened' before obtaining.
                        * The repoening is necessary because the backup simply 'resyncs'
                        * the immediate children nodes, and does not thereby put the deapir
                        * children project node into the current view.
                        */
                    IPSNode ipsNode = Common.ProjectStructure.FindNode(childNode.ObjectGuid, true);
                    // A child without View permission is left out together with its whole subtree,
                    // so nothing beneath it can be picked for export.
                    if (Common.HasPermission(ipsNode.ProjectHandle, ipsNode.ObjectGuid, ObjectPermissionKind.View))
                    {
                        tnObject.Nodes.Add(this.PopulateTree(ipsNode));
                    }
                }
            }

            // End of function
            return tnObject;
        }
        /// <summary>
        /// Refreshes the selection tree
        /// </summary>
        /// <param name="tnObject">Tree node at which we have to start with selection</param>
        private void RefreshSelection(TreeNode tnObject)
        {
            // If the current node is checked, collect all the curves
            if (tnObject.Checked == true)
            {
                MetaObjectTagValue metaObjectTagVal = tnObject.Tag as MetaObjectTagValue;
                if (metaObjectTagVal != null)
                {
                    // Only nodes whose object type implements ITrackFile are collected. A ticked
                    // folder adds nothing itself; its tracks are picked up because the cascade
                    // ticked them too.
                    if (typeof(ITrackFile).IsAssignableFrom(metaObjectTagVal.ObjectType) == true)
                    {
                        listCurveTracks.Add(metaObjectTagVal.ObjectGuid);
                    }
                }
            }

            // If the current node has child nodes, then repeat the above selection for child nodes
            if (tnObject.Nodes.Count > 0)
            {
                foreach (TreeNode childNodes in tnObject.Nodes)
                {
                    this.RefreshSelection(childNodes);
                }
            }
        }
        #endregion Private Methods

        #region Event Handlers
        /// <summary>
        /// Eventhandler called when export button get clicked
        /// </summary>
        /// <param name="sender">Object that raised this event</param>
        /// <param name="e">Event argument that contains this event</param>
        private void OnExportButtonClick(object sender, EventArgs e)
        {
            //If there is no selection and the corresponding messagebox is shown, there is no need to cancel the operation
            this.listCurveTracks.Clear();
            // Walks the tree from its single root, so ShowSelectionTree must have been called
            // first; with an empty tree Nodes[0] throws. Clearing the list just before means
            // repeated Export clicks don't gather duplicate GUIDs.
            this.RefreshSelection(this.tvProfileData.Nodes[0]);

            // Ensure that something is selected
            if (this.SelectedTracks.Count > 0)
            {
                // Create the folder browser dialog
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                folderBrowserDialog.Description = Resources.ExportFolderBrowserDialogText;
                folderBrowserDialog.ShowNewFolderButton = true;

                // Show the folder browser dialog and get the selected item
                DialogResult dialogResult = folderBrowserDialog.ShowDialog(this);
                // If the folder browser is cancelled, this dialog stays open with the collected
                // tracks kept and the previous path unchanged.
                if (dialogResult == DialogResult.OK)
                {
                    // Store the selected path and processing for closing
                    this.selectedPath = folderBrowserDialog.SelectedPath;
                    // Setting OK lets the caller of ShowDialog tell a confirmed export from the
                    // Cancel result assigned to CloseButton.
                    this.DialogResult = DialogResult.OK;
                    //Close the dialog so that the available values can be accessed outside
                    this.Close();
                }
            }
            else
            {
                // Show warning to select atleast 1 item to export
                MessageBox.Show(this, Resources.ExportNoSelectionMessage, Resources.Export);
            }
        }

        /// <summary>
        /// Method trigggered when user clicks on checkbox of any Node
        /// </summary>
        /// <param name="sender">Object that raised this event</param>
        /// <param name="e">Event argument that contains this event</param>
        private void OnTreeviewNodeAfterCheck(object sender, TreeViewEventArgs e)
        {

            // Setting Checked inside this handler raises AfterCheck again for every node it
            // touches. The flag makes those nested events return at once, so the cascade runs only
            // once, for the node the user clicked.
            if (this.isCheckedOpertaionPerforming == true)
            {
                return;
            }
            try
            {
                this.isCheckedOpertaionPerforming = true;
                // BeginUpdate suppresses repainting while many nodes change; the finally block
                // always ends the update and clears the flag, even if the cascade throws.
                this.tvProfileData.BeginUpdate();
                //Apply the check state to all child nodes
                foreach (TreeNode childNode in e.Node.Nodes)
                {
                    this.CheckChildNodeRecurrsive(childNode, e.Node.Checked);
                }
                //Check the parent all the time and if nothing is selected the parent will be deselected in integrity check
                this.CheckParentNodeRecurrsive(e.Node.Parent);
            }
            finally
            {
                this.isCheckedOpertaionPerforming = false;
                this.tvProfileData.EndUpdate();
            }
        }

        /// <summary>
        /// Recurrsively set check on all the child node
        /// </summary>
        /// <param name="parentNode">Node whose check state is set</param>
        /// <param name="isChecked">Check state to apply</param>
        private void CheckChildNodeRecurrsive(TreeNode parentNode, bool isChecked)
        {
            // Sets the node itself, so the first call covers the direct child of the clicked node;
            // the loop and recursion then reach every deeper level.
            parentNode.Checked = isChecked;
            foreach (TreeNode childNode in parentNode.Nodes)
            {
                childNode.Checked = isChecked;
                if (childNode.Nodes.Count > 0)
                {
                    this.CheckChildNodeRecurrsive(childNode, isChecked);
                }
            }

        }

        /// <summary>
        /// Recurrsively check if all of the child nodes are selected and decide the status of parent node
        /// </summary>
        /// <param name="node">Node whose check state is decided</param>

        private void CheckParentNodeRecurrsive(TreeNode node)
        {
            if (node != null)
            {
                bool isSelected = true;
                foreach (TreeNode child in node.Nodes)
                {
                    if (child.Checked == false)
                    {
                        isSelected = false;
                        break;
                    }
                }
                // A parent stays ticked only while every child is ticked, so unticking one leaf
                // unticks each ancestor up to the root. This recursion stops at the root, whose
                // Parent is null.
                node.Checked = isSelected;
                CheckParentNodeRecurrsive(node.Parent);
            }
        }

        /// <summary>
        /// This dialog provides no help keyword.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            // Returning null string
            return null;
        }

        /// <summary>
        /// Provides the URL for the WIN HELP file
        /// </summary>
        /// <returns>WINHELP url in string format</returns>
        public string GetOnlineHelpUrl()
        {
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_100040b.html#wp1094088";
        }
        #endregion Event Handlers

        #region Designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportDialog));
            this.panel1 = new Panel();
            this.tvProfileData = new TreeView();
            this.panel2 = new Panel();
            this.ExportButton = new Button();
            this.CloseButton = new Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tvProfileData);
            this.panel1.Name = "panel1";
            // 
            // tvProfileData
            // 
            resources.ApplyResources(this.tvProfileData, "tvProfileData");
            this.tvProfileData.CheckBoxes = true;
            this.tvProfileData.Name = "tvProfileData";
            this.tvProfileData.AfterCheck += new TreeViewEventHandler(this.OnTreeviewNodeAfterCheck);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.ExportButton);
            this.panel2.Controls.Add(this.CloseButton);
            this.panel2.Name = "panel2";
            // 
            // ExportButton
            // 
            resources.ApplyResources(this.ExportButton, "ExportButton");
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new EventHandler(this.OnExportButtonClick);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            // 
            // ExportDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "ExportDialog";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Designer

        /// <summary>
        /// To have metadata for the data information in "Tag" property of TreeNodes
        /// </summary>
        private class MetaObjectTagValue
        {
            /// <summary>
            /// Type of the object
            /// </summary>
            internal Type ObjectType
            {
                get;
                set;
            }

            /// <summary>
            /// GUID of the object
            /// </summary>
            internal Guid ObjectGuid
            {
                get;
                set;
            }
        }
    }
}
