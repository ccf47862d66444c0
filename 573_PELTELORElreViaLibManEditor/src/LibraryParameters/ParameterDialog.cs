/*
 * Modal form listing library parameters in a tree table, with a documentation pane beside it in a
 * split container. User actions are forwarded to an ILibraryParameterViewListener. The form
 * implements ILibraryParameterModelListener so that listener can call back to set the model,
 * enable buttons, show documentation, run sub-dialogs and select nodes. The internal constructor
 * creates that controller inside a lengthy operation window and passes this form to it. A null
 * result marks the collection as aborted. The splitter position is persisted through OptionHelper,
 * but only once the form has loaded.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Common;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.LibManEditor.Documentation;
    using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
    using PELTELOR.ElreVia.LibManObject;

    /// <summary>
    /// This dialog is used for library parameters.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_library_parameter.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Further reduction of class coupling will lead to unreasonably splitting this class.")]
    public class ParameterDialog
        : Form,
        ILibraryParameterModelListener
    {
        /// <summary>
        /// Key for the persisted state of the import file dialog.
        /// </summary>
        private static readonly Guid DialogStateGuid = new Guid("{00000000-9c9a-4ba3-a966-132df6f4a852}");

        private CtrlASupportingTreeTableView _ttvLibraryParameters;
        private Button _okButton;
        private ToolStrip _toolStrip;
        private ToolStripButton _btnReset;
        private ToolStripButton _btnExport;
        private ToolStripButton _btnImport;
        private SplitContainer _splitContainer;
        private Button _cancelButton;
        private IContainer components;

        /// <summary>
        /// Assigned only by the internal constructor; it stays null with the parameterless
        /// constructor or when collecting was aborted.
        /// </summary>
        private readonly ILibraryParameterViewListener _viewListener;
        /// <summary>
        /// Created only by the internal constructor; SetTableModel relies on it.
        /// </summary>
        private readonly ColumnWidthAdjuster _columnWidthAdjuster;
        private DocumentationView _documentationView;
        /// <summary>
        /// Stays false until Load, so SplitterMoved events raised while the form is built and laid
        /// out are not written to the options.
        /// </summary>
        private bool _bAllowStoringSplitterPositionInUserOptions;

        /// <summary>
        /// The constructor.
        /// </summary>
        public ParameterDialog()
        {
            // Controls are created here, so handlers can only be attached after this call.
            this.InitializeComponent();

            this._ttvLibraryParameters.SelectionChanged +=
                    new EventHandler(this.OnTreeTableView_SelectionChanged);
            this._ttvLibraryParameters.MouseDown +=
                    new System.Windows.Forms.MouseEventHandler(this.OnTreeTableView_MouseDown);
            this._splitContainer.SplitterMoved +=
                new SplitterEventHandler(this.OnSplitterMoved);
            this._btnReset.Click +=
                new EventHandler(this.OnReset_Click);
            this._btnExport.Click +=
                new EventHandler(this.OnExport_Click);
            this._btnImport.Click +=
                new EventHandler(this.OnImport_Click);
            this._cancelButton.Click +=
                new EventHandler(this.OnCancel_Click);
            // This overrides the false value set in InitializeComponent.
            this._ttvLibraryParameters.OpenEditOnDblClk = true;
            this.Load += new EventHandler(ParameterDialog_Load);
            // The documentation pane starts empty and without navigation until a single node is
            // selected.
            this._documentationView.EnableNavigation(false);
            this._documentationView.Reset();
        }

        internal ParameterDialog(ILibManViewListener listener, ILibManObject9 libManObject) : this()
        {
            // The six values go to ColumnWidthAdjuster along with the table, and SetTableModel
            // applies them once a model is set.
            this._columnWidthAdjuster = new ColumnWidthAdjuster(this._ttvLibraryParameters,
                new int[] { 32, 7, 14, 14, 7, 21 });
            // The controller receives this form as its model listener, so it can call
            // SetTableModel and the other callbacks while initializing under the progress
            // callback. The second lambda returns null, and a null result is what marks the
            // collection as aborted.
            this._viewListener = APEnvironment.CreateLengthyOperationWindow().StartProgressAndShowDialog(this,
                 (progressCallback) =>
                 {
                     var result = new LibraryParameterController(this);
                     result.Initialize(progressCallback, listener, libManObject);
                     return result;
                 },
                 (_) => null,
                 new LengthyOperationWindowConfiguration()
                 {
                     LocalizedHint = Strings.CollectingAllParameterListsHint
                 });
            this.CollectionOfParameterListsAborted = this._viewListener == null;
        }

        internal bool CollectionOfParameterListsAborted { get; }

        internal bool LibraryParametersExist
        {
            get { return (this._viewListener != null && this._viewListener.LibraryParametersExist); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // Only user closes, such as the title bar button, ask the listener, which may cancel
            // the close.
            if ((CloseReason.UserClosing == e.CloseReason))
            {
                e.Cancel = !this._viewListener.CanCloseDialog();
            }
        }

        private delegate void SetFocusInPrimaryDelegate(ITreeTableNode node);

        /// <summary>
        /// Selection is cleared first, so a node without a view node leaves nothing selected.
        /// </summary>
        private void SetFocusInPrimary(ITreeTableNode node)
        {
            foreach (TreeTableViewNode selectedNode in this._ttvLibraryParameters.SelectedNodes)
            {
                selectedNode.Selected = false;
            }

            TreeTableViewNode treeTableNodeToSelect = this._ttvLibraryParameters.GetViewNode(node);
            if (treeTableNodeToSelect == null)
            {
                return;
            }

            treeTableNodeToSelect.Selected = true;
            // The node is focused on column 0 and scrolled into view there.
            treeTableNodeToSelect.Focus(0, true);
            treeTableNodeToSelect.EnsureVisible(0);
        }

        private void CollapseLibraryNodes()
        {
            // The cast requires the model to be a LibraryParameterTreeTableModel; only its library
            // nodes are collapsed.
            foreach (LibraryTreeTableNode node
                in ((LibraryParameterTreeTableModel)this._ttvLibraryParameters.Model).GetAllLibraryTreeTableNodes())
            {
                TreeTableViewNode treeTableViewNode = this._ttvLibraryParameters.GetViewNode(node);
                if (treeTableViewNode != null)
                {
                    treeTableViewNode.Collapse();
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParameterDialog));
            this._okButton = new Button();
            this._ttvLibraryParameters = new CtrlASupportingTreeTableView();
            this._toolStrip = new ToolStrip();
            this._btnExport = new ToolStripButton();
            this._btnImport = new ToolStripButton();
            this._btnReset = new ToolStripButton();
            this._splitContainer = new SplitContainer();
            this._documentationView = new DocumentationView();
            this._cancelButton = new Button();
            this._toolStrip.SuspendLayout();
            ((ISupportInitialize)this._splitContainer).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            //
            // _okButton
            //
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.Click += new EventHandler(this.OnOk_Click);
            //
            // _ttvLibraryParameters
            //
            this._ttvLibraryParameters.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvLibraryParameters, "_ttvLibraryParameters");
            this._ttvLibraryParameters.AutoRestoreSelection = false;
            this._ttvLibraryParameters.BackColor = SystemColors.Window;
            this._ttvLibraryParameters.BorderStyle = BorderStyle.Fixed3D;
            this._ttvLibraryParameters.DoNotShrinkColumnsAutomatically = false;
            this._ttvLibraryParameters.ForceFocusOnClick = false;
            this._ttvLibraryParameters.GridLines = true;
            this._ttvLibraryParameters.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvLibraryParameters.HideSelection = false;
            this._ttvLibraryParameters.ImmediateEdit = true;
            this._ttvLibraryParameters.Indent = 20;
            this._ttvLibraryParameters.KeepColumnWidthsAdjusted = false;
            this._ttvLibraryParameters.Model = null;
            this._ttvLibraryParameters.MultiSelect = true;
            this._ttvLibraryParameters.Name = "_ttvLibraryParameters";
            this._ttvLibraryParameters.NoSearchStrings = false;
            this._ttvLibraryParameters.OnlyWhenFocused = false;
            this._ttvLibraryParameters.OpenEditOnDblClk = false;
            this._ttvLibraryParameters.ReadOnly = false;
            this._ttvLibraryParameters.Scrollable = true;
            this._ttvLibraryParameters.ShowLines = true;
            this._ttvLibraryParameters.ShowPlusMinus = true;
            this._ttvLibraryParameters.ShowRootLines = true;
            this._ttvLibraryParameters.ToggleOnDblClk = false;
            //
            // _toolStrip
            //
            this._toolStrip.Items.AddRange(new ToolStripItem[] {
                this._btnExport,
                this._btnImport,
                this._btnReset });
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            //
            // _btnExport
            //
            this._btnExport.Image = Icons.ExportLibraryParameter;
            resources.ApplyResources(this._btnExport, "_btnExport");
            this._btnExport.Name = "_btnExport";
            //
            // _btnImport
            //
            this._btnImport.Image = Icons.ImportLibraryParameter;
            resources.ApplyResources(this._btnImport, "_btnImport");
            this._btnImport.Name = "_btnImport";
            //
            // _btnReset
            //
            this._btnReset.Image = Icons.Reset;
            resources.ApplyResources(this._btnReset, "_btnReset");
            this._btnReset.Name = "_btnReset";
            //
            // _splitContainer
            //
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Panel1.Controls.Add(this._ttvLibraryParameters);
            this._splitContainer.Panel2.Controls.Add(this._documentationView);
            //
            // _documentationView
            //
            resources.ApplyResources(this._documentationView, "_documentationView");
            this._documentationView.Name = "_documentationView";
            //
            // _cancelButton
            //
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            //
            // ParameterDialog
            //
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParameterDialog";
            this.ShowInTaskbar = false;
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this._splitContainer).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ParameterDialog_Load(object sender, EventArgs e)
        {
            try
            {
                // The flag is set before restoring, so the restored distance passes through
                // OnSplitterMoved and is stored again unchanged.
                this._bAllowStoringSplitterPositionInUserOptions = true;
                OptionHelper.RestoreSplitContainerState(this._splitContainer);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void OnTreeTableView_MouseDown(object sender, MouseEventArgs e)
        {
            var treeTableNode = this._ttvLibraryParameters.GetNodeAt(e.X, e.Y);
            if (treeTableNode != null)
            {
                // Column index 4 is hit-tested as the reset icon cell; a left click inside its
                // text bounds resets only that node.
                Rectangle resetIconBounds = treeTableNode.GetBounds(
                    4,
                    CellBoundsPortion.Text);
                if ((MouseButtons.Left == e.Button) && resetIconBounds.Contains(e.X, e.Y))
                {
                    this._viewListener.Reset(
                        this._ttvLibraryParameters.GetModelNode(
                            treeTableNode)
                        as AbstractTreeTableNode);
                }
            }
        }

        private void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this._bAllowStoringSplitterPositionInUserOptions)
            {
                OptionHelper.StoreSplitContainerState(this._splitContainer);
            }
        }

        private void OnTreeTableView_SelectionChanged(object sender, EventArgs e)
        {
            // Node stays null unless exactly one row is selected, so empty and multiple selections
            // both clear the listener's current node.
            AbstractTreeTableNode node = null;
            if ((this._ttvLibraryParameters.SelectedNodes != null)
                && (1 == this._ttvLibraryParameters.SelectedNodes.Count))
            {
                node = this._ttvLibraryParameters.GetModelNode(this._ttvLibraryParameters.SelectedNodes[0])
                    as AbstractTreeTableNode;
            }
            this._viewListener.NodeSelected(node);
        }

        private void OnReset_Click(object sender, EventArgs e)
        {
            this._viewListener.Reset();
        }

        private void OnExport_Click(object sender, EventArgs e)
        {
            this._viewListener.Export();
        }

        private void OnImport_Click(object sender, EventArgs e)
        {
            // Several CSV files may be picked, and the file dialog state is stored only when the
            // user confirms.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.FilterIndex = 1;
            ofd.Multiselect = true;
            ofd.Filter = Strings.ParameterListExportFileFilter + "|*.csv";
            ofd.Title = Strings.ParameterListImportTitle;

            FileDialogHelper.RestoreState(ofd, DialogStateGuid);
            if (DialogResult.OK == ofd.ShowDialog(this))
            {
                FileDialogHelper.StoreState(ofd, DialogStateGuid);
                this._viewListener.Import(ofd.FileNames);
            }
        }

        private void OnOk_Click(object sender, EventArgs e)
        {
            // The OK button carries DialogResult.OK; resetting it to None keeps the dialog open
            // when applying fails.
            if (!this._viewListener.ApplyChanges())
            {
                this.DialogResult = DialogResult.None;
            }
        }

        private void OnCancel_Click(object sender, EventArgs e)
        {
            // The same veto as OnFormClosing applies when the Cancel button is used.
            if (!this._viewListener.CanCloseDialog())
            {
                this.DialogResult = DialogResult.None;
            }
        }

        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.Ok:
                    this._okButton.Enabled = bEnable;
                    break;
                case EEditorPosition.Export:
                    this._btnExport.Enabled = bEnable;
                    break;
                case EEditorPosition.Import:
                    this._btnImport.Enabled = bEnable;
                    break;
                case EEditorPosition.Reset:
                    this._btnReset.Enabled = bEnable;
                    break;
                // Positions without a matching control are ignored.
                default:
                    break;
            }
        }

        public void SetTableModel(LibraryParameterTreeTableModel tableModel, bool bCollapsed)
        {
            // Columns are sized after the model is set. Everything is expanded first and then
            // library nodes are collapsed when requested.
            this._ttvLibraryParameters.Model = tableModel;
            this._columnWidthAdjuster.SetColumnsWidths();
            this._ttvLibraryParameters.ExpandAll();

            if (bCollapsed)
            {
                this.CollapseLibraryNodes();
            }
        }

        public void ShowDocumentation(SignatureOrPropertyInfo signatureInfo,
            bool bVerifiedLib,
            Guid gdApplication)
        {
            // A null signature clears the pane; navigation is disabled in both cases.
            if (signatureInfo == null)
            {
                this._documentationView.Reset();
            }
            else
            {
                this._documentationView.Initialize(signatureInfo, bVerifiedLib, gdApplication);
            }
            this._documentationView.EnableNavigation(false);
        }

        public bool DisplayExportSelectionDialog(Form dialog)
        {
            bool bOkPressed = false;
            Guid exportDialogGuid = new Guid("{44444444-96c8-41b5-8bb5-c1a7e515bd74}");
            // State is restored before showing and stored afterwards even on cancel; the return
            // value tells whether OK was pressed.
            DialogHelper.RestoreStateWithPosition(dialog, exportDialogGuid);
            if (DialogResult.OK == dialog.ShowDialog(this))
            {
                bOkPressed = true;
            }
            DialogHelper.StoreState(dialog, exportDialogGuid);

            return bOkPressed;
        }

        public bool DisplayFolderBrowserDialog(out string stSelectedFolder)
        {
            bool bOkPressed = false;
            stSelectedFolder = null;

            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // Starts in the last export folder from the options and remembers a new choice
                // only on OK; on cancel the out value stays null.
                fbd.SelectedPath = OptionsHelper.ExportLibraryParameterDirectory;
                if (DialogResult.OK == fbd.ShowDialog(this))
                {
                    bOkPressed = true;
                    stSelectedFolder = fbd.SelectedPath;
                    OptionsHelper.ExportLibraryParameterDirectory = fbd.SelectedPath;
                }
            }

            return bOkPressed;
        }
        public void DisplayImportSummaryDialog(Form dialog)
        {
            // An import summary dialog gets its column widths adjusted before it is shown.
            if (dialog is Import.ImportSummaryDialog dlgImport)
            {
                dlgImport.AdjustColumnWidths();
            }
            Guid importSummaryDialogGuid = new Guid("00000000-bf91-46be-bf85-0e64a9e2795a");
            DialogHelper.RestoreStateWithPosition(dialog, importSummaryDialogGuid);
            dialog.ShowDialog(this);
            DialogHelper.StoreState(dialog, importSummaryDialogGuid);
        }

        public void SetFrameCursor(Cursor cursor)
        {
            // If the frame is not a Form, the cursor is left unchanged.
            Form frameForm = APEnvironment.Engine.Frame as Form;
            if (frameForm != null)
            {
                frameForm.Cursor = cursor;
            }
        }

        public void SelectNode(ITreeTableNode node)
        {
            if (node == null)
            {
                return;
            }
            // A null node is ignored; otherwise the selection change is marshalled to the primary
            // thread through SetFocusInPrimaryDelegate.
            APEnvironment.Engine.InvokeInPrimaryThread(
                new SetFocusInPrimaryDelegate
                (this.SetFocusInPrimary),
                new object[] { node }, true);
        }
    }
}
