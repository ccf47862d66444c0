namespace _3S.ElreVia.ProjectArchive
{
	partial class SaveAdditionalFilesDialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _addFileButton;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		private System.Windows.Forms.Button _removeButton;
		private System.Windows.Forms.OpenFileDialog _openFileDialog;
		private System.Windows.Forms.Button _addFolderButton;
		private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;

		/// <summary>
		/// Releases the used resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveAdditionalFilesDialog));
			this._addFolderButton = new System.Windows.Forms.Button();
			this._removeButton = new System.Windows.Forms.Button();
			this._addFileButton = new System.Windows.Forms.Button();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
			groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(this._addFolderButton);
			groupBox1.Controls.Add(this._removeButton);
			groupBox1.Controls.Add(this._addFileButton);
			groupBox1.Controls.Add(this._treeTableView);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// _addFolderButton
			// 
			resources.ApplyResources(this._addFolderButton, "_addFolderButton");
			this._addFolderButton.Name = "_addFolderButton";
			this._addFolderButton.UseVisualStyleBackColor = true;
			this._addFolderButton.Click += new System.EventHandler(this._addFolderButton_Click);
			// 
			// _removeButton
			// 
			resources.ApplyResources(this._removeButton, "_removeButton");
			this._removeButton.Name = "_removeButton";
			this._removeButton.UseVisualStyleBackColor = true;
			this._removeButton.Click += new System.EventHandler(this._removeButton_Click);
			// 
			// _addFileButton
			// 
			resources.ApplyResources(this._addFileButton, "_addFileButton");
			this._addFileButton.Name = "_addFileButton";
			this._addFileButton.UseVisualStyleBackColor = true;
			this._addFileButton.Click += new System.EventHandler(this._addFileButton_Click);
			// 
			// _treeTableView
			// 
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.SelectionChanged += new System.EventHandler(this._treeTableView_SelectionChanged);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _openFileDialog
			// 
			resources.ApplyResources(this._openFileDialog, "_openFileDialog");
			this._openFileDialog.Multiselect = true;
			// 
			// _folderBrowserDialog
			// 
			this._folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
			// 
			// SaveAdditionalFilesDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(groupBox1);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveAdditionalFilesDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
