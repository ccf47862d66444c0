#region Using Statements
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.EditorFacade.Logging;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Contracts.Session;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Implementations.View.Properties;
using Lanrovel.Motion.Implementations.View.HelperClasses;
using Environment_Lanrovel = Lanrovel.Motion.Common.Environment;
using Command = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
using ICommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using ICommandBase = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
using IExecutableCommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using DataModel = Lanrovel.Motion.Contracts.View.DataModel;
using PointDistribution = Lanrovel.Motion.Contracts.View.PointDistribution;
using TrackType = Lanrovel.Motion.Contracts.View.TrackType;
using IMeasurementSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter;
using ICurveMeasurementSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScaledMeasureSystemAdapter;
using AxisType = Lanrovel.Motion.Contracts.Presenter.AxisScale;
using IGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
using MeasureSystemModificationKey = Lanrovel.Motion.Contracts.Presenter.SettingsIdentifier;
using NLogger = Lanrovel.Motion.Implementations.View.HelperClasses.NLogger;
using ILogicalTappetAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.ITappetAdapter;
using ICurveAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
using IScalePoint2D = Lanrovel.Motion.Contracts.Math.IPoint;
using TraverseType = Lanrovel.Motion.Contracts.Presenter.Adapters.TraverseMode;
using ExecutionCompletionSourceType = Lanrovel.Motion.Contracts.Presenter.PatternKind;
using CommandExecutionState = Lanrovel.Motion.Contracts.Presenter.ExecutionStatus;
#endregion

namespace Lanrovel.Motion.Implementations.View.Views
{
    /// <summary>
    /// This control serves as a main container for all animation views that supports Motion Profile.
    /// This control takes care of the following
    /// 1. Creates and loads all views supporting the editor
    /// 2. Provides an option to select the types of agitation to support
    /// 3. Holds the toolbar and provides action mappings for all editing features.
    /// </summary>
    public partial class CamEditor : UserControl, ITool, ICamEditorView, IView
    {
        #region Member Variables

        /// <summary>
        /// Obtained from NLog's class logger and cast; it writes only the trace messages in the
        /// constructor.
        /// </summary>
        private readonly Contracts.EditorFacade.Logging.ILogger _logger = (NLogger)NLog.LogManager.GetCurrentClassLogger(typeof(NLogger));
        /// <summary>
        /// The view that last became active through OnViewEnter; ExecuteCommand maps the view name
        /// "Generic" to this view's name, so it must be set before that overload runs.
        /// </summary>
        private IView selectedView;
        /// <summary>
        /// viewSession, containerPresenter and graphAdapter are assigned only in Initialize. Most
        /// members below dereference them without a null check, so those members need Initialize to
        /// have run; SetNoOfTracksAndTappets and the ExternalCommand overloads are the guarded
        /// exceptions.
        /// </summary>
        IViewSession viewSession;
        IContainerPresenter containerPresenter;
        IGraphAdapter graphAdapter;
        /// <summary>
        /// Both table views are built in the constructor rather than by the designer, and
        /// Initialize places them into splitContainerTabularView according to the track type.
        /// </summary>
        TableView tableView;
        TappetTableView tappetTableView;
        bool isFirstTime = true;
        /// <summary>
        /// Backing value of the IView Refreshing property; this class only stores it.
        /// </summary>
        bool refreshing;
        /// <summary>
        /// Its CurveViewMapDataSet is published through the static ViewBase.CurveViewMapDataSet
        /// during Initialize, so every view that derives from ViewBase sees the same map.
        /// </summary>
        private readonly SupportedCurveInformation _supportedCurveInformation;
        /// <summary>
        /// Seeded from tappetView.TappetControlHeight in Initialize and then recomputed in
        /// OnTappetViewChanged as X-scale height plus checked tracks times track height.
        /// </summary>
        private int maxControlHeight;
        /// <summary>
        /// Number of track adapters, refreshed in Initialize, OnTappetViewChanged and the resize
        /// handler; the resize handler sizes the tappet panel from it.
        /// </summary>
        private int trackCount;
        /// <summary>
        /// Checked-track count taken from the last TappetViewChanged event; OnTappetViewChanged
        /// uses it to size the tappet panel and maxControlHeight.
        /// </summary>
        private int checkedTrackCount;
        /// <summary>
        /// Last reference-line mode chosen on the toolbar; OnlineValueChanged moves the reference
        /// lines only while this is RulerState.Execution.
        /// </summary>
        RulerState rulerState = RulerState.Manual;        
        /// <summary>
        /// Profile indices passed to GetVerticalScaleUnit in GraphBitmaps; index 3 is used there as
        /// the slave-axis unit.
        /// </summary>
        private const int Velocity = 0, Acceleration = 1, Jerk = 2;
        /// <summary>
        /// Inner and outer splitter positions as percentages, -1 until LoadMotionSettings stores
        /// them; the next resize of splitParentGraphView after loadMotionSettings is set converts
        /// them to pixels.
        /// </summary>
        private int innerSplitterDist = -1;
        private string _trackName = string.Empty;
        private int outerSplitterDist = -1;
        /// <summary>
        /// Pixel height of splitParentGraphView's second panel, computed as Height minus
        /// Panel1.Height minus SplitterWidth; captured after Initialize lays out and after each
        /// user drag of either graph splitter.
        /// </summary>
        private int userSetPanel2Height;
        /// <summary>
        /// Set by the SplitterMoving handlers, which WinForms raises only while the user drags, and
        /// cleared by the SplitterMoved handlers. Programmatic SplitterDistance changes therefore
        /// never report percentages, only real drags do.
        /// </summary>
        private bool userMovedSplitter;
        /// <summary>
        /// True only while LoadMotionSettings runs; handlers check it so that applying stored
        /// settings does not echo them back through MotionSettingChanged.
        /// </summary>
        private bool isMotionSettingLoading;
        /// <summary>
        /// Created from the status strip at the end of Initialize and used to measure label text;
        /// while it is null SetStatusBarLabelPosition only recomputes the margin.
        /// </summary>
        private System.Drawing.Graphics graphicsStatusBar;
        /// <summary>
        /// Holds warnings that OnWarningTimerCallback shows one per tick after the current one.
        /// </summary>
        private WarningQueue warningQueue;
        /// <summary>
        /// True for the body of Initialize, reset in its finally block; OnGraphViewChanged and
        /// OnTappetViewIndividualTrackVisibility stay silent while it is set.
        /// </summary>
        private bool isInitializing;
        private TrackType trackType;
        private List<string> _trackNames = new List<string>();
        /// <summary>
        /// Fetched in Initialize before its own OnViewEnter call; OnViewEnter executes it
        /// unconditionally, so no view may be entered before it is fetched.
        /// </summary>
        private ICommand setActiveViewCommand;
        /// <summary>
        /// Latches on the first error message; from then on OnNewMessage returns immediately for
        /// every message. Nothing in this class clears it.
        /// </summary>
        private bool isErrorMessageEncountered;

        /// <summary>
        /// One-shot flag set by LoadMotionSettings and cleared by the next splitParentGraphView
        /// resize that runs while ControlLoaded is true, after that resize applies the stored
        /// percentages.
        /// </summary>
        private bool loadMotionSettings;
        private int visibleTrackCount;

        private const double deriverGraphPanelMinSize = 0.20; // This is considered for 20 % of the control height

        /// <summary>
        /// Whether the tappet graph is wanted; with TrackType.Both the resize handler collapses or
        /// expands the tappet panel from this value.
        /// </summary>
        public bool TappetTrackVisibility;
        /// <summary>
        /// Minimum pixel width the property panel keeps when the splitProperties splitter is
        /// dragged too far right.
        /// </summary>
        private const int PropertyPanelWidth = 320;
        /// <summary>
        /// Counts tracks added through OnTappetViewAddRemove to size the tappet panel;
        /// SuspendAndUpdateControl resets it to zero.
        /// </summary>
        private int updatedTrackCount;

        #endregion

        #region Constructor

        public CamEditor()
        {
            _logger.Log(LogLevel.Trace, "Entering CamEditor constuctor.");
            // Must come first: tappetView, splitContainerTabularView and panelTabularView
            // referenced below exist only after the designer code runs.
            InitializeComponent();
            _logger.Log(LogLevel.Trace, "CamEditor.InitializeComponent() executed.");
            // Create views
            tableView = new TableView() { Dock = DockStyle.Fill };
            _logger.Log(LogLevel.Trace, "CamEditor table view created.");
            // The tappet view fills its splitter panel so that its height follows the splitter
            // distance set by the tappet sizing handlers.
            tappetView.Dock = DockStyle.Fill;
            // Column-visibility changes of the curve table are forwarded as the "TableViewColumn"
            // motion setting.
            tableView.MotionTableViewSettingChanged += new EventHandler<MotionSettingTableViewChangedEventArgs>(camControl_MotionTableViewSettingChanged);
            tappetTableView = new TappetTableView() { Dock = DockStyle.Fill };
            // The tappet table reports its column visibility under the separate key
            // "TappetTableViewColumn".
            tappetTableView.MotionTableViewSettingChanged += new EventHandler<MotionSettingTableViewChangedEventArgs>(camControl_MotionTappetTableViewSettingChanged);
            splitContainerTabularView.Dock = DockStyle.Fill;
            // The tabular split container goes into panelTabularView here; which table sits in
            // which half is decided later in Initialize by track type.
            panelTabularView.Controls.Add(splitContainerTabularView);
            _supportedCurveInformation = new SupportedCurveInformation();
            _logger.Log(LogLevel.Trace, "Leaving CamEditor constructor.");

            // Replaces the designer-created timer with one whose Tick drives the warning rotation;
            // OnNewMessage picks the interval, 5000 ms for a fresh warning and 2000 ms once others
            // are queued.
            warningTimer = new System.Windows.Forms.Timer();
            warningTimer.Tick += new EventHandler(OnWarningTimerCallback);
            warningQueue = new WarningQueue(); 

        }
       

        #endregion

        #region Public Properties

        /// <summary>
        /// Setting the name also pushes it to the property view and, unless the editor is
        /// tappet-only, to the toolbar's cam track file name; before the designer has built
        /// propertyView only the field is stored.
        /// </summary>
        public string TrackName
        {
            get
            {
                return _trackName;
            }
            set
            {
                _trackName = value;
                if (propertyView != null)
                {
                    propertyView.TrackName = value;
                    if (this.TrackSelectedFromPLC != TrackType.Tappet)
                    {
                        this.toolBarView.CamTrackFileName = value;
                    }
                }
            }
        }
        /// <summary>
        /// These ranges, units and limits are written by PassMeasureSystemParameters and read by
        /// Initialize to build the measure systems, segment limit and track limits, so they must be
        /// passed first.
        /// </summary>
        private double XMinRange { get; set; }
        private double XMaxRange { get; set; }
        private string XUnit { get; set; }
        private double YMinRange { get; set; }
        private double YMaxRange { get; set; }
        private string YUnit { get; set; }
        private int MaxSegments { get; set; }
        private List<int> MaxTappets { get; set; }
        private int MaxTracks { get; set; }
        /// <summary>
        /// The setter pushes the list to the toolbar before storing it, so the toolbar always shows
        /// the same names.
        /// </summary>
        public List<string> TrackNames { get { return _trackNames; } set { this.toolBarView.TappetTrackFileNames = value; _trackNames = value; } }
        /// <summary>
        /// Also pushed to the toolbar. Initialize uses it to choose table placement, limits and
        /// scale text, so it must be set before Initialize.
        /// </summary>
        public TrackType TrackSelectedFromPLC { get { return trackType; } set { trackType = value; this.toolBarView.TrackType = value; } }
        /// <summary>
        /// DataModel, PointDistribution, AmountOfPoints and ReferenceVelocity are sent to the
        /// presenter by ModifyMeasureSystemParameters at the end of Initialize; ReferenceVelocity
        /// is sent again after every LoadData.
        /// </summary>
        public DataModel DataModel { get; set; }
        public PointDistribution PointDistribution { get; set; }
        public int AmountOfPoints { get; set; }
        public double ReferenceVelocity { get; set; }

        /// <summary>
        /// Raised after an executed command completes: for tappet views with the affected track
        /// ids, otherwise as a curve change with the single id -1.
        /// </summary>
        public event EventHandler<AffectedTrackTypeEventArgs> TrackUpdated;
        /// <summary>
        /// Carries a setting key and value, such as "HorizontalScaling", "ZoomSettings" or
        /// "OuterSplitterDistance"; most raisers skip it while stored settings are loading.
        /// </summary>
        public event EventHandler<MotionSettingChangedEventArgs> MotionSettingChanged;
        /// <summary>
        /// Raised when the graph adapter reports a change of "DerivativeSupported".
        /// </summary>
        public event EventHandler<ProfileVisibilityChangedEventArgs> ProfileVisibilityChanged;
        /// <summary>
        /// Raised by UpdateActualCount after the segment or tappet count is refreshed.
        /// </summary>
        public event EventHandler<TrackFileTypeEventArgs> PropertyUpdated;


        private IOnlineConnector onlineConnector;
        /// <summary>
        /// A non-null value subscribes to state and value changes and immediately pushes the
        /// reference-line info to the graphs. A null value detaches those handlers from the current
        /// connector, while the field keeps its old reference.
        /// </summary>
        public IOnlineConnector OnlineConnector
        {
            get
            {
                return onlineConnector;
            }

            set
            {
                if (value != null)
                {
                    onlineConnector = value;
                    onlineConnector.OnlineStateChanged += new EventHandler<OnlineStateChangedEventArgs>(OnlineStateChanged);
                    onlineConnector.OnlineValueChanged += new EventHandler<OnlineValueChangedEventArgs>(OnlineValueChanged);
                    SetReferenceLineInfo();
             
                }
                else
                {
                    if (onlineConnector != null)
                    {
                        onlineConnector.OnlineStateChanged -= new EventHandler<OnlineStateChangedEventArgs>(OnlineStateChanged);
                        onlineConnector.OnlineValueChanged -= new EventHandler<OnlineValueChangedEventArgs>(OnlineValueChanged);
                    }
                }
            }
        }
       

