using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	partial class FilterByVisuControl
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterByVisuControl));
            this._deleteFilter = new System.Windows.Forms.Button();
            this._availablePanel = new System.Windows.Forms.Panel();
            this._ttvFindResult = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._filter = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
            this._availablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _deleteFilter
            // 
            resources.ApplyResources(this._deleteFilter, "_deleteFilter");
            this._deleteFilter.Name = "_deleteFilter";
            this._deleteFilter.UseVisualStyleBackColor = true;
            // 
            // _availablePanel
            // 
            resources.ApplyResources(this._availablePanel, "_availablePanel");
            this._availablePanel.Controls.Add(this._ttvFindResult);
            this._availablePanel.Name = "_availablePanel";
            // 
            // _ttvFindResult
            // 
            this._ttvFindResult.AllowColumnReorder = false;
            this._ttvFindResult.AutoRestoreSelection = false;
            resources.ApplyResources(this._ttvFindResult, "_ttvFindResult");
            this._ttvFindResult.BackColor = System.Drawing.SystemColors.Window;
            this._ttvFindResult.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvFindResult.DoNotShrinkColumnsAutomatically = false;
            this._ttvFindResult.ForceFocusOnClick = false;
            this._ttvFindResult.GridLines = false;
            this._ttvFindResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvFindResult.ImmediateEdit = false;
            this._ttvFindResult.Indent = 20;
            this._ttvFindResult.KeepColumnWidthsAdjusted = true;
            this._ttvFindResult.Model = null;
            this._ttvFindResult.MultiSelect = true;
            this._ttvFindResult.Name = "_ttvFindResult";
            this._ttvFindResult.NoSearchStrings = false;
            this._ttvFindResult.OnlyWhenFocused = false;
            this._ttvFindResult.OpenEditOnDblClk = false;
            this._ttvFindResult.ReadOnly = false;
            this._ttvFindResult.Scrollable = true;
            this._ttvFindResult.ShowLines = false;
            this._ttvFindResult.ShowPlusMinus = false;
            this._ttvFindResult.ShowRootLines = false;
            this._ttvFindResult.ToggleOnDblClk = false;
            // 
            // _filter
            // 
            resources.ApplyResources(this._filter, "_filter");
            this._filter.CueText = "Filtering by full or partial name of visualizations";
            this._filter.Name = "_filter";
            this._filter.ShowEvenIfFocused = true;
            // 
            // FilterByVisuControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._filter);
            this.Controls.Add(this._availablePanel);
            this.Controls.Add(this._deleteFilter);
            this.Name = "FilterByVisuControl";
            resources.ApplyResources(this, "$this");
            this._availablePanel.ResumeLayout(false);
            this._availablePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
        private System.Windows.Forms.Button _deleteFilter;
        private Panel _availablePanel;
        private TextBoxCue _filter;
        private TreeTableView _ttvFindResult;
    }
}
