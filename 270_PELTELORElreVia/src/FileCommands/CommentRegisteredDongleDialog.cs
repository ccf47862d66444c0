/*
 * Lets the user edit a free-text comment in a fixed-size modal dialog. A caller fills the text box
 * through Initialize, shows the form, and reads the edited text back through Comment. OK and
 * Cancel close the form with their DialogResult, and Enter and Escape map to them, so the caller
 * must check that result before using Comment.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Button=System.Windows.Forms.Button;
using System.ComponentModel;
using System.Resources;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.FileCommands
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_project_settings_security.htm")]
    [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/project_settings.htm")]
    public class CommentRegisteredDongleDialog : Form
    {
        private IDongleEncryption _dongleEncryption;

        private IContainer components;
        private Button _okButton;
        private Button _cancelButton;
        private TextBox _commentTextBox;
        
        public CommentRegisteredDongleDialog()
        {
            InitializeComponent();
        }

        internal void Initialize(IDongleEncryption dongleEncryption,  string stComment)
        {
            _dongleEncryption = dongleEncryption;
            _commentTextBox.Text = stComment;
        }

        /// <summary>
        /// Returns the live text box content, so after Cancel it holds the edited text, not the
        /// value passed to Initialize.
        /// </summary>
        internal string Comment
        {
            get
            {
                return _commentTextBox.Text;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.Label label2;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CommentRegisteredDongleDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._commentTextBox = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            label2.Name = "label2";
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _commentTextBox
            // 
            resources.ApplyResources(this._commentTextBox, "_commentTextBox");
            this._commentTextBox.Name = "_commentTextBox";
            // 
            // CommentRegisteredDongleDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._commentTextBox);
            this.Controls.Add(label2);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommentRegisteredDongleDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