        /// <summary>
        /// Forwards only the column visibility of the curve table; no other table setting leaves
        /// the control this way.
        /// </summary>
        private void camControl_MotionTableViewSettingChanged(object sender, MotionSettingTableViewChangedEventArgs e)
        {
            if (MotionSettingChanged != null)
            {
                MotionSettingChanged(this, new MotionSettingChangedEventArgs("TableViewColumn", e.ColumnVisibility));
            }
        }

        /// <summary>
        /// Same as the curve-table handler but under the "TappetTableViewColumn" key, so the two
        /// tables' columns are stored apart.
        /// </summary>
        private void camControl_MotionTappetTableViewSettingChanged(object sender, MotionSettingTableViewChangedEventArgs e)
        {
            if (MotionSettingChanged != null)
            {
                MotionSettingChanged(this, new MotionSettingChangedEventArgs("TappetTableViewColumn", e.ColumnVisibility));
            }
        }
     
     #endregion  
        #region Public Methods
        /// <summary>
        /// Convenience overload that also creates the initial curve.
        /// </summary>
        public void Initialize(IViewSession session)
        {
            Initialize(session, true);
        }
        /// <summary>
        /// Builds the whole editor from the session. The order matters: commands exist before
        /// measure systems are created, views are initialized before their events and the adapter
        /// listeners are registered, and the active-view command is fetched before the first
        /// OnViewEnter.
        /// </summary>
        public void Initialize(IViewSession session, bool createInitialGraph)
        {
            try
            {
                // Tappet-only editors show only the tappet table and collapse the second half;
                // otherwise the curve table takes the first half and the tappet table the second.
                if (this.TrackSelectedFromPLC == TrackType.Tappet)
                {
                    this.splitContainerTabularView.Panel1.Controls.Add(tappetTableView);
                    this.splitContainerTabularView.Panel2Collapsed = true;
                }
                else
                {
                    this.splitContainerTabularView.Panel1.Controls.Add(tableView);
                    this.splitContainerTabularView.Panel2.Controls.Add(tappetTableView);
                }

                // From here until the finally block, visibility handlers do not raise
                // MotionSettingChanged.
                isInitializing = true;
                // These alignments live on static ViewBase members, so every view shares them and
                // the last Initialize wins.
                ViewBase.NumberAlignment = Environment_Lanrovel.NumericPrecision ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                ViewBase.TextAlignment = Environment_Lanrovel.TextPrecision ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                ViewBase.CurveViewMapDataSet = _supportedCurveInformation.CurveViewMapDataSet;
                this.viewSession = session;
                this.containerPresenter = this.viewSession.GetPresenter<IContainerPresenter>();
                this.graphAdapter = containerPresenter.GetAdapter<IGraphAdapter>();
                // InitializeCommands registers this control as the command host; ValidateCommands
                // runs again after the adapter handlers are registered further down.
                this.containerPresenter.InitializeCommands(this);
                this.containerPresenter.ValidateCommands();

                INumberSet numberSet = (INumberSet)session.NumberSet;
                MeasureSystem measureSystem = null;
                // When no Y unit was passed, degrees are used, which FormatScaleValue later prints
                // without a space before the unit.
                if (string.IsNullOrEmpty(YUnit))
                {
                    YUnit = "°";
                }
                // Two measure systems are created through the "CreateMeasureSystem" command: X
                // named "Master" with UpDown traversal and not scalable, Y named "Slave" with
                // LeftRight traversal and scalable. Both have float.MinValue and float.MaxValue as
                // limits.
                measureSystem = new MeasureSystem(ScaleType.X, "Master", XUnit, TraverseType.UpDown,
                                numberSet.CreateNumber(XMinRange), numberSet.CreateNumber(XMaxRange),
                                numberSet.CreateNumber(float.MinValue), numberSet.CreateNumber(float.MaxValue),
                                numberSet.CreateNumber(360), false);
                CreateMeasureSystem(measureSystem);
                measureSystem = new MeasureSystem(ScaleType.Y, "Slave", YUnit, TraverseType.LeftRight,
                                numberSet.CreateNumber(YMinRange), numberSet.CreateNumber(YMaxRange),
                                numberSet.CreateNumber(float.MinValue), numberSet.CreateNumber(float.MaxValue),
                                numberSet.CreateNumber(360), true);
                CreateMeasureSystem(measureSystem);
                // Curve editors get a segment limit, tappet editors track and tappet limits, and
                // Both gets the two; any other track type gets neither.
                if (TrackSelectedFromPLC == TrackType.Curve)
                {
                    SetMaxAllowedSegments(MaxSegments);
                }
                else if (TrackSelectedFromPLC == TrackType.Tappet)
                {
                    SetNoOfTracksAndTappets(MaxTracks, TrackNames, MaxTappets);
                }
                else if (TrackSelectedFromPLC == TrackType.Both)
                {
                    SetMaxAllowedSegments(MaxSegments);
                    SetNoOfTracksAndTappets(MaxTracks, TrackNames, MaxTappets);
                }
                // The curve graph is the default target of "Generic" commands until another view
                // is entered.
                this.selectedView = this.parentGraphView;
                // Warnings reach the status strip only when the session is also an
                // IPresenterSession; otherwise OnNewMessage is never subscribed.
                IPresenterSession presenterSession = session as IPresenterSession;
                if (presenterSession != null)
                {
                    presenterSession.GetService<IWarningNotificationService>().NewMessage += new EventHandler<WarningNotificationServiceEventArgs>(OnNewMessage);
                }

                this.toolBarView.Initialize(session);
                this.propertyView.Initialize(session);

                // An empty name is replaced by "TBD", which through the TrackName setter also
                // reaches the toolbar.
                if (string.IsNullOrEmpty(TrackName))
                {
                    TrackName = "TBD";
                }
                this.propertyView.TrackName = TrackName;
             

                // table view initialization
                this.tableView.Initialize(session);

                // handlers to handle the focus of the table view
                this.tableView.OnActivate += new EventHandler(OnViewEnter);

                this.tappetTableView.Initialize(session);

                // handlers to handle the focus of the table view
                this.tappetTableView.OnActivate += new EventHandler(OnViewEnter);
                
                // velocity graph view initialization
                this.derivedGraphView.Initialize(session);
                // handlers to handle the focus of the velocity graph view
                this.derivedGraphView.OnActivate += new EventHandler(OnViewEnter);

                // Register for MousePositionChangeOnView Event, to Display on Status Bar
                this.derivedGraphView.MousePositionChangeOnView += new EventHandler(OnMousePositionChanged);
                // Register for MouseLeaveGraphPanel Event, to Hide the position from Status Bar
                this.derivedGraphView.MouseLeaveGraphPanel += new EventHandler(OnMouseRemovedFromGraph);

                // Each graph view is registered with the adapter for override painting right after
                // its own Initialize.
                graphAdapter.RegisterViewForOverridePaintingLogic(this.derivedGraphView);


                // tappet view initialization
                this.tappetView.OnAspectRatioChanging += new EventHandler<AspectRatioChangeEventArgs>(OnTappetAspectRatioChanging);
                this.tappetView.Initialize(session);
                // handlers to handle the focus of the tappet view
                this.tappetView.OnActivate += new EventHandler(OnViewEnter);

                this.tappetView.MousePositionChangeOnView += new EventHandler(OnMousePositionChanged);
                // Register for MouseLeaveGraphPanel Event, to Hide the position from Status Bar
                this.tappetView.MouseLeaveGraphPanel += new EventHandler(OnMouseRemovedFromGraph);

                // The tappet view gets the same status-bar and override-painting wiring as the
                // derived graph.
                graphAdapter.RegisterViewForOverridePaintingLogic(this.tappetView);

                // The curve graph is initialized last of the graphs; it then receives the same
                // focus, mouse-position and painting wiring.
                this.parentGraphView.Initialize(session);
                // handlers to handle the focus of the curveview
                this.parentGraphView.OnActivate += new EventHandler(OnViewEnter);
                // Register for MousePositionChangeOnView Event, to Display on Status Bar
                this.parentGraphView.MousePositionChangeOnView += new EventHandler(OnMousePositionChanged);
                // Register for MouseLeaveGraphPanel Event, to Hide the position from Status Bar
                this.parentGraphView.MouseLeaveGraphPanel += new EventHandler(OnMouseRemovedFromGraph);

                graphAdapter.RegisterViewForOverridePaintingLogic(this.parentGraphView);

                // Register Events
                this.parentGraphView.RegisterEvents();
                // RegisterEvents on each graph is called only after all three are initialized.
                this.derivedGraphView.RegisterEvents();
                this.tappetView.RegisterEvents();
                this.toolBarView.GraphViewChanged += new EventHandler<GraphViewChangedEventArgs>(OnGraphViewChanged);
                this.toolBarView.TappetViewIndividualTrackVisibility += new EventHandler<GraphViewChangedEventArgs>(OnTappetViewIndividualTrackVisibility);
                this.toolBarView.TableViewChanged += new EventHandler<TableViewChangedEventArgs>(OnTableViewChanged);
                this.toolBarView.TappetViewChanged += new EventHandler<TappetViewChangedEventArgs>(OnTappetViewChanged);
                this.toolBarView.TappetViewAddRemove += new EventHandler<TappetViewAddRemoveEventArgs>(OnTappetViewAddRemove);
                // Register for ShowScaleEvent from ToolBarView
                this.toolBarView.ShowScaleEvent += new EventHandler(OnShowXScaleEvent);
                // Register for TimeBasedScaleEvent from ToolBarView
                this.toolBarView.TimeBasedScaleEvent += new EventHandler<TimeBasedScaleEventArgs>(OnTimeBasedScaleEvent);
                // Register for ShowHidePropertyViewDataEvent from ToolBarView
                this.toolBarView.ShowHidePropertyViewDataEvent += new EventHandler<ShowHidePropertyViewEventArgs>(OnShowHidePropertyViewData);
                //Register for the Reference Line Events
                this.toolBarView.ReferenceLineModeChanged += new EventHandler(OnReferenceLineModeChanged);

                // Register for Split Container move event
                this.splitProperties.SplitterMoved += new SplitterEventHandler(splitContainer_SplitterMoved);
                // Register for Velocity Graph container panel moved event
                this.splitDerivedGraphView.SplitterMoving += new SplitterCancelEventHandler(splitDerivedGraphView_SplitterMoving);


                // handler to handle keyboard actions while in focus
                this.parentGraphView.TransferKeybordAction += new EventHandler<ActionNameEventArgs>(OnTransferKeybordAction);
                // Keyboard actions from every child view go to one handler, which replays them on
                // the toolbar, so shortcuts act the same whichever view has focus.
                this.tappetView.TransferKeybordAction += new EventHandler<ActionNameEventArgs>(OnTransferKeybordAction);
                this.derivedGraphView.TransferKeybordAction += new EventHandler<ActionNameEventArgs>(OnTransferKeybordAction);
                this.tableView.TransferKeybordAction += new EventHandler<ActionNameEventArgs>(OnTransferKeybordAction);
                this.tappetTableView.TransferKeybordAction += new EventHandler<ActionNameEventArgs>(OnTransferKeybordAction);
                this.propertyView.TransferKeybordAction += new EventHandler<ActionNameEventArgs>(OnTransferKeybordAction);
               
                // Adapter listeners are registered after the views exist, then commands are
                // revalidated so the toolbar reflects the new state.
                RegisterAdapter();
               
                this.containerPresenter.ValidateCommands();

                // Only the single-argument overload and explicit callers ask for the initial
                // curve.
                if (createInitialGraph)
                {
                    this.parentGraphView.AddInitialCurve();
                }
                // Must precede the OnViewEnter call below, which executes this command.
                this.setActiveViewCommand = this.containerPresenter.GetCommand("SetActiveView", this.ViewName);
                // Zoom changes of every graph are reported through OnZoomSettingsChanged as the
                // "ZoomSettings" setting.
                this.parentGraphView.ZoomActualRangeSettingsChanged += new EventHandler<ActualRangeChangedEventArgs>(OnZoomSettingsChanged);
                this.derivedGraphView.ZoomActualRangeSettingsChanged += new EventHandler<ActualRangeChangedEventArgs>(OnZoomSettingsChanged);
                this.tappetView.ZoomActualRangeSettingsChanged += new EventHandler<ActualRangeChangedEventArgs>(OnZoomSettingsChanged);
                this.OnViewEnter(parentGraphView, EventArgs.Empty);

                // graphicsStatusBar is still null here, so only the label margin is recomputed.
                SetStatusBarLabelPosition();
                // Only the tappet graph shows X-scale text at first; ShowXScaleText later moves it
                // when graphs are hidden or shown.
                this.parentGraphView.ShowXScaleText = false;
                this.tappetView.ShowXScaleText = true;

                if (this.TrackSelectedFromPLC == TrackType.Both)
                {
                    this.derivedGraphView.ShowXScaleText = false;
                }
                else
                {
                    this.derivedGraphView.ShowXScaleText = false;
                }
                // From now on SetStatusBarLabelPosition measures label text with this Graphics
                // object.
                graphicsStatusBar = statusStripView.CreateGraphics();

                // Store the maximum height of the parentGraphView
                maxControlHeight = tappetView.TappetControlHeight;


                // The resize handler sizes the tappet panel from this count.
                trackCount = graphAdapter.AllTrackAdapters.Count;

                // Second-panel height of the outer splitter after the designer layout, e.g. Height
                // 600, Panel1.Height 400 and SplitterWidth 4 give 196.
                userSetPanel2Height = splitParentGraphView.Height - splitParentGraphView.Panel1.Height - splitParentGraphView.SplitterWidth;

                // Sends the stored names, ranges, units and data model to the presenter with undo
                // suppressed, so the editor starts without an undoable settings step.
                ModifyMeasureSystemParameters(TrackName, TrackNames, XMinRange, XMaxRange, XUnit, YMinRange,
                    YMaxRange, YUnit, DataModel, PointDistribution, AmountOfPoints, ReferenceVelocity);
                // Hides the curve graphs for tappet-only editors and lets the toolbar hide menu
                // items that do not fit the track type.
                LoadRequestedViews(TrackSelectedFromPLC);


            }
            finally
            {
                // Runs even when a step above throws, so later visibility changes are reported
                // again.
                isInitializing = false;
            }

        }

