using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    /// <summary>
    /// The presentation layer.
    /// </summary>
    /// <remarks>This class inherits from <see cref="UserControl"/> and its only task is to provide
    /// methods to manipulate the presentation layer. Do not implement more than this
    /// because this view is maintained by the library browser.</remarks>
    public partial class LibraryBrowserControl : UserControl, ILibraryBrowserControl, ILibraryBrowserModelListener
    {
        /// <summary>
        /// Created in the constructor. It receives every user gesture, routed through
        /// NotifyController.
        /// </summary>
        private readonly ILibraryBrowserViewListener _viewListener;

        private readonly LibraryTreeStructureTraverser _libraryTreeStructureTraverser;

        /// <summary>
        /// True only while ModifyPresentationLayer runs. Change handlers then skip notifying the
        /// controller, so updates it requested are not echoed back to it.
        /// </summary>
        private bool _bFromController = false;

        private bool _bInsertMode = false;

        private LibraryBrowserModel _model;

        /// <summary>
        /// Set by selection changes in insert mode and consumed by the timer tick through
        /// EnsureNodesVisible.
        /// </summary>
        private bool _bMenulikeSelectionPending = false;

        /// <summary>
        /// Non-null exactly while a non-blank search string is shown. It is parented to this
        /// control's parent, not to this control.
        /// </summary>
        private FulltextSearchControl _fulltextSearchControl = null;

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryBrowserControl"/> class.
        /// </summary>
        public LibraryBrowserControl()
        {
            InitializeComponent();

            _viewListener = new LibraryBrowserController(this);

            _libraryTreeStructureTraverser = new LibraryTreeStructureTraverser(_libraryView);
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="bInsertMode">If <c>true</c> insert mode is used.</param>
        /// <param name="bEnableSimpleMode">If <c>true</c> simple mode is enabled.</param>
        /// <param name="persistencyKey">Key used to identify persistency data.</param>
        /// <param name="filterCallback">Filter callback.</param>
        public void Initialize(bool bInsertMode, bool bEnableSimpleMode, Guid persistencyKey, LibraryBrowserFilterCallback filterCallback, LibraryBrowserBlacklistCallback blacklistCallback)
        {
            _bInsertMode = bInsertMode;

            // MultiSelect is computed after the controller initializes, so it reads the
            // expert-mode check box as that call left it.
            _viewListener.Initialize(bInsertMode, bEnableSimpleMode, persistencyKey, filterCallback, blacklistCallback);

            // in insert mode, inhibit multi selection in expert mode
            _libraryView.MultiSelect = !_bInsertMode || !_expertModeCheckBox.Checked;

            // Insert mode shows a flat, menu-like list without lines or expanders.
            _libraryView.ShowLines = !_bInsertMode;
            _libraryView.ShowPlusMinus = !_bInsertMode;
            _libraryView.ShowRootLines = !_bInsertMode;
        }
        #endregion

        /// <summary>
        /// A null or whitespace string removes the overlay and unsubscribes from it. A non-blank
        /// string creates the overlay once and reuses it for later searches. Parent must be
        /// non-null in both cases.
        /// </summary>
        public void SetFulltextSearchString(string findWhat, string[] libraryFilter)
        {
            if ( string.IsNullOrWhiteSpace(findWhat) )
            {
                if ( _fulltextSearchControl != null )
                {
                    _fulltextSearchControl.SelectionChanged -= OnFulltextSearchControlSelectionChanged;
                    _fulltextSearchControl.ListDoubleClick -= OnFulltextSearchControlListDoubleClick;
                    Parent.Controls.Remove(_fulltextSearchControl);
                    _fulltextSearchControl = null;
                    OnLibraryView_SelectionChanged(this, EventArgs.Empty); // cause button enabling check
                }
            }
            else
            {
                if ( _fulltextSearchControl == null )
                {
                    // create control parented to LibManDlg, styled to be placed over the library tree view
                    _fulltextSearchControl = new FulltextSearchControl
                    {
                        Bounds = this.Bounds,
                        Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
                    };
                    _fulltextSearchControl.SelectionChanged += OnFulltextSearchControlSelectionChanged;
                    _fulltextSearchControl.ListDoubleClick += OnFulltextSearchControlListDoubleClick;
                    Parent.Controls.Add(_fulltextSearchControl);
                    // Without this the overlay could end up behind the tree view it is meant to
                    // cover.
                    _fulltextSearchControl.BringToFront();
                    OnLibraryView_SelectionChanged(this, EventArgs.Empty); // cause button enabling check
                }
                _fulltextSearchControl.SetFulltextSearchString(findWhat, libraryFilter);
            }
        }

        /// <summary>
        /// Does nothing when no overlay is shown.
        /// </summary>
        public void Cancel()
        {
            _fulltextSearchControl?.Cancel();
        }

        private void OnFulltextSearchControlListDoubleClick(object sender, EventArgs e)
        {
            OnListDoubleClick(EventArgs.Empty); // cause LibDlg ok button enabling check etc.
        }

        private void OnFulltextSearchControlSelectionChanged(object sender, EventArgs e)
        {
            // Reset runs on selection changes from either the tree or the overlay.
            _libraryTreeStructureTraverser.Reset();
            OnSelectionChanged(EventArgs.Empty); // cause button enabling check
        }

        /// <summary>
        /// Only works if <see cref="Initialize"/> was called with <strong>bInsertMode == true</strong>.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when <strong>_bInsertMode == false</strong>.</exception>
        public string[] SelectedDisplayNames => _libraryTreeStructureTraverser.GetSelectedDisplayNames(_fulltextSearchControl);

        /// <summary>
        /// This method can only be used if <c>InsertMode == false</c>.
        /// </summary>
        /// <param name="libraries">An array of <see cref="IManagedLibrary"/> to be returned.</param>
        /// <param name="repositories">An array of <see cref="IManagedLibraryRepository"/> to be returned.</param>
        /// <exception cref="InvalidOperationException">Thrown when <strong>InsertMode == true</strong>.</exception>
        public void GetSelectedLibraries(out IManagedLibrary[] libraries, out IManagedLibraryRepository[] repositories)
        {
            if (_bInsertMode)
            {
                throw new System.InvalidOperationException("This method only works if InsertMode is switched off");
            }

            // _bInsertMode is always false here because of the check above.
            _libraryTreeStructureTraverser.GetSelectedLibraries(out libraries, out repositories, _bInsertMode);            
        }

        /// <summary>
        /// Select the given libraries. Other selections will be cancelled.
        /// </summary>
        /// <param name="libraries">The libraries.</param>
        /// <param name="repositories">Their repositories.</param>
        /// <param name="bFocus">If the focus should be set to treeview.</param>
        public void SetSelectedLibraries(IManagedLibrary[] libraries, IManagedLibraryRepository[] repositories, bool bFocus)
        {
            _libraryTreeStructureTraverser.SetSelectedLibraries(libraries, bFocus, _expertModeCheckBox.Checked);
        }

        /// <summary>
        /// Returns the node's <see cref="IManagedLibrary"/> and node's <see cref="IManagedLibraryRepository"/>
        /// references for each node in the current model. The single roots point to an
        /// <see cref="IManagedLibrary"/> reference array still containing all nodes underlying
        /// the root node. This means that the result array is not directly equal to the
        /// nodes of the current model, because the 'array nodes' (even if they are single
        /// roots) are unpacked (optimization this to show pure public libraries in root nodes),
        /// so this method is to detect all underlying version nodes of the tree (same vice
        /// versa).
        /// </summary>
        /// <param name="libraries">The <see cref="IManagedLibrary"/> nodes of the current model.</param>
        /// <param name="repositories">The <see cref="IManagedLibraryRepository"/> nodes of the current model.</param>
        public void GetDisplayedLibraries(
            out IManagedLibrary[] libraries,
            out IManagedLibraryRepository[] repositories)
        {
            _libraryTreeStructureTraverser.GetDisplayedLibraries(out libraries, out repositories, _expertModeCheckBox.Checked);
        }

        internal void SetRepositoryFilter(IManagedLibraryRepository repositoryFilter)
        {
            _viewListener.RepositoryFilterChanged(repositoryFilter);
        }

        /// <summary>
        /// Detaching and reattaching refreshes the model's event subscriptions after the repository
        /// set changes. Does nothing before a model is shown.
        /// </summary>
        public void AddedOrRemovedLibraryRepository()
        {
            if (_model != null)
            {
                _model.DetachFromEvents();
                _model.AttachToEvents();
            }
        }
        #region Events
        public event EventHandler SelectionChanged;

        public event EventHandler ListDoubleClick;
        #endregion

        #region Overridden Methods

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The controller is notified after the handle is gone so it can save its state.
            base.OnHandleDestroyed(e);
            // Save my changes before I get destroyed.
            _viewListener.PresentationLayerDestroyed();
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        protected virtual void OnListDoubleClick(EventArgs e)
        {
            ListDoubleClick?.Invoke(this, e);
        }
        #endregion

        #region Tree View handling and events

        /// <summary>
        /// Programmatic index changes from ShowCompanies also raise this event; NotifyController
        /// filters them out.
        /// </summary>
        private void OnCompanyComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            NotifyController(() =>
                _viewListener.CompanyChanged(_companyComboBox.SelectedItem as string, _companyComboBox.SelectedIndex));
        }

        private void OnLibraryView_SelectionChanged(object sender, EventArgs e)
        {
            // Only marks the node to be scrolled into view. The scrolling itself happens on the
            // next timer tick, so that fast key presses are not interrupted.
            if (_bInsertMode)
            {
                _bMenulikeSelectionPending = true;
            }

            _libraryTreeStructureTraverser.Reset();

            OnSelectionChanged(EventArgs.Empty);
        }

        private void OnGroupByCategoryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            NotifyController(() =>
                _viewListener.GroupByCategoryChanged(_groupByCategoryCheckBox.Checked));
        }

        /// <summary>
        /// With nothing selected, only the pending flag is cleared.
        /// </summary>
        private void EnsureNodesVisible()
        {
            if ((_libraryView.SelectedNodes.Count > 0) && (_libraryView.SelectedNodes[0] is TreeTableViewNode selectedNode))
            {
                // Collapse all versions first. Otherwise we might have a selected node
                // which is invisible because its assembly is collapsed.
                if (selectedNode.Parent != null)
                {
                    // Collapses the selected node's siblings, or all roots for a root node.
                    foreach (TreeTableViewNode node in selectedNode.Parent.Nodes)
                        node.CollapseAll();
                }
                else
                {
                    foreach (TreeTableViewNode node in _libraryView.Nodes)
                        node.CollapseAll();
                }

                // now make sure the selected node will be visible
                selectedNode.Expand();
                TreeTableViewNode lastNode = selectedNode.Nodes.Count > 0 ? selectedNode.Nodes[selectedNode.Nodes.Count - 1] : null;
                if (lastNode != null)
                {
                    // Scrolls the last child into view first and then the node itself, so the node
                    // stays visible and as many of its children as fit are shown below it.
                    lastNode.EnsureVisible(0);
                }
                selectedNode.EnsureVisible(0);
            }
            _bMenulikeSelectionPending = false;
        }

        /// <summary>
        /// Ticks every 250 ms as set in the designer file. While a mouse button is down the flag
        /// stays set, so the next tick tries again.
        /// </summary>
        private void OnTimer_Tick(object sender, EventArgs e)
        {
            // in insert mode we realize a menu like behaviour where it is tried to
            // make the first selected library visible. _timer is used to notice key
            // presses
            if (_bInsertMode && _bMenulikeSelectionPending)
            {
                // if a mouse button is down we hope it's a drag action and not just a click
                // so don't do a EnsureNodesVisible, because it uses SelectedNodes[0] and might
                // change the selection
                if (MouseButtons != MouseButtons.None)
                    return;

                // Runs without the wait cursor and with view updates deferred.
                UpdateLibrarySelection(EnsureNodesVisible, false);
            }
        }

        private void OnLibraryView_DoubleClick(object sender, EventArgs e)
        {
            OnListDoubleClick(EventArgs.Empty);
        }

        private void OnExpertModeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            NotifyController(() => _viewListener.ExpertModeChanged(_expertModeCheckBox.Checked));
        }

        /// <summary>
        /// Requires a model shown through ShowTableModel first.
        /// </summary>
        internal AbstractLibraryNode FindNode(IManagedLibrary library)
        {
            return _model.FindNode(library);
        }

        internal void RaiseChanged(System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
            IEnumerable<AbstractLibraryNode> nodes = _model.GetAffectedNodes(cert);

            // In case that a node was removed in the meantime,
            // nodes may be null (technically it's not allowed that
            // this method gets called in this situation...)
            if (nodes != null)
            {
                LList<IManagedLibrary> libraries = new LList<IManagedLibrary>();
                // Every affected node refreshes its icon. The expired-flag cache is reset for each
                // node, even when it has no library.
                foreach (AbstractLibraryNode node in nodes)
                {
                    IManagedLibrary lib = node.ReferencedLibrary;
                    if (lib != null)
                    {
                        libraries.Add(lib);
                        node.InvalidateIcon();
                    }
                    // call ResetExpiredFlag anyway so that the caching
                    // of the expired flags is refreshed
                    Common.ResetExpiredFlag(cert, lib);
                }
            }
        }
        #endregion

        #region Test Automation
        #region Modification
        /// <summary>
        /// Performs the given action, using a flag field to indicate that the
        /// underlying code is requested by the system rather than by the end
        /// user through user gestures.
        /// </summary>
        /// <param name="action">The action to perform from within the presentation layer.</param>
        private void ModifyPresentationLayer(GenericParameterlessAction action)
        {
            // Cleared in finally so that an exception does not leave user gestures muted.
            _bFromController = true;
            try
            {
                action();
            }
            finally
            {
                _bFromController = false;
            }
        }
        /// <summary>
        /// Notifies the controller about the given action, but only if the call
        /// originates from a user gesture (i.e., not from the controller).
        /// </summary>
        /// <param name="action">The action to perform (which will notify the controller).</param>
        private void NotifyController(GenericParameterlessAction action)
        {
            if (!_bFromController)
                action();
        }

        /// <summary>
        /// Only the expert-mode position is handled; any other position is ignored.
        /// </summary>
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            if (eEditorPosition == EEditorPosition.ExpertMode)
            {
                _expertModeCheckBox.Visible = bVisible;
            }
        }

        public void ShowGroupByCategory(bool bGroupByCategory)
        {
            ModifyPresentationLayer(() => _groupByCategoryCheckBox.Checked = bGroupByCategory);
        }

        public void ShowExpertMode(bool bExpertMode)
        {
            ModifyPresentationLayer(() => _expertModeCheckBox.Checked = bExpertMode);
        }

        public void ShowCompanies(IEnumerable<string> companies, int iIndexToSelect)
        {
            ModifyPresentationLayer(() =>
            {
                // Setting SelectedIndex raises SelectedIndexChanged, which the flag suppresses.
                // iIndexToSelect must be -1 or a valid index of the new items, or the ComboBox
                // throws.
                _companyComboBox.Items.Clear();
                foreach (string stCompany in companies)
                    _companyComboBox.Items.Add(stCompany);

                _companyComboBox.SelectedIndex = iIndexToSelect;
            });
        }

        public void ShowTableModel(LibraryBrowserModel model)
        {
            ModifyPresentationLayer(() =>
            {
                // Both the view and the field are set under the flag, so events raised while the
                // model is assigned do not reach the controller.
                _libraryView.Model = model;
                _model = model;
            });
        }

        /// <summary>
        /// Updates the selection to a new state (<c>true</c>) or to the last state (<c>false</c>).
        /// </summary>
        /// <param name="action">The <see cref="GenericLibrarySelectionModifyingAction"/>.</param>
        /// <param name="bShowWaitCursor"><c>True</c>, then wait cursor will be shown.</param>
        public void UpdateLibrarySelection(GenericLibrarySelectionModifyingAction action, bool bShowWaitCursor = true)
        {
            // EndUpdate and the cursor reset run in finally, so a failing action leaves neither
            // deferred drawing nor the wait cursor in place.
            try
            {
                if (bShowWaitCursor)
                {
                    Cursor = Cursors.WaitCursor;
                }
                _libraryView.BeginUpdate();
                action();
            }
            finally
            {
                _libraryView.EndUpdate();
                if (bShowWaitCursor)
                {
                    Cursor = Cursors.Default;
                }
            }
        }
        #endregion

        /// <summary>
        /// Test automation only. Every failure throws LibManAutotestException, so the return value
        /// is always true.
        /// </summary>
        internal bool SelectLibrary(string stTitle, string stVersion)
        {
            if (!(_libraryView.Model is LibraryBrowserModel model))
            {
                throw new LibManAutotestException("TreeTableView's model is no LibraryBrowserModel");
            }
            AbstractLibraryNode node = model.FindNode(stTitle, stVersion);
            if (node == null)
            {
                throw new LibManAutotestException("Node with title '" + stTitle + "' and version '" + stVersion + "' not found");
            }
            TreeTableViewNode viewNode = _libraryView.GetViewNode(node);
            if (viewNode == null)
            {
                throw new LibManAutotestException("Unable to determine TreeTableViewNode");
            }
            
            // The node is scrolled into view before it is selected and focused.
            viewNode.EnsureVisible(0);
            viewNode.Selected = true;
            viewNode.Focus(0);
            return true;
        }

        internal bool ExistsLibrary(string stTitle, string stVersion)
        {
            if (!(_libraryView.Model is LibraryBrowserModel model))
            {
                throw new LibManAutotestException("TreeTableView's model is no LibraryBrowserModel");
            }
            // A missing model throws; a missing node returns false.
            AbstractLibraryNode node = model.FindNode(stTitle, stVersion);
            return (node != null);
        }
        #endregion

        #region Inner types
        private delegate void GenericParameterlessAction();
        #endregion
    }
}
