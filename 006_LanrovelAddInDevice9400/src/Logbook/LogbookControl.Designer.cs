namespace Lanrovel.AddIn.Device9400.Logbook
{
    public partial class LogbookControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColumnHeader columnDate;
        private System.Windows.Forms.CheckBox checkBoxSystemFault;
        private System.Windows.Forms.ColumnHeader columnHeaderTime;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnType;
        private System.Windows.Forms.ColumnHeader columnEvent;
        private System.Windows.Forms.ColumnHeader colCount;
        private System.Windows.Forms.ColumnHeader columnModule;
        private System.Windows.Forms.ComboBox comboBoxLogText;
        private System.Windows.Forms.CheckBox checkBoxInformation;
        private System.Windows.Forms.CheckBox checkBoxWarning;
        private System.Windows.Forms.CheckBox checkBoxWarningLocked;
        private System.Windows.Forms.CheckBox checkBoxQuickStop;
        private System.Windows.Forms.CheckBox checkBoxTrouble;
        private System.Windows.Forms.CheckBox checkBoxFault;
        private System.Windows.Forms.CheckBox checkBoxAll;
        private System.Windows.Forms.Button buttonDeleteFilter;
        private System.Windows.Forms.ComboBox comboBoxLogModule;
        private System.Windows.Forms.Label labelLogType;
        private System.Windows.Forms.Label labelLogEvent;
        private System.Windows.Forms.Label labelLogModule;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripOperationTime;
        private System.Windows.Forms.ToolStripStatusLabel toolStripDateTime;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelOpTime;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDateTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ContextMenuStrip contextMenuListView;
        private System.Windows.Forms.ToolStripMenuItem tsmShowTimeRelativeToBase;
        private System.Windows.Forms.ToolStripMenuItem tsmShowTimeRelativeToPrevRow;
        private System.Windows.Forms.ToolStripMenuItem tsmShowTimeAbsolute;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonExport;
        private Lanrovel.Gui.Action.ActionButton deviceOperationButtonDeleteLogbook;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmShowErrorHelp;
        private Lanrovel.Gui.Action.ActionButton btnHelpErrorDetails;
        private System.Windows.Forms.Button btnResetError;
        private System.Windows.Forms.ColumnHeader columnErrorNumber;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogbookControl));
            this.columnDate = new System.Windows.Forms.ColumnHeader();
            this.checkBoxSystemFault = new System.Windows.Forms.CheckBox();
            this.columnHeaderTime = new System.Windows.Forms.ColumnHeader();
            this.listView = new System.Windows.Forms.ListView();
            this.columnType = new System.Windows.Forms.ColumnHeader();
            this.columnEvent = new System.Windows.Forms.ColumnHeader();
            this.colCount = new System.Windows.Forms.ColumnHeader();
            this.columnModule = new System.Windows.Forms.ColumnHeader();
            this.contextMenuListView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmShowTimeRelativeToBase = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShowTimeRelativeToPrevRow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShowTimeAbsolute = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmShowErrorHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.comboBoxLogText = new System.Windows.Forms.ComboBox();
            this.checkBoxInformation = new System.Windows.Forms.CheckBox();
            this.checkBoxWarning = new System.Windows.Forms.CheckBox();
            this.checkBoxWarningLocked = new System.Windows.Forms.CheckBox();
            this.checkBoxQuickStop = new System.Windows.Forms.CheckBox();
            this.checkBoxTrouble = new System.Windows.Forms.CheckBox();
            this.checkBoxFault = new System.Windows.Forms.CheckBox();
            this.checkBoxAll = new System.Windows.Forms.CheckBox();
            this.buttonDeleteFilter = new System.Windows.Forms.Button();
            this.comboBoxLogModule = new System.Windows.Forms.ComboBox();
            this.labelLogType = new System.Windows.Forms.Label();
            this.labelLogEvent = new System.Windows.Forms.Label();
            this.labelLogModule = new System.Windows.Forms.Label();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelOpTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripOperationTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelDateTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripDateTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.deviceOperationButtonDeleteLogbook = new Lanrovel.Gui.Action.ActionButton();
            this.btnHelpErrorDetails = new Lanrovel.Gui.Action.ActionButton();
            this.btnResetError = new System.Windows.Forms.Button();
            this.columnErrorNumber = new System.Windows.Forms.ColumnHeader();
            this.contextMenuListView.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // columnDate
            // 
            resources.ApplyResources(this.columnDate, "columnDate");
            // 
            // checkBoxSystemFault
            // 
            resources.ApplyResources(this.checkBoxSystemFault, "checkBoxSystemFault");
            this.checkBoxSystemFault.Checked = true;
            this.checkBoxSystemFault.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSystemFault.Name = "checkBoxSystemFault";
            this.checkBoxSystemFault.Tag = "7";
            this.checkBoxSystemFault.UseVisualStyleBackColor = true;
            this.checkBoxSystemFault.CheckedChanged += new System.EventHandler(this.checkBoxReaction_CheckedChanged);
            // 
            // columnHeaderTime
            // 
            resources.ApplyResources(this.columnHeaderTime, "columnHeaderTime");
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnType,
                this.columnErrorNumber,
                this.columnEvent,
                this.colCount,
                this.columnHeaderTime,
                this.columnDate,
                this.columnModule});
            this.listView.ContextMenuStrip = this.contextMenuListView;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HideSelection = false;
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.VirtualMode = true;
            this.listView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.ListView_RetrieveVirtualItem);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            // 
            // columnType
            // 
            resources.ApplyResources(this.columnType, "columnType");
            // 
            // columnEvent
            // 
            resources.ApplyResources(this.columnEvent, "columnEvent");
            // 
            // colCount
            // 
            resources.ApplyResources(this.colCount, "colCount");
            // 
            // columnModule
            // 
            resources.ApplyResources(this.columnModule, "columnModule");
            // 
            // contextMenuListView
            // 
            this.contextMenuListView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsmShowTimeRelativeToBase,
                this.tsmShowTimeRelativeToPrevRow,
                this.tsmShowTimeAbsolute,
                this.toolStripSeparator1,
                this.tsmShowErrorHelp});
            this.contextMenuListView.Name = "contextMenuListView";
            this.contextMenuListView.ShowCheckMargin = true;
            this.contextMenuListView.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuListView, "contextMenuListView");
            // 
            // tsmShowTimeRelativeToBase
            // 
            this.tsmShowTimeRelativeToBase.Name = "tsmShowTimeRelativeToBase";
            resources.ApplyResources(this.tsmShowTimeRelativeToBase, "tsmShowTimeRelativeToBase");
            this.tsmShowTimeRelativeToBase.Click += new System.EventHandler(this.tsmShowTimeRelativeToBase_Click);
            // 
            // tsmShowTimeRelativeToPrevRow
            // 
            this.tsmShowTimeRelativeToPrevRow.Name = "tsmShowTimeRelativeToPrevRow";
            resources.ApplyResources(this.tsmShowTimeRelativeToPrevRow, "tsmShowTimeRelativeToPrevRow");
            this.tsmShowTimeRelativeToPrevRow.Click += new System.EventHandler(this.tsmShowTimeRelativeToPrevRow_Click);
            // 
            // tsmShowTimeAbsolute
            // 
            this.tsmShowTimeAbsolute.Checked = true;
            this.tsmShowTimeAbsolute.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmShowTimeAbsolute.Name = "tsmShowTimeAbsolute";
            resources.ApplyResources(this.tsmShowTimeAbsolute, "tsmShowTimeAbsolute");
            this.tsmShowTimeAbsolute.Click += new System.EventHandler(this.tsmShowTimeAbsolute_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsmShowErrorHelp
            // 
            this.tsmShowErrorHelp.Name = "tsmShowErrorHelp";
            resources.ApplyResources(this.tsmShowErrorHelp, "tsmShowErrorHelp");
            this.tsmShowErrorHelp.Click += new System.EventHandler(this.tsmShowErrorHelp_Click);
            // 
            // comboBoxLogText
            // 
            resources.ApplyResources(this.comboBoxLogText, "comboBoxLogText");
            this.comboBoxLogText.Name = "comboBoxLogText";
            this.comboBoxLogText.Sorted = true;
            this.comboBoxLogText.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLogText.DropDown += new System.EventHandler(this.comboBoxLogText_DropDown);
            this.comboBoxLogText.SelectedIndexChanged += new System.EventHandler(this.comboBoxLog_SelectedIndexChanged);
            // 
            // checkBoxInformation
            // 
            resources.ApplyResources(this.checkBoxInformation, "checkBoxInformation");
            this.checkBoxInformation.Checked = true;
            this.checkBoxInformation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxInformation.Name = "checkBoxInformation";
            this.checkBoxInformation.Tag = "6";
            this.checkBoxInformation.UseVisualStyleBackColor = true;
            this.checkBoxInformation.CheckedChanged += new System.EventHandler(this.checkBoxReaction_CheckedChanged);
            // 
            // checkBoxWarning
            // 
            resources.ApplyResources(this.checkBoxWarning, "checkBoxWarning");
            this.checkBoxWarning.Checked = true;
            this.checkBoxWarning.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWarning.Name = "checkBoxWarning";
            this.checkBoxWarning.Tag = "5";
            this.checkBoxWarning.UseVisualStyleBackColor = true;
            this.checkBoxWarning.CheckedChanged += new System.EventHandler(this.checkBoxReaction_CheckedChanged);
            // 
            // checkBoxWarningLocked
            // 
            resources.ApplyResources(this.checkBoxWarningLocked, "checkBoxWarningLocked");
            this.checkBoxWarningLocked.Checked = true;
            this.checkBoxWarningLocked.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWarningLocked.Name = "checkBoxWarningLocked";
            this.checkBoxWarningLocked.Tag = "4";
            this.checkBoxWarningLocked.UseVisualStyleBackColor = true;
            this.checkBoxWarningLocked.CheckedChanged += new System.EventHandler(this.checkBoxReaction_CheckedChanged);
            // 
            // checkBoxQuickStop
            // 
            resources.ApplyResources(this.checkBoxQuickStop, "checkBoxQuickStop");
            this.checkBoxQuickStop.Checked = true;
            this.checkBoxQuickStop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxQuickStop.Name = "checkBoxQuickStop";
            this.checkBoxQuickStop.Tag = "3";
            this.checkBoxQuickStop.UseVisualStyleBackColor = true;
            this.checkBoxQuickStop.CheckedChanged += new System.EventHandler(this.checkBoxReaction_CheckedChanged);
            // 
            // checkBoxTrouble
            // 
            resources.ApplyResources(this.checkBoxTrouble, "checkBoxTrouble");
            this.checkBoxTrouble.Checked = true;
            this.checkBoxTrouble.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTrouble.Name = "checkBoxTrouble";
            this.checkBoxTrouble.Tag = "2";
            this.checkBoxTrouble.UseVisualStyleBackColor = true;
            this.checkBoxTrouble.CheckedChanged += new System.EventHandler(this.checkBoxReaction_CheckedChanged);
            // 
            // checkBoxFault
            // 
            resources.ApplyResources(this.checkBoxFault, "checkBoxFault");
            this.checkBoxFault.Checked = true;
            this.checkBoxFault.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFault.Name = "checkBoxFault";
            this.checkBoxFault.Tag = "1";
            this.checkBoxFault.UseVisualStyleBackColor = true;
            this.checkBoxFault.CheckedChanged += new System.EventHandler(this.checkBoxReaction_CheckedChanged);
            // 
            // checkBoxAll
            // 
            resources.ApplyResources(this.checkBoxAll, "checkBoxAll");
            this.checkBoxAll.Checked = true;
            this.checkBoxAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAll.Name = "checkBoxAll";
            this.checkBoxAll.ThreeState = true;
            this.checkBoxAll.UseVisualStyleBackColor = true;
            this.checkBoxAll.CheckStateChanged += new System.EventHandler(this.checkBoxAll_CheckStateChanged);
            // 
            // buttonDeleteFilter
            // 
            resources.ApplyResources(this.buttonDeleteFilter, "buttonDeleteFilter");
            this.buttonDeleteFilter.Name = "buttonDeleteFilter";
            this.buttonDeleteFilter.Click += new System.EventHandler(this.buttonDeleteFilter_Click);
            // 
            // comboBoxLogModule
            // 
            resources.ApplyResources(this.comboBoxLogModule, "comboBoxLogModule");
            this.comboBoxLogModule.Name = "comboBoxLogModule";
            this.comboBoxLogModule.Sorted = true;
            this.comboBoxLogModule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLogModule.DropDown += new System.EventHandler(this.comboBoxLogModule_DropDown);
            this.comboBoxLogModule.SelectedIndexChanged += new System.EventHandler(this.comboBoxLog_SelectedIndexChanged);
            // 
            // labelLogType
            // 
            resources.ApplyResources(this.labelLogType, "labelLogType");
            this.labelLogType.Name = "labelLogType";
            // 
            // labelLogEvent
            // 
            resources.ApplyResources(this.labelLogEvent, "labelLogEvent");
            this.labelLogEvent.Name = "labelLogEvent";
            // 
            // labelLogModule
            // 
            resources.ApplyResources(this.labelLogModule, "labelLogModule");
            this.labelLogModule.Name = "labelLogModule";
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.toolStripStatusLabel,
                this.toolStripStatus,
                this.toolStripStatusLabelOpTime,
                this.toolStripOperationTime,
                this.toolStripStatusLabelDateTime,
                this.toolStripDateTime});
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
            // toolStripStatusLabelOpTime
            // 
            this.toolStripStatusLabelOpTime.Name = "toolStripStatusLabelOpTime";
            resources.ApplyResources(this.toolStripStatusLabelOpTime, "toolStripStatusLabelOpTime");
            // 
            // toolStripOperationTime
            // 
            this.toolStripOperationTime.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripOperationTime.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.toolStripOperationTime.Name = "toolStripOperationTime";
            resources.ApplyResources(this.toolStripOperationTime, "toolStripOperationTime");
            // 
            // toolStripStatusLabelDateTime
            // 
            this.toolStripStatusLabelDateTime.Name = "toolStripStatusLabelDateTime";
            resources.ApplyResources(this.toolStripStatusLabelDateTime, "toolStripStatusLabelDateTime");
            // 
            // toolStripDateTime
            // 
            this.toolStripDateTime.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripDateTime.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
            this.toolStripDateTime.Name = "toolStripDateTime";
            resources.ApplyResources(this.toolStripDateTime, "toolStripDateTime");
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            this.panel1.Controls.Add(this.buttonDeleteFilter);
            this.panel1.Controls.Add(this.checkBoxSystemFault);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.comboBoxLogText);
            this.panel1.Controls.Add(this.checkBoxInformation);
            this.panel1.Controls.Add(this.checkBoxWarning);
            this.panel1.Controls.Add(this.comboBoxLogModule);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.checkBoxWarningLocked);
            this.panel1.Controls.Add(this.labelLogEvent);
            this.panel1.Controls.Add(this.checkBoxQuickStop);
            this.panel1.Controls.Add(this.labelLogType);
            this.panel1.Controls.Add(this.labelLogModule);
            this.panel1.Controls.Add(this.checkBoxTrouble);
            this.panel1.Controls.Add(this.checkBoxAll);
            this.panel1.Controls.Add(this.checkBoxFault);
            resources.ApplyResources(this.panel1, "panel1");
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
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // deviceOperationButtonDeleteLogbook
            // 
            this.deviceOperationButtonDeleteLogbook.ActionName = null;
            resources.ApplyResources(this.deviceOperationButtonDeleteLogbook, "deviceOperationButtonDeleteLogbook");
            this.deviceOperationButtonDeleteLogbook.Name = "deviceOperationButtonDeleteLogbook";
            this.deviceOperationButtonDeleteLogbook.UseVisualStyleBackColor = true;
            this.deviceOperationButtonDeleteLogbook.Click += new System.EventHandler(this.deviceOperationButtonDeleteLogbook_Click);
            // 
            // btnHelpErrorDetails
            // 
            this.btnHelpErrorDetails.ActionName = null;
            resources.ApplyResources(this.btnHelpErrorDetails, "btnHelpErrorDetails");
            this.btnHelpErrorDetails.Name = "btnHelpErrorDetails";
            this.btnHelpErrorDetails.UseVisualStyleBackColor = true;
            this.btnHelpErrorDetails.Click += new System.EventHandler(this.btnHelpErrorDetails_Click);
            // 
            // btnResetError
            // 
            resources.ApplyResources(this.btnResetError, "btnResetError");
            this.btnResetError.Name = "btnResetError";
            this.btnResetError.UseVisualStyleBackColor = true;
            this.btnResetError.Click += new System.EventHandler(this.btnResetError_Click);
            // 
            // columnErrorNumber
            // 
            resources.ApplyResources(this.columnErrorNumber, "columnErrorNumber");
            // 
            // LogbookControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.btnResetError);
            this.Controls.Add(this.btnHelpErrorDetails);
            this.Controls.Add(this.deviceOperationButtonDeleteLogbook);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.listView);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogbookControl";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LogBook_FormClosed);
            this.Load += new System.EventHandler(this.Logbook_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.LogbookControl_HelpRequested);
            this.contextMenuListView.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
