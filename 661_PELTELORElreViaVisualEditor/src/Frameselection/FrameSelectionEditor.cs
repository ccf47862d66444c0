/*
 * Lets the user build an ordered list of visualizations: candidates are picked in the left-side
 * AvailableVisusControl and copied into the right-side tree table, whose rows come from a
 * SelectedVisusModel. As the control's host, the form supplies navigators filtered by
 * FilterCallback, which hides dialogs and any visualization that would cause recursion with the
 * edited object. Every insert, delete and selection change goes through UpdateControlStates, and
 * each insert, delete or move re-highlights the first row. Moves act on blocks of consecutive
 * selected rows. The dialog state extension stores the splitter ratio and the select-by-name flag
 * as strings.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using System.Globalization;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    /// <summary>
    /// This form presents a UI for selecting multiple visualisations to switch between at online time.
    /// </summary>
    public partial class FrameSelectionEditor : Form, IDialogStateExtension, IVisuSelectionHost
    {
        /// <summary>
        /// Stub of the edited object; its project handle, object guid and parent guid feed the
        /// navigator, the precompile context and the selection model.
        /// </summary>
        private readonly IMetaObjectStub _visualization;
        /// <summary>
        /// Built for the edited object; FilterCallback asks it whether a candidate would cause
        /// recursion.
        /// </summary>
        private readonly RecursionCache _recursionCache;
        /// <summary>
        /// Caching search helper shared by the recursion cache and the selection model.
        /// </summary>
        private readonly IVisualObjectSearchAlgorithms3 _searchAlgos =
            APEnvironment.CreateCachingVisualizationAlgorithmHelper();
        /// <summary>
        /// Backs _ttvSelection; the sentinel's children, in row order, are the chosen
        /// visualizations. Only created when currentlyReferenced is non-null.
        /// </summary>
        private readonly SelectedVisusModel _selectionModel;
        /// <summary>
        /// When true the list holds one entry: insert is disabled and AddNodeToSelection returns
        /// early once any row exists.
        /// </summary>
        private readonly bool _bReference;

        public FrameSelectionEditor()
        {
            InitializeComponent();
            toolStrip1.Renderer = new ProfessionalToolStripRenderer();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent has created _ttvSelection
        /// and _available before they are used here.
        /// </summary>
        public FrameSelectionEditor(
            int projectHandle,
            Guid objectGuid,
            IEnumerable<IVisualFrameReference> currentlyReferenced,
            bool bReference) : this()
        {
            _bReference = bReference;
            _visualization = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            _recursionCache = new RecursionCache(projectHandle, objectGuid, _searchAlgos);

            if (null != currentlyReferenced)
            {
                _selectionModel = new SelectedVisusModel(
                    _visualization.ProjectHandle,
                    _visualization.ParentObjectGuid,
                    currentlyReferenced,
                    _searchAlgos);
                // Attaching the model makes the tree table show the initially referenced
                // visualizations.
                _ttvSelection.Model = _selectionModel;
            }

            // Hands this form, as IVisuSelectionHost, to the left-side control; CreateNavigator,
            // ProjectHandle, ObjectGuid and Precom are the host members it can reach.
            _available.SetContext(this);
        }

        /// <summary>
        /// For the primary project the context comes from the parent object guid; otherwise the
        /// library context whose LibraryPath equals the project's Id is returned, or null when none
        /// matches.
        /// </summary>
        private IPreCompileContext DerivePrecompileContext()
        {
            Debug.Assert(
                APEnvironment.Engine.Projects.PrimaryProject != null,
                "APEnvironment.Engine.Projects.PrimaryProject != null");

            if (_visualization.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                return APEnvironment.LanguageModelMgr
                    .GetPrecompileContext(_visualization.ParentObjectGuid);
            }
            else
            {
                var pro = APEnvironment.Engine.Projects.GetProjectByHandle(_visualization.ProjectHandle);
                Debug.Assert(null != pro, "pro != null");
                foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.LibraryContexts)
                {
                    if (pro.Id == context.LibraryPath)
                        return context;
                }
                return null;
            }
        }

        /// <summary>
        /// Converts each selected row, in row order, into a frame reference; the result is an
        /// array, so later edits to the list do not change it.
        /// </summary>
        public IEnumerable<IVisualFrameReference> SelectedVisualizations
        {
            get
            {
                // A node with parameter info already carries its frame reference; a node with an
                // initial assignment builds one from its path plus that assignment; any other node
                // builds one from its path alone.
                return Fun.ToArr(Fun.Map<FrameSelVisuNodeBase, IVisualFrameReference>(node => {
                    var stub = node as FrameSelVisuNodeMetaObjectStubWithParamterInfo;
                    var assign = node as FrameSelVisuNodeMetaObjectStubWithInitialAssign;

                    if (stub != null)
                        return stub.FrameReference;
                    else if (assign != null)
                        return Utilities.GetFrameReferenceObject(node.Path, assign);
                    else
                        return Utilities.GetFrameReferenceObject(node.Path);
                }, SelectedVisualizationNodes));
            }
        }

        /// <summary>
        /// Walks the sentinel's children by index; lazy, so it reads the model at enumeration time.
        /// </summary>
        private IEnumerable<FrameSelVisuNodeBase> SelectedVisualizationNodes
        {
            get
            {
                for (int i = 0; i < _selectionModel.Sentinel.ChildCount; i++)
                    yield return (FrameSelVisuNodeBase)_selectionModel.Sentinel.GetChild(i);
            }
        }

        /// <summary>
        /// Nodes that are not visu nodes always pass; visu nodes are rejected when they are dialogs
        /// or when the recursion cache reports they would cause recursion.
        /// </summary>
        private bool FilterCallback(IVisuNavigator navigator, IVisuNavigatorNode node)
        {
            Debug.Assert(_recursionCache != null, "_recursionCache != null");
            Debug.Assert(node != null, "node != null");
            IVisuNavigatorVisuNode navigatorVisuNode = node as IVisuNavigatorVisuNode;
            if (navigatorVisuNode == null)
                return true;

            IMetaObject metaObject = APEnvironment.ObjectMgr
                .GetObjectToRead(navigatorVisuNode.ProjectHandle, navigatorVisuNode.ObjectGuid);
            Debug.Assert(
                metaObject.Object is IVisualObject,
                "metaObject.Object is IVisualObject");
            IVisualObject visuObject = (IVisualObject)metaObject.Object;

            var res = new VisuOrDialogInfo(metaObject);
            // Dialogs are rejected before the recursion check is reached.
            if (res.IsDialog) return false;
            return
                (navigatorVisuNode == null) ||
                !_recursionCache.WouldCauseRecursion(navigatorVisuNode);
        }

        /// <summary>
        /// Sets the initial highlight and button states, then focuses the active filter's filter
        /// control through the engine's primary-thread invoke.
        /// </summary>
        private void FrameSelectionEditor_Load(object sender, EventArgs e)
        {
            HighlightFirstSelectedVisu();
            UpdateControlStates();
            APEnvironment.Engine.InvokeInPrimaryThread(
                new VoidDelegate(delegate() {
                    _available.ActiveFilterControl.FilterControl.Focus();
                }),
                null,
                true);
        }

        /// <summary>
        /// Insert needs a left-side selection, delete a right-side one, and reference mode blocks
        /// insert once a row exists. Move buttons are on when any selected block can move; e.g.
        /// rows 0 to 3 with 0 and 1 selected form one block that can move down but not up.
        /// </summary>
        private void UpdateControlStates()
        {
            _insertSelection.Enabled = !Fun.IsEmpty(SelectedAvailableVisuNodes);
            _deleteSelection.Enabled = !Fun.IsEmpty(SelectedSelectionNodes);
            if (_bReference && _ttvSelection.Nodes.Count > 0) // Do not insert reference on visu with existing reference on server.
                _insertSelection.Enabled = false;
            // can move down or up?
            bool bCanMoveDown = false;
            bool bCanMoveUp = false;
            foreach (SelectedVisusBlock block in SelectedSelectionBlocks)
            {
                if (block.CanMoveDown)
                    bCanMoveDown = true;
                if (block.CanMoveUp)
                    bCanMoveUp = true;
            }
            _moveDown.Enabled = bCanMoveDown;
            _moveUp.Enabled = bCanMoveUp;
            // can only OK the selection when it contains only valid visualizations.
            _ok.Enabled = SelectionContainsOnlyValidVisus();
        }

        /// <summary>
        /// An empty list counts as valid, so OK stays enabled when nothing is chosen.
        /// </summary>
        private bool SelectionContainsOnlyValidVisus()
        {
            foreach (FrameSelVisuNodeBase node in SelectedVisualizationNodes)
            {
                if (node is FrameSelVisuNodeNotAvailable)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sets HighLight only on row 0 and clears it on the other stub rows; rows of other node
        /// types are not touched.
        /// </summary>
        private void HighlightFirstSelectedVisu()
        {
            try
            {
                _ttvSelection.BeginUpdate();
                for (int i = 0; i < _selectionModel.Sentinel.ChildCount; i++)
                {
                    FrameSelVisuNodeMetaObjectStub node =
                        _selectionModel.Sentinel.GetChild(i) as FrameSelVisuNodeMetaObjectStub;
                    if (null != node)
                        node.HighLight = i == 0;
                }
            }
            finally
            {
                _ttvSelection.EndUpdate();
            }
        }
        
        /// <summary>
        /// Appends at the end, since the current row count is the insert index.
        /// </summary>
        private void AddNodeToSelection(FrameSelVisuNodeMetaObjectStub node)
        {
            Debug.Assert(node != null, "node != null");
            try
            {
                _ttvSelection.BeginUpdate();
                _selectionModel.InsertNode(node, _ttvSelection.Nodes.Count);
                HighlightFirstSelectedVisu();
            }
            finally
            {
                _ttvSelection.EndUpdate();
            }
        }

        /// <summary>
        /// Picks the node type from AssignInfo: with it an initial-assign node, without it a plain
        /// stub.
        /// </summary>
        private void AddNodeToSelection(NodeInfo nodeInfo)
        {
            if (_bReference && _ttvSelection.Nodes.Count != 0) // Already containing a reference?
                return;
            
            if (nodeInfo.AssignInfo != null)
                AddNodeToSelection(new FrameSelVisuNodeMetaObjectStubWithInitialAssign(
                    nodeInfo.ProjectHandle,
                    nodeInfo.ObjectGuid,
                    nodeInfo.Namespace,
                    nodeInfo.AssignInfo,
                    this._selectionModel));
                
            else
                AddNodeToSelection(new FrameSelVisuNodeMetaObjectStub(
                    nodeInfo.ProjectHandle,
                    nodeInfo.ObjectGuid,
                    nodeInfo.Namespace,
                    this._selectionModel));

            UpdateControlStates();
        }

        /// <summary>
        /// Inserts each left-side selected node in order; in reference mode only the first is
        /// added, as later calls see a non-empty list.
        /// </summary>
        private void _insertSelection_Click(object sender, EventArgs e)
        {
            try
            {
                _ttvSelection.BeginUpdate();
                foreach (NodeInfo nodeInfo in this.SelectedAvailableVisuNodes)
                    AddNodeToSelection(nodeInfo);
            }
            finally
            {
                _ttvSelection.EndUpdate();
            }
        }

        /// <summary>
        /// Removes from the highest index down so earlier removals do not shift pending ones. With
        /// rows 1 and 3 selected, 3 goes first, then 1; ascending order would remove 1 and then hit
        /// the row that had been at 4.
        /// </summary>
        private void _deleteSelection_Click(object sender, EventArgs e)
        {
            List<int> indices = new List<int>(SelectedSelectionIndices);
            indices.Sort();
            indices.Reverse();
            try
            {
                _ttvSelection.BeginUpdate();
                foreach (int index in indices)
                    _selectionModel.RemoveNodeAt(index);
                HighlightFirstSelectedVisu();
                UpdateControlStates();
            }
            finally
            {
                _ttvSelection.EndUpdate();
            }
        }

        /// <summary>
        /// The blocks are computed into a list before the loop, so moving rows does not disturb the
        /// enumeration.
        /// </summary>
        private void _moveUp_Click(object sender, EventArgs e)
        {
            try
            {
                _ttvSelection.BeginUpdate();
                foreach (SelectedVisusBlock block in SelectedSelectionBlocks)
                    block.MoveUp();
                HighlightFirstSelectedVisu();
            }
            finally
            {
                _ttvSelection.EndUpdate();
            }
        }

        /// <summary>
        /// Same pattern as _moveUp_Click, with each block handling its own bottom-up order.
        /// </summary>
        private void _moveDown_Click(object sender, EventArgs e)
        {
            try
            {
                _ttvSelection.BeginUpdate();
                foreach (SelectedVisusBlock block in SelectedSelectionBlocks)
                    block.MoveDown();
                HighlightFirstSelectedVisu();
            }
            finally
            {
                _ttvSelection.EndUpdate();
            }
        }

        /// <summary>
        /// Nodes selected in the left side's active filter control.
        /// </summary>
        private IEnumerable<NodeInfo> SelectedAvailableVisuNodes
        {
            get
            {
                return _available.ActiveFilterControl.SelectedNodes;
            }
        }

        /// <summary>
        /// Maps selected view rows to their model nodes, in the view's selection order.
        /// </summary>
        private IEnumerable<FrameSelVisuNodeBase> SelectedSelectionNodes
        {
            get
            {
                foreach (TreeTableViewNode viewNode in _ttvSelection.SelectedNodes)
                    yield return (FrameSelVisuNodeBase)_ttvSelection.GetModelNode(viewNode);
            }
        }

        /// <summary>
        /// Groups the selected nodes into runs of consecutive row indices after sorting by index.
        /// E.g. rows 4, 1, 2 sort to 1, 2, 4 and give blocks [1, 2] and [4]. Built eagerly into a
        /// list.
        /// </summary>
        private IEnumerable<SelectedVisusBlock> SelectedSelectionBlocks
        {
            get
            {
                List<SelectedVisusBlock> result = new List<SelectedVisusBlock>();
                FrameSelVisuNodeBase lastNode = null;
                List<FrameSelVisuNodeBase> selection = new List<FrameSelVisuNodeBase>(this.SelectedSelectionNodes);
                selection.Sort(delegate(FrameSelVisuNodeBase left, FrameSelVisuNodeBase right)
                {
                    // Index difference gives ascending row order.
                    return _ttvSelection.GetViewNode(left).Index - _ttvSelection.GetViewNode(right).Index;
                });
                foreach (FrameSelVisuNodeBase node in selection)
                {
                    // start new block?
                    if (
                        (null == lastNode) ||
                        (_ttvSelection.GetViewNode(node).Index > _ttvSelection.GetViewNode(lastNode).Index + 1))
                        result.Add(new SelectedVisusBlock(_ttvSelection));
                    lastNode = node;
                    result[result.Count - 1].AddNode(node);
                }
                return result;
            }
        }

        /// <summary>
        /// Row indices of the selection, unsorted.
        /// </summary>
        private IEnumerable<int> SelectedSelectionIndices
        {
            get
            {
                foreach (TreeTableViewNode viewNode in _ttvSelection.SelectedNodes)
                    yield return viewNode.Index;
            }
        }

        /// <summary>
        /// Wired to both the left control's and the tree table's selection events.
        /// </summary>
        private void _ttv_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Removes the focused row directly from the model.
        /// </summary>
        private void _ttvSelection_DoubleClick(object sender, EventArgs e)
        {
            if (null != _ttvSelection.FocusedNode)
                _selectionModel.RemoveNodeAt(_ttvSelection.FocusedNode.Index);
        }

        /// <summary>
        /// Adds the left side's focused node; the reference-mode limit is applied inside
        /// AddNodeToSelection.
        /// </summary>
        private void _leftSide_DoubleClick(object sender, EventArgs e)
        {
            NodeInfo nodeInfo = _available.ActiveFilterControl.FocusedNodeInfo;
            if (null != nodeInfo)
                this.AddNodeToSelection(nodeInfo);
        }

        /// <summary>
        /// The splitter is stored as a fraction of the width in invariant culture so it parses the
        /// same in any locale; distance 300 of width 1000 gives "0.3".
        /// </summary>
        public Dictionary<string, string> GetAdditionalSettings()
        {
            return new Dictionary<string, string>
            {
                {
                    "SplitterRatio",
                    ((float)_splitContainer.SplitterDistance / _splitContainer.Width).ToString(
                        CultureInfo.InvariantCulture)
                },
                { "VisuSelectionByVisuName", _available.SelectByVisuName.ToString() },
            };
        }

        /// <summary>
        /// Missing or unparsable keys leave the current values unchanged.
        /// </summary>
        public void SetAdditionalSettings(Dictionary<string, string> settings)
        {
            string str;
            float f;
            if (
                settings.TryGetValue("SplitterRatio", out str) &&
                Single.TryParse(
                    str,
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture, 
                    out f))
            {
                // The ratio is clamped to 0.1..0.9 and applied to the current width; a stored 0.95
                // on an 800-wide container gives 0.9 * 800 = 720.
                _splitContainer.SplitterDistance =
                    (int)(
                        Math.Min(0.9, Math.Max(0.1, f)) *
                        _splitContainer.Width);
            }

            bool b;
            if (
                settings.TryGetValue("VisuSelectionByVisuName", out str) &&
                Boolean.TryParse(str, out b))
            {
                _available.SelectByVisuName = b;
            }
        }

        /// <summary>
        /// Roots the navigator at the edited object with FilterCallback as its filter and keys its
        /// persisted state by the parent guid.
        /// </summary>
        public IVisuNavigator CreateNavigator(bool bInitModel)
        {
            IVisuNavigator navigator = APEnvironment.CreateVisuNavigatorControl();
            navigator.SetContent(_visualization.ProjectHandle, _visualization.ObjectGuid, FilterCallback, bInitModel);
            navigator.PersistenceGuid = _visualization.ParentObjectGuid;
            return navigator;
        }

        public IVisuNavigator CreateNavigator()
        {
            return CreateNavigator(true);
        }

        public int ProjectHandle
        {
            get { return _visualization.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _visualization.ObjectGuid; }
        }

        /// <summary>
        /// Recomputed on every read through DerivePrecompileContext.
        /// </summary>
        public IPreCompileContext Precom
        {
            get { return DerivePrecompileContext(); }
        }

        /// <summary>
        /// A run of consecutive selected rows moved as a unit. CanMoveUp and CanMoveDown are
        /// computed on first query and cached without reset, so a block reflects row positions at
        /// that moment and suits a single move.
        /// </summary>
        class SelectedVisusBlock : IEnumerable<FrameSelVisuNodeBase>
        {
            private TreeTableView _ttvSelection;
            private SelectedVisusModel _model;
            private List<FrameSelVisuNodeBase> _nodes = new List<FrameSelVisuNodeBase>();
            private bool _canMoveDetermined = false;
            private bool _canMoveDown = false;
            private bool _canMoveUp = false;

            /// <summary>
            /// The tree table's model must be a SelectedVisusModel; rows are moved through it.
            /// </summary>
            internal SelectedVisusBlock(TreeTableView ttvSelection)
            {
                Debug.Assert(ttvSelection != null, "ttvSelection != null");
                Debug.Assert(ttvSelection.Model is SelectedVisusModel, "ttvSelection.Model is SelectedVisusModel");
                _ttvSelection = ttvSelection;
                _model = (SelectedVisusModel)ttvSelection.Model;
            }

            /// <summary>
            /// Nodes must arrive in ascending, gap-free row order, as asserted against the last
            /// node.
            /// </summary>
            internal void AddNode(FrameSelVisuNodeBase node)
            {
                Debug.Assert(node != null, "node != null");
                if (_nodes.Count > 0)
                    Debug.Assert(
                        this.NodeIndex(node) == NodeIndex(this.LastNode) + 1,
                        "NodeIndex(node) == NodeIndex(LastNode) + 1");
                _nodes.Add(node);
            }

            internal bool CanMoveDown
            {
                get
                {
                    DetermineMoveDirections();
                    return _canMoveDown;
                }
            }

            internal bool CanMoveUp
            {
                get
                {
                    DetermineMoveDirections();
                    return _canMoveUp;
                }
            }

            /// <summary>
            /// Works top-down, removing each node and reinserting it one row higher; with block
            /// rows 2 and 3, row 2 goes to 1, then row 3 goes to 2, and the old row 1 ends up at 3.
            /// Selection is cleared before removal and restored after insert so the node stays
            /// selected.
            /// </summary>
            internal void MoveUp()
            {
                if (!CanMoveUp) return;
                foreach (FrameSelVisuNodeBase node in _nodes)
                {
                    int index = NodeIndex(node);
                    Debug.Assert(index > 0, "index > 0");
                    SetSelection(node, false);
                    _model.RemoveNodeAt(index);
                    _model.InsertNode(node, index - 1);
                    SetSelection(node, true);
                }
            }

            /// <summary>
            /// Works bottom-up so each node moves into a slot its neighbour below has not yet
            /// taken; with block rows 2 and 3 of five, row 3 goes to 4 first, then row 2 goes to 3.
            /// </summary>
            internal void MoveDown()
            {
                if (!this.CanMoveDown)
                    return;
                List<FrameSelVisuNodeBase> reverseNodes = new List<FrameSelVisuNodeBase>(_nodes);
                reverseNodes.Reverse();
                foreach (FrameSelVisuNodeBase node in reverseNodes)
                {
                    int index = NodeIndex(node);
                    Debug.Assert(index < _ttvSelection.Nodes.Count - 1, "index < _ttvSelection.Nodes.Count - 1");
                    SetSelection(node, false);
                    _model.RemoveNodeAt(index);
                    _model.InsertNode(node, index + 1);
                    SetSelection(node, true);
                }
            }

            /// <summary>
            /// Resolves the model node to its current view row and sets its Selected flag.
            /// </summary>
            private void SetSelection(FrameSelVisuNodeBase node, Boolean select)
            {
                Debug.Assert(node != null, "node != null");
                var viewNode = _ttvSelection.GetViewNode(node);
                Debug.Assert(viewNode != null, "viewNode != null");
                viewNode.Selected = select;
            }

            /// <summary>
            /// Up is possible when the first node is below row 0, down when the last node is above
            /// the final row; an empty block leaves both false.
            /// </summary>
            private void DetermineMoveDirections()
            {
                if (_canMoveDetermined) return;
                if (_nodes.Count > 0)
                {
                    _canMoveUp = this.NodeIndex(FirstNode) > 0;
                    _canMoveDown = this.NodeIndex(LastNode) < _ttvSelection.Nodes.Count - 1;
                }
                _canMoveDetermined = true;
            }

            /// <summary>
            /// Reads the index from the current view, so it reflects moves already made.
            /// </summary>
            private int NodeIndex(FrameSelVisuNodeBase node)
            {
                Debug.Assert(node != null, "node != null");
                var viewNode = _ttvSelection.GetViewNode(node);
                Debug.Assert(viewNode != null, "viewNode != null");
                return viewNode.Index;
            }

            private FrameSelVisuNodeBase FirstNode
            {
                get
                {
                    Debug.Assert(_nodes.Count > 0, "_nodes.Count > 0");
                    return _nodes[0];
                }
            }

            private FrameSelVisuNodeBase LastNode
            {
                get
                {
                    Debug.Assert(_nodes.Count > 0, "_nodes.Count > 0");
                    return _nodes[_nodes.Count - 1];
                }
            }

            #region IEnumerable implementation

            /// <summary>
            /// Enumerates in insertion order, which is ascending row order.
            /// </summary>
            public IEnumerator<FrameSelVisuNodeBase> GetEnumerator()
            {
                return _nodes.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _nodes.GetEnumerator();
            }

            #endregion
        }

        /// <summary>
        /// Parameterless callback type for the focus request passed to InvokeInPrimaryThread in
        /// FrameSelectionEditor_Load.
        /// </summary>
        delegate void VoidDelegate();
    }
}
