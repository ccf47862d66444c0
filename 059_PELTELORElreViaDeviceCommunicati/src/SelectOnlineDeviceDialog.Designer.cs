namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceEditor;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    partial class SelectOnlineDeviceDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> The resource disposing flag. </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectOnlineDeviceDialog));
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._divider = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this._networkPathTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this._networkPathRichTextBox = new System.Windows.Forms.RichTextBox();
            this._networkImageList = new System.Windows.Forms.ImageList(this.components);
            this._cbFilterDevices = new System.Windows.Forms.CheckBox();
            this._flowButtons = new FlowLayoutPanel();
            this._addGatewayButton = new Button();
            this._addDeviceButton = new Button();
            this._deletePathButton = new Button();
            this._scanNetworkButton = new Button();
            this._btnExtendedScan = new Button();
            this._btnWink = new Button();
            this.panel1.SuspendLayout();
            this._flowButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._networkPathTreeTableView);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this._networkPathRichTextBox);
            this.panel1.Name = "panel1";
            // 
            // _networkPathTreeTableView
            // 
            this._networkPathTreeTableView.AllowColumnReorder = false;
            this._networkPathTreeTableView.AutoRestoreSelection = false;
            this._networkPathTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._networkPathTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._networkPathTreeTableView, "_networkPathTreeTableView");
            this._networkPathTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._networkPathTreeTableView.ForceFocusOnClick = false;
            this._networkPathTreeTableView.GridLines = false;
            this._networkPathTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._networkPathTreeTableView.HideSelection = false;
            this._networkPathTreeTableView.ImmediateEdit = false;
            this._networkPathTreeTableView.Indent = 20;
            this._networkPathTreeTableView.KeepColumnWidthsAdjusted = true;
            this._networkPathTreeTableView.Model = null;
            this._networkPathTreeTableView.MultiSelect = false;
            this._networkPathTreeTableView.Name = "_networkPathTreeTableView";
            this._networkPathTreeTableView.NoSearchStrings = false;
            this._networkPathTreeTableView.OnlyWhenFocused = false;
            this._networkPathTreeTableView.OpenEditOnDblClk = false;
            this._networkPathTreeTableView.ReadOnly = false;
            this._networkPathTreeTableView.Scrollable = true;
            this._networkPathTreeTableView.ShowLines = true;
            this._networkPathTreeTableView.ShowPlusMinus = true;
            this._networkPathTreeTableView.ShowRootLines = true;
            this._networkPathTreeTableView.ToggleOnDblClk = false;
            this._networkPathTreeTableView.SelectionChanged += new EventHandler(this._networkPathTreeTableView_SelectionChanged);
            this._networkPathTreeTableView.DoubleClick += new EventHandler(this.NetworkPathTreeTableView_DoubleClick);
            this._networkPathTreeTableView.KeyUp += new System.Windows.Forms.KeyEventHandler(this._networkPathTreeTableView_KeyUp);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // _networkPathRichTextBox
            // 
            resources.ApplyResources(this._networkPathRichTextBox, "_networkPathRichTextBox");
            this._networkPathRichTextBox.Name = "_networkPathRichTextBox";
            this._networkPathRichTextBox.ReadOnly = true;
            // 
            // _networkImageList
            // 
            this._networkImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_networkImageList.ImageStream")));
            this._networkImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._networkImageList.Images.SetKeyName(0, "DeviceCorrectTarget.bmp");
            this._networkImageList.Images.SetKeyName(1, "DeviceWrongTarget.bmp");
            this._networkImageList.Images.SetKeyName(2, "Router.bmp");
            this._networkImageList.Images.SetKeyName(3, "");
            this._networkImageList.Images.SetKeyName(4, "");
            this._networkImageList.Images.SetKeyName(5, "");
            // 
            // _cbFilterDevices
            // 
            resources.ApplyResources(this._cbFilterDevices, "_cbFilterDevices");
            this._cbFilterDevices.Name = "_cbFilterDevices";
            this._cbFilterDevices.UseVisualStyleBackColor = true;
            this._cbFilterDevices.Click += new System.EventHandler(this._cbFilterDevices_Click);
            // 
            // _flowButtons
            // 
            resources.ApplyResources(this._flowButtons, "_flowButtons");
            this._flowButtons.Controls.Add(this._addGatewayButton);
            this._flowButtons.Controls.Add(this._addDeviceButton);
            this._flowButtons.Controls.Add(this._deletePathButton);
            this._flowButtons.Controls.Add(this._scanNetworkButton);
            this._flowButtons.Controls.Add(this._btnExtendedScan);
            this._flowButtons.Controls.Add(this._btnWink);
            this._flowButtons.Name = "_flowButtons";
            // 
            // _addGatewayButton
            // 
            resources.ApplyResources(this._addGatewayButton, "_addGatewayButton");
            this._addGatewayButton.Name = "_addGatewayButton";
            this._addGatewayButton.Click += new System.EventHandler(this._addGatewayButton_Click);
            // 
            // _addDeviceButton
            // 
            resources.ApplyResources(this._addDeviceButton, "_addDeviceButton");
            this._addDeviceButton.Name = "_addDeviceButton";
            this._addDeviceButton.Click += new System.EventHandler(this._addDeviceButton_Click);
            // 
            // _deletePathButton
            // 
            resources.ApplyResources(this._deletePathButton, "_deletePathButton");
            this._deletePathButton.Name = "_deletePathButton";
            this._deletePathButton.Click += new System.EventHandler(this._deletePathButton_Click);
            // 
            // _scanNetworkButton
            // 
            resources.ApplyResources(this._scanNetworkButton, "_scanNetworkButton");
            this._scanNetworkButton.Name = "_scanNetworkButton";
            this._scanNetworkButton.Click += new System.EventHandler(this._scanNetworkButton_Click);
            // 
            // _btnExtendedScan
            // 
            resources.ApplyResources(this._btnExtendedScan, "_btnExtendedScan");
            this._btnExtendedScan.Name = "_btnExtendedScan";
            this._btnExtendedScan.UseVisualStyleBackColor = true;
            this._btnExtendedScan.Click += new System.EventHandler(this.OnbtnExtendedScan_Click);
            // 
            // _btnWink
            // 
            resources.ApplyResources(this._btnWink, "_btnWink");
            this._btnWink.Name = "_btnWink";
            this._btnWink.UseVisualStyleBackColor = true;
            this._btnWink.Click += new System.EventHandler(this._btnWink_Click);
            // 
            // SelectOnlineDeviceDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._flowButtons);
            this.Controls.Add(this._cbFilterDevices);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectOnlineDeviceDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this._flowButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// cancel button.
        /// </summary>
        private Button _cancelButton;

        /// <summary>
        /// ok button.
        /// </summary>
        private Button _okButton;

        /// <summary>
        /// divider between top and bottom area.
        /// </summary>
        private Label _divider;

        /// <summary>
        /// label with "select a device for command ... " text.
        /// </summary>
        private Label label1;

        /// <summary>
        /// panel containing the network path tree table view and rich text box.
        /// </summary>
        private Panel panel1;

        /// <summary>
        /// the table view showing the network path.
        /// </summary>
        private TreeTableView _networkPathTreeTableView;

        /// <summary>
        /// splitter between tree table view and rich text box.
        /// </summary>
        private Splitter splitter1;

        /// <summary>
        /// rich text box showing network path details.
        /// </summary>
        private RichTextBox _networkPathRichTextBox;

        /// <summary>
        /// tree table view images.
        /// </summary>
        private ImageList _networkImageList;

        /// <summary>
        /// check box for device filtering.
        /// </summary>
        private CheckBox _cbFilterDevices;

        /// <summary>
        /// Flow Layout Panel containin buttons.
        /// </summary>
        private FlowLayoutPanel _flowButtons;

        /// <summary>
        /// Button to add new gateway.
        /// </summary>
        private Button _addGatewayButton;

        /// <summary>
        /// Button to add new device.
        /// </summary>
        private Button _addDeviceButton;

        /// <summary>
        /// Button to start new network scan.
        /// </summary>
        private Button _scanNetworkButton;

        /// <summary>
        /// deletePathButton.
        /// </summary>
        private Button _deletePathButton;

        /// <summary>
        /// extendedScanButton.
        /// </summary>
        private Button _btnExtendedScan;

        /// <summary>
        /// _btnWink.
        /// </summary>
        private Button _btnWink;
    }
}
