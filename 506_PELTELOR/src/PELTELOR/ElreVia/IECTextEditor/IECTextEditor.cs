/*
 * Hosts a syntax-highlighting text control that edits a text document obtained from a provider.
 * Each insertion and removal is pushed into that document, and edits are cancelled when no
 * writable document exists. Initialize must run before any member that touches the editor or
 * document. Options, extensions, timers and online display only take effect once OnHandleCreated
 * has wired them, and OnHandleDestroyed releases them. An online state with an application and
 * instance path either swaps the text for a watch list or adds inline value boxes, depending on
 * the monitoring mode. Positions exchanged with callers combine a line id with an offset inside
 * that line.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.OptionStorageWin;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.WatchList;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Implementation of ST and ST2 text editor.
    /// </summary>
    /// <remarks>
    /// Clients may not instantiate this type directly, use Engine method CreateEditor instead. 
    /// </remarks>
    ///<link>Components~Implementing_Editors.html</link>
    [TypeGuid("{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with FENVAVEL-79297")]
    public partial class IECTextEditor
        : 
        AbstractIECTextEditorBase, IIECTextEditor9, IIECTextEditor8, IIECTextEditor7, IIECTextEditor6, IIECTextEditor5, IIECTextEditor4, IIECTextEditor3, IIECTextEditor2, IIECTextEditor,
        IEditorView, IView, IEditor, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode, IHasBookmarks, IPrintable,
        IGenericInterfaceExtensionProvider, IEditorBasedFindReplace, INotifyOnVisibilityChanged, ILocalizableEditor,
        ISupportOnlineInstancePreselection, IAutoDeclarePostProcessor, IHasModifiableBreakpoints, IContextBasedSelection, IIntellisenseItemProvider
    {
        /// <summary>
        /// Holds the outcome of asking the browser command helper for the current selection. The
        /// symbol-highlighting worker runs GetExpression on the primary thread and then reads the
        /// four properties from its own thread.
        /// </summary>
        private class FromSelection
        {
            public IExpression6 Expression { get; set; }
            public string StringExpression { get; set; }
            public Guid ObjectGuid { get; set; }
            public IIdentifierInfo[] IdentifierInfo { get; set; }
            /// <summary>
            /// Tries the overload that returns a parsed expression first and falls back to the
            /// string-only overload when none comes back. In both paths, identifier info is looked
            /// up only when a precompile context was returned. An empty lookup clears
            /// StringExpression but keeps a parsed expression, so Expression may be non-null while
            /// IdentifierInfo is null.
            /// </summary>
            public void GetExpression()
            {
                string stExpr = String.Empty;
                Guid guid = Guid.Empty;
                IIdentifierInfo[] identifiers = null;
                IExpression6 expr = null;
                guid = Guid.Empty;
                IPreCompileContext dummy = null;
                APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.Expression, out expr, out stExpr, out guid, out dummy);
                if (expr == null)
                {
                    // Fallback for selections that cannot be parsed into an expression object:
                    // only the text, object guid and context are retrieved.
                    APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.Expression, out stExpr, out guid, out dummy);
                    if (stExpr == null)
                    {
                        stExpr = string.Empty;
                    }
                    // Without a precompile context the text cannot be resolved to identifiers, so
                    // it is dropped and later callers see an empty expression string.
                    if (dummy == null)
                    {
                        stExpr = string.Empty;
                    }
                    else
                    {
                        IIdentifierInfo[] ids = dummy.GetIdentifierInfo(guid, stExpr);
                        if (ids == null || ids.Length < 1)
                        {
                            stExpr = string.Empty;
                        }
                        else
                        {
                            identifiers = ids;
                        }
                    }
                }
                else if (dummy != null)
                {
                    IIdentifierInfo[] ids = dummy.GetIdentifierInfo(guid, stExpr);
                    if (ids == null || ids.Length < 1)
                    {
                        stExpr = string.Empty;
                    }
                    else
                    {
                        identifiers = ids;
                    }
                }
                // All four results are assigned together at the end, so a caller reading them
                // after the call sees one consistent set rather than partial state.
                Expression = expr;
                ObjectGuid = guid;
                StringExpression = stExpr;
                IdentifierInfo = identifiers;
            }
        }

        /// <summary>
        /// Command ids compared in CanExecuteStandardCommand and ExecuteStandardCommand to map the
        /// host's standard edit commands onto the text control.
        /// </summary>
        internal static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        internal static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        internal static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        internal static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        internal static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        internal static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        internal static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
        /// <summary>
        /// Assigned as PersistenceGuid2 to watch lists that implement IWatchListView5 in
        /// hierarchical online mode.
        /// </summary>
        static readonly Guid GUID_WATCHLISTPERSISTENCEGUID2 = new Guid("{9B9B157E-14F1-47E2-9E75-0948F6C3A70B}");

        // locatlization related
        internal bool LocalizationActive { get; private set; } 


        /// <inheritdoc/>
        public event EventHandler<EventArgs> TextChanged;

        /// <summary>
        /// Getter for the MessageIndicationController that takes care of the message indications in the editor.
        /// </summary>
        public MessageIndicationController MessageIndicationController { get; private set; }

        public SmartTagControl SmartTagsContol { get; private set; }

        /// <summary>
        /// Created in the constructor, started by Init in OnHandleCreated, stopped by Deinit in
        /// OnHandleDestroyed. Its cyclic updates are switched on and off by OnVisibilityChanged.
        /// </summary>
        public CodeUsageTracker CodeUsageTracker { get; }

        /// <summary>
        /// Raised from OnCaretUpdated with the control's caret offset each time the text control
        /// reports a caret update.
        /// </summary>
        public event CaretUpdateCallback CaretUpdated;

        /// <summary>
        /// Maps each MarkRange returned by the buffer in Mark to the tag the caller supplied, so
        /// UnmarkAll can find the buffer ranges that belong to one tag.
        /// </summary>
        private Hashtable _marks = new Hashtable();

        /// <summary>
        /// Editor, icons and provider are set only by Initialize; the getters that need them throw
        /// ApplicationException while _bInitialized is still false.
        /// </summary>
        private IEditor _editor;
        private Icon _smallIcon;
        private Icon _largeIcon;
        private ITextDocumentProvider _textDocumentProvider;
        private bool _bInitialized;



        /// <summary>
        /// Non-null only after hierarchical online mode has created it. While set, standard edit
        /// commands are routed to it instead of the text control, and Select/GetSelection
        /// synchronise with it.
        /// </summary>
        private IWatchListView _watchListView;
        /// <summary>
        /// Exists only in inline online mode; AdaptOnlineMode disposes it when going offline and
        /// OnHandleDestroyed disposes it with the handle.
        /// </summary>
        private InlineMonitoring _inlineMonitoring;
        /// <summary>
        /// Chosen in Initialize. Inline selects value boxes in the text; Hierarchical selects the
        /// watch list. Anything other than Inline also makes IsDeclarationEditor return true.
        /// </summary>
        private MonitoringMode _monitoringMode;
        /// <summary>
        /// Application and instance path being monitored. AdaptOnlineMode treats an empty
        /// application guid or a null instance path as offline.
        /// </summary>
        private OnlineState _onlineState;
        /// <summary>
        /// Reused buffer of physical line numbers handed to inline monitoring by
        /// OnVisiblePartChanged; cleared before each fill.
        /// </summary>
        private ArrayList _tempLineList = new ArrayList();
        /// <summary>
        /// The extensions are constructed here and again in OnHandleCreated, so each new handle
        /// gets freshly attached instances.
        /// </summary>
        private BookmarkExtension _bookmarkExtension = new BookmarkExtension();
        private BreakpointMarginExtension _breakpointMarginExtension = new BreakpointMarginExtension();
        private BreakpointTextAreaExtension _breakpointTextAreaExtension = new BreakpointTextAreaExtension();
        private CurrentStatementMarginExtension _currentStatementMarginExtension = new CurrentStatementMarginExtension();
        private CurrentStatementTextAreaExtension _currentStatementTextAreaExtension = new CurrentStatementTextAreaExtension();
        private ImplicitReturnExtension _implicitReturnExtension = new ImplicitReturnExtension();
        private MessageIndicationTextAreaExtension _messageIndicationTextAreaExtension = new MessageIndicationTextAreaExtension();
        private IncrementalSearchTextAreaExtension _incrementalSearchTextAreaExtension = new IncrementalSearchTextAreaExtension();
        private SymbolHighlightingTextAreaExtension _symbolHighlightingTextAreaExtension = new SymbolHighlightingTextAreaExtension();
        /// <summary>
        /// Area of the visible tooltip in text-area coordinates, or empty when none is shown.
        /// Hovering inside it keeps the tooltip; moving out of it hides the tooltip.
        /// </summary>
        private Rectangle _toolTipRectangle = Rectangle.Empty;
        /// <summary>
        /// Last pointer position over the text area. OnMouseLeave resets it to Point.Empty, which
        /// ModifyPositionForBreakpoint reads as "pointer not in the text".
        /// </summary>
        private Point _currentMousePosition = Point.Empty;
        /// <summary>
        /// _lastMarginMousePosition is the margin pointer position captured at the last caret
        /// update. OnMarginAreaMouseMove compares _currentMarginMousePosition against it to decide
        /// whether the margin pointer has really moved.
        /// </summary>
        private Point _lastMarginMousePosition = Point.Empty;
        private Point _currentMarginMousePosition = Point.Empty;
        /// <summary>
        /// True while breakpoint commands should keep the caret position. It becomes false once the
        /// margin pointer moves more than 2 pixels from its snapshot, and true again on any
        /// text-area mouse move or caret update.
        /// </summary>
        private bool _preferCarretPositionForBP = true;
        /// <summary>
        /// Hover detection state for _timer_Tick: the position the pointer rested at, when it got
        /// there, and whether the hover for that rest was already handled.
        /// </summary>
        private Point _currentHoverPosition = Point.Empty;
        /// <summary>
        /// Size seen at the last timer tick; a difference means the editor was resized and the
        /// monitored visible lines must be recomputed.
        /// </summary>
        private Size _currentSize = Size.Empty;
        private bool _bFlowControl;
        /// <summary>
        /// Combined with the buffer's read-only flag in IsEnabled; both must allow input for the
        /// input assistant to be enabled.
        /// </summary>
        private bool _bInputAssistant = true;
        /// <summary>
        /// Passed to Initialize. Legacy auto declaration on line commit and the auto-declare flag
        /// of the function-block category run only when this and both smart-coding options are on.
        /// </summary>
        private bool _bAutoDeclare;
        private bool _bShowProcompileErrors = true;
        /// <summary>
        /// Re-entrancy guards. Auto format and GVL qualification edit the buffer themselves, which
        /// can commit lines again; while either flag is set, OnLineChangeCommitted skips auto
        /// declaration, and auto format skips itself.
        /// </summary>
        private bool _bDuringAutoFormat;
        private bool _bDuringQualify;
        private ThemeHelper _themeHelper = new ThemeHelper();
        private long _hoverStartTicks;
        /// <summary>
        /// Set by the hover timer once the tooltip for the current resting position has been
        /// handled, so it is not recomputed on every tick.
        /// </summary>
        private bool _bHovered;
        /// <summary>
        /// Set on mouse moves over the text area and cleared on mouse leave; hover tooltips are
        /// only computed while it is true.
        /// </summary>
        private bool _bWindowInFront;
        /// <summary>
        /// _bVisible is the last visibility reported by the host. It only restricts inline
        /// monitoring once _bVisibilityChangeNotificationEnabled is true; before that, the editor
        /// counts as visible.
        /// </summary>
        private bool _bVisible;
        private bool _bVisibilityChangeNotificationEnabled;
        /// <summary>
        /// May be null; the generic event methods then throw NotImplementedException instead of
        /// delegating.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        /// <summary>
        /// Read-only state requested by the client. Online modes force the buffer read-only, and
        /// going offline restores the buffer to this value.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Object whose text document is shown while LocalizationActive is true; GetTextDocument
        /// returns null when it is missing.
        /// </summary>
        private IMetaObject _localizedObject;
        /// <summary>
        /// Zero-based index of the incremental search match the caret was last moved to; the label
        /// shows it plus one.
        /// </summary>
        private int _currentIncSearchMatch;
        private bool _bThemesEnabled;
        /// <summary>
        /// Created lazily on the first symbol highlight request and reused afterwards; cancellation
        /// is enabled so a running search can be abandoned.
        /// </summary>
        private BackgroundWorker _symbolHighlightlingWorker;
        private const CrossRefSearchType CR_TYPE = CrossRefSearchType.Precompile;
        private const CrossReferenceMatchType CR_MATCH_TYPE = CrossReferenceMatchType.Text;
        private const CrossRefOccurence CR_OCCURENCE = CrossRefOccurence.Read | CrossRefOccurence.Address | CrossRefOccurence.Write;
        private PELTELOR.ElreVia.Controls.Controls.SynEdControl _synEdControl;
        private System.Windows.Forms.ToolTip _toolTip;
        /// <summary>
        /// Interval 200 ms: hover detection and resize detection. The other two run every 500 ms,
        /// for smart tags and symbol highlighting.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        private System.Windows.Forms.Timer _smartTagsTimer;
        private System.Windows.Forms.Timer _symbolHighlightTimer;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Caret offset at the last smart tag evaluation; a periodic tick that finds the caret
        /// unchanged does nothing.
        /// </summary>
        private int _nOldCaret;
        /// <summary>
        /// Caret offset at the last symbol-highlight tick, used the same way to skip ticks while
        /// the caret rests.
        /// </summary>
        private int _nOldCaretSymbolHighlighting;
        /// <summary>
        /// Key of the token last searched for highlighting, built as line id plus token offset; -1
        /// after highlighting was cleared.
        /// </summary>
        private long _idOldHighlightToken;
        private SmartTagControl _smartTagControl;
        /// <summary>
        /// Created in OnHandleCreated, so it is null before the first handle exists.
        /// </summary>
        private IncrementalSearchControl _incrementalSearchControl;

        /// <summary>
        /// Constructor
        /// </summary>
        public IECTextEditor()
        {
            // The designer-generated controls and timers must exist before handlers can be
            // attached to them. The handlers attached here are detached in OnHandleDestroyed only
            // when the handle is not being recreated.
            InitializeComponent();
            _synEdControl.TextAreaBeginDragDrop += OnTextAreaBeginDragDrop;
            _synEdControl.TextAreaQueryTextToDrop += OnTextAreaQueryTextToDrop;
            _synEdControl.TextArea.MouseMove += new MouseEventHandler(OnMouseMove);
            _synEdControl.TextArea.MouseLeave += new EventHandler(OnMouseLeave);
            _synEdControl.TextArea.MouseDoubleClick += new MouseEventHandler(OnMouseDoubleClick);
            _synEdControl.TextArea.KeyDown += OnTextAreaKeyDown;
            _synEdControl.TextArea.KeyUp += OnTextAreaKeyUp;
            _synEdControl.CaretUpdate += new CaretUpdateEventHandler(OnCaretUpdated);
            _synEdControl.ZoomFactorChanged += OnSynEdControlZoomFactorChanged;
            // Overrides the designer value true set in InitializeComponent, so the control does
            // not paint its read-only look even when the buffer is read-only in online modes.
            _synEdControl.PaintReadOnlyState = false;
            // Can be null, in which case RaiseEvent, AttachToEvent and DetachFromEvent throw
            // NotImplementedException.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
            this.MessageIndicationController = new MessageIndicationController(this);

            _smartTagControl = new SmartTagControl();
            // Added as a child of the text control so the smart tag button is positioned inside
            // the text area.
            _synEdControl.Controls.Add(_smartTagControl);

            this.CodeUsageTracker = new CodeUsageTracker(this);
        }

        internal ThemeHelper ThemeHelper
        {
            get { return _themeHelper; }
        }

        /// <summary>
        /// Decides whether zoom is persisted per object. It looks up an InterfaceEditorView
        /// property on the editor by reflection. If there is no such property, the answer is true.
        /// If there is one, the answer is true only when it returns this instance. Any exception
        /// yields false, so secondary views neither load nor save a zoom factor.
        /// </summary>
        private bool UseZoomFactorOptions
        {
            get
            {
                try
                {

                    // prüfen, ob das Objekt in der Scoop einer Analyzeview oder AnalyzeView2 liegt. Lebensdauer(von Objekt?) stimmt nicht ind der Scoope stehen alle ObjektToWrite, abgeleiteter Editor ToRead
                    var propertyInfo = Editor.GetType().GetProperty("InterfaceEditorView");
                    if (propertyInfo != null)
                    {
                        var editorView = propertyInfo.GetValue(Editor, null) as IEditorView;
                        if (editorView != null && editorView.Equals(this))
                        {
                            return true;
                        }
                        return false;
                        
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Loads the component into memory.
        /// </summary>
        /// <param name="e">Additional arguments for the event.</param>
        protected override void OnLoad(EventArgs e)
        {
            // The base load runs first; the stored zoom for this object guid is then applied only
            // for the view that owns the zoom setting.
            base.OnLoad(e);
            if (UseZoomFactorOptions)
            {
                _synEdControl.ZoomFactor = OptionsEditorView.GetZoomFactor(ObjectGuid);
            }
        }

        /// <summary>
        /// Saves the new zoom for this object. Stored entries whose objects no longer exist in the
        /// project are then removed, so the option store does not keep growing. AdaptOnlineMode
        /// finally refreshes monitoring output whose layout depends on the zoomed font.
        /// </summary>
        private void OnSynEdControlZoomFactorChanged(object sender, EventArgs e)
        {
            if (UseZoomFactorOptions)
            {
                var zoomFactor = _synEdControl.ZoomFactor;
                OptionsEditorView.SetZoomFactor(ObjectGuid, zoomFactor);
                foreach (var guid in OptionsEditorView.GetAllEditorViews)
                {
                    if(!APEnvironment.ObjectMgr.ExistsObject(this.ProjectHandle, guid))
                    {
                        OptionsEditorView.RemoveObject(guid);
                    }
                }
                AdaptOnlineMode();
            }
        }

        /// <summary>
        /// Re-raises the text area's key events with the editor as sender, so subscribers see the
        /// editor rather than the inner control.
        /// </summary>
        private void OnTextAreaKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null)
            {
                KeyDown(this, e);
            }
        }

        private void OnTextAreaKeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null)
            {
                KeyUp(this, e);
            }
        }

        /// <summary>
        /// The drag data AP_ST_DragDropData is "hash;name". If the hash equals this control's hash,
        /// the drag started in this editor and the unqualified name replaces the text. Example:
        /// dragging local x of qualified-only P puts "P.x" as text and "4711;x". Dropping back into
        /// the control with hash 4711 inserts "x"; any other target keeps "P.x". QueryTextToDrop
        /// handlers get the final say.
        /// </summary>
        private void OnTextAreaQueryTextToDrop(object sender, PELTELOR.ElreVia.Controls.Controls.QueryTextToDropEventArgs e)
        {
            var textToDrop = e.TextToDrop;
            var args2 = e as QueryTextToDropEventArgs2;
            if (args2 != null && args2.DataObject != null)
            {
                if (args2.DataObject.GetDataPresent("AP_ST_DragDropData"))
                {
                    var parts = ((string)args2.DataObject.GetData("AP_ST_DragDropData")).Split(';');
                    int hashCode;
                    if (parts.Length > 1 && int.TryParse(parts[0], out hashCode))
                    {
                        var draggedVariableName = parts[1];
                        if (SynEdControl.GetHashCode() == hashCode && textToDrop != draggedVariableName)
                        {
                            textToDrop = draggedVariableName;
                        }
                    }
                }
            }
            
            // A fresh args object is raised so subscribers of this editor's event can change the
            // text; their result is copied back into the control's event args.
            var args = new QueryTextToDropEventArgs(textToDrop, e.Offset);
            OnQueryTextToDrop(args);
            e.TextToDrop = args.TextToDrop;
        }

        private void OnCaretUpdated(object sender, EventArgs e)
        {
            CaretUpdated?.Invoke(this, _synEdControl.CaretPosition);
        }

        /// <summary>
        /// Invokes an IChangeForceValueService. Checks whether the provided IChangeForceValueService is an IChangeForceValueService2 and invokes the corresponding method. 
        /// Uses the IChangeForceValueService otherwise. 
        /// </summary>
        private static bool ChangeForceValueServiceInvoke(IChangeForceValueService cfs, string stExpression, ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application)
        {
            var changeForceValueServiceCompiledType = cfs as IChangeForceValueService2;
            if (changeForceValueServiceCompiledType != null)
            {
                return changeForceValueServiceCompiledType.Invoke(stExpression, cType, stCurrentValue,
                    ref oPreparedValue, bForced, application);
            }
            else
            {
                return cfs.Invoke(stExpression, cType.ToString(), stCurrentValue, ref oPreparedValue, bForced);
            }
        }

        /// <summary>
        /// Finds the inline watch box under a text-area point. It maps the point to an offset and
        /// line, then walks the tokens of that line. A chunk's box is assumed to end at the chunk's
        /// end X and extend left by its own width. Example: chunk ending at X 200 with box width 40
        /// matches x from 160 to 200. Returns null when no box covers x.
        /// </summary>
        private WatchBox GetWatchBox(int x, int y)
        {
            ITextDocument textDocument = GetTextDocument(false);
            if (textDocument == null)
            {
                return null;
            }
            int offset = _synEdControl.XYToOffset(x, y);
            if (offset < 0 || offset >= textDocument.Length)
            {
                return null;
            }
            int lineGlobal = textDocument.FindLineByOffset(offset);
            if (lineGlobal < 0)
            {
                return null;
            }
            int lineStart = textDocument.GetLineStartOffset(lineGlobal);
            int lineEnd = textDocument.GetLineEndOffset(lineGlobal);
            Token token = _synEdControl.GetToken(lineGlobal, 0);
            // A Graphics object is needed to measure box widths; the using block releases it after
            // the scan.
            using (Graphics graphics = _synEdControl.TextArea.CreateGraphics())
            {
                // The token offsets are relative to the line start, so the walk stops once a token
                // begins beyond the line end offset.
                while (token != null && lineStart + token.Offset <= lineEnd)
                {
                    WatchBox wb = token is Chunk ? (token as Chunk).InlineTextBox as WatchBox : null;
                    if (wb == null)
                    {
                        token = token.Next;
                        continue;
                    }
                    object endXY = _synEdControl.OffsetToXY(lineGlobal, token.Offset + token.Length);
                    if (endXY == null || !(endXY is Point))
                    {
                        token = token.Next;
                        continue;
                    }
                    Point pointEnd = (Point)endXY;
                    if (x < pointEnd.X - wb.CalculateWidth(graphics) || x > pointEnd.X)
                    {
                        token = token.Next;
                        continue;
                    }
                    return wb;
                }
            }
            return null;
        }

        /// <summary>
        /// Null outside inline online mode; callers must check before use.
        /// </summary>
        public override InlineMonitoring InlineMonitoring
        {
            get { return _inlineMonitoring; }
        }

        /// <summary>
        /// This method must be called immediately after the component has been
        /// created by the engine before it can be associated with an editor object.
        /// </summary>
        /// <param name="editor">Associated editor addin, not null.</param>
        /// <param name="smallIcon">Icon for display within an editor list.</param>
        /// <param name="largeIcon">Icon for display within an open editor caption.</param>
        /// <param name="textDocumentProvider">Service callback object to retrieve text documents, not null.</param>
        /// <param name="monitoringMode">Monitoring mode (inline or hierarchical).</param>
        /// <param name="bAutoDeclare">Flag controlling auto declaration feature.</param>
        /// <exception cref="ArgumentNullException"><paramref name="editor"/> or <paramref name="textDocumentProvider"/> is <see langword="null"/>.</exception>
        public void Initialize(IEditor editor, Icon smallIcon, Icon largeIcon, ITextDocumentProvider textDocumentProvider, MonitoringMode monitoringMode, bool bAutoDeclare)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            if (textDocumentProvider == null)
            {
                throw new ArgumentNullException("textDocumentProvider");
            }

            _editor = editor;
            _smallIcon = smallIcon;
            _largeIcon = largeIcon;
            _textDocumentProvider = textDocumentProvider;
            _monitoringMode = monitoringMode;
            _bAutoDeclare = bAutoDeclare;
            _bInitialized = true;
        }

        /// <summary>
        /// Returns true if editor is a declaration editor, false otherwise.
        /// </summary>
        /// <returns>Declaration editor status of editor.</returns>
        public override bool IsDeclarationEditor()
        {
            // Every mode other than Inline, including Hierarchical, counts as declaration editing;
            // EnableAutoTransformDeclLine and the input-assistant category choice depend on this.
            return _monitoringMode != MonitoringMode.Inline;
        }

        /// <summary>
        /// Two editors are equal when they show the same object in the same project under an equal
        /// online state. Both instances must be initialized, because _editor is dereferenced
        /// directly.
        /// </summary>
        public override bool Equals(object obj)
        {
            IECTextEditor item = obj as IECTextEditor;
            if ((object)item != null
                && _editor.ProjectHandle == item._editor.ProjectHandle
                && _editor.ObjectGuid == item._editor.ObjectGuid
                && _onlineState.Equals(item._onlineState))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the same three values compared in Equals, so equal editors produce equal hash
            // codes.
            return _editor.ProjectHandle.GetHashCode() ^ _editor.ObjectGuid.GetHashCode() ^ _onlineState.GetHashCode();
        }

        internal SynEdControl SynEdControl
        {
            get { return _synEdControl; }
        }

        internal IncrementalSearchControl IncSearchControl
        {
            get { return _incrementalSearchControl; }
        }

        internal SmartTagControl SmartTagControl
        {
            get { return _smartTagControl; }
        }

        /// <summary>
        /// Releases the resources used by this text editor.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; 
        /// <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The timers and tooltip were created inside the components container, so
            // components.Dispose covers them as well. The fields are nulled afterwards so later
            // null checks treat them as gone.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
                if (_smartTagsTimer != null)
                {
                    _smartTagsTimer.Dispose();
                    _smartTagsTimer = null;
                }
                if (_symbolHighlightTimer != null)
                {
                    _symbolHighlightTimer.Dispose();
                    _symbolHighlightTimer = null;
                }
                if (_toolTip != null)
                {
                    _toolTip.Dispose();
                    _toolTip = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Does nothing before the handle exists; OnHandleCreated calls it so the options are
        /// applied then. Editing options come from OptionsHelper and colours from ThemeHelper, and
        /// a new SyntaxStyle is built for each highlighted token class. It runs again when options
        /// or theme enabling change.
        /// </summary>
        private void UpdateProperties()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            _synEdControl.Properties.TabSize = OptionsHelper.TabSize;
            _synEdControl.Properties.IndentSize = OptionsHelper.IndentSize;
            _synEdControl.Properties.NoTabs = OptionsHelper.NoTabs;
            _synEdControl.Properties.UndoCount = OptionsHelper.UndoCount;
            _synEdControl.Properties.Wrap = OptionsHelper.Wrap;
            _synEdControl.Properties.MaxLineLength = OptionsHelper.MaxLineLength;
            _synEdControl.Properties.Folding = OptionsHelper.Folding;
            _synEdControl.Properties.Font = OptionsHelper.Font;
            _synEdControl.Properties.FontSize = OptionsHelper.FontSize;
            _synEdControl.Properties.BackgroundColor = ThemeHelper.BackgroundColor;
            _synEdControl.Properties.LineHighlight = OptionsHelper.LineHighlight;
            _synEdControl.Properties.LineHighlightColor = ThemeHelper.LineHighlightColor;
            _synEdControl.Properties.BracketHighlight = OptionsHelper.BracketHighlight;
            _synEdControl.Properties.BracketHighlightColor = ThemeHelper.BracketHighlightColor;
            _synEdControl.Properties.EolMarkers = OptionsHelper.EolMarkers;
            _synEdControl.Properties.EolMarkerColor = ThemeHelper.EolMarkerColor;
            _synEdControl.Properties.WrapGuide = OptionsHelper.WrapGuide;
            _synEdControl.Properties.WrapGuideColor = ThemeHelper.WrapGuideColor;
            _synEdControl.Properties.CaretColor = ThemeHelper.CaretColor;
            _synEdControl.Properties.SelectionColor = ThemeHelper.SelectionColor;
            _synEdControl.Properties.InactiveSelectionColor = ThemeHelper.InactiveSelectionColor;
            _synEdControl.Properties.MarginBackgroundColor = ThemeHelper.MarginBackgroundColor;
            _synEdControl.Properties.MarginForegroundColor = ThemeHelper.MarginForegroundColor;
            _synEdControl.Properties.MarginHighlightColor = ThemeHelper.MarginHighlightColor;
            _synEdControl.Properties.MarginBracketHighlight = OptionsHelper.MarginBracketHighlight;
            _synEdControl.Properties.MarginBracketHighlightColor = ThemeHelper.MarginBracketHighlightColor;
            _synEdControl.Properties.MarginFocusBorderColor = ThemeHelper.MarginFocusBorderColor;
            _synEdControl.Properties.MarginNoFocusBorderColor = ThemeHelper.MarginNoFocusBorderColor;
            _synEdControl.Properties.MarginFont = OptionsHelper.MarginFont;
            _synEdControl.Properties.MarginFontSize = OptionsHelper.MarginFontSize;
            _synEdControl.Properties.MarginFontStyle = OptionsHelper.MarginFontStyle;
            _synEdControl.Properties.MarginLineNumbers = OptionsHelper.MarginLineNumbers;
            _synEdControl.Properties.MarginHighlightCurrentLine = OptionsHelper.MarginHighlightCurrentLine;
            _synEdControl.Properties.MarginClickAction = OptionsHelper.MarginClickAction;
            _synEdControl.Properties.MarginShiftClickAction = OptionsHelper.MarginShiftClickAction;
            _synEdControl.Properties.MarginControlClickAction = OptionsHelper.MarginControlClickAction;
            _synEdControl.Properties.MarginAltClickAction = OptionsHelper.MarginAltClickAction;
            // Each style is bound to the control's Properties object and combines foreground,
            // background and font style taken from the current theme.
            _synEdControl.Properties.FoldLineStyle = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.FoldLineForegroundColor, ThemeHelper.FoldLineBackgroundColor, ThemeHelper.FoldLineFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.BOOLEAN] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.BooleanForegroundColor, ThemeHelper.BooleanBackgroundColor, ThemeHelper.BooleanFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.DATE] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.DateForegroundColor, ThemeHelper.DateBackgroundColor, ThemeHelper.DateFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.DATE_AND_TIME] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.DateAndTimeForegroundColor, ThemeHelper.DateAndTimeBackgroundColor, ThemeHelper.DateAndTimeFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.DURATION] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.DurationForegroundColor, ThemeHelper.DurationBackgroundColor, ThemeHelper.DurationFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.TIME_OF_DAY] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.TimeOfDayForegroundColor, ThemeHelper.TimeOfDayBackgroundColor, ThemeHelper.TimeOfDayFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.DOUBLE_BYTE_STRING] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.DoubleByteStringForegroundColor, ThemeHelper.DoubleByteStringBackgroundColor, ThemeHelper.DoubleByteStringFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.SINGLE_BYTE_STRING] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.SingleByteStringForegroundColor, ThemeHelper.SingleByteStringBackgroundColor, ThemeHelper.SingleByteStringFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.INTEGER] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.IntegerForegroundColor, ThemeHelper.IntegerBackgroundColor, ThemeHelper.IntegerFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.REAL] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.RealForegroundColor, ThemeHelper.RealBackgroundColor, ThemeHelper.RealFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.COMMENT] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.CommentForegroundColor, ThemeHelper.CommentBackgroundColor, ThemeHelper.CommentFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.DOC_COMMENT] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.DocCommentForegroundColor, ThemeHelper.DocCommentBackgroundColor, ThemeHelper.DocCommentFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.PRAGMA] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.PragmaForegroundColor, ThemeHelper.PragmaBackgroundColor, ThemeHelper.PragmaFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.REGION_PRAGMA] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.RegionPragmaForegroundColor, ThemeHelper.RegionPragmaBackgroundColor, ThemeHelper.RegionPragmaFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.DIRECT_VARIABLE] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.DirectVariableForegroundColor, ThemeHelper.DirectVariableBackgroundColor, ThemeHelper.DirectVariableFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.IDENTIFIER] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.IdentifierForegroundColor, ThemeHelper.IdentifierBackgroundColor, ThemeHelper.IdentifierFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.OPERATOR] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.OperatorForegroundColor, ThemeHelper.OperatorBackgroundColor, ThemeHelper.OperatorFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.KEYWORD] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.KeywordForegroundColor, ThemeHelper.KeywordBackgroundColor, ThemeHelper.KeywordFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.ERROR] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.ErrorForegroundColor, ThemeHelper.ErrorBackgroundColor, ThemeHelper.ErrorFontStyle);
            _synEdControl.Properties.SyntaxStyles[SyntaxStyle.UNUSED] = new SyntaxStyle(_synEdControl.Properties, ThemeHelper.UnusedForegroundColor, ThemeHelper.UnusedBackgroundColor, ThemeHelper.UnusedFontStyle);
            _synEdControl.Properties.ViewWhitespace = OptionsHelper.ViewWhitespace;
            _synEdControl.Properties.ViewIndentationGuides = OptionsHelper.ViewIndentationGuides;
            // Called on the extension type rather than on the field, so the new colour is not tied
            // to this editor's instance.
            SymbolHighlightingTextAreaExtension.UpdateColor(ThemeHelper.SymbolHighlightColor);
        }

        /// <summary>
        /// Refreshes inline values for a display-related option change. It acts only while inline
        /// monitoring exists and the handle is created. Tokens are invalidated so value boxes are
        /// measured again, and the monitored line set is recomputed.
        /// </summary>
        private void AdaptGlobalDisplayMode()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            if (_inlineMonitoring != null)
            {
                _inlineMonitoring.Refill(ObjectGuid, _onlineState, GetTextDocument(false), true);
                _synEdControl.InvalidateTokens();
                this.OnVisiblePartChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Wiring order matters. The token marker and properties are set first. The margin and
        /// text-area extensions are then recreated, added and initialized before anything can paint
        /// them. Timers start after the controls they drive exist. AdaptOnlineMode runs last
        /// because it invalidates the extensions.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _synEdControl.MarginArea.MouseMove += new MouseEventHandler(OnMarginAreaMouseMove);
            _synEdControl.CaretUpdate += new CaretUpdateEventHandler(OnSynEdControlCaretUpdate);
            // The token marker receives this editor so tokenizing and intellisense lookups can
            // query it.
            _synEdControl.Buffer.TokenMarker = new TokenMarker(this);
            _synEdControl.VisiblePartChanged += new EventHandler(OnVisiblePartChanged);
            UpdateProperties();
            // no need to listen to stack frame changes, we are only listening to OnlineState change from addin, otherwise IECTextEditor should be listening
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            _synEdControl.RegisterRecentIntellisenseComponent += OnRegisterRecentIntellisenseComponent;

            // Fresh instances replace those from the field initializers or an earlier handle,
            // because the old ones were uninitialized when the previous handle was destroyed.
            _bookmarkExtension = new BookmarkExtension();
            _breakpointMarginExtension = new BreakpointMarginExtension();
            _breakpointTextAreaExtension = new BreakpointTextAreaExtension();
            _currentStatementMarginExtension = new CurrentStatementMarginExtension();
            _currentStatementTextAreaExtension = new CurrentStatementTextAreaExtension();
            _implicitReturnExtension = new ImplicitReturnExtension();
            _messageIndicationTextAreaExtension = new MessageIndicationTextAreaExtension();
            _incrementalSearchTextAreaExtension = new IncrementalSearchTextAreaExtension();
            _symbolHighlightingTextAreaExtension = new SymbolHighlightingTextAreaExtension();
            //special extensions for the margin area
            _synEdControl.MarginArea.AddExtension(_bookmarkExtension);
            _synEdControl.MarginArea.AddExtension(_breakpointMarginExtension);
            _synEdControl.MarginArea.AddExtension(_currentStatementMarginExtension);
            //special extensions for the text area
            _synEdControl.TextArea.AddExtension(-40, _breakpointTextAreaExtension);
            _synEdControl.TextArea.AddExtension(-39, _currentStatementTextAreaExtension);
            _synEdControl.TextArea.AddExtension(-38, _implicitReturnExtension);
            _synEdControl.TextArea.AddExtension(int.MaxValue, _messageIndicationTextAreaExtension);
            _synEdControl.TextArea.AddExtension(int.MaxValue - 1, _incrementalSearchTextAreaExtension);
            _synEdControl.TextArea.AddExtension(-35, _symbolHighlightingTextAreaExtension);
            //initialisation of the extensions being added for the margin area
            _bookmarkExtension.Initialize(this);
            _breakpointMarginExtension.Initialize(this);
            //initialisation of the extensions being added for the text area 
            _breakpointTextAreaExtension.Initialize(this);
            _currentStatementMarginExtension.Initialize(this);
            _currentStatementTextAreaExtension.Initialize(this);
            _implicitReturnExtension.Initialize(this);
            _messageIndicationTextAreaExtension.Initialize(this);
            // The controller is initialized after the message indication extension it feeds has
            // been initialized.
            MessageIndicationController.Initialize();
            _incrementalSearchTextAreaExtension.Initialize(this, ThemeHelper.HighlightSubSearchResultColor);
            _symbolHighlightingTextAreaExtension.Initialize(this);
            //Initializing of other components
            _incrementalSearchControl = new IncrementalSearchControl();
            _synEdControl.Controls.Add(_incrementalSearchControl);
            _incrementalSearchControl.Initialize(this, GetThemeForIncSearch());
            _incrementalSearchControl.SearchFieldTextChanged += new EventHandler<EventArgs>(OnSearchFieldTextChanged);
            _incrementalSearchControl.BtnNextClick += new EventHandler<EventArgs>(OnBtnNextClick);
            _incrementalSearchControl.BtnPrevClick += new EventHandler<EventArgs>(OnBtnPrevClick);
            _incrementalSearchControl.ControlsKeyUp += new EventHandler<KeyEventArgs>(ProcessIncSearchKeyUp);
            _synEdControl.TextArea.KeyUp += new KeyEventHandler(ProcessIncSearchKeyUp);
            _synEdControl.TextArea.Paint += new PaintEventHandler(OnTextAreaPaint);

            // The hover timer ticks every 200 ms from here on. The smart tag control receives its
            // timer so a requested update can set the timer's Tag.
            _timer.Start();
            _smartTagControl.Initialize(this, _smartTagsTimer, _synEdControl);

            // Each registered smart tag provider is added before the smart tag timer starts, so
            // the first tick already sees them.
            foreach (ISmartTagsProvider provider in APEnvironment.CreateSmartTagsProviders())
            {
                _smartTagControl.SmartTagProviders.Add(provider);
            }
            _smartTagsTimer.Start();

            this.CodeUsageTracker.Init();

            // Starts or stops the symbol highlight timer according to the current option.
            UpdateSyntaxHighlighting();
            // Runs last so that offline/online display, read-only state and extension invalidation
            // use the fully wired control.
            AdaptOnlineMode();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The option listener is always removed. The text control's own handlers are removed
            // only when the handle is not being recreated. Monitoring, extensions and the
            // controller are always released, and timers are stopped but not disposed, so a new
            // handle can restart them.
            base.OnHandleDestroyed(e);

            // no need to listen to stack frame changes, we are only listening to OnlineState change from addin, otherwise IECTextEditor should be listening
            APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;
            _synEdControl.RegisterRecentIntellisenseComponent -= OnRegisterRecentIntellisenseComponent;
            if (_synEdControl != null)
            {
                _synEdControl.VisiblePartChanged -= new EventHandler(OnVisiblePartChanged);
                if (!RecreatingHandle)
                {
                    _synEdControl.TextAreaBeginDragDrop -= OnTextAreaBeginDragDrop;
                    _synEdControl.TextAreaQueryTextToDrop -= OnTextAreaQueryTextToDrop;
                    if (_synEdControl.TextArea != null)
                    {
                        _synEdControl.TextArea.MouseMove -= new MouseEventHandler(OnMouseMove);
                        _synEdControl.TextArea.MouseLeave -= new EventHandler(OnMouseLeave);
                        _synEdControl.TextArea.MouseDoubleClick -= new MouseEventHandler(OnMouseDoubleClick);
                        _synEdControl.TextArea.KeyDown -= OnTextAreaKeyDown;
                        _synEdControl.TextArea.KeyUp -= OnTextAreaKeyUp;
                        _synEdControl.ZoomFactorChanged -= OnSynEdControlZoomFactorChanged;
                        _synEdControl.TextArea.Paint -= new PaintEventHandler(OnTextAreaPaint);
                        _synEdControl.TextArea.KeyUp -= new KeyEventHandler(ProcessIncSearchKeyUp);
                        _synEdControl.CaretUpdate -= new CaretUpdateEventHandler(OnSynEdControlCaretUpdate);
                    }
                    if (_synEdControl.MarginArea != null)
                    {
                        _synEdControl.MarginArea.MouseMove -= new MouseEventHandler(OnMarginAreaMouseMove);
                    }
                }
                if (_incrementalSearchControl != null)
                {
                    _incrementalSearchControl.SearchFieldTextChanged -= new EventHandler<EventArgs>(OnSearchFieldTextChanged);
                    _incrementalSearchControl.BtnNextClick -= new EventHandler<EventArgs>(OnBtnNextClick);
                    _incrementalSearchControl.BtnPrevClick -= new EventHandler<EventArgs>(OnBtnPrevClick);
                    _incrementalSearchControl.ControlsKeyUp -= new EventHandler<KeyEventArgs>(ProcessIncSearchKeyUp);
                }
            }
            // Inline monitoring is tied to the handle; AdaptOnlineMode creates it again when a new
            // handle goes online.
            if (_inlineMonitoring != null)
            {
                _inlineMonitoring.Changed -= OnInlineMonitoringChanged;
                _inlineMonitoring.Dispose();
                _inlineMonitoring = null;
            }
            if (_bookmarkExtension != null)
            {
                _bookmarkExtension.Uninitialize();
            }
            if (_breakpointMarginExtension != null)
            {
                _breakpointMarginExtension.Uninitialize();
            }
            if (_breakpointTextAreaExtension != null)
            {
                _breakpointTextAreaExtension.Uninitialize();
            }
            if (_currentStatementMarginExtension != null)
            {
                _currentStatementMarginExtension.Uninitialize();
            }
            if (_currentStatementTextAreaExtension != null)
            {
                _currentStatementTextAreaExtension.Uninitialize();
            }
            if (_implicitReturnExtension != null)
            {
                _implicitReturnExtension.Uninitialize();
            }
            if (_messageIndicationTextAreaExtension != null)
            {
                _messageIndicationTextAreaExtension.Uninitialize();
            }
            if (_incrementalSearchTextAreaExtension != null)
            {
                _incrementalSearchTextAreaExtension.Uninitialize();
            }
            if (MessageIndicationController != null)
            {
                MessageIndicationController.Uninitialize();
            }

            if (_timer != null)
            {
                _timer.Stop();
            }
            if (_smartTagsTimer != null)
            {
                _smartTagsTimer.Stop();
            }
            if (_symbolHighlightTimer != null)
            {
                _symbolHighlightTimer.Stop();
            }
            if (CodeUsageTracker != null)
            {
                CodeUsageTracker.Deinit();
            }
        }

        /// <summary>
        /// This method is required for Win Forms designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IECTextEditor));
            this._synEdControl = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._timer = new System.Windows.Forms.Timer(this.components);
            this._smartTagsTimer = new System.Windows.Forms.Timer(components);
            this._symbolHighlightTimer = new System.Windows.Forms.Timer(components);
            this.SuspendLayout();
            // 
            // _synEdControl
            // 
            this._synEdControl.AcceptsEnter = true;
            this._synEdControl.AcceptsEscape = true;
            this._synEdControl.AcceptsTab = true;
            this._synEdControl.CaretPosition = 0;
            this._synEdControl.ControlReturnForNewline = false;
            resources.ApplyResources(this._synEdControl, "_synEdControl");
            this._synEdControl.FirstLine = 0;
            this._synEdControl.HorizontalOffset = 0;
            this._synEdControl.MultiSelect = false;
            this._synEdControl.Name = "_synEdControl";
            this._synEdControl.Overwrite = false;
            this._synEdControl.PaintReadOnlyState = true;
            this._synEdControl.SelectedText = null;
            this._synEdControl.Selection = new Selection[] {
                    };
            this._synEdControl.ShowZoomButtons = true;
            this._synEdControl.SingleLine = false;
            this._synEdControl.SingleLineCueEvenIfFocused = true;
            this._synEdControl.SingleLineCueText = "";
            this._synEdControl.ZoomFactor = 1F;
            this._synEdControl.MarginContextMenu += new System.EventHandler(this.OnMarginContextMenu);
            this._synEdControl.TextAreaContextMenu += new System.EventHandler(this.OnTextAreaContextMenu);
            // 
            // _timer
            // 
            this._timer.Interval = 200;
            this._timer.Tick += new System.EventHandler(this._timer_Tick);
            // 
            // _smartTagsTimer
            // 
            this._smartTagsTimer.Interval = 500;
            this._smartTagsTimer.Tick += new System.EventHandler(this._smartTagsTimer_Tick);
            // 
            // _symbolHighlightTimer
            // 
            this._symbolHighlightTimer.Interval = 500;
            this._symbolHighlightTimer.Tick += new System.EventHandler(SymbolsHighlightTimerTick);
            // 
            // IECTextEditor
            // 
            this.Controls.Add(this._synEdControl);
            resources.ApplyResources(this, "$this");
            this.Name = "IECTextEditor";
            this.ResumeLayout(false);

        }

        /// <inheritdoc/>
        public void Select(long nPosition, int nLength)
        {
            // The combined position is split into line id and column; the line id is resolved to
            // the current line index. A positive length selects forward, a negative length selects
            // backward, and zero clears the selection. Example: line start 120, column 5, length
            // -3 selects 122 to 125 with the caret at 125. All offsets are clamped to the
            // document.
            long lineId;
            short positionInLine;
            PositionHelper.SplitPosition(nPosition, out lineId, out positionInLine);
            ITextDocument textDocument = GetTextDocument(false);
            System.Diagnostics.Debug.Assert(textDocument != null);
            int lineGlobal = textDocument.FindLineById(lineId);
            if (lineGlobal >= 0)
            {
                try
                {
                    int globalPosition = textDocument.GetLineStartOffset(lineGlobal) + positionInLine;
                    Selection sel = null;
                    if (nLength > 0)
                    {
                        sel = new RangeSelection(LimitOffset(globalPosition, textDocument), LimitOffset(globalPosition + nLength, textDocument));
                    }
                    else if (nLength < 0)
                    {
                        sel = new RangeSelection(LimitOffset(globalPosition + nLength, textDocument), LimitOffset(globalPosition, textDocument));
                    }
                    _synEdControl.SetSelection(sel);
                    _synEdControl.MoveCaretPosition(LimitOffset(globalPosition, textDocument));

                    // Watch lists that support it get the first identifier of the target line. It
                    // is found by skipping leading whitespace, then reading letters, digits and
                    // underscores. Example: "  counter := 1;" gives "counter". An identifier that
                    // runs to the end of the line yields an empty expression because endPos equals
                    // the length.
                    if (_watchListView is IWatchListView4)
                    {
                        string text = textDocument.GetLineText(lineGlobal);

                        // Skip whitespace characters
                        int startPos = 0;
                        for (; startPos < text.Length; startPos++)
                        {
                            if (!char.IsWhiteSpace(text[startPos]))
                            {
                                break;
                            }
                        }

                        // Read until the next non-identifier characters
                        int endPos = startPos;
                        for (; endPos < text.Length; endPos++)
                        {
                            if (!char.IsLetterOrDigit(text[endPos]) && text[endPos] != '_')
                            {
                                break;
                            }
                        }

                        // Select expression if any
                        var textLength = endPos - startPos;
                        var expression = textLength > 0 && endPos < text.Length ? text.Substring(startPos, textLength) : string.Empty;
                        ((IWatchListView4)_watchListView).SelectExpression(expression);
                    }
                    Focus();
                }
                catch
                {
                    // Stop
                }
            }
            else
            {
                // The line id is not in the document. Online, the id may be the implicit return
                // token, which is shown at the very end of the text; any other unknown position
                // clears the selection.
                if (_onlineState.OnlineApplication != Guid.Empty)
                {
                    long implicitReturnTokenId;
                    int implicitReturnOffset;
                    if (APEnvironment.BPMgr.GetImplicitReturnPosition(ProjectHandle, ObjectGuid, out implicitReturnTokenId, out implicitReturnOffset))
                    {
                        if (nPosition == implicitReturnTokenId)
                        {
                            _synEdControl.SetSelection(new RangeSelection(textDocument.Length, textDocument.Length));
                            _synEdControl.MoveCaretPosition(textDocument.Length);
                            Focus();
                            return;
                        }
                    }
                    _synEdControl.Selection = null;
                }
                else
                {
                    _synEdControl.Selection = null;
                }
            }
        }

        /// <summary>
        /// Clamps an offset into 0..Length inclusive, the valid range for selection and caret.
        /// Example: with Length 50, -4 becomes 0 and 60 becomes 50.
        /// </summary>
        private static int LimitOffset(int nOffset, ITextDocument textDocument)
        {
            System.Diagnostics.Debug.Assert(textDocument != null);
            if (nOffset < 0)
            {
                nOffset = 0;
            }

            if (nOffset > textDocument.Length)
            {
                nOffset = textDocument.Length;
            }

            return nOffset;
        }

        /// <inheritdoc/>
        public void UnmarkAll(object tag)
        {
            foreach (DictionaryEntry item in _marks)
            {
                MarkRange mr = (MarkRange)item.Key;
                if (object.Equals(item.Value, tag))
                {
                    _synEdControl.Buffer.RemoveMark(mr.Offset, mr.Length);
                }
            }
        }

        /// <summary>
        /// Getter for the Editor.
        /// </summary>
        /// <exception cref="ApplicationException">Editor has not been assigned.</exception>
        public IEditor Editor
        {
            get
            {
                if (!_bInitialized)
                {
                    throw new ApplicationException("This instance has not been initialized yet.");
                }

                return _editor;
            }
        }

        /// <inheritdoc/>
        public void Mark(long nPosition, int nLength, object tag)
        {
            long lineId;
            short positionInLine;
            PositionHelper.SplitPosition(nPosition, out lineId, out positionInLine);
            ITextDocument textDocument = GetTextDocument(false);
            System.Diagnostics.Debug.Assert(textDocument != null);
            int lineGlobal = textDocument.FindLineById(lineId);
            try
            {
                int globalPosition = textDocument.GetLineStartOffset(lineGlobal) + positionInLine;
                nLength = Math.Max(nLength, 1); // set to minimum length of 1 so highlighting can be shown
                MarkRange mr = _synEdControl.Buffer.AddMark(globalPosition, nLength);
                if (tag is System.Drawing.Brush)
                {
                    mr.Brush = (System.Drawing.Brush)tag;
                }
                if (mr != null)
                {
                    _marks[mr] = tag;
                }
            }
            catch
            {
            }
        }

        /// <inheritdoc/>
        public void Select(SelectionContext sc, long nPosition, int nLength)
        {
            Select(nPosition, nLength);
        }

        /// <inheritdoc/>
        public void GetSelection(SelectionContext sc, out long nPosition, out int nLength)
        {
            GetSelection(out nPosition, out nLength, sc == SelectionContext.Cursor);
        }

        /// <inheritdoc/>
        public void GetSelection(out long nPosition, out int nLength)
        {
            GetSelection(SelectionContext.Focused, out nPosition, out nLength);
        }

        /// <inheritdoc/>
        public override void GetSelection(out int nOffset, out int nLength)
        {
            nOffset = -1;
            nLength = 0;
            Selection[] selection = _synEdControl.Selection;
            if (selection != null && selection.Length > 0 && selection[0] is RangeSelection)
            {
                nOffset = ((RangeSelection)selection[0]).Start;
                nLength = ((RangeSelection)selection[0]).End - ((RangeSelection)selection[0]).Start;
            }
            else
            {
                nOffset = _synEdControl.CaretPosition;
                nLength = 0;
            }
        }

        /// <summary>
        /// First pulls a watch-list selection into the text. Online with the caret at the end of
        /// the text, the implicit return position is returned: its token id as position and its
        /// offset in nLength. For a single selection the anchor is the end the caret is not on.
        /// Example: selection 100..108, line start 96, caret 108 gives column 12 of that line with
        /// length -8.
        /// </summary>
        private void GetSelection(out long nPosition, out int nLength, bool forcePositiveLength)
        {
            TakeSelectionFromWatchList();

            ITextDocument textDocument = GetTextDocument(false);
            System.Diagnostics.Debug.Assert(textDocument != null);
            int line = _synEdControl.CaretLine;
            int position = _synEdControl.CaretPosition - _synEdControl.Buffer.GetLineStartOffset(line);
            if (OnlineState.OnlineApplication != Guid.Empty && _synEdControl.CaretPosition >= _synEdControl.Buffer.Length)
            {
                long implicitReturnTokenId;
                int implicitReturnOffset;
                if (APEnvironment.BPMgr.GetImplicitReturnPosition(ProjectHandle, ObjectGuid, out implicitReturnTokenId, out implicitReturnOffset))
                {
                    nPosition = implicitReturnTokenId;
                    nLength = implicitReturnOffset;
                    return;
                }
            }
            if (_synEdControl.CaretPosition <= _synEdControl.Buffer.Length && _synEdControl.SelectionCount == 1)
            {
                Selection sel = _synEdControl.Selection[0];
                int line1 = sel.StartLine;
                int position1 = sel.Start - _synEdControl.Buffer.GetLineStartOffset(line1);
                int line2 = sel.EndLine;
                int position2 = sel.End - _synEdControl.Buffer.GetLineStartOffset(line2);
                if ((line1 == line && position1 == position) || forcePositiveLength)
                {
                    // The column is cast to short because PositionHelper stores the in-line offset
                    // as a short next to the line id.
                    nPosition = PositionHelper.CombinePosition(textDocument.GetLineId(line1), (short)position1);
                    nLength = sel.End - sel.Start;
                    return;
                }
                if (line2 == line && position2 == position)
                {
                    nPosition = PositionHelper.CombinePosition(textDocument.GetLineId(line2), (short)position2);
                    nLength = sel.Start - sel.End;
                    return;
                }
            }

            // backup
            nPosition = PositionHelper.CombinePosition(textDocument.GetLineId(line), (short)position);
            nLength = 0;
        }

        /// <summary>
        /// Only for watch lists implementing IWatchListView4. The whole text is scanned and the
        /// first identifier token equal to the watch list's selected expression, ignoring case, is
        /// selected. If none matches or nothing is selected, the selection collapses to offset 0
        /// and the caret moves to the start. Exceptions are swallowed.
        /// </summary>
        private void TakeSelectionFromWatchList()
        {
            if (!(_watchListView is IWatchListView4))
            {
                return;
            }
            try
            {
                bool bCaseSensitive;
                string stExpression = ((IWatchListView4)_watchListView).GetSelectedExpression(true, out bCaseSensitive);
                if (!(string.IsNullOrEmpty(stExpression)))
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_synEdControl.Text, false, false, false, false);
                    IToken token;
                    // Search for the string in the text
                    while (scanner.GetNext(out token) != TokenType.End)
                    {
                        if (token.Type == TokenType.Identifier && string.Equals(scanner.GetTokenText(token), stExpression, StringComparison.OrdinalIgnoreCase))
                        {
                            ITextDocument textDocument = GetTextDocument(false);
                            System.Diagnostics.Debug.Assert(textDocument != null);
                            _synEdControl.SetSelection(new RangeSelection(LimitOffset(token.SourceOffset, textDocument), LimitOffset(token.SourceOffset + token.Length, textDocument)));
                            _synEdControl.MoveCaretPosition(LimitOffset(token.SourceOffset, textDocument));
                            return;
                        }
                    }
                }

                // Expression not found so clear selection
                _synEdControl.SetSelection(new RangeSelection(0, 0));
                if (_synEdControl.CaretPosition != 0)
                {
                    _synEdControl.MoveCaretPosition(0);
                }
            }
            catch
            {
                //Stop
            }
        }

        /// <inheritdoc/>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            ITextDocument textDocument = GetTextDocument(false);
            System.Diagnostics.Debug.Assert(textDocument != null);
            long lineId1;
            short positionInLine1;
            PositionHelper.SplitPosition(nPosition1, out lineId1, out positionInLine1);
            long lineId2;
            short positionInLine2;
            PositionHelper.SplitPosition(nPosition2, out lineId2, out positionInLine2);
            int line1Global = textDocument.FindLineById(lineId1);
            int line2Global = textDocument.FindLineById(lineId2);
            if (line1Global != line2Global)
            {
                return line1Global - line2Global;
            }
            return positionInLine1 - positionInLine2;
        }

        /// <summary>
        /// While a watch list is shown it decides every command. Otherwise each known command id
        /// maps to the text control's capability, and unknown ids are not executable.
        /// </summary>
        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            if (_watchListView != null)
            {
                return _watchListView.CanExecuteStandardCommand(commandGuid);
            }

            if (commandGuid == GUID_EDITUNDO)
            {
                return _synEdControl.CanUndo;
            }
            if (commandGuid == GUID_EDITREDO)
            {
                return _synEdControl.CanRedo;
            }
            if (commandGuid == GUID_EDITCUT)
            {
                return _synEdControl.CanCut;
            }
            if (commandGuid == GUID_EDITCOPY)
            {
                return _synEdControl.CanCopy;
            }
            if (commandGuid == GUID_EDITPASTE)
            {
                return _synEdControl.CanPaste;
            }
            if (commandGuid == GUID_EDITDELETE)
            {
                return _synEdControl.CanDelete;
            }
            if (commandGuid == GUID_EDITSELECTALL)
            {
                return _synEdControl.CanSelectAll;
            }
            return false;
        }

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            // A new array is built on each access, holding only the text control even while the
            // watch list is shown.
            get { return new Control[] { _synEdControl }; }
        }

        public Icon LargeIcon
        {
            get
            {
                if (!_bInitialized)
                {
                    throw new ApplicationException("This instance has not been initialized yet.");
                }

                return _largeIcon;
            }
        }

        public string Caption
        {
            get { return string.Empty; }
        }

        public string Description
        {
            get
            {
                // Caption is empty, so the description starts with a line break followed by the
                // online state text for the current application and instance path.
                return string.Format("{0}\r\n{1}", Caption, StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath));
            }
        }

        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Resetting the message indication timeout first means a command also defers the next
            // message refresh, even when the watch list handles it.
            MessageIndicationController.ResetTimeout();
            if (_watchListView != null)
            {
                _watchListView.ExecuteStandardCommand(commandGuid);
                return;
            }

            // Unknown command ids fall through the chain and do nothing.
            if (commandGuid == GUID_EDITUNDO)
            {
                _synEdControl.Undo();
            }
            else
                if (commandGuid == GUID_EDITREDO)
                {
                    _synEdControl.Redo();
                }
                else
                    if (commandGuid == GUID_EDITCUT)
                    {
                        _synEdControl.Cut();
                    }
                    else
                        if (commandGuid == GUID_EDITCOPY)
                        {
                            _synEdControl.Copy();
                        }
                        else
                            if (commandGuid == GUID_EDITPASTE)
                            {
                                _synEdControl.Paste();
                            }
                            else
                                if (commandGuid == GUID_EDITDELETE)
                                {
                                    _synEdControl.Delete();
                                }
                                else
                                    if (commandGuid == GUID_EDITSELECTALL)
                                    {
                                        _synEdControl.SelectAll();
                                    }
        }

        public Icon SmallIcon
        {
            get
            {
                if (!_bInitialized)
                {
                    throw new ApplicationException("This instance has not been initialized yet.");
                }

                return _smallIcon;
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.NoFloating | DockingPosition.Document;
            }
        }

        public IMetaObject GetObjectToRead()
        {
            return Editor.GetObjectToRead();
        }

        /// <inheritdoc/>
        public void Reload()
        {
            System.Diagnostics.Debug.Assert(_synEdControl != null);

            // Set read-only flag to false
            bool readOnly = _synEdControl.Buffer.ReadOnly;

            try
            {
                _synEdControl.Buffer.ReadOnly = false;
                _synEdControl.ContentInserted -= new ContentInsertedEventHandler(OnContentInserted);
                _synEdControl.ContentRemoved -= new ContentRemovedEventHandler(OnContentRemoved);
                _synEdControl.ContentModifying -= new ContentModifyingEventHandler(OnContentModifying);
                _synEdControl.LineChangeCommitted -= new LineChangeCommittedEventHandler(OnLineChangeCommitted);
                ITextDocument textDocument = GetTextDocument(false);
                // No document: the control is emptied. The early return means AdaptOnlineMode is
                // not reached in this case.
                if (textDocument == null)
                {
                    ClearContent();
                    return;
                }
                // Only a real difference replaces the text. The buffer is then marked clean and
                // undo is cleared, so undo cannot return to text the document no longer has.
                if (_synEdControl.Text != textDocument.Text)
                {
                    _synEdControl.Text = textDocument.Text;
                    _synEdControl.Buffer.Dirty = false;
                    _synEdControl.Buffer.ClearUndoHistory();
                }
            }
            finally
            {
                _synEdControl.ContentInserted += new ContentInsertedEventHandler(OnContentInserted);
                _synEdControl.ContentRemoved += new ContentRemovedEventHandler(OnContentRemoved);
                _synEdControl.ContentModifying += new ContentModifyingEventHandler(OnContentModifying);
                _synEdControl.LineChangeCommitted += new LineChangeCommittedEventHandler(OnLineChangeCommitted);

                // Restore old read-only flag
                _synEdControl.Buffer.ReadOnly = readOnly;
            }
            AdaptOnlineMode();
        }

        /// <summary>
        /// Getter for the ObjectGuid of the Editor.
        /// </summary>
        public Guid ObjectGuid
        {
            get
            {
                return Editor.ObjectGuid;
            }
        }

        /// <summary>
        /// Intentionally empty, as the existing note says; the object identity always comes from
        /// the IEditor given to Initialize.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // This method should not be implemented. The IECTextEditor is always directly passed 
            // an IEditor where the Project Handle and the ObjectGuid are retrieved.
        }

        /// <summary>
        /// Getter for the ProjectHandle of the associated Editor.
        /// </summary>
        public int ProjectHandle
        {
            get
            {
                return Editor.ProjectHandle;
            }
        }

        /// <inheritdoc/>
        public void Save(bool bCommit)
        {
        }

        public IMetaObject GetObjectToModify()
        {
            return Editor.GetObjectToModify();
        }

        /// <summary>
        /// Swaps the single visible child; the text control is only removed from Controls, not
        /// disposed, so it can be shown again when going offline.
        /// </summary>
        private void SetControl(Control control)
        {
            if (Controls.Count == 1 && Controls[0] == control)
            {
                return;
            }
            Controls.Clear();
            Controls.Add(control);
        }

        /// <summary>
        /// No-op before the handle exists. Offline means an empty application or a null instance
        /// path. It shows the text control, restores the client's read-only state and discards the
        /// watch list. Inline monitoring is first refilled with an empty state, clearing its
        /// values, and then disposed. Online work depends on the monitoring mode, and
        /// post-processing always refreshes breakpoint and statement markers.
        /// </summary>
        internal void AdaptOnlineMode()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            System.Diagnostics.Debug.Assert(_synEdControl != null);
            if (_onlineState.OnlineApplication == Guid.Empty || _onlineState.InstancePath == null)
            {
                SetControl(_synEdControl);
                _synEdControl.Buffer.ReadOnly = _readOnly;
                if (_watchListView != null)
                {
                    _watchListView.Dispose();
                    _watchListView = null;
                }
                if (_inlineMonitoring != null)
                {
                    OnlineState os = new OnlineState();
                    os.InstancePath = null;
                    os.OnlineApplication = Guid.Empty;

                    _inlineMonitoring.Refill(ObjectGuid, os, null, true);
                    _inlineMonitoring.Changed -= OnInlineMonitoringChanged;
                    _inlineMonitoring.Dispose();
                    _inlineMonitoring = null;
                }
            }
            else
            {
                switch (_monitoringMode)
                {
                    case MonitoringMode.Inline:
                        AdaptOnlineMode_Inline();
                        break;
                    case MonitoringMode.Hierarchical:
                        AdaptOnlineMode_Hierarchical();
                        break;
                    default:
                        // An unknown monitoring mode online simply locks the text.
                        _synEdControl.Buffer.ReadOnly = true;
                        break;
                }
            }
            AdaptOnlineMode_Postprocessing();
        }

        /// <summary>
        /// Creates the watch list once and reconfigures it on every call from the current state.
        /// Optional features apply only when it implements the matching interface. Visibility
        /// notifications are forwarded only when the host enabled them. The watch list control then
        /// replaces the text control and is refilled, and the hidden text buffer is locked.
        /// </summary>
        private void AdaptOnlineMode_Hierarchical()
        {
            if (_watchListView == null)
            {
                _watchListView = APEnvironment.CreateWatchListView();
            }
            System.Diagnostics.Debug.Assert(_watchListView != null);
            System.Diagnostics.Debug.Assert(_watchListView.Control != null);
            _watchListView.PersistenceGuid = Guid.Empty;
            if (_watchListView is IWatchListView5)
            {
                ((IWatchListView5)_watchListView).PersistenceGuid2 = IECTextEditor.GUID_WATCHLISTPERSISTENCEGUID2;
            }
            _watchListView.ReadOnly = true;
            _watchListView.Control.Dock = DockStyle.Fill;
            _watchListView.InstancePath = _onlineState.InstancePath;
            if (_watchListView is IWatchListView6)
            {
                ((IWatchListView6)_watchListView).SetObject(ProjectHandle, ObjectGuid);
            }
            if (_watchListView is INotifyOnVisibilityChanged && _bVisibilityChangeNotificationEnabled)
            {
                ((INotifyOnVisibilityChanged)_watchListView).EnableVisibilityChangeNotification();
                ((INotifyOnVisibilityChanged)_watchListView).OnVisibilityChanged(true);
            }
            if (_watchListView is IWatchListView7)
            {
                ((IWatchListView7)_watchListView).ApplicationGuid = _onlineState.OnlineApplication;
            }
            if (_watchListView is ILocalizableEditor)
            {
                ((ILocalizableEditor)_watchListView).SetLocalizedObject(_localizedObject, LocalizationActive);
            }
            SetControl(_watchListView.Control);
            _watchListView.Refill();
            _synEdControl.Buffer.ReadOnly = true;
        }

        /// <summary>
        /// The text stays visible but locked. Monitoring is created once with its change handler
        /// and theme, refilled with the current document, and tokens are invalidated so value boxes
        /// get laid out. The visible lines are then handed to it.
        /// </summary>
        private void AdaptOnlineMode_Inline()
        {
            _synEdControl.Buffer.ReadOnly = true;
            if (_inlineMonitoring == null)
            {
                _inlineMonitoring = new InlineMonitoring(this);
                _inlineMonitoring.Changed += OnInlineMonitoringChanged;
                _inlineMonitoring.ThemeHelper = ThemeHelper;
            }
            _inlineMonitoring.LocalizationActive = LocalizationActive;
            _inlineMonitoring.Refill(ObjectGuid, _onlineState, GetTextDocument(false), true);
            _synEdControl.InvalidateTokens();
            OnVisiblePartChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forces the breakpoint, current-statement and implicit-return extensions to repaint for
        /// the new online state.
        /// </summary>
        private void AdaptOnlineMode_Postprocessing()
        {
            if (_breakpointMarginExtension != null)
            {
                _breakpointMarginExtension.Invalidate(true, true);
            }

            if (_breakpointTextAreaExtension != null)
            {
                _breakpointTextAreaExtension.Invalidate(true, true);
            }

            if (_currentStatementMarginExtension != null)
            {
                _currentStatementMarginExtension.Invalidate();
            }
            if (_currentStatementTextAreaExtension != null)
            {
                _currentStatementTextAreaExtension.Invalidate();
            }

            if (_implicitReturnExtension != null)
            {
                _implicitReturnExtension.Invalidate();
            }
        }


        /// <summary>
        /// Throws before Initialize. With localization active the editor is always read-only: a
        /// request for a writable document returns null, which makes OnContentModifying cancel
        /// edits. Otherwise the editor's object to modify or object to read is asked for, and a
        /// missing meta object yields null.
        /// </summary>
        public override ITextDocument GetTextDocument(bool bToModify)
        {
            if (!_bInitialized)
            {
                throw new ApplicationException("This instance has not been initialized yet.");
            }

            if (LocalizationActive)
            {
                if (bToModify)
                    return null;  // Localized Editor alsways read only
                if (_localizedObject == null)
                    return null;
                else
                    return _textDocumentProvider.GetTextDocument(_localizedObject.Object );
            }

            IMetaObject metaObject = null;
            if (bToModify)
            {
                metaObject = Editor.GetObjectToModify();
            }
            else
            {
                metaObject = Editor.GetObjectToRead();
            }

            if (metaObject == null)
            {
                return null;
            }

            return _textDocumentProvider.GetTextDocument(metaObject.Object);
        }

        /// <summary>
        /// Walks from this object up the parent chain until it finds a stub whose object type
        /// implements IGVLObject; reaching an empty parent guid returns null.
        /// </summary>
        private IMetaObjectStub GetGVL()
        {
            Guid guid = ObjectGuid;
            while (guid != Guid.Empty)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, guid);
                if (typeof(IGVLObject).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
                guid = mos.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>
        /// Builds display items. Namespace, qualified-only status and scope info come only from
        /// items implementing IInputAssistantItem5. The display text gets the namespace prefix when
        /// the always-with-namespace option is on or the item is qualified-only. Example: name x,
        /// namespace Lib, GVL prefix G1, qualified-only gives namespace "Lib.G1" and display
        /// "Lib.G1.x".
        /// </summary>
        internal IntelliSenseItem[] BuildIntellisenseItems(IInputAssistantItem[] items)
        {
            bool bAlwaysWithNamespace = SmartCodingOptionsHelper.EnableIntelliSenseWithNamespace;
            var isitems = new List<IntelliSenseItem>();
            IMetaObjectStub mosGVL = GetGVL();
            for (int i = 0; i < items.Length; ++i)
            {

                var item2 = items[i] as IInputAssistantItem2;
                string stNamespace = null;
                bool bQualifiedOnly = false;
                string[] aScopeInfos = null;
                if (item2 is IInputAssistantItem5)
                {
                    var item5 = item2 as IInputAssistantItem5;
                    if (!string.IsNullOrEmpty(item5.Namespace))
                    {
                        stNamespace = item5.Namespace;
                    }

                    if (item5.GetFlag(ItemFlags.RestrictScope) && item5.GetFlag(ItemFlags.MustUseNamespaces))
                    {
                        bQualifiedOnly = true;
                    }

                    stNamespace = AddGVLPrefix(bAlwaysWithNamespace, mosGVL, stNamespace, bQualifiedOnly, item5);

                    aScopeInfos = APEnvironment.ScopeInfoProvider.GetScopeInfoNames(
                        APEnvironment.ScopeInfoProvider.GetScopeInfoForItem(item5));
                }
                string stDisplay = items[i].Name;
                if ((bAlwaysWithNamespace || bQualifiedOnly)
                     && !string.IsNullOrEmpty(stNamespace))
                {
                    stDisplay = stNamespace + "." + stDisplay;
                }
                isitems.Add(new IntelliSenseItem(items[i].Icon, items[i].Name,
                    stNamespace, stDisplay, item2.Comment, aScopeInfos));
            }
            return isitems.ToArray();
        }

        /// <summary>
        /// Adds the GVL prefix only for qualified or always-with-namespace items that have one:
        /// appended to an existing namespace, or used alone. A prefix used alone that equals the
        /// name of the GVL containing this editor, ignoring case, becomes empty. Example: editing
        /// inside GVL "G1", prefix "g1" results in no namespace, so the item is shown unqualified.
        /// </summary>
        private static string AddGVLPrefix(bool bAlwaysWithNamespace, IMetaObjectStub mosGVL,
            string stNamespace, bool bQualifiedOnly, IInputAssistantItem5 item5)
        {
            if ((bAlwaysWithNamespace || bQualifiedOnly)
                 && !string.IsNullOrEmpty(item5.GVLPrefix))
            {
                if (!string.IsNullOrEmpty(stNamespace))
                    stNamespace += "." + item5.GVLPrefix;
                else
                {
                    stNamespace = item5.GVLPrefix;
                    if (mosGVL != null && mosGVL.Name.ToUpperInvariant() == stNamespace.ToUpperInvariant())
                    {
                        stNamespace = string.Empty;
                    }
                }
            }
            return stNamespace;
        }

        /// <inheritdoc/>
        public override IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate)
        {
            return GetIntelliSenseItems(stAccessPath, bParameter, out bIncludeKeywordsIfAppropriate, string.Empty);
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-78697")]
        internal override IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate, string stDeclarationSnippet)
        {
            bIncludeKeywordsIfAppropriate = false;
            // The access path may be rewritten first when the caret is inside a structure
            // initialization in the declaration snippet.
            NestedInitializationIntelliSenseBuilder.Instance.AdjustAccessPathInCaseOfStructureInitialization(this, ObjectGuid, ref stAccessPath, stDeclarationSnippet);
            if (!bParameter)
            {
                // No member access yet: items come from input-assistant categories. A lone "."
                // uses only structure-reference variables and keeps only selectable items.
                if (stAccessPath == null ||
                    stAccessPath.Trim().Length == 0 ||
                    stAccessPath == ".")
                {
                    IInputAssistantCategory[] categories;
                    if (stAccessPath == ".")
                    {
                        categories = GetInputAssistantCategoriesForDot(); 
                    }
                    else
                    {
                        categories = GetInputAssistantCategories(true);
                    }
                    IIntelliSenseBuilder isbuilder = APEnvironment.CreateIntelliSenseBuilder();
                    isbuilder.Categories = categories;
                    IInputAssistantItem[] inputItems = isbuilder.GetItems(string.Empty, ProjectHandle, ObjectGuid);
                    if (stAccessPath == ".")
                    {
                        inputItems = GetSelectableItemsOnly(inputItems);
                    }
                    return BuildIntellisenseItems(inputItems);
                }
            }
            // Function blocks with an FB_init method get their own item list for the path.
            if (FB_InitInputsIntelliSenseBuilder.Instance.IsFunctionBlockWithFB_InitMethod(this, ObjectGuid, ref stAccessPath, stDeclarationSnippet))
                return FB_InitInputsIntelliSenseBuilder.Instance.GetIntelliSenseItems(ObjectGuid, stAccessPath);

            IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
            bool bIncludeKeywords;
            FindSubelementsFlags flags = FindSubelementsFlags.None;
            if (bParameter)
                flags = FindSubelementsFlags.Parameter | FindSubelementsFlags.EnumValue;

            // Member lookup in the precompile context; a parameter context also allows enum
            // values. Null means nothing is known for the path, and null is returned.
            IIdentifierInfo[] ids = pcc.FindSubelements(ObjectGuid, stAccessPath, flags, out bIncludeKeywords);
            if (ids == null)
            {
                return null;
            }
            IntelliSenseItem[] items = new IntelliSenseItem[ids.Length];
            IIntellisenseIconProvidingService intellisenseIconProvidingService = APEnvironment.CreateIntellisenseIconProvidingService();
            for (int i = 0; i < ids.Length; ++i)
            {
                string sName = ids[i].Name;

                // Parameters of non-function-block signatures with an initial value get a
                // bracketed name when the compiler version is at least 3.5.16.0. Example: input
                // speed with initial 10 becomes "[speed := 10]". That form fills the name slot;
                // the plain identifier fills the display slot.
                if ((ids[i].Flags & IdFlags.IsParameter) != 0 && ids[i] is IIdentifierInfo2)
                {
                    var parametr = (ids[i] as IIdentifierInfo2).ContainingSignature.AllInputs.Where(var => var.OrgName.Equals(((IIdentifierInfo)ids[i]).Name, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (parametr?.Initial != null)
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0)
                            && (ids[i] as IIdentifierInfo2).ContainingSignature.POUType != Operator.FunctionBlock)
                        {
                            sName = $"[{sName} := {parametr?.Initial}]";
                        }
                    }
                }

                items[i] = new IntelliSenseItem(
                    intellisenseIconProvidingService.GetIcon(ids[i]),
                    sName,
                    null,
                    ids[i].Name,
                    ids[i].Comment);
            }
            return items;
        }

        /// <summary>
        /// Copies the selectable items into a new array and preserves their order.
        /// </summary>
        private IInputAssistantItem[] GetSelectableItemsOnly(IEnumerable<IInputAssistantItem> items)
        {
            var items2 = new List<IInputAssistantItem>();
            foreach (var item in items)
            {
                if (item.Selectable)
                {
                    items2.Add(item);
                }
            }
            var items3 = new IInputAssistantItem[items2.Count];
            items2.CopyTo(items3);
            return items3;
        }

        internal override QuickTipData GetQuickTipDataFBInit(string stAccessPath)
        {
            return QuickTipBuilder.Instance.GetQuickTipDataFBInit(ObjectGuid, stAccessPath);
        }
        /// <inheritdoc/>
        public override QuickTipData GetQuickTipData(string accessPath, out ISignature sign)
        {
            return QuickTipBuilder.Instance.GetQuickTipData(ObjectGuid, accessPath, out sign);
        }

        public override AutoIndent AutoIndent
        {
            get { return OptionsHelper.AutoIndent; }
        }

        public override int IndentSize
        {
            get { return OptionsHelper.IndentSize; }
        }

        public override bool EnableIntelliSense
        {
            get { return SmartCodingOptionsHelper.EnableIntelliSense; }
        }

        public override bool EnableCoolIntelliSense
        {
            get { return SmartCodingOptionsHelper.EnableCoolIntelliSense; }
        }

        /// <summary>
        /// Mirrors IsDeclarationEditor: declaration-line transformation is offered in every mode
        /// except Inline.
        /// </summary>
        public override bool EnableAutoTransformDeclLine
        {
            get { return _monitoringMode != MonitoringMode.Inline; }
        }

        /// <summary>
        /// True when the caret column lies after both characters of the first ":=" on the caret
        /// line. Example: "a := b" has ":=" at index 2, so column 4 is true and column 3, between
        /// the two characters, is false.
        /// </summary>
        internal bool IsRValuePos()
        {
            int line = _synEdControl.CaretLine;
            int position = _synEdControl.CaretPosition - _synEdControl.Buffer.GetLineStartOffset(line);
            string stLine = GetTextDocument(false).GetLineText(line);
            int iPosOfAssign = stLine.IndexOf(":=");
            if (iPosOfAssign >= 0 && (position > iPosOfAssign + 1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only functions are offered in the declaration editor's function category.
        /// </summary>
        internal bool OnDeclarationInputAssistantFunctionCallsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent, ISignature signCurrent)
        {
            if (sign.POUType == Operator.Function)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Actions and properties are rejected as sub-signatures for method calls in declarations.
        /// </summary>
        internal bool OnDeclarationInputAssistantInstanceCallsAcceptSubSignature(IPreCompileContext pcc, ISignature signature, ISignature signSub)
        {
            if (signSub.POUType == Operator.Action)
            {
                return false;
            }
            if (signSub.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                return false;
            }
            return true;
        }

        public override IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return GetInputAssistantCategories(false);
        }

        /// <summary>
        /// Only structure-reference variables are offered after a dot. In a declaration editor they
        /// appear only right of ":="; otherwise an empty array is returned.
        /// </summary>
        private IInputAssistantCategory[] GetInputAssistantCategoriesForDot()
        {
            var cats = new List<IInputAssistantCategory>();
            IVariablesInputAssistantCategory2 var = APEnvironment.CreateVariablesInputAssistantCategory();
            var.SetFilter(Filter.StructureReferences);
            if (IsDeclarationEditor())
            {
                if (IsRValuePos())
                {
                    cats.Add(var);
                }
            }
            else
            {
                cats.Add(var);
            }
            var cats2 = new IInputAssistantCategory[cats.Count];
            cats.CopyTo(cats2);
            return cats2;
        }

        /// <summary>
        /// Declaration editors right of ":=" get variables, functions, scope-restricted methods and
        /// conversions. All declaration editors get standard types, all structured types and
        /// declaration keywords. Implementation editors get variables, POUs, instance calls,
        /// keywords and conversions. Outside intellisense they also get a function block category,
        /// flagged for auto declaration when all three auto-declare switches are on.
        /// </summary>
        private IInputAssistantCategory[] GetInputAssistantCategories(bool bIntellisense)
        {
            var cats = new List<IInputAssistantCategory>();
            if (IsDeclarationEditor())
            {
                if (IsRValuePos())
                {
                    cats.Add(APEnvironment.CreateVariablesInputAssistantCategory());
                    IPOUsInputAssistantCategory functionInputAssistantCategory = APEnvironment.CreatePOUsInputAssistantCategory();
                    functionInputAssistantCategory.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FunctionsInputAssistantCategorieName");
                    functionInputAssistantCategory.CallbackSignature = new AcceptSignatureEventHandler(OnDeclarationInputAssistantFunctionCallsAccept);
                    cats.Add(functionInputAssistantCategory);
                    IInstanceCallsInputAssistantCategory methodInputAssistantCategory = APEnvironment.CreateInstanceCallsInputAssistantCategory();
                    methodInputAssistantCategory.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodsInputAssistantCategorieName");
                    methodInputAssistantCategory.SetFlag(CategoryFlags.RestrictScope, true);
                    methodInputAssistantCategory.CallbackSubSignature = new AcceptSubSignatureEventHandler(OnDeclarationInputAssistantInstanceCallsAcceptSubSignature);
                    cats.Add(methodInputAssistantCategory);
                    cats.Add(APEnvironment.CreateConversionOperatorsInputAssistantCategory());
                }
                cats.Add(APEnvironment.CreateStandardTypesInputAssistantCategory());
                var structInputAssistantCategory = APEnvironment.CreateStructuredTypesInputAssistantCategory();
                structInputAssistantCategory.SetFlag(CategoryFlags.AllItems, true);
                cats.Add(structInputAssistantCategory);
                cats.Add(APEnvironment.CreateDeclarationKeywordsInputAssistantCategory());
            }
            else
            {
                cats.Add(APEnvironment.CreateVariablesInputAssistantCategory());
                cats.Add(APEnvironment.CreatePOUsInputAssistantCategory());
                cats.Add(APEnvironment.CreateInstanceCallsInputAssistantCategory());
                if (!bIntellisense)
                {
                    IStructuredTypesInputAssistantCategory fbInputAssistantCategory = APEnvironment.CreateStructuredTypesInputAssistantCategory();
                    fbInputAssistantCategory.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FunctionBlocksInputAssistantCategorieName");
                    fbInputAssistantCategory.SetFlag(CategoryFlags.AllItems, true);
                    fbInputAssistantCategory.SetFlag(CategoryFlags.IsStructureSearchPossible, false);
                    if (_bAutoDeclare && SmartCodingOptionsHelper.EnableAutoDeclare && SmartCodingOptionsHelper.EnableLegacyAutoDeclare)
                    {
                        fbInputAssistantCategory.SetFlag(CategoryFlags.AutoDeclare, true);
                    }
                    fbInputAssistantCategory.POUTypes = new Operator[] { Operator.FunctionBlock, Operator.Interface, Operator.Transition, Operator.Action };
                    cats.Add(fbInputAssistantCategory);
                }
                cats.Add(APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory());
                cats.Add(APEnvironment.CreateConversionOperatorsInputAssistantCategory());
            }

            var cats2 = new IInputAssistantCategory[cats.Count];
            cats.CopyTo(cats2);
            return cats2;
        }

        /// <summary>
        /// Accepts programs anywhere, plus actions whose parent is a program.
        /// </summary>
        public bool OnProgramsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            if (signParent != null
                && signParent.POUType == Operator.Program
                && sign.POUType == Operator.Action)
            {
                return true;
            }
            if (sign.POUType == Operator.Program)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts only top-level function blocks; nested signatures are excluded by the null
        /// parent check.
        /// </summary>
        public bool OnFunctionBlocksAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            if (signParent == null
                && sign.POUType == Operator.FunctionBlock)
            {
                return true;
            }
            return false;
        }

        public bool OnFunctionsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            if (signParent == null &&
                sign.POUType == Operator.Function)
            {
                return true;
            }
            return false;
        }

        public bool OnStructuresAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            if (signParent == null &&
                sign.POUType == Operator.Structure)
            {
                return true;
            }
            return false;
        }

        public bool OnInterfacesAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            if (signParent == null &&
                sign.POUType == Operator.Interface)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts actions whose parent is the object this editor reads; the comparison uses
        /// GetObjectToRead on each call.
        /// </summary>
        public bool OnLocalActionsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            if (signParent == null)
            {
                return false;
            }
            if (sign.POUType == Operator.Action &&
                signParent.ObjectGuid == GetObjectToRead().ObjectGuid) // this is the current editor
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like local actions, but for transitions that also carry the transition attribute.
        /// </summary>
        public bool OnLocalTransitionsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            if (signParent == null)
            {
                return false;
            }
            if (sign.POUType == Operator.Transition &&
                signParent.ObjectGuid == GetObjectToRead().ObjectGuid && // this is the current editor
                sign.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Programs and functions are accepted at any level; actions and transitions only when
        /// their parent is a program.
        /// </summary>
        public bool OnModuleCallsSTAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            // Module calls only floating signatures
            // Calls of methods, actions and transitions only within a program
            if (signParent != null &&
                signParent.POUType == Operator.Program)
            {
                if (sign.POUType == Operator.Action ||
                    sign.POUType == Operator.Transition)
                {
                    return true;
                }
            }
            // Floating signatures
            if (sign.POUType == Operator.Program ||
                sign.POUType == Operator.Function)
            {
                return true;
            }
            return false;
        }

        public bool OnModuleCallsGraphicAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            return OnModuleCallsSTAccept(pcc, sign, signParent);
        }

        /// <summary>
        /// Accepts top-level structures and function blocks as data types.
        /// </summary>
        public bool OnDataTypeCallsAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            if (signParent == null)
            {
                if (sign.POUType == Operator.Structure ||
                    sign.POUType == Operator.FunctionBlock)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts every standard data type. The following callbacks that return true
        /// unconditionally likewise apply no filter.
        /// </summary>
        public bool OnNewStandardDataTypesAccept(Operator op, string stOperator)
        {
            return true;
        }

        public bool OnVariableInputAssistantCategorySignatureAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            return true;
        }

        public bool OnVariableInputAssistantCategoryVariableAccept(
            IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            return true;
        }

        public bool OnBoolVariableInputAssistantCategorySignatureAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            return true;
        }

        /// <summary>
        /// Accepts any variable whose type class is elementary, not only boolean-typed ones;
        /// variables without a type are rejected.
        /// </summary>
        public bool OnBoolVariableInputAssistantCategoryVariableAccept(
            IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            if (variable.Type != null && variable.Type.Class == TypeClass.Elementary)
            {
                return true;
            }
            return false;
        }

        public bool OnWatchVariableInputAssistantCategorySignatureAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            return true;
        }

        public bool OnWatchVariableInputAssistantCategoryVariableAccept(
            IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            return true;
        }

        public bool OnInstanceCallsInputAssistantCategorySignatureAccept(IPreCompileContext pcc, ISignature sign, ISignature signParent)
        {
            return true;
        }

        public bool OnInstanceCallsInputAssistantCategoryVariableAccept(
            IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            return true;
        }

        public bool OnDeclarationKeywordsInputAssistantCategoryAccept(Operator op, string stOperator)
        {
            return true;
        }

        public bool OnSTImplementationKeywordsInputAssistantCategoryAccept(Operator op, string stOperator)
        {
            return true;
        }

        public bool OnFBDImplementationKeywordsInputAssistantCategoryAccept(Operator op, string stOperator)
        {
            return true;
        }

        public bool OnILImplementationKeywordsInputAssistantCategoryAccept(Operator op, string stOperator)
        {
            return true;
        }

        public bool OnConversionsAssistantCategoryAccept(string stConversionOperator)
        {
            return true;
        }

        public bool OnLabelsAssistantCategoryAccept(ILabelStatement labelStmt)
        {
            return true;
        }

        /// <summary>
        /// Called by the host after an input assistant or a keyboard shortcut executed with the arguments provided by the callback delegation method typed in the category.<param>
        /// </param></summary>
        /// <param name="stText">The selected input assistant entry or the keyboard shortcut string.</param>
        public override void InputAssistantCompleted(string stText)
        {
            // Assigning SelectedText replaces the current selection, or inserts at the caret when
            // nothing is selected.
            _synEdControl.SelectedText = stText;
        }

        /// <inheritdoc/>
        public override void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category)
        {
            // Check whether to call the autodeclare service
            if (category.GetFlag(CategoryFlags.AutoDeclare))
            {
                System.Diagnostics.Debug.Assert(GetTextDocument(false) != null);
                IAutoDeclareService3 service = APEnvironment.CreateAutoDeclareService();
                System.Diagnostics.Debug.Assert(service != null);
                IAutoDeclare autoDeclare = service.Invoke(this, stItem, "");
                if (autoDeclare != null)
                {
                    InputAssistantCompleted(autoDeclare.Name + stArguments);
                }
                else
                {
                    InputAssistantCompleted(stItem + stArguments);
                }
            }
            else
            {
                InputAssistantCompleted(stItem + stArguments);
            }
        }

        public override void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item)
        {
            // This if-statement checks whether the selected structure element has a second parent (for example a 
            // horizontally inherited parent). The issue here is the the cast operation inside the structure member 
            // access will cast to the first parent which is not sufficient. 
            // Therefore an extra cast operation has to be inserted. This operation cast the originally used structure 
            // to the second parent.
            if(item is ISignatureInputAssistantItem && stItem.Contains("."))
            {
                ISignatureInputAssistantItem signatureItem = item as ISignatureInputAssistantItem;
                if(signatureItem.Signature != null)
                {
                    if(signatureItem.Signature.POUType != Operator.FunctionBlock)
                    {
                        stItem = stItem.Replace("." + signatureItem.Signature.OrgName, "");
                        stArguments = stArguments.Insert(0, "." + signatureItem.Signature.OrgName);
                        InputAssistantCompleted(stItem, stArguments, category);
                        return;
                    }
                    else
                    {
                        InputAssistantCompleted(stItem, stArguments, category);
                        return;
                    }
                }
            }
            else
            {
                // default behave
                InputAssistantCompleted(stItem, stArguments, category);
            }
        }

        /// <inheritdoc/>
        public override bool IsEnabled
        {
            get
            {
                // Input assistance needs both the client switch and an editable buffer, so it is
                // off in online modes.
                return _bInputAssistant && !_synEdControl.Buffer.ReadOnly;
            }
        }

        public override IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get
            {
                // A new formatter is created on each access; the Other flag carries whether this
                // is a declaration editor.
                IInputAssistantArgumentsFormatter2 argumentsFormatter = APEnvironment.CreateSTFunctionBlockArgumentsFormatter();
                argumentsFormatter.SetFlag(FormatterFlags.Other, IsDeclarationEditor());
                return argumentsFormatter;
            }
        }

        private void ClearContent()
        {
            // Clearing resets the dirty flag and undo history, so the emptied control does not
            // count as user changes.
            _synEdControl.Text = string.Empty;
            _synEdControl.Buffer.Dirty = false;
            _synEdControl.Buffer.ClearUndoHistory();
        }

        /// <summary>
        /// Copies the inserted text from the control's buffer, at the same offset and length, into
        /// the writable document, keeping both in step. TextChanged is raised even when the sender
        /// is not the text control.
        /// </summary>
        private void OnContentInserted(object sender, ContentChangedEventArgs e)
        {
            PELTELOR.ElreVia.Controls.Controls.SynEdControl ctrl = sender as PELTELOR.ElreVia.Controls.Controls.SynEdControl;
            if (ctrl != null && e != null)
            {
                // Transfer inserted text to underlaying text document
                ITextDocument textDocument = GetTextDocument(true);
                System.Diagnostics.Debug.Assert(textDocument != null);
                textDocument.Insert(e.Offset, ctrl.Buffer.GetText(e.Offset, e.Length));
            }
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }

        /// <summary>
        /// Mirrors a removal into the writable document at the same offset and length, then raises
        /// TextChanged.
        /// </summary>
        private void OnContentRemoved(object sender, ContentChangedEventArgs e)
        {
            if (sender is PELTELOR.ElreVia.Controls.Controls.SynEdControl && e != null)
            {
                // Remove content from underlaying text document
                ITextDocument textDocument = GetTextDocument(true);
                System.Diagnostics.Debug.Assert(textDocument != null);
                textDocument.Remove(e.Offset, e.Length);
            }
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }

        /// <summary>
        /// Edits are allowed only while a writable document exists; otherwise the buffer change is
        /// cancelled. An allowed edit hides the tooltip because it may no longer match the text.
        /// </summary>
        private void OnContentModifying(PELTELOR.ElreVia.Controls.Controls.Buffer buffer, ref bool bCancel)
        {
            // ReadOnly handling of buffer assumes sufficient to check read-only exclusively
            if (GetTextDocument(true) != null)
            {
                HideToolTip();
            }
            else
            {
                bCancel = true;
            }
        }

        /// <summary>
        /// Same rule for the event-args variant: cancel when no writable document exists, hide the
        /// tooltip otherwise.
        /// </summary>
        private void OnContentModifying(object sender, CancelEventArgs e)
        {
            PELTELOR.ElreVia.Controls.Controls.SynEdControl ctrl = sender as PELTELOR.ElreVia.Controls.Controls.SynEdControl;
            if (!(ctrl != null && e != null))
            {
                return;
            }
            // ReadOnly handling of buffer assumes sufficient to check read-only exclusively
            if (GetTextDocument(true) != null)
            {
                HideToolTip();
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs after a line is committed, in two independent phases. Auto declaration runs when
        /// enabled and no auto format or qualification is in progress. Auto format then normalises
        /// the committed line unless a format is already running.
        /// </summary>
        private void OnLineChangeCommitted(object sender, LineChangeCommittedEventArgs e)
        {
            PELTELOR.ElreVia.Controls.Controls.SynEdControl ctrl = sender as PELTELOR.ElreVia.Controls.Controls.SynEdControl;
            if (_bAutoDeclare &&
                ctrl != null &&
                e != null &&
                SmartCodingOptionsHelper.EnableAutoDeclare &&
                SmartCodingOptionsHelper.EnableLegacyAutoDeclare &&
                !_bDuringAutoFormat && !_bDuringQualify)
            {
                // Auto declaration
                IAutoDeclare[] decls;

                int lineCount = 1;
                if (e is ContentInsertedEventArgs)
                {
                    lineCount = (e as ContentInsertedEventArgs).LineCount;
                }
                ITextDocument textDocument = GetTextDocument(false);
                System.Diagnostics.Debug.Assert(textDocument != null);
                IAutoDeclareService4 autoDeclareService = APEnvironment.CreateAutoDeclareService() as IAutoDeclareService4;
                System.Diagnostics.Debug.Assert(autoDeclareService != null);

                long lastChangedPosition = 0;
                // A single line is declared over its trimmed span. Example: "   x := y;  " has
                // length 12 with 3 leading and 2 trailing blanks, giving column 3 and length 7.
                if (lineCount == 1)
                {
                    long lineid = textDocument.GetLineId(e.Line);
                    int length = textDocument.GetLineLength(e.Line);
                    string text = textDocument.GetLineText(e.Line);
                    int startWs = TextUtilities.GetLeadingWhitespace(text);
                    int endWs = TextUtilities.GetTrailingWhitespace(text);
                    lastChangedPosition = PositionHelper.CombinePosition(lineid, (short)startWs);
                    decls = autoDeclareService.Invoke2(this, lastChangedPosition, length - startWs - endWs, false, null, null);
                }
                else
                {
                    // Several lines are joined, each prefixed by a newline, and passed as text.
                    // lastChangedPosition stays 0 here, so PostProcess receives position 0.
                    LStringBuilder sbFullAutoDecl = new LStringBuilder();
                    for (int i = e.Line; i <= e.Line + lineCount; i++)
                    {
                        sbFullAutoDecl.Append(Environment.NewLine + textDocument.GetLineText(i));
                    }
                    decls = autoDeclareService.Invoke2(_editor.ProjectHandle, _editor.ObjectGuid, sbFullAutoDecl.ToString(),
                                                       false, null, null);
                }
                PostProcess(decls, lastChangedPosition);
            }
            if (ctrl != null && e != null && SmartCodingOptionsHelper.EnableAutoFormat && !_bDuringAutoFormat)
            {
                // Auto format
                try
                {
                    // The guard is set before the buffer is edited, because each replacement
                    // commits the line again and would otherwise recurse.
                    _bDuringAutoFormat = true;
                    int ofs = ctrl.Buffer.GetLineStartOffset(e.Line);
                    // Scan line
                    for (Token t = ctrl.GetToken(e.Line, 0); t != null; t = t.Next)
                    {
                        if (t.Id == Token.KEYWORD || t.Id == Token.OPERATOR || t.Id == Token.DIRECT_VARIABLE ||
                            t.Id == Token.BOOL || t.Id == Token.DATE || t.Id == Token.DATE_AND_TIME ||
                            t.Id == Token.DURATION || t.Id == Token.TIME_OF_DAY || t.Id == Token.INT ||
                            t.Id == Token.REAL)
                        {
                            // Keywords, operators and literals are uppercased. ToUpperInvariant
                            // maps char by char and keeps the length, so offsets of later tokens
                            // on the line stay valid. The remove and insert form one compound
                            // action, so undo reverts them in one step.
                            string stToken = ctrl.Buffer.GetText(ofs + t.Offset, t.Length);
                            string stLogicalToken = stToken.ToUpperInvariant();
                            if (stToken != stLogicalToken)
                            {
                                try
                                {
                                    ctrl.Buffer.BeginCompoundAction();
                                    ctrl.Buffer.Remove(ofs + t.Offset, t.Length);
                                    ctrl.Buffer.Insert(ofs + t.Offset, stLogicalToken);
                                }
                                finally
                                {
                                    ctrl.Buffer.EndCompoundAction();
                                }
                            }
                        }
                        else if (t.Id == Token.PRAGMA)
                        {
                            string stComment = ctrl.Buffer.GetText(ofs + t.Offset, t.Length);
                            int tofs = t.Offset;
                            bool multiLine = stComment.EndsWith("}");
                            // Determine complete comment
                            while (t.Next != null && ((t.Next.Id == Token.PRAGMA || t.Next.Id == Token.WHITESPACE)
                                && !multiLine))
                            {
                                t = t.Next;
                                string next = ctrl.Buffer.GetText(ofs + t.Offset, t.Length);
                                multiLine = next == "}";
                                stComment += next;
                            }

                            // Check whether there are some previous lines that look like attribute declarations
                            bool bPreceededByAttrContainingDecl = false;
                            bool bPreceededBySingleLineAttr = false;
                            if (stComment.StartsWith("{"))
                            {
                                if (stComment.Substring(1).Trim().StartsWith("attribute", StringComparison.OrdinalIgnoreCase)
                                    && !stComment.Trim().EndsWith("}"))
                                {
                                    bPreceededByAttrContainingDecl = true;
                                }
                            }
                            else
                            {
                                for (int iLine = e.Line - 1; iLine >= 0; iLine--)
                                {
                                    Token t1 = ctrl.GetToken(iLine, 0);
                                    if (t1 != null)
                                    {
                                        for (; t1.Next != null; t1 = t1.Next)
                                        {
                                            if (t1.Id == Token.PRAGMA)
                                            {
                                                string text = ctrl.Buffer.GetLineText(iLine);
                                                if (t1.Next != null)
                                                {
                                                    text = text.Substring(t1.Next.Offset);
                                                }
                                                if (text.Trim().StartsWith("attribute", StringComparison.OrdinalIgnoreCase))
                                                {
                                                    bPreceededByAttrContainingDecl = true;
                                                    
                                                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(text, true, true, true, true);
                                                    IToken tok;
                                                    IToken lastTok = null;
                                                    TokenType tokType;
                                                    while ((tokType = scanner.GetNext(out tok)) != TokenType.Error && tokType != TokenType.End && tok != null)
                                                    {
                                                        lastTok = tok;
                                                    }
                                                    
                                                    if (lastTok?.Type == TokenType.Comment && scanner.GetTokenText(lastTok).StartsWith("'"))
                                                    {
                                                        bPreceededBySingleLineAttr = true;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        if (bPreceededByAttrContainingDecl)
                                            break;
                                    }
                                }
                            }

                            bool bStartingWithBrace = stComment.StartsWith("{");
                            bool bEndingWithBrace = stComment.EndsWith("}");
                            bool bAddBackStrippedQuote = false;
                            // All leading and trailing braces are removed before scanning; they
                            // are added back only if the original started or ended with one.
                            string stCommentInner = stComment.Trim(new char[] { '{', '}' });
                            if (!String.IsNullOrEmpty(stCommentInner))
                            {
                                var sbComment = new System.Text.StringBuilder();
                                bool bIsPragmaOpen = false;
                                bool bIsRegionPragmaOpen = false;

                                if (bStartingWithBrace)
                                {
                                    sbComment.Append("{");
                                }

                                // For single-line-attributes, the trailing quote of the Attribute is considered the start of a comment by the scanner (unless the attribute is also the first content of a procedure...). Auto-formatting needs to take this into account.
                                if (bPreceededBySingleLineAttr && !stCommentInner.StartsWith("'"))
                                {
                                    stCommentInner = "'" + stCommentInner;
                                    bAddBackStrippedQuote = true;
                                }

                                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stCommentInner, true, true, true, true);
                                IToken tok;
                                while (scanner.GetNext(out tok) != TokenType.End)
                                {
                                    string text = scanner.GetTokenText(tok);
                                    switch (tok.Type)
                                    {
                                        case TokenType.Keyword:
                                        case TokenType.KeywordDirect:
                                        case TokenType.Boolean:
                                        case TokenType.DateAndTime:
                                        case TokenType.Date:
                                        case TokenType.Duration:
                                        case TokenType.TimeOfDay:
                                        case TokenType.Integer:
                                        case TokenType.Real:
                                        case TokenType.DirectVariable:
                                            sbComment.Append(text.ToUpperInvariant());
                                            break;
                                        case TokenType.Pragma:
                                            if (bIsPragmaOpen && scanner.GetOperator(tok) == Operator.RightParanthesisAsterisk)
                                            {
                                                bIsRegionPragmaOpen = true;
                                            }
                                            else if (bIsRegionPragmaOpen && scanner.GetOperator(tok) == Operator.RightSquareBracket)
                                            {
                                                bIsRegionPragmaOpen = false;
                                            }
                                            if (bIsRegionPragmaOpen)
                                            {
                                                sbComment.Append(text);
                                            }
                                            else
                                            {
                                                sbComment.Append(text.ToUpperInvariant());
                                            }
                                            break;
                                        case TokenType.Identifier:
                                            if (TokenMarker.IsPragmaKeyword(text))
                                            {
                                                bIsPragmaOpen = true;
                                                sbComment.Append(text.ToLowerInvariant());
                                            }
                                            else
                                            {
                                                sbComment.Append(text);
                                            }
                                            break;
                                        case TokenType.Operator:
                                        case TokenType.Comment:
                                            if (bPreceededByAttrContainingDecl && bPreceededBySingleLineAttr
                                                && text.StartsWith("'") && bAddBackStrippedQuote)
                                            {
                                                sbComment.Append(text.Substring(1));
                                            }
                                            else
                                            {
                                                sbComment.Append(text);
                                            }
                                            break;
                                        default:
                                            sbComment.Append(text);
                                            break;
                                    }
                                }

                                if (bEndingWithBrace)
                                {
                                    sbComment.Append("}");
                                }

                                string stFormattedComment = sbComment.ToString();
                                // Only a changed text is written back, again as one compound
                                // action at the comment's start offset.
                                if (stComment != stFormattedComment.ToString())
                                {
                                    try
                                    {
                                        ctrl.Buffer.BeginCompoundAction();
                                        ctrl.Buffer.Remove(ofs + tofs, stComment.Length);
                                        ctrl.Buffer.Insert(ofs + tofs, stFormattedComment);
                                    }
                                    finally
                                    {
                                        ctrl.Buffer.EndCompoundAction();
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Auto format failed, do not display error, stop working
                }
                finally
                {
                    _bDuringAutoFormat = false;
                }
            }
        }

        /// <summary>
        /// Reacts to three option keys. One refreshes properties, incremental search colours and
        /// online display; one re-evaluates symbol highlighting; one refreshes inline values.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey != null)
            {
                if (e.OptionKey.Name == "{E364D5B6-081C-495e-B183-7B798ACF5144}")
                {
                    UpdateProperties();
                    UpdateIncSearchThemeAndExtension();
                    AdaptOnlineMode();
                }
                if (e.OptionKey.Name == "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}")
                {
                    UpdateSyntaxHighlighting();
                }
                if (e.OptionKey.Name == "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}")
                {
                    AdaptGlobalDisplayMode();
                }
            }
        }

        /// <summary>
        /// A change in watch box size needs every token measured again; otherwise only the affected
        /// line is repainted.
        /// </summary>
        private void OnInlineMonitoringChanged(object sender, InlineMonitoringEventArgs e)
        {
            if (e.NeedWatchBoxSizeChange) // bNeedWatchBoxSizeChange indicates changed WatchBox stubs
            {
                _synEdControl.InvalidateTokens();
            }
            else
            {
                _synEdControl.InvalidateLine(e.InvalidLine);
            }
        }

        private void OnVisiblePartChanged(object sender, EventArgs e)
        {
            if (_inlineMonitoring != null) // Inline monitoring of editor
            {
                _tempLineList.Clear();
                if (_bVisible || !_bVisibilityChangeNotificationEnabled)
                {
                    for (int i = 0; i <= _synEdControl.VisibleLineCount; i++)
                    {
                        try
                        {
                            int line = _synEdControl.FindPhysicalLineByScreenLine(i);
                            _tempLineList.Add(line);
                        }
                        catch
                        {
                            // ignore and try next line
                        }
                    }
                }
                _inlineMonitoring.SetMonitoringLines(_tempLineList);
            }
        }

        /// <summary>
        /// Delegates to the UI service for this editor's project and object.
        /// </summary>
        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            return uiServices.SelectOnlineState(Editor.ProjectHandle, Editor.ObjectGuid, out onlineState);
        }

        /// <summary>
        /// A keyboard-invoked menu appears at the centre of the text area, because the pointer
        /// position may be unrelated to the text.
        /// </summary>
        private void OnTextAreaContextMenu(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
            Point pt = _synEdControl.TextArea.PointToClient(MousePosition);
            if (e is ContextMenuEventArgs && ((ContextMenuEventArgs)e).InvokedByKeyboard)
            {
                pt = new Point(_synEdControl.TextArea.Width / 2, _synEdControl.TextArea.Height / 2);
            }
            APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _synEdControl.TextArea, pt);
        }

        /// <summary>
        /// The keyboard path uses the text area centre and owner; the mouse path opens at the
        /// pointer in the margin.
        /// </summary>
        private void OnMarginContextMenu(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
            

            if (e is ContextMenuEventArgs && ((ContextMenuEventArgs)e).InvokedByKeyboard)
            {
                Point pt = new Point(_synEdControl.TextArea.Width / 2, _synEdControl.TextArea.Height / 2);
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _synEdControl.TextArea, pt);
            }
            else
            {
                Point pt = _synEdControl.MarginArea.PointToClient(MousePosition);
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _synEdControl.MarginArea, pt);
            }
        }

        /// <inheritdoc/>
        public OnlineState OnlineState
        {
            get { return _onlineState; }
            // Any assignment, even of the same state, re-runs AdaptOnlineMode.
            set
            {
                _onlineState = value;
                AdaptOnlineMode();
            }
        }

        /// <inheritdoc/>
        public long ModifyPositionForBookmark(long nPosition)
        {
            long lineId;
            short positionInLine;
            PositionHelper.SplitPosition(nPosition, out lineId, out positionInLine);
            return PositionHelper.CombinePosition(lineId, 0);
        }

        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            return new TextPrintPainter(GetTextDocument(false), nPosition, nLength);
        }

        /// <summary>
        /// Picks one tooltip in order of precedence: watch box, message indication, symbol info. A
        /// pointer resting inside the current tooltip area keeps the tooltip unchanged. Exceptions
        /// count as "nothing to show". The finally block shows the chosen tooltip one line below
        /// its text, or hides any tooltip.
        /// </summary>
        private void HandleMouseHover()
        {
            bool bHandled = false;
            bool bRemain = false;
            int startX = 0;
            int endX = 0;
            int y = 0;
            string text = string.Empty;
            int nOffset = 0;

            try
            {
                ITextDocument textDocument = GetTextDocument(false);
                if (textDocument == null)
                {
                    return;
                }

                var point = _synEdControl.TextArea.PointToClient(MousePosition);
                if (!_toolTipRectangle.IsEmpty && _toolTipRectangle.Contains(point))
                {
                    bRemain = true;
                    return;
                }
                IInlineTextBox it;
                int itLeft;
                int itWidth;
                int offset = _synEdControl.XYToOffset(point.X, point.Y, true, out it, out itLeft, out itWidth);

                // Offsets equal to the document length are accepted, so hovering just past the
                // last character is still handled.
                if (offset < 0 || offset > textDocument.Length)
                {
                    return;
                }

                if (!bHandled)
                {
                    bHandled = ShowWatchBoxToolTip(textDocument, offset, it, itLeft, itWidth, out startX, out endX, out y, out text, out nOffset);
                }

                if (!bHandled)
                {
                    bHandled = ShowMessageIndicationToolTip(textDocument, offset, out startX, out endX, out y, out text, out nOffset);
                }

                if (!bHandled)
                {
                    bHandled = ShowSymbolInfoToolTip(textDocument, offset, out startX, out endX, out y, out text, out nOffset);
                }
            }
            catch
            {
                // Swallow exceptions
                bHandled = false;
            }
            finally
            {
                if (!bRemain)
                {
                    if (bHandled)
                    {
                        //Need to consider the width of the smart tags to get the correct position. Otherwise, the tooltip will cover the smart tags
                        int smartTagsWidth = 0;
                        // The tooltip is shifted 30 pixels right when the smart tag is visible at
                        // the same offset as the tooltip's anchor.
                        if (_smartTagControl.Visible && _smartTagControl.Offset == nOffset)
                        {
                            smartTagsWidth = 30;
                        }
                        _toolTipRectangle = new Rectangle(startX, y, endX - startX, _synEdControl.TextArea.LineHeight);
                        // Display tool tip for watch box
                        _toolTip.Show(text, _synEdControl.TextArea, startX + smartTagsWidth, y + _synEdControl.TextArea.LineHeight);
                    }
                    else
                    {
                        // Hide any visible tool tip
                        HideToolTip();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the box position and width reported by XYToOffset and the Y of the hovered line's
        /// start. Shortened boxes also pass their full value string to the tooltip text.
        /// </summary>
        private bool ShowWatchBoxToolTip(ITextDocument document, int offset, IInlineTextBox watchBox, int watchBoxLeft, int watchBoxWidth, out int startX, out int endX, out int y, out string text, out int nOffset)
        {
            startX = 0;
            endX = 0;
            y = 0;
            text = string.Empty;
            nOffset = 0;

            var wb = watchBox as WatchBox;
            if (wb == null)
            {
                return false;
            }

            // Create tool tip
            string stTip = APEnvironment.CreateToolTipService().CreateWatchBoxToolTip(wb.OnlineVarRef, wb.VarRef, wb.IsShortened() ? wb.GetValueString() : null);

            // Map start position to document offset
            int lineGlobal = document.FindLineByOffset(offset);
            if (lineGlobal < 0)
            {
                return false;
            }
            int lineStart = document.GetLineStartOffset(lineGlobal);
            object startXY = _synEdControl.OffsetToXY(lineStart);
            nOffset = lineStart;
            if (startXY == null)
            {
                return false;
            }

            // Display tool tip for watch box
            startX = watchBoxLeft;
            endX = startX + watchBoxWidth;
            y = ((Point)startXY).Y;
            text = stTip;
            return true;
        }

        /// <summary>
        /// Converts the hover offset into a combined position and asks the language model for the
        /// expression there. The tooltip is built from the first identifier info of that expression
        /// and spans the expression. Example: line start 300, expression column 8, length 5 gives
        /// offsets 308 to 313.
        /// </summary>
        private bool ShowSymbolInfoToolTip(ITextDocument document, int offset, out int startX, out int endX, out int y, out string text, out int nOffset)
        {
            startX = 0;
            endX = 0;
            y = 0;
            text = string.Empty;
            nOffset = 0;

            // Get position of hover point
            int lineGlobal = document.FindLineByOffset(offset);
            if (lineGlobal < 0)
            {
                return false;
            }
            long lineId = document.GetLineId(lineGlobal);
            short positionInLine = (short)(offset - document.GetLineStartOffset(lineGlobal));
            long position = PositionHelper.CombinePosition(lineId, positionInLine);

            // Find expression at the specified position
            ISourcePosition sourcePosition = new MySourcePosition(ProjectHandle, ObjectGuid, position, 0);
            IPreCompileContext pcc;
            IExprement expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sourcePosition, WhatToFind.Expression, out pcc);
            if (expr == null || pcc == null)
            {
                return false;
            }

            // Find declaration information
            string stExpression = expr.ToString();
            IIdentifierInfo[] ids = pcc.GetIdentifierInfo(ObjectGuid, stExpression);
            if (ids == null || ids.Length == 0)
            {
                return false;
            }

            // Create tool tip
            string stTip = APEnvironment.CreateToolTipService().CreateSymbolInfoToolTip(pcc, ids[0].Signature, ids[0].Variable);

            // Position tool tip
            int ofsStart = document.GetLineStartOffset(lineGlobal) + expr.Position.PositionOffset;
            int ofsEnd = ofsStart + expr.Position.Length;
            nOffset = ofsStart;

            // Map start position to document offset
            object startXY = _synEdControl.OffsetToXY(ofsStart);
            if (startXY == null)
            {
                return false;
            }

            // Map end position to document offset
            object endXY = _synEdControl.OffsetToXY(ofsEnd);
            if (endXY == null)
            {
                return false;
            }

            // Display tool tip for symbol info
            startX = ((Point)startXY).X;
            endX = ((Point)endXY).X;
            y = ((Point)startXY).Y;
            text = stTip;
            return true;
        }

        /// <summary>
        /// Clips the indication's range to the hovered line so long squiggles show the tooltip on
        /// the right line. Example: indication 40..90 on a line spanning 50..70 uses 50..70. A span
        /// narrower than the line height is widened to it.
        /// </summary>
        private bool ShowMessageIndicationToolTip(ITextDocument document, int offset, out int startX, out int endX, out int y, out string text, out int nOffset)
        {
            startX = 0;
            endX = 0;
            y = 0;
            text = string.Empty;
            nOffset = 0;
            MessageIndication messageIndication = MessageIndicationController.GetMessageIndication(offset);

            if (messageIndication == null)
            {
                return false;
            }
            //handles long squiggly
            int lineGlobal = document.FindLineByOffset(offset);
            if (lineGlobal < 0)
            {
                return false;
            }
            int ofsStart = messageIndication.Offset;
            int ofsEnd = messageIndication.Offset + messageIndication.Length;
            int lineStart = document.GetLineStartOffset(lineGlobal);
            int lineEnd = document.GetLineStartOffset(lineGlobal) + document.GetLineLength(lineGlobal);
            int ofsStartMatched = Math.Max(ofsStart, lineStart);
            int ofsEndMatched = Math.Min(ofsEnd, lineEnd);
            nOffset = ofsStartMatched;
            // Map start position to document offset
            object startXY = _synEdControl.OffsetToXY(ofsStartMatched);
            if (startXY == null)
            {
                return false;
            }

            // Map end position to document offset
            object endXY = _synEdControl.OffsetToXY(ofsEndMatched);
            if (endXY == null)
            {
                return false;
            }

            // Display tool tip for symbol info
            startX = ((Point)startXY).X;
            endX = ((Point)endXY).X;
            // Ensures the message indication is displayed when squiggly is very short
            if (endX - startX < _synEdControl.TextArea.LineHeight)
            {
                endX = startX + _synEdControl.TextArea.LineHeight;
            }
            y = ((Point)startXY).Y;
            text = messageIndication.Text;
            return true;
        }

        /// <summary>
        /// Appends the declaration keyword and name for signature kinds that have one, with the
        /// library path in parentheses. Example: "FUNCTION_BLOCK MyFb (path)". Other kinds append
        /// nothing.
        /// </summary>
        private static void PutSignatureString(System.Text.StringBuilder sb, ISignature signature)
        {
            System.Diagnostics.Debug.Assert(sb != null);
            System.Diagnostics.Debug.Assert(signature != null);

            // Check for signature types which are not intended for plain TYPE declarations
            switch (signature.POUType)
            {
                case Operator.Structure:
                    sb.Append("TYPE ");
                    break;

                case Operator.FunctionBlock:
                    sb.Append("FUNCTION_BLOCK ");
                    break;

                case Operator.Program:
                    sb.Append("PROGRAM ");
                    break;

                case Operator.Function:
                    sb.Append("FUNCTION ");
                    break;

                case Operator.GlobalVariables:
                    sb.Append("VAR_GLOBAL ");
                    break;

                case Operator.AccessVariables:
                    sb.Append("VAR_ACCESS ");
                    break;

                case Operator.ConfigVariables:
                    sb.Append("VAR_CONFIG ");
                    break;
                default:
                    return;
            }
            sb.Append(signature.OrgName);
            if (signature.LibraryPath != null)
            {
                sb.Append(" (");
                sb.Append(signature.LibraryPath);
                sb.Append(")");
            }
        }

        /// <summary>
        /// Leaving the text area hides the tooltip, empties the pointer position and stops hover
        /// detection.
        /// </summary>
        private void OnMouseLeave(object sender, EventArgs e)
        {
            HideToolTip();
            _currentMousePosition = Point.Empty;
            _bWindowInFront = false;
        }

        /// <summary>
        /// Any pointer move over the text brings back caret preference for breakpoints and hides a
        /// tooltip the pointer has left. Over a watch box the cursor becomes an arrow.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            _preferCarretPositionForBP = true;
            if (!_toolTipRectangle.IsEmpty && !_toolTipRectangle.Contains(e.X, e.Y))
            {
                HideToolTip();
            }
            _currentMousePosition = new Point(e.X, e.Y);
            _bWindowInFront = true;
            WatchBox wb = GetWatchBox(e.X, e.Y);
            if (wb != null)
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// A hover fires once the pointer has rested for at least 250 ms (2,500,000 ticks of 100
        /// ns). With 200 ms ticks this is the second tick after the one that saw the new position,
        /// roughly 400 ms later. The same tick detects size changes and refreshes the monitored
        /// lines.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (_currentHoverPosition == _currentMousePosition)
            {
                if (!_bHovered && _bWindowInFront)
                {
                    if (DateTime.Now.Ticks - _hoverStartTicks >= 2500000 /*250 ms*/)
                    {
                        HandleMouseHover();
                        _bHovered = true;
                    }
                }
            }
            else
            {
                _currentHoverPosition = _currentMousePosition;
                _hoverStartTicks = DateTime.Now.Ticks;
                _bHovered = false;
            }
            if (Size != _currentSize)
            {
                OnVisiblePartChanged(this, EventArgs.Empty);
                _currentSize = Size;
            }
        }

        /// <summary>
        /// The three generic-event methods delegate to the provider created in the constructor and
        /// throw NotImplementedException when none exists.
        /// </summary>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }

            // UndoableReplace is the only function name recognised here, matching CallFunction.
            if (stFunction == "UndoableReplace")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The input must contain nPosition, nLength and stReplacement child elements. The result
        /// is the replacement's boolean as XML text inside an Output element; other function names
        /// return an empty Output element.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }
            if (functionData == null)
            {
                throw new ArgumentNullException("functionData");
            }

            XmlDocument output = new XmlDocument();
            output.AppendChild(output.CreateElement("Output"));
            if (stFunction == "UndoableReplace")
            {
                long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
                string stReplacement = (functionData.DocumentElement["stReplacement"].InnerText);
                output.DocumentElement.InnerText = XmlConvert.ToString(UndoableReplace(nPosition, nLength, stReplacement));
            }
            return output;
        }

        /// <inheritdoc/>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            long lineId;
            short positionInLine;
            PositionHelper.SplitPosition(nPosition, out lineId, out positionInLine);
            ITextDocument textDocument = GetTextDocument(false);
            if (textDocument == null)
            {
                return false;
            }
            int lineGlobal = textDocument.FindLineById(lineId);
            if (lineGlobal < 0)
            {
                return false;
            }
            int globalPosition = textDocument.GetLineStartOffset(lineGlobal) + positionInLine;
            try
            {
                _synEdControl.Buffer.BeginCompoundAction();
                _synEdControl.Buffer.Remove(globalPosition, nLength);
                _synEdControl.Buffer.Insert(globalPosition, stReplacement);
            }
            finally
            {
                _synEdControl.Buffer.EndCompoundAction();
                //the changes done to the buffer should be taken into account without waiting for the time out
                //to restart (if the timer was running at the time)
                MessageIndicationController.EnableDisableTimer(true);
            }
            return true;
        }

        /// <summary>
        /// Forwards visibility to the watch list and the usage tracker. The stored flag then
        /// restricts inline monitoring to visible editors.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            if (_watchListView is INotifyOnVisibilityChanged)
            {
                ((INotifyOnVisibilityChanged)_watchListView).OnVisibilityChanged(bVisible);
            }
            if (CodeUsageTracker != null)
            {
                CodeUsageTracker.PerformCyclicUpdates = bVisible;
            }

            _bVisible = bVisible;
            this.OnVisiblePartChanged(this, EventArgs.Empty);
        }

        public void EnableVisibilityChangeNotification()
        {
            // From now on a hidden editor hands an empty line list to inline monitoring; the watch
            // list is told to track visibility as well.
            _bVisibilityChangeNotificationEnabled = true;
            if (_watchListView is INotifyOnVisibilityChanged)
            {
                ((INotifyOnVisibilityChanged)_watchListView).EnableVisibilityChangeNotification();
            }
        }

        /// <summary>
        /// Getter/Setter for the ReadOnly state of the text editor.
        /// </summary>
        /// <value><see langword="true"/> if the editor disallows modifications, <see langword="false"/> otherwise.</value>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // Stored for restoration when going offline; online modes lock the buffer
                // regardless of this value.
                _readOnly = value;
                _synEdControl.Buffer.ReadOnly = value;
            }
        }

        /// <inheritdoc/>
        public bool FlowControlEnabled
        {
            get { return _bFlowControl; }
            set
            {
                // Only an actual change re-runs AdaptOnlineMode.
                if (_bFlowControl != value)
                {
                    _bFlowControl = value;
                    AdaptOnlineMode();
                }
            }
        }

        /// <inheritdoc/>
        public bool NotifyOnly()
        {
            return false;
        }

        /// <inheritdoc/>
        public bool EnableInputAssistant
        {
            get { return _bInputAssistant; }
            set
            {
                _bInputAssistant = value;
            }
        }

        /// <inheritdoc/>
        public bool ControlReturnForNewline
        {
            get { return _synEdControl.ControlReturnForNewline; }
            set { _synEdControl.ControlReturnForNewline = value; }
        }

        /// <summary>
        /// Finds the expression under the selection or caret; each failed step falls back to the
        /// base keyword. A library context supplies its own keyword. Otherwise the first
        /// identifier's type is unwrapped through arrays, pointers, references and subranges.
        /// Strings give "STRING", and other types give their last dotted name part. Example: ARRAY
        /// OF POINTER TO Lib.MyType gives "MyType".
        /// </summary>
        public override string GetOnlineHelpKeyword()
        {
            // Determine selection
            int nOffset;
            int nLength;
            GetSelection(out nOffset, out nLength);
            if (nOffset < 0)
            {
                return base.GetOnlineHelpKeyword();
            }

            // Determine position of selection in text document
            ITextDocument textDocument = GetTextDocument(false);
            if (textDocument == null)
            {
                return base.GetOnlineHelpKeyword();
            }
            int lineGlobal = textDocument.FindLineByOffset(nOffset);
            if (lineGlobal < 0)
            {
                return base.GetOnlineHelpKeyword();
            }
            long lineId = textDocument.GetLineId(lineGlobal);
            short positionInLine = (short)(nOffset - textDocument.GetLineStartOffset(lineGlobal));
            long position = PositionHelper.CombinePosition(lineId, positionInLine);

            // Find expression at the specified position
            ISourcePosition sourcePosition = new MySourcePosition(ProjectHandle, ObjectGuid, position, 0);
            IPreCompileContext prec;
            IExprement expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sourcePosition, WhatToFind.Expression, out prec);
            if (expr == null || prec == null)
            {
                return base.GetOnlineHelpKeyword();
            }

            // Check whether current context is library context
            string stHelpKeyword;
            if (APEnvironment.OnlineHelpUtilities.LeadsToLibrary(expr, ObjectGuid, out stHelpKeyword))
            {
                return stHelpKeyword;
            }

            //Determine types for expression
            string stExpression = expr.ToString();
            IIdentifierInfo[] ids = prec.GetIdentifierInfo(ObjectGuid, stExpression);
            if (ids == null || ids.Length == 0)
            {
                return base.GetOnlineHelpKeyword();
            }
            if (ids[0].Variable == null || ids[0].Type == null)
            {
                return base.GetOnlineHelpKeyword();
            }
            IType type = ids[0].Type;
            while (type != null)
            {
                switch (type.Class)
                {
                    case TypeClass.Array:
                        IArrayType arrayType = type as IArrayType;
                        if (arrayType != null && arrayType.Base != null)
                        {
                            type = arrayType.Base;
                        }
                        else
                        {
                            return GetUnqualifiedTypeName(type);
                        }
                        break;
                    case TypeClass.Pointer:
                        IPointerType pointerType = type as IPointerType;
                        if (pointerType != null && pointerType.Base != null)
                        {
                            type = pointerType.Base;
                        }
                        else
                        {
                            return GetUnqualifiedTypeName(type);
                        }
                        break;
                    case TypeClass.Reference:
                        IReferenceType referenceType = type as IReferenceType;
                        if (referenceType != null && referenceType.Base != null)
                        {
                            type = referenceType.Base;
                        }
                        else
                        {
                            return GetUnqualifiedTypeName(type);
                        }
                        break;
                    case TypeClass.String:
                        return "STRING";
                    case TypeClass.Subrange:
                        ISubrangeType2 subrangeType = type as ISubrangeType2;
                        if (subrangeType != null && subrangeType.BaseType != null)
                        {
                            type = subrangeType.BaseType;
                        }
                        else
                        {
                            return GetUnqualifiedTypeName(type);
                        }
                        break;
                    default:
                        return GetUnqualifiedTypeName(type);
                }
            }

            return base.GetOnlineHelpKeyword();
        }

        /// <summary>
        /// Keeps the text after the last dot of the type's string form. Example: "Lib.Sub.MyType"
        /// gives "MyType"; a name without dots is returned unchanged.
        /// </summary>
        private static string GetUnqualifiedTypeName(IType type)
        {
            string[] stSplit = type.ToString().Split('.');
            return (stSplit[stSplit.Length - 1]);
        }

        /// <summary>
        /// Always stores "project;object;position;length;application;instance path" as selection
        /// data, with a null path written as "(null)". In a signature with the qualified_only
        /// attribute, a dragged local variable name is qualified for text targets. A "hash;name"
        /// marker is added so this control can restore the short name on drop.
        /// </summary>
        private void OnTextAreaBeginDragDrop(object sender, BeginDragDropEventArgs e)
        {
            long nPosition;
            int nLength;
            GetSelection(out nPosition, out nLength);
            string stSelection = String.Format("{0};{1};{2};{3};{4};{5}", _editor.ProjectHandle, _editor.ObjectGuid, nPosition, nLength, _onlineState.OnlineApplication, _onlineState.InstancePath ?? "(null)");
            // Set the default data
            e.DataObject.SetData("AP_EditorSelectionData", stSelection);
            // Now let's see if we're dragging a variable to a _synEdControl
            IPreCompileContext pcc;
            ISignature sign = APEnvironment.LanguageModelMgr.FindSignature(_editor.ObjectGuid, out pcc);
            // The matching compares the dragged text with each variable's OrgName exactly, so only
            // a drag of the bare variable name is qualified.
            if (sign.HasAttribute("qualified_only")) //3.5.15.0
            {
                string variableName = (string)e.DataObject.GetData(typeof(System.String));
                string oldVariableName = variableName;

                //is the dragged expression a variable?
                foreach (var variable in sign.All) //enough to search in "All" instead of "AllLocalsAndInputs", since there are no thridlevel signatures, but for 3.5.16 only
                {
                    if (variable.OrgName == variableName) //3.5.15.0
                    {
                        variableName = sign.Name + "." + variableName;
                        e.DataObject.SetData(typeof(System.String), variableName); //text for Text-targets

                        var hashCode = SynEdControl.GetHashCode();
                        var dragDropString = string.Format("{0};{1}", hashCode, oldVariableName);
                        e.DataObject.SetData("AP_ST_DragDropData", dragDropString); // the synedcontrol hashcode and variable for the special st target
                        return;
                    }
                }
            }
        }

        /// <inheritdoc/>
        public event EventHandler<QueryTextToDropEventArgs> QueryTextToDrop;

        /// <inheritdoc/>
        public event EventHandler<KeyEventArgs> KeyUp;

        /// <inheritdoc/>
        public event EventHandler<KeyEventArgs> KeyDown;

        /// <inheritdoc/>
        protected virtual void OnQueryTextToDrop(QueryTextToDropEventArgs e)
        {
            // The event is raised with this editor as sender; subscribers may change TextToDrop.
            if (QueryTextToDrop != null)
            {
                QueryTextToDrop(this, e);
            }
        }

        /// <summary>
        /// Determines whether precompile errors should be visualized.
        /// </summary>
        public bool ShowPrecompileErrors
        {
            get { return _bShowProcompileErrors; }
            set { _bShowProcompileErrors = value; }
        }
        /// <inheritdoc/>
        public void DisableImplicitReturn()
        {
            // Removing the extension is permanent for this handle; IsImplictReturnHiddden records
            // that it was removed.
            _synEdControl.TextArea.RemoveExtension(_implicitReturnExtension);
            IsImplictReturnHiddden = true;
        }

        /// <inheritdoc/>
        public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
        {
            // Nothing is refreshed here; the new object takes effect on the next GetTextDocument
            // call or AdaptOnlineMode.
            _localizedObject = obj;
            LocalizationActive = bLocalizationActive ;
        }


        public bool IsComment(long nPositionCombined, string stText)
        {
            return false;
        }

        /// <summary>
        /// Both helpers build a source position from this editor and the given combined position
        /// and evaluate it under the current online state.
        /// </summary>
        public string GetPreselectedType(long nPosition)
        {
            MySourcePosition sourcePos = new MySourcePosition(ProjectHandle, ObjectGuid, nPosition, 0);
            return APEnvironment.BrowserCommandHelper.GetSelectedType(sourcePos, OnlineState);
        }

        public string GetInstancePath(long nPosition)
        {
            MySourcePosition sourcePos = new MySourcePosition(ProjectHandle, ObjectGuid, nPosition, 0);
            return APEnvironment.BrowserCommandHelper.GetSelectedInstancePath(sourcePos, OnlineState);
        }

        /// <summary>
        /// Flag signaling wether the IMPLICIT_RETURN Extension was removed
        /// </summary>
        internal bool IsImplictReturnHiddden { get; private set; }

        /// <inheritdoc/>
        public bool EnableThemes
        {
            get { return _bThemesEnabled; }
            set
            {
                // The theme switch is applied to the helper first so UpdateProperties reads
                // colours from the new theme.
                _bThemesEnabled = value;
                ThemeHelper.ThemesEnabled = _bThemesEnabled;
                UpdateProperties();
            }
        }

        private void OnRegisterRecentIntellisenseComponent(object sender, RegisterRecentIntellisenseComponentEventArgs e)
        {
            IntellisenseHelper.RecentComponentRegistry.RegisterEntry(e.TextToRegister);
        }

        /// <inheritdoc/>
        public override string LastSelectedComponent(string stInstancePath, IntelliSenseItem[] intelliItems)
        {
            return IntellisenseHelper.RecentComponentRegistry.RegisterPathOrGetLastSelectionText(stInstancePath, intelliItems);
        }

        private void _smartTagsTimer_Tick(object sender, EventArgs e)
        {
            ProcessSmartTags();
        }

        /// <summary>
        /// A null Tag marks a periodic tick, which is skipped unless the text has focus, the caret
        /// line is on screen and the caret has moved. A non-null Tag marks a requested update; it
        /// runs at once and resets the tag and the 500 ms interval. The caret offset is recorded
        /// either way.
        /// </summary>
        public void ProcessSmartTags()
        {
            // Timer was called by control events => evaluate, if update is necessary
            if (_smartTagsTimer.Tag == null)
            {
                if (!_synEdControl.ContainsFocus)
                {
                    return;
                }

                if (_synEdControl.CaretLine < _synEdControl.FirstPhysicalLine || _synEdControl.CaretLine > _synEdControl.LastPhysicalLine)
                {
                    return;
                }

                if (_nOldCaret == _synEdControl.CaretPosition)
                {
                    return;
                }
            }
            // Timer was called by a manual RequestUpdate => do the evaluation immediatly and disable timer
            else
            {
                _smartTagsTimer.Tag = null;
                _smartTagsTimer.Interval = 500;
            }
            _nOldCaret = _synEdControl.CaretPosition;
            SmartTagControl.UpdateState();
        }

        /// <summary>
        /// Highlighting starts only with focus, the caret line visible, the caret moved, precompile
        /// data up to date and the editor offline.
        /// </summary>
        private void SymbolsHighlightTimerTick(object sender, EventArgs e)
        {
            if (!_synEdControl.ContainsFocus)
            {
                return;
            }

            if (_synEdControl.CaretLine < _synEdControl.FirstPhysicalLine || _synEdControl.CaretLine > _synEdControl.LastPhysicalLine)
            {
                return;
            }

            if (_nOldCaretSymbolHighlighting == _synEdControl.CaretPosition)
            {
                return;
            }
            _nOldCaretSymbolHighlighting = _synEdControl.CaretPosition;

            if (!(APEnvironment.LanguageModelMgr as ILanguageModelManager24).PrecompileInformationUpToDate)
            {
                return;
            }

            if (OnlineState.OnlineApplication != Guid.Empty)
            {
                return;
            }

            int position;
            long lineId;
            string identifier = GetIdentifierNearCursor(_synEdControl.CaretLine, _synEdControl.CaretPosition, out lineId, out position);

            // Only a different token starts a search. Example: line id 5000 and token offset 12
            // give key 5012.
            if (_idOldHighlightToken != lineId + position)
            {
                if (identifier != string.Empty)
                {
                    //start workerthread for search
                    if (_symbolHighlightlingWorker == null)
                    {
                        // The worker is created once; its completion handler passes results back
                        // to the primary thread.
                        _symbolHighlightlingWorker = new BackgroundWorker();
                        _symbolHighlightlingWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
                        _symbolHighlightlingWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
                        _symbolHighlightlingWorker.WorkerSupportsCancellation = true;
                    }
                    else if (_symbolHighlightlingWorker.IsBusy)
                    {
                        // A running search is cancelled and its highlights cleared. Messages are
                        // pumped every 100 ms until the worker finishes, so the UI stays
                        // responsive. If the caret moved to another identifier meanwhile, the key
                        // is recorded and this tick ends.
                        _symbolHighlightlingWorker.CancelAsync();
                        _symbolHighlightingTextAreaExtension.References = null;

                        while (_symbolHighlightlingWorker.IsBusy)
                        {
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(100);
                        }

                        //check if we could search synchronously
                        string newidentifier = GetIdentifierNearCursor(_synEdControl.CaretLine, _synEdControl.CaretPosition, out lineId, out position);
                        if (identifier != newidentifier)
                        {
                            _idOldHighlightToken = lineId + position;
                            return;
                        }
                    }

                    _idOldHighlightToken = lineId + position;
                    SymbolsSearchArguments arg = new SymbolsSearchArguments(identifier, ObjectGuid, lineId, position, null);
                    _symbolHighlightlingWorker.RunWorkerAsync(arg);
                }
                else
                {
                    // No identifier at the caret clears highlighting and resets the key to -1 so
                    // the next identifier always triggers a search.
                    _symbolHighlightingTextAreaExtension.References = null;
                    _idOldHighlightToken = -1;
                }
            }
        }

        /// <summary>
        /// The token marker finds the token relevant to the caret; only identifier tokens yield
        /// text. The line id is always returned. The token offset is relative to the line start and
        /// stays 0 when no identifier is found. A document must exist.
        /// </summary>
        internal string GetIdentifierNearCursor(int nPhysicalLine, int nCaretPosition, out long lPositionId, out int nPositionOffset)
        {
            ITextDocument textDocument = GetTextDocument(false);
            lPositionId = textDocument.GetLineId(nPhysicalLine);
            int lineStartOffset = _synEdControl.Buffer.GetLineStartOffset(nPhysicalLine);
            var tm = _synEdControl.Buffer.TokenMarker as TokenMarker;
            nPositionOffset = 0;
            if (tm != null)
            {
                int foundOffset;
                Token t = tm.FindPreSelectionToken(_synEdControl, nCaretPosition, out foundOffset);
                if (t?.Id == Token.IDENT)
                {
                    nPositionOffset = t.Offset;
                    int tokenOffset = lineStartOffset + t.Offset;
                    return _synEdControl.Buffer.GetText(tokenOffset, t.Length);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs on the worker thread. The selection is read on the primary thread. The expression's
        /// precompile ids are preferred; without them the first identifier info supplies signature
        /// and variable ids. A variable id of -1 asks for signature references, otherwise variable
        /// references. Failures leave Nodes unset and arg is still returned.
        /// </summary>
        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            SymbolsSearchArguments arg = (SymbolsSearchArguments)e.Argument;
            System.Diagnostics.Debug.Assert(arg != null);
            try
            {
                FromSelection fromSelection = new FromSelection();
                APEnvironment.Engine.InvokeInPrimaryThread(new GetSelectionDlg(fromSelection.GetExpression), new object[0], false);
                IIdentifierInfo[] identifierInfo = fromSelection.IdentifierInfo;
                var crossRefExpression = fromSelection.Expression;
                int signatureId = -1;
                int variableId = -1;
                if (crossRefExpression != null)
                {
                    signatureId = crossRefExpression.PrecompileSignatureId;
                    variableId = crossRefExpression.PrecompileVariableId;
                }

                if (crossRefExpression == null || signatureId == -1)
                {
                    // either the expression was not provided or an additional expression could not be identified
                    // but there is valid IdentifierInfo so take the first one as signature or variable
                    if (identifierInfo != null && identifierInfo.Any())
                    {
                        var signature = identifierInfo.First().Signature;
                        var variable = identifierInfo.First().Variable;
                        signatureId = signature != null ? (signature as ISignature6).PrecompileId : -1;
                        variableId = variable != null ? (variable as IVariable4).PrecompileId : -1;
                    }
                }

                if (variableId == -1)
                {
                    arg.Nodes = APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(signatureId);
                }
                else
                {
                    arg.Nodes = APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(signatureId, variableId);
                }
            }
            catch
            {
                //crossrefserfice is throwing exceptions when archive is not available
            }
            e.Result = arg;
        }

        /// <summary>
        /// The result is handed to the primary thread because the text area extension is updated
        /// there.
        /// </summary>
        void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SymbolsSearchArguments arg = (SymbolsSearchArguments)e.Result;
            APEnvironment.Engine.InvokeInPrimaryThread(new ProcessSearchResultDelegate(ProcessSymbolsSearchResults), new object[] { arg }, false);
        }

        /// <summary>
        /// Results are applied only if the identifier at the caret still equals the one searched
        /// for, so a stale search highlights nothing. Calls, assignments and label declarations are
        /// kept. The key is updated to the current caret token in every case.
        /// </summary>
        private void ProcessSymbolsSearchResults(SymbolsSearchArguments ssa)
        {
            int position;
            long lineId;
            string identifier = GetIdentifierNearCursor(_synEdControl.CaretLine, _synEdControl.CaretPosition, out lineId, out position);

            if (ssa != null && ssa.Nodes != null && ssa.Identifier == identifier)
            {
                if (SmartCodingOptionsHelper.HighlightSymbols)
                {
                    _symbolHighlightingTextAreaExtension.References = ssa.Nodes.Where(n => n.Type == CrossReferenceNodeType.Call || n.Type == CrossReferenceNodeType.Assignment || n.Type == CrossReferenceNodeType.LabelDeclaration).ToList();
                }
                else
                {
                    _symbolHighlightingTextAreaExtension.References = null;
                }
            }
            else
            {
                _symbolHighlightingTextAreaExtension.References = null;
            }
            _idOldHighlightToken = lineId + position;
        }

        private delegate void GetSelectionDlg();
        private delegate void ProcessSearchResultDelegate(SymbolsSearchArguments ssa);

        /// <inheritdoc/>
        public void HideToolTip()
        {
            _toolTip.Hide(_synEdControl.TextArea);
            _toolTipRectangle = Rectangle.Empty;
        }

        /// <summary>
        /// Postproccesing on Autodeclare changes
        /// </summary>
        /// <param name="adDecls">The AutoDeclare changes</param>
        /// <param name="lSelectionPosition">Start offset of the autodeclared variable.</param>
        public void PostProcess(IAutoDeclare[] adDecls, long lSelectionPosition)
        {
            // Postprocess the currently edited line
            try
            {
                // The guard stops the qualification edits from triggering auto declaration again
                // through OnLineChangeCommitted.
                _bDuringQualify = true;

                // qualification concerns global variables
                AutoDeclareGvlQualifierHelper gvlHelper = new AutoDeclareGvlQualifierHelper();
                
                // Auto Declaration - Line identifier
                long lLine = 0;
                short sPostition = 0;
                PositionHelper.SplitPosition(lSelectionPosition, out lLine, out sPostition); // No exception is possible, no check needed
                ITextDocument textDocument = GetTextDocument(false);
                if (textDocument != null)
                {
                    int iLine = textDocument.FindLineById(lLine); // No exception is possible, no check needed
                    int iFirst = iLine;
                    int iLast = iLine;

                    //if a declaration was affected by the autodeclaration -> get the startline of the declaration and change the iFirst to it
                    gvlHelper.DetermineAffectedLines(_editor.ProjectHandle, _editor.ObjectGuid, textDocument, iLine, out iFirst, out iLast);

                    for (int i = iFirst; i <= iLast; ++i)
                    {
                        gvlHelper.Qualify(adDecls, _synEdControl, i);
                    }
                }
            }
            catch
            {
                // Ignore exception
            }
            finally
            {
                _bDuringQualify = false;
            }
        }

        public override ThemeProperties GetThemeForIntellisense()
        {
            // Returns null for the theme named "Default", so callers keep their standard colours;
            // other themes take colours from ThemeHelper.
            if (ThemeSelectionHelper.CurrentThemeName == "Default")
            {
                return null;
            }

            return 
                new ThemeProperties
                {
                TextBackColor = ThemeHelper.BackgroundColor,
                TextForeColor = ThemeHelper.ForegroundColor,
                TextDecorationForeColor = ThemeHelper.PragmaForegroundColor,
                SelectionColor = ThemeHelper.SelectionColor,
                HighlightColor = ThemeHelper.HighlightSubSearchResultColor
            };
        }

        /// <summary>
        /// Starts or stops the highlight timer from the option; turning it off also removes
        /// existing highlights. It does nothing before the handle or timer exist.
        /// </summary>
        private void UpdateSyntaxHighlighting()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            if (_symbolHighlightTimer != null)
            {
                if (SmartCodingOptionsHelper.HighlightSymbols)
                {
                    _symbolHighlightTimer.Start();
                }
                else
                {
                    _symbolHighlightTimer.Stop();
                    _symbolHighlightingTextAreaExtension.References = null;
                }
            }
        }

        #region IncSearch gui
        /// <summary>
        /// Re-applies theme colours to the search box and match highlighting; the highlight colour
        /// is set on the extension type rather than on the instance.
        /// </summary>
        private void UpdateIncSearchThemeAndExtension()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            if (_incrementalSearchControl != null)
            {
                _incrementalSearchControl.UpdateTheme(GetThemeForIncSearch());
            }
            if (_incrementalSearchTextAreaExtension != null)
            {
                IncrementalSearchTextAreaExtension.UpdateHighlightColor(ThemeHelper.HighlightSubSearchResultColor);
            }
        }

        private IncSearchThemeProperties GetThemeForIncSearch()
        {
            return new IncSearchThemeProperties()
            {
                BackColor = ThemeHelper.BackgroundColor,
                ForeColor = ThemeHelper.ForegroundColor
            };
        }

        private void OnBtnPrevClick(object sender, EventArgs e)
        {
            ShowPreviousResult();
        }

        private void OnBtnNextClick(object sender, EventArgs e)
        {
            ShowNextResult();
        }

        /// <summary>
        /// A text box sender means the search text changed: it becomes the search string and all
        /// matches are recomputed. Any other sender clears the highlighting.
        /// </summary>
        private void OnSearchFieldTextChanged(object sender, EventArgs e)
        {
            TextBox selectedTextBox = sender as TextBox;
            if (selectedTextBox != null)
            {
                //highlighting all results matching text inside the searchfield
                _incrementalSearchTextAreaExtension.SearchString = selectedTextBox.Text;
                RedrawIncSearchResults(true);
            }
            else
            {
                //clearing the highlighting
                RedrawIncSearchResults(false);
            }
        }

        /// <summary>
        /// Enabling highlighting restarts at the first match and recomputes all matches; in both
        /// cases the area is redrawn.
        /// </summary>
        internal void RedrawIncSearchResults(bool bHighlight)
        {
            if (bHighlight)
            {
                _incrementalSearchTextAreaExtension.ActivateHighlight = true; //show highlight
                _currentIncSearchMatch = 0;
                _incrementalSearchTextAreaExtension.DetermineAllMatches();
            }
            else
            {
                _incrementalSearchTextAreaExtension.ActivateHighlight = false; //hide highlight
            }
            _incrementalSearchTextAreaExtension.Redraw();
        }

        /// <summary>
        /// The match label is refreshed on each text area paint while the search box is visible.
        /// </summary>
        private void OnTextAreaPaint(object sender, EventArgs e)
        {
            if (_incrementalSearchControl.Visible)
            {
                UpdateIncSearchLabel();
            }
        }

        /// <summary>
        /// Moves to the previous match. At index 0 the caret moves to the first match again; the
        /// index does not wrap.
        /// </summary>
        private void ShowPreviousResult()
        {
            if (_currentIncSearchMatch > 0) //first go to previous match...
            {
                _currentIncSearchMatch--;
                SetCarretToResultPos();
            }
            else if (_currentIncSearchMatch == 0)//...then go to last match when at first result
            {
                SetCarretToResultPos();
            }
        }

        /// <summary>
        /// Moves to the next match. At the last index the caret returns to that match. With no
        /// matches the last index is -1, so neither branch runs.
        /// </summary>
        private void ShowNextResult()
        {
            if (_currentIncSearchMatch < _incrementalSearchTextAreaExtension.TotalMatchesInText - 1) //first go to next match...
            {
                _currentIncSearchMatch++;
                SetCarretToResultPos();
            }
            else if (_currentIncSearchMatch == _incrementalSearchTextAreaExtension.TotalMatchesInText - 1) //...then go to first match when at last result
            {
                SetCarretToResultPos();
            }
        }

        /// <summary>
        /// Moves the caret only while highlighting is active and the extension reports a valid
        /// offset for the current index.
        /// </summary>
        private void SetCarretToResultPos()
        {
            if (_incrementalSearchTextAreaExtension.ActivateHighlight)
            {
                int matchPos = _incrementalSearchTextAreaExtension.GetMatchX(_currentIncSearchMatch);
                if (matchPos != -1)
                {
                    SetCaretToSearchposition(matchPos);
                }
            }
        }

        private void SetCaretToSearchposition(int offset)
        {
            if (_synEdControl.CaretPosition != offset)
            {
                _synEdControl.CaretPosition = offset;
            }
        }

        private void UpdateIncSearchLabel()
        {
            // The label receives a one-based index, the total and whether the number of matches
            // exceeds the maximum the extension counts.
            if (_incrementalSearchControl.Visible)
            {
                _incrementalSearchControl.SetLabelParams(_incrementalSearchTextAreaExtension.MatchesAreAboveMaximum, _currentIncSearchMatch + 1, _incrementalSearchTextAreaExtension.TotalMatchesInText);
            }
        }
        #endregion

        /// <summary>
        /// Escape closes the search box. With Alt, Keys.LButton|Keys.Space gives the value of
        /// Keys.PageUp (1|32) and goes back, and Keys.RButton|Keys.Space gives the value of
        /// Keys.PageDown (2|32) and goes forward.
        /// </summary>
        private void ProcessIncSearchKeyUp(object sender, KeyEventArgs e)
        {
            if (_incrementalSearchControl.Visible)
            {
                if (e.Modifiers == Keys.None)
                {
                    if (e.KeyData == Keys.Escape)
                    {
                        _incrementalSearchControl.CloseControl();
                    }
                }
                else if (e.Modifiers == Keys.Alt)
                {
                    if (e.KeyData == (Keys.LButton | Keys.Space | Keys.Alt) || e.KeyData == (Keys.LButton | Keys.Space | Keys.Alt))
                    {
                        ShowPreviousResult();
                    }
                    else if (e.KeyData == (Keys.RButton | Keys.Space | Keys.Alt) || e.KeyData == (Keys.RButton | Keys.Space | Keys.Alt)) //middle mouse button doesnt work at all
                    {
                        ShowNextResult();
                    }
                }
            }
        }

        /// <summary>
        /// Caret preference for breakpoints is dropped once the margin pointer is more than 2
        /// pixels away, on either axis, from where it was at the last caret update.
        /// </summary>
        private void OnMarginAreaMouseMove(object sender, MouseEventArgs e)
        {
            _currentMarginMousePosition = new Point(e.X, e.Y);
            if (_preferCarretPositionForBP)
            {
                if (Math.Abs(_currentMarginMousePosition.X - _lastMarginMousePosition.X) > 2 ||
                     Math.Abs(_currentMarginMousePosition.Y - _lastMarginMousePosition.Y) > 2)
                {
                    _preferCarretPositionForBP = false;
                }
            }
        }

        /// <summary>
        /// A caret update restores caret preference and snapshots the margin pointer, so only later
        /// pointer movement counts.
        /// </summary>
        private void OnSynEdControlCaretUpdate(object sender, EventArgs e)
        {
            _preferCarretPositionForBP = true;
            _lastMarginMousePosition = _currentMarginMousePosition;
        }

        /// <summary>
        /// When the pointer is off the text area, has been seen in the margin and moved since the
        /// last caret update, the breakpoint goes to column 0 of the line under the margin pointer.
        /// Otherwise the position passes through unchanged, as it also does when the margin point
        /// maps outside the document.
        /// </summary>
        public long ModifyPositionForBreakpoint(long nPosition)
        {
            if (_currentMousePosition == Point.Empty && _currentMarginMousePosition != Point.Empty && !_preferCarretPositionForBP)
            {
                ITextDocument textDocument = GetTextDocument(false);
                if (textDocument == null)
                {
                    return nPosition;
                }
                int offset = _synEdControl.XYToOffset(0, _currentMarginMousePosition.Y);
                if (offset < 0 || offset >= textDocument.Length)
                {
                    return nPosition;
                }
                int lineGlobal = textDocument.FindLineByOffset(offset);
                if (lineGlobal < 0)
                {
                    return nPosition;
                }
                long lineId = textDocument.GetLineId(lineGlobal);
                if (lineId > -1)
                {
                    return PositionHelper.CombinePosition(lineId, 0);
                }
            }
            return nPosition;
        }

        public void SelectPositionForBreakpoint(long nPosition, int nLength)
        {
            Select(nPosition, nLength);
        }

        /// <summary>
        /// Wait until a given condition is fulfilled, but do not block the UI. (PMS-46734)
        /// </summary>
        /// <param name="condition">Wait until this condition is fulfilled</param>
        /// <param name="timeout">Set a timeout which is distinct from the default timeout. Value is in ms</param>
        /// <exception cref="TimeoutException">Throws an exception if the condition was not fulfilled within the timeout.</exception>
        internal static void WaitForCondition(Func<bool> condition, int timeout)
        {
            // Pumps messages once and returns at once if the condition already holds. Otherwise a
            // UI timer of timeout milliseconds clears the wait flag. WaitMessage blocks until a
            // message arrives, and the timer's own tick is such a message, so the loop always
            // wakes. A condition still false afterwards throws TimeoutException.
            Application.DoEvents();
            if (condition())
            {
                return;
            }
            bool bHaveToWait = true;
            using (var timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = timeout;
                timer.Tick += (sender, args) =>
                {
                    timer.Stop();
                    bHaveToWait = false;
                };
                timer.Start();
                while (bHaveToWait && !condition())
                {
                    WaitMessage();
                    Application.DoEvents();
                }
            }
            if (!condition())
            {
                throw new TimeoutException();
            }
        }

        /// <summary>
        /// Native call that suspends the thread until a message is in its queue; used by
        /// WaitForCondition to avoid busy waiting.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern bool WaitMessage();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr WindowFromPoint(POINT point);

        public override bool IsDeclarationIceTextEditor(out bool bReturnValueInCaseOfFailure)
        {
            // The fallback value reported for failure is the same declaration state that is
            // returned.
            bReturnValueInCaseOfFailure = IsDeclarationEditor();
            return IsDeclarationEditor();
        }

        /// <summary>
        /// Refreshes the token display. Neccessary when some Breakpoint types are not able to be set. (PMS-51729)
        /// </summary>
        public void UpdateTokens()
        {
            // Tokens are rebuilt and every visible line repainted, so breakpoint-related token
            // display matches the current state.
            _synEdControl.InvalidateTokens();
            _synEdControl.InvalidateLineRange(_synEdControl.FirstPhysicalLine, _synEdControl.LastPhysicalLine);
        }

        /// <inheritdoc/>
        public IEnumerable<IIntellisenseItem> GetIntellisenseItemsAtCaretPosition(int iCaretPosition)
        {
            // Asks the editor's token marker for items at the offset. Null becomes an empty
            // sequence; otherwise each item is wrapped lazily through IntellisenseItem.Create.
            IntelliSenseItem[] items = (SynEdControl.Buffer.TokenMarker as TokenMarker).FindIntellisenseItems(this.SynEdControl, iCaretPosition);
            if (items == null)
            {
                return Array.Empty<IntellisenseItem>();
            }

            return items.Select((IntelliSenseItem isit) => IntellisenseItem.Create(isit));
        }

        /// <inheritdoc/>
        public IEnumerable<IIntellisenseItem> GetIntellisenseItemsAtCurrentCaretPosition()
        {
            return GetIntellisenseItemsAtCaretPosition(SynEdControl.CaretPosition);
        }

        /// <inheritdoc/>
        public IEnumerable<IIntellisenseItem> GetIntellisenseItemsAtPosition(long nPositionId, short nPositionOffset)
        {
            // Resolves the line id to the current line start and adds the column. A missing
            // document or unknown line yields an empty sequence.
            ITextDocument textDocument = GetTextDocument(false);
            if (textDocument == null)
            {
                return Array.Empty<IntellisenseItem>();
            }
            int lineGlobal = textDocument.FindLineById(nPositionId);
            if (lineGlobal < 0)
            {
                return Array.Empty<IntellisenseItem>();
            }
            int globalPosition = textDocument.GetLineStartOffset(lineGlobal) + nPositionOffset;
            return GetIntellisenseItemsAtCaretPosition(globalPosition);
        }
    }
}
