/*
 * Shows a device's logbook in a WinForms grid that can be filtered, sorted and exported. The
 * constructor creates a LogReader, whose events this control turns into grid rebuilds, status-text
 * changes and background-colour changes. Init binds a device, fills the subject combo from the
 * reader's error list, resets the filters and draws the grid. The checkboxes and the combo are
 * read into filterErrorType and filterSubject, and DoesFilterMatch tests every logbook entry
 * against them on each rebuild. A lockProcessing flag stops the checkbox handlers from re-entering
 * each other.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;

using Lanrovel.Gui.Action;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;

#endregion

namespace Lanrovel.AddIn.Device8400.LogbookBaseline {
    [System.CLSCompliant(false)]
    public partial class LogBookControl : System.Windows.Forms.UserControl {
        #region Constructor, Dispose
        /// <summary>
        /// Used only in btnExport_Click, to trace the message of a failed export.
        /// </summary>
        private ITracing tracing;

        public LogBookControl() {
            InitializeComponent();
            tracing = SystemManager.GetTracing(typeof(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter));

            // The reader is created and its three events are subscribed before Init can run, so
            // the first updates it raises already reach the grid, status label and colour methods
            // below.
            logReader = new LogReader();
            logReader.UpdateBackColor += new EventHandler<EventArgs>(lbFunctionExtn_UpdateBackColor);
            logReader.UpdateDataGrid += new EventHandler<EventArgs>(lbFunctionExtn_UpdateDataGrid);
            logReader.UpdateStatusLabel += new EventHandler<EventArgs>(lbFunctionExtn_UpdateStatusLabel);

            // hide/disable controls
            if (SystemManager.GetService<Lanrovel.Engineering.Action.Contracts.Services.IActionManager>().ExecutionLevel.Equals(Lanrovel.Engineering.Action.Contracts.Services.ActionManagerExecutionLevel.Powerflo)) {
                // The reset button is enabled only when the action manager reports the Powerflo
                // execution level. At any other level it stays disabled, and the click handler
                // does not re-check the level.
                this.actionButtonResetError.Enabled = true;
            } else {
                this.actionButtonResetError.Enabled = false;
            }
        }

        /// <summary>
        /// The three handlers below forward the LogReader events unchanged. Of the three paths,
        /// only the grid path switches to the UI thread, through DoUpdateDataGrid.
        /// </summary>
        private void lbFunctionExtn_UpdateStatusLabel(object sender, EventArgs e)
        {
            UpdateStateLabel();
        }

        private void lbFunctionExtn_UpdateDataGrid(object sender, EventArgs e)
        {
            UpdateDataGrid();
        }

        private void lbFunctionExtn_UpdateBackColor(object sender, EventArgs e)
        {
            UpdateBackColor();
        }

        /// <summary>
        /// Designer components are disposed only when disposing is true. logReader.Dispose runs on
        /// both paths before base.Dispose, and Destroy runs last. buttonClose_Click also calls
        /// Destroy, so a control closed by its button reaches Destroy twice.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            logReader.Dispose(disposing);

            base.Dispose(disposing);

            logReader.Destroy();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ToolStripMenuItem tsmShowHelpForEntry;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogBookControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnExport = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.btnClearFilter = new System.Windows.Forms.Button();
            this.labelLogType = new System.Windows.Forms.Label();
            this.cbAll = new System.Windows.Forms.CheckBox();
            this.cbUnknown = new System.Windows.Forms.CheckBox();
            this.comboSubject = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbArretWarning = new System.Windows.Forms.CheckBox();
            this.cbTrouble = new System.Windows.Forms.CheckBox();
            this.cbErrorPulseLock = new System.Windows.Forms.CheckBox();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.colIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.colPosition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCounter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colErrorType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colErrorSubject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colErrorText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colErrorNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tsmShowHelpForEntry = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.actionButtonResetError = new Lanrovel.Gui.Action.ActionButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsmShowHelpForEntry
            // 
            tsmShowHelpForEntry.Name = "tsmShowHelpForEntry";
            resources.ApplyResources(tsmShowHelpForEntry, "tsmShowHelpForEntry");
            tsmShowHelpForEntry.Click += new System.EventHandler(this.tsmShowHelpForEntry_Click);
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // btnClearFilter
            // 
            resources.ApplyResources(this.btnClearFilter, "btnClearFilter");
            this.btnClearFilter.Name = "btnClearFilter";
            this.btnClearFilter.Click += new System.EventHandler(this.btnClearFilter_Click);
            // 
            // labelLogType
            // 
            resources.ApplyResources(this.labelLogType, "labelLogType");
            this.labelLogType.Name = "labelLogType";
            // 
            // cbAll
            // 
            resources.ApplyResources(this.cbAll, "cbAll");
            this.cbAll.Name = "cbAll";
            this.cbAll.CheckedChanged += new System.EventHandler(this.cbAll_CheckedChanged);
            // 
            // cbUnknown
            // 
            resources.ApplyResources(this.cbUnknown, "cbUnknown");
            this.cbUnknown.Name = "cbUnknown";
            this.cbUnknown.CheckedChanged += new System.EventHandler(this.cbFilter_CheckedChanged);
            // 
            // comboSubject
            // 
            this.comboSubject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboSubject, "comboSubject");
            this.comboSubject.Name = "comboSubject";
            this.comboSubject.Sorted = true;
            this.comboSubject.SelectedIndexChanged += new System.EventHandler(this.comboFilter_Changed);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbArretWarning
            // 
            resources.ApplyResources(this.cbArretWarning, "cbArretWarning");
            this.cbArretWarning.Name = "cbArretWarning";
            this.cbArretWarning.CheckedChanged += new System.EventHandler(this.cbFilter_CheckedChanged);
            // 
            // cbTrouble
            // 
            resources.ApplyResources(this.cbTrouble, "cbTrouble");
            this.cbTrouble.Name = "cbTrouble";
            this.cbTrouble.CheckedChanged += new System.EventHandler(this.cbFilter_CheckedChanged);
            // 
            // cbErrorPulseLock
            // 
            resources.ApplyResources(this.cbErrorPulseLock, "cbErrorPulseLock");
            this.cbErrorPulseLock.Name = "cbErrorPulseLock";
            this.cbErrorPulseLock.CheckedChanged += new System.EventHandler(this.cbFilter_CheckedChanged);
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGrid, "dataGrid");
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIcon,
            this.colPosition,
            this.colCounter,
            this.colErrorType,
            this.colErrorSubject,
            this.colErrorText,
            this.colTime,
            this.colErrorNumber});
            this.dataGrid.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.ReadOnly = true;
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.RowTemplate.Height = 19;
            this.dataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGrid.SelectionChanged += new System.EventHandler(this.dataGrid_SelectionChanged);
            this.dataGrid.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dataGrid_SortCompare);
            this.dataGrid.Leave += new System.EventHandler(this.dataGrid_Leave);
            // 
            // colIcon
            // 
            resources.ApplyResources(this.colIcon, "colIcon");
            this.colIcon.Name = "colIcon";
            this.colIcon.ReadOnly = true;
            this.colIcon.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colPosition
            // 
            resources.ApplyResources(this.colPosition, "colPosition");
            this.colPosition.Name = "colPosition";
            this.colPosition.ReadOnly = true;
            // 
            // colCounter
            // 
            resources.ApplyResources(this.colCounter, "colCounter");
            this.colCounter.Name = "colCounter";
            this.colCounter.ReadOnly = true;
            // 
            // colErrorType
            // 
            resources.ApplyResources(this.colErrorType, "colErrorType");
            this.colErrorType.Name = "colErrorType";
            this.colErrorType.ReadOnly = true;
            // 
            // colErrorSubject
            // 
            this.colErrorSubject.FillWeight = 40F;
            resources.ApplyResources(this.colErrorSubject, "colErrorSubject");
            this.colErrorSubject.Name = "colErrorSubject";
            this.colErrorSubject.ReadOnly = true;
            // 
            // colErrorText
            // 
            this.colErrorText.FillWeight = 60F;
            resources.ApplyResources(this.colErrorText, "colErrorText");
            this.colErrorText.Name = "colErrorText";
            this.colErrorText.ReadOnly = true;
            // 
            // colTime
            // 
            resources.ApplyResources(this.colTime, "colTime");
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            // 
            // colErrorNumber
            // 
            resources.ApplyResources(this.colErrorNumber, "colErrorNumber");
            this.colErrorNumber.Name = "colErrorNumber";
            this.colErrorNumber.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            tsmShowHelpForEntry});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.comboSubject);
            this.panel1.Controls.Add(this.cbAll);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.btnClearFilter);
            this.panel1.Controls.Add(this.labelLogType);
            this.panel1.Controls.Add(this.cbUnknown);
            this.panel1.Controls.Add(this.cbErrorPulseLock);
            this.panel1.Controls.Add(this.cbTrouble);
            this.panel1.Controls.Add(this.cbArretWarning);
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackColor = System.Drawing.Color.Gainsboro;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.toolStripStatus});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            // 
            // toolStripStatus
            // 
            resources.ApplyResources(this.toolStripStatus, "toolStripStatus");
            this.toolStripStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatus.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.toolStripStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatus.Name = "toolStripStatus";
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // actionButtonResetError
            // 
            this.actionButtonResetError.ActionName = null;
            resources.ApplyResources(this.actionButtonResetError, "actionButtonResetError");
            this.actionButtonResetError.Name = "actionButtonResetError";
            this.actionButtonResetError.UseVisualStyleBackColor = true;
            this.actionButtonResetError.Click += new System.EventHandler(this.actionButtonResetError_Click);
            // 
            // LogBookControl
            // 
            this.Controls.Add(this.actionButtonResetError);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.btnExport);
            this.Name = "LogBookControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.LogBook_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion

        #region Init, update methods
        /// <summary>
        /// Holds the ErrorType values currently allowed. ReadFilter rebuilds it each time. If it is
        /// empty, no entry matches, because DoesFilterMatch starts from false.
        /// </summary>
        private ArrayList filterErrorType = new ArrayList();
        /// <summary>
        /// Holds either the combo text or the match-all string once ReadFilter has run. Until then
        /// it is empty, so only entries whose subject text is empty would match.
        /// </summary>
        private string filterSubject = "";
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Label labelLogType;
        private System.Windows.Forms.CheckBox cbErrorPulseLock;
        private System.Windows.Forms.CheckBox cbTrouble;
        private System.Windows.Forms.CheckBox cbArretWarning;
        private System.Windows.Forms.Label label3;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stays null until Init. The help handler returns early while it is null.
        /// </summary>
        private IDevice deviceLanrovel = null;
        private System.Windows.Forms.ComboBox comboSubject;
        private System.Windows.Forms.CheckBox cbUnknown;
        private System.Windows.Forms.Button btnClearFilter;
        private System.Windows.Forms.CheckBox cbAll;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatus;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.DataGridView dataGrid;
        private Lanrovel.Gui.Action.ActionButton actionButtonResetError;
        private DataGridViewImageColumn colIcon;
        private DataGridViewTextBoxColumn colPosition;
        private DataGridViewTextBoxColumn colCounter;
        private DataGridViewTextBoxColumn colErrorType;
        private DataGridViewTextBoxColumn colErrorSubject;
        private DataGridViewTextBoxColumn colErrorText;
        private DataGridViewTextBoxColumn colTime;
        private DataGridViewTextBoxColumn colErrorNumber;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        /// <summary>
        /// This control owns the reader: it is created in the constructor and destroyed both in
        /// Dispose and when the close button is clicked.
        /// </summary>
        LogReader logReader;

        public static string Title {
            get {
                return Strings.TitleLogBook;
            }
        }

        /// <summary>
        /// Filters are cleared before the reader is initialised, and again after the subject combo
        /// has been refilled, because the first ClearFilter ran against the old combo items. The
        /// grid is then drawn from whatever entries the reader holds at that point.
        /// </summary>
        public void Init(IDevice actDeviceLanrovel) {
            deviceLanrovel = actDeviceLanrovel;
            ClearFilter();
            logReader.Init(actDeviceLanrovel);
            comboSubject.Items.Clear();
            comboSubject.Items.Add(Strings.ComboEntryMatchingAll);
            // Only errors numbered 0 to 1023 become subject choices, so errors numbered -1 or 1024
            // are skipped. Because the combo is Sorted, the match-all entry is placed by sort
            // order and is not necessarily first.
            foreach (DorsaVo.LXDError error in logReader.LXDErrorList.Errors) {
                if (error.Number >= 0 && error.Number < 1024)
                    comboSubject.Items.Add(error.GetLocalizedCDATA(Lanrovel.Engineering.CultureSettings.Language));
            }

            ClearFilter();
            UpdateDataGrid();

            // When the device is not connected, the grid cells start with the plain Control
            // colour. UpdateBackColor replaces it as soon as the reader raises its colour event.
            if (logReader.ConnectionManager.GetConnectionState(deviceLanrovel) != ConnectionState.Connected) {
                dataGrid.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            }
        }

        internal System.Windows.Forms.Button BtnExport {
            get { return btnExport; }
        }

        /// <summary>
        /// Builds one read-only row per entry. The icon cell's Tag holds a severity rank (error 0,
        /// warning 1, info 2, anything else 3). dataGrid_SortCompare sorts the icon column by that
        /// rank, so errors come before warnings in ascending order. The starting value of tag is
        /// always overwritten by one of the four branches.
        /// </summary>
        private DataGridViewRow CreateDataGridRow(LogBookEntry8400BL entry) {
            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(this.dataGrid);

            int tag = (0 + 1);
            System.Drawing.Image image;
            if (entry.IsError) {
                image = Images.Critical;
                tag = 0;
            } else if (entry.IsWarning) {
                image = Images.WarningHS;
                tag = 1;
            } else if (entry.IsInfo) {
                image = Images.Info;
                tag = 2;
            } else {
                image = Images.Unknown;
                tag = 3;
            }

            row.Cells[colIcon.Index].Value = image;
            row.Cells[colIcon.Index].Tag = tag;
            // Position and Counter are stored as strings. dataGrid_SortCompare parses them back to
            // integers so they sort by number.
            row.Cells[colPosition.Index].Value = entry.Position.ToString(CultureSettings.RegionalSettings);
            row.Cells[colCounter.Index].Value = entry.Counter.ToString(CultureSettings.RegionalSettings);
            row.Cells[colErrorType.Index].Value = entry.ErrorTypeText;
            row.Cells[colErrorSubject.Index].Value = entry.ErrorSubjectText;
            row.Cells[colErrorText.Index].Value = entry.ErrorText;
            row.Cells[colTime.Index].Value = entry.TimeAsString;
            row.Cells[colErrorNumber.Index].Value = entry.ErrorNumberDecimal;
            // The entry is kept on the row so that the help menu can find its ErrorResourceId
            // later.
            row.Tag = entry;

            return row;
        }

        /// <summary>
        /// There are three states. If reading is still in progress, the text shows either a start
        /// message or the count read so far (for example 12 entries gives the read-entries text
        /// with 12). If reading has finished with no entries, it shows the empty text. If reading
        /// has finished with entries, it shows the update text with the count. The label is
        /// assigned only when the text differs, which avoids redundant repaints.
        /// </summary>
        private void UpdateStateLabel() {
            string label = "";

            if (!logReader.LogbookFullyRead) {
                if (logReader.LogbookEntries.Count == 0) {
                    label = Strings.LogbookStateReadEntriesStart;
                }
                else {
                    label = string.Format(CultureSettings.RegionalSettings, Strings.LogbookStateReadEntries, logReader.LogbookEntries.Count);
                }
            }
            else if (logReader.LogbookFullyRead && logReader.LogbookEntries.Count == 0) {
                label = Strings.LogbookIsEmpty;
            }
            else if (logReader.LogbookFullyRead && logReader.LogbookEntries.Count > 0) {
                label = string.Format(CultureSettings.RegionalSettings, Strings.LogbookStateUpdateEntries, logReader.LogbookEntries.Count);
            }

            if (toolStripStatus.Text != label) {
                toolStripStatus.Text = label;
            }
        }

        /// <summary>
        /// A read error takes priority over the connection state, so a connected device with an
        /// error still shows ReadError. The chosen colour is applied to both the grid cells and the
        /// status label.
        /// </summary>
        private void UpdateBackColor() {
            // compute new backcolor
            Color backColor;
            if (logReader.IsStatus(LogReader.Status.Error)) {
                backColor = Colors.ReadError;
            }
            else if (logReader.ConnectionManager.GetConnectionState(deviceLanrovel) == ConnectionState.Connected) {
                backColor = Colors.DeviceReadOnlyValue;
            }
            else {
                backColor = System.Drawing.SystemColors.ControlLight;
            }

            // set new backcolor
            if (dataGrid.DefaultCellStyle.BackColor != backColor) {
                dataGrid.DefaultCellStyle.BackColor = backColor;
            }

            if (toolStripStatus.BackColor != backColor) {
                toolStripStatus.BackColor = backColor;
            }
        }

        /// <summary>
        /// Used to marshal the row list to the UI thread.
        /// </summary>
        private delegate void DoUpdateDataGridCallback(ArrayList items);
        /// <summary>
        /// When called off the UI thread, it re-invokes itself synchronously through Invoke with
        /// the same list, and the real work happens on the UI thread.
        /// </summary>
        private void DoUpdateDataGrid(ArrayList items) {
            if (dataGrid.InvokeRequired) {
                DoUpdateDataGridCallback callback = new DoUpdateDataGridCallback(DoUpdateDataGrid);
                this.Invoke(callback, new object[] { items });
            }
            else {
                // Selection is restored by row index, not by entry. If row 5 was selected and only
                // 3 rows remain, nothing is selected. With no prior selection the index defaults
                // to 0, so the first row becomes selected.
                int prevSelection = 0;
                if (dataGrid.SelectedRows.Count == 1)
                    prevSelection = dataGrid.SelectedRows[0].Index;
                // compute new rows
                dataGrid.Rows.Clear();
                dataGrid.Rows.AddRange((DataGridViewRow[])items.ToArray(typeof(DataGridViewRow)));
                if (prevSelection < dataGrid.Rows.Count)
                    dataGrid.Rows[prevSelection].Selected = true;
            }
        }

        /// <summary>
        /// Rebuilds the full row list from all reader entries on every call, keeping only those
        /// that pass the current filter. The status label is refreshed here only while the device
        /// is connected.
        /// </summary>
        private void UpdateDataGrid() {
            ArrayList items = new ArrayList();
            foreach (LogBookEntry8400BL entry in logReader.LogbookEntries) {
                if (DoesFilterMatch(entry)) {
                    items.Add(CreateDataGridRow(entry));
                }
            }

            // Attach these items into the datagrid on the thread context
            DoUpdateDataGrid(items);
            if(logReader.ConnectionManager.GetConnectionState(deviceLanrovel) == ConnectionState.Connected)
                UpdateStateLabel();
        }
        #endregion

        #region Control methods
        /// <summary>
        /// Stops the reader before closing the hosting form. If there is no parent form, only the
        /// reader is stopped.
        /// </summary>
        private void buttonClose_Click(object sender, System.EventArgs e) {
            logReader.Destroy();
            if (this.ParentForm != null) {
                this.ParentForm.Close();
            }
        }

        /// <summary>
        /// Only a Yes answer has an effect, and No and Cancel both leave the logbook alone. The
        /// reset is requested by setting the reader's CmdResetLogBook flag, not by resetting here.
        /// </summary>
        internal void btnReset_Click(object sender, System.EventArgs e) {
            if (DialogResult.Yes == MessageBox.Show(Strings.QueryResetLogBook,
                                                    Strings.TitleResetLogBook,
                                                    MessageBoxButtons.YesNoCancel,
                                                    MessageBoxIcon.Question)) {
                logReader.CmdResetLogBook = true;
            }
        }
        #endregion

        /// <summary>
        /// Writes the grid as it is currently displayed, filtered and in its current sort order, as
        /// semicolon-separated text. Every field ends with a semicolon, the last one included.
        /// </summary>
        internal void btnExport_Click(System.Object sender, System.EventArgs e) {
            DirectoryInfo dirInfo = new DirectoryInfo(Application.ExecutablePath);
            if (dirInfo.Exists) {
                saveFileDialog.InitialDirectory = dirInfo.FullName;
            }
            if (saveFileDialog.ShowDialog(this) != DialogResult.OK) {
                return;
            }
            try {
                StreamWriter writer = File.CreateText(saveFileDialog.FileName);
                ArrayList columns = new ArrayList();
                // The loop starts at column 1, so the icon column is left out of both the header
                // row and the data rows.
                for (int i = 1; i < dataGrid.Columns.Count; i++) {
                    columns.Add(dataGrid.Columns[i]);
                }
                foreach(DataGridViewColumn column in columns) {
                  writer.Write(column.HeaderText + ";");
                }
                writer.WriteLine("");
                for (int i = 0; i < dataGrid.Rows.Count; i++) {
                    DataGridViewRow row = this.dataGrid.Rows[i];
                    foreach (DataGridViewColumn column in columns) {
                        // Any cell whose value is not a string is written as an empty field.
                        string cell = row.Cells[column.Index].Value as string;
                        writer.Write(cell + ";");
                    }
                    writer.WriteLine("");
                }
                writer.Close();
            } catch (Exception ex) {
                tracing.Debug(ex.Message);
                MessageBox.Show(Strings.ExportLogbookFailed, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Window callback
        private void dataGrid_Leave(object sender, EventArgs e) {
        }

        private void dataGrid_SelectionChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// KeyPreview lets the parent form see key presses before the focused child control does,
        /// so Escape works wherever the focus is. This assumes the control is hosted in a form by
        /// the time Load fires.
        /// </summary>
        private void LogBook_Load(object sender, EventArgs e) {
            // to recognize key events, always set-up a connection to parent form
            this.ParentForm.KeyPreview = true;
            this.ParentForm.KeyDown += new KeyEventHandler(ParentForm_KeyDown);
        }

        /// <summary>
        /// Only Escape is consumed, and it closes the hosting form. Every other key passes through
        /// untouched.
        /// </summary>
        private void ParentForm_KeyDown(object sender, KeyEventArgs e) {
            // handle key events
            if (e.KeyCode == Keys.Escape) {
                e.Handled = true;
                this.ParentForm.Close();
            }
        }
        #endregion

        #region Checkbox callback
        /// <summary>
        /// Translates the checkboxes into filterErrorType. The Unknown checkbox alone adds twelve
        /// values (Unknown3 and Unknown5 to Unknown15). An empty combo text is treated the same as
        /// the match-all entry.
        /// </summary>
        private void ReadFilter() {
            // read filter items
            this.filterErrorType.Clear();

            if (this.cbErrorPulseLock.Checked) {
                this.filterErrorType.Add(ErrorType.PulseLock);
            }

            if (this.cbTrouble.Checked) {
                this.filterErrorType.Add(ErrorType.Trouble);
            }

            if (this.cbArretWarning.Checked) {
                this.filterErrorType.Add(ErrorType.ArretWarning);
            }

            if (this.cbUnknown.Checked) {
                this.filterErrorType.Add(ErrorType.Unknown3);
                this.filterErrorType.Add(ErrorType.Unknown5);
                this.filterErrorType.Add(ErrorType.Unknown6);
                this.filterErrorType.Add(ErrorType.Unknown7);
                this.filterErrorType.Add(ErrorType.Unknown8);
                this.filterErrorType.Add(ErrorType.Unknown9);
                this.filterErrorType.Add(ErrorType.Unknown10);
                this.filterErrorType.Add(ErrorType.Unknown11);
                this.filterErrorType.Add(ErrorType.Unknown12);
                this.filterErrorType.Add(ErrorType.Unknown13);
                this.filterErrorType.Add(ErrorType.Unknown14);
                this.filterErrorType.Add(ErrorType.Unknown15);
            }

            if (string.IsNullOrEmpty(comboSubject.Text)) {
                this.filterSubject = Strings.ComboEntryMatchingAll;
            }
            else {
                this.filterSubject = comboSubject.Text;
            }
        }

        /// <summary>
        /// Checks all four type boxes and cbAll and sets the combo to match-all, but does not
        /// itself read the filter or redraw. The callers call UpdateDataGrid afterwards.
        /// </summary>
        private void ClearFilter() {
            // Reset all filters
            this.comboSubject.Text = Strings.ComboEntryMatchingAll;
            foreach (CheckBox cb in new CheckBox[] { this.cbErrorPulseLock, this.cbTrouble, this.cbArretWarning, this.cbUnknown }) {
                cb.Checked = true;
            }
            this.cbAll.Checked = true;
        }

        /// <summary>
        /// Setting cbAll.CheckState below would fire cbAll_CheckedChanged. The lock makes that
        /// handler return immediately, so the four boxes are not overwritten. For example, two of
        /// four boxes checked gives Indeterminate.
        /// </summary>
        private void cbFilter_CheckedChanged(object sender, EventArgs e) {
            if (this.lockProcessing) {
                return;
            }
            this.lockProcessing = true;

            ReadFilter();
            bool check = true;
            bool uncheck = true;
            foreach (CheckBox cb in new CheckBox[] { this.cbErrorPulseLock, this.cbTrouble, this.cbArretWarning, this.cbUnknown }) {
                check &= cb.Checked;
                uncheck &= !cb.Checked;
            }
            if (check) {
                // all checked
                this.cbAll.CheckState = CheckState.Checked;
            }
            else if (uncheck) {
                // all unchecked
                this.cbAll.CheckState = CheckState.Unchecked;
            }
            else {
                // mixed
                this.cbAll.CheckState = CheckState.Indeterminate;
            }

            UpdateDataGrid();

            this.lockProcessing = false;
        }

        /// <summary>
        /// Copies cbAll onto the four type boxes. Their CheckedChanged events return early because
        /// of the lock, so the filter is read and the grid redrawn exactly once.
        /// </summary>
        private void cbAll_CheckedChanged(object sender, EventArgs e) {
            if (this.lockProcessing) {
                return;
            }
            this.lockProcessing = true;
            foreach (CheckBox cb in new CheckBox[] { this.cbErrorPulseLock, this.cbTrouble, this.cbArretWarning, this.cbUnknown }) {
                cb.Checked = this.cbAll.Checked;
            }

            ReadFilter();
            UpdateDataGrid();

            this.lockProcessing = false;
        }

        /// <summary>
        /// An entry matches when its ErrorType is in filterErrorType and its subject text equals
        /// filterSubject, or filterSubject is the match-all string. For example, a Trouble entry
        /// with subject X and filter [PulseLock, Trouble] passes under match-all, but fails when
        /// the subject filter is Y.
        /// </summary>
        private bool DoesFilterMatch(LogBookEntry8400BL entry) {
            // check if currents entry should be displayed
            bool check = true;
            bool matched = false;
            foreach (ErrorType type in this.filterErrorType) {
                if (type == entry.ErrorType) {
                    matched |= check;
                }
            }

            matched &= ((entry.ErrorSubjectText == this.filterSubject) || (this.filterSubject == Strings.ComboEntryMatchingAll));
            return matched;
        }

        /// <summary>
        /// Enter or Tab is swallowed and the filter is re-applied immediately.
        /// </summary>
        private void filterCombo_KeyPress(object sender, KeyPressEventArgs e) {
            if ((e.KeyChar == '\r') || (e.KeyChar == '\t')) {
                e.Handled = true;
                // read filter
                ReadFilter();
                // update entries
                UpdateDataGrid();
            }
        }

        /// <summary>
        /// Shared by cbFilter_CheckedChanged and cbAll_CheckedChanged to suppress the events they
        /// trigger in each other.
        /// </summary>
        private bool lockProcessing = false;

        /// <summary>
        /// Any change of selected subject re-reads all filters and rebuilds the grid.
        /// </summary>
        private void comboFilter_Changed(object sender, EventArgs e) {
            // read filter
            ReadFilter();
            // update entries
            UpdateDataGrid();
        }

        private void btnClearFilter_Click(object sender, EventArgs e) {
            ClearFilter();
            // update entries
            UpdateDataGrid();
        }
        #endregion

        /// <summary>
        /// Treats a missing value on either side as equal, so rows without a rank keep no defined
        /// order among the others. For example, 2 and 5 give -1, and 5 and null give 0.
        /// </summary>
        private static int Compare(int? a, int? b) {
            if (!a.HasValue || !b.HasValue)
                return 0; // we cannot use value comparision on non-numeric entries (+/-)
            return a > b ? 1 : a < b ? -1 : 0; // make your own integer comparison on the nullable ints.
        } 

        /// <summary>
        /// Custom ordering for three columns: the icon column by severity rank from the cell Tag,
        /// and counter and position by parsed integer, so "10" sorts after "9" rather than before
        /// it. Any other column, or a value that fails to parse, is left unhandled and the grid
        /// falls back to its default comparison.
        /// </summary>
        private void dataGrid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            var rowA = this.dataGrid.Rows[e.RowIndex1];
            var rowB = this.dataGrid.Rows[e.RowIndex2];

            if (rowA == null || rowB == null)
                return;

            if (e.Column == this.colIcon) {
                var valueA = rowA.Cells[e.Column.Index].Tag as int?;
                var valueB = rowB.Cells[e.Column.Index].Tag as int?;
                e.SortResult = Compare(valueA, valueB);
                e.Handled = true;
            }
            else if (e.Column == this.colCounter || e.Column == this.colPosition) {
                int intA = 0;
                int intB = 0;
                var resultA = int.TryParse(rowA.Cells[e.Column.Index].Value as string, out intA);
                var resultB = int.TryParse(rowB.Cells[e.Column.Index].Value as string, out intB);
                if (resultA && resultB) {
                    e.SortResult = Compare(intA, intB);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Both this method and ControlByMouse return the control itself.
        /// </summary>
        public System.Windows.Forms.Control ControlByKey() {
            return this;
        }

        public System.Windows.Forms.Control ControlByMouse() {
            return this;
        }
        /// <summary>
        /// Same confirmation as btnReset_Click: only Yes sets the reset flag on the reader.
        /// </summary>
        private void actionButtonResetError_Click(object sender, EventArgs e) {
            if (DialogResult.Yes == MessageBox.Show(Strings.QueryResetLogBook,
                                                    Strings.TitleResetLogBook,
                                                    MessageBoxButtons.YesNoCancel,
                                                    MessageBoxIcon.Question)) {
                logReader.CmdResetLogBook = true;
            }
        }

        /// <summary>
        /// Needs both help services and a bound device, and otherwise does nothing. With no
        /// selected row, or a selected row whose Tag is not an entry, general device help is shown.
        /// Otherwise help is opened for the selected entry's ErrorResourceId.
        /// </summary>
        internal void tsmShowHelpForEntry_Click(System.Object sender, System.EventArgs e) {
            IHelpChmFiles helpChmFilesService = SystemManager.GetService<IHelpChmFiles>();
            IHelpProviderFactory helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();

            if ((helpChmFilesService == null) ||
                (helpProviderFactory == null) ||
                (this.deviceLanrovel == null)) {
                return;
            }

            IHelpProvider deviceHelpProvider = helpProviderFactory.GetDeviceHelpProvider(this.deviceLanrovel);

            // No row selected ... show device help
            if (this.dataGrid.SelectedRows.Count <= 0) {
                helpChmFilesService.ShowHelp(deviceHelpProvider);
                return;
            }
            else {
                LogBookEntry8400BL resetEntry = this.dataGrid.SelectedRows[0].Tag as LogBookEntry8400BL;
                if (resetEntry != null) {
                    IHelpProvider helpProviderForContext = helpProviderFactory.GetDeviceHelpProvider(this.deviceLanrovel, resetEntry.ErrorResourceId);
                    helpChmFilesService.ShowHelp(helpProviderForContext);
                }
                else {
                    helpChmFilesService.ShowHelp(deviceHelpProvider);
                }
            }
        }
    }
}
