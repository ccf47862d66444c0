/*
 * Builds the child cells of one NWLNetworkCell from an INetwork. Paint first stacks header text
 * cells, then has a BoxTreePainter append the cells of each subnetwork tree, recording each tree's
 * contiguous index range in a SubNetworkInfo. The layout methods move those ranges into place,
 * following branch sources and destinations recursively, and fold formations that run past the
 * window width when line breaks are on. For printing, PageBreaks shifts cells past each page edge
 * and adds numbered labels. Cells are then regrouped, and in declaration mode navigation
 * connectors are added so the edit start point and insertion targets can be marked; shared fields
 * carry the id-to-cell table, running offsets and page-break counter between these steps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Controls.Controls;

using System.Diagnostics;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Paints an INetwork into its NWLNetworkCell.
	/// </summary>
	internal class NetworkPainter
	{
		#region Fields
		/// <summary>
		/// Consulted by the header code for title, comment and label hooks and handed to every
		/// BoxTreePainter.
		/// </summary>
		private IAdapter _adapter;
		/// <summary>
		/// Not set inside this class; whatever was assigned before Paint is handed to each
		/// BoxTreePainter.
		/// </summary>
		private OnlineState _onlineState;
		/// <summary>
		/// Online mode makes header cells non-editable, suppresses the warning info cells, skips
		/// CreateNavigationCells and allows a power-rail online value.
		/// </summary>
		private bool _bInOnlineMode;
		private MetricsHelper _metrics;
		private EventsHandlerHelper _ehHelper;
		private TextContextFactory _contexts;
		private MonitoringHelper _monitor;
		private NWLNetworkCell _networkCell;
		private PELTELOR.ElreVia.Safety.NWLObject.INetwork _inw;
		private NWLDisplayMode _dmGlobalMode;
		/// <summary>
		/// Start of the tree area: DrawNetworkHeader places it below the header, SetOperandHeight
		/// moves it down (and right in address mode), and LayoutAllSubnetworks reads it as the
		/// layout origin.
		/// </summary>
		private Point _p;
		private int _nProjectHandle;
		private Guid _guidObject;
		private bool _bFlowControlEnabled;
		/// <summary>
		/// Width of the visible window; PageBreaks uses it as the page width, and layout and
		/// folding compare positions against it.
		/// </summary>
		private int _xWindowWidth;
		/// <summary>
		/// Standard row height from the metrics; almost every spacing in this class is a multiple
		/// or fraction of it.
		/// </summary>
		private int _iHeight;
		private string _stActionName;
		private bool _bPrint;
		private bool _bReadOnly;
		/// <summary>
		/// Height of a variable operand including its optional comment, symbol comment and address
		/// rows; reset by DrawNetworkHeader, grown by SetOperandHeight and pushed into the metrics
		/// before each tree is painted.
		/// </summary>
		private int _iVariableOperandHeight;
		/// <summary>
		/// Like the variable operand height but without the symbol comment and address rows.
		/// </summary>
		private int _iOtherOperandHeight;
		/// <summary>
		/// Y where the tree area starts, recorded by SetOperandHeight.
		/// </summary>
		private int _yTreeTop;
		/// <summary>
		/// Branch graph keyed by branch index; comes from the BranchExplorer or is rebuilt from
		/// legacy branch info, and stays null for networks without branches, which makes
		/// LayoutAllSubnetworks simply stack subnetworks.
		/// </summary>
		private LDictionary<int, BranchInformation> _branches;
		/// <summary>
		/// One entry per network item; an entry stays null when that item has no tree. Each holds
		/// start and end indices into _networkCell.Cells, so no cell may be inserted inside those
		/// ranges before layout has finished with them.
		/// </summary>
		private SubNetworkInfo[] _snis;
		/// <summary>
		/// Set by LayoutSubnetwork so LayoutAllSubnetworks can stack every subnetwork not reached
		/// through branches below the rest.
		/// </summary>
		private bool[] _subnetworkLayouted;
		/// <summary>
		/// Running layout cursor shared by LayoutAllSubnetworks and the recursive
		/// LayoutDestinations; the recursion leaves _yOffset one row below the lowest subnetwork it
		/// placed.
		/// </summary>
		private int _xOffset;
		private int _yOffset;
		/// <summary>
		/// Both connector dimensions are odd for the usual positive heights; the constructor shows
		/// how they are derived.
		/// </summary>
		private int _iConnectorHeight;
		private int _iConnectorWidth;
		/// <summary>
		/// Next page-break label number; PageBreaks increments it for every label it adds and
		/// PageBreakIndex exposes the result.
		/// </summary>
		private int _nPageBreakIndex;
		private OnlineValuesTable _ovTable;
		/// <summary>
		/// Maps item ids to their cells; handed to every BoxTreePainter and later looked up by id
		/// in DrawStartPoint and NavigationsCellCreator.
		/// </summary>
		private System.Collections.Hashtable _table;
		private NWLCurrentSelection _startPoint;
		private bool _bStartPointMarked;
		/// <summary>
		/// Pin groups per box id; when null, NavigationsCellCreator derives a primary group from
		/// each box instead.
		/// </summary>
		private LDictionary<long, BoxPinGroups> _pinGroupsOfObject;
		/// <summary>
		/// Copied from the caller and switched off by DrawBoxedNetwork when a painted tree has a
		/// closed branch; while on, RefineNetwork and CreateNavigationCells are skipped and
		/// ProcessCluster folds wide subnetworks.
		/// </summary>
		private bool _bLineBreaksEnabled = false;
		/// <summary>
		/// Topmost relative y the branch graph reaches, computed by NetworkBounds; it starts at
		/// int.MaxValue so the first Math.Min takes any real value.
		/// </summary>
		private int _yTop = int.MaxValue;
		/// <summary>
		/// Cell at the output end of the previous subnetwork; LayoutDestinations links it
		/// horizontally to the first in-branch connector it creates.
		/// </summary>
		private GfxCell _cellLastSubnetwork = null;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the NetworkPainter class.
		/// </summary>
		/// <param name="adapter">Safety adapter</param>
		/// <param name="boxNetwork">The NWL network cell.</param>
		/// <param name="nProjectHandle">Project handle.</param>
		/// <param name="guidObject">GUID of the safety function block.</param>
		/// <param name="inw">The input network.</param>
		/// <param name="dmGlobalMode">Current display mode for the current function block.</param>
		/// <param name="startPoint">Current editing point.</param>
		/// <param name="metrics">Metrics.</param>
		/// <param name="ehHelper">Event handler.</param>
		/// <param name="context">Context helper for elements that are part of this NWLNetworkCell.</param>
		/// <param name="monitor">Caching helper for monitoring values.</param>
		/// <param name="ovTable">Online values table.</param>
		/// <param name="bFlowControlEnabled">Flow control enabled.</param>
		/// <param name="xWindowWidth">The width of visible window part.</param>
		/// <param name="bPrint">Determines whether print is enabled.</param>
		/// <param name="bReadOnly">Determines whether editing of this object is disabled.</param>
		/// <param name="bLineBreaksEnabled">Determines whether to split long lines.</param>
        /// <param name="stActionName">Name of action to control page breaks.</param>
        /// <param name="nPageBreakIndex">Number of page breaks.</param>
        /// <param name="pinGroupsOfObject">Pin groups of objects.</param>
        public NetworkPainter(IAdapter adapter, NWLNetworkCell boxNetwork, int nProjectHandle, Guid guidObject, PELTELOR.ElreVia.Safety.NWLObject.INetwork inw,
			NWLDisplayMode dmGlobalMode, NWLCurrentSelection startPoint, MetricsHelper metrics, EventsHandlerHelper ehHelper, TextContextFactory context, MonitoringHelper monitor,
			OnlineValuesTable ovTable, bool bFlowControlEnabled, int xWindowWidth, bool bPrint, bool bReadOnly, bool bLineBreaksEnabled, string stActionName, int nPageBreakIndex, LDictionary<long, BoxPinGroups> pinGroupsOfObject)
		{
			_adapter = adapter;
			_networkCell = boxNetwork;
			_nProjectHandle = nProjectHandle;
			_guidObject = guidObject;
			_inw = inw;
			_dmGlobalMode = dmGlobalMode;
			_metrics = metrics;
			_ehHelper = ehHelper;
			_contexts = context;
			_monitor = monitor;
			_ovTable = ovTable;
			_xWindowWidth = xWindowWidth;
			_bFlowControlEnabled = bFlowControlEnabled;
			_bPrint = bPrint;
			_bReadOnly = bReadOnly;
            _bLineBreaksEnabled = bLineBreaksEnabled;
            _iHeight = metrics.StandardHeight;
            _stActionName = stActionName;

            // Connectors are sized from the standard row height, so it must be known before the
            // two lines below.
            _iHeight = metrics.StandardHeight;
			int iSegment = _iHeight / 2;
			// Height is the row height made odd and less 4: (_iHeight - 1) % 2 is 1 for even
			// heights, so 20 and 21 both give 17. Width is half a row made odd the same way, so
			// halves of 10 or 11 both give 11.
			_iConnectorHeight = _iHeight + (_iHeight - 1) % 2 - 4;
			_iConnectorWidth = iSegment + (iSegment - 1) % 2;
            _nPageBreakIndex = nPageBreakIndex;

			// Paint falls back to NavigationFirstCell only when RightCell is still null, and
			// LayoutDestinations sets NavigationLastCell only while it is null, so both links
			// start cleared.
			_networkCell.LeftCell = _networkCell.RightCell = null;
			_networkCell.NavigationFirstCell = _networkCell.NavigationLastCell = null;
			// Fresh id-to-cell table for this fill; it is shared with every BoxTreePainter created
			// in DrawBoxedNetwork.
			_table = new System.Collections.Hashtable();
			_startPoint = startPoint;
            // Becomes true only when DrawStartPoint finds and marks a connector.
            _bStartPointMarked = false;
            _pinGroupsOfObject = pinGroupsOfObject;
		}
		#endregion

        /// <summary>
        /// Online value for the power rail; Paint creates it only for an online, non-printing
        /// declaration or address view of a non-IL network that is not commented out, and passes it
        /// to every BoxTreePainter and to the rail cell.
        /// </summary>
        private INWLOnlineValue _onlinePowerRail = null;

		#region Properties

		/// <summary>
		/// Gets or sets the online state.
		/// </summary>
		public OnlineState OnlineState
		{
			get { return _onlineState; }
			set { _onlineState = value; }
		}
		/// <summary>
		/// Gets or sets whether the painter was called in an online mode.
		/// </summary>
		public bool InOnlineView
		{
			// Must be set before Paint; it decides header editability, the power-rail online
			// value, the warning cells and whether navigation connectors are created.
			get { return _bInOnlineMode; }
			set { _bInOnlineMode = value; }
		}

		/// <summary>
		/// Gets or sets the objects metrics helper.
		/// </summary>
		public MetricsHelper Metrics
		{
			get { return _metrics; }
			set { _metrics = value; }
		}

		/// <summary>
		/// Gets the point from where was successfully started.
		/// </summary>
		public NWLCurrentSelection StartPoint
		{
			// The selection object passed to the constructor; this class reads it and marks cells
			// from it but never replaces it.
			get { return _startPoint; }
		}

		/// <summary>
		/// Gets or sets the current page break index.
		/// </summary>
		public int PageBreakIndex
		{
			// Carries label numbering in and out: PageBreaks starts from the current value and
			// leaves the next unused number here.
			get { return _nPageBreakIndex; }
			set { _nPageBreakIndex = value; }
		}

		/// <summary>
		/// Gets whether a start point has been marked.
		/// </summary>
		public bool MarkStartPointSuccessful
		{
			get { return _bStartPointMarked; }
		}

		/// <summary>
		/// Gets the pin groups of the object.
		/// </summary>
		public LDictionary<long, BoxPinGroups> PinGroupsOfObject
		{
			// Read once by NavigationsCellCreator when it is constructed.
			get { return _pinGroupsOfObject; }
		}

		#endregion

        #region Setup network graphics elements

        // adds page break labels to connectors for print-preview/printing
        private void PageBreaks()
        {
            // Works directly on the live cell collection; cells appended in one pass are examined
            // against the next page edge in the following pass.
            GfxCellCollection networkCells = _networkCell.Cells;

            // Wide boxes that straddle a page edge are collected so the connectors on their right
            // edge stay put; cnctrs and connects are parallel lists pairing each such connector
            // with the connection aligned to its right, which may be null.
            LList<NWLBoxCell> boxes = new LList<NWLBoxCell>();
            LList<AbstractNWLConnectorCell> cnctrs = new LList<AbstractNWLConnectorCell>();
            LList<NWLConnectionCell> connects = new LList<NWLConnectionCell>();

            // Length of string added for page-break 
            string stPageBreakString = "         ";
            int nPageBreakAddition = 0;
            using (Font fntNwlText = new Font(Options.Singleton.Font, Options.Singleton.FontSize))
            {
                SizeF szMeasure = _metrics.Graphics.MeasureString(stPageBreakString, fntNwlText);
                nPageBreakAddition = ((int)szMeasure.Width) * (stPageBreakString.Length);
            }

            // Each pair holds the left and right label positions for one break inside a text cell;
            // pairs are numbered in the labelling step, interleaved with connection labels by x
            // position.
            LList<Tuple<TmpTextBreak, TmpTextBreak>> lstPageBreakLabels = new LList<Tuple<TmpTextBreak, TmpTextBreak>>();
            // Number of inserted page-break strings per textcell
            LDictionary<Object, int> dictiTextCells = new LDictionary<Object, int>();

            // xWindowwidth is the page edge under test: the first pass checks one window width,
            // and each pass that finds overflowing cells moves it one window width further, so the
            // loop ends once everything up to the current edge fits.
            int xWindowwidth = _xWindowWidth;

            // need to do this as long as the network doesn't fit one "page"
            while (true)
            {
                // Largest width growth of a text cell in this pass; it replaces the default gap
                // when it is bigger.
                int nBiggestW3IDiff = 0;
                bool fUnfitElements = false;
                // Shift for cells right of the edge: the largest distance from a straddling
                // non-connection cell's left to the edge, plus the gap added after the text step.
                int xOverlap = 0;
                string stednabfwattawot = stPageBreakString;

                #region Detect area of page overlap
                // Top-level text cells are skipped here; text of nested networks is reached
                // through its container.
                for (int i = 0; i < networkCells.Count; ++i)
                {
                    GfxCell cell = networkCells[i];
                    if (cell is NWLTextCell)
                        continue;
                    // A cell at least as wide as the window less five rows cannot move to the next
                    // page as a whole, so it never counts toward the shift; with a window of 1000
                    // and rows of 20, any cell 900 or wider takes this path.
                    if (cell.Width >= _xWindowWidth - 5 * _iHeight)
                    {
                        if (cell is NWLBoxCell)
                        {
                            // The box is collected only when the current edge lies within its
                            // width: it starts left of the edge, and the edge is less than one
                            // window width from its left.
                            if (cell.Left < xWindowwidth && xWindowwidth - cell.Left < _xWindowWidth)
                            {
                                boxes.Add(cell as NWLBoxCell);
                            }
                        }
                        else if (cell is GfxContainerCell && cell.Cells.Count > 0)
                        {
                            // Check TextCell of nested network
                            var nwlCell = cell.Cells[cell.Cells.Count - 1] as NWLTextCell;
                            if (nwlCell != null)
                            {
                                // The container's last child, when it is a text cell crossing the
                                // edge, makes the pass unfit; its text is padded further below.
                                if (nwlCell.AbsoluteBounds.Left < xWindowwidth && nwlCell.AbsoluteBounds.Right > xWindowwidth)
                                {
                                    fUnfitElements = true;
                                }
                            }
                        }
                        continue;
                    }
                    // Cells crossing the edge or lying wholly past it mark the pass unfit;
                    // connection cells do not feed the shift because they are stretched instead of
                    // moved.
                    if (cell.Right > xWindowwidth)
                    {
                        fUnfitElements = true;
                        if (!(cell is NWLConnectionCell) && (xWindowwidth - cell.Left) > xOverlap)
                            xOverlap = xWindowwidth - cell.Left;
                    }
                }
                #endregion

                #region TextCells Page-Breaks
                // Nothing crosses the current edge, so the page walk ends here.
                if (fUnfitElements == false)
                    break;

                // Marks cells that already grew in this pass so the shifting loop below does not
                // also move them.
                bool[] gaetowf = new bool[networkCells.Count];
                for (int i = 0; i < networkCells.Count; i++)
                    gaetowf[i] = false;

                for (int i = 0; i < networkCells.Count; ++i)
                {
                    GfxCell cell = networkCells[i];
                    int nIncrease = 0;

                    #region Insert possibly needed delimiters in textCell
                    if (cell is NWLTextCell)
                    {
                        continue;
                    }
                    else if (cell is GfxContainerCell && cell.Cells.Count > 0)
                    {
                        // TextCells of nested networks
                        var nwlCell = cell.Cells[cell.Cells.Count - 1] as NWLTextCell;
                        if (nwlCell != null)
                        {
                            if (nwlCell.AbsoluteBounds.Left < xWindowwidth && nwlCell.AbsoluteBounds.Right > xWindowwidth)
                            {
                                #region Check for possible TextBreak (Delimiter)
                                fUnfitElements = true;
                                int nCharacters = 0;
                                // Detaching the handler keeps the padding inserted below from
                                // reaching TextChangedHandler.
                                nwlCell.TextChanged -= _ehHelper.TextChangedHandler;
                                // If that one didn't fit, cell needs more space ...
                                int nCharIndex = GetPageBreakCharIndex(xWindowwidth, nwlCell);
                                // Searches backwards from the character at the edge over that many
                                // characters, so only delimiters from index 1 up to the edge
                                // character are found.
                                int nLastIndexOfToken = nwlCell.Text.LastIndexOfAny(Common.TokenDelimiters(), nCharIndex, nCharIndex);
                                // Check wether token was found somewhere BEFORE the given breakpoint
                                if (nLastIndexOfToken > 0 && nLastIndexOfToken < nCharIndex)
                                {
                                    // Break after the delimiter: the padding fills the gap between
                                    // the delimiter and the edge so the rest of the text starts on
                                    // the next page.
                                    stednabfwattawot = CreateStringBreakTextByDelimiter(nwlCell, xWindowwidth, nLastIndexOfToken, " ", nCharIndex);
                                    nCharacters = nLastIndexOfToken + 1;

                                    if (nCharacters >= 0 && nCharacters < nwlCell.Text.Length)
                                    {
                                        // Padding goes right after the delimiter; the cell's
                                        // preferred width minus its current width is how far it
                                        // and its parents must grow.
                                        nwlCell.Text = nwlCell.Text.Insert(nLastIndexOfToken + 1, stednabfwattawot);
                                        Size szCell = nwlCell.GetPreferredSize(this._metrics.Graphics);
                                        int cx1 = szCell.Width;
                                        nIncrease = (cx1 - (nwlCell.AbsoluteBounds.Width));

                                        if (Options.Singleton.PrintMarkConnections)
                                        {
                                            using (Font fntText = new Font(Options.Singleton.Font, Options.Singleton.FontSize))
                                            {
                                                SizeF szThisOne = _metrics.Graphics.MeasureString(nwlCell.Text.Substring(0, nLastIndexOfToken), fntText);
                                                // The left label sits after the measured width of
                                                // the text up to the delimiter plus a fixed 76 from
                                                // the cell's left, the right label 15 left of the
                                                // edge; both wait for the labelling step.
                                                var leftPoint = new TmpTextBreak(nwlCell.AbsoluteBounds.Left + (int)szThisOne.Width + 76, nwlCell, true);
                                                var rightPoint = new TmpTextBreak(xWindowwidth - 15, nwlCell, false);
                                                lstPageBreakLabels.Add(new Tuple<TmpTextBreak, TmpTextBreak>(leftPoint, rightPoint));
                                            }
                                        }
                                    }
                                    else
                                        continue; // go to next textcell
                                }
                                else
                                {
                                    // Token contained no space to allow break, so just cut the text with token at paper border
                                    int nLastIndex;
                                    // No usable delimiter: only the edge character index is taken,
                                    // and the padding string is inserted around it.
                                    stednabfwattawot = CreateStringBreakTextByPage(nwlCell, xWindowwidth, stPageBreakString, out nLastIndex);

                                    // Predict insertion of new token string
                                    int nInsertCount;
                                    // Tag identifies the text cell across passes, and earlier
                                    // insertions move the insertion point back one character each.
                                    // With the edge at index 40 and padding of length 8, the first
                                    // insertion goes at 40 - 1 - 4 = 35; with one earlier
                                    // insertion the next is 40 - 1 - 4 = 35, with two 34.
                                    if (dictiTextCells.TryGetValue(nwlCell.Tag, out nInsertCount))
                                    {
                                        nCharacters = nLastIndex - nInsertCount - stednabfwattawot.Length / 2;
                                        if (nCharacters >= 0 && nCharacters < nwlCell.Text.Length)
                                        {
                                            ++nInsertCount;
                                            nwlCell.Text = nwlCell.Text.Insert(nCharacters, stednabfwattawot);
                                            dictiTextCells[nwlCell.Tag] = nInsertCount;
                                        }
                                        else
                                            continue; // go to next textcell
                                    }
                                    else // This is the first time we insert into this current textcell
                                    {
                                        // First insertion into this cell: one character before the
                                        // edge, less half the padding length; the count for the
                                        // cell then starts at 1.
                                        nCharacters = nLastIndex - 1 - stednabfwattawot.Length / 2;

                                        if (nCharacters >= 0 && nCharacters < nwlCell.Text.Length)
                                        {
                                            nwlCell.Text = nwlCell.Text.Insert(nCharacters, stPageBreakString);
                                            dictiTextCells[nwlCell.Tag] = 1; // Add new value to DICT
                                        }
                                        else
                                            continue; // go to next textcell
                                    }
                                    // Growth is measured the same way as in the delimiter case.
                                    Size szCell = nwlCell.GetPreferredSize(this._metrics.Graphics);
                                    int cx1 = szCell.Width;
                                    nIncrease = (cx1 - (nwlCell.AbsoluteBounds.Width));

                                    if (Options.Singleton.PrintMarkConnections)
                                    {
                                        // Both labels of a cut without delimiter sit at the edge
                                        // itself.
                                        var leftPoint = new TmpTextBreak(xWindowwidth, nwlCell, true);
                                        var rightPoint = new TmpTextBreak(xWindowwidth, nwlCell, false);
                                        lstPageBreakLabels.Add(new Tuple<TmpTextBreak, TmpTextBreak>(leftPoint, rightPoint));
                                    }
                                }

                                // Only growth is applied; the same increase widens the text cell,
                                // its container, the network cell and its hosting control, so the
                                // printed area keeps room for the longer text.
                                if (nIncrease > 0)
                                {
                                    nBiggestW3IDiff = Math.Max(nIncrease, nBiggestW3IDiff);

                                    nwlCell.Width += nIncrease;
                                    cell.Width += nIncrease;
                                    _networkCell.Width += nIncrease;
                                    ((System.Windows.Forms.Control)_networkCell.Control).Width += nIncrease;
                                    gaetowf[i] = true;
                                }
                                #endregion
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                // The gap added to the shift is the larger of the biggest text growth and 4.5
                // rows: with rows of 20 the minimum is 90, while a text cell that grew by 120
                // raises it to 120.
                if (nBiggestW3IDiff > 0 && nBiggestW3IDiff > (int)(4.5f * _iHeight))
                    xOverlap += nBiggestW3IDiff;
                else
                    xOverlap += (int)(4.5f * _iHeight);

                // Bridging connections are collected here and appended after both loops, so
                // neither loop sees them in this pass.
                LList<NWLConnectionCell> newconnectors = new LList<NWLConnectionCell>();
                for (int i = 0; i < networkCells.Count; i++)
                {
                    AbstractNWLConnectorCell cnctr = networkCells[i] as AbstractNWLConnectorCell;
                    if (cnctr != null)
                    {
                        // Vertical middle of the connector, used to match neighbours on the same
                        // row.
                        int yConnector = (cnctr.Top + cnctr.Bottom) / 2;

                        bool fMove = true;
                        NWLBoxCell box = null;
                        for (int b = 0; b < boxes.Count; b++)
                        {
                            box = boxes[b];

                            // A connector on the right edge of a wide straddling box (within 2
                            // pixels, at a row inside the box) is pinned: it is marked NonMovable
                            // once, paired with the connection starting at its right end on that
                            // row, and never shifted.
                            if (box.Top < yConnector && box.Bottom > yConnector && Math.Abs(cnctr.Left - box.Right) <= 2)
                            {
                                fMove = false;
                                if (!cnctr.NonMovable)
                                {
                                    cnctr.NonMovable = true;
                                    // Find aligned connection
                                    NWLConnectionCell connector = null;
                                    for (int c = 0; c < networkCells.Count; c++)
                                    {
                                        GfxCell cell = networkCells[c];
                                        if (!(cell is NWLConnectionCell))
                                            continue;
                                        if ((cell.Top == yConnector || cell.Bottom == yConnector) && Math.Abs(cell.Left - cnctr.Right) <= 2)
                                        {
                                            connector = cell as NWLConnectionCell;
                                            break;
                                        }
                                    }
                                    cnctrs.Add(cnctr);
                                    connects.Add(connector);
                                }
                            }
                        }

                        if (fMove == false)
                            continue;

                        // A connector crossing the edge moves right by the shift; if it started
                        // left of the edge, a zero-height connection as wide as the shift fills
                        // the gap it leaves.
                        if (cnctr.Right > xWindowwidth)
                        {
                            if (cnctr.Left < xWindowwidth)
                            {
                                NWLConnectionCell newConnector;
                                newConnector = new NWLConnectionCell();
                                newConnector.Height = 0;
                                newConnector.Width = xOverlap;
                                newConnector.Location = new Point(cnctr.Left, yConnector);
                                newConnector.Attributes = cnctr.Attributes;
                                newconnectors.Add(newConnector);
                            }
                            cnctr.Location = new Point(cnctr.Left + xOverlap, cnctr.Top);
                        }
                        else
                        {
                            // A connector left of the edge still moves when the box or container
                            // starting at its right end straddles the edge and is narrower than
                            // the wide-cell limit, because that cell is shifted as a whole below.
                            GfxCell cellToShift = null;
                            for (int j = 0; j < networkCells.Count; j++)
                            {
                                GfxCell cell = networkCells[j];
                                if (!(cell is NWLBoxCell) && !(cell is GfxContainerCell))
                                    continue;
                                if (cell.Top < yConnector && cell.Bottom > yConnector && Math.Abs(cnctr.Right - cell.Left) <= 2)
                                {
                                    cellToShift = cell;
                                    break;
                                }
                            }
                            if (cellToShift != null && cellToShift.Left < xWindowwidth && cellToShift.Right > xWindowwidth
                                && cellToShift.Width < _xWindowWidth - 5 * _iHeight)
                            {
                                NWLConnectionCell newConnector;
                                newConnector = new NWLConnectionCell();
                                newConnector.Height = 0;
                                newConnector.Width = xOverlap;
                                newConnector.Location = new Point(cnctr.Left, yConnector);
                                newConnector.Attributes = cnctr.Attributes;
                                newconnectors.Add(newConnector);
                                cnctr.Location = new Point(cnctr.Left + xOverlap, cnctr.Top);
                            }
                        }
                    }
                }

                for (int i = 0; i < networkCells.Count; i++)
                {
                    GfxCell cell = networkCells[i];

                    // Wide boxes starting left of the edge stay put; connectors were handled above
                    // and text cells move with their containers.
                    if ((cell is NWLBoxCell && cell.Left < xWindowwidth && !(cell.Width < _xWindowWidth - 5 * _iHeight))
                        || cell is AbstractNWLConnectorCell || cell is NWLTextCell)
                        continue;

                    if (cell.Right > xWindowwidth)
                    {
                        // A straddling contact moves right by the shift and leaves a bridging
                        // connection; the container sitting on top of it (bottom within 5 pixels
                        // of the contact's top, inside its horizontal span) moves with it and is
                        // marked so it is not moved again.
                        if (cell is NWLContactCell && cell.Left < xWindowwidth)
                        {
                            NWLConnectionCell newConnector;
                            newConnector = new NWLConnectionCell();
                            newConnector.Height = 0;
                            newConnector.Width = xOverlap;
                            newConnector.Location = new Point(cell.Left, (cell.Top + cell.Bottom) / 2);
                            newConnector.Attributes = Attrs.Label;
                            newconnectors.Add(newConnector);

                            for (int j = 0; j < networkCells.Count; j++)
                            {
                                GfxCell c = networkCells[j];
                                if (c is GfxContainerCell && c.Left >= cell.Left && c.Right <= cell.Right && Math.Abs(c.Bottom - cell.Top) <= 5)
                                {
                                    c.Location = new Point(cell.Left + xOverlap, c.Top);
                                    gaetowf[j] = true;
                                    break;
                                }
                            }
                            cell.Location = new Point(cell.Left + xOverlap, cell.Top);
                        }
                        else if (cell is NWLConnectionCell && cell.Left < xWindowwidth)
                        {
                            // Straddling connections stretch by the shift instead of moving; their
                            // vertical line moves only when it lies past the edge.
                            cell.Width = cell.Width + xOverlap;
                            if (cell.Left + ((NWLConnectionCell)cell).VerticalLinePos > xWindowwidth)
                            {
                                ((NWLConnectionCell)cell).VerticalLinePos += xOverlap;
                            }
                        }
                        else if (!gaetowf[i])
                        {
                            // Any other cell past the edge moves unless it grew in the text step.
                            cell.Location = new Point(cell.Left + xOverlap, cell.Top);
                        }
                    }
                }

                // New bridging connections join the collection now, so the next pass tests them
                // against the next edge.
                for (int i = 0; i < newconnectors.Count; i++)
                    networkCells.Add(newconnectors[i]);

                // The next pass tests one window width further right.
                xWindowwidth += _xWindowWidth;
            }

            // Connect all elements that were disconnected by a line break
            LList<NWLConnectionCell> vconnectors = new LList<NWLConnectionCell>();
            // Pinned connectors stayed at the box edge while the connection paired with them may
            // have moved, so a connection from the connector's right end to that connection's left
            // closes the gap; pairs without an aligned connection get none.
            for (int i = 0; i < cnctrs.Count; ++i)
            {
                AbstractNWLConnectorCell cnctr = cnctrs[i];
                NWLConnectionCell connector = connects[i];

                int yConnector = (cnctr.Top + cnctr.Bottom) / 2;

                if (connector != null)
                {
                    NWLConnectionCell newConnector;
                    newConnector = new NWLConnectionCell();
                    newConnector.Height = 0;
                    newConnector.Width = connector.Left - cnctr.Right;
                    newConnector.Location = new Point(cnctr.Right, yConnector);
                    newConnector.Attributes = Attrs.Label;
                    vconnectors.Add(newConnector);
                }
            }

            // add new elements to the network
            for (int i = 0; i < vconnectors.Count; ++i)
                networkCells.Add(vconnectors[i]);

            // add pagebreak label
            if (Options.Singleton.PrintMarkConnections)
            {
                GfxCellCollection pnetworkCells = _networkCell.Cells;

                for (int i = 0; i < pnetworkCells.Count; ++i)
                {
                    GfxCell cell = pnetworkCells[i];

                    if (!(cell is NWLConnectionCell))
                        continue;

                    // Label edges sit two rows left of each window-width multiple: with a window
                    // of 1000 and rows of 20 they are 960, 1960 and so on, up to the connection's
                    // right end.
                    for (int xWnd = _xWindowWidth - 2*_iHeight; xWnd < cell.Right; xWnd += _xWindowWidth)
                    {
                        // Label position, two rows past the tested edge, which is back on the
                        // window-width multiple.
                        int xWnd_pl = xWnd + 2 * _iHeight;
                        if (cell.Left < xWnd && cell.Right > xWnd && cell is NWLConnectionCell)
                        {
                            if (lstPageBreakLabels.Count > 0)
                            {
                                // Pending text-break pairs whose left label lies at or before this
                                // label position are numbered before this connection's label;
                                // walking backwards allows removing pairs while iterating.
                                for (int j = lstPageBreakLabels.Count; j-- > 0;)
                                {
                                    var pb = lstPageBreakLabels[j];
                                    if (pb.Item1.X <= xWnd_pl)
                                    {
                                        // D3 pads the number to three digits, so 7 becomes 007;
                                        // both labels of a pair share one number.
                                        pb.Item1.Cell.AddPageBreakLabel(
                                            new PageBreakLabel(_nPageBreakIndex.ToString("D3"), pb.Item1.X, pb.Item1.LeftToRight));
                                        pb.Item2.Cell.AddPageBreakLabel(
                                            new PageBreakLabel(_nPageBreakIndex.ToString("D3"), pb.Item2.X, pb.Item2.LeftToRight));
                                        lstPageBreakLabels.Remove(pb);
                                        ++_nPageBreakIndex;
                                    }
                                }
                            }

                            ((NWLConnectionCell)cell).AddPageBreakLabel(
                                new PageBreakLabel(_nPageBreakIndex.ToString("D3"), xWnd + 2 * _iHeight, false));

                            ++_nPageBreakIndex;
                        }
                    }
                }

                // Text-break pairs not placed beside any connection label are numbered last,
                // ordered by their left x, and the list is cleared.
                if (lstPageBreakLabels.Count > 0)
                {
                    foreach (var pb in lstPageBreakLabels.OrderBy(p => p.Item1.X))
                    {
                        pb.Item1.Cell.AddPageBreakLabel(
                            new PageBreakLabel(_nPageBreakIndex.ToString("D3"), pb.Item1.X, pb.Item1.LeftToRight));
                        pb.Item2.Cell.AddPageBreakLabel(
                            new PageBreakLabel(_nPageBreakIndex.ToString("D3"), pb.Item2.X, pb.Item2.LeftToRight));
                        ++_nPageBreakIndex;
                    }
                    lstPageBreakLabels.Clear();
                }
            }
        }

        // operator boxes, etc. are bring to front so that they are drawn in over connections.
        private void BringOperatorsToFront()
		{
			GfxCellCollection networkCells = _networkCell.Cells;

			// The list is taken before anything moves: connections, then connectors, then
			// containers and text cells. Removing and appending each in that order leaves all
			// other cells at the start of the collection, followed by connections, connectors, and
			// containers and text cells, each group keeping its previous relative order.
			LList<GfxCell> elementsToBringToFront = networkCells.Where(p => p is NWLConnectionCell).ToLList();
			elementsToBringToFront.AddRange(networkCells.Where(p => p is AbstractNWLConnectorCell));
			elementsToBringToFront.AddRange(networkCells.Where(p => (p is GfxContainerCell || p is NWLTextCell)));

			for (int i = 0; i < elementsToBringToFront.Count; ++i)
			{
				// The index is looked up each time because every removal shifts the cells after
				// it.
				int index = networkCells.IndexOf(elementsToBringToFront[i]);
				if (index > -1)
				{
					networkCells.RemoveAt(index);
					networkCells.Add(elementsToBringToFront[i]);
				}
			}
		}

		// Draws the title, comment and name of a network
		private void DrawNetworkHeader()
		{
			// Operand heights restart at one standard row here; SetOperandHeight adds the optional
			// rows later.
			_iVariableOperandHeight = _metrics.StandardHeight;
			_iOtherOperandHeight = _metrics.StandardHeight;

			// Header cells start right of the network label column, and networkWidth is the rest
			// of the window less one row. A label width of 100 and rows of 20 give xOffset 126
			// and, in a window of 1000, a width of 854.
			int xOffset = _metrics.NetworkLabelWidth + 16 + _iHeight / 2;                            // no labels to the left - so the space is used to increase the width
			int networkWidth = _xWindowWidth - xOffset - _iHeight;
            // Zero is raised to 1 because networkWidth is used as a divisor when measuring header
            // lines.
            if (networkWidth == 0)
                networkWidth = 1;

            // Running y for stacking header cells, starting one pixel from the top.
            int yOffset = 1;
			// Most recently placed header cell; used for vertical neighbour links, and while it is
			// null the new cell becomes the network's RightCell.
			GfxCell lastCell = null;

			// Title
			if (Options.Singleton.ShowNetworkTitle)
			{
				NWLTextCell cellTitle = new NWLTextCell();
				AbstractTextCellContext contextTitle = null;

				// The context factory is optional; without it header cells get no context.
				if (_contexts != null)
				{
					contextTitle = _contexts.Create(ContextType.Empty);
					cellTitle.SetContext(contextTitle);
				}
				if (_inw.Title != null)
					cellTitle.Text = _inw.Title;
				else
					cellTitle.Text = "";

                // The adapter sees the cell after its text is set and before its tag, attributes
                // and handler are assigned.
                _adapter.ProcessTitleChanged(_inw, cellTitle);

				// The tag combines the network id with a per-kind constant, so the title, comment
				// and label cells of one network get distinct tags.
				cellTitle.Tag = NWLElementPosition.Combine(_inw.Id, 1L << 44);
				cellTitle.Attributes = Attrs.Title;
				// Header text is editable only offline and when the object is not read-only.
				cellTitle.Editable = !_bInOnlineMode && !_bReadOnly;
				cellTitle.TextChanged += _ehHelper.TextChangedHandler;
				cellTitle.Alignment = StringAlignment.Near;
				cellTitle.MultiLine = true;
				cellTitle.Location = new Point(xOffset, yOffset);
				_networkCell.Cells.Add(cellTitle);
				// The title points left to the network cell and right to itself.
				cellTitle.LeftCell = _networkCell;
				cellTitle.RightCell = cellTitle;
				if (lastCell == null) _networkCell.RightCell = cellTitle;

				lastCell = cellTitle;

				// Height is summed over CRLF-separated lines: each takes its measured width
				// divided by networkWidth, plus one, rows of _iHeight - 1, and the rectangle is
				// offset by the previous line's height each time. With width 854 and rows of 20, a
				// 900-wide line takes 2 rows (38) and a short one 1 row (19), 57 in total.
				string[] lineTitle = cellTitle.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				Rectangle titleRect = new Rectangle(xOffset, 0, networkWidth, 0);
				foreach (string txt in lineTitle)
				{
					titleRect.Offset(0, titleRect.Height);
					Size size = _metrics.GetSize(txt, Attrs.Title); int nLines = (size.Width / networkWidth) + 1;
					titleRect.Height = nLines * (_iHeight - 1);
				}
				if (titleRect.Height == 0)
					titleRect.Height += _iHeight;

				// The cell spans the full network width and the summed height; the next header
				// cell starts one pixel below it.
				cellTitle.Size = new Size(networkWidth, titleRect.Bottom);
				yOffset += titleRect.Bottom + 1;
			}

			// Comment
			if (Options.Singleton.ShowNetworkComment)
			{
				NWLTextCell cellComment = new NWLTextCell();
				AbstractTextCellContext contextComment = null;

				if (_contexts != null)
				{
					contextComment = _contexts.Create(ContextType.Empty);
					cellComment.SetContext(contextComment);
				}
				if (_inw.Comment != null)
				{
					// Unlike the title, the comment is trimmed before display.
					cellComment.Text = _inw.Comment.Trim();
				}
				else
					cellComment.Text = "";

				_adapter.ProcessCommentChanged(_inw, cellComment);

				cellComment.Tag = NWLElementPosition.Combine(_inw.Id, 7L << 44);
				cellComment.Attributes = Attrs.Comment;
				cellComment.Editable = !_bInOnlineMode && !_bReadOnly;
				cellComment.TextChanged += _ehHelper.TextChangedHandler;
				cellComment.Alignment = StringAlignment.Near;
				cellComment.MultiLine = true;
				cellComment.Location = new Point(xOffset, yOffset);
				_networkCell.Cells.Add(cellComment);
				cellComment.LeftCell = _networkCell;
				cellComment.RightCell = cellComment;
				if (lastCell == null) _networkCell.RightCell = cellComment;
				// Links the comment vertically under the title when a title is shown.
				BoxTreePainter.SetMutualVerticalNeighborLinks(cellComment, lastCell as INeighborCells);
				lastCell = cellComment;

				string[] lines = cellComment.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				Rectangle rect = new Rectangle(xOffset, 0, networkWidth, 0);
				foreach (string txt in lines)
				{
					rect.Offset(0, rect.Height);
					Size size = _metrics.GetSize(txt, Attrs.Comment); int nLines = (size.Width / networkWidth) + 1;
					rect.Height = nLines * (_iHeight - 1);
				}
				if (rect.Height == 0)
					rect.Height += _iHeight;

				cellComment.Size = new Size(networkWidth, rect.Bottom);
				// No extra pixel is added after the comment, unlike after the title.
				yOffset += rect.Bottom;
			}

			// nextRow counts rows between header and tree: 1 without a label, 2 with one. The tree
			// start point set below is the label column plus 16 across and yOffset plus nextRow
			// rows down.
			int nextRow = 1;

			// Label
			if (!string.IsNullOrEmpty(_inw.Label) || _adapter.HandleLabelChanged(_inw))
			{
				// A label is shown when it has text or the adapter asks for it, and starts one
				// connector width lower.
				yOffset += _iConnectorWidth;
				NWLTextCell cellLabel = new NWLTextCell();
				LabelTextCellContext contextLabel = null;

				if (_contexts != null)
				{
					// The factory must return a LabelTextCellContext for ContextType.Label,
					// because the result is used at once.
					contextLabel = _contexts.Create(ContextType.Label) as LabelTextCellContext;
					contextLabel.HelpButtonDisabled = true;
					cellLabel.SetContext(contextLabel);
				}
				// A label ending with a closing brace after trimming is shown verbatim; otherwise
				// a colon is appended, so L1 shows as L1: and a null label as just the colon.
				if ((_inw.Label ?? string.Empty).Trim().EndsWith("}"))
				{
					// user has entered a pragma
					cellLabel.Text = _inw.Label;
				}
				else
				{
					cellLabel.Text = _inw.Label + ":";
				}

                _adapter.ProcessLabelChanged(_inw, cellLabel);

				cellLabel.Tag = NWLElementPosition.Combine(_inw.Id, 2L << 44);
				cellLabel.Attributes = Attrs.Label;
				cellLabel.Editable = !_bInOnlineMode && !_bReadOnly;
				cellLabel.TextChanged += _ehHelper.TextChangedHandler;
				cellLabel.Alignment = StringAlignment.Near;
				cellLabel.Location = new Point(xOffset, yOffset);
				_networkCell.Cells.Add(cellLabel);
				cellLabel.LeftCell = _networkCell;
				cellLabel.RightCell = cellLabel;
				if (lastCell == null) _networkCell.RightCell = cellLabel;
				BoxTreePainter.SetMutualVerticalNeighborLinks(cellLabel, lastCell as INeighborCells);
				lastCell = cellLabel;
				// The label's size comes from the metrics for its own text, not from the network
				// width.
				cellLabel.Size = _metrics.GetSize(cellLabel);
				++nextRow;
			}

			// the network start point is calculated below the header
			_p = new Point(_metrics.NetworkLabelWidth + 16, yOffset + nextRow * _iHeight);
		}

		// calculates the height of each operand
		private void SetOperandHeight()
		{
			// Operand comments grow both operand heights, while symbol comments and symbol
			// addresses grow only the variable operand height.
			if (Options.Singleton.ShowOperandComment)
			{
				// With fixed-size operands the comment area is as tall as the configured number of
				// lines, measured as that many single-space lines joined by CRLF; otherwise one
				// row is added.
				if (Options.Singleton.FixedSizeOperand)
				{
					NWLTextCell cmeOperand = new NWLTextCell();
					string[] lineOperand = new string[Options.Singleton.OperandCommentHeight];
					for (int ni = 0; ni < Options.Singleton.OperandCommentHeight; ni++)
						lineOperand[ni] = " ";
					Size size = _metrics.GetSize(String.Join("\r\n", lineOperand), Attrs.Comment);
					_iVariableOperandHeight += size.Height;
					_iOtherOperandHeight += size.Height;
				}
				else
				{
					_iVariableOperandHeight += _iHeight;
					_iOtherOperandHeight += _iHeight;
				}
			}
			// Symbol comments follow the same fixed-size rule with their own line count.
			if (Options.Singleton.ShowSymbolComment)
			{
				if (Options.Singleton.FixedSizeOperand)
				{
					NWLTextCell cmeSymbol = new NWLTextCell();
					string[] lineSymbol = new string[Options.Singleton.SymbolCommentHeight];
					for (int ni = 0; ni < Options.Singleton.SymbolCommentHeight; ni++)
						lineSymbol[ni] = " ";
					Size size = _metrics.GetSize(String.Join("\r\n", lineSymbol), Attrs.Comment);
					_iVariableOperandHeight += size.Height;
				}
				else
				{
					_iVariableOperandHeight += _iHeight;
				}
			}
			// A shown symbol address adds one row to variable operands only.
			if (Options.Singleton.ShowSymbolAddress)
			{
				_iVariableOperandHeight += _iHeight;
			}
			// The tree start moves down by the full variable operand height, and that y is kept as
			// the tree top.
			_p.Y += _iVariableOperandHeight;
			_yTreeTop = _p.Y;
			// Address mode shifts the tree one row right.
			if (_dmGlobalMode == NWLDisplayMode.Address)
				_p.Offset(_iHeight, 0);
		}

		// Paints all subnetworks and marks the network read only if it is corrupted
		private void DrawBoxedNetwork(BranchExplorer branchExplorer)
		{
			// Branches may be null; the initial subnetwork then stays 0.
			_branches = branchExplorer.Branches;

			// Determine initial subnetwork 
			int iInitialSubnetwork = 0;
			if (_branches != null)
			{
				iInitialSubnetwork = branchExplorer.InitialSubnetwork;
			}

			// Floating subnetworks in a network with more than one item make the cell read-only,
			// even in online mode.
			if ((branchExplorer.FloatingSubnetworks != null) && (_inw.NetworkItemCount > 1))
			{
				_networkCell.IsReadOnly = true;                         // subnetworks are to be separated
			}

            // determine boundings of subnetworks
            int nSubnetworksCount = _inw.NetworkItemCount;
			// One slot per network item, filled as trees are painted in index order.
			_snis = new SubNetworkInfo[nSubnetworksCount];

			bool bDisconnected = false;
			bool bFragmented = false;		

			if (_branches != null)
			{
				int[] subnetworks = branchExplorer.FloatingSubnetworks;

				if (subnetworks != null)
				{
					// For each floating subnetwork, any later subnetwork that is the source of an
					// input or output branch marks the network fragmented; earlier indices are not
					// checked.
					foreach (int nSubnetworkIndex in subnetworks)
					{
						int i = nSubnetworkIndex + 1;

						// The tree has not been found in the output of a branch, nor has it
						// been series wired.
						while (i < nSubnetworksCount)
						{
							bool bConnected = (Common.GetInputBranchBySource(_branches, i) != null) ||
								              (Common.GetOutputBranchBySource(_branches, i) != null);
							
							if (bConnected)
							{
								bFragmented = true;
							}

							++i;
						}
					}
				}
			}

			LList<LegacyBranchCellsInfo> legacyBranchCellsInfos = new LList<LegacyBranchCellsInfo>();
			// Legacy split points are gathered in item order; in online declaration mode each gets
			// a constant online value of 0, otherwise none.
			for (int ni = 0; ni < _inw.NetworkItemCount; ni++)
			{
				IOperand splitPoint = _inw.GetSplitPoint(ni);
				if (splitPoint != null)
				{
					LegacyBranchCellsInfo legacyBranchCellsInfo = new LegacyBranchCellsInfo(splitPoint.OperandExpr);

					if (_bInOnlineMode && (_dmGlobalMode == NWLDisplayMode.Declaration))
					{
						legacyBranchCellsInfo.Online = new NWLConstantOnlineValue(0u);
					}
					else
					{
						legacyBranchCellsInfo.Online = null;
					}

					legacyBranchCellsInfos.Add(legacyBranchCellsInfo);
				}
			}

			LegacyBranchExplorer legacyBranchExplorer = new LegacyBranchExplorer(_inw);

			// Legacy branches are converted only when the explorer found no branches; destinations
			// are added without checks.
			if ((legacyBranchExplorer.BranchInfo != null) && (_branches == null))
			{
				_branches = new LDictionary<int, BranchInformation>();

				foreach (LegacyBranchInfo legacyBranchInfo in legacyBranchExplorer.BranchInfo)
				{
					BranchInformation b = new BranchInformation(legacyBranchInfo.SourceSubnetworkId);

					LegacyBranchCellsInfo legacyBranchCellsInfo = new LegacyBranchCellsInfo(legacyBranchInfo.Name);

					foreach (int i in legacyBranchInfo.Destinations)
					{
						b.AddDestinationNoCheck(i);
					}

					_branches.Add(legacyBranchInfo.Index, b);
				}
			}

			// calculate subnetworks
			for (int n = 0; n < nSubnetworksCount; ++n)
			{
				IBoxTree root = _inw.GetTree(n);

				// Check whether we have found a subnetwork at index n
				if (root != null)
				{
					// The subnetwork owns the slice of the cell collection between StartIndex,
					// taken before painting, and EndIndex, taken after, so everything the
					// BoxTreePainter appends belongs to it.
					SubNetworkInfo sniThis = new SubNetworkInfo(n);

					// HiddenInsertion follows the last painted tree: an assign tree gives Middle
					// or None depending on a return or jump output in the first case, End in the
					// other, and any other tree gives None; with several items it is overwritten
					// with End after the loop.
					if (root is IBoxTreeAssign)
					{
						if ((Ad.IsSafetyEditor == true))
						{
							_networkCell.HiddenInsertion = (root as IBoxTreeAssign).Outputs.List.Any(iop => (iop != null) && (iop.Flags.Return || iop.Flags.Jump)) ? Pos.Middle : Pos.None;
						}
						else
						{
							_networkCell.HiddenInsertion = Pos.End;
						}
					}
					else
					{
						_networkCell.HiddenInsertion = Pos.None;
					}
					// The metrics carry the operand heights into the tree painter.
					_metrics.VariableOperandHeight = _iVariableOperandHeight;
					_metrics.OtherOperandHeight = _iOtherOperandHeight;

                    INWLImplementationObject impl = null;

                    if (_inw is INetwork2)
					{
						impl = (_inw as INetwork2).ImplObj;
					}

					sniThis.StartIndex = _networkCell.Cells.Count;
					// A subnetwork fed by a branch takes its boolean input state from the branch
					// source's info, so that source must have a lower index and a tree, or its
					// slot is still null.
					BranchInformation inputBranch = Common.GetInputBranchBySource(_branches, n);
					if (inputBranch != null)
					{
						int sourceBranchIndex = inputBranch.Source;
						sniThis.InputIsBoolean = _snis[sourceBranchIndex].OutputIsBoolean;
					}
					// Existing start points are kept only in the subnetwork the selection points
					// to.
					bool fyKeepStartPoints = (_startPoint != null) && (_startPoint.CurrentNetwork.Id == _inw.Id)
						&& (_startPoint.IndexNetworkItem == n);
					BoxTreePainter treePainter = new BoxTreePainter(_adapter, _networkCell, _nProjectHandle,
						_guidObject, impl, root, _metrics, _ehHelper, legacyBranchCellsInfos, _dmGlobalMode, this.OnlineState,
						_bInOnlineMode, _bFlowControlEnabled, _monitor, _ovTable, _contexts, _stActionName, _onlinePowerRail, _branches, sniThis, _table, _startPoint,
						fyKeepStartPoints, n == iInitialSubnetwork, _bPrint, _bReadOnly, _inw.OutCommented, _pinGroupsOfObject);

					// The painter walks the tree and appends its cells to the network cell.
					root.Visit(treePainter);

					sniThis.EndIndex = _networkCell.Cells.Count;
					// Branch ids on both ends are stored for layout; an output id of -1 means the
					// subnetwork feeds no branch.
					sniThis.VarIdOut = Common.GetOutputBranch(_branches, n);
					sniThis.VarIdIn = Common.GetInputBranch(_branches, n);
					sniThis.Formation = treePainter.Formation;
					_snis[n] = sniThis;

					// Any closed branch switches line breaks off for the whole network.
					if (treePainter.HasClosedBranch == true)
					{
						_bLineBreaksEnabled = false;									// Closing branches do not work properly with line breaks
					}
				}

				// Root paths classify each index: an empty path must belong to a listed floating
				// subnetwork, a single -1 is an inner level of a closing tree, and any other path
				// must start at the initial subnetwork; otherwise the network counts as
				// disconnected.
				if (branchExplorer.RootPaths != null)
				{
					LList<int> path = branchExplorer.RootPaths[n];

					if (path.Count == 0)
					{
						// We're dealing with a floating subnetwork.
						// First check if current index corresponds to a floating subnetwork.
						bool bIsFloating = false;

						int[] subnetworks = branchExplorer.FloatingSubnetworks;

						if (subnetworks != null)
						{
							foreach (int nFloatingSubnetworkIndex in subnetworks)
							{
								if (nFloatingSubnetworkIndex == n)
								{
									bIsFloating = true;
									break;
								}
							}
						}

						if (!bIsFloating)
						{
							bDisconnected = true;
						}
					}
					else if ((path.Count == 1) && (path[0] == -1))
					{
						// We're on inner level within a closing tree
					}
					else if (path.Count > 0)
					{
						if (path[0] != iInitialSubnetwork)
						{
							// we're not dealing with the initial subnetwork but that doesn't mean it is serially wired.
							bDisconnected = true;
						}
					}
				}
			}

			// With more than one subnetwork insertion is only offered at the end.
			if (nSubnetworksCount > 1)
			{
				_networkCell.HiddenInsertion = Pos.End;
			}

			// At most one warning is added, in this order of precedence: legacy branches,
			// fragmentation, disconnection. Each makes the cell read-only and is placed at a fixed
			// spot in the label column; in online mode none is added.
			if (legacyBranchCellsInfos.Count > 0)
			{
				// Add helper that the expression making up the split element is not supported
				if (!_bInOnlineMode)
				{
					NWLInformationCell infoCell = new NWLInformationCell();
					infoCell.Icon = Resources.InfoWarning;
					infoCell.Text = string.Format(Strings.NWLWarnCorruptedNetwork, Strings.NWLWarnLegacyBranchesUsage) + "\r\n\r\n" + Strings.NWLNetworkReadOnly;
					infoCell.OfferAutoRepair = false;
					_networkCell.IsReadOnly = true;

					infoCell.Location = new Point(_metrics.NetworkLabelWidth - 24, 18);
					infoCell.Size = new Size(16, 16);

					_networkCell.Cells.Add(infoCell);
				}
			}
			else if (bFragmented == true)
			{
				// Add helper that network is read only because some elements are disconnected
				if (!_bInOnlineMode)
				{
					NWLInformationCell infoCell = new NWLInformationCell();
					infoCell.Icon = Resources.InfoWarning;
					infoCell.Text = string.Format(Strings.NWLWarnCorruptedNetwork, Strings.NWLWarnStandaloneTreeInBranch) + "\r\n\r\n" + Strings.NWLNetworkReadOnly;
					infoCell.OfferAutoRepair = false;
					_networkCell.IsReadOnly = true;

					infoCell.Location = new Point(_metrics.NetworkLabelWidth - 24, 18);
					infoCell.Size = new Size(16, 16);

					_networkCell.Cells.Add(infoCell);
				}
			}
			else if (bDisconnected == true)
			{
				// Add helper that network is read only because some elements are disconnected
				if (!_bInOnlineMode)
				{
					NWLInformationCell infoCell = new NWLInformationCell();
					infoCell.Icon = Resources.InfoWarning;
					infoCell.Text = string.Format(Strings.NWLWarnCorruptedNetwork, Strings.NWLWarnFragmentedBranch) + "\r\n\r\n" + Strings.NWLNetworkReadOnly;
					infoCell.OfferAutoRepair = false;
					_networkCell.IsReadOnly = true;

					infoCell.Location = new Point(_metrics.NetworkLabelWidth - 24, 18);
					infoCell.Size = new Size(16, 16);

					_networkCell.Cells.Add(infoCell);
				}
			}
		}

		/// <summary>
		/// Fills the NWLNetworkCell with the cells of the network.
		/// </summary>
		public void Paint()
		{
			// The header comes first because it fixes _p, the start of the tree area.
			DrawNetworkHeader();							// draw networks comment, title and label

			INetworkWithIL netWithIL = _inw as INetworkWithIL;

			// A power-rail online value exists only in an online, non-printing declaration or
			// address view of a graphical network; for a commented-out network it stays null.
			if ((((_dmGlobalMode == NWLDisplayMode.Declaration) || (_dmGlobalMode == NWLDisplayMode.Address)) &&
				((netWithIL == null) || (netWithIL.ILActive == false))) &&
				_bInOnlineMode == true && !_bPrint)
			{
				NWLConstantOnlineValue opv = null;

				if (_inw.OutCommented == false)
				{
					opv = new NWLPowerRailOnlineValue();
				}

				_onlinePowerRail = opv;
			}

			// With IL active no trees are painted here, and insertion is offered at the beginning
			// and the end.
			if ((netWithIL != null) && (netWithIL.ILActive == true))
			{
				_networkCell.HiddenInsertion = Pos.Begin | Pos.End;
			}
			else
			{
				// An empty network draws nothing below the header and offers no insertion.
				if (_inw.NetworkItemCount == 0)
				{
					_networkCell.HiddenInsertion = Pos.None;
				}
				else
				{
					// Order matters: operand heights must be known before trees are painted, and
					// painting fills _snis, which the layout reads.
					SetOperandHeight();							// each operand can display an optional comment, a symbol and/or an address
					BranchExplorer branchExplorer = new BranchExplorer(_inw);
					DrawBoxedNetwork(branchExplorer);
					LayoutAllSubnetworks(branchExplorer);
				}
			}

			GfxCellCollection networkCells = _networkCell.Cells;
			int nMinNetworkHeight = 0;

			// Network height is the lowest cell bottom, at least one row, plus 2: a lowest bottom
			// of 300 gives 302, then 322 with rows of 20 when the extra row below applies.
			for (int ni = 0; ni < networkCells.Count; ni++)		// height of the network
			{
				int nBottom = networkCells[ni].Bottom;
				if (nBottom > nMinNetworkHeight)
				{
					nMinNetworkHeight = nBottom;
				}
			}
			nMinNetworkHeight = Math.Max(nMinNetworkHeight, _iHeight);
			_networkCell.Height = nMinNetworkHeight + 2;

			// Workaround for assign and branch elements in FBD/LD that eat boxes' descender due to different row heights.
			if (((netWithIL == null) || (netWithIL.ILActive == false)) || Options.Singleton.ShowNetworkTitle || Options.Singleton.ShowNetworkComment)
				_networkCell.Height += _iHeight;

			// The power rail is a zero-width connection over the full height at the left of the
			// tree area, inserted at index 0; this happens after layout has used the subnetwork
			// index ranges.
			if (_dmGlobalMode == NWLDisplayMode.Declaration && ((netWithIL == null) || (netWithIL.ILActive == false))) // Add a row(connector) for the power rail
			{
				NWLConnectionCell rail = new NWLConnectionCell();
				// The rail is identified by this fixed tag rather than an item id.
				rail.Tag = "P0";
				rail.Location = new Point(_metrics.NetworkLabelWidth + 16 + _iHeight / 2 - 3, 0);
				rail.Height = _networkCell.Height;
				rail.Width = 0;
				rail.Attributes = Attrs.Label;
				rail.Online = _onlinePowerRail;
				_networkCell.Cells.Insert(0, rail);
			}
			// A commented-out network gives every nested cell comment attributes; the network
			// cell's own attributes are then set to Network on the next lines.
			if (_inw.OutCommented)
			{
				SetCellAttributs(_networkCell, Attrs.Comment);
				_networkCell.OutCommented = true;
			}
			_networkCell.Attributes = Attrs.Network;
			_networkCell.BreakPointList.RemoveAllBreakpointRect();
			// Without header cells the right neighbour falls back to the first navigation cell.
			if (_networkCell.RightCell == null)
				_networkCell.RightCell = _networkCell.NavigationFirstCell;

            // Break network contents at page-width
            if (
                _bPrint
                && Options.Singleton.PrintFitMethod == (int)PrintFitMethod.LineBreaking
                && Options.Singleton.PrintAvoidElementsCut
                && ((netWithIL == null) || (netWithIL.ILActive == false))
            )
            {
                // Page breaking runs only when printing with the line-breaking fit method and
                // element cutting avoided, for graphical networks; it needs final positions and
                // height, so it follows layout.
                PageBreaks();
            }
            // Regrouping comes after page breaks so the bridging connections added there are
            // regrouped too.
            BringOperatorsToFront();							// force overlapping elements to remain well visible

			// Navigation and start-point marking happen only in declaration view of graphical
			// networks; navigation connectors are skipped while line breaks are on, but the start
			// point is still looked up.
			if ((_dmGlobalMode == NWLDisplayMode.Declaration) && ((netWithIL == null) || (netWithIL.ILActive == false)))
			{
				if (_bLineBreaksEnabled == false)
				{
					CreateNavigationCells();					// link all elements in the network together
				}

				AbstractNWLConnectorCell startCell = DrawStartPoint();					// Draw start point from last edit position.
				if (startCell != null)
				{
					// End points are searched only from a connector DrawStartPoint actually
					// marked.
					FindPossibleEndPoints(startCell);							// Mark possible targets for inserting a network element
				}
			}
		}
		#endregion

		#region Page Breaks

		/// <summary>
		/// Pending page-break label for a text cell: absolute x, the cell that receives the label,
		/// and the direction flag passed to PageBreakLabel.
		/// </summary>
		private class TmpTextBreak
		{
			internal int X { get; private set; }
			internal NWLTextCell Cell { get; private set; }
			internal bool LeftToRight { get; private set; }
			internal TmpTextBreak(int nX, NWLTextCell cell, bool bLeftToRight)
			{
				X = nX;
				Cell = cell;
				LeftToRight = bLeftToRight;
			}
		}

		/// <summary>
		/// Maps the page edge to a character index: the edge's x relative to the cell's left is
		/// divided by the ratio of the metrics measurement to the on-screen measurement plus the
		/// page scale, and a temporary TextBox with the cell's font, text and bounds reports the
		/// character at that x, half-way down.
		/// </summary>
		private int GetPageBreakCharIndex(int xPageBreak, NWLTextCell textCell)
		{
			using (Font fntNwlText = new Font(Options.Singleton.Font, Options.Singleton.FontSize))
			{
				// create TextBox to calculate width
				System.Windows.Forms.TextBox txtC = new System.Windows.Forms.TextBox();
				txtC.Font = fntNwlText;
				txtC.Text = textCell.Text;
				txtC.Bounds = textCell.AbsoluteBounds;

				SizeF szText = _metrics.Graphics.MeasureString(txtC.Text, fntNwlText);
				Graphics g = ((System.Windows.Forms.Control)_networkCell.Control).CreateGraphics();
				SizeF szDraw = g.MeasureString(txtC.Text, fntNwlText);

				int xPosition2Check = xPageBreak - txtC.Bounds.Left;
				// Ratio rounded to two decimals: 1.0 plus a page scale of 0.25 gives 1.25, so an
				// edge 200 pixels into the cell maps to x 160.
				double ddDiv = Math.Round((szText.Width / szDraw.Width) + _metrics.Graphics.PageScale, 2);

				//find the location of the next character to the current cursor location:
				Point pt2Check = new Point((int)(xPosition2Check / ddDiv),
					txtC.Bounds.Height / 2);
				int inextIndex = txtC.GetCharIndexFromPosition(pt2Check);

				return inextIndex;
			}
		}

		/// <summary>
		/// Returns the padding string unchanged and supplies only the edge character index through
		/// nCharIndex.
		/// </summary>
		private string CreateStringBreakTextByPage(NWLTextCell textCell, int xPageBreak, string stPageBreakString, out int nCharIndex)
		{
			string strReturn = stPageBreakString;

			nCharIndex = GetPageBreakCharIndex(xPageBreak, textCell);

			return strReturn;
		}

		/// <summary>
		/// Builds padding from the delimiter to the edge: one copy of stPageBreakString per
		/// character between them, then three spaces. With the delimiter at 10, the edge at 14 and
		/// a one-space string that is seven spaces; when the delimiter is not before the edge, one
		/// copy plus three spaces is returned.
		/// </summary>
		private string CreateStringBreakTextByDelimiter(NWLTextCell textCell, int xPageBreak, int nLastIndexOfToken, string stPageBreakString, int nPageBreakCharIndex)
		{
			string strReturn = stPageBreakString;
			if (nLastIndexOfToken < nPageBreakCharIndex)
			{
				// Also detaches the text-change handler, as the caller does before editing the
				// text.
				textCell.TextChanged -= _ehHelper.TextChangedHandler;

				for (int i = 1; i < (nPageBreakCharIndex - nLastIndexOfToken); i++)
					strReturn += stPageBreakString;
			}

			strReturn += "   ";

			return strReturn;
		}
		#endregion

		/// <summary>
		/// Draws the startpoint of the connector and returns an enlisted drop area. 
		/// </summary>
		/// <returns>Returns the element from where was successfully started.</returns>
		private AbstractNWLConnectorCell DrawStartPoint()
		{
			// The kind of work object and the focused element type decide which neighbour of the
			// selected item's cell is used; nothing is marked when the item has no cell in _table
			// or the neighbour is of another type.
			AbstractNWLCell cell = null;
			AbstractNWLConnectorCell connector = null;

			if (_startPoint != null)
			{
				if (_startPoint.WorkObject != null)
				{
					// Operand: for contacts under an assign or at top level the focused side
					// decides; inside a box, the first input with the first element type or a
					// right focus gives the right neighbour, anything else the left.
					if (_startPoint.WorkObject is IBoxTreeOperand)
					{
						IBoxTreeOperand operand = _startPoint.WorkObject as IBoxTreeOperand;

						if (_table.ContainsKey(operand.Id))
						{
							cell = _table[operand.Id] as AbstractNWLCell;

							if ((_startPoint.Parent is IBoxTreeAssign) || (_startPoint.Parent == null))
							{
								if (cell is NWLContactCell)
								{
									if (_startPoint.PositionOfFocusedElement == Pos.Left)
									{
										connector = ((INeighborCells)cell).LeftCell as NWLNavigationConnectorCell;
									}
									else
									{
										connector = ((INeighborCells)cell).RightCell as AbstractNWLConnectorCell;
									}
								}
							}
							else if (((_startPoint.Parent is IBoxTreeBox) && (_startPoint.IndexInParent == 0) && (_startPoint.TypeOfFocusedElement == (1L << 44)))
								|| (_startPoint.PositionOfFocusedElement == Pos.Right))
							{
								if (cell is NWLContactCell)
								{
									connector = ((INeighborCells)cell).RightCell as AbstractNWLConnectorCell;
								}
							}
							else
							{
								if (cell is NWLContactCell)
								{
									connector = ((INeighborCells)cell).LeftCell as NWLNavigationConnectorCell;
								}
							}
						}
					}
					else if (_startPoint.WorkObject is IBoxTreeBox)
					{
						// Box with the first element type: the left connector of the parent box
						// when nested in a box, otherwise of the box itself.
						if (_startPoint.TypeOfFocusedElement == (1L << 44))
						{
							if (_startPoint.Parent is IBoxTreeBox)
							{
								if (_table.ContainsKey(_startPoint.Parent.Id) == true)
								{
									cell = _table[_startPoint.Parent.Id] as AbstractNWLCell;

									if (cell is NWLBoxCell)
									{
										connector = ((INeighborCells)cell).LeftCell as NWLBoxConnectorCell;
									}
								}
							}
							else
							{
								IBoxTreeBox box = _startPoint.WorkObject as IBoxTreeBox;
								if (_table.ContainsKey(box.Id) == true)
								{
									cell = _table[box.Id] as AbstractNWLCell;

									if (cell is NWLBoxCell)
									{
										connector = ((INeighborCells)cell).LeftCell as NWLBoxConnectorCell;
									}
								}
							}
						}
						else if (_startPoint.TypeOfFocusedElement == (2L << 44))
						{
							// The second element type uses the box's right connector.
							IBoxTreeBox box = _startPoint.WorkObject as IBoxTreeBox;

							if (_table.ContainsKey(box.Id) == true)
							{
								cell = _table[box.Id] as AbstractNWLCell;

								if (cell is NWLBoxCell)
								{
									connector = ((INeighborCells)cell).RightCell as NWLBoxConnectorCell;
								}
							}
						}
						else if (_startPoint.TypeOfFocusedElement == (5L << 44))
						{
							// This type under an assign selects the assign's main connector.
							IBoxTreeAssign assign = _startPoint.Parent as IBoxTreeAssign;

							if (assign != null)
							{
								if (_table.ContainsKey(assign.Id) == true)
								{
									connector = _table[assign.Id] as NWLMainConnectorCell;
								}
							}
						}
						else if (_startPoint.TypeOfFocusedElement == (11L << 44))
						{
							// This type selects the drop target right of the box's last input when
							// that input is an operand drawn as a contact.
							IBoxTree iProxy = _startPoint.WorkObject as IBoxTree;

							if (iProxy is IBoxTreeBox)
							{
								IBoxTreeBox box = iProxy as IBoxTreeBox;

								if (box.InputItemList.Length > 0)
								{
									IBoxTree myTree = box.InputItemList[box.InputItemList.Length - 1];

									if (myTree.IsOperand())
									{
										if (_table.ContainsKey(myTree.Id))
										{
											cell = _table[myTree.Id] as AbstractNWLCell;

											if (cell is NWLContactCell)
											{
												connector = ((INeighborCells)cell).RightCell as NWLDropTargetConnectorCell;
											}
										}
									}
								}
							}
						}
					}
					else if (_startPoint.WorkObject is IBoxTreeTerminator)
					{
						// Terminators use the parent box's left connector for the first element
						// type and their own connector for type 0.
						IBoxTreeTerminator terminator = _startPoint.WorkObject as IBoxTreeTerminator;
						if (_startPoint.TypeOfFocusedElement == (1L << 44))
						{
							if (_startPoint.Parent is IBoxTreeBox)
							{
								if (_table.ContainsKey(_startPoint.Parent.Id))
								{
									cell = _table[_startPoint.Parent.Id] as AbstractNWLCell;

									if (cell is NWLBoxCell)
									{
										connector = ((INeighborCells)cell).LeftCell as NWLBoxConnectorCell;
									}
								}
							}
						}
						else if (_startPoint.TypeOfFocusedElement == 0L)
						{
							if (_table.ContainsKey(terminator.Id))
							{
								connector = _table[terminator.Id] as NWLTerminatorConnectorCell;
							}
						}
					}
					else if (_startPoint.WorkObject is IBoxTreeParallel)
					{
						// A parallel element with this type under an assign also selects the
						// assign's main connector.
						if (_startPoint.TypeOfFocusedElement == (5L << 44))
						{
							IBoxTreeAssign assign = _startPoint.Parent as IBoxTreeAssign;

							if (assign != null)
							{
								if (_table.ContainsKey(assign.Id) == true)
								{
									connector = _table[assign.Id] as NWLMainConnectorCell;
								}
							}
						}
					}
				}
			}

			if (connector != null)
			{
				connector.StartPoint = true;			// Mark start point to allow browsing starting at this point
                _bStartPointMarked = true;
            }

			return connector;
		}

		//  Links all possible connections with each other - required to find target point, e.g. for browsing network through the cells
		//  Only handle cell lines. The navigation from boxes to cells is created during painting
		private void CreateNavigationCells()
		{
			int nNetworkItemCount = _inw.NetworkItemCount;

			// Online views get no navigation connectors.
			if (_bInOnlineMode == true)
			{
				return;
			}

			// link all elements in the network together
			NavigationsCellCreator navigationsCellCreator = new NavigationsCellCreator(_table, this);

			// One creator visits every tree; branch ends are accepted only in the subnetwork
			// holding the start point, and the flag is reset before each tree.
			for (int n = 0; n < nNetworkItemCount; ++n)
			{
				navigationsCellCreator.AllowBranchEnd = false;

				if (_startPoint != null)
				{
					if (_startPoint.CurrentNetwork.Id == _inw.Id)
					{
						if (_startPoint.IndexNetworkItem == n)
						{
							navigationsCellCreator.AllowBranchEnd = true;
						}
					}
				}

				IBoxTree root = _inw.GetTree(n);

				if (root != null)
				{
					root.Visit(navigationsCellCreator);
				}
			}
		}

		/// <summary>
		/// Marks possible target points for inserting a new element.
		/// </summary>
		/// <param name="startCell">Startpoint</param>
		private void FindPossibleEndPoints(AbstractNWLConnectorCell startCell)
		{
			// Walks left from the start connector and then right, marking connectors where an
			// inserted element could end; a leading step moves into an adjacent connector that is
			// not a brace.
			INeighborCells neighbor = startCell;

			// Insertion at left side possible ?
			if ((neighbor != null) && (neighbor.LeftCell is AbstractNWLConnectorCell) && !(neighbor.LeftCell is NWLBraceConnectorCell))
			{
				neighbor = neighbor.LeftCell as INeighborCells;
			}

			// The walk stops at a box that allows no parallel branch, at an opening brace, or
			// where the neighbour chain ends.
			while (neighbor != null)
			{
				if (neighbor.LeftCell is NWLBoxCell)
				{
					if (((NWLBoxCell)neighbor.LeftCell).AllowParallelBranch == false)
					{
						break;
					}
				}

				neighbor = neighbor.LeftCell as INeighborCells;
				if (neighbor != null)
				{
					if (neighbor is AbstractNWLConnectorCell)
					{
						AbstractNWLConnectorCell connector = neighbor as AbstractNWLConnectorCell;

						if (connector is NWLBraceConnectorCell && !connector.Input)		// jump out of open branch
						{
							// An output brace seen from the right encloses a closed branch; the
							// walk jumps to the input brace with the same ItemId, skipping every
							// connector inside, or ends when none is found.
							long nId = connector.ItemId;

							INeighborCells searching = connector.LeftCell as INeighborCells;

							while (true)
							{
								AbstractNWLCell myBouce = searching as AbstractNWLCell;

								if (myBouce == null)
								{
									break;
								}

								AbstractNWLConnectorCell myLetch = myBouce as AbstractNWLConnectorCell;

								if (myLetch is NWLBraceConnectorCell && myLetch.Input && myLetch.ItemId == nId)
								{
									break;
								}

								searching = searching.LeftCell as INeighborCells;
							}

							neighbor = searching;
						}
						else if (connector is NWLBraceConnectorCell && connector.Input)
						{
							break;
						}
						else		// end of open branch found
						{
							// Any other connector reached this way is a valid end point.
							connector.PossibleEndPoint = true;
						}
					}
				}
			}

			// Insertion at right side possible ?
			neighbor = startCell;

			// Mirror image on the right: input braces are jumped over to their matching output
			// brace, and output braces stop the walk.
			if ((neighbor != null) && (neighbor.RightCell is AbstractNWLConnectorCell) && !(neighbor.RightCell is NWLBraceConnectorCell))
			{
				neighbor = neighbor.RightCell as INeighborCells;
			}

			while (neighbor != null)
			{
				if (neighbor.RightCell is NWLBoxCell)
				{
					if (((NWLBoxCell)neighbor.RightCell).AllowParallelBranch == false)
					{
						break;
					}
				}

				neighbor = neighbor.RightCell as INeighborCells;
				if (neighbor != null)
				{
					if (neighbor is AbstractNWLConnectorCell)
					{
						AbstractNWLConnectorCell connector = neighbor as AbstractNWLConnectorCell;

						if (connector is NWLBraceConnectorCell && connector.Input)		// jump out of open branch
						{
							long nId = connector.ItemId;

							INeighborCells searching = connector.RightCell as INeighborCells;

							while (true)
							{
								AbstractNWLCell myBouce = searching as AbstractNWLCell;

								if (myBouce == null)
								{
									break;
								}

								AbstractNWLConnectorCell myLetch = myBouce as AbstractNWLConnectorCell;

								if (myLetch is NWLBraceConnectorCell && !myLetch.Input && myLetch.ItemId == nId)
								{
									break;
								}

								searching = searching.RightCell as INeighborCells;
							}

							neighbor = searching;
						}
						else if (connector is NWLBraceConnectorCell && !connector.Input)
						{
							break;
						}
						else		// end of open branch found
						{
							connector.PossibleEndPoint = true;
						}
					}
				}
			}
		}

		#region Subnetwork Painting

		// This routine is recursive
		// Each destination subnetwork of a branch is moved to the point where it is connected from the branch point
		private void LayoutDestinations(BranchInformation branchInformation)
		{
			// Places the subnetworks fed by one branch, stacked at the branch's x, and recurses
			// into the branch each one feeds. On entry _xOffset and _yOffset give the branch
			// column and the y of its line; on return _yOffset is one row below the lowest cell
			// placed.
			int[] destinations = branchInformation.Destinations;

			// Copies are kept because the recursion overwrites the shared offsets.
			int xOffsetCopy = _xOffset;
			int yOffsetCopy = _yOffset;
			int yOperandRow = 0;
			int yBottom = 0;
			bool lFirstParallelBranch = true;
			int yConnector = 0;
            // Connection for constant online values only
            NWLConnectionCell connOnlineValue;

            // Previous branch connector, linked vertically to the next so navigation can move
            // between stacked destinations.
            AbstractNWLConnectorCell oldOutBranchConnector = null;

			for (int k = 0; k < destinations.Length; ++k)
			{
				int inBranchId = destinations[k];

				SubNetworkInfo sni = _snis[inBranchId];
				// Bounds before layout; they place the second and later destinations.
				Rectangle boundingRect = GetBoundingBoxOfSubnetwork(sni);

                bool fFirstElement = false;            
                // A demux destination whose variable is this branch's input counts as the first
                // element, which enables extra accepts and deletion on its connector.
                if (_inw.GetTree(inBranchId) is IBoxTreeDemux)
                    fFirstElement = (_inw.GetTree(inBranchId) as IBoxTreeDemux).VarId == sni.VarIdIn;

				NWLBranchConnectorCell currentInBranchConnector = new NWLBranchConnectorCell(-1, false, k);

				if ((lFirstParallelBranch == true))
				{
					// First destination: its input row lands on the branch line. LayoutSubnetwork
					// treats the y argument as a shift, so branch y 200 and input level 40 give a
					// shift of 160, and the connector row is 160 + 40 = 200.
					yOperandRow = yOffsetCopy - sni.YInLevel;
					BoxTreePainter.SetMutualHorizontalNeighborLinks(_cellLastSubnetwork as INeighborCells, currentInBranchConnector);
					lFirstParallelBranch = false;
				}
				else
				{
					// Later destinations: the shift puts the current top one row below the
					// previous bottom; bottom 300, top 0 and rows of 20 give 320.
					yOperandRow = yBottom - boundingRect.Y + _iHeight;
				}

                // Rearange boxes inside subnetwork
				boundingRect = LayoutSubnetwork(sni, xOffsetCopy, yOperandRow);
                yConnector = (yOperandRow) + sni.YInLevel;

                // Attach horizontal connector to subnetwork cell
                connOnlineValue = new NWLConnectionCell();
                // Short zero-height line from the branch column into the subnetwork at its input
                // row.
                connOnlineValue.Size = new Size(_iConnectorWidth, 0);
                connOnlineValue.Location = new Point(xOffsetCopy - _iConnectorWidth, yConnector);
                connOnlineValue.Online = branchInformation.Online;
				_networkCell.Cells.Add(connOnlineValue);

				currentInBranchConnector.Width = _iConnectorWidth;
				// The branch connector is centred on the input row just left of the subnetwork.
				currentInBranchConnector.Location = new Point(xOffsetCopy - _iConnectorWidth, yConnector - _iConnectorHeight / 2);
				currentInBranchConnector.Height = _iConnectorHeight;
				BoxTreePainter.SetMutualHorizontalNeighborLinks(currentInBranchConnector, sni.CellConnectedToInBranch as INeighborCells);
				BoxTreePainter.SetMutualVerticalNeighborLinks(currentInBranchConnector, oldOutBranchConnector);

				INWLItem input = _inw.GetItemById(sni.InId);

				if (input != null)
				{
					// Modification state comes from the input item, with Changed taking precedence
					// over Added and Added over Deleted.
					if ((input as IModification).Changed)
					{
						currentInBranchConnector.Changed = true;
					}
					else if ((input as IModification).Added)
					{
						currentInBranchConnector.Added = true;
					}
					else if ((input as IModification).Deleted)
					{
						currentInBranchConnector.Deleted = true;
					}
				}

				currentInBranchConnector.Tag = NWLElementPosition.Combine(sni.InId, 7L << 44);
				currentInBranchConnector.Attributes = Attrs.Connector;
				currentInBranchConnector.Online = branchInformation.Online;
				currentInBranchConnector.Accepts = Accepts.Contact | Accepts.Box | Accepts.Assign;
				if (fFirstElement)
				{
					currentInBranchConnector.Accepts |= Accepts.Assign | Accepts.Jump | Accepts.Return;
					currentInBranchConnector.CanDelete = true;
				}
				else
				{
					currentInBranchConnector.CanDelete = false;
				}
				_networkCell.Cells.Add(currentInBranchConnector);

				// A destination that feeds a branch continues to the right: the next column starts
				// two connector widths past its right edge at its output row, a stub line joins
				// them, and the recursion places that branch's destinations.
				if (sni.VarIdOut != -1)
				{
					int nOutputBranch = Common.GetOutputBranch(_branches, inBranchId);

					System.Diagnostics.Debug.Assert(nOutputBranch != -1);

					BranchInformation outputBranchInformation = _branches[nOutputBranch];

                    // subnetworks for this branch are to be drawn from this new position
                    _xOffset = boundingRect.Right + 2 * _iConnectorWidth;
                    _yOffset = yOperandRow + sni.YOutLevel;

                    // Attach horizontal connector to subnetwork cell
                    connOnlineValue = new NWLConnectionCell();
                    connOnlineValue.Size = new Size(_iConnectorWidth, 0);
                    connOnlineValue.Location = new Point(boundingRect.Right, _yOffset);
                    connOnlineValue.Online = outputBranchInformation.Online;
                    connOnlineValue.Tag = NWLElementPosition.Combine(sni.OutId, 1L << 44);

					_networkCell.Cells.Add(connOnlineValue);

					_cellLastSubnetwork = sni.CellConnectedToOutBranch;
					// now call recursion for all output branch destinations
					LayoutDestinations(outputBranchInformation);

					// The recursion leaves _yOffset one row below its lowest cell, so subtracting
					// a row gives that bottom; the larger of it and this subnetwork's bottom
					// decides where the next destination goes.
					yBottom = Math.Max((_yOffset - _iHeight), boundingRect.Bottom);
				}
				else
				{
					yBottom = boundingRect.Bottom;
				}
				oldOutBranchConnector = currentInBranchConnector;
				
                // NavigationLastCell takes the first branch connector created for the whole
                // network.
                if ((_networkCell != null) && (_networkCell.NavigationLastCell == null))
                {
                    _networkCell.NavigationLastCell = currentInBranchConnector;
                }
            }

            // Attach vertical connector on all subnetworks
            connOnlineValue = new NWLConnectionCell();
            // A vertical line from the branch line down to the last destination's input row joins
            // all destinations; afterwards the shared y ends one row below the lowest one.
            connOnlineValue.Location = new Point(xOffsetCopy - _iConnectorWidth, yOffsetCopy);
            connOnlineValue.Size = new Size(0, yConnector - yOffsetCopy);
            connOnlineValue.Online = branchInformation.Online;
            connOnlineValue.Peg = new Point(-1, -1);
            _networkCell.Cells.Add(connOnlineValue);

            // each row is higher than a networks usual height to get separated lines - but not for the first row
            _yOffset = yBottom + _iHeight;
		}

		private void LayoutAllSubnetworks(BranchExplorer branchExplorer)
		{
			// Without branches subnetworks are stacked; with branches the initial subnetwork's
			// branch source and destinations are placed first and any subnetwork left over is
			// stacked below them.
			_subnetworkLayouted = new bool[_snis.Length];								// remember layouted subnetworks in this bool[] 

			// A negative initial index is clamped to 0.
			SubNetworkInfo sni = _snis[Math.Max(branchExplorer.InitialSubnetwork, 0)];

			// Start x is half a row right of _p less 4 pixels; the same x is used again for
			// leftover subnetworks.
			_xOffset = _p.X + _iHeight / 2 - 4;
			_yOffset = _p.Y;

			if (_branches == null)
			{
				// Several unconnected subnetworks stack with one row between them; a single one is
				// placed and the cursor moves to its bottom right.
				if (_snis.Length > 1)
				{
					for (int i = 0; i < _snis.Length; i++)
					{
						// Render subnetworks from column where input meets output branch
						Rectangle subNetworkBoundingBox = LayoutSubnetwork(_snis[i], _xOffset, _yOffset);

                        _yOffset += subNetworkBoundingBox.Height + _iHeight;
					}
				}
				else
				{
                    Rectangle subNetworkBoundingBox = LayoutSubnetwork(sni, _xOffset, _yOffset);
                    _xOffset = subNetworkBoundingBox.Right;
                    _yOffset = subNetworkBoundingBox.Bottom;
                }
            }
			else
			{
				// the initial subnetwork defines the start position of all branches
				int outputBranch = sni.VarIdOut;

				// Layout starts from the output branch of the initial subnetwork: the branch's
				// source is placed first and its destinations follow to its right.
				BranchInformation outputBranchInformation = _branches[outputBranch];
				int inputBranch = outputBranchInformation.Source;

				// NetworkBounds finds how far above the start row the branch graph reaches;
				// subtracting it keeps everything below the header, so a _yTop of -50 moves the
				// start 50 down.
				NetworkBounds(outputBranchInformation, sni.YOutLevel);
				_yOffset -= _yTop;

				if (inputBranch != -1)
				{
					SubNetworkInfo snsnp = _snis[inputBranch];

					Rectangle subnetworkBoundingBox = LayoutSubnetwork(snsnp, _xOffset, _yOffset);
					_xOffset = subnetworkBoundingBox.Right + 2 * _iConnectorWidth;
					// The cursor moves to the source's output row, where the branch line is drawn.
					_yOffset += (snsnp.YOutLevel);

					// Attach horizontal connector to subnetwork cell
					NWLConnectionCell connOnlineValue = new NWLConnectionCell();
					connOnlineValue.Size = new Size(_iConnectorWidth, 0);
					connOnlineValue.Location = new Point(subnetworkBoundingBox.Right, _yOffset);
					connOnlineValue.Online = outputBranchInformation.Online;
					connOnlineValue.Tag = NWLElementPosition.Combine(snsnp.OutId, 1L << 44);
					_networkCell.Cells.Add(connOnlineValue);

					_cellLastSubnetwork = snsnp.CellConnectedToOutBranch;

					LayoutDestinations(outputBranchInformation);
				}

				// Leftover subnetworks restart at the left, one row below the branch graph.
				_xOffset = _p.X + _iHeight / 2 - 4;
				_yOffset += _iHeight;

				// Any subnetwork LayoutSubnetwork has not marked, including items without a tree,
				// is stacked below with a one-row gap.
				for (int i = 0; i < _subnetworkLayouted.Length; i++)
				{
					if (!_subnetworkLayouted[i])
					{
						Rectangle subnetworkBoundingBox = LayoutSubnetwork(_snis[i], _xOffset, _yOffset);

						_yOffset += (subnetworkBoundingBox.Height + _iHeight);
					}
				}
			}
		}

		/// <summary>
		/// Aligns one subnetwork's left and right cell sets, then moves its whole cell range so its
		/// left edge lands on xStart, shifted down by yStart; it returns the moved bounds, or
		/// Rectangle.Empty for a null info with nothing changed.
		/// </summary>
		private Rectangle LayoutSubnetwork(SubNetworkInfo sni, int xStart, int yStart)
		{
			Rectangle result = Rectangle.Empty;

			if (sni != null)
			{
				result = GetBoundingBoxOfSubnetwork(sni);

				// A stored in-branch connection (index above 0) is stretched left to the bounding
				// edge with its vertical line kept in place; otherwise an input-side main
				// connector is stretched the same way.
				if (sni.InBranchConnectionCell > 0)
				{
					GfxCell cell = _networkCell.Cells[sni.InBranchConnectionCell];

					NWLConnectionCell connector = cell as NWLConnectionCell;
					if (connector != null)
					{
						int deltaWidth = connector.Location.X - result.X;
						connector.Width += deltaWidth;
						connector.Location = new Point(result.X, connector.Location.Y);

						if (connector.VerticalLinePos > 0)
						{
							connector.VerticalLinePos += deltaWidth;
						}
					}
				}
				else if (sni.CellConnectedToInBranch != null)
				{
					NWLMainConnectorCell mainConnector = sni.CellConnectedToInBranch as NWLMainConnectorCell;

					if (mainConnector != null)
					{
						int deltaWidth = mainConnector.Location.X - result.X;
						mainConnector.Width += deltaWidth;
						mainConnector.Location = new Point(result.X, mainConnector.Location.Y);
					}
				}

				// Left-aligned sets are handled from last to first; a set with a positive left
				// margin moves left by it and its connection grows by the same amount, keeping its
				// right end.
				for (int i = sni.Alignments.Left.Count - 1; i >= 0; --i)
				{
					CellSet cellSet = sni.Alignments.Left[i];

					Rectangle margins = cellSet.Margins;
					margins.Offset(result.Width, 0);
					margins = cellSet.Margins;

					int deltaMargin = margins.Left;

					if (deltaMargin > 0)
					{
						Common.MoveCells(_networkCell, cellSet.StartIndex, cellSet.EndIndex, -deltaMargin, 0);

						NWLConnectionCell connector = cellSet.ConnectionCell;

						if (connector != null)
						{
							connector.Width += deltaMargin;
							connector.Location = new Point(connector.Location.X - deltaMargin, connector.Location.Y);
						}

						// Align all left sets to the right according to their width
						for (int j = i - 1; j >= 0; --j)
						{
							CellSet cellSetCompare = sni.Alignments.Left[j];

							if ((cellSet.StartIndex <= cellSetCompare.StartIndex) && (cellSet.EndIndex >= cellSetCompare.EndIndex))
							{
								Rectangle marginSource = new Rectangle();

								marginSource = cellSetCompare.Margins;
								marginSource.Offset(-deltaMargin, 0);
							}
						}
					}
				}

				int deltaWidthRight = 0;
				for (int j = 0; j < sni.Alignments.Right.Count; j++)
				{
					CellSet cellSet = sni.Alignments.Right[j];

					// Right-aligned sets are pushed so the subnetwork reaches the window's right
					// edge: window 1000, width 600 and xStart 100 move each set 300 right, and the
					// largest push widens the result.
					int deltaMargin = _xWindowWidth - result.Width - xStart;

					if (deltaMargin > 0)
					{
						Common.MoveCells(_networkCell, cellSet.StartIndex, cellSet.EndIndex, deltaMargin, 0);
						deltaWidthRight = Math.Max(deltaWidthRight, deltaMargin);

						NWLConnectionCell connection = cellSet.ConnectionCell;

						if (connection != null)
						{
							connection.Width += deltaMargin;
							connection.Location = new Point(cellSet.Margins.Left, connection.Location.Y);
						}
					}
				}

				result.Width += deltaWidthRight;

				// xStart becomes a horizontal shift from the current left edge, while yStart is
				// used as a vertical shift unchanged.
				xStart += -result.Left;

				Common.MoveCells(_networkCell, sni.StartIndex, sni.EndIndex, xStart, yStart);

				result.Offset(xStart, yStart);

				// Brace refinement runs only without line breaks; folding runs only with line
				// breaks and no branches, on bounds invalidated after the move.
				if (_bLineBreaksEnabled == false)
				{
					RefineNetwork(sni);
				}

				if (_bLineBreaksEnabled && (_branches == null))
				{
					InvalidateAllBoundingBoxes(sni.Formation);
					ProcessCluster(sni.Formation, result);
				}

				// Marks the index so LayoutAllSubnetworks does not stack it again.
				_subnetworkLayouted[sni.SubnetworkIndex] = true;
			}

			return result;
		}

		/// <summary>
		/// Only AbstractFormation instances have bounds to invalidate; other formations are left
		/// alone.
		/// </summary>
		private void InvalidateAllBoundingBoxes(IFormation formation)
		{
			if (formation is AbstractFormation)
			{
				(formation as AbstractFormation).InvalidateBounds();
			}
		}

		/// <summary>
		/// Folds a formation that reaches past the window width less eight rows, recursing into its
		/// parts; each formation kind is rearranged its own way and Atom or Particle stay as they
		/// are. With a window of 1000 and rows of 20, anything ending right of 840 is processed.
		/// </summary>
		private void ProcessCluster(IFormation formation, Rectangle subNetworkBoundingBox)
		{
			// Adjust Left and Top to compare the formations bounding box with subNetworkBoundingBox
			Rectangle formationBoundingBox = formation.BoundingBox;
			// Original top-left, used to express the new input point relative to it.
			Point p = formationBoundingBox.Location;

			int maximumWidth = _xWindowWidth - _iHeight * 8;

			// Simple lines can overlap from last to first page, don't handle them here.
			if (formationBoundingBox.Right > maximumWidth)
			{
				if (formation is FormationAND)
				{
					int diffX = 0;
					int diffY = 0;
					int yLast = 0;
					Point outputLast = Point.Empty;

					INWLOnlineValue online = null;

					// Series elements ending left of the limit are kept, and their lowest bottom,
					// output point and online value remembered; an element past the limit starts a
					// new row, or is folded itself when it is too wide or the first element.
					for (int i = 0; i < formation.Elements.Length; ++i)
					{
						IFormation f = formation.Elements[i];

						Rectangle g = f.BoundingBox;

						if (g.Right < maximumWidth)
						{
							yLast = Math.Max(yLast, g.Bottom);
							outputLast = (f as AbstractFormation).OutputAbsolute;
							online = (f as AbstractFormation).Online;
						}
						else
						{
							int nextToMove;

							// New row: the element and all later ones move back to 20 right of the
							// formation's left and down below the rows so far, and an arrowed
							// bended connection runs from the last kept output to the new row.
							if (g.Width < maximumWidth && i > 0)
							{
								diffX = -(g.Left - formation.BoundingBox.Left - 20);
								Point start = outputLast;
								int height = yLast - start.Y + _iHeight;
								int width = -diffX;
								start.Offset(diffX + 1, 0);
								// Vertical move: from the last output down past the lowest kept
								// bottom plus a row, then the element's input y plus another row.
								int bendY = height + f.Input.Y + _iHeight;
								diffY = bendY;

								NWLBendedConnectionCell c = new NWLBendedConnectionCell();
								c.Size = new Size(Point.Empty);
								c.Location = start;
								c.SetSize(width, 0, 0, bendY, height);
								c.Arrow = true;
								c.Online = online;
								_networkCell.Cells.Add(c);

								// The element itself moves too, since the loop below starts at it.
								nextToMove = i;
							}
							else
							{
								// Folding in place: later elements follow by exactly how far the
								// element's output point moved.
								Point o = (f as AbstractFormation).OutputAbsolute;

								ProcessCluster(f, subNetworkBoundingBox);

								Point lastOutput = (f as AbstractFormation).OutputAbsolute;
								Point diff = Point.Subtract(lastOutput, new Size(o));
								diffX = diff.X;
								diffY = diff.Y;

								nextToMove = i + 1;
							}

							while (nextToMove < formation.Elements.Length)
							{
								formation.Elements[nextToMove++].Move(diffX, diffY);
							}

							// After a move the remembered output, bottom and online value refer to
							// this element, so a later overflowing element wraps from here.
							online = (f as AbstractFormation).Online;
							yLast = Math.Max(yLast, f.BoundingBox.Bottom);
							outputLast = (f as AbstractFormation).OutputAbsolute;
						}
					}

					(formation as AbstractFormation).InvalidateBounds();
					// The formation's input and output are recomputed from its first and last
					// elements.
					IFormation first = formation.Elements[0];
					Point o1 = first.BoundingBox.Location;
					Point oc1 = Point.Subtract(o1, new Size(p));
					oc1.Offset(first.Input);
					formation.Input = oc1;

					IFormation last = formation.Elements[formation.Elements.Length - 1];
					Point o2 = last.BoundingBox.Location;
					Point oc2 = Point.Subtract(o2, new Size(formation.BoundingBox.Location));
					oc2.Offset(last.Output);
					formation.Output = oc2;
				}
				else if (formation is FormationOR)
				{
					// Parallel branches: each element is folded, every later element moves down by
					// that element's height less 32, and the widest element sets the common right
					// end.
					Rectangle ar = formation.BoundingBox;

					int dx = 0;
					int dy = 0;
					int maxWidth = 0;

					for (int i = 0; i < formation.Elements.Length; ++i)
					{
						IFormation f = formation.Elements[i];
						ProcessCluster(f, subNetworkBoundingBox);
						Rectangle g = f.BoundingBox;

						dy = g.Height - 32;
						maxWidth = Math.Max(maxWidth, g.Width);

						for (int j = i + 1; j < formation.Elements.Length; ++j)
						{
							formation.Elements[j].Move(dx, dy);
						}
					}

					// Strings hold one connection per element; an entry that is not a connection
					// particle is replaced with a new connection cell, so every element line runs
					// to the same right end at maxWidth - output x + 17.
					IFormation[] strings = (formation as FormationOR).Strings.Elements;

					System.Diagnostics.Debug.Assert(strings.Length == formation.Elements.Length, "Unbalanced strings");

					for (int i = 0; i < formation.Elements.Length; ++i)
					{
						IFormation elementFormation = formation.Elements[i];

						Point o = elementFormation.Output;
						Point oAbs = o;
						oAbs.Offset(elementFormation.BoundingBox.Location);

						NWLConnectionCell connection;

						Particle p1 = strings[i] as Particle;

						if ((p1 != null) && (p1.Cell is NWLConnectionCell))
						{
							connection = p1.Cell as NWLConnectionCell;
						}
						else
						{
							connection = new NWLConnectionCell();
							connection.Attributes = Attrs.Connector;
							connection.Online = (elementFormation as AbstractFormation).Online;
							_networkCell.Cells.Add(connection);

							p1 = new Particle(connection);
							(formation as FormationOR).Strings.RemoveElement(i);
							(formation as FormationOR).Strings.InsertElement(p1, i);
						}

						connection.Location = oAbs;
						connection.Size = new Size(maxWidth - o.X + 17, 0);
					}

					(formation as AbstractFormation).InvalidateBounds();

					IFormation first = formation.Elements[0];
					Point o1 = first.BoundingBox.Location;
					Point oc1 = Point.Subtract(o1, new Size(p));
					oc1.Offset(first.Input);
					formation.Input = oc1;

					IFormation last = formation.Elements[formation.Elements.Length - 1];
					Point o2 = first.BoundingBox.Location;
					Point oc2 = Point.Subtract(o2, new Size(p));
					oc2.Offset(first.Output);
					// The output lies on the right edge, at the first element's output row.
					formation.Output = new Point(formation.BoundingBox.Width, oc2.Y);

					// Brace height spans the tops of the first and last elements; the drop target
					// height spans their output rows.
					int heightBrace = last.BoundingBox.Location.Y - first.BoundingBox.Location.Y;
					int heightDropTarget = last.BoundingBox.Y + last.Output.Y - (first.BoundingBox.Y + first.Output.Y);

					// Auxiliary elements hold the two braces and optionally a drop target; the
					// second brace moves to the right edge at the output row.
					if ((formation.Auxiliary != null) && formation.Auxiliary.Elements.Length >= 2)
					{
						ar = formation.BoundingBox;

						Particle p1 = formation.Auxiliary.Elements[0] as Particle;
						Particle p2 = formation.Auxiliary.Elements[1] as Particle;

						NWLBraceConnectorCell brace1 = p1.Cell as NWLBraceConnectorCell;
						NWLBraceConnectorCell brace2 = p2.Cell as NWLBraceConnectorCell;

						if (brace1 != null)
						{
							brace1.Height = heightBrace;
						}

						if (brace2 != null)
						{
							brace2.Location = new Point(ar.Right, ar.Location.Y + oc2.Y);
							brace2.Height = heightDropTarget;
						}

						if (formation.Auxiliary.Elements.Length > 2)
						{
							Particle p3 = formation.Auxiliary.Elements[2] as Particle;

							NWLDropTargetConnectorCell connectorDropTarget = p3.Cell as NWLDropTargetConnectorCell;

							if (connectorDropTarget != null)
							{
								connectorDropTarget.Location = new Point(maxWidth + p.X + 25, brace2.Location.Y - 4);
							}
						}
					}
				}
				else if (formation is Cluster)
				{
					// Cluster: inputs on the left feed a main element; folding lines up the inputs
					// and moves the main element right of and below them, joined by bended
					// connections.
					Cluster c2 = formation as Cluster;

					Rectangle ar = c2.BoundingBox;
					Rectangle marb = c2.Main.BoundingBox;
					Rectangle irb = c2.InputsBoundingBox;

					// Lines from the right of the main element to the left of each input need enough space.
					// Each line has width 30 incl. - starting at 6 from left line is drawn 6+10+3+10+6
					if (c2.Elements.Length > 3 || irb.Width < 150)
					{
						// Clusters with more than three elements or inputs narrower than 150 are
						// left unchanged.
						return;
					}

                    // Lane space of 18 per element beyond the first: three elements give 36.
                    int nOffset = (c2.Elements.Length - 1) * 18;                        // Offset that corresponds to height of all cluster lines

					IFormation[] operands = c2.Elements;

					int ysub = 0;

					// When the inputs already end left of the limit they are stacked 18 apart at
					// the cluster's left; otherwise each is folded first and the later ones are
					// restacked under it.
					if (irb.Right < maximumWidth)
					{
						// Shift cluster elements below each other
						bool first = true;

						for (int i = 0; i < c2.Elements.Length; ++i)
						{
							IFormation element = operands[i];

							Rectangle r2 = element.BoundingBox;

							int y;
							int x;

							if (first)
							{
								x = 0;
								y = 0;
								first = false;
							}
							else
							{
								y = ysub + 18 - r2.Top;
								x = ar.Left - r2.Left;
							}

							element.Move(x, y);
							ysub = element.BoundingBox.Bottom;
						}

						irb = c2.InputsBoundingBox;
					}
					else
					{
						// Shift cluster elements to make room for cluster lines
						for (int i = 0; i < c2.Elements.Length; ++i)
						{
							IFormation operand = operands[i];

							ProcessCluster(operand, subNetworkBoundingBox);

							Rectangle r2 = operand.BoundingBox;

							// Re-Arrange main element and input elements
							ysub = Math.Max(ysub, r2.Bottom);

							for (int j = i + 1; j < formation.Elements.Length; ++j)
							{
								int y;
								int x;

								y = ysub + 18 - c2.Elements[j].BoundingBox.Top;
								x = ar.Left - c2.Elements[j].BoundingBox.Left;

								c2.Elements[j].Move(x, y);
							}

							ysub = c2.Elements[formation.Elements.Length - 1].BoundingBox.Bottom;
						}
					}

                    //
                    // Move right (main) element where is belongs.
                    //                     

                    c2.InvalidateBounds();
					// The main element goes right of the cluster's left by the lane space plus 36,
					// and below the stacked inputs by the lane space plus 36.
					int xMainOffset = ar.Left - marb.Left + nOffset + 36;
					int yOffset = ysub + nOffset - c2.Main.BoundingBox.Top + 18 + 18;
					c2.Main.Move(xMainOffset, yOffset);

                    // Update the cluster output pointer as the main element has moved.
                    Point outputMainAbs = Point.Subtract(c2.Main.BoundingBox.Location, new Size(c2.BoundingBox.Location));
                    c2.Output = Point.Add(outputMainAbs, new Size(c2.Main.Output));

					// Cluster connections and strings
					ysub += 18;

					// g tracks where the next vertical line may run, xspace the lane start and dh
					// the extra depth per line; each line moves all three on by 18.
					int g = 0;
					int xspace = ar.Left + 18;
					int dh = 0;

                    // Draw cluster connections laying to the left of the main element
					for (int i = c2.Elements.Length - 1; i >= 0; --i)
					{
						// Inputs are processed from last to first.
						IFormation operand = operands[i];
						Rectangle r2 = operand.BoundingBox;

						Point outputabs = (operand as AbstractFormation).OutputAbsolute;

						//calc vertical line pos
						if (operand is Cluster)
						{
							g = Math.Max(g, (operand as Cluster).Main.BoundingBox.Right + 9);
						}
						else
						{
							g = Math.Max(g, outputabs.X);
						}

						Point p1 = new Point(xspace, outputabs.Y);
						p1.Offset(1, 0);

						int diffy = ysub + dh - p1.Y;

						int diff = r2.Left + operand.Output.X - xspace;

						diff = Math.Max(diff, (g - xspace));

						// height runs from the line start down to the main element's matching
						// input row; endOffset is how far right of the start the line ends.
						int height = c2.Main.BoundingBox.Y + c2.Inputs[i].Y - p1.Y;

						int width = p1.X + diff - outputabs.X;

						int endOffset = ar.Left + nOffset + 36 - p1.X;

						NWLBendedConnectionCell connectionCell = new NWLBendedConnectionCell();
						connectionCell.Size = new Size(Point.Empty);
						connectionCell.Location = p1;
						connectionCell.SetSize(diff, width, endOffset, height, diffy);
						connectionCell.Arrow = true;
						connectionCell.Online = (operand as AbstractFormation).Online;
						_networkCell.Cells.Add(connectionCell);

						// The original string connection shrinks to nothing because the bended
						// cell now draws the line.
						Particle st2 = c2.Strings.Elements[i] as Particle;
						st2.Cell.Width = 0;
						st2.Cell.Height = 0;

						(st2.Cell as NWLConnectionCell).VerticalLinePos = 0;

						g = Math.Max(g, r2.Right);

						dh += 18;
						g += 18;
						xspace += 18;
					}

					// Room needed right of the cluster for the last vertical line, never negative.
					c2.SpaceRight = Math.Max(0, g - c2.BoundingBox.Right - 18);
				}
				else if (formation is Network)
				{
					// Source and destination side by side: when the source leaves too little room,
					// the source is folded, the destination is pulled left to end at the window
					// edge but kept at least 18 right of the source, and a bended connection joins
					// output to input.
					Network network = formation as Network;
					IFormation subnet1 = network.Source;
					IFormation subnet2 = network.Destination;

					Rectangle ar1 = subnet1.BoundingBox;
					Rectangle ar2 = subnet2.BoundingBox;

					if (ar1.Right > _xWindowWidth - ar2.Width + 1)
					{
						// Do no overflow on right side, so try to make room on the left side
						ProcessCluster(subnet1, subNetworkBoundingBox);
						ar1 = subnet1.BoundingBox;

						Point out1 = (subnet1 as AbstractFormation).OutputAbsolute;   // The output connection pin of the subnetwork
						Point in2 = (subnet2 as AbstractFormation).InputAbsolute;	  // The input connection pin of the subnetwork

						int deltaPin = out1.Y - in2.Y;

						Point lineStart = new Point(ar1.Right + 18, out1.Y);
						lineStart.Offset(0, -deltaPin);

						int deltaSnet = ar2.Right - _xWindowWidth;

						// Window 1000, destination 800 to 1200 and source ending at 700: deltaSnet
						// is 200, delta is max(0, 718 - 600) = 118, so the destination moves 82
						// left to start at 718.
						int delta = Math.Max(0, ar1.Right + 18 - (ar2.Left - deltaSnet));

						deltaSnet -= delta;

						subnet2.Move(-deltaSnet, 0);

						int outWidth = Math.Max(0, lineStart.X - out1.X);

						int inWidth = subnet2.BoundingBox.Left - subnet1.BoundingBox.Right - 36;

						NWLBendedConnectionCell connectionCell = new NWLBendedConnectionCell();
						connectionCell.Size = new Size(Point.Empty);
						connectionCell.Location = lineStart;
						connectionCell.SetSize(18, -inWidth, -outWidth, deltaPin, 0);
						connectionCell.Arrow = false;
						connectionCell.Online = (subnet1 as AbstractFormation).Online;

						_networkCell.Cells.Add(connectionCell);
					}
				}
				else if ((formation is Atom) || (formation is Particle))
				{
				}
			}
		}

		/// <summary>
		/// Union of the cell bounds in the subnetwork's index range, skipping braces and drop
		/// targets, then widened by the subnetwork's margins; an empty range gives Rectangle.Empty.
		/// </summary>
		private Rectangle GetBoundingBoxOfSubnetwork(SubNetworkInfo sni)
		{
			Rectangle Result = Rectangle.Empty;

			bool fIsFirst = true;

			for (int i = sni.StartIndex; i < sni.EndIndex; ++i)
			{
				GfxCell cell = _networkCell.Cells[i];

				// The braces do not constitute the bounds of closing branches.
				if ((cell is NWLBraceConnectorCell) || (cell is NWLDropTargetConnectorCell))
				{
					continue;
				}

				if (fIsFirst == true)
				{
					Result = cell.Bounds;
					fIsFirst = false;
				}
				else
				{
					if (cell.Height < 0)
					{
						// Cells drawn upward have negative height, so their rectangle is flipped
						// before the union: top 100 with height -30 covers 70 to 100.
						Rectangle bounding = new Rectangle(cell.Left, cell.Bottom, cell.Width, -cell.Height);
						Result = Rectangle.Union(Result, bounding);
					}
					else
					{
						Result = Rectangle.Union(Result, cell.Bounds);
					}
				}
			}

			// Margins widen the box left by Margins.Left and right by Margins.Width.
			if (!sni.Margins.IsEmpty)
			{
				Result.X = Result.X - sni.Margins.Left;
				Result.Width = Result.Width + sni.Margins.Left;
				Result.Width = Result.Width + sni.Margins.Width;
			}

			return Result;
		}

		/// <summary>
		/// Applies the attributes to the cell and, recursively, to every nested cell.
		/// </summary>
		private void SetCellAttributs(GfxCell cell, GfxCellAttributes attrs)
		{
			cell.Attributes = attrs;
			foreach (GfxCell subCell in cell.Cells)
			{
				SetCellAttributs(subCell, attrs);
			}
		}

		/// <summary>
		/// Walks the branch graph like LayoutDestinations but only lowers _yTop to the highest y
		/// any source or destination takes relative to yStartLevel; with yStartLevel 0 and a source
		/// output level of 30, the source top is -30.
		/// </summary>
		private void NetworkBounds(BranchInformation branchInformation, int yStartLevel)
		{
			if (branchInformation != null)
			{
				int inBranch = branchInformation.Source;

				if (inBranch != -1)
				{
					SubNetworkInfo sniInBranch = _snis[inBranch];
					int myYTop = yStartLevel - sniInBranch.YOutLevel;
					_yTop = Math.Min(_yTop, myYTop);
					int yBottomLast = yStartLevel;

					int[] destinations = branchInformation.Destinations;

					bool p = true;

					foreach (int b in destinations)
					{
						SubNetworkInfo sniThis = _snis[b];

						int y;

						if (p)
						{
							// The first destination's top is its input level above the branch
							// line; later ones add their input level to the previous bottom.
							y = yBottomLast - sniThis.YInLevel;
							p = false;
						}
						else
						{
							y = yBottomLast + sniThis.YInLevel;
						}

						_yTop = Math.Min(_yTop, y);

						// The next destination continues from this one's output level.
						yBottomLast = y + sniThis.YOutLevel;

						if (sniThis.VarIdOut != -1)
						{
							int nOutputBranch = Common.GetOutputBranch(_branches, b);

							System.Diagnostics.Debug.Assert(nOutputBranch != -1);

							BranchInformation outputBranchInformation = _branches[nOutputBranch];

							// Destinations that feed a branch carry the walk on into it.
							NetworkBounds(outputBranchInformation, yBottomLast);
						}
					}
				}
			}
		}

		// Aligns each closing brace with the opening brace that is the only one enclosed by it
		internal void RefineNetwork(SubNetworkInfo sni)
		{
			// Checks every brace in the network cell, not only the given subnetwork's range.
			GfxCellCollection networkCells = _networkCell.Cells;
			LList<NWLBraceConnectorCell> inputBraces = new LList<NWLBraceConnectorCell>();
			LList<NWLBraceConnectorCell> outputBraces = new LList<NWLBraceConnectorCell>();

			foreach (GfxCell cell in networkCells)
			{
				NWLBraceConnectorCell brace = cell as NWLBraceConnectorCell;
				if (brace != null)
				{
					if (brace.Input)
					{
						inputBraces.Add(brace);
					}
					else
					{
						outputBraces.Add(brace);
					}
				}
			}

			foreach (NWLBraceConnectorCell inputBrace in inputBraces)
			{
				int nMatches = 0;
				NWLBraceConnectorCell matchingBrace = null;

				foreach (NWLBraceConnectorCell outputBrace in outputBraces)
				{
					Rectangle union = Rectangle.Union(inputBrace.Bounds, outputBrace.Bounds);
					// The union equals the input brace's bounds only when the output brace lies
					// inside it.
					if (union.Equals(inputBrace.Bounds))
					{
						++nMatches;
						matchingBrace = outputBrace;
					}
				}

				// With exactly one enclosed output brace, it takes the input brace's place and
				// height and the input brace collapses to zero size; with none or several nothing
				// changes.
				if (nMatches == 1)
				{
					matchingBrace.Location = inputBrace.Location;
					matchingBrace.Height = inputBrace.Height;
					inputBrace.Size = Size.Empty;
				}
			}
		}
		#endregion

		#region Navigation cells

		// Creates the navigation connectors between the cells of a box tree
		private class NavigationsCellCreator : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
		{
			/// <summary>
			/// The painter's id-to-cell table; the visitor only reads it.
			/// </summary>
			private System.Collections.Hashtable _table;
			private NetworkPainter _painter;
			private int _iHeight;
			private int _nConnectorWidth;
			private int _nConnectorHeight;
			private Size _szStandardConnector;
			private Size _szNarrowConnector;
			private bool _bAllowBranchEnd;
			private LDictionary<long, BoxPinGroups> _pinGroupsOfObject;
			/// <summary>
			/// Set when a parallel or OR-box branch starts and cleared after the first brace link,
			/// so only the first branch links the brace back to its navigator.
			/// </summary>
			private bool _bFirstParallelBranchIn = false;
			private bool _bFirstParallelBranchOut = false;

			public NavigationsCellCreator(System.Collections.Hashtable table, NetworkPainter painter)
			{
				_table = table;
				_painter = painter;
				_pinGroupsOfObject = painter.PinGroupsOfObject;
				_iHeight = _painter._iHeight;
				// Connectors here are four rows wide with the painter's odd height (20 or 21 gives
				// 17); the narrow size is half as wide.
				_nConnectorWidth = _iHeight * 4;
				_nConnectorHeight = _iHeight + (_iHeight - 1) % 2 - 4;
				_szStandardConnector = new Size(_nConnectorWidth, _nConnectorHeight);
				_szNarrowConnector = new Size(_nConnectorWidth / 2, _nConnectorHeight);
			}

			/// <summary>
			/// Gets or sets whether branch ends are accepted by the created connectors.
			/// </summary>
			public bool AllowBranchEnd
			{
				get { return _bAllowBranchEnd; }
				set { _bAllowBranchEnd = value; }
			}

			/// <summary>
			/// Widens a box input connector to the right of the terminator leftwards to close the
			/// gap, keeping its right end and at least its width; ModifierRectangle keeps the old
			/// bounds relative to the new left.
			/// </summary>
			public void Visit(IBoxTreeTerminator ibtt)
			{
				AbstractNWLCell cell = GetCell(ibtt);

				if (cell != null)
				{
					INeighborCells neighbor = cell as INeighborCells;
					Debug.Assert(neighbor != null);

					if (neighbor.RightCell is NWLBoxConnectorCell && (neighbor.RightCell as NWLBoxConnectorCell).Input)
					{
						NWLBoxConnectorCell connector = neighbor.RightCell as NWLBoxConnectorCell;

						if (connector.Left - cell.Right > 0)
						{
							Rectangle oldBounds = connector.AbsoluteBounds;
							int width = connector.Left - cell.Right;
							width = Math.Max(width, connector.Width);
							connector.Location = new Point(connector.Right - width, connector.Top);
							connector.Size = new Size(width, connector.Height);
							Rectangle newBounds = connector.AbsoluteBounds;
							// A gap of 30 with an old width of 20 makes the connector 30 wide,
							// with its old area starting 10 pixels into it.
							connector.ModifierRectangle = new Rectangle(new Point(oldBounds.X - newBounds.X, 0), oldBounds.Size);
						}
					}
				}
			}

			/// <summary>
			/// A demux only passes through to its input.
			/// </summary>
			public void VisitDemux(IBoxTreeDemux ibtdm)
			{
				if (ibtdm.Input != null)
				{
					ibtdm.Input.Visit(this);
				}
			}

			/// <summary>
			/// A mux only looks up its cell; nothing is created for it.
			/// </summary>
			public void VisitMux(IBoxTreeMux ibtm)
			{
				GetCell(ibtm);
			}

			/// <summary>
			/// For a contact, adds or reshapes a navigation connector on its right and on its left
			/// depending on the neighbour; navigators start one connector height right of the
			/// contact's centre.
			/// </summary>
			public void VisitOperand(IBoxTreeOperand ibto)
			{
				AbstractNWLCell cell = GetCell(ibto);

				if (cell is NWLContactCell)
				{
					NWLContactCell contact = cell as NWLContactCell;

					// Right side of the contact
					if (contact.RightCell is NWLContactCell)
					{
						NWLContactCell nextContact = contact.RightCell as NWLContactCell;
						NWLNavigationConnectorCell navigator = new NWLNavigationConnectorCell(nextContact);
						// Between two contacts the navigator runs from just right of this
						// contact's centre to just left of the next one's centre, on the next
						// contact's middle row, and both contacts are linked through it.
						navigator.Location = new Point((contact.Right + contact.Left) / 2 + _nConnectorHeight, (nextContact.Top + nextContact.Bottom) / 2 - _nConnectorHeight / 2);
						navigator.Size = new Size((nextContact.Right + nextContact.Left) / 2 - _nConnectorHeight - navigator.Left, _nConnectorHeight);
						navigator.AcceptsBranchEnd = _bAllowBranchEnd;
						BoxTreePainter.SetMutualHorizontalNeighborLinks(contact, navigator);
						BoxTreePainter.SetMutualHorizontalNeighborLinks(navigator, nextContact);
						_painter._networkCell.Cells.Add(navigator);
					}
					else if (contact.RightCell is NWLBoxConnectorCell && (contact.RightCell as NWLBoxConnectorCell).Input)
					{
						// An input box connector on the right is stretched to start just right of
						// the contact's centre, keeping its right end, with the old area recorded.
						NWLBoxConnectorCell connector = contact.RightCell as NWLBoxConnectorCell;
						Rectangle oldBounds = connector.AbsoluteBounds;
						connector.Location = new Point((contact.Left + contact.Right) / 2 + _nConnectorHeight, connector.Top);
						connector.Size = new Size(oldBounds.Right - connector.Left, _nConnectorHeight);
						Rectangle newBounds = connector.AbsoluteBounds;
						connector.ModifierRectangle = new Rectangle(new Point(oldBounds.X - newBounds.X, 0), oldBounds.Size);
					}
					else if (contact.RightCell is NWLBraceConnectorCell && !(contact.RightCell as NWLBraceConnectorCell).Input)
					{
						// Toward an output brace the navigator ends at the brace's centre; the
						// brace links back only for the first branch of a parallel section, so it
						// keeps one left neighbour.
						NWLBraceConnectorCell brace = contact.RightCell as NWLBraceConnectorCell;
						NWLNavigationConnectorCell navigator = new NWLNavigationConnectorCell(contact);
						navigator.Position = Pos.Right;
						navigator.Location = new Point((contact.Left + contact.Right) / 2 + _nConnectorHeight, (contact.Top + contact.Bottom) / 2 - _nConnectorHeight / 2);
						navigator.Size = new Size((brace.Right + brace.Left) / 2 - navigator.Left, _nConnectorHeight);
						navigator.AcceptsBranchEnd = _bAllowBranchEnd;
						BoxTreePainter.SetMutualHorizontalNeighborLinks(contact, navigator);

						if (_bFirstParallelBranchOut)
						{
							brace.LeftCell = navigator;
							_bFirstParallelBranchOut = false;
						}

						navigator.RightCell = brace;
						_painter._networkCell.Cells.Add(navigator);
					}
					else if (contact.RightCell is NWLBraceConnectorCell && (contact.RightCell as NWLBraceConnectorCell).Input)
					{
						// Toward an input brace the links are mutual in both directions.
						NWLBraceConnectorCell brace = contact.RightCell as NWLBraceConnectorCell;
						NWLNavigationConnectorCell navigator = new NWLNavigationConnectorCell(contact);
						navigator.Position = Pos.Right;
						navigator.Location = new Point((contact.Left + contact.Right) / 2 + _nConnectorHeight, (contact.Top + contact.Bottom) / 2 - _nConnectorHeight / 2);
						navigator.Size = new Size((brace.Right + brace.Left) / 2 - navigator.Left, _nConnectorHeight);
						navigator.AcceptsBranchEnd = _bAllowBranchEnd;
						BoxTreePainter.SetMutualHorizontalNeighborLinks(contact, navigator);
						BoxTreePainter.SetMutualHorizontalNeighborLinks(navigator, brace);
						_painter._networkCell.Cells.Add(navigator);
					}
					else if (contact.RightCell is NWLBranchConnectorCell)
					{
						NWLBranchConnectorCell branch = contact.RightCell as NWLBranchConnectorCell;
						NWLNavigationConnectorCell navigator = new NWLNavigationConnectorCell(contact);
						navigator.Position = Pos.Right;
						navigator.Location = new Point((contact.Left + contact.Right) / 2 + _nConnectorHeight, (contact.Top + contact.Bottom) / 2 - _nConnectorHeight / 2);
						navigator.Size = new Size(branch.Left - navigator.Left, _nConnectorHeight);
						navigator.AcceptsBranchEnd = _bAllowBranchEnd;
						BoxTreePainter.SetMutualHorizontalNeighborLinks(contact, navigator);
						BoxTreePainter.SetMutualHorizontalNeighborLinks(navigator, branch);
						_painter._networkCell.Cells.Add(navigator);
					}

					// Left side of the contact
					if (contact.LeftCell is NWLBoxConnectorCell && !(contact.LeftCell as NWLBoxConnectorCell).Input)
					{
						// An output box connector on the left is shortened to end just before the
						// contact's centre, after recording its old size.
						NWLBoxConnectorCell connector = contact.LeftCell as NWLBoxConnectorCell;
						connector.ModifierRectangle = new Rectangle(Point.Empty, connector.Size);
						connector.Size = new Size((contact.Right + contact.Left) / 2 - _nConnectorHeight - connector.Left, connector.Height);
					}
					else if (contact.LeftCell is NWLBraceConnectorCell && (contact.LeftCell as NWLBraceConnectorCell).Input)
					{
						// From an input brace the navigator starts at the brace's centre and
						// covers half the contact less a connector height; the brace links to it
						// only for the first branch.
						NWLBraceConnectorCell brace = contact.LeftCell as NWLBraceConnectorCell;
						NWLNavigationConnectorCell navigator = new NWLNavigationConnectorCell(contact);
						navigator.Location = new Point(contact.LeftCell.Location.X + contact.LeftCell.Width / 2, (contact.Top + contact.Bottom) / 2 - _nConnectorHeight / 2);
						navigator.Size = new Size(contact.Width / 2 - _nConnectorHeight, _nConnectorHeight);
						navigator.AcceptsBranchEnd = _bAllowBranchEnd;
						navigator.LeftCell = brace;

						if (_bFirstParallelBranchIn)
						{
							brace.RightCell = navigator;
							_bFirstParallelBranchIn = false;
						}

						BoxTreePainter.SetMutualHorizontalNeighborLinks(navigator, contact);
						_painter._networkCell.Cells.Add(navigator);
					}
					else if (contact.LeftCell is NWLBraceConnectorCell && !(contact.LeftCell as NWLBraceConnectorCell).Input)
					{
						NWLBraceConnectorCell brace = contact.LeftCell as NWLBraceConnectorCell;
						NWLNavigationConnectorCell navigator = new NWLNavigationConnectorCell(contact);
						navigator.Location = new Point(contact.Left, (contact.Top + contact.Bottom) / 2 - _nConnectorHeight / 2);
						navigator.Size = new Size(contact.Width / 2 - _nConnectorHeight, _nConnectorHeight);
						navigator.AcceptsBranchEnd = _bAllowBranchEnd;
						BoxTreePainter.SetMutualHorizontalNeighborLinks(brace, navigator);
						BoxTreePainter.SetMutualHorizontalNeighborLinks(navigator, contact);
						_painter._networkCell.Cells.Add(navigator);
					}
					else if (contact.LeftCell == null)
					{
						// A contact with no left neighbour gets a navigator over its left half.
						NWLNavigationConnectorCell navigator = new NWLNavigationConnectorCell(contact);
						navigator.Location = new Point(contact.Left, (contact.Top + contact.Bottom) / 2 - _nConnectorHeight / 2);
						navigator.Size = new Size((contact.Right - contact.Left) / 2 - _nConnectorHeight, _nConnectorHeight);
						navigator.AcceptsBranchEnd = _bAllowBranchEnd;
						BoxTreePainter.SetMutualHorizontalNeighborLinks(navigator, contact);
						_painter._networkCell.Cells.Add(navigator);
					}
				}
			}

			/// <summary>
			/// Adjusts a box's connectors toward its inputs and outputs, then visits its input
			/// trees in pin order.
			/// </summary>
			public void VisitBox(IBoxTreeBox ibtb)
			{
				NWLBoxCell boxCell = GetCell(ibtb) as NWLBoxCell;
				BoxPinGroups pinGroups = null;
				PrimaryPinGroup primaryGroup;

				if (_pinGroupsOfObject != null)
				{
					// With a pin-group dictionary the box's entry is used; otherwise a primary
					// group is built and its pins are mapped to the box's connectors by position.
					pinGroups = _pinGroupsOfObject[ibtb.Id];
					primaryGroup = pinGroups.PrimaryPinGroup;
				}
				else
				{
					primaryGroup = Common.CreateMainPinGroup(ibtb);
					pinGroups = new BoxPinGroups(primaryGroup);

					if (boxCell != null)
					{
						NWLBoxConnectorCell[] inputConnectors = boxCell.InputConnectors.ToArray();
						NWLBoxConnectorCell[] outputConnectors = boxCell.OutputConnectors.ToArray();

						// Input pins are indexed by InputItemList position, output pins by the
						// number of output connectors.
						for (int i = 0; i < ibtb.InputItemList.Length; i++)
						{
							primaryGroup.InputPins[i].ConnectorCell = inputConnectors[i];
						}

						for (int i = 0; i < outputConnectors.Length; i++)
						{
							primaryGroup.OutputPins[i].ConnectorCell = outputConnectors[i];
						}
					}
				}

				if (pinGroups != null && boxCell != null)
				{
					foreach (IPinGroup group in pinGroups.AllPinGroups)
					{
						// Only expanded groups have visible pins to adjust.
						if (group.State == GroupState.Expanded)
						{
							foreach (InputPin inputPin in group.InputPins)
							{
								NWLBoxConnectorCell connector = inputPin.ConnectorCell;
								IBoxTree inputTree = inputPin.InputTree;

								if (inputTree is IBoxTreeBox)
								{
									NWLBoxCell inputBoxCell = GetCell(inputTree) as NWLBoxCell;

									if (inputBoxCell != null)
									{
										if (connector.LeftCell != null && connector.LeftCell is NWLBoxConnectorCell)
										{
											NWLBoxConnectorCell outputConnector = connector.LeftCell as NWLBoxConnectorCell;
											// Between two boxes the span is split: the output
											// connector keeps the left half and the input
											// connector the right half, so an output starting at
											// 100 and an input ending at 160 become 30 wide each.
											int width = (connector.Right - outputConnector.Left) / 2;
											outputConnector.ModifierRectangle = new Rectangle(Point.Empty, outputConnector.Size);
											outputConnector.Width = width;

											Rectangle oldBounds = connector.AbsoluteBounds;
											connector.Location = new Point(connector.Right - width, connector.Top);
											connector.Width = width;
											Rectangle newBounds = connector.AbsoluteBounds;
											connector.ModifierRectangle = new Rectangle(new Point(oldBounds.X - newBounds.X, 0), oldBounds.Size);
										}
									}
								}
								else if (inputTree is IBoxTreeDemux)
								{
									// A demux input connector starts at the branch connector's
									// right edge, keeping its right end.
									NWLBranchConnectorCell branch = connector.LeftCell as NWLBranchConnectorCell;
									Rectangle oldBounds = connector.AbsoluteBounds;
									connector.Size = new Size(connector.Right - branch.Right, connector.Height);
									connector.Location = new Point(branch.Right, connector.Top);
									Rectangle newBounds = connector.AbsoluteBounds;
									connector.ModifierRectangle = new Rectangle(new Point(oldBounds.X - newBounds.X, 0), oldBounds.Size);
								}
							}

							foreach (OutputPin outputPin in group.OutputPins)
							{
								NWLBoxConnectorCell connector = outputPin.ConnectorCell;

								// Outputs end at a branch connector, or reach at least to an
								// output brace.
								if (connector.RightCell is NWLBranchConnectorCell)
								{
									NWLBranchConnectorCell branch = connector.RightCell as NWLBranchConnectorCell;
									connector.ModifierRectangle = new Rectangle(Point.Empty, branch.Size);
									connector.Size = new Size(branch.Left - connector.Left, _nConnectorHeight);
								}
								else if (connector.RightCell is NWLBraceConnectorCell)
								{
									NWLBraceConnectorCell brace = connector.RightCell as NWLBraceConnectorCell;
									connector.ModifierRectangle = new Rectangle(Point.Empty, connector.Size);
									connector.Size = new Size(Math.Max(brace.Left - connector.Left, connector.Width), _nConnectorHeight);
								}
							}
						}
					}
				}

				// Inputs of expanded groups are visited; an OR box sets the first-branch flags
				// before its first input.
				bool bFirstInput = true;

				foreach (IPinGroup group in pinGroups.AllPinGroups)
				{
					if (group.State == GroupState.Expanded)
					{
						foreach (InputPin inputPin in group.InputPins)
						{
							IBoxTree inputTree = inputPin.InputTree;

							if (ibtb.BoxType.ToUpperInvariant().Trim() == "OR" && bFirstInput)
							{
								_bFirstParallelBranchIn = _bFirstParallelBranchOut = true;
							}

							inputTree.Visit(this);
							bFirstInput = false;
						}
					}
				}
			}

			/// <summary>
			/// Narrows a box output feeding the assign to at most half a standard connector, widens
			/// the main connector leftward when the gap to its left neighbour is larger, then
			/// visits the right-hand side.
			/// </summary>
			public void VisitAssign(IBoxTreeAssign ibta)
			{
				NWLMainConnectorCell mainConnector = GetCell(ibta) as NWLMainConnectorCell;
				Debug.Assert(mainConnector != null);

				GfxCell leftCell = mainConnector.LeftCell;

				if (leftCell != null)
				{
					if (leftCell is NWLBoxConnectorCell && !(leftCell as NWLBoxConnectorCell).Input)
					{
						NWLBoxConnectorCell connector = leftCell as NWLBoxConnectorCell;
						connector.ModifierRectangle = new Rectangle(Point.Empty, connector.Size);
						int distance = mainConnector.Left - connector.Left;
						connector.Size = new Size(Math.Min(_szNarrowConnector.Width, distance), _szNarrowConnector.Height);
					}

					// Main connector 100 to 140 and a left neighbour ending at 60 with connector
					// height 17: 140 - 60 - 8 = 72 exceeds 40, so it becomes 72 wide starting at
					// 68.
					if (mainConnector.Right - leftCell.Right - _nConnectorHeight / 2 > mainConnector.Width)
					{
						Size oldSize = mainConnector.Size;
						mainConnector.Width = mainConnector.Right - leftCell.Right - _nConnectorHeight / 2;
						mainConnector.Location = new Point(leftCell.Right + _nConnectorHeight / 2, mainConnector.Location.Y);
						mainConnector.ModifierRectangle = new Rectangle(new Point(mainConnector.Width / 2, 0), oldSize);
					}
				}

				ibta.RValue.Visit(this);
			}

			/// <summary>
			/// Visits the common input first, then each parallel tree, with the first-branch flags
			/// set only for the first tree.
			/// </summary>
			public void Visit(IBoxTreeParallel ibtp)
			{
				if (ibtp.Input != null)
				{
					ibtp.Input.Visit(this);
				}

				_bFirstParallelBranchIn = _bFirstParallelBranchOut = true;

				foreach (IBoxTree tree in ibtp.Trees)
				{
					tree.Visit(this);
					_bFirstParallelBranchIn = _bFirstParallelBranchOut = false;
				}
			}

			/// <summary>
			/// Returns null for items without a cell and for cells that are not AbstractNWLCell.
			/// </summary>
			private AbstractNWLCell GetCell(INWLItem item)
			{
				if (_table.ContainsKey(item.Id))
				{
					return _table[item.Id] as AbstractNWLCell;
				}

				return null;
			}
		}
		#endregion
	}
}
