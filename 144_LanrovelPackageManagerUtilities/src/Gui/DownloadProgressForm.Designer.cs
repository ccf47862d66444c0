namespace Lanrovel.PackageManager.Utilities.Gui
{
    partial class DownloadProgressForm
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadProgressForm));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelTotalProgress = new System.Windows.Forms.Label();
            this.progressBarTotal = new System.Windows.Forms.ProgressBar();
            this.labelTotalPercentage = new System.Windows.Forms.Label();
            this.labelPackagePercentage = new System.Windows.Forms.Label();
            this.progressBarPackage = new System.Windows.Forms.ProgressBar();
            this.labelPackageName = new System.Windows.Forms.Label();
            this.pictureBoxMessage = new System.Windows.Forms.PictureBox();
            this.listBoxErrors = new System.Windows.Forms.ListBox();
            this.buttonCopyErrors = new System.Windows.Forms.Button();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessage)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelTotalProgress
            // 
            resources.ApplyResources(this.labelTotalProgress, "labelTotalProgress");
            this.labelTotalProgress.Name = "labelTotalProgress";
            // 
            // progressBarTotal
            // 
            resources.ApplyResources(this.progressBarTotal, "progressBarTotal");
            this.progressBarTotal.Name = "progressBarTotal";
            // 
            // labelTotalPercentage
            // 
            resources.ApplyResources(this.labelTotalPercentage, "labelTotalPercentage");
            this.labelTotalPercentage.Name = "labelTotalPercentage";
            // 
            // labelPackagePercentage
            // 
            resources.ApplyResources(this.labelPackagePercentage, "labelPackagePercentage");
            this.labelPackagePercentage.Name = "labelPackagePercentage";
            // 
            // progressBarPackage
            // 
            resources.ApplyResources(this.progressBarPackage, "progressBarPackage");
            this.progressBarPackage.Name = "progressBarPackage";
            // 
            // labelPackageName
            // 
            resources.ApplyResources(this.labelPackageName, "labelPackageName");
            this.labelPackageName.Name = "labelPackageName";
            // 
            // pictureBoxMessage
            // 
            resources.ApplyResources(this.pictureBoxMessage, "pictureBoxMessage");
            this.pictureBoxMessage.Name = "pictureBoxMessage";
            this.pictureBoxMessage.TabStop = false;
            // 
            // listBoxErrors
            // 
            resources.ApplyResources(this.listBoxErrors, "listBoxErrors");
            this.listBoxErrors.FormattingEnabled = true;
            this.listBoxErrors.Name = "listBoxErrors";
            // 
            // buttonCopyErrors
            // 
            resources.ApplyResources(this.buttonCopyErrors, "buttonCopyErrors");
            this.buttonCopyErrors.Name = "buttonCopyErrors";
            this.buttonCopyErrors.UseVisualStyleBackColor = true;
            this.buttonCopyErrors.Click += new System.EventHandler(this.buttonCopyErrors_Click);
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBoxMessage, "textBoxMessage");
            this.textBoxMessage.Name = "textBoxMessage";
            // 
            // DownloadProgressForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ControlBox = false;
            this.Controls.Add(this.buttonCopyErrors);
            this.Controls.Add(this.listBoxErrors);
            this.Controls.Add(this.pictureBoxMessage);
            this.Controls.Add(this.progressBarPackage);
            this.Controls.Add(this.labelPackageName);
            this.Controls.Add(this.progressBarTotal);
            this.Controls.Add(this.labelTotalProgress);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.labelPackagePercentage);
            this.Controls.Add(this.labelTotalPercentage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "DownloadProgressForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DownloadProgressForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelTotalProgress;
        private System.Windows.Forms.ProgressBar progressBarTotal;
        private System.Windows.Forms.Label labelTotalPercentage;
        private System.Windows.Forms.Label labelPackagePercentage;
        private System.Windows.Forms.ProgressBar progressBarPackage;
        private System.Windows.Forms.Label labelPackageName;
        private System.Windows.Forms.PictureBox pictureBoxMessage;
        private System.Windows.Forms.ListBox listBoxErrors;
        private System.Windows.Forms.Button buttonCopyErrors;
        private System.Windows.Forms.TextBox textBoxMessage;
    }
}
