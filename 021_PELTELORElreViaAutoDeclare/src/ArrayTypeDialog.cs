/*
 * A modal form that edits an array type of up to three dimensions. Initialize parses an existing
 * type text into bound pairs and a base type and fills the text boxes. Each edit, and the form's
 * load, rebuilds an ARRAY[...] OF ... string: empty fields show "?" and an error icon, and OK
 * stays disabled until every field is filled. The base type can come from the input assistant, or
 * from a nested dialog for arrays of arrays. ArrayTypeDialogService runs the dialog and returns
 * Result only on OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Dialog that helps the user to specify an array type.
	/// </summary>
	public class ArrayTypeDialog : Form
	{

		/// <summary>
		/// Written only by UpdateControlStates, so it holds the string last shown in the result
		/// box, placeholders included.
		/// </summary>
		private string _stResult;

		/// <summary>
		/// The handle and object Guid are only passed on to the input assistant and to nested
		/// dialogs; they stay -1 and Guid.Empty until Initialize runs.
		/// </summary>
		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;

		#region Controls

		private IContainer components;
		private Button _cancelButton;
		private Button _okButton;
		private TextBox _dim0ToTextBox;
		private TextBox _dim0FromTextBox;
		private TextBox _dim2ToTextBox;
		private TextBox _dim2FromTextBox;
		private TextBox _dim1ToTextBox;
		private TextBox _dim1FromTextBox;
		private TextBox _baseTypeTextBox;
		private Button _baseTypeButton;
		private TextBox _resultTextBox;
		private ErrorProvider _errorProvider;
		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem _inputAssistantMenuItem;
		private ToolStripMenuItem _arrayWizardMenuItem;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ArrayTypeDialog"/> class.
		/// </summary>
		public ArrayTypeDialog()
		{
			InitializeComponent();
		}

		#region Public methods

		/// <summary>
		/// Initializes this instance of the <see cref="ArrayTypeDialog"/> class with the specified type.
		/// </summary>
		/// <param name="stType">The initializing type.</param>
		internal void Initialize(string stType, int nProjectHandle, Guid objectGuid)
		{
			try
			{
				_nProjectHandle = nProjectHandle;
				_objectGuid = objectGuid;

				// Text that does not parse as an array type returns early and leaves every box
				// empty; any exception is swallowed by the empty catch.
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
				ICompiledType typeDecl = parser.ParseTypeDeclaration();

				IArrayType arrayTypeDecl = typeDecl as IArrayType;
				if (arrayTypeDecl == null)
					return;

				string stDim0From = string.Empty;
				string stDim0To = string.Empty;
				string stDim1From = string.Empty;
				string stDim1To = string.Empty;
				string stDim2From = string.Empty;
				string stDim2To = string.Empty;
				string stBaseType = string.Empty;

				// Only the first three dimensions are read, and missing borders stay empty. For
				// example, "ARRAY[1..10, 0..3] OF INT" fills dim0 with 1 and 10, dim1 with 0 and
				// 3, and leaves dim2 blank.
				if (arrayTypeDecl.Dimensions.Length >= 1)
				{
					if (arrayTypeDecl.Dimensions[0].LowerBorder != null)
						stDim0From = arrayTypeDecl.Dimensions[0].LowerBorder.ToString();
					if (arrayTypeDecl.Dimensions[0].UpperBorder != null)
						stDim0To = arrayTypeDecl.Dimensions[0].UpperBorder.ToString();
				}
				if (arrayTypeDecl.Dimensions.Length >= 2)
				{
					if (arrayTypeDecl.Dimensions[1].LowerBorder != null)
						stDim1From = arrayTypeDecl.Dimensions[1].LowerBorder.ToString();
					if (arrayTypeDecl.Dimensions[1].UpperBorder != null)
						stDim1To = arrayTypeDecl.Dimensions[1].UpperBorder.ToString();
				}
				if (arrayTypeDecl.Dimensions.Length >= 3)
				{
					if (arrayTypeDecl.Dimensions[2].LowerBorder != null)
						stDim2From = arrayTypeDecl.Dimensions[2].LowerBorder.ToString();
					if (arrayTypeDecl.Dimensions[2].UpperBorder != null)
						stDim2To = arrayTypeDecl.Dimensions[2].UpperBorder.ToString();
				}
				if (arrayTypeDecl.Base != null)
					stBaseType = arrayTypeDecl.Base.ToString();
				
				// Setting Text raises the TextChanged handlers wired in InitializeComponent, and
				// each one rebuilds the result.
				_dim0FromTextBox.Text = stDim0From;
				_dim0ToTextBox.Text = stDim0To;
				_dim1FromTextBox.Text = stDim1From;
				_dim1ToTextBox.Text = stDim1To;
				_dim2FromTextBox.Text = stDim2From;
				_dim2ToTextBox.Text = stDim2To;
				_baseTypeTextBox.Text = stBaseType;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Result
		/// </summary>
		internal string Result
		{
			get
			{
				return _stResult;
			}
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// The result and OK state are built here as well, so a dialog the user never edits still
		/// shows them; Initialize has to run before ShowDialog.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UpdateControlStates();
		}

		private void UpdateControlStates()
		{
			// Errors are cleared first because each pass sets them again only for fields that are
			// still blank.
			_errorProvider.SetError(_dim0FromTextBox, null);
			_errorProvider.SetError(_dim0ToTextBox, null);
			_errorProvider.SetError(_dim1FromTextBox, null);
			_errorProvider.SetError(_dim1ToTextBox, null);
			_errorProvider.SetError(_dim2FromTextBox, null);
			_errorProvider.SetError(_dim2ToTextBox, null);
			_errorProvider.SetError(_baseTypeTextBox, null);

			bool bErrors = false;

			StringBuilder sb = new StringBuilder();
			sb.Append("ARRAY[");
			// The check uses trimmed text, but the untrimmed text is appended. Dimension 0 is
			// always required.
			if (_dim0FromTextBox.Text.Trim().Length > 0)
				sb.Append(_dim0FromTextBox.Text);
			else
			{
				_errorProvider.SetError(_dim0FromTextBox, Strings.LowerBoundExpected);
				bErrors = true;
				sb.Append("?");
			}
			if (_dim0ToTextBox.Text.Trim().Length > 0)
				sb.Append(".." + _dim0ToTextBox.Text);
			else
			{
				_errorProvider.SetError(_dim0ToTextBox, Strings.UpperBoundExpected);
				bErrors = true;
				sb.Append("..?");
			}

			// Dimension 1 is written as soon as any box of dimension 1 or 2 has text, so the
			// dimension order is kept. For example, filling only dim2 with 0 and 5 gives
			// "ARRAY[1..10, ?..?, 0..5] OF INT", and OK stays disabled.
			if (_dim1FromTextBox.Text.Trim().Length > 0 ||
				_dim1ToTextBox.Text.Trim().Length > 0 ||
				_dim2FromTextBox.Text.Trim().Length > 0 ||
				_dim2ToTextBox.Text.Trim().Length > 0)
			{
				if (_dim1FromTextBox.Text.Trim().Length > 0)
					sb.Append(", " + _dim1FromTextBox.Text);
				else
				{
					_errorProvider.SetError(_dim1FromTextBox, Strings.LowerBoundExpected);
					bErrors = true;
					sb.Append(", ?");
				}
				if (_dim1ToTextBox.Text.Trim().Length > 0)
					sb.Append(".." + _dim1ToTextBox.Text);
				else
				{
					_errorProvider.SetError(_dim1ToTextBox, Strings.UpperBoundExpected);
					bErrors = true;
					sb.Append("..?");
				}
			}

			if (_dim2FromTextBox.Text.Trim().Length > 0 ||
				_dim2ToTextBox.Text.Trim().Length > 0)
			{
				if (_dim2FromTextBox.Text.Trim().Length > 0)
					sb.Append(", " + _dim2FromTextBox.Text);
				else
				{
					_errorProvider.SetError(_dim2FromTextBox, Strings.LowerBoundExpected);
					bErrors = true;
					sb.Append(", ?");
				}
				if (_dim2ToTextBox.Text.Trim().Length > 0)
					sb.Append(".." + _dim2ToTextBox.Text);
				else
				{
					_errorProvider.SetError(_dim2ToTextBox, Strings.UpperBoundExpected);
					bErrors = true;
					sb.Append("..?");
				}
			}

			// An empty base type is an error, just like an empty bound.
			sb.Append("] OF ");
			if (_baseTypeTextBox.Text.Trim().Length > 0)
				sb.Append(_baseTypeTextBox.Text);
			else
			{
				_errorProvider.SetError(_baseTypeTextBox, Strings.BaseTypeExpected);
				bErrors = true;
				sb.Append("?");
			}

			// The string is stored even while errors remain; bErrors affects only the OK button.
			_stResult = sb.ToString();
			_resultTextBox.Text = _stResult;

			_okButton.Enabled = !bErrors;
		}

		/// <summary>
		/// Every bound and base-type box uses the same handler, so any edit revalidates and
		/// rebuilds the whole string.
		/// </summary>
		private void _dim0FromTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void _dim0ToTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void _dim1FromTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void _dim1ToTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void _dim2FromTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void _dim2ToTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void _baseTypeTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _inputAssistantMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// The assistant offers standard and structured types for the stored project handle
				// and object. A null return leaves the base type as it was, and exceptions are
				// swallowed.
				IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
				System.Diagnostics.Debug.Assert(inputAssistantService != null);
				IInputAssistantCategory[] categories = new IInputAssistantCategory[2] {
					APEnvironment.CreateStandardTypesInputAssistantCategory(),
					APEnvironment.CreateStructuredTypesInputAssistantCategory()};
				string stInsert = inputAssistantService.Invoke(categories, null, null, null, null, null, _nProjectHandle, _objectGuid, this);
				if (stInsert != null)
					_baseTypeTextBox.Text = stInsert;
			}
			catch
			{
			}
		}

		/// <summary>
		/// The current base type is edited as an array of its own, so confirming gives nested ARRAY
		/// ... OF ARRAY text. Base text that is not an array opens the nested dialog blank.
		/// </summary>
		private void _arrayWizardMenuItem_Click(object sender, EventArgs e)
		{
			ArrayTypeDialog arrayTypeDialog = new ArrayTypeDialog();
			arrayTypeDialog.Initialize(_baseTypeTextBox.Text, _nProjectHandle, _objectGuid);
			if (arrayTypeDialog.ShowDialog(this) == DialogResult.OK)
				_baseTypeTextBox.Text = arrayTypeDialog.Result;
		}

		private void _baseTypeButton_Click(object sender, EventArgs e)
		{
			// Opens the menu directly below the button.
			_contextMenuStrip.Show(_baseTypeButton, 0, _baseTypeButton.Height + 1);
		}

		#endregion

		#region Generated Code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires the TextChanged and Click handlers. OK and Cancel carry DialogResult values and
		/// act as Accept and Cancel buttons, so ShowDialog returns OK or Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.GroupBox groupBox1;
			System.Windows.Forms.Label label7;
			System.Windows.Forms.Label label5;
			System.Windows.Forms.Label label6;
			System.Windows.Forms.Label label3;
			System.Windows.Forms.Label label4;
			System.Windows.Forms.Label label2;
			System.Windows.Forms.Label label1;
			System.Windows.Forms.GroupBox groupBox2;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArrayTypeDialog));
			this._baseTypeButton = new System.Windows.Forms.Button();
			this._baseTypeTextBox = new System.Windows.Forms.TextBox();
			this._dim2ToTextBox = new System.Windows.Forms.TextBox();
			this._dim2FromTextBox = new System.Windows.Forms.TextBox();
			this._dim1ToTextBox = new System.Windows.Forms.TextBox();
			this._dim1FromTextBox = new System.Windows.Forms.TextBox();
			this._dim0ToTextBox = new System.Windows.Forms.TextBox();
			this._dim0FromTextBox = new System.Windows.Forms.TextBox();
			this._resultTextBox = new System.Windows.Forms.TextBox();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._inputAssistantMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._arrayWizardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			groupBox1 = new System.Windows.Forms.GroupBox();
			label7 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			groupBox2 = new System.Windows.Forms.GroupBox();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(label7);
			groupBox1.Controls.Add(this._baseTypeButton);
			groupBox1.Controls.Add(this._baseTypeTextBox);
			groupBox1.Controls.Add(label5);
			groupBox1.Controls.Add(label6);
			groupBox1.Controls.Add(this._dim2ToTextBox);
			groupBox1.Controls.Add(this._dim2FromTextBox);
			groupBox1.Controls.Add(label3);
			groupBox1.Controls.Add(label4);
			groupBox1.Controls.Add(this._dim1ToTextBox);
			groupBox1.Controls.Add(this._dim1FromTextBox);
			groupBox1.Controls.Add(label2);
			groupBox1.Controls.Add(label1);
			groupBox1.Controls.Add(this._dim0ToTextBox);
			groupBox1.Controls.Add(this._dim0FromTextBox);
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// label7
			// 
			resources.ApplyResources(label7, "label7");
			label7.Name = "label7";
			// 
			// _baseTypeButton
			// 
			resources.ApplyResources(this._baseTypeButton, "_baseTypeButton");
			this._baseTypeButton.Name = "_baseTypeButton";
			this._baseTypeButton.UseVisualStyleBackColor = true;
			this._baseTypeButton.Click += new System.EventHandler(this._baseTypeButton_Click);
			// 
			// _baseTypeTextBox
			// 
			this._errorProvider.SetIconPadding(this._baseTypeTextBox, ((int)(resources.GetObject("_baseTypeTextBox.IconPadding"))));
			resources.ApplyResources(this._baseTypeTextBox, "_baseTypeTextBox");
			this._baseTypeTextBox.Name = "_baseTypeTextBox";
			this._baseTypeTextBox.TextChanged += new System.EventHandler(this._baseTypeTextBox_TextChanged);
			// 
			// label5
			// 
			resources.ApplyResources(label5, "label5");
			label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(label6, "label6");
			label6.Name = "label6";
			// 
			// _dim2ToTextBox
			// 
			this._errorProvider.SetIconPadding(this._dim2ToTextBox, ((int)(resources.GetObject("_dim2ToTextBox.IconPadding"))));
			resources.ApplyResources(this._dim2ToTextBox, "_dim2ToTextBox");
			this._dim2ToTextBox.Name = "_dim2ToTextBox";
			this._dim2ToTextBox.TextChanged += new System.EventHandler(this._dim2ToTextBox_TextChanged);
			// 
			// _dim2FromTextBox
			// 
			this._errorProvider.SetIconPadding(this._dim2FromTextBox, ((int)(resources.GetObject("_dim2FromTextBox.IconPadding"))));
			resources.ApplyResources(this._dim2FromTextBox, "_dim2FromTextBox");
			this._dim2FromTextBox.Name = "_dim2FromTextBox";
			this._dim2FromTextBox.TextChanged += new System.EventHandler(this._dim2FromTextBox_TextChanged);
			// 
			// label3
			// 
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			// 
			// _dim1ToTextBox
			// 
			this._errorProvider.SetIconPadding(this._dim1ToTextBox, ((int)(resources.GetObject("_dim1ToTextBox.IconPadding"))));
			resources.ApplyResources(this._dim1ToTextBox, "_dim1ToTextBox");
			this._dim1ToTextBox.Name = "_dim1ToTextBox";
			this._dim1ToTextBox.TextChanged += new System.EventHandler(this._dim1ToTextBox_TextChanged);
			// 
			// _dim1FromTextBox
			// 
			this._errorProvider.SetIconPadding(this._dim1FromTextBox, ((int)(resources.GetObject("_dim1FromTextBox.IconPadding"))));
			resources.ApplyResources(this._dim1FromTextBox, "_dim1FromTextBox");
			this._dim1FromTextBox.Name = "_dim1FromTextBox";
			this._dim1FromTextBox.TextChanged += new System.EventHandler(this._dim1FromTextBox_TextChanged);
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _dim0ToTextBox
			// 
			this._errorProvider.SetIconPadding(this._dim0ToTextBox, ((int)(resources.GetObject("_dim0ToTextBox.IconPadding"))));
			resources.ApplyResources(this._dim0ToTextBox, "_dim0ToTextBox");
			this._dim0ToTextBox.Name = "_dim0ToTextBox";
			this._dim0ToTextBox.TextChanged += new System.EventHandler(this._dim0ToTextBox_TextChanged);
			// 
			// _dim0FromTextBox
			// 
			this._errorProvider.SetIconPadding(this._dim0FromTextBox, ((int)(resources.GetObject("_dim0FromTextBox.IconPadding"))));
			resources.ApplyResources(this._dim0FromTextBox, "_dim0FromTextBox");
			this._dim0FromTextBox.Name = "_dim0FromTextBox";
			this._dim0FromTextBox.TextChanged += new System.EventHandler(this._dim0FromTextBox_TextChanged);
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(this._resultTextBox);
			resources.ApplyResources(groupBox2, "groupBox2");
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			// 
			// _resultTextBox
			// 
			this._resultTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this._resultTextBox, "_resultTextBox");
			this._resultTextBox.Name = "_resultTextBox";
			this._resultTextBox.ReadOnly = true;
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _contextMenuStrip
			// 
			this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._inputAssistantMenuItem,
            this._arrayWizardMenuItem});
			this._contextMenuStrip.Name = "_contextMenuStrip";
			this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
			// 
			// _inputAssistantMenuItem
			// 
			this._inputAssistantMenuItem.Name = "_inputAssistantMenuItem";
			resources.ApplyResources(this._inputAssistantMenuItem, "_inputAssistantMenuItem");
			this._inputAssistantMenuItem.Click += new System.EventHandler(this._inputAssistantMenuItem_Click);
			// 
			// _arrayWizardMenuItem
			// 
			this._arrayWizardMenuItem.Name = "_arrayWizardMenuItem";
			resources.ApplyResources(this._arrayWizardMenuItem, "_arrayWizardMenuItem");
			this._arrayWizardMenuItem.Click += new System.EventHandler(this._arrayWizardMenuItem_Click);
			// 
			// ArrayTypeDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(groupBox2);
			this.Controls.Add(groupBox1);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ArrayTypeDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}


	/// <summary>
	/// Internal service for showing the array type dialog
	/// </summary>
	[TypeGuid("{97E98211-CB1D-4607-9030-DF4499C7FB6B}")]
	public class ArrayTypeDialogService : IArrayTypeDialogService
	{
		#region IArrayTypeDialogService Members

		/// <summary>
		/// Shows the dialog.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="stType">The type of the initializing instance.</param>
		/// <returns>The new type</returns>
		public string Invoke(IWin32Window owner, string stType)
		{
			// The dialog is bound to the primary project's handle with an empty object Guid. A
			// null return lets callers tell a cancel apart from a new type.
			ArrayTypeDialog dlg = new ArrayTypeDialog();
			dlg.Initialize(stType, ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, Guid.Empty);
			if (dlg.ShowDialog(owner) == DialogResult.OK)
				return dlg.Result;
			return null;
		}

		#endregion
	}

}
