namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    partial class LoggerPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoggerPage));
            this._toolBar = new System.Windows.Forms.ToolStrip();
            this._LoggerUpdateButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator0 = new System.Windows.Forms.ToolStripSeparator();
            this._btnTop = new System.Windows.Forms.ToolStripButton();
            this._btnUp = new System.Windows.Forms.ToolStripButton();
            this._btnDown = new System.Windows.Forms.ToolStripButton();
            this._btnBottom = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._showWarningsButton = new System.Windows.Forms.ToolStripButton();
            this._showErrorsButton = new System.Windows.Forms.ToolStripButton();
            this._showExceptionButton = new System.Windows.Forms.ToolStripButton();
            this._showMessagesButton = new System.Windows.Forms.ToolStripButton();
            this._showDebugButton = new System.Windows.Forms.ToolStripButton();
            this._searchInMessagesTextBox = new CueToolStripTextBox();
            this._findNextButton = new System.Windows.Forms.ToolStripButton();
            this._findPreviousButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._selectComponents = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._loggerComboBox = new System.Windows.Forms.ToolStripComboBox();
            this._toolStripUtcTime = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._importLogEntries = new System.Windows.Forms.ToolStripButton();
            this._exportLogEntries = new System.Windows.Forms.ToolStripButton();
            this._loggerTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._status = new System.Windows.Forms.StatusStrip();
            this._statusAutoScroll = new System.Windows.Forms.ToolStripStatusLabel();
            this._statusInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._toolBar.SuspendLayout();
            this._status.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolBar
            // 
            resources.ApplyResources(this._toolBar, "_toolBar");
            this._toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._LoggerUpdateButton,
            this._selectComponents,
            this.toolStripSeparator0,
            this._btnTop,
            this._btnUp,
            this._btnDown,
            this._btnBottom,
            this.toolStripSeparator1,
            this._showWarningsButton,
            this._showErrorsButton,
            this._showExceptionButton,
            this._showMessagesButton,
            this._showDebugButton,
            this.toolStripSeparator2,
            this._searchInMessagesTextBox,
            this._findNextButton,
            this._findPreviousButton,
            this.toolStripSeparator3,
            this._loggerComboBox,
            this._toolStripUtcTime,
            this.toolStripSeparator4,
            this._importLogEntries,
            this._exportLogEntries});
            this._toolBar.Name = "_toolBar";
            // 
            // _LoggerUpdateButton
            // 
            this._LoggerUpdateButton.CheckOnClick = true;
            this._LoggerUpdateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._LoggerUpdateButton.Image = Strings.IconRefresh;
            resources.ApplyResources(this._LoggerUpdateButton, "_LoggerUpdateButton");
            this._LoggerUpdateButton.Name = "_LoggerUpdateButton";
            // 
            // _selectComponents
            // 
            this._selectComponents.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._selectComponents, "_selectComponents");
            this._selectComponents.Name = "_selectComponents";
            // 
            // toolStripSeparator0
            // 
            this.toolStripSeparator0.Name = "toolStripSeparator0";
            resources.ApplyResources(this.toolStripSeparator0, "toolStripSeparator0");
            // 
            // _btnTop
            // 
            this._btnTop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnTop.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Upload;
            resources.ApplyResources(this._btnTop, "_btnTop");
            this._btnTop.Name = "_btnTop";
            this._btnTop.Click += new System.EventHandler(this._btnTop_Click);
            // 
            // _btnUp
            // 
            this._btnUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnUp.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Upload;
            resources.ApplyResources(this._btnUp, "_btnUp");
            this._btnUp.Name = "_btnUp";
            this._btnUp.Click += new System.EventHandler(this._btnUp_Click);
            // 
            // _btnDown
            // 
            this._btnDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnDown.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Download;
            resources.ApplyResources(this._btnDown, "_btnDown");
            this._btnDown.Name = "_btnDown";
            this._btnDown.Click += new System.EventHandler(this._btnDown_Click);
            // 
            // _btnBottom
            // 
            this._btnBottom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnBottom.Image = global::PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.Resources.Download;
            resources.ApplyResources(this._btnBottom, "_btnBottom");
            this._btnBottom.Name = "_btnBottom";
            this._btnBottom.Click += new System.EventHandler(this._btnBottom_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // _showWarningsButton
            // 
            this._showWarningsButton.Checked = true;
            this._showWarningsButton.CheckOnClick = true;
            this._showWarningsButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this._showWarningsButton, "_showWarningsButton");
            this._showWarningsButton.Name = "_showWarningsButton";
            this._showWarningsButton.Click += new System.EventHandler(this.OnWarningButtonClick);
            // 
            // _showErrorsButton
            // 
            this._showErrorsButton.Checked = true;
            this._showErrorsButton.CheckOnClick = true;
            this._showErrorsButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this._showErrorsButton, "_showErrorsButton");
            this._showErrorsButton.Name = "_showErrorsButton";
            this._showErrorsButton.Click += new System.EventHandler(this.OnErrorsButtonClick);
            // 
            // _showExceptionButton
            // 
            this._showExceptionButton.Checked = true;
            this._showExceptionButton.CheckOnClick = true;
            this._showExceptionButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this._showExceptionButton, "_showExceptionButton");
            this._showExceptionButton.Name = "_showExceptionButton";
            this._showExceptionButton.Click += new System.EventHandler(this.OnExceptionsButtonClick);
            // 
            // _showMessagesButton
            // 
            this._showMessagesButton.Checked = true;
            this._showMessagesButton.CheckOnClick = true;
            this._showMessagesButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this._showMessagesButton, "_showMessagesButton");
            this._showMessagesButton.Name = "_showMessagesButton";
            this._showMessagesButton.Click += new System.EventHandler(this.OnInformationsButtonClick);
            // 
            // _showDebugButton
            // 
            this._showDebugButton.CheckOnClick = true;
            resources.ApplyResources(this._showDebugButton, "_showDebugButton");
            this._showDebugButton.Name = "_showDebugButton";
            this._showDebugButton.Click += new System.EventHandler(this.OnDebugButtonClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _searchInMessagesTextBox
            // 
            this._searchInMessagesTextBox.Cue = Strings.HintEnterSearchString;
            this._searchInMessagesTextBox.TextChanged += new System.EventHandler(this.OnSearchStringChanged);
            this._searchInMessagesTextBox.Click += new System.EventHandler(this.OnSearchStringChanged);
            this._searchInMessagesTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnSearchStringPressedEnter);
            this._searchInMessagesTextBox.Name = "_searchInMessagesTextBox";
            this._searchInMessagesTextBox.TextBox.Name = "_searchInMessagesTextBox";
            // 
            // _findNextButton
            // 
            this._findNextButton.CheckOnClick = true;
            resources.ApplyResources(this._findNextButton, "_findNextButton");
            this._findNextButton.Name = "_findNextButton";
            this._findNextButton.CheckedChanged += new System.EventHandler(this.OnFindButtonChecked);
            this._findNextButton.Click += new System.EventHandler(this.OnFindNextButtonClick);
            this._findNextButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            // 
            // _findPreviousButton
            // 
            this._findPreviousButton.CheckOnClick = true;
            resources.ApplyResources(this._findPreviousButton, "_findPreviousButton");
            this._findPreviousButton.Name = "_findPreviousButton";
            this._findPreviousButton.CheckedChanged += new System.EventHandler(this.OnFindButtonChecked);
            this._findPreviousButton.Click += new System.EventHandler(this.OnFindPreviousButtonClick);
            this._findPreviousButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // _loggerComboBox
            // 
            this._loggerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._loggerComboBox, "_loggerComboBox");
            this._loggerComboBox.Name = "_loggerComboBox";
            // 
            // _toolStripUtcTime
            // 
            resources.ApplyResources(this._toolStripUtcTime, "_toolStripUtcTime");
            this._toolStripUtcTime.Name = "_toolStripUtcTime";
            this._toolStripUtcTime.Click += new System.EventHandler(this._toolStripUtcTime_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // _importLogEntries
            // 
            this._importLogEntries.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._importLogEntries, "_importLogEntries");
            this._importLogEntries.Name = "_importLogEntries";
            this._importLogEntries.Click += new System.EventHandler(this.OnImportLoggerButtonActivate);
            // 
            // _exportLogEntries
            // 
            this._exportLogEntries.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._exportLogEntries, "_exportLogEntries");
            this._exportLogEntries.Name = "_exportLogEntries";
            this._exportLogEntries.Click += new System.EventHandler(this.OnExportLoggerButtonActivate);
            // 
            // _loggerTreeTableView
            // 
            this._loggerTreeTableView.AllowColumnReorder = false;
            this._loggerTreeTableView.AutoRestoreSelection = true;
            this._loggerTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._loggerTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._loggerTreeTableView, "_loggerTreeTableView");
            this._loggerTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._loggerTreeTableView.ForceFocusOnClick = false;
            this._loggerTreeTableView.GridLines = true;
            this._loggerTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._loggerTreeTableView.HideSelection = false;
            this._loggerTreeTableView.ImmediateEdit = false;
            this._loggerTreeTableView.Indent = 20;
            this._loggerTreeTableView.KeepColumnWidthsAdjusted = false;
            this._loggerTreeTableView.Model = null;
            this._loggerTreeTableView.MultiSelect = true;
            this._loggerTreeTableView.Name = "_loggerTreeTableView";
            this._loggerTreeTableView.NoSearchStrings = false;
            this._loggerTreeTableView.OnlyWhenFocused = false;
            this._loggerTreeTableView.OpenEditOnDblClk = false;
            this._loggerTreeTableView.ReadOnly = false;
            this._loggerTreeTableView.Scrollable = true;
            this._loggerTreeTableView.ShowLines = false;
            this._loggerTreeTableView.ShowPlusMinus = false;
            this._loggerTreeTableView.ShowRootLines = true;
            this._loggerTreeTableView.ToggleOnDblClk = false;
            this._loggerTreeTableView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._loggerTreeTableView_ColumnClick);
            // 
            // _status
            // 
            resources.ApplyResources(this._status, "_status");
            this._status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._statusAutoScroll,
            this._statusInfo});
            this._status.Name = "_status";
            // 
            // _statusAutoScroll
            // 
            this._statusAutoScroll.Name = "_statusAutoScroll";
            resources.ApplyResources(this._statusAutoScroll, "_statusAutoScroll");
            // 
            // _statusInfo
            // 
            this._statusInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._statusInfo, "_statusInfo");
            this._statusInfo.Name = "_statusInfo";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._loggerTreeTableView, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._status, 0, 1);
            this.tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // LoggerPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this._toolBar);
            resources.ApplyResources(this, "$this");
            this.Name = "LoggerPage";
            this._toolBar.ResumeLayout(false);
            this._toolBar.PerformLayout();
            this._status.ResumeLayout(false);
            this._status.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolStrip _toolBar;
        private System.Windows.Forms.ToolStripButton _LoggerUpdateButton;
        private System.Windows.Forms.ToolStripDropDownButton _selectComponents;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator0;
        private System.Windows.Forms.ToolStripButton _btnTop;
        private System.Windows.Forms.ToolStripButton _btnUp;
        private System.Windows.Forms.ToolStripButton _btnDown;
        private System.Windows.Forms.ToolStripButton _btnBottom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton _showWarningsButton;
        private System.Windows.Forms.ToolStripButton _showErrorsButton;
        private System.Windows.Forms.ToolStripButton _showExceptionButton;
        private System.Windows.Forms.ToolStripButton _showMessagesButton;
        private System.Windows.Forms.ToolStripButton _showDebugButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private CueToolStripTextBox _searchInMessagesTextBox;
        private System.Windows.Forms.ToolStripButton _findNextButton;
        private System.Windows.Forms.ToolStripButton _findPreviousButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripComboBox _loggerComboBox;
        private System.Windows.Forms.ToolStripButton _toolStripUtcTime;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton _importLogEntries;
        private System.Windows.Forms.ToolStripButton _exportLogEntries;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _loggerTreeTableView;
        private System.Windows.Forms.StatusStrip _status;
        private System.Windows.Forms.ToolStripStatusLabel _statusInfo;
        private System.Windows.Forms.ToolStripStatusLabel _statusAutoScroll;
    }
}
