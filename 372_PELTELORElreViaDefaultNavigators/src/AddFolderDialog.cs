/*
 * Modal form that asks for a new folder name. The TextChanged handler keeps the OK button enabled
 * only while the trimmed text is non-empty, and otherwise shows a localized error mark next to the
 * text box. After the dialog closes, the caller reads the entered text through FolderName.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;

using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.DefaultNavigators;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>See also IEC-Object Code.xml.</summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_add_folder.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Add_Folder.htm")]
	[AssociatedOnlineHelpTopic("core.NavigatorControl.Objects.chm::/Add_Folder....htm")]
	public class AddFolderDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _label;
		private System.Windows.Forms.TextBox _textBox;
		private System.Windows.Forms.PictureBox _pictureBox;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		/// <summary>
		/// Created with the components container, so Dispose releases the error provider along with
		/// the container.
		/// </summary>
		private System.Windows.Forms.ErrorProvider _errorProvider;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public AddFolderDialog()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}

		/// <summary>
		/// Get / set the folder name (the content of the edit control).
		/// </summary>
		public string FolderName
		{
			get
			{
				// Returns the raw text, untrimmed, so callers that need a clean name must trim it
				// themselves.
				return this._textBox.Text;
			}
			set
			{
				// Assigning a different text raises TextChanged, which re-evaluates the OK button
				// and the error mark.
				this._textBox.Text = value;
			}
		}

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFolderDialog));
			this._label = new System.Windows.Forms.Label();
			this._textBox = new System.Windows.Forms.TextBox();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _label
			// 
			this._label.AccessibleDescription = null;
			this._label.AccessibleName = null;
			resources.ApplyResources(this._label, "_label");
			this._errorProvider.SetError(this._label, resources.GetString("_label.Error"));
			this._label.Font = null;
			this._errorProvider.SetIconAlignment(this._label, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_label.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._label, ((int)(resources.GetObject("_label.IconPadding"))));
			this._label.Name = "_label";
			// 
			// _textBox
			// 
			this._textBox.AccessibleDescription = null;
			this._textBox.AccessibleName = null;
			resources.ApplyResources(this._textBox, "_textBox");
			this._textBox.BackgroundImage = null;
			this._errorProvider.SetError(this._textBox, resources.GetString("_textBox.Error"));
			this._textBox.Font = null;
			this._errorProvider.SetIconAlignment(this._textBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBox.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._textBox, ((int)(resources.GetObject("_textBox.IconPadding"))));
			this._textBox.TextChanged += new System.EventHandler(this.OnTextBoxTextChanged);
			// 
			// _pictureBox
			// 
			this._pictureBox.AccessibleDescription = null;
			this._pictureBox.AccessibleName = null;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.BackgroundImage = null;
			this._errorProvider.SetError(this._pictureBox, resources.GetString("_pictureBox.Error"));
			this._pictureBox.Font = null;
			this._errorProvider.SetIconAlignment(this._pictureBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_pictureBox.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._pictureBox, ((int)(resources.GetObject("_pictureBox.IconPadding"))));
			this._pictureBox.ImageLocation = null;
			// 
			// _okButton
			// 
			this._okButton.AccessibleDescription = null;
			this._okButton.AccessibleName = null;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.BackgroundImage = null;
			this._errorProvider.SetError(this._okButton, resources.GetString("_okButton.Error"));
			this._okButton.Font = null;
			this._errorProvider.SetIconAlignment(this._okButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_okButton.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._okButton, ((int)(resources.GetObject("_okButton.IconPadding"))));
			// 
			// _cancelButton
			// 
			this._cancelButton.AccessibleDescription = null;
			this._cancelButton.AccessibleName = null;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.BackgroundImage = null;
			this._errorProvider.SetError(this._cancelButton, resources.GetString("_cancelButton.Error"));
			this._cancelButton.Font = null;
			this._errorProvider.SetIconAlignment(this._cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cancelButton.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._cancelButton, ((int)(resources.GetObject("_cancelButton.IconPadding"))));
			// 
			// _errorProvider
			// 
			resources.ApplyResources(this._errorProvider, "_errorProvider");
			this._errorProvider.ContainerControl = this;
			// 
			// AddFolderDialog
			// 
			this.AcceptButton = this._okButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._pictureBox);
			this.Controls.Add(this._textBox);
			this.Controls.Add(this._label);
			this.Icon = null;
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnTextBoxTextChanged(object sender, System.EventArgs e)
		{
			// Whitespace-only input counts as empty: for example, "   " trims to length 0 and
			// disables OK.
			if (this._textBox.Text.Trim().Length > 0)
			{
				// Passing null clears the error icon.
				this._errorProvider.SetError(this._textBox, null);
				this._okButton.Enabled = true;
			}
			else
			{
                string stText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFolderName");
				this._errorProvider.SetError(this._textBox, stText);
				this._okButton.Enabled = false;
			}
		}
	}
}