        /// <summary>
        /// Copies every field of the measure system into a parameter dictionary keyed by
        /// ParameterName and runs the "CreateMeasureSystem" command addressed to this view.
        /// </summary>
        private void CreateMeasureSystem(MeasureSystem measureSystem)
        {
            ICommand executor = this.containerPresenter.GetCommand("CreateMeasureSystem", this.ViewName);
            Dictionary<ParameterName, object> parameters =
                new Dictionary<ParameterName, object>();
            parameters.Add(ParameterName.ScaleType, measureSystem.ScaleType);
            parameters.Add(ParameterName.MeasureSystemType, measureSystem.MeasureSystemType);
            parameters.Add(ParameterName.ScaleUnit, measureSystem.ScaleUnit);
            parameters.Add(ParameterName.TraverseType, measureSystem.TraverseType);
            parameters.Add(ParameterName.RangeMin, measureSystem.RangeMin);
            parameters.Add(ParameterName.RangeMax, measureSystem.RangeMax);
            parameters.Add(ParameterName.MinRangeLimit, measureSystem.MinRangeLimit);
            parameters.Add(ParameterName.MaxRangeLimit, measureSystem.MaxRangeLimit);
            parameters.Add(ParameterName.ReferenceVelocity, measureSystem.ReferenceVelocity);
            parameters.Add(ParameterName.IsScalable, measureSystem.IsScalable);
            executor.Execute(this, parameters, false);
        }
        /// <summary>
        /// IsSegmentBased is derived from the current DataModel, so DataModel must be set before
        /// Initialize calls this.
        /// </summary>
        private void SetMaxAllowedSegments(int maxAllowedSegments)
        {
            ICommand executor = this.containerPresenter.GetCommand("SetMaxAllowedSegments", this.ViewName);
            Dictionary<ParameterName, object> parameters =
                new Dictionary<ParameterName, object>() { { ParameterName.MaxAllowedSegments, maxAllowedSegments },
                    { ParameterName.IsSegmentBased, DataModel == DataModel.Segment} };
            executor.Execute(this, parameters, false);
        }
        /// <summary>
        /// Returns without effect before Initialize, because containerPresenter is still null then.
        /// </summary>
        public void SetNoOfTracksAndTappets(int maxAllowedTracks, List<string> trackNames, List<int> maxTappets)
        {
            if (this.containerPresenter != null)
            {
                ICommand executor = this.containerPresenter.GetCommand("SetNoOfTracksAndTappets", this.ViewName);
                Dictionary<ParameterName, object> parameters =
                    new Dictionary<ParameterName, object>();
                parameters.Add(ParameterName.MaxAllowedTracks, maxAllowedTracks);
                parameters.Add(ParameterName.TrackNames, trackNames);
                parameters.Add(ParameterName.MaxAllowedTappets, maxTappets);
                executor.Execute(this, parameters, false);
            }
        }
      
        /// <summary>
        /// Subscribed only for splitProperties. AutoScroll is turned on for both panels on every
        /// move.
        /// </summary>
        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            SplitContainer splitContainer = sender as SplitContainer;
            splitContainer.Panel1.AutoScroll = true;
            splitContainer.Panel2.AutoScroll = true;

            // Display all the items in the Status Bar
            if (this.ControlLoaded) // stop while loading the control
            {
                // When the graph side would drop below its minimum or the property side below 320
                // pixels, and the control is wide enough, the splitter is forced to leave exactly
                // 320 pixels: Width 1000 and a distance of 900 give Panel2MinSize 320 and distance
                // 680.
                if (splitContainer.Name == "splitProperties")
                {
                    if ((splitContainer.SplitterDistance < splitContainer.Panel1MinSize) ||
                        (splitContainer.SplitterDistance > (splitContainer.Width - PropertyPanelWidth))) // to avoid distortions
                    {
                        if ((splitContainer.Width - splitContainer.Panel1MinSize) > PropertyPanelWidth)
                        {
                            splitContainer.Panel2MinSize = PropertyPanelWidth;
                            int tempSplitterDistance = splitContainer.Width - splitContainer.Panel2MinSize;
                            if(tempSplitterDistance >= 0)
                            {
                                splitContainer.SplitterDistance = tempSplitterDistance;
                            }                           
                        }
                    }
                }
            }
            // After any move the status labels are realigned to the new graph width and both curve
            // graphs are redrawn in full.
            SetStatusBarLabelPosition();
            derivedGraphView.InvalidateGraphControl(true);
            parentGraphView.InvalidateGraphControl(true);
        }
        /// <summary>
        /// To show either only graph or table or both
        /// </summary>
        public void LoadRequestedViews(TrackType trackType)
        {
            //hide curve graphs
            if (trackType == TrackType.Tappet)
                this.splitParentGraphView.Panel1Collapsed =  true;

            // With TrackType.Tappet the first panel, holding the curve and derived graphs, is
            // collapsed above; the toolbar hides its own items for every track type.
            this.toolBarView.HideToolStripMenuItem(trackType);
        }

        /// <summary>
        /// Set by the host once the control is shown; splitter corrections, tappet panel sizing and
        /// the resize handler do nothing while it is false.
        /// </summary>
        public bool ControlLoaded { get; set; }

        /// <summary>
        /// Applies the stored motion settings: the horizontal scaling, the shown graph views and
        /// tappet tracks, and the splitter percentages (laid out on the next resize). Nothing is
        /// reported back while they load.
        /// </summary>
        public void LoadMotionSettings(bool timeBasedHorizontalScaling, Contracts.View.VerticalScaling verticalVerticalScaling,
            bool motionProfileTrackVisibility, bool derivationTrackVisibility, bool tappetTrackVisibility,
            int[] visibleTappetTrackIds, int innerSplitterDistance, int outerSplitterDistance, int tableViewColumnVisibility, int tappetTableViewColumnVisibility)
        {
            // Set before the first call so OnTimeBasedScaleEvent does not report
            // "HorizontalScaling"; ShowGraphView is called directly and raises nothing either.
            this.isMotionSettingLoading = true;
            try
            {
                OnTimeBasedScaleEvent(this, new TimeBasedScaleEventArgs(timeBasedHorizontalScaling));
                ShowGraphView(new GraphViewChangedEventArgs(ViewType.Parent, motionProfileTrackVisibility));
                ShowGraphView(new GraphViewChangedEventArgs(ViewType.Derived, derivationTrackVisibility));
                ShowGraphView(new GraphViewChangedEventArgs(ViewType.Tappet, tappetTrackVisibility));
                this.TappetTrackVisibility = tappetTrackVisibility;
                // When ids are given, each track becomes visible exactly when its Id is in the
                // array; a null array or a missing adapter leaves track visibility as it is.
                if (visibleTappetTrackIds != null && this.graphAdapter != null)
                {
                    foreach (var trackAdapter in this.graphAdapter.AllTrackAdapters)
                    {
                        this.toolBarView.ShowHideTracks(trackAdapter.Id, visibleTappetTrackIds.Contains(trackAdapter.Id));
                    }
                }
                // Only stored here; the percentages are turned into pixels on the next resize of
                // splitParentGraphView, once its height is known.
                this.innerSplitterDist = innerSplitterDistance;
                this.outerSplitterDist = outerSplitterDistance;
                this.loadMotionSettings = true;
            }
            finally
            {
                this.isMotionSettingLoading = false;
            }
        }

        /// <summary>
        /// Sends velocity, acceleration and jerk visibility to the "UpdateProfile" command of the
        /// derived graph; if that command is not found nothing happens.
        /// </summary>
        public void UpdateProfileVisibility(bool velocity, bool acceleration, bool jerk)
        {
            Command executor = this.containerPresenter.GetIndirectCommand("UpdateProfile", "DerivedGraphView");
            if (executor != null)
            {
                Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
                parameters.Add(ParameterName.VelocityVisible, velocity);
                parameters.Add(ParameterName.AccelerationVisible, acceleration);
                parameters.Add(ParameterName.JerkVisible, jerk);
                this.containerPresenter.ExecuteIndirectCommand(executor, parameters, false);
            }
            return;
        }
        /// <summary>
        /// Only stores values for Initialize, except that the TrackName and TrackNames setters
        /// update the property view and toolbar immediately.
        /// </summary>
        public void PassMeasureSystemParameters(string trackName, double xMinRange, double xMaxRange, string xUnit,
            double yMinRange, double yMaxRange, string yUnit, int maxSegments, List<int> maxTappets, int maxTracks, List<string> trackNames)
        {
            this.TrackName = trackName;
            this.XMinRange = xMinRange;
            this.XMaxRange = xMaxRange;
            this.XUnit = xUnit;
            this.YMinRange = yMinRange;
            this.YMaxRange = yMaxRange;
            this.YUnit = yUnit;
            this.MaxSegments = maxSegments;
            this.MaxTappets = maxTappets;
            this.MaxTracks = maxTracks;
            this.TrackNames = trackNames;

        }
 
        /// <summary>
        /// Drives the warning label. An error latches and stays shown; warnings are shown at once
        /// when nothing is queued, else queued; a clear request empties the label if it shows that
        /// message id, else drops the id from the queue.
        /// </summary>
        private void OnNewMessage(object sender, WarningNotificationServiceEventArgs e)
        {
            if (this.isErrorMessageEncountered)
            {
                return;
            }
            // An error stops the rotation and shows a red label with the bomb icon; after this,
            // isErrorMessageEncountered makes every later message return at the top.
            if (e.IsError)
            {
                this.isErrorMessageEncountered = true;
                this.warningTimer.Stop();
                this.lblWarningLabel.Image = Resources.BombIcon;
                this.lblWarningLabel.ForeColor = Color.Red;
                this.lblWarningLabel.Text = e.WarningMessage;
                this.lblWarningLabel.Tag = e.MessageId;
                this.SetStatusBarLabelPosition();
                return;
            }
            else
            {
                if (!e.RequestClear)
                {
                    // With an empty queue the new warning replaces the label at once and the timer
                    // restarts with 5 seconds, so the label clears 5 seconds after the last
                    // warning.
                    if (warningQueue.Count == 0)
                    {
                        if (warningTimer.Enabled)
                        {
                            warningTimer.Stop();
                        }

                        lblWarningLabel.Text = e.WarningMessage;
                        lblWarningLabel.Tag = e.MessageId;
                        lblWarningLabel.Image = Resources.Warning;
                        this.SetStatusBarLabelPosition();
                        warningTimer.Interval = 5000;
                        warningTimer.Start();
                    }
                    else
                    {
                        // With warnings already queued the new one waits, and the interval drops
                        // to 2 seconds so the queue drains faster.
                        warningQueue.Enqueue(e.MessageId, e.WarningMessage);
                        warningTimer.Interval = 2000;
                    }
                    return;
                }

                // The label Tag holds the shown message id, so a clear request for that id empties
                // the label while the timer keeps running; the next tick shows the next queued
                // warning or stops.
                if (lblWarningLabel.Tag != null && lblWarningLabel.Tag.ToString() == e.MessageId)
                {
                    lblWarningLabel.Text = string.Empty;
                    lblWarningLabel.Image = null;
                    this.SetStatusBarLabelPosition();
                    return;
                }

                warningQueue.Remove(e.MessageId);
            }
        }

