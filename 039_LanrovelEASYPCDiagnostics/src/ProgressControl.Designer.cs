using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Lanrovel.EASYPCDiagnostics
{
    partial class ProgressControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Label lblProgressPercentage;
        private ProgressBar progressBarStatus;
        private Label lblProgressInfo;
        private Label lblCollectData;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressControl));
            this.lblProgressPercentage = new System.Windows.Forms.Label();
            this.progressBarStatus = new System.Windows.Forms.ProgressBar();
            this.lblProgressInfo = new System.Windows.Forms.Label();
            this.lblCollectData = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblProgressPercentage
            // 
            resources.ApplyResources(this.lblProgressPercentage, "lblProgressPercentage");
            this.lblProgressPercentage.Name = "lblProgressPercentage";
            // 
            // progressBarStatus
            // 
            resources.ApplyResources(this.progressBarStatus, "progressBarStatus");
            this.progressBarStatus.Name = "progressBarStatus";
            // 
            // lblProgressInfo
            // 
            resources.ApplyResources(this.lblProgressInfo, "lblProgressInfo");
            this.lblProgressInfo.Name = "lblProgressInfo";
            // 
            // lblCollectData
            // 
            resources.ApplyResources(this.lblCollectData, "lblCollectData");
            this.lblCollectData.Name = "lblCollectData";
            this.lblCollectData.Tag = "";
            // 
            // ProgressControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblProgressPercentage);
            this.Controls.Add(this.progressBarStatus);
            this.Controls.Add(this.lblProgressInfo);
            this.Controls.Add(this.lblCollectData);
            this.Name = "ProgressControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
