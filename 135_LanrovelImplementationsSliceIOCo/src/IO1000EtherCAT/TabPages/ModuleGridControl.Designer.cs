namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using Lanrovel.Gui.EditControls;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Designer.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502")]
    partial class ModuleGridControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Component variable used by the designer.
        /// </summary>
        private DataGridView grid;

        #region Component Designer generated code

        /// <summary>
        /// Mandatory method for the console designer support.
        /// The contents of these methods must not be changed by any editor.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleGridControl));
            this.grid = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            //
            // grid
            //
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.ColumnHeadersVisible = false;
            resources.ApplyResources(this.grid, "grid");
            this.grid.EnableHeadersVisualStyles = false;
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.ShowCellErrors = false;
            this.grid.ShowEditingIcon = false;
            this.grid.ShowRowErrors = false;
            this.grid.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.CellBeginEdit);
            this.grid.CellClick += new DataGridViewCellEventHandler(this.grid_CellClick);
            this.grid.CellEndEdit += new DataGridViewCellEventHandler(this.grid_CellEndEdit);
            this.grid.CellLeave += new DataGridViewCellEventHandler(this.grid_CellLeave);
            this.grid.KeyDown += new KeyEventHandler(this.grid_KeyDown);
            this.grid.PreviewKeyDown += new PreviewKeyDownEventHandler(this.grid_PreviewKeyDown);
            this.grid.MouseDown += new MouseEventHandler(this.grid_MouseDown);
            //
            // ModuleGridControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.grid);
            this.Name = "ModuleGridControl";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