        /// <summary>
        /// method to show/hide graph views
        /// </summary>
        /// <param name="sender"> This is not used </param>
        /// <param name="e">containing the view type which is supposed to be shown/hidden</param>
        private void OnGraphViewChanged(object sender, GraphViewChangedEventArgs e)
        {
            // While stored settings load, toolbar graph toggles are ignored entirely, not just
            // kept quiet.
            if (!this.isMotionSettingLoading)
            {
                ShowGraphView(e);
                if (MotionSettingChanged != null && !this.isInitializing)
                {
                    // Each graph has its own setting key; for ViewType.TappetTrack the value is
                    // the array of ids of all tracks whose IsVisible is true.
                    switch (e.ViewType)
                    {
                        case ViewType.Parent:
                            MotionSettingChanged(this, new MotionSettingChangedEventArgs("MotionProfileTrackVisibility", e.Selected));
                            break;
                        case ViewType.Derived:
                            MotionSettingChanged(this, new MotionSettingChangedEventArgs("DerivationTrackVisibility", e.Selected));
                            break;
                        case ViewType.Tappet:
                            MotionSettingChanged(this, new MotionSettingChangedEventArgs("TappetTrackVisibility", e.Selected));
                            break;
                        case ViewType.TappetTrack:
                            MotionSettingChanged(this, new MotionSettingChangedEventArgs("VisibleTappetTracks", (from ta in graphAdapter.AllTrackAdapters where ta.IsVisible select ta.Id).ToArray()));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// method to show/hide individual track graph views
        /// </summary>
        /// <param name="sender"> This is not used </param>
        /// <param name="e">containing the view type which is supposed to be shown/hidden</param>
        private void OnTappetViewIndividualTrackVisibility(object sender, GraphViewChangedEventArgs e)
        {
            // Unlike OnGraphViewChanged this does not show or hide any graph; it only records and
            // reports the choice, and does neither while settings load or Initialize runs.
            if (!this.isMotionSettingLoading && !this.isInitializing)
            {
                if (MotionSettingChanged != null)
                {
                    switch (e.ViewType)
                    {
                        case ViewType.Tappet:
                            // TappetTrackVisibility is updated here only when MotionSettingChanged
                            // has a subscriber.
                            this.TappetTrackVisibility = e.Selected;
                            MotionSettingChanged(this, new MotionSettingChangedEventArgs("TappetTrackVisibility", e.Selected));
                            break;
                        case ViewType.TappetTrack:
                            MotionSettingChanged(this, new MotionSettingChangedEventArgs("VisibleTappetTracks", (from ta in graphAdapter.AllTrackAdapters where ta.IsVisible select ta.Id).ToArray()));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// method to show/hide table views
        /// </summary>
        /// <param name="sender"> This is not used </param>
        /// <param name="e">containing the view type which is supposed to be shown/hidden</param>
        private void OnTableViewChanged(object sender, TableViewChangedEventArgs e)
        {
            // The toolbar's table toggle goes straight to ShowTableView.
            ShowTableView(e);
        }

        /// <summary>
        /// To Show/hide Curve Table view
        /// </summary>

        private void ShowTableView(TableViewChangedEventArgs e)
        {
            // The graphs are hidden and their events unregistered so they stop reacting while the
            // tabular panel is in front.
            this.panelGraphicalView.SendToBack();
            this.panelTabularView.BringToFront();
            this.parentGraphView.UnregisterEvents();
            this.parentGraphView.HideView();
            this.tappetView.UnregisterEvents();
            this.tappetView.HideView();
            this.derivedGraphView.UnregisterEvents();
            this.derivedGraphView.HideView();
            // The curve table appears only when requested and the editor has a curve track; it
            // then becomes the active view.
            if (e.ShowCurveTable && (this.TrackSelectedFromPLC == TrackType.Curve || this.TrackSelectedFromPLC == TrackType.Both))
            {
                if (isFirstTime)
                {
                    isFirstTime = false;
                }
                this.tableView.RegisterEvents();
                this.tableView.ShowView();
                OnViewEnter(this.tableView, EventArgs.Empty);
            }
            else
            {
                this.tableView.UnregisterEvents();
                this.tableView.HideView();
            }
            // The tappet table follows the same rule for tappet tracks; when both tables show, it
            // is entered last and ends up active.
            if (e.ShowTappetTable && (this.TrackSelectedFromPLC == TrackType.Tappet || this.TrackSelectedFromPLC == TrackType.Both))
            {
                this.tappetTableView.RegisterEvents();
                this.tappetTableView.ShowView();
                OnViewEnter(this.tappetTableView, EventArgs.Empty);
            }
            else
            {
                tappetTableView.UnregisterEvents();
                this.tappetTableView.HideView();
            }
        }


        /// <summary>
        /// Switches to the graphical panel and shows or hides one graph, or all three when events
        /// is null, then decides whether the property panel should hide its data.
        /// </summary>
        private void ShowGraphView(GraphViewChangedEventArgs events)
        {
            this.tableView.UnregisterEvents();
            this.tappetTableView.UnregisterEvents();
            this.tableView.HideView();
            this.tappetTableView.HideView();
            this.panelTabularView.SendToBack();
            this.panelGraphicalView.BringToFront();
            bool hidePropertyView = false;
            if (events != null)
            {
                if (events.ViewType == ViewType.Parent)
                {
                    // Showing the curve graph uncollapses its half; the derived half is collapsed
                    // when the derived graph is not visible, so the curve graph takes the full
                    // height.
                    if (events.Selected)
                    {
                        this.parentGraphView.RegisterEvents();
                        this.parentGraphView.Parent.Visible = true;
                        this.parentGraphView.ShowView();
                        this.splitDerivedGraphView.Panel1Collapsed = false;
                        if (!derivedGraphView.Visible)
                        {
                            this.splitDerivedGraphView.Panel2Collapsed = true;
                        }
                        OnViewEnter(this.parentGraphView, EventArgs.Empty);
                    }
                    else
                    {
                        this.parentGraphView.UnregisterEvents();
                        this.parentGraphView.HideView();
                        this.splitDerivedGraphView.Panel1Collapsed = true;
                    }
                }
                else if (events.ViewType == ViewType.Derived)
                {
                    // The derived graph mirrors the curve graph: its half opens, and the curve
                    // half collapses when the curve graph is hidden.
                    if (events.Selected)
                    {
                        this.derivedGraphView.RegisterEvents();
                        this.derivedGraphView.Parent.Visible = true;
                        this.derivedGraphView.ShowView();
                        this.splitDerivedGraphView.Panel2Collapsed = false;
                        
                        if (!parentGraphView.Visible)
                        {
                            this.splitDerivedGraphView.Panel1Collapsed = true;
                        }
                        OnViewEnter(this.derivedGraphView, EventArgs.Empty);
                    }
                    else
                    {
                        this.derivedGraphView.UnregisterEvents();
                        this.derivedGraphView.HideView();
                        this.splitDerivedGraphView.Panel2Collapsed = true;
                    }
                }
                else if (events.ViewType == ViewType.Tappet )
                {
                    if (events.Selected)
                    {
                        this.tappetView.RegisterEvents();
                        this.tappetView.Parent.Visible = true;
                        this.tappetView.ShowView();

                        // checkedTracks holds the current outer splitter distance, which is
                        // restored for TrackType.Both after uncollapsing the tappet panel so the
                        // curve area keeps its size.
                        int checkedTracks = splitParentGraphView.SplitterDistance;

                        splitParentGraphView.Panel2Collapsed = false;

                        if (this.TrackSelectedFromPLC == TrackType.Both)
                        {
                            splitParentGraphView.SplitterDistance = checkedTracks;
                        }
                        OnViewEnter(this.tappetView, EventArgs.Empty);
                    }
                    else
                    {
                        this.tappetView.UnregisterEvents();
                        this.tappetView.HideView();

                        splitParentGraphView.Panel2Collapsed = true;

                    }
                }
            }
            else
            {
                // With no event data all three graphs are registered and shown, and the curve
                // graph becomes active.
                this.parentGraphView.RegisterEvents();
                this.derivedGraphView.RegisterEvents();
                this.tappetView.RegisterEvents();
                this.parentGraphView.ShowView();
                this.derivedGraphView.ShowView();
                this.tappetView.ShowView();
                OnViewEnter(this.parentGraphView, EventArgs.Empty);
            }
            
            // Reads the active view after the OnViewEnter calls above may have changed it.
            string currentView = graphAdapter.ActiveView.ViewName;

            bool isTappetTrackSelected = false;

            // With a curve view active, the property data is hidden when neither curve graph is
            // visible, or when no curve object is selected and the tappet graph is hidden.
            if ((currentView.Equals("ParentGraphView") || currentView.Equals("DerivedGraphView")))
            {
                if (!parentGraphView.Visible && !derivedGraphView.Visible)
                {
                    hidePropertyView = true;
                }
                else if (graphAdapter.GetSelectedGraphicalObjectAdapterCount<IGraphicalObjectAdapter>() < 1 && !tappetView.Visible)
                {
                    hidePropertyView = true;
                }
            }
            else
            {
                // With another view active, the data is hidden when the tappet graph is hidden, or
                // when only the tappet graph is visible and no tappet and no track is selected.
                if (!tappetView.Visible)
                {
                    hidePropertyView = true;
                }
                else if (!parentGraphView.Visible && !derivedGraphView.Visible)
                {
                    foreach (ITrackAdapter track in graphAdapter.AllTrackAdapters)
                    {
                        if(graphAdapter.GetSelectedTappetAdapterByTrackId(track.Id).Count>0)
                        {
                            isTappetTrackSelected = true;
                            break;
                        }
                    }
                    if (!isTappetTrackSelected)
                    {
                        if (!(from ga in graphAdapter.AllTrackAdapters where ga.IsSelected == true select ga).Any())
                        {
                            hidePropertyView = true;
                        }
                    }
                }
            }



            ShowHidePropertyViewData(hidePropertyView);

        }
        /// <summary>
        /// To Show/Hide Property Data based on Motion setting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="showHideEventArgs">carrying whether the property data is visible</param>
        public void OnShowHidePropertyViewData(object sender, ShowHidePropertyViewEventArgs showHideEventArgs)
        {
            // Only acts when the tappet view, table view or curve graph is active; with the
            // derived graph active the toolbar request is ignored. Visible is inverted because the
            // helper takes a hide flag.
            string currentView = graphAdapter.ActiveView.ViewName;
            if (currentView.Equals("TappetView") || currentView.Equals("TableView") || currentView.Equals("ParentGraphView"))
            {
                ShowHidePropertyViewData(!showHideEventArgs.Visible);
            }
        }
        /// <summary>
        /// To Show/Hide Property Data based on Motion setting
        /// </summary>
        private void ShowHidePropertyViewData(bool hidePropertyData)
        {
            // Passes a hide flag, not a show flag, to the property view.
            this.propertyView.ShowHidePropertyViewData(hidePropertyData);
        }

        /// <summary>
        /// Puts the X-scale text on the lowest visible graph: none of the curve graphs when the
        /// tappet graph is visible, the derived graph when it is, else the curve graph. The tappet
        /// graph's own flag is left as Initialize set it.
        /// </summary>
        private void ShowXScaleText()
        {
            if (this.tappetView.Visible)
            {
                this.parentGraphView.ShowXScaleText = false;
                this.derivedGraphView.ShowXScaleText = false;
            }
                 
            else if (this.derivedGraphView.Visible)
            {
                this.derivedGraphView.ShowXScaleText = true;
                this.parentGraphView.ShowXScaleText = false;
            }
               
            else
            {
                this.parentGraphView.ShowXScaleText = true;
                this.derivedGraphView.ShowXScaleText = false;
            }
        }


        /// <summary>
        /// To show/hide XScale Text
        /// </summary>
        /// <param name="sender"> This is not used </param>
        /// <param name="args"> This is not used </param>
        public void OnShowXScaleEvent(object sender, EventArgs args)
        {
            ShowXScaleText();
        }

        /// <summary>
        /// To Switch between Time Based and Distance Based
        /// </summary>
        /// <param name="sender"> This is not used </param>
        /// <param name="args">carrying value as whether it is time based or not</param>
        public void OnTimeBasedScaleEvent(object sender, TimeBasedScaleEventArgs args)
        {
            // Time-based or distance-based mode is pushed to all three graphs and the toolbar so
            // they stay in step.
            this.parentGraphView.TimeBased = args.TimeBased;
            this.derivedGraphView.SetTimeBased(args.TimeBased);
            this.tappetView.SetTimeBased(args.TimeBased);
            this.toolBarView.TimeBased = args.TimeBased;

            // Reported as "HorizontalScaling" unless stored settings are loading, which is how
            // LoadMotionSettings reuses this handler silently.
            if (MotionSettingChanged != null)
            {
                if (!this.isMotionSettingLoading)
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("HorizontalScaling", args.TimeBased));
            }
            // Tappet lengths in the property view and the tappet table are refreshed after every
            // switch.
            this.propertyView.SetTappetLength();
            this.tappetTableView.SetTappetLength();
        }
        /// <summary>
        /// This method assumes the Registration to the Command and the View.  
        /// </summary>
        /// <param name="commandName">Name of the Command</param>
        /// <param name="viewName">Name of the View</param>
        /// <param name="action">To be Executed when the Command.....</param>
        public void AddCommandStateHandler(string commandName, string viewName, Action<bool> action)
        {
        }
        /// <summary>
        /// Removes the Action for the Command.... 
        /// </summary>
        /// <param name="commandName">Name of the Command</param>
        /// <param name="viewName">Name of the View</param>
        public void RemoveCommandStateHandler(string commandName, string viewName)
        {
        }
        /// <summary>
        /// Executes the Commands based on the Command name and the View Name being Passed. 
        /// </summary>
        /// <param name="commandName">Name of the Command</param>
        /// <param name="viewName">Name of the View</param>
        /// <param name="parameters"></param>
        public void ExecuteCommand(string commandName, string viewName, object[] parameters)
        {
            // The parameters are always empty; "Generic" sends the command to the last entered
            // view, any other name to that view.
            Dictionary<ParameterName, object> inputParameters = new Dictionary<ParameterName, object>();
            if (viewName == "Generic")
            {
                this.containerPresenter.ExecuteIndirectCommand(commandName, selectedView.ViewName, inputParameters, true);
            }
            else
            {
                this.containerPresenter.ExecuteIndirectCommand(commandName, viewName, inputParameters, true);
            }
        }

        private void OnViewEnter(object sender, EventArgs e)
        {
            // Every child view is an IView; it is stored for "Generic" commands and handed to the
            // SetActiveView command.
            IView view = sender as IView;
            this.selectedView = view;
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
            parameters.Add(ParameterName.ActiveView, view);
            this.setActiveViewCommand.Execute(this, parameters, false);
        }

        /// <summary>
        /// Reports the ids of all tracks whose IsVisible is true as "VisibleTappetTracks", except
        /// while stored settings load.
        /// </summary>
        private void OnTrackVisibilityChanged(object sender, TrackVisibilityChangedEventArgs e)
        {
            if (this.MotionSettingChanged != null)
            {
                if (!this.isMotionSettingLoading)
                {
                    int[] visibleTappetTracks = (from ta in graphAdapter.AllTrackAdapters where ta.IsVisible select ta.Id).ToArray();
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("VisibleTappetTracks", visibleTappetTracks));
                }
            }
        }

        /// <summary>
        /// Resizes the graph splitters so the derived splitter's second panel gets the requested
        /// height. The splitter is unlocked for the change and locked again in finally, so users
        /// cannot drag it afterwards.
        /// </summary>
        private void OnTappetAspectRatioChanging(object sender, AspectRatioChangeEventArgs e)
        {
            try
            {
                this.splitDerivedGraphView.IsSplitterFixed = false;

                // Calculate the height of the obtained int
                int checkedHeight = e.Height; // This is the new height of the Parent

                // Calculate the least height or minimum size of the splitter's Panel1
                int minHeightOfSplitterDerivedGraph = splitDerivedGraphView.Panel1MinSize + checkedHeight + splitDerivedGraphView.SplitterWidth;
                
                // Calculate the least height of the splitter's Panel1
                int minHeightOfSplitterParentGraph = splitParentGraphView.Panel1MinSize + minHeightOfSplitterDerivedGraph + splitParentGraphView.SplitterWidth;

                // Validate this with the parent Splitter (To ensure not too less size of Velocity Panel and not too big size for checked Tappet Panel )
                if (splitParentGraphView.Height > minHeightOfSplitterParentGraph)
                {
                    int tempSplitterDistance = 0;

                    // When the inner container is shorter than it needs, the outer splitter is
                    // moved first to make room, e.g. outer Height 600 gives distance 342.
                    if (splitDerivedGraphView.Height < minHeightOfSplitterDerivedGraph)
                    {
                        tempSplitterDistance = splitParentGraphView.Height - minHeightOfSplitterParentGraph;
                        if (tempSplitterDistance >= 0)
                        {
                            splitParentGraphView.SplitterDistance = tempSplitterDistance;
                        }
                    }

                    // Set the Height with the resultant height (as per Checked Item in the Tappet List)
                    tempSplitterDistance = splitDerivedGraphView.Height - checkedHeight;
                    // The inner splitter then leaves e.Height below it: an inner height of 500 and
                    // e.Height 200 give distance 300; negative distances are skipped.
                    if (tempSplitterDistance >= 0)
                    {
                        splitDerivedGraphView.SplitterDistance = tempSplitterDistance;
                    }                
                }
            }
            finally
            {
                this.splitDerivedGraphView.IsSplitterFixed = true;
            }
        }
       
        #endregion

        #region IView Members
        /// <summary>
        /// This method retrieves the Reference to the SessionContainer
        /// Important: This method should not create any SessionContainer, instead it should retrieve it from the ViewManager
        /// </summary>
        public IViewSession Session
        {
            // Returns the session given to Initialize; null before.
            get
            {
                return viewSession;
            }
        }

        /// <summary>
        /// Retrieves the View Name
        /// </summary>
        public string ViewName
        {
            get
            {
                // Fixed name used to look up every command addressed to this control.
                return "CamEditor";
            }
        }

        /// <summary>
        /// Checks whether a Refreshing is in Progress or not
        /// </summary>
        public bool Refreshing
        {
            get
            {
                return this.refreshing;
            }
            set
            {
                this.refreshing = value;
            }
        }

        /// <summary>
        /// Takes the Back up and returns the Back up of the Graphs
        /// </summary>
        public ReadOnlyCollection<byte[]> GraphBitmaps
        {
            // Builds PNG-style byte images of the graphs in a fixed order: curve graph unless
            // tappet-only, tappet graph for Tappet or Both, then three derived profiles unless
            // tappet-only. So Curve yields 4 images, Tappet 1 and Both 5.
            get
            {
                List<byte[]> graphBitmapList = new List<byte[]>();

                // Graphs are marked visible for capture only when the toolbar has the graphical
                // view selected.
                parentGraphView.ControlVisible = toolBarView.GraphicalViewSelected;
                tappetView.ControlVisible = toolBarView.GraphicalViewSelected;
                derivedGraphView.ControlVisible = toolBarView.GraphicalViewSelected;

                // The widest Y scale of all five graphs is passed to every image, so all images
                // share one scale width.
                int maxYScaleWidth = new int[] {  this.parentGraphView.GetYScaleWidth(0, "F00"), 
                                                  this.tappetView.GetYScaleWidth(0, "F00"), 
                                                  this.derivedGraphView.GetYScaleWidth(0, "F00"),
                                                  this.derivedGraphView.GetYScaleWidth(1, "F00"),
                                                  this.derivedGraphView.GetYScaleWidth(2, "F00")}.Max();
                
                // Units stay empty when there are no graphical objects; otherwise they come from
                // the first curve adapter, using profile indices 0 to 3.
                int trackAdaptersCount = graphAdapter.GetGraphicalObjectAdapterCount<IGraphicalObjectAdapter>();
                string velocityYUnit = string.Empty;
                string accelerationYUnit = string.Empty;
                string jerkYUnit = string.Empty;
                string slaveYUnit = string.Empty;
                if (trackAdaptersCount > 0)
                {
                    ICurveAdapter trackAdapter = graphAdapter.GetGraphicalObjectAdapters<ICurveAdapter>().FirstOrDefault();
                    if (trackAdapter != null)
                    {
                        velocityYUnit = trackAdapter.GetVerticalScaleUnit(Velocity);
                        accelerationYUnit = trackAdapter.GetVerticalScaleUnit(Acceleration);
                        jerkYUnit = trackAdapter.GetVerticalScaleUnit(Jerk);
                        slaveYUnit = trackAdapter.GetVerticalScaleUnit(3);
                    }
                }

                if (TrackSelectedFromPLC != TrackType.Tappet)
                {
                    graphBitmapList.Add(parentGraphView.GetGraphBitmap(0, new[] { (byte)0 }, 0.5f, maxYScaleWidth, velocityYUnit));
                }
                if (TrackSelectedFromPLC == TrackType.Both || TrackSelectedFromPLC == TrackType.Tappet)
                {
                    graphBitmapList.Add(tappetView.GetGraphBitmap(0, new[] { (byte)0 }, 0.1f, maxYScaleWidth, string.Empty));
                }
                if (TrackSelectedFromPLC != TrackType.Tappet)
                {
                    graphBitmapList.Add(derivedGraphView.GetGraphBitmap(0, new[] { (byte)1 }, 0.225f, maxYScaleWidth, accelerationYUnit));
                    graphBitmapList.Add(derivedGraphView.GetGraphBitmap(1, new[] { (byte)2 }, 0.225f, maxYScaleWidth, jerkYUnit));
                    graphBitmapList.Add(derivedGraphView.GetGraphBitmap(2, new[] { (byte)3 }, 0.25f, maxYScaleWidth, slaveYUnit));
                }
                return new ReadOnlyCollection<byte[]>(graphBitmapList);
            }
        }

        public void RegisterEvents()
        {
        }

        public void UnregisterEvents()
        {
        }

        public void ShowView()
        {
            // Showing the editor revalidates the toolbar commands.
            this.ForceValidate();
        }

        public void HideView()
        {
        }

        #endregion

        #region Public Methods

        public void ForceValidate()
        {
            // Runs the "ForceValidate" command of the toolbar view with no parameters, which
            // OnlineStateChanged uses after a permission change.
            this.containerPresenter.ExecuteIndirectCommand("ForceValidate", "ToolBarView", null, false);
        }

        public void OnTransferKeybordAction(object sender, ActionNameEventArgs e)
        {
            // The action name is replayed on the toolbar, which owns the action mapping.
            this.toolBarView.PerformAction(e.ActionName);
        }

        public void OnZoomSettingsChanged(object sender, ActualRangeChangedEventArgs e)
        {
            // The dictionary has one key, "X" or "Y", whose list holds min then max; it is
            // reported even while settings load.
            Dictionary<string, List<float>> actualRange = new Dictionary<string, List<float>>();
            if (e.ScaleType == ScaleType.X)
            {
                actualRange.Add("X", new List<float>());
                actualRange["X"].Add(e.ActualMin);
                actualRange["X"].Add(e.ActualMax);
            }
            else
            {
                actualRange.Add("Y", new List<float>());
                actualRange["Y"].Add(e.ActualMin);
                actualRange["Y"].Add(e.ActualMax);
            }
            if (MotionSettingChanged != null)
            {
                MotionSettingChanged(this, new MotionSettingChangedEventArgs("ZoomSettings", actualRange));
            }
        }

        #endregion

        #region Private Methods

        private void RegisterCommand()
        {
            // Re-registers commands and fetches the SetActiveView command again, so OnViewEnter
            // uses the fresh command.
            this.containerPresenter.InitializeCommands(this);
            this.setActiveViewCommand = this.containerPresenter.GetCommand("SetActiveView", this.ViewName);
        }
        /// <summary>
        /// Register the Adapter and its Events.
        /// </summary>
        private void RegisterAdapter()
        {
            // Does nothing until Initialize has fetched the adapter.
            if (this.graphAdapter != null)
            {
                this.graphAdapter.CommandExecutionCompleted += new ExecutionCompletionEventHandler(OnCommandExecutionCompleted);
                this.graphAdapter.PropertyChanged += new PropertyChangedEventHandler(OnGraphAdapterPropertyChanged);

                // Register event handlers for the Segment Adapters
                foreach (ISegmentAdapter sa in this.graphAdapter.AllSegmentAdapters)
                {
                    sa.PropertyChanged += new PropertyChangedEventHandler(OnSegmentAdapterPropertyChanged);
                }
                this.graphAdapter.SegmentAdapterCollectionChanged += new CollectionChangeEventHandler(OnSegmentAdapterCollectionChanged);
                this.graphAdapter.GraphicalAdapterCollectionChanged += new CollectionChangeEventHandler(OnGraphicalAdapterCollectionChanged);

                // Y is fetched as the scaled adapter type and X as the plain type, and both report
                // to the same handler; a missing adapter is skipped.
                ICurveMeasurementSystemAdapter yMeasureSystemAdapter = this.graphAdapter.GetAppliedMeasureSystemAdapter<ICurveMeasurementSystemAdapter>(AxisType.Y);
                if (yMeasureSystemAdapter != null)
                {
                    yMeasureSystemAdapter.PropertyChanged += new PropertyChangedEventHandler(OnMeasurementSystemAdapterPropertyChanged);
                }

                IMeasurementSystemAdapter xMeasureSystemAdapter = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(AxisType.X);
                if (xMeasureSystemAdapter != null)
                {
                    xMeasureSystemAdapter.PropertyChanged += new PropertyChangedEventHandler(OnMeasurementSystemAdapterPropertyChanged);
                }
            }
        }
        /// <summary>
        /// "Scaling" is reported only when the sender is a scaled measure system adapter.
        /// "ActualRange" rebuilds the visible range of whichever axis sent it, with key "X" or "Y"
        /// mapping to min then max.
        /// </summary>
        void OnMeasurementSystemAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Scaling")
            {
                ICurveMeasurementSystemAdapter cA = sender as ICurveMeasurementSystemAdapter;
                if (cA != null)
                {
                    if (MotionSettingChanged != null && !this.isMotionSettingLoading)
                    {
                        MotionSettingChanged(this, new MotionSettingChangedEventArgs("VerticalScaling", cA.Scaling));
                    }
                }
            }
            else if (e.PropertyName == "ActualRange")
            {
                Dictionary<string, List<float>> actualRange = new Dictionary<string, List<float>>();
                IMeasurementSystemAdapter xA = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(AxisType.X);
                IMeasurementSystemAdapter yA = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(AxisType.Y);
                // The adapters are compared with the sender by Equals; if both axes return the
                // same object, both keys are added.
                if (xA.Equals(sender))
                {
                    actualRange.Add("X", new List<float>());
                    actualRange["X"].Add(xA.ActualRangeMin.ToSingle());
                    actualRange["X"].Add(xA.ActualRangeMax.ToSingle());
                }
                if (yA.Equals(sender))
                {
                    actualRange.Add("Y", new List<float>());
                    actualRange["Y"].Add(yA.ActualRangeMin.ToSingle());
                    actualRange["Y"].Add(yA.ActualRangeMax.ToSingle());
                }
                if (MotionSettingChanged != null)
                {
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("ActualRange", actualRange));
                }
            }
        }
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Delete the temporary files created
        /// </summary>
        /// <param name="e"> e is not used in this method</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Removes the folder named after the graph adapter's hash code in invariant culture
            // under the base directory, with all its contents, before the handle goes away; a hash
            // of 12345678 gives the folder 12345678 there.
            string filePath = this.graphAdapter.GetHashCode().ToString(CultureInfo.InvariantCulture);
            filePath = Path.Combine(Environment_Lanrovel.BaseDirectory, filePath);
            if (Directory.Exists(filePath))
            {
                Directory.Delete(filePath, true);
            }
            base.OnHandleDestroyed(e);
        }

        #endregion

        #region EventHandlers

        private void OnCommandExecutionCompleted(object sender, ExecutionCompletionEventArgs e)
        {
            // Only executor commands that did not end in error count, and then only when they
            // completed or ran out of limits.
            if (e.Category != CommandCategory.Executor ||
                e.CommandResult.ExecutionPattern == ExecutionCompletionSourceType.Error)
                return;

            if (e.CommandResult.ExecutionState != CommandExecutionState.Completed && !e.CommandResult.IsOutOfLimits)
                return;

            IView view = containerPresenter.GetRelatedView(e.Command);

            // Changes from the tappet graph or table are reported as tappet changes, and only when
            // the result lists the affected track ids.
            if (view is TappetView || view is TappetTableView)
            {
                if (this.TrackUpdated != null)
                {
                    if (e.CommandResult.ResultParameters.ContainsKey(ParameterName.AffectedTrackIds))
                    {
                        int[] ids = (int[])e.CommandResult.ResultParameters[ParameterName.AffectedTrackIds];
                        AffectedTrackTypeEventArgs affectedTrackTypeEventArgs = new AffectedTrackTypeEventArgs() { TrackType = TrackType.Tappet };
                        affectedTrackTypeEventArgs.SetTrackIds(new Collection<int>(new List<int>(ids)));
                        TrackUpdated(this, affectedTrackTypeEventArgs);
                    }
                }
            }
            else
            {
                if (this.TrackUpdated != null)
                {
                    // Every other view reports a curve change with the single id -1, since there
                    // is only one curve track.
                    AffectedTrackTypeEventArgs affectedTrackTypeEventArgs = new AffectedTrackTypeEventArgs() { TrackType = TrackType.Curve };
                    affectedTrackTypeEventArgs.SetTrackIds(new Collection<int>() { -1 });
                    TrackUpdated(this, affectedTrackTypeEventArgs);
                }
            }
        }

        #endregion

        #region Status bar handling

        private void OnMousePositionChanged(object sender, EventArgs e)
        {
            ShowMousePositionOnStatusBar(e);
        }

        private void OnMouseRemovedFromGraph(object sender, EventArgs e)
        {
            // Both position labels hide when the mouse leaves any graph and reappear on the next
            // move.
            lblXPosition.Visible = false;
            lblYPosition.Visible = false;
        }

        /// <summary>
        /// Expects SegmentCoordinatesChangedEventArgs; other event args end in a null reference at
        /// the next line. lblXPosition shows the Y value and lblYPosition the X value, so on the
        /// strip X appears before Y.
        /// </summary>
        private void ShowMousePositionOnStatusBar(EventArgs e)
        {
            lblXPosition.Visible = true;
            lblYPosition.Visible = true;

            SegmentCoordinatesChangedEventArgs positionXYArgs = e as SegmentCoordinatesChangedEventArgs;
            IScalePoint2D position = positionXYArgs.Coordinates;
            string viewName = positionXYArgs.ViewName;
            string yUnit = positionXYArgs.YUnit;
            if (viewName != null && viewName.Equals("DerivedGraphView"))
            {
                byte profileType = positionXYArgs.ProfileType;
                // The derived graph formats Y through GraphScale.GetValueWithUnit; an empty result
                // becomes "0" in the current culture.
                string yValue = GraphScale.GetValueWithUnit(position.Y.ToDouble());
                if (string.IsNullOrEmpty(yValue))
                {
                    yValue = Convert.ToString(0, CultureInfo.CurrentCulture);
                }
                // A thousands suffix with a millimetre unit is folded into metres: "2.5k" with
                // "mm/s" becomes "2.5" with "m/s".
                if (yValue.EndsWith("k", StringComparison.CurrentCultureIgnoreCase) && yUnit.StartsWith("mm", StringComparison.CurrentCultureIgnoreCase))
                {
                    yValue = yValue.TrimEnd(new[] { 'k' });
                    yUnit = yUnit.Replace("mm", "m");
                }
                yValue = FormatScaleValue(yValue, yUnit);
                yUnit = yUnit.Replace(" ", string.Empty);

                // Profile type 0 is labelled V, 1 A and 2 J; any other value leaves the label text
                // unchanged.
                switch (profileType)
                {
                    case 0:
                        lblXPosition.Text = string.Format(CultureInfo.CurrentCulture, " V =  {0}{1}", yValue, yUnit);
                        break;
                    case 1:
                        lblXPosition.Text = string.Format(CultureInfo.CurrentCulture, " A =  {0}{1}", yValue, yUnit);
                        break;
                    case 2:
                        lblXPosition.Text = string.Format(CultureInfo.CurrentCulture, " J  = {0}{1}", yValue, yUnit);
                        break;
                    default:
                        break;
                }
            }
            else if (viewName != null && viewName.Equals("TappetView"))
            {
                // Tappets show On or Off from the toggle state, where 0 means off.
                int tappetState = positionXYArgs.ToggleState;
                lblXPosition.Text = string.Format(CultureInfo.CurrentCulture, (tappetState == 0) ? "  Y = " + Strings.TappetOff : "  Y = " + Strings.TappetOn);
            }
            else
            {
                string yValue = Convert.ToString(position.Y, CultureInfo.CurrentCulture);
                yValue = FormatScaleValue(yValue, yUnit);
                lblXPosition.Text = string.Format(CultureInfo.CurrentCulture, "  Y = {0}{1}", yValue, yUnit);
            }

            // The X unit always comes from the applied X measure system, whichever graph sent the
            // position.
            string xUnit = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(AxisType.X).Unit;
            string xValue = Convert.ToString(position.X, CultureInfo.CurrentCulture);
            xValue = FormatScaleValue(xValue, xUnit);

            lblYPosition.Text = string.Format(CultureInfo.CurrentCulture, "  X = {0}{1}", xValue, xUnit);

            SetStatusBarLabelPosition();

        }

        /// <summary>
        /// Adds one space before every unit except "°": 90 with "°" stays "90", 12 with "mm"
        /// becomes "12 ".
        /// </summary>
        private static string FormatScaleValue(string value, string unit)
        {
            string scaleValue = value;
            string space = " ";
            if (!unit.Equals("°"))
            {
                scaleValue = scaleValue + space;
            }
            return scaleValue;
        }
        /// <summary>
        /// Sizes the position labels to their text and pushes them right so they end at the right
        /// edge of the graph side of splitProperties.
        /// </summary>
        private void SetStatusBarLabelPosition()
        {
            if (graphicsStatusBar != null)
            {
                this.lblYPosition.Width = (int)Math.Ceiling(this.graphicsStatusBar.MeasureString(this.lblYPosition.Text, this.lblYPosition.Font).Width);
                this.lblXPosition.Width = (int)Math.Ceiling(this.graphicsStatusBar.MeasureString(this.lblXPosition.Text, this.lblXPosition.Font).Width);
            }

            // The left margin is the graph panel's right edge minus the three label widths: 900 −
            // (80 + 90 + 200) gives 530.
            this.lblYPosition.Margin = new Padding(this.splitProperties.Panel1.Right - (lblXPosition.Width + lblYPosition.Width + lblWarningLabel.Width), lblYPosition.Margin.Top, lblYPosition.Margin.Right, lblYPosition.Margin.Bottom);
        }

        #region Event handlers for inner and outer splitter (used in both curve and tappet track) to save the ratio

        private void splitDerivedGraphView_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            // Marks the next SplitterMoved as a user drag; see userMovedSplitter.
            this.userMovedSplitter = true;
        }

        private void splitParentGraphView_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            this.userMovedSplitter = true;
        }

        #endregion

        #region Tappet Track Events
        /// <summary>
        /// Sizes the tappet panel when a track is added or removed. temp is the height of three
        /// tracks plus the X scale, the most the tappet panel is given when adding.
        /// </summary>
        private void OnTappetViewAddRemove(object sender, TappetViewAddRemoveEventArgs e)
        {
            bool isTrackAdded = e.IsTrackAdded;

            int requestedHeight = 0;
            
            int defaultPanel1Height;
            int temp = this.tappetView.TrackHeight * 3 + this.tappetView.XScaleHeight;

            // Adding gives the tappet panel room for all added tracks, but never more than three:
            // Height 600, track 50, scale 30, splitter 4 give 516 for one track, while four tracks
            // ask 366 and are capped at 416.
            if (isTrackAdded)
            {
                this.updatedTrackCount++;
                
                //Tappet Panel should take over as much space as possible
                //set its height to be (tappetHeight = graphHeight - panel1 - spiltter )
                requestedHeight = splitParentGraphView.Height - (this.tappetView.TrackHeight * updatedTrackCount + this.tappetView.XScaleHeight) - this.splitParentGraphView.SplitterWidth;
                defaultPanel1Height = requestedHeight;

                if (requestedHeight <= splitParentGraphView.Height - (temp + this.splitParentGraphView.SplitterWidth))
                {
                    defaultPanel1Height = splitParentGraphView.Height - (temp + this.splitParentGraphView.SplitterWidth);
                }

            }
            else
            {
                //when collapsing, give 1 one track position to Panel1  

                if (this.splitParentGraphView.Panel2.Height > (tappetView.TrackHeight + tappetView.XScaleHeight))
                {
                    requestedHeight = this.splitParentGraphView.SplitterDistance + tappetView.TrackHeight;
                }
                else
                {
                    requestedHeight = this.splitParentGraphView.SplitterDistance + tappetView.TrackHeight + tappetView.XScaleHeight;
                }
                defaultPanel1Height = requestedHeight;

            }

            // Any add or remove shows the tappet panel; negative sizes below are skipped.
            this.splitParentGraphView.Panel2Collapsed = false;

            if(requestedHeight>=0)
            {
                this.splitParentGraphView.Panel1MinSize = requestedHeight;
            }

            if (defaultPanel1Height >= 0)
            {
                this.splitParentGraphView.SplitterDistance = defaultPanel1Height;
            }
        }
        /// <summary>
        /// Resizes the tappet panel for the new number of checked tracks, then reports both
        /// splitter percentages; this only happens once the control is loaded.
        /// </summary>
        private void OnTappetViewChanged(object sender, TappetViewChangedEventArgs e)
        {

            //only if the control is loaded
            //while loding time no need for any changes, as only actual checked items needs to be displayed
            if (this.ControlLoaded)
            {
                //get the new check count
                checkedTrackCount = e.CheckedTrackCount;

                int tempMinHeight =  tappetView.TrackHeight * 3 + tappetView.XScaleHeight;

                //the panel1 should take the remaining space, so modify the minheight type for that
                //it should atleast be  checked * height
                int height = splitParentGraphView.Height - (this.tappetView.XScaleHeight + this.splitParentGraphView.SplitterWidth + this.checkedTrackCount * this.tappetView.TrackHeight);

                if (height >= 0)
                {
                    this.splitParentGraphView.Panel1MinSize = height;
                }

                // Three checked tracks or fewer put the splitter at the three-track position, 416
                // in the same numbers; more put it at the computed height, 316 for five.
                if (height >= this.splitParentGraphView.Height - (tempMinHeight + this.splitParentGraphView.SplitterWidth))
                {
                    int panel1Height = this.splitParentGraphView.Height - (tempMinHeight + this.splitParentGraphView.SplitterWidth);
                  
                    if(panel1Height>=0)
                    {
                        splitParentGraphView.SplitterDistance = panel1Height;
                    }
                }
                else
                {
                  
                        //set the calculated height
                        if (height >= 0)
                        {
                            this.splitParentGraphView.SplitterDistance = height;
                        }
                    

                }
                if (this.MotionSettingChanged != null)
                {
                    
                    // Percentages are whole numbers of the container height, e.g. Panel1 416 of
                    // 600 gives 69.
                    int parentGraphPercent = (int)Math.Round(((double)(100 * splitParentGraphView.Panel1.Height)) / ((double)splitParentGraphView.Height));
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("OuterSplitterDistance", parentGraphPercent));

                }
                if (this.MotionSettingChanged != null)
                {
                    int derivedGraphPercent = (int)Math.Round(((double)(100 * splitDerivedGraphView.Panel1.Height)) / ((double)splitDerivedGraphView.Height));
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("InnerSplitterDistance", derivedGraphPercent));
                }
            }

