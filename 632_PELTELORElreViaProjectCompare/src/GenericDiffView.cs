/*
 * Shows a generic two-sided diff as a tree table and implements IDiffGenericViewer over it.
 * Initialize stores a content provider, makes this control its ParentViewer and builds a
 * GenericDiffViewModel over it. The model is attached to the tree view only in
 * ExpandNodesAndSelectFirst, which runs on load or on a later idle tick once the model has root
 * nodes and the window handle exists. Navigation and accept commands act on the single selected
 * node and delegate the accept to that node's effective provider, then flip the accept state of
 * each node the provider reports. Most members dereference _model or _contentProvider, so
 * Initialize must run before them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{4AB31B8F-5888-43B3-AE11-04940ADFB1AA}")]
    public partial class GenericDiffView : UserControl, IDiffGenericViewer
    {
        public GenericDiffView()
        {
            // Only the child controls are built here; the tree stays empty until Initialize
            // supplies a provider and the model is attached.
            InitializeComponent();
        }

        /// <summary>
        /// Initialize and show in one step.
        /// </summary>
        /// <param name="contentProvider">The provider from which shall be displayed.</param>
        /// <param name="options">Options controlling the presentation.</param>
        /// <param name="stLeftLabel">Label for the left side.</param>
        /// <param name="stRightLabel">Label for the right side.</param>
        public void Initialize(IDiffGenericContentProvider contentProvider, ProjectDiffOptions options, string stLeftLabel, string stRightLabel)
        {
            // The three ignore flags are read from options before any check, so options must not
            // be null.
            Initialize(contentProvider, options.IgnoreWhitespace, options.IgnoreComments, options.IgnoreProperties, stLeftLabel, stRightLabel);
        }

        /// <summary>
        /// Initialize and show in one step.
        /// </summary>
        /// <param name="contentProvider">The provider from which shall be displayed.</param>
        /// <param name="bIgnoreWhitespace">Whether to ignore whitespace.</param>
        /// <param name="bIgnoreComments">Whether to ignore comments.</param>
        /// <param name="bIgnoreProperties">Whether to ignore object properties.</param>
        /// <param name="stLeftLabel">Label for the left side.</param>
        /// <param name="stRightLabel">Label for the right side.</param>
        public void Initialize(IDiffGenericContentProvider contentProvider,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            // The check runs before any field is assigned, so a rejected call leaves an earlier
            // provider and model in place.
            if (contentProvider == null)
            {
                throw new ArgumentNullException("contentProvider");
            }

            _contentProvider = contentProvider;
            // The back reference is set before the model is built, so the provider already knows
            // its viewer when GenericDiffViewModel reads from it.
            _contentProvider.ParentViewer = this;
            // The whitespace and comment flags are only stored here and reported back through
            // IgnoreWhitespace and IgnoreComments; they are not passed to the model.
            _ignoreWhitespace = bIgnoreWhitespace;
            _ignoreComments = bIgnoreComments;
            _stLeftLabel = stLeftLabel;
            _stRightLabel = stRightLabel;

            // A new model replaces any previous one, but it is not bound to _diffView here;
            // ExpandNodesAndSelectFirst does that.
            _model = new GenericDiffViewModel(_contentProvider);
            // Read-only mode depends only on the provider's type; when it is set, CanAcceptBlock
            // and CanAcceptSingle both return false.
            _readOnly = contentProvider is IDiffGenericReadOnlyContentProvider;
        }

        #region IDiffGenericViewer

        public IEnumerable<IDiffGenericNodePair> SelectedNodes
        {
            get
            {
                // Each selected view node is mapped back to its model node and wrapped in a pair;
                // the cast requires every model node in the tree to be a GenericDiffViewNode.
                return Fun.Map(ttvNode =>
                {
                    return new DiffGenericNodePair((GenericDiffViewNode)_diffView.GetModelNode(ttvNode));
                }, _diffView.SelectedNodes);
            }
        }

        public IDiffGenericNodePair GetParentNode(IDiffGenericNode child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }

            // A diff node the model does not know raises ArgumentException rather than returning
            // null.
            GenericDiffViewNode childModel = _model.GetNode(child);
            if (childModel == null)
            {
                throw new ArgumentException("Parent of unknown node requested", "child");
            }

            // A model node without a Parent yields null instead of a pair.
            if (childModel.Parent == null)
            {
                return null;
            }
            return new DiffGenericNodePair((GenericDiffViewNode)childModel.Parent);
        }

        public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }

            // The left side is preferred and the right side is used only when the left is null. A
            // pair with neither side throws.
            if (child.Left != null)
            {
                return GetParentNode(child.Left);
            }
            if (child.Right != null)
            {
                return GetParentNode(child.Right);
            }
            throw new ArgumentException("No node assigned to pair", "child");
        }

        public IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute)
        {
            return _model.FindNodes(stAttribute);
        }

        public IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // GetRelatedNode applies the same left-first lookup and throws for an empty pair; a
            // node unknown to the model comes back null and is turned into ArgumentException here.
            GenericDiffViewNode parentModel = GetRelatedNode(parent);
            if (parentModel == null)
            {
                throw new ArgumentException("Children of unknown parent requested", "parent");
            }
            return Fun.Map(child =>
            {
                return new DiffGenericNodePair(child);
            }, parentModel.ChildNodes);
        }

        public void UpdateContents(bool bOpposeChanges)
        {
            try
            {
                // If refreshing fails, the model's root nodes are cleared so the view does not
                // keep stale nodes. Only the message text is reported, and the exception is not
                // rethrown.
                _model.UpdateContents();
            }
            catch (Exception ex)
            {
                _model.ClearRootNodes();
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        public void Finish(bool bCommit)
        {
            // The provider is finished first. Only on commit, and only for providers that also
            // implement IDiffGenericContentProvider2, are its tracked modifications reset
            // afterwards.
            _contentProvider.Finish(bCommit);
            if (bCommit)
            {
                IDiffGenericContentProvider2 cp2 = _contentProvider as IDiffGenericContentProvider2;
                if (cp2 != null)
                {
                    cp2.ResetModifications();
                }
            }
        }

        public Control EmbeddedControl
        {
            get { return this; }
        }

        public Control[] Panes
        {
            // A new empty array is returned on each call; this viewer has no extra panes.
            get { return new Control[] { }; }
        }

        public bool IgnoreWhitespace
        {
            get { return _ignoreWhitespace; }
        }

        public bool IgnoreComments
        {
            get { return _ignoreComments; }
        }

        public bool CanNextDiff
        {
            get
            {
                // With zero or several nodes selected, SingleSelectedNode is null and navigation
                // is reported as unavailable.
                GenericDiffViewNode node = SingleSelectedNode;
                return node != null && _model.GetNextDiff(node) != null;
            }
        }

        public void NextDiff()
        {
            // The setter ignores null, so when the model finds no further difference the current
            // selection stays as it is.
            SingleSelectedNode = _model.GetNextDiff(SingleSelectedNode);
        }

        public bool CanPreviousDiff
        {
            get
            {
                GenericDiffViewNode node = SingleSelectedNode;
                return node != null && _model.GetPreviousDiff(node) != null;
            }
        }

        public void PreviousDiff()
        {
            // Mirrors NextDiff; a null result from the model leaves the selection untouched.
            SingleSelectedNode = _model.GetPreviousDiff(SingleSelectedNode);
        }

        public bool CanAcceptBlock
        {
            get
            {
                // The checks run in order: read-only, exactly one selected node, node not
                // identical, provider supports block accept, and finally the provider's own
                // verdict.
                if (ReadOnly)
                {
                    return false;
                }

                GenericDiffViewNode node = SingleSelectedNode;
                if (node == null)
                {
                    return false;
                }
                if (node.DiffState == DiffState.Identical)
                {
                    return false;
                }

                // The effective provider is the node's own provider when it has one, otherwise the
                // viewer-wide content provider.
                IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
                Debug.Assert(effectiveProvider != null, "effectiveProvider != null");
                IDiffGenericContentProviderBlockAccept blockAcceptProvider = effectiveProvider as IDiffGenericContentProviderBlockAccept;

                if (blockAcceptProvider == null)
                {
                    return false;
                }

                return blockAcceptProvider.CanAcceptBlock(new DiffGenericNodePair(node));
            }
        }

        public void AcceptBlock()
        {
            GenericDiffViewNode node = SingleSelectedNode;
            Debug.Assert(node != null, "node != null");
            IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
            Debug.Assert(effectiveProvider != null, "effectiveProvider != null");
            IDiffGenericContentProviderBlockAccept blockAcceptProvider = effectiveProvider as IDiffGenericContentProviderBlockAccept;
            Debug.Assert(blockAcceptProvider != null, "blockAcceptProvider != null");
            
            // The flag is true when the selected node is not yet content-accepted. It is computed
            // once, before the provider call, and then applied to every node the provider reports.
            bool bOpposeChanges = !Common.IsContentAccepted(node.AcceptState);
            try
            {
                // Redrawing is suspended for the whole batch, and EndUpdate sits in finally so the
                // view resumes even when the provider throws.
                _diffView.BeginUpdate();

                // Update states of the nodes that have been modified from the library
                foreach (var nodePair in blockAcceptProvider.AcceptBlock(new DiffGenericNodePair(node)))
                {
                    // Each reported entry is keyed by a node pair whose left side is preferred for
                    // the model lookup; its bool value decides whether the new state is also
                    // pushed down to all descendants.
                    IDiffGenericNode diffNode = nodePair.Key.Left != null
                        ? nodePair.Key.Left : nodePair.Key.Right;
                    Debug.Assert(diffNode != null, "diffNode != null");
                    GenericDiffViewNode modelNode = _model.GetNode(diffNode);

                    SetNodeAcceptState(modelNode,
                        Common.SetContentAccepted(modelNode.AcceptState, bOpposeChanges),
                        nodePair.Value);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and swallowed. Nodes updated before the failure
                // keep their new state.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                _diffView.EndUpdate();
            }
        }

        public bool CanAcceptSingle
        {
            get
            {
                if (ReadOnly)
                {
                    return false;
                }

                GenericDiffViewNode node = SingleSelectedNode;
                if (node == null)
                {
                    return false;
                }
                if (node.DiffState == DiffState.Identical)
                {
                    return false;
                }
                // When a block accept is possible the single accept is not offered, so at most one
                // of the two commands is enabled for a node.
                if (CanAcceptBlock)
                {
                    return false;
                }

                IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
                Debug.Assert(effectiveProvider != null, "effectiveProvider != null");
                // Unlike the block path, any provider can be asked here, because CanAcceptSingle
                // is part of the base provider interface.
                return effectiveProvider.CanAcceptSingle(new DiffGenericNodePair(node));
            }
        }

        public void AcceptSingle()
        {
            GenericDiffViewNode node = SingleSelectedNode;
            Debug.Assert(node != null, "node != null");
            IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
            Debug.Assert(effectiveProvider != null, "effectiveProvider != null");

            try
            {
                // Only the selected node is updated. The provider's bool result decides whether
                // its children receive the same state too.
                bool bSucceeded = effectiveProvider.AcceptSingle(new DiffGenericNodePair(node));
                // This flag is read after the provider call, from the node's state as it was
                // before SetNodeAcceptState changes it.
                bool bOpposeChanges = !Common.IsContentAccepted(node.AcceptState);
                SetNodeAcceptState(node,
                    Common.SetContentAccepted(node.AcceptState, bOpposeChanges),
                    bSucceeded);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        public bool CanAcceptProperties
        {
            // Property acceptance, opposing changes and the three ignore options are constant
            // capabilities of this viewer; each reports false, and AcceptProperties does nothing.
            get { return false; }
        }

        public void AcceptProperties()
        {
            return;
        }

        public bool CanOpposeChanges
        {
            get { return false; }
        }

        public string LeftLabel
        {
            get { return _stLeftLabel; }
        }

        public string RightLabel
        {
            get { return _stRightLabel; }
        }

        public bool CanHandleIgnoreWhitespace
        {
            get { return false; }
        }

        public bool CanHandleIgnoreComments
        {
            get { return false; }
        }

        public bool CanHandleIgnoreProperties
        {
            get { return false; }
        }

        public int AdditionsCount
        {
            // The three counts come straight from the model, which computes them from its nodes.
            get { return _model.AdditionsCount; }
        }

        public int DeletionsCount
        {
            get { return _model.DeletionsCount; }
        }

        public int ChangesCount
        {
            get { return _model.ChangesCount; }
        }

        public bool IsDirty()
        {
            // Dirtiness is tracked by the provider, not by the viewer.
            return _contentProvider.IsDirty();
        }

        #endregion

        private string _stLeftLabel;
        private string _stRightLabel;
        /// <summary>
        /// Null until Initialize runs; OnLoad and CheckModelForNodeExpand test for that before
        /// touching it.
        /// </summary>
        private GenericDiffViewModel _model;
        private IDiffGenericContentProvider _contentProvider;
        private bool _ignoreWhitespace;
        private bool _ignoreComments;
        /// <summary>
        /// Fixed at Initialize from the provider's type and exposed through ReadOnly.
        /// </summary>
        private bool _readOnly;

        #region UserControl Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Setup needs both root nodes in the model and a created handle. If either is missing,
            // CheckModelForNodeExpand is hooked to Application.Idle and retries on each idle tick.
            if (_model != null && _model.Sentinel.HasChildren && IsHandleCreated)
            {
                ExpandNodesAndSelectFirst();
            }
            else
            {
                Application.Idle += CheckModelForNodeExpand;
            }
        }

        #endregion

        #region Resolution Support

        // The decision on how to accept library content is delegated to the content providers.
        // But in case they don't implement the interface for providing actual accept states
        // we can do it ourself. For this all node pairs and the library they came from need
        // to be known. This is kept private for the resolution control methods...

        private IDiffGenericContentProviderBase GetEffectiveProvider(GenericDiffViewNode node)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(node.LeftNode != null || node.RightNode != null,
                "node.LeftNode != null || node.RightNode != null");
            // The pair doesn't matter. Every pair represents (manages) one component and
            // all components coming from the same library shall have been loaded with the
            // same level of details.
            IDiffGenericNode firstNode = node.LeftNode != null ? node.LeftNode : node.RightNode;
            Debug.Assert(firstNode != null, "firstNode != null");
            IDiffGenericNodeWithProvider firstNodeWithProvider = firstNode as IDiffGenericNodeWithProvider;
            if (firstNodeWithProvider == null)
            {
                // all nodes come from the same provider
                return _contentProvider;
            }
            return firstNodeWithProvider.Provider;
        }

        /// <summary>
        /// Sets the state on the node and, when recursive, on all descendants depth-first. A change
        /// event is raised for every visited node, with children's events before their parent's.
        /// For example, a node with two leaf children yields three events, leaves first.
        /// </summary>
        private void SetNodeAcceptState(GenericDiffViewNode node, AcceptState state, bool recursive)
        {
            Debug.Assert(node != null, "node != null");
            node.AcceptState = state;
            if (recursive)
            {
                for (int i = 0; i < node.ChildCount; ++i)
                {
                    SetNodeAcceptState((GenericDiffViewNode)node.GetChild(i), state, recursive);
                }
            }

            // invoke the event anyway, we may have changed nodes not known to the providers
            _model.RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.IndexInParent, node));
        }

        #endregion

        #region Change Tree Handler

        /// <summary>
        /// Runs on every idle tick until setup succeeds. Unhooking afterwards keeps later ticks
        /// from re-expanding and reselecting. Unhooking once disposed stops the static Idle event
        /// from keeping a dead control referenced.
        /// </summary>
        private void CheckModelForNodeExpand(Object sender, EventArgs e)
        {
            if (_model != null && _model.Sentinel.HasChildren && IsHandleCreated)
            {
                ExpandNodesAndSelectFirst();
                Application.Idle -= CheckModelForNodeExpand;
            }
            else if (IsDisposed)
            {
                Application.Idle -= CheckModelForNodeExpand;
            }
        }

        private void ExpandNodesAndSelectFirst()
        {
            Debug.Assert(_model != null);
            // Binding the model to the tree view happens here, so nothing is displayed before the
            // first successful setup.
            _diffView.Model = _model;

            // Each root subtree is expanded only along paths that contain changes.
            for (int i = 0; i < _model.Sentinel.ChildCount; ++i)
            {
                GenericDiffViewNode dataNode = (GenericDiffViewNode)_model.Sentinel.GetChild(i);
                ExpandIfModifiedRecursively(dataNode);
            }

            // Both callers reach this point only when the sentinel has children, so child 0
            // exists. Its view node may still be null, in which case nothing is selected.
            TreeTableViewNode rootNode = _diffView.GetViewNode(_model.Sentinel.GetChild(0));
            if (rootNode != null)
            {
                // select root node and try to moving to next diff
                rootNode.Selected = true;
                // If the root itself differs, it is selected through the setter, which also
                // focuses it and scrolls it into view. Otherwise the selection jumps to the first
                // difference after it, if there is one.
                if (IsDifferent(rootNode))
                {
                    SingleSelectedNode = (GenericDiffViewNode)_diffView.GetModelNode(rootNode);
                }
                else if (CanNextDiff)
                {
                    NextDiff();
                }
            }

            // Column widths are recomputed once the model is bound; AdjustColumnWidths returns
            // early while the view has no columns.
            AdjustColumnWidths();
        }

        private bool IsDifferent(TreeTableViewNode node)
        {
            Debug.Assert(node != null, "node != null");
            // A node counts as different whenever Common.IsEqual rejects its diff state.
            return !Common.IsEqual(((GenericDiffViewNode)_diffView.GetModelNode(node)).DiffState);
        }

        /// <summary>
        /// Works post-order: children are checked first, and |= does not short-circuit, so every
        /// child is visited. A parent therefore expands when any descendant changed, even if it is
        /// unchanged itself. For example, an unchanged root with one changed grandchild expands the
        /// grandchild, its parent and the root.
        /// </summary>
        private bool ExpandIfModifiedRecursively(GenericDiffViewNode dataNode)
        {
            bool bExpand = false;
            foreach (GenericDiffViewNode child in dataNode.ChildNodes)
            {
                bExpand |= ExpandIfModifiedRecursively(child);
            }
            bExpand |= Common.IsAnythingChanged(dataNode.DiffState);
            if (bExpand)
            {
                _diffView.GetViewNode(dataNode).Expand();
            }
            return bExpand;
        }

        private void AdjustColumnWidths()
        {
            // OnSizeChanged can call this before the handle or the columns exist, so both are
            // checked first.
            if (!IsHandleCreated || _diffView.Columns.Count == 0)
            {
                return;
            }

            if (_model.SingleColumnDisplay)
            {
                // Trace.Assert also fires in release builds if the column count does not match the
                // display mode.
                Trace.Assert(_diffView.Columns.Count == 1, "ColumnCount");
                ColumnHeader column = _diffView.Columns[0];
                // The single column fills the width minus the vertical scroll bar and two 3D
                // borders. For example, width 400, scroll bar 17 and border 2 gives 400 - 17 - 4 =
                // 379.
                int iWidth = _diffView.Width - SystemInformation.VerticalScrollBarWidth -
                    2 * SystemInformation.Border3DSize.Width;
                column.Width = iWidth;
            }
            else
            {
                Trace.Assert(_diffView.Columns.Count == 2, "ColumnCount");
                // Integer division gives the first column half the width. For example, width 401
                // gives 200 for the first column and 200 - 17 - 4 = 179 for the second with a
                // 17-pixel scroll bar and 2-pixel borders.
                int iColWidth = _diffView.Width / 2;
                _diffView.Columns[0].Width = iColWidth;
                ColumnHeader column = _diffView.Columns[1];
                int iWidth = iColWidth - SystemInformation.VerticalScrollBarWidth -
                    2 * SystemInformation.Border3DSize.Width;
                column.Width = iWidth;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the columns matched to the control's width after every resize.
            AdjustColumnWidths();
        }

        private GenericDiffViewNode SingleSelectedNode
        {
            get
            {
                // Returns null unless exactly one node is selected. The as-cast also yields null
                // for a model node of another type.
                if (_diffView.SelectedNodes.Count == 1)
                {
                    return _diffView.GetModelNode(_diffView.SelectedNodes[0]) as GenericDiffViewNode;
                }
                return null;
            }
            set
            {
                // A null value, or a model node with no view node, is ignored. Otherwise the whole
                // selection is replaced by this node, which is focused and scrolled into view.
                TreeTableViewNode node = value != null ? _diffView.GetViewNode(value) : null;
                if (node != null)
                {
                    _diffView.DeselectAll();
                    node.Selected = true;
                    node.Focus();
                    node.EnsureVisible();
                }
            }
        }

        private GenericDiffViewNode GetRelatedNode(IDiffGenericNodePair nodePair)
        {
            Debug.Assert(nodePair != null, "nodePair != null");
            // The left side is preferred. A model lookup miss returns null, while a pair with
            // neither side throws.
            if (nodePair.Left != null)
            {
                return _model.GetNode(nodePair.Left);
            }
            if (nodePair.Right != null)
            {
                return _model.GetNode(nodePair.Right);
            }
            throw new ArgumentException("No node assigned to pair", "nodePair");
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The tree view is cleared before the base class handles the destroyed handle.
            _diffView.Clear();
            base.OnHandleDestroyed(e);
        }

        public void SetAllAcceptStates(AcceptState state)
        {
            // All root nodes are walked inside one update batch. The first exception stops the
            // rest of the walk and is shown as a message, while nodes already changed keep their
            // state.
            try
            {
                _diffView.BeginUpdate();

                foreach (GenericDiffViewNode node in _model.RootNodes)
                {
                    SetAllAcceptStatesRecursively(node, state);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                _diffView.EndUpdate();
            }
        }

        private void SetAllAcceptStatesRecursively(GenericDiffViewNode node, AcceptState desiredState)
        {
            // Identical nodes are skipped, but their children are still visited below.
            if (node.DiffState != DiffState.Identical)
            {
                bool isAccepted = Common.IsContentAccepted(node.AcceptState);
                // Here the flag comes from the desired state rather than from negating the node's
                // state, and work is done only when the node's accepted flag differs from it.
                bool bOpposeChanges = Common.IsContentAccepted(desiredState);
                if (isAccepted != bOpposeChanges)
                {
                    IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
                    Debug.Assert(effectiveProvider != null, "effectiveProvider != null");
                    DiffGenericNodePair nodePair = new DiffGenericNodePair(node);
                    IDiffGenericContentProviderBlockAccept blockAcceptProvider =
                        effectiveProvider as IDiffGenericContentProviderBlockAccept;
                    // Block accept is tried first and single accept only as a fallback, matching
                    // the precedence CanAcceptSingle gives the two commands.
                    if (blockAcceptProvider != null &&
                        blockAcceptProvider.CanAcceptBlock(nodePair))
                    {
                        // Update states of the nodes that have been modified from the library
                        foreach (var nodePairTemp in blockAcceptProvider.AcceptBlock(nodePair))
                        {
                            IDiffGenericNode diffNode = nodePairTemp.Key.Left != null
                                ? nodePairTemp.Key.Left : nodePairTemp.Key.Right;
                            Debug.Assert(diffNode != null, "diffNode != null");
                            GenericDiffViewNode modelNode = _model.GetNode(diffNode);

                            SetNodeAcceptState(modelNode,
                                Common.SetContentAccepted(modelNode.AcceptState, bOpposeChanges),
                                nodePairTemp.Value);
                        }
                    }
                    else if (effectiveProvider.CanAcceptSingle(nodePair))
                    {
                        bool bSucceeded = effectiveProvider.AcceptSingle(nodePair);
                        SetNodeAcceptState(node,
                            Common.SetContentAccepted(node.AcceptState, bOpposeChanges),
                            bSucceeded);
                    }
                    // if no method is applicable, the provider doesn't allow this change
                }
            }
            // Children are visited even after a block accept. Each is checked against its current
            // state, so nodes the block accept already switched are passed over once their
            // accepted flag matches.
            foreach (GenericDiffViewNode child in node.ChildNodes)
            {
                SetAllAcceptStatesRecursively(child, desiredState);
            }
        }

        public void SetBlockAcceptState(AcceptState state)
        {
            GenericDiffViewNode node = SingleSelectedNode;
            Debug.Assert(node != null, "node != null");
            bool isAccepted = Common.IsContentAccepted(node.AcceptState);
            bool bOpposeChanges = Common.IsContentAccepted(state);
            // Nothing happens when the node's accepted flag already matches the requested state.
            if (isAccepted == bOpposeChanges)
            {
                return;
            }
            IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
            Debug.Assert(effectiveProvider != null, "effectiveProvider != null");
            IDiffGenericContentProviderBlockAccept blockAcceptProvider =
                effectiveProvider as IDiffGenericContentProviderBlockAccept;
            // The caller must only use this when the selected node's provider supports block
            // accept.
            Debug.Assert(blockAcceptProvider != null, "blockAcceptProvider != null");

            try
            {
                _diffView.BeginUpdate();

                // Update states of the nodes that have been modified from the library
                foreach (var nodePair in blockAcceptProvider.AcceptBlock(new DiffGenericNodePair(node)))
                {
                    IDiffGenericNode diffNode = nodePair.Key.Left != null
                        ? nodePair.Key.Left : nodePair.Key.Right;
                    Debug.Assert(diffNode != null, "diffNode != null");
                    GenericDiffViewNode modelNode = _model.GetNode(diffNode);

                    // Same update loop as AcceptBlock, except the flag comes from the requested
                    // state.
                    SetNodeAcceptState(modelNode,
                        Common.SetContentAccepted(modelNode.AcceptState, bOpposeChanges),
                        nodePair.Value);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                _diffView.EndUpdate();
            }
        }

        public void SetSingleAcceptState(AcceptState state)
        {
            GenericDiffViewNode node = SingleSelectedNode;
            Debug.Assert(node != null, "node != null");
            bool isAccepted = Common.IsContentAccepted(node.AcceptState);
            bool bOpposeChanges = Common.IsContentAccepted(state);
            // An early return on a matching state avoids calling the provider for a node that is
            // already in place.
            if (isAccepted == bOpposeChanges)
            {
                return;
            }
            IDiffGenericContentProviderBase effectiveProvider = GetEffectiveProvider(node);
            Debug.Assert(effectiveProvider != null, "effectiveProvider != null");

            try
            {
                // Unlike AcceptSingle, no CanAcceptSingle check precedes this call.
                bool bSucceeded = effectiveProvider.AcceptSingle(new DiffGenericNodePair(node));
                SetNodeAcceptState(node,
                    Common.SetContentAccepted(node.AcceptState, bOpposeChanges),
                    bSucceeded);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        public DiffDisplayMode CurrentDisplayMode
        {
            // A single-column model is reported as TwoColumn and any other as ThreeColumn,
            // matching the mapping SetDisplayMode applies.
            get { return _model.SingleColumnDisplay ? DiffDisplayMode.TwoColumn : DiffDisplayMode.ThreeColumn; }
        }

        public DiffDisplayMode SupportedDisplayModes
        {
            get { return DiffDisplayMode.ThreeColumn | DiffDisplayMode.TwoColumn; }
        }

        public void SetDisplayMode(DiffDisplayMode mode)
        {
            _diffView.BeginUpdate();
            try
            {
                // Flags are tested in the order TwoColumn, ThreeColumn, Raw, so TwoColumn wins
                // when several are set. For example, ThreeColumn | TwoColumn selects single-column
                // display, and Raw alone is treated like ThreeColumn. With none set,
                // InvalidOperationException is thrown, and the finally block still ends the
                // update.
                if (mode.HasFlag(DiffDisplayMode.TwoColumn))
                {
                    _model.SingleColumnDisplay = true;
                }
                else if (mode.HasFlag(DiffDisplayMode.ThreeColumn))
                {
                    _model.SingleColumnDisplay = false;
                }
                else if (mode.HasFlag(DiffDisplayMode.Raw))
                {
                    _model.SingleColumnDisplay = false;
                }
                else
                {
                    throw new InvalidOperationException();
                }

                AdjustColumnWidths();
            }
            finally
            {
                _diffView.EndUpdate();
            }
        }

        public AcceptState? CurrentAcceptState
        {
            get
            {
                GenericDiffViewNode node = SingleSelectedNode;
                // Null when zero or several nodes are selected.
                return node != null ? node.AcceptState : (AcceptState?)null;
            }
        }

        public DiffState? CurrentDiffState
        {
            get
            {
                GenericDiffViewNode node = SingleSelectedNode;
                return node != null ? node.DiffState : (DiffState?)null;
            }
        }

        /// <summary>
        /// By default the count covers the Addition, Change, Deletion, Moved and UnequalAttributes
        /// states; the model computes the result.
        /// </summary>
        public int? GetAcceptionCount(DiffState state = DiffState.Addition | DiffState.Change |
            DiffState.Deletion | DiffState.Moved | DiffState.UnequalAttributes)
        {
            return _model.GetAcceptionCount(state);
        }

        public bool IsEverythingAccepted()
        {
            return _model.IsEverythingAccepted();
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        #endregion // Change Tree Handler
    }
}
