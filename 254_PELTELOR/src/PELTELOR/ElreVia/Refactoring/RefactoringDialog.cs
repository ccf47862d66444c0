/*
 * Shows a refactoring's result as a diff between a source and a destination project and lets the
 * user accept or cancel it. The caller calls Initialize first, which records the projects and the
 * changed and failed object ids, puts up the operation's header and locks the source project. The
 * diff view is built later, on an Application.Idle pass, whenever a reload has been flagged. While
 * the refactoring runs, the caller reports progress through NextTask, TaskProgress and
 * TaskFinished. Closing the form releases the lock and has the diff view finish, applying changes
 * on OK; any error from that step is rethrown by IRefactoringUI.ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Refactoring
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_refactoring.htm")]
    public partial class RefactoringDialog : Form, IRefactoringUI
    {
        /// <summary>
        /// Fraction of the screen's working area used as the smallest first size; on a 1920x1080
        /// working area the dialog is grown to at least 960x540.
        /// </summary>
        const float DIALOG_SIZE = 0.5f;
        static readonly Guid S_HELPER_GUID = new Guid("C236B8BD-AE62-47AD-B940-73196812706E");
		
        public RefactoringDialog()
        {
            InitializeComponent();

            _progressBar.Visible = false;
            // Runs after InitializeComponent so the restored state overrides the designer's size
            // and position.
            TryInitOrRestoreState();
            Disposed += DisposeSourceProjectLock;
        }

        private void TryInitOrRestoreState()
        {
            // Apply persistency manually for the location to ensure it
            // is visible on the next screen when this is the first call
            // and there has not been any usage in this session.
            DialogHelper.RestoreStateWithPosition(this, S_HELPER_GUID);
            // A maximized window or a restored manual position is left alone; only otherwise is
            // the dialog centred and enlarged to DIALOG_SIZE of the screen.
            if (WindowState != FormWindowState.Maximized && StartPosition != FormStartPosition.Manual)
            {
                StartPosition = FormStartPosition.CenterParent;

                Rectangle workingArea = Screen.FromControl(this).WorkingArea;
                if (Width < workingArea.Width * DIALOG_SIZE)
                    Width = (int)(workingArea.Width * DIALOG_SIZE);
                if (Height < workingArea.Height * DIALOG_SIZE)
                    Height = (int)(workingArea.Height * DIALOG_SIZE);
            }

            // Set after the sizing, so a saved or computed size below 640x480 is raised to this
            // floor.
            MinimumSize = new Size(640, 480);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            DialogHelper.StoreState(this, S_HELPER_GUID);
            base.OnClosing(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (DesignMode)
            {
                return;
            }

            // The view is loaded on idle rather than here, and ApplicationIdleLoadView does
            // nothing unless _bNeedReload is set, so extra idle events cost little.
            Application.Idle += ApplicationIdleLoadView;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            if (DesignMode)
            {
                return;
            }

            // Unhooked with the handle so the static Idle event does not keep calling a destroyed
            // form.
            Application.Idle -= ApplicationIdleLoadView;
        }

        public void Initialize(int nSourceProject, int nDestinationProject,
            IRefactoringOperation operation, ICollection<Guid> modifiedObjects, IDictionary<Guid, IList<Exception>> failedObjects)
        {
            _nSourceProject = nSourceProject;
            _nDestinationProject = nDestinationProject;
            _modifiedObjects = modifiedObjects;
            _failedObjects = failedObjects;

            try
            {
                SuspendLayout();

                // Initialize may be called again on the same dialog, so the previous header is
                // taken out before the new one is added.
                if (_optionsPanel != null)
                    Controls.Remove(_optionsPanel);
                _optionsPanel = operation.HeaderPanel;
                if (_optionsPanel == null)
                {
                    _optionsPanel = new Label
                        {
                            Text = operation.Description,
                            TextAlign = ContentAlignment.MiddleCenter,
                            MinimumSize = new Size(100, 30),
                            Font = this.Font
                        };

                }
                Controls.Add(_optionsPanel);
                _optionsPanel.Dock = DockStyle.Top;

                // Any diff control from an earlier call is thrown away; the next idle pass
                // rebuilds it for the new projects.
                if (_diffControl != null)
                {
                    Trace.Assert(_diffView != null);
                    Controls.Remove(_diffControl);
                    _diffControl.Dispose();
                    _diffControl = null;
                    _diffView = null;
                }

                _bNeedReload = true;
            }
            finally
            {
                ResumeLayout();
            }

            // The old lock is released before the new one is taken, so a second Initialize does
            // not leave the earlier project locked.
            DisposeSourceProjectLock();
            _sourceProjectLock = new SourceProjectLock(nSourceProject);
        }

        #region Locking of the source project

        private void DisposeSourceProjectLock(object sender = null, EventArgs e = null)
        {
            if (_sourceProjectLock != null)
            {
                _sourceProjectLock.Dispose();
                _sourceProjectLock = null;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // Any result other than OK makes Finish discard the changes; the lock is still
            // released in the finally block.
            bool applyChanges = (DialogResult == DialogResult.OK);
            if (applyChanges)
            {
                // Unlock source project before applying changes in the TreeDiffView.
                DisposeSourceProjectLock();
            }
            try
            {
                _diffView?.Finish(applyChanges);
            }
            catch (Exception err)
            {
                // Kept rather than thrown, because OnFormClosed runs inside the form's closing
                // path; IRefactoringUI.ShowDialog rethrows it once it regains control.
                _exceptionDuringApply = err;
            }
            finally
            {
                DisposeSourceProjectLock();
            }
        }

        #endregion

        #region IRefactoringUI Members

        DialogResult IRefactoringUI.ShowDialog(IWin32Window owner)
        {
            DialogResult result;
            // With preview turned off, the dialog is never shown. Its load and OK-close steps are
            // called directly, so the changes are applied at once.
            if (Options.PreviewRefactoringChanges)
            {
                result = ShowDialog(owner);
            }
            else
            {
                // User did not want a preview window, avoid opening it.
                DialogResult = DialogResult.OK;
                result = DialogResult.OK;
                // Emulate the Form just like it would have been opened and
                // used by the user.
                ApplicationIdleLoadView(null, null);
                OnFormClosed(new FormClosedEventArgs(CloseReason.FormOwnerClosing));
                // The source project lock would have been disposed when the
                // dialog closed, therefore we do not need to dispose it here.
            }
            // Changes in the source project could not be applied although the
            // refactoring succeeded, so we need to notify the caller.
            if (_exceptionDuringApply != null)
            {
                throw new RefactoringApplyChangesFailedException(_exceptionDuringApply);
            }
            return result;
        }

        void ApplicationIdleLoadView(object sender, EventArgs e)
        {
            // Set by Initialize and Refresh and cleared below, so the view is rebuilt at most once
            // per request.
            if (!_bNeedReload)
            {
                return;
            }

            try
            {
                SuspendLayout();

                if (_diffView != null)
                {
                    Controls.Remove(_diffControl);
                    _diffControl.Dispose();
                    _diffView.Dispose();
                    _diffView = null;
                    _diffControl = null;
                }

                _bNeedReload = false;
                _diffView = Common.CreateTreeDiffView();
                _diffControl = _diffView.Control;
                Controls.Add(_diffControl);
                // Index 0 makes the Fill-docked diff control dock last, so it takes only the space
                // left by the top header and the button panel.
                Controls.SetChildIndex(_diffControl, 0);
                
                _diffControl.Dock = DockStyle.Fill;
                Common.DisplayTwoProjects(_diffView, _nSourceProject, _nDestinationProject,
                    AssumeEqualCallback, MarkAsFailureCallback);
                // Every difference starts out accepted, so pressing OK without changes applies the
                // whole refactoring.
                _diffView.SetAllAccepted(AcceptState.Yes);

                TaskFinished();
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Only flags the view for rebuilding; the new destination is shown on the next idle pass.
        /// </summary>
        public void Refresh(int nDestinationProject)
        {
            _nDestinationProject = nDestinationProject;
            _bNeedReload = true;
        }

        /// <summary>
        /// Tells the diff that two objects match only when they are the same object and the
        /// refactoring did not touch it. For example, an id found in _modifiedObjects is still
        /// compared.
        /// </summary>
        bool AssumeEqualCallback(Guid leftObjectGuid, Guid rightObjectGuid)
        {
            if (leftObjectGuid == rightObjectGuid)
            {
                if (!_modifiedObjects.Contains(leftObjectGuid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the recorded exceptions for an object that kept its id across both projects;
        /// null means no failure to show.
        /// </summary>
        IEnumerable<Exception> MarkAsFailureCallback(Guid leftObjectGuid, Guid rightObjectGuid)
        {
            IList<Exception> exceptions;
            if (leftObjectGuid == rightObjectGuid && _failedObjects.TryGetValue(leftObjectGuid, out exceptions))
            {
                return exceptions;
            }
            return null;
        }

        /// <summary>
        /// Hides OK until TaskFinished, so the user cannot accept a half-built result. A total of
        /// zero or less hides the bar, and TaskProgress then updates only the text.
        /// </summary>
        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            _statusLabel.Visible = true;
            _statusLabel.Text = stTask;
            _statusText = stTask;
            _okButton.Enabled = false;
            _okButton.Visible = false;

            if (nItemsTotal > 0)
            {
                _progressBar.Maximum = nItemsTotal;
                _progressBar.Value = 0;

                _progressBar.Visible = true;
            }
            else
            {
                _progressBar.Visible = false;
            }
        }

        /// <summary>
        /// Any DialogResult, whether set by a button or by closing the form, counts as a request to
        /// stop.
        /// </summary>
        public bool Aborting => DialogResult != DialogResult.None;

        public void TaskProgress(string stItem, int nItemsCompletedIncrement = 1)
        {
            _statusLabel.Text = _statusText + ":" + stItem;
            if (_progressBar.Visible)
                _progressBar.Value += nItemsCompletedIncrement;


        }

        public void TaskFinished()
        {
            _progressBar.Visible = false;
            _statusLabel.Text = "";
            _okButton.Enabled = true;
            _okButton.Visible = true;
        }

        #endregion

        /// <summary>
        /// Project numbers passed to Common.DisplayTwoProjects; the destination can be changed
        /// later by Refresh.
        /// </summary>
        int _nSourceProject;
        int _nDestinationProject;
        /// <summary>
        /// Object ids that AssumeEqualCallback must never treat as unchanged.
        /// </summary>
        ICollection<Guid> _modifiedObjects;
        IDictionary<Guid, IList<Exception>> _failedObjects;

        Control _optionsPanel;
        Control _diffControl;
        ITreeDiffView _diffView;

        string _statusText;

        /// <summary>
        /// Set when the diff view is out of date; cleared only by ApplicationIdleLoadView.
        /// </summary>
        bool _bNeedReload;

        /// <summary>
        /// Holds the source project lock from Initialize until the form closes or is disposed.
        /// </summary>
        IDisposable _sourceProjectLock;

        public string Warning
        {
            get
            {
                return _warningLabel.Text;
            }
            set
            {
                // Null is stored as an empty string, and an empty or null warning hides the yellow
                // label.
                _warningLabel.Text = value ?? "";
                _warningLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        Exception _exceptionDuringApply;
    }
}
