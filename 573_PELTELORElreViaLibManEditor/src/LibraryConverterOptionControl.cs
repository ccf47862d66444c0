/*
 * Options page showing an editable, multi-select table of library mappings backed by a
 * MappingModel; pressing Delete removes the selected rows.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_dlg_options_lib.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.Frame.Preferences.Options.chm::/Options_Libraries.htm")]
    public class LibraryConverterOptionControl : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TreeTableView _mappingListView;
        private System.Windows.Forms.OpenFileDialog _selectLibraryDialog;

        public LibraryConverterOptionControl()
        {
            InitializeComponent();

            // The model and column widths are set only at run time, not in the designer.
            if (!DesignMode)
            {
                _mappingListView.Model = new MappingModel();
                // The two columns share 95 percent of the view width, two parts to one. For a
                // width of 400 the total is 380, giving widths of 253 and 126.
                int nTotalWidth = (int)(_mappingListView.Width * 0.95);
                _mappingListView.Columns[0].Width = (2 * nTotalWidth) / 3;
                _mappingListView.Columns[1].Width = nTotalWidth / 3;
            }
        }

        private void _mappingListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Each selected view row is turned into its model node, so all of them are removed
                // in one RemoveMappings call.
                MappingNode[] items = new MappingNode[_mappingListView.SelectedNodes.Count];
                for (int i = 0; i < items.Length; i++)
                    items[i] = (MappingNode)_mappingListView.GetModelNode(_mappingListView.SelectedNodes[i]);

                ((MappingModel)_mappingListView.Model).RemoveMappings(items);
            }
            return;
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components registered in the container are released only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryConverterOptionControl));
            this._mappingListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._selectLibraryDialog = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _mappingListView
            // 
            resources.ApplyResources(this._mappingListView, "_mappingListView");
            this._mappingListView.AllowColumnReorder = false;
            this._mappingListView.AutoRestoreSelection = false;
            this._mappingListView.BackColor = System.Drawing.SystemColors.Window;
            this._mappingListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._mappingListView.DoNotShrinkColumnsAutomatically = false;
            this._mappingListView.ForceFocusOnClick = false;
            this._mappingListView.GridLines = true;
            this._mappingListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._mappingListView.HideSelection = false;
            this._mappingListView.ImmediateEdit = false;
            this._mappingListView.Indent = 20;
            this._mappingListView.KeepColumnWidthsAdjusted = false;
            this._mappingListView.Model = null;
            this._mappingListView.MultiSelect = true;
            this._mappingListView.Name = "_mappingListView";
            this._mappingListView.NoSearchStrings = false;
            this._mappingListView.OnlyWhenFocused = false;
            this._mappingListView.OpenEditOnDblClk = true;
            this._mappingListView.ReadOnly = false;
            this._mappingListView.Scrollable = true;
            this._mappingListView.ShowLines = false;
            this._mappingListView.ShowPlusMinus = false;
            this._mappingListView.ShowRootLines = false;
            this._mappingListView.ToggleOnDblClk = false;
            this._mappingListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._mappingListView_KeyDown);
            // 
            // _selectLibraryDialog
            // 
            resources.ApplyResources(this._selectLibraryDialog, "_selectLibraryDialog");
            // 
            // LibraryConverterOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._mappingListView);
            this.Controls.Add(label1);
            this.Name = "LibraryConverterOptionControl";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
