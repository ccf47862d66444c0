using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.IECTextEditor;
using VisuUtilities;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    partial class FilterByTypeOrInstanceControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private System.Windows.Forms.Button _deleteFilter;
        private Panel _filterPanel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterByTypeOrInstanceControl));
            this._deleteFilter = new System.Windows.Forms.Button();
            this._filterPanel = new System.Windows.Forms.Panel();
            this._availablePanel = new System.Windows.Forms.Panel();
            this._ttvFilter = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._availablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _deleteFilter
            // 
            resources.ApplyResources(this._deleteFilter, "_deleteFilter");
            this._deleteFilter.Name = "_deleteFilter";
            this._deleteFilter.UseVisualStyleBackColor = true;
            // 
            // _filterPanel
            // 
            resources.ApplyResources(this._filterPanel, "_filterPanel");
            this._filterPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._filterPanel.Name = "_filterPanel";
            // 
            // _availablePanel
            // 
            resources.ApplyResources(this._availablePanel, "_availablePanel");
            this._availablePanel.Controls.Add(this._ttvFilter);
            this._availablePanel.Name = "_availablePanel";
            // 
            // _ttvFilter
            // 
            this._ttvFilter.AllowColumnReorder = false;
            this._ttvFilter.AutoRestoreSelection = false;
            this._ttvFilter.BackColor = System.Drawing.SystemColors.Window;
            this._ttvFilter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._ttvFilter, "_ttvFilter");
            this._ttvFilter.DoNotShrinkColumnsAutomatically = false;
            this._ttvFilter.ForceFocusOnClick = false;
            this._ttvFilter.GridLines = false;
            this._ttvFilter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvFilter.ImmediateEdit = false;
            this._ttvFilter.Indent = 20;
            this._ttvFilter.KeepColumnWidthsAdjusted = true;
            this._ttvFilter.Model = null;
            this._ttvFilter.MultiSelect = true;
            this._ttvFilter.Name = "_ttvFilter";
            this._ttvFilter.NoSearchStrings = false;
            this._ttvFilter.OnlyWhenFocused = false;
            this._ttvFilter.OpenEditOnDblClk = false;
            this._ttvFilter.ReadOnly = false;
            this._ttvFilter.Scrollable = true;
            this._ttvFilter.ShowLines = false;
            this._ttvFilter.ShowPlusMinus = false;
            this._ttvFilter.ShowRootLines = false;
            this._ttvFilter.ToggleOnDblClk = false;
            // 
            // FilterByTypeOrInstanceControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._availablePanel);
            this.Controls.Add(this._filterPanel);
            this.Controls.Add(this._deleteFilter);
            this.Name = "FilterByTypeOrInstanceControl";
            resources.ApplyResources(this, "$this");
            this._availablePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        private Panel _availablePanel;
        private TreeTableView _ttvFilter;
        #endregion
    }
}
