namespace Lanrovel.Motion.Implementations.View.Views
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Gui;
    using Gui.GraphControl.Contracts;
    using Gui.GraphControl.Implementation;
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.View;
    using Lanrovel.Motion.Gui.Printing.HelperClasses;
    using Command = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
    using ICommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
    using ICommandBase = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
    using IExecutableCommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
    using IGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using MeasurementScaleType = Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType;
    using XYPoint = Lanrovel.Motion.Implementations.View.HelperClasses.PointXY;
    using IMeasureSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter;
    using SegmentConfigurationType = Lanrovel.Motion.Contracts.Presenter.Adapters.MarginValueKind;
    using IXYPoint = Lanrovel.Motion.Contracts.Math.IPoint;
    using IDiscreteGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IDescribableGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IPlurallyMeasureSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScaledMeasureSystemAdapter;
    using ILambdaDiscreteGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.ILambdaAdapter;
    using NotifierPropertyChangedEventArgs = Lanrovel.Motion.Contracts.Presenter.Adapters.AdapterPropertyChangedEventArgs;
    using MousePositionChangedEventArgs = Lanrovel.Motion.Contracts.Presenter.Adapters.SegmentCoordinatesChangedEventArgs;
    using MotionEditorCollectionChangedEventArgs = Lanrovel.Motion.Contracts.Presenter.Adapters.AppliedMeasureSystemAdapterRegistrationArgs;
    using ITrajectoryObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityStartConditionAdapter;
    using ITrajectoryToCyclicTransitionObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityEndConditionAdapter;
    using IMotionCycleObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IExtrudeObject;

    public partial class DerivedGraphView : ViewBase, IGraphBitmap
    {
        /// <summary>
        /// Set in Initialize and used as the source of the presenter, the number set and the user
        /// permission; every later member depends on it being assigned first.
        /// </summary>
        private IViewSession session;
        /// <summary>
        /// The same object as graphControl, seen through IGraphControl; it is assigned in
        /// Initialize by casting the control that InitializeComponent created.
        /// </summary>
        private IGraphControl graph;
        /// <summary>
        /// Per-degree factors indexed 0..3, replaced as a whole by GetFactors. For degree d,
        /// factors[d] * 10^divisorPower[d] equals the margined degree-d range divided by the
        /// margined degree-1 range. Until SetRangeBasedOnAllObjects first runs, every entry is 0.
        /// </summary>
        private List<double> factors = new List<double>();

        /// <summary>
        /// Any computed range below this value is replaced by a default from GetDefaultRange. This
        /// keeps each range positive, so the base-10 logarithm in GetExponentOfTenth is defined.
        /// </summary>
        private double limitThreshold = 0.00001;
        /// <summary>
        /// Headroom added to each range: a peak of 500 becomes 500 + 500 * 0.1 = 550, so the
        /// curve's largest value stays inside the scale.
        /// </summary>
        private float scaleMargin = 0.1f;
        private IDerivedGraphPresenter _presenter;
        private IGraphAdapter graphAdapter;
        /// <summary>
        /// Degrees whose curves are currently shown. It is rebuilt from CheckDerivativeSupported
        /// when the adapter raises DerivativeSupported, and SupportedYDifferentialDegrees returns a
        /// copy of it.
        /// </summary>
        private List<byte> currentVisibleDegrees;
        /// <summary>
        /// Degrees for which graphical objects are created, updated and removed. Nothing here
        /// changes it, so hidden degrees still have objects, which ShowAllObjectsWithSubId only
        /// hides.
        /// </summary>
        private List<byte> allSupportedDegrees;
        /// <summary>
        /// Power-of-ten split of each degree's range ratio, indexed 0..3. GetDivisorPowers leaves
        /// entries 0 and 1 at 0. GetFactors reads this field, so it must be assigned before
        /// GetFactors is called.
        /// </summary>
        private double[] divisorPower;
        private ICommand updateActualRangeChange;
        private ICommand setReferenceLinePositionCommand;
        private ICommand updateProfileCommand;
        private ICommandBase createGraphicalObjectCommand;
        /// <summary>
        /// Guard shared by the segment, graphical-object and graph-adapter property handlers. While
        /// one of them is applying updates, the others return without acting on the changes those
        /// updates raise.
        /// </summary>
        private bool refreshing;
        /// <summary>
        /// Set by SetReferenceLineInfo; SetReferenceLinePosition adds the X tooltip row only while
        /// it is true.
        /// </summary>
        private bool showToolTip;
        private IMeasureSystemAdapter measureSystemAdapterX;
        /// <summary>
        /// A single dictionary reused by several handlers. Each use clears it before filling it,
        /// and it is handed to the commands as the same instance, so its contents change with the
        /// next event that reuses it.
        /// </summary>
        private Dictionary<ParameterName, object> parameters;
        private INumberSet numberFactory;
        /// <summary>
        /// True only while OnGraphicalObjectsUpdating runs. OnGraphObjectAdapterPropertyChanged
        /// reads it to tell changes caused by an ongoing drag apart from other control-point
        /// changes.
        /// </summary>
        private bool isMouseControlling = false;
        /// <summary>
        /// Marks that the Y ranges must be recomputed. OnCommandExecutionCompleted2 and
        /// OnGraphAdapterControlUpdationResumed consume it by clearing it and calling
        /// SetRangeBasedOnAllObjects, so the many edits of one command cause a single re-range.
        /// </summary>
        private bool isScaleUpdationRequired;
        private ICommand moveControlPointCommand;
        private ICommand selectControlPointCommand;
        private ICommand selectGraphicalObjectCommand;
        private ICommand slideGraphicalObjectCommand;
        private ICommand moveSegmentCommand;
        private ICommand zoomCommand;
        private ICommand selectSegmentCommand;
        private ICommand moveSegmentBoundryCommand;

        ////Zoom Range Handling
        public EventHandler<ActualRangeChangedEventArgs> ZoomActualRangeSettingsChanged;

        /// <summary>
        /// Tooltip rows built when a selected segment's boundary changes. SetRangeBasedOnAllObjects
        /// shows them again after a re-range while any segment is selected.
        /// </summary>
        private List<ToolTipData> listTooltip;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The hosted control, created by the factory in InitializeComponent and docked to fill the
        /// view.
        /// </summary>
        private UserControl graphControl;

        /// <summary>
        /// InitializeComponent creates the graph control. The four-entry arrays let code index by
        /// degree 0..3 before the first range computation replaces them.
        /// </summary>
        public DerivedGraphView()
        {
            InitializeComponent();
            divisorPower = new double[4];

            factors = new List<double> { 0, 0, 0, 0 };
        }

        public event EventHandler OnActivate;

        public event EventHandler MousePositionChangeOnView;

        public event EventHandler MouseLeaveGraphPanel;

        /// <summary>
        /// The last mouse position, with Y converted to the value units of the selected Y scale by
        /// OnMousePositionChange. It stays null until the first mouse move.
        /// </summary>
        private XYPoint CurrentMousePosition { get; set; }

        /// <summary>
        /// Initializes the specified session.
        /// </summary>
        /// <param name="session">The session.</param>
        public override void Initialize(IViewSession session)
        {
            // Stored first because the presenter, the number set and the permission are all read
            // from it below.
            this.session = session;

            ((IPresenterSession)this.session).UserPermissionChanged += new EventHandler<UserPermissionChangedEventArgs>(OnUserPermissionChanged);

            // The presenter supplies the graph adapter and all commands used by this view.
            this._presenter = session.GetPresenter<IDerivedGraphPresenter>();
            this.parameters = new Dictionary<ParameterName, object>();

            // Used wherever graph floats or doubles must become INumber values for commands and
            // tooltips.
            numberFactory = (INumberSet)this.session.NumberSet;

            // Relies on the constructor having run InitializeComponent, which creates
            // graphControl.
            this.graph = graphControl as IGraphControl;
            // Overwritten with "DerivedGraph" later in this method, so this value lasts only until
            // then.
            this.graph.GraphName = "Derived Graph";
            this.graph.YScale.Width = 80;
            this.graphControl.Refresh();

            // The graph adapter is the source of the measure systems, graphical-object adapters
            // and segment adapters that the rest of Initialize and every handler read.
            graphAdapter = _presenter.GetAdapter<IGraphAdapter>();

            // Both lists start as degrees 1, 2 and 3. Only the visible list is rebuilt later, on
            // DerivativeSupported.
            currentVisibleDegrees = new List<byte> { 1, 2, 3 };
            allSupportedDegrees = new List<byte> { 1, 2, 3 };

            // Three default colors, one per degree in order 1, 2, 3. The control-point lists below
            // carry one extra leading entry before the same three values, and the curve colors at
            // the next block repeat these three values in the same order.
            graph.SetDefaultColors(
                new List<System.Drawing.Color>
                    {
                        System.Drawing.Color.FromArgb(-5952982),
                        System.Drawing.Color.FromArgb(-16744448),
                        System.Drawing.Color.FromArgb(-12490271)
                    }
                .AsReadOnly());
            graph.SetStartControlPointColors(
                new List<System.Drawing.Color>
                    {
                        System.Drawing.Color.FromArgb(-657931),
                        System.Drawing.Color.FromArgb(-5952982),
                        System.Drawing.Color.FromArgb(-16744448),
                        System.Drawing.Color.FromArgb(-12490271)
                    }
                .AsReadOnly());
            graph.SetEndControlPointColors(new List<System.Drawing.Color> { System.Drawing.Color.FromArgb(-657931), System.Drawing.Color.FromArgb(-5952982), System.Drawing.Color.FromArgb(-16744448), System.Drawing.Color.FromArgb(-12490271) }.AsReadOnly());

            graph.VelocityCurveColor = System.Drawing.Color.FromArgb(-5952982);
            graph.AccelerationCurveColor = System.Drawing.Color.FromArgb(-16744448);
            graph.JerkCurveColor = System.Drawing.Color.FromArgb(-12490271);

            graph.SelectionColor = System.Drawing.Color.FromArgb(2138290687);
            graph.SelectionBorderColor = System.Drawing.Color.FromArgb(-16070423);

            // Turns the engineering-unit flag on for each of the three Y scales, indexes 0, 1 and
            // 2.
            graph.YScale.SetScaleEngineeringUnit(0, true);
            graph.YScale.SetScaleEngineeringUnit(1, true);
            graph.YScale.SetScaleEngineeringUnit(2, true);
            // Y labels use the number set's display format, and the Y scale is fixed in place.
            graph.YScale.UserPrecision = numberFactory.NumberDisplayFormatString;
            graph.YScale.CanMove = false;

            // The commands must be fetched before graph events are registered, because the event
            // handlers call Execute on those command fields.
            RegisterCommand();
            RegisterShortcutKeyAction();

            // Applies the X measure system's range and actual range to every X scale;
            // RegisterAdapter applies them again together with the Y scales.
            UpdateDefaultMeasureSystems();

            this.graph.GraphName = "DerivedGraph";
            // Subscribes to the adapter and then to the graph, and finally hooks the X measure
            // system, which also sets the scale units.
            RegisterAdapter(true);
            RegisterGraphEvents(true);
            RegisterDefaultMeasureSystems(true);

            // The permission event fires only on change, so the current permission is applied once
            // here by calling the handler directly.
            OnUserPermissionChanged(this, new UserPermissionChangedEventArgs { Permission = ((IPresenterSession)this.session).UserPermission });
        }

        private void OnUserPermissionChanged(object sender, UserPermissionChangedEventArgs e)
        {
            // Only Permission.None makes the graph read-only; any other permission leaves it
            // editable.
            this.graph.IsInReadOnlyMode = e.Permission == Permission.None;
        }

        /// <summary>
        /// Always 0, which is the degree of the X axis.
        /// </summary>
        private static byte SupportedXDifferentialDegree
        {
            get
            {
                return 0;
            }
        }

        private IEnumerable<byte> SupportedYDifferentialDegrees
        {
            get
            {
                // Returns a copy, so callers keep a stable snapshot even when DerivativeSupported
                // clears and refills the list.
                return this.currentVisibleDegrees.ToArray();
            }
        }

        public bool ShowXScaleText
        {
            get
            {
                return this.graph.XScale.ShowScaleText;
            }

            // Re-lays out the X scale panel after the text flag changes, then fixes the panel
            // height at 80 and forces a redraw.
            set
            {
                this.graph.XScale.ShowScaleText = value;
                this.graph.SetXScalePanel();
                this.graph.XScale.Height = 80;
                this.graph.InvalidateAndUpdateControl(true);
            }
        }

        public void SetTimeBased(bool timeBased)
        {
            // The reference velocity is read from the applied X measure system each time the mode
            // is set, so both stay in step.
            this.graph.XScale.TimeBased = timeBased;
            var adapter = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
            this.graph.XScale.ReferenceVelocity = adapter.ReferenceVelocity.ToDouble();
            InvalidateGraphControl(true);
        }

        private void RegisterAdapter(bool register)
        {
            // Both applied systems are read before the subscriptions change, because the scale
            // setup at the end uses them on both paths.
            IMeasureSystemAdapter xAppliedMeasureSystem = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
            IMeasureSystemAdapter yAppliedMeasureSystem = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);

            if (register)
            {
                this.graphAdapter.PropertyChanged += new PropertyChangedEventHandler(this.OnGraphAdapterPropertyChanged);
                this.graphAdapter.GraphicalAdapterCollectionChanged += new CollectionChangeEventHandler(OnGraphicalAdapterCollectionChanged);
                this.graphAdapter.SegmentAdapterCollectionChanged += new CollectionChangeEventHandler(OnSegmentAdapterCollectionChanged);
                this.graphAdapter.AppliedMeasureSystemAdapterCollectionChanged += new CollectionChangeEventHandler(this.OnAppliedMeasureSystemAdapterChanged);
                this.graphAdapter.ControlUpdationSuspended += new EventHandler(this.OnGraphAdapterControlUpdationSuspended);
                this.graphAdapter.ControlUpdationResumed += new EventHandler(this.OnGraphAdapterControlUpdationResumed);
                // CommandExecutionCompleted is the point where a pending isScaleUpdationRequired
                // is turned into a re-range. The Y measure system, cast to INotifyPropertyChanged,
                // is hooked next for its Scaling changes.
                this.graphAdapter.CommandExecutionCompleted += new ExecutionCompletionEventHandler(this.OnCommandExecutionCompleted2);

                ((INotifyPropertyChanged)this.graphAdapter.GetAppliedMeasureSystemAdapter<IPlurallyMeasureSystemAdapter>(MeasurementScaleType.Y)).PropertyChanged += new PropertyChangedEventHandler(this.OnAppliedMeasurementSystemPropertyChanged);
            }
            else
            {
                this.graphAdapter.PropertyChanged -= new PropertyChangedEventHandler(this.OnGraphAdapterPropertyChanged);
                this.graphAdapter.GraphicalAdapterCollectionChanged -= new CollectionChangeEventHandler(OnGraphicalAdapterCollectionChanged);
                this.graphAdapter.SegmentAdapterCollectionChanged -= new CollectionChangeEventHandler(OnSegmentAdapterCollectionChanged);
                this.graphAdapter.AppliedMeasureSystemAdapterCollectionChanged -= new CollectionChangeEventHandler(this.OnAppliedMeasureSystemAdapterChanged);
                this.graphAdapter.ControlUpdationSuspended -= new EventHandler(this.OnGraphAdapterControlUpdationSuspended);
                this.graphAdapter.ControlUpdationResumed -= new EventHandler(this.OnGraphAdapterControlUpdationResumed);
                this.graphAdapter.CommandExecutionCompleted -= new ExecutionCompletionEventHandler(this.OnCommandExecutionCompleted2);

                ((INotifyPropertyChanged)this.graphAdapter.GetAppliedMeasureSystemAdapter<IPlurallyMeasureSystemAdapter>(MeasurementScaleType.Y)).PropertyChanged -= new PropertyChangedEventHandler(this.OnAppliedMeasurementSystemPropertyChanged);
            }

            //// Any associated settings of X-Measurement system settings.
            //// Set Y-Scale parameter settings to Appropiate Y-Measurement system.
            this.graph.XScale.ScaleName = "x";
            // The names and units below, and the X and Y scale updates, run for both register and
            // unregister, so unregistering also resets the scales.
            this.graph.XScale.ScaleUnit = xAppliedMeasureSystem.Unit;

            this.graph.YScale.ScaleName = "y";
            this.graph.YScale.ScaleUnit = yAppliedMeasureSystem.Unit;

            // UpdateYScale gives each of the three Y scales a widened copy of the Y range;
            // SetRangeBasedOnAllObjects later replaces their actual ranges.
            this.UpdateXScale(xAppliedMeasureSystem);
            this.UpdateYScale(yAppliedMeasureSystem);
        }

        private void RegisterCommand()
        {
            // InitializeCommands must run before GetCommand. CommandAdded is hooked so that a
            // creation command added later still reaches OnCommandAdded.
            this._presenter.InitializeCommands(this);
            this._presenter.CommandAdded += new EventHandler<CommandCollectionChangedEventArgs>(this.OnCommandAdded);
            // Each command is looked up by its name together with ViewName, so these fields hold
            // the instances bound to this view.
            this.selectGraphicalObjectCommand = this._presenter.GetCommand("SelectGraphicalObject", this.ViewName);
            this.selectControlPointCommand = this._presenter.GetCommand("SelectControlPoint", this.ViewName);
            this.moveControlPointCommand = this._presenter.GetCommand("MoveControlPoint", this.ViewName);
            this.updateActualRangeChange = this._presenter.GetCommand("UpdateActualRangeChange", this.ViewName);
            this.setReferenceLinePositionCommand = this._presenter.GetCommand("SetReferenceLinePosition", this.ViewName);
            this.zoomCommand = this._presenter.GetCommand("Zoom", this.ViewName);
            this.selectSegmentCommand = this._presenter.GetCommand("SelectSegment", this.ViewName);
            this.moveSegmentBoundryCommand = this._presenter.GetCommand("MoveSegmentBoundary", this.ViewName);
            this.updateProfileCommand = this._presenter.GetCommand("UpdateProfile", this.ViewName);
            this.slideGraphicalObjectCommand = this._presenter.GetCommand("SlideGraphicalObject", this.ViewName);
            this.moveSegmentCommand = this._presenter.GetCommand("MoveSegments", this.ViewName);

            // Only the zoom command gets start and completion notifications, which suspend and
            // resume graph updates around each zoom.
            this.RegisterCommandExecutionNotification(this.zoomCommand);
        }

        private void RegisterGraphEvents(bool register)
        {
            if (register)
            {
                // The unregister branch removes the same handlers that the register branch adds.
                this.graphControl.ClientSizeChanged += new EventHandler(this.OnGraphScaleSizeChanged);
                this.graph.CreationStateUpdated += new EventHandler<CreationStateUpdatedEventArgs>(this.OnCreationStateUpdated);
                this.graph.ActualRangeChanging += new EventHandler<ActualRangeChangedEventArgs>(this.OnActualRangeChanging);
                this.graph.ActualRangeChanged += new EventHandler<ActualRangeChangedEventArgs>(this.OnActualRangeChanged);
                this.graph.ReferenceLinePositionChanged += new EventHandler<ReferenceLinePositionEventArgs>(this.OnReferenceLinePositionChanged);
                this.graph.ProfileChanged += new EventHandler<ProfileChangedEventArgs>(this.OnProfileChanged);
                this.graph.GraphicalObjectSelectionChanged += new EventHandler<GraphicalObjectSelectionChangedEventArgs>(this.OnGraphicalObjectSelectionChanged);
                this.graph.GraphicalObjectsUpdating += new EventHandler<GraphicalObjectsUpdatingEventArgs>(this.OnGraphicalObjectsUpdating);
                this.graph.GraphicalObjectsUpdated += new EventHandler<GraphicalObjectsUpdatedEventArgs>(this.OnGraphicalObjectsUpdated);
                this.graph.MousePositionChange += new EventHandler<MousePositionChangeEventArgs>(this.OnMousePositionChange);
                this.graph.MousePositionLeave += new EventHandler<EventArgs>(this.OnMousePositionLeave);
                this.graph.GraphControlActivated += new EventHandler(this.OnGraphControlFocused);
                this.graph.Zoomed += new EventHandler<SelectionRectangleChangedEventArgs>(this.OnZoom);
                this.graph.EditingStatusChanged += new EventHandler<ControlEditingEventArgs>(graph_EditingStatusChanged);
                this.graph.SegmentSelected += new EventHandler<SegmentSelectionChangedEventArgs>(OnSegmentSelected);
                this.graph.SegmentObjectUpdating += new EventHandler<GraphicalObjectsUpdatingEventArgs>(OnSegmentObjectUpdating);
                this.graph.SegmentObjectUpdated += new EventHandler<GraphicalObjectsUpdatedEventArgs>(OnSegmentObjectUpdated);
                this.graph.ShortcutKeyPress += new EventHandler<ActionNameEventArgs>(this.OnShortcutKeyPress);
                this.graph.ScaleChanged += new EventHandler(OnGraphScaleChanged);
            }
            else
            {
                this.graphControl.ClientSizeChanged -= new EventHandler(this.OnGraphScaleSizeChanged);
                this.graph.CreationStateUpdated -= new EventHandler<CreationStateUpdatedEventArgs>(this.OnCreationStateUpdated);
                this.graph.ActualRangeChanging -= new EventHandler<ActualRangeChangedEventArgs>(this.OnActualRangeChanging);
                this.graph.ActualRangeChanged -= new EventHandler<ActualRangeChangedEventArgs>(this.OnActualRangeChanged);
                this.graph.ReferenceLinePositionChanged -= new EventHandler<ReferenceLinePositionEventArgs>(this.OnReferenceLinePositionChanged);
                this.graph.ProfileChanged -= new EventHandler<ProfileChangedEventArgs>(this.OnProfileChanged);
                this.graph.GraphicalObjectSelectionChanged -= new EventHandler<GraphicalObjectSelectionChangedEventArgs>(this.OnGraphicalObjectSelectionChanged);
                this.graph.GraphicalObjectsUpdating -= new EventHandler<GraphicalObjectsUpdatingEventArgs>(this.OnGraphicalObjectsUpdating);
                this.graph.GraphicalObjectsUpdated -= new EventHandler<GraphicalObjectsUpdatedEventArgs>(this.OnGraphicalObjectsUpdated);
                this.graph.MousePositionChange -= new EventHandler<MousePositionChangeEventArgs>(this.OnMousePositionChange);
                this.graph.MousePositionLeave -= new EventHandler<EventArgs>(this.OnMousePositionLeave);
                this.graph.Zoomed -= new EventHandler<SelectionRectangleChangedEventArgs>(this.OnZoom);
                this.graph.GraphControlActivated -= new EventHandler(this.OnGraphControlFocused);
                this.graph.EditingStatusChanged -= new EventHandler<ControlEditingEventArgs>(this.graph_EditingStatusChanged);
                this.graph.SegmentSelected -= new EventHandler<SegmentSelectionChangedEventArgs>(OnSegmentSelected);
                this.graph.SegmentObjectUpdating -= new EventHandler<GraphicalObjectsUpdatingEventArgs>(OnSegmentObjectUpdating);
                this.graph.SegmentObjectUpdated -= new EventHandler<GraphicalObjectsUpdatedEventArgs>(OnSegmentObjectUpdated);
                this.graph.ShortcutKeyPress -= new EventHandler<ActionNameEventArgs>(this.OnShortcutKeyPress);
                this.graph.ScaleChanged -= new EventHandler(OnGraphScaleChanged);
            }
        }

        private void OnGraphScaleChanged(object sender, EventArgs e)
        {
            // The Y unit depends on which Y scale is selected, so every scale change refreshes
            // both units.
            SetGraphUnit();
        }

        private void OnGraphScaleSizeChanged(object sender, EventArgs e)
        {
        }

        private void ApplyDefaultMeasureSystems()
        {
            // Same X update as UpdateDefaultMeasureSystems, done through ResizeXScale.
            this.measureSystemAdapterX = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
            this.ResizeXScale(this.measureSystemAdapterX);
        }

        private void ResizeXScale(IMeasureSystemAdapter measureSystemAdapter)
        {
            // Gives every X scale the same range and actual range, setting the range before the
            // actual range.
            for (byte index = 0; index < this.graph.XScaleCount; index++)
            {
                this.graph.SetRange(index, ScaleType.ScaleX, measureSystemAdapter.RangeMin.ToSingle(), measureSystemAdapter.RangeMax.ToSingle());
                this.graph.SetActualRange(index, ScaleType.ScaleX, measureSystemAdapter.ActualRangeMin.ToSingle(), measureSystemAdapter.ActualRangeMax.ToSingle());
            }
        }

        private void OnCommandAdded(object sender, CommandCollectionChangedEventArgs eventArgs)
        {
            ICommandBase command = eventArgs.Command;
            // Only a command named CreateGraphicalObject that belongs to ParentGraphView is kept.
            // Until one is added, createGraphicalObjectCommand stays null and
            // OnCreationStateUpdated hands null to the presenter.
            if (this._presenter.GetRelatedView(command) is ParentGraphView)
            {
                if (command.Name == "CreateGraphicalObject")
                {
                    this.createGraphicalObjectCommand = command;
                }
            }
        }

        private void graph_EditingStatusChanged(object sender, ControlEditingEventArgs e)
        {
            // Mirrors the control's editing status; the SelectedControlPointIndex handling acts
            // only while this is true.
            this.IsInEditModeCurrently = e.InInEditModeCurrently;
        }

        private static void RefreshView()
        {
        }

        private void UpdateDefaultMeasureSystems()
        {
            // Keeps the X adapter in measureSystemAdapterX and pushes its ranges to every X scale.
            this.measureSystemAdapterX = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
            this.UpdateXScale(this.measureSystemAdapterX);
        }

        private void RegisterDefaultMeasureSystems(bool register)
        {
            // Only the applied X measure system is hooked here; Y systems are hooked as they are
            // added in OnAppliedMeasureSystemAdapterChanged.
            IMeasureSystemAdapter measureSystemAdapter = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
            if (register)
            {
                measureSystemAdapter.PropertyChanged += new PropertyChangedEventHandler(this.OnDefaultMeasureSystemAdapterPropertyChanged);
            }
            else
            {
                measureSystemAdapter.PropertyChanged -= new PropertyChangedEventHandler(this.OnDefaultMeasureSystemAdapterPropertyChanged);
            }

            // Runs on both paths, so the X and Y units are refreshed even when unhooking.
            this.SetGraphUnit();
        }

        private void OnGraphicalAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Elements that are not curve adapters are ignored, and neither the graph nor the flag
            // changes for them.
            IGraphicalObjectAdapter discreteObjectAdapter = e.Element as IGraphicalObjectAdapter;
            if (discreteObjectAdapter != null)
            {
                if (e.Action == CollectionChangeAction.Add)
                {
                    // New objects are created as static; the X and Y values follow in the next
                    // re-range.
                    this.AddSingleObject(discreteObjectAdapter, true);
                }
                else if (e.Action == CollectionChangeAction.Remove)
                {
                    this.RemoveSingleObject(discreteObjectAdapter);
                }

                // Either change alters the overall Y extremes, so the next command completion
                // recomputes every range.
                this.isScaleUpdationRequired = true;
            }
        }

        private void OnSegmentAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Don't capture the changes, if it is a Refreshing cycle
                if (this.refreshing)
                {
                    return;
                }

                this.Refreshing = true;
                var args = e as NotifierPropertyChangedEventArgs;
                if (args != null)
                {
                    // Only segment adapters are handled; any other source falls through, and the
                    // finally block still clears Refreshing.
                    var adapter = args.OriginalSource as ISegmentAdapter;
                    if (adapter != null)
                    {
                        ISegment segment = this.graph.GetSegment(adapter.SegmentId);
                        // The segment's two control points lie on y = 0 at its start and end
                        // positions, as built by GetSegmentControlPoints.
                        var newControlPoints = this.GetSegmentControlPoints(adapter.Position, adapter.EndPosition);
                        switch (e.PropertyName)
                        {
                            case "IsSelected":
                                // Segments without the controllable capability skip the
                                // control-point steps but still change selection.
                                IControllableObject ctrlObjSegment = segment.GetCapabilityModule<IControllableObject>();
                                if (ctrlObjSegment != null)
                                {
                                    ctrlObjSegment.SetControlPoints(segment, newControlPoints);
                                }

                                this.graph.SelectSegment(adapter.SegmentId, adapter.IsSelected);
                                // True only when this segment is selected, its component adapter
                                // is selected with SelectionState.YWholeScale, and, if there is a
                                // right neighbour, that neighbour's component adapter is too. Only
                                // the right neighbour's color is changed.
                                var beClrYellowSeg = adapter.IsSelected;
                                if (this.graphAdapter.GetComponentAdapterBySegmentId(adapter.SegmentId).IsSelected != SelectionState.YWholeScale)
                                {
                                    beClrYellowSeg = false;
                                }

                                if (adapter.RightSegmentAdapter != null && this.graphAdapter.GetComponentAdapterBySegmentId(adapter.RightSegmentAdapter.SegmentId).IsSelected != SelectionState.YWholeScale)
                                {
                                    beClrYellowSeg = false;
                                }

                                if (adapter.RightSegmentAdapter != null)
                                {
                                    this.graph.ChangeSegmentColor(adapter.RightSegmentAdapter.SegmentId, beClrYellowSeg);
                                }

                                // The handle location is reset only when the segment has the
                                // controllable module.
                                if (ctrlObjSegment != null)
                                {
                                    // Puts the handle back on the first control point (the segment
                                    // start) with no selection.
                                    ctrlObjSegment.SetControlPointLocation(segment, Selection.None, 0, newControlPoints[0], newControlPoints[0]);
                                }

                                this.InvalidateGraphControl(false);
                                break;
                            // Shows or hides each degree's left and right control points by
                            // whether the segment's margin settings are read-only at that degree.
                            case "MarginValueSettingSynchronized":
                                var componentAdap = this.graphAdapter.GetComponentAdapterBySegmentId(adapter.SegmentId) as IDiscreteGraphicalObjectAdapter;
                                if (componentAdap != null)
                                {
                                    foreach (var degree in this.allSupportedDegrees)
                                    {
                                        var discreteAdapter = componentAdap as IDescribableGraphicalObjectAdapter;
                                        var graphicalObject = this.graph.GetGraphicalObject(componentAdap.ComponentId, degree);
                                        // Degrees whose adapter has no control points at that
                                        // degree are skipped.
                                        if (graphicalObject != null && discreteAdapter.GetControlPoints(degree).ToPointFArray().Length != 0)
                                        {
                                            var isLeftVisible = !adapter.IsMarginValueSettingReadOnly(SegmentConfigurationType.Left, degree);
                                            var isRightVisible = !adapter.IsMarginValueSettingReadOnly(SegmentConfigurationType.Right, degree);
                                            var ctrlObj = graphicalObject.GetCapabilityModule<IControllableObject>();
                                            // Visibility is changed only when exactly one
                                            // graphical object is selected.
                                            if (ctrlObj != null && this.graph.SelectedGraphicalObjects.Count == 1)
                                            {
                                                ctrlObj.SetControlPointVisibility(0, isLeftVisible);
                                                // The right-hand point is index 1 and is touched
                                                // only when the component has more than one control
                                                // point.
                                                if (componentAdap.ControlPoints.Count > 1)
                                                {
                                                    ctrlObj.SetControlPointVisibility(1, isRightVisible);
                                                }

                                                this.InvalidateGraphControl(true);
                                            }
                                        }
                                    }
                                }

                                break;
                            case "Boundary":
                                // The segment's control points are refreshed before the boundary
                                // is moved, so the handles match the new start and end.
                                IControllableObject ctrlObj1 = segment.GetCapabilityModule<IControllableObject>();
                                if (ctrlObj1 != null)
                                {
                                    ctrlObj1.SetControlPoints(segment, newControlPoints);
                                }

                                // The boundary is given as the start position plus the width, both
                                // converted to float.
                                this.graph.SetBoundary(adapter.SegmentId, adapter.Position.ToSingle(), adapter.Width.ToSingle());

                                // A selected segment gets an X tooltip showing its end position,
                                // and the rows are kept in listTooltip for redisplay after a
                                // re-range.
                                if (adapter.IsSelected)
                                {
                                    this.listTooltip = new List<ToolTipData>();
                                    this.listTooltip.Add(new ToolTipData
                                    {
                                        Caption = "X",
                                        CaptionFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Bold),
                                        CaptionForeColor = System.Drawing.Color.Black,
                                        Value = adapter.EndPosition.ToString(),
                                        ValueFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                        ValueForeColor = System.Drawing.Color.Black,
                                        Unit = this.graph.XScale.ScaleUnit,
                                        UnitFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                        UnitForeColor = System.Drawing.Color.Black,
                                    });

                                    // The tooltip is drawn only once a mouse position is known and
                                    // the reference line is not in automatic mode.
                                    if (this.CurrentMousePosition.X != null && !this.graph.AutoReferenceMode)
                                    {
                                        this.graph.UpdateToolTip(this.CurrentMousePosition.ToPointF(), ToolTipPriority.Moderate, this.listTooltip.ToArray());
                                    }
                                }

                                this.InvalidateGraphControl(false);
                                break;
                            case "Index":
                                // Lets the segment check, by its own id, whether it is now the
                                // last segment.
                                segment.CheckLastSegment(segment.Id.Id);
                                this.InvalidateGraphControl(true);
                                break;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every path, including the early return above.
                this.Refreshing = false;
            }
        }

        /// <summary>
        /// Builds the two points of a segment bar at y = 0: start 10 and end 25 give (10, 0) and
        /// (25, 0).
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected PointF[] GetSegmentControlPoints(INumber startPosition, INumber endPosition)
        {
            return new PointF[] { new PointF(startPosition.ToSingle(), 0), new PointF(endPosition.ToSingle(), 0) };
        }

        private void RemoveSingleObject(IGraphicalObjectAdapter discreteObjectAdapter)
        {
            // Null adapters are ignored. The property handler is unhooked first, then the object
            // of each degree is removed by component id and degree.
            if (discreteObjectAdapter != null)
            {
                ((INotifyPropertyChanged)discreteObjectAdapter).PropertyChanged -= new PropertyChangedEventHandler(this.OnGraphObjectAdapterPropertyChanged);
                foreach (byte supportedDifferentialDegree in this.allSupportedDegrees)
                {
                    this.graph.RemoveGraphicalObject(discreteObjectAdapter.ComponentId, supportedDifferentialDegree);
                }
            }
        }

        private void AddSingleObject(IGraphicalObjectAdapter discreteObjectAdapter, bool isStatic)
        {
            // The handler is hooked before the objects exist; OnGraphObjectAdapterPropertyChanged
            // checks for a missing object at each degree.
            if (discreteObjectAdapter != null)
            {
                ((INotifyPropertyChanged)discreteObjectAdapter).PropertyChanged += new PropertyChangedEventHandler(this.OnGraphObjectAdapterPropertyChanged);
                // Asks every component adapter to update its control points before the new objects
                // read them.
                this.RefreshScale();
                foreach (byte supportedDifferentialDegree in this.allSupportedDegrees)
                {
                    // Each degree gets its own edit permissions, so a curve can be movable at one
                    // degree and fixed at another.
                    Operabilities operabilities = GetOperabilities(supportedDifferentialDegree, discreteObjectAdapter);
                    IGraphicalObject graphicalObject = this.graph.CreateGraphicalObject(discreteObjectAdapter.ComponentId, supportedDifferentialDegree, operabilities, isStatic);
                    var controllableObject = graphicalObject.GetCapabilityModule<IControllableObject>();
                    if (controllableObject != null)
                    {
                        // Control points are set as the adapter returns them;
                        // PlotInternalPointsBasedOnNewRange later rewrites them divided by the
                        // degree's ratio.
                        controllableObject.SetControlPoints(graphicalObject, discreteObjectAdapter.GetControlPoints(supportedDifferentialDegree).ToPointFArray());
                    }

                    // Internal points are divided by factors[d] * 10^divisorPower[d], the degree's
                    // range over the degree-1 range, so every degree is plotted in degree-1 units.
                    // With ratio 40, a value of 20000 is plotted at 500.
                    var points = discreteObjectAdapter.GetInternalPoints(supportedDifferentialDegree, discreteObjectAdapter.MinimumPoints, x => x.Div(factors[supportedDifferentialDegree] * Math.Pow(10, divisorPower[supportedDifferentialDegree])));
                    graphicalObject.SetInternalPoints(points.ToPointFArray());
                }
            }
        }

        /// <summary>
        /// Degree-1 curves of an adapter of type IMotionCycleObjectAdapter are editable when either
        /// the start or the end velocity condition is writable. Other adapters, and degrees 2 and
        /// 3, need both start and end interfaces with both conditions writable. Any other degree
        /// gets None.
        /// </summary>
        private static Operabilities GetOperabilities(byte supportedDifferentialDegree, IGraphicalObjectAdapter discreteObjectAdapter)
        {
            switch (supportedDifferentialDegree)
            {
                case 1:
                    var objAdapter1 = discreteObjectAdapter as ITrajectoryObjectAdapter;
                    var objAdapter2 = discreteObjectAdapter as ITrajectoryToCyclicTransitionObjectAdapter;

                    if (discreteObjectAdapter is IMotionCycleObjectAdapter)
                    {
                        if ((objAdapter1 != null && !objAdapter1.IsVelocityStartConditionReadOnly) || (objAdapter2 != null && !objAdapter2.IsVelocityEndConditionReadOnly))
                        {
                            return Operabilities.HorizontalMove | Operabilities.DeviceCapabilityEdit;
                        }
                    }
                    else
                        if (objAdapter2 != null && objAdapter1 != null && !objAdapter1.IsVelocityStartConditionReadOnly && !objAdapter2.IsVelocityEndConditionReadOnly)
                        {
                            return Operabilities.HorizontalMove | Operabilities.DeviceCapabilityEdit;
                        }

                    return Operabilities.None;
                case 2:
                    var objAdapter3 = discreteObjectAdapter as IAccelerationStartConditionAdapter;
                    var objAdapter4 = discreteObjectAdapter as IAccelerationEndConditionAdapter;

                    // Both acceleration interfaces must be present and neither condition
                    // read-only.
                    if (objAdapter4 != null && objAdapter3 != null && !objAdapter3.IsAccelerationStartConditionReadOnly && !objAdapter4.IsAccelerationEndConditionReadOnly)
                    {
                        return Operabilities.HorizontalMove | Operabilities.DeviceCapabilityEdit;
                    }

                    return Operabilities.None;

                case 3:
                    var objAdapter5 = discreteObjectAdapter as IJerkStartConditionAdapter;
                    var objAdapter6 = discreteObjectAdapter as IJerkEndConditionAdapter;

                    // Both jerk interfaces must be present and neither condition read-only.
                    if (objAdapter6 != null && objAdapter5 != null && !objAdapter5.IsJerkStartConditionReadOnly && !objAdapter6.IsJerkEndConditionReadOnly)
                    {
                        return Operabilities.HorizontalMove | Operabilities.DeviceCapabilityEdit;
                    }

                    return Operabilities.None;
                default:
                    return Operabilities.None;
            }
        }

        /// <summary>
        /// Mirrors one curve adapter's property change onto its graphical objects at all three
        /// degrees. The property name selects what is refreshed.
        /// </summary>
        public void OnGraphObjectAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                ////// Don't capture the changes, if it is a Refreshing cycle
                if (this.refreshing)
                {
                    return;
                }

                this.Refreshing = true;
                var args = e as NotifierPropertyChangedEventArgs;
                if (args != null)
                {
                    var discreteObjectAdapter = args.OriginalSource as IGraphicalObjectAdapter;

                    if (discreteObjectAdapter != null)
                    {
                        foreach (byte supportedDifferentialDegree in this.allSupportedDegrees)
                        {
                            PointF[] controlPoints;

                            if (discreteObjectAdapter != null)
                            {
                                // IDescribableGraphicalObjectAdapter and IGraphicalObjectAdapter
                                // name the same interface, so this cast keeps the type and only
                                // reads the degree-specific control points.
                                controlPoints = ((IDescribableGraphicalObjectAdapter)discreteObjectAdapter).GetControlPoints(supportedDifferentialDegree).ToPointFArray();
                            }
                            else
                            {
                                controlPoints = discreteObjectAdapter.ControlPoints.ToPointFArray();
                            }

                            // Degrees without an object on the graph are skipped.
                            IGraphicalObject obj = this.graph.GetGraphicalObject(discreteObjectAdapter.ComponentId, supportedDifferentialDegree);
                            if (obj != null)
                            {
                                switch (e.PropertyName)
                                {
                                    case "IsSelected":
                                        // Control-point visibility is adjusted and a re-range
                                        // requested only when the object is not selected as
                                        // SelectionState.XYWholeScale.
                                        if (discreteObjectAdapter.IsSelected != SelectionState.XYWholeScale)
                                        {
                                            if (((IDescribableGraphicalObjectAdapter)discreteObjectAdapter).GetControlPoints(supportedDifferentialDegree).ToPointFArray().Length != 0)
                                            {
                                                // The margin settings of the component's segment
                                                // decide which of its control points are shown at
                                                // this degree.
                                                var segmentId = this.graphAdapter.GetSegmentIdByComponentId(discreteObjectAdapter.ComponentId);
                                                var segAdap = this.graphAdapter.GetSegmentAdapter(segmentId);
                                                if (segAdap != null)
                                                {
                                                    var isLeftVisible = !segAdap.IsMarginValueSettingReadOnly(SegmentConfigurationType.Left, supportedDifferentialDegree);
                                                    var isRightVisible = !segAdap.IsMarginValueSettingReadOnly(SegmentConfigurationType.Right, supportedDifferentialDegree);
                                                    var ctrlObj = obj.GetCapabilityModule<IControllableObject>();
                                                    // Visibility changes only with at most one object
                                                    // selected.
                                                    if (ctrlObj != null && this.graph.SelectedGraphicalObjects.Count <= 1)
                                                    {
                                                        if (discreteObjectAdapter is IMotionCycleObjectAdapter)
                                                        {
                                                            // Motion-cycle objects have only control point 0:
                                                            // unflipped it follows the left margin setting,
                                                            // horizontally flipped the right one.
                                                            ctrlObj.SetControlPointVisibility(0, !ctrlObj.FlipState.HasFlag(FlipStates.Horizontal) ? isLeftVisible : isRightVisible);
                                                        }
                                                        else
                                                        {
                                                            ctrlObj.SetControlPointVisibility(0, isLeftVisible);
                                                            ctrlObj.SetControlPointVisibility(1, isRightVisible);
                                                        }
                                                    }
                                                }
                                            }

                                            this.isScaleUpdationRequired = true;
                                        }

                                        // GetSelection maps the degree to the selection state that
                                        // ToBool checks, so each degree's object is selected only
                                        // for its own state.
                                        this.graph.SelectGraphicalObject(discreteObjectAdapter.ComponentId, supportedDifferentialDegree, discreteObjectAdapter.IsSelected.ToBool(GetSelection(supportedDifferentialDegree)), false);
                                        this.InvalidateGraphControl(false);
                                        break;
                                    case "CropRatio":
                                    case "ControlPoints":
                                        // During a drag, the object is redrawn at once with the
                                        // current ratios and the Y ranges stay fixed; outside a
                                        // drag, a re-range is only requested.
                                        if (this.isMouseControlling)
                                        {
                                            this.isScaleUpdationRequired = false;
                                            var ctrlObj = obj.GetCapabilityModule<IControllableObject>();
                                            if (ctrlObj != null)
                                            {
                                                if (controlPoints != null && controlPoints.Length > 0)
                                                {
                                                    // Only Y is divided by the ratio; X is already in
                                                    // X-scale units. With ratio 40, a point at (2, 8000)
                                                    // becomes (2, 200).
                                                    var temp = new List<PointF>();
                                                    for (int ctrPointCtr = 0; ctrPointCtr < controlPoints.Length; ctrPointCtr++)
                                                    {
                                                        temp.Add(new PointF
                                                        {
                                                            X = controlPoints[ctrPointCtr].X,
                                                            Y = (float)(controlPoints[ctrPointCtr].Y / (factors[supportedDifferentialDegree] * Math.Pow(10, divisorPower[supportedDifferentialDegree]))),
                                                        });
                                                    }

                                                    ctrlObj.SetControlPoints(obj, temp.ToArray(), true);
                                                }
                                            }

                                            if (discreteObjectAdapter != null)
                                            {
                                                // Internal points are rebuilt with the same ratio as
                                                // the control points above.
                                                var points = discreteObjectAdapter.GetInternalPoints(supportedDifferentialDegree, discreteObjectAdapter.MinimumPoints, x => x.Div(factors[supportedDifferentialDegree] * Math.Pow(10, divisorPower[supportedDifferentialDegree])));
                                                obj.SetInternalPoints(points.ToPointFArray());
                                            }

                                            this.InvalidateGraphControl(false);
                                        }
                                        else
                                        {
                                            // Outside a drag, the new values are drawn by the
                                            // re-range at the next command completion.
                                            this.isScaleUpdationRequired = true;
                                        }

                                        break;
                                    // Redraws control and internal points at once and also
                                    // requests a re-range, since the curve's extremes may have
                                    // changed.
                                    case "Lambda":
                                        var objCtrl = obj.GetCapabilityModule<IControllableObject>();
                                        if (objCtrl != null)
                                        {
                                            if (controlPoints != null && controlPoints.Length > 0)
                                            {
                                                var temp = new List<PointF>();
                                                for (int ctrPointCtr = 0; ctrPointCtr < controlPoints.Length; ctrPointCtr++)
                                                {
                                                    temp.Add(new PointF
                                                    {
                                                        X = controlPoints[ctrPointCtr].X,
                                                        Y = (float)(controlPoints[ctrPointCtr].Y / (factors[supportedDifferentialDegree] * Math.Pow(10, divisorPower[supportedDifferentialDegree]))),
                                                    });
                                                }

                                                objCtrl.SetControlPoints(obj, temp.ToArray(), true);
                                            }
                                        }

                                        // Internal points are rebuilt only when the source also
                                        // implements ILambdaDiscreteGraphicalObjectAdapter.
                                        var discreteObjectAdapter2 = discreteObjectAdapter as ILambdaDiscreteGraphicalObjectAdapter;
                                        if (discreteObjectAdapter2 != null)
                                        {
                                            var points = discreteObjectAdapter2.GetInternalPoints(supportedDifferentialDegree, discreteObjectAdapter2.MinimumPoints, x => x.Div(factors[supportedDifferentialDegree] * Math.Pow(10, divisorPower[supportedDifferentialDegree])));
                                            obj.SetInternalPoints(points.ToPointFArray());
                                        }

                                        this.isScaleUpdationRequired = true;
                                        this.InvalidateGraphControl(false);

                                        break;
                                    case "SelectedControlPointIndex":
                                        var ctrlObj2 = obj.GetCapabilityModule<IControllableObject>();
                                        if (ctrlObj2 != null)
                                        {
                                            // An index of -1 clears the control-point selection on
                                            // the object.
                                            if (discreteObjectAdapter.SelectedControlPointIndex == -1)
                                            {
                                                ctrlObj2.SetControlPointLocation(obj, Selection.ControlPoint, -1, null, null);
                                            }
                                            else if (this.IsInEditModeCurrently && discreteObjectAdapter.IsSelected.ToBool(GetSelection(supportedDifferentialDegree)) && this.graphAdapter.ActiveView.ViewName == this.ViewName && discreteObjectAdapter.SelectedControlPointIndex < controlPoints.Length)
                                            {
                                                // The point is moved only while editing, when the
                                                // object is selected at this degree, this view is
                                                // the active view and the index lies within the
                                                // control points.
                                                ctrlObj2.SetControlPoints(obj, controlPoints, true);
                                                var newPosition = controlPoints[discreteObjectAdapter.SelectedControlPointIndex];
                                                ctrlObj2.SetControlPointLocation(obj, Selection.None, discreteObjectAdapter.SelectedControlPointIndex, newPosition, newPosition);
                                            }
                                        }

                                        this.InvalidateGraphControl(false);
                                        break;
                                    case "HorizontalFlip":
                                        var ctrlObjectH = obj.GetCapabilityModule<IControllableObject>();
                                        if (ctrlObjectH != null)
                                        {
                                            // The flip state is toggled, so each notification
                                            // reverses the previous state.
                                            ctrlObjectH.ToggleFlipState(FlipStates.Horizontal);
                                        }

                                        break;
                                    case "VerticalFlip":
                                        var ctrlObjectV = obj.GetCapabilityModule<IControllableObject>();
                                        if (ctrlObjectV != null)
                                        {
                                            ctrlObjectV.ToggleFlipState(FlipStates.Vertical);
                                        }

                                        break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                this.Refreshing = false;
            }
        }

        /// <summary>
        /// Degree 0 maps to the whole XY selection and 1..3 to the velocity, acceleration and jerk
        /// states; any other value maps to YWholeScale.
        /// </summary>
        private static SelectionState GetSelection(byte derivationDegree)
        {
            switch (derivationDegree)
            {
                case 0:
                    return SelectionState.XYWholeScale;
                case 1:
                    return SelectionState.XvelY;
                case 2:
                    return SelectionState.XaccY;
                case 3:
                    return SelectionState.XjerkY;
                default:
                    return SelectionState.YWholeScale;
            }
        }

        /// <summary>
        /// Raises VerticalScaleFactor to the degree by repeated multiplication from 1: factor 2 at
        /// degree 3 gives 2 * 2 * 2 = 8, and degree 0 gives 1. A null adapter gives null.
        /// </summary>
        private static INumber GetVerticalScaleFactor(byte supportedDifferentialDegree, IGraphicalObjectAdapter discreteObjectAdapter)
        {
            if (discreteObjectAdapter != null)
            {
                INumber retVal = ((IDiscreteGraphicalObjectAdapter)discreteObjectAdapter).NumberFactory.CreateNumber(1);

                for (int i = 0; i < supportedDifferentialDegree; i++)
                {
                    retVal = retVal.Mul(discreteObjectAdapter.VerticalScaleFactor);
                }

                return retVal;
            }

            return null;
        }

        private static void SetRangeBasedOnCurrentObject()
        {
        }

        private void SetRangeBasedOnAllObjects()
        {
            //// check the Model exist
            //// Showing list items in degree 0-display
            if (this.graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Any())
            {
                var ranges = this.FindRanges();

                // Divisor powers come from the ranges before the margin is added, and must be
                // stored before GetFactors reads them.
                this.divisorPower = GetDivisorPowers(ranges.AsReadOnly());

                for (int i = 0; i < ranges.Count; i++)
                {
                    // Adds the 10% margin in place: 500 becomes 550, 20000 becomes 22000.
                    ranges[i] = ranges[i].Add(ranges[i].Mul(this.scaleMargin));
                }

                // With margined ranges 550, 550, 22000 and 3300000 and powers 0, 0, 2, 4, the
                // factors are 1, 1, 0.4 and 0.6.
                this.factors = GetFactors(ranges.AsReadOnly());

                // Y scale i shows degree i + 1, symmetric about zero: with the numbers above,
                // ±550, ±22000 and ±3300000.
                this.graph.SetActualRange(0, ScaleType.ScaleY, ranges[1].Mul(-1).ToSingle(), ranges[1].ToSingle());
                this.graph.SetActualRange(1, ScaleType.ScaleY, ranges[2].Mul(-1).ToSingle(), ranges[2].ToSingle());
                this.graph.SetActualRange(2, ScaleType.ScaleY, ranges[3].Mul(-1).ToSingle(), ranges[3].ToSingle());

                // The units are refreshed and the graph synchronised before the curves are
                // replotted with the new factors.
                this.SetGraphUnit();
                this.graph.Synchronize();

                this.PlotInternalPointsBasedOnNewRange();

                // The segment tooltip built on the last boundary change is shown again, under the
                // same mouse and reference-mode conditions as when it was built.
                if (this.graphAdapter.AllSegmentAdapters.Any(s => s.IsSelected) && this.listTooltip != null)
                {
                    if (this.CurrentMousePosition.X != null && !this.graph.AutoReferenceMode)
                    {
                        this.graph.UpdateToolTip(this.CurrentMousePosition.ToPointF(), ToolTipPriority.Moderate, this.listTooltip.ToArray());
                    }
                }

                this.graph.InvalidateAndUpdateControl(true);
            }
        }

        /// <summary>
        /// Divides each range by the first one and by ten to that entry's divisor power, reading
        /// the divisorPower field. An empty input gives an empty list. For 22000 with first range
        /// 550 and power 2: 22000 / (550 * 100) = 0.4.
        /// </summary>
        private List<double> GetFactors(ReadOnlyCollection<INumber> readOnlyCollection)
        {
            var enumerator = readOnlyCollection.GetEnumerator();
            byte index = 0;
            List<double> factorList = new List<double>();
            if (readOnlyCollection.Count() > 0)
            {
                while (enumerator.MoveNext())
                {
                    factorList.Add(enumerator.Current.ToDouble() / (readOnlyCollection[0].ToDouble() * Math.Pow(10, divisorPower[index])));
                    index++;
                }
            }

            return factorList;
        }

        /// <summary>
        /// The Y unit comes from the degree one above the selected Y scale index, or is empty when
        /// the Y system is not an IPlurallyMeasureSystemAdapter.
        /// </summary>
        private void SetGraphUnit()
        {
            this.graph.XScale.ScaleUnit = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X).Unit;
            var appliedMeasureSystem = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y) as IPlurallyMeasureSystemAdapter;

            this.graph.YScale.ScaleUnit = appliedMeasureSystem != null ? appliedMeasureSystem.GetScaleUnit((byte)(this.graph.YScale.SelectedScale + 1)) : "";
        }

        /// <summary>
        /// Replots every object at every degree with the current factors and divisor powers,
        /// without recomputing the ranges.
        /// </summary>
        private void PlotInternalPointsBasedOnNewRange()
        {
            foreach (IGraphicalObjectAdapter discreteObjectAdapter in this.graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>())
            {
                foreach (byte supportedDifferentialDegree in this.allSupportedDegrees)
                {
                    PointF[] controlPoints;
                    if (discreteObjectAdapter != null)
                    {
                        controlPoints = ((IDescribableGraphicalObjectAdapter)discreteObjectAdapter).GetControlPoints(supportedDifferentialDegree).ToPointFArray();
                    }
                    else
                    {
                        controlPoints = discreteObjectAdapter.ControlPoints.ToPointFArray();
                    }

                    IGraphicalObject obj = this.graph.GetGraphicalObject(discreteObjectAdapter.ComponentId, supportedDifferentialDegree);
                    if (obj != null)
                    {
                        var objCtrl = obj.GetCapabilityModule<IControllableObject>();
                        if (objCtrl != null)
                        {
                            if (controlPoints != null && controlPoints.Length > 0)
                            {
                                var temp = new List<PointF>();
                                for (int ctrPointCtr = 0; ctrPointCtr < controlPoints.Length; ctrPointCtr++)
                                {
                                    temp.Add(new PointF
                                    {
                                        X = controlPoints[ctrPointCtr].X,
                                        Y = (float)(controlPoints[ctrPointCtr].Y / (factors[supportedDifferentialDegree] * Math.Pow(10, divisorPower[supportedDifferentialDegree]))),
                                    });
                                }

                                objCtrl.SetControlPoints(obj, temp.ToArray(), true);
                            }
                        }

                        if (discreteObjectAdapter != null)
                        {
                            var points = discreteObjectAdapter.GetInternalPoints(supportedDifferentialDegree, discreteObjectAdapter.MinimumPoints, x => x.Div(factors[supportedDifferentialDegree] * Math.Pow(10, divisorPower[supportedDifferentialDegree])));
                            obj.SetInternalPoints(points.ToPointFArray());
                        }
                    }
                }
            }

            this.InvalidateGraphControl(true);
        }

        /// <summary>
        /// Finds, for degrees 1..3 across all curve adapters, the smallest minimum and the largest
        /// maximum, then keeps the larger of the two values per degree. The list gets four entries,
        /// the first two both holding degree 1, so indexes 1..3 line up with degrees 1..3.
        /// </summary>
        private List<INumber> FindRanges()
        {
            List<INumber> ranges = new List<INumber>();

            var enumerator = this.graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().GetEnumerator();
            INumber tempMin1 = null;
            INumber tempMin2 = null;
            INumber tempMin3 = null;
            INumber tempMax1 = null;
            INumber tempMax2 = null;
            INumber tempMax3 = null;

            bool isFirst = true;

            while (enumerator.MoveNext())
            {
                // Null adapters are skipped, and the first non-null adapter seeds all six
                // extremes.
                if (enumerator.Current != null)
                {
                    if (isFirst)
                    {
                        tempMin1 = enumerator.Current.MinimumYValues[1];
                        tempMin2 = enumerator.Current.MinimumYValues[2];
                        tempMin3 = enumerator.Current.MinimumYValues[3];

                        tempMax1 = enumerator.Current.MaximumYValues[1];
                        tempMax2 = enumerator.Current.MaximumYValues[2];
                        tempMax3 = enumerator.Current.MaximumYValues[3];

                        isFirst = false;
                    }
                    else
                    {
                        if (enumerator.Current.MinimumYValues[1].IsLessThan(tempMin1))
                        {
                            tempMin1 = enumerator.Current.MinimumYValues[1];
                        }

                        if (enumerator.Current.MaximumYValues[1].IsGreaterThan(tempMax1))
                        {
                            tempMax1 = enumerator.Current.MaximumYValues[1];
                        }

                        if (enumerator.Current.MinimumYValues[2].IsLessThan(tempMin2))
                        {
                            tempMin2 = enumerator.Current.MinimumYValues[2];
                        }

                        if (enumerator.Current.MaximumYValues[2].IsGreaterThan(tempMax2))
                        {
                            tempMax2 = enumerator.Current.MaximumYValues[2];
                        }

                        if (enumerator.Current.MinimumYValues[3].IsLessThan(tempMin3))
                        {
                            tempMin3 = enumerator.Current.MinimumYValues[3];
                        }

                        if (enumerator.Current.MaximumYValues[3].IsGreaterThan(tempMax3))
                        {
                            tempMax3 = enumerator.Current.MaximumYValues[3];
                        }
                    }
                }
            }

            if (tempMin1 != null)
            {
                // Keeps the larger of the degree's minimum and maximum. If it is below
                // limitThreshold, the default from GetDefaultRange is used instead.
                var rangeMax1 = tempMin1.ToMotionEditorNumber().IsGreaterThan(tempMax1.ToMotionEditorNumber()) ? tempMin1.ToMotionEditorNumber() : tempMax1.ToMotionEditorNumber();
                // For degree 1 the fallback is GetDefaultRange(0), which is 360.
                ranges.Add(rangeMax1.IsLessThan(this.limitThreshold) ? this.GetDefaultRange(0) : rangeMax1);
                ranges.Add(rangeMax1.IsLessThan(this.limitThreshold) ? this.GetDefaultRange(0) : rangeMax1);
            }

            if (tempMin2 != null)
            {
                var rangeMax2 = tempMin2.ToMotionEditorNumber().IsGreaterThan(tempMax2.ToMotionEditorNumber()) ? tempMin2.ToMotionEditorNumber() : tempMax2.ToMotionEditorNumber();
                // For degree 2 the fallback is GetDefaultRange(1), which is 2000.
                ranges.Add(rangeMax2.IsLessThan(this.limitThreshold) ? this.GetDefaultRange(1) : rangeMax2);
            }

            if (tempMin3 != null)
            {
                var rangeMax3 = tempMin3.ToMotionEditorNumber().IsGreaterThan(tempMax3.ToMotionEditorNumber()) ? tempMin3.ToMotionEditorNumber() : tempMax3.ToMotionEditorNumber();
                // For degree 3 the fallback is GetDefaultRange(2), which is 10000.
                ranges.Add(rangeMax3.IsLessThan(this.limitThreshold) ? this.GetDefaultRange(2) : rangeMax3);
            }

            return ranges;
        }

        private INumber GetDefaultRange(byte differentialDegree)
        {
            // Fallback ranges by argument: 0 gives 360, 1 gives 2000, 2, 3 and 4 give 10000, and
            // anything else gives 2000.
            INumberSet numberSet = (INumberSet)this.session.NumberSet;
            switch (differentialDegree)
            {
                case 0:
                    return numberSet.CreateNumber(360);
                case 1:
                    return numberSet.CreateNumber(2000);
                case 2:
                    return numberSet.CreateNumber(10000);
                case 3:
                    return numberSet.CreateNumber(10000);
                case 4:
                    return numberSet.CreateNumber(10000);
                default:
                    return numberSet.CreateNumber(2000);
            }
        }

        /// <summary>
        /// Returns the larger magnitude of the lowest minimum and the highest maximum at the
        /// degree: minimum -700 and maximum 500 give 700. With no adapters, Min throws
        /// InvalidOperationException.
        /// </summary>
        private double FindUpperLimit(byte degree)
        {
            var minScale = this.graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Select(n => n.MinimumYValues[degree]).Min(x => x.ToDouble());
            var maxScale = this.graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Select(n => n.MaximumYValues[degree]).Max(x => x.ToDouble());

            if (Math.Abs(minScale) > Math.Abs(maxScale))
            {
                return Math.Abs(minScale);
            }

            return Math.Abs(maxScale);
        }

        /// <summary>
        /// Divides each entry by ten to the power at the same index: 22000 with power 2 gives 220.
        /// An empty input gives an empty list.
        /// </summary>
        private static List<INumber> GetMaxAfterApplyingDivisor(ReadOnlyCollection<INumber> readOnlyCollection, double[] divisorPower)
        {
            var enumerator = readOnlyCollection.GetEnumerator();
            byte index = 0;
            List<INumber> maxList = new List<INumber>();
            if (readOnlyCollection.Count() > 0)
            {
                while (enumerator.MoveNext())
                {
                    maxList.Add(enumerator.Current.Div(Math.Pow(10, divisorPower[index])));
                    index++;
                }
            }

            return maxList;
        }

        /// <summary>
        /// Returns the smallest entry after the same division, or null for an empty input. The
        /// first entry seeds the minimum and is then compared with itself.
        /// </summary>
        private static INumber GetMinAfterApplyingDivisor(ReadOnlyCollection<INumber> readOnlyCollection, double[] divisorPower)
        {
            var enumerator = readOnlyCollection.GetEnumerator();
            INumber currentMin = null;
            byte index = 0;
            if (readOnlyCollection.Count() > 0)
            {
                while (enumerator.MoveNext())
                {
                    if (currentMin == null)
                    {
                        currentMin = enumerator.Current.Div(Math.Pow(10, divisorPower[index]));
                    }

                    var nextMin = enumerator.Current.Div(Math.Pow(10, divisorPower[index]));

                    if (nextMin.IsLessThan(currentMin))
                    {
                        currentMin = nextMin;
                    }

                    index++;
                }
            }

            return currentMin;
        }

        /// <summary>
        /// Mirrors graph-wide adapter properties onto the control: reference line, derivative
        /// visibility, zoom, draw mode and segment lock.
        /// </summary>
        private void OnGraphAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Don't capture the changes, if it is a Refreshing cycle
                if (this.refreshing)
                {
                    return;
                }

                this.Refreshing = true;
                var args = e as NotifierPropertyChangedEventArgs;

                if (args != null)
                {
                    var sourceAdapter = args.OriginalSource as IGraphAdapter;
                    if (sourceAdapter != null)
                    {
                        switch (args.PropertyName)
                        {
                            case "ActualRange":
                                this.InvalidateGraphControl(false);
                                break;
                            case "IsReferenceLineVisible":
                            case "ReferenceLinePosition":
                                graph.ReferenceLineColor = System.Drawing.Color.FromArgb(-16777088);
                                // The ruler tooltip is built only when the adapter has a ruler
                                // value, the reference line is shown and the line is not in
                                // automatic mode.
                                if (sourceAdapter.RulerValue != null && this.graph.ShowScaleReferenceLine && !this.graph.AutoReferenceMode)
                                {
                                    List<ToolTipData> list = new List<ToolTipData>();
                                    if (sourceAdapter.RulerValue.HorizontalDisplacement != null)
                                    {
                                        list.Add(new ToolTipData
                                        {
                                            Caption = "X",
                                            CaptionFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.Black,
                                            Value = sourceAdapter.RulerValue.HorizontalDisplacement.ToString(),
                                            ValueFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = sourceAdapter.RulerValue.HorizontalDisplacementUnit,
                                            UnitFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black,
                                        });
                                    }

                                    // Each of the V, A and J rows is added only when its value
                                    // exists and its derivative is supported; their caption colors
                                    // repeat the degree curve colors.
                                    if (sourceAdapter.RulerValue.Velocity != null && sourceAdapter.CheckDerivativeSupported(1))
                                    {
                                        list.Add(new ToolTipData
                                        {
                                            Caption = "V",
                                            CaptionFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-5952982),
                                            Value = sourceAdapter.RulerValue.Velocity.ToString(),
                                            ValueFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = sourceAdapter.RulerValue.VelocityUnit,
                                            UnitFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black,
                                        });
                                    }

                                    if (sourceAdapter.RulerValue.Acceleration != null && sourceAdapter.CheckDerivativeSupported(2))
                                    {
                                        list.Add(new ToolTipData
                                        {
                                            Caption = "A",
                                            CaptionFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-16744448),
                                            Value = sourceAdapter.RulerValue.Acceleration.ToString(),
                                            ValueFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = sourceAdapter.RulerValue.AccelerationUnit,
                                            UnitFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black,
                                        });
                                    }

                                    if (sourceAdapter.RulerValue.Jerk != null && sourceAdapter.CheckDerivativeSupported(3))
                                    {
                                        list.Add(new ToolTipData
                                        {
                                            Caption = "J",
                                            CaptionFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-12490271),
                                            Value = sourceAdapter.RulerValue.Jerk.ToString(),
                                            ValueFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = sourceAdapter.RulerValue.JerkUnit,
                                            UnitFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black,
                                        });
                                    }

                                    // The line is placed at the adapter's reference position
                                    // together with the rows collected above.
                                    this.graph.SetReferenceLinePosition(new PointF(sourceAdapter.ReferenceLinePosition.X.ToSingle(), sourceAdapter.ReferenceLinePosition.Y.ToSingle()), list.ToArray(), true);
                                    this.InvalidateGraphControl(false);
                                }

                                break;
                            case "DerivativeSupported":
                                // The visible list is rebuilt from scratch in degree order, and
                                // each degree's objects are shown or hidden by sub-id to match.
                                this.currentVisibleDegrees.Clear();
                                bool isVisible1 = this.graphAdapter.CheckDerivativeSupported(1);
                                if (isVisible1)
                                {
                                    this.currentVisibleDegrees.Add(1);
                                }

                                this.graph.ShowAllObjectsWithSubId(1, isVisible1);
                                bool isVisible2 = this.graphAdapter.CheckDerivativeSupported(2);
                                if (isVisible2)
                                {
                                    this.currentVisibleDegrees.Add(2);
                                }

                                this.graph.ShowAllObjectsWithSubId(2, isVisible2);
                                bool isVisble3 = this.graphAdapter.CheckDerivativeSupported(3);
                                if (isVisble3)
                                {
                                    this.currentVisibleDegrees.Add(3);
                                }

                                this.graph.ShowAllObjectsWithSubId(3, isVisble3);

                                this.InvalidateGraphControl(true);
                                break;
                            case "IsZoomEnabled":
                                this.graph.ZoomEnabled = sourceAdapter.IsZoomEnabled;
                                if (!this.graph.ZoomEnabled)
                                {
                                    // setZoom stays true only when the Y measure system's actual
                                    // range equals its full range; only then is a re-range
                                    // requested.
                                    bool setZoom = true;
                                    List<byte> degrees = new List<byte> { 1, 2, 3 };
                                    degrees.ForEach(deg =>
                                    {
                                        var range = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);

                                        if (range.RangeMin != range.ActualRangeMin || range.RangeMax != range.ActualRangeMax)
                                        {
                                            setZoom = false;
                                        }
                                    });

                                    if (setZoom)
                                    {
                                        this.isScaleUpdationRequired = true;
                                    }
                                }

                                break;
                            case "IsZoomed":
                                // Leaving the zoomed state requests a re-range at the next command
                                // completion.
                                if (!sourceAdapter.IsZoomed)
                                {
                                    this.isScaleUpdationRequired = true;
                                }

                                break;
                            case "ModelTypeKey":
                                // A key matching the selection mode's id, or the value 11, selects
                                // the shared selection mode. Any other key builds a new draw mode
                                // from the key and forces a redraw.
                                if (sourceAdapter.ModelTypeKey == GraphDrawMode.SelectionMode.ModeId || sourceAdapter.ModelTypeKey == 11)
                                {
                                    this.graph.DrawMode = GraphDrawMode.SelectionMode;
                                }
                                else
                                {
                                    this.graph.DrawMode = new GraphDrawMode(sourceAdapter.ModelTypeKey);
                                    this.graph.InvalidateAndUpdateControl(false);
                                }

                                break;
                            case "IsSegmentLocked":
                                // Copies the adapter's lock state to the graph unchanged.
                                this.graph.SegmentLock = sourceAdapter.IsSegmentLocked;
                                break;
                        }
                    }
                }
            }
            finally
            {
                this.Refreshing = false;
            }
        }

        private void OnMousePositionChange(object sender, MousePositionChangeEventArgs e)
        {
            // Rounds to the scale resolution, capped at 15 digits because Math.Round accepts no
            // more.
            double eX = Math.Round((double)e.MousePosition.X, Math.Min(e.XResolution, 15));
            double eY = Math.Round((double)e.MousePosition.Y, Math.Min(e.YResolution, 15));

            // Y scale i shows degree i + 1, so the plotted Y is multiplied by that degree's ratio
            // to get a value. With ratio 40, a plotted 200 becomes 8000; before the first range
            // computation every factor is 0, so the result is 0.
            XYPoint currentMousePosition = new XYPoint(this.numberFactory.CreateNumber(eX), this.numberFactory.CreateNumber(eY).Mul(this.factors[this.graph.YScale.SelectedScale + 1] * Math.Pow(10, this.divisorPower[this.graph.YScale.SelectedScale + 1])));
            this.CurrentMousePosition = currentMousePosition;
            // Listeners receive the converted position with the selected scale's unit and index
            // and the graph's object index.
            MousePositionChangedEventArgs testargs = new MousePositionChangedEventArgs(this.ViewName, currentMousePosition, this.graph.YScale.ScaleUnit, this.graph.YScale.SelectedScale, e.Index);
            if (MousePositionChangeOnView != null)
            {
                this.MousePositionChangeOnView(this, testargs);
            }
        }

        private void OnMousePositionLeave(object sender, EventArgs e)
        {
            // Forwards the leave notification with this view as the sender.
            MouseLeaveGraphPanel(this, e);
        }

        private void OnAppliedMeasureSystemAdapterChanged(object sender, CollectionChangeEventArgs e)
        {
            var changedEventArgs = e as MotionEditorCollectionChangedEventArgs;
            // Only registration args carry the scale type and the affected adapter; any other args
            // are ignored.
            if (changedEventArgs == null)
            {
                return;
            }

            // Both scale types hook an added system to the same handler and load it; a removed
            // system is only unhooked.
            if (changedEventArgs.ScaleType.ToScaleType() == MeasurementScaleType.X)
            {
                switch (changedEventArgs.Action)
                {
                    case CollectionChangeAction.Add:
                        changedEventArgs.AddedOrRemovedItem.PropertyChanged += new PropertyChangedEventHandler(this.OnDefaultMeasureSystemAdapterPropertyChanged);
                        this.LoadAppliedMeasureSystem(changedEventArgs.ScaleType.ToScaleType(), changedEventArgs.AddedOrRemovedItem);
                        break;
                    case CollectionChangeAction.Remove:
                        changedEventArgs.AddedOrRemovedItem.PropertyChanged -= new PropertyChangedEventHandler(this.OnDefaultMeasureSystemAdapterPropertyChanged);
                        break;
                }
            }
            else
            {
                switch (changedEventArgs.Action)
                {
                    case CollectionChangeAction.Add:
                        changedEventArgs.AddedOrRemovedItem.PropertyChanged += new PropertyChangedEventHandler(this.OnDefaultMeasureSystemAdapterPropertyChanged);
                        this.LoadAppliedMeasureSystem(changedEventArgs.ScaleType.ToScaleType(), changedEventArgs.AddedOrRemovedItem);
                        break;
                    case CollectionChangeAction.Remove:
                        changedEventArgs.AddedOrRemovedItem.PropertyChanged -= new PropertyChangedEventHandler(this.OnDefaultMeasureSystemAdapterPropertyChanged);
                        break;
                }
            }
        }

        private void LoadAppliedMeasureSystem(MeasurementScaleType mScaleType, IMeasureSystemAdapter measureSystemAdapter)
        {
            switch (mScaleType)
            {
                case MeasurementScaleType.X:
                    this.graph.XScale.ScaleName = measureSystemAdapter.Name;
                    // A non-empty user-defined unit takes precedence over the system's unit.
                    this.graph.XScale.ScaleUnit = string.IsNullOrEmpty(measureSystemAdapter.UserDefinedUnit) ? measureSystemAdapter.Unit : measureSystemAdapter.UserDefinedUnit;

                    // Only X scale 0 is set here, whereas UpdateXScale sets every X scale.
                    this.graph.SetRange(0, ScaleType.ScaleX, measureSystemAdapter.RangeMin.ToSingle(), measureSystemAdapter.RangeMax.ToSingle());
                    this.graph.SetActualRange(0, ScaleType.ScaleX, measureSystemAdapter.ActualRangeMin.ToSingle(), measureSystemAdapter.ActualRangeMax.ToSingle());
                    this.InvalidateGraphControl(true);
                    break;
                case MeasurementScaleType.Y:
                    var yAppliedMeasureSystem = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);
                    var yAppliedMeasureSystem1 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);
                    var yAppliedMeasureSystem2 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);
                    var yAppliedMeasureSystem3 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);

                    // Each Y scale index 0..2 takes the added system's range only when that system
                    // is the applied Y system; otherwise those scales keep their values.
                    if (measureSystemAdapter.Equals(yAppliedMeasureSystem))
                    {
                        this.graph.YScale.ScaleName = yAppliedMeasureSystem.Name;
                        this.graph.YScale.ScaleUnit = string.IsNullOrEmpty(yAppliedMeasureSystem.UserDefinedUnit) ? yAppliedMeasureSystem.Unit : yAppliedMeasureSystem.UserDefinedUnit;
                    }

                    if (measureSystemAdapter.Equals(yAppliedMeasureSystem1))
                    {
                        this.graph.SetRange(0, ScaleType.ScaleY, yAppliedMeasureSystem1.RangeMin.ToSingle(), yAppliedMeasureSystem1.RangeMax.ToSingle());
                        this.graph.SetActualRange(0, ScaleType.ScaleY, yAppliedMeasureSystem1.ActualRangeMin.ToSingle(), yAppliedMeasureSystem1.ActualRangeMax.ToSingle());
                    }

                    if (measureSystemAdapter.Equals(yAppliedMeasureSystem2))
                    {
                        this.graph.SetRange(1, ScaleType.ScaleY, yAppliedMeasureSystem2.RangeMin.ToSingle(), yAppliedMeasureSystem2.RangeMax.ToSingle());
                        this.graph.SetActualRange(1, ScaleType.ScaleY, yAppliedMeasureSystem2.ActualRangeMin.ToSingle(), yAppliedMeasureSystem2.ActualRangeMax.ToSingle());
                    }

                    if (measureSystemAdapter.Equals(yAppliedMeasureSystem3))
                    {
                        this.graph.SetRange(2, ScaleType.ScaleY, yAppliedMeasureSystem3.RangeMin.ToSingle(), yAppliedMeasureSystem3.RangeMax.ToSingle());
                        this.graph.SetActualRange(2, ScaleType.ScaleY, yAppliedMeasureSystem3.ActualRangeMin.ToSingle(), yAppliedMeasureSystem3.ActualRangeMax.ToSingle());
                    }

                    this.InvalidateGraphControl(true);
                    break;
            }
        }

        private void OnDefaultMeasureSystemAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The X name changes only when the sender is the applied X system. The Y name and
                // unit are always re-read, with the user-defined unit taking precedence.
                case "Name":
                    var xCase1 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
                    if (xCase1.Equals(sender))
                    {
                        this.graph.XScale.ScaleName = xCase1.Name;
                    }

                    var yCase1 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);
                    if (yCase1 != null)
                    {
                        this.graph.YScale.ScaleName = yCase1.Name;
                        this.graph.YScale.ScaleUnit = !string.IsNullOrEmpty(yCase1.UserDefinedUnit) ? yCase1.UserDefinedUnit : yCase1.Unit;
                    }

                    this.InvalidateGraphControl(true);
                    break;
                case "ResetActualRange":
                case "ActualRange":
                    var xCase3 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
                    // X actual-range changes reach only X scale 0, and only when the sender is the
                    // applied X system.
                    if (xCase3.Equals(sender))
                    {
                        this.graph.SetActualRange(0, ScaleType.ScaleX, xCase3.ActualRangeMin.ToSingle(), xCase3.ActualRangeMax.ToSingle());
                        this.InvalidateGraphControl(true);
                    }

                    var yDefault1 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);
                    var yDefault2 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);
                    var yDefault3 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);

                    // Each Y scale index takes the new actual range only when the sender is the
                    // applied Y system.
                    if (sender.Equals(yDefault1))
                    {
                        this.graph.SetActualRange(0, ScaleType.ScaleY, yDefault1.ActualRangeMin.ToSingle(), yDefault1.ActualRangeMax.ToSingle());
                    }

                    if (sender.Equals(yDefault2))
                    {
                        this.graph.SetActualRange(1, ScaleType.ScaleY, yDefault2.ActualRangeMin.ToSingle(), yDefault2.ActualRangeMax.ToSingle());
                    }

                    if (sender.Equals(yDefault3))
                    {
                        this.graph.SetActualRange(2, ScaleType.ScaleY, yDefault3.ActualRangeMin.ToSingle(), yDefault3.ActualRangeMax.ToSingle());
                    }

                    // A re-range is requested so the curves are scaled to the new actual ranges at
                    // the next command completion.
                    this.isScaleUpdationRequired = true;
                    this.InvalidateGraphControl(true);
                    break;
                case "Range":
                    var xCase4 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
                    // Full-range changes follow the same pattern as the actual-range case: X scale
                    // 0 first, then the Y scales when the sender matches.
                    if (xCase4.Equals(sender))
                    {
                        this.graph.SetRange(0, ScaleType.ScaleX, xCase4.RangeMin.ToSingle(), xCase4.RangeMax.ToSingle());
                        this.InvalidateGraphControl(true);
                    }

                    var yDefault4 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);
                    var yDefault5 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);
                    var yDefault6 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.Y);

                    if (sender.Equals(yDefault4))
                    {
                        this.graph.SetRange(0, ScaleType.ScaleY, yDefault4.RangeMin.ToSingle(), yDefault4.RangeMax.ToSingle());
                    }

                    if (sender.Equals(yDefault5))
                    {
                        this.graph.SetRange(1, ScaleType.ScaleY, yDefault5.RangeMin.ToSingle(), yDefault5.RangeMax.ToSingle());
                    }

                    if (sender.Equals(yDefault6))
                    {
                        this.graph.SetRange(2, ScaleType.ScaleY, yDefault6.RangeMin.ToSingle(), yDefault6.RangeMax.ToSingle());
                    }

                    this.isScaleUpdationRequired = true;
                    this.InvalidateGraphControl(true);
                    break;
                case "TraverseType":
                    var xCase5 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
                    // The traverse type is converted to the control's value before it is applied
                    // to the X scale.
                    if (xCase5.Equals(sender))
                    {
                        this.graph.SetXScaleTraverseType(xCase5.TraverseType.ToControlValue());
                    }

                    break;
                case "ReferenceVelocity":
                    var xCase2 = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasurementScaleType.X);
                    // The reference velocity is taken from the applied X system whatever the
                    // sender is.
                    this.graph.XScale.ReferenceVelocity = xCase2.ReferenceVelocity.ToDouble();
                    break;
            }
        }

        private void OnCreationStateUpdated(object sender, CreationStateUpdatedEventArgs e)
        {
            // Only a completed creation produces a command; the clicked point and the current draw
            // mode id are passed to the command from ParentGraphView.
            if (e.CreationState == CreationState.Completed)
            {
                this.parameters.Clear();
                this.parameters.Add(ParameterName.ClickedPosition, e.ClickedPoint.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.SelectedInteractivityModeIndex, this.graph.DrawMode.ModeId);
                this._presenter.ExecuteIndirectCommand(this.createGraphicalObjectCommand, this.parameters, true);
            }
        }

        private void OnActualRangeChanging(object sender, ActualRangeChangedEventArgs e)
        {
            // A new dictionary is built here, so the shared parameters field is left untouched;
            // the range-changing and range-changed events send identical parameters.
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
            parameters.Add(ParameterName.ScaleType, e.ScaleType);
            parameters.Add(ParameterName.ActualMin, e.ActualMin);
            parameters.Add(ParameterName.ActualMax, e.ActualMax);
            parameters.Add(ParameterName.PreviousActualMin, e.PreviousActualMin);
            parameters.Add(ParameterName.PreviousActualMax, e.PreviousActualMax);
            this.updateActualRangeChange.Execute(this, parameters, false);
        }

        private void OnActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
        {
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
            parameters.Add(ParameterName.ScaleType, e.ScaleType);
            parameters.Add(ParameterName.ActualMin, e.ActualMin);
            parameters.Add(ParameterName.ActualMax, e.ActualMax);
            parameters.Add(ParameterName.PreviousActualMin, e.PreviousActualMin);
            parameters.Add(ParameterName.PreviousActualMax, e.PreviousActualMax);
            this.updateActualRangeChange.Execute(this, parameters, false);
        }

        private void OnProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            // Sends the velocity, acceleration and jerk values from the event to the profile
            // command unchanged.
            Dictionary<ParameterName, object> dictionary = new Dictionary<ParameterName, object>();
            dictionary.Add(ParameterName.VelocityValue, e.Velocity);
            dictionary.Add(ParameterName.AccelerationValue, e.Acceleration);
            dictionary.Add(ParameterName.JerkValue, e.Jerk);
            this.updateProfileCommand.Execute(this, dictionary, false);
        }

        /// <summary>
        /// Applies the same X range to every X scale, setting the range before the actual range.
        /// </summary>
        private void UpdateXScale(IMeasureSystemAdapter measureSystemAdapter)
        {
            for (byte index = 0; index < this.graph.XScaleCount; index++)
            {
                this.graph.SetRange(index, ScaleType.ScaleX, measureSystemAdapter.RangeMin.ToSingle(), measureSystemAdapter.RangeMax.ToSingle());
                this.graph.SetActualRange(index, ScaleType.ScaleX, measureSystemAdapter.ActualRangeMin.ToSingle(), measureSystemAdapter.ActualRangeMax.ToSingle());
            }
        }

        private void UpdateYScale(IMeasureSystemAdapter measureSystemAdapter)
        {
            // Scale i gets the adapter's values times 2 * (i + 1): a range of -10..10 becomes
            // -20..20, -40..40 and -60..60 on scales 0, 1 and 2.
            for (byte index = 0; index < this.graph.YScaleCount; index++)
            {
                this.graph.SetRange(index, ScaleType.ScaleY, measureSystemAdapter.RangeMin.ToSingle() * 2 * (index + 1), measureSystemAdapter.RangeMax.ToSingle() * 2 * (index + 1));
                this.graph.SetActualRange(index, ScaleType.ScaleY, measureSystemAdapter.ActualRangeMin.ToSingle() * 2 * (index + 1), measureSystemAdapter.ActualRangeMax.ToSingle() * 2 * (index + 1));
            }
        }

        private void OnReferenceLinePositionChanged(object sender, ReferenceLinePositionEventArgs e)
        {
            Dictionary<ParameterName, object> paramaters = new Dictionary<ParameterName, object>();
            // The line position is passed with both coordinates exactly as the graph reports them,
            // together with the segment under the line.
            paramaters.Add(ParameterName.ReferenceLinePosition, new XYPoint(this.numberFactory.CreateNumber(e.XPosition), this.numberFactory.CreateNumber(e.YPosition)));
            paramaters.Add(ParameterName.SegmentId, e.UnderlyingSegmentId);
            this.setReferenceLinePositionCommand.Execute(this, paramaters, false);
        }

        public override string ViewName
        {
            // Used as the scope for every command lookup and compared with the adapter's
            // ActiveView before a control point is moved.
            get { return "DerivedGraphView"; }
        }

        public override IViewSession Session
        {
            get { return this.session; }
        }

        public override bool Refreshing
        {
            // Backs the shared refreshing flag that the adapter handlers set and clear.
            get { return this.refreshing; }
            set { this.refreshing = value; }
        }

        public bool IsInEditModeCurrently { get; set; }

        public byte[] GetGraphBitmap(byte scaleIndex, byte[] subIds, float aspectRatio, int maxYScaleWidth, string unit)
        {
            // Renders the chosen scale and sub-ids to an image and converts it to a byte array.
            return CaptureControl.ToByteArray(this.graph.CreateGraphImage(scaleIndex, subIds, aspectRatio, maxYScaleWidth, unit));
        }

        public int GetYScaleWidth(byte scaleIndex, string userPrecisionFormat)
        {
            return this.graph.GetYScaleWidth(scaleIndex, userPrecisionFormat);
        }

        public bool ControlVisible { get; set; }

        public static INumber GetLimit(INumber minimumRange, INumber maximumRange)
        {
            // Returns the larger of the two values as a motion-editor number: limits -700 and 500
            // give 500, since values are compared, not magnitudes.
            return maximumRange.ToMotionEditorNumber().IsGreaterThan(minimumRange.ToMotionEditorNumber()) ? maximumRange.ToMotionEditorNumber() : minimumRange.ToMotionEditorNumber();
        }

        public static double GetExponentOfTenth(INumber limit)
        {
            // Floor of the base-10 logarithm: 1234 gives 3 and 0.05 gives -2. The limit must be
            // positive for the logarithm to be defined.
            return Math.Floor(Math.Log(limit.ToDouble(), 10));
        }

        public static double GetExponentOfTenth(double limit)
        {
            return Math.Floor(Math.Log(limit, 10));
        }

        public static double[] GetDivisorPowers(ReadOnlyCollection<INumber> minimumRanges, ReadOnlyCollection<INumber> maximumRanges)
        {
            // Like the single-list overload, but each degree's limit is the larger of its minimum
            // and maximum entries.
            List<double> divisor = new List<double>() { 0 };

            var exponentOfTenth1 = GetExponentOfTenth(GetLimit(minimumRanges[1], maximumRanges[1]));

            divisor.Add(0);

            var exponentOfTenth2 = GetExponentOfTenth(GetLimit(minimumRanges[2], maximumRanges[2]));
            divisor.Add(exponentOfTenth2 - exponentOfTenth1);

            var exponentOfTenth3 = GetExponentOfTenth(GetLimit(minimumRanges[3], maximumRanges[3]));
            divisor.Add(exponentOfTenth3 - exponentOfTenth1);

            return divisor.ToArray();
        }

        public static double[] GetDivisorPowers(ReadOnlyCollection<INumber> ranges)
        {
            // Entries 0 and 1 are 0, and entries 2 and 3 are each degree's exponent minus degree
            // 1's. Ranges 500, 20000 and 3000000 give exponents 2, 4 and 6, so powers 0, 0, 2, 4.
            List<double> divisor = new List<double>() { 0 };

            var exponentOfTenth1 = GetExponentOfTenth(ranges[1]);

            divisor.Add(0);

            var exponentOfTenth2 = GetExponentOfTenth(ranges[2]);
            divisor.Add(exponentOfTenth2 - exponentOfTenth1);

            var exponentOfTenth3 = GetExponentOfTenth(ranges[3]);
            divisor.Add(exponentOfTenth3 - exponentOfTenth1);

            return divisor.ToArray();
        }

        private void OnGraphicalObjectsUpdated(object sender, GraphicalObjectsUpdatedEventArgs e)
        {
            // Handles finished edits, which execute their commands with a final argument of true,
            // whereas the matching in-progress handler passes false.
            UpdationType reason = e.UpdationType;
            switch (reason)
            {
                case UpdationType.ControlPointUnselected:
                    // A control point deselected while a creation is completed sends no command.
                    if (this.graph.CreationState != CreationState.Completed)
                    {
                        this.isScaleUpdationRequired = true;
                        this.parameters.Clear();
                        this.parameters.Add(ParameterName.ObjectId, e.ObjectIds[0].Id);
                        this.parameters.Add(ParameterName.SelectedControlPointIndex, e.ControlPointIndex);
                        this.selectControlPointCommand.Execute(this, this.parameters, false);
                    }

                    break;
                case UpdationType.ControlPointMoved:
                    this.isScaleUpdationRequired = true;
                    this.parameters.Clear();
                    this.parameters.Add(ParameterName.ObjectId, e.ObjectIds[0].Id);
                    this.parameters.Add(ParameterName.SelectedControlPointIndex, e.ControlPointIndex);
                    this.parameters.Add(ParameterName.Selection, GetSelection(e.ObjectIds[0].SubId));
                    // Plotted Y values are multiplied back by the degree's ratio, taken from the
                    // sub-id of the first object, before they go to the command.
                    this.parameters.Add(ParameterName.Position, this.numberFactory.CreateNumber(e.CurrentLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId]))));
                    this.parameters.Add(ParameterName.OldPosition, this.numberFactory.CreateNumber(e.StartLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId]))));
                    // The component's selection state is passed along with the move.
                    this.parameters.Add(ParameterName.SelectSegment, this.graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(e.ObjectIds[0].Id).IsSelected);
                    this.parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.KeyboardOrDBClick);
                    this.moveControlPointCommand.Execute(this, this.parameters, true);

                    break;
                case UpdationType.ResizeStart:
                    foreach (var id in e.ObjectIds)
                    {
                        // Each resized object is marked ready to slide at the start and cleared
                        // again at ResizeCompleted.
                        ISlidableObject slidableObject = this.graph.GetGraphicalObject(id.Id, id.SubId).GetCapabilityModule<ISlidableObject>();
                        slidableObject.SetReadyToSlide(true);
                    }

                    break;
                case UpdationType.ObjectSlided:
                    this.isScaleUpdationRequired = true;
                    this.parameters.Clear();
                    this.parameters.Add(ParameterName.Ids, e.ObjectIds.Select(o => o.Id).ToArray());
                    // All moved ids share the first object's degree ratio for their Y values; X is
                    // passed unchanged.
                    this.parameters.Add(ParameterName.OldPosition, new XYPoint(this.numberFactory.CreateNumber(e.StartLocation.X), this.numberFactory.CreateNumber(e.StartLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId])))));
                    this.parameters.Add(ParameterName.PreviousPosition, new XYPoint(this.numberFactory.CreateNumber(e.CurrentLocation.X), this.numberFactory.CreateNumber(e.CurrentLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId])))));
                    this.parameters.Add(ParameterName.Position, new XYPoint(this.numberFactory.CreateNumber(e.CurrentLocation.X), this.numberFactory.CreateNumber(e.CurrentLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId])))));
                    this.parameters.Add(ParameterName.SelectSegment, this.graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(e.ObjectIds[0].Id).IsSelected);
                    this.parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.KeyboardOrDBClick);
                    this.slideGraphicalObjectCommand.Execute(this, this.parameters, true);

                    break;
                case UpdationType.ResizeCompleted:
                    foreach (var id in e.ObjectIds)
                    {
                        ISlidableObject slidableObject = this.graph.GetGraphicalObject(id.Id, id.SubId).GetCapabilityModule<ISlidableObject>();
                        slidableObject.SetReadyToSlide(false);
                    }

                    break;
            }
        }

        private void OnGraphicalObjectsUpdating(object sender, GraphicalObjectsUpdatingEventArgs e)
        {
            // Writes a fixed trace line each time the control reports an in-progress update.
            System.Diagnostics.Trace.WriteLine(">>DERIVED GRAPH MOUSE UP");
            // Set before the command runs and cleared in finally, so the property changes raised
            // during the command are treated as drag feedback.
            this.isMouseControlling = true;
            try
            {
                switch (e.UpdationType)
                {
                    case UpdationType.ControlPointMoved:
                        // A control-point drag is sent only when exactly one object is affected.
                        if (e.ObjectIds.Count == 1)
                        {
                            this.parameters.Clear();
                            this.parameters.Add(ParameterName.ObjectId, e.ObjectIds[0].Id);
                            this.parameters.Add(ParameterName.SelectedControlPointIndex, e.ControlPointIndex);
                            this.parameters.Add(ParameterName.Position, this.numberFactory.CreateNumber(e.CurrentLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId]))));
                            this.parameters.Add(ParameterName.OldPosition, this.numberFactory.CreateNumber(e.StartLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId]))));
                            this.parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.ClickAndDrag);
                            this.parameters.Add(ParameterName.SelectSegment, this.graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(e.ObjectIds[0].Id).IsSelected);
                            this.moveControlPointCommand.Execute(this, this.parameters, false);
                        }

                        break;
                    case UpdationType.ObjectSlided:
                        this.parameters.Clear();
                        this.parameters.Add(ParameterName.Ids, e.ObjectIds.Select(o => o.Id).ToArray());
                        this.parameters.Add(ParameterName.OldPosition, new XYPoint(this.numberFactory.CreateNumber(e.StartLocation.X), this.numberFactory.CreateNumber(e.StartLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId])))));
                        this.parameters.Add(ParameterName.PreviousPosition, new XYPoint(this.numberFactory.CreateNumber(e.PreviousLocation.X), this.numberFactory.CreateNumber(e.PreviousLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId])))));
                        this.parameters.Add(ParameterName.Position, new XYPoint(this.numberFactory.CreateNumber(e.CurrentLocation.X), this.numberFactory.CreateNumber(e.CurrentLocation.Y * (this.factors[e.ObjectIds[0].SubId] * Math.Pow(10, this.divisorPower[e.ObjectIds[0].SubId])))));
                        this.parameters.Add(ParameterName.SelectSegment, this.graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(e.ObjectIds[0].Id).IsSelected);
                        this.parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.ClickAndDrag);
                        this.slideGraphicalObjectCommand.Execute(this, this.parameters, false);

                        break;
                    // Whole-object moves use the raw locations, with no degree ratio applied to Y.
                    case UpdationType.MoveObject:
                        this.parameters.Clear();
                        this.parameters.Add(ParameterName.Ids, e.ObjectIds.Select(g => g.Id).ToArray());
                        this.parameters.Add(ParameterName.OldPosition, e.StartLocation.ToPointXY(this.numberFactory));
                        this.parameters.Add(ParameterName.PreviousPosition, e.PreviousLocation.ToPointXY(this.numberFactory));
                        this.parameters.Add(ParameterName.Position, e.CurrentLocation.ToPointXY(this.numberFactory));
                        this.parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.ClickAndDrag);
                        this.moveSegmentCommand.Execute(this, this.parameters, false);
                        break;
                }
            }
            finally
            {
                this.isMouseControlling = false;
            }
        }

        private void OnGraphControlFocused(object sender, EventArgs e)
        {
            // Raised with null event args.
            if (OnActivate != null)
            {
                OnActivate(this, null);
            }
        }

        public void InvalidateGraphControl(bool forceValidate)
        {
            // Does nothing until Initialize has assigned graph.
            if (this.graph != null)
            {
                this.graph.InvalidateAndUpdateControl(forceValidate);
            }
        }

        private void OnCommandExecutionCompleted2(object sender, EventArgs e)
        {
            // The flag is cleared before the re-range, so changes raised by the re-range itself
            // can set it again for the next completion.
            if (this.isScaleUpdationRequired)
            {
                this.isScaleUpdationRequired = false;
                this.SetRangeBasedOnAllObjects();
            }
        }

        private void OnGraphAdapterControlUpdationSuspended(object sender, EventArgs e)
        {
            this.graph.SuspendUpdate();
        }

        private void OnGraphAdapterControlUpdationResumed(object sender, EventArgs e)
        {
            // The re-range runs before ResumeUpdate, and only for resume args with InvalidateAll
            // set while a re-range is pending.
            if (e is ControlUpdationResumedEventArgs && (e as ControlUpdationResumedEventArgs).InvalidateAll && this.isScaleUpdationRequired)
            {
                this.isScaleUpdationRequired = false;
                this.SetRangeBasedOnAllObjects();
            }

            this.graph.ResumeUpdate();
        }

        private void OnZoom(object sender, SelectionRectangleChangedEventArgs e)
        {
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
            // Only the X coordinates of the zoom rectangle reach the command, along with whether
            // this was the last zoom-out.
            parameters.Add(ParameterName.LeftTop, this.numberFactory.CreateNumber(e.LeftTop.X));
            parameters.Add(ParameterName.BottomRight, this.numberFactory.CreateNumber(e.BottomRight.X));
            parameters.Add(ParameterName.IsLastZoomOut, e.IsLastZoomOut);
            this.zoomCommand.Execute(this, parameters, false);

            ////Zoom Range Handling
            if (ZoomActualRangeSettingsChanged != null)
            {
                // The same X bounds are passed on, with the original sender, to anyone attached to
                // ZoomActualRangeSettingsChanged.
                ActualRangeChangedEventArgs eventArgs = new ActualRangeChangedEventArgs(ScaleType.ScaleX, e.LeftTop.X, e.BottomRight.X);
                this.ZoomActualRangeSettingsChanged(sender, eventArgs);
            }
        }

        private void RegisterCommandExecutionNotification(ICommand command)
        {
            // Suspends graph updates when the command starts and resumes them when it completes.
            command.ExecutionStarted += new EventHandler<ExecutionCommencementEventArgs>(this.OnCommandExecutionStarted);
            command.ExecutionCompleted += new EventHandler<ExecutionCompletionEventArgs>(this.OnCommandExecutionCompleted);
        }

        private void OnCommandExecutionStarted(object sender, ExecutionCommencementEventArgs e)
        {
            this.graph.SuspendUpdate();
        }

        private void OnCommandExecutionCompleted(object sender, ExecutionCompletionEventArgs e)
        {
            this.graph.ResumeUpdate();
        }

        public void RefreshScale()
        {
            // Each component adapter refreshes its control points for the "Position" property.
            foreach (var discreteGraphObject in this.graphAdapter.GetGraphicalObjectAdapters<IComponentAdapter>())
            {
                discreteGraphObject.UpdateControlPoints("Position");
            }
        }

        private void OnSegmentSelected(object sender, SegmentSelectionChangedEventArgs e)
        {
            // Clears the shared dictionary. If the event carries neither a selected nor an
            // unselected segment, the command still runs with an empty dictionary.
            parameters.Clear();
            if (e.SelectedSegment != null)
            {
                parameters.Add(ParameterName.SegmentId, e.SelectedSegment.Id.Id);
                parameters.Add(ParameterName.SelectSegment, true);
            }
            else if (e.UnselectedSegament != null)
            {
                parameters.Add(ParameterName.SegmentId, e.UnselectedSegament.Id.Id);
                parameters.Add(ParameterName.SelectSegment, false);
            }

            selectSegmentCommand.Execute(this, parameters, false);
        }

        private void OnSegmentObjectUpdating(object sender, GraphicalObjectsUpdatingEventArgs e)
        {
            parameters.Clear();
            // With no graphical object selected, the drag moves the segment's boundary; otherwise
            // all selected objects move as segments.
            if (this.graph.SelectedGraphicalObjectIds.Count == 0)
            {
                parameters.Add(ParameterName.SegmentId, e.ObjectIds[0].Id);
                parameters.Add(ParameterName.Position, e.CurrentLocation.X);
                parameters.Add(ParameterName.OldPosition, e.StartLocation.X);
                parameters.Add(ParameterName.ScaleMinResolution, e.XScaleMinResolution);
                parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.ClickAndDrag);
                moveSegmentBoundryCommand.Execute(this, parameters, false);
                return;
            }

            int segmentId = e.ObjectIds[0].Id;
            // The end position of the dragged segment's component adapter is sent as the previous
            // position.
            IXYPoint leadingSegementEndPosition = ((IDiscreteGraphicalObjectAdapter)(this.graphAdapter.GetComponentAdapterBySegmentId(segmentId) as IGraphicalObjectAdapter)).EndPosition;
            parameters.Add(ParameterName.Ids, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
            parameters.Add(ParameterName.OldPosition, e.StartLocation.ToPointXY(numberFactory));
            parameters.Add(ParameterName.PreviousPosition, leadingSegementEndPosition);
            parameters.Add(ParameterName.Position, e.CurrentLocation.ToPointXY(numberFactory));
            parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.ClickAndDrag);
            moveSegmentCommand.Execute(this, parameters, false);
        }

        private void OnSegmentObjectUpdated(object sender, GraphicalObjectsUpdatedEventArgs e)
        {
            parameters.Clear();
            // Same branching as the in-progress handler, but the commands run with a final
            // argument of true and KeyboardOrDBClick as the initiator.
            if (this.graph.SelectedGraphicalObjectIds.Count == 0)
            {
                parameters.Add(ParameterName.SegmentId, e.ObjectIds[0].Id);
                parameters.Add(ParameterName.Position, e.CurrentLocation.X);
                parameters.Add(ParameterName.OldPosition, e.StartLocation.X);
                parameters.Add(ParameterName.ScaleMinResolution, e.XScaleMinResolution);
                parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.KeyboardOrDBClick);
                moveSegmentBoundryCommand.Execute(this, parameters, true);
                return;
            }

            int segmentId = e.ObjectIds[0].Id;
            IXYPoint leadingSegementEndPosition = ((IDiscreteGraphicalObjectAdapter)(this.graphAdapter.GetComponentAdapterBySegmentId(segmentId) as IGraphicalObjectAdapter)).EndPosition;
            parameters.Add(ParameterName.Ids, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
            parameters.Add(ParameterName.OldPosition, e.StartLocation.ToPointXY(numberFactory));
            parameters.Add(ParameterName.PreviousPosition, leadingSegementEndPosition);
            parameters.Add(ParameterName.Position, e.CurrentLocation.ToPointXY(numberFactory));
            parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.KeyboardOrDBClick);
            moveSegmentCommand.Execute(this, parameters, true);
        }

        private void RegisterShortcutKeyAction()
        {
            // Up and Down slide, plain Left and Right move, and Shift with Left or Right grows or
            // shrinks the segment selection.
            graph.AddShortcutKeyAction("SlideUp", ModifierShortcutKeys.None, Keys.Up);
            graph.AddShortcutKeyAction("SlideDown", ModifierShortcutKeys.None, Keys.Down);
            graph.AddShortcutKeyAction("SelectSegmentLeft", ModifierShortcutKeys.Shift, Keys.Left);
            graph.AddShortcutKeyAction("SelectSegmentRight", ModifierShortcutKeys.Shift, Keys.Right);
            graph.AddShortcutKeyAction("MoveSegmentLeft", ModifierShortcutKeys.None, Keys.Left);
            graph.AddShortcutKeyAction("MoveSegmentRight", ModifierShortcutKeys.None, Keys.Right);
        }

        private void OnShortcutKeyPress(object sender, ActionNameEventArgs e)
        {
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
            switch (e.ActionName)
            {
                case "SlideUp":
                    if (slideGraphicalObjectCommand.CanExecute)
                    {
                        // One step is the Y scale's minimum resolution, added to the first
                        // selected object's Y position; all selected ids are sent. On an empty
                        // selection, First throws InvalidOperationException.
                        INumber ysteps = numberFactory.CreateNumber(graph.YScale.MinResolution);
                        int id = this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).First();
                        var position = graphAdapter.GetGraphicalObjectAdapter<IGraphicalObjectAdapter>(id).Position;
                        IXYPoint newPosition = new XYPoint(position.X, position.Y.Add(ysteps));
                        parameters.Add(ParameterName.Ids, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                        parameters.Add(ParameterName.OldPosition, position);
                        parameters.Add(ParameterName.PreviousPosition, position);
                        parameters.Add(ParameterName.Position, newPosition);
                        parameters.Add(ParameterName.SelectSegment, this.graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(id).IsSelected);
                        parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.KeyboardOrDBClick);
                        this.slideGraphicalObjectCommand.Execute(this, parameters, true);
                    }

                    break;
                case "SlideDown":
                    if (slideGraphicalObjectCommand.CanExecute)
                    {
                        // Same as SlideUp with the step subtracted.
                        INumber ysteps = numberFactory.CreateNumber(graph.YScale.MinResolution);
                        int id = this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).First();
                        var position = graphAdapter.GetGraphicalObjectAdapter<IGraphicalObjectAdapter>(id).Position;
                        IXYPoint newPosition = new XYPoint(position.X, position.Y.Sub(ysteps));
                        parameters.Add(ParameterName.Ids, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                        parameters.Add(ParameterName.OldPosition, position);
                        parameters.Add(ParameterName.PreviousPosition, position);
                        parameters.Add(ParameterName.Position, newPosition);
                        parameters.Add(ParameterName.SelectSegment, this.graphAdapter.GetGraphicalObjectAdapter<IComponentAdapter>(id).IsSelected);
                        parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.KeyboardOrDBClick);
                        this.slideGraphicalObjectCommand.Execute(this, parameters, true);
                    }

                    break;
                case "MoveSegmentLeft":
                    if (moveSegmentCommand.CanExecute)
                    {
                        // One step is the X scale's minimum resolution, taken off the first
                        // selected object's X position.
                        INumber xsteps = numberFactory.CreateNumber(graph.XScale.MinResolution);
                        int id = this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).First();
                        var position = graphAdapter.GetGraphicalObjectAdapter<IGraphicalObjectAdapter>(id).Position;
                        IXYPoint newPosition = new XYPoint(position.X.Sub(xsteps), position.Y);
                        parameters.Add(ParameterName.Ids, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                        parameters.Add(ParameterName.OldPosition, position);
                        parameters.Add(ParameterName.PreviousPosition, position);
                        parameters.Add(ParameterName.Position, newPosition);
                        parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.KeyboardOrDBClick);
                        this.moveSegmentCommand.Execute(this, parameters, true);
                    }

                    break;
                case "MoveSegmentRight":
                    if (moveSegmentCommand.CanExecute)
                    {
                        // Same as MoveSegmentLeft with the step added.
                        INumber xsteps = numberFactory.CreateNumber(graph.XScale.MinResolution);
                        int id = this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).First();
                        var position = graphAdapter.GetGraphicalObjectAdapter<IGraphicalObjectAdapter>(id).Position;
                        IXYPoint newPosition = new XYPoint(position.X.Add(xsteps), position.Y);
                        parameters.Add(ParameterName.Ids, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                        parameters.Add(ParameterName.OldPosition, position);
                        parameters.Add(ParameterName.PreviousPosition, position);
                        parameters.Add(ParameterName.Position, newPosition);
                        parameters.Add(ParameterName.InitiatedBy, GraphCommandInitiatorType.KeyboardOrDBClick);
                        this.moveSegmentCommand.Execute(this, parameters, true);
                    }

                    break;
                case "SelectSegmentLeft":
                    if (this.graph.SelectedGraphicalObjectIds.Count > 0)
                    {
                        // The selected objects' segments are sorted by index, so the first and
                        // last entries are the selection's edges.
                        ISegmentAdapter[] selectedSegments = this.graph.SelectedGraphicalObjectIds.Select(id => this.graphAdapter.GetSegmentAdapter(this.graphAdapter.GetSegmentIdByComponentId(id.Id))).OrderBy(seg => seg.Index).ToArray();
                        if (this.graph.InitialMouseClickedObject != null)
                        {
                            IList<int> selection = null;
                            var initialClickedSegAdapter = this.graphAdapter.GetSegmentAdapter(this.graphAdapter.GetSegmentIdByComponentId(this.graph.InitialMouseClickedObject.Id.Id));
                            if (initialClickedSegAdapter != null)
                            {
                                // When the selection extends right of the initially clicked
                                // segment, Shift+Left drops the rightmost one; otherwise it adds
                                // the segment to the left of the first. Clicked at 3 with 3..5
                                // selected, 5 is dropped; with only 3 selected, 2 is added.
                                if (selectedSegments[selectedSegments.Length - 1].Index > initialClickedSegAdapter.Index)
                                {
                                    int id = selectedSegments[selectedSegments.Length - 1].SegmentId;
                                    // This local graphAdapter holds a component adapter, while
                                    // this.graphAdapter is still the field.
                                    var graphAdapter = this.graphAdapter.GetComponentAdapterBySegmentId(id);
                                    selection = this.graph.SelectedGraphicalObjectIds.Select(uid => uid.Id).ToList();
                                    selection.Remove(graphAdapter.ComponentId);
                                    parameters.Clear();
                                    parameters.Add(ParameterName.SelectSegment, graphAdapter.IsSelected);
                                }
                                else
                                {
                                    var segmentAdapter = this.graphAdapter.GetSegmentAdapterByIndex(selectedSegments[0].Index - 1);
                                    if (segmentAdapter != null)
                                    {
                                        var graphAdapter = this.graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId);
                                        selection = this.graph.SelectedGraphicalObjectIds.Select(uid => uid.Id).ToList();
                                        selection.Add(graphAdapter.ComponentId);
                                        parameters.Clear();
                                        parameters.Add(ParameterName.SelectSegment, graphAdapter.IsSelected);
                                    }
                                }

                                // Nothing is sent when there is no segment to the left of the
                                // selection.
                                if (selection != null)
                                {
                                    parameters.Add(ParameterName.Ids, selection.ToArray());
                                    parameters.Add(ParameterName.SelectionCategory, GraphCommandSelectionCategory.Segment);
                                    this.selectGraphicalObjectCommand.Execute(this, parameters, true);
                                }
                            }
                        }
                    }

                    break;
                case "SelectSegmentRight":
                    if (this.graph.SelectedGraphicalObjectIds.Count > 0)
                    {
                        ISegmentAdapter[] selectedSegments = this.graph.SelectedGraphicalObjectIds.Select(id => this.graphAdapter.GetSegmentAdapter(this.graphAdapter.GetSegmentIdByComponentId(id.Id))).OrderBy(seg => seg.Index).ToArray();
                        if (this.graph.InitialMouseClickedObject != null)
                        {
                            IList<int> selection = null;
                            var initialClickedSegAdapter = this.graphAdapter.GetSegmentAdapter(this.graphAdapter.GetSegmentIdByComponentId(this.graph.InitialMouseClickedObject.Id.Id));
                            if (initialClickedSegAdapter != null)
                            {
                                // When the selection starts at or right of the initially clicked
                                // segment, Shift+Right adds the segment after the last one;
                                // otherwise it drops the leftmost selected segment.
                                if (selectedSegments[0].Index >= initialClickedSegAdapter.Index)
                                {
                                    int index = selectedSegments[selectedSegments.Length - 1].Index;
                                    var segmentAdapter = this.graphAdapter.GetSegmentAdapterByIndex(index + 1);
                                    if (segmentAdapter != null)
                                    {
                                        var graphAdapter = this.graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId);
                                        selection = this.graph.SelectedGraphicalObjectIds.Select(uid => uid.Id).ToList();
                                        selection.Add(graphAdapter.ComponentId);
                                        parameters.Clear();
                                        parameters.Add(ParameterName.SelectSegment, graphAdapter.IsSelected);
                                    }
                                }
                                else
                                {
                                    var graphAdapter = this.graphAdapter.GetComponentAdapterBySegmentId(selectedSegments[0].SegmentId);
                                    selection = this.graph.SelectedGraphicalObjectIds.Select(uid => uid.Id).ToList();
                                    selection.Remove(graphAdapter.ComponentId);
                                    parameters.Clear();
                                    parameters.Add(ParameterName.SelectSegment, graphAdapter.IsSelected);
                                }

                                if (selection != null)
                                {
                                    parameters.Add(ParameterName.Ids, selection.ToArray());
                                    parameters.Add(ParameterName.SelectionCategory, GraphCommandSelectionCategory.Segment);
                                    this.selectGraphicalObjectCommand.Execute(this, parameters, true);
                                }
                            }
                        }
                    }

                    break;
            }
        }

        private void OnAppliedMeasurementSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A scaling change refreshes the control points and replots with the current ratios,
            // without recomputing the ranges.
            if (e.PropertyName == "Scaling")
            {
                this.RefreshScale();
                this.PlotInternalPointsBasedOnNewRange();
            }
        }

        public void SetReferenceLineInfo(bool isExecuting, bool executingDifferentVersion, bool showToolTipInfo)
        {
            // Passes the two execution flags to the graph and stores the tooltip flag for
            // SetReferenceLinePosition.
            this.graph.IsExecuting = isExecuting;
            this.graph.ExecutingDifferentVersion = executingDifferentVersion;
            this.showToolTip = showToolTipInfo;
        }

        public void SetReferenceLineVisibility(RulerState state)
        {
            graph.ReferenceLineColor = System.Drawing.Color.FromArgb(-16777088);
            // Every state turns automatic reference mode off; SetReferenceLinePosition turns it
            // back on.
            graph.AutoReferenceMode = false;
            switch (state)
            {
                case RulerState.Automatic:
                    // In the Automatic state, the reference line and the curve version info are
                    // hidden.
                    this.graph.ShowScaleReferenceLine = false;
                    this.graph.ShowCurveVersionInfo = false;
                    break;
                case RulerState.Auto:
                    this.graph.ShowScaleReferenceLine = true;
                    var gs = this.graph.XScale as GraphScale;
                    if (gs != null)
                    {
                        var refPoint = gs.MaxRanges[0];
                        // In the Auto state, the line is placed at half of X scale 0's maximum
                        // range with Y 0: a maximum of 360 puts it at 180.
                        var selPoint = new System.Drawing.PointF(((INumberSet)this.Session.NumberSet).CreateNumber(refPoint).Div(2).ToSingle(), ((INumberSet)this.Session.NumberSet).CreateNumber(0).ToSingle());
                        this.graph.SetReferenceLinePosition(new PointF(selPoint.X, 0), null, true);
                    }

                    break;
                case RulerState.Manual:
                    this.graph.ShowScaleReferenceLine = true;
                    break;
            }
        }

        public void SetReferenceLinePosition(PointF refLinePosition)
        {
            graph.ReferenceLineColor = System.Drawing.Color.FromArgb(-16777088);
            // Marks the line as automatically positioned, which suppresses the mouse and ruler
            // tooltips elsewhere in this view.
            graph.AutoReferenceMode = true;
            PointF vTime = new PointF(refLinePosition.X, ((INumberSet)this.Session.NumberSet).CreateNumber(0).ToSingle());

            ////Keep the position inside the range of the x-scale
            var gs = this.graph.XScale as GraphScale;
            if (gs != null)
            {
                var xMin = gs.MinRanges[0];
                var xMax = gs.MaxRanges[0];

                // Clamps X into X scale 0's range: with range 0..360, an X of 400 becomes 360 and
                // -5 becomes 0.
                if (vTime.X < xMin)
                {
                    vTime = new PointF(((INumberSet)this.session.NumberSet).CreateNumber(xMin).ToSingle(), ((INumberSet)this.session.NumberSet).CreateNumber(0).ToSingle());
                }
                else if (vTime.X > xMax)
                {
                    vTime = new PointF(((INumberSet)this.session.NumberSet).CreateNumber(xMax).ToSingle(), ((INumberSet)this.session.NumberSet).CreateNumber(0).ToSingle());
                }
            }

            List<ToolTipData> tooltipInfoList = new List<ToolTipData>();

            // The X row is shown only when SetReferenceLineInfo last passed true for
            // showToolTipInfo.
            if (this.showToolTip)
            {
                tooltipInfoList.Add(new ToolTipData
                {
                    Caption = "X",
                    CaptionFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Bold),
                    CaptionForeColor = System.Drawing.Color.Black,
                    Value = vTime.X.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    ValueFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                    ValueForeColor = System.Drawing.Color.Black,
                    Unit = this.graphAdapter.RulerValue.HorizontalDisplacementUnit,
                    UnitFont = new System.Drawing.Font(System.Drawing.SystemFonts.MenuFont.FontFamily.Name, 8f, System.Drawing.FontStyle.Regular),
                    UnitForeColor = System.Drawing.Color.Black,
                });
            }

            // The line's Y sits 20% of the way up the Y scale's actual range: -550..550 gives -550
            // + 1100 * 0.2 = -330.
            float halfwayY = this.graph.YScale.ActualRangeMin + (this.graph.YScale.ActualRangeMax - this.graph.YScale.ActualRangeMin) * 0.2f;
            this.graph.SetReferenceLinePosition(new PointF(vTime.X, halfwayY), tooltipInfoList.ToArray(), true);
            this.InvalidateGraphControl(true);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container when disposing and it is set, then lets the base
            // class dispose the rest.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the graph control through the GUI factory, docks it to fill the view and adds it
        /// to the view's controls between SuspendLayout and ResumeLayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.graphControl = Motion.Gui.Factory.CreateInstance<IGraphControl>((byte)1, (byte)3) as UserControl;
            this.graphControl.Dock = DockStyle.Fill;
            this.graphControl.BorderStyle = BorderStyle.None;
            this.Controls.Add(this.graphControl);
            this.Name = "DerivedGraphView";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows an added or removed segment of the graph adapter on the graph.
        /// </summary>
        private void OnSegmentAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            ShowSegmentChange(this.graph, e, null);
        }

        /// <summary>
        /// Hands the graph's new selection to the presenter: the objects selected on the graph
        /// replace the selection.
        /// </summary>
        private void OnGraphicalObjectSelectionChanged(object sender, GraphicalObjectSelectionChangedEventArgs e)
        {
            // Ids are made distinct because one component has an object at each degree, all
            // sharing the same id.
            var selectionParameters = new Dictionary<ParameterName, object>
            {
                { ParameterName.ObjectIds, e.SelectedObjectIds.Select(id => id.Id).Distinct().ToArray() },
                { ParameterName.IsSelected, SelectionState.Replace },
                { ParameterName.SelectionType, SelectionState.Replace },
            };
            this.selectGraphicalObjectCommand.Execute(this, selectionParameters, true);
        }
    }
}
