/*
 * Shows a module's identity data (vendor name and ID, product name and code, major and minor
 * revision) in a WinForms editor page, bound through _bindingSourceDeviceInfo to a
 * LocalModuleModelBase. Register must run first: it stores the model, creates and loads the
 * UpdateHandler, then attaches the bindings, with _bLoading set so the combo box handler ignores
 * events raised while loading. Reload, Save and Unregister all go through that handler. Saving is
 * skipped while the page is hidden, and showing the page reloads if the model reports NeedsReload.
 * Dispose calls Unregister, which releases the handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    [AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_module_general.htm")]
    public class ModuleEditorPage : UserControl, IEditorPage, IEditorPageAppearance, IVerticalTabPageAppearance, IVisibleEditor
    {
        public ModuleEditorPage()
        {
            InitializeComponent();
        }

        private LocalModuleModelBase _configModel = null;
        public void Register(IConnectorEditor editor, LocalModuleModelBase model)
        {
            ((System.ComponentModel.ISupportInitialize)_bindingSourceDeviceInfo).BeginInit(); // beginInit: for improved performence
            try
            {
                // The model has to be stored before UpdateHandler is built and reloaded, because
                // the handler is given _configModel.
                _configModel = model; // model has to be initialized before calling Reload()
                _bLoading = true;   // prevent refresh of ComboBox
                this.Editor = editor;

                _updateHandler = new Parameters.UpdateHandler(editor, _configModel);
                _updateHandler.Reload();

                _bindingSourceDeviceInfo.DataSource = _configModel;

                // Only a LegacyLocalModuleModel provides a module list. For any other model the
                // combo box gets no data source, and its visibility still comes from
                // ModuleSelectionVisible.
                LegacyLocalModuleModel config = _configModel as LegacyLocalModuleModel;
                if (config != null)
                {
                    _cBModuleSelection.DataSource = config.ModuleList;
                    _cBModuleSelection.SelectedItem = config.SelectedModule;
                    // Value and Key match the KeyValuePair<string, string> items that
                    // _cBModuleSelection_SelectedValueChanged expects.
                    _cBModuleSelection.DisplayMember = "Value";
                    _cBModuleSelection.ValueMember = "Key";
                }
                // Changes the visibility of ComboBox and label dependent for module selection editor. If ModuleSelectionVisible = true, module selection is visible in editor
                _cBModuleSelection.DataBindings.Add("Visible", _configModel, "ModuleSelectionVisible");
                _lbModuleSelection.DataBindings.Add("Visible", _configModel, "ModuleSelectionVisible");                
            }
            catch{}
            finally
            {
                // The finally block runs even when registration throws, so the loading flag is
                // always cleared and EndInit always pairs with BeginInit.
                _bLoading = false; // opened
                ((System.ComponentModel.ISupportInitialize)_bindingSourceDeviceInfo).EndInit();
            }
        }
        
        public void Unregister()
        {
            if (_updateHandler != null)
                _updateHandler.Dispose();
        }

        /// <summary>
        /// This stays null until Register runs, so Reload, Save and Unregister do nothing before
        /// then.
        /// </summary>
        Parameters.UpdateHandler _updateHandler = null;
        /// <summary>
        /// While true, selection changes in the combo box are not written back to the model.
        /// </summary>
        bool _bLoading = false;
        public void Reload()
        {
            if (_updateHandler != null)
            {
                try
                {
                    _bLoading = true;
                    _updateHandler.Reload();
                }
                finally
                {
                    _bLoading = false;
                }
            }
        }

        /// <summary>
        /// Because _isHidden starts true, nothing is saved until the host sets IsHidden to false.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_updateHandler != null && !_isHidden)
                _updateHandler.Save(bCommit, true);
        }

        #region IEditorPage Members

        public string PageName
        {
            get { return Strings.GeneralConfigurationPageName; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        #endregion

        #region IEditorPage Members

        public IConnectorEditor Editor { get; set; }

        #endregion

        #region IEditorPage Members

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        #endregion

        #region IPagePreprocess Members

        public string PageIdentifier
        {
            get { return "ModuleEditorPage"; }
        }

        #endregion
        #region IEditorPageAppearance Members

        public Color BackgroundColor
        {
            get { return Color.Empty; }
            set { }
        }

        public Color MarkerColor
        {
            get { return Color.Empty; }
            set { }
        }

        public string ToolTipText { get { return ""; } }

        #endregion

        private void _cBModuleSelection_SelectedValueChanged(object sender, EventArgs e)
        {
            // The type check also filters out a null SelectedItem, for example when the list is
            // empty.
            if (!_bLoading && _cBModuleSelection.SelectedItem is KeyValuePair<string, string>)
            {
                KeyValuePair<string, string> pair = (KeyValuePair<string, string>)_cBModuleSelection.SelectedItem;
                LegacyLocalModuleModel config = _configModel as LegacyLocalModuleModel;
                if (config != null)
                    config.SelectedModule = pair;
            }
        }

        /// <summary>
        /// The page is treated as hidden until the host reports that it is visible.
        /// </summary>
        private bool _isHidden = true;
        private void _cBModuleSelection_VisibleChanged(object sender, EventArgs e)
        {
            // Runs only while the table itself is visible. Row 0 holds the module label and combo
            // box; it is set to absolute height 0 and the panel then shrinks to fit its remaining
            // content.
            if (!_cBModuleSelection.Visible && _tableLayoutPanel.Visible)
            {
                _tableLayoutPanel.Controls.Remove(_lbModuleSelection);
                _tableLayoutPanel.Controls.Remove(_cBModuleSelection);
                _tableLayoutPanel.RowStyles[0].SizeType = SizeType.Absolute;
                _tableLayoutPanel.RowStyles[0].Height = 0;
                _tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                _tableLayoutPanel.AutoSize = true;
            }
        }

        #region IVisibleEditor Members

        public bool IsHidden
        {
            get { return _isHidden; }
            set
            {
                // Only a real change of state counts. On a change from hidden to visible, the
                // model is reloaded first if it needs it, and then the flag is updated.
                if (_isHidden != value)
                {
                    if (value == false && _configModel.NeedsReload)
                        Reload();
                    _isHidden = value;
                }
            }
        }

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // components is always created in InitializeComponent, so whenever disposing is true
            // the handler is unregistered.
            if (disposing && (components != null))
            {
                this.Unregister();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Sets the control ranges: minor revision 1 to 255, major revision 1 to 127, vendor ID 1
        /// to 10000, and product code 0 to 65535 (no Minimum is set, so it keeps the default of 0).
        /// Each Writable or ReadOnly model property is bound to the matching field's Enabled or
        /// ReadOnly state.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleEditorPage));
            this.panel1 = new System.Windows.Forms.Panel();
            this.expandableGroupBox1 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._pBENIPLogo = new System.Windows.Forms.PictureBox();
            this._lbVendorName = new System.Windows.Forms.Label();
            this._tBVendorName = new System.Windows.Forms.TextBox();
            this._numMinorRevision = new System.Windows.Forms.NumericUpDown();
            this._lbVendorID = new System.Windows.Forms.Label();
            this._lbMinorRevision = new System.Windows.Forms.Label();
            this._numMajorRevision = new System.Windows.Forms.NumericUpDown();
            this._numVendorID = new System.Windows.Forms.NumericUpDown();
            this._lbProductName = new System.Windows.Forms.Label();
            this._lbMajorRevision = new System.Windows.Forms.Label();
            this._numProductCode = new System.Windows.Forms.NumericUpDown();
            this._tBProductName = new System.Windows.Forms.TextBox();
            this._lbProductCode = new System.Windows.Forms.Label();
            this._lbModuleSelection = new System.Windows.Forms.Label();
            this._cBModuleSelection = new System.Windows.Forms.ComboBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._bindingSourceDeviceInfo = new System.Windows.Forms.BindingSource(this.components);
            this.panel1.SuspendLayout();
            this.expandableGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pBENIPLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMinorRevision)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMajorRevision)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVendorID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numProductCode)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSourceDeviceInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.expandableGroupBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // expandableGroupBox1
            // 
            resources.ApplyResources(this.expandableGroupBox1, "expandableGroupBox1");
            this.expandableGroupBox1.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBox1.Controls.Add(this._tableLayoutPanel);
            this.expandableGroupBox1.Controls.Add(this._pBENIPLogo);
            this.expandableGroupBox1.ExpandedHeight = 234;
            this.expandableGroupBox1.HeaderFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBox1.HeaderTooltip = null;
            this.expandableGroupBox1.Name = "expandableGroupBox1";
            // 
            // _pBENIPLogo
            // 
            this._pBENIPLogo.Image = Strings.EtherNetIPLogo;
            resources.ApplyResources(this._pBENIPLogo, "_pBENIPLogo");
            this._pBENIPLogo.Name = "_pBENIPLogo";
            this._pBENIPLogo.TabStop = false;
            // 
            // _lbVendorName
            // 
            resources.ApplyResources(this._lbVendorName, "_lbVendorName");
            this._lbVendorName.Name = "_lbVendorName";
            // 
            // _tBVendorName
            // 
            resources.ApplyResources(this._tBVendorName, "_tBVendorName");
            this._tBVendorName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourceDeviceInfo, "VendorName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._tBVendorName.DataBindings.Add(new System.Windows.Forms.Binding("ReadOnly", this._bindingSourceDeviceInfo, "VendorNameReadOnly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._tBVendorName.Name = "_tBVendorName";
            this._tBVendorName.ReadOnly = true;
            // 
            // _numMinorRevision
            // 
            resources.ApplyResources(this._numMinorRevision, "_numMinorRevision");
            this._numMinorRevision.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSourceDeviceInfo, "MinorRevision", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._numMinorRevision.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._bindingSourceDeviceInfo, "MinorRevisionWritable", true));
            this._numMinorRevision.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this._numMinorRevision.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numMinorRevision.Name = "_numMinorRevision";
            this._numMinorRevision.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _lbVendorID
            // 
            resources.ApplyResources(this._lbVendorID, "_lbVendorID");
            this._lbVendorID.Name = "_lbVendorID";
            // 
            // _lbMinorRevision
            // 
            resources.ApplyResources(this._lbMinorRevision, "_lbMinorRevision");
            this._lbMinorRevision.Name = "_lbMinorRevision";
            // 
            // _numMajorRevision
            // 
            resources.ApplyResources(this._numMajorRevision, "_numMajorRevision");
            this._numMajorRevision.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSourceDeviceInfo, "MajorRevision", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._numMajorRevision.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._bindingSourceDeviceInfo, "MajorRevisionWritable", true));
            this._numMajorRevision.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            this._numMajorRevision.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numMajorRevision.Name = "_numMajorRevision";
            this._numMajorRevision.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _numVendorID
            // 
            resources.ApplyResources(this._numVendorID, "_numVendorID");
            this._numVendorID.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSourceDeviceInfo, "VendorID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._numVendorID.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._bindingSourceDeviceInfo, "VendorIdWritable", true));
            this._numVendorID.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this._numVendorID.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numVendorID.Name = "_numVendorID";
            this._numVendorID.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _lbProductName
            // 
            resources.ApplyResources(this._lbProductName, "_lbProductName");
            this._lbProductName.Name = "_lbProductName";
            // 
            // _lbMajorRevision
            // 
            resources.ApplyResources(this._lbMajorRevision, "_lbMajorRevision");
            this._lbMajorRevision.Name = "_lbMajorRevision";
            // 
            // _numProductCode
            // 
            resources.ApplyResources(this._numProductCode, "_numProductCode");
            this._numProductCode.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSourceDeviceInfo, "ProductCode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._numProductCode.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._bindingSourceDeviceInfo, "ProductCodeWritable", true));
            this._numProductCode.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this._numProductCode.Name = "_numProductCode";
            this._numProductCode.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _tBProductName
            // 
            resources.ApplyResources(this._tBProductName, "_tBProductName");
            this._tBProductName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourceDeviceInfo, "ProductName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._tBProductName.DataBindings.Add(new System.Windows.Forms.Binding("ReadOnly", this._bindingSourceDeviceInfo, "ProductNameReadOnly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._tBProductName.Name = "_tBProductName";
            this._tBProductName.ReadOnly = true;
            // 
            // _lbProductCode
            // 
            resources.ApplyResources(this._lbProductCode, "_lbProductCode");
            this._lbProductCode.Name = "_lbProductCode";
            // 
            // _lbModuleSelection
            // 
            resources.ApplyResources(this._lbModuleSelection, "_lbModuleSelection");
            this._lbModuleSelection.Name = "_lbModuleSelection";
            // 
            // _cBModuleSelection
            // 
            resources.ApplyResources(this._cBModuleSelection, "_cBModuleSelection");
            this._cBModuleSelection.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._bindingSourceDeviceInfo, "ModuleSelectionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cBModuleSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cBModuleSelection.FormattingEnabled = true;
            this._cBModuleSelection.Name = "_cBModuleSelection";
            this._cBModuleSelection.SelectedValueChanged += new System.EventHandler(this._cBModuleSelection_SelectedValueChanged);
            this._cBModuleSelection.VisibleChanged += new System.EventHandler(this._cBModuleSelection_VisibleChanged);
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._cBModuleSelection, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._lbModuleSelection, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._tBVendorName, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._lbMinorRevision, 0, 6);
            this._tableLayoutPanel.Controls.Add(this._numMinorRevision, 1, 6);
            this._tableLayoutPanel.Controls.Add(this._lbVendorName, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._lbVendorID, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._lbMajorRevision, 0, 5);
            this._tableLayoutPanel.Controls.Add(this._numMajorRevision, 1, 5);
            this._tableLayoutPanel.Controls.Add(this._numVendorID, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._lbProductName, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._lbProductCode, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._numProductCode, 1, 4);
            this._tableLayoutPanel.Controls.Add(this._tBProductName, 1, 3);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _bindingSourceDeviceInfo
            // 
            this._bindingSourceDeviceInfo.DataSource = typeof(PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter.LocalModuleModelBase);
            // 
            // ModuleEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "ModuleEditorPage";
            this.panel1.ResumeLayout(false);
            this.expandableGroupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._pBENIPLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMinorRevision)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMajorRevision)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVendorID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numProductCode)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSourceDeviceInfo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBox1;
        private System.Windows.Forms.ComboBox _cBModuleSelection;
        private System.Windows.Forms.Label _lbModuleSelection;
        private System.Windows.Forms.PictureBox _pBENIPLogo;
        private System.Windows.Forms.Label _lbVendorName;
        private System.Windows.Forms.TextBox _tBVendorName;
        private System.Windows.Forms.NumericUpDown _numMinorRevision;
        private System.Windows.Forms.Label _lbVendorID;
        private System.Windows.Forms.Label _lbMinorRevision;
        private System.Windows.Forms.NumericUpDown _numMajorRevision;
        private System.Windows.Forms.NumericUpDown _numVendorID;
        private System.Windows.Forms.Label _lbProductName;
        private System.Windows.Forms.Label _lbMajorRevision;
        private System.Windows.Forms.NumericUpDown _numProductCode;
        private System.Windows.Forms.TextBox _tBProductName;
        private System.Windows.Forms.Label _lbProductCode;
        /// <summary>
        /// At design time this is typed to LocalModuleModelBase so the bindings can resolve
        /// property names. Register replaces it with the actual model instance.
        /// </summary>
        private System.Windows.Forms.BindingSource _bindingSourceDeviceInfo;
        /// <summary>
        /// Column 0 holds the labels and column 1 the editors. Rows 0 to 6 run from module
        /// selection down to minor revision.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    }
}
