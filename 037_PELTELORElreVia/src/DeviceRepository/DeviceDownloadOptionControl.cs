/*
 * A settings page for editing the list of device download server URLs and switching each one on or
 * off. The constructor builds a DownloadUrlsModel and attaches it to the tree-table view, so edits
 * in the view change the model's rows directly. Save writes the model back to the options store,
 * and the Delete key removes the selected rows. Whether the URL list can be changed, and whether
 * the default server line appears, both depend on DownloadServerHelper.IsUsingSecureServer.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
    using System;
    using System.ComponentModel;
    using System.Resources;

    using PELTELOR.ElreVia.Controls.Controls;

    public class DeviceDownloadOptionControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Owns every row shown in _urlsView; Save and the Delete handler both act on this one
        /// instance.
        /// </summary>
        private DownloadUrlsModel _model;
        private IContainer components;
        private System.Windows.Forms.Label _downloadServerLabel;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _urlsView;
        private System.Windows.Forms.TextBox _standardDownloadServerTextBox;
        private System.Windows.Forms.Label _labelSecureDLInfo;

        public DeviceDownloadOptionControl()
        {
            this.InitializeComponent();

            _model = new DownloadUrlsModel();

            // The designer leaves Model null, so the view shows nothing until this assignment.
            _urlsView.Model = _model;

            // When security is enabled, the standard device repository is not shown.
            string stDefaultRepository = OptionsHelper.DeviceDownloadDefaultServer;
            if (!DownloadServerHelper.IsUsingSecureServer() && !string.IsNullOrWhiteSpace(stDefaultRepository))
            {
                _standardDownloadServerTextBox.Text = string.Format(Strings.DeviceDownloadStandardDownloadServerInfo, stDefaultRepository);
                _standardDownloadServerTextBox.Show();
            }
            else
            {
                // When the default-server line is hidden, the list grows by the text box's height
                // so the page has no empty gap.
                _urlsView.Height += _standardDownloadServerTextBox.Height;
                _standardDownloadServerTextBox.Hide();
            }

            // Overrides the designer's false, so a cell opens its editor as soon as it is
            // selected.
            _urlsView.ImmediateEdit = true;
        }

        /// <summary>
        /// Always returns true and never sets stMessage or failedControl. Deactivated URLs are
        /// saved even in secure mode, because the Active column stays editable there.
        /// </summary>
        public bool Save(ref string stMessage, ref System.Windows.Forms.Control failedControl)
        {
            // Save is not enable when security is used, as the URls that will be used are fixed.
            if (!DownloadServerHelper.IsUsingSecureServer())
            {
                _model.SaveUrls();
            }
            _model.SaveDeactivatedUrls();
            return true;
        }

        private void OnServersTreeTableViewKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // When security is enabled, there's no user-specific list of device-repository URLs to be changed.
            if ((e.KeyCode == System.Windows.Forms.Keys.Delete) && !DownloadServerHelper.IsUsingSecureServer())
            {
                // Maps each selected view row back to its model node; the model only holds
                // DownloadUrlNode rows, so the cast holds.
                DownloadUrlNode[] downloadUrlNodes = new DownloadUrlNode[_urlsView.SelectedNodes.Count];
                for (int i = 0; i < downloadUrlNodes.Length; ++i)
                {
                    downloadUrlNodes[i] = (DownloadUrlNode)_urlsView.GetModelNode(_urlsView.SelectedNodes[i]);
                }
                ((DownloadUrlsModel)_urlsView.Model).RemoveUrls(downloadUrlNodes);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs on load and on every resize, so the column split follows the view's current
            // width.
            AdjustColumnWidth();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            AdjustColumnWidth();
        }

        private void AdjustColumnWidth()
        {
            // Five pixels are kept back for the border. For example, a 505-pixel view gives 500,
            // split into 450 for the URL column and 50 for the Active column.
            int nTreeTableViewWidth = _urlsView.Width - 5;

            // The split is applied only when exactly the two columns built by DownloadUrlsModel
            // exist.
            if (_urlsView.Columns.Count == 2)
            {
                _urlsView.Columns[0].Width = (int)(nTreeTableViewWidth * 0.9);
                _urlsView.Columns[1].Width = (int)(nTreeTableViewWidth * 0.1);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: positions and texts come from the resources, the view allows
        /// multi-select and double-click editing, and KeyDown is wired to the Delete handler; the
        /// constructor later sets Model and ImmediateEdit.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceDownloadOptionControl));
            this._downloadServerLabel = new System.Windows.Forms.Label();
            this._urlsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._standardDownloadServerTextBox = new System.Windows.Forms.TextBox();
            this._labelSecureDLInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _downloadServerLabel
            // 
            resources.ApplyResources(this._downloadServerLabel, "_downloadServerLabel");
            this._downloadServerLabel.Name = "_downloadServerLabel";
            // 
            // _urlsView
            // 
            this._urlsView.AllowColumnReorder = false;
            resources.ApplyResources(this._urlsView, "_urlsView");
            this._urlsView.AutoRestoreSelection = false;
            this._urlsView.BackColor = System.Drawing.SystemColors.Window;
            this._urlsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._urlsView.DoNotShrinkColumnsAutomatically = false;
            this._urlsView.ForceFocusOnClick = false;
            this._urlsView.GridLines = true;
            this._urlsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._urlsView.HideSelection = false;
            this._urlsView.ImmediateEdit = false;
            this._urlsView.Indent = 20;
            this._urlsView.KeepColumnWidthsAdjusted = false;
            this._urlsView.Model = null;
            this._urlsView.MultiSelect = true;
            this._urlsView.Name = "_urlsView";
            this._urlsView.NoSearchStrings = false;
            this._urlsView.OnlyWhenFocused = false;
            this._urlsView.OpenEditOnDblClk = true;
            this._urlsView.ReadOnly = false;
            this._urlsView.Scrollable = true;
            this._urlsView.ShowLines = false;
            this._urlsView.ShowPlusMinus = false;
            this._urlsView.ShowRootLines = false;
            this._urlsView.ToggleOnDblClk = false;
            this._urlsView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnServersTreeTableViewKeyDown);
            // 
            // _standardDownloadServerTextBox
            // 
            resources.ApplyResources(this._standardDownloadServerTextBox, "_standardDownloadServerTextBox");
            this._standardDownloadServerTextBox.BackColor = System.Drawing.SystemColors.Control;
            this._standardDownloadServerTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._standardDownloadServerTextBox.Name = "_standardDownloadServerTextBox";
            this._standardDownloadServerTextBox.ReadOnly = true;
            // 
            // _labelSecureDLInfo
            // 
            resources.ApplyResources(this._labelSecureDLInfo, "_labelSecureDLInfo");
            this._labelSecureDLInfo.Name = "_labelSecureDLInfo";
            // 
            // DeviceDownloadOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._labelSecureDLInfo);
            this.Controls.Add(this._standardDownloadServerTextBox);
            this.Controls.Add(this._urlsView);
            this.Controls.Add(this._downloadServerLabel);
            this.Name = "DeviceDownloadOptionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
