/*
 * A WinForms user control holds one property box and shows in its expandable sections whatever is
 * selected on the graph: a segment, a single component, a group of components, a tappet or a
 * track. Edits made in the box are turned into presenter commands. Initialize takes the presenter,
 * graph adapter and number set from the session, subscribes to graph, track, property-box and
 * measure-system events, and then replays a "Selection" change to fill the box. Selection changes
 * decide which adapter fields are current and move the PropertyChanged subscriptions to them;
 * those events call Reset methods, which write only into sections marked expanded in
 * propertyState. Commands arrive later through OnCommandAdded, and their CanExecuteChanged events,
 * together with the session's user permission, decide which fields are read-only.
 */
namespace Lanrovel.Motion.Implementations.View.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Contracts.View;
    using Lanrovel.Motion.Gui.PropertyControl;
    using Lanrovel.Motion.Gui.GraphControl;
    using Lanrovel.Motion.Gui.GraphControl.Contracts;
    using Lanrovel.Motion.Gui.GraphControl.Implementation;
    using System.Globalization;
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Gui.PropertyControl.Properties;
    using Lanrovel.Motion.Contracts.Math;
    using System.IO;
    using CustomPropertyChangedEventArgs = Gui.PropertyControl.CustomPropertyChangedEventArgs;
    using System.Diagnostics.CodeAnalysis;
    using Command = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
    using ICommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
    using ICommandBase = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
    using IExecutableCommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
    using IDiscreteObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IMeasureSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter;
    using MarginLocation = Lanrovel.Motion.Contracts.Presenter.Adapters.MarginValueKind;
    using IGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using CommandExecutedState = Lanrovel.Motion.Contracts.Presenter.ExecutionStatus;
    using INumberPointXYA = Lanrovel.Motion.Contracts.Presenter.Adapters.IPointXYA;
    using NumberPoint = Lanrovel.Motion.Implementations.View.HelperClasses.PointXY;
    using TrackMode = Lanrovel.Motion.Contracts.Presenter.Adapters.TrackMode;
    using WorkingDirection = Lanrovel.Motion.Contracts.Presenter.WorkingDirection;
    using TraverseType = Lanrovel.Motion.Contracts.Presenter.Adapters.TraverseMode;
    using IPolynomialAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IPolynomialCurveAdapter;
    using ILinearAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.ISlopeCurveAdapter;
    using ILambdaSectionAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.ILambdaAdapter;
    using PresenterSessionArgs = Lanrovel.Motion.Contracts.Presenter.ICommandResult;
    using DisplayType = Lanrovel.Motion.Contracts.Presenter.Adapters.MeasureSystemType;
    using VerticalScaling = Lanrovel.Motion.Gui.PropertyControl.Properties.VerticalScaling;
    using Channel = System.Int32;
    using Lanrovel.Motion.Implementations.View.HelperClasses;

    /// <summary>
    /// User control for properties view
    /// </summary>
    public partial class PropertyView : ViewBase
    {
        /// <summary>
        /// Presenter corresponding to this view
        /// </summary>
        private IPropertyViewPresenter presenter;

        /// <summary>
        /// IGraphAdapter of present ToolWindow.
        /// </summary>
        private IGraphAdapter graphAdapter;

        /// <summary>
        /// Adapter of the selected discrete graphical object.
        /// </summary>
        private IDiscreteObjectAdapter discreteObjectAdapter;

        /// <summary>
        /// Adapter representing a segment
        /// </summary>
        private ISegmentAdapter segmentAdapter;

        /// <summary>
        /// Adapter representing a selected track
        /// </summary>
        private ITrackAdapter trackObjectAdapter;

        /// <summary>
        /// Adapter representing a selected tappet
        /// </summary>
        private ITappetAdapter tappetObjectAdapter;

        /// <summary>
        /// Adapter representing a selected segment
        /// </summary>
        private ISegmentAdapter selectedAdapter;

        /// <summary>
        /// Expanded state of each property category.
        /// </summary>
        private Dictionary<string, bool> propertyState;

        /// <summary>
        /// bool indicates whether single object is selected  
        /// </summary>
        private bool isSingleObject;
        
        /// <summary>
        /// ViewSession
        /// </summary>
        private IViewSession session;

        /// <summary>
        /// Helper class used for number conversions
        /// </summary>
        private INumberSet numberFactory;
        
        /// <summary>
        /// Adapter containing the left segment of the selected group
        /// </summary>
        private IScalableCurveAdapter leftGroupAdapter;

        /// <summary>
        /// Adapter containing the right segment of the selected group
        /// </summary>
        private IScalableCurveAdapter rightGroupAdapter;

        /// <summary>
        /// Contains the curve types supported by the selected graphical object
        /// </summary>
        private List<GraphDrawMode> supportedCurveTypes;

        /// <summary>
        /// Command for moving control point position
        /// </summary>
        private IPresenterCommand moveControlPointCommand;
                       
        /// <summary>
        /// Command for setting the boundary conditions
        /// </summary>
        private IPresenterCommand setConditionCommand;
        
        /// <summary>
        /// Command for setting coefficient values
        /// </summary>
        private IPresenterCommand setCoefficientCommand;

        /// <summary>
        /// Command for changing the working direction of a track
        /// </summary>
        IPresenterCommand changeTrackWorkingDirection;

        /// <summary>
        /// Command for moving Tappet control point
        /// </summary>
        IPresenterCommand moveTappetControlPoint;

        /// <summary>
        /// Command for changing the lambda of a segment
        /// </summary>
        IPresenterCommand lambdaPropertiesCommand;

        /// <summary>
        /// Command for moving segment boundary
        /// </summary>
        IPresenterCommand moveSegmentBoundaryCommand;

        /// <summary>
        /// OnCommandAdded stores the SetSegmentMarginLock command here. Unlike most other commands,
        /// it gets no CanExecuteChanged handler.
        /// </summary>
        IPresenterCommand setSegmentMarginLock;

        /// <summary>
        /// Command for changing selected object's curve type
        /// </summary>
        IPresenterCommand changeCurveTypeCommand;

        /// <summary>
        /// Command to update comment
        /// </summary>
        IPresenterCommand UpdateComment;

        /// <summary>
        /// Command to lock or unlock the selected segment
        /// </summary>
        IPresenterCommand lockSegmentCommand;

        /// <summary>
        /// Command to import the point table for the selected point table model
        /// </summary>
        IPresenterCommand importPointTableCommand;

        /// <summary>
        /// Command to export the model to the selected point table
        /// </summary>
        IPresenterCommand exportPointTableCommand;

        /// <summary>
        /// Command to set the upper and lower bounds for the selected model
        /// </summary>
        IPresenterCommand setUpperLowerBoundCommand;

        /// <summary>
        /// Command to set the section value for the selected model
        /// </summary>
        IPresenterCommand setSectionCommand;

        /// <summary>
        /// Command to set the track mode for the selected track
        /// </summary>
        IPresenterCommand changeTrackModeCommand;

        /// <summary>
        /// Command to set the one-to-one status for the selected segment
        /// </summary>
        IPresenterCommand setOneToOneStatusCommand;

        /// <summary>
        /// Command to set the point table dirty status for the selected segment
        /// </summary>
        IPresenterCommand setPointTableDirtyStatusCommand;

        /// <summary>
        /// Flag to determine if the selected track, should remain the same, or 
        /// the previously selected segment should be restored.
        /// If the track has been selected in response to a user selecting a segment, this
        /// should be false, otherwise user would be unable to manually select a segment
        /// once a track has been selected.
        /// </summary>
        private bool resumeTrackSelection;

        /// <summary>
        /// Flag to determine if the selected segment, should remain the same, or 
        /// the previously selected track should be restored.
        /// If the segment has been selected in response to a user selecting a track, this
        /// should be false.
        /// </summary>
        private bool resumeSegmentSelection;

        /// <summary>
        /// String containing track name.
        /// </summary>
        public string TrackName { get; set; }
        /// <summary>
        /// The Selection branch of OnGraphAdapterPropertyChanged writes this flag: it becomes true
        /// after a segment, track or group is shown, and equals isSingleObject when the count path
        /// runs.
        /// </summary>
        bool bPropertyActive = true;
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyView"/> class.
        /// </summary>
        public PropertyView()
        {
            // InitializeComponent must run first because it creates propertyBox, which nearly
            // every other member of this class dereferences.
            this.InitializeComponent();
            // Both collections start empty. LoadValidCurves refills supportedCurveTypes, and
            // propertyState gains a key only when the box reports an expander change, so every
            // Reset method checks ContainsKey before reading a state.
            this.supportedCurveTypes = new List<GraphDrawMode>();

            //Initializing property state dictionary and it contains name of each category of property.
            this.propertyState = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Gets session information.
        /// </summary>
        public override IViewSession Session
        {
            // Returns the session stored by Initialize; it stays null until Initialize has run.
            get { return this.session; }
        }

        /// <summary>
        /// Gets View name
        /// </summary>
        public override string ViewName
        {
            get
            {
                return "PropertyView";
            }
        }
        /// <summary>
        /// This method is used to register all event handlers.
        /// </summary>
        /// <param name="session">session passes the instance of the IViewSession.</param>
        public override void Initialize(IViewSession session)
        {
            // The session must be stored first, because the presenter lookup and every later
            // permission check in the Reset methods read it through this field.
            this.session = session;

            // The presenter is fetched from the session by its interface type, and the graph
            // adapter from the presenter; the rest of the view reaches the model through these two
            // references.
            this.presenter = this.session.GetPresenter<IPropertyViewPresenter>();
            this.graphAdapter = this.presenter.GetAdapter<IGraphAdapter>();
            // This is an explicit cast, so a NumberSet that does not implement INumberSet throws
            // InvalidCastException here. numberFactory parses all typed text in ValidateTextInput
            // and supplies the display format string used by the Reset methods.
            this.numberFactory = (INumberSet)this.session.NumberSet;
            // Units are seeded from the first selected graphical object only. With nothing
            // selected, the box keeps the null units set by the designer until ResetMargins,
            // ResetSegment or ResetTappetView writes them.
            var graphicalAdapterIdList = this.graphAdapter.GetSelectedGraphicalObjectAdapterIds<IGraphicalObjectAdapter>();
            if (graphicalAdapterIdList.Count() > 0)
            {
                var objectAdapter = this.graphAdapter.GetGraphicalObjectAdapter<IGraphicalObjectAdapter>(graphicalAdapterIdList.First());
                if (objectAdapter != null)
                {
                    // IDiscreteObjectAdapter and IGraphicalObjectAdapter are both aliases for
                    // IScalableCurveAdapter, so this test passes for any non-null adapter returned
                    // above.
                    if (objectAdapter is IDiscreteObjectAdapter)
                    {
                        this.propertyBox.XUnit = (objectAdapter as IDiscreteObjectAdapter).HorizontalScaleUnit;
                        // Vertical scale units are read by index: 0 for the Y unit, then 1, 2 and
                        // 3 for the V, A and J units. ResetMargins uses the same indices.
                        this.propertyBox.YUnit = (objectAdapter as IDiscreteObjectAdapter).GetVerticalScaleUnit(0);
                        this.propertyBox.VUnit = (objectAdapter as IDiscreteObjectAdapter).GetVerticalScaleUnit(1);
                        this.propertyBox.AUnit = (objectAdapter as IDiscreteObjectAdapter).GetVerticalScaleUnit(2);
                        this.propertyBox.JUnit = (objectAdapter as IDiscreteObjectAdapter).GetVerticalScaleUnit(3);
                    }
                }
            }           
            // The order matters. Graph events come first, then the presenter commands, whose
            // fields OnCommandAdded fills, then the property-box handlers. The curve list must be
            // loaded before the replayed selection reaches ResetCharacteristicsView.
            this.RegisterAdapter();
            this.RegisterCommand();
            this.RegisterPropertyEvents();
            this.LoadValidCurves();
            // A synthetic "Selection" event with a null source skips the segment and track
            // branches of the selection handler. The box is then filled from whatever graphical
            // objects are already selected.
            this.OnGraphAdapterPropertyChanged(this, new AdapterPropertyChangedEventArgs("Selection", null));
        }
        
        /// <summary>
        /// Load valid curves based on supported curve types
        /// </summary>
        void LoadValidCurves()
        {
            // The list is cleared first so the SupportedCurves handler, which calls this method
            // again, does not append duplicates.
            this.supportedCurveTypes.Clear();
            // GetValidatedModes yields groups of mode attributes for the graph's SupportedCurves,
            // and each attribute in each group becomes one GraphDrawMode.
            foreach (var vaildModes in this.GetValidatedModes(this.graphAdapter.SupportedCurves))
            {
                vaildModes.ToList().ForEach(validModeAttributes =>
                {
                    // Convert.ToInt32 with the invariant culture turns the attribute's
                    // ModelTypeKey into the integer id of the GraphDrawMode. The description
                    // travels with it as display text.
                    this.supportedCurveTypes.Add(new GraphDrawMode(Convert.ToInt32(validModeAttributes.ModelTypeKey, CultureInfo.InvariantCulture), validModeAttributes.Description));
                });
            }
        }
        
        /// <summary>
        /// This method will show ResourceDisplay view of graph-x.
        /// </summary>
        public override void ShowView()
        {
            // Graph and track handlers are re-attached here because HideView detaches them.
            // ShowView and HideView must stay paired, since each += adds one more copy of a
            // handler.
            this.RegisterAdapter();
            // A segment that is still selected is replayed as the event source, so the segment
            // branch of the selection handler refreshes it. Otherwise a null-source event rebuilds
            // the box from the current graphical selection.
            if (this.selectedAdapter != null && this.selectedAdapter.IsSelected)
            {
                this.OnGraphAdapterPropertyChanged(this, new AdapterPropertyChangedEventArgs("Selection", this.selectedAdapter));
            }
            else
            {
                // With a null source, a resume flag left set by an earlier segment or track
                // selection is cleared and the handler returns without refreshing. The next
                // selection event is the one that rebuilds the box.
                this.OnGraphAdapterPropertyChanged(this, new AdapterPropertyChangedEventArgs("Selection", null));
            }
        }
        
        /// <summary>
        /// This method will hide ResourceDisplay view by removing the adapters
        /// </summary>
        public override void HideView()
        {
            // Per-selection subscriptions are removed first, while their adapter fields still
            // point at the objects they were attached to. The graph-level handlers, including
            // every track's, are removed last. Property-box, measure-system and CommandAdded
            // handlers are left attached here.
            this.UnregisterComponentAdapter();
            this.UnregisterTappetAdapter();
            this.UnregisterSegmentAdapter();
            this.UnregisterGroupAdapter();
            this.UnregisterAdapter();
        }
                
        /// <summary>
        /// Shows or hides the data of the property view.
        /// </summary>
        public void ShowHidePropertyViewData(bool hidePropertyViewData)
        {
            // Hiding calls PopulatePropertyBox with layout 0 and the extra true flag. Showing
            // repopulates with the box's current DrawingMode, so the layout chosen before hiding
            // comes back.
            if (hidePropertyViewData)
            {
                this.propertyBox.PopulatePropertyBox(0, true);
                return;
            }

            this.propertyBox.PopulatePropertyBox(this.propertyBox.DrawingMode);
        }

        /// <summary>
        /// Handle the event of an expander state change in the property view control.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        public void OnExpanderStateChanged(object sender, ExpanderEventArgs e)
        {
            // The state is stored before the switch because every Reset method reads
            // propertyState; otherwise a section whose data changed while it was collapsed would
            // not be redrawn when it opens. Any expander name is stored, including names the
            // switch below does not handle.
            this.propertyState[e.ExpanderName] = e.Value;
            
            // Collapsing only records the state; nothing is cleared. Later adapter events skip the
            // section until it is opened again.
            if (e.Value)
            {
                switch (e.ExpanderName)
                {
                    case "Tappet":
                        this.ResetTappetView();
                        break;
                    case "Position":
                        this.ResetPositionView();
                        break;
                    case "Group Position":
                        this.ResetGroupPositionView();
                        break;
                    // The view stores the key "Coefficient" here, and ResetCoefficientView checks
                    // for the same key.
                    case "Coefficient":
                        this.ResetCoefficientView();
                        break;
                    // "Crop" is recorded in propertyState but has no Reset method, so opening it
                    // refreshes nothing.
                    case "Crop":
                        break;
                    case "Margin":
                        this.ResetMargins();
                        break;
                    case "Characteristics":
                        this.ResetCharacteristicsView();
                        break;
                    case "Lambda":
                        this.ResetLambdaView();
                        break;
                    case "Tappet Track":
                        this.ResetTrackView();
                        break;
                    case "Segment":
                        this.ResetSegment();
                        break;
                    case "Point Table":
                        this.ResetPointTable();
                        break;
                    case "Vertical Scaling":
                        this.ResetVerticalScaling();
                        break;
                    case "Parameters":
                        this.ResetParameters();
                        break;
                }
            }
        }

        #region Private Methods
                
        /// <summary>
        /// Validates the text input from propertybox's control. The input text is 
        /// checked to see if it matches the current number format settings
        /// </summary>
        /// <param name="p">Input value to be validated.</param>
        /// <param name="propertyControl">Instance of control on which the event occurs.</param>
        /// <returns>Returns true if valid value, false otherwise.</returns>
        private bool ValidateTextInput(string p, IPropertyControl propertyControl)
        {
            // Text is parsed with the current UI culture, so the accepted separators follow that
            // culture. A null result from CreateNumber is the only failure this method detects.
            var number = this.numberFactory.CreateNumber(p, CultureInfo.CurrentCulture);

            if (number == null)
            {
                // Only the error path touches the control. A valid value leaves HasError and
                // ErrorMessage as they were, and callers skip their command when this method
                // returns false.
                propertyControl.HasError = true;
                propertyControl.ErrorMessage = "Invalid value";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Track property Changed Event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Instance of CustomPropertyChangedEventArgs.</param>
        private void OnTrackPopertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            // The handler acts only when both casts succeed. The value arrives as text and is
            // parsed by the converters before being sent with the control's TrackId.
            var propertyControl = sender as TrackProperty;
            var eventArgs = e.EventArgs as TappetTrackPropertyEventArgs;
            if (eventArgs != null && propertyControl != null)
            {
                switch (eventArgs.Parameter)
                {
                    case TappetTrackField.WorkingDirection:
                        Dictionary<ParameterName, object> WorkParameters = new Dictionary<ParameterName, object>();
                        // The text is parsed into the control's working-direction value and then
                        // converted to the presenter's enum by ToPresenterValue, the reverse of
                        // the ToControlValue call in ResetTrackView.
                        var workingDirection = WorkingDirectionValueConverter.Parse((e.EventArgs as TappetTrackPropertyEventArgs).Value.ToString()).ToPresenterValue();
                        WorkParameters.Add(Lanrovel.Motion.Contracts.Presenter.ParameterName.VehicleId, propertyControl.TrackId);
                        WorkParameters.Add(Lanrovel.Motion.Contracts.Presenter.ParameterName.VehicleWorkingDirection, workingDirection);
                        // Both cases send VehicleId plus one setting. The command fields must
                        // already have been filled by OnCommandAdded, and the results here are not
                        // checked.
                        this.presenter.ExecuteIndirectCommand(changeTrackWorkingDirection, WorkParameters, true);
                        break;
                    case TappetTrackField.TrackMode:
                        var parameters = new Dictionary<ParameterName, object>();
                        // The parsed track mode is sent exactly as TrackModeConverter returns it;
                        // unlike the working direction, it gets no further conversion.
                        var propertyValue = TrackModeConverter.Parse((e.EventArgs as TappetTrackPropertyEventArgs).Value.ToString());
                        parameters.Add(Lanrovel.Motion.Contracts.Presenter.ParameterName.VehicleId, propertyControl.TrackId);
                        parameters.Add(Lanrovel.Motion.Contracts.Presenter.ParameterName.VehicleMode, propertyValue);
                        this.presenter.ExecuteIndirectCommand(changeTrackModeCommand, parameters, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Tappet Property Changed Event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Instance of CustomPropertyChangedEventArgs.</param>
        private void OnContactorPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            // One dictionary serves every case. Each case adds its own keys, and the switch ends
            // after one case, so at most one command runs per event.
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();           
            if (this.tappetObjectAdapter != null)
            {
                // This stays null when validation fails or no command runs, which suppresses the
                // error marking after the switch. Validation failures are marked by
                // ValidateTextInput itself.
                PresenterSessionArgs Psession = null;
                var propertyControl = sender as TappetPropertyControl;
                var eventArgs = e.EventArgs as TappetTrackPropertyEventArgs;
                    
                if (eventArgs != null && propertyControl != null)
                {
                    // The velocity scale's RangeMax becomes the Y value of every NumberPoint built
                    // below, so the old and new points sent to the move command differ only in X.
                    var factor = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(DisplayType.Velocity).RangeMax;
                    switch (eventArgs.Parameter)
                    {
                        case TappetTrackField.Position:
                            if (this.ValidateTextInput(((e.EventArgs as TappetTrackPropertyEventArgs).Value).ToString(), propertyControl))
                            {
                                // Position edits the start control point, index 0.
                                // ControlPointValue carries the current start X and
                                // ControlPointFirstValue the typed one.
                                parameters.Add(ParameterName.ComponentId, this.tappetObjectAdapter.ComponentId);
                                parameters.Add(ParameterName.ControlPointIndex, 0);
                                parameters.Add(ParameterName.ControlPointValue, new NumberPoint(this.tappetObjectAdapter.Position.X, factor));
                                // The typed text is parsed, formatted back with ToString and
                                // parsed again with the same culture before it goes into the new
                                // point.
                                var controlPointFirstValue = this.numberFactory.CreateNumber((e.EventArgs as TappetTrackPropertyEventArgs).Value.ToString(), CultureInfo.CurrentCulture).ToString();
                                parameters.Add(ParameterName.ControlPointFirstValue, new NumberPoint(this.numberFactory.CreateNumber(controlPointFirstValue, CultureInfo.CurrentCulture), factor));
                                parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                Psession = this.presenter.ExecuteIndirectCommand(this.moveTappetControlPoint, parameters, true);
                            }

                            break;

                        case TappetTrackField.Length:
                            if (this.ValidateTextInput(((e.EventArgs as TappetTrackPropertyEventArgs).Value).ToString(), propertyControl))
                            {
                                parameters.Add(ParameterName.ComponentId, this.tappetObjectAdapter.ComponentId);
                                // Length edits the end control point, index 1. The typed value
                                // becomes the new end X, and EndPosition.X is sent as the current
                                // value.
                                parameters.Add(ParameterName.ControlPointIndex, 1);
                                parameters.Add(ParameterName.ControlPointValue, new NumberPoint(this.tappetObjectAdapter.EndPosition.X, factor));
                                var controlPointFirstValue = this.numberFactory.CreateNumber((e.EventArgs as TappetTrackPropertyEventArgs).Value.ToString(), CultureInfo.CurrentCulture).ToString();
                                parameters.Add(ParameterName.ControlPointFirstValue, new NumberPoint(this.numberFactory.CreateNumber(controlPointFirstValue, CultureInfo.CurrentCulture), factor));
                                parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                Psession = this.presenter.ExecuteIndirectCommand(this.moveTappetControlPoint, parameters, true);
                            }

                            break;

                        case TappetTrackField.Distance:
                            if (this.ValidateTextInput(((e.EventArgs as TappetTrackPropertyEventArgs).Value).ToString(), propertyControl))
                            {
                                // The distance is applied through the tappet's track, so a tappet
                                // for which no track adapter is found sends no command.
                                var trackAdapter = this.graphAdapter.GetTrackAdapter(this.graphAdapter.GetTrackIdOfTappet(this.tappetObjectAdapter.ComponentId));
                                if (trackAdapter != null)
                                {
                                    var distance = this.numberFactory.CreateNumber((e.EventArgs as TappetTrackPropertyEventArgs).Value.ToString(), CultureInfo.CurrentCulture);
                                    // In Waypoint mode the typed distance is multiplied by the
                                    // position system's ReferenceVelocity and divided by 1000. For
                                    // example, a ReferenceVelocity of 200 and a typed 50 give 200
                                    // × 50 / 1000 = 10.
                                    if (trackAdapter.TrackMode == TrackMode.Waypoint)
                                    {
                                        distance = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(DisplayType.Position).ReferenceVelocity.Mul(distance).Div(1000);
                                    }

                                    // Forward moves the end point to start plus distance: a start
                                    // of 100 and a distance of 10 give an end of 110. Backward
                                    // moves the start point to end minus distance. Any other
                                    // direction sends nothing.
                                    if (trackAdapter.WorkingDirection == WorkingDirection.Forward)
                                    {
                                        parameters.Add(ParameterName.ComponentId, this.tappetObjectAdapter.ComponentId);
                                        parameters.Add(ParameterName.ControlPointIndex, 1);
                                        parameters.Add(ParameterName.ControlPointValue, new NumberPoint(this.tappetObjectAdapter.EndPosition.X, factor));
                                        parameters.Add(ParameterName.ControlPointFirstValue, new NumberPoint(this.tappetObjectAdapter.Position.X.Add(distance), factor));
                                        parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                        Psession = this.presenter.ExecuteIndirectCommand(this.moveTappetControlPoint, parameters, true);
                                    }
                                    else if (trackAdapter.WorkingDirection == WorkingDirection.Backward)
                                    {
                                        parameters.Add(ParameterName.ComponentId, this.tappetObjectAdapter.ComponentId);
                                        parameters.Add(ParameterName.ControlPointIndex, 0);
                                        parameters.Add(ParameterName.ControlPointValue, new NumberPoint(this.tappetObjectAdapter.Position.X, factor));
                                        parameters.Add(ParameterName.ControlPointFirstValue, new NumberPoint(this.tappetObjectAdapter.EndPosition.X.Sub(distance), factor));
                                        parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                        Psession = this.presenter.ExecuteIndirectCommand(this.moveTappetControlPoint, parameters, true);
                                    }
                                }
                            }

                            break;

                        // Here the value is cast directly to the presenter's WorkingDirection,
                        // while OnTrackPopertyChanged parses the same field from text. Both paths
                        // send the id of the track that holds the tappet.
                        case TappetTrackField.WorkingDirection:
                            {
                                // The track is the one that holds the selected tappet.
                                var trackAdapter = this.graphAdapter.GetTrackAdapter(this.graphAdapter.GetTrackIdOfTappet(this.tappetObjectAdapter.ComponentId));
                                if (trackAdapter != null)
                                {
                                    parameters.Add(ParameterName.VehicleId, trackAdapter.Id);
                                    parameters.Add(ParameterName.VehicleWorkingDirection, (WorkingDirection)eventArgs.Value);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.changeTrackWorkingDirection, parameters, true);
                                }
                            }

                            break;

                        case TappetTrackField.TrackMode:
                            {
                                // The track mode is cast directly from the event value and sent
                                // with the id of the tappet's track.
                                var trackAdapter = this.graphAdapter.GetTrackAdapter(this.graphAdapter.GetTrackIdOfTappet(this.tappetObjectAdapter.ComponentId));
                                if (trackAdapter != null)
                                {
                                    parameters.Add(ParameterName.VehicleId, trackAdapter.Id);
                                    parameters.Add(ParameterName.VehicleMode, (TrackMode)eventArgs.Value);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.changeTrackModeCommand, parameters, true);
                                }
                            }

                            break;
                    }

                    // Only a command that ran and did not report Success marks the control. A null
                    // result, for example after a failed parse, leaves the control untouched here.
                    if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                    {
                        propertyControl.HasError = true;
                        propertyControl.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid Value");
                    }
                }
            }
        }
        
        /// <summary>
        /// Coordinates Property Changed Event.
        /// </summary>
        /// <param name="sender">The sender which raise CoordinatesPropertyChanged event.</param>
        /// <param name="e">e contain object of CustomPropertyChangedEventArgs.</param>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private void OnCoordinatesPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            // The property name tells the two sections apart: "Position" edits the single selected
            // component, and "Group Position" edits the outer ends of a multi-selection.
            PresenterSessionArgs Psession = null;            
            var name = e.PropertyName;

            switch (name)
            {
                case "Position":
                    if (this.discreteObjectAdapter != null)
                    {
                        // The current end points are captured before any command runs; the Y edits
                        // send them as ControlPointValue.
                        var posOfSelectedControlPoint = this.discreteObjectAdapter.Position;
                        var EndPosOfSelectedControlPoint = this.discreteObjectAdapter.EndPosition;
                        Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
                        var trackSettings = sender as CoordinatesProperty;
                        var args = e.EventArgs as CoordinatesPropertyEventArgs;
                        // Each X edit moves a segment boundary through MoveSegmentBoundary, using
                        // float values. Each Y edit moves one control point through
                        // MoveControlPoint, using a NumberPoint.
                        switch (args.Parameter)
                        {
                            case PositionParameter.StartX:
                                if (this.ValidateTextInput(args.Value, trackSettings))
                                {
                                    // A segment's start X is the end boundary of the segment
                                    // before it, so StartX edits the segment at Index - 1. With
                                    // the selected segment at index 3, the boundary of index 2
                                    // moves. Elsewhere in this class, StartX is made read-only for
                                    // index 0.
                                    var compAdapterId = this.graphAdapter.GetSegmentIdByComponentId(this.discreteObjectAdapter.ComponentId);
                                    var segmentAdapter = this.graphAdapter.GetSegmentAdapter(compAdapterId);
                                    var segmentAdapterValue = this.graphAdapter.GetSegmentAdapterByIndex(segmentAdapter.Index - 1);
                                    parameters.Clear();
                                    parameters.Add(ParameterName.SegmentId, segmentAdapterValue.SegmentId);
                                    // The text was validated by numberFactory, but the value sent
                                    // is parsed again by Convert.ToSingle with the same current
                                    // culture.
                                    parameters.Add(ParameterName.ControlPointFirstValue, Convert.ToSingle(args.Value, CultureInfo.CurrentCulture));
                                    parameters.Add(ParameterName.ControlPointValue, segmentAdapterValue.EndPosition.ToSingle());
                                    // The number set's ToleranceOffsetValue goes with every
                                    // boundary move, as a float like the positions.
                                    parameters.Add(ParameterName.ToleranceOffsetValue, this.numberFactory.ToleranceOffsetValue.ToSingle());
                                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.moveSegmentBoundaryCommand, parameters, true);
                                }

                                break;

                            case PositionParameter.StartY:
                                if (this.ValidateTextInput(args.Value, trackSettings))
                                {
                                    // The new point keeps the X shown in the control's StartX text
                                    // and takes the typed Y. Control point index 0 is the first
                                    // point of the component.
                                    var factor = new NumberPoint(this.numberFactory.CreateNumber(trackSettings.StartX, CultureInfo.CurrentCulture), this.numberFactory.CreateNumber(args.Value, CultureInfo.CurrentCulture));
                                    parameters.Add(ParameterName.ComponentId, this.discreteObjectAdapter.ComponentId);
                                    parameters.Add(ParameterName.ControlPointIndex, 0);
                                    parameters.Add(ParameterName.ControlPointValue, posOfSelectedControlPoint);
                                    parameters.Add(ParameterName.ControlPointFirstValue, factor);
                                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.moveControlPointCommand, parameters, true);
                                }

                                break;

                            case PositionParameter.EndX:
                                if (this.ValidateTextInput(args.Value, trackSettings))
                                {
                                    // EndX moves the selected segment's own end boundary, so the
                                    // id sent is the one looked up for the component, not its
                                    // neighbour's.
                                    var compAdapterId = this.graphAdapter.GetSegmentIdByComponentId(this.discreteObjectAdapter.ComponentId);
                                    var segmentAdapter = this.graphAdapter.GetSegmentAdapter(compAdapterId);
                                    parameters.Clear();
                                    parameters.Add(ParameterName.SegmentId, compAdapterId);
                                    parameters.Add(ParameterName.ControlPointFirstValue, Convert.ToSingle(args.Value, CultureInfo.CurrentCulture));
                                    parameters.Add(ParameterName.ControlPointValue, segmentAdapter.EndPosition.ToSingle());
                                    parameters.Add(ParameterName.ToleranceOffsetValue, this.numberFactory.ToleranceOffsetValue.ToSingle());
                                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.moveSegmentBoundaryCommand, parameters, true);
                                }

                                break;

                            case PositionParameter.EndY:
                                if (this.ValidateTextInput(args.Value, trackSettings))
                                {
                                    var factor = new NumberPoint(this.numberFactory.CreateNumber(trackSettings.EndX, CultureInfo.CurrentCulture), this.numberFactory.CreateNumber(args.Value, CultureInfo.CurrentCulture));
                                    parameters.Clear();
                                    parameters.Add(ParameterName.ComponentId, this.discreteObjectAdapter.ComponentId);
                                    // The end point's index is read from the adapter's
                                    // EndPositionIndex instead of a fixed number.
                                    parameters.Add(ParameterName.ControlPointIndex, this.discreteObjectAdapter.EndPositionIndex);
                                    parameters.Add(ParameterName.ControlPointValue, EndPosOfSelectedControlPoint);
                                    parameters.Add(ParameterName.ControlPointFirstValue, factor);
                                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.moveControlPointCommand, parameters, true);
                                }

                                break;
                        }

                        if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                        {
                            trackSettings.HasError = true;
                            trackSettings.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                        }
                    }

                    break;

                case "Group Position":
                    if (this.leftGroupAdapter != null && this.rightGroupAdapter != null)
                    {
                        // A group is edited only at its outer ends. Start values go to the
                        // leftmost component and end values to the rightmost, in the segment-Index
                        // order set by the selection handler.
                        var posOfSelectedControlPoint = this.leftGroupAdapter.Position;
                        var EndPosOfSelectedControlPoint = this.rightGroupAdapter.EndPosition;
                        Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
                        var trackSettings = sender as CoordinatesProperty;
                        var args = e.EventArgs as CoordinatesPropertyEventArgs;
                        switch (args.Parameter)
                        {
                            case PositionParameter.StartX:
                                if (this.ValidateTextInput(args.Value, trackSettings))
                                {
                                    // The rule is the same as for a single segment: the group's
                                    // StartX is the end boundary of the segment just left of the
                                    // leftmost selected one.
                                    var compAdapterId = this.graphAdapter.GetSegmentIdByComponentId(this.leftGroupAdapter.ComponentId);
                                    var segmentAdapter = this.graphAdapter.GetSegmentAdapter(compAdapterId);
                                    var segmentAdapterValue = this.graphAdapter.GetSegmentAdapterByIndex(segmentAdapter.Index - 1);
                                    parameters.Clear();
                                    parameters.Add(ParameterName.SegmentId, segmentAdapterValue.SegmentId);
                                    parameters.Add(ParameterName.ControlPointFirstValue, Convert.ToSingle(args.Value, CultureInfo.CurrentCulture));
                                    parameters.Add(ParameterName.ControlPointValue, segmentAdapterValue.EndPosition.ToSingle());
                                    parameters.Add(ParameterName.ToleranceOffsetValue, this.numberFactory.ToleranceOffsetValue.ToSingle());
                                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.moveSegmentBoundaryCommand, parameters, true);
                                }

                                break;

                            case PositionParameter.StartY:
                                if (this.ValidateTextInput(args.Value, trackSettings))
                                {
                                    var factor = new NumberPoint(this.numberFactory.CreateNumber(trackSettings.StartX, CultureInfo.CurrentCulture), this.numberFactory.CreateNumber(args.Value, CultureInfo.CurrentCulture));
                                    parameters.Add(ParameterName.ComponentId, this.leftGroupAdapter.ComponentId);
                                    parameters.Add(ParameterName.ControlPointIndex, 0);
                                    parameters.Add(ParameterName.ControlPointValue, posOfSelectedControlPoint);
                                    parameters.Add(ParameterName.ControlPointFirstValue, factor);
                                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.moveControlPointCommand, parameters, true);
                                }

                                break;

                            case PositionParameter.EndX:
                                if (this.ValidateTextInput(args.Value, trackSettings))
                                {
                                    // The group's EndX is the end boundary of the rightmost
                                    // component's own segment.
                                    var compAdapterId = this.graphAdapter.GetSegmentIdByComponentId(this.rightGroupAdapter.ComponentId);
                                    var segmentAdapter = this.graphAdapter.GetSegmentAdapter(compAdapterId);
                                    parameters.Clear();
                                    parameters.Add(ParameterName.SegmentId, compAdapterId);
                                    parameters.Add(ParameterName.ControlPointFirstValue, Convert.ToSingle(args.Value, CultureInfo.CurrentCulture));
                                    parameters.Add(ParameterName.ControlPointValue, segmentAdapter.EndPosition.ToSingle());
                                    parameters.Add(ParameterName.ToleranceOffsetValue, this.numberFactory.ToleranceOffsetValue.ToSingle());
                                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.moveSegmentBoundaryCommand, parameters, true);
                                }

                                break;

                            case PositionParameter.EndY:
                                if (this.ValidateTextInput(args.Value, trackSettings))
                                {
                                    var factor = new NumberPoint(this.numberFactory.CreateNumber(trackSettings.EndX, CultureInfo.CurrentCulture), this.numberFactory.CreateNumber(args.Value, CultureInfo.CurrentCulture));
                                    parameters.Clear();
                                    parameters.Add(ParameterName.ComponentId, this.rightGroupAdapter.ComponentId);
                                    parameters.Add(ParameterName.ControlPointIndex, this.rightGroupAdapter.EndPositionIndex);
                                    parameters.Add(ParameterName.ControlPointValue, EndPosOfSelectedControlPoint);
                                    parameters.Add(ParameterName.ControlPointFirstValue, factor);
                                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                                    Psession = this.presenter.ExecuteIndirectCommand(this.moveControlPointCommand, parameters, true);
                                }

                                break;
                        }

                        // As in the single-segment branch, only a command that ran and failed
                        // marks the control.
                        if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                        {
                            trackSettings.HasError = true;
                            trackSettings.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                        }
                    }

                    break;
            }
        }
        
        /// <summary>
        /// Coefficient Property Changed Event.
        /// </summary>
        /// <param name="sender">The sender which raise CoefficientPropertyChanged event.</param>
        /// <param name="e">Instance of CustomPropertyChangedEventArgs.</param>
        public void OnCoefficientPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.discreteObjectAdapter != null)
            {
                // The edited coefficient's index becomes the channel key, so one event updates
                // exactly one coefficient. Invalid text returns before any command is built.
                var polynomialSettings = sender as CoeffPolynomialProperty;
                var eventargs = e.EventArgs as CoeffPolynominalPropertyEventArgs;
                if (!this.ValidateTextInput(eventargs.Value, polynomialSettings))
                {
                    return;
                }

                Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
                Dictionary<Channel, INumber> channelValue = new Dictionary<Channel, INumber>();
                // Channel is an alias for int. The map holds one entry from index to parsed value:
                // index 2 and the text "0.5" give {2: 0.5}.
                channelValue.Add((Channel)eventargs.Index, this.numberFactory.CreateNumber(eventargs.Value, CultureInfo.CurrentCulture));
                parameters.Add(ParameterName.ComponentId, this.discreteObjectAdapter.ComponentId);
                parameters.Add(ParameterName.ChannelValue, channelValue);
                var Psession = this.presenter.ExecuteIndirectCommand(this.setCoefficientCommand, parameters, true);
                if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                {
                    polynomialSettings.HasError = true;
                    polynomialSettings.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                }
            }
        }

        /// <summary>
        /// Fires whenever lambda property is updated.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Contains Instance of CustomPropertyChangedEventArgs</param>
        public void OnLambdaPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.discreteObjectAdapter != null)
            {
                var lambdaControl = sender as LambdaControl;
                var eventargs = e.EventArgs as LambdaPropertyEventArgs;
                if (!this.ValidateTextInput(eventargs.Value, lambdaControl))
                {
                    return;
                }

                Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>
                    {
                        { ParameterName.ComponentId, this.discreteObjectAdapter.ComponentId },
                        { ParameterName.Lambda, this.numberFactory.CreateNumber(eventargs.Value, CultureInfo.CurrentCulture) }
                    };
                // Unlike the Parameters path, this sends Lambda as a parsed INumber and passes
                // false as the third argument of ExecuteIndirectCommand.
                var Psession = this.presenter.ExecuteIndirectCommand(this.lambdaPropertiesCommand, parameters, false);
                if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                {
                    lambdaControl.HasError = true;
                    lambdaControl.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                }
            }
        }

        /// <summary>
        /// This event fires whenever a property is changed in Characteristics Expander.
        /// </summary>
        /// <param name="sender">Event sender param</param>
        /// <param name="e">object of CustomPropertyChangedEventArgs</param>
        public void OnCharacteristicsPropertyCommentChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.discreteObjectAdapter != null)
            {
                var settings = sender as CharacteristicsProperty;
                var propertyChange = e.EventArgs as CharacteristicsPropertyEventArgs;

                // Update Comment
                if (propertyChange.DrawMode == -1)
                {
                    // A DrawMode of -1 marks a comment edit. Both the original and the new comment
                    // text are sent, and the event's Updated flag is passed through as the third
                    // argument.
                    var parameters = new Dictionary<ParameterName, object>
                            {
                                { ParameterName.OriginalComment, propertyChange.OriginalComment },
                                { ParameterName.Comment, propertyChange.Comment },
                                { ParameterName.ComponentId, this.discreteObjectAdapter.ComponentId }
                            };
                    var Psession = this.presenter.ExecuteIndirectCommand(this.UpdateComment, parameters, propertyChange.Updated);
                    if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                    {
                        settings.HasError = true;
                        settings.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                    }                    
                }
            }
        }

        /// <summary>
        /// This event fires whenever a property is changed in Characteristics Expander.
        /// </summary>
        /// <param name="sender">Event sender param</param>
        /// <param name="e">object of CustomPropertyChangedEventArgs</param>
        public void OnCharacteristicsPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.discreteObjectAdapter != null)
            {
                var characSett = sender as CharacteristicsProperty;
                var propertyChange = e.EventArgs as CharacteristicsPropertyEventArgs;
                
                //check if new draw mode is meant to change
                if (this.discreteObjectAdapter.ModelTypeKey != propertyChange.DrawMode)
                {
                    // Curve type changes are addressed by segment id, looked up from the
                    // component, together with the new draw mode id. Picking the type the
                    // component already has sends nothing.
                    var parameters = new Dictionary<ParameterName, object>
                    {
                        { ParameterName.DrawingModeId, propertyChange.DrawMode },
                        { ParameterName.SegmentId, this.graphAdapter.GetSegmentIdByComponentId(this.discreteObjectAdapter.ComponentId) }
                    };
                    var Psession = this.presenter.ExecuteIndirectCommand(this.changeCurveTypeCommand, parameters, true);
                    if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                    {
                        characSett.HasError = true;
                        characSett.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                    }
                }
            }
        }

        /// <summary>
        /// This event fires whenever a property is changed in Segment Expander.
        /// </summary>
        /// <param name="sender">Event sender param</param>
        /// <param name="e">object of CustomPropertyChangedEventArgs</param>
        public void OnSegmentPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            SegmentProperty segProperty = sender as SegmentProperty;
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
            // Lock toggles carry only the Locked flag, without a segment id, and their result is
            // not checked.
            if (e.EventArgs is SegmentLockPropertyEventArgs)
            {
                parameters.Add(ParameterName.Locked, (e.EventArgs as SegmentLockPropertyEventArgs).Locked);
                this.presenter.ExecuteIndirectCommand(this.lockSegmentCommand, parameters, true);
            }
            else
            {
                // Boundary edits need the segment stored by the segment branch of the selection
                // handler; when none is stored, the event is ignored.
                if (this.selectedAdapter != null)
                {        
                    var eventArgs = e.EventArgs as Lanrovel.Motion.Gui.PropertyControl.Properties.SegmentPropertyEventArgs;

                    if (!this.ValidateTextInput(eventArgs.Value, segProperty))
                    {
                        return;
                    }

                    // The typed value is the selected segment's new end boundary. Typing 120 for a
                    // segment ending at 100 sends 120 as the first value and 100 as the current
                    // value.
                    parameters.Add(ParameterName.SegmentId, this.selectedAdapter.SegmentId);
                    parameters.Add(ParameterName.ControlPointFirstValue, Convert.ToSingle(eventArgs.Value, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.ControlPointValue, this.selectedAdapter.EndPosition.ToSingle());
                    parameters.Add(ParameterName.ToleranceOffsetValue, this.numberFactory.ToleranceOffsetValue.ToSingle());
                    parameters.Add(ParameterName.PivotingStrategy, PivottingStrategy.ModifyMarginPosition);
                    var Psession = this.presenter.ExecuteIndirectCommand(this.moveSegmentBoundaryCommand, parameters, true);
                    if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                    {
                        segProperty.HasError = true;
                        segProperty.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                    }
                }
            }
        }

        /// <summary>
        /// Fires whenever a property is changed in Point Table expander.
        /// </summary>
        /// <param name="sender">Event sender param.</param>
        /// <param name="e">Contains object of CustomPropertyChangedEventArgs.</param>
        private void OnPointTablePropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            // The point-table section reports several actions through one event, told apart by
            // PropertyName. Every command gets the selected component's id.
            var eventargs = e.EventArgs as PointTablePropertyEventArgs;
            if (this.discreteObjectAdapter != null && eventargs != null)
            {
                var parameters = new Dictionary<ParameterName, object> { { ParameterName.ComponentId, this.discreteObjectAdapter.ComponentId } };
                switch (eventargs.PropertyName)
                {
                    case "Import":
                        {
                            parameters.Add(ParameterName.FilePath, eventargs.Value);
                            var result = this.presenter.ExecuteIndirectCommand(this.importPointTableCommand, parameters, true);
                            // The box is told whether the import succeeded. The export, one-to-one
                            // and dirty-status results are not inspected.
                            this.propertyBox.ImportPointTableCommandCompleted(result.ExecutionState == CommandExecutedState.Success);
                            break;
                        }                        

                    case "Export":
                        {
                            parameters.Add(ParameterName.FilePath, eventargs.Value);
                            this.presenter.ExecuteIndirectCommand(this.exportPointTableCommand, parameters, false);
                            break;
                        }                          

                    case "OneToOne":
                        {
                            parameters.Add(ParameterName.IsOneToOne, eventargs.Value);
                            this.presenter.ExecuteIndirectCommand(this.setOneToOneStatusCommand, parameters, true);
                            // After the one-to-one command, the box's one-to-one status is set
                            // from whether the adapter's ResizeMode is now Relative.
                            var pointsAdapter = this.discreteObjectAdapter as IPointTableAdapter;
                            if (pointsAdapter != null)
                            {
                                bool isResizable = pointsAdapter.ResizeMode == PResizeMode.Relative;
                                this.propertyBox.SetOneToOneStatus(isResizable);
                            }                            
                            break;
                        }

                    case "PointTableDirtyStatus":
                        {
                            parameters.Add(ParameterName.PointTableDirtyStatus, eventargs.Value);
                            this.presenter.ExecuteIndirectCommand(this.setPointTableDirtyStatusCommand, parameters, true);
                            break;                    
                        }                            
                }
            }
        }
                       
        /// <summary>
        /// Sets a margin condition typed in the property box on the selected component: the
        /// SetCondition command with the condition's rule, in the order the table view passes them
        /// (V0, A0, J0, V1, A1, J1).
        /// </summary>
        private void OnMarginPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            var marginSettings = sender as IPropertyControl;
            var eventargs = e.EventArgs as MarginPropertyEventArgs;
            // A null component, event args of another type, a sender that is not an
            // IPropertyControl, or text that fails to parse stops the handler here without a
            // command.
            if (this.discreteObjectAdapter == null || eventargs == null || marginSettings == null || !this.ValidateTextInput(eventargs.Value, marginSettings))
            {
                return;
            }

            ConditionValueRange rule;
            // Each margin field maps to one rule key, and the default covers JerkEnd and any other
            // parameter. A VelocityEnd edit of "3" sends {ToMax: 3}.
            switch (eventargs.Parameter)
            {
                case MarginProperty.VelocityStart: rule = ConditionValueRange.FromMin; break;
                case MarginProperty.AccelerationStart: rule = ConditionValueRange.BetweenFromMinAndValue; break;
                case MarginProperty.JerkStart: rule = ConditionValueRange.BetweenValueAndToMax; break;
                case MarginProperty.VelocityEnd: rule = ConditionValueRange.ToMax; break;
                case MarginProperty.AccelerationEnd: rule = ConditionValueRange.GreaterThanToMax; break;
                default: rule = ConditionValueRange.GreaterThanZeroAndLessThanToMax; break;
            }

            var rules = new Dictionary<ConditionValueRange, INumber> { { rule, this.numberFactory.CreateNumber(eventargs.Value, CultureInfo.CurrentCulture) } };
            // The component id is sent under SourceId, not ComponentId, together with the
            // one-entry rule map.
            var parameters = new Dictionary<ParameterName, object> { { ParameterName.SourceId, this.discreteObjectAdapter.ComponentId }, { ParameterName.Rules, rules } };
            var result = this.presenter.ExecuteIndirectCommand(this.setConditionCommand, parameters, true);
            if (result != null && result.ExecutionState != CommandExecutedState.Success)
            {
                marginSettings.HasError = true;
                marginSettings.ErrorMessage = "Invalid value";
            }
        }

        /// <summary>
        /// Fires whenever a property is changed in Vertical scaling expander.
        /// </summary>
        /// <param name="sender">Event sender param.</param>
        /// <param name="e">Contains object of CustomPropertyChangedEventArgs.</param>
        public void OnVerticalScalingPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {            
            var setting = sender as VerticalScaling;
            var eventargs = e.EventArgs as VerticalScalingEventArgs;
            if (setting != null && eventargs != null && this.discreteObjectAdapter != null)
            {
                if (!this.ValidateTextInput(eventargs.Value, setting))
                {
                    return;
                }

                var parameters = new Dictionary<ParameterName, object>();
                parameters.Add(ParameterName.ComponentId, this.discreteObjectAdapter.ComponentId);
                // Only the edited bound is added, as the raw text from the box. A parameter that
                // is neither UpperValue nor LowerValue sends just the component id.
                if (eventargs.Parameter == VerticalScalingParameter.UpperValue)
                {
                    parameters.Add(ParameterName.UpperBound, eventargs.Value);
                }
                else if (eventargs.Parameter == VerticalScalingParameter.LowerValue)
                {
                    parameters.Add(ParameterName.LowerBound, eventargs.Value);
                }

                var Psession = this.presenter.ExecuteIndirectCommand(this.setUpperLowerBoundCommand, parameters, true);
                if (Psession != null && Psession.ExecutionState != CommandExecutedState.Success)
                {
                    setting.HasError = true;
                    setting.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                }
            }
        }

        /// <summary>
        /// Fires whenever a property is changed in Parameters expander.
        /// </summary>
        /// <param name="sender">Event sender param.</param>
        /// <param name="e">Contains object of CustomPropertyChangedEventArgs.</param>
        public void OnParametersPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            var setting = sender as ParametersProperty;
            var eventargs = e.EventArgs as ParametersPropertyEventArgs;
            if (setting != null && eventargs != null && this.discreteObjectAdapter != null)
            {
                if (!this.ValidateTextInput(eventargs.Value, setting))
                {
                    return;
                }

                PresenterSessionArgs result = null;
                var parameters = new Dictionary<ParameterName, object> { { ParameterName.ComponentId, this.discreteObjectAdapter.ComponentId } };
                // Both parameter kinds pass the value as raw text. Lambda reuses the command used
                // by OnLambdaPropertyChanged, here with true as the third argument.
                switch (eventargs.Parameter)
                {
                    case ParametersField.Lambda:
                        parameters.Add(ParameterName.Lambda, eventargs.Value);
                        result = this.presenter.ExecuteIndirectCommand(this.lambdaPropertiesCommand, parameters, true);
                        break;

                    case ParametersField.Section:
                        parameters.Add(ParameterName.Section, eventargs.Value);
                        result = this.presenter.ExecuteIndirectCommand(this.setSectionCommand, parameters, true);
                        break;
                }

                if (result != null && result.ExecutionState != CommandExecutedState.Success)
                {
                    setting.HasError = true;
                    setting.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid value");
                }
            }
        }        

        /// <summary>
        /// Event handler which implements the OnPropertyChanged of the Measure system adapter
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        public void OnMeasureSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // TraverseType matters because ResetMargins builds read-only and add-button flags
            // differently for Bounceless. A Range change rebuilds the box with layout 0.
            switch (e.PropertyName)
            {
                case "TraverseType":
                    this.ResetMargins();
                    break;

                case "Range":
                    this.propertyBox.PopulatePropertyBox(0);
                    break;
            }
        }
        /// <summary>
        /// Register IPropertyViewPresenter Commands.
        /// </summary>
        private void RegisterCommand()
        {
            // InitializeCommands runs before CommandAdded is subscribed. The command fields are
            // filled only by OnCommandAdded, so each stays null until the presenter raises that
            // event for it after this line.
            this.presenter.InitializeCommands(this);
            this.presenter.CommandAdded += this.OnCommandAdded;
        }

        /// <summary>
        /// Registers the property box events.
        /// </summary>
        private void RegisterPropertyEvents()
        {
            // The box receives ViewBase's number and text alignment before any of the handlers
            // below can fire.
            this.propertyBox.Initialize(ViewBase.NumberAlignment, ViewBase.TextAlignment);
            // These subscriptions are made only from Initialize, and HideView leaves them
            // attached.
            this.propertyBox.PositionPropertyChanged += this.OnCoordinatesPropertyChanged;
            this.propertyBox.CoeffPolynominalPropertyChanged += this.OnCoefficientPropertyChanged;
            this.propertyBox.MarginPropertyChanged += this.OnMarginPropertyChanged;
            this.propertyBox.TappetPropertyChanged += this.OnContactorPropertyChanged;
            this.propertyBox.TrackPropertyChanged += this.OnTrackPopertyChanged;
            this.propertyBox.LambdaPropertyChanged += this.OnLambdaPropertyChanged;
            this.propertyBox.CharacteristicsPropertyChanged += this.OnCharacteristicsPropertyChanged;
            this.propertyBox.CharacteristicsPropertyCommentChanged += this.OnCharacteristicsPropertyCommentChanged;
            this.propertyBox.SegmentPropertyChanged += this.OnSegmentPropertyChanged;
            this.propertyBox.PropertyStateChanged += this.OnExpanderStateChanged;
            this.propertyBox.PointTablePropertyChanged += this.OnPointTablePropertyChanged;
            this.propertyBox.VerticalScalingChanged += this.OnVerticalScalingPropertyChanged;
            this.propertyBox.ParametersChanged += this.OnParametersPropertyChanged;
            // Only the Position measure system is watched; its TraverseType and Range changes
            // drive OnMeasureSystemPropertyChanged.
            this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(DisplayType.Position).PropertyChanged += this.OnMeasureSystemPropertyChanged;
        }
        #region Adapter and Command

        /// <summary>
        /// Add Property event on an IGraphAdapter Instance.
        /// </summary>
        private void RegisterAdapter()
        {
            // With graphAdapter still null, for example when ShowView runs before Initialize,
            // nothing is attached.
            if (this.graphAdapter != null)
            {
                this.graphAdapter.PropertyChanged += this.OnGraphAdapterPropertyChanged;
                this.graphAdapter.GraphicalAdapterCollectionChanged += this.OnGraphAdapterGraphicalAdapterCollectionChanged;
                this.graphAdapter.TrackAdapterCollectionChanged += this.OnTrackAdapterCollectionChanged;
                // Tracks present now get their handler here; tracks added later get it from
                // OnTrackAdapterCollectionChanged.
                this.RegisterTrackAdapter();
            }
        }
        
        /// <summary>
        /// Removes the property event raised by the IGraphAdapter Instance. 
        /// </summary>
        private void UnregisterAdapter()
        {
            if (this.graphAdapter != null)
            {
                this.graphAdapter.PropertyChanged -= this.OnGraphAdapterPropertyChanged;
                this.graphAdapter.GraphicalAdapterCollectionChanged -= this.OnGraphAdapterGraphicalAdapterCollectionChanged;
                this.graphAdapter.TrackAdapterCollectionChanged -= this.OnTrackAdapterCollectionChanged;
                // Every track currently listed in AllTrackAdapters loses its handler, including
                // tracks that got it through the collection-changed event.
                this.UnregisterTrackAdapter();
            }
        }
        
        /// <summary>
        /// Adds the property event for track adapter.
        /// </summary>
        private void RegisterTrackAdapter()
        {
            foreach (var track in this.graphAdapter.AllTrackAdapters)
            {
                // Null entries in the track list are skipped.
                if (track != null)
                {
                    track.PropertyChanged += this.OnTrackAdapterPropertyChanged;
                }
            }
        }
        
        /// <summary>
        /// Removes the track adapter property.
        /// </summary>
        private void UnregisterTrackAdapter()
        {
            foreach (var track in this.graphAdapter.AllTrackAdapters)
            {
                if (track != null)
                {
                    track.PropertyChanged -= this.OnTrackAdapterPropertyChanged;
                }
            }
        }
        
        /// <summary>
        /// Registers the tappet adapter.
        /// </summary>
        private void RegisterTappetAdapter()
        {
            // The selection handler detaches the previous tappet before it replaces the field and
            // calls this method.
            if (this.tappetObjectAdapter != null)
            {
                this.tappetObjectAdapter.PropertyChanged += this.OnTappetObjectAdapterPropertyChanged;
            }
        }
        
        /// <summary>
        /// Removes the tappet adapter.
        /// </summary>
        private void UnregisterTappetAdapter()
        {
            // The handler is removed from the tappet still stored in the field; callers overwrite
            // the field only afterwards.
            if (this.tappetObjectAdapter != null)
            {
                this.tappetObjectAdapter.PropertyChanged -= this.OnTappetObjectAdapterPropertyChanged;
            }
        }
        
        /// <summary>
        /// Add Property event on an IGraphicalObjectAdapter.
        /// </summary>
        private void RegisterComponentAdapter()
        {
            // This handler re-runs the matching Reset methods whenever the shown component reports
            // a property change.
            if (this.discreteObjectAdapter != null)
            {
                this.discreteObjectAdapter.PropertyChanged += this.OnDiscreteObjectAdapterPropertyChanged;
            }
        }

        /// <summary>
        /// Removes the property event raised by the IGraphicalObjectAdapter Instance.
        /// </summary>
        private void UnregisterComponentAdapter()
        {
            if (this.discreteObjectAdapter != null)
            {
                this.discreteObjectAdapter.PropertyChanged -= this.OnDiscreteObjectAdapterPropertyChanged;
            }
        }
                
        /// <summary>
        /// Registers the segment adapter.
        /// </summary>
        private void RegisterSegmentAdapter()
        {
            // The segment of the shown component is watched for changes to margin synchronization,
            // which change the margin flags.
            if (this.segmentAdapter != null)
            {
                this.segmentAdapter.PropertyChanged += this.OnSegmentAdapterPropertyChanged;
            }
        }

        /// <summary>
        /// Removes the segment adapter.
        /// </summary>
        private void UnregisterSegmentAdapter()
        {
            if (this.segmentAdapter != null)
            {
                this.segmentAdapter.PropertyChanged -= this.OnSegmentAdapterPropertyChanged;
            }
        }
        
        /// <summary>
        /// Registers the group adaptr events.
        /// </summary>
        private void RegisterGroupAdapter()
        {
            // Both ends of a group share OnGroupAdapterPropertyChanged, which reacts only to
            // ControlPoints.
            if (this.leftGroupAdapter != null)
            {
                this.leftGroupAdapter.PropertyChanged += this.OnGroupAdapterPropertyChanged;
            }

            if (this.rightGroupAdapter != null)
            {
                this.rightGroupAdapter.PropertyChanged += this.OnGroupAdapterPropertyChanged;
            }
        }

        /// <summary>
        /// Unregisters the group adapter events.
        /// </summary>
        private void UnregisterGroupAdapter()
        {
            if (this.leftGroupAdapter != null)
            {
                this.leftGroupAdapter.PropertyChanged -= this.OnGroupAdapterPropertyChanged;
            }

            if (this.rightGroupAdapter != null)
            {
                this.rightGroupAdapter.PropertyChanged -= this.OnGroupAdapterPropertyChanged;
            }
        }
               
        /// <summary>
        /// On Command Added found command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">Instance of CommandCollectionChangedEventArgs.</param>
        private void OnCommandAdded(object sender, CommandCollectionChangedEventArgs eventArgs)
        {
            // Commands are routed by the view the presenter says they belong to, and then by name.
            // Commands of other views, or with names not listed, are ignored.
            IPresenterCommand presenterValue = eventArgs.Command;
            var view = this.presenter.GetRelatedView(presenterValue);
            // ParentGraphView commands drive segment, component and point-table edits. Most also
            // get a CanExecuteChanged handler that sets the read-only state of their fields.
            if (view is ParentGraphView)
            {
                var name = presenterValue.Name;
                switch (name)
                {
                    case "MoveControlPoint":
                        this.moveControlPointCommand = presenterValue;
                        this.moveControlPointCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                    case "SetCondition":
                        this.setConditionCommand = presenterValue;
                        this.setConditionCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                    case "SetComponentParameter":
                        this.setCoefficientCommand = presenterValue;
                        this.setCoefficientCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                    case "SetLambdaParameter":
                        this.lambdaPropertiesCommand = presenterValue;
                        this.lambdaPropertiesCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                    case "MoveSegmentBoundary":
                        this.moveSegmentBoundaryCommand = presenterValue;
                        this.moveSegmentBoundaryCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                    // SetSegmentMarginLock and LockSegment are stored without a CanExecuteChanged
                    // handler, so no read-only state in this class follows their availability.
                    case "SetSegmentMarginLock":
                        this.setSegmentMarginLock = presenterValue;
                        break;
                    case "ChangeCurveType":
                        this.changeCurveTypeCommand = presenterValue;
                        this.changeCurveTypeCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                    case "UpdateComment":
                        this.UpdateComment = presenterValue;
                        this.UpdateComment.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                    case "LockSegment":
                        this.lockSegmentCommand = presenterValue;
                        break;
                    case "ImportPointTable":
                        this.importPointTableCommand = presenterValue;
                        this.importPointTableCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                    case "ExportPointTable":
                        this.exportPointTableCommand = presenterValue;
                        this.exportPointTableCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;

                    case "SetUpperLowerBound":
                        this.setUpperLowerBoundCommand = presenterValue;
                        this.setUpperLowerBoundCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;

                    case "SetSection":
                        this.setSectionCommand = presenterValue;
                        this.setSectionCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;

                    case "SetOneToOneStatus":
                        this.setOneToOneStatusCommand = presenterValue;
                        this.setOneToOneStatusCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;

                    case "SetPointTableDirtyStatus":
                        this.setPointTableDirtyStatusCommand = presenterValue;
                        this.setPointTableDirtyStatusCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;                    
                }
            }

            // Names are matched as exact strings, so "MoveTappetControlpoint" here and in
            // OnCommandCanExecuteChanged must keep the same spelling.
            if (view is TappetView)
            {
                var name = presenterValue.Name;
                switch (name)
                {
                    case "MoveTappetControlpoint":
                        this.moveTappetControlPoint = presenterValue;
                        this.moveTappetControlPoint.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;

                    case "ChangeTrackWorkingDirection":
                        this.changeTrackWorkingDirection = presenterValue;
                        this.changeTrackWorkingDirection.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;

                    case "ChangeTrackMode":
                        this.changeTrackModeCommand = presenterValue;
                        this.changeTrackModeCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
                        break;
                }
            }
        }
                          
        /// <summary>
        /// Handles the TrackAdapterCollectionChanged event of the GraphAdapter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CollectionChangeEventArgs"/> instance containing the event data.</param>
        private void OnTrackAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Tracks added after RegisterTrackAdapter get the handler here, and removed tracks
            // lose it. Elements that are not ITrackAdapter are ignored.
            ITrackAdapter iTrackAdapter = e.Element as ITrackAdapter;
            if (iTrackAdapter != null)
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        iTrackAdapter.PropertyChanged += this.OnTrackAdapterPropertyChanged;
                        break;
                    case CollectionChangeAction.Remove:
                        iTrackAdapter.PropertyChanged -= this.OnTrackAdapterPropertyChanged;
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the TrackAdapter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnTrackAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var trackPropertyArgs = e as AdapterPropertyChangedEventArgs;
            // Only events whose args are AdapterPropertyChangedEventArgs with an ITrackAdapter
            // source are handled; a plain PropertyChangedEventArgs is ignored.
            if (trackPropertyArgs != null && trackPropertyArgs.Source is ITrackAdapter)
            {
                switch (e.PropertyName)
                {
                    case "WorkingDirection":
                        // Direction and mode both change which tappet fields are read-only, so the
                        // tappet section refreshes along with the track. A name change only
                        // touches the track view.
                        this.ResetTrackView();
                        this.ResetTappetView();
                        break;

                    case "TrackMode":
                        this.ResetTrackView();
                        this.ResetTappetView();
                        break;

                    case "TappetTrackName":
                        this.ResetTrackView();
                        break;
                }                
            }
        }
                
        /// <summary>
        /// On Graph AdapterTrackAdapterChanged found corresponding event.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e contains instance CollectionChangeEventArgs</param>
        private void OnGraphAdapterGraphicalAdapterCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // A removed component clears discreteObjectAdapter only when it is the one shown,
            // matched by ComponentId. The Reset methods then do nothing until a new selection
            // arrives.
            if (e.Action == CollectionChangeAction.Remove)
            {
                var removedObjAdapter = e.Element as IGraphicalObjectAdapter;
                if (removedObjAdapter != null && this.discreteObjectAdapter != null)
                {
                    if (removedObjAdapter.ComponentId == this.discreteObjectAdapter.ComponentId)
                    {
                        this.discreteObjectAdapter = null;
                    }
                }
            }
            else if (e.Action == CollectionChangeAction.Add)
            {
                // Any added element replaces discreteObjectAdapter. An element that is not an
                // IScalableCurveAdapter sets the field to null.
                this.discreteObjectAdapter = e.Element as IDiscreteObjectAdapter;
            }
        }

        /// <summary>
        /// On Graph AdapterProperty Changed found corresponding Event.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e contains instance PropertyChangedEventArgs</param>
        private void OnGraphAdapterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var graphAdapterPropertyChangedArgs = e as AdapterPropertyChangedEventArgs;
            if (graphAdapterPropertyChangedArgs != null)
            {
                switch (graphAdapterPropertyChangedArgs.PropertyName)
                {
                    // The curve list is rebuilt before the characteristics section reads it.
                    case "SupportedCurves":
                        this.LoadValidCurves();
                        this.ResetCharacteristicsView();
                        break;

                    // Selection is resolved in this order: a segment picked while no graphical
                    // objects are selected, then a track, then a multi-selection group, and
                    // finally a single component or tappet, or an empty box.
                    case "Selection":
                        // The segment branch applies only when no graphical objects are selected.
                        if (this.graphAdapter.GetSelectedGraphicalObjectAdapterCount<IGraphicalObjectAdapter>() == 0)
                        {
                            var selSegmentAdapter = graphAdapterPropertyChangedArgs.Source as ISegmentAdapter;
                            if (selSegmentAdapter != null)
                            {
                                // A newly selected segment takes over the boundary subscription
                                // from the previously stored segment, shows layout 99 and returns.
                                // The resume flag then makes the next segment-free event return
                                // early, so the segment view is not replaced at once.
                                if (selSegmentAdapter.IsSelected)
                                {
                                    if (this.selectedAdapter != null)
                                    {
                                        this.selectedAdapter.PropertyChanged -= this.OnSelectedSegmentPropertyChanged;
                                    }                                    
                                    this.selectedAdapter = selSegmentAdapter;                                    
                                    this.selectedAdapter.PropertyChanged += this.OnSelectedSegmentPropertyChanged;
                                    this.propertyBox.PopulatePropertyBox(99);
                                    this.ResetSegment();
                                    bPropertyActive = true;
                                    this.resumeSegmentSelection = true;
                                    return;
                                }
                                else
                                {
                                    // A deselected segment clears the resume flag, so the rest of
                                    // the handler rebuilds the box.
                                    this.resumeSegmentSelection = false;
                                }
                            }
                            // A set flag is consumed by exactly one event: the flag is cleared and
                            // the handler returns.
                            if (this.resumeSegmentSelection)
                            {
                                resumeSegmentSelection = false;
                                return;
                            }
                        }

                        var trackAdapter = graphAdapterPropertyChangedArgs.Source as ITrackAdapter;
                        if (trackAdapter != null)
                        {
                            // A selected track drops the tappet, shows layout 97 and returns. The
                            // track resume flag then absorbs the next event that has no selected
                            // track as its source.
                            if (trackAdapter.IsSelected)
                            {
                                this.tappetObjectAdapter = null;
                                this.trackObjectAdapter = trackAdapter;
                                this.propertyBox.PopulatePropertyBox(97);
                                this.ResetTrackView();
                                bPropertyActive = true;
                                this.resumeTrackSelection = true;
                                return;
                            }
                            else
                            {
                                this.resumeTrackSelection = false;
                            }
                        }

                        // As with segments, one event is absorbed after a track selection and the
                        // flag is reset.
                        if (this.resumeTrackSelection)
                        {
                            this.resumeTrackSelection = false;
                            return;
                        }

                        // The count is read again here because the segment branch above only ran
                        // when it was zero.
                        int count = graphAdapter.GetSelectedGraphicalObjectAdapterCount<IGraphicalObjectAdapter>();

                        if (count > 1)
                        {
                            // With two or more selections, each selected component's segment is
                            // looked up and the segments are sorted by Index. For segments at
                            // indices 4, 2 and 7, the left end is index 2 and the right end index
                            // 7.
                            int[] graphicalList = this.graphAdapter.GetSelectedGraphicalObjectAdapterIds<IDiscreteObjectAdapter>();
                            if (graphicalList.Count() > 0)
                            {
                                List<ISegmentAdapter> segmentAdapters = new List<ISegmentAdapter>();
                                foreach (var segmentId in graphicalList)
                                {
                                    int id = this.graphAdapter.GetSegmentIdByComponentId(segmentId);
                                    segmentAdapters.Add(this.graphAdapter.GetSegmentAdapter(id));
                                }

                                var orderedAdapters = segmentAdapters.OrderBy(s => s.Index);
                                // GetComponentAdapterBySegmentId maps the outer segments back to
                                // their components, which become the group ends watched by
                                // OnGroupAdapterPropertyChanged.
                                this.leftGroupAdapter = this.graphAdapter.GetComponentAdapterBySegmentId(orderedAdapters.First().SegmentId);
                                this.rightGroupAdapter = this.graphAdapter.GetComponentAdapterBySegmentId(orderedAdapters.Last().SegmentId);
                                this.RegisterGroupAdapter();
                                this.propertyBox.PopulatePropertyBox(98);
                                this.ResetGroupPositionView();
                                bPropertyActive = true;

                                return;
                            }
                            else
                            {
                                // If a multi-selection yields no ids, the group subscriptions are
                                // dropped and the handler falls through to the single-object path,
                                // which shows layout 0 because the count is not 1.
                                this.UnregisterGroupAdapter();
                            }
                        }                        
                        else
                        {
                            this.UnregisterGroupAdapter();
                        }
                        // bPropertyActive follows isSingleObject just below.
                        this.isSingleObject = count == 1;

                        // Layout is suspended while the box is repopulated and resumed, with a
                        // layout pass, at the end of this branch.
                        this.propertyBox.SuspendLayout();
                        bPropertyActive = isSingleObject;
                        if (isSingleObject)
                        {                            
                            int[] selObjAdapterList = this.graphAdapter.GetSelectedGraphicalObjectAdapterIds<IGraphicalObjectAdapter>();
                            var adapter = this.graphAdapter.GetGraphicalObjectAdapter<IGraphicalObjectAdapter>(selObjAdapterList[0]);
                            if (adapter != null)
                            {
                                var discreteAdapter = adapter as IDiscreteObjectAdapter;
                                if (discreteAdapter != null)
                                {
                                    // The old component and segment handlers are removed while the
                                    // fields still point to the old adapters, before the fields
                                    // are overwritten.
                                    if (this.discreteObjectAdapter != null)
                                    {
                                        this.UnregisterComponentAdapter();
                                    }

                                    if (this.segmentAdapter != null)
                                    {
                                        this.UnregisterSegmentAdapter();
                                    }

                                    this.discreteObjectAdapter = discreteAdapter;
                                    var segmentAdapterId = this.graphAdapter.GetSegmentIdByComponentId(this.discreteObjectAdapter.ComponentId);
                                    this.segmentAdapter = this.graphAdapter.GetSegmentAdapter(segmentAdapterId);
                                    this.RegisterComponentAdapter();
                                    this.RegisterSegmentAdapter();
                                    // The component's ModelTypeKey chooses the layout; each
                                    // section then refreshes itself only if it is expanded.
                                    this.propertyBox.PopulatePropertyBox(this.discreteObjectAdapter.ModelTypeKey);
                                    this.ResetCoefficientView();
                                    this.ResetMargins();
                                    this.ResetCharacteristicsView();
                                    this.ResetParameters();
                                    this.ResetPointTable();
                                    this.ResetVerticalScaling();

                                    bool isDirty = false;
                                    var pointsAdapter = this.discreteObjectAdapter as IPointTableAdapter;
                                    // The point table counts as changed on disk when the file's
                                    // write time, cut to whole seconds, is more than one second
                                    // later than the adapter's stored time. File.Exists returns
                                    // false for a null or absent path, so without a file the flag
                                    // stays false.
                                    if (pointsAdapter != null && File.Exists(pointsAdapter.PointTableFilePath))
                                    {
                                        DateTime lastModified = File.GetLastWriteTime(pointsAdapter.PointTableFilePath);
                                        // Subtracting the millisecond part truncates the time. A
                                        // write at 12.750 s becomes 12.000 s: against a stored
                                        // 10.000 s the delta is 2 s, which counts as dirty, while
                                        // a stored 11.200 s gives 0.8 s, which does not.
                                        lastModified = lastModified.Subtract(new TimeSpan(0, 0, 0, 0, lastModified.Millisecond));

                                        var lastDelta = (lastModified - pointsAdapter.LastModifiedPointTableTime).TotalSeconds;
                                        if (lastDelta > 1)
                                        {
                                            isDirty = true;
                                        }
                                    }

                                    // The computed flag is passed as the raiseEvent argument; the
                                    // button's dirty state itself comes from the adapter's
                                    // PointTableDirtyStatus.
                                    this.UpdateImportPointTableStatus(isDirty);

                                    // The lambda section refreshes only for adapters that
                                    // implement ILambdaAdapter.
                                    if (adapter is ILambdaAdapter)
                                    {
                                        this.ResetLambdaView();
                                    }                                    
                                }

                                // The tappet check runs even after the component branch. An
                                // adapter that is both gets both sets of handlers, and the tappet
                                // layout is populated last.
                                var tappetAdapter = adapter as ITappetAdapter;
                                if (tappetAdapter != null)
                                {
                                    if (this.tappetObjectAdapter != null)
                                    {
                                        this.UnregisterTappetAdapter();
                                    }

                                    this.tappetObjectAdapter = tappetAdapter;
                                    this.RegisterTappetAdapter();
                                    this.propertyBox.PopulatePropertyBox(this.tappetObjectAdapter.ModelTypeKey);
                                    this.ResetTappetView();
                                }
                            }
                        }
                        else
                        {                            
                            // Zero selected objects, or several without a usable group, give the
                            // empty layout 0.
                            this.propertyBox.PopulatePropertyBox(0);
                        }

                        this.propertyBox.ResumeLayout(true);
                        break;

                    case "LogicalSegmentLineCount":
                        this.ResetMargins();
                        break;

                    // A lock change affects read-only state in the margin, segment and group
                    // sections, so all three refresh.
                    case "IsSegmentLocked":
                        this.ResetMargins();
                        this.ResetSegment();
                        this.ResetGroupPositionView();
                        break;
                    case "CamTrackName":
                        {
                            // The name is copied only when the source is a graph adapter, but the
                            // characteristics section refreshes either way, since it shows
                            // TrackName.
                            var sourceGraphAdapter = graphAdapterPropertyChangedArgs.Source as IGraphAdapter;
                            if (sourceGraphAdapter != null)
                            {
                                this.TrackName = sourceGraphAdapter.CamTrackName;
                            }                                
                        }
                        this.ResetCharacteristicsView();
                        break;                    
                }
            }
        }
                        
        /// <summary>
        /// Adapter segment boundary property Changed Event.
        /// </summary>
        /// <param name="sender">The sender which raise PropertyChanged event.</param>
        /// <param name="e">Instance of PropertyChangedEventArgs.</param>
        private void OnSelectedSegmentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Boundary changes matter for the selected segment's section.
            if (e != null && e.PropertyName == "Boundary")
            {
                this.ResetSegment();
            }
        }

        /// <summary>
        /// Tappet object adapter property Changed Event.
        /// </summary>
        /// <param name="sender">The sender which raise TappetObjectAdapterPropertyChanged event.</param>
        /// <param name="e">Instance of PropertyChangedEventArgs</param>
        private void OnTappetObjectAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var Currentadapter = e as AdapterPropertyChangedEventArgs;
            // Only ControlPoints changes refresh the tappet section.
            if (Currentadapter != null && Currentadapter.PropertyName == "ControlPoints")
            {
                this.ResetTappetView();
            }
        }

        /// <summary>
        /// Discrete object adapter property Changed Event.
        /// </summary>
        /// <param name="sender">The sender which raise DiscreteObjectAdapterPropertyChanged event.</param>
        /// <param name="e">Instance of PropertyChangedEventArgs</param>
        private void OnDiscreteObjectAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var Currentadapter = e as AdapterPropertyChangedEventArgs;
            if (Currentadapter != null)
            {
                switch (Currentadapter.PropertyName)
                {
                    // Control points and every start or end condition affect the coefficients, the
                    // margins and the maxima shown under Characteristics, so all three refresh.
                    case "ControlPoints":
                        this.ResetCoefficientView();
                        this.ResetMargins();
                        this.ResetCharacteristicsView();
                        break;

                    case "VelocityStartCondition":
                    case "VelocityEndCondition":
                        this.ResetCoefficientView();
                        this.ResetMargins();
                        this.ResetCharacteristicsView();
                        break;

                    case "AccelerationStartCondition":
                    case "AccelerationEndCondition":
                        this.ResetCoefficientView();
                        this.ResetMargins();
                        this.ResetCharacteristicsView();
                        break;

                    case "JerkStartCondition":
                    case "JerkEndCondition":
                        this.ResetCoefficientView();
                        this.ResetMargins();
                        this.ResetCharacteristicsView();
                        break;

                    // Changes to the points or to the table's file path only redraw the point
                    // table.
                    case "Points":
                        this.ResetPointTable();
                        break;

                    case "FilePathChange":
                        this.ResetPointTable();
                        break;

                    case "IsCropActivated":
                        this.ResetMargins();
                        break;

                    case "Lambda":
                        this.ResetLambdaView();
                        this.ResetCharacteristicsView();
                        this.ResetParameters();
                        break;

                    case "UpperBound":
                    case "LowerBound":
                        this.ResetVerticalScaling();
                        break;

                    case "Section":
                        this.ResetParameters();
                        break;

                    case "Comment":
                        this.ResetCharacteristicsView();
                        break;
                                            
                    // A dirty-status change refreshes the import button with false as the
                    // raiseEvent argument.
                    case "PointTableDirtyStatusChange":
                        this.UpdateImportPointTableStatus(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Adapter segment margin value Property Changed Event.
        /// </summary>
        /// <param name="sender">The sender which raise SegmentAdapterPropertyChanged event.</param>
        /// <param name="e">Instance of PropertyChangedEventArgs.</param>
        private void OnSegmentAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Synchronization changes alter the read-only and add-button flags computed in
                // ResetMargins.
                case "MarginValueSettingSynchronized":
                case "MarginValueSynchronizedSettingEnable":
                    this.ResetMargins();
                    break;
            }
        }

        /// <summary>
        /// Adapter Group Segment Control point Property Changed Event.
        /// </summary>
        /// <param name="sender">The sender which raise GroupAdapterPropertyChanged event.</param>
        /// <param name="e">Instance of PropertyChangedEventArgs.</param>
        private void OnGroupAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The group position shows the outer control points, so only ControlPoints changes
            // matter.
            if (e.PropertyName == "ControlPoints")
            {
                this.ResetGroupPositionView();
            }
        }
        
        /// <summary>
        /// IPropertyView presenter Command Property Changed Event.
        /// </summary>
        /// <param name="sender">The sender which raise CommandCanExecuteChanged event.</param>
        /// <param name="e">Instance of EventArgs.</param>
        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // The local named presenter is the command that raised the event; this.presenter is
            // still the view's presenter, used to find the command's view.
            IPresenterCommand presenter = (IPresenterCommand)sender;
            var view = this.presenter.GetRelatedView(presenter);
            if (view is ParentGraphView)
            {
                // The segment is looked up from the shown component. Without one, segId stays 0
                // and segmentAdapter stays null.
                ISegmentAdapter segmentAdapter = null;
                int segId = 0;

                if (this.discreteObjectAdapter != null)
                {
                    segId = this.graphAdapter.GetSegmentIdByComponentId(this.discreteObjectAdapter.ComponentId);
                    segmentAdapter = this.graphAdapter.GetSegmentAdapter(segId);
                }

                // Fields are read-only when the command cannot execute, except in an Administrator
                // session, where this flag is always false. The per-field rules below can still
                // make a field read-only.
                bool isReadOnly = !presenter.CanExecute;

                var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                if (pSession != null && pSession.UserPermission == Permission.Administrator)
                {
                    isReadOnly = false;
                }

                switch (presenter.Name)
                {
                    case "MoveControlPoint":
                        this.propertyBox.ReadOnlyPosition(PositionParameter.StartY, isReadOnly);
                        this.propertyBox.ReadOnlyPosition(PositionParameter.EndY, isReadOnly);
                        break;

                    case "MoveSegmentBoundary":
                        // StartX is read-only for the first segment (index 0), when segments are
                        // locked, or when isReadOnly is set; EndX likewise for the last segment.
                        // Without a shown component, segmentAdapter is null and only isReadOnly
                        // decides StartX.
                        bool readOnlyBoundryStart = isReadOnly || (segmentAdapter != null && (segmentAdapter.Index == 0 || this.graphAdapter.IsSegmentLocked));
                        this.propertyBox.ReadOnlyPosition(PositionParameter.StartX, readOnlyBoundryStart);
                        bool intermediateValue = isReadOnly || (this.graphAdapter != null && (this.graphAdapter.IsLastSegment(segId) || this.graphAdapter.IsSegmentLocked));
                        this.propertyBox.ReadOnlyPosition(PositionParameter.EndX, intermediateValue);

                        // Checking group of segments
                        if (this.leftGroupAdapter != null && this.rightGroupAdapter != null && this.graphAdapter != null)
                        {
                            // Group ends follow the same rules: the left start locks on the first
                            // segment, the right end on the last, and both when segments are
                            // locked.
                            var idLeft = this.graphAdapter.GetSegmentIdByComponentId(this.leftGroupAdapter.ComponentId);
                            var leftSegmentAdapter = this.graphAdapter.GetSegmentAdapter(idLeft);
                            bool startYReadonly = false;
                            if (leftSegmentAdapter != null)
                            {
                                startYReadonly = isReadOnly || (leftSegmentAdapter.Index == 0 || this.graphAdapter.IsSegmentLocked);   
                            }
                            
                            var idRight = this.graphAdapter.GetSegmentIdByComponentId(this.rightGroupAdapter.ComponentId);
                            var endYReadonly = isReadOnly || (this.graphAdapter.IsLastSegment(idRight) || this.graphAdapter.IsSegmentLocked);
                            this.propertyBox.SetGroupPositionReadOnly(isReadOnly, startYReadonly, endYReadonly);
                        }

                        // The segment section is read-only when isReadOnly is set or segments are
                        // locked.
                        var adapterInDictionary = this.graphAdapter != null && (isReadOnly || this.graphAdapter.IsSegmentLocked);
                        this.propertyBox.SetSegmentPropertyReadOnly(adapterInDictionary);
                        break;

                    case "SetCondition":
                        // Each margin flag stays false when the component lacks that condition
                        // interface. Otherwise it is true when isReadOnly is set or the segment
                        // reports that margin read-only. Indices 1, 2 and 3 pair with the
                        // velocity, acceleration and jerk margins on each side.
                        var isVelocityStartEnable = false;
                        if (this.discreteObjectAdapter is IVelocityStartConditionAdapter && segmentAdapter != null)
                        {
                            isVelocityStartEnable = isReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.Start, 1);
                        }

                        var isVelocityEndEnable = false;
                        if (this.discreteObjectAdapter is IVelocityEndConditionAdapter && segmentAdapter != null)
                        {
                            isVelocityEndEnable = isReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.End, 1);
                        }

                        var isAccStartEnable = false;
                        if (this.discreteObjectAdapter is IAccelerationStartConditionAdapter && segmentAdapter != null)
                        {
                            isAccStartEnable = isReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.Start, 2);
                        }

                        var isAccEndEnable = false;
                        if (this.discreteObjectAdapter is IAccelerationEndConditionAdapter && segmentAdapter != null)
                        {
                            isAccEndEnable = isReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.End, 2);
                        }

                        var isJerkStartEnable = false;
                        if (this.discreteObjectAdapter is IJerkStartConditionAdapter && segmentAdapter != null)
                        {
                            isJerkStartEnable = isReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.Start, 3);
                        }

                        var isJerkEndEnable = false;
                        if (this.discreteObjectAdapter is IJerkEndConditionAdapter && segmentAdapter != null)
                        {
                            isJerkEndEnable = isReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.End, 3);
                        }

                        this.propertyBox.ReadOnlyMargin(isVelocityStartEnable, isVelocityEndEnable, isAccStartEnable, isAccEndEnable, isJerkStartEnable, isJerkEndEnable);
                        break;

                    case "SetLambdaParameter":
                        this.propertyBox.SetLambdaParamsReadOnly(isReadOnly);
                        break;

                    case "SetUpperLowerBound":
                        this.propertyBox.SetUpperLowerBoundReadOnly(isReadOnly);
                        break;

                    // SetSection shares the lambda parameters' read-only switch with
                    // SetLambdaParameter.
                    case "SetSection":
                        this.propertyBox.SetLambdaParamsReadOnly(isReadOnly);
                        break;

                    case "UpdateComment":
                        this.propertyBox.SetCommentReadOnly(isReadOnly);
                        break;

                    case "ChangeCurveType":
                        this.propertyBox.SetCurveTypeReadOnly(isReadOnly);
                        break;
                    
                    // The import, export and one-to-one buttons follow CanExecute directly, so the
                    // Administrator override above does not apply to them.
                    case "ImportPointTable":                                          
                        this.propertyBox.EnableDisableImportButton(presenter.CanExecute);
                        break;

                    case "ExportPointTable":
                        this.propertyBox.EnableDisableExportButton(presenter.CanExecute);
                        break;

                    case "SetOneToOneStatus":
                        this.propertyBox.EnableDisableOneToOneButton(presenter.CanExecute);
                        var pointsAdapter = this.discreteObjectAdapter as IPointTableAdapter;
                        if (pointsAdapter != null)
                        {
                            bool isResizable = pointsAdapter.ResizeMode == PResizeMode.Relative;
                            this.propertyBox.SetOneToOneStatus(isResizable);
                        }
                        break;

                    // The import button shows the adapter's dirty status, with false as the second
                    // argument, as in the PointTableDirtyStatusChange handler.
                    case "SetPointTableDirtyStatus":
                        var pointAdapter = this.discreteObjectAdapter as IPointTableAdapter;
                        if (pointAdapter != null)
                        {
                            this.propertyBox.UpdateImportButton(pointAdapter.PointTableDirtyStatus, false);
                        }
                        break;
                }
            }

            if (view is TappetView)
            {
                switch (presenter.Name)
                {
                    case "MoveTappetControlpoint":
                        // An unavailable command locks all three tappet fields; otherwise which
                        // fields lock depends on the tappet's track.
                        if (!presenter.CanExecute)
                        {
                            this.propertyBox.SetTappetValuesReadOnly(true, true, true);
                            break;
                        }

                        if (this.tappetObjectAdapter != null)
                        {
                            var trackId = this.graphAdapter.GetTrackIdOfTappet(this.tappetObjectAdapter.ComponentId);
                            var trackAdapter = this.graphAdapter.GetTrackAdapter(trackId);
                            if (trackAdapter != null)
                            {
                                // In Waypoint mode, the locked end depends on direction: Backward
                                // locks Position and Forward locks the end. Distance is locked
                                // when the track has arrived or is inactive. ResetTappetView
                                // applies the same rules.
                                var positionValue = trackAdapter.WorkingDirection == WorkingDirection.Backward && trackAdapter.TrackMode == TrackMode.Waypoint;
                                var endPosValue = trackAdapter.WorkingDirection == WorkingDirection.Forward && trackAdapter.TrackMode == TrackMode.Waypoint;
                                var distValue = trackAdapter.WorkingDirection == WorkingDirection.Arrived || trackAdapter.TrackMode == TrackMode.Inactive;

                                this.propertyBox.SetTappetValuesReadOnly(positionValue, endPosValue, distValue);
                            }                                                       
                        }

                        break;

                    case "ChangeTrackWorkingDirection":
                        this.propertyBox.SetReadOnlyWorkDirection(!presenter.CanExecute);
                        break;

                    case "ChangeTrackMode":
                        this.propertyBox.SetReadOnlyTrackMode(!presenter.CanExecute);
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// This method will set tappet length.
        /// </summary>
        public void SetTappetLength()
        {
            // This public entry point only refreshes the tappet section, so like ResetTappetView
            // it does nothing unless the Tappet section is expanded.
            this.ResetTappetView();
        }

        /// <summary>
        /// Resets the tappet view.
        /// </summary>
        private void ResetTappetView()
        {
            if (this.tappetObjectAdapter != null)
            {
                // Nothing is written unless a tappet is selected and the Tappet section has been
                // opened at least once and is open now.
                if (this.graphAdapter != null && this.propertyState.ContainsKey("Tappet"))
                {
                    if (this.propertyState["Tappet"])
                    {
                        var trackId = this.graphAdapter.GetTrackIdOfTappet(this.tappetObjectAdapter.ComponentId);
                        var trackAdapter = this.graphAdapter.GetTrackAdapter(trackId);
                        if (trackAdapter != null)
                        {
                            // The X unit switches to the position system's unit, replacing any
                            // horizontal unit set from a component.
                            this.propertyBox.XUnit = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(DisplayType.Position).Unit;
                            var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                            if (pSession != null)
                            {
                                // A FabExpert session gets every tappet field read-only, plus
                                // read-only direction and mode. Other sessions get the
                                // track-dependent flags. The last argument is true only in
                                // Waypoint mode.
                                if (pSession.UserPermission == Permission.FabExpert)
                                {
                                    this.propertyBox.SetContactorValue(this.tappetObjectAdapter.Position.X.ToString("G", CultureInfo.CurrentCulture), this.tappetObjectAdapter.EndPosition.X.ToString("G", CultureInfo.CurrentCulture), this.tappetObjectAdapter.Length.ToString("G", CultureInfo.CurrentCulture), true, true, true, trackAdapter.TrackMode == TrackMode.Waypoint);
                                    this.propertyBox.SetReadOnlyWorkDirection(true);
                                    this.propertyBox.SetReadOnlyTrackMode(true);
                                }
                                else
                                {
                                    this.propertyBox.SetContactorValue(this.tappetObjectAdapter.Position.X.ToString("G", CultureInfo.CurrentCulture), this.tappetObjectAdapter.EndPosition.X.ToString("G", CultureInfo.CurrentCulture), this.tappetObjectAdapter.Length.ToString("G", CultureInfo.CurrentCulture), trackAdapter.WorkingDirection == WorkingDirection.Backward && trackAdapter.TrackMode == TrackMode.Waypoint, trackAdapter.WorkingDirection == WorkingDirection.Forward && trackAdapter.TrackMode == TrackMode.Waypoint, trackAdapter.WorkingDirection == WorkingDirection.Arrived || trackAdapter.TrackMode == TrackMode.Inactive, trackAdapter.TrackMode == TrackMode.Waypoint);
                                }
                            }

                            // Track values are written even without a presenter session, after the
                            // presenter enums are converted to control values and then to text.
                            this.propertyBox.SetTrackValue(trackAdapter.Id, trackAdapter.Name, TrackModeConverter.ToString(trackAdapter.TrackMode.ToControlValue()), WorkingDirectionValueConverter.ToString(trackAdapter.WorkingDirection.ToControlValue()));
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Resets the track view
        /// </summary>
        private void ResetTrackView()
        {
            // Unlike the other Reset methods, this one does not check propertyState, so the track
            // values are written whenever a track is stored.
            if (this.trackObjectAdapter != null)
            {
                this.propertyBox.SetTrackValue(this.trackObjectAdapter.Id, this.trackObjectAdapter.Name, TrackModeConverter.ToString(this.trackObjectAdapter.TrackMode.ToControlValue()), WorkingDirectionValueConverter.ToString(this.trackObjectAdapter.WorkingDirection.ToControlValue()));
                var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                // For FabExpert, direction and mode are locked after the values are written.
                if (pSession != null && pSession.UserPermission == Permission.FabExpert)
                {
                    this.propertyBox.SetReadOnlyWorkDirection(true);
                    this.propertyBox.SetReadOnlyTrackMode(true);
                }
            }
        }
        
        /// <summary>
        /// Resets the segment.
        /// </summary>
        private void ResetSegment()
        {
            // This needs the segment stored by the segment branch of the selection handler and an
            // open Segment section.
            if (this.graphAdapter != null && this.selectedAdapter != null)
            {
                if (this.propertyState.ContainsKey("Segment") && this.propertyState["Segment"])
                {
                    this.propertyBox.XUnit = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(DisplayType.Position).Unit;
                    // The section shows the selected segment's end boundary and the graph's lock
                    // state.
                    this.propertyBox.SetSegmentProperty(this.selectedAdapter.EndPosition.ToString(), this.graphAdapter.IsSegmentLocked);
                    var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                    if (pSession != null)
                    {
                        if (pSession.UserPermission == Permission.FabExpert)
                        {
                            this.propertyBox.SetSegmentPropertyReadOnly(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the margins.
        /// </summary>
        private void ResetMargins()
        {
            if (this.discreteObjectAdapter != null)
            {
                if (this.propertyState.ContainsKey("Margin") && this.propertyState["Margin"])
                {
                    // Margins need the component's segment; if the lookup finds none, the section
                    // is left as it was.
                    var id = this.graphAdapter.GetSegmentIdByComponentId(this.discreteObjectAdapter.ComponentId);
                    var segmentAdapter = this.graphAdapter.GetSegmentAdapter(id);
                    if (segmentAdapter == null)
                    {
                        return;
                    }

                    // The traverse type of the position system decides below whether the
                    // Bounceless rules for read-only and add buttons apply.
                    TraverseType traverseType = this.graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(DisplayType.Position).TraverseType;
                    // Start X is locked on the first segment and end X on the last, and both are
                    // locked when segments are locked.
                    bool startReadOnly = segmentAdapter.Index == 0 || this.graphAdapter.IsSegmentLocked;
                    bool endReadOnly = this.graphAdapter.IsLastSegment(id) || this.graphAdapter.IsSegmentLocked;
                    bool isAddButtonRequired;
                    bool isReadOnly;
                    bool isFirstSegment = segmentAdapter.Index == 0;
                    bool isLastSegment = this.graphAdapter.IsLastSegment(segmentAdapter.SegmentId);
                    string valueFormat = this.numberFactory.NumberDisplayFormatString;

                    // Units come from the first selected graphical object, not from
                    // discreteObjectAdapter.
                    var objAdapterList = this.graphAdapter.GetSelectedGraphicalObjectAdapterIds<IGraphicalObjectAdapter>();
                    if (objAdapterList.Count() > 0)
                    {                        
                        var objAdapter = this.graphAdapter.GetGraphicalObjectAdapter<IGraphicalObjectAdapter>(objAdapterList.First());
                        if (objAdapter != null)
                        {
                            var discreteObjectAdapter = objAdapter as IDiscreteObjectAdapter;
                            if (discreteObjectAdapter != null)
                            {
                                this.propertyBox.XUnit = discreteObjectAdapter.HorizontalScaleUnit;
                                this.propertyBox.YUnit = discreteObjectAdapter.GetVerticalScaleUnit(0);
                                this.propertyBox.VUnit = discreteObjectAdapter.GetVerticalScaleUnit(1);
                                this.propertyBox.AUnit = discreteObjectAdapter.GetVerticalScaleUnit(2);
                                this.propertyBox.JUnit = discreteObjectAdapter.GetVerticalScaleUnit(3);
                            }
                        }
                    }

                    var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                    bool isAdapterInDictionary = false;
                    // A FabExpert session makes every margin field read-only through
                    // isAdapterInDictionary.
                    if (pSession != null && pSession.UserPermission == Permission.FabExpert)
                    {
                        isAdapterInDictionary = true;
                    }
                                        
                    // start and end position for margins
                    this.propertyBox.SetMarginProperty(PositionParameter.StartX, startReadOnly || isAdapterInDictionary, this.discreteObjectAdapter.Position.X.ToString(valueFormat, CultureInfo.CurrentCulture));
                    this.propertyBox.SetMarginProperty(PositionParameter.StartY, isAdapterInDictionary, this.discreteObjectAdapter.Position.Y.ToString(valueFormat, CultureInfo.CurrentCulture));
                    this.propertyBox.SetMarginProperty(PositionParameter.EndX, endReadOnly || isAdapterInDictionary, this.discreteObjectAdapter.EndPosition.X.ToString(valueFormat, CultureInfo.CurrentCulture));
                    this.propertyBox.SetMarginProperty(PositionParameter.EndY, isAdapterInDictionary, this.discreteObjectAdapter.EndPosition.Y.ToString(valueFormat, CultureInfo.CurrentCulture));
                    
                    // Start Values
                    if (this.discreteObjectAdapter is IVelocityStartConditionAdapter)
                    {
                        // Each condition block follows the same pattern. In Bounceless mode,
                        // isReadOnly is true when that margin is synchronized, and the add button
                        // starts true on both branches, because a segment that is not first always
                        // has an Index other than 0. In other traverse modes, isReadOnly and the
                        // add button are both false.
                        var comp = this.discreteObjectAdapter as IVelocityStartConditionAdapter;
                        if (traverseType == TraverseType.Bounceless)
                        {
                            isReadOnly = segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 1);
                            if (!isFirstSegment)
                            {
                                isAddButtonRequired = segmentAdapter.Index != 0;
                            }
                            else
                            {
                                isAddButtonRequired = true;
                            }
                        }
                        else
                        {
                            isReadOnly = false;
                            isAddButtonRequired = false;
                        }

                        // The add button is dropped when velocity, acceleration and jerk are all
                        // synchronized on this side and the logical segment count has reached
                        // MaxAllowedSegments, for example 8 of 8.
                        if (isAddButtonRequired && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 1) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 2) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 3) && this.graphAdapter.LogicalSegmentLineCount == this.graphAdapter.MaxAllowedSegments)
                        {
                            isAddButtonRequired = false;
                        }

                        var marginValue = segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.Start, 1);
                        // The second argument marks the condition as present; the third is the
                        // field's read-only flag, from the segment's margin setting or FabExpert.
                        this.propertyBox.SetMarginProperty(MarginProperty.VelocityStartCondition, true, marginValue || isAdapterInDictionary, comp.VelocityStartCondition.ToString(valueFormat, CultureInfo.CurrentCulture), isReadOnly, isAddButtonRequired);
                    }
                    else
                    {
                        // A component without this condition shows the number 0 in display format,
                        // marked as absent, with isReadOnly false and no add button.
                        this.propertyBox.SetMarginProperty(MarginProperty.VelocityStartCondition, false, isAdapterInDictionary, this.numberFactory.CreateNumber(0).ToString(valueFormat, CultureInfo.CurrentCulture), false, false);
                    }

                    if (this.discreteObjectAdapter is IVelocityEndConditionAdapter)
                    {
                        // End conditions mirror the start logic with the last segment in place of
                        // the first. !isLastSegment already means IsLastSegment is false, so the
                        // add button again starts true in Bounceless mode.
                        var comp = this.discreteObjectAdapter as IVelocityEndConditionAdapter;
                        if (traverseType == TraverseType.Bounceless)
                        {
                            isReadOnly = segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 1);
                            if (!isLastSegment)
                            {
                                isAddButtonRequired = !this.graphAdapter.IsLastSegment(segmentAdapter.SegmentId);
                            }
                            else
                            {
                                isAddButtonRequired = true;
                            }
                        }
                        else
                        {
                            isReadOnly = false;
                            isAddButtonRequired = false;
                        }

                        if (isAddButtonRequired && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 1) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 2) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 3) && this.graphAdapter.LogicalSegmentLineCount == this.graphAdapter.MaxAllowedSegments)
                        {
                            isAddButtonRequired = false;
                        }

                        var marginValue = segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.End, 1);
                        this.propertyBox.SetMarginProperty(MarginProperty.VelocityEndCondition, true, marginValue || isAdapterInDictionary, comp.VelocityEndCondition.ToString(valueFormat, CultureInfo.CurrentCulture), isReadOnly, isAddButtonRequired);
                    }
                    else
                    {
                        this.propertyBox.SetMarginProperty(MarginProperty.VelocityEndCondition, false, isAdapterInDictionary, this.numberFactory.CreateNumber(0).ToString(valueFormat, CultureInfo.CurrentCulture), false, false);
                    }

                    if (this.discreteObjectAdapter is IAccelerationStartConditionAdapter)
                    {
                        // Acceleration start uses margin index 2; the add-button check still looks
                        // at all three start margins.
                        var comp = this.discreteObjectAdapter as IAccelerationStartConditionAdapter;
                        if (traverseType == TraverseType.Bounceless)
                        {
                            isReadOnly = segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 2);
                            if (!isFirstSegment)
                            {
                                isAddButtonRequired = segmentAdapter.Index != 0;
                            }
                            else
                            {
                                isAddButtonRequired = true;
                            }
                        }
                        else
                        {
                            isReadOnly = false;
                            isAddButtonRequired = false;
                        }

                        if (isAddButtonRequired && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 1) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 2) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 3) && this.graphAdapter.LogicalSegmentLineCount == this.graphAdapter.MaxAllowedSegments)
                        {
                            isAddButtonRequired = false;
                        }

                        var marginValue = segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.Start, 2);
                        this.propertyBox.SetMarginProperty(MarginProperty.AccelerationStartCondition, true, marginValue || isAdapterInDictionary, comp.AccelerationStartCondition.ToString(valueFormat, CultureInfo.CurrentCulture), isReadOnly, isAddButtonRequired);
                    }
                    else
                    {
                        this.propertyBox.SetMarginProperty(MarginProperty.AccelerationStartCondition, false, isAdapterInDictionary, this.numberFactory.CreateNumber(0).ToString(valueFormat, CultureInfo.CurrentCulture), false, false);
                    }

                    if (this.discreteObjectAdapter is IAccelerationEndConditionAdapter)
                    {
                        // Acceleration end uses margin index 2 on the end side, with the same
                        // three-margin add-button check as the other end conditions.
                        var comp = this.discreteObjectAdapter as IAccelerationEndConditionAdapter;
                        if (traverseType == TraverseType.Bounceless)
                        {
                            isReadOnly = segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 2);
                            if (!isLastSegment)
                            {
                                isAddButtonRequired = !this.graphAdapter.IsLastSegment(segmentAdapter.SegmentId);
                            }
                            else
                            {
                                isAddButtonRequired = true;
                            }
                        }
                        else
                        {
                            isReadOnly = false;
                            isAddButtonRequired = false;
                        }

                        if (isAddButtonRequired && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 1) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 2) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 3) && this.graphAdapter.LogicalSegmentLineCount == this.graphAdapter.MaxAllowedSegments)
                        {
                            isAddButtonRequired = false;
                        }

                        var marginValue = segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.End, 2);
                        this.propertyBox.SetMarginProperty(MarginProperty.AccelerationEndCondition, true, marginValue || isAdapterInDictionary, comp.AccelerationEndCondition.ToString(valueFormat, CultureInfo.CurrentCulture), isReadOnly, isAddButtonRequired);
                    }
                    else
                    {
                        this.propertyBox.SetMarginProperty(MarginProperty.AccelerationEndCondition, false, isAdapterInDictionary, this.numberFactory.CreateNumber(0).ToString(valueFormat, CultureInfo.CurrentCulture), false, false);
                    }

                    if (this.discreteObjectAdapter is IJerkStartConditionAdapter)
                    {
                        // Jerk start uses margin index 3 and the same start-side rules.
                        var comp = this.discreteObjectAdapter as IJerkStartConditionAdapter;
                        if (traverseType == TraverseType.Bounceless)
                        {
                            isReadOnly = segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 3);
                            if (!isFirstSegment)
                            {
                                isAddButtonRequired = segmentAdapter.Index != 0;
                            }
                            else
                            {
                                isAddButtonRequired = true;
                            }
                        }
                        else
                        {
                            isReadOnly = false;
                            isAddButtonRequired = false;
                        }

                        if (isAddButtonRequired && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 1) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 2) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.Start, 3) && this.graphAdapter.LogicalSegmentLineCount == this.graphAdapter.MaxAllowedSegments)
                        {
                            isAddButtonRequired = false;
                        }

                        var marginValue = segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.Start, 3);
                        this.propertyBox.SetMarginProperty(MarginProperty.JerkStartCondition, true, marginValue || isAdapterInDictionary, comp.JerkStartCondition.ToString(valueFormat, CultureInfo.CurrentCulture), isReadOnly, isAddButtonRequired);
                    }
                    else
                    {
                        this.propertyBox.SetMarginProperty(MarginProperty.JerkStartCondition, false, isAdapterInDictionary, this.numberFactory.CreateNumber(0).ToString(valueFormat, CultureInfo.CurrentCulture), false, false);
                    }

                    if (this.discreteObjectAdapter is IJerkEndConditionAdapter)
                    {
                        // Jerk end uses margin index 3 and the same end-side rules.
                        var comp = this.discreteObjectAdapter as IJerkEndConditionAdapter;
                        if (traverseType == TraverseType.Bounceless)
                        {
                            isReadOnly = segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 3);
                            if (!isLastSegment)
                            {
                                isAddButtonRequired = !this.graphAdapter.IsLastSegment(segmentAdapter.SegmentId);
                            }
                            else
                            {
                                isAddButtonRequired = true;
                            }
                        }
                        else
                        {
                            isReadOnly = false;
                            isAddButtonRequired = false;
                        }

                        if (isAddButtonRequired && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 1) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 2) && segmentAdapter.IsMarginValueSettingSynchronized(MarginLocation.End, 3) && this.graphAdapter.LogicalSegmentLineCount == this.graphAdapter.MaxAllowedSegments)
                        {
                            isAddButtonRequired = false;
                        }

                        var marginValue = segmentAdapter.IsMarginValueSettingReadOnly(MarginLocation.End, 3);
                        this.propertyBox.SetMarginProperty(MarginProperty.JerkEndCondition, true, marginValue || isAdapterInDictionary, comp.JerkEndCondition.ToString(valueFormat, CultureInfo.CurrentCulture), isReadOnly, isAddButtonRequired);
                    }
                    else
                    {
                        this.propertyBox.SetMarginProperty(MarginProperty.JerkEndCondition, false, isAdapterInDictionary, this.numberFactory.CreateNumber(0).ToString(valueFormat, CultureInfo.CurrentCulture), false, false);
                    }
                }
            }
        }

        /// <summary>
        /// This method is responsible for resetting Coefficient.
        /// </summary>
        private void ResetCoefficientView()
        {
            if (this.discreteObjectAdapter != null)
            {
                // Coefficients refresh only while the Coefficient section is open. Curve kinds
                // other than polynomial or linear leave the section as it was.
                if (this.propertyState.ContainsKey("Coefficient") && this.propertyState["Coefficient"])
                {
                    Dictionary<int, string> coefficients = new Dictionary<int, string>();
                    string valueFormat = this.numberFactory.NumberDisplayFormatString;
                    if (this.discreteObjectAdapter is IPolynomialAdapter)
                    {
                        var adapter = this.discreteObjectAdapter as IPolynomialAdapter;
                        // Coefficients are keyed by position, and Count - 1, the highest key, is
                        // passed along: four coefficients give keys 0 to 3 and the value 3.
                        for (int i = 0; i < adapter.Coefficients.Count; i++)
                        {
                            coefficients.Add(i, adapter.Coefficients[i].ToString(valueFormat, CultureInfo.CurrentCulture));
                        }

                        this.propertyBox.SetCoefficientValue(adapter.Coefficients.Count - 1, coefficients);
                    }
                    else if (this.discreteObjectAdapter is ILinearAdapter)
                    {
                        var adapter = this.discreteObjectAdapter as ILinearAdapter;
                        // A linear curve is shown as two coefficients, intercept at key 0 and
                        // slope at key 1, with 1 as the highest key.
                        coefficients.Add(0, adapter.Intercept.ToString(valueFormat, CultureInfo.CurrentCulture));
                        coefficients.Add(1, adapter.Slope.ToString(valueFormat, CultureInfo.CurrentCulture));
                        this.propertyBox.SetCoefficientValue(1, coefficients);
                    }
                }
            }
        }
        
        /// <summary>
        /// This method is responsible for resetting Characteristics.
        /// </summary>
        private void ResetCharacteristicsView()
        {
            // The maxima are read at indices 1, 2 and 3 of the Y value arrays, the same indices
            // used for the V, A and J units. Each shown value is built by StrokeLineHelper from
            // the maximum and minimum at that index.
            var valueFormat = this.numberFactory.NumberDisplayFormatString;
            if (this.propertyState.ContainsKey("Characteristics") && this.propertyState["Characteristics"] && this.discreteObjectAdapter != null)
            {
                var maxVelocity = StrokeLineHelper.GetAnchorPointValue(StrokeLineHelper.ToNumber(this.discreteObjectAdapter.MaximumYValues[1]), StrokeLineHelper.ToNumber(this.discreteObjectAdapter.MinimumYValues[1]));
                var maxAcc = StrokeLineHelper.GetAnchorPointValue(StrokeLineHelper.ToNumber(this.discreteObjectAdapter.MaximumYValues[2]), StrokeLineHelper.ToNumber(this.discreteObjectAdapter.MinimumYValues[2]));
                var maxJerk = StrokeLineHelper.GetAnchorPointValue(StrokeLineHelper.ToNumber(this.discreteObjectAdapter.MaximumYValues[3]), StrokeLineHelper.ToNumber(this.discreteObjectAdapter.MinimumYValues[3]));
                // The supported curve list is wrapped, not copied, so the box sees a read-only
                // view of the same list LoadValidCurves fills.
                this.propertyBox.SetCharacteristics(new System.Collections.ObjectModel.ReadOnlyCollection<GraphDrawMode>(this.supportedCurveTypes), maxVelocity.ToString(valueFormat, CultureInfo.CurrentCulture), maxAcc.ToString(valueFormat, CultureInfo.CurrentCulture), maxJerk.ToString(valueFormat, CultureInfo.CurrentCulture), this.discreteObjectAdapter.ModelTypeKey, this.TrackName, this.discreteObjectAdapter.Comment);
                var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                // For FabExpert, comment and curve type are locked after the values are written.
                if (pSession != null && pSession.UserPermission == Permission.FabExpert)
                {
                    this.propertyBox.SetCommentReadOnly(true);
                    this.propertyBox.SetCurveTypeReadOnly(true);
                }
            }
        }

        /// <summary>
        /// This method is responsible for resetting position.
        /// </summary>
        private void ResetPositionView()
        {
            if (this.discreteObjectAdapter != null)
            {
                // The Position section refreshes only when opened through OnExpanderStateChanged;
                // no adapter event in this class calls this method.
                if (this.propertyState.ContainsKey("Position") && this.propertyState["Position"])
                {
                    var id = this.graphAdapter.GetSegmentIdByComponentId(this.discreteObjectAdapter.ComponentId);
                    var segmentAdapter = this.graphAdapter.GetSegmentAdapter(id);
                    if (segmentAdapter == null)
                    {
                        return;
                    }

                    bool startReadOnly = segmentAdapter.Index == 0 || this.graphAdapter.IsSegmentLocked;
                    bool endReadOnly = this.graphAdapter.IsLastSegment(id) || this.graphAdapter.IsSegmentLocked;
                    string valueFormat = this.numberFactory.NumberDisplayFormatString;
                    // Start values come from the first control point and end values from the last.
                    // A component with no control points leaves the section unchanged.
                    if (this.discreteObjectAdapter.ControlPoints.Count > 0)
                    {
                        // Populate the tab with x and y value of the selected control point.
                        this.propertyBox.SetPosition(this.discreteObjectAdapter.ControlPoints[0].X.ToString(valueFormat, CultureInfo.CurrentCulture), this.discreteObjectAdapter.ControlPoints[0].Y.ToString(valueFormat, CultureInfo.CurrentCulture), this.discreteObjectAdapter.ControlPoints[this.discreteObjectAdapter.ControlPoints.Count - 1].X.ToString(valueFormat, CultureInfo.CurrentCulture), this.discreteObjectAdapter.ControlPoints[this.discreteObjectAdapter.ControlPoints.Count - 1].Y.ToString(valueFormat, CultureInfo.CurrentCulture), false, startReadOnly, endReadOnly);
                    }
                }
            }
        }

        /// <summary>
        /// This method will reset the lambda property values in the view.
        /// </summary>
        private void ResetLambdaView()
        {
            if (this.discreteObjectAdapter != null)
            {
                if (this.propertyState.ContainsKey("Lambda") && this.propertyState["Lambda"])
                {
                    string valueFormat = this.numberFactory.NumberDisplayFormatString;
                    ILambdaAdapter lambdaAdapter = this.discreteObjectAdapter as ILambdaAdapter;
                    if (lambdaAdapter != null)
                    {
                        // Lambda is passed twice, as formatted text and as a float.
                        this.propertyBox.SetLambdaProperty(lambdaAdapter.Lambda.ToString(valueFormat, CultureInfo.CurrentCulture), lambdaAdapter.Lambda.ToSingle());
                        var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;                        
                        if (pSession != null && pSession.UserPermission == Permission.FabExpert)
                        {
                            this.propertyBox.SetLambdaParamsReadOnly(true);
                        }                            
                    }                    
                }
            }
        }

        /// <summary>
        /// This method resets the group position.
        /// </summary>
        private void ResetGroupPositionView()
        {
            if (this.leftGroupAdapter != null && this.rightGroupAdapter != null)
            {
                // Start X locks when the leftmost segment is the first one or segments are locked,
                // and stays editable if that segment cannot be found. End X locks when the
                // rightmost is the last segment or segments are locked.
                if (this.propertyState.ContainsKey("Group Position") && this.propertyState["Group Position"])
                {
                    var idLeft = this.graphAdapter.GetSegmentIdByComponentId(this.leftGroupAdapter.ComponentId);
                    var leftSegmentAdapter = this.graphAdapter.GetSegmentAdapter(idLeft);
                    bool startReadOnly = false;
                    if (leftSegmentAdapter != null)
                    {
                        startReadOnly = leftSegmentAdapter.Index == 0 || this.graphAdapter.IsSegmentLocked;
                    }

                    var idRight = this.graphAdapter.GetSegmentIdByComponentId(this.rightGroupAdapter.ComponentId);
                    bool endReadOnly = this.graphAdapter.IsLastSegment(idRight) || this.graphAdapter.IsSegmentLocked;

                    string valueFormat = this.numberFactory.NumberDisplayFormatString;
                    var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                    this.propertyBox.SetGroupPosition(this.leftGroupAdapter.Position.X.ToString(valueFormat, CultureInfo.CurrentCulture), this.leftGroupAdapter.Position.Y.ToString(valueFormat, CultureInfo.CurrentCulture), this.rightGroupAdapter.EndPosition.X.ToString(valueFormat, CultureInfo.CurrentCulture), this.rightGroupAdapter.EndPosition.Y.ToString(valueFormat, CultureInfo.CurrentCulture), false, startReadOnly, endReadOnly);
                    // For FabExpert, the computed flags are overridden by locking all three
                    // afterwards.
                    if (pSession != null && pSession.UserPermission == Permission.FabExpert)
                    {
                        this.propertyBox.SetGroupPositionReadOnly(true, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the point tables
        /// </summary>
        private void ResetPointTable()
        {
            if (this.discreteObjectAdapter != null)
            {
                if (this.propertyState.ContainsKey("Point Table") && this.propertyState["Point Table"])
                {
                    var pointsAdapter = this.discreteObjectAdapter as IPointTableAdapter;
                    if (pointsAdapter != null)
                    {
                        var path = pointsAdapter.PointTableFilePath;
                        // A stored path is combined with the user database folder, while an empty
                        // path is passed on as it is. Path.Combine returns the second part
                        // unchanged when that part is rooted.
                        if (!string.IsNullOrEmpty(path))
                        {
                            path = Path.Combine(Lanrovel.Motion.Common.Environment.UserDatabaseFolder, path);
                        }

                        string format = this.numberFactory.NumberDisplayFormatString;
                        var pointTablePoints = new System.Collections.Generic.List<TablePointXYA>();
                        // The table is read-only when the adapter resizes relatively, the same
                        // mode that sets the one-to-one status.
                        bool isReadOnly = pointsAdapter.ResizeMode == PResizeMode.Relative;
                        // The first point decides the column set: points with an A value fill
                        // three columns and others fill two, and the flag after the list tells the
                        // box which.
                        if (pointsAdapter.Points[0] is INumberPointXYA)
                        {
                            pointsAdapter.Points.ToList().ForEach(point =>
                            {
                                pointTablePoints.Add(new TablePointXYA()
                                    {
                                        X = point.X.ToString(format, CultureInfo.CurrentCulture),
                                        Y = point.Y.ToString(format, CultureInfo.CurrentCulture),
                                        A = (point as INumberPointXYA).A.ToString(format, CultureInfo.CurrentCulture)
                                    });
                            });

                            this.propertyBox.SetInterpolationPoints(path, pointTablePoints, true, isReadOnly);
                        }
                        else
                        {
                            pointsAdapter.Points.ToList().ForEach(point =>
                            {
                                pointTablePoints.Add(new TablePointXYA()
                                    {
                                        X = point.X.ToString(format, CultureInfo.CurrentCulture),
                                        Y = point.Y.ToString(format, CultureInfo.CurrentCulture),
                                    });
                            });

                            this.propertyBox.SetInterpolationPoints(path, pointTablePoints, false, isReadOnly);
                        }

                        var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                        // For FabExpert, the import and one-to-one buttons are disabled after the
                        // table is filled.
                        if (pSession != null && pSession.UserPermission == Permission.FabExpert)
                        {
                            this.propertyBox.EnableDisableImportButton(false);
                            this.propertyBox.EnableDisableOneToOneButton(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the import status.
        /// </summary>
        private void UpdateImportPointTableStatus(bool raiseEvent)
        {
            var adapter = this.discreteObjectAdapter as IPointTableAdapter;
            if (adapter != null)
            {
                // The box receives the adapter's current dirty status, and raiseEvent is passed
                // through unchanged as the second argument.
                this.propertyBox.UpdateImportButton(adapter.PointTableDirtyStatus, raiseEvent);
            }
        }
            
        /// <summary>
        /// Resets the vertical scaling
        /// </summary>
        private void ResetVerticalScaling()
        {
            // Bounds are shown only for point-table components while the Vertical Scaling section
            // is open.
            if (this.discreteObjectAdapter != null)
            {
                if (this.propertyState.ContainsKey("Vertical Scaling") && this.propertyState["Vertical Scaling"])
                {
                    var adapter = this.discreteObjectAdapter as IPointTableAdapter;
                    if (adapter != null)
                    {
                        string format = this.numberFactory.NumberDisplayFormatString;
                        this.propertyBox.SetUpperLowerBound(adapter.UpperBound.ToString(format, CultureInfo.CurrentCulture), adapter.LowerBound.ToString(format, CultureInfo.CurrentCulture));
                    }
                }
            }

            // The FabExpert lock is applied even when the section is closed or no component is
            // selected.
            var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
            if (pSession != null && pSession.UserPermission == Permission.FabExpert)
            {
                this.propertyBox.SetUpperLowerBoundReadOnly(true);
            }
        }

        /// <summary>
        /// Resets the parameters.
        /// </summary>
        private void ResetParameters()
        {
            if (this.discreteObjectAdapter != null)
            {
                if (this.propertyState.ContainsKey("Parameters") && this.propertyState["Parameters"])
                {
                    // Lambda and C are each passed twice, as formatted text and as a double.
                    var paramAdapter = this.discreteObjectAdapter as ILambdaSectionAdapter;
                    var format = this.numberFactory.NumberDisplayFormatString;
                    if (paramAdapter != null)
                    {
                        this.propertyBox.SetParametersProperty(paramAdapter.Lambda.ToString(format, CultureInfo.CurrentCulture), paramAdapter.Lambda.ToDouble(), paramAdapter.C.ToString(format, CultureInfo.CurrentCulture), paramAdapter.C.ToDouble(), true);
                    }
                    else if (this.discreteObjectAdapter is ILambdaAdapter)
                    {
                        var lambdaAdapter = this.discreteObjectAdapter as ILambdaAdapter;
                        INumber section = this.numberFactory.CreateNumber(0.5);
                        this.propertyBox.SetParametersProperty(lambdaAdapter.Lambda.ToString(format, CultureInfo.CurrentCulture), lambdaAdapter.Lambda.ToDouble(), section.ToString(format, CultureInfo.CurrentCulture), section.ToDouble(), false);
                    }

                    var pSession = this.session as Lanrovel.Motion.Contracts.EditorFacade.IPresenterSession;
                    if (pSession != null && pSession.UserPermission == Permission.FabExpert)
                    {
                        this.propertyBox.SetLambdaParamsReadOnly(true);
                    }
                }
            }
        }
        
        /// <summary>
        /// Resets the combobox or property view based on selected object.
        /// </summary>
        private void ResetPropertyView()
        {
            // A null-source selection is replayed, which rebuilds the box from the current
            // graphical selection, and then the margins are refreshed.
            this.OnGraphAdapterPropertyChanged(this, new AdapterPropertyChangedEventArgs("Selection", null));
            this.ResetMargins();
        }
        #endregion             
    }
}
