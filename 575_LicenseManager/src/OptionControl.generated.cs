/*
 * Designer half of OptionControl: it builds the tree-table view and the label, applies their
 * resources, adds both to the control and hooks the view's KeyDown to the Delete handler.
 */
namespace LicenseManager
{
    /// <summary>
    /// Represents the user control for the options.
    /// </summary>
    public partial class OptionControl : global::System.Windows.Forms.UserControl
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
            // The container is disposed only when disposing is true, not on the finalizer path.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
            this._LicenseServers = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _LicenseServers
            // 
            this._LicenseServers.AllowColumnReorder = false;
            resources.ApplyResources(this._LicenseServers, "_LicenseServers");
            this._LicenseServers.AutoRestoreSelection = false;
            this._LicenseServers.BackColor = System.Drawing.SystemColors.Window;
            this._LicenseServers.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._LicenseServers.DoNotShrinkColumnsAutomatically = false;
            this._LicenseServers.ForceFocusOnClick = false;
            this._LicenseServers.GridLines = true;
            this._LicenseServers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._LicenseServers.HideSelection = false;
            this._LicenseServers.ImmediateEdit = false;
            this._LicenseServers.Indent = 20;
            this._LicenseServers.KeepColumnWidthsAdjusted = false;
            this._LicenseServers.Model = null;
            this._LicenseServers.MultiSelect = true;
            this._LicenseServers.Name = "_LicenseServers";
            this._LicenseServers.NoSearchStrings = false;
            this._LicenseServers.OnlyWhenFocused = false;
            this._LicenseServers.OpenEditOnDblClk = true;
            this._LicenseServers.ReadOnly = false;
            this._LicenseServers.Scrollable = true;
            this._LicenseServers.ShowLines = false;
            this._LicenseServers.ShowPlusMinus = false;
            this._LicenseServers.ShowRootLines = false;
            this._LicenseServers.ToggleOnDblClk = false;
            this._LicenseServers.KeyDown += new System.Windows.Forms.KeyEventHandler(this._LicenseServers_KeyDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // OptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.label1);
            this.Controls.Add(this._LicenseServers);
            this.Name = "OptionControl";
            this.ResumeLayout(false);

        }
        
        #endregion
        /// <summary>
        /// Created in InitializeComponent and used by the constructor, the column sizing and the
        /// key handler.
        /// </summary>
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _LicenseServers;
        private System.Windows.Forms.Label label1;
    }
}
