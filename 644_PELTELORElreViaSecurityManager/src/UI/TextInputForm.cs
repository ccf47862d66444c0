/*
 * A modal dialog that shows a title and a prompt and returns one line of text through InfoText. OK
 * starts disabled and is enabled by the TextChanged handler only while the text is 1 to 100
 * characters long. OK and Cancel set the dialog result and are bound to Enter and Escape.
 */
using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SecurityManager.UI
	{
    /// <summary>
    /// Modal form for entering a text
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_cyber_screen.htm")]
    public class TextInputForm : System.Windows.Forms.Form
        {
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="stTitle">title of the form</param>
        /// <param name="stDescription">description of the text to be entered</param>
        public TextInputForm(string stTitle, string stDescription)
            {
            InitializeComponent();
            this.Text = stTitle;
            _lbInfo.Text = stDescription;
            // Disabled at start because an empty box is not accepted until the user types.
            _okButton.Enabled = false;
            }

        internal string InfoText 
            {
            // Read after the dialog closes; the text is not trimmed or checked again here.
            get { return _tbInfo.Text; }
            }

		private void _tbInfo_TextChanged(object sender, System.EventArgs e)
			{
			// Example: 100 characters enable OK, while 101 characters or an empty box disable it;
			// pasted text is checked the same way because TextChanged fires on any change.
			if (_tbInfo.Text == string.Empty || _tbInfo.Text.Length > 100)
				_okButton.Enabled = false;
			else
				_okButton.Enabled = true;
            }
   
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;	
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.TextBox _tbInfo;
        private System.Windows.Forms.Label _lbInfo;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
            {
            if(disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose( disposing );
            }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextInputForm));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._tbInfo = new System.Windows.Forms.TextBox();
            this._lbInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _okButton
            // 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _tbInfo
            // 
			resources.ApplyResources(this._tbInfo, "_tbInfo");
			this._tbInfo.Name = "_tbInfo";
			this._tbInfo.TextChanged += new System.EventHandler(this._tbInfo_TextChanged);
            // 
            // _lbInfo
            // 
			resources.ApplyResources(this._lbInfo, "_lbInfo");
			this._lbInfo.Name = "_lbInfo";
            // 
            // TextInputForm
            // 
            this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._lbInfo);
            this.Controls.Add(this._tbInfo);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
			this.Name = "TextInputForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

            }
        #endregion
        }
	}
