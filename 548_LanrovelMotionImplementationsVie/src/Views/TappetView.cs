namespace Lanrovel.Motion.Implementations.View.Views
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Linq;
	using System.Collections.Generic;	
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using Lanrovel.Motion.Common;
	using Lanrovel.Motion.Contracts;
	using Lanrovel.Motion.Implementations.View.Views;
	using Lanrovel.Motion.Contracts.Math;
	using Lanrovel.Motion.Contracts.View;
	using Lanrovel.Motion.Contracts.EditorFacade;
	using Lanrovel.Motion.Contracts.Presenter;
	using Lanrovel.Motion.Gui.GraphControl.Contracts;
	using Lanrovel.Motion.Contracts.Presenter.Presenters;
	using Lanrovel.Motion.Contracts.Presenter.Adapters;
	using Lanrovel.Motion.Implementations.View.Entities;
	using Lanrovel.Motion.Implementations.View.Properties;
	using Lanrovel.Motion.Gui.GraphControl.Implementation;
	using Lanrovel.Motion.Gui.Printing.HelperClasses;
	using Command = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
	using ICommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
	using ICommandBase = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
	using IExecutableCommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
	using PScaleType = Lanrovel.Motion.Contracts.Presenter.AxisScale;
	using XPosition = Lanrovel.Motion.Contracts.Math.INumber;
	using XYPosition = Lanrovel.Motion.Implementations.View.HelperClasses.PointXY;
	using Lanrovel.Motion.Implementations.View.HelperClasses;
	using IMeasureSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter;
	using ExecutionState = Lanrovel.Motion.Contracts.Presenter.ExecutionStatus;
	using ITappetTrackAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.ITrackAdapter;
	
	/// <summary>
	/// Defines the Tappet view.
	/// </summary>
	public partial class TappetView : ViewBase, IGraphBitmap, IContextMenuSupported
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the Tappet view.
		/// </summary>
		public TappetView()
		{
			InitializeComponent();
		}
		#endregion

		#region Events
		/// <summary>
		/// Represents the method that will handle the <see cref="E:DockContent.Activated"/> event of an view.
		/// </summary>
		public event EventHandler OnActivate;

		/// <summary>
		/// Represents the event handler that handles the event when there is any change in the aspect ratio of the control. 
		/// </summary>
		public event EventHandler<AspectRatioChangeEventArgs> OnAspectRatioChanging;

		/// <summary>
		/// Represents the event handler that handles the event when there is any visibility change in a track
		/// </summary>
		public event EventHandler<TrackVisibilityChangedEventArgs> TrackVisibilityChanged;

		/// <summary>
		/// Represents the event handler that handles the event when there is any change in Zoom range of the control. 
		/// </summary>
		public event EventHandler<ActualRangeChangedEventArgs> ZoomActualRangeSettingsChanged;

		/// <summary>
		/// Represents the event handler that handles the event of mouse position changed in graph control
		/// </summary>
		public event EventHandler MousePositionChangeOnView;

		/// <summary>
		/// Represents the event handler that handles the event of mouse position left in graph control
		/// </summary>
		public event EventHandler MouseLeaveGraphPanel;
		#endregion

		#region Properties

		/// <summary>
		/// Property Name: Name of the view.
		/// 
		/// Type: <see cref="string"/>.
		/// </summary>
		public override string ViewName
		{
			get
			{
				return "TappetView";
			}
		}

		/// <summary>
		/// Gets the session containing all relevant service object.
		/// </summary>
		public override IViewSession Session
		{
			get { return this._session; }
		}
		#endregion

		#region Fields

		/// <summary>
		/// Represents the view session.
		/// </summary>
		private IViewSession _session;

		/// <summary>
		/// Presenter to apply business logic
		/// </summary>
		private ITappetPresenter _presenter;

		/// <summary>
		/// Graph control to show graph
		/// </summary>
		private ITappetControl tappetControl;

		/// <summary>
		/// GraphAdapter to interact with presenter
		/// </summary>
		private IGraphAdapter _graphAdapter;
		
		/// <summary>
		/// Parameter collection to pass when executing a command
		/// </summary>
		private Dictionary<ParameterName, object> parameters;
		
		/// <summary>
		/// Number space for conversion
		/// </summary>
		private INumberSet _numberFactory;

		/// <summary>
		/// Command reference to create tappet
		/// </summary>
		private ICommand _createTappetCommand;

		/// <summary>
		/// Command reference set default width
		/// </summary>
		private ICommand _setDefaultWidthCommand;
		
		/// <summary>
		/// Command reference select tappet
		/// </summary>
		private ICommand _selectTappetCommand;
		
		/// <summary>
		/// Command reference to slide tappet
		/// </summary>
		private ICommand _slideTappetCommand;
		
		/// <summary>
		/// Command reference to select controlpoint
		/// </summary>
		private ICommand _selectControlPointCommand;

		/// <summary>
		/// Command reference to move controlpoint
		/// </summary>
		private ICommand _moveControlPointCommand;
		
		/// <summary>
		/// Command reference to merge tappets
		/// </summary>
		private ICommand _mergeTappetsCommand;
		
		/// <summary>
		/// Command reference to set reference line position
		/// </summary>
		private ICommand _setReferenceLinePositionCommand;
		
		/// <summary>
		/// Command reference to cut tappet
		/// </summary>
		private ICommand _cutGraphicalObjectCommand;

		/// <summary>
		/// Command reference to copy tappet
		/// </summary>
		private ICommand _copyGraphicalObjectCommand;
		
		/// <summary>
		/// Command reference to paste tappet
		/// </summary>
		private ICommand _pasteGraphicalObjectCommand;
		
		/// <summary>
		/// Command reference to remove tappet
		/// </summary>
		private ICommand _removeGraphicalObjectCommand;
		
		/// <summary>
		/// Command reference to update zoom range
		/// </summary>
		private ICommand _updateActualRangeChange;
		
		/// <summary>
		/// Command reference to set zoom
		/// </summary>
		private ICommand _zoomCommand;

		/// <summary>
		/// Command reference to select segment
		/// </summary>
		private ICommand _selectSegmentCommand;
		
		/// <summary>
		/// Command reference to move segment boundary
		/// </summary>
		private ICommand _moveSegmentCommand;
		
		/// <summary>
		/// Command reference to select track
		/// </summary>
		private ICommand _selectTrackCommand;

		/// <summary>
		/// Command reference to select all tappets
		/// </summary>
		private ICommand _selectAllCommand;

		/// <summary>
		/// Command reference to create graphical object
		/// </summary>
		private ICommandBase createGraphicalObjectCommand;
		
		/// <summary>
		/// Menu item to perform cut action
		/// </summary>
		private ToolStripMenuItem _contextMenuItemCut;

		/// <summary>
		/// Menu item to perform copy action
		/// </summary>
		private ToolStripMenuItem _contextMenuItemCopy;

		/// <summary>
		/// Menu item to perform paste action
		/// </summary>
		private ToolStripMenuItem _contextMenuItemPaste;

		/// <summary>
		/// Menu item to perform delete action
		/// </summary>
		private ToolStripMenuItem _contextMenuItemDelete;
		
		/// <summary>
		/// Menu item to perform merge action
		/// </summary>
		private ToolStripMenuItem _contextMenuItemMerge;

		/// <summary>
		/// Menu item to perform selectall action
		/// </summary>
		private ToolStripMenuItem _contextMenuItemSelectAll;

		/// <summary>
		/// Contain supported modelId
		/// </summary>
		private List<int> _supportedModelTypeKeys;

		/// <summary>
		/// Helps to track the measure system with resolution and units.
		/// </summary>
		private IMeasureSystemAdapter _measureSystemAdapterX;

		/// <summary>
		/// Display tooltip for reference line
		/// </summary>
		private bool showToolTip;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The hosted graph control.
		/// </summary>
		private UserControl graphControl;
	    #endregion


		#region Properties

        /// <summary>
        /// Gets xy position of cursor
        /// </summary>
        private XYPosition CurrentMousePosition { get; set; }
        
		/// <summary>
		/// Indicating whether the tapped control visible or not to show the toolTip
		/// </summary>
		public bool ControlVisible { get; set; }

		/// <summary>
		/// Gets or sets whether the XScale text to be displayed
		/// </summary>
		public bool ShowXScaleText
		{
			get
			{
				return tappetControl.XScale.ShowScaleText;
			}
			set
			{
				tappetControl.XScale.ShowScaleText = value;
				// Scale text needs a taller band: 50 pixels with text, 10 without.
				tappetControl.XScale.Height = tappetControl.XScale.ShowScaleText ? 50 : 10;
				tappetControl.InvalidateAndUpdateControl(true);
			}
		}

		/// <summary>
		/// gets tappet control height
		/// </summary>
		public int TappetControlHeight
		{
			get
			{
				return this.tappetControl.TappetControlHeight;
			}
		}

		/// <summary>
		/// gets track height
		/// </summary>
		public int TrackHeight
		{
			get
			{
				return this.tappetControl.TrackHeight;
			}
		}

		/// <summary>
		/// gets xscale height
		/// </summary>
		public int XScaleHeight
		{
			get
			{
				return this.tappetControl.XScaleHeight;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Initializes the view with the given session.
		/// </summary>
		/// <param name="session">The view session.</param>
		public override void Initialize(IViewSession session)
		{
			_session = session;
			(_session as IPresenterSession).UserPermissionChanged += OnUserPermissionChanged;
			_presenter = Session.GetPresenter<ITappetPresenter>();
			_graphAdapter = _presenter.GetAdapter<IGraphAdapter>();
			tappetControl = graphControl as ITappetControl;
			// Dropping must be enabled for the drag handlers below to receive tappets.
			graphControl.AllowDrop = true;
			parameters = new Dictionary<ParameterName, object>();
			_numberFactory = (INumberSet)_session.NumberSet;
			// Commands must exist before the shortcuts, menu and events that execute them are
			// registered.
			RegisterCommand();
			RegisterGraphContextMenuItems();
			RegisterAdapter(true);
			RegisterGraphEvents(true);
			RegisterShortcutKeyAction();
			graphControl.Refresh();
			tappetControl.YPaddingPixels = 0;
			tappetControl.TrackHeight = 25;
			tappetControl.MergeableControlPointColor = Color.FromArgb(-5592406);
			tappetControl.SetDefaultColors(new List<Color> { Color.FromArgb(-16777216) }.AsReadOnly());
			tappetControl.SetStartControlPointColors(new List<Color> { Color.FromArgb(-657931) }.AsReadOnly());
			tappetControl.SetEndControlPointColors(new List<Color> { Color.FromArgb(-657931) }.AsReadOnly());
			tappetControl.SelectionColor = Color.FromArgb(2138290687);
			tappetControl.SelectionBorderColor = Color.FromArgb(-16070423);
			tappetControl.ClockColor = Color.FromArgb(-5952982);
			foreach (ITappetTrackAdapter trackAdapter in _graphAdapter.AllTrackAdapters)
			{
				tappetControl.AddTrack(trackAdapter.Id, trackAdapter.Name, trackAdapter.WorkingDirection.ToControlValue(), trackAdapter.IsVisible);
				((INotifyPropertyChanged)trackAdapter).PropertyChanged -= OnTrackAdapterPropertyChanged;
				((INotifyPropertyChanged)trackAdapter).PropertyChanged += OnTrackAdapterPropertyChanged;
			}

			_supportedModelTypeKeys = new List<int>();
			foreach (var validModes in GetValidatedModes(_graphAdapter.SupportedCurves))
			{
				// Model type keys are parsed with the invariant culture. Drag data is compared
				// against them as integers.
				validModes.ToList().ForEach(validModeAttributes =>
					_supportedModelTypeKeys.Add(Convert.ToInt32(validModeAttributes.ModelTypeKey, CultureInfo.InvariantCulture)));
			}

			// Measure systems are applied on Load, once the control has been created and sized.
			Load += TappetView_Load;
			// Permission changes arrive only as events, so the current permission is applied once
			// by hand here.
			OnUserPermissionChanged(this, new UserPermissionChangedEventArgs { Permission = ((IPresenterSession)_session).UserPermission });
		}

		/// <summary>
		/// Switches the control to read only mode depending on the user permission.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Argument containing the permission</param>
		private void OnUserPermissionChanged(object sender, UserPermissionChangedEventArgs e)
		{
			tappetControl.IsInReadOnlyMode = e.Permission == Permission.ReadOnly;
		}

		/// <summary>
		/// Applies the default measure systems when the view is loaded.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event args</param>
		private void TappetView_Load(object sender, EventArgs e)
		{
			ApplyDefaultMeasureSystems();
		}

		/// <summary>
		/// Sets the x scale time based.
		/// </summary>
		/// <param name="timeBased">The value to set.</param>
		public void SetTimeBased(bool timeBased)
		{
			tappetControl.XScale.TimeBased = timeBased;
			IMeasureSystemAdapter xScale;
			xScale = _graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
			tappetControl.XScale.ReferenceVelocity = xScale.ReferenceVelocity.ToDouble();
			InvalidateGraphControl(true);
		}
		
		/// <summary>
		/// Register adapter events
		/// </summary>
		/// <param name="register">register or unregister</param>
		private void RegisterAdapter(bool register)
		{
			// The X measure system is fetched again on every call. Both subscribing and
			// unsubscribing act on the adapter that is currently applied.
			_measureSystemAdapterX = _graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);

            if (register)
            {
				// Handlers are removed before they are added, so calling Register again does not
				// subscribe twice. Removing a handler that is not attached has no effect in .NET.
				UnRegisterAdapter();
				((INotifyPropertyChanged)_graphAdapter).PropertyChanged += OnGraphAdapterPropertyChanged;
				_graphAdapter.GraphicalAdapterCollectionChanged += OnGraphicalAdapterCollectionChanged;
				_graphAdapter.SegmentAdapterCollectionChanged += OnSegmentAdapterCollectionChanged;
				_graphAdapter.AppliedMeasureSystemAdapterCollectionChanged += OnAppliedMeasureSystemAdapterChanged;
				((INotifyPropertyChanged)_measureSystemAdapterX).PropertyChanged += OnDefaultMeasureSystemAdapterPropertyChanged;
				_graphAdapter.ControlUpdationSuspended += OnGraphAdapterControlUpdationSuspended;
				_graphAdapter.ControlUpdationResumed += OnGraphAdapterControlUpdationResumed;
				_graphAdapter.TrackAdapterCollectionChanged += OnTrackAdapterCollectionChanged;
            }
			else
			{
				this.UnRegisterAdapter();
				_graphAdapter.TrackAdapterCollectionChanged -= OnTrackAdapterCollectionChanged;
			}

			tappetControl.XScale.ScaleName = "x";
			tappetControl.XScale.ScaleUnit = _measureSystemAdapterX.Unit;
		}

		/// <summary>
		/// UnRegister all adapter
		/// </summary>
		private void UnRegisterAdapter()
		{
			((INotifyPropertyChanged)_graphAdapter).PropertyChanged -= OnGraphAdapterPropertyChanged;
			_graphAdapter.GraphicalAdapterCollectionChanged -= OnGraphicalAdapterCollectionChanged;
			_graphAdapter.SegmentAdapterCollectionChanged -= OnSegmentAdapterCollectionChanged;
			_graphAdapter.AppliedMeasureSystemAdapterCollectionChanged -= OnAppliedMeasureSystemAdapterChanged;
			((INotifyPropertyChanged)_measureSystemAdapterX).PropertyChanged -= OnDefaultMeasureSystemAdapterPropertyChanged;
			_graphAdapter.ControlUpdationSuspended -= OnGraphAdapterControlUpdationSuspended;
			_graphAdapter.ControlUpdationResumed -= OnGraphAdapterControlUpdationResumed;
		}

		/// <summary>
		/// Register commands and its events
		/// </summary>
		private void RegisterCommand()
		{
			_presenter.InitializeCommands(this);
			_presenter.CommandAdded += OnCommandAdded;
			_createTappetCommand = _presenter.GetCommand("CreateTappet", this.ViewName);
			_setDefaultWidthCommand = _presenter.GetCommand("SetDefaultWidth", this.ViewName);
			_selectTappetCommand = _presenter.GetCommand("SelectTappets", this.ViewName);
			_slideTappetCommand = _presenter.GetCommand("SlideTappet", this.ViewName);
			_selectControlPointCommand = _presenter.GetCommand("SelectTappetControlPoint", this.ViewName);
			_removeGraphicalObjectCommand = _presenter.GetCommand("RemoveGraphicalObject", this.ViewName);
			_mergeTappetsCommand = _presenter.GetCommand("MergeTappets", this.ViewName);
			_moveControlPointCommand = _presenter.GetCommand("MoveTappetControlpoint", this.ViewName);
			_setReferenceLinePositionCommand = _presenter.GetCommand("SetReferenceLinePosition", this.ViewName);
			_updateActualRangeChange = _presenter.GetCommand("UpdateActualRangeChange", this.ViewName);
			_zoomCommand = _presenter.GetCommand("Zoom", this.ViewName);
			_selectSegmentCommand = _presenter.GetCommand("SelectSegment", this.ViewName);
			_moveSegmentCommand = _presenter.GetCommand("MoveSegmentBoundary", this.ViewName);
			_cutGraphicalObjectCommand = _presenter.GetCommand("CutGraphicalObject", this.ViewName);
			_copyGraphicalObjectCommand = _presenter.GetCommand("CopyGraphicalObject", this.ViewName);
			_pasteGraphicalObjectCommand = _presenter.GetCommand("PasteGraphicalObject", this.ViewName);
			_selectTrackCommand = _presenter.GetCommand("SelectTrack", this.ViewName);
			_selectAllCommand = _presenter.GetCommand("SelectAllGraphicalObject", this.ViewName);
			RegisterCommandExecutionNotification(_zoomCommand);
		}

		/// <summary>
		/// Register graph events
		/// </summary>
		/// <param name="register">register or unregister event</param>
		private void RegisterGraphEvents(bool register)
		{
			if (register)
			{
				graphControl.ClientSizeChanged += this.OnGraphScaleSizeChanged;
				tappetControl.CreationStateUpdated += this.OnCreationStateUpdated;
				tappetControl.ActualRangeChanging += this.OnActualRangeChanging;
				tappetControl.ActualRangeChanged += this.OnActualRangeChanged;
				tappetControl.MousePositionChange += this.OnMousePositionChange;
				tappetControl.MousePositionLeave += this.OnMousePositionLeave;
				tappetControl.DragEnter += this.OnGraphDragEnter;
				tappetControl.DragDrop += this.OnGraphDragDrop;
				tappetControl.Zoomed += this.OnZoom;
				tappetControl.ContextMenuOpenning += this.OnGraphContextMenuOpenning;
				tappetControl.GraphicalObjectsUpdating += this.OnGraphicalObjectsUpdating;
				tappetControl.GraphicalObjectsUpdated += this.OnGraphicalObjectsUpdated;
				tappetControl.GraphicalObjectSelectionChanged += this.OnGraphicalObjectSelectionChanged;
				tappetControl.ReferenceLinePositionChanged += this.OnReferenceLinePositionChanged;
				tappetControl.GraphControlActivated += OnGraphControlFocused;
				tappetControl.SegmentObjectUpdating += this.OnSegmentObjectUpdating;
				tappetControl.SegmentObjectUpdated += this.OnSegmentObjectUpdated;
				tappetControl.SegmentSelected += this.OnSegmentSelected;
				tappetControl.ShortcutKeyPress += this.OnShortcutKeyPress;
				tappetControl.MergeTappets += this.OnMergeTappets;
				tappetControl.AspectRatioChanging += this.OnTappetAspectRatioChanging;
				tappetControl.TrackSelectionChanged += this.OnTrackSelectionChanged;
			}
			else
			{
				graphControl.ClientSizeChanged -= this.OnGraphScaleSizeChanged;
				tappetControl.CreationStateUpdated -= this.OnCreationStateUpdated;
				tappetControl.ActualRangeChanging -= this.OnActualRangeChanging;
				tappetControl.ActualRangeChanged -= this.OnActualRangeChanged;
				tappetControl.MousePositionChange -= this.OnMousePositionChange;
				tappetControl.MousePositionLeave -= this.OnMousePositionLeave;
				tappetControl.DragEnter -= this.OnGraphDragEnter;
				tappetControl.DragDrop -= this.OnGraphDragDrop;
				tappetControl.Zoomed -= this.OnZoom;
				tappetControl.ContextMenuOpenning -= this.OnGraphContextMenuOpenning;
				tappetControl.GraphicalObjectsUpdating -= this.OnGraphicalObjectsUpdating;
				tappetControl.GraphicalObjectsUpdated -= this.OnGraphicalObjectsUpdated;
				tappetControl.GraphicalObjectSelectionChanged -= this.OnGraphicalObjectSelectionChanged;
				tappetControl.ReferenceLinePositionChanged -= this.OnReferenceLinePositionChanged;
				tappetControl.GraphControlActivated -= OnGraphControlFocused;
				tappetControl.SegmentSelected -= this.OnSegmentSelected;
				tappetControl.SegmentObjectUpdating -= this.OnSegmentObjectUpdating;
				tappetControl.SegmentObjectUpdated -= this.OnSegmentObjectUpdated;
				tappetControl.SegmentSelected -= this.OnSegmentSelected;
				tappetControl.ShortcutKeyPress -= this.OnShortcutKeyPress;
				tappetControl.MergeTappets -= this.OnMergeTappets;
				tappetControl.AspectRatioChanging -= this.OnTappetAspectRatioChanging;
				tappetControl.TrackSelectionChanged -= this.OnTrackSelectionChanged;
			}
		}

		/// <summary>
		/// Event handler, when graph control scale size was changed.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event args</param>
		private void OnGraphScaleSizeChanged(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Apply default measure system to each scales (x scale based upon presenter configuration).
		/// </summary>
		private void ApplyDefaultMeasureSystems()
		{
			IMeasureSystemAdapter xScale = _graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
			UpdateGraphScale(PScaleType.X, xScale);
			IMeasureSystemAdapter yScale = _graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.Y);
			UpdateGraphScale(PScaleType.Y, yScale);
		}

		/// <summary>
		/// Update graph control with appled measure system adapter
		/// </summary>
		/// <param name="pScaleType">Scae type x or y</param>
		/// <param name="measureSystemAdapter">Applied measure system to x/y scale</param>
		private void UpdateGraphScale(PScaleType pScaleType, IMeasureSystemAdapter measureSystemAdapter)
		{
			ScaleType scaleType = pScaleType.ToScaleType();
			if (pScaleType == PScaleType.X)
			{
				// The full range is set before the actual range, as in
				// LoadAppliedMeasureSystem.
				tappetControl.SetRange(0, scaleType, measureSystemAdapter.RangeMin.ToSingle(), measureSystemAdapter.RangeMax.ToSingle());
				tappetControl.SetActualRange(0, scaleType, measureSystemAdapter.ActualRangeMin.ToSingle(), measureSystemAdapter.ActualRangeMax.ToSingle());
			}
			else
			{
				// The Y scale does not follow a measure system. It is fixed to 0..2 for the track
				// lanes.
				tappetControl.SetActualRange(0, ScaleType.Y, 0, 2);
			}
		}

		/// <summary>
		/// Handles the tappet control chart area zoom event.
		/// </summary>
		/// <param name="sender">The tappet control chart area.</param>
		/// <param name="e">The <see cref="SelectionRectangleChangedEventArgs"/> instance containing the event data.</param>
		private void OnZoom(object sender, SelectionRectangleChangedEventArgs e)
		{
			// The zoom handler builds its own dictionary instead of the shared field. This keeps
			// it separate from commands run by other handlers.
			var parameters = new Dictionary<ParameterName, object>
				             {
				             	{
									ParameterName.LeftTopXAxisPosition, this._numberFactory.CreateNumber(e.LeftTop.X)
				             	},
				             	{
									ParameterName.BottomRightXAxisPosition, 
									this._numberFactory.CreateNumber(e.BottomRight.X)
				             	},
								{
									ParameterName.IsLastZoomOut, e.IsLastZoomOut
								}
				             };
			{
				// Zoom runs between SuspendUpdate and ResumeUpdate through the notifications
				// registered for it. The control repaints once afterwards.
				this._zoomCommand.Execute(this, parameters);
				if (this.ZoomActualRangeSettingsChanged != null)
				{
					// Listeners get the zoomed X range only after the zoom command has run.
					var actualRangeArgs = new ActualRangeChangedEventArgs(ScaleType.X, e.LeftTop.X, e.BottomRight.X);
					this.ZoomActualRangeSettingsChanged(sender, actualRangeArgs);
				}
			}
		}
		
		/// <summary>
		/// Mouse position changed event handler for graph control
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Argument containing mouse position</param>
		private void OnMousePositionChange(object sender, MousePositionChangeEventArgs e)
		{
			XPosition xValue = MiscHelper.GetScrollXValue(this._numberFactory.CreateNumber(e.MousePosition.X), e.XResolution);
			XPosition yValue = MiscHelper.GetScrollXValue(this._numberFactory.CreateNumber(e.MousePosition.Y), e.YResolution);
			var xyPosition = new XYPosition(xValue, yValue);
			CurrentMousePosition = xyPosition;

			SegmentCoordinatesChangedEventArgs mouseChangeNotification = new SegmentCoordinatesChangedEventArgs(
				ViewName,
				xyPosition,
				tappetControl.XScale.ScaleUnit,
				0, //Y- value indicates the Y-scale of tappet which always 0
				e.Index);
			
			//Check for the curve view to which the event to be notified
			if (this.MousePositionChangeOnView != null)
			{
				this.MousePositionChangeOnView.Invoke(this, mouseChangeNotification);
			}
		}

        /// <summary>
        /// Occurs when X/Y actual range changes.
        /// </summary>
        /// <param name="sender">Invoker object</param>
        /// <param name="e">ActualRangeChangedEventArgs contains scale type, actual min and max</param>
        private void OnActualRangeChanging(object sender, ActualRangeChangedEventArgs e)
        {
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
			parameters.Add(ParameterName.ScaleType, e.ScaleType);
            parameters.Add(ParameterName.ActualMin, e.ActualMin);
            parameters.Add(ParameterName.ActualMax, e.ActualMax);
            parameters.Add(ParameterName.PreviousActualMin, e.PreviousActualMin);
            parameters.Add(ParameterName.PreviousActualMax, e.PreviousActualMax);
            this._updateActualRangeChange.Execute(this, parameters);
        }

        /// <summary>
        /// Occurs when X/Y actual range changes.
        /// </summary>
        /// <param name="sender">Invoker object</param>
        /// <param name="e">ActualRangeChangedEventArgs contains scale type, actual min and max</param>
        private void OnActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
        {
			Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>();
			parameters.Add(ParameterName.ScaleType, e.ScaleType);
			parameters.Add(ParameterName.ActualMin, e.ActualMin);
			parameters.Add(ParameterName.ActualMax, e.ActualMax);
			parameters.Add(ParameterName.PreviousActualMin, e.PreviousActualMin);
			parameters.Add(ParameterName.PreviousActualMax, e.PreviousActualMax);
			this._updateActualRangeChange.Execute(this, parameters);
		}

		/// <summary>
		/// Handles the PropertyChanged event of the _graphAdapter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"></see> instance containing the event data.</param>
		private void OnGraphAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
				// Refreshing blocks re-entry while the control is being updated from adapter
				// changes. This keeps control events raised by these updates from feeding back
				// into the adapters. The finally block always clears it, including on early
				// return.
				if (Refreshing)
				{
					return;
				}
				Refreshing = true;
				AdapterPropertyChangedEventArgs adapterArgs = e as AdapterPropertyChangedEventArgs;
				if (adapterArgs != null)
				{
					IGraphAdapter graphAdapter = adapterArgs.Adapter as IGraphAdapter;
					if (graphAdapter != null)
					{
						switch (e.PropertyName)
						{
							case "ModelTypeKey":
								{
									// The selection mode id maps to the shared SelectionMode
									// instance. Any other key creates a draw mode for that model
									// type.
									if (graphAdapter.ModelTypeKey == GraphDrawMode.SelectionMode.ModeId)
									{
										tappetControl.DrawMode = GraphDrawMode.SelectionMode;
									}
									else
									{
										tappetControl.DrawMode = new GraphDrawMode(graphAdapter.ModelTypeKey);
										tappetControl.InvalidateAndUpdateControl(false);
									}
									break;
								}
							case "IsReferenceLineVisible":
							case "ReferenceLinePosition":
								{
									tappetControl.ReferenceLineColor = Color.FromArgb(-16777088);
									// The adapter position is applied only for a visible line in
									// manual mode. In auto mode, SetReferenceLinePosition owns the
									// line.
									if (tappetControl.ShowScaleReferenceLine && !tappetControl.AutoReferenceMode)
									{
										var toolTipDatas = new List<ToolTipData>();
										var rulerValue = graphAdapter.RulerValue;
										// The X tooltip is added only when the ruler reports a
										// horizontal displacement. Otherwise the line is placed
										// with an empty tooltip list.
										if (rulerValue?.HorizontalDisplacement != null)
										{
											toolTipDatas.Add(
									 new ToolTipData
									{
										Caption = "X",
										CaptionFont =
											new Font(
											SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Bold),
										CaptionForeColor = Color.Black,
										Value = graphAdapter.RulerValue.HorizontalDisplacement.ToString(),
										ValueFont =
											new Font(
											SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
										ValueForeColor = Color.Black,
										Unit = graphAdapter.RulerValue.HorizontalDisplacementUnit,
										UnitFont =
											new Font(
											SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
										UnitForeColor = Color.Black
									});
										}

										tappetControl.SetReferenceLinePosition(
											new PointF(
												graphAdapter.ReferenceLinePosition.X.ToSingle(),
												graphAdapter.ReferenceLinePosition.Y.ToSingle()), toolTipDatas.ToArray(), true);
										this.InvalidateGraphControl(false);
									}
									break;
								}
							case "IsZoomEnabled":
								{
									tappetControl.ZoomEnabled = graphAdapter.IsZoomEnabled;
									break;
								}
										  
							case "IsSegmentLocked":
								{
										tappetControl.SegmentLock = graphAdapter.IsSegmentLocked;
                                    break;
								}
						}
					}
					ITappetTrackAdapter trackAdapter = adapterArgs.Adapter as ITappetTrackAdapter;
					if (trackAdapter != null)
					{
						// For a track adapter, only the IsSelected property is mirrored to the
						// control. Every other property returns here.
						if (e.PropertyName != "IsSelected")
						{
							return;
						}
						tappetControl.SelectTrack(trackAdapter.Id, trackAdapter.IsSelected);
					}
				}
			}
			finally
			{
				Refreshing = false;
			}
		}
        /// <summary>
        /// Triggered when there no mouse on clip control
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>
        private void OnMousePositionLeave(object sender, EventArgs e)
		{
			MouseLeaveGraphPanel?.Invoke(this, e);
		}
		/// <summary>
		/// Handles the PropertyChanged event of the segment adapter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"></see> instance containing the event data.</param>
		private void OnSegmentAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
				if (Refreshing)
				{
					return;
				}
				Refreshing = true;
				AdapterPropertyChangedEventArgs adapterArgs = e as AdapterPropertyChangedEventArgs;
				if (adapterArgs != null)
				{
					var segmentAdapter = adapterArgs.Adapter as ISegmentAdapter;
					if (segmentAdapter != null)
					{
						ISegment segment = tappetControl.GetSegment(segmentAdapter.SegmentId);
						PointF[] segmentControlPoints = GetSegmentControlPoints(segmentAdapter.Position,
																				  segmentAdapter.EndPosition);
						switch (e.PropertyName)
						{
							case "IsSelected":
								IControllableObject controllableObject = segment.GetCapabilityModule<IControllableObject>();
								if (controllableObject!=null)
								{
									// Control points are reset from the adapter before selection
									// is shown. The selected point is then placed on current
									// coordinates.
									controllableObject.SetControlPoints(segment, segmentControlPoints);
								}

								tappetControl.SelectSegment(segmentAdapter.SegmentId, segmentAdapter.IsSelected);
								var leftHighLight = segmentAdapter.IsSelected;
								// The right neighbour segment is highlighted only when this
								// segment is selected and both segments' component adapters are in
								// the Highlighted state.
								if (this._graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId).IsSelected !=
								    SelectionState.Highlighted)
								{
									leftHighLight = false;
								}

								if (segmentAdapter.RightSegmentAdapter != null)
								{
									if (this._graphAdapter.GetComponentAdapterBySegmentId(
											segmentAdapter.RightSegmentAdapter.SegmentId).IsSelected !=
										SelectionState.Highlighted)
									{
										leftHighLight = false;
									}

									tappetControl.ChangeSegmentColor(
										segmentAdapter.RightSegmentAdapter.SegmentId, leftHighLight);
								}

								if (controllableObject != null)
								{
									// The start control point, index 0, is marked selected at the
									// segment's start position.
									controllableObject.SetControlPointLocation(
										segment, Selection.Selected, 0, segmentControlPoints[0], segmentControlPoints[0]);
								}
								this.InvalidateGraphControl(false);
								break;
							case "Boundary":
								segment.GetCapabilityModule<IControllableObject>()?.SetControlPoints(segment, segmentControlPoints);
								// The boundary is given as start position and width, not start and
								// end.
								tappetControl.SetBoundary(segmentAdapter.SegmentId, segmentAdapter.Position.ToSingle(), segmentAdapter.Width.ToSingle());
								// The end position tooltip appears only for a selected segment and
								// when a ruler unit is available. A selection change alone shows
								// no tooltip.
								if (segmentAdapter.EndPosition != null && this._graphAdapter != null && this._graphAdapter.RulerValue != null &&
									this._graphAdapter.RulerValue.HorizontalDisplacementUnit != null && segmentAdapter.IsSelected)
								{
									List<ToolTipData> toolTipDatas = new List<ToolTipData>
									                                 {
									                                 	new ToolTipData
									                                 		{
									                                 			Caption = "X",
									                                 			CaptionFont =
									                                 				new Font(
									                                 				SystemFonts.MenuFont.FontFamily.Name, 8,
									                                 				FontStyle.Bold),
									                                 			CaptionForeColor = Color.Black,
									                                 			Value =
									                                 				segmentAdapter.EndPosition.ToString(),
									                                 			ValueFont =
									                                 				new Font(
									                                 				SystemFonts.MenuFont.FontFamily.Name, 8,
									                                 				FontStyle.Regular),
									                                 			ValueForeColor = Color.Black,
									                                 			Unit =
									                                 				this._graphAdapter.RulerValue.
									                                 					HorizontalDisplacementUnit,
									                                 			UnitFont =
									                                 				new Font(
									                                 				SystemFonts.MenuFont.FontFamily.Name, 8,
									                                 				FontStyle.Regular),
									                                 			UnitForeColor = Color.Black
									                                 		}
									                                 };

									// The tooltip follows the last known mouse position. It is
									// shown only after a mouse move has set X and when the line is
									// not in auto mode.
									if (this.CurrentMousePosition.X != null && !tappetControl.AutoReferenceMode)
                                    {
										tappetControl.UpdateToolTip(
											this.CurrentMousePosition.ToPointF(),
											ToolTipPriority.High, toolTipDatas.ToArray());
									}

								}
								this.InvalidateGraphControl(false);
								break;
							case "Index":
								// Changing the index can change which segment is last. The whole
								// control is then redrawn with forced validation.
								segment.CheckLastSegment(segment.Id.Id);
								this.InvalidateGraphControl(true);
								break;
						}
					}
				}
			}
			finally
			{
				Refreshing = false;
			}
		}

		/// <summary>
		/// Gets segment control points.
		/// </summary>
		/// <param name="startPosition">segment start cross hair position</param>
		/// <param name="endPosition">segment end cross hair position</param>
		/// <returns>The start and end control points of the segment</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		protected PointF[] GetSegmentControlPoints(XPosition startPosition, XPosition endPosition)
		{
			PointF[] points =
			{
				new PointF(startPosition.ToSingle(),0),
				new PointF(endPosition.ToSingle(),0)
			};
			return points;
		}

		/// <summary>
		/// Update graph control when adapter changed
		/// </summary>
		/// <param name="forceValidate">true or false to force entire control validation</param>
		private void InvalidateGraphControl(bool forceValidate)
		{
			// This may run before Initialize has set tappetControl; it then does nothing.
			tappetControl?.InvalidateAndUpdateControl(forceValidate);
		}

		/// <summary>
		/// Make contactor control to visible and update control
		/// </summary>
		public override void ShowView()
		{
			this.Visible = true;
			this.InvalidateGraphControl(true);
		}

		/// <summary>
		/// Even Handler when graphical adapter collection changed
		/// </summary>
		/// <param name="sender">Sender Object</param>
		/// <param name="e">Argument containing componenet Id</param>
		private void OnGraphicalAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			ITappetAdapter graphicalObjectAdapter = e.Element as ITappetAdapter;
			if (graphicalObjectAdapter == null)
			{
				return;
			}
			switch (e.Action)
			{
				case CollectionChangeAction.Add:

					{
						//Register to property changed event and create corresponding graphical object
						((INotifyPropertyChanged)graphicalObjectAdapter).PropertyChanged += this.OnGraphicalObjectAdapterPropertyChanged;
						int trackId = _graphAdapter.GetTrackIdOfTappet(graphicalObjectAdapter.ComponentId);
						// Tappets created from the adapter can be moved and edited.
						const Operabilities operabilities = Operabilities.Move | Operabilities.Edit;
						// DrawMode is switched to the adapter's model type only while the tappet
						// object is created. It is then set back to SelectionMode.
						tappetControl.DrawMode = new GraphDrawMode(graphicalObjectAdapter.ModelTypeKey);
						// The track id is looked up again here. Without a track adapter, no object
						// is created and the draw mode stays at the model type.
						var trackAdapter = this._graphAdapter.GetTrackAdapter(this._graphAdapter.GetTrackIdOfTappet(graphicalObjectAdapter.ComponentId));
						if (trackAdapter != null)
						{
							var contactorObject = tappetControl.CreateTappetObject(trackId, graphicalObjectAdapter.ComponentId, 0, operabilities, true);
							if (contactorObject != null)
							{
								// A tappet added to a hidden track starts invisible so it matches
								// its track.
								if (!trackAdapter.IsVisible)
								{
									contactorObject.IsVisible = false;
								}
								contactorObject.GetCapabilityModule<IControllableObject>()?.SetControlPoints(contactorObject, graphicalObjectAdapter.ControlPoints.ToPointFArray());
								contactorObject.SetInternalPoints(graphicalObjectAdapter.InternalPoints.ToPointFArray());
								contactorObject.IsLeftMergeable = graphicalObjectAdapter.IsLeftMergable;
								contactorObject.IsRightMergeable = graphicalObjectAdapter.IsRightMergable;
							}
							tappetControl.DrawMode = GraphDrawMode.SelectionMode;
							tappetControl.InvalidateAndUpdateControl(true);
						}
						break;
					}
				case CollectionChangeAction.Remove:
					((INotifyPropertyChanged)graphicalObjectAdapter).PropertyChanged -= this.OnGraphicalObjectAdapterPropertyChanged;
					tappetControl.RemoveTappet(graphicalObjectAdapter.ComponentId);
					tappetControl.InvalidateAndUpdateControl(true);
					break;
			}
		}

		private void OnAppliedMeasureSystemAdapterChanged(object sender, CollectionChangeEventArgs e)
		{
			AppliedMeasureSystemAdapterRegistrationArgs args = e as AppliedMeasureSystemAdapterRegistrationArgs;
			if (args == null)
			{
				return;
			}
			switch (args.Action)
			{
				case CollectionChangeAction.Add:
					((INotifyPropertyChanged)args.MeasureSystemAdapter).PropertyChanged += this.OnDefaultMeasureSystemAdapterPropertyChanged;
					this.LoadAppliedMeasureSystem(args.PScale, args.MeasureSystemAdapter);
					break;
				case CollectionChangeAction.Remove:
					((INotifyPropertyChanged)args.MeasureSystemAdapter).PropertyChanged -= this.OnDefaultMeasureSystemAdapterPropertyChanged;
					break;
			}
		}

		/// <summary>
		/// Load a new measure system to a specific scale type.
		/// </summary>
		/// <param name="mScaleType">Scale type x/y</param>
		/// <param name="measureSystemAdapter">Measure system adapter</param>
		private void LoadAppliedMeasureSystem(PScaleType mScaleType, IMeasureSystemAdapter measureSystemAdapter)
		{
			if (mScaleType == PScaleType.X)
			{
				tappetControl.XScale.ScaleName = measureSystemAdapter.Name;
				// A user-defined unit takes precedence over the measure system's own unit.
				if(!string.IsNullOrEmpty(measureSystemAdapter.UserDefinedUnit))
				{
					tappetControl.XScale.ScaleUnit = measureSystemAdapter.UserDefinedUnit;
				}
				else
				{
					tappetControl.XScale.ScaleUnit = measureSystemAdapter.Unit;
				}
				// The full range is set before the visible actual range, so the actual range is
				// applied after its bounds.
				tappetControl.SetRange(0, mScaleType.ToScaleType(), measureSystemAdapter.RangeMin.ToSingle(), measureSystemAdapter.RangeMax.ToSingle());
				tappetControl.SetActualRange(0, mScaleType.ToScaleType(), measureSystemAdapter.ActualRangeMin.ToSingle(), measureSystemAdapter.ActualRangeMax.ToSingle());
				tappetControl.InvalidateAndUpdateControl(true);
			}
		}

		/// <summary>
		/// Handles the PropertyChanged event of the _graphicalObjectAdapter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"></see> instance containing the event data.</param>
		private void OnGraphicalObjectAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
				if (Refreshing)
				{
					return;
				}
				// The same Refreshing guard is used as in the other adapter handlers. Only one
				// adapter-to-control update runs at a time.
				Refreshing = true;
				AdapterPropertyChangedEventArgs adapterArgs = e as AdapterPropertyChangedEventArgs;
				ITappetAdapter tappetAdapter = adapterArgs?.Adapter as ITappetAdapter;
				if (tappetAdapter != null)
				{
					ITappet tappetObject =
						tappetControl.GetGraphicalObject(tappetAdapter.ComponentId, 0) as ITappet;
					if (tappetObject != null)
					{
						switch (e.PropertyName)
						{
							case "IsSelected":
								tappetControl.SelectGraphicalObject(tappetAdapter.ComponentId, 0,
																	tappetAdapter.IsSelected.GetVisibilityState(
																		SelectionState.Selected), false);
								break;
							case "SelectedControlPointIndex":
								IControllableObject controllableObject = tappetObject.GetCapabilityModule<IControllableObject>();
								if (controllableObject == null)
								{
									break;
								}
								// A SelectedControlPointIndex of -1 means no point is selected.
								// Any other value indexes into ControlPoints.
								if (tappetAdapter.SelectedControlPointIndex == -1)
								{
									controllableObject.SetControlPointLocation(
										tappetObject, Selection.Deselected,
										-1);
								}
								else
								{
									PointF selectedControlPoints =
										tappetAdapter.ControlPoints[
											tappetAdapter.SelectedControlPointIndex].ToPointF();
									controllableObject.SetControlPointLocation(
										tappetObject, Selection.Selected,
										tappetAdapter.SelectedControlPointIndex,
										selectedControlPoints, selectedControlPoints);
								}
								break;
							case "ControlPoints":
								IControllableObject controllableModule = tappetObject.GetCapabilityModule<IControllableObject>();

								if (controllableModule != null)
								{
									controllableModule.SetControlPoints(tappetObject, tappetAdapter.ControlPoints.ToPointFArray());
									// Internal points are taken from InternalPoints, as on
									// creation.
									tappetObject.SetInternalPoints(tappetAdapter.InternalPoints.ToPointFArray());
								}
								
								break;
							case "IsLeftMergable":
								tappetObject.IsLeftMergeable = tappetAdapter.IsLeftMergable;
								break;
							case "IsRightMergable":
								tappetObject.IsRightMergeable = tappetAdapter.IsRightMergable;
								break;
						}
						tappetControl.InvalidateAndUpdateControl(false);
					}
				}
			}
			finally
			{
				Refreshing = false;
			}
		}

		/// <summary>
		/// Handles the PropertyChanged event of the _trackAdapter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"></see> instance containing the event data.</param>
		private void OnTrackAdapterPropertyChanged(object sender, AdapterPropertyChangedEventArgs e)
		{
			try
			{
				if (e != null)
				{
					AdapterPropertyChangedEventArgs adapterArgs = e;
					var trackAdapter = adapterArgs.Adapter as ITappetTrackAdapter;
					if (trackAdapter != null)
					{
						if (e.PropertyName != "IsSelected")
						{
							return;
						}
						tappetControl.SelectTrack(trackAdapter.Id, trackAdapter.IsSelected);
					}
				}
			}
			finally
			{
				Refreshing = false;
			}
		}
        /// <summary>
        /// Callback for the graphical object updating event.
        /// </summary>
        /// <param name="sender">Invoker of event</param>
        /// <param name="e">Contains the updated data</param>
        private void OnGraphicalObjectsUpdating(object sender, GraphicalObjectsUpdatingEventArgs e)
        {
            // Every position sent to the commands uses the Y scale's RangeMax as its Y value. Only
            // X carries meaning on this view.
            XPosition controlRange = _graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.Y).RangeMax;

            switch (e.UpdationType)
            {
                case UpdationType.Move:
                    {
                        // parameters is a shared field, so it is cleared before each use. Entries
                        // from a previous command would otherwise be sent along.
                        parameters.Clear();
                        parameters.Add(ParameterName.TappetObjectIds, e.ObjectIds.Select(o => o.Id).ToArray());
                        parameters.Add(ParameterName.StartXPosition, new XYPosition(e.StartLocation.ToPointXY(_numberFactory).X, controlRange));
                        // LastUpdatedXPosition comes from PreviousLocation, so each callback
                        // covers only the step since the previous mouse event. For example, start
                        // 10, previous 14 and current 15 gives a step of one unit.
                        parameters.Add(ParameterName.LastUpdatedXPosition, new XYPosition(e.PreviousLocation.ToPointXY(_numberFactory).X, controlRange));
                      // The present position is the current mouse location in X.
                      parameters.Add(ParameterName.PresentUpdatedXPosition, new XYPosition(e.CurrentLocation.ToPointXY(_numberFactory).X,controlRange));
                        parameters.Add(ParameterName.GraphdataCalculationMode, GraphDataCalculationMode.ByCallbackAndUpdate);
                        this._slideTappetCommand.Execute(this, parameters);
                        break;
                    }
                case UpdationType.ControlPointMove:
                    if (e.ObjectIds.Count > 0)
                    {
                        parameters.Clear();
                        parameters.Add(ParameterName.TappetObjectId, e.ObjectIds[0].Id);
                        parameters.Add(ParameterName.StartXPosition, new XYPosition(e.StartLocation.ToPointXY(_numberFactory).X, controlRange));
                    parameters.Add(ParameterName.PresentUpdatedXPosition, new XYPosition(e.CurrentLocation.ToPointXY(_numberFactory).X, controlRange));

                        parameters.Add(ParameterName.ControlPointIndex, e.ControlPointIndex);
                        parameters.Add(ParameterName.GraphdataCalculationMode, GraphDataCalculationMode.ByCallbackAndUpdate);
                        this._moveControlPointCommand.Execute(this, parameters);
                    }
                    break;
            }
        }

		/// <summary>
		/// Callback for graphical object updated event.
		/// </summary>
		/// <param name="sender">Invoker of event</param>
		/// <param name="e">Contains the updated data</param>
		private void OnGraphicalObjectsUpdated(object sender, GraphicalObjectsUpdatedEventArgs e)
		{
			XPosition controlRange =
				_graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.Y).RangeMax;

            switch (e.UpdationType)
			{
				case UpdationType.ControlPointMoveEnd:
					{
						parameters.Clear();
						parameters.Add(ParameterName.TappetObjectId, e.ObjectIds[0].Id);
                        parameters.Add(ParameterName.ControlPointIndex, e.ControlPointIndex);
						this._selectControlPointCommand.Execute(this, parameters);
						break;
					}
				case UpdationType.ControlPointMove:
				{
						// Control point drags report back to listeners only once the control is in
						// PostCreate. A drag that is part of creating a new tappet does not
						// notify.
						var isNotifyOnDrag = (graphControl as IGraphControl).CreationState==CreationState.PostCreate;
					parameters.Clear();
					parameters.Add(ParameterName.TappetObjectId, e.ObjectIds[0].Id);
					parameters.Add(ParameterName.StartXPosition, new XYPosition(e.StartLocation.ToPointXY(_numberFactory).X, controlRange));
                    parameters.Add(ParameterName.PresentUpdatedXPosition, new XYPosition(e.CurrentLocation.ToPointXY(_numberFactory).X, controlRange));

                    parameters.Add(ParameterName.ControlPointIndex, e.ControlPointIndex);
						parameters.Add(ParameterName.GraphdataCalculationMode, GraphDataCalculationMode.ByUpdate);
						// Passing isNotifyOnDrag decides whether this control point move notifies
						// listeners.
						this._moveControlPointCommand.Execute(this, parameters, isNotifyOnDrag);
				}
				break;
                case UpdationType.MoveStart:
					{
						foreach (var id in e.ObjectIds)
						{
							var contactorObject = (tappetControl.GetGraphicalObject(id.Id, id.SubId) as IGraphicalElement);
							
                            // Tappets are marked ready to slide for the whole drag. MoveEnd clears
                            // the flag again.
                            contactorObject.GetCapabilityModule<ISlidableObject>().SetReadyToSlide((true));
						}
						break;
					}
                case UpdationType.Move:
                    {
						parameters.Clear();
                        parameters.Add(ParameterName.TappetObjectIds, e.ObjectIds.Select(o => o.Id).ToArray());
                        parameters.Add(ParameterName.StartXPosition, new XYPosition(e.StartLocation.ToPointXY(_numberFactory).X, controlRange));
                        // On the final Move update, LastUpdatedXPosition and
                        // PresentUpdatedXPosition both come from CurrentLocation. Together with
                        // ByUpdate, this commits the slide at its end point without adding another
                        // step. The Updating handler instead passes PreviousLocation as the last
                        // position.
                        parameters.Add(ParameterName.LastUpdatedXPosition, new XYPosition(e.CurrentLocation.ToPointXY(_numberFactory).X, controlRange));
                        parameters.Add(ParameterName.PresentUpdatedXPosition, new XYPosition(e.CurrentLocation.ToPointXY(_numberFactory).X, controlRange));
                        parameters.Add(ParameterName.GraphdataCalculationMode, GraphDataCalculationMode.ByUpdate);
						this._slideTappetCommand.Execute(this, parameters, true);
						break;
					}
                case UpdationType.MoveEnd:
					{
						foreach (var id in e.ObjectIds)
						{
							var contactorObject = (tappetControl.GetGraphicalObject(id.Id, id.SubId) as IGraphicalElement);
							contactorObject.GetCapabilityModule<ISlidableObject>().SetReadyToSlide((false));
						}
						break;
					}
			}
		}

		/// <summary>
		/// This event called when the reference line position is changed in the graph control
		/// </summary>
		/// <param name="sender">invoker</param>
		/// <param name="e">argument containing the changed position of reference line</param>
		/// <remarks>positions are already converted to unit system in the graphcontrol. This event handler excutes set reference line command</remarks>
		private void OnReferenceLinePositionChanged(object sender, ReferenceLinePositionEventArgs e)
		{ 
			Dictionary<ParameterName, object> parameters =
				new Dictionary<ParameterName, object>
				{
					{
						ParameterName.ReferenceLinePosition,
						new XYPosition(
							this._numberFactory.CreateNumber(e.XPosition),
							this._numberFactory.CreateNumber(e.YPosition))
					},
					{ParameterName.SegmentId, e.UnderlyingSegmentId}
				};

			this._setReferenceLinePositionCommand.Execute(this, parameters);
		}

		/// <summary>
		/// This event called when the focus changed to Contactor graph control 
		/// </summary>
		/// <param name="sender">sender invoker</param>
		/// <param name="e">event argument</param>
		private void OnGraphControlFocused(object sender, EventArgs e)
		{
			// Focus in the graph control activates this view, with null event args.
			OnActivate?.Invoke(this, null);
		}

		/// <summary>
		/// Handles the PropertyChanged event of the _defaultMeasureSystemAdapter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"></see> instance containing the event data.</param>
		private void OnDefaultMeasureSystemAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Name":
					IMeasureSystemAdapter xScale = this._graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
					// Property changes from measure systems other than the applied X one are not
					// applied to the scale. The control is still redrawn.
					if (xScale.Equals(sender))
					{
						tappetControl.XScale.ScaleName = xScale.Name;
					}
					tappetControl.InvalidateAndUpdateControl(true);
					break;
				case "ResetActualRange":
					IMeasureSystemAdapter meaXScale =
						this._graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
					if (meaXScale.Equals(sender))
					{
						tappetControl.SetActualRange(
							0, ScaleType.X, meaXScale.ActualRangeMin.ToSingle(), meaXScale.ActualRangeMax.ToSingle());
					}
					tappetControl.InvalidateAndUpdateControl(true);
					break;
				case "ActualRange":
					IMeasureSystemAdapter actXscale =
						this._graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
					if (actXscale.Equals(sender))
					{
						tappetControl.SetActualRange(
							0, ScaleType.X, actXscale.ActualRangeMin.ToSingle(), actXscale.ActualRangeMax.ToSingle());
					}
					tappetControl.InvalidateAndUpdateControl(true);
					break;
				case "Range":
					IMeasureSystemAdapter rXscale = this._graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
					if (rXscale.Equals(sender))
					{
						tappetControl.SetRange(0, ScaleType.X, rXscale.RangeMin.ToSingle(), rXscale.RangeMax.ToSingle());
					}
					tappetControl.InvalidateAndUpdateControl(true);
					break;
				case "TraverseType":
					IMeasureSystemAdapter traverseXscale = this._graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
					if (traverseXscale.Equals(sender))
					{
						tappetControl.SetXScaleTraverseType(traverseXscale.TraverseType.ToControlValue());
					}
					break;
				case "ReferenceVelocity":
					IMeasureSystemAdapter xref =
						this._graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
					// The reference velocity is copied from the applied X system whatever the
					// sender is.
					tappetControl.XScale.ReferenceVelocity = xref.ReferenceVelocity.ToDouble();
					break;
			}
		}
		/// <summary>
		/// Called on dragenter
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument</param>
		private void OnGraphDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ControlDragData)))
			{
				var tappetDragDats = (ControlDragData)e.Data.GetData(typeof(ControlDragData));
				if (tappetDragDats != null)
				{
					// Only drag data whose draw mode is one of the supported model types is
					// accepted, as a copy. Anything else gets DragDropEffects.None.
					if (this._supportedModelTypeKeys.Contains(Convert.ToInt32(tappetDragDats.CurveDrawMode, CultureInfo.InvariantCulture)))
					{
						//This event call is to allow the drop to happen
						e.Effect = DragDropEffects.Copy;
						return;
					}
				}
			}
			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Called on dragdrop
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument</param>
		private void OnGraphDragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ControlDragData)))
			{
				var tappetDragDats = (ControlDragData)e.Data.GetData(typeof(ControlDragData));
				if (tappetDragDats != null)
				{
					//Check whether the support mode types are matching or not
					if (this._supportedModelTypeKeys.Contains(Convert.ToInt32(tappetDragDats.CurveDrawMode, CultureInfo.InvariantCulture)))
					{
						// Only a tappet drag event carries the target track. A plain DragEventArgs
						// drop creates nothing.
						TappetDragEventArgs tappetArgs = e as TappetDragEventArgs;
						if (tappetArgs != null)
						{
							parameters.Clear();
							// NewId carries the target track id for the create command.
							parameters.Add(ParameterName.NewId, tappetArgs.TrackId);
							parameters.Add(ParameterName.GraphModelTypeKey, CurveDrawMode.CurveTappet);
							parameters.Add(ParameterName.TappetXPosition, this._numberFactory.CreateNumber(tappetArgs.XPosition));
							// A dropped tappet gets a width of 20 in the number set's units.
							parameters.Add(ParameterName.TappetWidth, this._numberFactory.CreateNumber(20));
							this._createTappetCommand.Execute(this, parameters, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called on any new command added to presenter.
		/// </summary>
		/// <remarks>To get the command in order to create graphical object by the graphControl</remarks>
		/// <param name="sender">sender object</param>
		/// <param name="eventArgs">event argument containing the newly added command</param>
		private void OnCommandAdded(object sender, CommandCollectionChangedEventArgs eventArgs)
		{
			ICommandBase command = eventArgs.Command;
			// Only a CreateGraphicalObject command that belongs to a ParentGraphView is kept.
			// Same-named commands of other views are ignored.
			if (this._presenter.GetRelatedView(command) is ParentGraphView)
			{
				if (command.Name == "CreateGraphicalObject")
				{
					this.createGraphicalObjectCommand = command;
				}
			}
		}

		/// <summary>
		/// CallBack event when creation state updated
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument</param>
		private void OnCreationStateUpdated(object sender, CreationStateUpdatedEventArgs e)
		{
			var tappetCreationStateUpdatedEventArgs = e as TappetCreationStateUpdatedEventArgs;
			if (tappetCreationStateUpdatedEventArgs != null)
			{
				// The creation path depends on the graph model key. Symmetric creates through the
				// command captured from the parent graph view. CurveTappet creates on PreCreate.
				// Other modes correct the width on PostCreate.
				if (this._graphAdapter.ModelTypeKey == (int)CurveDrawMode.Symmetric)
				{
					this.parameters.Clear();
					this.parameters.Add(ParameterName.GraphicalObjectPosition, e.ClickedPoint.ToPointXY(this._numberFactory));
					this.parameters.Add(ParameterName.GraphModelTypeKey, this._graphAdapter.ModelTypeKey);
					// createGraphicalObjectCommand is set only through OnCommandAdded. It stays
					// null until the presenter adds a CreateGraphicalObject command for a
					// ParentGraphView.
					this._presenter.ExecuteIndirectCommand(this.createGraphicalObjectCommand, this.parameters, true);
				}
				else if (this._graphAdapter.ModelTypeKey == (int)CurveDrawMode.CurveTappet)
				{
					var tappetControl = this.graphControl as ITappetControl;
					
					if (tappetControl != null && e.CreationState == CreationState.PreCreate)
					{
						this.parameters.Clear();
						this.parameters.Add(ParameterName.NewId, tappetCreationStateUpdatedEventArgs.TrackId);
						this.parameters.Add(ParameterName.TappetXPosition, this._numberFactory.CreateNumber( e.ClickedPoint.X) );
						this._createTappetCommand.Execute(this, parameters, true);
					}
				}
				else
				{
					var tappetControl = this.graphControl as ITappetControl;
					if (tappetControl != null && e.CreationState == CreationState.PostCreate)
					{
						var tappetAdapter = ((this._graphAdapter.GetSelectedTappetAdapterByTrackId(tappetCreationStateUpdatedEventArgs.TrackId))).FirstOrDefault();
						if (tappetAdapter != null)
						{
							// A tappet narrower than the X scale's minimum resolution is widened.
							// The default width is set from MaxResolution. Example: end 10.2,
							// start 10.0 and MinResolution 0.5 gives a width of 0.2, which
							// triggers the reset.
							if (
								!MiscHelper.Abs(tappetAdapter.EndPosition.X.Sub(tappetAdapter.Position.X)).IsGreaterOrEqualThan(
									tappetControl.XScale.MinResolution))
							{
								parameters.Clear();
								parameters.Add(ParameterName.UserDefaultResolution, this._numberFactory.CreateNumber(tappetControl.XScale.MaxResolution));
								parameters.Add(ParameterName.TrackId, tappetCreationStateUpdatedEventArgs.TrackId);
								this._setDefaultWidthCommand.Execute(this, this.parameters);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Callback when track selection changed
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="trackArgs">event argument containing track id and selection</param>
		private void OnTrackSelectionChanged(object sender, TrackSelectionChangedEventArgs trackArgs)
		{
			this.parameters.Clear();
			this.parameters.Add(ParameterName.NewId, trackArgs.TrackId);
			this.parameters.Add(ParameterName.IsSelect, trackArgs.IsSelect);
			this._selectTrackCommand.Execute(this, parameters);
		}

		/// <summary>
		/// Register the command execute notification
		/// </summary>
		/// <param name="command"> command object</param>
		private void RegisterCommandExecutionNotification(ICommand command)
		{
			command.ExecutionStarted += OnCommandExecutionStarted;
			command.ExecutionCompleted += OnCommandExecutionCompleted;
		}

		/// <summary>
		/// called up on command execution started
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument</param>
		private void OnCommandExecutionStarted(object sender, ExecutionCommencementEventArgs e)
		{
			// Suspend and resume must pair up. Every started execution suspends the control until
			// its completion resumes it.
			tappetControl.SuspendUpdate();
		}

		/// <summary>
		/// Called on when command execution completed.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument</param>
		private void OnCommandExecutionCompleted(object sender, ExecutionCompletionEventArgs e)
		{
			tappetControl.ResumeUpdate();
		}

		/// <summary>
		/// Callback when x-scale unit changed.
		/// </summary>
		public void SetXScaleUnit()
		{
			var xScaleMeasureSystemAdapter = this._graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(PScaleType.X);
			tappetControl.XScale.ScaleUnit = xScaleMeasureSystemAdapter.Unit;
		}

		/// <summary>
		/// Called on when graph adapter control releases suspended event.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event object</param>
		private void OnGraphAdapterControlUpdationSuspended(object sender, EventArgs e)
		{
			tappetControl.SuspendUpdate();
		}

		/// <summary>
		/// Called on when graph adapter control requires resuming update event.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event object</param>
		private void OnGraphAdapterControlUpdationResumed(object sender, EventArgs e)
		{
			// The unit is refreshed before updates resume, so the first repaint shows the new
			// unit.
			this.SetXScaleUnit();
			tappetControl.ResumeUpdate();
		}

		/// <summary>
		/// Callback when segment selection changed
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument for selection changes</param>
		private void OnSegmentSelected(object sender, SegmentSelectionChangedEventArgs e)
		{
			this.parameters.Clear();
			if (e.SelectedSegment != null)
			{
				// A selection is reported in preference to an unselection. When neither is set,
				// the command gets an empty parameter set.
				this.parameters.Add(ParameterName.SegmentId, e.SelectedSegment.Id.Id);
				this.parameters.Add(ParameterName.IsSelect, true);
			}
			else if (e.UnselectedSegament != null)
			{
				this.parameters.Add(ParameterName.SegmentId, e.UnselectedSegament.Id.Id);
				this.parameters.Add(ParameterName.IsSelect, false);
			}
			this._selectSegmentCommand.Execute(this, this.parameters);
		}

		/// <summary>
		/// Called when segment start updating
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument</param>
		private void OnSegmentObjectUpdating(object sender, GraphicalObjectsUpdatingEventArgs e)
		{
			this.parameters.Clear();
			// Only the first updated object is treated as the segment.
			this.parameters.Add(ParameterName.SegmentId, e.ObjectIds[0].Id);
			//We pass also the StartPosition over the parameters to detect if we have to slide the other 
			//Segments
			this.parameters.Add(ParameterName.PresentUpdatedXPosition, e.CurrentLocation.X);
			this.parameters.Add(ParameterName.StartXPosition, e.StartLocation.X);
			this.parameters.Add(ParameterName.XAxisMinResolution, e.XScaleMinResolution);
			this.parameters.Add(ParameterName.GraphdataCalculationMode, GraphDataCalculationMode.ByCallbackAndUpdate);
			this._moveSegmentCommand.Execute(this, this.parameters);
		}
		

		/// <summary>
		/// Called when segment updated
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">even argument</param>
		private void OnSegmentObjectUpdated(object sender, GraphicalObjectsUpdatedEventArgs e)
		{
			this.parameters.Clear();
			this.parameters.Add(ParameterName.SegmentId, e.ObjectIds[0].Id);
			//We pass also the StartPosition over the parameters to detect if we have to slide the other 
			//Segments
			this.parameters.Add(ParameterName.PresentUpdatedXPosition, e.CurrentLocation.X);
			this.parameters.Add(ParameterName.StartXPosition, e.StartLocation.X);
			this.parameters.Add(ParameterName.XAxisMinResolution, e.XScaleMinResolution);
			this.parameters.Add(ParameterName.GraphdataCalculationMode, GraphDataCalculationMode.ByUpdate);
			this._moveSegmentCommand.Execute(this, this.parameters, true);
		}

		/// <summary>
        /// Pressing shortcut key callback
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">eventargument contains actions and pressed shortcut key</param>
        private void OnShortcutKeyPress(object sender, ActionNameEventArgs e)
		{
			// Shortcut actions also use a local dictionary, so the shared parameters field is not
			// touched.
			var parameters = new Dictionary<ParameterName, object>();
		    switch (e.ActionName)
		    {
                case "Cut":
                    if (this._cutGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.Action, ClipboardAction.Cut);
                        this._cutGraphicalObjectCommand.Execute(this, parameters, true);
                    }
                    break;
                case "Copy":
                    if (this._copyGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.Action, ClipboardAction.Copy);
						this._copyGraphicalObjectCommand.Execute(this, parameters, true);
                    }
                    break;
                case "Paste":
                    if (this._pasteGraphicalObjectCommand.CanExecute)
                    {
                        var result = this._pasteGraphicalObjectCommand.Execute(this, parameters, true);
                        if (result.ExecutionState == ExecutionState.Sucessfully)
                        {
                            var tappetControl = graphControl as ITappetControl;
                            if (tappetControl != null)
                            {
                                // After a successful paste, creation state is reset so the next
                                // click does not continue a creation.
                                tappetControl.ResetCreationState();
                            }
                        }
                    }

                    break;
                case "Delete":
                    if (this._removeGraphicalObjectCommand.CanExecute)
                    {
                        // Deletion uses the control's selection rather than the adapters'.
                        parameters.Add(ParameterName.TappetObjectIds, tappetControl.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                        this._removeGraphicalObjectCommand.Execute(this, parameters, true);
                    }

                    break;
                case "SelectAll":
                    if (this._selectAllCommand.CanExecute)
                    {
                        // When every tappet is already selected, Ctrl+A toggles to deselect all.
                        // With 3 of 3 selected, the command gets false; with 1 of 3 selected, it
                        // gets true. With no tappets at all, 0 equals 0, so false is sent.
                        bool unSelect = this._graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>().Count(
                            t => t.IsSelected.GetVisibilityState(SelectionState.Selected)) == this._graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>().Count();
                        parameters.Add(ParameterName.AreApplicationToSelectObjects, !unSelect);
                        this._selectAllCommand.Execute(this, parameters);
                    }
                    break;
                case "SlideRight":
                    if (this._slideTappetCommand.CanExecute)
                    {
                        // A single arrow key press moves the selected tappets by the X scale's
                        // minimum resolution. For example, a position of 100 with resolution 0.5
                        // gives 100.5.
                        var xRes = this._numberFactory.CreateNumber(tappetControl.XScale.MinResolution);
                        // The reference position comes from the first selected id. All selected
                        // tappets are moved by the same offset from it.
                        var controlPointIndex = tappetControl.SelectedGraphicalObjectIds.Select(o => o.Id).First();
                        var pos = this._graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(controlPointIndex).Position;
                        var destPosition = new XYPosition(pos.X.Add(xRes), pos.Y);
                        parameters.Add(ParameterName.TappetObjectIds, tappetControl.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                        parameters.Add(ParameterName.StartXPosition, pos);
                        parameters.Add(ParameterName.LastUpdatedXPosition, pos);
                    parameters.Add(ParameterName.PresentUpdatedXPosition, destPosition);
                        parameters.Add(ParameterName.GraphdataCalculationMode, GraphDataCalculationMode.ByUpdate);

                        this._slideTappetCommand.Execute(this, parameters, true);
                    }
                    break;
                case "SlideLeft":
                    if (this._slideTappetCommand.CanExecute)
                    {
                        var xRes = this._numberFactory.CreateNumber(tappetControl.XScale.MinResolution);
                        var controlPointIndex = tappetControl.SelectedGraphicalObjectIds.Select(o => o.Id).First();
                        var position = this._graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(controlPointIndex).Position;
                        var destPosition = new XYPosition(position.X.Sub(xRes), position.Y);
                        parameters.Add(ParameterName.TappetObjectIds, tappetControl.SelectedGraphicalObjectIds.Select(o => o.Id).ToArray());
                        parameters.Add(ParameterName.StartXPosition, position);
                        parameters.Add(ParameterName.LastUpdatedXPosition, position);
                    parameters.Add(ParameterName.PresentUpdatedXPosition, destPosition);
                        parameters.Add(ParameterName.GraphdataCalculationMode, GraphDataCalculationMode.ByUpdate);

                        this._slideTappetCommand.Execute(this, parameters, true);
                    }
                    break;
                case "Merge":
                    // Merging by shortcut is allowed only when exactly one tappet is selected.
                    // With zero or several selected, the key does nothing.
                    if (this._graphAdapter.GetSelectedGraphicalObjectAdapterCount<ITappetAdapter>(SelectionState.Selected) != 1)
                    {
	                    break;
                    }
	                var mergeGraphicalObjectAdapter =
		                this._graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>()
		                    .FirstOrDefault(t => t.IsSelected == SelectionState.Selected && (t.IsRightMergable || t.IsLeftMergable));
	                if (mergeGraphicalObjectAdapter == null)
	                {
		                break;
	                }
	                // Both branches address the merge from the left tappet of the pair with
	                // control point index 1. If the selected tappet can merge left, its left
	                // neighbour is passed. Otherwise the selected tappet itself is the left
	                // partner.
	                if (mergeGraphicalObjectAdapter.IsLeftMergable)
	                {
		                parameters.Clear();

		                parameters.Add(ParameterName.TappetObjectId, mergeGraphicalObjectAdapter.LeftTappetAdapter.ComponentId);
		                parameters.Add(ParameterName.ControlPointIndex, 1);
		                this._mergeTappetsCommand.Execute(this, parameters, true);
	                }
	                else
	                {
		                parameters.Clear();
		                parameters.Add(ParameterName.TappetObjectId, mergeGraphicalObjectAdapter.ComponentId);
		                parameters.Add(ParameterName.ControlPointIndex, 1);
		                this._mergeTappetsCommand.Execute(this, parameters, true);
	                }
	                break;
				case "SelectLeft":
					if (this.tappetControl == null || this.tappetControl.SelectedGraphicalObjectIds.Count <= 0)
					{
						break;
					}
					var graphicalObjectAdapters = this.tappetControl.SelectedGraphicalObjectIds
						.Select(id => this._graphAdapter.GetTappetAdapter(id.Id))
						.OrderBy(tappet => tappet.ComponentId).ToArray();
					if (tappetControl.LastMouseClickedobject == null)
					{
						break;
					}
					IList<int> selectComponentIds = new List<int>();
				
					var tappetAdapter = this._graphAdapter.GetTappetAdapter(tappetControl.LastMouseClickedobject.Id.Id);
                    if (tappetAdapter == null)
                    {
                        break;
                    }
                    // The new selection starts from the ids currently selected on the control. The
                    // walk below only adds or removes one id at a run's end.
                    selectComponentIds = graphicalObjectAdapters.Select(x => x.ComponentId).ToList();
					// If the right neighbour of the last clicked tappet is selected, the selection
					// extends to the right of the anchor. Shift/Ctrl+Left then shrinks it by
					// dropping the rightmost tappet of that run. Example: anchor B with B, C, D
					// selected deselects D.
					var graphicalObjectAdapter = tappetAdapter.RightTappetAdapter;
					if (graphicalObjectAdapter != null && graphicalObjectAdapter.IsSelected == SelectionState.Selected)
					{
						var graphicalObjectAdapterTemp = tappetAdapter;
						while (graphicalObjectAdapter != null && graphicalObjectAdapter.IsSelected == SelectionState.Selected)
						{
							graphicalObjectAdapterTemp = graphicalObjectAdapter;
							graphicalObjectAdapter = graphicalObjectAdapter.RightTappetAdapter;
						}

						selectComponentIds.Remove(graphicalObjectAdapterTemp.ComponentId);
					}
					else
					{
						// Otherwise the selection grows leftwards. The loop walks over the already
						// selected run to the left and then adds the first unselected neighbour.
						// Example: anchor C with B and C selected adds A.
						var tempGraphicalObjectAdapter = tappetAdapter.LeftTappetAdapter;
						while (tempGraphicalObjectAdapter != null && tempGraphicalObjectAdapter.IsSelected == SelectionState.Selected)
						{
							selectComponentIds.Add(tempGraphicalObjectAdapter.ComponentId);
							tempGraphicalObjectAdapter = tempGraphicalObjectAdapter.LeftTappetAdapter;
						}
						if (tempGraphicalObjectAdapter != null)
						{
							selectComponentIds.Add(tempGraphicalObjectAdapter.ComponentId);
						}
					}
					if (selectComponentIds == null)
					{
						break;
					}

					parameters.Clear();
					parameters.Add(ParameterName.TappetObjectIds, selectComponentIds.ToArray());
					parameters.Add(ParameterName.IsSelect, SelectionState.Selected);
					// Relay command execution is skipped for this selection. The command receives
					// the complete new id set in one call.
					parameters.Add(ParameterName.NoRelayCommandExecution, RelayCommandExecution.Skipped);
					this._selectTappetCommand.Execute(this, parameters, true);
					break;
				case "SelectRight":
					if (this.tappetControl == null || this.tappetControl.SelectedGraphicalObjectIds.Count <= 0)
					{
						break;
					}
					var tappetAdaptersSelection = this.tappetControl.SelectedGraphicalObjectIds
						.Select(id => this._graphAdapter.GetTappetAdapter(id.Id))
						.OrderBy(tappet => tappet.ComponentId).ToArray();
					if (tappetControl.LastMouseClickedobject == null)
					{
						break;
					}
					IList<int> selectComponentIds1 = new List<int>();
					var tappetAdapter1 = this._graphAdapter.GetTappetAdapter(tappetControl.LastMouseClickedobject.Id.Id);
					if (tappetAdapter1 == null)
					{
						break;
					}
					selectComponentIds1 = tappetAdaptersSelection.Select(x => x.ComponentId).ToList();
					var graphicalObjectAdapter1 = tappetAdapter1.LeftTappetAdapter;
					// This mirrors SelectLeft. A selected run to the left of the anchor is shrunk
					// from its leftmost end; otherwise the selection grows by the first unselected
					// tappet to the right.
					if (graphicalObjectAdapter1 != null && graphicalObjectAdapter1.IsSelected == SelectionState.Selected)
					{
						var graphicalObjectAdapterTemp = tappetAdapter1;
						while (graphicalObjectAdapter1 != null && graphicalObjectAdapter1.IsSelected == SelectionState.Selected)
						{
							graphicalObjectAdapterTemp = graphicalObjectAdapter1;
							graphicalObjectAdapter1 = graphicalObjectAdapter1.LeftTappetAdapter;
						}
						selectComponentIds1.Remove(graphicalObjectAdapterTemp.ComponentId);
					}
					else
					{
						var tempGraphicalObjectAdapter = tappetAdapter1.RightTappetAdapter;
						while (tempGraphicalObjectAdapter != null && tempGraphicalObjectAdapter.IsSelected == SelectionState.Selected)
						{
							selectComponentIds1.Add(tempGraphicalObjectAdapter.ComponentId);
							tempGraphicalObjectAdapter = tempGraphicalObjectAdapter.RightTappetAdapter;
						}
						if (tempGraphicalObjectAdapter != null)
						{
							selectComponentIds1.Add(tempGraphicalObjectAdapter.ComponentId);
						}
					}
					if (selectComponentIds1 == null)
					{
						break;
					}

					parameters.Clear();
					parameters.Add(ParameterName.TappetObjectIds, selectComponentIds1.ToArray());
					parameters.Add(ParameterName.IsSelect, SelectionState.Selected);
					parameters.Add(ParameterName.NoRelayCommandExecution, RelayCommandExecution.Skipped);
					this._selectTappetCommand.Execute(this, parameters, true);
					break;
		    }
		}

		/// <summary>
		/// Merge tappets event
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument containg tappet Id and controlpoint index</param>
		private void OnMergeTappets(object sender, MergeEventArgs e)
		{
			parameters.Clear();
			parameters.Add(ParameterName.TappetObjectId, e.PrimaryComponentId.Id);
			parameters.Add(ParameterName.ControlPointIndex, e.ControlPointIndex);
			this._mergeTappetsCommand.Execute(this, parameters, true);
		}

		/// <summary>
		/// On tappet control aspect ratio changed
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event argument</param>
		private void OnTappetAspectRatioChanging(object sender, AspectRatioChangeEventArgs e)
		{
			if (this.OnAspectRatioChanging != null)
			{
				this.OnAspectRatioChanging(this, e);
			}
			// Listeners see the new aspect height before this view adopts it.
			this.Height = e.Height;
		}

		/// <summary>
		/// Handles the PropertyChanged event of the _trackAdapter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"></see> instance containing the event data.</param>
		private void OnTrackAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var tappetTrackAdapter = sender as ITappetTrackAdapter;
			if (tappetTrackAdapter != null)
			{
				switch (e.PropertyName)
				{
					case "WorkingDirection":
						tappetControl.SetTrackWorkingDirection(tappetTrackAdapter.Id, tappetTrackAdapter.WorkingDirection.ToControlValue());
						// A change of working direction also raises TrackVisibilityChanged with
						// the unchanged visibility, so listeners refresh the track.
						if (this.TrackVisibilityChanged != null)
						{
							this.TrackVisibilityChanged(this, new TrackVisibilityChangedEventArgs(tappetTrackAdapter.Id, tappetTrackAdapter.IsVisible));
						}
						this.tappetControl.InvalidateAndUpdateControl(true);
						break;
					case "IsVisible":
						tappetControl.SetTrackVisiblity(tappetTrackAdapter.Id, tappetTrackAdapter.IsVisible);
						if (this.TrackVisibilityChanged != null)
						{
							this.TrackVisibilityChanged(this, new TrackVisibilityChangedEventArgs(tappetTrackAdapter.Id, tappetTrackAdapter.IsVisible));
						}
						this.tappetControl.InvalidateAndUpdateControl(true);
						break;
					case "TrackMode":
					{
						this.tappetControl.SetTrackMode(tappetTrackAdapter.Id, tappetTrackAdapter.TrackMode.ToControlValue());
						// Time-based tracks show a localized suffix after their name. The name is
						// rebuilt on both mode and name changes.
						if (tappetTrackAdapter.TrackMode == TrackMode.TimeBased)
						{
								tappetControl.SetTrackName(tappetTrackAdapter.Id,
								tappetTrackAdapter.Name + " (" + Resources.TimeBasedTrack + ")");
						}
						else
						{
							tappetControl.SetTrackName(tappetTrackAdapter.Id, tappetTrackAdapter.Name);
						}
						this.tappetControl.InvalidateAndUpdateControl(true);
						break;
					}
					case "TappetTrackName":
					{
						if (tappetTrackAdapter.TrackMode == TrackMode.TimeBased)
						{
							tappetControl.SetTrackName(tappetTrackAdapter.Id,
								tappetTrackAdapter.Name + " (" + Properties.Resources.TimeBasedTrack + ")");
						}
						else
						{
							tappetControl.SetTrackName(tappetTrackAdapter.Id, tappetTrackAdapter.Name);
						}

						this.tappetControl.InvalidateAndUpdateControl(true);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Adds or removes tracks on the control when the track adapter collection changed.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event argument containing the track adapter</param>
		private void OnTrackAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			var trackAdapter = e.Element as ITappetTrackAdapter;
			if (trackAdapter == null)
			{
				return;
			}
			switch (e.Action)
			{
				case CollectionChangeAction.Add:
					// Tracks added later get the same property handler as those loaded in
					// Initialize.
					tappetControl.AddTrack(trackAdapter.Id, trackAdapter.Name, trackAdapter.WorkingDirection.ToControlValue(), trackAdapter.IsVisible);
					((INotifyPropertyChanged)trackAdapter).PropertyChanged += OnTrackAdapterPropertyChanged;
					break;
				case CollectionChangeAction.Remove:
					tappetControl.RemoveTrack(trackAdapter.Id);
					break;
			}
		}
        #endregion

        /// <summary>
        /// Registers tappet specific shortcut keys.
        /// </summary>
        private void RegisterShortcutKeyAction()
		{
			tappetControl.AddShortcutKeyAction("Cut", ModifierShortcutKeys.Control, Keys.X);
			tappetControl.AddShortcutKeyAction("Copy", ModifierShortcutKeys.Control, Keys.C);
			tappetControl.AddShortcutKeyAction("Paste", ModifierShortcutKeys.Control, Keys.V);
			tappetControl.AddShortcutKeyAction("Delete", ModifierShortcutKeys.None, Keys.Delete);
			tappetControl.AddShortcutKeyAction("SlideRight", ModifierShortcutKeys.None, Keys.Right);
			tappetControl.AddShortcutKeyAction("SlideLeft", ModifierShortcutKeys.None, Keys.Left);
			tappetControl.AddShortcutKeyAction("SelectAll", ModifierShortcutKeys.Control, Keys.A);
			tappetControl.AddShortcutKeyAction("Merge", ModifierShortcutKeys.Control, Keys.M);
			tappetControl.AddShortcutKeyAction("SelectRight", ModifierShortcutKeys.Shift, Keys.Right);
			// Shift and Ctrl with an arrow key both trigger the same selection action.
			tappetControl.AddShortcutKeyAction("SelectRight", ModifierShortcutKeys.Control, Keys.Right);
			tappetControl.AddShortcutKeyAction("SelectLeft", ModifierShortcutKeys.Shift, Keys.Left);
			tappetControl.AddShortcutKeyAction("SelectLeft", ModifierShortcutKeys.Control, Keys.Left);
		}
		#region contextmenu

		/// <summary>
		/// Register tappet specific context menus.
		/// </summary>
		private void RegisterGraphContextMenuItems()
		{
			// The menu action names match the case labels in OnShortcutKeyPress.
			this._contextMenuItemCut = tappetControl.AddContextMenuItem(Resources.TXTCut, "Cut",
				Resources.cut_16x16, "Ctrl+X");
			this._contextMenuItemCopy = tappetControl.AddContextMenuItem(Resources.TXTCopy, "Copy",
				Resources.copy_16x16, "Ctrl+C");
			this._contextMenuItemPaste = tappetControl.AddContextMenuItem(Resources.TXTPaste, "Paste",
				Resources.paste_16x16, "Ctrl+V");
			this.tappetControl.AddContextMenuItemSeparator();
			this._contextMenuItemDelete = tappetControl.AddContextMenuItem(Resources.TXTDelete, "Delete",
				Resources.delete_16x16, "Del");
			this._contextMenuItemMerge = tappetControl.AddContextMenuItem(Resources.TXTMerge, "Merge",
				Resources.Merge, "Ctrl+M");
			this.tappetControl.AddContextMenuItemSeparator();
			this._contextMenuItemSelectAll = tappetControl.AddContextMenuItem(Resources.TXTSelectAll,
				"SelectAll", null, "Ctrl+A");
		}

		/// <summary>
		/// Event handler for context menu opening event.
		/// </summary>
		/// <param name="sender">invoker of event</param>
		/// <param name="e">argument is true when control is empty space, otherwise false</param>
		private void OnGraphContextMenuOpenning(object sender, CancelEventArgs e)
		{
			// Menu items are enabled from each command's CanExecute at the moment the menu opens.
			this._contextMenuItemCut.Enabled = this._cutGraphicalObjectCommand.CanExecute;
			this._contextMenuItemCopy.Enabled = this._copyGraphicalObjectCommand.CanExecute;
			this._contextMenuItemPaste.Enabled = this._pasteGraphicalObjectCommand.CanExecute;
			this._contextMenuItemSelectAll.Enabled = this._selectAllCommand.CanExecute;
			if (this._contextMenuItemSelectAll.Enabled)
			{
				
				// The check mark uses the same all-selected test as the Ctrl+A toggle. This keeps
				// the menu state and the shortcut behaviour consistent.
				this._contextMenuItemSelectAll.Checked = this._graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>().Count(
											t => t.IsSelected.GetVisibilityState(SelectionState.Selected)) == this._graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>().Count();
			}

			this._contextMenuItemDelete.Enabled = this._removeGraphicalObjectCommand.CanExecute;
			this._contextMenuItemMerge.Enabled = this._mergeTappetsCommand.CanExecute;
		}

		/// <summary>
		/// Closes the context menu of the graph control.
		/// </summary>
		public void CloseContextMenu()
		{
			var control = this.graphControl as ITappetControl;
			if (control != null)
			{
				control.CloseContextMenu();
			}
		}
		#endregion

		#region IGraphBitmap Members
		/// <summary>
		/// Define set property for reference line
		/// </summary>
		/// <param name="isExecuting">To check execution or not</param>
		/// <param name="executingDifferentVersion">To check version</param>
		/// <param name="showToolTipInfo">to show tooltip</param>
		public void SetReferenceLineInfo(bool isExecuting, bool executingDifferentVersion, bool showToolTipInfo)
		{
			this.tappetControl.IsExecuting = isExecuting;
			this.tappetControl.ExecutingDifferentVersion = executingDifferentVersion;
			this.showToolTip = showToolTipInfo;
		}

		/// <summary>
		/// Define the visibility of reference line position
		/// </summary>
		/// <param name="state">enum value for ruler</param>
		public void SetReferenceLineVisibility(RulerState state)
		{
			tappetControl.ReferenceLineColor = Color.FromArgb(-16777088);
            tappetControl.AutoReferenceMode = false;
            switch (state)
			{
			        case RulerState.None:
					{
						tappetControl.ShowScaleReferenceLine = false;
						tappetControl.ShowCurveVersionInfo = false;
						break;
					}
				case RulerState.Auto:
					{
						tappetControl.ShowScaleReferenceLine = true;
						var graphScale = tappetControl.XScale as GraphScale;
						if (graphScale != null)
						{
							var graphMaxXRange = graphScale.MaxRanges[0];
							// In Auto mode the reference line is centred on the scale maximum. For
							// example, MaxRanges[0] of 360 puts it at 180. Y is always 0.
							PointF centerPoint = new PointF(
								((INumberSet)this.Session.NumberSet).CreateNumber(graphMaxXRange)
								.Div(2)
								.ToSingle(), ((INumberSet)this.Session.NumberSet).CreateNumber(0).ToSingle());
							tappetControl.SetReferenceLinePosition(new PointF(centerPoint.X, 0), null, true);

						}
						
						break;
					}
				case RulerState.Visible:
					{
						tappetControl.ShowScaleReferenceLine = true;
						break;
					}
			}
		}

		/// <summary>
		/// Sets the reference line to the given position in auto reference mode.
		/// </summary>
		/// <param name="refLinePosition">The requested reference line position</param>
		public void SetReferenceLinePosition(PointF refLinePosition)
		{
			tappetControl.ReferenceLineColor = Color.FromArgb(-16777088);
			// An externally set position puts the line in auto reference mode. The adapter-driven
			// update of the reference line then skips its own positioning and tooltip.
			tappetControl.AutoReferenceMode = true;
			// Only X is used; the line's Y is always 0.
			PointF position = new PointF(refLinePosition.X, ((INumberSet)this.Session.NumberSet).CreateNumber(0).ToSingle());
			var graphScale = tappetControl.XScale as GraphScale;
			if (graphScale != null)
			{
				float minXRange = graphScale.MinRanges[0];
				float maxXRange = graphScale.MaxRanges[0];
				// A requested position outside the scale's first min/max range is clamped to the
				// nearest bound. For example, with range 0..360, -5 becomes 0 and 400 becomes 360.
				if (position.X < minXRange)
				{
					position = new PointF(this._numberFactory.CreateNumber(minXRange).ToSingle(), this._numberFactory.CreateNumber(0).ToSingle());
				}
				else if (position.X > maxXRange)
				{
					position = new PointF(this._numberFactory.CreateNumber(maxXRange).ToSingle(), this._numberFactory.CreateNumber(0).ToSingle());
				}
			}

			var toolTipDatas = new List<ToolTipData>();
			// showToolTip comes from SetReferenceLineInfo. Without it, the line is moved with an
			// empty tooltip array.
			if (this.showToolTip)
			{
				toolTipDatas.Add(
					new ToolTipData
					{
						Caption = "X",
						CaptionFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Bold),
						CaptionForeColor = Color.Black,
						Value = position.X.ToString(CultureInfo.InvariantCulture),
						ValueFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
						ValueForeColor = Color.Black,
						Unit = this._graphAdapter.RulerValue.HorizontalDisplacementUnit,
						UnitFont = new Font(SystemFonts.MenuFont.FontFamily.Name, 8, FontStyle.Regular),
						UnitForeColor = Color.Black
					});
			}

			tappetControl.SetReferenceLinePosition(new PointF(position.X, 0), toolTipDatas.ToArray(), true);
			this.InvalidateGraphControl(true);
		}

		/// <summary>
		/// Get graph bitmap
		/// </summary>
		/// <param name="scaleIndex">x or y</param>
		/// <param name="subIds">graphical object id</param>
		/// <param name="aspectRatio">aspect</param>
		/// <param name="maxYScaleWidth">expected width</param>
		/// <param name="unit">unit of the scale</param>
		/// <returns>byte array[bitmap]</returns>
		public byte[] GetGraphBitmap(byte scaleIndex, byte[] subIds, float aspectRatio, int maxYScaleWidth, string unit)
		{
			// The image is rendered by the control and returned as bytes for printing.
			var bitmaps = CaptureControl.ToByteArray(this.tappetControl.CreateGraphImage(scaleIndex, subIds,
				aspectRatio, maxYScaleWidth, unit));
			return bitmaps;
		}

		/// <summary>
		/// Get Y axis width
		/// </summary>
		/// <param name="scaleIndex">x or y</param>
		/// <param name="userPrecisionFormat">user precision format</param>
		/// <returns>actual width</returns>
		public int GetYScaleWidth(byte scaleIndex, string userPrecisionFormat)
		{
			var maximumWidth = this.tappetControl.GetYScaleWidth(scaleIndex, userPrecisionFormat);
			return maximumWidth;
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			graphControl = Gui.Factory.CreateInstance<ITappetControl>(1, 1) as UserControl;
			this.graphControl.Dock = DockStyle.Fill;
            this.graphControl.BorderStyle = BorderStyle.None;
            this.Controls.Add(this.graphControl);
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "Contactor";
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		/// <summary>
		/// Shows an added or removed segment of the graph adapter on the tappet control.
		/// </summary>
		private void OnSegmentAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			ShowSegmentChange(this.graphControl as IGraphControl, e, this.OnSegmentAdapterPropertyChanged);
		}

		/// <summary>
		/// Hands the tappet control's new selection to the presenter: the tappets selected on the
		/// control are selected.
		/// </summary>
		private void OnGraphicalObjectSelectionChanged(object sender, GraphicalObjectSelectionChangedEventArgs e)
		{
			var selectionParameters = new Dictionary<ParameterName, object>
			{
				{ ParameterName.TappetObjectIds, e.SelectedObjectIds.Select(id => id.Id).Distinct().ToArray() },
				{ ParameterName.IsSelect, SelectionState.Selected },
			};
			this._selectTappetCommand.Execute(this, selectionParameters, true);
		}
	}
}
