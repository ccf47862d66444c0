using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    partial class RenameMappingTypeDialog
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameMappingTypeDialog));
            this._yesButton = new System.Windows.Forms.Button();
            this._noButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._messageLabel = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _yesButton
            // 
            resources.ApplyResources(this._yesButton, "_yesButton");
            this._yesButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this._yesButton.Name = "_yesButton";
            this._toolTip.SetToolTip(this._yesButton, resources.GetString("_yesButton.ToolTip"));
            this._yesButton.UseVisualStyleBackColor = true;
            // 
            // _noButton
            // 
            resources.ApplyResources(this._noButton, "_noButton");
            this._noButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this._noButton.Name = "_noButton";
            this._toolTip.SetToolTip(this._noButton, resources.GetString("_noButton.ToolTip"));
            this._noButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._toolTip.SetToolTip(this._cancelButton, resources.GetString("_cancelButton.ToolTip"));
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _messageLabel
            // 
            resources.ApplyResources(this._messageLabel, "_messageLabel");
            this._messageLabel.Name = "_messageLabel";
            // 
            // RenameMappingTypeDialog
            // 
            this.AcceptButton = this._yesButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._messageLabel);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._noButton);
            this.Controls.Add(this._yesButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameMappingTypeDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion

        private Button _yesButton;
        private Button _noButton;
        private Button _cancelButton;
        private System.Windows.Forms.Label _messageLabel;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}
