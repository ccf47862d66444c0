using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View.Dialogs
{
    public partial class PopupDialogExtended
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Panel viewPanel;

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
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PopupDialogExtended));
            this.viewPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // viewPanel
            // 
            resources.ApplyResources(this.viewPanel, "viewPanel");
            this.viewPanel.Name = "viewPanel";
            // 
            // PopupDialogExtended
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.viewPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupDialogExtended";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PopupDialogExtended_FormClosing);
            this.Shown += new System.EventHandler(this.PopupDialogExtended_Shown);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
