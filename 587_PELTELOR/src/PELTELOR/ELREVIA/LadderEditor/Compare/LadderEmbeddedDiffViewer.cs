/*
 * Shows two ladder implementation objects side by side and lets the user step through their
 * differing networks and mark them accepted, writing accepted changes back into the left object.
 * Initialize stores the two locations and the provider, and UpdateContents must then run to read
 * both objects, build a diff over a clone of the left one and bind the diff's two virtual objects
 * to the two LadderViewer panes. Navigation, counts and accept commands all work on network
 * indexes into that diff. The index is taken from the focused pane's selection, and selection and
 * vertical scroll are kept in step between the panes. Finish commits the merged left model only
 * when some network is in the accepted Content state.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderObject.Diff;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObjectAP.Compare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.Layout.Options;

#pragma warning disable 1591

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
    /// <summary>
    /// A user control holding two LadderViewer panes in a split container, with the left pane in
    /// Panel1 and the right pane in Panel2; the diff-viewer interfaces are served from the single
    /// diff object that UpdateContents creates.
    /// </summary>
    [TypeGuid("{47CC6F2D-8CBE-43C1-A06E-6AC0C78F0ABA}")]
    public class LadderEmbeddedDiffViewer : UserControl, ILadderEmbeddedDiffViewer, IEmbeddedDiffViewer3, IEmbeddedDiffViewer2, IEmbeddedDiffViewer
    {
        public Locus            LocusLeft   { get; private set; }
        public Locus            LocusRight  { get; private set; }
        public CompareOptions   Options     { get; private set; }
        public string           LeftLabel   { get; private set; }
        public string           RightLabel  { get; private set; }

        public Control EmbeddedControl => this;

        /// <summary>
        /// Turns a read-only or modifiable object into its ladder implementation; it is set by
        /// Initialize and used again by Finish.
        /// </summary>
        private ILadderImplementationObjectProvider     _implObjProvider;
        /// <summary>
        /// Stays null until UpdateContents runs; the count properties and the Current* properties
        /// check for null, while navigation and accept commands expect it to exist already.
        /// </summary>
        private ILadderImplementationObjectDiff         _ladderImplObjDiff;

        public LadderEmbeddedDiffViewer()
        {
            InitializeComponent();
        }

        public void Initialize
        (
            Locus locusLeft,
            Locus locusRight,
            CompareOptions options,
            string stLeftLabel,
            string stRightLabel,
            ILadderImplementationObjectProvider implObjProvider
        )
        {
            // A missing provider fails here at once instead of later inside UpdateContents or
            // Finish; the locations and labels are stored without checks.
            _implObjProvider = implObjProvider ?? throw new ArgumentNullException(nameof(implObjProvider));
            LocusLeft = locusLeft;
            LocusRight = locusRight;
            Options = options;
            LeftLabel = stLeftLabel;
            RightLabel = stRightLabel;
        }

        /// <summary>
        /// Selection syncing is tied to the handle's lifetime, so a handle that is destroyed and
        /// recreated leaves exactly one subscription on each pane.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            _leftLadderViewer.SelectedElementsChanged += OnSelectedElementsChanged;
            _rightLadderViewer.SelectedElementsChanged += OnSelectedElementsChanged;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            _leftLadderViewer.SelectedElementsChanged -= OnSelectedElementsChanged;
            _rightLadderViewer.SelectedElementsChanged -= OnSelectedElementsChanged;
        }

        public void UpdateContents(bool bOpposeChanges)
        {
            // Both sides are opened for reading only; writing happens later in Finish through
            // GetObjectToModify.
            IObject impl1 = APEnvironment.ObjectMgr.GetObjectToRead(LocusLeft.ProjectHandle, LocusLeft.ObjectGuid).Object;
            IObject impl2 = APEnvironment.ObjectMgr.GetObjectToRead(LocusRight.ProjectHandle, LocusRight.ObjectGuid).Object;

            ILadderImplementationObject implLeft    = _implObjProvider.GetLadderImplementationObject(impl1);
            ILadderImplementationObject implRight   = _implObjProvider.GetLadderImplementationObject(impl2);

            // The diff works on a clone, so accepting changes does not alter the live left object
            // before Finish. The clone gets the original OwnerObject because
            // LadderViewer.SetImplementationObject reads ProjectHandle and ObjectGuid from
            // OwnerObject.MetaObject.
            var cloned = implLeft.Clone() as ILadderImplementationObject;
            cloned.OwnerObject = implLeft.OwnerObject;

            _ladderImplObjDiff = APEnvironment.CreateLadderDiff();
            _ladderImplObjDiff.Initialize(cloned, implRight, Options, bOpposeChanges);
            // Calculate must come after Initialize and before the virtual objects, Mods and counts
            // are read below.
            _ladderImplObjDiff.Calculate();

            _leftLadderViewer.SetImplementationObject(
                _ladderImplObjDiff.GetVirtualLeftLadderImplementationObject(false),
                _ladderImplObjDiff.ModsLeft);
            
            _rightLadderViewer.SetImplementationObject(
                _ladderImplObjDiff.GetVirtualRightLadderImplementationObject(),
                _ladderImplObjDiff.ModsRight);

            // The panes only build their layouts here; SetImplementationObject alone does not
            // redraw anything.
            _leftLadderViewer.UpdateContent();
            _rightLadderViewer.UpdateContent();
        }

        public Control[] Panes
        {
            get
            {
                return new[] { _leftLadderViewer, _rightLadderViewer};
            }
        }

        /// <summary>
        /// Looks for a non-Equal network after the current block, or after the selection when the
        /// selection is not inside a difference. With no focused selection, SelectedVirtualNetwork
        /// is -1, so the search starts at 0. For example, with states [Equal, Changed, Changed,
        /// Equal, Added] and network 1 selected, the block is 1..2, the search starts at 3 and
        /// finds 4.
        /// </summary>
        public bool CanNextDiff
        {
            get
            {
                int nVirtualNetwork;
                int nStartVirtualNetwork;
                int nAnchorVirtualNetwork;
                int nEndVirtualNetwork;
                if (GetSelectedDiffRange(
                        true,
                        out nStartVirtualNetwork,
                        out nAnchorVirtualNetwork,
                        out nEndVirtualNetwork))
                {
                    nVirtualNetwork = nEndVirtualNetwork + 1;
                }
                else
                {
                    nVirtualNetwork = SelectedVirtualNetwork + 1;
                }

                for (; nVirtualNetwork < _ladderImplObjDiff.VirtualItemsCount; nVirtualNetwork++)
                {
                    if (_ladderImplObjDiff.GetDiffState(nVirtualNetwork) != LadderDiffState.Equal)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The mirror of CanNextDiff: it searches backwards from before the block start. With no
        /// focused selection the start is -2, so the loop never runs and the result is false.
        /// </summary>
        public bool CanPreviousDiff
        {
            get
            {
                int nVirtualNetwork;
                int nStartVirtualNetwork;
                int nAnchorVirtualNetwork;
                int nEndVirtualNetwork;
                if (GetSelectedDiffRange(
                        true,
                        out nStartVirtualNetwork,
                        out nAnchorVirtualNetwork,
                        out nEndVirtualNetwork))
                {
                    nVirtualNetwork = nStartVirtualNetwork - 1;
                }
                else
                {
                    nVirtualNetwork = SelectedVirtualNetwork - 1;
                }

                for (; nVirtualNetwork >= 0; nVirtualNetwork--)
                {
                    if (_ladderImplObjDiff.GetDiffState(nVirtualNetwork) != LadderDiffState.Equal)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Both accept commands are enabled only while the selected network differs; with no diff
        /// or no selection, SelectedDiffState reports Equal.
        /// </summary>
        public bool CanAcceptBlock    { get { return SelectedDiffState != LadderDiffState.Equal; } }
        public bool CanAcceptSingle   { get { return SelectedDiffState != LadderDiffState.Equal; } }
        public bool CanAcceptProperties { get { return false; } }
        public bool CanOpposeChanges  { get { return true; } }
        public bool CanHandleIgnoreWhitespace { get { return true; } }
        public bool CanHandleIgnoreComments   { get { return true; } }
        public bool CanHandleIgnoreProperties { get { return false; } }

        public int AdditionsCount
        {
            get
            {
                if (_ladderImplObjDiff == null)
                    return 0;
                return _ladderImplObjDiff.Additions;
            }
        }

        public int DeletionsCount
        {
            get
            {
                if (_ladderImplObjDiff == null)
                    return 0;
                return _ladderImplObjDiff.Deletions;
            }
        }

        public int ChangesCount
        {
            get
            {
                if (_ladderImplObjDiff == null)
                    return 0;
                return _ladderImplObjDiff.Changes;
            }
        }

        /// <summary>
        /// Toggles the whole contiguous block of differing networks around the selection. If the
        /// selected network is unaccepted, the whole block becomes Content; otherwise the whole
        /// block is reset to None, whatever the other networks' states were.
        /// </summary>
        public void AcceptBlock()
        {
            int nVirtualNetwork;
            int nStartVirtualNetwork;
            int nAnchorVirtualNetwork;
            int nEndVirtualNetwork;
            if (!GetSelectedDiffRange(
                    true,
                    out nStartVirtualNetwork,
                    out nAnchorVirtualNetwork,
                    out nEndVirtualNetwork))
            {
                return;
            }

            // Only the anchor, meaning the selected network, decides the toggle direction, so a
            // partly accepted block is made uniform.
            LadderAcceptState acceptState = _ladderImplObjDiff.GetAcceptState(nAnchorVirtualNetwork) == LadderAcceptState.None
                ? LadderAcceptState.Content
                : LadderAcceptState.None;

            for (nVirtualNetwork = nStartVirtualNetwork; nVirtualNetwork <= nEndVirtualNetwork; nVirtualNetwork++)
            {
                SetAcceptState(nVirtualNetwork, acceptState);
            }
        }

        public void AcceptProperties()
        {
        }

        /// <summary>
        /// The same toggle as AcceptBlock, but with bBlock false the range collapses to the
        /// selected network alone.
        /// </summary>
        public void AcceptSingle()
        {
            int nVirtualNetwork;
            int nStartVirtualNetwork;
            int nAnchorVirtualNetwork;
            int nEndVirtualNetwork;
            if (!GetSelectedDiffRange(
                    false,
                    out nStartVirtualNetwork,
                    out nAnchorVirtualNetwork,
                    out nEndVirtualNetwork))
            {
                return;
            }

            LadderAcceptState acceptState = _ladderImplObjDiff.GetAcceptState(nAnchorVirtualNetwork) == LadderAcceptState.None
                ? LadderAcceptState.Content
                : LadderAcceptState.None;

            for (nVirtualNetwork = nStartVirtualNetwork; nVirtualNetwork <= nEndVirtualNetwork; nVirtualNetwork++)
            {
                SetAcceptState(nVirtualNetwork, acceptState);
            }
        }

        /// <summary>
        /// Sets one network's state, then takes fresh virtual objects from the diff and rebuilds
        /// both panes. Each call does a full layout pass on both sides, so the bulk setters below
        /// rebuild once per network.
        /// </summary>
        void SetAcceptState(int nVirtualNetwork, LadderAcceptState acceptState)
        {
            _ladderImplObjDiff.SetAcceptState(nVirtualNetwork, acceptState);

            ILadderImplementationObject implObjLeft     = _ladderImplObjDiff.GetVirtualLeftLadderImplementationObject(false);
            ILadderImplementationObject implObjRight    = _ladderImplObjDiff.GetVirtualRightLadderImplementationObject();

            // The panes are rebound only when the diff yields a left object; otherwise the state
            // change stays in the diff and the display is left as it was.
            if (implObjLeft != null)
            {
                _leftLadderViewer.SetImplementationObject(
                    implObjLeft,
                    _ladderImplObjDiff.ModsLeft);
                _rightLadderViewer.SetImplementationObject(
                    implObjRight,
                    _ladderImplObjDiff.ModsRight);

                _leftLadderViewer.UpdateContent();
                _rightLadderViewer.UpdateContent();

                // Both panes are pointed at the changed network again after the rebuild, so the
                // selection stays in place.
                _leftLadderViewer.SelectedNetwork = nVirtualNetwork;
                _rightLadderViewer.SelectedNetwork = nVirtualNetwork;
            }
        }

        /// <summary>
        /// Writes back only when commit is asked for and at least one network is accepted. The left
        /// object's models are replaced with the data model of the diff's left virtual object,
        /// requested with true.
        /// </summary>
        public void Finish(bool bCommit)
        {
            if (bCommit && IsDirty())
            {
                IMetaObject oLeft = null;
                try
                {
                    oLeft = APEnvironment.ObjectMgr.GetObjectToModify(LocusLeft.ProjectHandle, LocusLeft.ObjectGuid);
                    ILadderImplementationObject implLeft = _implObjProvider.GetLadderImplementationObject(oLeft.Object);
                    ILadderImplementationObject implRight = _ladderImplObjDiff.GetVirtualLeftLadderImplementationObject(true);
                    implLeft.SetModels(
                        implRight.DataModel,
                        null);
                }
                finally
                {
                    // The object taken for modification is handed back through SetObject even if
                    // SetModels throws, as long as it was obtained.
                    if (oLeft != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(oLeft, true, this);
                    }
                }
            }
        }

        /// <summary>
        /// Only the Content state counts as dirty, so networks that are all back at None leave
        /// nothing to commit.
        /// </summary>
        public bool IsDirty()
        {
            if (_ladderImplObjDiff != null)
            {
                for (int i = 0; i < _ladderImplObjDiff.VirtualItemsCount; i++)
                {
                    LadderAcceptState state = _ladderImplObjDiff.GetAcceptState(i);
                    if (state == LadderAcceptState.Content)
                    { return true; }
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the selection in both panes to the first network of the next differing block.
        /// Because the search starts after the current block, or on an Equal or unselected
        /// position, the first non-Equal network found is always the start of a block. If there is
        /// none, the selection stays unchanged.
        /// </summary>
        public void NextDiff()
        {
            int nVirtualNetwork;
            int nStartVirtualNetwork;
            int nAnchorVirtualNetwork;
            int nEndVirtualNetwork;
            if (GetSelectedDiffRange(
                    true,
                    out nStartVirtualNetwork,
                    out nAnchorVirtualNetwork,
                    out nEndVirtualNetwork))
            {
                nVirtualNetwork = nEndVirtualNetwork + 1;
            }
            else
            {
                nVirtualNetwork = SelectedVirtualNetwork + 1;
            }

            for (; nVirtualNetwork < _ladderImplObjDiff.VirtualItemsCount; nVirtualNetwork++)
            {
                if (_ladderImplObjDiff.GetDiffState(nVirtualNetwork) != LadderDiffState.Equal)
                {
                    SelectedVirtualNetwork = nVirtualNetwork;
                    break;
                }
            }
        }

        public void PreviousDiff()
        {
            int nVirtualNetwork;
            int nStartVirtualNetwork;
            int nAnchorVirtualNetwork;
            int nEndVirtualNetwork;
            if (GetSelectedDiffRange(
                    true,
                    out nStartVirtualNetwork,
                    out nAnchorVirtualNetwork,
                    out nEndVirtualNetwork))
            {
                nVirtualNetwork = nStartVirtualNetwork - 1;
            }
            else
            {
                nVirtualNetwork = SelectedVirtualNetwork - 1;
            }

            // The first hit going backwards is the last network of the previous block. The inner
            // loop keeps walking back to the Equal network before that block, and the selection
            // lands one after it. For example, with [Equal, Changed, Changed, Equal, Added] and
            // network 4 selected, the search finds 2, walks back to 0 and selects 1.
            for (; nVirtualNetwork >= 0; nVirtualNetwork--)
            {
                if (_ladderImplObjDiff.GetDiffState(nVirtualNetwork) != LadderDiffState.Equal)
                {
                    // move to start of block
                    for (; nVirtualNetwork >= 0; nVirtualNetwork--)
                    {
                        if (_ladderImplObjDiff.GetDiffState(nVirtualNetwork) ==
                            LadderDiffState.Equal)
                        {
                            break;
                        }
                    }

                    SelectedVirtualNetwork = nVirtualNetwork + 1;

                    break;
                }
            }
        }

        /// <summary>
        /// The index comes from whichever pane has keyboard focus, checking the left pane first,
        /// and is -1 when neither pane has focus. Setting it moves both panes.
        /// </summary>
        int SelectedVirtualNetwork
        {
            get
            {
                if (_leftLadderViewer.ContainsFocus)
                {
                    return _leftLadderViewer.SelectedNetwork;
                }
                if (_rightLadderViewer.ContainsFocus)
                {
                    return _rightLadderViewer.SelectedNetwork;
                }

                return -1;
            }
            set
            {
                _leftLadderViewer.SelectedNetwork = value;
                _rightLadderViewer.SelectedNetwork = value;
            }
        }

        /// <summary>
        /// Copies the vertical scroll of the pane named by bLeft onto the other pane and keeps the
        /// other pane's own horizontal offset. The Y value is negated because AutoScrollPosition
        /// reports negative offsets but expects positive ones when set.
        /// </summary>
        void SyncPosition(bool bLeft, bool bUpdateSelection)
        {
            Point ptLeft = _leftLadderViewer.ScrollPosition;
            Point ptRight = _rightLadderViewer.ScrollPosition;
            if (bLeft)
            {
                _rightLadderViewer.ScrollPosition = new Point(ptRight.X, -ptLeft.Y);
                if (bUpdateSelection)
                {
                    _rightLadderViewer.SelectedNetwork = _leftLadderViewer.SelectedNetwork;
                }
            }
            else
            {
                _leftLadderViewer.ScrollPosition = new Point(ptLeft.X, -ptRight.Y);
                if (bUpdateSelection)
                {
                    _leftLadderViewer.SelectedNetwork = _rightLadderViewer.SelectedNetwork;
                }
            }
        }

        /// <summary>
        /// Returns false when nothing is selected or when the selected network is Equal or out of
        /// range. In those cases all three outputs equal the selection, or -1. With bBlock set,
        /// start and end grow outwards across neighbouring non-Equal networks. For example, states
        /// [Equal, Changed, Added, Equal] with network 2 selected give start 1, anchor 2 and end 2.
        /// </summary>
        private bool GetSelectedDiffRange(
          bool bBlock,
          out int nStartVirtualNetwork,
          out int nAnchorVirtualNetwork,
          out int nEndVirtualNetwork)
        {
            nStartVirtualNetwork = nAnchorVirtualNetwork = nEndVirtualNetwork = SelectedVirtualNetwork;

            if (nAnchorVirtualNetwork < 0)
            {
                return false;
            }

            // An index past the diff's item count is treated as Equal, so a stale selection after
            // a rebuild does not index outside the diff.
            LadderDiffState diffState =
                (nAnchorVirtualNetwork >= 0 && nAnchorVirtualNetwork < _ladderImplObjDiff.VirtualItemsCount
                ? _ladderImplObjDiff.GetDiffState(nAnchorVirtualNetwork)
                : LadderDiffState.Equal);

            if (bBlock && diffState != LadderDiffState.Equal)
            {
                int n;
                for (n = nStartVirtualNetwork; n >= 0; n--)
                {
                    if (_ladderImplObjDiff.GetDiffState(n) == LadderDiffState.Equal)
                    {
                        break;
                    }

                    nStartVirtualNetwork = n;
                }
                for (n = nEndVirtualNetwork; n < _ladderImplObjDiff.VirtualItemsCount; n++)
                {
                    if (_ladderImplObjDiff.GetDiffState(n) == LadderDiffState.Equal)
                    {
                        break;
                    }

                    nEndVirtualNetwork = n;
                }
            }

            return diffState != LadderDiffState.Equal;
        }

        /// <summary>
        /// A selection in either pane drags the other pane's scroll position and selected network
        /// along with it.
        /// </summary>
        private void OnSelectedElementsChanged(object sender, LayoutElementCollectionEventArgs e)
        {
            if (sender == _leftLadderViewer)
            {
                SyncPosition(true, true);
            }
            else if (sender == _rightLadderViewer)
            {
                SyncPosition(false, true);
            }
        }

        /// <summary>
        /// The ?. makes the comparison false when no diff exists, so the result is Equal.
        /// </summary>
        private LadderDiffState SelectedDiffState
        {
            get
            {
                int nSelectedVirtualNetwork = SelectedVirtualNetwork;
                if (nSelectedVirtualNetwork >= 0 && nSelectedVirtualNetwork < _ladderImplObjDiff?.VirtualItemsCount)
                {
                    return _ladderImplObjDiff.GetDiffState(nSelectedVirtualNetwork);
                }

                return LadderDiffState.Equal;
            }
        }
        public bool ReadOnly => false;

        public DiffDisplayMode CurrentDisplayMode
        {
            get
            {
                // Single-column mode is shown by hiding the right pane, so only the left pane
                // stays visible.
                if (_splitContainer.Panel2Collapsed)
                    return DiffDisplayMode.SingleColumn;
                else
                    return DiffDisplayMode.TwoColumn;
            }
        }

        public DiffDisplayMode SupportedDisplayModes => DiffDisplayMode.TwoColumn | DiffDisplayMode.SingleColumn;

        public AcceptState? CurrentAcceptState
        {
            get
            {
                int nSelectedVirtualNetwork = SelectedVirtualNetwork;
                if (_ladderImplObjDiff != null && nSelectedVirtualNetwork >= 0 && nSelectedVirtualNetwork < _ladderImplObjDiff.VirtualItemsCount)
                {
                    // The ladder accept state is converted to AcceptState by its underlying value
                    // rather than through ConvertToLadderAcceptState.
                    return (AcceptState)_ladderImplObjDiff.GetAcceptState(nSelectedVirtualNetwork);
                }

                return null;
            }
            set
            {
                // Setting null is ignored, and so is setting a value while nothing valid is
                // selected.
                if (value == null)
                    return;

                int nSelectedVirtualNetwork = SelectedVirtualNetwork;
                if (_ladderImplObjDiff != null && nSelectedVirtualNetwork >= 0 && nSelectedVirtualNetwork < _ladderImplObjDiff.VirtualItemsCount)
                {
                    SetAcceptState(
                        nSelectedVirtualNetwork,
                        ConvertToLadderAcceptState(value.Value));
                }
            }
        }

        public DiffState? CurrentDiffState
        {
            get
            {
                int nSelectedVirtualNetwork = SelectedVirtualNetwork;
                if (_ladderImplObjDiff != null && nSelectedVirtualNetwork >= 0 && nSelectedVirtualNetwork < _ladderImplObjDiff.VirtualItemsCount)
                {
                    return (DiffState)_ladderImplObjDiff.GetDiffState(nSelectedVirtualNetwork);
                }
                return null;
            }
        }

        /// <summary>
        /// Equal networks are skipped, so only real differences get the new state. The last network
        /// changed ends up selected in both panes.
        /// </summary>
        public void SetAllAcceptStates(AcceptState state)
        {
            if (_ladderImplObjDiff != null)
            {
                LadderAcceptState lad = ConvertToLadderAcceptState(state);
                for (int nVirtualNetwork = 0; nVirtualNetwork < _ladderImplObjDiff.VirtualItemsCount; nVirtualNetwork++)
                {
                    if (_ladderImplObjDiff.GetDiffState(nVirtualNetwork) != LadderDiffState.Equal)
                    {
                        SetAcceptState(
                            nVirtualNetwork,
                            lad);
                    }
                }
            }
        }

        public void SetBlockAcceptState(AcceptState state)
        {
            int nVirtualNetwork;
            int nStartVirtualNetwork;
            int nAnchorVirtualNetwork;
            int nEndVirtualNetwork;
            if (!GetSelectedDiffRange(
                    true,
                    out nStartVirtualNetwork,
                    out nAnchorVirtualNetwork,
                    out nEndVirtualNetwork))
            {
                return;
            }

            LadderAcceptState lad = ConvertToLadderAcceptState(state);
            // Unlike AcceptBlock, every network in the block gets the given state, so there is no
            // toggling.
            for (nVirtualNetwork = nStartVirtualNetwork; nVirtualNetwork <= nEndVirtualNetwork; nVirtualNetwork++)
            {
                SetAcceptState(nVirtualNetwork, lad);
            }
        }

        public void SetSingleAcceptState(AcceptState state)
        {
            int nStartVirtualNetwork;
            int nAnchorVirtualNetwork;
            int nEndVirtualNetwork;
            if (!GetSelectedDiffRange(
                    false,
                    out nStartVirtualNetwork,
                    out nAnchorVirtualNetwork,
                    out nEndVirtualNetwork))
            {
                return;
            }

            // With bBlock false, start, anchor and end are all the selected network.
            SetAcceptState(nStartVirtualNetwork, ConvertToLadderAcceptState(state));
        }

        public void SetDisplayMode(DiffDisplayMode mode)
        {
            // Collapsing depends only on the SingleColumn bit, so a mode with both bits set still
            // shows one column.
            _splitContainer.Panel2Collapsed = ((mode & DiffDisplayMode.SingleColumn) == DiffDisplayMode.SingleColumn);
        }

        /// <summary>
        /// Counts networks whose diff state shares a bit with state and that are not Unaccepted.
        /// This never returns null.
        /// </summary>
        public int? GetAcceptionCount(DiffState state = DiffState.All)
        {
            int nAccepted = 0;
            if (_ladderImplObjDiff != null)
            {
                for (int nVirtualNetwork = 0; nVirtualNetwork < _ladderImplObjDiff.VirtualItemsCount; nVirtualNetwork++)
                {
                    // The flag test lets a combined DiffState, such as the default All, match
                    // several kinds of difference in one pass.
                    if (((int)_ladderImplObjDiff.GetDiffState(nVirtualNetwork) & (int)state) != 0)
                    {
                        if (_ladderImplObjDiff.GetAcceptState(nVirtualNetwork) != LadderAcceptState.None)
                        {
                            nAccepted++;
                        }
                    }
                }
            }

            return nAccepted;
        }

        /// <summary>
        /// True when no diff exists or no network differs; otherwise every differing network needs
        /// a state other than None.
        /// </summary>
        public bool IsEverythingAccepted()
        {
            if (_ladderImplObjDiff != null)
            {
                for (int i = 0; i < _ladderImplObjDiff.VirtualItemsCount; i++)
                {
                    LadderDiffState diffState = _ladderImplObjDiff.GetDiffState(i);
                    if (diffState != LadderDiffState.Equal)
                    {
                        LadderAcceptState state = _ladderImplObjDiff.GetAcceptState(i);
                        if (state == LadderAcceptState.None)
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only None and Accepted map to a ladder state; any other value throws, which aborts the
        /// bulk setters partway through.
        /// </summary>
        private LadderAcceptState ConvertToLadderAcceptState(AcceptState state)
        {
            switch (state)
            {
            case AcceptState.None:
                return LadderAcceptState.None;

            case AcceptState.Accepted:
                return LadderAcceptState.Content;

            default:
                throw new NotSupportedException("Unsupported AcceptState");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ELREVIA.LadderEditor.Compare.LadderEmbeddedDiffViewer));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._leftLadderViewer = new PELTELOR.ELREVIA.LadderEditor.Compare.LadderViewer();
            this._rightLadderViewer = new PELTELOR.ELREVIA.LadderEditor.Compare.LadderViewer();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._leftLadderViewer);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._rightLadderViewer);
            // 
            // _leftLadderViewer
            // 
            resources.ApplyResources(this._leftLadderViewer, "_leftLadderViewer");
            this._leftLadderViewer.Name = "_leftLadderViewer";
            // 
            // _rightLadderViewer
            // 
            resources.ApplyResources(this._rightLadderViewer, "_rightLadderViewer");
            this._rightLadderViewer.Name = "_rightLadderViewer";
            // 
            // LadderEmbeddedDiffViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Name = "LadderEmbeddedDiffViewer";
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The right pane sits in Panel2, which SetDisplayMode collapses for single-column display.
        /// </summary>
        private System.Windows.Forms.SplitContainer _splitContainer;
        private LadderViewer _leftLadderViewer;
        private LadderViewer _rightLadderViewer;
    }
}
