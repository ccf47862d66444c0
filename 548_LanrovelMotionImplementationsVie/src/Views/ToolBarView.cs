/*
 * Keeps the cam editor's toolbar in step with the presenter's commands and the graph adapter, and
 * turns toolbar clicks back into command executions. Initialize wires everything in a fixed order:
 * it gets the presenter from the session and reads the command-to-view map from the configuration
 * file. It then takes the toolbar's own commands and listens for commands added later, for graph
 * adapter property and track collection changes, and for toolbar clicks. Each command's
 * CanExecuteChanged drives the Enabled state of its button, while adapter property changes drive
 * the checked states and the debug labels. The view drop-down holds parent, derived and multitrack
 * items plus one item per tappet track; a track's id is its item's position in tracksList plus
 * one, and toggling these items raises the view events that other views subscribe to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.Session;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.View.Properties;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Implementations.View.HelperClasses;
using Environment = Lanrovel.Motion.Common.Environment;
using Command = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
using ICommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using ICommandBase = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
using IExecutableCommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using DataModel = Lanrovel.Motion.Contracts.View.DataModel;
using PointDistribution = Lanrovel.Motion.Contracts.View.PointDistribution;
using TrackType = Lanrovel.Motion.Contracts.View.TrackType;
using IMeasurementSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScaledMeasureSystemAdapter;
using ITappetPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.ITappetAdapter;
using CommandType = Lanrovel.Motion.Contracts.Presenter.CommandType;
using ISegmentPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
using MeasurementSystemTypes = Lanrovel.Motion.Contracts.Presenter.Adapters.MeasureSystemType;
using PropertySelectStates = Lanrovel.Motion.Contracts.Presenter.SelectionState;
using FlipType = Lanrovel.Motion.Gui.GraphControl.Contracts.FlipStates;

namespace Lanrovel.Motion.Implementations.View.Views
{
	/// <summary>
	///     Custom tool bar for Cam Editor.
	/// </summary>
	public partial class ToolBarView : ViewBase
	{
		#region Private Member

		#region Constants

		/// <summary>
		/// Win32 message that Windows sends to each window in the clipboard viewer chain when the
		/// clipboard content changes; Initialize registers this control's handle as such a viewer.
		/// </summary>
		private const int WM_DRAWCLIPBOARD = 0x0308;

		#endregion

		private IViewSession session;
		private IToolBarPresenter presenter;
		private INumberSet numberFactory;
		/// <summary>
		/// Maps a command name to the view name configured for it in CommandConfiguration.cfg; the
		/// value "Generic" marks edit commands whose buttons follow whichever view is active.
		/// </summary>
		private Dictionary<string, string> commandCollection;
		private IExecutableCommand setModelTypeKeyCommand;
		private IExecutableCommand enableZoomCommand;
		private IExecutableCommand resetZoomCommand;
		private IExecutableCommand modifySettingsCommand;
		private IExecutableCommand saveCommand;
		private IExecutableCommand loadCommand;
		private IExecutableCommand undoCommand;
		private IExecutableCommand redoCommand;
		private IExecutableCommand modifyNoOfPointsCommand;
		private IExecutableCommand forceValidateCommand;
		private IExecutableCommand modifyTraverseTypeCommand;
		private IExecutableCommand changeVRefCommand;
		/// <summary>
		/// Edit commands, plus TrackVisible, keyed by command name and owning view, so each view's
		/// own instance can be looked up for the view that is active.
		/// </summary>
		private IDictionary<CommandViewPair, ICommand> genericCommandCollection;
		private ICommand printCommand;
		private ICommand flipGraphicalObjectCommand;
		private ICommand exportPointsCommand;
		private ICommand showFunctionPointsCommand;
		private ICommand trackVisibleCommand;
		private ICommand newProfileCommand;
		private IExecutableCommand saveCurveTrackFileCommand;
		private IExecutableCommand saveTappetTrackFileCommand;
		private IExecutableCommand loadCurveTrackFileCommand;
		private IExecutableCommand loadTappetTrackFileCommand;
		/// <summary>
		/// When true, the next Selection change leaves the select-all check state alone and then
		/// clears the flag.
		/// </summary>
		private bool isSelectAllClicked;
		/// <summary>
		/// Menu items of the tappet tracks in the order they were added; a track's id is taken as
		/// its index here plus one.
		/// </summary>
		private List<ToolStripMenuItem> tracksList;
		private bool isTimeBased;
		/// <summary>
		/// Current reference line mode, cycled by SetRulerState and forced back to Normal by the
		/// Online setter.
		/// </summary>
		private RulerState rulerState;
		private TrackType trackType;
		/// <summary>
		/// Set only while OnTrackAdapterCollectionChanged adds or unchecks a track item, so the
		/// check state handler raises TappetViewAddRemove, with isTrackCollectionAdded as its
		/// payload, instead of the usual view events.
		/// </summary>
		private bool eventFromAdapterCollection;
		private bool isTrackCollectionAdded;
		private bool _online;
		/// <summary>
		/// Ruler mode remembered when going offline, so that AutoTune can be restored when the
		/// editor comes online again.
		/// </summary>
		private RulerState previousRulerState;
		private string camTrackfileName = string.Empty;
		private List<string> _trackNames = new List<string>();

		#endregion

		#region Constructor

		/// <summary>
		///     Initializes a new instance of the <see cref="ToolBarView" /> class.
		/// </summary>
		public ToolBarView()
		{
			// Debug and QA environments show the diagnostic labels, the debug button and the
			// binary track loaders and writers; the two writers are then shown in every
			// environment. Initialize sets these visibilities again.
			this.InitializeComponent();
			if (Environment.IsDebugOrQa)
			{
				lblLastSelectedObjectId.Visible = true;
				lblCmdName.Visible = true;
				tsBtnDebug.Visible = true;
				tsCurveBinaryWriter.Visible = true;
				tsTappetTrackBinaryWriter.Visible = true;
				tsBinaryCurveLoader.Visible = true;
				tsTappetTrackBinaryLoader.Visible = true;
			}

			tsCurveBinaryWriter.Visible = true;
			tsTappetTrackBinaryWriter.Visible = true;
		}

		#endregion

		#region Public Methods

		public override void Initialize(IViewSession session)
		{
			// The session must be stored first, since the Session property used on the next line
			// reads this field.
			this.session = session;
			this.presenter = this.Session.GetPresenter<IToolBarPresenter>();
			this.numberFactory = (INumberSet)this.session.NumberSet;

			// Every button starts unchecked and the command-bound ones disabled;
			// OnCommandCanExecuteChanged enables them once their commands report that they can
			// run.
			this.tsBtnSave.Checked = false;
			this.tsBtnCut.Checked = false;
			this.tsBtnCopy.Checked = false;
			this.tsBtnPaste.Checked = false;
			this.tsBtnUndo.Checked = false;
			this.tsBtnRedo.Checked = false;
			this.tsBtnZoomPlus.Checked = false;
			this.tsBtnZoomMinus.Checked = false;
			this.tsBtnDeleteCurves.Checked = false;
			this.tsBtnPrint.Checked = false;
			this.tsBtnReferenceLine.Checked = false;
			this.tsBtnSelectAll.Checked = false;
			this.tsBtnAddSegment.Checked = false;
			this.tsBtnAddTappet.Checked = false;
			this.tsBtnFunctionPoint.Checked = false;
			this.tsBtnViewChange.Checked = false;
			this.tsBtnViewChange.ToolTipText = Resources.SwitchToTabularView;

			this.tsddbLoad.Enabled = false;
			this.tsBtnSave.Enabled = false;
			this.tsBtnCut.Enabled = false;
			this.tsBtnCopy.Enabled = false;
			this.tsBtnPaste.Enabled = false;
			this.tsBtnUndo.Enabled = false;
			this.tsBtnRedo.Enabled = false;
			this.tsBtnDeleteCurves.Enabled = false;
			this.tsBtnSelectAll.Enabled = false;
			this.tsBtnAddSegment.Enabled = false;
			this.tsBtnAddTappet.Enabled = false;
			this.tsBtnFunctionPoint.Enabled = false;
			this.tsBtnVref.Enabled = false;

			// New, load and save stay hidden, as do help and its separator below; the select-all,
			// function point and debug items appear only when Environment.IsDebugOrQa is true.
			this.toolStripSeparator3.Visible = false;
			this.tsBtnNew.Visible = false;
			this.tsddbLoad.Visible = false;
			this.tsddbSave.Visible = false;
			this.tsBtnSave.Visible = false;

			this.toolStripSeparator11.Visible = Environment.IsDebugOrQa;
			this.tsBtnSelectAll.Visible = Environment.IsDebugOrQa;
			this.toolStripSeparator6.Visible = Environment.IsDebugOrQa;
			this.tsBtnFunctionPoint.Visible = Environment.IsDebugOrQa;
			this.toolStripSeparator12.Visible = Environment.IsDebugOrQa;
			this.tsBtnDebug.Visible = Environment.IsDebugOrQa;
			this.tsCurveBinaryWriter.Visible = true;
			this.tsTappetTrackBinaryWriter.Visible = true;
			this.tsBinaryCurveLoader.Visible = Environment.IsDebugOrQa;
			this.tsTappetTrackBinaryLoader.Visible = Environment.IsDebugOrQa;

			this.toolStripSeparator8.Visible = false;
			this.tsBtnHelp.Visible = false;

			// The delete, cut, copy, paste, undo and redo buttons appear only when
			// Environment.IsNonRelease is true.
			this.tsBtnDeleteCurves.Visible = Environment.IsNonRelease;
			this.tsBtnCut.Visible = Environment.IsNonRelease;
			this.tsBtnCopy.Visible = Environment.IsNonRelease;
			this.tsBtnPaste.Visible = Environment.IsNonRelease;
			this.toolStripSeparator7.Visible = Environment.IsNonRelease;
			this.tsBtnUndo.Visible = Environment.IsNonRelease;
			this.tsBtnRedo.Visible = Environment.IsNonRelease;
			this.toolStripSeparator1.Visible = Environment.IsNonRelease;
			
			this.commandCollection = new Dictionary<string, string>();
			this.tracksList = new List<ToolStripMenuItem>();
			// The map read from the configuration file replaces the empty dictionary created just
			// above; OnCommandAdded and ResetToolBar both read it.
			this.commandCollection = CommandConfiguration.GetCommandCollection(this.ViewName, "CommandConfiguration.cfg");
			this.genericCommandCollection = new Dictionary<CommandViewPair, ICommand>();
			// The order matters: RegisterCommand calls InitializeCommands and fills the command
			// fields and tags that the click handler and the adapter handlers use later.
			this.RegisterCommand();
			this.RegisterAdapter();
			this.RegisterGraphEvents();
			// Calling the handler by hand syncs the reference line button with the adapter's
			// current state; it must pass AdapterPropertyChangedEventArgs, because the handler
			// casts its argument to that type.
			this.OnGraphAdapterPropertyChanged(
				this,
				new AdapterPropertyChangedEventArgs("IsReferenceLineVisible", null));
			// Reading Handle creates the window handle if needed, and the call adds it to the
			// clipboard viewer chain.
			User32NativeMethods.SetClipboardViewer(Handle);
			// Builds the per-track menu items; it needs the presenter and the graph adapter set up
			// above.
			this.ShowTracks();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Set to true whenever a view menu item's check state changes; this class only ever sets
		/// it to true.
		/// </summary>
		public bool GraphicalViewSelected { get; private set; }

		public TrackType TrackType
		{
			get
			{
				return this.trackType;
			}

			set
			{
				this.trackType = value;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		///     Register commands supplied by the <see cref="IPresenter" />.
		/// </summary>
		private void RegisterCommand()
		{
			// The presenter must create its commands for this view before GetCommand can return
			// them. Each button's Tag receives its command's name, which ResetToolBar and the
			// click handler use to find the command again.
			this.presenter.InitializeCommands(this);
			this.setModelTypeKeyCommand = this.presenter.GetCommand("SetModelTypeKey", this.ViewName);
			this.tsBtnAddSegment.Tag = this.setModelTypeKeyCommand.Name;
			this.tsBtnAddTappet.Tag = this.setModelTypeKeyCommand.Name;
			this.setModelTypeKeyCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			this.enableZoomCommand = this.presenter.GetCommand("EnableZoom", this.ViewName);
			this.tsBtnZoomPlus.Tag = this.enableZoomCommand.Name;
			this.enableZoomCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			this.resetZoomCommand = this.presenter.GetCommand("ResetZoom", this.ViewName);
			this.tsBtnZoomMinus.Tag = this.resetZoomCommand.Name;
			this.resetZoomCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			this.modifySettingsCommand = this.presenter.GetCommand("ModifySettings", this.ViewName);
			this.tsBtnSettings.Tag = this.modifySettingsCommand.Name;
			this.modifySettingsCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			this.saveCommand = this.presenter.GetCommand("Save", this.ViewName);
			this.tsBtnSave.Tag = this.saveCommand.Name;
			this.saveCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			this.loadCommand = this.presenter.GetCommand("Load", this.ViewName);
			this.tsddbLoad.Tag = this.loadCommand.Name;
			this.loadCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			this.undoCommand = this.presenter.GetCommand("Undo", this.ViewName);
			this.tsBtnUndo.Tag = this.undoCommand.Name;
			this.undoCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			this.redoCommand = this.presenter.GetCommand("Redo", this.ViewName);
			this.tsBtnRedo.Tag = this.redoCommand.Name;
			this.redoCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			this.changeVRefCommand = this.presenter.GetCommand("ChangeVRef", this.ViewName);
			this.tsBtnVref.Tag = this.changeVRefCommand.Name;
			this.changeVRefCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			// Print is taken from the container presenter's CamEditor view; a TargetSpecific Print
			// added later through OnCommandAdded replaces it and tags the print button.
			this.printCommand = this.session.GetPresenter<IContainerPresenter>().GetCommand("Print", "CamEditor");
			this.tsBtnVref.Tag = this.printCommand.Name;
			this.printCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;

			// Commands created after this point arrive through OnCommandAdded. The commands
			// fetched below without a CanExecuteChanged subscription drive no button state, while
			// the four binary file commands drive the Enabled state of their menu items.
			this.presenter.CommandAdded += this.OnCommandAdded;
			this.modifyNoOfPointsCommand = this.presenter.GetCommand("ModifyNoOfPoints", this.ViewName);
			this.modifyTraverseTypeCommand = this.presenter.GetCommand("ModifyTraverseType", this.ViewName);
			this.forceValidateCommand = this.presenter.GetCommand("ForceValidate", this.ViewName);
			this.trackVisibleCommand = this.presenter.GetCommand("TrackVisible", this.ViewName);
			this.saveCurveTrackFileCommand = this.presenter.GetCommand("SaveCurveTrackFile", this.ViewName);
			this.saveCurveTrackFileCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
			this.saveTappetTrackFileCommand = this.presenter.GetCommand("SaveTappetTrackFile", this.ViewName);
			this.saveTappetTrackFileCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
			this.loadCurveTrackFileCommand = this.presenter.GetCommand("LoadCurveTrackFile", this.ViewName);
			this.loadCurveTrackFileCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
			this.loadTappetTrackFileCommand = this.presenter.GetCommand("LoadTappetTrackFile", this.ViewName);
			this.loadTappetTrackFileCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
		}

		/// <summary>
		///     Occurs when adapter gets registered on to the adapter - command container i.e. <see cref="IPresenter" />.
		/// </summary>
		private void RegisterAdapter()
		{
			// Without a graph adapter none of the adapter-driven updates are wired, and the
			// toolbar keeps its initial states. The velocity measure system's Scaling changes keep
			// the VRef menu checks in step.
			var graphAdapter = this.presenter.GetAdapter<IGraphAdapter>();
			if (graphAdapter != null)
			{
				graphAdapter.PropertyChanged += this.OnGraphAdapterPropertyChanged;
				graphAdapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(MeasurementSystemTypes.Velocity).PropertyChanged += OnAppliedMeasurementSystemPropertyChanged;
				graphAdapter.TrackAdapterCollectionChanged += this.OnTrackAdapterCollectionChanged;
			}
		}

		/// <summary>
		///     Registers the click handler of the tool strip.
		/// </summary>
		private void RegisterGraphEvents()
		{
			// Drop-down menu items do not pass through here; their Click events go to
			// OnToolStripMenuItemClicked, as wired in InitializeComponent.
			this.toolStrip.ItemClicked += this.OnToolStripItemClicked;
		}

		/// <summary>
		///     Occurs when a command is added to the command container i.e. <see cref="IPresenter" />.
		/// </summary>
		private void OnCommandAdded(object sender, CommandCollectionChangedEventArgs eventArgs)
		{
			// Commands not named in the configuration map are ignored. A TargetSpecific command is
			// taken only when its owning view matches the view configured for it. Every other
			// command type is treated as a generic edit command and stored under its name and
			// owning view.
			var cmd = eventArgs.Command;

			if (this.commandCollection.ContainsKey(cmd.Name))
			{
				var viewName = this.presenter.GetRelatedView(cmd).ViewName;

				if (cmd.CommandType == CommandType.TargetSpecific)
				{
					if (this.commandCollection[cmd.Name] == viewName)
					{
						switch (cmd.Name)
						{
							// Both flip buttons share one command; the click handler passes the
							// flip direction as a parameter.
							case "FlipGraphicalObject":
								{
									this.tsBtnFlipHorizontal.Tag = cmd.Name;
									this.tsBtnFlipVertical.Tag = cmd.Name;
									this.flipGraphicalObjectCommand = cmd;
									cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
									break;
								}

							// Kept only to hand to the debug window; it has no button of its own.
							case "ExportPoint":
								{
									this.exportPointsCommand = cmd;
									break;
								}

							case "Print":
								{
									this.tsBtnPrint.Tag = cmd.Name;
									this.printCommand = cmd;
									cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
									break;
								}

							case "ShowFunctionPoints":
								{
									this.tsBtnFunctionPoint.Tag = cmd.Name;
									this.showFunctionPointsCommand = cmd;
									cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
									break;
								}

							case "NewProfile":
								{
									this.tsBtnNew.Tag = cmd.Name;
									this.newProfileCommand = cmd;
									cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
									break;
								}

							case "TrackVisible":
								{
									this.trackVisibleCommand = cmd;
									this.toolStripTrackViewItem.Tag = cmd.Name;
									// TrackVisible is also recorded per view, like the generic
									// commands.
									this.genericCommandCollection.Add(new CommandViewPair(cmd.Name, viewName), cmd);
									cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
									break;
								}

							// The two creation commands get no field: their CanExecuteChanged
							// alone sets the add buttons' tooltips and Enabled states.
							case "CreateGraphicalObject":
								{
									cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
									break;
								}

							case "CreateTappet":
								{
									cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
									break;
								}
						}
					}
				}
				else
				{
					switch (cmd.Name)
					{
						case "CutGraphicalObject":
							{
								this.tsBtnCut.Tag = cmd.Name;
								// Dictionary.Add throws if the same name and view pair arrives
								// twice, so each view may add each edit command only once.
								this.genericCommandCollection.Add(new CommandViewPair(cmd.Name, viewName), cmd);
								cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
								break;
							}

						case "CopyGraphicalObject":
							{
								this.tsBtnCopy.Tag = cmd.Name;
								this.genericCommandCollection.Add(new CommandViewPair(cmd.Name, viewName), cmd);
								cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
								break;
							}

						case "PasteGraphicalObject":
							{
								this.tsBtnPaste.Tag = cmd.Name;
								this.genericCommandCollection.Add(new CommandViewPair(cmd.Name, viewName), cmd);
								cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
								break;
							}

						case "RemoveGraphicalObject":
							{
								this.tsBtnDeleteCurves.Tag = cmd.Name;
								this.genericCommandCollection.Add(new CommandViewPair(cmd.Name, viewName), cmd);
								cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
								break;
							}
						case "SelectAllGraphicalObject":
							{
								this.tsBtnSelectAll.Tag = cmd.Name;
								this.genericCommandCollection.Add(new CommandViewPair(cmd.Name, viewName), cmd);
								cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
								break;
							}
					}
				}
			}
		}

		/// <summary>
		///     Property changed event handler implementation for <see cref="IGraphAdapter" />.
		///     Ensures sync between canvas and the <see cref="ToolBarView" /> states.
		/// </summary>
		/// <param name="sender">
		///     The sender. <see cref="IGraphAdapter" />.
		/// </param>
		/// <param name="e">
		///     Property changed event arguments. <see cref="PropertyChangedEventArgs" />.
		/// </param>
		private void OnGraphAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every raiser, Initialize included, must pass AdapterPropertyChangedEventArgs,
			// because this direct cast throws InvalidCastException for any other type.
			var args = (AdapterPropertyChangedEventArgs)e;
			switch (e.PropertyName)
			{
				case "IsReferenceLineVisible":
					{
						this.tsBtnReferenceLine.Checked = this.presenter.GetAdapter<IGraphAdapter>().IsReferenceLineVisible;
						break;
					}

				case "IsFunctionPointVisible":
					{
						this.tsBtnFunctionPoint.Checked = this.presenter.GetAdapter<IGraphAdapter>().IsFunctionPointVisible;
						break;
					}

				case "IsZoomEnabled":
					{
						this.tsBtnZoomPlus.Checked = this.presenter.GetAdapter<IGraphAdapter>().IsZoomEnabled;
						break;
					}

				case "CommandName":
					{
						// The label colour toggles between red and blue on each change, so a
						// repeat of the same command name is still visible.
						if (this.lblCmdName.ForeColor == Color.Red)
						{
							this.lblCmdName.ForeColor = Color.Blue;
						}
						else
						{
							this.lblCmdName.ForeColor = Color.Red;
						}

						this.lblCmdName.Text = "Last Executing Command: " + this.presenter.GetAdapter<IGraphAdapter>().LastExecutedCommand;
						break;
					}

				case "Selection":
					{
						// NewValue carries either an array of component adapters or a single
						// segment adapter. For anything else the label stays unchanged, but the
						// select-all check is still updated below.
						var componentAdapterCollection = args.NewValue as IComponentAdapter[];
						var segmentAdapterCollection = args.NewValue as ISegmentAdapter;

						if (componentAdapterCollection != null)
						{
							var componentIdCollection = new StringBuilder();
							foreach (var item in componentAdapterCollection)
							{
								if (item.IsSelected.Contains(PropertySelectStates.Selected))
								{
									// Selected components 3 and 7 build "3,7," and the trailing
									// comma is cut below, giving "3,7"; with no selected component
									// the text stays empty.
									componentIdCollection.Append(item.ComponentId + ",");
								}
							}

							// The colour toggles between magenta and lime green on each update, so
							// repeated identical text still shows a change.
							if (lblLastSelectedObjectId.ForeColor == Color.Magenta)
							{
								lblLastSelectedObjectId.ForeColor = Color.LimeGreen;
							}
							else
							{
								lblLastSelectedObjectId.ForeColor = Color.Magenta;
							}

							if (componentIdCollection.Length > 1)
							{
								componentIdCollection = componentIdCollection.Remove(componentIdCollection.Length - 1, 1);
							}

							this.lblLastSelectedObjectId.Text = "Last Selected Component Id: " + componentIdCollection;
						}
						else if (segmentAdapterCollection != null)
						{
							this.lblLastSelectedObjectId.Text = "Last Selected Segment Id: " + segmentAdapterCollection.SegmentId;
						}

						var adapter = this.presenter.GetAdapter<IGraphAdapter>();
						var graphicalObjectCount = 0;
						var selectedGraphicalObjectCount = 0;

						// Only the parent graph and tappet views are counted; in any other view
						// both counts stay 0, and an enabled select-all button keeps its check
						// state.
						if (adapter.ActiveView.ViewName.Equals(@"ParentGraphView"))
						{
							graphicalObjectCount = adapter.GetGraphicalObjectAdapterCount<ISegmentPointAdapter>();
							selectedGraphicalObjectCount = adapter.GetSelectedGraphicalObjectAdapterCount<ISegmentPointAdapter>();
						}
						else if (adapter.ActiveView.ViewName.Equals(@"TappetView"))
						{
							graphicalObjectCount = adapter.GetGraphicalObjectAdapterCount<ITappetPointAdapter>();
							selectedGraphicalObjectCount = adapter.GetSelectedGraphicalObjectAdapterCount<ITappetPointAdapter>();
						}

						if (this.tsBtnSelectAll.Enabled)
						{
							// Select-all is checked only when every object is selected, for
							// example 4 of 4; 3 of 4 unchecks it. A disabled button is always
							// forced unchecked.
							if (graphicalObjectCount > 0 && !this.isSelectAllClicked)
							{
								if (graphicalObjectCount == selectedGraphicalObjectCount)
								{
									this.tsBtnSelectAll.CheckState = CheckState.Checked;
								}
								else
								{
									this.tsBtnSelectAll.CheckState = CheckState.Unchecked;
								}
							}
						}
						else
						{
							this.tsBtnSelectAll.CheckState = CheckState.Unchecked;
						}

						// The flag suppresses exactly one Selection update.
						if (this.isSelectAllClicked)
						{
							this.isSelectAllClicked = false;
						}
						
						break;
					}

				case "ActiveView":
					{
						// NewValue must be the graph adapter itself; any other value makes the
						// as-cast yield null and this access throw a NullReferenceException.
						var newView = (args.NewValue as IGraphAdapter).ActiveView;
						if (newView != null)
						{
							this.ResetToolBar(newView.ViewName);
						}

						// Select-all is cleared on every view switch, whatever the new view's
						// selection is.
						this.tsBtnSelectAll.CheckState = CheckState.Unchecked;

						break;
					}

				case "ModelTypeKey":
					{
						var adapter = this.presenter.GetAdapter<IGraphAdapter>();
						var modelKey = adapter.ModelTypeKey;
						// Key 11 checks the tappet button, any other positive key checks the
						// segment button, and zero or a negative key unchecks both. The first two
						// cases only set a check, so the other button keeps its current state.
						switch (modelKey)
						{
							case 11:
								{
									this.tsBtnAddTappet.Checked = true;
									break;
								}

							case int key when key > 0:
								{
									this.tsBtnAddSegment.Checked = true;
									break;
								}

							default:
								{
									this.tsBtnAddSegment.Checked = false;
									this.tsBtnAddTappet.Checked = false;
									break;
								}
						}
					}

					break;
			}
		}

		/// <summary>
		///     Occurs when check ability of a command on connected with the <see cref="ToolStripButton" /> changes.
		/// </summary>
		/// <param name="sender">Command in concern.</param>
		/// <param name="e">The Event.</param>
		private void OnCommandCanExecuteChanged(object sender, EventArgs e)
		{
			// Sender must be an IUndoableCommand, because this cast throws otherwise. Read-only
			// permission forces canExecute to false; the zoom buttons below read
			// command.CanExecute directly and so ignore it.
			var command = (ICommand)sender;
			var viewOwningCommand = this.presenter.GetRelatedView(command);
			var graphAdapter = this.presenter.GetAdapter<IGraphAdapter>();
			var activeView = graphAdapter.ActiveView;
			var canExecute = command.CanExecute;
			var presenterSession = this.session as IPresenterSession;

			if (presenterSession != null && presenterSession.UserPermission == Permission.ReadOnly)
			{
				canExecute = false;
			}

			// The toolbar's own commands set their buttons whatever view is active. Edit commands
			// change the buttons only when they belong to the active view, so a background view's
			// command never overrides the state of the view in use.
			if (viewOwningCommand == this)
			{
				switch (command.Name)
				{
					case "EnableZoom":
						{
							this.tsBtnZoomPlus.Enabled = command.CanExecute;
							break;
						}

					case "ResetZoom":
						{
							this.tsBtnZoomMinus.Enabled = command.CanExecute;
							break;
						}

					case "Save":
						{
							this.tsBtnSave.Enabled = canExecute;
							break;
						}

					case "Load":
						{
							this.tsddbLoad.Enabled = canExecute;
							break;
						}

					case "Undo":
						{
							this.tsBtnUndo.Enabled = canExecute;
							break;
						}

					case "Redo":
						{
							this.tsBtnRedo.Enabled = canExecute;
							break;
						}

					case "TrackVisible":
						{
							this.toolStripTrackViewItem.Enabled = canExecute;
							break;
						}

					case "SaveCurveTrackFile":
						{
							this.tsCurveBinaryWriter.Enabled = canExecute;
							break;
						}

					case "SaveTappetTrackFile":
						{
							this.tsTappetTrackBinaryWriter.Enabled = canExecute;
							break;
						}

					case "LoadCurveTrackFile":
						{
							this.tsBinaryCurveLoader.Enabled = canExecute;
							break;
						}

					case "LoadTappetTrackFile":
						{
							this.tsTappetTrackBinaryLoader.Enabled = canExecute;
							break;
						}

					case "ChangeVRef":
						{
							this.tsBtnVref.Enabled = canExecute;
							break;
						}
				}
			}
			else if (viewOwningCommand == activeView)
			{
				switch (command.Name)
				{
					case "CutGraphicalObject":
						{
							this.tsBtnCut.Enabled = canExecute;
							break;
						}

					case "CopyGraphicalObject":
						{
							this.tsBtnCopy.Enabled = canExecute;
							break;
						}

					case "PasteGraphicalObject":
						{
							this.tsBtnPaste.Enabled = canExecute;
							break;
						}

					case "SelectAllGraphicalObject":
						{
							this.tsBtnSelectAll.Enabled = canExecute;
							break;
						}

					case "RemoveGraphicalObject":
						{
							this.tsBtnDeleteCurves.Enabled = canExecute;
							break;
						}
				}
			}

			// These commands update their buttons whatever view owns them.
			switch (command.Name)
			{
				case "FlipGraphicalObject":
					{
						this.tsBtnFlipHorizontal.Enabled = canExecute;
						this.tsBtnFlipVertical.Enabled = canExecute;
						break;
					}

				case "ShowFunctionPoints":
					{
						this.tsBtnFunctionPoint.Enabled = canExecute;
						break;
					}

				case "NewProfile":
					{
						this.tsBtnNew.Enabled = canExecute;
						break;
					}

				case "CreateGraphicalObject":
					{
						// Tooltip reasons are tried in order: runnable, segment limit reached
						// (LogicalSegmentLineCount at or above MaxAllowedSegments, say 12 of 12),
						// segment locked, then a general disabled text.
						if (canExecute)
						{
							tsBtnAddSegment.ToolTipText = Resources.AddSegment;
						}
						else if (graphAdapter.LogicalSegmentLineCount >= graphAdapter.MaxAllowedSegments)
						{
							tsBtnAddSegment.ToolTipText = Resources.MaxSegments;
						}
						else if (graphAdapter.IsSegmentLocked)
						{
							tsBtnAddSegment.ToolTipText = Resources.SegmentLocked;
						}
						else
						{
							tsBtnAddSegment.ToolTipText = Resources.AddSegmentDisabled;
						}
						if (activeView != null)
						{
							// In the tappet table the add-segment button is always disabled; the
							// segment table and the graphical views follow canExecute.
							if (activeView.ViewName.Equals("TappetTableView") || activeView.ViewName.Equals("TableView"))
							{
								this.tsBtnAddSegment.Enabled = !activeView.ViewName.Equals("TappetTableView") && canExecute;
							}
							else
							{
								this.tsBtnAddSegment.Enabled = canExecute;
							}
						}
						else
						{
							this.tsBtnAddSegment.Enabled = canExecute;
						}
						break;
					}

				case "CreateTappet":
					{
						this.tsBtnAddTappet.ToolTipText = canExecute ? Resources.AddTappet : Resources.MaxTappets;

						if (activeView != null)
						{
							if (activeView.ViewName.Equals("TappetTableView") || activeView.ViewName.Equals("TableView"))
							{
								// With two or more locally selected tappets on different tracks,
								// for example tappets on tracks 1 and 2, the tooltip says so; the
								// Enabled state below is decided separately.
								int[] selectedTappetAdapterIds = graphAdapter.GetSelectedGraphicalObjectAdapterIds<ITappetPointAdapter>(PropertySelectStates.Local);
								if (selectedTappetAdapterIds.Length > 1)
								{
									int[] selectedTrackIds = selectedTappetAdapterIds.Select(graphAdapter.GetTrackIdOfTappet).ToArray();
									if (selectedTrackIds.Distinct().Count() > 1)
									{
										tsBtnAddTappet.ToolTipText = Resources.DifferentTappetsSelected;
									}
								}

								// The target track is a track that is itself selected; failing
								// that (id 0 from FirstOrDefault), it is the track of the first
								// locally selected tappet.
								int selectedTrackSelectionId = graphAdapter.AllTrackAdapters.Where(track => track.IsSelected).Select(track => track.Id).FirstOrDefault();

								ITappetPointAdapter selectedTappetAdapter = null;
								if (selectedTrackSelectionId == 0)
								{
									selectedTappetAdapter = graphAdapter.GetGraphicalObjectAdapters<ITappetPointAdapter>()
									                                    .FirstOrDefault(t => t.IsSelected.Matches(PropertySelectStates.Local));
									if (selectedTappetAdapter != null)
									{
										selectedTrackSelectionId = graphAdapter.GetTrackIdOfTappet(selectedTappetAdapter.ComponentId);
									}
								}

								// With a target, only the tappet table can add tappets, and only
								// when the command can run. With no target, the button stays
								// enabled only while it is checked, so a user can still click it
								// to leave tappet creation.
								if (selectedTrackSelectionId > 0 || selectedTappetAdapter != null)
								{
									this.tsBtnAddTappet.Enabled = !activeView.ViewName.Equals("TableView") && canExecute;
								}
								else
								{
									this.tsBtnAddTappet.Enabled = this.tsBtnAddTappet.Checked;
								}
							}
							else
							{
								this.tsBtnAddTappet.Enabled = canExecute;
							}
						}
						else
						{
							this.tsBtnAddTappet.Enabled = canExecute;
						}
						break;
					}
			}
		}

		/// <summary>
		///     Set and get the cam track file path.
		/// </summary>
		public string CamTrackFileName
		{
			get
			{
				return camTrackfileName;
			}

			set
			{
				camTrackfileName = value;
				// A null name shows "-", while an empty string shows an empty label.
				tsCamTrackNameLabel.Text = camTrackfileName ?? "-";
			}
		}

		/// <summary>
		///     Set and get the tappet tracks file names.
		/// </summary>
		public List<string> TappetTrackFileNames
		{
			get
			{
				// The list is handed out and taken as is, so callers share the same instance with
				// this view.
				return _trackNames;
			}

			set
			{
				_trackNames = value;
			}
		}

		/// <summary>
		///     Sets new Ruler state and Create Track Reference on state Change.
		/// </summary>
		private void SetRulerState()
		{
			// Online, a click cycles Normal, DualMode, AutoTune and back to Normal. Offline it
			// cycles Normal and DualMode only, and an AutoTune still set falls back to Normal. The
			// button is checked in DualMode and AutoTune, and shows the auto ruler image only in
			// AutoTune.
			if (this.Online)
			{
				switch (this.rulerState)
				{
					case RulerState.Normal:
						{
							this.rulerState = RulerState.DualMode;
							this.tsBtnReferenceLine.Checked = true;
							break;
						}

					case RulerState.DualMode:
						{
							this.tsBtnReferenceLine.Checked = true;
							this.rulerState = RulerState.AutoTune;
							this.tsBtnReferenceLine.Image = Resources.autoruler_16x16;
							break;
						}

					case RulerState.AutoTune:
						{
							this.tsBtnReferenceLine.Checked = false;
							this.tsBtnReferenceLine.Image = Resources.ruler_16x16;
							this.rulerState = RulerState.Normal;
							break;
						}
				}
			}
			else
			{
				switch (this.rulerState)
				{
					case RulerState.AutoTune:
						this.rulerState = RulerState.Normal;
						tsBtnReferenceLine.Checked = false;
						tsBtnReferenceLine.Image = Resources.ruler_16x16;
						break;
					case RulerState.Normal:
						this.rulerState = RulerState.DualMode;
						tsBtnReferenceLine.Checked = true;
						break;
					case RulerState.DualMode:
						tsBtnReferenceLine.Checked = false;
						this.rulerState = RulerState.Normal;
						break;
				}
			}
			
			
			// Recording the clicked state here means a click while offline overrides an AutoTune
			// remembered by the Online setter.
			this.previousRulerState = this.rulerState;

			this.FireReferenceLineModeChanged();
		}

		private void FireReferenceLineModeChanged()
		{
			// ReferenceLineModeChanged is a plain EventHandler, so subscribers must cast the
			// arguments to ReferenceLineModeEventArgs to read the mode.
			var args = new ReferenceLineModeEventArgs(this.rulerState);
			this.ReferenceLineModeChanged?.Invoke(this, args);
		}
		
		/// <summary>
		///     Reset the status of the buttons in the tool bar to default.
		/// </summary>
		/// <param name="viewName">View Name</param>
		private void ResetToolBar(string viewName)
		{
			// Only ToolStripButtons on the strip itself are checked, so drop-down items keep their
			// state. A button tagged with a Generic command takes the CanExecute of that command's
			// instance for the new view, and is disabled when that view registered none; for
			// example, switching to a view without a cut command disables Cut.
			foreach (var toolStripItem in this.toolStrip.Items)
			{
				if (toolStripItem is ToolStripButton && ((ToolStripButton)toolStripItem).Tag != null)
				{
					var commandName = ((ToolStripButton)toolStripItem).Tag.ToString();

					if (this.commandCollection.ContainsKey(commandName))
					{
						if (this.commandCollection[commandName] == "Generic")
						{
							var pair = new CommandViewPair(
								((ToolStripButton)toolStripItem).Tag.ToString(),
								viewName);
							if (this.genericCommandCollection.ContainsKey(pair))
							{
								var command = this.genericCommandCollection[pair];
								((ToolStripButton)toolStripItem).Enabled = command != null ? command.CanExecute : false;
							}
							else
							{
								((ToolStripButton)toolStripItem).Enabled = false;
							}
						}
					}
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		///     Payload for Event which occurs when View has changed
		/// </summary>
		public event EventHandler<GraphViewChangedEventArgs> GraphViewChanged;

		/// <summary>
		///     Payload for Event which occurs when Individual Tracks is changed
		/// </summary>
		public event EventHandler<GraphViewChangedEventArgs> TappetViewIndividualTrackVisibility;

		/// <summary>
		///     Payload for Event which occurs when View has changed
		/// </summary>
		public event EventHandler<TableViewChangedEventArgs> TableViewChanged;

		/// <summary>
		///     Payload for Event which occurs when View has changed
		/// </summary>
		public event EventHandler<TappetViewChangedEventArgs> TappetViewChanged;

		/// <summary>
		///     Payload for Event which occurs when add or remove of track takes place
		/// </summary>
		public event EventHandler<TappetViewAddRemoveEventArgs> TappetViewAddRemove;

		/// <summary>
		/// Raised after a view item is toggled in the graphical branch and after ShowGraphicalView;
		/// both places check for subscribers first.
		/// </summary>
		public event EventHandler ShowScaleEvent;

		/// <summary>
		/// Raised by the TimeBased setter, and only when the value actually changes.
		/// </summary>
		public event EventHandler<TimeBasedScaleEventArgs> TimeBasedScaleEvent;

		/// <summary>
		/// Raised by ShowHidePropertyData with true to show the property view and false to hide it.
		/// </summary>
		public event EventHandler<ShowHidePropertyViewEventArgs> ShowHidePropertyViewDataEvent;

		public event EventHandler ReferenceLineModeChanged;

		#endregion

		#region Properties

		public override IViewSession Session
		{
			get
			{
				return this.session;
			}
		}

		public override string ViewName
		{
			get
			{
				// This name is the key for the GetCommand calls and for the configuration map
				// lookup.
				return "ToolBarView";
			}
		}

		/// <summary>
		///     Online flag from <see cref="CamEditorPresenter" />
		/// </summary>
		public bool Online
		{
			get
			{
				return this._online;
			}

			// Going offline in AutoTune remembers AutoTune and drops to Normal; coming online
			// restores it if it was remembered. Example: AutoTune, then offline gives Normal, then
			// online gives AutoTune again. A ruler click while offline records the new state in
			// previousRulerState and so prevents the restore.
			set
			{
				this._online = value;

				if (!_online && rulerState == RulerState.AutoTune)
				{
					this.previousRulerState = this.rulerState;
					this.rulerState = RulerState.Normal;
					tsBtnReferenceLine.Checked = false;
					this.tsBtnReferenceLine.Image = Resources.ruler_16x16;

					this.FireReferenceLineModeChanged();
				}
				else if (_online && previousRulerState == RulerState.AutoTune)
				{
					tsBtnReferenceLine.Checked = true;

					this.rulerState = RulerState.AutoTune;
					this.tsBtnReferenceLine.Image = Resources.autoruler_16x16;

					this.FireReferenceLineModeChanged();
				}
			}
		}

		/// <summary>
		///     TimeBased Flag
		/// </summary>
		public bool TimeBased
		{
			get
			{
				return this.isTimeBased;
			}

			set
			{
				// Setting the same value again raises nothing.
				if (this.isTimeBased != value)
				{
					this.isTimeBased = value;

					if (this.TimeBasedScaleEvent != null)
					{
						this.TimeBasedScaleEvent(this, new TimeBasedScaleEventArgs(this.TimeBased));
					}
				}
			}
		}

		#endregion

		#region KeyBoard Action

		/// <summary>
		///     Perform the corresponding action when the coresponding shortcut key is pressed.
		/// </summary>
		/// <param name="actionName">
		/// </param>
		internal void PerformAction(string actionName)
		{
			// Shortcuts run undo and redo only when they can execute, passing true as the third
			// argument where toolbar clicks pass false; other action names do nothing.
			switch (actionName)
			{
				case "Undo":
					{
						if (this.undoCommand.CanExecute)
						{
							this.undoCommand.Execute(this, null, true);
						}

						break;
					}

				case "Redo":
					{
						if (this.redoCommand.CanExecute)
						{
							this.redoCommand.Execute(this, null, true);
						}

						break;
					}
			}
		}

		#endregion

		/// <summary>
		///     Raised when check state of the Select All button changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tsBtnSelectAll_CheckStateChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		///     Track shown on toolbar
		/// </summary>
		private void ShowTracks()
		{
			// Runs only while no track item exists, so a second call does nothing. Without tracks
			// the multitrack item is hidden and no separator is added. Each item's Checked is set
			// before its handler is attached, so building the menu raises no view events.
			if (this.tracksList.Count == 0)
			{
				var trackAdapters = this.presenter.GetAdapter<IGraphAdapter>().AllTrackAdapters;

				if (trackAdapters.Count == 0)
				{
					this.toolStripTrackViewItem.Visible = false;
					return;
				}

				this.tsButtonViewShow.DropDownItems.Add(new ToolStripSeparator());

				foreach (var track in trackAdapters)
				{
					// This "Tappet name" label is also how the remove and check-state methods find
					// the item again, so all of them must format it the same way.
					var trackItem = string.Format(CultureInfo.CurrentCulture, "{0} {1}", Resources.Tappet, track.Name);
					if (this.tsButtonViewShow.DropDownItems.Add(trackItem) is ToolStripMenuItem toolStripViewItem)
					{
						toolStripViewItem.Checked = track.IsVisible;
						toolStripViewItem.CheckOnClick = true;
						toolStripViewItem.CheckStateChanged += this.toolStripViewItem_CheckStateChanged;
						this.tracksList.Add(toolStripViewItem);
					}
				}
			}
		}

		/// <summary>
		///     Add Track event
		/// </summary>
		/// <param name="trackId">
		/// </param>
		private void AddTracks(int trackId)
		{
			// Unlike ShowTracks, the handler is attached before Checked is set, so a visible track
			// raises CheckStateChanged at once. OnTrackAdapterCollectionChanged sets its flags
			// around this call, so that event becomes a TappetViewAddRemove.
			var trackAdapter = this.presenter.GetAdapter<IGraphAdapter>().GetTrackAdapter(trackId);
			if (trackAdapter != null)
			{
				var toolStripViewItem = string.Format("{0} {1}", Resources.Tappet, trackAdapter.Name);
				if (this.tsButtonViewShow.DropDownItems.Add(toolStripViewItem) is ToolStripMenuItem toolStripMenuItem)
				{
					toolStripMenuItem.CheckOnClick = true;
					toolStripMenuItem.CheckStateChanged += this.toolStripViewItem_CheckStateChanged;
					this.tracksList.Add(toolStripMenuItem);
					toolStripMenuItem.Checked = trackAdapter.IsVisible;
				}
			}
		}

		/// <summary>
		///     ShowHide of the Tracks
		/// </summary>
		/// <param name="trackId">
		///     The track Id.
		/// </param>
		/// <param name="isVisible">
		///     The is visible.
		/// </param>
		internal void ShowHideTracks(int trackId, bool isVisible)
		{
			// Runs TrackVisible through the presenter with the visibility as ApplyOperation; the
			// callers pass the menu position plus one as trackId.
			var param = new Dictionary<ParameterName, object>();
			param.Add(ParameterName.ApplyOperation, isVisible);
			param.Add(ParameterName.TrackId, trackId);
			this.presenter.ExecuteIndirectCommand(this.trackVisibleCommand, param, false);
		}

		/// <summary>
		///     Track Check State Change event
		/// </summary>
		/// <param name="sender">
		/// </param>
		/// <param name="e">
		///     The event.
		/// </param>
		private void toolStripViewItem_CheckStateChanged(object sender, EventArgs e)
		{
			GraphicalViewSelected = true;
			// Separators and any other sender that is not a menu item stop here.
			if (!(sender is ToolStripMenuItem toolStripMenuItem))
			{
				return;
			}

			// The multitrack item is recognised by its text here and by reference further below.
			if (toolStripMenuItem.Text == this.toolStripTrackViewItem.Text)
			{
				var eventArgs = new GraphViewChangedEventArgs(ViewType.MultitrackView, toolStripMenuItem.Checked);
				this.TappetViewIndividualTrackVisibility(this, eventArgs);
			}

			// A checked view-change button selects the first branch; otherwise the graphical
			// branch runs through DisplayViews.
			if (tsBtnViewChange != null && tsBtnViewChange.Checked)
			{
				if (this.eventFromAdapterCollection)
				{
					this.eventFromAdapterCollection = false;
					var eventArgsText = new TappetViewAddRemoveEventArgs(this.isTrackCollectionAdded);
					this.TappetViewAddRemove(this, eventArgsText);
				}
				else
				{
					var eventArgs = new TableViewChangedEventArgs(
						this.toolStripParentViewItem.Checked || this.toolStripDerivedViewItem.Checked,
						this.toolStripTrackViewItem.Checked);
					this.TableViewChanged(this, eventArgs);

					// If this uncheck would leave no view shown, the item is checked again; that
					// assignment raises CheckStateChanged and re-enters this handler.
					if (!this.CheckViewStates(toolStripMenuItem))
					{
						toolStripMenuItem.Checked = true;
					}

					if (!toolStripMenuItem.Equals(this.toolStripTrackViewItem) &&
					    !toolStripMenuItem.Equals(this.toolStripParentViewItem) &&
					    !toolStripMenuItem.Equals(this.toolStripDerivedViewItem))
					{
						var argsText = new TappetViewChangedEventArgs(
							this.tracksList.Count(x => x.Checked),
							toolStripMenuItem.Checked);
						this.TappetViewChanged(this, argsText);
						// Track ids start at 1, so the third track item drives track 3.
						int index = this.tracksList.IndexOf(toolStripMenuItem);
						index++;
						this.ShowHideTracks(index, toolStripMenuItem.Checked);
					}
				}

				var argsTrack = new GraphViewChangedEventArgs(ViewType.IndividualTrackView, toolStripMenuItem.Checked);
				this.TappetViewIndividualTrackVisibility(this, argsTrack);
				this.ShowHidePropertyData(toolStripMenuItem);

				if (toolStripMenuItem.Equals(this.toolStripTrackViewItem))
				{
					this.ViewTrackList(toolStripMenuItem.Checked);
				}
			}
			else if (tsBtnViewChange != null && !tsBtnViewChange.Checked)
			{
				if (this.eventFromAdapterCollection)
				{
					// During a collection change, the derived item raises no add or remove event.
					if (!toolStripMenuItem.Equals(this.toolStripDerivedViewItem))
					{
						this.eventFromAdapterCollection = false;
						var eventArgs = new TappetViewAddRemoveEventArgs(this.isTrackCollectionAdded);
						this.TappetViewAddRemove(this, eventArgs);
					}
				}
				else
				{
					if (!this.CheckViewStates(toolStripMenuItem))
					{
						toolStripMenuItem.Checked = true;
					}

					if (!toolStripMenuItem.Equals(this.toolStripTrackViewItem) &&
					    !toolStripMenuItem.Equals(this.toolStripParentViewItem) &&
					    !toolStripMenuItem.Equals(this.toolStripDerivedViewItem))
					{
						var argsText = new TappetViewChangedEventArgs(
							this.tracksList.Count(x => x.Checked),
							toolStripMenuItem.Checked);
						this.TappetViewChanged(this, argsText);
					}
				}

				this.DisplayViews(toolStripMenuItem);
				this.ShowHidePropertyData(toolStripMenuItem);

				if (this.ShowScaleEvent != null)
				{
					this.ShowScaleEvent(this, new EventArgs());
				}
			}
		}

		/// <summary>
		///     ShowGraphical View
		/// </summary>
		private void ShowGraphicalView()
		{
			// Replays each menu item's current check state, with separators excluded by OfType, so
			// every view and track follows the menu again.
			foreach (var item in this.tsButtonViewShow.DropDownItems.OfType<ToolStripMenuItem>())
			{
				this.DisplayViews(item);
			}

			if (this.ShowScaleEvent != null)
			{
				this.ShowScaleEvent(this, new EventArgs());
			}
		}

		/// <summary>
		///     ShowHide of PropertyData
		/// </summary>
		/// <param name="toolstripMenuItem"></param>
		private void ShowHidePropertyData(ToolStripMenuItem toolstripMenuItem)
		{
			// The property view is hidden when the toggle leaves no visible view for the current
			// selection, and shown otherwise; the event is raised in both cases.
			bool showPropertyView = false;
			bool track = false;
			bool hidePropertyView = false;

			int allSelectedSegmentCount = this.presenter.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterCount<IComponentAdapter>();
			// This holds the first selected tappet id, 0 when none is selected, so a positive
			// value means that a tappet is selected.
			int allSelectedTappetCount = this.presenter.GetAdapter<IGraphAdapter>().GetSelectedGraphicalObjectAdapterIds<ITappetPointAdapter>().FirstOrDefault();

			if (allSelectedSegmentCount == 0 || allSelectedTappetCount > 0)
			{
				// Finds the first track, by id from 1 up to the number of track items, that is
				// selected or has selected tappets. The flag track becomes true when that is the
				// toggled item's own track or when the multitrack item was toggled.
				for (int count = 1; count <= this.tracksList.Count; count++)
				{
					if (this.presenter.GetAdapter<IGraphAdapter>().GetTrackAdapter(count) != null)
					{
						var isTrackSelected = this.presenter.GetAdapter<IGraphAdapter>().GetTrackAdapter(count).IsSelected;
						var countSelectedTappet = this.presenter.GetAdapter<IGraphAdapter>().GetSelectedTappetAdapterByTrackId(count).Count;
						if (isTrackSelected || countSelectedTappet > 0)
						{
							if (count == (this.tracksList.IndexOf(toolstripMenuItem) + 1) || toolstripMenuItem.Equals(this.toolStripTrackViewItem))
							{
								track = true;
							}

							break;
						}
					}
				}
			}
			else
			{
				showPropertyView = true;
			}

			// Example: with a segment selected, unchecking both parent and derived hides the
			// property view; with nothing selected and the multitrack item unchecked, toggling
			// parent or derived hides it too.
			if (toolstripMenuItem.Equals(this.toolStripParentViewItem) || toolstripMenuItem.Equals(this.toolStripDerivedViewItem))
			{
				if (!this.toolStripParentViewItem.Checked && !this.toolStripDerivedViewItem.Checked)
				{
					if (showPropertyView)
					{
						hidePropertyView = true;
					}
				}
				else if (!showPropertyView && !this.toolStripTrackViewItem.Checked)
				{
					hidePropertyView = true;
				}
			}
			else
			{
				// For track items: with the multitrack view off, the property view hides when the
				// selection is on this track; with it on, it hides when the selection is elsewhere
				// and parent and derived are both off.
				if (!this.toolStripTrackViewItem.Checked)
				{
					if (track)
					{
						hidePropertyView = true;
					}
				}
				else
				{
					if (!track && !this.toolStripParentViewItem.Checked && !this.toolStripDerivedViewItem.Checked)
					{
						hidePropertyView = true;
					}
				}
			}

			if (hidePropertyView)
			{
				var eventArgs = new ShowHidePropertyViewEventArgs(false);
				this.ShowHidePropertyViewDataEvent(this, eventArgs);
			}
			else
			{
				var eventArgs = new ShowHidePropertyViewEventArgs(true);
				this.ShowHidePropertyViewDataEvent(this, eventArgs);
			}
		}

		/// <summary>
		///     Check State Validation
		/// </summary>
		/// <param name="menuItem"></param>
		/// <returns></returns>
		private bool CheckViewStates(ToolStripMenuItem menuItem)
		{
			// Returns whether some other view stays visible if menuItem is unchecked. With the
			// multitrack item unchecked, only parent or derived count, whatever item is passed;
			// for example, derived checked gives true, while both off gives false and the caller
			// checks the item again. For a track item, any other checked track counts.
			bool isEnable = false;

			if (!this.toolStripTrackViewItem.Checked && menuItem != null)
			{
				isEnable = this.toolStripParentViewItem.Checked || this.toolStripDerivedViewItem.Checked;
			}
			else
			{
				if (menuItem != null && menuItem.Equals(this.toolStripParentViewItem))
				{
					isEnable = this.toolStripDerivedViewItem.Checked || this.toolStripTrackViewItem.Checked;
				}
				else if (menuItem != null && menuItem.Equals(this.toolStripDerivedViewItem))
				{
					isEnable = this.toolStripParentViewItem.Checked || this.toolStripTrackViewItem.Checked;
				}
				else if (menuItem != null && menuItem.Equals(this.toolStripTrackViewItem))
				{
					isEnable = this.toolStripParentViewItem.Checked || this.toolStripDerivedViewItem.Checked;
				}
				else
				{
					foreach (var track in this.tracksList.Where(item => !item.Equals(menuItem)).Where(item => item.Checked))
					{
						isEnable = track.Checked;
						break;
					}
				}
			}

			return isEnable;
		}

		/// <summary>
		///     Display of view on check state change
		/// </summary>
		private void DisplayViews(ToolStripMenuItem toolstripMenuItem)
		{
			// Track items show or hide their own track and report IndividualTrackView. Any other
			// item is reported as DerivedView, as MultitrackView or, by default, as BaseView, and
			// the multitrack item also shows or hides the track entries below it.
			if (this.tracksList.Contains(toolstripMenuItem))
			{
				int index = this.tracksList.IndexOf(toolstripMenuItem);
				index++;
				this.ShowHideTracks(index, toolstripMenuItem.Checked);
				var trackEventArgs = new GraphViewChangedEventArgs(ViewType.IndividualTrackView, toolstripMenuItem.Checked);
				this.GraphViewChanged(this, trackEventArgs);
			}
			else
			{
				var viewType = ViewType.BaseView;

				if (toolstripMenuItem.Equals(this.toolStripDerivedViewItem))
				{
					viewType = ViewType.DerivedView;
				}
				else if (toolstripMenuItem.Equals(this.toolStripTrackViewItem))
				{
					viewType = ViewType.MultitrackView;
					this.ViewTrackList(this.toolStripTrackViewItem.Checked);
				}

				var eventArgs = new GraphViewChangedEventArgs(viewType, toolstripMenuItem.Checked);
				this.GraphViewChanged(this, eventArgs);
			}
		}

		/// <summary>
		///     View the track in tool strip menu item
		/// </summary>
		/// <param name="visible">
		///     The visible.
		/// </param>
		private void ViewTrackList(bool visible)
		{
			// Covers every drop-down entry after the multitrack item, separators included; if that
			// item is not in the drop-down, IndexOf gives -1 and the loop covers every entry.
			for (int i = this.tsButtonViewShow.DropDownItems.IndexOf(this.toolStripTrackViewItem) + 1;
				 i < this.tsButtonViewShow.DropDownItems.Count;
				 i++)
			{
				tsButtonViewShow.DropDownItems[i].Visible = visible;
			}
		}

		/// <summary>
		///     Runs the command of a clicked tool strip button: the toolbar's own commands by button,
		///     the edit commands (cut, copy, paste, delete, select all) of the active view by the
		///     command name in the button's tag.
		/// </summary>
		private void OnToolStripItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var item = e.ClickedItem;
			var param = new Dictionary<ParameterName, object>();
			// The ruler and view-change buttons act on the toolbar itself and run no command.
			if (item == this.tsBtnReferenceLine)
			{
				this.SetRulerState();
			}
			else if (item == this.tsBtnViewChange)
			{
				this.ShowGraphicalView();
			}
			else if (item == this.tsBtnDebug)
			{
				// The debug builds' export of the graph's points.
				using (var debugWindow = new DebugWindow())
				{
					// ShowDialog blocks until the window closes, and the using block disposes the
					// window afterwards.
					debugWindow.InitializeDebugWindow(this.presenter, this.modifySettingsCommand, this.session, this.exportPointsCommand);
					debugWindow.ShowDialog(this);
				}
			}
			else if (item == this.tsBtnAddSegment || item == this.tsBtnAddTappet)
			{
				// A checked creation button is left by a second click (ResetCreationState clicks it
				// so); the graph adapter's ModelTypeKey then checks the buttons again.
				var drawMode = item == this.tsBtnAddTappet ? CurveDrawMode.Tappet : CurveDrawMode.DrawLine;
				param.Add(ParameterName.CurveDrawMode, ((ToolStripButton)item).Checked ? CurveDrawMode.MouseSelection : drawMode);
				this.setModelTypeKeyCommand.Execute(this, param, false);
			}
			else if (item == this.tsBtnFlipHorizontal || item == this.tsBtnFlipVertical)
			{
				param.Add(ParameterName.FlipType, item == this.tsBtnFlipHorizontal ? FlipType.Horizontal : FlipType.Vertical);
				// The flip command arrives only through OnCommandAdded, so it may still be null
				// here.
				this.flipGraphicalObjectCommand?.Execute(this, param, false);
			}
			else
			{
				// Buttons without a stored command fall back to the generic command of the active
				// view named by their Tag; for example, Cut in the TappetView looks up
				// CutGraphicalObject with TappetView. Nothing runs when no command is found or
				// when the command can't execute.
				var command = item == this.tsBtnZoomPlus ? this.enableZoomCommand
					: item == this.tsBtnZoomMinus ? this.resetZoomCommand
					: item == this.tsBtnUndo ? this.undoCommand
					: item == this.tsBtnRedo ? this.redoCommand
					: item == this.tsBtnPrint ? this.printCommand
					: item == this.tsBtnFunctionPoint ? this.showFunctionPointsCommand
					: item == this.tsBtnNew ? this.newProfileCommand
					: null;
				var activeView = this.presenter.GetAdapter<IGraphAdapter>().ActiveView;
				if (command == null && item.Tag is string commandName && activeView != null)
				{
					this.genericCommandCollection.TryGetValue(new CommandViewPair(commandName, activeView.ViewName), out command);
				}

				if (command != null && command.CanExecute)
				{
					command.Execute(this, param, false);
				}
			}
		}

		/// <summary>
		///     The on tool strip menu item clicked.
		/// </summary>
		/// <param name="sender">
		///     The sender.
		/// </param>
		/// <param name="e">
		///     The e.
		/// </param>
		private void OnToolStripMenuItemClicked(object sender, EventArgs e)
		{
			// These items run their commands without a CanExecute check; their Enabled state, set
			// by OnCommandCanExecuteChanged, is what stops a click.
			var param = new Dictionary<ParameterName, object>();
			if (sender.Equals(this.tsCurveBinaryWriter))
			{
				this.saveCurveTrackFileCommand.Execute(this, param, false);
			}
			else if (sender.Equals(this.tsTappetTrackBinaryWriter))
			{
				this.saveTappetTrackFileCommand.Execute(this, param, false);
			}
			else if (sender.Equals(this.tsBtnSave))
			{
				this.saveCommand.Execute(this, param, false);
			}
			else if (sender.Equals(this.tsBtnLoad))
			{
				this.loadCommand.Execute(this, param, false);
			}
			else if (sender.Equals(this.tsBinaryCurveLoader))
			{
				this.loadCurveTrackFileCommand.Execute(this, param, false);
			}
			else if (sender.Equals(this.tsTappetTrackBinaryLoader))
			{
				this.loadTappetTrackFileCommand.Execute(this, param, false);
			}
		}

		/// <summary>
		///     The on applied measurement system property changed.
		/// </summary>
		/// <param name="sender">
		///     The sender.
		/// </param>
		/// <param name="e">
		///     The e.
		/// </param>
		private void OnAppliedMeasurementSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Fetches the velocity measure system again instead of using sender. The three Scaling
			// values act like radio choices with one check each; any other value leaves the checks
			// unchanged.
			if (e.PropertyName == @"Scaling")
			{
				var adapter = this.presenter.GetAdapter<IGraphAdapter>();
				var adapterInstance = adapter.GetAppliedMeasureSystemAdapter<IMeasurementSystemAdapter>(MeasurementSystemTypes.Velocity);

				if (adapterInstance != null)
				{
					if (adapterInstance.Scaling == ScalingType.VelocityConstant)
					{
						this.tsVRefVelocity.Checked = true;
						this.tsVRefNormed.Checked = false;
						this.tsVRefXY.Checked = false;
					}

					if (adapterInstance.Scaling == ScalingType.NormedConstant)
					{
						this.tsVRefVelocity.Checked = false;
						this.tsVRefNormed.Checked = true;
						this.tsVRefXY.Checked = false;
					}

					if (adapterInstance.Scaling == ScalingType.XYConstant)
					{
						this.tsVRefVelocity.Checked = false;
						this.tsVRefNormed.Checked = false;
						this.tsVRefXY.Checked = true;
					}
				}
			}
		}

		/// <summary>
		///     Method to hide tool strip item
		/// </summary>
		/// <param name="trackType">
		///     The track Type.
		/// </param>
		public void HideToolStripMenuItem(TrackType trackType)
		{
			
				// Gearing tracks show segment creation only, curve tracks hide segment creation
				// and the whole view drop-down, and unsynchronized tracks show both add buttons;
				// other types change nothing. Unchecking the view items raises their
				// CheckStateChanged handler, so the view events fire as they do for a user click.
				if (trackType == TrackType.GearingTrack)
				{
					this.toolStripTrackViewItem.Checked = false;

					this.tsBtnAddSegment.Visible = true;
					this.tsBtnAddTappet.Visible = false;
				}
				else if (trackType == TrackType.CurveTrack)
				{
					this.tsBtnAddSegment.Visible = false;
					this.toolStripParentViewItem.Checked = false;
					this.toolStripDerivedViewItem.Checked = false;
					tsButtonViewShow.Visible = false;
				}
				else if (trackType == TrackType.UnsynchronizedTrack)
				{
					this.tsBtnAddSegment.Visible = true;
					this.tsBtnAddTappet.Visible = true;
				}
		}

		/// <summary>
		///     Set the Checked State of ToolStripMenuItem
		/// </summary>
		public void SetCheckedStateToolStripMenuItem(ViewType viewType, bool isChecked)
		{
			// A changed check raises the item's CheckStateChanged handler; unchanged values and
			// other view types do nothing.
			switch (viewType)
			{
				case ViewType.BaseView:
					this.toolStripParentViewItem.Checked = isChecked;
					break;
				case ViewType.DerivedView:
					this.toolStripDerivedViewItem.Checked = isChecked;
					break;
				case ViewType.MultitrackView:
					this.toolStripTrackViewItem.Checked = isChecked;
					break;
				default:
					break;
			}
		}

		/// <summary>
		///     Set the Checked State of ToolStripSubMenuItem
		/// </summary>
		public void SetCheckedStateToolStripSubmenuItem(int[] trackIds)
		{
			// Items are found by their "Tappet name" label. Every menu item in the drop-down, the
			// parent, derived and multitrack items included, is then checked only if it matched,
			// so an empty array unchecks them all; null ids or a missing adapter change nothing.
			if (trackIds != null)
			{
				var adapter = this.presenter.GetAdapter<IGraphAdapter>();
				if (adapter != null)
				{
					var trackList = new List<ToolStripDropDownItem>();
					foreach (int trackId in trackIds)
					{
						var trackAdapter = adapter.GetTrackAdapter(trackId);
						if (trackAdapter != null)
						{
							string trackItem = string.Format(CultureInfo.CurrentCulture, "{0} {1}", Resources.Tappet, trackAdapter.Name);

							foreach (ToolStripMenuItem trackMenu in this.tsButtonViewShow.DropDownItems.OfType<ToolStripMenuItem>())
							{
								if (trackMenu.Text == trackItem)
								{
									trackList.Add(trackMenu);
									break;
								}
							}
						}
					}

					foreach (ToolStripMenuItem trackMenu in this.tsButtonViewShow.DropDownItems.OfType<ToolStripMenuItem>())
					{
						trackMenu.Checked = trackList.Contains(trackMenu);
					}
				}
			}
		}

		/// <summary>
		///     Method to handle collection change event
		/// </summary>
		/// <param name="sender">
		///     The sender.
		/// </param>
		/// <param name="e">
		///     The e.
		/// </param>
		private void OnTrackAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Elements that are not track adapters are ignored.
			if (e.Element is ITrackAdapter trackAdapter)
			{
				switch (e.Action)
				{
					case CollectionChangeAction.Add:
						{
							// The first track brings the multitrack item and a separator into the
							// drop-down and checks the item. If that changes its check, the
							// handler takes the normal path, since the flag is only set
							// afterwards.
							if (this.presenter.GetAdapter<IGraphAdapter>().AllTrackAdapters.Count == 1)
							{
								this.tsButtonViewShow.DropDownItems.Add(this.toolStripTrackViewItem);
								this.tsButtonViewShow.DropDownItems.Add(new ToolStripSeparator() { Visible = true });
								this.toolStripTrackViewItem.Visible = true;
								this.toolStripTrackViewItem.Checked = true;
							}

							// The flags bracket AddTracks, so its check change is reported as an
							// added track.
							this.eventFromAdapterCollection = true;
							this.isTrackCollectionAdded = true;
							this.AddTracks(trackAdapter.Id);
							this.eventFromAdapterCollection = false;
							break;
						}

					case CollectionChangeAction.Remove:
						{
							var trackAdapterList = this.presenter.GetAdapter<IGraphAdapter>().AllTrackAdapters;
							// When no label matches, this fresh item, which is in neither
							// collection, is unchecked and removed instead.
							var toolStripItem = new ToolStripMenuItem();
							var trackItem = string.Format(CultureInfo.CurrentCulture, "{0} {1}", Resources.Tappet, trackAdapter.Name);
							foreach (var item in this.tracksList)
							{
								if (item.Text == trackItem)
								{
									toolStripItem = item;
									break;
								}
							}

							this.eventFromAdapterCollection = true;
							this.isTrackCollectionAdded = false;
							// Unchecking a checked item while the flag is set makes the handler
							// report a removed track.
							toolStripItem.Checked = false;
							this.eventFromAdapterCollection = false;
							this.tsButtonViewShow.DropDownItems.Remove(toolStripItem);
							this.tracksList.Remove(toolStripItem);

							// When the last track is gone, the multitrack item is unchecked
							// through the normal handler path and then removed.
							if (trackAdapterList.Count == 0)
							{
								this.toolStripTrackViewItem.Checked = false;
								this.tsButtonViewShow.DropDownItems.Remove(this.toolStripTrackViewItem);
							}

							break;
						}
				}
			}
		}

		/// <summary>
		/// Clicks whichever add button is checked, which sends MouseSelection to the model type
		/// command and ends creation mode; an unchecked button is left alone.
		/// </summary>
		internal void ResetCreationState()
		{
			if (this.tsBtnAddSegment.Checked)
			{
				this.tsBtnAddSegment.PerformClick();
			}

			if (this.tsBtnAddTappet.Checked)
			{
				this.tsBtnAddTappet.PerformClick();
			}
		}
	}
}
