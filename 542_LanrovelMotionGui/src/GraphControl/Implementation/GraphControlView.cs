/*
 * A Windows Forms user control that draws a graph against two GraphScale axes and keeps its
 * graphical objects, segments, selections and last-state snapshots in dictionaries keyed by
 * UniqueId. The constructor creates the child controls and collections, sets up the context menu,
 * subscribes to range, movement and update events from both scales, and loads its custom cursors
 * from embedded resources. Scale events are re-raised through the control's own raise methods.
 * Public events use explicit accessors that store subscribers in private delegate fields, so the
 * raise code must invoke those fields.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
	internal partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
	{
		private GraphPanel graphPanel;

		private BackgroundPanel backgroundPanel;

		private GraphScale xScale;

		private GraphScale yScale;

		private Lanrovel.Motion.Gui.GraphControl.Contracts.CreationState creationState;

		private Dictionary<UniqueId, IGraphicalObject> graphicalObjects;

		/// <summary>
		/// Holds objects taken out of graphicalObjects under the same UniqueId keys, separately
		/// from the last-deleted snapshot below.
		/// </summary>
		private Dictionary<UniqueId, IGraphicalObject> removedGraphicalObjects;

		private Dictionary<UniqueId, ISegment> selectedSegments;

		/// <summary>
		/// The lastDeleted, lastSelected and lastSegments maps keep an earlier state of the
		/// matching live maps, keyed by the same UniqueId values.
		/// </summary>
		private Dictionary<UniqueId, IGraphicalObject> lastDeletedGraphicalObjects;

		private Dictionary<UniqueId, IGraphicalObject> lastSelectedGraphicalObjects;

		private Dictionary<UniqueId, ISegment> lastSegments;

		/// <summary>
		/// Two-level lookup: an outer key selects an inner map, and an inner key then yields the
		/// string.
		/// </summary>
		private Dictionary<Keys, Dictionary<Keys, string>> keyboardShortcuts;

		/// <summary>
		/// Stores one list of nullable points per object id, so a control point with no recorded
		/// location can be kept as null.
		/// </summary>
		private Dictionary<UniqueId, List<PointF?>> lastControlPointLocations;

		private GraphDrawMode drawMode;

		private Cursor moveCursor;

		private Cursor moveCursor2;

		private Cursor resizeCursor;

		private Cursor dragCursor;

		private Cursor penCursor;

		private ContextMenuStrip contextMenu;

		private PriorityCursor activeCursorPriority;

		private bool isMouseDown;

		private bool autoReferenceMode;

		private PointF lastMousePosition;

		private ScaleOption controlMode;

		private Button resetButton;

		private Button applyButton;

		private Panel leftPanel;

		private Label statusLabel;

		private Panel topPanel;

		private Panel bottomPanel;

		private Panel rightPanel;

		private Panel cornerPanel;

		private CheckBox showSubIdCheckBox0;

		private CheckBox gridCheckBox;

		private CheckBox approximationCheckBox;

		private byte horizontalDivisions;

		private byte verticalDivisions;

		private List<bool> gridLineVisibility;

		private ReadOnlyCollection<Color> primaryColors;

		private ReadOnlyCollection<Color> secondaryColors;

		private ReadOnlyCollection<Color> accentColors;

		private RotatedLabel scaleInfoPanel;

		private Dictionary<UniqueId, ISegment> segments;

		private const int BufferSize = 256;

		private bool isInitialized;

		private int activeTrack;

		private Dictionary<int, CurveElement> channelsByIndex;

		/// <summary>
		/// Maps a channel index to the list of channel indices linked to it; the indices match the
		/// keys of channelsByIndex.
		/// </summary>
		private Dictionary<int, IList<int>> channelLinks;

		private Color gridColor;

		private Type accessType;

		private Font labelFont;

		private const int DrawModeSelect = 1;

		private const int DrawModeMove = 2;

		private const int DrawModeCreate = 3;

		private bool isCreating;

		private int xPadding;

		private int yPadding;

		private EventHandler<GraphDrawModeChangeEventArgs> graphDrawModeChangedHandler;

		private EventHandler<CreationStateUpdatedEventArgs> creationStateUpdatedHandler;

		private EventHandler<ActualRangeChangedEventArgs> actualRangeChangingHandler;

		private EventHandler<ActualRangeChangedEventArgs> actualRangeChangedHandler;

		private EventHandler<RangeChangedEventArgs> rangeChangedHandler;

		private EventHandler<GraphicalObjectSelectionChangedEventArgs> graphicalObjectSelectionChangedHandler;

		private EventHandler<ScaleMovementEventArgs> scaleMovedHandler;

		private EventHandler<SelectionRectangleChangedEventArgs> selectionRectangleChanged;

		private EventHandler genericChangeHandler;

		private EventHandler<GraphicalObjectsUpdatingEventArgs> graphicalObjectsUpdatingHandler;

		private EventHandler<GraphicalObjectsUpdatedEventArgs> graphicalObjectsUpdatedHandler;

		/// <summary>
		/// These listener fields sit beside the updating and updated handler fields of the same
		/// delegate types and are combined separately from them.
		/// </summary>
		private EventHandler<GraphicalObjectsUpdatingEventArgs> graphicalObjectsUpdatingListeners;

		private EventHandler<GraphicalObjectsUpdatedEventArgs> graphicalObjectsUpdatedListeners;

		private EventHandler<ScalePropertiesChangedEventArgs> scalePropertiesChangedHandler;

		private EventHandler<CancelEventArgs> cancelHandler;

		private EventHandler<ActionNameEventArgs> actionNameHandler;

		private EventHandler<ReferenceLinePositionEventArgs> referenceLinePositionChanged;

		private EventHandler<ControlEditingEventArgs> controlEditingHandler;

		private EventHandler controlActivated;

		private EventHandler<ProfileChangedEventArgs> profileChangedHandler;

		private EventHandler<MousePositionChangeEventArgs> mousePositionChanged;

		private EventHandler<EventArgs> genericEventArgsHandler;

		private EventHandler<SegmentSelectionChangedEventArgs> segmentSelected;

		private EventHandler invalidatedHandler;

		private EventHandler<AspectRatioChangeEventArgs> aspectRatioChanged;

		private EventHandler scrollHandler;

		private EventHandler paintHandler;

		private EventHandler clickHandler;

		private EventHandler resetHandler;

		private EventHandler<MergeEventArgs> mergeHandler;

		private EventHandler<TrackSelectionChangedEventArgs> trackSelectionChanged;

		private EventHandler<AspectRatioChangeEventArgs> aspectRatioChangingHandler;

		private bool isUpdating;

		private bool isLoaded;

		private IControlPointLocation displayOptions;

		private bool isExecuting;

		private bool executingDifferentVersion;

		private bool isSnapping;

		private bool isMouseOnControl;

		private bool isSelectable;

		private Color displacementCurveIntermediateControlPointsColor;

		private Color hoverColor;

		private Color accelerationCurveColor;

		private Color foregroundColor;

		private Color axisColor;

		private Color highlightColor;

		private Color errorColor;

		private Color clockColor;

		private Font tooltipFont;

		private ToolTipPriority minimumAllowedPriority;

		private ICoordinateEncoder layoutMode;

		private IGraphicalElement hoveredElement;

		private IGraphicalElement focusedElement;

		private bool editable;

		private bool isUpdationSuspended;

		private IContainer components;

		private SplitContainer splitContainer;

		private TableLayoutPanel layoutPanel;

		/// <summary>
		/// Chains to the main constructor, taking both division counts from the same
		/// NumericConstants value cast to byte.
		/// </summary>
		public GraphControlView(Type controlAccessType)
			: this((byte)NumericConstants.GetInt(2), (byte)NumericConstants.GetInt(2), controlAccessType)
		{
		}

		public GraphControlView(byte horizontalDivisions, byte verticalDivisions, Type controlAccessType)
		{
			// Built before InitializeComponent, so anything that reads this map during designer
			// initialisation finds it non-null.
			lastControlPointLocations = new Dictionary<UniqueId, List<PointF?>>();
			activeCursorPriority = (PriorityCursor)NumericConstants.GetInt(12);
			resetButton = new Button();
			applyButton = new Button();
			leftPanel = new Panel();
			statusLabel = new Label();
			topPanel = new Panel();
			bottomPanel = new Panel();
			rightPanel = new Panel();
			cornerPanel = new Panel();
			showSubIdCheckBox0 = new CheckBox();
			gridCheckBox = new CheckBox();
			approximationCheckBox = new CheckBox();
			xPadding = NumericConstants.GetInt(3);
			yPadding = NumericConstants.GetInt(10);
			accessType = controlAccessType;
			// Each flag here is produced by testing a NumericConstants value against zero, not by
			// a bool literal.
			MouseMovementApproximationEnabled = NumericConstants.GetInt(2) != 0;
			this.horizontalDivisions = horizontalDivisions;
			this.verticalDivisions = verticalDivisions;
			// The first entry is added unconditionally, then the loop adds one more per step up to
			// verticalDivisions. If verticalDivisions is zero, the list may hold only the first
			// entry.
			gridLineVisibility = new List<bool>();
			gridLineVisibility.Add(NumericConstants.GetInt(2) != 0);
			for (int i = NumericConstants.GetInt(1); i < verticalDivisions; i += NumericConstants.GetInt(2))
			{
				gridLineVisibility.Add(NumericConstants.GetInt(2) != 0);
			}
			// The collections below are assigned after InitializeComponent, so designer code must
			// not touch them.
			InitializeComponent();
			graphicalObjects = new Dictionary<UniqueId, IGraphicalObject>();
			segments = new Dictionary<UniqueId, ISegment>();
			lastSegments = new Dictionary<UniqueId, ISegment>();
			lastDeletedGraphicalObjects = new Dictionary<UniqueId, IGraphicalObject>();
			lastSelectedGraphicalObjects = new Dictionary<UniqueId, IGraphicalObject>();
			removedGraphicalObjects = new Dictionary<UniqueId, IGraphicalObject>();
			selectedSegments = new Dictionary<UniqueId, ISegment>();
			keyboardShortcuts = new Dictionary<Keys, Dictionary<Keys, string>>();
			channelsByIndex = new Dictionary<int, CurveElement>();
			channelLinks = new Dictionary<int, IList<int>>();
			contextMenu = new ContextMenuStrip();
			contextMenu.AutoClose = NumericConstants.GetInt(2) != 0;
			contextMenu.ShowCheckMargin = NumericConstants.GetInt(1) != 0;
			contextMenu.ShowImageMargin = NumericConstants.GetInt(2) != 0;
			// Opening and ItemClicked are both wired to this control, so building the menu and
			// handling item clicks stay here.
			contextMenu.Opening += HandleContextMenuOpening;
			contextMenu.ItemClicked += HandleContextMenuItemClicked;
			DoubleBuffered = NumericConstants.GetInt(2) != 0;
			// The scale subscriptions below dereference xScale and yScale, so those fields must be
			// set by the time InitializeLayout returns, or the constructor throws
			// NullReferenceException.
			InitializeLayout();
			xScale.RangeChanged += HandleXRangeChanged;
			yScale.RangeChanged += HandleYRangeChanged;
			xScale.ActualRangeChanged += HandleXActualRangeChanged;
			yScale.ActualRangeChanged += HandleYActualRangeChanged;
			xScale.ScaleMovementChanged += OnScaleMovementChanged;
			yScale.ScaleMovementChanged += OnScaleMovementChanged;
			// Only the Y scale reports ScaleUpdated, so the selected-scale colour and info label
			// follow the Y axis alone.
			yScale.ScaleUpdated += HandleScaleUpdated;
			// Each cursor is loaded from its own embedded byte resource. The MemoryStream lives
			// only for the Cursor constructor and is disposed by the using block.
			using (MemoryStream stream = new MemoryStream(Lanrovel.Motion.Gui.Properties.Resources.BinaryResource05))
			{
				moveCursor = new Cursor(stream);
			}
			using (MemoryStream stream = new MemoryStream(Lanrovel.Motion.Gui.Properties.Resources.BinaryResource02))
			{
				moveCursor2 = new Cursor(stream);
			}
			using (MemoryStream stream = new MemoryStream(Lanrovel.Motion.Gui.Properties.Resources.BinaryResource03))
			{
				resizeCursor = new Cursor(stream);
			}
			using (MemoryStream stream = new MemoryStream(Lanrovel.Motion.Gui.Properties.Resources.BinaryResource01))
			{
				dragCursor = new Cursor(stream);
			}
			using (MemoryStream stream = new MemoryStream(Lanrovel.Motion.Gui.Properties.Resources.BinaryResource04))
			{
				penCursor = new Cursor(stream);
			}
			// OnSettingsChanged runs on the Load event, so it runs when the control is first
			// loaded, after construction.
			Load += OnSettingsChanged;
			Resize += HandleResize;
			controlMode = (ScaleOption)NumericConstants.GetInt(1);
			// TooltipFont takes the control's Font as it is now; a later change to Font does not
			// update it.
			TooltipFont = Font;
			// The label font reuses the control's font family with a size taken from
			// NumericConstants.
			labelFont = new Font(Font.FontFamily, NumericConstants.GetFloat(18));
		}

		/// <summary>
		/// The Y scale colour comes from the primary palette indexed by the selected scale, while
		/// the X scale is always drawn in black. scaleInfoPanel can be null, so the label is
		/// refreshed only once it exists.
		/// </summary>
		private void HandleScaleUpdated(object sender, ScaleUpdatedEventArgs e)
		{
			yScale.SelectedScaleColor = GetPrimaryColor(yScale.SelectedScale);
			xScale.SelectedScaleColor = Color.Black;
			if (scaleInfoPanel != null)
			{
				scaleInfoPanel.ForeColor = yScale.SelectedScaleColor;
				scaleInfoPanel.Text = GetSubIdLabel(yScale.SelectedScale);
			}
		}

		/// <summary>
		/// Every resize recomputes the step of both axes so tick spacing matches the new size.
		/// </summary>
		private void HandleResize(object sender, EventArgs e)
		{
			(XScale as GraphScale).RefreshScaleStep();
			(YScale as GraphScale).RefreshScaleStep();
			// Type equality checks identity, so track layout is refreshed only when the access
			// type is exactly ITappetControl, not a type derived from it.
			if (ControlAccessType == typeof(ITappetControl))
			{
				UpdateTrackLayout(NumericConstants.GetInt(1) != 0);
			}
		}

		/// <summary>
		/// Both axes feed the same RaiseRangeChanged call, so subscribers receive one event stream
		/// and must tell the axis apart from the arguments or the sender scale.
		/// </summary>
		private void HandleYRangeChanged(object sender, RangeChangedEventArgs e)
		{
			RaiseRangeChanged(e);
		}

		private void HandleXRangeChanged(object sender, RangeChangedEventArgs e)
		{
			RaiseRangeChanged(e);
		}

		/// <summary>
		/// Actual-range changes from either scale are forwarded unchanged to
		/// FireActualRangeChanging, in the same way as the plain range changes above.
		/// </summary>
		private void HandleYActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
		{
			FireActualRangeChanging(e);
		}

		private void HandleXActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
		{
			FireActualRangeChanging(e);
		}

		/// <summary>
		/// The padding setters store the value as given, with no range check, repaint or relayout,
		/// so the new value affects only later reads.
		/// </summary>
		public int XPaddingPixels
		{
			get
			{
				return xPadding;
			}
			set
			{
				xPadding = value;
			}
		}

		public int YPaddingPixels
		{
			get
			{
				return yPadding;
			}
			set
			{
				yPadding = value;
			}
		}

		/// <summary>
		/// Subscribers are combined into graphDrawModeChangedHandler with delegate +=. Removing a
		/// handler that was never added leaves the field unchanged, and the field stays null until
		/// the first subscription.
		/// </summary>
		public event EventHandler<GraphDrawModeChangeEventArgs> GraphDrawModeChanged
		{
			add
			{
				graphDrawModeChangedHandler += value;
			}
			remove
			{
				graphDrawModeChangedHandler -= value;
			}
		}

		/// <summary>
		/// Subscriptions are stored in creationStateUpdatedHandler, which stays null until
		/// something subscribes, so raise code needs a null check before invoking it.
		/// </summary>
		public event EventHandler<CreationStateUpdatedEventArgs> CreationStateUpdated
		{
			add
			{
				creationStateUpdatedHandler += value;
			}
			remove
			{
				creationStateUpdatedHandler -= value;
			}
		}
	}
}
