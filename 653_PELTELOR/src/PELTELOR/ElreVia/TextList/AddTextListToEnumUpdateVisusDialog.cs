/*
 * Asks a yes/no question whose text and layout come from resources. Yes is the accept button and
 * No the cancel button, so Enter returns DialogResult.Yes and Escape returns DialogResult.No to
 * the caller of ShowDialog.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TextList
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_textlist_support.htm")]
	public class AddTextListToEnumUpdateVisusDialog : Form
	{
		#region Fields
		private IContainer components;
		private Button _noButton;
		private Button _yesButton;
		private Label _label;
		#endregion

		#region Initialization

		/// <summary>
		/// Initializes a new instance of AddTextListToEnumUpdateVisusDialog.
		/// </summary>
		public AddTextListToEnumUpdateVisusDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Window Controls Generates

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support ? do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddTextListToEnumUpdateVisusDialog));
            this._noButton = new Button();
            this._yesButton = new Button();
            this._label = new Label();
            this.SuspendLayout();
            // 
            // noButton
            // 
            this._noButton.DialogResult = DialogResult.No;
            resources.ApplyResources(this._noButton, "_noButton");
            this._noButton.Name = "_noButton";
            // 
            // yesButton
            // 
            this._yesButton.DialogResult = DialogResult.Yes;
            resources.ApplyResources(this._yesButton, "_yesButton");
            this._yesButton.Name = "_yesButton";
            // 
            // label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            this._label.UseCompatibleTextRendering = true;
            // 
            // AddTextListToEnumUpdateVisusDialog
            // 
            this.AcceptButton = this._yesButton;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.CancelButton = this._noButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._label);
            this.Controls.Add(this._noButton);
            this.Controls.Add(this._yesButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddTextListToEnumUpdateVisusDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
		#endregion

    }
}
