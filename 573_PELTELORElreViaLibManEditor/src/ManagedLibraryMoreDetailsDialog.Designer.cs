using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor {
	partial class ManagedLibraryMoreDetailsDialog {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagedLibraryMoreDetailsDialog));
			this._fileInformationGroupBox = new System.Windows.Forms.GroupBox();
			this._attributesLabel = new System.Windows.Forms.Label();
			this._attributesTextBox = new System.Windows.Forms.TextBox();
			this._lastAccessLabel = new System.Windows.Forms.Label();
			this._lastAccessTextBox = new System.Windows.Forms.TextBox();
			this._changedLabel = new System.Windows.Forms.Label();
			this._changedTextBox = new System.Windows.Forms.TextBox();
			this._createdLabel = new System.Windows.Forms.Label();
			this._createdTextBox = new System.Windows.Forms.TextBox();
			this._sizeLabel = new System.Windows.Forms.Label();
			this._sizeTextBox = new System.Windows.Forms.TextBox();
			this._propertiesGroupBox = new System.Windows.Forms.GroupBox();
			this._propertiesTreeTableView = new TreeTableView();
			this._closeButton = new System.Windows.Forms.Button();
			this._fileInformationGroupBox.SuspendLayout();
			this._propertiesGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _fileInformationGroupBox
			// 
			resources.ApplyResources(this._fileInformationGroupBox, "_fileInformationGroupBox");
			this._fileInformationGroupBox.Controls.Add(this._attributesLabel);
			this._fileInformationGroupBox.Controls.Add(this._attributesTextBox);
			this._fileInformationGroupBox.Controls.Add(this._lastAccessLabel);
			this._fileInformationGroupBox.Controls.Add(this._lastAccessTextBox);
			this._fileInformationGroupBox.Controls.Add(this._changedLabel);
			this._fileInformationGroupBox.Controls.Add(this._changedTextBox);
			this._fileInformationGroupBox.Controls.Add(this._createdLabel);
			this._fileInformationGroupBox.Controls.Add(this._createdTextBox);
			this._fileInformationGroupBox.Controls.Add(this._sizeLabel);
			this._fileInformationGroupBox.Controls.Add(this._sizeTextBox);
			this._fileInformationGroupBox.Name = "_fileInformationGroupBox";
			this._fileInformationGroupBox.TabStop = false;
			// 
			// _attributesLabel
			// 
			resources.ApplyResources(this._attributesLabel, "_attributesLabel");
			this._attributesLabel.Name = "_attributesLabel";
			// 
			// _attributesTextBox
			// 
			resources.ApplyResources(this._attributesTextBox, "_attributesTextBox");
			this._attributesTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._attributesTextBox.Name = "_attributesTextBox";
			this._attributesTextBox.ReadOnly = true;
			// 
			// _lastAccessLabel
			// 
			resources.ApplyResources(this._lastAccessLabel, "_lastAccessLabel");
			this._lastAccessLabel.Name = "_lastAccessLabel";
			// 
			// _lastAccessTextBox
			// 
			resources.ApplyResources(this._lastAccessTextBox, "_lastAccessTextBox");
			this._lastAccessTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._lastAccessTextBox.Name = "_lastAccessTextBox";
			this._lastAccessTextBox.ReadOnly = true;
			// 
			// _changedLabel
			// 
			resources.ApplyResources(this._changedLabel, "_changedLabel");
			this._changedLabel.Name = "_changedLabel";
			// 
			// _changedTextBox
			// 
			resources.ApplyResources(this._changedTextBox, "_changedTextBox");
			this._changedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._changedTextBox.Name = "_changedTextBox";
			this._changedTextBox.ReadOnly = true;
			// 
			// _createdLabel
			// 
			resources.ApplyResources(this._createdLabel, "_createdLabel");
			this._createdLabel.Name = "_createdLabel";
			// 
			// _createdTextBox
			// 
			resources.ApplyResources(this._createdTextBox, "_createdTextBox");
			this._createdTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._createdTextBox.Name = "_createdTextBox";
			this._createdTextBox.ReadOnly = true;
			// 
			// _sizeLabel
			// 
			resources.ApplyResources(this._sizeLabel, "_sizeLabel");
			this._sizeLabel.Name = "_sizeLabel";
			// 
			// _sizeTextBox
			// 
			resources.ApplyResources(this._sizeTextBox, "_sizeTextBox");
			this._sizeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._sizeTextBox.Name = "_sizeTextBox";
			this._sizeTextBox.ReadOnly = true;
			// 
			// _propertiesGroupBox
			// 
			resources.ApplyResources(this._propertiesGroupBox, "_propertiesGroupBox");
			this._propertiesGroupBox.Controls.Add(this._propertiesTreeTableView);
			this._propertiesGroupBox.Name = "_propertiesGroupBox";
			this._propertiesGroupBox.TabStop = false;
			//
			// _propertiesTreeTableView
			// 
			this._propertiesTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._propertiesTreeTableView, "_propertiesTreeTableView");
			this._propertiesTreeTableView.AutoRestoreSelection = false;
			this._propertiesTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._propertiesTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._propertiesTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._propertiesTreeTableView.ForceFocusOnClick = false;
			this._propertiesTreeTableView.GridLines = false;
			this._propertiesTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._propertiesTreeTableView.HideSelection = false;
			this._propertiesTreeTableView.ImmediateEdit = false;
			this._propertiesTreeTableView.Indent = 20;
			this._propertiesTreeTableView.KeepColumnWidthsAdjusted = true;
			this._propertiesTreeTableView.Model = null;
			this._propertiesTreeTableView.MultiSelect = true;
			this._propertiesTreeTableView.Name = "_propertiesTreeTableView";
			this._propertiesTreeTableView.NoSearchStrings = false;
			this._propertiesTreeTableView.OnlyWhenFocused = false;
			this._propertiesTreeTableView.OpenEditOnDblClk = false;
			this._propertiesTreeTableView.ReadOnly = false;
			this._propertiesTreeTableView.Scrollable = true;
			this._propertiesTreeTableView.ShowLines = false;
			this._propertiesTreeTableView.ShowPlusMinus = false;
			this._propertiesTreeTableView.ShowRootLines = false;
			this._propertiesTreeTableView.ToggleOnDblClk = false;
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			this._closeButton.UseVisualStyleBackColor = true;
			// 
			// ManagedLibraryMoreDetailsDialog
			// 
			this.AcceptButton = this._closeButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._propertiesGroupBox);
			this.Controls.Add(this._fileInformationGroupBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManagedLibraryMoreDetailsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._fileInformationGroupBox.ResumeLayout(false);
			this._fileInformationGroupBox.PerformLayout();
			this._propertiesGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private GroupBox _fileInformationGroupBox;
		private Label _attributesLabel;
		private TextBox _attributesTextBox;
		private Label _lastAccessLabel;
		private TextBox _lastAccessTextBox;
		private Label _changedLabel;
		private TextBox _changedTextBox;
		private Label _createdLabel;
		private TextBox _createdTextBox;
		private Label _sizeLabel;
		private TextBox _sizeTextBox;
		private GroupBox _propertiesGroupBox;
		private TreeTableView _propertiesTreeTableView;
		private Button _closeButton;
	}
}
