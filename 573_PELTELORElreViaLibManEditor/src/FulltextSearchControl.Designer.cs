using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    partial class FulltextSearchControl
    {
        private IContainer components;
        private TreeTableView _resultView;
        private System.Windows.Forms.Timer _timer;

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
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FulltextSearchControl));
            _resultView = new TreeTableView();
            _timer = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // _resultView
            // 
            resources.ApplyResources(_resultView, "_resultView");
            _resultView.BackColor = SystemColors.Window;
            _resultView.BorderStyle = BorderStyle.Fixed3D;
            _resultView.DoNotShrinkColumnsAutomatically = true;
            _resultView.ForceFocusOnClick = false;
            _resultView.GridLines = false;
            _resultView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _resultView.HideSelection = false;
            _resultView.ImmediateEdit = false;
            _resultView.Indent = 20;
            _resultView.KeepColumnWidthsAdjusted = false;
            _resultView.Model = null;
            _resultView.MultiSelect = false;
            _resultView.Name = "_resultView";
            _resultView.NoSearchStrings = false;
            _resultView.OpenEditOnDblClk = false;
            _resultView.ReadOnly = false;
            _resultView.Scrollable = true;
            _resultView.ShowLines = false;
            _resultView.ShowPlusMinus = false;
            _resultView.ShowRootLines = false;
            _resultView.ToggleOnDblClk = false;
            _resultView.SelectionChanged += new EventHandler(OnResultViewSelectionChanged);
            _resultView.DoubleClick += new EventHandler(OnResultViewDoubleClick);
            // 
            // _timer
            // 
            _timer.Enabled = true;
            _timer.Tick += new EventHandler(OnTimerTick);
            // 
            // FulltextSearchControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_resultView);
            Name = "FulltextSearchControl";
            ResumeLayout(false);
        }
    }
}
