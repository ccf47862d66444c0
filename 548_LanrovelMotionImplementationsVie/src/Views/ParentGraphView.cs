/*
 * Connects a presenter-side graph adapter to a graph control that a factory creates, so motion
 * curves and their segments can be shown and edited in a WinForms user control. Data flows two
 * ways. Adapter collection and property-change events create, remove and restyle graphical
 * objects, segments, scales and the reference line on the graph. Graph events for drawing,
 * dragging, selection, zoom, shortcut keys and drag-and-drop are turned into parameter
 * dictionaries and run as named presenter commands. The constructor must create the control and
 * Initialize must run before any handler fires. The CODE_ANALYSIS define keeps the SuppressMessage
 * attributes, which are conditional on that symbol, in the compiled output.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.Printing.HelperClasses;
using Command = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using ICommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using ICommandBase = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
using IExecutableCommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using IGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
using INumberValue = Lanrovel.Motion.Contracts.Math.INumber;
using PointXY = Lanrovel.Motion.Implementations.View.HelperClasses.PointXY;
using Adapters = Lanrovel.Motion.Contracts.Presenter.Adapters;
using IMeasureSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter;
using MarginSettingType = Lanrovel.Motion.Contracts.Presenter.Adapters.MarginValueKind;
using IPointXY = Lanrovel.Motion.Contracts.Math.IPoint;
using SelectionType = Lanrovel.Motion.Contracts.Presenter.SelectionState;
using FlipType = Lanrovel.Motion.Gui.GraphControl.Contracts.FlipStates;
using Lanrovel.Motion.Implementations.View.Entities;

namespace Lanrovel.Motion.Implementations.View.Views;

internal partial class ParentGraphView : ViewBase, IGraphBitmap, IParentGraphView, IContextMenuSupported
{
    /// <summary>
    /// The factory-created control seen through its graph interface; it is set once in Initialize,
    /// and most handlers use it without a null check.
    /// </summary>
    private IGraphControl graph;
    private IViewSession session;
    /// <summary>
    /// Presenter fetched from the session in Initialize; it supplies the graph adapter and every
    /// command this view executes.
    /// </summary>
    private IParentGraphPresenter _presenter;
    /// <summary>
    /// Command fields stay null until RegisterCommand looks each one up by name for this view, so
    /// no graph handler may run before Initialize.
    /// </summary>
    private Command createGraphicalObjectCommand;
    private Command selectControlPointCommand;
    private Command selectGraphicalObjectCommand;
    private Command moveControlPointCommand;
    private Command slideGraphicalObjectCommand;
    private Command moveSegmentCommand;
    private Command updateActualRangeChange;
    private Command updateRangeChange;
    private Command zoomCommand;
    private Command setReferenceLinePositionCommand;
    private Command cutGraphicalObjectCommand;
    private Command copyGraphicalObjectCommand;
    private Command pasteGraphicalObjectCommand;
    private Command removeGraphicalObjectCommand;
    private Command flipGraphicalObjectCommand;
    private Command selectAllGraphicalObjectCommand;
    private Command selectSegmentCommand;
    private Command moveSegmentBoundryCommand;
    private Command changeCurveTypeCommand;
    private IGraphAdapter graphAdapter;
    /// <summary>
    /// Shared argument dictionary that many handlers reuse: each one clears it before adding keys,
    /// because Dictionary.Add throws on a key that is already present. Some handlers build a local
    /// dictionary instead and do not touch this one.
    /// </summary>
    private Dictionary<ParameterName, object> parameters;
    /// <summary>
    /// Context-menu entries created in RegisterGraphContextMenuItems; their Enabled and Checked
    /// states are refreshed each time the menu opens.
    /// </summary>
    private ToolStripMenuItem _contextMenuItemCut;
    private ToolStripMenuItem _contextMenuItemCopy;
    private ToolStripMenuItem _contextMenuItemPaste;
    private ToolStripMenuItem _contextMenuItemDelete;
    private ToolStripMenuItem _contextMenuItemSelectAll;
    private ToolStripMenuItem _contextMenuItemHorizontalFlip;
    private ToolStripMenuItem _contextMenuItemVerticalFlip;
    /// <summary>
    /// Number factory taken from the session; it turns the graph's float coordinates into INumber
    /// values for command parameters, and its display format sets the Y scale precision.
    /// </summary>
    private INumberSet numberFactory;
    /// <summary>
    /// Model type keys of every curve the adapter supports, filled in Initialize; a drop or a
    /// ModelTypeKey change is honoured only when its key is in this list.
    /// </summary>
    private List<int> supportedModelTypeKeys;
    /// <summary>
    /// Applied X and Y measure-system adapters captured when RegisterAdapter runs; AddInitialCurve
    /// reuses them to reapply the scale ranges.
    /// </summary>
    private IMeasureSystemAdapter measureSystemAdapterX;
    private IMeasureSystemAdapter measureSystemAdapterY;
    /// <summary>
    /// Set by SetReferenceLineInfo; SetReferenceLinePosition adds an X tooltip row only while it is
    /// true.
    /// </summary>
    private bool showToolTip;

    /// <summary>
    /// Raised with null event args whenever the graph control reports activation.
    /// </summary>
    public event EventHandler OnActivate;

    /// <summary>
    /// A public delegate field rather than an event; it is invoked once for X and then once for Y
    /// after a zoom and after a ResetActualRange notification.
    /// </summary>
    public EventHandler<ActualRangeChangedEventArgs> ZoomActualRangeSettingsChanged;

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The same object as graph, held as a UserControl so it can be docked, sized and given
    /// AllowDrop.
    /// </summary>
    private System.Windows.Forms.UserControl graphControl;

    /// <summary>
    /// Creates a curve only when the graph reports that a creation gesture has ended. The clicked
    /// point is converted to a number pair and the graph's current draw mode id selects the curve
    /// type.
    /// </summary>
    private void OnCreationStateUpdated(object sender, CreationStateUpdatedEventArgs e)
    {
        if(e.CreationState == CreationState.End)
        {
            //Execute the command
            parameters.Clear();
            parameters.Add(ParameterName.ControlPoint, ((PointF)e.ClickedPoint).ToPointXY(numberFactory));
            parameters.Add(ParameterName.CurveMode, graph.DrawMode.ModeId);
            createGraphicalObjectCommand.Execute(this, parameters, true);
        }
    }

    /// <summary>
    /// Last rounded mouse position, written by OnMousePositionChange and used by the Boundary
    /// branch to place its tooltip.
    /// </summary>
    private PointXY CurrentMousePosition { get; set; }

    public event EventHandler MousePositionChangeOnView;
    public event EventHandler MouseLeaveGraphPanel;


    /// <summary>
    /// Only builds the child control; everything that needs the session is deferred to Initialize.
    /// </summary>
    public ParentGraphView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Wires the view to the session in a fixed order: the presenter and adapter first, then graph
    /// styling, commands, menu and shortcuts, then adapter and graph subscriptions. After that it
    /// collects the supported model keys, computes the aspect ratio and applies the current
    /// permission.
    /// </summary>
    public override void Initialize(IViewSession theSession)
    {
        session = theSession;
        ((IPresenterSession)session).UserPermissionChanged += OnUserPermissionChanged;
        _presenter = theSession.GetPresenter<IParentGraphPresenter>();
        graphAdapter = _presenter.GetAdapter<IGraphAdapter>();
        parameters = new Dictionary<ParameterName, object>();
        // An 'as' cast, so graph is null if the factory's control does not implement
        // IGraphControl.
        graph = graphControl as IGraphControl;

        // And all the view spicific operations
        // The allow drop must be at the graph itself, doesnt work in the super control
        graphControl.AllowDrop = true;
        // Styling, commands, context menu and shortcut keys are set up only when the cast
        // succeeded.
        if(graph != null)
        {
            // This name is replaced by the second GraphName assignment at the end of this block,
            // so only that one remains.
            graph.GraphName = "Displacement Graph";
            graph.YScale.Width = 80;
            graphControl.Refresh();
            numberFactory = (INumberSet)session.NumberSet;
            // Each colour setter receives a one-element list wrapped as a read-only collection.
            List<System.Drawing.Color> colors = new List<System.Drawing.Color>
            {
                (System.Drawing.Color.FromArgb(-16777216))
            };
            graph.SetDefaultColors(colors.AsReadOnly());

            List<System.Drawing.Color> startControlPointColors = new List<System.Drawing.Color>
            {
                (System.Drawing.Color.FromArgb(-657931))
            };
            graph.SetStartControlPointColors(startControlPointColors.AsReadOnly());

            List<System.Drawing.Color> endControlPointColors = new List<System.Drawing.Color>
            {
                (System.Drawing.Color.FromArgb(-657931))
            };
            graph.SetEndControlPointColors(endControlPointColors.AsReadOnly());
            graph.DisplacementCurveIntermediateControlPointsColor = System.Drawing.Color.FromArgb(-5952982);
            graph.SelectionColor = System.Drawing.Color.FromArgb(2138290687);
            graph.SelectionBorderColor = System.Drawing.Color.FromArgb(-16070423);
            graph.TooltipFont = System.Drawing.SystemFonts.MenuFont;
            // The Y scale shows numbers with the session's display format so that scale labels
            // match values elsewhere.
            graph.YScale.UserPrecision = this.numberFactory.NumberDisplayFormatString;
            graph.YScale.CanMove = true;

            // Commands are looked up before the menu and shortcuts are registered, because their
            // handlers read the command fields.
            this.RegisterCommand();
            this.RegisterGraphContextMenuItems();
            this.RegisterShortcutKeyAction();
            graph.GraphName = "ParentGraph";
        }
        // Adapter subscription runs before graph events are registered, so the scale units and
        // measure-system adapters are in place when the graph starts raising events.
        this.RegisterAdapter(true);
        this.RegisterGraphEvents(true);
        supportedModelTypeKeys = new List<int>();
        // Supported curves come back grouped by an int key; the loop flattens every group into one
        // list of model type keys, parsed with the invariant culture.
        IEnumerable<IGrouping<int, ValidModeAttributes>> categories = GetValidatedModes(graphAdapter.SupportedCurves);
        foreach(IGrouping<int, ValidModeAttributes> tmpCategory in categories)
        {
            tmpCategory.ToList().ForEach((validModeAttributes) =>
            {
                supportedModelTypeKeys.Add(System.Convert.ToInt32(validModeAttributes.ModelTypeKey, CultureInfo.InvariantCulture));
            });
        }
        // This may return early while the plot area still has zero size; ShowView recomputes the
        // ratio once layout has run.
        this.UpdateAspectRatio();
        // Applies the session's current permission at once by calling the change handler with
        // synthetic args.
        this.OnUserPermissionChanged(this, new UserPermissionChangedEventArgs { Permission = ((IPresenterSession)session).UserPermission });
    }

    /// <summary>
    /// The graph is read-only only when the permission equals ReadOnly; any other value makes it
    /// editable.
    /// </summary>
    private void OnUserPermissionChanged(object sender, UserPermissionChangedEventArgs e)
    {
        graph.IsInReadOnlyMode = e.Permission == Permission.ReadOnly;
    }

    /// <summary>
    /// Degree or sub-id passed every time a graphical object is created, fetched, selected or
    /// removed, so every lookup must use the same value the object was created with.
    /// </summary>
    private static byte SupportedDifferentialDegree => 0;

    /// <summary>
    /// Write-only. Switching to time-based X also copies the X adapter's reference velocity to the
    /// scale, so time values can be related to the X positions, and then forces a redraw.
    /// </summary>
    public bool TimeBased
    {
        set
        {
            graph.XScale.TimeBased = value;
            IMeasureSystemAdapter adapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
            graph.XScale.ReferenceVelocity = adapter.ReferenceVelocity.ToDouble();
            this.InvalidateGraphControl(true);
        }
    }

    /// <summary>
    /// With true it subscribes and with false it unsubscribes the same handlers. The X and Y
    /// applied adapters are fetched again on every call, so unsubscribing detaches from whichever
    /// adapters are applied at that moment. The scale names and units are set in both cases.
    /// </summary>
    private void RegisterAdapter(bool register)
    {
        this.measureSystemAdapterX = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
        this.measureSystemAdapterY = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y);
        if(register)
        {
            ((INotifyPropertyChanged) graphAdapter).PropertyChanged += OnGraphAdapterPropertyChanged;
            graphAdapter.GraphicalAdapterCollectionChanged += OnGraphicalAdapterCollectionChanged;
            graphAdapter.SegmentAdapterCollectionChanged += OnSegmentAdapterCollectionChanged;
            graphAdapter.AppliedMeasureSystemAdapterCollectionChanged += OnAppliedMeasureSystemAdapterChanged;
            graphAdapter.ControlUpdationSuspended += OnGraphAdapterControlUpdationSuspended;
            graphAdapter.ControlUpdationResumed += OnGraphAdapterControlUpdationResumed;
            ((INotifyPropertyChanged)this.measureSystemAdapterX).PropertyChanged += OnDefaultMeasureSystemAdapterPropertyChanged;
            ((INotifyPropertyChanged)this.measureSystemAdapterY).PropertyChanged += OnDefaultMeasureSystemAdapterPropertyChanged;
            ((INotifyPropertyChanged) graphAdapter.GetAppliedMeasureSystemAdapter<Adapters.IMeasureSystemAppliedAdapter>(ScaleType.Y)).PropertyChanged += OnAppliedMeasurementSystemPropertyChanged;
        }
        else
        {
            ((INotifyPropertyChanged) graphAdapter).PropertyChanged -= OnGraphAdapterPropertyChanged;
            graphAdapter.GraphicalAdapterCollectionChanged -= OnGraphicalAdapterCollectionChanged;
            graphAdapter.SegmentAdapterCollectionChanged -= OnSegmentAdapterCollectionChanged;
            graphAdapter.AppliedMeasureSystemAdapterCollectionChanged -= OnAppliedMeasureSystemAdapterChanged;
            graphAdapter.ControlUpdationSuspended -= OnGraphAdapterControlUpdationSuspended;
            graphAdapter.ControlUpdationResumed -= OnGraphAdapterControlUpdationResumed;
            ((INotifyPropertyChanged)this.measureSystemAdapterX).PropertyChanged -= OnDefaultMeasureSystemAdapterPropertyChanged;
            ((INotifyPropertyChanged)this.measureSystemAdapterY).PropertyChanged -= OnDefaultMeasureSystemAdapterPropertyChanged;
            ((INotifyPropertyChanged) graphAdapter.GetAppliedMeasureSystemAdapter<Adapters.IMeasureSystemAppliedAdapter>(ScaleType.Y)).PropertyChanged -= OnAppliedMeasurementSystemPropertyChanged;
        }

        // Update Scale Information
        graph.XScale.ScaleName = "x";
        // Uses the adapter's Unit even when a user-defined unit exists; LoadAppliedMeasureSystem
        // is the path that prefers the user-defined one.
        graph.XScale.ScaleUnit = measureSystemAdapterX.Unit;

        graph.YScale.ScaleName = "y";
        graph.YScale.ScaleUnit = measureSystemAdapterY.Unit;
    }

    private void RegisterCommand()
    {
        // The presenter must create the commands for this view before GetCommand can return them.
        // Each command is keyed by its name plus ViewName.
        _presenter.InitializeCommands(this);
        this.zoomCommand = _presenter.GetCommand("Zoom", this.ViewName);
        this.createGraphicalObjectCommand = _presenter.GetCommand("CreateGraphicalObject", this.ViewName);
        this.selectGraphicalObjectCommand = _presenter.GetCommand("SelectGraphicalObject", this.ViewName);
        this.selectControlPointCommand = _presenter.GetCommand("SelectControlPoint", this.ViewName);
        this.moveControlPointCommand = _presenter.GetCommand("MoveControlPoint", this.ViewName);
        this.slideGraphicalObjectCommand = _presenter.GetCommand("SlideGraphicalObject", this.ViewName);
        this.updateActualRangeChange = _presenter.GetCommand("UpdateActualRangeChange", this.ViewName);
        this.updateRangeChange = _presenter.GetCommand("UpdateRangeChange", this.ViewName);
        this.setReferenceLinePositionCommand = _presenter.GetCommand("SetReferenceLinePosition", this.ViewName);
        this.cutGraphicalObjectCommand = _presenter.GetCommand("CutGraphicalObject", this.ViewName);
        this.copyGraphicalObjectCommand = _presenter.GetCommand("CopyGraphicalObject", this.ViewName);
        this.pasteGraphicalObjectCommand = _presenter.GetCommand("PasteGraphicalObject", this.ViewName);
        this.removeGraphicalObjectCommand = _presenter.GetCommand("RemoveGraphicalObject", this.ViewName);
        this.flipGraphicalObjectCommand = _presenter.GetCommand("FlipGraphicalObject", this.ViewName);
        this.selectSegmentCommand = _presenter.GetCommand("SelectSegment", this.ViewName);
        this.moveSegmentBoundryCommand = _presenter.GetCommand("MoveSegmentBoundary", this.ViewName);
        this.moveSegmentCommand = _presenter.GetCommand("MoveSegments", this.ViewName);
        this.changeCurveTypeCommand=  _presenter.GetCommand("ChangeCurveType", this.ViewName);
        this.selectAllGraphicalObjectCommand = _presenter.GetCommand("SelectAllGraphicalObject", this.ViewName);
        // Only zoom, create, paste, remove and flip get execution notifications, so only these
        // suspend graph repainting while they run.
        RegisterCommandExecutionNotification(this.zoomCommand);
        RegisterCommandExecutionNotification(this.createGraphicalObjectCommand);
        RegisterCommandExecutionNotification(this.pasteGraphicalObjectCommand);
        RegisterCommandExecutionNotification(this.removeGraphicalObjectCommand);
        RegisterCommandExecutionNotification(this.flipGraphicalObjectCommand);
    }

    /// <summary>
    /// Pairs ExecutionStarted with SuspendUpdate and ExecutionCompleted with ResumeUpdate, so a
    /// command that changes many objects triggers one repaint instead of one per change.
    /// </summary>
    private void RegisterCommandExecutionNotification(Command command)
    {
        command.ExecutionStarted += OnCommandExecutionStarted;
        command.ExecutionCompleted += OnCommandExecutionCompleted;
    }

    private void OnCommandExecutionStarted(object sender, ExecutionCommencementEventArgs e)
    {
        this.graph.SuspendUpdate();
    }

    private void OnCommandExecutionCompleted(object sender, ExecutionCompletionEventArgs e)
    {
        this.graph.ResumeUpdate();
    }

    /// <summary>
    /// The two branches hook and unhook the same set of graph events, so a register call followed
    /// by an unregister call leaves nothing attached.
    /// </summary>
    private void RegisterGraphEvents(bool register)
    {
        if (register)
        {
            // Hooks an empty handler, so resizing the client area currently triggers nothing here.
            graphControl.ClientSizeChanged += OnGraphScaleSizeChanged;
            // Register for all the events that a graph can generate
            graph.CreationStateUpdated += OnCreationStateUpdated;
            graph.GraphicalObjectSelectionChanged += OnGraphicalObjectSelectionChanged;

            graph.GraphicalObjectsUpdating += OnGraphicalObjectsUpdating;
            graph.GraphicalObjectsUpdated += OnGraphicalObjectsUpdated;

            graph.SegmentObjectUpdating += OnSegmentObjectUpdating;
            graph.SegmentObjectUpdated += OnSegmentObjectUpdated;

            graph.ActualRangeChanging += OnActualRangeChanging;
            graph.ActualRangeChanged += OnActualRangeChanged;
            graph.RangeChanged += OnRangeChanged;
            graph.Zoomed += OnZoom;
            graph.ContextMenuOpenning += OnGraphContextMenuOpenning;
            graph.ShortcutKeyPress += OnShortcutKeyPress;
            graph.ReferenceLinePositionChanged += OnReferenceLinePositionChanged;

            graph.GraphControlActivated += OnGraphControlActivated;
            graph.MousePositionChange += OnMousePositionChange;
            graph.MousePositionLeave += OnMousePositionLeave;
            graph.SegmentSelected += OnSegmentSelected;
            // Drag events go through the graph interface; AllowDrop was set on the control itself
            // in Initialize.
            graph.DragEnter += OnGraphDragEnter;
            graph.DragOver += OnGraphDragOver;
            graph.DragDrop += OnGraphDragDrop;
            this.graph.EditingStatusChanged += graph_EditingStatusChanged;
            this.graph.AspectRatioChanged += OnAspectRatioChanged;
        }
        else
        {
            graphControl.ClientSizeChanged -= OnGraphScaleSizeChanged;
            graph.CreationStateUpdated -= OnCreationStateUpdated;
            graph.GraphicalObjectSelectionChanged -= OnGraphicalObjectSelectionChanged;
            graph.GraphicalObjectsUpdating -= OnGraphicalObjectsUpdating;
            graph.GraphicalObjectsUpdated -= OnGraphicalObjectsUpdated;

            graph.SegmentObjectUpdating -= OnSegmentObjectUpdating;
            graph.SegmentObjectUpdated -= OnSegmentObjectUpdated;

            graph.ActualRangeChanging -= OnActualRangeChanging;
            graph.ActualRangeChanged -= OnActualRangeChanged;

            graph.Zoomed -= OnZoom;
            graph.ContextMenuOpenning -= OnGraphContextMenuOpenning;
            graph.ShortcutKeyPress -= OnShortcutKeyPress;
            graph.ReferenceLinePositionChanged -= OnReferenceLinePositionChanged;
            graph.RangeChanged -= OnRangeChanged;
            graph.GraphControlActivated -= OnGraphControlActivated;
            graph.MousePositionChange -= OnMousePositionChange;
            graph.MousePositionLeave -= OnMousePositionLeave;
            graph.SegmentSelected -= OnSegmentSelected;
            graph.DragEnter -= OnGraphDragEnter;
            graph.DragOver -= OnGraphDragOver;
            graph.DragDrop -= OnGraphDragDrop;
            this.graph.EditingStatusChanged -= graph_EditingStatusChanged;
            this.graph.AspectRatioChanged -= OnAspectRatioChanged;
        }
    }

    private void OnAspectRatioChanged(object sender, AspectRatioChangeEventArgs e)
    {
        this.UpdateAspectRatio();
    }

    /// <summary>
    /// Computes the ratio of value per pixel on X to value per pixel on Y over the full ranges,
    /// then hands it to every graphical object adapter as the "ControlPoints" update. For example,
    /// an X range of 0..360 over 360 px gives 1, and a Y range of 0..10 over 200 px gives 0.05, so
    /// the ratio is 20. Zero plot sizes and zero spans return early to avoid dividing by zero.
    /// </summary>
    internal void UpdateAspectRatio()
    {
        if (this.graph == null)
        {
            return;
        }
        if (this.graph.PlotAreaWidth == 0)
        {
            return;
        }
        if (this.graph.PlotAreaHeight == 0)
        {
            return;
        }
        IMeasureSystemAdapter xAddapter = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
        IMeasureSystemAdapter yAddapter = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y);
        INumberValue xPixelValue = xAddapter.RangeMax.Sub(xAddapter.RangeMin).Div(this.graph.PlotAreaWidth);
        INumberValue yPixelValue = yAddapter.RangeMax.Sub(yAddapter.RangeMin).Div(this.graph.PlotAreaHeight);
        if (xPixelValue.IsEqualTo(0))
        {
            return;
        }
        if (yPixelValue.IsEqualTo(0))
        {
            return;
        }
        // The ratio is stored before the loop so that components added later through the
        // collection-changed handler receive the same value.
        this.AspectRatio = xPixelValue.Div(yPixelValue);
        var componentAdapters = this.graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>();
        foreach (IGraphicalObjectAdapter componentAdapter in componentAdapters)
        {
            componentAdapter.UpdateControlPoints("ControlPoints", this.AspectRatio);
        }
    }

    /// <summary>
    /// Null until UpdateAspectRatio first succeeds; until then, adapters added to the collection
    /// receive a null ratio.
    /// </summary>
    internal INumberValue AspectRatio { get; private set; }

    /// <summary>
    /// Mirrors the graph's edit-mode flag; the property handlers place a selected control point
    /// only while it is true.
    /// </summary>
    private void graph_EditingStatusChanged(
        object sender, 
        ControlEditingEventArgs e)
    {
        this.IsInEditModeCurrently = e.InInEditModeCurrently;
    }

    private void OnGraphControlActivated(object sender, EventArgs e)
    {
        OnActivate?.Invoke(this, null);
    }

    /// <summary>
    /// Returns the ids of the selected objects ordered by the index of their segment. For example,
    /// component 7 on segment index 2 and component 4 on index 0 give [4, 7]. Delete passes this
    /// ordered list.
    /// </summary>
    public int[] GetSelectedSegmentsOrderedBySubId() =>
        [.. this.graph.SelectedGraphicalObjectIds.OrderBy(o =>
            this.graphAdapter.GetSegmentIndexByComponentId(o.Id)).Select(i => i.Id)];

    /// <summary>
    /// Maps a named shortcut action to a command. Each branch first checks CanExecute and then
    /// fills a fresh local dictionary, so the shared parameters field is left untouched.
    /// </summary>
    private void OnShortcutKeyPress(object sender, ActionNameEventArgs e)
    {
        Dictionary<ParameterName, object> parameters = [];
        switch(e.ActionName)
        {
            case "Cut":
                if(this.cutGraphicalObjectCommand.CanExecute)
                {
                    // Cut, Copy and both flips act on every currently selected object id.
                    parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                    parameters.Add(ParameterName.ActionMode, ClipboardAction.Cut);
                    this.cutGraphicalObjectCommand.Execute(this, parameters, true);
                }
                break;
            case "Copy":
                if(this.copyGraphicalObjectCommand.CanExecute)
                {
                    parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                    parameters.Add(ParameterName.ActionMode, ClipboardAction.Copy);
                    this.copyGraphicalObjectCommand.Execute(this, parameters, true);
                }
                break;
            case "Paste":
                if(this.pasteGraphicalObjectCommand.CanExecute)
                {
                    // Paste is always requested at position zero.
                    INumberValue position = this.numberFactory.CreateNumber(0f);
                    parameters.Add(ParameterName.Position, position);
                    this.pasteGraphicalObjectCommand.Execute(this, parameters, true);
                }
                break;
            case "Delete":
                if(this.removeGraphicalObjectCommand.CanExecute)
                {
                    parameters.Add(ParameterName.ObjectIds, this.GetSelectedSegmentsOrderedBySubId());
                    this.removeGraphicalObjectCommand.Execute(this, parameters, true);
                }
                break;
            case "SelectAll":
                if(this.selectAllGraphicalObjectCommand.CanExecute)
                {
                    // Toggles: if every adapter is already selected with Replace, SelectAll is
                    // sent as false to clear the selection; otherwise it is sent as true. For
                    // example, 3 of 3 selected sends false and 2 of 3 sends true. With no adapters
                    // at all, 0 equals 0, so false is sent.
                    bool selected = (
                        from c in this.graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>()
                        where c.IsSelected.IsSelected(SelectionType.Replace)
                        select c
                        ).Count() == this.graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Count();
                    parameters.Add(ParameterName.SelectAll, !selected);
                    this.selectAllGraphicalObjectCommand.Execute(this, parameters, false);
                }
                break;
            case "HorizontalFlip":
                if(this.flipGraphicalObjectCommand.CanExecute)
                {
                    parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                    parameters.Add(ParameterName.FlipType, FlipType.Horizontal);
                    this.flipGraphicalObjectCommand.Execute(this, parameters, true);
                }
                break;
            case "VerticalFlip":
                if(this.flipGraphicalObjectCommand.CanExecute)
                {
                    parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                    parameters.Add(ParameterName.FlipType, FlipType.Vertical);
                    this.flipGraphicalObjectCommand.Execute(this, parameters, true);
                }
                break;
            case "SlideUp":
                if(this.slideGraphicalObjectCommand.CanExecute)
                {
                    // One keystroke moves by the Y scale's minimum resolution. The first selected
                    // object's position is the reference, while all selected ids are moved. For
                    // example, a start Y of 2.0 with resolution 0.1 gives 2.1.
                    INumberValue step = numberFactory.CreateNumber(graph.YScale.MinResolution);
                    if(step == null)
                    {
                        return;
                    }
                    int selectedObjectId = this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).First();

                    IPointXY startLocation = (this.graphAdapter.GetGraphicalObjectAdapter<Adapters.IComponentAdapter>(selectedObjectId).Position);
                    PointXY currentLocation = new PointXY(startLocation.X, startLocation.Y.Add(step));
                    parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o=>o.Id).ToArray());
                    parameters.Add(ParameterName.StartLocation, startLocation);
                    // StartLocation and PreviousLocation are the same, so the whole step is
                    // applied as one final update rather than as part of a drag.
                    parameters.Add(ParameterName.PreviousLocation, startLocation);
                    parameters.Add(ParameterName.CurrentLocation, currentLocation);
                    parameters.Add(ParameterName.UpdationType, UpdationType.FinalUpdate);
                    this.slideGraphicalObjectCommand.Execute(this, parameters, true);
                }
                break;
            case "SlideDown":
                if(this.slideGraphicalObjectCommand.CanExecute)
                {
                    // Mirror of SlideUp: the reference Y drops by one minimum resolution, for
                    // example 2.0 to 1.9.
                    INumberValue step = this.numberFactory.CreateNumber(graph.YScale.MinResolution);
                    if(step == null)
                    {
                        return;
                    }
                    int selectedObjectId = this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).First();

                    IPointXY startLocation = (this.graphAdapter.GetGraphicalObjectAdapter<Adapters.IComponentAdapter>(selectedObjectId).Position);
                    PointXY currentLocation = new PointXY(startLocation.X, startLocation.Y.Sub(step));
                    parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                    parameters.Add(ParameterName.StartLocation, startLocation);
                    parameters.Add(ParameterName.PreviousLocation, startLocation);
                    parameters.Add(ParameterName.CurrentLocation, currentLocation);
                    parameters.Add(ParameterName.UpdationType, UpdationType.FinalUpdate);
                    this.slideGraphicalObjectCommand.Execute(this, parameters, true);
                }
                break;
            case "MoveSegmentLeft":
                if(this.moveSegmentCommand.CanExecute)
                {
                    // Horizontal moves use the X scale's minimum resolution and the segment-move
                    // command. For example, X 50 with resolution 1 becomes 49.
                    INumberValue step = numberFactory.CreateNumber(graph.XScale.MinResolution);
                    if(step == null)
                    {
                        return;
                    }
                    int selectedObjectId = this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).First();

                    IPointXY startLocation = (this.graphAdapter.GetGraphicalObjectAdapter<Adapters.IComponentAdapter>(selectedObjectId).Position);
                    PointXY currentLocation = new PointXY(startLocation.X.Sub(step), startLocation.Y);
                    parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o=>o.Id).ToArray());
                    parameters.Add(ParameterName.StartLocation, startLocation);
                    parameters.Add(ParameterName.PreviousLocation, startLocation);
                    parameters.Add(ParameterName.CurrentLocation, currentLocation);
                    parameters.Add(ParameterName.UpdationType, UpdationType.FinalUpdate);
                    this.moveSegmentCommand.Execute(this, parameters, true);
                }
                break;
            case "MoveSegmentRight":
                if(this.moveSegmentCommand.CanExecute)
                {
                    // Mirror of MoveSegmentLeft: the reference X rises by one minimum resolution.
                    INumberValue step = numberFactory.CreateNumber(graph.XScale.MinResolution);
                    if(step == null)
                    {
                        return;
                    }
                    int selectedObjectId = this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).First();
                    IPointXY startLocation = (this.graphAdapter.GetGraphicalObjectAdapter<Adapters.IComponentAdapter>(selectedObjectId).Position);
                    PointXY currentLocation = new PointXY(startLocation.X.Add(step), startLocation.Y);

                    parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o=>o.Id).ToArray());
                    parameters.Add(ParameterName.StartLocation, startLocation);
                    parameters.Add(ParameterName.PreviousLocation, startLocation);
                    parameters.Add(ParameterName.CurrentLocation, currentLocation);
                    parameters.Add(ParameterName.UpdationType,UpdationType.FinalUpdate);
                    this.moveSegmentCommand.Execute(this, parameters, true);
                }
                break;
            case "SelectSegmentLeft":
                if(this.graph.SelectedGraphicalObjectIds.Count > 0)
                {
                    // Selected objects are mapped to their segments and sorted by index, so
                    // element 0 is the leftmost and the last element is the rightmost.
                    Adapters.ISegmentAdapter[] segmentAdapters = this.graph.SelectedGraphicalObjectIds.Select((id) =>
                        this.graphAdapter.GetSegmentAdapter(this.graphAdapter.GetSegmentIdByComponentId(id.Id)))
                        .OrderBy(seg => seg.Index).ToArray();
                    // The segment that was clicked first acts as the anchor that the selection
                    // grows from or shrinks toward.
                    if(this.graph.InitialMouseClickedObject != null)
                    {
                        IList<int> selectedObjetIds = null;
                        Adapters.ISegmentAdapter mouseClickedsegment = this.graphAdapter.GetSegmentAdapter(this.graphAdapter.GetSegmentIdByComponentId(this.graph.InitialMouseClickedObject.Id.Id));
                        if(mouseClickedsegment != null)
                        {
                            // If the selection reaches right of the anchor, Shift+Left drops the
                            // rightmost segment. Otherwise it adds the segment to the left of the
                            // leftmost one. For example, with anchor 3, selection 3,4,5 becomes
                            // 3,4, and selection 3 becomes 2,3.
                            if(segmentAdapters[segmentAdapters.Length - 1].Index > mouseClickedsegment.Index)
                            {
                                int segmentId = segmentAdapters[segmentAdapters.Length - 1].SegmentId;
                                IGraphicalObjectAdapter segmentComponent = this.graphAdapter.GetComponentAdapterBySegmentId(segmentId);
                                selectedObjetIds = (from g in this.graph.SelectedGraphicalObjectIds select g.Id).ToList();
                                selectedObjetIds.Remove(segmentComponent.ComponentId);
                            }
                            else
                            {
                                Adapters.ISegmentAdapter leftSegment = this.graphAdapter.GetSegmentAdapterByIndex(segmentAdapters[0].Index - 1);
                                // At the left edge no neighbour is found, so selectedObjetIds
                                // stays null and no command runs.
                                if(leftSegment != null)
                                {
                                    IGraphicalObjectAdapter leftSegmentComponent = this.graphAdapter.GetComponentAdapterBySegmentId(leftSegment.SegmentId);
                                    selectedObjetIds = (from g in this.graph.SelectedGraphicalObjectIds select g.Id).ToList();
                                    selectedObjetIds.Add(leftSegmentComponent.ComponentId);
                                }
                            }
                            if(selectedObjetIds != null)
                            {
                                // The local dictionary is cleared here too; IsSelected and
                                // SelectionType both carry Replace, so the built list replaces the
                                // selection.
                                parameters.Clear();
                                parameters.Add(ParameterName.ObjectIds, selectedObjetIds.ToArray());
                                parameters.Add(ParameterName.IsSelected, SelectionType.Replace);
                                parameters.Add(ParameterName.SelectionType, SelectionType.Replace);
                                this.selectGraphicalObjectCommand.Execute(this, parameters, true);
                            }
                        }
                    }
                }
                break;
            case "SelectSegmentRight":
                if(this.graph.SelectedGraphicalObjectIds.Count > 0)
                {
                    Adapters.ISegmentAdapter[] segmentAdapters = this.graph.SelectedGraphicalObjectIds.Select((id) =>
                        this.graphAdapter.GetSegmentAdapter(this.graphAdapter.GetSegmentIdByComponentId(id.Id)))
                        .OrderBy(seg => seg.Index).ToArray();
                    if(this.graph.InitialMouseClickedObject != null)
                    {
                        IList<int> selectedObjetIds = null;
                        Adapters.ISegmentAdapter mouseClickedsegment = this.graphAdapter.GetSegmentAdapter(this.graphAdapter.GetSegmentIdByComponentId(this.graph.InitialMouseClickedObject.Id.Id));
                        if(mouseClickedsegment != null)
                        {
                            // Mirror of the left case. If the selection starts at or right of the
                            // anchor, the segment after the rightmost is added; otherwise the
                            // leftmost is dropped. For example, with anchor 3, selection 3 becomes
                            // 3,4, and selection 1,2,3 becomes 2,3.
                            if(segmentAdapters[0].Index >= mouseClickedsegment.Index)
                            {
                                int lastSegmentIndex = segmentAdapters[segmentAdapters.Length - 1].Index;
                                Adapters.ISegmentAdapter appendedLeftSegmentAdapter = this.graphAdapter.GetSegmentAdapterByIndex(lastSegmentIndex + 1);
                                if(appendedLeftSegmentAdapter != null)
                                {
                                    IGraphicalObjectAdapter appendedSegmentComponent = this.graphAdapter.GetComponentAdapterBySegmentId(appendedLeftSegmentAdapter.SegmentId);
                                    selectedObjetIds = (from g in this.graph.SelectedGraphicalObjectIds select g.Id).ToList();
                                    selectedObjetIds.Add(appendedSegmentComponent.ComponentId);
                                }
                            }
                            else
                            {
                                IGraphicalObjectAdapter appendedSegmentComponent = this.graphAdapter.GetComponentAdapterBySegmentId(segmentAdapters[0].SegmentId);
                                selectedObjetIds = (from g in this.graph.SelectedGraphicalObjectIds select g.Id).ToList();
                                selectedObjetIds.Remove(appendedSegmentComponent.ComponentId);
                            }
                            if(selectedObjetIds != null)
                            {
                                parameters.Clear();
                                parameters.Add(ParameterName.ObjectIds, selectedObjetIds.ToArray());
                                parameters.Add(ParameterName.IsSelected, SelectionType.Replace);
                                parameters.Add(ParameterName.SelectionType, SelectionType.Replace);
                                this.selectGraphicalObjectCommand.Execute(this, parameters, true);
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Binds the action names that OnShortcutKeyPress switches on. Plain Left and Right move
    /// segments, while Shift+Left and Shift+Right change the segment selection. The same strings
    /// are used as the context-menu item keys.
    /// </summary>
    private void RegisterShortcutKeyAction()
    {
        this.graph.AddShortcutKeyAction("Cut", ModifierShortcutKeys.Control, System.Windows.Forms.Keys.X);
        this.graph.AddShortcutKeyAction("Copy", ModifierShortcutKeys.Control, System.Windows.Forms.Keys.C);
        this.graph.AddShortcutKeyAction("Paste", ModifierShortcutKeys.Control, System.Windows.Forms.Keys.V);
        this.graph.AddShortcutKeyAction("Delete", ModifierShortcutKeys.None, System.Windows.Forms.Keys.Delete);
        this.graph.AddShortcutKeyAction("SlideUp", ModifierShortcutKeys.None, System.Windows.Forms.Keys.Up);
        this.graph.AddShortcutKeyAction("SlideDown", ModifierShortcutKeys.None, System.Windows.Forms.Keys.Down);
        this.graph.AddShortcutKeyAction("SelectAll", ModifierShortcutKeys.Control, System.Windows.Forms.Keys.A);
        this.graph.AddShortcutKeyAction("SelectSegmentLeft", ModifierShortcutKeys.Shift, System.Windows.Forms.Keys.Left);
        this.graph.AddShortcutKeyAction("SelectSegmentRight", ModifierShortcutKeys.Shift, System.Windows.Forms.Keys.Right);
        this.graph.AddShortcutKeyAction("MoveSegmentLeft", ModifierShortcutKeys.None, System.Windows.Forms.Keys.Left);
        this.graph.AddShortcutKeyAction("MoveSegmentRight", ModifierShortcutKeys.None, System.Windows.Forms.Keys.Right);
    }

    private void OnGraphScaleSizeChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Reapplies outer and actual ranges for both axes from the currently applied adapters; it runs
    /// when the Y adapter reports "Scaling".
    /// </summary>
    private void ApplyDefaultMeasureSystems()
    {
        IMeasureSystemAdapter xMeasureSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
        this.UpdateGraphScale(ScaleType.X, xMeasureSystemAdapter);
        IMeasureSystemAdapter yMeasureSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y);
        this.UpdateGraphScale(ScaleType.Y, yMeasureSystemAdapter);
    }

    /// <summary>
    /// The adapter's scale type is converted to the graph's own enum by name. X and Y currently get
    /// the outer range, followed by the same actual range call.
    /// </summary>
    private void UpdateGraphScale(ScaleType pScaleType, IMeasureSystemAdapter measureSystemAdapter)
    {
        Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType dScaleType = pScaleType;
        graph.SetRange(Lanrovel.Motion.Gui.GraphControl.Contracts.GraphConstants.FirstScaleId, dScaleType,
            measureSystemAdapter.RangeMin.ToSingle(), measureSystemAdapter.RangeMax.ToSingle());
        if(pScaleType == ScaleType.X)
        {
            graph.SetActualRange(Lanrovel.Motion.Gui.GraphControl.Contracts.GraphConstants.FirstScaleId, dScaleType,
                measureSystemAdapter.ActualRangeMin.ToSingle(), measureSystemAdapter.ActualRangeMax.ToSingle());
        }
        else
        {
            graph.SetActualRange(Lanrovel.Motion.Gui.GraphControl.Contracts.GraphConstants.FirstScaleId, dScaleType,
                measureSystemAdapter.ActualRangeMin.ToSingle(),
                measureSystemAdapter.ActualRangeMax.ToSingle());
        }
    }

    /// <summary>
    /// Only component adapters are handled. An add creates the graph object, marked static when the
    /// adapter has no Singular selection, pushes the current aspect ratio and redraws. A remove
    /// detaches and deletes the object; other actions are ignored.
    /// </summary>
    private void OnGraphicalAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
    {
        IGraphicalObjectAdapter componentAdapter = e.Element as IGraphicalObjectAdapter;
        if(componentAdapter == null)
        {
            return;
        }

        if(!(componentAdapter is Adapters.IComponentAdapter))
        {
            return;
        }

        switch(e.Action)
        {
            case CollectionChangeAction.Add:
                this.AddSingleComponent(componentAdapter, !(componentAdapter.IsSelected.HasSelection(SelectionType.Singular)));
                componentAdapter.UpdateControlPoints("ControlPoints", this.AspectRatio);
                this.InvalidateGraphControl(true);
                break;
            case CollectionChangeAction.Remove:
                this.RemoveSingleComponentFromGraph(componentAdapter);
                break;
        }
    }

    /// <summary>
    /// Keeps property subscriptions in step with the applied-adapter collection. A newly applied
    /// adapter is subscribed and loaded into its scale at once, and a removed one is unsubscribed.
    /// </summary>
    private void OnAppliedMeasureSystemAdapterChanged(
        object sender,
        CollectionChangeEventArgs e)
    {
        Adapters.IEditorMeasureSystemCollectionChangeEventArgs collectionEvent = e as Adapters.IEditorMeasureSystemCollectionChangeEventArgs;
        if(collectionEvent == null)
        {
            return;
        }
        switch(e.Action)
        {
            case CollectionChangeAction.Add:
                ((INotifyPropertyChanged) collectionEvent.Element).PropertyChanged += OnDefaultMeasureSystemAdapterPropertyChanged;
                this.LoadAppliedMeasureSystem(collectionEvent.Scale.ToScaleType(), collectionEvent.Element);
                break;
            case CollectionChangeAction.Remove:
                ((INotifyPropertyChanged) collectionEvent.Element).PropertyChanged -= OnDefaultMeasureSystemAdapterPropertyChanged;
                break;
        }
    }

    /// <summary>
    /// Loads one applied measure system into its scale. A non-empty user-defined unit wins over the
    /// standard unit; for example, a user unit "deg" shows instead of "mm", and an empty user unit
    /// falls back to the standard one. Only X and Y scales get their ranges set and a redraw.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    private void LoadAppliedMeasureSystem(ScaleType mScaleType, IMeasureSystemAdapter measureSystemAdapter)
    {
        switch(mScaleType)
        {
            case ScaleType.X:
                this.graph.XScale.ScaleName = "x";
                this.graph.XScale.ScaleUnit = string.IsNullOrEmpty(measureSystemAdapter.UserDefinedUnit)
                    ? measureSystemAdapter.Unit : measureSystemAdapter.UserDefinedUnit;
                break;
            case ScaleType.Y:
                this.graph.YScale.ScaleName = "y";
                this.graph.YScale.ScaleUnit = string.IsNullOrEmpty(measureSystemAdapter.UserDefinedUnit)
                    ? measureSystemAdapter.Unit : measureSystemAdapter.UserDefinedUnit;
                break;
        }

        if(mScaleType == ScaleType.X || mScaleType == ScaleType.Y)
        {
            this.graph.SetRange(Lanrovel.Motion.Gui.GraphControl.Contracts.GraphConstants.FirstScaleId, mScaleType,
                measureSystemAdapter.RangeMin.ToSingle(), measureSystemAdapter.RangeMax.ToSingle());
            graph.SetActualRange(Lanrovel.Motion.Gui.GraphControl.Contracts.GraphConstants.FirstScaleId, mScaleType,
                measureSystemAdapter.ActualRangeMin.ToSingle(), measureSystemAdapter.ActualRangeMax.ToSingle());
            this.InvalidateGraphControl(true);
        }
    }

    /// <summary>
    /// Detaches the property handler before removing the object, so the removed adapter raises no
    /// further graph updates through this view.
    /// </summary>
    private void RemoveSingleComponentFromGraph(IGraphicalObjectAdapter componentAdapter)
    {
        if(componentAdapter != null)
        {
            ((INotifyPropertyChanged)componentAdapter).PropertyChanged -= OnGraphObjectAdapterPropertyChanged;
            this.graph.RemoveGraphicalObject(componentAdapter.ComponentId, SupportedDifferentialDegree);
            this.InvalidateGraphControl(true);
        }
    }

    /// <summary>
    /// Creates the graph object for a component adapter. The graph's draw mode is switched to the
    /// adapter's model type so that creation builds that kind of curve, then restored in the
    /// finally block even if creation throws. The handler is attached before creation, so later
    /// property changes reach the new object.
    /// </summary>
    private void AddSingleComponent(IGraphicalObjectAdapter componentAdapter, bool isStatic)
    {
        if (componentAdapter == null)
        {
            return;
        }
        ((INotifyPropertyChanged)componentAdapter).PropertyChanged += this.OnGraphObjectAdapterPropertyChanged;
        var originalDrawMode = this.graph.DrawMode;
        IGraphicalObject graphicalObject;
        try
        {
            this.graph.DrawMode = new GraphDrawMode(componentAdapter.ModelTypeKey);
            graphicalObject = this.graph.CreateGraphicalObject(componentAdapter.ComponentId,
                SupportedDifferentialDegree,
                Lanrovel.Motion.Gui.GraphControl.Contracts.Operabilities.All, isStatic);

            // The adapter's string form becomes the object's curve type label.
            graphicalObject.CurveType = componentAdapter.ToString();
        }
        finally
        {
            this.graph.DrawMode = originalDrawMode;
        }
        IControllableObject controlObject = graphicalObject.GetCapabilityModule<IControllableObject>();
        Adapters.IScalableCurveAdapter movableObjectAdapter = componentAdapter as Adapters.IScalableCurveAdapter;
        // Scalable curve adapters provide zero-indexed control points through the provider
        // interface; other adapters use their ControlPoints list.
        if(controlObject != null)
        {
            controlObject.SetControlPoints(graphicalObject,
                movableObjectAdapter != null
                    ? ((Adapters.IControlPointsProvider)movableObjectAdapter).GetControlPoints(Lanrovel.Motion.Gui.GraphControl.Contracts.GraphConstants.ZeroIndexed)
                        .ToPointFArray()
                    : componentAdapter.ControlPoints.ToPointFArray());
        }
        if(movableObjectAdapter == null)
        {
            return;
        }
        // Only scalable curves have internal points, computed at degree 0 with the adapter's
        // minimum point count.
        var interPoints = movableObjectAdapter.GetInternalPoints(
            SupportedDifferentialDegree, movableObjectAdapter.MinimumPoints, null);
        graphicalObject.SetInternalPoints(interPoints.ToPointFArray());
    }

    /// <summary>
    /// Mirrors one adapter property change onto the matching graph object. The Refreshing flag, set
    /// here and cleared in the finally block, makes a change raised while another adapter or
    /// segment update is running be ignored.
    /// </summary>
    private void OnGraphObjectAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        try
        {
            if(this.Refreshing)
            {
                return;
            }
            this.Refreshing = true;
            Adapters.IGraphicalObjectPropertyChangedEventArgs caeAe = e as Adapters.IGraphicalObjectPropertyChangedEventArgs;
            if(caeAe == null)
            {
                return;
            }
            if(!(caeAe.Sender is IGraphicalObjectAdapter componentAdapter))
            {
                return;
            }
            Adapters.IControlPointsProvider controlPointTrackable = componentAdapter as Adapters.IControlPointsProvider;
            // Control points come from the provider interface at degree 0 when available,
            // otherwise from the ControlPoints list; most branches below reuse this array.
            PointF[] controlPoints = controlPointTrackable != null
                ? controlPointTrackable.GetControlPoints(SupportedDifferentialDegree)
                    .ToPointFArray()
                : componentAdapter.ControlPoints.ToPointFArray();
            IGraphicalObject relatedGraphObject =
                this.graph.GetGraphicalObject(componentAdapter.ComponentId, SupportedDifferentialDegree);
            // Nothing is done for an adapter with no object on the graph at degree 0.
            if(relatedGraphObject == null)
            {
                return;
            }
            Adapters.IScalableCurveAdapter movableObjectAdapter = componentAdapter as Adapters.IScalableCurveAdapter;
            Adapters.IExtrudeObject extrudeObjectAdapter = componentAdapter as Adapters.IExtrudeObject;
            switch(e.PropertyName)
            {
                case "IsSelected":
                    if(movableObjectAdapter != null && (movableObjectAdapter.IsSelected == SelectionType.Replace
                         || movableObjectAdapter.IsSelected == SelectionType.Singular))
                    {
                        // The margin handles are managed only for Replace or Singular selections
                        // whose degree-1 control points exist, when the segment is found, the
                        // curve has more than two control points and at most one graph object is
                        // selected.
                        if(controlPointTrackable.GetControlPoints((byte)1).ToPointFArray().Length != 0)
                        {
                            int segmentId =
                                this.graphAdapter.GetSegmentIdByComponentId(componentAdapter.ComponentId);
                            Adapters.ISegmentAdapter selctedSegment =
                                this.graphAdapter.GetSegmentAdapter(segmentId);
                            if(selctedSegment != null && controlPoints.Length > 2)
                            {
                                // A handle is shown when its margin setting is not read-only. For
                                // example, a read-only start and an editable end hide handle 1 and
                                // show handle 2.
                                bool startPointMarginSettingVisible =
                                    !selctedSegment.IsMarginValueSettingReadOnly(MarginSettingType.Start, 1);
                                bool endPointMarginSettingVisible =
                                    !selctedSegment.IsMarginValueSettingReadOnly(MarginSettingType.End, 1);
                                IControllableObject control = relatedGraphObject.GetCapabilityModule<IControllableObject>();
                                if(control != null && this.graph.SelectedGraphicalObjects.Count <= 1)
                                {
                                    if(extrudeObjectAdapter != null)
                                    {
                                        // If handle object interacted between their actual position the new control points index will be 1 and 2.
                                        control.SetControlPointVisibility(1,
                                            !control.FlipState.HasFlag(FlipStates.HorizontalFlipped)
                                                ? startPointMarginSettingVisible
                                                : endPointMarginSettingVisible);
                                    }
                                    else
                                    {
                                        control.SetControlPointVisibility(1, startPointMarginSettingVisible);
                                        control.SetControlPointVisibility(2, endPointMarginSettingVisible);
                                    }
                                }
                            }
                        }
                    }
                    // The graph's selection follows whether the adapter is selected with Replace.
                    this.graph.SelectGraphicalObject(
                        componentAdapter.ComponentId,
                        SupportedDifferentialDegree,
                        componentAdapter.IsSelected.IsSelected(SelectionType.Replace),
                        false);
                    this.InvalidateGraphControl(false);
                    break;
                // CropRatio and ControlPoints both reload the control points, rerun the
                // margin-handle rules and restore the selected control point. They then refresh
                // internal points and the tooltip for scalable curves.
                case "CropRatio":
                case "ControlPoints":
                {
                    IControllableObject? relatedGraphObjectControl =
                        relatedGraphObject.GetCapabilityModule<IControllableObject>();
                    if(relatedGraphObjectControl != null)
                    {
                        relatedGraphObjectControl.SetControlPoints(relatedGraphObject, controlPoints);
                        if(controlPointTrackable != null && controlPointTrackable.GetControlPoints((byte)1).ToPointFArray().Length != 0)
                        {
                            int segmentId =
                                this.graphAdapter.GetSegmentIdByComponentId(componentAdapter.ComponentId);
                            Adapters.ISegmentAdapter selctedSegment =
                                this.graphAdapter.GetSegmentAdapter(segmentId);
                            if(selctedSegment != null && controlPoints.Length > 2)
                            {
                                bool startPointMarginSettingVisible =
                                    !selctedSegment.IsMarginValueSettingReadOnly(MarginSettingType.Start, 1);
                                bool endPointMarginSettingVisible =
                                    !selctedSegment.IsMarginValueSettingReadOnly(MarginSettingType.End, 1);
                                if(this.graph.SelectedGraphicalObjects.Count <= 1)
                                {
                                    if(extrudeObjectAdapter != null)
                                    {
                                        // If handle object interacted between their actual position the new control points index will be 1 and 2.
                                        relatedGraphObjectControl.SetControlPointVisibility(1,
                                            !relatedGraphObjectControl.FlipState.HasFlag(FlipStates.HorizontalFlipped)
                                                ? startPointMarginSettingVisible
                                                : endPointMarginSettingVisible);
                                    }
                                    else
                                    {
                                        relatedGraphObjectControl.SetControlPointVisibility(1,
                                            startPointMarginSettingVisible);
                                        relatedGraphObjectControl.SetControlPointVisibility(2,
                                            endPointMarginSettingVisible);
                                    }
                                }
                            }
                        }
                        // An index of -1 clears the highlighted control point; any other index is
                        // drawn only in edit mode, with the same point given as both locations.
                        if(componentAdapter.SelectedControlPointIndex == -1)
                        {
                            relatedGraphObjectControl.SetControlPointLocation(relatedGraphObject, Selection.Removed, -1, null,
                                null);
                        }
                        else
                        {
                            if(this.IsInEditModeCurrently)
                            {
                                // The following code block is introduced for code analysis tool.
                                PointF pointF = componentAdapter.ControlPoints[componentAdapter.SelectedControlPointIndex].ToPointF();
                                relatedGraphObjectControl.SetControlPointLocation(
                                    relatedGraphObject,
                                    selected: Selection.Added,
                                    componentAdapter.SelectedControlPointIndex,
                                    pointF,
                                    pointF);
                            }
                        }
                    }
                    if(movableObjectAdapter != null)
                    {
                        var internalPoints = movableObjectAdapter.GetInternalPoints(
                            SupportedDifferentialDegree, movableObjectAdapter.MinimumPoints, null);
                        relatedGraphObject.SetInternalPoints(internalPoints.ToPointFArray());
                        // A tooltip and reference line are set only when the selected control
                        // point is not a start or end point.
                        if(!movableObjectAdapter.IsStartOrEnd(componentAdapter.SelectedControlPointIndex))
                        {
                            List<ToolTipData> data = new List<ToolTipData>();
                            // Index 1 shows the start conditions at Position and index 2 the end
                            // conditions at EndPosition. Each V, A or J row appears only if the
                            // adapter implements that interface, so an adapter with none gets an
                            // empty tooltip.
                            switch(componentAdapter.SelectedControlPointIndex)
                            {
                                case 1:
                                    if(componentAdapter is Adapters.IVelocityStartConditionAdapter vel)
                                    {
                                        // The unit index passed rises with the row: 1 for V, 2 for
                                        // A and 3 for J. The end-condition rows follow the same
                                        // order.
                                        data.Add(new ToolTipData
                                        {
                                            Caption = "V",
                                            CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-5952982),
                                            Value = vel.VelocityStartCondition
                                                .ToString(CultureInfo.CurrentCulture),
                                            ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = movableObjectAdapter.GetVerticalScaleUnit(1),
                                            UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black
                                        });
                                    }

                                    if(componentAdapter is Adapters.IAccelerationStartConditionAdapter acc)
                                    {
                                        data.Add(new ToolTipData
                                        {
                                            Caption = "A",
                                            CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-16744448),
                                            Value = acc.AccelerationStartCondition
                                                .ToString(CultureInfo.CurrentCulture),
                                            ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = movableObjectAdapter.GetVerticalScaleUnit(2),
                                            UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black
                                        });
                                    }

                                    if(componentAdapter is Adapters.IJerkStartConditionAdapter jerk)
                                    {
                                        data.Add(new ToolTipData
                                        {
                                            Caption = "J",
                                            CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-12490271),
                                            Value =
                                                jerk.JerkStartCondition.ToString(CultureInfo.CurrentCulture),
                                            ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = movableObjectAdapter.GetVerticalScaleUnit(3),
                                            UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black
                                        });
                                    }
                                    this.graph.SetReferenceLinePosition(new PointF(componentAdapter.Position.X.ToSingle(), componentAdapter.Position.Y.ToSingle()), data.ToArray(), false);
                                    break;
                                case 2:
                                    if(componentAdapter is Adapters.IVelocityEndConditionAdapter vel2)
                                    {
                                        data.Add(new ToolTipData
                                        {
                                            Caption = "V",
                                            CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-5952982),
                                            Value = vel2.VelocityEndCondition
                                                .ToString(CultureInfo.CurrentCulture),
                                            ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = movableObjectAdapter.GetVerticalScaleUnit(1),
                                            UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black
                                        });
                                    }

                                    if(componentAdapter is Adapters.IAccelerationEndConditionAdapter acc2)
                                    {
                                        data.Add(new ToolTipData
                                        {
                                            Caption = "A",
                                            CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-16744448),
                                            Value = acc2.AccelerationEndCondition
                                                .ToString(CultureInfo.CurrentCulture),
                                            ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = movableObjectAdapter.GetVerticalScaleUnit(2),
                                            UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black
                                        });
                                    }

                                    if(componentAdapter is Adapters.IJerkEndConditionAdapter jerk2)
                                    {
                                        data.Add(new ToolTipData
                                        {
                                            Caption = "J",
                                            CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Bold),
                                            CaptionForeColor = System.Drawing.Color.FromArgb(-12490271),
                                            Value =
                                                jerk2.JerkEndCondition.ToString(CultureInfo.CurrentCulture),
                                            ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            ValueForeColor = System.Drawing.Color.Black,
                                            Unit = movableObjectAdapter.GetVerticalScaleUnit(3),
                                            UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8,
                                                FontStyle.Regular),
                                            UnitForeColor = System.Drawing.Color.Black
                                        });
                                    }

                                    this.graph.SetReferenceLinePosition(
                                        new PointF(componentAdapter.EndPosition.X.ToSingle(),
                                            componentAdapter.EndPosition.Y.ToSingle()), data.ToArray(), false);
                                    break;
                            }
                        }
                    }
                    this.InvalidateGraphControl(true);
                    break;
                }
                // Unlike ControlPoints, the selected control point is restored here whether or not
                // edit mode is on. Internal points are refreshed only for lambda adapters.
                case "Lambda":
                {
                    IControllableObject control = relatedGraphObject.GetCapabilityModule<IControllableObject>();
                    if(control != null)
                    {
                        control.SetControlPoints(relatedGraphObject, controlPoints);
                        if(componentAdapter.SelectedControlPointIndex == -1)
                        {
                            control.SetControlPointLocation(relatedGraphObject, Selection.Removed, -1, null,
                            null);
                        }
                        else
                        {
                            PointF pointF = componentAdapter.ControlPoints[componentAdapter.SelectedControlPointIndex].ToPointF();
                            control.SetControlPointLocation(
                                relatedGraphObject,
                                selected: Selection.Added,
                                componentAdapter.SelectedControlPointIndex,
                                pointF,
                                pointF);
                        }
                    }
                    Adapters.ILambdaAdapter lambdaObjectAdapter = componentAdapter as Adapters.ILambdaAdapter;
                    if(lambdaObjectAdapter != null)
                    {
                        var internalPoints = movableObjectAdapter.GetInternalPoints(SupportedDifferentialDegree,
                            movableObjectAdapter.MinimumPoints, null);
                        relatedGraphObject.SetInternalPoints(internalPoints.ToPointFArray());
                    }
                    this.InvalidateGraphControl(false);
                    break;
                }
                // Clears the highlighted point for -1. Otherwise, only in edit mode, it reloads
                // points from ControlPoints, reruns the margin-handle rules without the
                // single-selection check and highlights the chosen point.
                case "SelectedControlPointIndex":
                {
                    IControllableObject? relatedGraphObjectControl =
                        relatedGraphObject.GetCapabilityModule<IControllableObject>();
                    if(relatedGraphObjectControl == null)
                    {
                        break;
                    }
                    if(componentAdapter.SelectedControlPointIndex == -1)
                    {
                        relatedGraphObjectControl.SetControlPointLocation(relatedGraphObject, Selection.Removed, -1, null,
                            null);
                    }
                    else if(this.IsInEditModeCurrently)
                    {
                        //In edit mode must visit this
                        relatedGraphObjectControl.SetControlPoints(relatedGraphObject,
                            componentAdapter.ControlPoints.ToPointFArray());
                        if(controlPointTrackable != null && controlPointTrackable.GetControlPoints((byte)1).ToPointFArray().Length != 0)
                        {
                            int segmentId =
                                this.graphAdapter.GetSegmentIdByComponentId(componentAdapter.ComponentId);
                            Adapters.ISegmentAdapter selctedSegment =
                                this.graphAdapter.GetSegmentAdapter(segmentId);
                            if(selctedSegment != null && controlPoints.Length > 2)
                            {
                                bool startPointMarginSettingVisible =
                                    !selctedSegment.IsMarginValueSettingReadOnly(MarginSettingType.Start, 1);
                                bool endPointMarginSettingVisible =
                                    !selctedSegment.IsMarginValueSettingReadOnly(MarginSettingType.End, 1);
                                if(extrudeObjectAdapter != null)
                                {
                                    // If handle object interacted between their actual position the new control points index will be 1 and 2.
                                    relatedGraphObjectControl.SetControlPointVisibility(1,
                                        !relatedGraphObjectControl.FlipState.HasFlag(FlipStates.HorizontalFlipped)
                                            ? startPointMarginSettingVisible
                                            : endPointMarginSettingVisible);
                                }
                                else
                                {
                                    relatedGraphObjectControl.SetControlPointVisibility(1,
                                        startPointMarginSettingVisible);
                                    relatedGraphObjectControl.SetControlPointVisibility(2,
                                        endPointMarginSettingVisible);
                                }
                            }
                        }
                        // The following statement is introduced for code analysis tool.
                        PointF pointF = componentAdapter.ControlPoints[componentAdapter.SelectedControlPointIndex].ToPointF();
                        relatedGraphObjectControl.SetControlPointLocation(
                            relatedGraphObject,
                            selected: Selection.Added,
                            componentAdapter.SelectedControlPointIndex,
                            pointF,
                            pointF);
                    }
                    this.InvalidateGraphControl(false);
                    break;
                }
                // Turning cropping on first enables the controllable capability on the graph
                // object, so that the control points and internal points loaded next can be shown.
                case "IsCropActivated":
                    if(movableObjectAdapter == null)
                    {
                        break;
                    }

                    this.graph.SetCapability(componentAdapter.ComponentId, SupportedDifferentialDegree,
                        typeof(IControllableObject), true);
                    IControllableObject cropControl = relatedGraphObject.GetCapabilityModule<IControllableObject>();
                    cropControl?.SetControlPoints(relatedGraphObject, controlPoints);
                    relatedGraphObject.SetInternalPoints(movableObjectAdapter.GetInternalPoints(
                        SupportedDifferentialDegree, movableObjectAdapter.MinimumPoints, null)
                        .ToPointFArray());
                    this.InvalidateGraphControl(false);
                    break;
                case "Comment":
                    if(movableObjectAdapter == null)
                    {
                        break;
                    }
                    relatedGraphObject.Comment = movableObjectAdapter.Comment;
                    this.InvalidateGraphControl(true);
                    break;
                // Flip notifications toggle the graph's flip state instead of setting it, so the
                // graph stays in step only if each flip is reported exactly once.
                case "HorizontalFlip":
                    IControllableObject hFlipControl = relatedGraphObject.GetCapabilityModule<IControllableObject>();
                    if(hFlipControl == null)
                    {
                        break;
                    }
                    hFlipControl.ToggleFlipState(FlipStates.HorizontalFlipped);
                    break;
                case "VerticalFlip":
                    IControllableObject? vFlipControl = relatedGraphObject.GetCapabilityModule<IControllableObject>();
                    if (vFlipControl == null)
                    {
                        return;
                    }
                    vFlipControl.ToggleFlipState(FlipStates.VerticalFlipped);
                    break;
            }
        }
        finally
        {
            this.Refreshing = false;
        }
    }

    /// <summary>
    /// Mirrors a segment adapter's property change onto the graph segment, under the same
    /// Refreshing guard as the component handler. Segment control points are the segment's start
    /// and end placed on the X axis.
    /// </summary>
    private void OnSegmentAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        try
        {
            if(this.Refreshing)
            {
                return;
            }
            this.Refreshing = true;
            Adapters.IGraphicalObjectPropertyChangedEventArgs caeAe = e as Adapters.IGraphicalObjectPropertyChangedEventArgs;
            if(caeAe == null)
            {
                return;
            }
            if(!(caeAe.Sender is Adapters.ISegmentAdapter segmentAdapter))
            {
                return;
            }
            ISegment segment = this.graph.GetSegment(segmentAdapter.SegmentId);
            PointF[] segmentControlPoints = this.GetSegmentControlPoints(segmentAdapter.Position, segmentAdapter.EndPosition);
            switch(e.PropertyName)
            {
                case "IsSelected":
                    // Segments without a component are skipped.
                    if(this.graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId) == null)
                    {
                        break;
                    }
                    IControllableObject control = segment.GetCapabilityModule<IControllableObject>();
                    if(control != null)
                    {
                        control.SetControlPoints(segment, segmentControlPoints);
                    }

                    this.graph.SelectSegment(segmentAdapter.SegmentId, segmentAdapter.IsSelected);

                    // The right neighbour is drawn in the selected colour only if this segment is
                    // selected and both this segment's and the neighbour's components are
                    // Singular. For example, a Replace-selected neighbour gives false.
                    bool selectedState = segmentAdapter.IsSelected;
                    if(this.graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId).IsSelected != SelectionType.Singular)
                    {
                        selectedState = false;
                    }
                    if(segmentAdapter.RightSegmentAdapter != null)
                    {
                        if(this.graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.RightSegmentAdapter.SegmentId).IsSelected != SelectionType.Singular)
                        {
                            selectedState = false;
                        }
                    }
                    if(segmentAdapter.RightSegmentAdapter != null)
                    {
                        this.graph.ChangeSegmentColor(segmentAdapter.RightSegmentAdapter.SegmentId, selectedState);
                    }

                    if(segmentAdapter.IsSelected)
                    {
                        // A selected segment highlights control point 1 at its start; an
                        // unselected one clears the highlight.
                        control?.SetControlPointLocation(segment, Selection.Added, 1, segmentControlPoints[0],
                            segmentControlPoints[0]);
                    }
                    else
                    {
                        control?.SetControlPointLocation(segment, Selection.Removed, -1, null, null);
                    }
                    this.InvalidateGraphControl(false);
                    break;
                case "Boundary":
                    segment.GetCapabilityModule<IControllableObject>()?.SetControlPoints(segment, segmentControlPoints);
                    // The boundary is set from the start position and the width. While the segment
                    // is selected, a tooltip shows its end X in the X scale unit at the last mouse
                    // position, but only when that position has an X and the reference line is not
                    // in auto mode.
                    this.graph.SetBoundary(segmentAdapter.SegmentId, segmentAdapter.Position.ToSingle(),
                        segmentAdapter.Width.ToSingle());
                    if(segmentAdapter.IsSelected)
                    {
                        List<ToolTipData> data = new List<ToolTipData>
                        {
                            new ToolTipData
                            {
                                Caption = "X",
                                CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Bold),
                                CaptionForeColor = System.Drawing.Color.Black,
                                Value = segmentAdapter.EndPosition.ToString(),
                                ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
                                ValueForeColor = System.Drawing.Color.Black,
                                Unit = this.graph.XScale.ScaleUnit,
                                UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
                                UnitForeColor = System.Drawing.Color.Black
                            }
                        };

                        if (CurrentMousePosition.X != null && !this.graph.AutoReferenceMode)
                        {
                            this.graph.UpdateToolTip(
                                CurrentMousePosition.ToPointF(),
                                ToolTipPriority.High, data.ToArray());
                        }
                    }
                    this.InvalidateGraphControl(false);
                    break;
                case "Index":
                    // The segment is told to check whether it is the last one, since a change of
                    // index can change which segment that is.
                    segment.CheckLastSegment(segment.Id.Id);
                    this.InvalidateGraphControl(true);
                    break;
                case "MarginValueSettingSynchronized":
                    // Updates only the margin handles of the segment's component, and only when
                    // that component has more than two control points; no flip rule is applied
                    // here.
                    IGraphicalObjectAdapter componentAdapter =
                        this.graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId);
                    if(componentAdapter != null)
                    {
                        IControllableObject selectedComponentControl;
                        selectedComponentControl =
                            this.graph.GetGraphicalObject(componentAdapter.ComponentId, SupportedDifferentialDegree)
                                ?.GetCapabilityModule<IControllableObject>();
                        if(selectedComponentControl != null)
                        {
                            if(componentAdapter.ControlPoints.Count > 2)
                            {
                                bool startPointMarginSettingVisible =
                                    !segmentAdapter.IsMarginValueSettingReadOnly(MarginSettingType.Start, 1);
                                bool endPointMarginSettingVisible =
                                    !segmentAdapter.IsMarginValueSettingReadOnly(MarginSettingType.End, 1);
                                selectedComponentControl.SetControlPointVisibility(1,
                                    startPointMarginSettingVisible);
                                selectedComponentControl.SetControlPointVisibility(2,
                                    endPointMarginSettingVisible);
                                this.InvalidateGraphControl(false);
                            }
                        }
                    }

                    break;
            }
        }
        finally
        {
            this.Refreshing = false;
        }
    }

    /// <summary>
    /// Places both ends on the X axis with Y at zero. For example, start 10 and end 25 give (10,0)
    /// and (25,0).
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    protected PointF[] GetSegmentControlPoints(INumberValue startPosition, INumberValue endPosition)
    {
        PointF[] segmentControlPoints =
        [
            new PointF(startPosition.ToSingle(), 0),
            new PointF(endPosition.ToSingle(), 0)
        ];
        return segmentControlPoints;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    protected PointF GetControlPointPosition(INumberValue position) => new PointF(position.ToSingle(), 0);

    /// <summary>
    /// Applies graph-adapter property changes to graph-wide settings under the Refreshing guard.
    /// The local graphAdapter is the event's sender and hides the field of the same name.
    /// </summary>
    private void OnGraphAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        try
        {
            if(this.Refreshing)
            {
                return;
            }
            this.Refreshing = true;
            Adapters.IGraphicalObjectPropertyChangedEventArgs caeAe = e as Adapters.IGraphicalObjectPropertyChangedEventArgs;
            if(caeAe == null)
            {
                return;
            }
            Adapters.IGraphAdapter graphAdapter = caeAe.Sender as Adapters.IGraphAdapter;
            if(graphAdapter == null)
            {
                return;
            }
            switch(e.PropertyName)
            {
                case "ModelTypeKey":
                    // A supported model type switches the graph into drawing that curve type; an
                    // unsupported one falls back to selection mode.
                    if(this.supportedModelTypeKeys.Contains(graphAdapter.ModelTypeKey))
                    {
                        this.graph.DrawMode = new GraphDrawMode(graphAdapter.ModelTypeKey);
                        this.graph.InvalidateAndUpdateControl(false);
                    }
                    else
                    {
                        this.graph.DrawMode = GraphDrawMode.SelectionMode;
                    }
                    break;
                case "IsZoomEnabled":
                    this.graph.ZoomEnabled = graphAdapter.IsZoomEnabled;
                    break;
                case "IsReferenceLineVisible":
                case "ReferenceLinePosition":
                {
                    this.graph.ReferenceLineColor = System.Drawing.Color.FromArgb(-16777088);
                    // The reference line and its X and Y ruler rows are updated only while the
                    // scale reference line is shown and auto mode is off; each row is added only
                    // if its value exists.
                    if(this.graph.ShowScaleReferenceLine && !this.graph.AutoReferenceMode)
                    {
                        List<ToolTipData> data = new List<ToolTipData>();
                        if(graphAdapter.RulerValue?.HorizontalDisplacement != null)
                        {
                            data.Add(new ToolTipData
                            {
                                Caption = "X",
                                CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Bold),
                                CaptionForeColor = System.Drawing.Color.Black,
                                Value = graphAdapter.RulerValue.HorizontalDisplacement.ToString(),
                                ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
                                ValueForeColor = System.Drawing.Color.Black,
                                Unit = graphAdapter.RulerValue.HorizontalDisplacementUnit,
                                UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
                                UnitForeColor = System.Drawing.Color.Black
                            });
                        }

                        if(graphAdapter.RulerValue?.VerticalDisplacement != null && !this.graph.AutoReferenceMode)
                        {
                            data.Add(new ToolTipData
                            {
                                Caption = "Y",
                                CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Bold),
                                CaptionForeColor = System.Drawing.Color.Black,
                                Value = graphAdapter.RulerValue.VerticalDisplacement.ToString(),
                                ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
                                ValueForeColor = System.Drawing.Color.Black,
                                Unit = graphAdapter.RulerValue.VerticalDisplacementUnit,
                                UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
                                UnitForeColor = System.Drawing.Color.Black
                            });
                        }

                        this.graph.SetReferenceLinePosition(
                            new PointF(graphAdapter.ReferenceLinePosition.X.ToSingle(),
                                graphAdapter.ReferenceLinePosition.Y.ToSingle()), data.ToArray(), true);
                        this.InvalidateGraphControl(false);
                    }
                    break;
                }
                case "IsFunctionPointVisible":
                    this.graph.ShowFunctionPoints = graphAdapter.IsFunctionPointVisible;
                    this.InvalidateGraphControl(false);
                    break;
                case "IsSegmentLocked":
                    this.graph.SegmentLock = graphAdapter.IsSegmentLocked;
                    break;
            }
        }
        finally
        {
            this.Refreshing = false;
        }
    }

    /// <summary>
    /// Keeps the graph scales in step with the X and Y measure systems. Each branch refetches the
    /// applied adapters and acts only on the one equal to the sender. The exception is
    /// ReferenceVelocity, which always updates X.
    /// </summary>
    private void OnDefaultMeasureSystemAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        string property = e.PropertyName;

        switch(property)
        {
            case "Name":
                IMeasureSystemAdapter xMeasureSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
                IMeasureSystemAdapter yMeasureSystemAdapter = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y);

                if (xMeasureSystemAdapter.Equals(sender))
                {
                    this.graph.XScale.ScaleName = xMeasureSystemAdapter.Name;
                }
                if (yMeasureSystemAdapter.Equals(sender))
                {
                    this.graph.YScale.ScaleName = yMeasureSystemAdapter.Name;
                }
                this.InvalidateGraphControl(true);
                break;
            case "ResetActualRange":
                IMeasureSystemAdapter xMeasureSystemAdapter2 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
                IMeasureSystemAdapter yMeasureSystemAdapter2 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y);

                if (xMeasureSystemAdapter2.Equals(sender))
                {
                    this.graph.SetActualRange(GraphConstants.FirstScaleId, Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.X,
                        xMeasureSystemAdapter2.ActualRangeMin.ToSingle(), xMeasureSystemAdapter2.ActualRangeMax.ToSingle());
                }
                if (yMeasureSystemAdapter2.Equals(sender))
                {
                    this.graph.SetActualRange(GraphConstants.FirstScaleId, Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.Y,
                        yMeasureSystemAdapter2.ActualRangeMin.ToSingle(), yMeasureSystemAdapter2.ActualRangeMax.ToSingle());
                }

                // After a reset, listeners receive the full ranges, RangeMin to RangeMax, for X
                // and then for Y, not the actual ranges just applied.
                if (this.ZoomActualRangeSettingsChanged != null)
                {
                    ActualRangeChangedEventArgs xActualRangeEvent = new ActualRangeChangedEventArgs(
                        Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.X, xMeasureSystemAdapter2.RangeMin.ToSingle(), xMeasureSystemAdapter2.RangeMax.ToSingle());
                    ZoomActualRangeSettingsChanged(this, xActualRangeEvent);

                    ActualRangeChangedEventArgs yActualRangeEvent = new ActualRangeChangedEventArgs(
                        Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.Y, yMeasureSystemAdapter2.RangeMin.ToSingle(), yMeasureSystemAdapter2.RangeMax.ToSingle());
                    ZoomActualRangeSettingsChanged(this, yActualRangeEvent);
                }
                this.InvalidateGraphControl(true);
                break;
            case "ActualRange":
                IMeasureSystemAdapter xMeasureSystemAdapter3 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
                IMeasureSystemAdapter yMeasureSystemAdapter3 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y);
                if (xMeasureSystemAdapter3.Equals(sender))
                {
                    this.graph.SetActualRange(GraphConstants.FirstScaleId, Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.X,
                        xMeasureSystemAdapter3.ActualRangeMin.ToSingle(), xMeasureSystemAdapter3.ActualRangeMax.ToSingle());
                }
                if (yMeasureSystemAdapter3.Equals(sender))
                {
                    this.graph.SetActualRange(GraphConstants.FirstScaleId, Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.Y,
                        yMeasureSystemAdapter3.ActualRangeMin.ToSingle(), yMeasureSystemAdapter3.ActualRangeMax.ToSingle());
                }
                this.InvalidateGraphControl(true);
                break;
            case "Range":
                IMeasureSystemAdapter xMeasureSystemAdapter4 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
                IMeasureSystemAdapter yMeasureSystemAdapter4 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y);
                if (xMeasureSystemAdapter4.Equals(sender))
                {
                    this.graph.SetRange(GraphConstants.FirstScaleId, Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.X,
                        xMeasureSystemAdapter4.RangeMin.ToSingle(), xMeasureSystemAdapter4.RangeMax.ToSingle());
                }
                if (yMeasureSystemAdapter4.Equals(sender))
                {
                    this.graph.SetRange(GraphConstants.FirstScaleId, Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.Y,
                        yMeasureSystemAdapter4.RangeMin.ToSingle(), yMeasureSystemAdapter4.RangeMax.ToSingle());
                }
                this.InvalidateGraphControl(true);
                break;
            // Traverse type applies only to the X scale.
            case "TraverseType":
                IMeasureSystemAdapter xMeasureSystemAdapter5 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
                if (xMeasureSystemAdapter5.Equals(sender))
                {
                    this.graph.SetXScaleTraverseType(xMeasureSystemAdapter5.TraverseType.ToControlValue());
                }
                break;
            case "ReferenceVelocity":
                IMeasureSystemAdapter xMeasureSystemAdapter6 = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
                this.graph.XScale.ReferenceVelocity = xMeasureSystemAdapter6.ReferenceVelocity.ToDouble();
                break;

        }
    }

    /// <summary>
    /// This name keys every command lookup in RegisterCommand and is sent with mouse-position
    /// events.
    /// </summary>
    public override string ViewName => "ParentGraphView";

    public override IViewSession Session => this.session;

    public bool ShowXScaleText
    {
        get
        {
            return this.graph.XScale.ShowScaleText;
        }
        set
        {
            this.graph.XScale.ShowScaleText = value;
            this.graph.SetXScalePanel();
            // The X scale panel is 50 pixels tall with text and 10 without; SetXScalePanel runs
            // before the height is set.
            this.graph.XScale.Height = this.graph.XScale.ShowScaleText ? 50 : 10;
            this.graph.InvalidateAndUpdateControl(true);
        }
    }

    /// <summary>
    /// When the event has neither a selected nor an unselected segment, the command still runs,
    /// with an empty dictionary.
    /// </summary>
    private void OnSegmentSelected(object sender, SegmentSelectionChangedEventArgs e)
    {
        this.parameters.Clear();
        if(e.SelectedSegment != null)
        {
            this.parameters.Add(ParameterName.StartPositionIndex, e.SelectedSegment.Id.Id);
            this.parameters.Add(ParameterName.IsSelected, true);
        }
        else if(e.UnselectedSegament != null)
        {
            this.parameters.Add(ParameterName.StartPositionIndex, e.UnselectedSegament.Id.Id);
            this.parameters.Add(ParameterName.IsSelected, false);
        }

        this.selectSegmentCommand.Execute(this, this.parameters, false);
    }

    /// <summary>
    /// Creates a normal curve starting at the X range minimum and zero on Y, then reapplies both
    /// scales' ranges from the adapters captured in RegisterAdapter.
    /// </summary>
    internal void AddInitialCurve()
    {
        this.parameters.Clear();
        IMeasureSystemAdapter xResolutionSystem = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X);
        IMeasureSystemAdapter yResolutionSystem = graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y);
        INumberValue xValue = xResolutionSystem.RangeMin;
        // The zero comes from the Y range minimum's own number factory, so it matches that value's
        // number type.
        INumberValue yValue = yResolutionSystem.RangeMin.Factory.CreateNumber(0);
        parameters.Add(ParameterName.ControlPoint, new PointXY(xValue, yValue));
        this.parameters.Add(ParameterName.CurveMode, CurveDrawMode.NormalCurve);
        this.createGraphicalObjectCommand.Execute(this, this.parameters, false);
        UpdateGraphScale(ScaleType.X, measureSystemAdapterX);
        UpdateGraphScale(ScaleType.Y, measureSystemAdapterY);
    }

    /// <summary>
    /// Accepts a drop as Copy only for ControlDragData whose curve draw mode, parsed with the
    /// invariant culture, is a supported model key; anything else gets None.
    /// </summary>
    private void OnGraphDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
    {
        if(e.Data.GetDataPresent(typeof(ControlDragData)))
        {
            ControlDragData dragData = (ControlDragData)e.Data.GetData(typeof(ControlDragData));
            if(dragData != null && this.supportedModelTypeKeys.Contains(
                System.Convert.ToInt32(dragData.CurveDrawMode, CultureInfo.InvariantCulture)))
            {
                e.Effect = System.Windows.Forms.DragDropEffects.Copy;
            }
            else
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
            }
        }
        else
        {
            e.Effect = System.Windows.Forms.DragDropEffects.None;
        }
    }

    /// <summary>
    /// While a supported curve type is dragged over a segment that has a component, that component
    /// is selected with Replace, which marks the drop target.
    /// </summary>
    private void OnGraphDragOver(object sender, System.Windows.Forms.DragEventArgs e)
    {
        if(!e.Data.GetDataPresent(typeof(ControlDragData)))
        {
            return;
        }
        ControlDragData dragData = (ControlDragData)e.Data.GetData(typeof(ControlDragData));
        if(dragData == null)
        {
            return;
        }
        if(!this.supportedModelTypeKeys.Contains(
            System.Convert.ToInt32(dragData.CurveDrawMode, CultureInfo.InvariantCulture)))
        {
            return;
        }
        GraphDragEventArgs graphDragEvent = e as GraphDragEventArgs;
        if(graphDragEvent == null)
        {
            return;
        }
        IGraphicalObjectAdapter adapter = this.graphAdapter.GetComponentAdapterBySegmentId(graphDragEvent.SegmentId);
        if(adapter == null)
        {
            return;
        }
        this.parameters.Clear();
        this.parameters.Add(ParameterName.ObjectIds, new int[] { adapter.ComponentId });
        this.parameters.Add(ParameterName.IsSelected, SelectionType.Replace);
        this.selectGraphicalObjectCommand.Execute(this, this.parameters, true);
    }

    /// <summary>
    /// Replaces the curve type of the segment under the drop point. Refreshing stays true
    /// throughout, so adapter property notifications raised by the change are ignored by this
    /// view's handlers.
    /// </summary>
    private void OnGraphDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
        try
        {
            this.Refreshing = true;
            if(!e.Data.GetDataPresent(typeof(ControlDragData)))
            {
                return;
            }
            ControlDragData dragData = (ControlDragData)e.Data.GetData(typeof(ControlDragData));
            if(dragData == null)
            {
                return;
            }
            if(!this.supportedModelTypeKeys.Contains(
                System.Convert.ToInt32(dragData.CurveDrawMode, CultureInfo.InvariantCulture)))
            {
                return;
            }
            GraphDragEventArgs graphDragEvent = e as GraphDragEventArgs;
            if(graphDragEvent == null)
            {
                return;
            }
            if(this.graphAdapter.GetComponentAdapterBySegmentId(graphDragEvent.SegmentId) == null)
            {
                return;
            }
            this.parameters.Clear();
            this.parameters.Add(ParameterName.CurveMode,
                System.Convert.ToInt32(dragData.CurveDrawMode, CultureInfo.InvariantCulture));
            this.parameters.Add(ParameterName.StartPositionIndex, graphDragEvent.SegmentId);
            this.changeCurveTypeCommand.Execute(this, this.parameters, true);
        }
        finally
        {
            this.Refreshing = false;
        }
    }

    /// <summary>
    /// Null-safe redraw; forceValidate is passed straight through to the graph.
    /// </summary>
    public void InvalidateGraphControl(bool forceValidate)
    {
        if (this.graph != null)
        {
            this.graph.InvalidateAndUpdateControl(forceValidate);
        }
    }

    private void OnGraphAdapterControlUpdationSuspended(object sender, EventArgs e)
    {
        this.graph.SuspendUpdate();
    }

    /// <summary>
    /// The scale units are reread before repainting resumes, so changes made while suspended show
    /// at once; this path uses Unit, not the user-defined unit.
    /// </summary>
    private void OnGraphAdapterControlUpdationResumed(object sender, EventArgs e)
    {
        this.graph.XScale.ScaleUnit = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.X).Unit;
        this.graph.YScale.ScaleUnit = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(ScaleType.Y).Unit;
        this.graph.ResumeUpdate();
    }

    public byte[] GetGraphBitmap(byte scaleIndex, byte[] subIds, float aspectRatio, int maxYScaleWidth, string unit)
    {
        // Renders the chosen scale and sub ids into an image and returns it as bytes.
        return this.graph.CreateGraphImage(scaleIndex, subIds, aspectRatio, maxYScaleWidth, unit).ToByteArray();
    }

    public int GetYScaleWidth(byte scaleIndex, string userPrecisionFormat) => this.graph.GetYScaleWidth(scaleIndex, userPrecisionFormat);

    public bool ControlVisible { get; set; }

    public bool IsInEditModeCurrently { get; set; }

    /// <summary>
    /// Makes the view visible with layout suspended, then recomputes the aspect ratio in the
    /// finally block, after layout has given the plot area its size.
    /// </summary>
    public override void ShowView()
    {
        try
        {
            this.SuspendLayout();
            this.Visible = true;
            this.graph.InvalidateAndUpdateControl(true);
        }
        finally
        {
            this.ResumeLayout(true);
            this.UpdateAspectRatio();
        }
    }

    public void RefreshControlPoints()
    {
        this.graph.CheckAndShowPositionControlPoints();
    }

    /// <summary>
    /// The menu keys match the shortcut action names; a separator divides the clipboard entries
    /// from Select All and the flips, which show no shortcut text.
    /// </summary>
    private void RegisterGraphContextMenuItems()
    {
        _contextMenuItemCut = this.graph.AddContextMenuItem(Lanrovel.Motion.Implementations.View.Properties.Resources.TXTCut, "Cut",
            Lanrovel.Motion.Implementations.View.Properties.Resources.cut_16x16, "Ctrl+X");
        _contextMenuItemCopy = this.graph.AddContextMenuItem(Lanrovel.Motion.Implementations.View.Properties.Resources.TXTCopy, "Copy",
            Lanrovel.Motion.Implementations.View.Properties.Resources.copy_16x16, "Ctrl+C");
        _contextMenuItemPaste = this.graph.AddContextMenuItem(Lanrovel.Motion.Implementations.View.Properties.Resources.TXTPaste, "Paste",
            Lanrovel.Motion.Implementations.View.Properties.Resources.paste_16x16, "Ctrl+V");
        _contextMenuItemDelete = this.graph.AddContextMenuItem(Lanrovel.Motion.Implementations.View.Properties.Resources.TXTDelete, "Delete",
            Lanrovel.Motion.Implementations.View.Properties.Resources.delete_16x16, "Del");
        this.graph.AddContextMenuItemSeparator();
        _contextMenuItemSelectAll = this.graph.AddContextMenuItem(Lanrovel.Motion.Implementations.View.Properties.Resources.TXTSelectAll, "SelectAll", null, "Ctrl+A");
        _contextMenuItemHorizontalFlip = this.graph.AddContextMenuItem(Lanrovel.Motion.Implementations.View.Properties.Resources.TXTHorizontalFlip, "HorizontalFlip",
            Lanrovel.Motion.Implementations.View.Properties.Resources.horizontal_flip_16x16, string.Empty);
        _contextMenuItemVerticalFlip = this.graph.AddContextMenuItem(Lanrovel.Motion.Implementations.View.Properties.Resources.TXTVerticalFlip, "VerticalFlip",
            Lanrovel.Motion.Implementations.View.Properties.Resources.vertical_flip_16x16, string.Empty);
    }

    /// <summary>
    /// Enables each entry from its command's CanExecute. Select All is checked when every adapter
    /// is selected with Replace, the same test the SelectAll shortcut uses.
    /// </summary>
    private void OnGraphContextMenuOpenning(object sender, CancelEventArgs e)
    {
        _contextMenuItemCut.Enabled = cutGraphicalObjectCommand.CanExecute;
        _contextMenuItemCopy.Enabled = copyGraphicalObjectCommand.CanExecute;
        _contextMenuItemPaste.Enabled = pasteGraphicalObjectCommand.CanExecute;
        _contextMenuItemDelete.Enabled = removeGraphicalObjectCommand.CanExecute;
        _contextMenuItemSelectAll.Enabled = selectAllGraphicalObjectCommand.CanExecute;
        if(_contextMenuItemSelectAll.Enabled)
        {
            _contextMenuItemSelectAll.Checked = (from c in graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>()
                                                where c.IsSelected.IsSelected(SelectionType.Replace)
                                                 select c
                    ).Count() == graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Count();
        }
        _contextMenuItemHorizontalFlip.Enabled = flipGraphicalObjectCommand.CanExecute;
        _contextMenuItemVerticalFlip.Enabled = flipGraphicalObjectCommand.CanExecute;
    }

    private void OnAppliedMeasurementSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if(e.PropertyName == "Scaling")
        {
            this.ApplyDefaultMeasureSystems();
        }
    }

    /// <summary>
    /// Passes the execution flags to the graph and stores whether later reference-line updates
    /// include the X tooltip.
    /// </summary>
    public void SetReferenceLineInfo(bool isExecuting, bool executingDifferentVersion, bool showToolTipInfo)
    {
        this.graph.IsExecuting = isExecuting;
        this.graph.ExecutingDifferentVersion = executingDifferentVersion;
        this.showToolTip = showToolTipInfo;
    }

    /// <summary>
    /// Each call first turns auto mode off and version info on. Hide then turns both the line and
    /// the version info off. Show places the line at half of the X scale's first maximum range, for
    /// example 360 gives 180. AutoVisible only shows the line.
    /// </summary>
    public void SetReferenceLineVisibility(RulerState state)
    {
        this.graph.ReferenceLineColor = System.Drawing.Color.FromArgb(-16777088);
        this.graph.AutoReferenceMode = false;
        this.graph.ShowCurveVersionInfo = true;
        switch(state)
        {
            case RulerState.Hide:
                this.graph.ShowScaleReferenceLine = false;
                this.graph.ShowCurveVersionInfo = false;
                this.InvalidateGraphControl(true);
                break;
            case RulerState.Show:
                this.graph.ShowScaleReferenceLine = true;
                Lanrovel.Motion.Gui.GraphControl.Implementation.GraphScale? graphScaleX =
                    this.graph.XScale as Lanrovel.Motion.Gui.GraphControl.Implementation.GraphScale;
                if(graphScaleX != null)
                {
                    float minX = graphScaleX.MaxRanges[0];
                    PointF clickedPoint = new PointF(((INumberSet)this.Session.NumberSet).CreateNumber(minX).Div(2).ToSingle(),
                        ((INumberSet)this.Session.NumberSet).CreateNumber(0).ToSingle());
                    this.graph.SetReferenceLinePosition(new PointF(clickedPoint.X, 0), null, true);
                }
                break;
            case RulerState.AutoVisible:
                this.graph.ShowScaleReferenceLine = true;
                break;
        }
    }

    /// <summary>
    /// Places the line in auto mode. X is clamped to the first min and max range of the X scale;
    /// for example, 400 with range 0..360 becomes 360. Y sits 20% up the actual Y range: for
    /// -10..40, that is -10 + 50 × 0.2 = 0.
    /// </summary>
    public void SetReferenceLinePosition(PointF refLinePosition)
    {
        this.graph.ReferenceLineColor = System.Drawing.Color.FromArgb(-16777088);
        this.graph.AutoReferenceMode = true;
        PointF tmpRefLinePosition = new PointF(refLinePosition.X, ((INumberSet)this.Session.NumberSet).CreateNumber(0).ToSingle());
        Lanrovel.Motion.Gui.GraphControl.Implementation.GraphScale graphScaleX = this.graph.XScale as Lanrovel.Motion.Gui.GraphControl.Implementation.GraphScale;
        if(graphScaleX != null)
        {
            float minX = graphScaleX.MinRanges[0];
            float maxX = graphScaleX.MaxRanges[0];
            if(tmpRefLinePosition.X < minX)
            {
                tmpRefLinePosition = new PointF(((INumberSet)this.session.NumberSet).CreateNumber(minX).ToSingle(),
                    ((INumberSet)this.session.NumberSet).CreateNumber(0).ToSingle());
            }
            else if(tmpRefLinePosition.X > maxX)
            {
                tmpRefLinePosition = new PointF(((INumberSet)this.session.NumberSet).CreateNumber(maxX).ToSingle(),
                    ((INumberSet)this.session.NumberSet).CreateNumber(0).ToSingle());
            }
        }
        List<ToolTipData> data = new List<ToolTipData>();
        if(showToolTip)
        {
            data.Add(new ToolTipData
            {
                Caption = "X",
                CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Bold),
                CaptionForeColor = System.Drawing.Color.Black,
                Value = tmpRefLinePosition.X.ToString(CultureInfo.InvariantCulture),
                ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
                ValueForeColor = System.Drawing.Color.Black,
                Unit = this.graphAdapter.RulerValue == null ? string.Empty : this.graphAdapter.RulerValue.HorizontalDisplacementUnit,
                UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
                UnitForeColor = System.Drawing.Color.Black
            });
        }

        float yValue = graph.YScale.ActualRangeMin + ((graph.YScale.ActualRangeMax - graph.YScale.ActualRangeMin) * 0.2f);

        this.graph.SetReferenceLinePosition(new PointF(tmpRefLinePosition.X, yValue), data.ToArray(), true);
        this.InvalidateGraphControl(true);
    }

    public void CloseContextMenu()
    {
        IGraphControl graphControl1 = this.graphControl as IGraphControl;
        if(graphControl1 != null)
        {
            graphControl1.CloseContextMenu();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if(disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the graph control through the factory, docks it to fill the view and sets the
    /// default size to 500 by 400.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.graphControl = Lanrovel.Motion.Gui.Factory.CreateInstance<IGraphControl>(1, 1) as System.Windows.Forms.UserControl;
        this.SuspendLayout();
        this.graphControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.graphControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.graphControl.Location = new System.Drawing.Point(0, 0);
        this.graphControl.Name = "graphControl";
        this.graphControl.Size = new System.Drawing.Size(500, 400);
        this.graphControl.TabIndex = 2;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.graphControl);
        this.Name = "ParentGraphView";
        this.Size = new System.Drawing.Size(500, 400);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Handles intermediate drag steps. Each step runs as a ContinuousUpdate with false as the
    /// command's last argument; the matching Updated handler sends the final step with true.
    /// </summary>
    private void OnGraphicalObjectsUpdating(object sender, GraphicalObjectsUpdatingEventArgs e)
    {
        switch(e.UpdationType)
        {
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.ControlPointDragging:
                // A control-point drag moves only the first reported object.
                if(e.ObjectIds.Count > 0)
                {
                    //Execute the command
                    this.parameters.Clear();
                    this.parameters.Add(ParameterName.ObjectId, e.ObjectIds[0].Id);
                    this.parameters.Add(ParameterName.StartLocation, e.StartLocation.ToPointXY(numberFactory));
                    this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.ToPointXY(numberFactory));
                    this.parameters.Add(ParameterName.ControlPointIndex, e.ControlPointIndex);
                    this.parameters.Add(ParameterName.UpdationType, UpdationType.ContinuousUpdate);
                    this.moveControlPointCommand.Execute(this, this.parameters, false);
                }
                break;
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.GraphymicalObjectDragging:
                this.parameters.Clear();
                this.parameters.Add(ParameterName.ObjectIds, e.ObjectIds.Select(g => g.Id).ToArray());
                this.parameters.Add(ParameterName.StartLocation, e.StartLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.PreviousLocation, e.PreviousLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.UpdationType, UpdationType.ContinuousUpdate);
                this.slideGraphicalObjectCommand.Execute(this, this.parameters, false);
                break;
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.SegmentSelectionChanged:
                this.parameters.Clear();
                this.parameters.Add(ParameterName.ObjectIds, e.ObjectIds.Select(g => g.Id).ToArray());
                this.parameters.Add(ParameterName.StartLocation, e.StartLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.PreviousLocation, e.PreviousLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.UpdationType, UpdationType.ContinuousUpdate);
                this.moveSegmentCommand.Execute(this, this.parameters, false);
                break;
        }
    }

    /// <summary>
    /// Handles the end of a graph interaction. Final moves run as FinalUpdate with true as the last
    /// argument; click and release set and clear each object's ready-to-slide state.
    /// </summary>
    private void OnGraphicalObjectsUpdated(object sender, GraphicalObjectsUpdatedEventArgs e)
    {
        switch(e.UpdationType)
        {
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.ObjectSelectionChanged:
                // Selection changes are ignored once the graph reports that creation has ended,
                // because OnCreationStateUpdated handles that case.
                if(this.graph.CreationState == CreationState.End)
                {
                    return;
                }

                this.parameters.Clear();
                this.parameters.Add(ParameterName.ObjectId, e.ObjectIds[0].Id);
                this.parameters.Add(ParameterName.ControlPointIndex, e.ControlPointIndex);
                this.selectControlPointCommand.Execute(this, this.parameters, false);
                break;
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.ControlPointDragging:
                this.parameters.Clear();
                this.parameters.Add(ParameterName.ObjectId, e.ObjectIds[0].Id);
                this.parameters.Add(ParameterName.StartLocation, e.StartLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.ControlPointIndex, e.ControlPointIndex);
                this.parameters.Add(ParameterName.UpdationType, UpdationType.FinalUpdate);
                this.moveControlPointCommand.Execute(this, this.parameters, true);
                break;
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.GraphymicalObjectClicked:
                foreach(var tmpObjectId in e.ObjectIds)
                {
                    this.graph.GetGraphicalObject(tmpObjectId.Id, tmpObjectId.SubId).GetCapabilityModule<ISlidableObject>().SetReadyToSlide(true);
                }
                break;
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.GraphymicalObjectDragging:
                this.parameters.Clear();
                this.parameters.Add(ParameterName.ObjectIds, e.ObjectIds.Select(g => g.Id).ToArray());
                this.parameters.Add(ParameterName.StartLocation, e.StartLocation.ToPointXY(numberFactory));
                // PreviousLocation is set to the current location for the final step.
                this.parameters.Add(ParameterName.PreviousLocation, e.CurrentLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.UpdationType, UpdationType.FinalUpdate);
                this.slideGraphicalObjectCommand.Execute(this, this.parameters, true);
                break;
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.GraphymicalObjectReleased:
                foreach(var tmpObjectId in e.ObjectIds)
                {
                    this.graph.GetGraphicalObject(tmpObjectId.Id, tmpObjectId.SubId).GetCapabilityModule<ISlidableObject>().SetReadyToSlide(false);
                }
                break;
            case Lanrovel.Motion.Gui.GraphControl.Contracts.UpdationType.SegmentSelectionChanged:
                this.parameters.Clear();
                this.parameters.Add(ParameterName.ObjectIds, e.ObjectIds.Select(g => g.Id).ToArray());
                this.parameters.Add(ParameterName.StartLocation, e.StartLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.PreviousLocation, e.CurrentLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.ToPointXY(numberFactory));
                this.parameters.Add(ParameterName.UpdationType, UpdationType.FinalUpdate);
                this.moveSegmentCommand.Execute(this, this.parameters, true);
                break;
        }
    }

    /// <summary>
    /// With nothing selected, dragging moves the boundary of the segment under the cursor using X
    /// values only. With a selection, all selected segments move, with the dragged segment's
    /// component end position as the previous location.
    /// </summary>
    private void OnSegmentObjectUpdating(object sender, GraphicalObjectsUpdatingEventArgs e)
    {
        this.parameters.Clear();
        if(this.graph.SelectedGraphicalObjectIds.Count == 0)
        {
            this.parameters.Add(ParameterName.StartPositionIndex, e.ObjectIds[0].Id);
            this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.X);
            this.parameters.Add(ParameterName.StartLocation, e.StartLocation.X);
            this.parameters.Add(ParameterName.XScaleMinResolution, e.XScaleMinResolution);
            this.parameters.Add(ParameterName.UpdationType, UpdationType.ContinuousUpdate);
            this.moveSegmentBoundryCommand.Execute(this, this.parameters, false);
        }
        else
        {
            int id = e.ObjectIds[0].Id;
            IPointXY prevEndPosition = ((this.graphAdapter.GetComponentAdapterBySegmentId(id) as Adapters.IScalableCurveAdapter)!).EndPosition;
            this.parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
            this.parameters.Add(ParameterName.StartLocation, e.StartLocation.ToPointXY(numberFactory));
            this.parameters.Add(ParameterName.PreviousLocation, prevEndPosition);
            this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.ToPointXY(numberFactory));
            this.parameters.Add(ParameterName.UpdationType, UpdationType.ContinuousUpdate);
            this.moveSegmentCommand.Execute(this, this.parameters, false);
        }
    }

    /// <summary>
    /// Final version of OnSegmentObjectUpdating: the same two cases, sent as FinalUpdate with true.
    /// </summary>
    private void OnSegmentObjectUpdated(object sender, GraphicalObjectsUpdatedEventArgs e)
    {
        this.parameters.Clear();

        if(this.graph.SelectedGraphicalObjectIds.Count == 0)
        {
            this.parameters.Add(ParameterName.StartPositionIndex, e.ObjectIds[0].Id);
            this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.X);
            this.parameters.Add(ParameterName.StartLocation, e.StartLocation.X);
            this.parameters.Add(ParameterName.XScaleMinResolution, e.XScaleMinResolution);
            this.parameters.Add(ParameterName.UpdationType, UpdationType.FinalUpdate);
            this.moveSegmentBoundryCommand.Execute(this, this.parameters, true);
        }
        else
        {
            int id = e.ObjectIds[0].Id;
            IPointXY prevEndPosition = ((this.graphAdapter.GetComponentAdapterBySegmentId(id) as Adapters.IScalableCurveAdapter)!).EndPosition;
            this.parameters.Add(ParameterName.ObjectIds, this.graph.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
            this.parameters.Add(ParameterName.StartLocation, e.StartLocation.ToPointXY(numberFactory));
            this.parameters.Add(ParameterName.PreviousLocation, prevEndPosition);
            this.parameters.Add(ParameterName.CurrentLocation, e.CurrentLocation.ToPointXY(numberFactory));
            this.parameters.Add(ParameterName.UpdationType, UpdationType.FinalUpdate);
            this.moveSegmentCommand.Execute(this, this.parameters, true);
        }
    }

    /// <summary>
    /// Zoom and pan steps on the graph report the new and previous actual range of one scale to the
    /// presenter.
    /// </summary>
    private void OnActualRangeChanging(object sender, ActualRangeChangedEventArgs e)
    {
        Dictionary<ParameterName, object> parameterList = new Dictionary<ParameterName, object>
        {
            { ParameterName.ScaleType, e.ScaleType },
            { ParameterName.MinValue, e.ActualMin },
            { ParameterName.MaxValue, e.ActualMax },
            { ParameterName.PreviousMinValue, e.PreviousActualMin },
            { ParameterName.PreviousMaxValue, e.PreviousActualMax }
        };
        this.updateActualRangeChange.Execute(this, parameterList, false);
    }

    private void OnActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
    {
        Dictionary<ParameterName, object> parameterList = new Dictionary<ParameterName, object>
        {
            { ParameterName.ScaleType, e.ScaleType },
            { ParameterName.MinValue, e.ActualMin },
            { ParameterName.MaxValue, e.ActualMax },
            { ParameterName.PreviousMinValue, e.PreviousActualMin },
            { ParameterName.PreviousMaxValue, e.PreviousActualMax }
        };

        this.updateActualRangeChange.Execute(this, parameterList, false);
    }

    /// <summary>
    /// Unlike actual-range updates, a change of the full range is executed with true as the last
    /// argument.
    /// </summary>
    private void OnRangeChanged(object sender, RangeChangedEventArgs e)
    {
        Dictionary<ParameterName, object> parameterList = new Dictionary<ParameterName, object>
        {
            { ParameterName.ScaleType, e.ScaleType },
            { ParameterName.RangeMin, e.RangeMin },
            { ParameterName.RangeMax, e.RangeMax }
        };

        this.updateRangeChange.Execute(this, parameterList, true);
    }

    private void OnZoom(object sender, SelectionRectangleChangedEventArgs e)
    {
        // The rectangle's top-left corner gives X min and Y max, and its bottom-right corner gives
        // X max and Y min. For example, top-left (10,50) and bottom-right (30,20) give X 10..30
        // and Y 20..50.
        var parameterList = new Dictionary<ParameterName, object>
        {
            { ParameterName.ActualXMin, this.numberFactory.CreateNumber(e.LeftTop.X) },
            { ParameterName.ActualXMax, this.numberFactory.CreateNumber(e.BottomRight.X) },
            { ParameterName.ActualYMin, this.numberFactory.CreateNumber(e.BottomRight.Y) },
            { ParameterName.ActualYMax, this.numberFactory.CreateNumber(e.LeftTop.Y) },
            { ParameterName.ResetPreviousActualRange, e.IsLastZoomOut }
        };

        this.zoomCommand.Execute(this, parameterList, false);
        if(this.ZoomActualRangeSettingsChanged != null)
        {
            // Listeners receive the same X and Y ranges as the command, with the graph as the
            // sender.
            ActualRangeChangedEventArgs xActualRangeEvent = new ActualRangeChangedEventArgs(
                Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.X, e.LeftTop.X, e.BottomRight.X);
            ZoomActualRangeSettingsChanged(sender, xActualRangeEvent);
            ActualRangeChangedEventArgs yActualRangeEvent = new ActualRangeChangedEventArgs(
                Lanrovel.Motion.Gui.GraphControl.Contracts.ScaleType.Y, e.BottomRight.Y, e.LeftTop.Y);
            ZoomActualRangeSettingsChanged(sender, yActualRangeEvent);
        }
    }

    /// <summary>
    /// Sends the reference line's point together with the id of the segment under it.
    /// </summary>
    private void OnReferenceLinePositionChanged(object sender, ReferenceLinePositionEventArgs e)
    {
        var parameterList = new Dictionary<ParameterName, object>
        {
            { ParameterName.ReferenceLinePosition, new PointXY(this.numberFactory.CreateNumber(e.XPosition), this.numberFactory.CreateNumber(e.YPosition)) },
            { ParameterName.StartPositionIndex, e.UnderlyingSegmentId }
        };
        this.setReferenceLinePositionCommand.Execute(this, parameterList, false);
    }

    private void OnMousePositionChange(object sender, MousePositionChangeEventArgs e)
    {
        // Each coordinate is rounded to the smaller of the scale's resolution and the factory's
        // maximum number of significant digits; for example, 5 and 3 give 3.
        INumberValue xt = Lanrovel.Motion.Common.Rounding.Round(this.numberFactory.CreateNumber(e.MousePosition.X), Math.Min(e.XResolution, this.numberFactory.SignificantDecimalDigitsMaximumCount));
        INumberValue yt = Lanrovel.Motion.Common.Rounding.Round(this.numberFactory.CreateNumber(e.MousePosition.Y), Math.Min(e.YResolution, this.numberFactory.SignificantDecimalDigitsMaximumCount));
        PointXY xy = new PointXY(xt, yt);
        CurrentMousePosition = xy;
        // The event carries the rounded point, the Y unit, the selected Y scale and the index
        // reported by the graph.
        Adapters.SegmentCoordinatesChangedEventArgs eventParam = new Adapters.SegmentCoordinatesChangedEventArgs(this.ViewName, xy, this.graph.YScale.ScaleUnit, this.graph.YScale.SelectedScale, e.Index);
        if(this.MousePositionChangeOnView != null)
        {
            this.MousePositionChangeOnView(this, eventParam);
        }
    }

    private void OnMousePositionLeave(object sender, EventArgs e)
    {
        if(this.MouseLeaveGraphPanel != null)
        {
            this.MouseLeaveGraphPanel(this, e);
        }
    }

    /// <summary>
    /// Shows an added or removed segment of the graph adapter on the graph.
    /// </summary>
    private void OnSegmentAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
    {
        // The segment property handler is passed along here, and this is the only place it is
        // referenced.
        ShowSegmentChange(this.graph, e, this.OnSegmentAdapterPropertyChanged);
    }

    /// <summary>
    /// Hands the graph's new selection to the presenter: the objects selected on the graph
    /// replace the selection.
    /// </summary>
    private void OnGraphicalObjectSelectionChanged(object sender, GraphicalObjectSelectionChangedEventArgs e)
    {
        var selectionParameters = new Dictionary<ParameterName, object>
        {
            { ParameterName.ObjectIds, e.SelectedObjectIds.Select(id => id.Id).Distinct().ToArray() },
            { ParameterName.IsSelected, SelectionType.Replace },
            { ParameterName.SelectionType, SelectionType.Replace },
        };
        this.selectGraphicalObjectCommand.Execute(this, selectionParameters, true);
    }
}
