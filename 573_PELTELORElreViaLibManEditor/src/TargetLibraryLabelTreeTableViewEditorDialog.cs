/*
 * Offers three choices for a mapping target: browse for a library, ignore the source, or cancel.
 * Result is "$ignore$" after Ignore and the chosen library after Browse, and it stays null after
 * Cancel. The caller reads Result only when ShowDialog returns OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_options_v23_convert.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/core_elreviaprojectconverter_options_home.htm")]
    public class TargetLibraryLabelTreeTableViewEditorDialog : System.Windows.Forms.Form
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private String _stResult;

        public TargetLibraryLabelTreeTableViewEditorDialog()
        {
            InitializeComponent();
        }

        public String Result
        {
            get { return _stResult; }
        }

        private void _ignoreButton_Click(object sender, System.EventArgs e)
        {
            // Closing with OK makes the editor take the marker, which MappingNode turns into a
            // null target.
            _stResult = "$ignore$";
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void _browseButton_Click(object sender, System.EventArgs e)
        {
            String RzServicesSelectLibrary = Strings.SelectLibrary;
            String RzServicesSelectLibraryDescription = Strings.SelectLibraryDescription;
            _stResult = APEnvironment.LibraryUIServices.SelectLibrary(this, RzServicesSelectLibrary, RzServicesSelectLibraryDescription);
            // If the library selection returns null, the dialog closes as Cancel, so the editor
            // keeps the cell's old value.
            this.DialogResult = (_stResult != null) ? DialogResult.OK : DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is never assigned in InitializeComponent, so this check keeps Dispose
                // from touching null.
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Button _browseButton;
        private System.Windows.Forms.Button _ignoreButton;
        private System.Windows.Forms.Button _cancelButton;

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetLibraryLabelTreeTableViewEditorDialog));
            this._browseButton = new System.Windows.Forms.Button();
            this._ignoreButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _browseButton
            // 
            this._browseButton.AccessibleDescription = null;
            this._browseButton.AccessibleName = null;
            resources.ApplyResources(this._browseButton, "_browseButton");
            this._browseButton.BackgroundImage = null;
            this._browseButton.Font = null;
            this._browseButton.Name = "_browseButton";
            this._browseButton.UseVisualStyleBackColor = true;
            this._browseButton.Click += new System.EventHandler(this._browseButton_Click);
            // 
            // _ignoreButton
            // 
            this._ignoreButton.AccessibleDescription = null;
            this._ignoreButton.AccessibleName = null;
            resources.ApplyResources(this._ignoreButton, "_ignoreButton");
            this._ignoreButton.BackgroundImage = null;
            this._ignoreButton.Font = null;
            this._ignoreButton.Name = "_ignoreButton";
            this._ignoreButton.UseVisualStyleBackColor = true;
            this._ignoreButton.Click += new System.EventHandler(this._ignoreButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AccessibleDescription = null;
            this._cancelButton.AccessibleName = null;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.BackgroundImage = null;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Font = null;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // TargetLibraryLabelTreeTableViewEditorDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._ignoreButton);
            this.Controls.Add(this._browseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TargetLibraryLabelTreeTableViewEditorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
