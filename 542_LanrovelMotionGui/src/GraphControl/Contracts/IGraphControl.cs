using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.ObjectModel;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Declares methods signatures, properties and events of a GraphControl.
    /// </summary>
    public interface IGraphControl : IControl
    {
        #region Events

        #region X and Y scale events

        /// <summary>
        /// Event to notify listeners that <see cref="NativeTransform.SourceScale"/> or
        /// <see cref="NativeTransform.TargetScale"/> actual range(s) is changing
        /// </summary>
        event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanging;
        /// <summary>
        /// Event to notify listeners that <see cref="NativeTransform.SourceScale"/> or
        /// <see cref="NativeTransform.TargetScale"/> actual range(s) changed
        /// </summary>		
        event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged;

        /// <summary>
        /// Event to notify listeners that XScale / YScale range(s) changed
        /// </summary>
        event EventHandler<RangeChangedEventArgs> RangeChanged;

        #endregion

        /// <summary>
        /// Event to notify listeners that graph draw mode is changed.
        /// </summary>
        event EventHandler<GraphDrawModeChangeEventArgs> GraphDrawModeChanged;

        /// <summary>
        /// Event to notify listeners that creation state of graph is updated.
        /// </summary>
        event EventHandler<CreationStateUpdatedEventArgs> CreationStateUpdated;

        /// <summary>
        /// Event to notify listeners that graphical object selection changed.
        /// </summary>
        event EventHandler<GraphicalObjectSelectionChangedEventArgs> GraphicalObjectSelectionChanged;

        /// <summary>
        /// Event to notify listeners that graphical element in GraphControl is
        /// updated, so that GraphControl can section out the updating portion
        /// and redraw that part.
        /// </summary>
        event EventHandler<GraphicalObjectsUpdatedEventArgs> GraphicalObjectsUpdated;

        /// <summary>
        /// Event to notify listeners that graphical element in GraphControl will be
        /// updated, so that GraphControl can refresh it's graph object rectangle accordingly
        /// </summary>
        event EventHandler<GraphicalObjectsUpdatingEventArgs> GraphicalObjectsUpdating;


        /// <summary>
        /// Event to notify listeners that track API Call has begun for a particular segment object
        /// </summary>
        event EventHandler<GraphicalObjectsUpdatingEventArgs> SegmentObjectUpdating;

        /// <summary>
        /// Event to notify listeners that track API Call has Ended for a particular segment object
        /// </summary>
        event EventHandler<GraphicalObjectsUpdatedEventArgs> SegmentObjectUpdated;

        /// <summary>
        /// Event to notify listeners that <see cref="GraphControl.ReferenceLinePosition"/>
        /// is changed.
        /// </summary>
        event EventHandler RulerPositionChanged;

        /// <summary>
        /// Event to notify listeners that the scale is moved.
        /// </summary>
        event EventHandler<ScaleMovementEventArgs> ScaleMoved;
        /// <summary>
        /// Event to notify listeners that a scale property changed.
        /// </summary>
        event EventHandler<ScalePropertiesChangedEventArgs> ScalePropertiesChanged;
        /// <summary>
        /// Event to notify listeners that graph control zoomed.
        /// </summary>
        event EventHandler<SelectionRectangleChangedEventArgs> Zoomed;

        /// <summary>
        /// Event to notify listeners that a keyboard shortcut key pressed.
        /// </summary>
        event EventHandler<ActionNameEventArgs> ShortcutKeyPress;

        /// <summary>
        /// Event to notify listeners that the reference line position changed.
        /// </summary>
        event EventHandler<ReferenceLinePositionEventArgs> ReferenceLinePositionChanged;

        /// <summary>
        /// Event to notify listeners that the control editing is reset.
        /// </summary>
        event EventHandler<ControlEditingEventArgs> EditingStatusChanged;

        /// <summary>
        /// Event to notify listeners that the current graph control is activated.
        /// </summary>
        event EventHandler GraphControlActivated;

        /// <summary>
        /// Event to notify listeners that the profile is changed.
        /// </summary>
        event EventHandler<ProfileChangedEventArgs> ProfileChanged;

        /// <summary>
        /// Event to notify listeners that the mouse position has been changed.
        /// </summary>
        event EventHandler<MousePositionChangeEventArgs> MousePositionChange;

        /// <summary>
        /// Event to notify listeners that the mouse position has left the contact area.
        /// </summary>
        event EventHandler<EventArgs> MousePositionLeave;

        /// <summary>
        /// Event to notify listeners that the segment is selected.
        /// </summary>
        event EventHandler<SegmentSelectionChangedEventArgs> SegmentSelected;

        /// <summary>
        /// Event to notify listeners that the segment is deleted.
        /// </summary>
        event EventHandler SegmentDeleted;

        /// <summary>
        /// Event to notify listeners that the aspect ratio is changed.
        /// </summary>
        event EventHandler<AspectRatioChangeEventArgs> AspectRatioChanged;

        /// <summary>
        /// Event to notify listeners that the custom scale is called.
        /// </summary>
        event EventHandler ScaleChanged;

        /// <summary>
        /// Event to notify listeners that the context menu is opening.
        /// This event is used only to get notified when the right click
        /// context menu is showing.
        /// </summary>
        event EventHandler<System.ComponentModel.CancelEventArgs> ContextMenuOpenning;

        /// <summary>
        /// An explicit event delegate for notifying when an IDataObject being dragged
        /// has entered the bounds of this control and the control is in placement
        /// mode.  Gets fired before the DragEnter event for this control and provides
        /// the proper Graphics object on which to draw.
        /// </summary>
        event DragEventHandler DragEnter;

        /// <summary>
        /// Raised when a dragged IDataObject is dropped on the control.
        /// </summary>
        event DragEventHandler DragDrop;
   
        /// <summary>
        /// Raised repeatedly while a dragged IDataObject moves over the control.
        /// </summary>
        event DragEventHandler DragOver;

        #endregion

        #region Methods

        #region Actual range/ range related methods

        /// <summary>
        /// Sets around the <see cref="ScaleType"/> scale.
        /// </summary>
        /// <param name="scaleType">Actual range of this scale-type will be set</param>
        /// <param name="actualRangeMin">Minimum actual range value.</param>
        /// <param name="actualRangeMax">Maximum actual range value.</param>
        /// <param name="scaleNumber">scale number value</param>
        void SetActualRange(byte scaleNumber, ScaleType scaleType, float actualRangeMin, float actualRangeMax);

        /// <summary>
        /// Sets the Range of a Actual the <see cref="ScaleType"/> scale.
        /// </summary>
        /// <param name="rangeMin">Minimum Range of the  scale.</param>
        /// <param name="rangeMax">Maximum Range of the scale.</param>
        /// <param name="scaleNumber">scale number value</param>
        /// <param name="scaleType">Actual range of this scale-type will be set</param>
        void SetRange(byte scaleNumber, ScaleType scaleType, float rangeMin, float rangeMax);

        #endregion

        #region Newly added methods

        /// <summary>
        /// Adds a key action which will be triggered when this control has focus.
        /// </summary>
        /// <param name="text">Text of the action.</param>
        /// <param name="modifier">Modifier used to trigger the action.</param>
        /// <param name="shortcutKey">The shortcutKey that triggers this action.</param>
        void AddShortcutKeyAction(string text, ModifierShortcutKeys modifier, Keys shortcutKey);

        /// <summary>
        /// Sets the capability enabled or disabled for a particular Motion Object
        /// </summary>
        /// <param name="id">id of the Object</param>
        /// <param name="differentialDegree">differential degree of the Object</param>
        /// <param name="typeOfCapability">type of the Capability operation</param>
        /// <param name="enable">flag showing whether to enable or disable</param>
        void SetCapability(Int32 id, Byte differentialDegree, System.Type typeOfCapability, Boolean enable);
        /// <summary>
        /// Sets the reference line tool tip position.
        /// </summary>
        /// <param name="position">Position of reference line. X value will be used if vertical, Y value will be used if horizontal</param>
        /// <param name="tooltipData">data to form required syntax like msg:prio:res:data</param>
        /// <param name="refLineToolTip">boolean specifing whether to show the reference line tool tip or not</param>
        void SetReferenceLinePosition(PointF position, ToolTipData[] tooltipElements, bool refLineToolTip);

        /// <summary>
        /// Sets the function point tool tip position.
        /// </summary>
        /// <param name="position">Position of function point in X Y Coordinates.</param>
        /// <param name="tooltipData">data to form required syntax like msg:prio:res:data</param>
        void SetFunctionPointPosition(PointF position, ToolTipData[] tooltipElements);

        /// <summary>
        /// Updates the tool tip message shown on the reference line
        /// message will be shown based on the priority and order
        /// </summary>
        /// <param name="position">ruler position</param>
        /// <param name="priority">priority with which the message to be inserted</param>
        /// <param name="elements">the message elements needed for formation the meesage</param>
        void UpdateToolTip(PointF position, ToolTipPriority priority, ToolTipData[] elements);

        /// <summary>
        /// Resumes updating the GraphControl.
        /// </summary>
        void ResumeUpdate();

        /// <summary>
        /// Suspends updating the GraphControl.
        /// </summary>
        void SuspendUpdate();

        #endregion

        #region Curve API Methods

        /// <summary>
        /// Creates a segment with the specified <i>segmentId</i>
        /// and adds it to <see cref="segmentCollection"/> collection.
        /// </summary>
        /// <param name="id">Segment's ID.</param>
        /// <param name="actualStartPosition">Start position of a Segment on X-Axis</param>
        /// <param name="width">width of a Segment on X - Axis</param>
        /// <param name="operabilities">Requested operations at Segment creation</param>
        /// <param name="segmentColor">Color of the segment to be created</param>
        /// <param name="selectedColor">Color of the segment when selected</param>
        /// <returns>Created ISegment</returns>
        ISegment CreateSegment(int segmentId, float startPosition, float width, Operabilities operabilities, Color segmentColor, Color selectedColor);

        /// <summary>
        /// Gets the created segment with the specified <i>segmentId</i>.
        /// </summary>
        /// <param name="id">Segment's ID.</param>
        /// <returns>Created ISegment</returns>
        ISegment GetSegment(int segmentId);

        /// <summary>
        /// Checks if the Segment Exists or not
        /// </summary>
        /// <param name="segmentId">Segment ID</param>
        /// <returns>True if contains otherwise False</returns>
        bool ContainSegment(Int32 segmentId);

        /// <summary>
        /// Deletes the ISegment Object with specificed Id
        /// </summary>
        /// <param name="segmentId">Segment ID</param>
        void DeleteSegment(Int32 segmentId);

        /// <summary>
        /// Select/Deselect a Segment
        /// </summary>
        /// <param name="segmentId">Segment ID</param>
        /// <param name="selectionState">Selection State</param>
        void SelectSegment(Int32 segmentId, Boolean selectionState);

        /// <summary>
        /// Change the color of the Segment line when Segment is selected/deselcted
        /// </summary>
        /// <param name="isSelected">True if segment is selected otherwise false</param>
        /// <param name="segmentId">the id of the segment</param>
        void ChangeSegmentColor(Int32 segmentId, bool isSelected);

        /// <summary>
        /// Sets the boundary of the sefment based on passed parameters.
        /// </summary>
        /// <param name="segmentId">Segment of the id</param>
        /// <param name="position">Start Position of the segment</param>
        /// <param name="width">Width of the Segment</param>
        void SetBoundary(Int32 segmentId, float position, float width);

        #endregion

        /// <summary>
        /// Synchronizes all the pending data of the control.
        /// </summary>
        void Synchronize();

        #endregion

        #region Properties

		/// <summary>
		/// Turns on snapping of mouse movement to approximated coordinate values.
		/// </summary>
		bool MouseMovementApproximationEnabled { get; set; }

		/// <summary>
		/// Color to be used for drawing intermediate control points of the displacement curve.
		/// Note that intermediate control point colors are only applicable when
		/// <see cref="DrawMode"/> is set to One, otherwise same colors are used for
		/// all coincident control points of different <see cref="IGraphicalElement"/>s.
		/// </summary>
		System.Drawing.Color DisplacementCurveIntermediateControlPointsColor { get; set; }

        /// <summary>
        /// Color of the velocity curve.
        /// </summary>
        System.Drawing.Color VelocityCurveColor { get; set; }
        
        /// <summary>
        /// Expected curve color of 'acceleration' of the current graph.
        /// </summary>
        System.Drawing.Color AccelerationCurveColor { get; set; }

        /// <summary>
        /// Expected curve color of 'jerk' of the current graph.
        /// </summary>
        System.Drawing.Color JerkCurveColor { get; set; }

        /// <summary>
        /// Color to be used for painting a reference line (such as, X = 0 or Y = 0).
        /// </summary>
        System.Drawing.Color ReferenceLineColor { get; set; }

        /// <summary>
        /// Color to be used for selected control points.
        /// </summary>
        System.Drawing.Color SelectionColor { get; set; }

        /// <summary>
        /// Border color to be used for selected control points.
        /// </summary>
        System.Drawing.Color SelectionBorderColor { get; set; }

        /// <summary>
        /// Gets or Sets the color for the Clock.
        /// </summary>
        Color ClockColor { get; set; }

        /// <summary>
        /// Gets the current mode of the graph control.
        /// </summary>
        CreationState CreationState { get; set; }

        /// <summary>
        /// Drawing mode for drawing a composite IGraphicalObject.
        /// </summary>
        Implementation.GraphDrawMode DrawMode { get; set; }

        /// <summary>
        /// Indicates whether graphical objects can be edited or
        /// not.
        /// </summary>
        Boolean Editable { get; set; }

        /// <summary>
        /// Collection of graphical objects managed by this GraphControl.
        /// </summary>
        Dictionary<UniqueId, IGraphicalObject> GraphicalObjects { get; }

        /// <summary>
        /// Name of the Graph.
        /// </summary>
        string GraphName { get; set; }

        /// <summary>
        /// Plot area height in pixels.
        /// </summary>
        int PlotAreaHeight { get; }

        /// <summary>
        /// Plot area width in pixels.
        /// </summary>
        int PlotAreaWidth { get; }

        /// <summary>
        /// Gets native transform for reference native system and
        /// target native system with bits specification.
        /// </summary>
        Implementation.NativeTransform ReferenceNativeTransform { get; }
        
        /// <summary>
        /// Ids of the graphical objects that are currently selected.
        /// </summary>
        ReadOnlyCollection<UniqueId> SelectedGraphicalObjectIds { get; }
        
        /// <summary>
        /// Graphical objects of this GraphControl that are selected.
        /// </summary>
        Dictionary<UniqueId, IGraphicalObject> SelectedGraphicalObjects { get; }
        
        /// <summary>
        /// Current selection type.
        /// </summary>
        SelectionType SelectionType { get; }

        /// <summary>
        /// Singly selected IGraphicalObject. Null if not selected.
        /// </summary>
        IGraphicalObject SingleSelectedGraphicalObject { get; }

        /// <summary>
        /// Singly selected ISegment. Null if not selected.
        /// </summary>
        ISegment SingleSelectedSegment { get; }

        /// <summary>
        /// True if the current Discrete native transformation formula should be used
        /// for the Position Contact 1:1 pass through.
        /// </summary>
        bool UseDiscreteNativeTransform { get; set; }

        /// <summary>
        /// Determines the horizontal scale of this GraphControl.
        /// </summary>
        IScale XScale { get; }

        /// <summary>
        /// Determines the vertical scale of this GraphControl.
        /// </summary>
        IScale YScale { get; }

        /// <summary>
        /// Enables/disables Zoom functionality for this GraphControl.
        /// </summary>
        Boolean ZoomEnabled { get; set; }

        /// <summary>
        /// Enables / Disables Locking of the Segments
        /// </summary>
        bool SegmentLock { get; set; }

        /// <summary>
        /// Determines whether to show the scale reference line.
        /// </summary>
        bool ShowScaleReferenceLine { get; set; }

        /// <summary>
        /// Flag determines whether the control mode or the object mode will be switched automatically when the
        /// reference line is moved.
        /// If true, object mode will be used when the reference line is out of position-based or NAS scale,
        /// and the control mode will be used when the reference line is within position-based or NAS scale. Otherwise,
        /// the current mode setting will be retained.
        /// Note: By default, the value is false.
        /// </summary>
        bool AutoReferenceMode { get; set; }

        /// <summary>
        /// Gets or sets whether the current graph control is executing or not.
        /// </summary>
        bool IsExecuting { get; set; }

        /// <summary>
        /// Gets or sets whether the currently executing curve is different from version point of view.
        /// </summary>
        bool ExecutingDifferentVersion { get; set; }

        /// <summary>
        /// Gets or sets whether the currently executing curve version number should be shown in the info message.
        /// </summary>
        bool ShowCurveVersionInfo { get; set; }

        /// <summary>
        /// Count of X-Scales of this GraphControl
        /// </summary>
        byte XScaleCount { get; }

        /// <summary>
        /// Y-Scales count of this GraphControl
        /// </summary>
        byte YScaleCount { get; }

        /// <summary>
        /// Gets or sets the font used for tool tip.
        /// </summary>
        Font TooltipFont { get; set; }

        /// <summary>
        /// Pixels of padding for the X Scale on Left
        /// </summary>
        int XPaddingPixels { get; set; }

        /// <summary>
        /// Pixels of padding for the Y scale, the vertical counterpart of XPaddingPixels.
        /// </summary>
        int YPaddingPixels { get; set; }

        /// <summary>
        /// Gets the initial mouse clicked object (segment or contact or axis).
        /// </summary>
        IGraphicalElement InitialMouseClickedObject { get; }

        /// <summary>
        /// Gets the last mouse clicked object (segment or contact or axis).
        /// </summary>
        IGraphicalElement LastMouseClickedobject { get; }

        /// <summary>
        /// Flag defining whether graph control is in read only mode. Once it is set to true, graph control 
        /// is in read only mode. Default is false.
        /// </summary>
        Boolean IsInReadOnlyMode { get; set; }

        /// <summary>
        /// Indicates whether this GraphControl shows time-based curve or position-based curve.
        /// </summary>
        bool IsTimeBased { get; set; }

        /// <summary>
        /// Working direction of the curve being shown on this GraphControl.
        /// </summary>
        Lanrovel.Motion.Gui.PropertyControl.WorkingDirection WorkingDirection { get; set; }

        /// <summary>
        /// Gets or sets whether function points should be shown.
        /// </summary>
        bool ShowFunctionPoints { get; set; }

        #endregion

        #region Other Methods

        /// <summary>
        /// Moves the indexed control point of the singly selected graphical object to the specified location.
        /// </summary>
        /// <param name="controlPointIndex">Index of the control point.</param>
        /// <param name="location">New location of the control point.</param>
        void ChangeSelectedGraphicalObjectControlPoint(int controlPointIndex, PointF location);

        /// <summary>
        /// Clears the GraphicalObjects collection.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets whether there is a graphical object in <see cref="GraphicalObjects"/>
        /// collection whose <see cref="IGraphicalElement.Id"/>equals to
        /// <paramref name="gObject"/>'s <see cref="IGraphicalElement.Id"/> value.
        /// </summary>
        bool Contains(IGraphicalObject gObject);

        /// <summary>
        /// Gets whether there is a graphical object in <see cref="GraphicalObjects"/>
        /// collection whose <see cref="IGraphicalElement.Id"/>equals to
        /// <paramref name="id"/> and <see cref="IGraphicalElement.DifferentialDegree"/>
        /// equals to <paramref name="differentialDegree"/>.
        /// </summary>
        bool Contains(Int32 id, Byte differentialDegree);

        /// <summary>
        /// Creates GraphicalObject for the IComposite object of the passed index 
        /// with the operabilities necessary for the composite as defined in its derived class
        /// Also, if the Graphical object is already there, it is added to the graph collection
        /// </summary>
        /// <param name="id">Id of the object.</param>
        /// <param name="differentialDegree">differentialDegree of the object</param>
        /// <param name="operabilities">Operability structure passed from the Instance model</param>
        /// <param name="isStatic">Determines whether graph is static and immutable or at runtime.</param>
        /// <returns>Graphical object.</returns>
        IGraphicalObject CreateGraphicalObject(Int32 id, Byte differentialDegree, Operabilities operabilities, bool isStatic);

        /// <summary>
        /// Creates contactor object for given group id.
        /// </summary>
        IGraphicalObject CreateContactorObject(int groupId, Operabilities operabilities);

        /// <summary>
        /// Deletes the specified System.Object value from <see cref="MotionObject"/> collection.
        /// </summary>
        Boolean DeleteGraphicalObject(Int32 graphicalObjectId);

        /// <summary>
        /// Gets the created <see cref="IGraphicalObject"/> using specified
        /// ID and differential degree. Returns null reference if the specified
        /// ID/Differential degree pair does not exist.
        /// </summary>
        IGraphicalObject GetGraphicalObject(int id, Byte differentialDegree);

        /// <summary>
        /// Invalidates the specified part of GraphControl and updates it.
        /// With forceInvalidateAll flag being set, all the control will be invalidated even if there is no update request.
        /// </summary>
        void InvalidateAndUpdateControl(bool forceInvalidateAll);

        /// <summary>
        /// Removes the specified graphical object from <see cref="GraphicalObjects"/>
        /// collection if it resides there.
        /// </summary>
        void RemoveGraphicalObject(Int32 id, byte differentialDegree);

        /// <summary>
        /// Sets the specified graphical object's selection state.
        /// </summary>
        /// <param name="id">ID of the graphical object.</param>
        /// <param name="differentialDegree">Differential degree of the graphical object.</param>
        /// <param name="selectionState">selection state to be used.</param>
        /// <param name="resetOthersSelectionState">
        /// Can be true when unselection of current selection and selection of graphical object(s)
        /// needs to take dependencies into account.
        /// </param>
        void SelectGraphicalObject(Int32 id, Byte differentialDegree, Boolean selectionState, bool resetOthersSelectionState);

        /// <summary>
        /// Selects all graphical objects which have the specified IDs and the differetial degree.
        /// </summary>
        /// <param name="ids">IDs of the objects to be selected</param>
        ///  <param name="differentialDegree">differential degree</param>
        void SelectSimilarGraphicalObjects(int[] ids, byte differentialDegree);

        /// <summary>
        /// Shows or hides every graphical object carrying the given sub id.
        /// </summary>
        void ShowAllObjectsWithSubId(byte subId, bool show);

        /// <summary>
        /// Sets the custom colors for function points.
        /// </summary>
        void SetDefaultColors(System.Collections.ObjectModel.ReadOnlyCollection<Color> colors);

        /// <summary>
        /// Sets the start control point colors.
        /// </summary>
        void SetStartControlPointColors(System.Collections.ObjectModel.ReadOnlyCollection<Color> colors);

        /// <summary>
        /// Sets the end control point colors.
        /// </summary>
        void SetEndControlPointColors(System.Collections.ObjectModel.ReadOnlyCollection<Color> colors);

        /// <summary>
        /// Creates Graph image with input parameters
        /// </summary>
        /// <param name="scaleIndex">relates to X scale of the graph</param>
        /// <param name="subIds">which can be shown/hidden</param>
        /// <param name="aspectRatio">determines the height of the graph image</param>
        /// <param name="maxYScaleWidth">maximum width among all the Y scales</param>
        /// <param name="unit">will give the information about the unit of X scales of the graph</param>
         Bitmap CreateGraphImage(byte scaleIndex, byte[] subIds, float aspectRatio, int maxYScaleWidth, string unit);

        /// <summary>
        /// Gets the Y Scale width
        /// </summary>
        int GetYScaleWidth(Byte scaleIndex, string userPrecisionFormat);

        /// <summary>
        /// Sets the axis center position
        /// </summary>
        void CheckAndShowPositionControlPoints();

        /// <summary>
        /// Sets how the X scale is traversed.
        /// </summary>
        void SetXScaleTraverseType(TraverseType traverseType);

        /// <summary>
        ///  Adds new menu item to the graph control context menu
        /// </summary>
        /// <param name="text">The ToolStripText</param>
        /// <param name="actionText">action to be performed</param>
        /// <param name="image">The .Net image to be set</param>
        /// <param name="shortcutKeyText">if the shortcut key is defined</param>
        /// <returns>The created menu item</returns>
        ToolStripMenuItem AddContextMenuItem(string text, string actionText, Image image, string shortcutKeyText);

        /// <summary>
        /// Adds the separator item to the graphcontrol context menu 
        /// </summary>
        void AddContextMenuItemSeparator();

        /// <summary>
        /// Setting up the X- Scale Panel
        /// </summary>
        void SetXScalePanel();

        /// <summary>
        /// Closes the graph control's context menu if it is open.
        /// </summary>
        void CloseContextMenu();
        #endregion
    }
}
