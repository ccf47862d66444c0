/*
 * Hosts the placeholder resolve table and a hint label as a WinForms user control, and forwards
 * each version-selection call to a controller it creates for itself. The controller calls back
 * through SetHint, SetTableModel and EndEdit, so the control only displays what the controller
 * decides. Cancel does nothing, and the choices stay in the model's ResolutionInformation objects
 * until Save runs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor.Placeholder.UnboundPlaceholder
{
    public class UndefinedPlaceholderVersionSelectionControl : UserControl, IVersionSelectionControl, IUndefinedPlaceholderVersionSelectionModelListener
    {
        #region fields and constructor
        private IUndefinedPlaceholderVersionSelectionViewListener _viewListener;

        public UndefinedPlaceholderVersionSelectionControl()
        {
            InitializeComponent();
            // Passing this wires the two-way link. The control calls the controller as its view
            // listener, and the controller calls back into the control as its model listener.
            _viewListener = new UndefinedPlaceholderVersionSelectionController(this);
        }
        #endregion

        #region IVersionSelectionControl
        /// <seealso cref="IVersionSelectionControl"/>
        public bool NewVersionAvailable(bool bAutomaticUpdate)
        {
            return _viewListener.NewVersionAvailable(bAutomaticUpdate);
        }

        /// <seealso cref="IVersionSelectionControl"/>
        public void Initialize()
        {
            _viewListener.Initialize();
        }

        /// <seealso cref="IVersionSelectionControl"/>
        public void Save()
        {
            _viewListener.Save();
        }

        /// <seealso cref="IVersionSelectionControl"/>
        public void Cancel()
        {
            ///do nothing
        }
        #endregion

        public Dictionary<string, string> SetAllItemsToNewestVersion()
        {
            return _viewListener.SetAllItemsToNewestVersion();
        }

        public void SetHint(string stHint)
        {
            // The controller uses this for both the no-libraries message and the usage
            // description.
            _noteLabel.Text = stHint;
        }

        public void SetTableModel(PromptResolveModel tableModel)
        {
            _treeTableView.Model = tableModel;
        }

        public void EndEdit()
        {
            // Ends any open edit on the action column of every row, so the grid is no longer
            // editing when the controller reads the choices in Save.
            foreach (TreeTableViewNode node in _treeTableView.Nodes)
            {
                node.EndEdit(PromptResolveModel.COLIDX_RESOLVEACTION, false);
            }
        }

        #region Desiger generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose( disposing ); 
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UndefinedPlaceholderVersionSelectionControl));
            this._treeTableView = new TreeTableView();
            this.label1 = new Label();
            this._noteLabel = new Label();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = SystemColors.Window;
            this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.ToggleOnDblClk = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _noteLabel
            // 
            resources.ApplyResources(this._noteLabel, "_noteLabel");
            this._noteLabel.BackColor = SystemColors.Info;
            this._noteLabel.BorderStyle = BorderStyle.FixedSingle;
            this._noteLabel.ForeColor = Color.Blue;
            this._noteLabel.Name = "_noteLabel";
            // 
            // UndefinedPlaceholderVersionSelectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._noteLabel);
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this.label1);
            this.Name = "UndefinedPlaceholderVersionSelectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
        #endregion

        private System.ComponentModel.IContainer components;
        private TreeTableView _treeTableView;
        private Label label1;
        private Label _noteLabel;
    }
}
