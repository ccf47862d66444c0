using System;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.EASYPCDiagnostics
{
    partial class EasyPCDiagnosticsMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.TabControl tabControlSections;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRetrieveData;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Label lblInfo;
        private ProgressControl progressControl;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Indicating whether to dispose the managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EasyPCDiagnosticsMainForm));
            this.btnClose = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.tabControlSections = new System.Windows.Forms.TabControl();
            this.backgroundWorkerRetrieveData = new System.ComponentModel.BackgroundWorker();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.lblInfo = new System.Windows.Forms.Label();
            this.progressControl = new Lanrovel.EASYPCDiagnostics.ProgressControl();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnStart
            // 
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.Name = "btnStart";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnLoad
            // 
            resources.ApplyResources(this.btnLoad, "btnLoad");
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // tabControlSections
            // 
            resources.ApplyResources(this.tabControlSections, "tabControlSections");
            this.tabControlSections.Name = "tabControlSections";
            this.tabControlSections.SelectedIndex = 0;
            this.tabControlSections.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControlSections_Selected);
            // 
            // backgroundWorkerRetrieveData
            // 
            this.backgroundWorkerRetrieveData.WorkerReportsProgress = true;
            this.backgroundWorkerRetrieveData.WorkerSupportsCancellation = true;
            this.backgroundWorkerRetrieveData.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRetrieveData_DoWork);
            this.backgroundWorkerRetrieveData.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerRetrieveData_ProgressChanged);
            this.backgroundWorkerRetrieveData.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRetrieveData_RunWorkerCompleted);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "zip";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.RestoreDirectory = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "zip";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            this.saveFileDialog.RestoreDirectory = true;
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // progressControl
            // 
            resources.ApplyResources(this.progressControl, "progressControl");
            this.progressControl.Name = "progressControl";
            // 
            // EasyPCDiagnosticsMainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControlSections);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.progressControl);
            this.Controls.Add(this.lblInfo);
            this.Name = "EasyPCDiagnosticsMainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EasyPCDiagnosticsMainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
