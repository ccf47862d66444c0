using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
	/// <summary>
	/// Dialog for defining user group access rights.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_access_rights.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_access_rights.htm")]
	public class AccessRightsDialog : Form
	{

		/// <summary>
		/// Creates the dialog for the given groups and rights.
		/// </summary>
		public AccessRightsDialog(System.Collections.ArrayList groupNamesAndRights, bool bShowErrorProvider, bool bHierarchy)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The same list is shared with the model and returned by GroupsAndRights. The model
			// writes updated rights straight into the caller's list.
			_groupsAndRights = groupNamesAndRights;
			_accesModel = new AccessRightsModel();

			_accesModel.Initialize(_groupsAndRights, bHierarchy);
            _ttvElementRights.Model = _accesModel;
			_accesModel.RightsChanged += new GroupAndRightsEventHandler(accesModel_RightsChanged);

			// AutoCheck is off, so a user click never toggles the box. Its state reflects only
			// bHierarchy.
			_BoxStufenModell.Checked = bHierarchy;
			
			if(bShowErrorProvider)
			{
				_errorProvider.SetError(button_ok, Strings.UserMgmt_GroupsChanged);
			}

			// The hierarchy error is set only here at opening. accesModel_RightsChanged only
			// clears it once the rights are back in order.
			if ( bHierarchy == true && RightsInHierarchy() == false)
			{
				_errorProviderHierarchy.SetError(_BoxStufenModell, Strings.UserMgmt_HierarchyError);
			}

			_toolTipHierarchy.SetToolTip(_BoxStufenModell, Strings.UserMgmt_HierarchyTooltip);
			_toolTipHierarchy.SetToolTip(_labelCheckbox, Strings.UserMgmt_HierarchyTooltip);
		}

		/// <summary>
		/// Gets the groups and rights object.
		/// </summary>
		public System.Collections.ArrayList GroupsAndRights
		{
			get
			{
				return _groupsAndRights;
			}
		}

		/// <summary>
		/// Checks if Nodes bot Inv and Visible are false.
		/// </summary>
		/// <returns>true if so, else false.</returns>
		public bool SetNodeToDefault()
		{
			// True when no row has column 2 (only visible) or column 3 (invisible) checked. An
			// empty table is also true. The cells must hold bool, or the cast throws.
			bool bDefaultNodes = true;
			//number of all nodes of model to check all nodes
			int nodeCount = _ttvElementRights.GetNodeCount(false);
				
			for(int i = 0;i<nodeCount;i++)
			{
				//next treeTableViewNode
				TreeTableViewNode visualViewNode = _ttvElementRights.GetNodeAtRow(i);

				//associated model node
				ITreeTableNode modelNode = _ttvElementRights.GetModelNode(visualViewNode);

				//if no element has visible or inv access rights
				if((bool)modelNode.GetValue(2))
				{                  
					bDefaultNodes = false;
					break;
				}
				if((bool)modelNode.GetValue(3))
				{
					bDefaultNodes = false;
					break;
				}
			}
			return bDefaultNodes;		
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Stores the index of the edited row in the model.
        /// </summary>
        /// <param name="sender">dialog that sends the event</param>
        /// <param name="e">index of the row</param>
		public void _ttvElementRights_AfterEdit( object sender, EventArgs e )
		{
		    // Wired to AfterEdit, so e must be a TreeTableViewEditEventArgs; otherwise Node is
		    // read from null.
		    TreeTableViewEditEventArgs eTableViewArgs =  e as TreeTableViewEditEventArgs;
		    int index = eTableViewArgs.Node.Index;
		    AccessRightsModel model = (AccessRightsModel)_ttvElementRights.Model;
		    model.SetChangedNodeIndex(index);
		}

        /// <summary>
        /// called if the access rights for a defined element were changed
        /// </summary>
		private void accesModel_RightsChanged()
		{
			if ( _BoxStufenModell.Checked == true && RightsInHierarchy() == true)
			{	
				//old errors to now show
				_errorProviderHierarchy.SetError(_BoxStufenModell, string.Empty);
			}
		}

		/// <summary>
		/// Checks if the rigths setting are okay with the Layer model.
		/// </summary>
		/// <remarks>
		/// To use the hierarchy in the rights, the rights may not allow no hierarchy in a higher level then is allowed in a lower
		/// </remarks>
		private bool RightsInHierarchy()
		{
			// With fewer than two groups the order cannot be broken.
			if(_groupsAndRights.Count > 1)
			{
				int iSize = _groupsAndRights.Count;
                APEnvironment.CreateVisuAccessRightInfo();
				IVisuAccessRightInfo currenRightinfo = APEnvironment.CreateVisuAccessRightInfo();
				bool bCorrect = true;
				// The rights must never decrease along the list order. Example: values 1, 2, 2
				// pass, while 2, 1 fails at the second group.
				for(int i = 1;i<iSize;i++)
				{
					currenRightinfo = _groupsAndRights[i] as IVisuAccessRightInfo;
					if(((IVisuAccessRightInfo)_groupsAndRights[i-1]).AccessRight > currenRightinfo.AccessRight)
					{
						bCorrect = false;
						break;
					}
				}
				return bCorrect;
			}
			else
			{
				return true;
			}
		}

		private System.ComponentModel.IContainer components;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvElementRights;
		private System.Windows.Forms.CheckBox _BoxStufenModell;
		
		/// <summary>
		/// The _accesModel is the tableviewmodel.
		/// </summary>
		private AccessRightsModel _accesModel;
		private System.Windows.Forms.Button button_cancel;
		private System.Windows.Forms.Button button_ok;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Collections.ArrayList _groupsAndRights;
		private System.Windows.Forms.ErrorProvider _errorProviderHierarchy;
		private System.Windows.Forms.Label _labelCheckbox;
		private System.Windows.Forms.ToolTip _toolTipHierarchy;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessRightsDialog));
			this._ttvElementRights = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this._BoxStufenModell = new System.Windows.Forms.CheckBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(components);
			this._errorProviderHierarchy = new System.Windows.Forms.ErrorProvider(components);
			this._toolTipHierarchy = new System.Windows.Forms.ToolTip(components);
			this._labelCheckbox = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderHierarchy)).BeginInit();
			this.SuspendLayout();
			// 
			// _ttvElementRights
			// 
			this._ttvElementRights.BackColor = System.Drawing.SystemColors.Window;
			this._ttvElementRights.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvElementRights.DoNotShrinkColumnsAutomatically = true;
			this._ttvElementRights.ForceFocusOnClick = false;
			this._ttvElementRights.GridLines = false;
			this._ttvElementRights.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvElementRights.HideSelection = true;
			this._ttvElementRights.ImmediateEdit = true;
			this._ttvElementRights.Indent = 20;
			this._ttvElementRights.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._ttvElementRights, "_ttvElementRights");
			this._ttvElementRights.Model = null;
			this._ttvElementRights.MultiSelect = false;
			this._ttvElementRights.Name = "_ttvElementRights";
			this._ttvElementRights.OpenEditOnDblClk = false;
			this._ttvElementRights.ReadOnly = false;
			this._ttvElementRights.Scrollable = true;
			this._ttvElementRights.ShowLines = true;
			this._ttvElementRights.ShowPlusMinus = true;
			this._ttvElementRights.ShowRootLines = true;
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
			// AccessRightsDialog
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
			this.Name = "AccessRightsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderHierarchy)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

	}
}
