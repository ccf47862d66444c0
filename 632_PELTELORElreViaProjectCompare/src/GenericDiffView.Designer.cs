using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectCompare
{
    partial class GenericDiffView
    {
        private IContainer components;
        private TreeTableView _diffView;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GenericDiffView));
            _diffView = new TreeTableView();
            SuspendLayout();
            _diffView.BackColor = SystemColors.Window;
            _diffView.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(_diffView, "_diffView");
            _diffView.DoNotShrinkColumnsAutomatically = false;
            _diffView.GridLines = false;
            _diffView.HeaderStyle = ColumnHeaderStyle.None;
            _diffView.HideSelection = false;
            _diffView.ImmediateEdit = false;
            _diffView.Indent = 20;
            _diffView.KeepColumnWidthsAdjusted = false;
            _diffView.Model = null;
            _diffView.MultiSelect = true;
            _diffView.Name = "_diffView";
            _diffView.OpenEditOnDblClk = false;
            _diffView.ReadOnly = false;
            _diffView.Scrollable = true;
            _diffView.ShowLines = true;
            _diffView.ShowPlusMinus = true;
            _diffView.ShowRootLines = true;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_diffView);
            Name = "GenericDiffView";
            ResumeLayout(false);
        }
    }
}
