/*
 * Options page that shows the static analysis rules in a tree-table bound to a BasicChecksModel
 * filled from Common.SAM.Rules. Save clears the stored options and has the model write its state
 * under the rules key, and it always reports success. Changed and Print pass straight through to
 * the model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_project_settings_stat_analysis_light.htm")]
    public class OptionControlLight : UserControl
    {
        private BasicChecksModel _bcModel;

        private IContainer components;
        private TabControl _tabControl;
        private TabPage _tabRules;
        private TreeTableView _ttvChecks;

        public OptionControlLight()
        {
            InitializeComponent();
            // The model is built after InitializeComponent, which leaves the view's Model null,
            // and it needs the view to exist first.
            _bcModel = new BasicChecksModel(_ttvChecks);
            _ttvChecks.Model = _bcModel;
            _bcModel.Refill(Common.SAM.Rules);
        }

        public bool Save(ref string stMessage, ref Control failedControl)
        {
            // Stored options are cleared first, so only what the model writes under the rules key
            // is kept.
            OptionsHelper.ClearAll();
            _bcModel.Save(OptionsHelper.RulesKey);
            return true;
        }

        public void Print(List<string> stlLines)
        {
            _bcModel.Print(stlLines);
        }

        public bool Changed()
        {
            return _bcModel.StateChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionControlLight));
            this._tabControl = new TabControl();
            this._tabRules = new TabPage();
            this._ttvChecks = new TreeTableView();
            this._tabControl.SuspendLayout();
            this._tabRules.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._tabRules);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _tabRules
            // 
            this._tabRules.Controls.Add(this._ttvChecks);
            resources.ApplyResources(this._tabRules, "_tabRules");
            this._tabRules.Name = "_tabRules";
            this._tabRules.UseVisualStyleBackColor = true;
            // 
            // _ttvChecks
            // 
            resources.ApplyResources(this._ttvChecks, "_ttvChecks");
            this._ttvChecks.BackColor = SystemColors.Window;
            this._ttvChecks.BorderStyle = BorderStyle.Fixed3D;
            this._ttvChecks.DoNotShrinkColumnsAutomatically = false;
            this._ttvChecks.ForceFocusOnClick = false;
            this._ttvChecks.GridLines = true;
            this._ttvChecks.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvChecks.HideSelection = false;
            this._ttvChecks.ImmediateEdit = false;
            this._ttvChecks.Indent = 20;
            this._ttvChecks.KeepColumnWidthsAdjusted = false;
            this._ttvChecks.Model = null;
            this._ttvChecks.MultiSelect = false;
            this._ttvChecks.Name = "_ttvChecks";
            this._ttvChecks.OpenEditOnDblClk = false;
            this._ttvChecks.ReadOnly = false;
            this._ttvChecks.Scrollable = true;
            this._ttvChecks.ShowLines = true;
            this._ttvChecks.ShowPlusMinus = true;
            this._ttvChecks.ShowRootLines = true;
            this._ttvChecks.ToggleOnDblClk = false;
            // 
            // OptionControlLight
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._tabControl);
            this.Name = "OptionControlLight";
            this._tabControl.ResumeLayout(false);
            this._tabRules.ResumeLayout(false);
            this._tabRules.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
