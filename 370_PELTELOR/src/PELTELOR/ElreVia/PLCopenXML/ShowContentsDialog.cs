/*
 * Displays the objects of a PLCopenXML file in a tree table inside a fixed-size dialog. The caller
 * constructs the form and then calls Initialize, which builds an import-objects model for the
 * file, fills it and binds it to the view. The close button is the form's CancelButton, so Escape
 * also closes the dialog.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>
    /// Provides the dialog for the "show content ..." command
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/_fenvavel_cmd_import_PLCopenXML.htm")]
    public class ShowContentsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Its DialogResult is Cancel, so pressing it closes a modal dialog.
        /// </summary>
        private System.Windows.Forms.Button _closeButton;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Has no model until Initialize assigns one.
        /// </summary>
        private TreeTableView _treeTableView;

        /// <summary>
        /// Builds only the controls; the tree stays empty until Initialize is called.
        /// </summary>
        public ShowContentsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refill must run before the model is bound, so the view shows a filled model.
        /// </summary>
        internal void Initialize(IPLCopenXMLFile file)
        {
            PLCopenXMLImportObjectsModel importModel = new PLCopenXMLImportObjectsModel(file, false);
            importModel.Refill();
            _treeTableView.Model = importModel;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ShowContentsDialog));
            this._closeButton = new System.Windows.Forms.Button();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();

            // _closeButton
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.Color.White;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            //
            // ShowContentsDialog
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._closeButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShowContentsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
