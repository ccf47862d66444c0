namespace PELTELOR.ElreVia.FileCommands
{
    partial class PasswordEncryptionControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordEncryptionControl));
            this._currentPasswordTextBox = new System.Windows.Forms.TextBox();
            this._currentPasswordLabel = new System.Windows.Forms.Label();
            this._confirmNewPasswordTextBox = new System.Windows.Forms.TextBox();
            this._confirmNewPasswordLabel = new System.Windows.Forms.Label();
            this._newPasswordTextBox = new System.Windows.Forms.TextBox();
            this._newPasswordLabel = new System.Windows.Forms.Label();
            this._explanationLabel2 = new System.Windows.Forms.Label();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._explanationLabel = new System.Windows.Forms.Label();
            this._panelPasswordScoreDisplay = new System.Windows.Forms.Panel();
            this._pictureEye = new System.Windows.Forms.PictureBox();
            this._lbPasswordStrength = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureEye)).BeginInit();
            this.SuspendLayout();
            // 
            // _currentPasswordTextBox
            // 
            resources.ApplyResources(this._currentPasswordTextBox, "_currentPasswordTextBox");
            this._currentPasswordTextBox.Name = "_currentPasswordTextBox";
            // 
            // _currentPasswordLabel
            // 
            resources.ApplyResources(this._currentPasswordLabel, "_currentPasswordLabel");
            this._currentPasswordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._currentPasswordLabel.Name = "_currentPasswordLabel";
            // 
            // _confirmNewPasswordTextBox
            // 
            resources.ApplyResources(this._confirmNewPasswordTextBox, "_confirmNewPasswordTextBox");
            this._confirmNewPasswordTextBox.Name = "_confirmNewPasswordTextBox";
            // 
            // _confirmNewPasswordLabel
            // 
            resources.ApplyResources(this._confirmNewPasswordLabel, "_confirmNewPasswordLabel");
            this._confirmNewPasswordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._confirmNewPasswordLabel.Name = "_confirmNewPasswordLabel";
            // 
            // _newPasswordTextBox
            // 
            resources.ApplyResources(this._newPasswordTextBox, "_newPasswordTextBox");
            this._newPasswordTextBox.Name = "_newPasswordTextBox";
            this._newPasswordTextBox.TextChanged += new System.EventHandler(this._newPasswordTextBox_TextChanged);
            // 
            // _newPasswordLabel
            // 
            resources.ApplyResources(this._newPasswordLabel, "_newPasswordLabel");
            this._newPasswordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._newPasswordLabel.Name = "_newPasswordLabel";
            // 
            // _explanationLabel2
            // 
            this._explanationLabel2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this._explanationLabel2, "_explanationLabel2");
            this._explanationLabel2.Name = "_explanationLabel2";
            // 
            // _pictureBox
            // 
            this._pictureBox.BackColor = this._newPasswordTextBox.BackColor;
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _explanationLabel
            // 
            this._explanationLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this._explanationLabel, "_explanationLabel");
            this._explanationLabel.Name = "_explanationLabel";
            // 
            // _panelPasswordScoreDisplay
            // 
            resources.ApplyResources(this._panelPasswordScoreDisplay, "_panelPasswordScoreDisplay");
            this._panelPasswordScoreDisplay.Name = "_panelPasswordScoreDisplay";
            // 
            // _pictureEye
            // 
            this._pictureEye.BackColor = this._newPasswordTextBox.BackColor;
            resources.ApplyResources(this._pictureEye, "_pictureEye");
            this._pictureEye.Name = "_pictureEye";
            this._pictureEye.TabStop = false;
            this._pictureEye.MouseDown += new System.Windows.Forms.MouseEventHandler(this._pictureEye_MouseDown);
            this._pictureEye.MouseUp += new System.Windows.Forms.MouseEventHandler(this._pictureEye_MouseUp);
            // 
            // _lbPasswordStrength
            // 
            resources.ApplyResources(this._lbPasswordStrength, "_lbPasswordStrength");
            this._lbPasswordStrength.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._lbPasswordStrength.Name = "_lbPasswordStrength";
            // 
            // PasswordEncryptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lbPasswordStrength);
            this.Controls.Add(this._pictureEye);
            this.Controls.Add(this._panelPasswordScoreDisplay);
            this.Controls.Add(this._currentPasswordTextBox);
            this.Controls.Add(this._currentPasswordLabel);
            this.Controls.Add(this._confirmNewPasswordTextBox);
            this.Controls.Add(this._confirmNewPasswordLabel);
            this.Controls.Add(this._newPasswordTextBox);
            this.Controls.Add(this._newPasswordLabel);
            this.Controls.Add(this._explanationLabel2);
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._explanationLabel);
            this.Name = "PasswordEncryptionControl";
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureEye)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox _currentPasswordTextBox;
        private System.Windows.Forms.Label _currentPasswordLabel;
        private System.Windows.Forms.TextBox _confirmNewPasswordTextBox;
        private System.Windows.Forms.Label _confirmNewPasswordLabel;
        private System.Windows.Forms.TextBox _newPasswordTextBox;
        private System.Windows.Forms.Label _newPasswordLabel;
        private System.Windows.Forms.Label _explanationLabel2;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _explanationLabel;
        private System.Windows.Forms.Panel _panelPasswordScoreDisplay;
        private System.Windows.Forms.PictureBox _pictureEye;
        private System.Windows.Forms.Label _lbPasswordStrength;
    }
}
