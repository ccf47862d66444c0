namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Controls.Controls;

	/// <summary>
	/// Describes the interface of the wizard to create trend control elements
	/// </summary>
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_trend_insert_elements_for_controlling.htm")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_trend_wizard.htm")]
	public sealed class TrendWizardView : System.Windows.Forms.Form, ITrendWizardModelListener {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="trendControlElements">The trend control elements describing the items within the Controls-folder</param>
		/// <param name="iIndexOfTrendWithinAllTrends">The index of the trend to insert control elements for, whithin all trends</param>
		/// <param name="allVisualElemsOfVisu">All visual elements of the visualization to which the trend will be added</param>
		/// <param name="visualElemCreatorFactory">The factory which will be used to create the visual elements of the control elements</param>
		/// <param name="trendPosition">The position of the trend for which we are going to create control area</param>
		internal TrendWizardView(TrendControlElements trendControlElements, int iIndexOfTrendWithinAllTrends, VisualElem.IVisualElemList allVisualElemsOfVisu,  VisualElem.IVisualElemCreatorFactory visualElemCreatorFactory, Rectangle trendPosition) {
			// Required by Visual Studio Designer
			this.InitializeComponent();
			// Created only after InitializeComponent, so any call the controller makes back into
			// this view during Initialize finds the table and buttons already in place.
			this._trendWizardViewListener = new TrendWizardController(this);
			this._trendWizardViewListener.Initialize(trendControlElements, iIndexOfTrendWithinAllTrends, allVisualElemsOfVisu, visualElemCreatorFactory, trendPosition);
			// Overrides the size applied from resources in InitializeComponent: the form becomes
			// 820 x 220 and the table keeps its width but is 124 high.
			Size sShrunkSize = this.Size;
			sShrunkSize.Height = 220;
			sShrunkSize.Width = 820;
			this.Size = sShrunkSize;
			sShrunkSize = _tblVariables.Size;
			sShrunkSize.Height = 124;
			_tblVariables.Size = sShrunkSize;
		}
		/// <summary>
		/// Ressource management
		/// </summary>
		/// <param name="disposing">Is the dispose method invoked due to calling Dispose</param>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region component/controls related members
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnOk;
		private TreeTableView _tblVariables;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.Label _lblErrorMessage;

		/// <summary>
		/// Initialze the component and controls
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendWizardView));
			this._tblVariables = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._lblErrorMessage = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _tblVariables
			// 
			this._tblVariables.AllowColumnReorder = false;
			resources.ApplyResources(this._tblVariables, "_tblVariables");
			this._tblVariables.AutoRestoreSelection = false;
			this._tblVariables.BackColor = System.Drawing.SystemColors.Window;
			this._tblVariables.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tblVariables.DoNotShrinkColumnsAutomatically = false;
			this._tblVariables.ForceFocusOnClick = false;
			this._tblVariables.GridLines = false;
			this._tblVariables.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._tblVariables.HideSelection = false;
			this._tblVariables.ImmediateEdit = false;
			this._tblVariables.Indent = 20;
			this._tblVariables.KeepColumnWidthsAdjusted = true;
			this._tblVariables.Model = null;
			this._tblVariables.MultiSelect = true;
			this._tblVariables.Name = "_tblVariables";
			this._tblVariables.NoSearchStrings = false;
			this._tblVariables.OnlyWhenFocused = false;
			this._tblVariables.OpenEditOnDblClk = true;
			this._tblVariables.ReadOnly = false;
			this._tblVariables.Scrollable = true;
			this._tblVariables.ShowLines = false;
			this._tblVariables.ShowPlusMinus = true;
			this._tblVariables.ShowRootLines = true;
			this._tblVariables.ToggleOnDblClk = false;
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			// 
			// _btnOk
			// 
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Name = "_btnOk";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _lblErrorMessage
			// 
			resources.ApplyResources(this._lblErrorMessage, "_lblErrorMessage");
			this._lblErrorMessage.Name = "_lblErrorMessage";
			// 
			// this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._lblErrorMessage);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._tblVariables);
			this.Name = "TrendWizardView";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#region event handling
		private void _btnOk_Click(object sender, System.EventArgs e) {
			// Ok fills _generationInfo before the form closes. If the dialog is cancelled or
			// closed any other way, GenerationInfo stays null.
			_trendWizardViewListener.Ok(out _generationInfo);
			this.Close();
		}
		#endregion
		/// <summary>
		/// Sets the table model for the wizard dialogs table view
		/// </summary>
		public void SetTableModel(TrendWizardTreeTableModel tableModel) {
			_tblVariables.Model = tableModel;
			// Expanded after the model is set, so child rows are visible from the start.
			_tblVariables.ExpandAll();
		}
		/// <summary>
		/// Enables or disables the OK-Button
		/// </summary>
		public void SetOkEnabled(bool bEnabled) {
			_btnOk.Enabled = bEnabled;
		}
		/// <summary>
		/// Displayes the error text
		/// </summary>
		/// <param name="stErrorMsg">The error text to display</param>
		public void ShowError(string stErrorMsg) {
			// The message is shown twice: as the error icon's tooltip next to the label, and as
			// the label text. An empty string removes the icon again.
			_errorProvider.SetError(this._lblErrorMessage, stErrorMsg);
			_errorProvider.SetIconAlignment(this._lblErrorMessage, ErrorIconAlignment.TopLeft);
			_lblErrorMessage.Text = stErrorMsg;
		}
        /// <summary>
        /// Gets the information needed to create the control area within the visualization
        /// </summary>
        internal ICollection<TrendControlElementGenerationInfo> GenerationInfo {
			get {
				return _generationInfo;
			}
		}
		/// <summary>
		/// Remains null until OK is pressed.
		/// </summary>
		private ICollection<TrendControlElementGenerationInfo> _generationInfo = null;
		/// <summary>
		/// Controls the wizard
		/// </summary>
		private ITrendWizardViewListener _trendWizardViewListener = null;
	}
}
