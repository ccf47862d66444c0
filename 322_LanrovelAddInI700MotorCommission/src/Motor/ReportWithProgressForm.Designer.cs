namespace Lanrovel.AddIn.I700MotorCommissioning.Motor
{
  partial class ReportWithProgressForm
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportWithProgressForm));
      this.richTextBox = new System.Windows.Forms.RichTextBox();
      this.pictureBox = new System.Windows.Forms.PictureBox();
      this.labelCompleted = new System.Windows.Forms.Label();
      this.btnCopyToClipboard = new System.Windows.Forms.Button();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
      this.btnClose = new System.Windows.Forms.Button();
      this.panelProgress = new System.Windows.Forms.Panel();
      this.labelProgress = new System.Windows.Forms.Label();
      this.panelCompleted = new System.Windows.Forms.Panel();
      this.btnSaveToFile = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
      this.panelProgress.SuspendLayout();
      this.panelCompleted.SuspendLayout();
      this.SuspendLayout();
      // 
      // richTextBox
      // 
      this.richTextBox.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.richTextBox, "richTextBox");
      this.richTextBox.Name = "richTextBox";
      this.richTextBox.ReadOnly = true;
      // 
      // pictureBox
      // 
      resources.ApplyResources(this.pictureBox, "pictureBox");
      this.pictureBox.Name = "pictureBox";
      this.pictureBox.TabStop = false;
      // 
      // labelCompleted
      // 
      resources.ApplyResources(this.labelCompleted, "labelCompleted");
      this.labelCompleted.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelCompleted.Name = "labelCompleted";
      // 
      // btnCopyToClipboard
      // 
      resources.ApplyResources(this.btnCopyToClipboard, "btnCopyToClipboard");
      this.btnCopyToClipboard.Name = "btnCopyToClipboard";
      this.btnCopyToClipboard.UseVisualStyleBackColor = true;
      this.btnCopyToClipboard.Click += new System.EventHandler(this.btnCopyToClipboard_Click);
      // 
      // progressBar
      // 
      resources.ApplyResources(this.progressBar, "progressBar");
      this.progressBar.Name = "progressBar";
      // 
      // backgroundWorker
      // 
      this.backgroundWorker.WorkerReportsProgress = true;
      this.backgroundWorker.WorkerSupportsCancellation = true;
      this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
      this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
      this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
      // 
      // btnClose
      // 
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources(this.btnClose, "btnClose");
      this.btnClose.Name = "btnClose";
      this.btnClose.UseVisualStyleBackColor = true;
      // 
      // panelProgress
      // 
      this.panelProgress.Controls.Add(this.labelProgress);
      this.panelProgress.Controls.Add(this.progressBar);
      resources.ApplyResources(this.panelProgress, "panelProgress");
      this.panelProgress.Name = "panelProgress";
      // 
      // labelProgress
      // 
      resources.ApplyResources(this.labelProgress, "labelProgress");
      this.labelProgress.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelProgress.Name = "labelProgress";
      // 
      // panelCompleted
      // 
      this.panelCompleted.Controls.Add(this.pictureBox);
      this.panelCompleted.Controls.Add(this.labelCompleted);
      resources.ApplyResources(this.panelCompleted, "panelCompleted");
      this.panelCompleted.Name = "panelCompleted";
      // 
      // btnSaveToFile
      // 
      resources.ApplyResources(this.btnSaveToFile, "btnSaveToFile");
      this.btnSaveToFile.Name = "btnSaveToFile";
      this.btnSaveToFile.UseVisualStyleBackColor = true;
      this.btnSaveToFile.Click += new System.EventHandler(this.btnSaveToFile_Click);
      // 
      // ReportWithProgressForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ControlBox = false;
      this.Controls.Add(this.btnSaveToFile);
      this.Controls.Add(this.panelCompleted);
      this.Controls.Add(this.panelProgress);
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.btnCopyToClipboard);
      this.Controls.Add(this.richTextBox);
      this.Name = "ReportWithProgressForm";
      this.Load += new System.EventHandler(this.ReportWithProgressForm_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
      this.panelProgress.ResumeLayout(false);
      this.panelProgress.PerformLayout();
      this.panelCompleted.ResumeLayout(false);
      this.panelCompleted.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.RichTextBox richTextBox;
    private System.Windows.Forms.PictureBox pictureBox;
    private System.Windows.Forms.Label labelCompleted;
    private System.Windows.Forms.Button btnCopyToClipboard;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.ComponentModel.BackgroundWorker backgroundWorker;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.Panel panelProgress;
    private System.Windows.Forms.Panel panelCompleted;
    private System.Windows.Forms.Label labelProgress;
    private System.Windows.Forms.Button btnSaveToFile;
  }
}
