/*
 * Shows project inspection data as a comparison tree table. After construction, call Initialize to
 * build a CompareModel and attach it, because the view starts with no model.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.InstallerIntegration.Data;

namespace ELREVIA.InstallerIntegration
{
    public class CompareDialog : Form
    {
        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        CompareModel _model;
        private IContainer components;
        private TreeTableView _compareView;
        private Button _btnOK;
        private Label _lbHeader;

        public CompareDialog()
        {
            InitializeComponent();
        }

        public void Initialize(Data.ProjectInspectionData pid, bool includePlugins = false)
        {
            _model = new CompareModel(pid, includePlugins);
            _compareView.Model = _model;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The one button is both AcceptButton and CancelButton and returns Cancel, so Enter and
        /// Escape both close the dialog with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CompareDialog));
            this._compareView = new TreeTableView();
            this._btnOK = new Button();
            this._lbHeader = new Label();
            this.SuspendLayout();
            //
            // _compareView
            //
            this._compareView.AllowColumnReorder = false;
            resources.ApplyResources(this._compareView, "_compareView");
            this._compareView.AutoRestoreSelection = false;
            this._compareView.BackColor = SystemColors.Window;
            this._compareView.BorderStyle = BorderStyle.Fixed3D;
            this._compareView.DoNotShrinkColumnsAutomatically = true;
            this._compareView.ForceFocusOnClick = false;
            this._compareView.GridLines = false;
            this._compareView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._compareView.HideSelection = false;
            this._compareView.ImmediateEdit = true;
            this._compareView.Indent = 20;
            this._compareView.KeepColumnWidthsAdjusted = true;
            this._compareView.Model = null;
            this._compareView.MultiSelect = true;
            this._compareView.Name = "_compareView";
            this._compareView.NoSearchStrings = false;
            this._compareView.OnlyWhenFocused = false;
            this._compareView.OpenEditOnDblClk = true;
            this._compareView.ReadOnly = false;
            this._compareView.Scrollable = true;
            this._compareView.ShowLines = false;
            this._compareView.ShowPlusMinus = false;
            this._compareView.ShowRootLines = false;
            this._compareView.ToggleOnDblClk = true;
            //
            // _btnOK
            //
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.DialogResult = DialogResult.Cancel;
            this._btnOK.Name = "_btnOK";
            this._btnOK.UseVisualStyleBackColor = true;
            //
            // _lbHeader
            //
            resources.ApplyResources(this._lbHeader, "_lbHeader");
            this._lbHeader.Name = "_lbHeader";
            //
            // CompareDialog
            //
            this.AcceptButton = this._btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btnOK;
            this.Controls.Add(this._lbHeader);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._compareView);
            this.Name = "CompareDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
