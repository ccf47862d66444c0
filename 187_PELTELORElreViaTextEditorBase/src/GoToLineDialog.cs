/*
 * A form that asks for a line number between 1 and a given line count. Callers supply both values
 * through Initialize before showing it. OnLoad fills the text box, every edit re-validates the
 * text, and the parsed number is read back through Line. While the text isn't an integer in range,
 * OK is disabled and the error provider marks the text box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TextEditorBase.Properties;

namespace PELTELOR.ElreVia.TextEditorBase
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_go_to_line.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/go_to_line.htm")]
	[AssociatedOnlineHelpTopic("core.TextEditorBase.textEditor.chm::/go_to_line....htm")]
	public class GoToLineDialog : Form
	{
		#region Construction

		public GoToLineDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Must run before the form loads. Otherwise OnLoad shows 0, and a line count of 0 makes
		/// every entry out of range.
		/// </summary>
		public void Initialize(int nLine, int nLineCount)
		{
			_nLine = nLine;
			_nLineCount = nLineCount;
		}

		#endregion

		#region Properties

		public int Line
		{
			get { return _nLine; }
			set { _nLine = value; }
		}

		#endregion

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_textBox.Text = _nLine.ToString();
			// The negative padding draws the error icon 8 pixels inside the text box's edge.
			_errorProvider.SetIconPadding(_textBox, -8);
		}

		#endregion

		#region Designer Stuff

		/// <summary>
		/// All text, layout and error-provider settings come from resources. The only wiring is the
		/// TextChanged handler and the accept and cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(GoToLineDialog));
			this._label = new Label();
			this._textBox = new TextBox();
			this._okButton = new Button();
			this._cancelButton = new Button();
			this._errorProvider = new ErrorProvider(this.components);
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
			this._textBox.TextChanged += new System.EventHandler(this.OnTextChanged);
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
			// GoToLineDialog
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
			this.Icon = null;
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region Events

		private void OnTextChanged(object sender, EventArgs e)
		{
			string stError = null;

			try
			{
				// An out-of-range number is still stored, so Line can hold it while OK is
				// disabled. A parse failure leaves the previous value in place.
				_nLine = Int32.Parse(_textBox.Text);
				// For example, with 120 lines, 0 and 121 are rejected and 120 is accepted.
				if (_nLine < 1 || _nLine > _nLineCount)
				{
					stError = string.Format(Resources.GoToLine_LineNumberOutOfRange, _nLineCount);
				}
			}
			catch
			{
				// Empty, non-numeric or overflowing text ends up here.
				stError = Resources.GoToLine_InvalidLineNumber;
			}

			if (stError != null)
			{
				_errorProvider.SetError(_textBox, stError);
				_okButton.Enabled = false;
			}
			else
			{
				_errorProvider.SetError(_textBox, null);
				_okButton.Enabled = true;
			}
		}

		#endregion

		#region Members

		private int _nLineCount;
		private int _nLine;

		private Label _label;
		private TextBox _textBox;
		private Button _okButton;
		private Button _cancelButton;
		private ErrorProvider _errorProvider;
		
		private System.ComponentModel.IContainer components;

		#endregion
	}
}
