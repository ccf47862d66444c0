namespace AlleTro
{
	partial class InsertMMInstanceDialogue
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Code generiert vom Windows Form-Designer

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Panel panel1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsertMMInstanceDialogue));
			this._divider = new System.Windows.Forms.Label();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this._addMachineModuleInstance = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.label3 = new System.Windows.Forms.Label();
			this._tbRootName = new System.Windows.Forms.TextBox();
			this._bcMaschineModule = new System.Windows.Forms.TabControl();
			this._tabPageMMProject = new System.Windows.Forms.TabPage();
			this._treeViewMMProject = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._tabPageLibrary = new System.Windows.Forms.TabPage();
			this._treeViewMMLibrary = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._tbName = new System.Windows.Forms.TextBox();
			this._labelBaseName = new System.Windows.Forms.Label();
			panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._bcMaschineModule.SuspendLayout();
			this._tabPageMMProject.SuspendLayout();
			this._tabPageLibrary.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			panel1.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(panel1, "panel1");
			panel1.Name = "panel1";
			// 
			// _divider
			// 
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._divider, "_divider");
			this._divider.Name = "_divider";
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// _addMachineModuleInstance
			// 
			this._addMachineModuleInstance.Cursor = System.Windows.Forms.Cursors.Default;
			this._addMachineModuleInstance.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._addMachineModuleInstance, "_addMachineModuleInstance");
			this._addMachineModuleInstance.Name = "_addMachineModuleInstance";
			this._addMachineModuleInstance.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// _tbRootName
			// 
			this._tbRootName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this._tbRootName, "_tbRootName");
			this._tbRootName.Name = "_tbRootName";
			this._tbRootName.ReadOnly = true;
			// 
			// _bcMaschineModule
			// 
			this._bcMaschineModule.Controls.Add(this._tabPageMMProject);
			this._bcMaschineModule.Controls.Add(this._tabPageLibrary);
			resources.ApplyResources(this._bcMaschineModule, "_bcMaschineModule");
			this._bcMaschineModule.Name = "_bcMaschineModule";
			this._bcMaschineModule.SelectedIndex = 0;
			// 
			// _tabPageMMProject
			// 
			this._tabPageMMProject.Controls.Add(this._treeViewMMProject);
			resources.ApplyResources(this._tabPageMMProject, "_tabPageMMProject");
			this._tabPageMMProject.Name = "_tabPageMMProject";
			this._tabPageMMProject.UseVisualStyleBackColor = true;
			// 
			// _treeViewMMProject
			// 
			this._treeViewMMProject.AllowColumnReorder = false;
			this._treeViewMMProject.AutoRestoreSelection = false;
			this._treeViewMMProject.BackColor = System.Drawing.SystemColors.Window;
			this._treeViewMMProject.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._treeViewMMProject, "_treeViewMMProject");
			this._treeViewMMProject.DoNotShrinkColumnsAutomatically = false;
			this._treeViewMMProject.ForceFocusOnClick = false;
			this._treeViewMMProject.GridLines = false;
			this._treeViewMMProject.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._treeViewMMProject.ImmediateEdit = false;
			this._treeViewMMProject.Indent = 20;
			this._treeViewMMProject.KeepColumnWidthsAdjusted = false;
			this._treeViewMMProject.Model = null;
			this._treeViewMMProject.MultiSelect = false;
			this._treeViewMMProject.Name = "_treeViewMMProject";
			this._treeViewMMProject.NoSearchStrings = false;
			this._treeViewMMProject.OnlyWhenFocused = false;
			this._treeViewMMProject.OpenEditOnDblClk = false;
			this._treeViewMMProject.ReadOnly = false;
			this._treeViewMMProject.Scrollable = true;
			this._treeViewMMProject.ShowLines = true;
			this._treeViewMMProject.ShowPlusMinus = false;
			this._treeViewMMProject.ShowRootLines = false;
			this._treeViewMMProject.ToggleOnDblClk = false;
			this._treeViewMMProject.SelectionChanged += new System.EventHandler(this.OnTreeViewSelectionChanged);
			// 
			// _tabPageLibrary
			// 
			this._tabPageLibrary.Controls.Add(this._treeViewMMLibrary);
			resources.ApplyResources(this._tabPageLibrary, "_tabPageLibrary");
			this._tabPageLibrary.Name = "_tabPageLibrary";
			this._tabPageLibrary.UseVisualStyleBackColor = true;
			// 
			// _treeViewMMLibrary
			// 
			this._treeViewMMLibrary.AllowColumnReorder = false;
			this._treeViewMMLibrary.AutoRestoreSelection = false;
			this._treeViewMMLibrary.BackColor = System.Drawing.SystemColors.Window;
			this._treeViewMMLibrary.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._treeViewMMLibrary, "_treeViewMMLibrary");
			this._treeViewMMLibrary.DoNotShrinkColumnsAutomatically = false;
			this._treeViewMMLibrary.ForceFocusOnClick = false;
			this._treeViewMMLibrary.GridLines = false;
			this._treeViewMMLibrary.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._treeViewMMLibrary.ImmediateEdit = false;
			this._treeViewMMLibrary.Indent = 20;
			this._treeViewMMLibrary.KeepColumnWidthsAdjusted = false;
			this._treeViewMMLibrary.Model = null;
			this._treeViewMMLibrary.MultiSelect = false;
			this._treeViewMMLibrary.Name = "_treeViewMMLibrary";
			this._treeViewMMLibrary.NoSearchStrings = false;
			this._treeViewMMLibrary.OnlyWhenFocused = false;
			this._treeViewMMLibrary.OpenEditOnDblClk = false;
			this._treeViewMMLibrary.ReadOnly = false;
			this._treeViewMMLibrary.Scrollable = true;
			this._treeViewMMLibrary.ShowLines = true;
			this._treeViewMMLibrary.ShowPlusMinus = false;
			this._treeViewMMLibrary.ShowRootLines = false;
			this._treeViewMMLibrary.ToggleOnDblClk = false;
			this._treeViewMMLibrary.SelectionChanged += new System.EventHandler(this.OnTreeViewSelectionChanged);
			// 
			// _tbName
			// 
			resources.ApplyResources(this._tbName, "_tbName");
			this._tbName.Name = "_tbName";
			this._tbName.TextChanged += new System.EventHandler(this.OnNameTextChanged);
			// 
			// _labelBaseName
			// 
			resources.ApplyResources(this._labelBaseName, "_labelBaseName");
			this._labelBaseName.Name = "_labelBaseName";
			// 
			// InsertMMInstanceDialogue
			// 
			this.AcceptButton = this._addMachineModuleInstance;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this.label3);
			this.Controls.Add(this._tbRootName);
			this.Controls.Add(this._bcMaschineModule);
			this.Controls.Add(this._tbName);
			this.Controls.Add(this._labelBaseName);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._descriptionLabel);
			this.Controls.Add(this._addMachineModuleInstance);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(panel1);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InsertMMInstanceDialogue";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._bcMaschineModule.ResumeLayout(false);
			this._tabPageMMProject.ResumeLayout(false);
			this._tabPageLibrary.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label _divider;
		private System.Windows.Forms.Label _descriptionLabel;
		private System.Windows.Forms.Button _addMachineModuleInstance;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox _tbRootName;
		private System.Windows.Forms.TabControl _bcMaschineModule;
		private System.Windows.Forms.TabPage _tabPageMMProject;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeViewMMProject;
		private System.Windows.Forms.TabPage _tabPageLibrary;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeViewMMLibrary;
		private System.Windows.Forms.TextBox _tbName;
		private System.Windows.Forms.Label _labelBaseName;
	}
}
