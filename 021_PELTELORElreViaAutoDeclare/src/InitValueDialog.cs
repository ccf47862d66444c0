/*
 * A modal dialog that edits a variable's initial value and, optionally, additional FB init
 * parameters, working as the view half of a view/controller pair. ShowDialogAndStoreState creates
 * the form, restores its saved window state and builds an InitValueController that gets this form
 * as its listener. User actions such as row selection, typing, Apply and Reset are forwarded to
 * that controller. The controller calls back SetVisible, SetEnabled, SetTableModel, ShowValue and
 * ShowErrorMessage to drive the controls. After an OK close the results are read back from the
 * controller, and the window state is stored again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public class InitValueDialog : Form, IInitValueModelListener
	{
        /// <summary>
        /// True only while ShowValue writes the text box, so _valueTextBox_TextChanged does not
        /// send the controller's own value back to it as a user edit.
        /// </summary>
        private bool _bFromController;
        /// <summary>
        /// Set in Initialize. The getters and event handlers all go through it, so Initialize must
        /// run before the dialog is shown or queried.
        /// </summary>
        private IInitValueViewListener _initValueViewListener;
        private System.ComponentModel.IContainer components;
        private TreeTableView _treeTableView;
        private Button _okButton;
        private Button _cancelButton;
        private TextBox _valueTextBox;
        private Button _applyButton;
        private Button _resetButton;
        private SplitContainer _splitContainer;
        private GroupBox _gbFBInitParameters;
        private TreeTableView _tblFBInitParameters;
        private GroupBox _gbVariableInitialization;
		private ErrorProvider _errorProvider;

		public InitValueDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns true only when the dialog closed with OK, and only then fills the two out
		/// values; otherwise both stay null. Window state is stored after every close, whether it
		/// was OK or cancel.
		/// </summary>
		internal static bool ShowDialogAndStoreState(IWin32Window owner, string stVariable, string stType, string stAlreadyExistingInitValue, IEnumerable<IAdditionalFBInitParameter> alreadyExistingAdditionalFBInitParameters, IMetaObjectStub invokedBy, bool bConsiderAdditionalFBInitParametersIfNecessary, out string stNewInitialValue, out IEnumerable<IAdditionalFBInitParameter> newAdditionalFBInitParameters)
		{
			InitValueDialog dlg = new InitValueDialog();
			// The same Guid is used for restore and store, so the saved position belongs to this
			// dialog.
			Guid idDialog = new Guid("{72C8DEAB-487B-4822-91B0-EA054312B0F6}");
			DialogHelper.RestoreStateWithPosition(dlg, idDialog);

			dlg.Initialize(stVariable, stType, stAlreadyExistingInitValue, alreadyExistingAdditionalFBInitParameters, invokedBy, bConsiderAdditionalFBInitParametersIfNecessary);

			stNewInitialValue = null;
			newAdditionalFBInitParameters = null;
			// The results are read from the controller after the modal loop has ended, while the
			// form object still exists.
			bool bResult = DialogResult.OK == dlg.ShowDialog(owner);
			if (bResult)
			{
				stNewInitialValue = dlg.GetInitValue();
				newAdditionalFBInitParameters = dlg.GetAdditionalFBInitParameters();
			}
			DialogHelper.StoreState(dlg, idDialog);
			return bResult;
		}

		/// <summary>
		/// Hands the controller the variable data, the Guid of invokedBy's ancestor application and
		/// invokedBy's own Guid, so invokedBy has to be non-null here.
		/// </summary>
		private void Initialize(string stVariable, string stType, string stAlreadyExistingInitValue, IEnumerable<IAdditionalFBInitParameter> alreadyExistingAdditionalFBInitParameters, IMetaObjectStub invokedBy, bool bConsiderAdditionalFBInitParametersIfNecessary)
		{
			_initValueViewListener = new InitValueController(this);
            _initValueViewListener.Initialize(stVariable, stType, stAlreadyExistingInitValue, alreadyExistingAdditionalFBInitParameters, Common.GetAncestorApplicationGuid(invokedBy), invokedBy.ObjectGuid, bConsiderAdditionalFBInitParametersIfNecessary);
		}

        /// <summary>
        /// Spreads the view width evenly over the columns after taking off 10. For example, a view
        /// 310 wide with 3 columns gives (310 - 10) / 3 = 100 per column, and integer division
        /// drops any remainder. The finally block makes sure update mode ends even if setting a
        /// width throws.
        /// </summary>
        private void AdjustColumnWidth(TreeTableView ttv)
        {
            if (ttv.Columns.Count > 0)
            {
                int nWidth = (ttv.Width - 10) / ttv.Columns.Count;
                ttv.BeginUpdate();
                try
                {
                    for (int i = 0; i < ttv.Model.ColumnCount; i++)
                    {
                        ttv.Columns[i].Width = nWidth;
                    }
                }
                finally
                {
                    ttv.EndUpdate();
                }
            }
        }

		internal string GetInitValue()
		{
			return _initValueViewListener.GetInitValue();
		}

        internal IEnumerable<IAdditionalFBInitParameter> GetAdditionalFBInitParameters()
        {
            return _initValueViewListener.GetAdditionalFBInitParameters();
        }

        /// <summary>
        /// If a cell of the focused row is being edited, it ends that edit: bCancel true discards
        /// it and false commits it. The dialog then stays open, so a second OK or Cancel click is
        /// needed to close it.
        /// </summary>
        private void FinishCurrentEditingProcess(bool bCancel)
        {
            int nColAt;
            TreeTableViewNode focusedNode = _treeTableView.GetFocusedNode(out nColAt);
            if (focusedNode != null)
            {
                if (focusedNode.IsEditing(nColAt))
                {
                    focusedNode.EndEdit(nColAt, bCancel);

                    // commiting an edit does set DialogResult = OK because the dialog is accepted by pressing ENTER for the new value, but if we actually want to complete editing some value field, DialogResut should be None, so the dialog does not close
                    DialogResult = DialogResult.None;
                }
            }
        }

        /// <summary>
        /// Expands the first root row so its children are visible at once. Column widths are set
        /// after the model is installed, so they are based on the new model's columns.
        /// </summary>
        private void SetTableModel(TreeTableView ttv, InitValueModel tableModel)
        {
            ttv.Model = tableModel;
            if (ttv.Nodes.Count > 0)
            {
                ttv.Nodes[0].Expand();
            }

            AdjustColumnWidth(ttv);
        }

        /// <summary>
        /// The selection is reported twice. First comes the list of selected InitValueNodes,
        /// skipping other node kinds. Then comes the focused node alone, which is null when the
        /// focused row is not an InitValueNode.
        /// </summary>
        private void _treeTableView_SelectionChanged(object sender, EventArgs e)
        {
            InitValueNode initValueNode = _treeTableView.GetModelNode(_treeTableView.FocusedNode) as InitValueNode;

            List<InitValueNode> selectedNodes = new List<InitValueNode>();
            foreach(TreeTableViewNode selectedNode in _treeTableView.SelectedNodes)
            {
                InitValueNode selectedInitValueNode = _treeTableView.GetModelNode(selectedNode) as InitValueNode;
                if(selectedInitValueNode != null)
                {
                    selectedNodes.Add(selectedInitValueNode);
                }
            }

            // multiple rows can be selected in the _treeTableView, but in this case the _valueTextBox should not be changed
            _initValueViewListener.RowSelectionChanged(selectedNodes);

            _initValueViewListener.RowSelectionChanged(initValueNode);
        }

        private void _valueTextBox_TextChanged(object sender, EventArgs e)
        {
            // Nothing is sent while ShowValue is writing. User text reaches the controller with
            // leading and trailing white space removed.
            if(!_bFromController)
            {
                _initValueViewListener.InitValueChanged(_valueTextBox.Text.Trim());
            }
        }

        private void _applyButton_Click(object sender, EventArgs e)
        {
            _initValueViewListener.Apply();
        }

        private void _resetButton_Click(object sender, EventArgs e)
        {
            _initValueViewListener.Reset();
        }

        /// <summary>
        /// _okButton carries DialogResult.OK, so the form closes after this handler unless
        /// FinishCurrentEditingProcess has reset DialogResult to None.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            FinishCurrentEditingProcess(false);
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            // The same happens for Cancel, except that an open edit is discarded instead of
            // committed.
            FinishCurrentEditingProcess(true);
        }

        #region interface IInitValueModelListener

        /// <summary>
        /// Only AdditionalFBInitParameters is handled. Hiding it collapses the split container's
        /// first panel, which holds the FB init parameter table, so the variable initialization
        /// panel takes the whole area.
        /// </summary>
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            if (eEditorPosition == EEditorPosition.AdditionalFBInitParameters)
            {
                _splitContainer.Panel1Collapsed = !bVisible;
            }
            else
            {
                // Other positions only trip a debug assertion; builds without DEBUG ignore them
                // silently.
                Debug.Assert(false, string.Format("Missing case {0} in method SetVisible", eEditorPosition));
            }
        }

        /// <summary>
        /// Apply, Reset and Ok each map to their own button; any other position changes nothing.
        /// </summary>
        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.Apply:
                    _applyButton.Enabled = bEnable;
                    break;
                case EEditorPosition.Reset:
                    _resetButton.Enabled = bEnable;
                    break;
				case EEditorPosition.Ok:
					_okButton.Enabled = bEnable;
					break;
				default:
                    Debug.Assert(false, string.Format("Missing case {0} in method SetEnabled", eEditorPosition));
                    break;
            }
        }

        /// <summary>
        /// InitialValues goes to the main tree and AdditionalFBInitParameters to the table in the
        /// first split panel. Both go through the private overload, which expands the first row and
        /// resizes the columns.
        /// </summary>
        public void SetTableModel(EEditorPosition eEditorPosition, InitValueModel tableModel)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.InitialValues:
                    SetTableModel(_treeTableView, tableModel);
                    break;
                case EEditorPosition.AdditionalFBInitParameters:
                    SetTableModel(_tblFBInitParameters, tableModel);
                    break;
                default:
                    Debug.Assert(false, string.Format("Missing case {0} in method SetTableModel", eEditorPosition));
                    break;
            }
        }

        /// <summary>
        /// The finally block clears the flag even if setting Text throws, so later typing by the
        /// user is still reported.
        /// </summary>
        public void ShowValue(string stValue)
        {
            try
            {
                _bFromController = true;
                _valueTextBox.Text = stValue;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// eEditorPosition and stMessageKey are not used. The error text goes to the message
        /// service together with the fixed second argument "InvalidExpression".
        /// </summary>
        public void ReportError(EEditorPosition eEditorPosition, string stError, string stMessageKey)
        {
            APEnvironment.MessageService.Error(stError, "InvalidExpression");
        }

        /// <summary>
        /// Only the Ok position shows anything: the message is attached to the OK button through
        /// the ErrorProvider, with the icon to the left of the button. An empty message clears that
        /// icon. eKindOfError is not used, and other positions are ignored.
        /// </summary>
        public void ShowErrorMessage(EEditorPosition eEditorPosition, EKindOfError eKindOfError, string stErrorMessage)
        {
			switch (eEditorPosition)
			{
				case EEditorPosition.Ok:
					_errorProvider.SetError(_okButton, stErrorMessage);
					_errorProvider.SetIconAlignment(_okButton, ErrorIconAlignment.MiddleLeft);
					break;
				default:
					break;
			}
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// components owns the ErrorProvider created in InitializeComponent, so disposing
			// components releases it as well.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitValueDialog));
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._valueTextBox = new System.Windows.Forms.TextBox();
			this._applyButton = new System.Windows.Forms.Button();
			this._resetButton = new System.Windows.Forms.Button();
			this._splitContainer = new System.Windows.Forms.SplitContainer();
			this._gbFBInitParameters = new System.Windows.Forms.GroupBox();
			this._tblFBInitParameters = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._gbVariableInitialization = new System.Windows.Forms.GroupBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.Panel1.SuspendLayout();
			this._splitContainer.Panel2.SuspendLayout();
			this._splitContainer.SuspendLayout();
			this._gbFBInitParameters.SuspendLayout();
			this._gbVariableInitialization.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = true;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.SelectionChanged += new System.EventHandler(this._treeTableView_SelectionChanged);
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// _valueTextBox
			// 
			resources.ApplyResources(this._valueTextBox, "_valueTextBox");
			this._valueTextBox.Name = "_valueTextBox";
			this._valueTextBox.TextChanged += new System.EventHandler(this._valueTextBox_TextChanged);
			// 
			// _applyButton
			// 
			resources.ApplyResources(this._applyButton, "_applyButton");
			this._applyButton.Name = "_applyButton";
			this._applyButton.UseVisualStyleBackColor = true;
			this._applyButton.Click += new System.EventHandler(this._applyButton_Click);
			// 
			// _resetButton
			// 
			resources.ApplyResources(this._resetButton, "_resetButton");
			this._resetButton.Name = "_resetButton";
			this._resetButton.UseVisualStyleBackColor = true;
			this._resetButton.Click += new System.EventHandler(this._resetButton_Click);
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			this._splitContainer.Panel1.Controls.Add(this._gbFBInitParameters);
			// 
			// _splitContainer.Panel2
			// 
			this._splitContainer.Panel2.Controls.Add(this._gbVariableInitialization);
			// 
			// _gbFBInitParameters
			// 
			resources.ApplyResources(this._gbFBInitParameters, "_gbFBInitParameters");
			this._gbFBInitParameters.Controls.Add(this._tblFBInitParameters);
			this._gbFBInitParameters.Name = "_gbFBInitParameters";
			this._gbFBInitParameters.TabStop = false;
			// 
			// _tblFBInitParameters
			// 
			this._tblFBInitParameters.AllowColumnReorder = false;
			resources.ApplyResources(this._tblFBInitParameters, "_tblFBInitParameters");
			this._tblFBInitParameters.AutoRestoreSelection = false;
			this._tblFBInitParameters.BackColor = System.Drawing.SystemColors.Window;
			this._tblFBInitParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tblFBInitParameters.DoNotShrinkColumnsAutomatically = true;
			this._tblFBInitParameters.ForceFocusOnClick = false;
			this._tblFBInitParameters.GridLines = false;
			this._tblFBInitParameters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._tblFBInitParameters.HideSelection = false;
			this._tblFBInitParameters.ImmediateEdit = false;
			this._tblFBInitParameters.Indent = 20;
			this._tblFBInitParameters.KeepColumnWidthsAdjusted = true;
			this._tblFBInitParameters.Model = null;
			this._tblFBInitParameters.MultiSelect = true;
			this._tblFBInitParameters.Name = "_tblFBInitParameters";
			this._tblFBInitParameters.NoSearchStrings = false;
			this._tblFBInitParameters.OnlyWhenFocused = false;
			this._tblFBInitParameters.OpenEditOnDblClk = true;
			this._tblFBInitParameters.ReadOnly = false;
			this._tblFBInitParameters.Scrollable = true;
			this._tblFBInitParameters.ShowLines = true;
			this._tblFBInitParameters.ShowPlusMinus = true;
			this._tblFBInitParameters.ShowRootLines = true;
			this._tblFBInitParameters.ToggleOnDblClk = false;
			// 
			// _gbVariableInitialization
			// 
			resources.ApplyResources(this._gbVariableInitialization, "_gbVariableInitialization");
			this._gbVariableInitialization.Controls.Add(this._treeTableView);
			this._gbVariableInitialization.Controls.Add(this._applyButton);
			this._gbVariableInitialization.Controls.Add(this._valueTextBox);
			this._gbVariableInitialization.Controls.Add(this._resetButton);
			this._gbVariableInitialization.Name = "_gbVariableInitialization";
			this._gbVariableInitialization.TabStop = false;
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// InitValueDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._splitContainer);
			this.Controls.Add(label1);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InitValueDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._splitContainer.Panel1.ResumeLayout(false);
			this._splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			this._gbFBInitParameters.ResumeLayout(false);
			this._gbVariableInitialization.ResumeLayout(false);
			this._gbVariableInitialization.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
