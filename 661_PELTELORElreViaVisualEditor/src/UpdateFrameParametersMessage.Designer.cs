namespace PELTELOR.ElreVia.VisualEditor
{
    partial class UpdateFrameParametersMessage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateFrameParametersMessage));
            this._lbMessage = new System.Windows.Forms.Label();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this._cbUseDialog = new System.Windows.Forms.CheckBox();
            this._rbUpdateAll = new System.Windows.Forms.RadioButton();
            this._rbUpdateThisFrame = new System.Windows.Forms.RadioButton();
            this._gbSettings = new System.Windows.Forms.GroupBox();
            this._gbSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lbMessage
            // 
            resources.ApplyResources(this._lbMessage, "_lbMessage");
            this._lbMessage.Name = "_lbMessage";
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            // 
            // _cbUseDialog
            // 
            resources.ApplyResources(this._cbUseDialog, "_cbUseDialog");
            this._cbUseDialog.Name = "_cbUseDialog";
            this._cbUseDialog.UseVisualStyleBackColor = true;
            // 
            // _rbUpdateAll
            // 
            resources.ApplyResources(this._rbUpdateAll, "_rbUpdateAll");
            this._rbUpdateAll.Name = "_rbUpdateAll";
            this._rbUpdateAll.TabStop = true;
            this._rbUpdateAll.UseVisualStyleBackColor = true;
            this._rbUpdateAll.CheckedChanged += new System.EventHandler(this._rbUpdateAll_CheckedChanged);
            // 
            // _rbUpdateThisFrame
            // 
            resources.ApplyResources(this._rbUpdateThisFrame, "_rbUpdateThisFrame");
            this._rbUpdateThisFrame.Name = "_rbUpdateThisFrame";
            this._rbUpdateThisFrame.TabStop = true;
            this._rbUpdateThisFrame.UseVisualStyleBackColor = true;
            this._rbUpdateThisFrame.CheckedChanged += new System.EventHandler(this._rbUpdateThisFrame_CheckedChanged);
            // 
            // _gbSettings
            // 
            resources.ApplyResources(this._gbSettings, "_gbSettings");
            this._gbSettings.Controls.Add(this._rbUpdateAll);
            this._gbSettings.Controls.Add(this._cbUseDialog);
            this._gbSettings.Controls.Add(this._rbUpdateThisFrame);
            this._gbSettings.Name = "_gbSettings";
            this._gbSettings.TabStop = false;
            // 
            // UpdateFrameParametersMessage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gbSettings);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._lbMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "UpdateFrameParametersMessage";
            this._gbSettings.ResumeLayout(false);
            this._gbSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _lbMessage;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnOk;
        private System.Windows.Forms.CheckBox _cbUseDialog;
        private System.Windows.Forms.RadioButton _rbUpdateAll;
        private System.Windows.Forms.RadioButton _rbUpdateThisFrame;
        private System.Windows.Forms.GroupBox _gbSettings;
    }
}