            // Updated on every call, loaded or not, together with the track count.
            this.maxControlHeight = (this.tappetView.XScaleHeight + this.checkedTrackCount * this.tappetView.TrackHeight);


            this.trackCount = graphAdapter.AllTrackAdapters.Count;
        }
        #endregion

        /// <summary>
        /// Each tick shows the next queued warning; with an empty queue it clears the label and
        /// stops, so the last warning stays one interval.
        /// </summary>
        private void OnWarningTimerCallback(object sender, EventArgs e)
        {
            if (warningQueue.Count == 0)
            {
                this.lblWarningLabel.Text = string.Empty;
                this.lblWarningLabel.Image = null;
                this.SetStatusBarLabelPosition();
                warningTimer.Stop();
            }
            else
            {
                string message = warningQueue.Dequeue();
                this.lblWarningLabel.Text = message;
                this.lblWarningLabel.Image = Resources.Warning;
                this.SetStatusBarLabelPosition();
            }
        }

        #region Reference Lines

        /// <summary>
        /// Pushes the connector's executing state to all three graphs; the last flag is true for
        /// exactly one graph, the curve graph for Curve and Both, the tappet graph for Tappet.
        /// </summary>
        void SetReferenceLineInfo()
        {
            if (this.TrackSelectedFromPLC == TrackType.Curve)
            {
                if (onlineConnector != null)
                {
                    this.parentGraphView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion,true);
                    this.derivedGraphView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion,false);
                    this.tappetView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion, false);
                }
            }
            else if (this.TrackSelectedFromPLC == TrackType.Tappet)
            {
                if (onlineConnector != null)
                {
                    this.parentGraphView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion,false);
                    this.derivedGraphView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion, false);
                    this.tappetView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion,true);
                }
            }
            else if (this.TrackSelectedFromPLC == TrackType.Both)
            {
                if (onlineConnector != null)
                {
                    this.parentGraphView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion,true);
                    this.derivedGraphView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion,false);
                    this.tappetView.SetReferenceLineInfo(onlineConnector.IsExecuting, onlineConnector.ExecutingDifferentVersion,false);
                }
            }
        }

        /// <summary>
        /// Applies the chosen mode to all graphs, but Execution is shown as Normal until
        /// OnlineValueChanged receives a position inside the X range.
        /// </summary>
        private void OnReferenceLineModeChanged(object sender, EventArgs e)
        {
            ReferenceLineModeEventArgs referenceLineModeEventArgs = e as ReferenceLineModeEventArgs;
            if (referenceLineModeEventArgs != null)
            { 
                rulerState = referenceLineModeEventArgs.RulerStates;
                this.parentGraphView.SetReferenceLineVisibility(rulerState);
                this.derivedGraphView.SetReferenceLineVisibility(rulerState);
                this.tappetView.SetReferenceLineVisibility(rulerState);
                if (rulerState == RulerState.Execution)
                {
                    this.parentGraphView.SetReferenceLineVisibility(RulerState.Normal);
                    this.derivedGraphView.SetReferenceLineVisibility(RulerState.Normal);
                    this.tappetView.SetReferenceLineVisibility(RulerState.Normal);
                }
            }
            return;
        }
        #endregion

        #region Track Modification       

        #region Response to Document Changed
        /// <summary>
        /// Keeps the property handler on exactly the segment adapters added or removed, then
        /// refreshes the segment count with track id -1.
        /// </summary>
        private void OnSegmentAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            ISegmentAdapter sa = e.Element as ISegmentAdapter;
            if (sa != null)
            {
                if (e.Action == CollectionChangeAction.Add)
                {
                    sa.PropertyChanged += new PropertyChangedEventHandler(OnSegmentAdapterPropertyChanged);
                }
                if (e.Action == CollectionChangeAction.Remove)
                {
                    sa.PropertyChanged -= new PropertyChangedEventHandler(OnSegmentAdapterPropertyChanged);
                }     
                
                
                this.UpdateActualCount(-1, TrackType.Curve);
            }
        }
        private void OnSegmentAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ISegmentAdapter)
            {
                // Only "MarginValueSettingSynchronized" refreshes the segment count; other
                // property changes are ignored.
                if (e.PropertyName != null)
                    if (e.PropertyName == "MarginValueSettingSynchronized")
                    {
                        this.UpdateActualCount(-1, TrackType.Curve);
                    }
            }
        }
        /// <summary>
        /// Refreshes the tappet count of the affected track: on add the id comes from the adapter's
        /// component id, on remove from the adapter itself. While LoadData runs, nothing is
        /// reported.
        /// </summary>
        private void OnGraphicalAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            ITappetAdapter ta = e.Element as ITappetAdapter;
            int trackId = 0;
            if (e.Action == CollectionChangeAction.Add)
            {
                if (ta != null)
                {
                    trackId = graphAdapter.GetTrackIdOfTappet(ta.ComponentId);
                    if (!this._isLoading)
                    {
                        this.UpdateActualCount(trackId, TrackType.Tappet);
                    }
                }
            }
            else if (e.Action == CollectionChangeAction.Remove)
            {
                ILogicalTappetAdapter lta = e.Element as ILogicalTappetAdapter;
                if (lta != null)
                {
                    trackId = lta.TrackId;
                    if (!this._isLoading)
                    {
                        this.UpdateActualCount(trackId, TrackType.Tappet);
                    }
                }
            }
        }
        #endregion

        #region PLC Exchange

        /// <summary>
        /// Latest segment and tappet counts, written only by UpdateActualCount.
        /// </summary>
        public int ActualAddedSegmentCount { get; private set; }
        public int ActualAddedTappetCount { get; private set; }

        /// <summary>
        /// Curve changes read the logical segment line count; tappet changes read the tappet count
        /// of one track. The host is told which track and type changed.
        /// </summary>
        private void UpdateActualCount(int trackId, TrackType trackType)
        {
            if (trackType == TrackType.Curve)
            {
                this.ActualAddedSegmentCount = this.graphAdapter.LogicalSegmentLineCount;
            }
            else if (trackType == TrackType.Tappet)
            {
                this.ActualAddedTappetCount = this.graphAdapter.GetTappetAdapterCount(trackId);
            }
            if (this.PropertyUpdated != null)
            {
                this.PropertyUpdated(this, new TrackFileTypeEventArgs(trackId, trackType));
            }
        }

        #endregion
        

        #endregion

       
        private void OnGraphAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DerivativeSupported")
            {
                if (this.ProfileVisibilityChanged != null)
                {
                    // Reports for derivative orders 1, 2 and 3 whether the adapter supports each.
                    this.ProfileVisibilityChanged(this, new ProfileVisibilityChangedEventArgs(this.graphAdapter.CheckDerivativeSupported(1), this.graphAdapter.CheckDerivativeSupported(2), this.graphAdapter.CheckDerivativeSupported(3)));
                }
            }
        }

        #region PLC Exchange / Loading / save without undo actions

        /// <summary>
        /// Guard flags for LoadData and SaveData; saving is refused while loading, and tappet
        /// collection changes are not reported while loading.
        /// </summary>
        private bool _isLoading;
        private bool _isSaving;


        /// <summary>
        ///  Load the motion profile values, and the curve and tappet values
        /// </summary>
        /// <param name="trackType">what to load</param>
        /// <param name="dataStorageHandler">what parameters</param>
        public void LoadData(TrackType trackType, IDataStorageHandler[] dataStorageHandler)
        {
            // A nested call while loading returns at once.
            if (this._isLoading)
                return;

            this._isLoading = true;
            try
            {

                Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
                parameters[ParameterName.TrackType] = trackType;
                // Curve uses handler 0, Tappet all handlers, Both handler 0 for the curve and the
                // rest for tappets: four handlers give the curve [0] and tappets [1] to [3]. Curve
                // and Both need at least one handler.
                switch (trackType)
                {
                    case TrackType.Curve:
                        parameters[ParameterName.CurveDataStorageHandler] = dataStorageHandler[0];
                        break;
                    case TrackType.Tappet:
                        parameters[ParameterName.TappetDataStorageHandlers] = dataStorageHandler.ToList();
                        break;
                    case TrackType.Both:
                        parameters[ParameterName.CurveDataStorageHandler] = dataStorageHandler[0];
                        List<IDataStorageHandler> dataStorageHandlers = new List<IDataStorageHandler>();
                        for (int i = 1; i < dataStorageHandler.Length; i++)
                        {
                            dataStorageHandlers.Add(dataStorageHandler[i]);
                        }
                        parameters[ParameterName.TappetDataStorageHandlers] = dataStorageHandlers;
                        break;
                }
                Command loadMotionProfileCommand = this.containerPresenter.GetIndirectCommand("LoadPLCData", "ToolBarView");
                this.containerPresenter.ExecuteIndirectCommand(loadMotionProfileCommand, parameters, false);
                // After the "LoadPLCData" command the toolbar's creation state is reset and the
                // stored reference velocity is sent again without undo.
                this.toolBarView.ResetCreationState();

                this.ModifyReferenceVelocity(this.ReferenceVelocity);
            }
            finally
            {
                // The flag is cleared and the curve graph's aspect ratio updated even if loading
                // throws.
                this._isLoading = false;
                this.parentGraphView.UpdateAspectRatio();
            }
        }

        public void SaveData(TrackType containerTackType, TrackType affectedTrackType, int[] affectedTrackIds, IDataStorageHandler[] dataStorageHandler)
        {
            // Does nothing while another save or a load is running.
            if (this._isSaving || this._isLoading)
                return;

            this._isSaving = true;
            try
            {
                Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
                if (containerTackType == TrackType.Both)
                {
                    // Save the curve, i.e. the first element in the list
                    if (affectedTrackType != TrackType.Tappet)
                    {
                        parameters[ParameterName.DataStorageHandler] = dataStorageHandler[0];
                        parameters[ParameterName.TrackType] = TrackType.Curve;
                        Command saveMotionProfileCommandCurveTrack = this.containerPresenter.GetIndirectCommand("SaveCurveTrackFile", "ToolBarView");
                        this.containerPresenter.ExecuteIndirectCommand(saveMotionProfileCommandCurveTrack, parameters, false);
                    }

                    // Save the tappet, in the other positions, if there are affected tracks only. Otherwise, nothing.
                    if (affectedTrackType != TrackType.Curve && affectedTrackIds != null)
                    {
                        // Handler index equals track id: affected ids {2} with four handlers save
                        // only handler 2 with TrackId 2. Without affected ids no tappet track is
                        // saved.
                        for (int i = 1; i < dataStorageHandler.Length; i++)
                        {
                            if (affectedTrackIds.Contains(i))
                            {
                                parameters[ParameterName.DataStorageHandler] = dataStorageHandler[i];
                                parameters[ParameterName.TrackType] = TrackType.Tappet;
                                parameters[ParameterName.TrackId] = i;
                                Command saveMotionProfileCommandTappetTrack = this.containerPresenter.GetIndirectCommand("SaveTappetTrackFile", "ToolBarView");
                                this.containerPresenter.ExecuteIndirectCommand(saveMotionProfileCommandTappetTrack, parameters, false);
                            }
                        }
                    }
                }
                else // both types are the same
                {
                    // Single-type editors always save handler 0 as track 1; a Both value cannot
                    // reach this switch.
                    parameters[ParameterName.DataStorageHandler] = dataStorageHandler[0];
                    parameters[ParameterName.TrackType] = containerTackType;
                    parameters[ParameterName.TrackId] = 1; // there is only one track in the list
                    switch (containerTackType)
                    {
                        case TrackType.Curve:
                            Command saveMotionProfileCommandCurveTrack = this.containerPresenter.GetIndirectCommand("SaveCurveTrackFile", "ToolBarView");
                            this.containerPresenter.ExecuteIndirectCommand(saveMotionProfileCommandCurveTrack, parameters, false);
                            break;
                        case TrackType.Tappet:
                            Command saveMotionProfileCommandTappetTrack = this.containerPresenter.GetIndirectCommand("SaveTappetTrackFile", "ToolBarView");
                            this.containerPresenter.ExecuteIndirectCommand(saveMotionProfileCommandTappetTrack, parameters, false);
                            break;
                    }
                }
            }
            finally
            {
                this._isSaving = false;
            }
        }

        #endregion
        #region Clear/Modify/Undo/Redo

        /// <summary>
        /// Maps an edit command to a presenter command for the active view, and Undo or Redo to the
        /// toolbar view; an unmapped value leaves the name empty and nothing runs.
        /// </summary>
        public void ExecuteCommand(ExternalCommand externalCommand)
        {
            if (this.graphAdapter != null && this.graphAdapter.ActiveView != null)
            {
                Dictionary<ParameterName, object> parameters =
                    new Dictionary<ParameterName, object>();
                string viewToTidy = this.graphAdapter.ActiveView.ViewName;
                string commandName = string.Empty;
                switch (externalCommand)
                {
                    case ExternalCommand.Cut:
                        commandName = "CutGraphicalObject";
                        // Cut and Copy pass the selected object ids sorted by segment X position.
                        parameters.Add(ParameterName.GraphicalObjectIds,
                            this.graphAdapter.GetSelectedGraphicalObjectAdapterIds<IGraphicalObjectAdapter>(SortType.SegmentByXPosition));
                        parameters.Add(ParameterName.ClipboardAction, ClipboardAction.Cut);
                        break;
                    case ExternalCommand.Copy:
                        commandName = "CopyGraphicalObject";
                        parameters.Add(ParameterName.GraphicalObjectIds,
                            this.graphAdapter.GetSelectedGraphicalObjectAdapterIds<IGraphicalObjectAdapter>(SortType.SegmentByXPosition));
                        parameters.Add(ParameterName.ClipboardAction, ClipboardAction.Copy);
                        break;
                    case ExternalCommand.Paste:
                        commandName = "PasteGraphicalObject";
                        INumberSet numberSet = (INumberSet)Session.NumberSet;
                        // Paste always uses a zero offset.
                        INumber offset = numberSet.CreateNumber(0f);
                        parameters.Add(ParameterName.PasteOffset, offset);
                        break;
                    case ExternalCommand.Remove:
                        commandName = "RemoveGraphicalObject";
                        // With the curve graph active, removal uses that graph's selection ordered
                        // by sub id instead of the adapter's X order.
                        if ((parentGraphView != null) &&
                               (this.graphAdapter.ActiveView is ParentGraphView))
                        {
                            parameters.Add(ParameterName.GraphicalObjectIds,
                               this.parentGraphView.GetSelectedSegmentsOrderedBySubId());
                        }
                        else
                        {
                            parameters.Add(ParameterName.GraphicalObjectIds,
                                this.graphAdapter.GetSelectedGraphicalObjectAdapterIds<IGraphicalObjectAdapter>(SortType.SegmentByXPosition));
                        }
                        break;
                    case ExternalCommand.Select:
                        commandName = "SelectAllGraphicalObject";
                        parameters.Add(ParameterName.SelectAll, true);
                        break;
                    case ExternalCommand.Undo:
                        commandName = "Undo";
                        viewToTidy = "ToolBarView";
                        break;
                    case ExternalCommand.Redo:
                        commandName = "Redo";
                        viewToTidy = "ToolBarView";
                        break;
                }
                if (commandName != string.Empty)
                {
                    Command command = this.containerPresenter.GetIndirectCommand(commandName, viewToTidy);
                    this.containerPresenter.ExecuteIndirectCommand(command, parameters, true);
                }
            }
        }
        /// <summary>
        /// Same mapping as ExecuteCommand; false when there is no adapter, no active view, no
        /// mapping or no command, otherwise the command's CanExecute.
        /// </summary>
        public bool CanEdit(ExternalCommand externalCommand)
        {
            if (this.graphAdapter != null && this.graphAdapter.ActiveView != null)
            {
                string viewToTidy = this.graphAdapter.ActiveView.ViewName;
                string commandName = string.Empty;
                switch (externalCommand)
                {
                    case ExternalCommand.Cut:
                        commandName = "CutGraphicalObject";
                        break;
                    case ExternalCommand.Copy:
                        commandName = "CopyGraphicalObject";
                        break;
                    case ExternalCommand.Paste:
                        commandName = "PasteGraphicalObject";
                        break;
                    case ExternalCommand.Remove:
                        commandName = "RemoveGraphicalObject";
                        break;
                    case ExternalCommand.Select:
                        commandName = "SelectAllGraphicalObject";
                        break;
                    case ExternalCommand.Undo:
                        commandName = "Undo";
                        viewToTidy = "ToolBarView";
                        break;
                    case ExternalCommand.Redo:
                        commandName = "Redo";
                        viewToTidy = "ToolBarView";
                        break;
                }

                if (commandName != string.Empty)
                {
                    Command command = this.containerPresenter.GetIndirectCommand(commandName, viewToTidy);
                    return (command != null && command.CanExecute);
                }
            }
            return false;
        }
        /// <summary>
        /// To Modify the Measure System Parameters
        /// Used while Loading the Data
        /// </summary>

        public void ModifyMeasureSystemParameters(string camTrackName, List<string> tappetTrackNames, double xMinRange, double xMaxRange, string xUnit,
            double yMinRange, double yMaxRange, string yUnit, DataModel dataModel, PointDistribution pointDistribution, int amountOfPoints, double referenceVelocity)
        {
            // The setters update the property view and toolbar first; all values go to the
            // "ModifySettings" command in one dictionary with undo suppressed.
            this.TrackName = camTrackName;
            this.TrackNames = tappetTrackNames;
            Dictionary<MeasureSystemModificationKey, object> measureSystemModificationValues = new Dictionary<MeasureSystemModificationKey, object>();
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
            measureSystemModificationValues.Add(MeasureSystemModificationKey.XScaleMinRange, xMinRange);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.XScaleMaxRange, xMaxRange);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.YScaleMinRange, yMinRange);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.YScaleMaxRange, yMaxRange);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.ReferenceVelocity, referenceVelocity);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.XScaleUnit, xUnit);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.YScaleUnit, yUnit);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.DataModel, dataModel);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.PointDistribution, pointDistribution);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.AmountOfPoints, amountOfPoints);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.CamTrackName, camTrackName);
            measureSystemModificationValues.Add(MeasureSystemModificationKey.TappetTrackNames, tappetTrackNames);
            parameters.Add(ParameterName.MeasureSystemModificationValues, measureSystemModificationValues);
            parameters.Add(ParameterName.SuppressUndo, true);

            Command settingsModifier = this.containerPresenter.GetIndirectCommand("ModifySettings", "ToolBarView");
            this.containerPresenter.ExecuteIndirectCommand(settingsModifier, parameters, false);

            // Segment-based mode follows DataModel directly on the adapter as well.
            this.graphAdapter.SetSegmentBased(dataModel == DataModel.Segment);
        }
        /// <summary>
        /// Sends only the reference velocity through "ModifySettings", without undo.
        /// </summary>
        public void ModifyReferenceVelocity(double referenceVelocity)
        {
            Dictionary<MeasureSystemModificationKey, object> measureSystemModificationValues = new Dictionary<MeasureSystemModificationKey, object>();
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();

            measureSystemModificationValues.Add(MeasureSystemModificationKey.ReferenceVelocity, referenceVelocity);
            parameters.Add(ParameterName.MeasureSystemModificationValues, measureSystemModificationValues);
            parameters.Add(ParameterName.SuppressUndo, true);

            Command settingsModifier = this.containerPresenter.GetIndirectCommand("ModifySettings", "ToolBarView");
            this.containerPresenter.ExecuteIndirectCommand(settingsModifier, parameters, false);
        }

        public void UpdateCamEditorDataModel(bool isSegmentBased)
        {
            this.graphAdapter.SetSegmentBased(isSegmentBased);
        }

        /// <summary>
        /// update maximum tappet limit of the tappet view based on LoadData
        /// </summary>
        /// <param name="maxAllowedTappets"></param>
        public void UpdateMaxTappetLimit(int maxAllowedTappets)
        {
            // Runs "UpdateMaxTappetLimit" on this view with the new limit.
            Dictionary<ParameterName, object> parameters =
              new Dictionary<ParameterName, object>();

            parameters.Add(ParameterName.MaxAllowedTappets, maxAllowedTappets);

            this.containerPresenter.GetCommand("UpdateMaxTappetLimit", this.ViewName).Execute(this, parameters, false);
        }

        public void UpdateMaxSegmentLimit(int maxAllowedSegments, bool isSegmentBased)
        {
            Dictionary<ParameterName, object> parameters =
                new Dictionary<ParameterName, object>() {
                    { ParameterName.MaxAllowedSegments, maxAllowedSegments},
                    {ParameterName.IsSegmentBased, isSegmentBased }
                };
            // Same command as the one Initialize uses, but with the segment mode given by the
            // caller rather than derived from DataModel.
            ICommand command = this.containerPresenter.GetCommand("SetMaxAllowedSegments", this.ViewName);
            command.Execute(this, parameters, false);
        }

        /// <summary>
        /// If the number of tappets exceeds the limit, for eg 30 and the user tries to copy paste to
        /// tappet track with id = 2 then "maxTappetsOfAffectedTappetView" will be the copy/paste action 
        /// was done on the tappet view with index 2 
        /// </summary>
        /// <param name="maxTappetsOfAffectedTappetView"></param>
        /// <param name="affectedTrackViewIndex"></param>
        public void UpdateMaxTappetLimitOfSpecifiedView(int maxTappetsOfAffectedTappetView, int affectedTrackViewIndex)
        {
            // Sets the tappet limit of one tappet view, chosen by index.
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();

            parameters.Add(ParameterName.MaxAllowedTappets, maxTappetsOfAffectedTappetView);
            parameters.Add(ParameterName.AffectedTrackViewIndex, affectedTrackViewIndex);

            ICommand command = this.containerPresenter.GetCommand("UpdateMaxTappetLimitOfSpecifiedIndex", this.ViewName);
            command.Execute(this, parameters, false);
        }

        public void RemoveTracks(int trackId)
        {
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
            parameters.Add(ParameterName.TrackId, trackId);
            ICommand command = this.containerPresenter.GetCommand("RemoveTracks", this.ViewName);
            // After removing the track, the tappet panel is collapsed.
            command.Execute(this, parameters, false);

            //Collapse tapped view, as one tapped view has been already removed in PLC.
            splitParentGraphView.Panel2Collapsed = true;
        }

        #endregion

        #region Toggle Tappet

        #region Event Listening

        public void OnlineValueChanged(object sender, OnlineValueChangedEventArgs e)
        {
            // Only in Execution mode: a position outside the X range, e.g. 400 with range 0 to
            // 360, shows the lines as Normal; inside it, all three lines move to the position.
            PointF newOnlinePosition = e.Position.ToPointF();
            if (rulerState == RulerState.Execution)
            {
                if (this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(AxisType.X).RangeMax.IsLessThan(newOnlinePosition.X) ||
                    this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(AxisType.X).RangeMin.IsGreaterThan(newOnlinePosition.X))
                {
                    this.parentGraphView.SetReferenceLineVisibility(RulerState.Normal);
                    this.derivedGraphView.SetReferenceLineVisibility(RulerState.Normal);
                    this.tappetView.SetReferenceLineVisibility(RulerState.Normal);
                }
                else
                {
                    this.parentGraphView.SetReferenceLineVisibility(rulerState);
                    this.derivedGraphView.SetReferenceLineVisibility(rulerState);
                    this.tappetView.SetReferenceLineVisibility(rulerState);
                    this.parentGraphView.SetReferenceLinePosition(newOnlinePosition);
                    // Only the curve graph refreshes its reference-line info on each value.
                    this.parentGraphView.SetReferenceLineInfo(this.onlineConnector.IsExecuting, this.onlineConnector.ExecutingDifferentVersion,true);
                    this.derivedGraphView.SetReferenceLinePosition(newOnlinePosition);
                    this.tappetView.SetReferenceLinePosition(newOnlinePosition);
                }
            }
        }

        public void OnlineStateChanged(object sender, OnlineStateChangedEventArgs stateChangedEvent)
        {
            if (stateChangedEvent != null)
            {
                // The editor is read-only while online, and offline only without modify access;
                // the commands are then revalidated so the toolbar shows the new permission.
                toolBarView.Online = stateChangedEvent.IsOnline;
                IPresenterSession session = viewSession as IPresenterSession;
                if (session != null)
                {
                    session.UserPermission = (stateChangedEvent.IsOnline || !HasAccessToModify) ? Permission.ReadOnly : Permission.ReadWrite;
                    ForceValidate();
                }
            }
        }

        /// <summary>
        /// Defaults to false, and is applied only at the next online state change.
        /// </summary>
        public bool HasAccessToModify { get; set; }
        #endregion

        #endregion
        private void splitParentGraphView_OnResize(object sender, EventArgs e)
        {
            // Ignored until the host sets ControlLoaded.
            if (ControlLoaded)
            {
                trackCount = graphAdapter.AllTrackAdapters.Count;

                if (loadMotionSettings)
                {
                    // Stored percentages become pixels, the inner one measured against the outer
                    // pixels: Height 500, outer 60 and inner 50 give 300 and 150; negative results
                    // are skipped.
                    int outerSplitter = Convert.ToInt32(Math.Round((this.outerSplitterDist * this.splitParentGraphView.Height) / 100.0));
                    int innerSplitter = Convert.ToInt32(Math.Round((this.innerSplitterDist * outerSplitter) / 100.0));
                    // Curve editors never show the tappet panel after loading settings; Both
                    // editors get a new minimum for the curve side first.
                    if (this.TrackSelectedFromPLC == TrackType.Curve)
                    {
                        splitParentGraphView.Panel2Collapsed = true;
                    }
                    else if (this.TrackSelectedFromPLC == TrackType.Both)
                    {
                        //set outerObject min height (ie the track part)
                        int temp = splitParentGraphView.Height - (this.tappetView.TrackHeight * this.visibleTrackCount + this.tappetView.XScaleHeight) - this.splitParentGraphView.SplitterWidth;
                        if (temp >= 0)
                        {
                            splitParentGraphView.Panel1MinSize = temp;
                        }
                    }

                    if (outerSplitter >= 0)
                    {
                        this.splitParentGraphView.SplitterDistance = outerSplitter;
                    }
                    if (innerSplitter >= 0)
                    {
                        this.splitDerivedGraphView.SplitterDistance = innerSplitter;
                    }

                    // Consumed, so later resizes use the default layout below.
                    loadMotionSettings = false;
                }
                else
                {
                    if (this.TrackSelectedFromPLC == TrackType.Curve)
                    {
                        // Curve editors give the curve side the full height and collapse the
                        // tappet panel.
                        int splitterDist = splitParentGraphView.Height - splitParentGraphView.SplitterWidth;

                        if (sender is SplitContainer && splitterDist >= 0)
                        {
                            this.splitParentGraphView.SplitterDistance = splitParentGraphView.Height - splitParentGraphView.SplitterWidth;
                        }
                        this.splitParentGraphView.Panel2Collapsed = true;
                    }
                    else if (this.TrackSelectedFromPLC == TrackType.Both)
                    {
                        // The tappet panel follows TappetTrackVisibility.
                        if (TappetTrackVisibility)
                        {
                            this.splitParentGraphView.Panel2Collapsed = false;
                        }
                        else
                        {
                            this.splitParentGraphView.Panel2Collapsed = true;
                        }


                        //SplitterDistance=Height - Panel2MinSize - SplitterWidth
                        //set ouerpanel2 minheight
                        int tempPanel1Height = splitParentGraphView.Height - (this.tappetView.TrackHeight * trackCount + this.tappetView.XScaleHeight) - this.splitParentGraphView.SplitterWidth;

                        if (tempPanel1Height >= 0)
                        {
                            this.splitParentGraphView.Panel1MinSize = tempPanel1Height;
                        }

                        // get the new distance to be set
                        int requestedHeight = this.tappetView.TrackHeight * this.trackCount + this.tappetView.XScaleHeight;
                        // With parent height 600, track 50, scale 30, splitter 4 and five tracks,
                        // 280 is capped at 180 and the distance becomes 416.
                        int availableHeight = this.tappetView.TrackHeight * 3 + this.tappetView.XScaleHeight;

                        if (requestedHeight > availableHeight)
                        {
                            requestedHeight = availableHeight;
                        }

                        // set panel1 ( Splitter Distance = Height - Panel2MinSize - SplitterWidth)
                        int splitterDist = splitParentGraphView.Parent.Height - requestedHeight - this.splitParentGraphView.SplitterWidth;

                        if (splitterDist >= 0)
                        {
                            this.splitParentGraphView.SplitterDistance = splitterDist;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reacts only to user drags: records the second-panel height and reports both splitter
        /// percentages, e.g. Panel1 300 of 500 gives 60.
        /// </summary>
        private void splitParentGraphView_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this.userMovedSplitter)
            {
                this.userSetPanel2Height = this.splitParentGraphView.Height - this.splitParentGraphView.Panel1.Height - this.splitParentGraphView.SplitterWidth;

                if (this.MotionSettingChanged != null)
                {
                    int parentPercent = (int)Math.Round(((double)(100 * splitParentGraphView.Panel1.Height)) / ((double)splitParentGraphView.Height));
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("OuterSplitterDistance", parentPercent));
                }
                if (this.MotionSettingChanged != null)
                {
                    int derivedPercent = (int)Math.Round(((double)(100 * splitDerivedGraphView.Panel1.Height)) / ((double)splitDerivedGraphView.Height));
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("InnerSplitterDistance", derivedPercent));
                }
                this.userMovedSplitter = false;
            }
        }
        /// <summary>
        /// Dragging the inner splitter reports both percentages as well, so the stored pair always
        /// matches the current layout.
        /// </summary>
        private void splitDerivedGraphView_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this.userMovedSplitter)
            {
                this.userSetPanel2Height = this.splitParentGraphView.Height - this.splitParentGraphView.Panel1.Height - this.splitParentGraphView.SplitterWidth;
                if (this.MotionSettingChanged != null)
                {
                    int parentPercent = (int)Math.Round(((double)(100 * splitParentGraphView.Panel1.Height)) / ((double)splitParentGraphView.Height));
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("OuterSplitterDistance", parentPercent));
                }
                if (this.MotionSettingChanged != null)
                {
                    int derivedPercent = (int)Math.Round(((double)(100 * splitDerivedGraphView.Panel1.Height)) / ((double)splitDerivedGraphView.Height));
                    MotionSettingChanged(this, new MotionSettingChangedEventArgs("InnerSplitterDistance", derivedPercent));
                }
                this.userMovedSplitter = false;
            }
        }
        /// <summary>
        /// this method is called from PLC Interface
        /// </summary>
        /// <param name="xScaleRangeMin"></param>
        /// <param name="xScaleRangeMax"></param>
        /// <param name="yScaleRangeMin"></param>
        /// <param name="yScaleRangeMax"></param>
        public void SetActualRangeInMeasuringSystem(float xScaleRangeMin, float xScaleRangeMax, float yScaleRangeMin, float yScaleRangeMax)
        {

            Command setScaleRangeOfCurvesCommand;
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();

            // One command on the curve graph sets X and then Y, with zoom range equal to actual
            // range; tappet-only editors set only X.
            setScaleRangeOfCurvesCommand = this.containerPresenter.GetIndirectCommand("UpdateActualRangeChange", "ParentGraphView");


            parameters.Add(ParameterName.ActualRangeMin, xScaleRangeMin);
            parameters.Add(ParameterName.ActualRangeMax, xScaleRangeMax);
            parameters.Add(ParameterName.ScaleType, AxisType.X);
            parameters.Add(ParameterName.ZoomRangeMin, xScaleRangeMin);
            parameters.Add(ParameterName.ZoomRangeMax, xScaleRangeMax);


            this.containerPresenter.ExecuteIndirectCommand(setScaleRangeOfCurvesCommand, parameters, false);

            if (this.TrackSelectedFromPLC != TrackType.Tappet)
            {
                // The dictionary is cleared and reused, so no X values go with the Y call.
                parameters.Clear();
                parameters.Add(ParameterName.ActualRangeMin, yScaleRangeMin);
                parameters.Add(ParameterName.ActualRangeMax, yScaleRangeMax);
                parameters.Add(ParameterName.ScaleType, AxisType.Y);
                parameters.Add(ParameterName.ZoomRangeMin, yScaleRangeMin);
                parameters.Add(ParameterName.ZoomRangeMax, yScaleRangeMax);
                this.containerPresenter.ExecuteIndirectCommand(setScaleRangeOfCurvesCommand, parameters, false);
            }
        }

        public void SuspendAndUpdateControl(string viewName, bool reset)
        {
            // Always resets the added-track count so the next sizing starts from zero; the adapter
            // call only runs for "TappetView".
            this.updatedTrackCount = 0;
            if (viewName == "TappetView" && this.tappetView != null)
                graphAdapter.OverrideControlSuspendUpdate(this.tappetView, reset);
        }
    }
    #endregion
}
