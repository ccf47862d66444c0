/*
 * Shows and edits a trend recording object's storage settings: the maximum number of variables,
 * the storage interval in milliseconds, and a limit that is none, a record count, or a storage
 * size with a unit. The constructor builds the controls and then a controller over the object,
 * whose Initialize fills them through the model-listener methods. Control events forward user
 * edits to the controller. Values pushed from the controller are written under the
 * _bFromController flag, so their change events don't go back. OK commits the controller's working
 * copy to the object; Cancel closes without calling the controller.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TrendRecordingObjects;

using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage
{
    /// <summary>
    /// The dialog for the configration of the trend storage of a trend recording object.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_trend_storage.htm")]
    internal sealed class TrendStorageConfigDialog : Form, ITrendStorageConfigModelListener
    {
        private ITrendStorageConfigViewListener _trendStorageConfigViewListener;
        /// <summary>
        /// True only while a model-listener method writes a control. The handlers test it to tell
        /// user edits from pushed values, which would otherwise loop back into the controller and
        /// trigger its checks and prompt again.
        /// </summary>
        private Boolean _bFromController;

        private Label _lbMaxCountVariables;
        private IntegerTextBox _tbMaxCountVariables;
        private Label _lblStoreEveryNMilliseconds;
        private IntegerTextBox _tbStoreEveryNMilliseconds;
        private GroupBox _gbLimit;
        private RadioButton _rbStorageSize;
        private RadioButton _rbMaxRecordCount;
        private ComboBox _cmbUnit;
        private NumericUpDown _nudStorageSize;
        private NumericUpDown _nudMaxRecordCount;
        private RadioButton _rbNoLimit;
        private Button _btCancel;
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Button _btOK;
        
        #region ctor and dtor
        /// <summary>
        /// The controls must exist before the controller is created, because Initialize at once
        /// calls back into this dialog to fill them.
        /// </summary>
        public TrendStorageConfigDialog(ITrendRecordingObject2 trendRecordingObject)
            :base()
        {
            InitializeComponent();

            TrendStorageConfigController trendStorageConfigController = new TrendStorageConfigController(this, trendRecordingObject);
            _trendStorageConfigViewListener = trendStorageConfigController;

            _trendStorageConfigViewListener.Initialize();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip created in InitializeComponent, so disposing it releases
            // the tooltip as well.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TrendStorageConfigDialog));
            this._lbMaxCountVariables = new System.Windows.Forms.Label();
            this._tbMaxCountVariables = new IntegerTextBox();
            this._gbLimit = new System.Windows.Forms.GroupBox();
            this._rbNoLimit = new System.Windows.Forms.RadioButton();
            this._cmbUnit = new System.Windows.Forms.ComboBox();
            this._nudStorageSize = new System.Windows.Forms.NumericUpDown();
            this._nudMaxRecordCount = new System.Windows.Forms.NumericUpDown();
            this._rbStorageSize = new System.Windows.Forms.RadioButton();
            this._rbMaxRecordCount = new System.Windows.Forms.RadioButton();
            this._lblStoreEveryNMilliseconds = new System.Windows.Forms.Label();
            this._tbStoreEveryNMilliseconds = new IntegerTextBox();
            this._btCancel = new System.Windows.Forms.Button();
            this._btOK = new System.Windows.Forms.Button();
            ToolTip toolTip = new ToolTip(components);
            this._gbLimit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudStorageSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudMaxRecordCount)).BeginInit();
            this.SuspendLayout();
            // 
            // _lbMaxCountVariables
            // 
            resources.ApplyResources(this._lbMaxCountVariables, "_lbMaxCountVariables");
            this._lbMaxCountVariables.Name = "_lbMaxCountVariables";
            // 
            // _tbMaxCountVariables
            // 
            resources.ApplyResources(this._tbMaxCountVariables, "_tbMaxCountVariables");
            this._tbMaxCountVariables.Name = "_tbMaxCountVariables";
            this._tbMaxCountVariables.TextChanged += new System.EventHandler(this._tbMaxCountVariables_TextChanged);
            // 
            // _gbLimit
            // 
            resources.ApplyResources(this._gbLimit, "_gbLimit");
            this._gbLimit.Controls.Add(this._rbNoLimit);
            this._gbLimit.Controls.Add(this._cmbUnit);
            this._gbLimit.Controls.Add(this._nudStorageSize);
            this._gbLimit.Controls.Add(this._nudMaxRecordCount);
            this._gbLimit.Controls.Add(this._rbStorageSize);
            this._gbLimit.Controls.Add(this._rbMaxRecordCount);
            this._gbLimit.Name = "_gbLimit";
            this._gbLimit.TabStop = false;
            // 
            // _rbNoLimit
            // 
            resources.ApplyResources(this._rbNoLimit, "_rbNoLimit");
            this._rbNoLimit.Name = "_rbNoLimit";
            this._rbNoLimit.TabStop = true;
            this._rbNoLimit.UseVisualStyleBackColor = true;
            this._rbNoLimit.CheckedChanged += new System.EventHandler(this._rbNoLimit_CheckedChanged);
            // 
            // _cmbUnit
            // 
            resources.ApplyResources(this._cmbUnit, "_cmbUnit");
            this._cmbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbUnit.FormattingEnabled = true;
            this._cmbUnit.Name = "_cmbUnit";
            this._cmbUnit.SelectedIndexChanged += new System.EventHandler(this._cmbUnit_SelectedIndexChanged);
            // 
            // _nudStorageSize
            // 
            resources.ApplyResources(this._nudStorageSize, "_nudStorageSize");
            this._nudStorageSize.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
            this._nudStorageSize.Name = "_nudStorageSize";
            this._nudStorageSize.ValueChanged += new System.EventHandler(this._nudStorageSize_ValueChanged);
            // 
            // _nudMaxRecordCount
            // 
            resources.ApplyResources(this._nudMaxRecordCount, "_nudMaxRecordCount");
            this._nudMaxRecordCount.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
            this._nudMaxRecordCount.Name = "_nudMaxRecordCount";
            this._nudMaxRecordCount.ValueChanged += new System.EventHandler(this._nudMaxRecordCount_ValueChanged);
            // 
            // _rbStorageSize
            // 
            resources.ApplyResources(this._rbStorageSize, "_rbStorageSize");
            this._rbStorageSize.Name = "_rbStorageSize";
            this._rbStorageSize.TabStop = true;
            this._rbStorageSize.UseVisualStyleBackColor = true;
            this._rbStorageSize.CheckedChanged += new System.EventHandler(this._rbStorageSize_CheckedChanged);
            toolTip.SetToolTip(this._rbStorageSize, resources.GetString("_rbStorageSize.Tooltip"));
            // 
            // _rbMaxRecordCount
            // 
            resources.ApplyResources(this._rbMaxRecordCount, "_rbMaxRecordCount");
            this._rbMaxRecordCount.Name = "_rbMaxRecordCount";
            this._rbMaxRecordCount.TabStop = true;
            this._rbMaxRecordCount.UseVisualStyleBackColor = true;
            this._rbMaxRecordCount.CheckedChanged += new System.EventHandler(this._rbMaxRecordCount_CheckedChanged);
            // 
            // _lblStoreEveryNMilliseconds
            // 
            resources.ApplyResources(this._lblStoreEveryNMilliseconds, "_lblStoreEveryNMilliseconds");
            this._lblStoreEveryNMilliseconds.Name = "_lblStoreEveryNMilliseconds";
            // 
            // _tbStoreEveryNMilliseconds
            // 
            resources.ApplyResources(this._tbStoreEveryNMilliseconds, "_tbStoreEveryNMilliseconds");
            this._tbStoreEveryNMilliseconds.Name = "_tbStoreEveryNMilliseconds";
            this._tbStoreEveryNMilliseconds.TextChanged += new System.EventHandler(this._tbStoreEveryNMilliseconds_TextChanged);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // TrendStorageConfigDialog
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._tbStoreEveryNMilliseconds);
            this.Controls.Add(this._lblStoreEveryNMilliseconds);
            this.Controls.Add(this._gbLimit);
            this.Controls.Add(this._tbMaxCountVariables);
            this.Controls.Add(this._lbMaxCountVariables);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrendStorageConfigDialog";
            this.ShowInTaskbar = false;
            this._gbLimit.ResumeLayout(false);
            this._gbLimit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nudStorageSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudMaxRecordCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Implementation of ITrendStorageConfigModelListener

        /// <summary>
        /// The text uses the invariant culture. The finally block resets the flag even if the
        /// assignment throws; a flag left set would make every later user edit be ignored.
        /// </summary>
        public void ShowMaxNumberOfVariables(byte byMaxNumberOfVariables)
        {
            _bFromController = true;
            try
            {
                _tbMaxCountVariables.Text = byMaxNumberOfVariables.ToString(NumberFormatInfo.InvariantInfo);
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowStoreEveryNMilliseconds(uint uiStoreEveryNMilliseconds)
        {
            _bFromController = true;
            try
            {
                _tbStoreEveryNMilliseconds.Text = uiStoreEveryNMilliseconds.ToString(NumberFormatInfo.InvariantInfo);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// A position that matches no case leaves the focus where it is.
        /// </summary>
        public void SetFocus(EditorPosition position)
        {
            switch (position)
            {
                case EditorPosition.NoLimit:
                    _rbNoLimit.Focus();
                    break;

                case EditorPosition.CountRecords:
                    _rbMaxRecordCount.Focus();
                    break;

                case EditorPosition.CountRecordsValue:
                    _nudMaxRecordCount.Focus();
                    break;

                case EditorPosition.MaximumStorage:
                    _rbStorageSize.Focus();
                    break;

                case EditorPosition.MaximumStorageValue:
                    _nudStorageSize.Focus();
                    break;

                case EditorPosition.MaximumStorageUnit:
                    _cmbUnit.Focus();
                    break;
            }
        }

        /// <summary>
        /// Only the three value controls can be switched on or off; any other position trips the
        /// assertion in debug builds and is ignored otherwise.
        /// </summary>
        public void SetEnabled(EditorPosition position, bool bEnable)
        {
            switch(position)
            {
                case EditorPosition.CountRecordsValue:
                    _nudMaxRecordCount.Enabled = bEnable;
                    break;

                case EditorPosition.MaximumStorageValue:
                    _nudStorageSize.Enabled = bEnable;
                    break;

                case EditorPosition.MaximumStorageUnit:
                    _cmbUnit.Enabled = bEnable;
                    break;

                default:
                    System.Diagnostics.Debug.Assert(false, "Unexpected call of SetEnabled for EditorPosition value = " + position.ToString());
                    break;
            }
        }

        /// <summary>
        /// For each of the three known kinds exactly one button ends up checked. Each change fires
        /// CheckedChanged, which the flag keeps from reaching the controller.
        /// </summary>
        public void LimitChanged(FileLimit limit)
        {
            _bFromController = true;
            try
            {
                _rbNoLimit.Checked = limit == FileLimit.NoLimit;
                _rbMaxRecordCount.Checked = FileLimit.CountRecords == limit;
                _rbStorageSize.Checked = FileLimit.StorageSize == limit;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void CountRecordsChanged(ulong ulCountRecords)
        {
            _bFromController = true;
            try
            {
                // The ulong converts to decimal, and NumericUpDown.Value throws
                // ArgumentOutOfRangeException for a value outside the control's Minimum and
                // Maximum.
                _nudMaxRecordCount.Value = ulCountRecords;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void StorageSizeChanged(ulong ulSize)
        {
            _bFromController = true;
            try
            {
                _nudStorageSize.Value = ulSize;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Clearing and refilling the list can change the selected index, and the flag keeps that
        /// from reaching the controller. A null array leaves the list empty.
        /// </summary>
        public void SetStorageSizeUnits(StorageSizeUnit[] units)
        {
            _bFromController = true;
            try
            {
                _cmbUnit.Items.Clear();
                if (null != units)
                {
                    for (int i = 0; i < units.Length; i++)
                    {
                        _cmbUnit.Items.Add(units[i]);
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void StorageSizeUnitChanged(StorageSizeUnit unit)
        {
            _bFromController = true;
            try
            {
                _cmbUnit.SelectedItem = unit;
            }
            finally 
            {
                _bFromController = false;
            }

        }
        #endregion

        #region eventhandlers
        /// <summary>
        /// Fires on every keystroke, and the controller may rewrite the text at once. For example,
        /// clearing the box brings the stored value back.
        /// </summary>
        private void _tbMaxCountVariables_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                _trendStorageConfigViewListener.MaxNumberOfVariablesChanged(_tbMaxCountVariables.Text);
            }
        }

        private void _tbStoreEveryNMilliseconds_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                _trendStorageConfigViewListener.StoreEveryNMillisecondsChanged(_tbStoreEveryNMilliseconds.Text);
            }
        }

        /// <summary>
        /// Checking one radio button unchecks the one checked before, and both fire CheckedChanged.
        /// Testing Checked forwards only the kind that was newly selected.
        /// </summary>
        private void _rbNoLimit_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _rbNoLimit.Checked)
            {
                _trendStorageConfigViewListener.LimitChanged(FileLimit.NoLimit);
            }
        }

        private void _rbMaxRecordCount_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _rbMaxRecordCount.Checked)
            {
                _trendStorageConfigViewListener.LimitChanged(FileLimit.CountRecords);
            }
        }

        private void _rbStorageSize_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _rbStorageSize.Checked)
            {
                _trendStorageConfigViewListener.LimitChanged(FileLimit.StorageSize);
            }
        }

        private void _nudMaxRecordCount_ValueChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                // Each arrow click or typed value goes straight into the controller's cached
                // record-count limit, whichever kind is selected.
                _trendStorageConfigViewListener.CountRecordsChanged((ulong)_nudMaxRecordCount.Value);
            }
        }

        private void _nudStorageSize_ValueChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                _trendStorageConfigViewListener.StorageSizeChanged((ulong)_nudStorageSize.Value);
            }
        }

        private void _cmbUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                // The list holds only StorageSizeUnit values from SetStorageSizeUnits, so the
                // selected item unboxes to one.
                StorageSizeUnit unit = (StorageSizeUnit)_cmbUnit.SelectedItem;
                _trendStorageConfigViewListener.StorageSizeUnitChanged(unit);
            }
        }

        /// <summary>
        /// _btOK carries DialogResult OK, so the form closes after this handler, and SaveChanges
        /// copies the working copy onto the object first. _btCancel has no handler, so cancelling
        /// never reaches SaveChanges.
        /// </summary>
        private void _btOK_Click(object sender, EventArgs e)
        {
            _trendStorageConfigViewListener.SaveChanges();
        }
        #endregion



    }
}
