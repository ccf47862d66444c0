/*
 * Hosts a graphical network editor as a Windows Forms user control that wraps one GfxEdControl and
 * connects it to the project environment through an adapter. The constructor wires the control's
 * selection and neighbour callbacks. Creating the window handle builds the update timer, tooltip
 * and toolbox view, forces the adapter into existence and then subscribes to control, bookmark,
 * option, frame and project events. Destroying the handle undoes this in reverse. Between those
 * points the editor turns the focused or selected cells into combined positions, bookmark targets
 * or string argument lists for commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    [TypeGuid("{B0304E91-5611-4b45-B847-B92AF7911903}")]
    [StorageVersion("3.4.4.70")]
    public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace,
                             PELTELOR.ElreVia.Core.Views.ISupportsMultiSelection, PELTELOR.ElreVia.Safety.ISafetyNWLEditor2
    {
        #region Fields

        /// <summary>
        /// Win32 message ids that WndProc compares against to run tooltip cleanup on destroy and to
        /// record the first paint.
        /// </summary>
        private const int WM_DESTROY = 0x0002;
        private const int WM_PAINT = 0x000F;

        private const string CSTVALUE_EXPANDDROPFIELD = "SafetyExpandDropFields";
        private const string CSTVALUE_SHOWVARGLOBALCOMMENT = "SafetyShowVarGlobalComment";

        private static Guid s_guidBeginDragObj;

        private IAdapter _adapter;
        private PELTELOR.ElreVia.OnlineUI.OnlineState _onlineState;
        private bool _bShowOnlineView;
        private IToolBoxView _toolBoxView;
        /// <summary>
        /// Built lazily by GetSelection from the current selection arguments, then reused on later
        /// calls while it is non-null.
        /// </summary>
        private long[] _cachedSelection;
        private NWLCurrentSelection _curSel;
        private System.Drawing.Rectangle _dragLimitRect;
        private NWLCurrentSelection _startPointSel;
        private System.Windows.Forms.ToolTip _controlToolTip;
        private System.Windows.Forms.IWin32Window _win32windowEdControl;
        private int _xPosToolTip;
        private int _yPosToolTip;
        private int _iToolTipState;
        private System.Drawing.Point _pLastPosition;

        /// <summary>
        /// Created with null arguments when the field is initialised and disposed in
        /// OnHandleDestroyed.
        /// </summary>
        private MonitoringHelper _monitor = new MonitoringHelper(null, null);
        private PELTELOR.ElreVia.Safety.NWLObject.NWLDisplayMode _dmView = PELTELOR.ElreVia.Safety.NWLObject.NWLDisplayMode.FBD;
        private GfxCell _cellLastHover = null;
        private string _stToolTip = null;
        private PELTELOR.ElreVia.Core.Objects.IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();
        private int _nVisibleNetworkFirst = -1;
        private int _nVisibleNetworkLast = -1;
        private long _nPositionDeferred = -1;
        private int _nLengthDeferred = -1;
        private int _xWindowWidth = -1;
        private string _stLastAutoName = string.Empty;
        private NWLTextCell _autoNameTextCell = null;
        private LDictionary<long, BoxPinGroups> _pinGroupsOfObject = null;
        private bool _bViewOpened = false;
        private bool _bFlowControlEnabled = false;
        private bool _bUpdate = false;
        private bool _bVisible = false;
        private bool _bUpdateSymbols = true;
        private bool _bViewportChanged = true;
        private bool _bViewModeChanged = false;
        private bool _bDuringAutoDeclare = false;
        private bool _bTextChangedByReplaceCommand = false;
        private bool _bDuringResize = false;
        private bool _bKeepInputOperand = false;
        private bool _bUpdateToolBox = false;
        /// <summary>
        /// Both dictionaries are keyed by long ids and are created in the constructor rather than
        /// here.
        /// </summary>
        private LDictionary<long, bool> _symbolInfoValid = null;
        private LDictionary<long, bool> _bSafetyInfoSet = null;
        private int _nCurrentlyPaintedNetwork = -1;
        private bool _bNeighborHandlerRecursion = false;
        private bool _bInTextChange = false;
        private bool _bSetSelectionOnText = true;
        private List<PELTELOR.ElreVia.Core.Online.IOnlineVarRef> _dictPreregVarrefs = new List<PELTELOR.ElreVia.Core.Online.IOnlineVarRef>();
        private System.Drawing.Point _pLastHit = new System.Drawing.Point(0, 0);
        private int _iExpandDropTargetWidth = 8;

        /// <summary>
        /// Created in the constructor, initialised when the handle is created and uninitialised
        /// when the handle is destroyed.
        /// </summary>
        public MessageIndicationController MessageIndicationController { get; private set; }

        /// <summary>
        /// Only code inside this assembly can set it; shown code never reads it.
        /// </summary>
        public bool SuppressUpdate { get; internal set; }

        #endregion

        #region Construct / Destruct
       

        /// <summary>
        /// InitializeComponent must run first because the next lines assign handlers to the graphic
        /// control it creates.
        /// </summary>
        public NWLEditor()
        {
            InitializeComponent();
            // Registers the editor's own methods as callbacks, so the graphic control calls back
            // into this class when cells are selected or neighbours are resolved.
            _gfxEdControl.CellSelectionHandler = new CellSelectionHandler(this.CellSelectionHandler);
            _gfxEdControl.NeighborCellHandler = new NeighborCellHandler(this.HandleNeighborCell);
            this.MessageIndicationController = new MessageIndicationController(this);
            this.STSnippetsHelper = new STSnippetsHelper(_gfxEdControl);

            _ovTable = new OnlineValuesTable();

            _symbolInfoValid = new LDictionary<long, bool>();
            _bSafetyInfoSet = new LDictionary<long, bool>();


        }

        /// <summary>
        /// Disposes the ST snippet cells, then the graphic control, then the update timer, and
        /// nulls each reference after disposing it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handle is destroyed first so OnHandleDestroyed still finds the graphic control.
                if (IsHandleCreated)
                    DestroyHandle();
                if (_gfxEdControl != null)
                {
                    // Snippet cells each hold their own control, so they are disposed one by one
                    // before their parent graphic control.
                    var listOfSTSnippetCells = Common.CollectCells<NWLSTSnippetCell>(_gfxEdControl.Cells);

                    if (listOfSTSnippetCells != null && listOfSTSnippetCells.Any())
                    {
                        // Walks from the last index down to zero, disposing each cell and clearing
                        // its slot in the collected list.
                        for (int i = listOfSTSnippetCells.Count; i-- > 0;)
                        {
                            listOfSTSnippetCells[i].Dispose();
                            listOfSTSnippetCells[i] = null;
                        }
                    }

                    _gfxEdControl.Dispose();
                    _gfxEdControl = null;
                }
                if (_updateTimer != null)
                {
                    _updateTimer.Dispose();
                    _updateTimer = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the resources that AttachToEvents expects. The timer must exist before that
        /// call, or AttachToEvents skips the periodic update tick.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _updateTimer = new System.Windows.Forms.Timer();

            _toolBoxView = APEnvironment.Engine.Frame.OpenView(Common.GUID_TOOLBOXVIEWFACTORY, null) as IToolBoxView;

            _win32windowEdControl = _gfxEdControl;
            _controlToolTip = new ToolTip();
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

            this.MessageIndicationController.Initialize();

            // Reading the property creates and initialises the adapter on first use.
            // AttachToEvents uses the _adapter field directly, so this read has to come first.
            var adapter = Adapter;
            AttachToEvents(ProjectHandle);
        }

        /// <summary>
        /// Reverses OnHandleCreated: the message controller is shut down, the monitor is disposed,
        /// registered declarations are released, adapter monitoring is stopped, and finally every
        /// event subscription is removed.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            this.MessageIndicationController.Uninitialize();
            _monitor.Dispose();
            ReleaseRegisteredDeclarations();
            _adapter.StopMonitoring();
            DetachFromEvents(ProjectHandle);
        }

        /// <summary>
        /// Lazily creates the adapter on first access and initialises it with this editor, the POU
        /// editor extension and the implementation object provider. Those two fields must already
        /// be set by then, because later accesses return the cached instance without initialising
        /// it again.
        /// </summary>
        public IAdapter Adapter
        {
            get
            {
                if (_adapter == null)
                {
                    _adapter = new Adapter();
                    _adapter.Initialize(this, _pouEditor, _implObjectProvider);
                }
                return _adapter;
            }
        }

        /// <summary>
        /// Applies the zoom factor stored in the editor options for this object. ObjectGuid throws
        /// if the POU editor is not yet set.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _gfxEdControl.ZoomFactor = PELTELOR.ElreVia.SafetyNWLEditor.OptionsEditorView.GetZoomFactor(ObjectGuid);
        }

        /// <summary>
        /// Intercepts raw window messages before the base handling, which runs last for every
        /// message.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_DESTROY)
            {
                // On destroy, the tooltip is removed, deactivated and disposed, and the stored
                // window reference is dropped, so no tooltip stays bound to a window that is going
                // away.
                RemoveToolTip();
                _controlToolTip.RemoveAll();
                _controlToolTip.Active = false;
                _controlToolTip.Dispose();
                _win32windowEdControl = null;
            }
            //Wenn das EditorFenster zum ersten Mal aufgezeichnet wurde
            if (m.Msg == WM_PAINT)
                if (!_bViewOpened)
                    _bViewOpened = true;
            // Every message, including the two handled above, still goes to the base
            // implementation.
            base.WndProc(ref m);
        }
        #endregion

        #region Designer

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NWLEditor));
            this._gfxEdControl = new PELTELOR.ElreVia.Controls.Controls.GfxEdControl();
            this.SuspendLayout();
            // 
            // _gfxEdControl
            // 
            this._gfxEdControl.AllowDrop = true;
            resources.ApplyResources(this._gfxEdControl, "_gfxEdControl");
            this._gfxEdControl.AutoUpdateCanvasSize = true;
            this._gfxEdControl.BackColor = System.Drawing.SystemColors.Window;
            this._gfxEdControl.CanvasSize = new System.Drawing.Size(32, 32);
            this._gfxEdControl.CellSelectionHandler = null;
            this._gfxEdControl.CenterPoint = new System.Drawing.Point(148, 156);
            this._gfxEdControl.DanglingCellsArea = null;
            this._gfxEdControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gfxEdControl.FocusedCell = null;
            this._gfxEdControl.MinimumCanvasSize = new System.Drawing.Size(0, 0);
            this._gfxEdControl.MouseTool = default(PELTELOR.ElreVia.Controls.Controls.MouseTool);
            this._gfxEdControl.Name = "_gfxEdControl";
            this._gfxEdControl.NeighborCellHandler = null;
            this._gfxEdControl.ZoomButtonVisible = true;
            this._gfxEdControl.ZoomFactor = 1F;
            // 
            // NWLEditor
            // 
            this.Controls.Add(this._gfxEdControl);
            this.Name = "NWLEditor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion

        #region Inits and Deinits
        /// <summary>
        /// Each subscription made here has a matching removal in DetachFromEvents, and both methods
        /// branch on the same conditions.
        /// </summary>
        private void AttachToEvents(int nProjectHandle)
        {
            if (_updateTimer != null)
            {
                // The timer calls OnUpdateTick every 300 ms while it is enabled.
                _updateTimer.Interval = 300;
                _updateTimer.Tick += new EventHandler(OnUpdateTick);
                _updateTimer.Enabled = true;
            }

            _gfxEdControl.MouseDown += new MouseEventHandler(OnControlMouseDown);
            _gfxEdControl.MouseUp += new MouseEventHandler(OnControlMouseUp);
            _gfxEdControl.MouseMove += new MouseEventHandler(OnControlMouseMove);
            _gfxEdControl.MouseLeave += new EventHandler(OnControlMouseLeave);
            _gfxEdControl.DragEnter += new DragEventHandler(OnDragEnter);
            _gfxEdControl.DragLeave += new EventHandler(OnDragLeave);
            _gfxEdControl.DragDrop += new DragEventHandler(OnDragDrop);
            _gfxEdControl.DragOver += new DragEventHandler(OnDragOver);
            _gfxEdControl.Leave += new EventHandler(OnLeaveFocus);
            _gfxEdControl.SelectionChanged += new EventHandler(OnSelectionChanged);
            _gfxEdControl.Click += new EventHandler(OnGfxEdControlClick);
            _gfxEdControl.KeyPress += new KeyPressEventHandler(OnKeyPress);

            APEnvironment.BookmarkMgr.BookmarkSet += new BookmarkEventHandler(OnBookmarkSet);
            APEnvironment.BookmarkMgr.BookmarkCleared += new BookmarkEventHandler(OnBookmarkCleared);

            _adapter.AttachBreakpointManagerEvents();
            _adapter.AttachOnlineManagerEvents();

            //CompilerVersionChanged listener
            if (Ad.IsSafetyEditor == false)
            {
                // Compiler version changes are only listened to when this is not the safety
                // editor; DetachFromEvents checks the same flag before unsubscribing.
                APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
            }

            _gfxEdControl.KeyDown += new KeyEventHandler(OnKeyDown);
            APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);
            APEnvironment.Engine.Frame.ViewOpened += new ViewEventHandler(OnFrameViewOpened);
            APEnvironment.Engine.Frame.ViewClosed += new ViewEventHandler(OnFrameViewClosed);

            // If the project structure supports IProjectStructure2, the editor follows its
            // completed transactions. Otherwise the adapter's own object update events are used
            // instead. The stored reference later tells DetachFromEvents which of the two to undo.
            _projectStructure2 = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as PELTELOR.ElreVia.Core.Objects.IProjectStructure2;
            if (_projectStructure2 != null)
            {
                _projectStructure2.TransactionCompleted += new EventHandler<PSChangedEventArgs>(OnTransactionCompleted);
            }
            else
            {
                _adapter.AttachObjectUpdateEvents();
            }

            _gfxEdControl.ZoomFactorChanged += new EventHandler(OnZoomFactorChanged);
            _gfxEdControl.PaintOverlay += new PaintEventHandler(OnPaintOverlay);
            this.SizeChanged += new EventHandler(OnSizeChanged);
            this.Scroll += new ScrollEventHandler(OnScroll);
        }

        System.Windows.Forms.Timer _updateTimer;


        /// <summary>
        /// Removes the handlers added by AttachToEvents. A fresh delegate instance works for
        /// removal because C# delegates compare equal by target and method.
        /// </summary>
        private void DetachFromEvents(int nProjectHandle)
        {
            if (_updateTimer != null)
            {
                // The timer is stopped before its handler is removed, so no tick arrives while
                // detaching is in progress.
                _updateTimer.Enabled = false;
                _updateTimer.Tick -= new EventHandler(OnUpdateTick);
            }

            _gfxEdControl.MouseDown -= new MouseEventHandler(OnControlMouseDown);
            _gfxEdControl.MouseUp -= new MouseEventHandler(OnControlMouseUp);
            _gfxEdControl.MouseMove -= new MouseEventHandler(OnControlMouseMove);
            _gfxEdControl.MouseLeave -= new EventHandler(OnControlMouseLeave);
            _gfxEdControl.DragEnter -= new DragEventHandler(OnDragEnter);
            _gfxEdControl.DragLeave -= new EventHandler(OnDragLeave);
            _gfxEdControl.DragDrop -= new DragEventHandler(OnDragDrop);
            _gfxEdControl.DragOver -= new DragEventHandler(OnDragOver);
            _gfxEdControl.Leave -= new EventHandler(OnLeaveFocus);
            _gfxEdControl.SelectionChanged -= new EventHandler(OnSelectionChanged);
            _gfxEdControl.Click -= new EventHandler(OnGfxEdControlClick);
            _gfxEdControl.KeyPress -= new KeyPressEventHandler(OnKeyPress);

            APEnvironment.BookmarkMgr.BookmarkSet -= new BookmarkEventHandler(OnBookmarkSet);
            APEnvironment.BookmarkMgr.BookmarkCleared -= new BookmarkEventHandler(OnBookmarkCleared);

            _adapter.DetachBreakpointManagerEvents();
            _adapter.DetachOnlineManagerEvents();

            if (Ad.IsSafetyEditor == false)
            {
                APEnvironment.CompilerVersionMgr.CompilerVersionChanged -= OnCompilerVersionChanged;
            }

            _gfxEdControl.KeyDown -= new KeyEventHandler(OnKeyDown);
            APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionChanged);
            APEnvironment.Engine.Frame.ViewOpened -= new ViewEventHandler(OnFrameViewOpened);
            APEnvironment.Engine.Frame.ViewClosed -= new ViewEventHandler(OnFrameViewClosed);

            if (_projectStructure2 != null)
            {
                _projectStructure2.TransactionCompleted -= new EventHandler<PSChangedEventArgs>(OnTransactionCompleted);
                // Clearing the reference drops the project structure once its handler is removed.
                _projectStructure2 = null;
            }
            else
            {
                _adapter.DetachObjectUpdateEvents();
            }

            _gfxEdControl.ZoomFactorChanged -= new EventHandler(OnZoomFactorChanged);
            _gfxEdControl.PaintOverlay -= new PaintEventHandler(OnPaintOverlay);
            this.SizeChanged -= new EventHandler(OnSizeChanged);
            this.Scroll -= new ScrollEventHandler(OnScroll);
        }

        IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        IProjectStructure2 _projectStructure2;

        private OnlineValuesTable _ovTable;
        #endregion

        #region Network update
        /// <summary>
        /// Runs the shared pre-command steps and then refreshes the editor content for the changed
        /// network. The network id is only available from NetworkEventArgs2; plain NetworkEventArgs
        /// pass -1 in its place.
        /// </summary>
        public void OnObjectChanged(object sender, PELTELOR.ElreVia.Safety.NWLObject.NetworkEventArgs e)
        {
            GeneralActionsBeforeCommand();
            if (e is PELTELOR.ElreVia.Safety.NWLObject.NetworkEventArgs2)
            {
                UpdateEditorContent(e.Index, (e as PELTELOR.ElreVia.Safety.NWLObject.NetworkEventArgs2).NetworkID, e.Operation);
            }
            else
            {
                UpdateEditorContent(e.Index, -1, e.Operation);
            }
        }
        #endregion

        #region Bookmark update
        /// <summary>
        /// Maps a position to the id of the network that contains it. Each top-level network cell
        /// is searched in order through the adapter, and the Tag of the first network holding a
        /// match is returned. If no network matches, the position comes back unchanged.
        /// </summary>
        public long ModifyPositionForBookmark(long nPosition)
        {
            GfxCell cell = null;
            GfxCellCollection gfxCells = _gfxEdControl.Cells;
            for (int i = 0; i < gfxCells.Count; i++)
            {
                var network = gfxCells[i] as NWLNetworkCell;
                // A match returns at once, so cell is still null every time this check is reached.
                if (cell == null && network != null)
                {
                    cell = FindCell(nPosition, network);
                    if (cell != null && network != null)
                        return (long)network.Tag;
                }
            }

            return nPosition;
        }
        #endregion

        #region IHasIcon Members

        /// <summary>
        /// Takes the icon from the adapter, so it needs the adapter to exist already.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return _adapter.EditorIcon; }
        }

        #endregion

        #region Drag & Drop

        GfxEdControl _gfxEdControl = null;
        /// <summary>
        /// Gives code in this assembly direct access to the wrapped graphic control.
        /// </summary>
        internal GfxEdControl GfxEdControl
        {
            get { return _gfxEdControl; }
        }

        /// <summary>
        /// Get drag info object:
        /// either tool box item
        /// or expression tree
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        static object GetDragInfo(IDataObject dataObject)
        {
            if (dataObject == null)
            {
                return null;
            }

            object obj = Tools.ToolBoxItemFromDataObject(dataObject);

            if (obj != null)
            {
                return obj;
            }

            // maybe we have s.th. like OPERATION(A, B, ...)
            string stText = dataObject.GetData(typeof(String)) as string;

            if (stText != null)
            {
                // The four false flags are passed unchanged to the scanner factory.
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
                IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                ISequenceStatement statement = parser.ParseStatement();
                return statement;
            }

            return null;
        }

        internal GfxCell DraggedCell { get; set; }

        #endregion

        #region Hilfsmethode

        /// <summary>
        /// Throws the adapter's not-initialised exception when no POU editor is attached, and
        /// returns null when that editor reports an empty object guid.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_pouEditor == null)
            {
                throw _adapter.EditorNotInitializedException();
            }

            //workaround 24258
            if (_pouEditor.ObjectGuid == Guid.Empty)
                return null;
            return _pouEditor.GetObjectToRead();
        }

        public IMetaObject GetObjectToModify()
        {
            IMetaObject foo = _pouEditor.GetObjectToModify();
            return foo;
        }

        /// <summary>
        /// Throws the same not-initialised exception as GetObjectToRead when no POU editor is set.
        /// </summary>
        public Guid ObjectGuid 
        { 
            get
            {
                if (_pouEditor == null)
                {
                    throw _adapter.EditorNotInitializedException();
                }
                return _pouEditor.ObjectGuid;
            }            
        }

        /// <summary>
        /// Saves through the adapter and records whether symbol information should be refreshed
        /// afterwards.
        /// </summary>
        public void SaveItself(bool bCommit, bool bUpdateSymbolInfo)
        {
            _adapter.SaveItself(bCommit);
            _bUpdateSymbols = bUpdateSymbolInfo;
        }

        ISafetyPOUEditorExtension _pouEditor;
        ISafetyNWLImplementationObjectProvider _implObjectProvider;

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        public int ProjectHandle
        {
            get { return _pouEditor.ProjectHandle; }           
        }

        /// <summary>
        /// Does nothing while auto-declare is in progress; otherwise it runs the pre-command steps
        /// and only sets the pending-update flag.
        /// </summary>
        public void Reload()
        {
            if (!_bDuringAutoDeclare)
            {
                GeneralActionsBeforeCommand();
                _bUpdate = true;
            }
        }

        public void Save(bool bCommit)
        {
            Adapter.Save(bCommit);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null services object; otherwise it delegates to the
        /// service with this editor's project handle and object guid.
        /// </summary>
        public bool SelectOnlineState(PELTELOR.ElreVia.OnlineUI.IOnlineUIServices uiServices, out PELTELOR.ElreVia.OnlineUI.OnlineState onlineState)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }
            return uiServices.SelectOnlineState(Editor.ProjectHandle, Editor.ObjectGuid, out onlineState);
        }

        #endregion

        #region Track Cursor handler
        /// <summary>
        /// Reports the selection as a combined position and a length. The ST snippet helper is
        /// asked first and wins if it reports a selection. After that, only a focused cell whose
        /// Tag is a long is translated.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = 0;
            nLength = 0;
            GfxCell cell = _gfxEdControl.FocusedCell;
            // When the helper returns false, its out values stay in the outputs until a branch
            // below overwrites them.
            if(this.STSnippetsHelper != null && this.STSnippetsHelper.GetSelection(out nPosition, out nLength)) return;

            if (cell != null && cell.Tag is long)
            {
                NWLTextCell txt = cell as NWLTextCell;
                // A snippet cell that has its own control reports the selection of that control's
                // editor directly.
                if (txt is NWLSTSnippetCell && ((NWLSTSnippetCell)txt).STSnippetControl != null)
                {
                    ((NWLSTSnippetCell)txt).STSnippetControl.Editor.GetSelection(out nPosition, out nLength);
                }
                else if (txt != null)
                {
                    // For a text cell, the cell id and the selection start go into one position
                    // value. A start of -1 means there is no caret offset, so 0 is used; for
                    // example, tag 42 with start 5 gives CombinePosition(42, 5).
                    nLength = txt.SelectionLength;
                    if (txt.SelectionStart != -1)
                        nPosition = PositionHelper.CombinePosition((long)cell.Tag, (short)txt.SelectionStart);
                    else
                        nPosition = PositionHelper.CombinePosition((long)cell.Tag, (short)0);
                }
                else if (cell as NWLOperandConnectorCell != null || cell is NWLBoxCell)
                {
                    // Operand connectors and boxes have no text selection, so their length comes
                    // from the model item, which is looked up through a selection snapshot built
                    // on first need.
                    if (_curSel == null)
                    {
                        string[] selectionArgs = GetSelectionAsArgument(new LList<string>());
                        var impl = GetImplementationObject(false);
                        if (impl != null)
                            _curSel = new NWLCurrentSelection(selectionArgs, 0, impl, false);
                    }
                    if (_curSel != null)
                    {
                        long cellId;
                        long modelId;
                        // The cell Tag packs a cell id and a model id together; only the cell id
                        // is used to find the item in the current network.
                        NWLElementPosition.Split((long)cell.Tag, out cellId, out modelId);
                        INWLItem item = _curSel.CurrentNetwork.GetItemById(cellId);
                        if (item is IOperand)
                        {
                            // The length is that of the operand expression, or of the box type
                            // name for a box; any other item leaves the length unchanged.
                            nLength = (item as IOperand).OperandExpr.Length;
                        }
                        else if (item is IBoxTreeBox)
                        {
                            nLength = (item as IBoxTreeBox).BoxType.Length;
                        }
                    }
                    // The position for these cells always points at offset 0 of the cell.
                    nPosition = PositionHelper.CombinePosition((long)cell.Tag, (short)0);
                }
                else
                {
                    nPosition = PositionHelper.CombinePosition((long)cell.Tag, (short)0);
                }
            }

        }

        /// <summary>
        /// Appends four entries to the caller's list and returns the whole list as an array: the
        /// focused cell's network id; "cellId,pos"; the ids of the selected top-level cells,
        /// separated by spaces; and "id,pos " for each selected cell in the focused network. For
        /// example, an output box connector tagged 42 in network 7 adds "7" and "42,Right".
        /// </summary>
        internal string[] GetSelectionAsArgument(LList<string> arguments, bool bReplaceCell = false)
        {
            // " networkID cellID(, Position) networksIDCollection (networkID cellID(, Position))*"
            long nNetwork = -1;
            long cell = -1;
            GfxCell network = null;
            Pos pos = Pos.None;
            GfxCell c = _gfxEdControl.FocusedCell;
            if (c != null)
            {
                // A navigation connector supplies its own position. With bReplaceCell set, the
                // connector's main cell is reported instead, but the connector's position is kept.
                if (c is NWLNavigationConnectorCell)
                {
                    pos = (c as NWLNavigationConnectorCell).Position;
                    if (bReplaceCell)
                    {
                        c = (c as NWLNavigationConnectorCell).MainCell;
                    }
                }
                else if (c is NWLBoxConnectorCell && (c as NWLBoxConnectorCell).Input == false)
                {
                    pos = Pos.Right;
                }
                else
                {
                    // A caller can pass an explicit position: when the list holds five or six
                    // entries and its fourth matches the literal, the fifth entry is turned into
                    // the position and removed.
                    if ((arguments.Count == 5 || arguments.Count == 6) && arguments[3] == "eneno")
                    {
                        pos = Common.ToPosition(arguments[4]);
                        arguments.RemoveAt(4);
                    }
                }
                // The top-level parent is the network cell, and its Tag is cast to long as the
                // network id.
                network = c.TopLevelParent;
                nNetwork = (long)network.Tag;

                if (c.Tag is long)
                {
                    cell = (long)c.Tag;
                }
                else if (c.Tag is string)
                {
                    // For string tags, the first character is dropped and the rest is parsed as a
                    // long; a tag of length 4 yields its last three characters.
                    cell = long.Parse((c.Tag as string).Substring(1, (c.Tag as string).Length - 1));
                }

                // If the Tag gave no id, an AbstractNWLCell falls back to its ItemId. Any other
                // cell is reported as -1.
                if (cell == -1)
                {
                    AbstractNWLCell abstractCell = c as AbstractNWLCell;
                    if (abstractCell != null)
                    {
                        cell = abstractCell.ItemId;
                    }
                }
            }

            // With no focused cell, these entries are "-1" and "-1,None", because the defaults
            // above remain.
            arguments.Add(nNetwork.ToString());
            arguments.Add(cell.ToString() + "," + pos.ToString());

            StringBuilder sbNetworks = new StringBuilder();
            foreach (GfxCell cnetwork in _gfxEdControl.Cells)
            {
                // Every selected top-level cell is listed, whether or not it is the focused
                // network.
                if (cnetwork.Selected)
                {
                    sbNetworks.Append(((long)cnetwork.Tag).ToString());
                    sbNetworks.Append(" ");
                }
            }
            arguments.Add(sbNetworks.ToString());

            StringBuilder sbSelCells = new StringBuilder();
            foreach (GfxCell cell2 in _gfxEdControl.SelectedCells)
            {
                // Unselectable text cells are left out of the cell list.
                if (cell2 is NWLUnselectableTextCell)
                    continue;
                // Only descendants of the focused network that carry a Tag are listed; the network
                // cell itself is excluded.
                if (cell2 != network && cell2.TopLevelParent == network && cell2.Tag != null)
                {
                    Pos mypos = Pos.None;
                    if (cell2 as NWLNavigationConnectorCell != null)
                    {
                        mypos = (cell2 as NWLNavigationConnectorCell).Position;
                    }
                    else if (cell2 as NWLBoxConnectorCell != null && (cell2 as NWLBoxConnectorCell).Input == false)
                    {
                        mypos = Pos.Right;
                    }

                    if (cell2.Tag is long)
                    {
                        sbSelCells.Append(((long)cell2.Tag).ToString() + "," + mypos.ToString() + " ");
                    }
                    else if (cell2.Tag is string)
                    {
                        String ident = (cell2.Tag as string).Substring(1, (cell2.Tag as string).Length - 1);
                        sbSelCells.Append(ident + "," + mypos.ToString() + " ");
                    }

                }
            }
            arguments.Add(sbSelCells.ToString());

            return arguments.ToArray();
        }
        #endregion

        #region Selection changing

        /// <summary>
        /// Delegates to the adapter, which searches for the id inside the given cell.
        /// </summary>
        GfxCell FindCell(long nIdToFind, GfxCell cell)
        {
            return _adapter.FindCell(nIdToFind, cell);
        }

        #endregion

       
        /// <summary>
        /// Forwards to the two-argument overload with 0 as the first argument.
        /// </summary>
        private void RestoreSelection(string[] arguments)
        {
            RestoreSelection(0, arguments);
        }
        


    }

}
