namespace PELTELOR.ElreVia.DeviceEditorCIP.EditorPages
{
    partial class ConnectionTagEditorPage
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
                Unregister();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionTagEditorPage));
            this._deviceInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this._ConnectionTagTree = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedTreeTableView();
            ((System.ComponentModel.ISupportInitialize)(this._deviceInfoBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _deviceInfoBindingSource
            // 
            this._deviceInfoBindingSource.DataSource = typeof(PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter.LocalAdapterModel);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._ConnectionTagTree);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _ConnectionTagTree
            // 
            this._ConnectionTagTree.AllowColumnReorder = false;
            this._ConnectionTagTree.AutoRestoreSelection = false;
            this._ConnectionTagTree.BackColor = System.Drawing.SystemColors.Window;
            this._ConnectionTagTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._ConnectionTagTree, "_ConnectionTagTree");
            this._ConnectionTagTree.DoNotShrinkColumnsAutomatically = true;
            this._ConnectionTagTree.ForceFocusOnClick = false;
            this._ConnectionTagTree.GridLines = true;
            this._ConnectionTagTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ConnectionTagTree.HideSelection = false;
            this._ConnectionTagTree.ImmediateEdit = true;
            this._ConnectionTagTree.Indent = 20;
            this._ConnectionTagTree.KeepColumnWidthsAdjusted = true;
            this._ConnectionTagTree.Model = null;
            this._ConnectionTagTree.MultiSelect = false;
            this._ConnectionTagTree.Name = "_ConnectionTagTree";
            this._ConnectionTagTree.NoSearchStrings = false;
            this._ConnectionTagTree.OnlyWhenFocused = false;
            this._ConnectionTagTree.OpenEditOnDblClk = true;
            this._ConnectionTagTree.ReadOnly = false;
            this._ConnectionTagTree.Scrollable = true;
            this._ConnectionTagTree.ShowLines = true;
            this._ConnectionTagTree.ShowPlusMinus = true;
            this._ConnectionTagTree.ShowRootLines = false;
            this._ConnectionTagTree.ToggleOnDblClk = false;
            this._ConnectionTagTree.AfterEditAccepted += _ConnectionTagTree_AfterEditAccepted;
            // 
            // ConnectionTagEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "ConnectionTagEditorPage";
            ((System.ComponentModel.ISupportInitialize)(this._deviceInfoBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.BindingSource _deviceInfoBindingSource;
        private System.Windows.Forms.Panel panel1;
        private Ctrl.ExtendedTreeTableView _ConnectionTagTree;
    }
}
