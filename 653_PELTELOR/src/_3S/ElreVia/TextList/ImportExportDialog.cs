/*
 * A Windows Forms dialog for choosing between plain import, import from a replacement file,
 * export, and export of only differences, and for picking which text lists a plain export covers.
 * The constructor builds the controls, attaches a TextListsModel to the tree table view, and then
 * restores the qualified-path, one-file and import/export choices from OptionHelper. Radio and
 * checkbox changes, select-all and select-none clicks, and cell edits all funnel into
 * SetOKButtonEnabledState. That method recomputes the OK button, the selection group's visibility
 * and the one-file checkbox from scratch. The public properties and GetTextLists read the current
 * control states directly instead of keeping copies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using OptionHelper = PELTELOR.ElreVia.TextList.OptionHelper;

namespace _3S.ElreVia.TextList
{
	/// <summary>
    /// Enscapsulates logic for textlists import and export.
	/// </summary>
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/_fenvavel_cmd_import_export_text_lists.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/export_import_textlists.htm")]
    public class ImportExportDialog : Form
	{
		#region Fields

		private Button _okButton;
        private Button _cancelButton;
        private GroupBox _gbExportImport;
        private RadioButton _rbImport;
        private RadioButton _rbExport;
        private RadioButton _rbExportOnlyDifferences;
        private RadioButton _rbImportReplacement;
		private CheckBox _cbQualified;
		private CheckBox _cbOneFilePerTextlist;
        private GroupBox _gbSelection;
        private Button _btSelectNone;
        private Button _btSelectAll;
        private TreeTableView _textListsView;
        private IContainer components;
		
		#endregion

		#region Construction

		/// <summary>
		/// Main constructor.
		/// </summary>
		public ImportExportDialog()
		{
			// This must run first: every control field is null until it does, and it leaves the
			// view's Model null.
			InitializeComponent();

            // initialize model 
            TextListsModel model = new TextListsModel();
            // GetTextLists, SetSelected and OnColumnClicked all depend on this model being in
            // place.
            _textListsView.Model = model;

            // restore states
            QualifiedPath = OptionHelper.LastTextListQualifiedPath;
            // Changing the checked state here raises CheckedChanged, so SetOKButtonEnabledState
            // also runs during construction.
            _cbOneFilePerTextlist.Checked = OptionHelper.LastTextListExportOneFilePerTextlist;
            // The stored option is an integer cast to the enum. Going through the property checks
            // the matching radio button, and its CheckedChanged sets the group visibility and OK
            // state to match.
            ImportExportType = (ImportExportTypes)OptionHelper.LastTextListImportExportType;
        }

        /// <summary>
        /// Gets or sets the import file name.
        /// </summary>
        public string ImportFileName { get; set; }

        /// <summary>
        /// Gets or sets the export file name.
        /// </summary>
        public string ExportFileName { get; set; }

		/// <summary>
		/// Indicates if qualified path shall be used on export (false = short path).
		/// </summary>
		/// <value>
		/// True for qualified path.
		/// </value>
		public bool QualifiedPath
		{
			// Reads the checkbox live. InitializeComponent checks it by default, but the
			// constructor then overwrites it with the stored option.
			get { return _cbQualified.Checked; }
			set { _cbQualified.Checked = value; }
		}

		#endregion

        #region Operations

        /// <summary>
        /// gets the textlists which should be exported.
        /// </summary>
        public IEnumerable<IMetaObjectStub> GetTextLists()
        {
            List<IMetaObjectStub> textLists = new List<IMetaObjectStub>();
            // With no model the result is an empty list, which disables OK during export.
            if (_textListsView.Model != null)
            {
                // iterate throu root nodes
                for (int i = 0; i < _textListsView.Model.Sentinel.ChildCount; i++)
                {
                    // Only the sentinel's direct children are examined. Nested nodes and children
                    // that are not TextListNodeHelp are skipped.
                    TextListNodeHelp textListNode = _textListsView.Model.Sentinel.GetChild(i) as TextListNodeHelp;
                    if (textListNode != null && textListNode.Selected)
                    {
                        textLists.Add(textListNode.MosTextList);
                    }
                }
            }
            return textLists;
        }
        #endregion


        #region Property
        
        /// <summary>
        /// Gets or sets import export type
        /// </summary>
        public ImportExportTypes ImportExportType
        {
            get
            {
                // The radio buttons are tested in this order, and the first checked one wins. If
                // none is checked, the result falls back to Import.
                if ( _rbImport.Checked ) return ImportExportTypes.Import;
                if ( _rbImportReplacement.Checked) return ImportExportTypes.ImportReplacementFile;
                if ( _rbExport.Checked )return ImportExportTypes.Export;
                if ( _rbExportOnlyDifferences.Checked) return ImportExportTypes.ExportOnlyDifferences;
                return ImportExportTypes.Import;
            }
            set
            {
                switch (value)
                {
                    // Any unknown integer cast from the stored option falls back to plain import.
                    case ImportExportTypes.Import: _rbImport.Checked = true; break;
                    case ImportExportTypes.ImportReplacementFile: _rbImportReplacement.Checked = true; break;
                    case ImportExportTypes.Export: _rbExport.Checked = true; break;
                    case ImportExportTypes.ExportOnlyDifferences: _rbExportOnlyDifferences.Checked = true; break;
                    default: _rbImport.Checked = true; break;
                }
            }
        }


        /// <summary>
        /// Gets or set the OneFilePerTextlist
        /// </summary>
        public bool OneFilePerTextlist
        {
            get
            {
                return _cbOneFilePerTextlist.Checked;
            }
            set
            {
                _cbOneFilePerTextlist.Checked = value;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called when the form is being disposed.
        /// </summary>
        /// <param name="disposing">True when the form is being disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called to initialize form.
        /// </summary>
        private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportExportDialog));
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._gbExportImport = new System.Windows.Forms.GroupBox();
			this._cbOneFilePerTextlist = new System.Windows.Forms.CheckBox();
			this._cbQualified = new System.Windows.Forms.CheckBox();
			this._rbImportReplacement = new System.Windows.Forms.RadioButton();
			this._rbExportOnlyDifferences = new System.Windows.Forms.RadioButton();
			this._rbImport = new System.Windows.Forms.RadioButton();
			this._rbExport = new System.Windows.Forms.RadioButton();
			this._gbSelection = new System.Windows.Forms.GroupBox();
			this._btSelectNone = new System.Windows.Forms.Button();
			this._btSelectAll = new System.Windows.Forms.Button();
			this._textListsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._gbExportImport.SuspendLayout();
			this._gbSelection.SuspendLayout();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _gbExportImport
			// 
			resources.ApplyResources(this._gbExportImport, "_gbExportImport");
			this._gbExportImport.Controls.Add(this._cbOneFilePerTextlist);
			this._gbExportImport.Controls.Add(this._cbQualified);
			this._gbExportImport.Controls.Add(this._rbImportReplacement);
			this._gbExportImport.Controls.Add(this._rbExportOnlyDifferences);
			this._gbExportImport.Controls.Add(this._rbImport);
			this._gbExportImport.Controls.Add(this._rbExport);
			this._gbExportImport.Name = "_gbExportImport";
			this._gbExportImport.TabStop = false;
			// 
			// _cbOneFilePerTextlist
			// 
			resources.ApplyResources(this._cbOneFilePerTextlist, "_cbOneFilePerTextlist");
			this._cbOneFilePerTextlist.Name = "_cbOneFilePerTextlist";
			this._cbOneFilePerTextlist.UseVisualStyleBackColor = true;
			this._cbOneFilePerTextlist.CheckedChanged += new System.EventHandler(this._cbOneFilePerTextlist_CheckedChanged);
			// 
			// _cbQualified
			// 
			resources.ApplyResources(this._cbQualified, "_cbQualified");
			this._cbQualified.Checked = true;
			this._cbQualified.CheckState = System.Windows.Forms.CheckState.Checked;
			this._cbQualified.Name = "_cbQualified";
			this._cbQualified.UseVisualStyleBackColor = true;
			// 
			// _rbImportReplacement
			// 
			resources.ApplyResources(this._rbImportReplacement, "_rbImportReplacement");
			this._rbImportReplacement.Name = "_rbImportReplacement";
			this._rbImportReplacement.TabStop = true;
			this._rbImportReplacement.UseVisualStyleBackColor = true;
			this._rbImportReplacement.CheckedChanged += new System.EventHandler(this._rbImportReplacement_CheckedChanged);
			// 
			// _rbExportOnlyDifferences
			// 
			resources.ApplyResources(this._rbExportOnlyDifferences, "_rbExportOnlyDifferences");
			this._rbExportOnlyDifferences.Name = "_rbExportOnlyDifferences";
			this._rbExportOnlyDifferences.TabStop = true;
			this._rbExportOnlyDifferences.UseVisualStyleBackColor = true;
			this._rbExportOnlyDifferences.CheckedChanged += new System.EventHandler(this._rbExportOnlyDifferences_CheckedChanged);
			// 
			// _rbImport
			// 
			resources.ApplyResources(this._rbImport, "_rbImport");
			this._rbImport.Name = "_rbImport";
			this._rbImport.TabStop = true;
			this._rbImport.UseVisualStyleBackColor = true;
			this._rbImport.CheckedChanged += new System.EventHandler(this._rbImport_CheckedChanged);
			// 
			// _rbExport
			// 
			resources.ApplyResources(this._rbExport, "_rbExport");
			this._rbExport.Name = "_rbExport";
			this._rbExport.TabStop = true;
			this._rbExport.UseVisualStyleBackColor = true;
			this._rbExport.CheckedChanged += new System.EventHandler(this._rbExport_CheckedChanged);
			// 
			// _gbSelection
			// 
			resources.ApplyResources(this._gbSelection, "_gbSelection");
			this._gbSelection.Controls.Add(this._btSelectNone);
			this._gbSelection.Controls.Add(this._btSelectAll);
			this._gbSelection.Controls.Add(this._textListsView);
			this._gbSelection.Name = "_gbSelection";
			this._gbSelection.TabStop = false;
			// 
			// _btSelectNone
			// 
			resources.ApplyResources(this._btSelectNone, "_btSelectNone");
			this._btSelectNone.Name = "_btSelectNone";
			this._btSelectNone.UseVisualStyleBackColor = true;
			this._btSelectNone.Click += new System.EventHandler(this._btSelectNone_Click);
			// 
			// _btSelectAll
			// 
			resources.ApplyResources(this._btSelectAll, "_btSelectAll");
			this._btSelectAll.Name = "_btSelectAll";
			this._btSelectAll.UseVisualStyleBackColor = true;
			this._btSelectAll.Click += new System.EventHandler(this._btSelectAll_Click);
			// 
			// _textListsView
			// 
			this._textListsView.AllowColumnReorder = false;
			resources.ApplyResources(this._textListsView, "_textListsView");
			this._textListsView.AutoRestoreSelection = false;
			this._textListsView.BackColor = System.Drawing.SystemColors.Window;
			this._textListsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._textListsView.DoNotShrinkColumnsAutomatically = false;
			this._textListsView.ForceFocusOnClick = false;
			this._textListsView.GridLines = false;
			this._textListsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._textListsView.HideSelection = false;
			this._textListsView.ImmediateEdit = false;
			this._textListsView.Indent = 20;
			this._textListsView.KeepColumnWidthsAdjusted = true;
			this._textListsView.Model = null;
			this._textListsView.MultiSelect = true;
			this._textListsView.Name = "_textListsView";
			this._textListsView.NoSearchStrings = false;
			this._textListsView.OnlyWhenFocused = false;
			this._textListsView.OpenEditOnDblClk = false;
			this._textListsView.ReadOnly = false;
			this._textListsView.Scrollable = true;
			this._textListsView.ShowLines = true;
			this._textListsView.ShowPlusMinus = true;
			this._textListsView.ShowRootLines = true;
			this._textListsView.ToggleOnDblClk = false;
			this._textListsView.AfterEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._textListsView_AfterEdit);
			this._textListsView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClicked);
			// 
			// ImportExportDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._gbSelection);
			this.Controls.Add(this._gbExportImport);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportExportDialog";
			this.ShowInTaskbar = false;
			this._gbExportImport.ResumeLayout(false);
			this._gbExportImport.PerformLayout();
			this._gbSelection.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        /// <summary>
        /// Set enabled state of ok button
        /// </summary>
        private void SetOKButtonEnabledState()
        {
            // OK starts enabled on every call and is then narrowed, so no stale disabled state
            // survives a mode switch.
            _okButton.Enabled = true;
            // Only plain Export shows the list selection. ExportOnlyDifferences hides it just like
            // both import modes.
            _gbSelection.Visible = _rbExport.Checked;
            if ( _rbExport.Checked)
            {
                // For example, Export with zero selected root lists disables OK, and selecting one
                // list re-enables it on the next recompute.
                if (!GetTextLists().Any()) _okButton.Enabled = false;
                _cbOneFilePerTextlist.Enabled = true;
            }
            else
            {
                // The checkbox keeps its checked value while disabled, so OneFilePerTextlist can
                // still return true in import modes.
                _cbOneFilePerTextlist.Enabled = false;
            }
        }

        /// <summary>
        /// Switching radio buttons raises CheckedChanged on both the old and new button. The
        /// recompute may therefore run twice, which is harmless because it starts from scratch.
        /// </summary>
        private void _rbImport_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _rbExport_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _rbExportOnlyDifferences_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _rbImportReplacement_CheckedChanged(object sender, EventArgs e)
        {
            SetOKButtonEnabledState();
        }

        private void _btSelectAll_Click(object sender, EventArgs e)
        {
            // The selection changes, so OK must be re-evaluated afterwards.
            SetSelected(true);
            SetOKButtonEnabledState();
        }

        private void _btSelectNone_Click(object sender, EventArgs e)
        {
            SetSelected(false);
            SetOKButtonEnabledState();
        }

        /// <summary>
        /// Change selected state
        /// </summary>
        /// <param name="bSelected"></param>
        private void SetSelected(bool bSelected)
        {
            // The constructor assigns a TextListsModel, so this as-cast yields that model.
            TextListsModel model = _textListsView.Model as TextListsModel;
            // The wanted selected state is handed to the model's ReloadRootNodes.
            model.ReloadRootNodes(bSelected);
        }

        private void _textListsView_AfterEdit(object sender, TreeTableViewEditEventArgs e)
        {
            // An edit in the view can change which lists are selected, so the OK state is
            // recomputed.
            SetOKButtonEnabledState();
        }

        /// <summary>
        /// Called if a column is clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">event arguments</param>
        private void OnColumnClicked(object sender, ColumnClickEventArgs e)
        {
            TextListsModel model = _textListsView.Model as TextListsModel;
            // Sorting is delegated to the model with the clicked column's index.
            model.SortingChanged(e.Column);
        }

        private void _cbOneFilePerTextlist_CheckedChanged(object sender, EventArgs e)
        {
            // The recompute does not read this checkbox; the handler only keeps every control on
            // the same update path.
            SetOKButtonEnabledState();
        }

        #endregion

	}
}
