/*
 * A selection dialog that lists signatures and lets the user pick one. Initialize builds a
 * one-column tree-table model with one root SignatureTreeTableNode per signature and selects the
 * first row. Each selection change rebuilds the read-only rich text box with the signature's
 * VAR_INPUT, VAR_OUTPUT and VAR_IN_OUT variables and enables OK only while a signature row is
 * selected. It also records that signature for SelectedSignature. Initialize must be called after
 * construction and before the dialog is shown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Summary description for SelectPrototypeDialog.
	/// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_input_assistant.htm")]
    [AssociatedOnlineHelpTopic("core.InputAssistant.SmartCoding.chm::/Input_Assistant.htm")]
    public class SelectPrototypeDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Written only by OnPrototypeViewSelectionChanged, so it stays null until some row has
        /// been selected.
        /// </summary>
        private ISignature _selectedSignature;
		private System.Windows.Forms.Label _explanationLabel;
		private TreeTableView _prototypeView;
		private System.Windows.Forms.Label _signatureLabel;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.RichTextBox _signatureTextBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Creates a new SelectPrototypeDialog.
        /// Call for initializiation <see cref="Initialize"/>
        /// </summary>
		public SelectPrototypeDialog()
		{
			InitializeComponent();
		}

	    /// <summary>
	    /// Initializes this SelectPrototypeDialog
	    /// </summary>
        /// <param name="pcc"><see cref="IPreCompileContext"/> pcc</param>
        /// <param name="signatures">array of <see cref="ISignature"/></param>
        /// <param name="assistantScope"><see cref="InputAssistantScope"/></param>
	    public void Initialize(IPreCompileContext pcc, ISignature[] signatures, InputAssistantScope assistantScope)
		{
			// Both arguments are checked before any model is built, so a rejected call leaves the
			// view's current model in place.
			if (pcc == null)
				throw new ArgumentNullException("pcc");
			if (signatures == null)
				throw new ArgumentNullException("signatures");

			// A single untitled column is enough because the designer hides the header; each node
			// supplies its icon-and-label cell for column index 0.
			DefaultTreeTableModel model = new DefaultTreeTableModel();
			model.AddColumn(string.Empty, System.Windows.Forms.HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			// Rows appear in array order; a null entry makes the node constructor throw partway
			// through, and the model is then never assigned to the view.
			foreach (ISignature signature in signatures)
			{
                SignatureTreeTableNode node = new SignatureTreeTableNode(pcc, signature, assistantScope);
				model.AddRootNode(node);
			}
			_prototypeView.Model = model;
			// An empty signature array leaves no row selected, so SelectedSignature remains null.
			if (_prototypeView.Nodes.Count > 0)
			{
				_prototypeView.Nodes[0].Selected = true;
				_prototypeView.Nodes[0].Focus(0);
			}
		}

		/// <summary>
		/// The selected signature, or <c>null</c> if nothing has been selected.
		/// </summary>
        public ISignature SelectedSignature
		{
			get { return _selectedSignature; }
		}

		/// <summary>
		/// Assigning SelectedText inserts at the caret, so after Clear the lines appear in the
		/// order these helpers are called; captions are bold in the active caption colour.
		/// </summary>
		private void SignatureTextBox_AddCaptionLine(string stCaption)
		{
			Debug.Assert(stCaption != null);
			using (Font font = new Font(this.Font, FontStyle.Bold))
			{
				_signatureTextBox.SelectionColor = SystemColors.ActiveCaption;
				_signatureTextBox.SelectionFont = font;
				_signatureTextBox.SelectedText = stCaption + Environment.NewLine;
			}
		}

		/// <summary>
		/// Writes the name padded by three spaces on each side in the normal font. The text from
		/// Common.GetTypeString follows in a lighter italic, so name N and type T give "   N   T".
		/// </summary>
		private void SignatureTextBox_AddVariableLine(IVariable variable)
		{
			Debug.Assert(variable != null);
			using (Font font = new Font(this.Font, FontStyle.Italic))
			{
				_signatureTextBox.SelectionColor = SystemColors.WindowText;
				_signatureTextBox.SelectionFont = this.Font;
				_signatureTextBox.SelectedText = "   " + variable.OrgName + "   ";
				_signatureTextBox.SelectionColor = System.Windows.Forms.ControlPaint.LightLight(SystemColors.WindowText);
				_signatureTextBox.SelectionFont = font;
				_signatureTextBox.SelectedText = Common.GetTypeString(variable) + Environment.NewLine;
			}
		}

		/// <summary>
		/// Separates sections; the handler adds it after inputs and outputs but not after the last
		/// section, VAR_IN_OUT.
		/// </summary>
		private void SignatureTextBox_AddEmptyLine()
		{
			_signatureTextBox.SelectedText = Environment.NewLine;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When called from a finalizer (disposing false), designer components are not touched
			// and only the base form cleans up.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPrototypeDialog));
			this._explanationLabel = new System.Windows.Forms.Label();
			this._prototypeView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._signatureLabel = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._signatureTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// _explanationLabel
			// 
			this._explanationLabel.AccessibleDescription = null;
			this._explanationLabel.AccessibleName = null;
			resources.ApplyResources(this._explanationLabel, "_explanationLabel");
			this._explanationLabel.Font = null;
			this._explanationLabel.Name = "_explanationLabel";
			// 
			// _prototypeView
			// 
			this._prototypeView.AccessibleDescription = null;
			this._prototypeView.AccessibleName = null;
			resources.ApplyResources(this._prototypeView, "_prototypeView");
			this._prototypeView.BackColor = System.Drawing.SystemColors.Window;
			this._prototypeView.BackgroundImage = null;
			this._prototypeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._prototypeView.DoNotShrinkColumnsAutomatically = false;
			this._prototypeView.Font = null;
			this._prototypeView.GridLines = false;
			this._prototypeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._prototypeView.HideSelection = false;
			this._prototypeView.ImmediateEdit = false;
			this._prototypeView.Indent = 20;
			this._prototypeView.KeepColumnWidthsAdjusted = true;
			this._prototypeView.Model = null;
			this._prototypeView.MultiSelect = false;
			this._prototypeView.Name = "_prototypeView";
			this._prototypeView.OpenEditOnDblClk = false;
			this._prototypeView.Scrollable = true;
			this._prototypeView.ShowLines = false;
			this._prototypeView.ShowPlusMinus = false;
			this._prototypeView.ShowRootLines = false;
			this._prototypeView.SelectionChanged += new System.EventHandler(this.OnPrototypeViewSelectionChanged);
			// 
			// _signatureLabel
			// 
			this._signatureLabel.AccessibleDescription = null;
			this._signatureLabel.AccessibleName = null;
			resources.ApplyResources(this._signatureLabel, "_signatureLabel");
			this._signatureLabel.Font = null;
			this._signatureLabel.Name = "_signatureLabel";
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
			// _signatureTextBox
			// 
			this._signatureTextBox.AccessibleDescription = null;
			this._signatureTextBox.AccessibleName = null;
			resources.ApplyResources(this._signatureTextBox, "_signatureTextBox");
			this._signatureTextBox.BackgroundImage = null;
			this._signatureTextBox.Font = null;
			this._signatureTextBox.Name = "_signatureTextBox";
			this._signatureTextBox.ReadOnly = true;
			// 
			// SelectPrototypeDialog
			// 
			this.AcceptButton = this._okButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._signatureTextBox);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._signatureLabel);
			this.Controls.Add(this._prototypeView);
			this.Controls.Add(this._explanationLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectPrototypeDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnPrototypeViewSelectionChanged(object sender, EventArgs e)
		{
			// Only the first selected row is used, since the view is single-select; the view node
			// is mapped back to its model node to reach the signature.
			TreeTableViewNode selectedNode = _prototypeView.SelectedNodes.Count > 0 ? _prototypeView.SelectedNodes[0] : null;
            SignatureTreeTableNode node = selectedNode != null ? _prototypeView.GetModelNode(selectedNode) as SignatureTreeTableNode : null;
			// OK is disabled whenever no row or a non-signature row is selected.
			_okButton.Enabled = (node != null);
			// The text box is rebuilt from scratch on every change, so stale variable lists never
			// remain.
			_signatureTextBox.Clear();
			if (node != null)
			{
				// A section with a null or empty variable array is skipped entirely, including its
				// caption.
				if ((node.Signature.Inputs != null) && (node.Signature.Inputs.Length > 0))
				{
					SignatureTextBox_AddCaptionLine("VAR_INPUT");
					foreach (IVariable variable in node.Signature.Inputs)
						SignatureTextBox_AddVariableLine(variable);
					SignatureTextBox_AddEmptyLine();
				}
				if ((node.Signature.Outputs != null) && (node.Signature.Outputs.Length > 0))
				{
					SignatureTextBox_AddCaptionLine("VAR_OUTPUT");
					foreach (IVariable variable in node.Signature.Outputs)
						SignatureTextBox_AddVariableLine(variable);
					SignatureTextBox_AddEmptyLine();
				}
				if ((node.Signature.InOuts != null) && (node.Signature.InOuts.Length > 0))
				{
					SignatureTextBox_AddCaptionLine("VAR_IN_OUT");
					foreach (IVariable variable in node.Signature.InOuts)
						SignatureTextBox_AddVariableLine(variable);
				}
				// Updated only when a signature row is selected; deselecting does not reset it.
				_selectedSignature = node.Signature;
			}
		}
	}
}
