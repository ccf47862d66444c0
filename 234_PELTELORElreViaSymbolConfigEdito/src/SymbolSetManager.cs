/*
 * Provides a user-name lookup for online devices and a small dialog for entering or confirming a
 * symbol set name. GetOnlineUserName first tries the device's direct logged-on-user property, then
 * a generic extension function, and substitutes the anonymous string for an empty name. The dialog
 * enables OK only for names not already among the object's symbol set names. In delete mode it
 * hides the input and the info box, so OK acts as a plain confirmation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal static class UserManagementHelper
	{
		internal static String GetOnlineUserName(IOnlineDevice onlineDevice)
		{
			String onlineUsername = null;

			if (onlineDevice != null && onlineDevice as IOnlineDevice6 != null)
			{
				onlineUsername = ((IOnlineDevice6)onlineDevice).LoggedOnUsername;

				if (String.IsNullOrEmpty(onlineUsername))
				{
					onlineUsername = Strings.Anonymous;
				}
			}
			else if (onlineDevice != null && onlineDevice as IGenericInterfaceExtensionProvider != null)
			{
				if (((IGenericInterfaceExtensionProvider)onlineDevice).IsFunctionAvailable("GetLoggedOnUsername"))
				{
					XmlDocument doc = new XmlDocument();
					doc.AppendChild(doc.CreateElement("Input")); //dummy parameter list, because some online devices (e.g. CAA) will otherwise crash because they try to access the parameter list document element
					onlineUsername = ((IGenericInterfaceExtensionProvider)onlineDevice).CallFunction("GetLoggedOnUsername", doc).DocumentElement.InnerText;

					if (String.IsNullOrEmpty(onlineUsername))
					{
						onlineUsername = Strings.Anonymous;
					}
				}
			}

			// Null when the device is null, supports neither lookup, or does not offer the
			// extension function.
			return onlineUsername;
		}
	}


	public class SymbolSetManager : Form
	{
		private Boolean _delete;
		private Boolean _showInfoText;
		private ISymbolConfigObject14 _symbolConfigObject14;
		private IContainer components;
		private TextBox _textBox;
		private FlowLayoutPanel flowLayoutPanel1;
		private Button _cancelButton;
		private Button _okButton;
		private Label _messageLabel;
		private Panel _infoBox;
		private Label label1;

		public SymbolSetManager(String message, String title, ISymbolConfigObject14 symbolObject, String okButtonText, bool showInfoText, Boolean delete = false)
		{
			InitializeComponent();
			Text = title;
			_textBox.Text = String.Empty;
			_messageLabel.Text = message;
			_delete = delete;
			_symbolConfigObject14 = symbolObject;
			_okButton.Text = okButtonText;
			_showInfoText = showInfoText;
		}

		public Boolean Cancellable
		{
			get { return _cancelButton.Enabled; }
			// Setting false both disables and hides the Cancel button.
			set { _cancelButton.Enabled = _cancelButton.Visible = value; }
		}
		
		public String InputString
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value; }
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
		}

		private void _onLoad(object sender, EventArgs e)
		{
			// Delete mode overrides showInfoText, hiding the info box even if it was requested.
			this._infoBox.Visible = _showInfoText;

			if (_delete)
			{
				this._textBox.Visible = false;
				this._infoBox.Visible = false;
			}
		}

		private void _textBox_TextChanged(object sender, EventArgs e)
		{
			// In delete mode any text change enables OK without checking names.
			if (_delete)
			{
				this._okButton.Enabled = true;
				return;
			}
			// Without a symbol object OK keeps its current enabled state.
			if (_symbolConfigObject14 == null)
			{
				return;
			}
			TextBox textBox = sender as TextBox;
			if (textBox == null)
			{
				return;
			}
			// Example: with sets named A and B, typing A disables OK and typing C enables it, so
			// an existing name cannot be confirmed.
			_okButton.Enabled = !_symbolConfigObject14.SymbolSetNames.Contains(textBox.Text);
			
		}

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SymbolSetManager));
			_textBox = new TextBox();
			flowLayoutPanel1 = new FlowLayoutPanel();
			_cancelButton = new Button();
			_okButton = new Button();
			_messageLabel = new Label();
			_infoBox = new Panel();
			label1 = new Label();
			flowLayoutPanel1.SuspendLayout();
			_infoBox.SuspendLayout();
			SuspendLayout();
			// 
			// _textBox
			// 
			resources.ApplyResources(_textBox, "_textBox");
			_textBox.Name = "_textBox";
			_textBox.TextChanged += new EventHandler(_textBox_TextChanged);
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
			flowLayoutPanel1.Controls.Add(_cancelButton);
			flowLayoutPanel1.Controls.Add(_okButton);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// _cancelButton
			// 
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.DialogResult = DialogResult.Cancel;
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.DialogResult = DialogResult.OK;
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += new EventHandler(_okButton_Click);
			// 
			// _messageLabel
			// 
			resources.ApplyResources(_messageLabel, "_messageLabel");
			_messageLabel.Name = "_messageLabel";
			// 
			// _infoBox
			// 
			_infoBox.BackColor = SystemColors.Info;
			_infoBox.Controls.Add(label1);
			resources.ApplyResources(_infoBox, "_infoBox");
			_infoBox.Name = "_infoBox";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// SymbolSetManager
			// 
			AcceptButton = _okButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			Controls.Add(_infoBox);
			Controls.Add(_messageLabel);
			Controls.Add(flowLayoutPanel1);
			Controls.Add(_textBox);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SymbolSetManager";
			ShowIcon = false;
			ShowInTaskbar = false;
			Load += new EventHandler(_onLoad);
			flowLayoutPanel1.ResumeLayout(false);
			_infoBox.ResumeLayout(false);
			_infoBox.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}

}
