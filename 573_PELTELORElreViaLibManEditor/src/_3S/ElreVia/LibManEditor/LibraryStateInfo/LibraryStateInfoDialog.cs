/*
 * Shows a legend dialog that explains, with a text per row, each library state of the library
 * manager. Fill must be called after construction. It builds a tree-table model with one row per
 * state and variant, installs it, enables the OK button and keeps the single column as wide as the
 * view. Rows appear in the order they are added. The verification states treated as unsigned are
 * inserted from LibManCtrl.LibraryTreeNodeData in that collection's enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.LibraryStateInfo
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_library_states.htm")]
    [AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/LibraryStates.htm")]
    public class LibraryStateInfoDialog : Form
    {
        #region + Fields +

        private TreeTableView _ttvLibraryStates;
        private Label _lblExplanation;
        private Button _okButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region + Constructor +

        /// <summary>
        /// Only builds the controls; the list stays empty until Fill runs, which is also where the
        /// OK button gets enabled.
        /// </summary>
        public LibraryStateInfoDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region + Interface +

        /// <summary>
        /// Each row pairs a state with an optional tree node data object holding flags. One state
        /// can therefore produce several rows with different texts and flags, and the
        /// signed-with-certificate state appears in several variants.
        /// </summary>
        internal void Fill()
        {
            var model = new LibraryStateInfoTreeTableModel();
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.SignedWithCertificate,
                Strings.IconExplanationSigned));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.SignedWithCertificate,
                Strings.IconExplanationSignedAtLeastOneUnsignedDependency, true,
                default(ESignedLibraryVerificationStates), new LibManCtrl.LibraryTreeNodeData()));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.SignedLegacy,
                Strings.IconExplanationSignedLegacy));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.SignedWithCertificate,
                Strings.UntrustedSelfSignedCertificate_Hint,
                new LibManCtrl.LibraryTreeNodeData { HasUntrustedSelfSignedCertificate = true }));

            // Adds one row per entry of the collection, each using the entry's hint text and
            // verification state together with the untrusted self-signed flag.
            foreach (KeyValuePair<ESignedLibraryVerificationStates, string> stateWithHint in
                LibManCtrl.LibraryTreeNodeData.VerificationStatesToTreatAsUnsignedWithHintTexts)
            {
                model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.SignedWithCertificate,
                    stateWithHint.Value, false, stateWithHint.Key,
                    new LibManCtrl.LibraryTreeNodeData { HasUntrustedSelfSignedCertificate = true }));
            }

            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.SignedWithCertificate,
                Strings.ExpiredTSACertificate_Hint,
                new LibManCtrl.LibraryTreeNodeData { HasExpiredTSACertificate = true }));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.Available,
                Strings.IconExplanationUnsigned));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.Available,
                Strings.IconExplanationSourceLibrary,
                new LibManCtrl.LibraryTreeNodeData { SourceLibrary = true }));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.Unavailable,
                Strings.IconExplanationNotAvailable));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.UnavailableOptional,
                Strings.IconExplanationNotAvailableOptional));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.NotYetAvailable,
                Strings.IconExplanationNotYetAvailable));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.Unlicensed,
                Strings.IconExplanationUnlicensed));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.Tampered,
                Strings.IconExplanationTampered));
            model.AddNode(LibraryStateInfoTreeTableNode.CreateInstance(LibManCtrl.LibraryState.GeneralError,
                Strings.IconExplanationGeneralError));

            _ttvLibraryStates.Model = model;
            _okButton.Enabled = true;

            // The handler is subscribed only after the model is installed, so resizing adjusts the
            // column from then on. The direct call sizes the column for the current width.
            SizeChanged += LibraryStateInfoDialog_SizeChanged;
            SetColumnWidth();
        }

        #endregion

        #region + Private Methods +

        private void SetColumnWidth()
        {
            // Stretches the first column to the view width minus 4; for a view 400 pixels wide the
            // column gets 396.
            _ttvLibraryStates.Columns[0].Width = _ttvLibraryStates.Width - 4;
        }

        private void LibraryStateInfoDialog_SizeChanged(object sender, EventArgs e)
        {
            SetColumnWidth();
        }

        #endregion

        #region -Clean Up-

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region +Initialization +

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryStateInfoDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._ttvLibraryStates = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._lblExplanation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // _okButton
            //
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            //
            // _ttvLibraryStates
            //
            this._ttvLibraryStates.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvLibraryStates, "_ttvLibraryStates");
            this._ttvLibraryStates.AutoRestoreSelection = false;
            this._ttvLibraryStates.BackColor = System.Drawing.SystemColors.Window;
            this._ttvLibraryStates.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvLibraryStates.DoNotShrinkColumnsAutomatically = false;
            this._ttvLibraryStates.ForceFocusOnClick = false;
            this._ttvLibraryStates.GridLines = false;
            this._ttvLibraryStates.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvLibraryStates.ImmediateEdit = false;
            this._ttvLibraryStates.Indent = 20;
            this._ttvLibraryStates.KeepColumnWidthsAdjusted = false;
            this._ttvLibraryStates.Model = null;
            this._ttvLibraryStates.MultiSelect = true;
            this._ttvLibraryStates.Name = "_ttvLibraryStates";
            this._ttvLibraryStates.NoSearchStrings = false;
            this._ttvLibraryStates.OnlyWhenFocused = false;
            this._ttvLibraryStates.OpenEditOnDblClk = false;
            this._ttvLibraryStates.ReadOnly = false;
            this._ttvLibraryStates.Scrollable = true;
            this._ttvLibraryStates.ShowLines = true;
            this._ttvLibraryStates.ShowPlusMinus = false;
            this._ttvLibraryStates.ShowRootLines = false;
            this._ttvLibraryStates.ToggleOnDblClk = false;
            //
            // _lblExplanation
            //
            resources.ApplyResources(this._lblExplanation, "_lblExplanation");
            this._lblExplanation.Name = "_lblExplanation";
            //
            // LibraryStateInfoDialog
            //
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lblExplanation);
            this.Controls.Add(this._ttvLibraryStates);
            this.Controls.Add(this._okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibraryStateInfoDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #endregion
    }
}
