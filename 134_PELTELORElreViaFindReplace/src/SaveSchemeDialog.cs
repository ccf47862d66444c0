/*
 * A modal form that asks for a search scheme name. The caller reads SchemeName after ShowDialog
 * returns OK, and OK can only be pressed while the name holds a non-blank character.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Dialog to enter the name of a search scheme.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_find.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Find_command.htm")]
    public class SaveSchemeDialog : Form
	{
		private Label _label;
		private TextBox _textBox;
		private Button _okButton;
		private Button _cancelButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;
        
        public SaveSchemeDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Maps straight to the text box; setting a different value raises TextChanged, which
		/// refreshes the OK button's enabled state.
		/// </summary>
		public string SchemeName
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value; }
		}

        #region Overrides

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #endregion // Overrides

        #region Initialization

      #region Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveSchemeDialog));
        this._label = new System.Windows.Forms.Label();
        this._textBox = new System.Windows.Forms.TextBox();
        this._okButton = new System.Windows.Forms.Button();
        this._cancelButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // _label
        // 
        this._label.AccessibleDescription = null;
        this._label.AccessibleName = null;
        resources.ApplyResources(this._label, "_label");
        this._label.Font = null;
        this._label.Name = "_label";
        // 
        // _textBox
        // 
        this._textBox.AccessibleDescription = null;
        this._textBox.AccessibleName = null;
        resources.ApplyResources(this._textBox, "_textBox");
        this._textBox.BackgroundImage = null;
        this._textBox.Font = null;
        this._textBox.Name = "_textBox";
        this._textBox.TextChanged += new System.EventHandler(this.OnTextBoxTextChanged);
        // 
        // _okButton
        // 
        this._okButton.AccessibleDescription = null;
        this._okButton.AccessibleName = null;
        resources.ApplyResources(this._okButton, "_okButton");
        this._okButton.BackgroundImage = null;
        this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this._okButton.Font = null;
        this._okButton.Name = "_okButton";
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
        // 
        // SaveSchemeDialog
        // 
        this.AcceptButton = this._okButton;
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, "$this");
        this.BackgroundImage = null;
        this.CancelButton = this._cancelButton;
        this.Controls.Add(this._cancelButton);
        this.Controls.Add(this._okButton);
        this.Controls.Add(this._textBox);
        this.Controls.Add(this._label);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = null;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SaveSchemeDialog";
        this.ShowInTaskbar = false;
        this.ResumeLayout(false);
        this.PerformLayout();

      }
      #endregion // Designer generated code

      #endregion // Initialization

      #region EventHandling

		private void OnTextBoxTextChanged(object sender, System.EventArgs e)
		{
			// Trim makes a name of only spaces count as empty: "  " disables OK, while " a "
			// enables it, and the returned name keeps its spaces.
			_okButton.Enabled = (_textBox.Text.Trim().Length > 0);
		}

        #endregion // EventHandling
    }
}
