namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	partial class ConfigParameterControl
	{
		/// <summary> 
		/// Required designer variable.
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigParameterControl));
			this._userParameterGroup = new System.Windows.Forms.GroupBox();
			this._chkShowParamGroups = new System.Windows.Forms.CheckBox();
			this._btDefaults = new System.Windows.Forms.Button();
			this._userParameterTree = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedTreeTableView();
			this._chkShowRawValues = new System.Windows.Forms.CheckBox();
			this._userParameterGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// _userParameterGroup
			// 
			this._userParameterGroup.Controls.Add(this._chkShowParamGroups);
			this._userParameterGroup.Controls.Add(this._btDefaults);
			this._userParameterGroup.Controls.Add(this._userParameterTree);
			this._userParameterGroup.Controls.Add(this._chkShowRawValues);
			resources.ApplyResources(this._userParameterGroup, "_userParameterGroup");
			this._userParameterGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._userParameterGroup.Name = "_userParameterGroup";
			this._userParameterGroup.TabStop = false;
			// 
			// _chkShowParamGroups
			// 
			this._chkShowParamGroups.Checked = true;
			this._chkShowParamGroups.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this._chkShowParamGroups, "_chkShowParamGroups");
			this._chkShowParamGroups.Name = "_chkShowParamGroups";
			this._chkShowParamGroups.CheckedChanged += new System.EventHandler(this.OnShowParamGroupsChanged);
			// 
			// _btDefaults
			// 
			resources.ApplyResources(this._btDefaults, "_btDefaults");
			this._btDefaults.Name = "_btDefaults";
			this._btDefaults.Click += new System.EventHandler(this._btDefaults_Click);
			// 
			// _userParameterTree
			// 
			this._userParameterTree.AllowColumnReorder = false;
			resources.ApplyResources(this._userParameterTree, "_userParameterTree");
			this._userParameterTree.AutoRestoreSelection = false;
			this._userParameterTree.BackColor = System.Drawing.SystemColors.Window;
			this._userParameterTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._userParameterTree.DoNotShrinkColumnsAutomatically = true;
			this._userParameterTree.ForceFocusOnClick = false;
			this._userParameterTree.GridLines = true;
			this._userParameterTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._userParameterTree.ImmediateEdit = true;
			this._userParameterTree.Indent = 20;
			this._userParameterTree.KeepColumnWidthsAdjusted = true;
			this._userParameterTree.Model = null;
			this._userParameterTree.MultiSelect = true;
			this._userParameterTree.Name = "_userParameterTree";
			this._userParameterTree.NoSearchStrings = false;
			this._userParameterTree.OnlyWhenFocused = false;
			this._userParameterTree.OpenEditOnDblClk = true;
			this._userParameterTree.ReadOnly = false;
			this._userParameterTree.Scrollable = true;
			this._userParameterTree.ShowLines = true;
			this._userParameterTree.ShowPlusMinus = true;
			this._userParameterTree.ShowRootLines = true;
			this._userParameterTree.ToggleOnDblClk = false;
			this._userParameterTree.AfterEditAccepted += new PELTELOR.ElreVia.PropertyView.Controls.TreeTableViewEditEventHandler(this._userParameterTree_AfterEditAccepted);
			this._userParameterTree.Leave += new System.EventHandler(this._userParameterTree_Leave);
			// 
			// _chkShowRawValues
			// 
			resources.ApplyResources(this._chkShowRawValues, "_chkShowRawValues");
			this._chkShowRawValues.Name = "_chkShowRawValues";
			this._chkShowRawValues.CheckedChanged += new System.EventHandler(this.OnShowRawValueChanged);
			// 
			// ConfigParameterControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._userParameterGroup);
			resources.ApplyResources(this, "$this");
			this.Name = "ConfigParameterControl";
			this._userParameterGroup.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox _userParameterGroup;
		private System.Windows.Forms.Button _btDefaults;
		private Ctrl.ExtendedTreeTableView _userParameterTree;
		private System.Windows.Forms.CheckBox _chkShowRawValues;
		private System.Windows.Forms.CheckBox _chkShowParamGroups;
	}
}
