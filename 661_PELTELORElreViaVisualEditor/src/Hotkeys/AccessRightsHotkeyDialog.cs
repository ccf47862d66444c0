using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Dialog for editing the hotkeys that have access rights
    /// </summary>
    public class AccessRightsHotkeyDialog : Form
    {
        /// <summary>
        /// components container.
        /// </summary>
        private IContainer components;

        #region Private Members

        /// <summary>
        /// TreeTableView for displaying groups and their rights
        /// </summary>
		private TreeTableView _ttvElementRights;

        /// <summary>
        /// Contains all available groups with names and associated rights
        /// </summary>
        private List<IVisuAccessRightHotkeyInfo> _groupsAndRights = new List<IVisuAccessRightHotkeyInfo>();

        /// <summary>
        /// El modelo de la TreeTableView
        /// </summary>
        private AccessRightsModel _accesModel;

		/// <summary>
		/// Checkbox for hierarchy model.
		/// </summary>
		private CheckBox _BoxStufenModell;

		/// <summary>
		/// Cancel button.
		/// </summary>
		private Button button_cancel;

		/// <summary>
		/// OK button.
		/// </summary>
		private Button button_ok;

		/// <summary>
		/// Error provider.
		/// </summary>
		private ErrorProvider _errorProvider;

		/// <summary>
		/// Error provider for hierarchie model.
		/// </summary>
		private ErrorProvider _errorProviderHierarchy;

		/// <summary>
		/// Shows tooltip for hierarchy model.
		/// </summary>
		private ToolTip _toolTipHierarchy;

		/// <summary>
		/// Shows a tooltip for hierarchy model.
		/// </summary>
		private Label _labelCheckbox;
		#endregion

		/// <summary>
		/// Dispose method.
		/// </summary>
		/// <param name="disposing"><b>true</b>: dispose managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessRightsHotkeyDialog));
			this._ttvElementRights = new TreeTableView();
			this._BoxStufenModell = new System.Windows.Forms.CheckBox();
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._errorProviderHierarchy = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTipHierarchy = new System.Windows.Forms.ToolTip(this.components);
			this._labelCheckbox = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderHierarchy)).BeginInit();
			this.SuspendLayout();
			// 
			// _ttvElementRights
			// 
			this._ttvElementRights.AllowColumnReorder = false;
			this._ttvElementRights.AutoRestoreSelection = false;
			this._ttvElementRights.BackColor = System.Drawing.SystemColors.Window;
			this._ttvElementRights.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvElementRights.DoNotShrinkColumnsAutomatically = true;
			this._ttvElementRights.ForceFocusOnClick = false;
			this._ttvElementRights.GridLines = false;
			this._ttvElementRights.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvElementRights.ImmediateEdit = true;
			this._ttvElementRights.Indent = 20;
			this._ttvElementRights.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._ttvElementRights, "_ttvElementRights");
			this._ttvElementRights.Model = null;
			this._ttvElementRights.MultiSelect = false;
			this._ttvElementRights.Name = "_ttvElementRights";
			this._ttvElementRights.NoSearchStrings = false;
			this._ttvElementRights.OnlyWhenFocused = false;
			this._ttvElementRights.OpenEditOnDblClk = false;
			this._ttvElementRights.ReadOnly = false;
			this._ttvElementRights.Scrollable = true;
			this._ttvElementRights.ShowLines = true;
			this._ttvElementRights.ShowPlusMinus = true;
			this._ttvElementRights.ShowRootLines = true;
			this._ttvElementRights.ToggleOnDblClk = false;
			this._ttvElementRights.AfterEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ttvElementRights_AfterEdit);
			// 
			// _BoxStufenModell
			// 
			this._BoxStufenModell.AutoCheck = false;
			resources.ApplyResources(this._BoxStufenModell, "_BoxStufenModell");
			this._BoxStufenModell.CausesValidation = false;
			this._BoxStufenModell.Name = "_BoxStufenModell";
			this._BoxStufenModell.TabStop = false;
			this._BoxStufenModell.UseVisualStyleBackColor = true;
			// 
			// button_cancel
			// 
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.button_cancel, "button_cancel");
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.UseVisualStyleBackColor = true;
			// 
			// button_ok
			// 
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._errorProvider.SetIconAlignment(this.button_ok, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("button_ok.IconAlignment"))));
			this._errorProvider.SetIconPadding(this.button_ok, ((int)(resources.GetObject("button_ok.IconPadding"))));
			resources.ApplyResources(this.button_ok, "button_ok");
			this.button_ok.Name = "button_ok";
			this.button_ok.UseVisualStyleBackColor = true;
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _errorProviderHierarchy
			// 
			this._errorProviderHierarchy.ContainerControl = this;
			// 
			// _labelCheckbox
			// 
			resources.ApplyResources(this._labelCheckbox, "_labelCheckbox");
			this._labelCheckbox.ForeColor = System.Drawing.SystemColors.ControlText;
			this._labelCheckbox.Name = "_labelCheckbox";
			// 
			// AccessRightsHotkeyDialog
			// 
			this.AcceptButton = this.button_ok;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_cancel;
			this.Controls.Add(this._labelCheckbox);
			this.Controls.Add(this._BoxStufenModell);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this._ttvElementRights);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AccessRightsHotkeyDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderHierarchy)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessRightsHotkeyDialog"/> class.
        /// Constructor which initializes with a group list and their rights 
        /// </summary>
        /// <param name="groupNamesAndRights">Contains all available groups with names and associated rights</param>
        /// <param name="bShowErrorProvider">True, if the error provider signalizes.</param>
        /// <param name="bHierarchy">True, if hierarchy model is active.</param>
        public AccessRightsHotkeyDialog(List<IVisuAccessRightHotkeyInfo> groupNamesAndRights, bool bShowErrorProvider, bool bHierarchy)
        {
            // The controls must exist before the model is attached and the error markers are set.
            InitializeComponent();

            this._groupsAndRights = groupNamesAndRights;

            // The model is built on the same list instance that GroupsAndRights returns.
            this._accesModel = new AccessRightsModel();
            this._accesModel.Initialize(this._groupsAndRights, bHierarchy);
			this._ttvElementRights.Model = this._accesModel;

			// Subscribed after Initialize, so changes raised while the model is built do not reach
			// the handler.
			this._accesModel.RightsChanged += accesModel_RightsChanged;

			// The checkbox has AutoCheck off, so clicking it never toggles it, and this assignment
			// is its only source of state.
			this._BoxStufenModell.Checked = bHierarchy;

			if (bShowErrorProvider)
			{
				this._errorProvider.SetError(this.button_ok, HotkeysStrings.UserMgmt_GroupsChanged);
			}

			// The hierarchy error is only ever set here. accesModel_RightsChanged can clear it but
			// never sets it again.
			if (bHierarchy && (!this.RightsInHierarchy()))
			{
				this._errorProviderHierarchy.SetError(this._BoxStufenModell, HotkeysStrings.UserMgmt_HierarchyError);
			}

			// add tooltips for hierarchy model
			this._toolTipHierarchy.SetToolTip(this._BoxStufenModell, HotkeysStrings.UserMgmt_HierarchyTooltip);
			this._toolTipHierarchy.SetToolTip(this._labelCheckbox, HotkeysStrings.UserMgmt_HierarchyTooltip);
        }
        /// <summary>
        /// return the list with all groups and rights
        /// </summary>
        public List<IVisuAccessRightHotkeyInfo> GroupsAndRights
        {
            get { return this._groupsAndRights; }
        }
        /// <summary>
        /// Checks whether the value in the second column is set for all nodes of the TreeTableView.
        /// </summary>
        /// <returns>True, if the value is set for all nodes.</returns>
        public bool SetNodeToDefault()
        {
            // Returns true only if column 1 of every counted row holds true, and an empty tree
            // gives true. The (bool) cast throws if a value is not a boolean.
            bool todoBien = true;
            int nodeCount = this._ttvElementRights.GetNodeCount(false);
            for (int i = 0; i < nodeCount; i++)
            {
                TreeTableViewNode tn = this._ttvElementRights.GetNodeAtRow(i);
                var mn = this._ttvElementRights.GetModelNode(tn);
                if (!(bool)mn.GetValue(1))
                {
                    todoBien = false;
                }
            }
            return todoBien;
        }
        /// <summary>
        /// Is called the moment it changes some values in the tree view
        /// So this method sets the index of the node that have been changed
        /// </summary>
        /// <param name="sender">the object who dispatch the event</param>
        /// <param name="e">the Event information</param>
        public void _ttvElementRights_AfterEdit(object sender, System.EventArgs e)
        {
            // The event arguments must be TreeTableViewEditEventArgs, and the model must be an
            // AccessRightsModel, or the casts throw.
            TreeTableViewNode modelNode = ((TreeTableViewEditEventArgs)e).Node; //get the changed node
            int indx = modelNode.Index; //get the index of the thanged node
            ((AccessRightsModel)this._ttvElementRights.Model).SetChangedNodeIndex(indx); // set the index to the class AccesModel
        }

		/// <summary>
		/// Handles right changed event.
		/// </summary>
		private void accesModel_RightsChanged()
		{
			if (this._BoxStufenModell.Checked && this.RightsInHierarchy())
			{
				this._errorProviderHierarchy.SetError(this._BoxStufenModell, string.Empty);
			}
		}

		/// <summary>
		/// Checks if rights are ok for hierarchy model.
		/// </summary>
		/// <returns>True if ok.</returns>
		private bool RightsInHierarchy()
		{
			// Fewer than two groups always pass. Going down the list, a group that is not operable
			// may not be followed directly by an operable one. Pairs involving "None" are skipped.
			// For example, operable, operable, not operable passes, while not operable, operable
			// fails.
			if (this._groupsAndRights.Count > 1)
			{
				int length = this._groupsAndRights.Count;

				IVisuAccessRightHotkeyInfo roleNext = null;
				IVisuAccessRightHotkeyInfo roleNow = null;
				bool bReturn = true;
				for (int i = 1; i < length; i++)
				{
					roleNext = this._groupsAndRights[i];
					roleNow = this._groupsAndRights[i - 1];

					if (roleNow.GroupName.Equals("None"))
					{
						// it is ok.
					}
					else if (roleNext.GroupName.Equals("None"))
					{
						// it is ok.
					}
					else if (roleNow.IsOperable != roleNext.IsOperable)
					{
						// The flags differ here, so this fails exactly when an inoperable group
						// precedes an operable one.
						if ((!roleNow.IsOperable) || roleNext.IsOperable)
						{
							bReturn = false;
							break;
						}
					}
				}

				return bReturn;
			}

			return true;
		}
	}
}
