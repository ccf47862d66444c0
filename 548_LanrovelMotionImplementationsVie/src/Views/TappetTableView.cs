/*
 * Keeps a grid of tracks and their tappets in step with a graph adapter taken from a tappet
 * presenter, and turns grid edits, selections, shortcut keys and context menu choices into
 * presenter commands. The constructor only builds the grid control. Initialize(session) must run
 * before anything else: it fetches the presenter, adapter and number set, looks up the named
 * commands, subscribes to adapter events, registers shortcuts and menu items, and defines the
 * columns. Adapter collection and property events flow back into the grid as rows that are added,
 * removed, refreshed or locked, while grid events flow out as commands such as moving a tappet
 * control point or creating a tappet. Each track owns a placeholder row with tappet id -1 that is
 * used to enter a new tappet, and _isTrackLoaded makes the first track or tappet arrival build
 * every track row once.
 */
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
using Lanrovel.Motion.Contracts.EditorFacade.Logging;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Presenter.Presenters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Gui;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Lanrovel.Motion.Implementations.View.HelperClasses;
using Lanrovel.Motion.Implementations.View.Properties;
using Command = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
using ICommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using ICommandBase = Lanrovel.Motion.Contracts.Presenter.IPresenterCommand;
using IExecutableCommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;
using ITableControl = Lanrovel.Motion.Gui.TableControl.Contracts.ITappetTableControl;
using IMeasureSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter;
using IGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
using ComponentSelection = Lanrovel.Motion.Contracts.Presenter.SelectionState;
using TwipsPointType = Lanrovel.Motion.Implementations.View.HelperClasses.PointXY;
using NLogger = Lanrovel.Motion.Implementations.View.HelperClasses.NLogger;
using IPropertyChangedEventArgsEx = Lanrovel.Motion.Contracts.Presenter.Adapters.IGraphicalObjectPropertyChangedEventArgs;
using MeasureSystemKind = Lanrovel.Motion.Contracts.Presenter.Adapters.MeasureSystemType;
using ExecutionState = Lanrovel.Motion.Contracts.Presenter.ExecutionStatus;

namespace Lanrovel.Motion.Implementations.View.Views
{
    /// <summary>
    /// TappetTableView Class for Tappet
    /// </summary>
    public class TappetTableView : ViewBase, IContextMenuSupported
    {
        /// <summary>
        /// Used only by OnTableManagerDataChanged, at Debug level, to trace each step of turning a
        /// cell edit into a command.
        /// </summary>
        private readonly ILogger _logger = (NLogger)NLog.LogManager.GetCurrentClassLogger(typeof(NLogger));
        /// <summary>
        /// Null until Initialize(session) runs; every handler below reads the presenter, adapter
        /// and commands that Initialize derives from this session.
        /// </summary>
        private IViewSession _session;
        private ITappetPresenter _presenter;
        /// <summary>
        /// Source of all tracks and tappets shown; its collection and property events are
        /// subscribed in RegisterAdapter and drive every row change in the grid.
        /// </summary>
        private IGraphAdapter _graphAdapter;
        /// <summary>
        /// Created once in the constructor and never replaced; rows, cells, selection, shortcuts
        /// and context menu items all go through it, with tappet rows keyed by component id and
        /// track rows keyed by track id.
        /// </summary>
        private readonly ITableControl _tappetManager;
        /// <summary>
        /// Parses culture-formatted cell text into numbers; a null result from CreateNumber is
        /// treated as invalid input by validation, sorting and the edit handlers.
        /// </summary>
        private INumberSet _numberFactory;
        /// <summary>
        /// False until LoadInitialTrack has added the track placeholder rows, and only
        /// LoadInitialTrack sets it, so the first tappet or track arrival triggers a full track
        /// load.
        /// </summary>
        private bool _isTrackLoaded;
        /// <summary>
        /// The command fields are looked up by name from the presenter in RegisterCommand and stay
        /// null until Initialize(session) runs, so no grid or adapter handler may fire before that.
        /// </summary>
        private ICommand _selectGraphicalObjectCommand;
        private ICommand _removeGraphicalObjectCommand;
        private ICommand _mergeTappetsCommand;
        private ICommand _createTappetCommand;
        private ICommand _moveTappetControlpointCommand;
        private ICommand _selectTrackCommand;
        private ICommand _cutGraphicalObjectCommand;
        private ICommand _copyGraphicalObjectCommand;
        private ICommand _pasteGraphicalObjectCommand;
        private ICommand _selectAllGraphicalObjectCommand;
        private ICommand _setModelTypeKeyCommand;
        private ICommand _setActiveViewCommand;
        /// <summary>
        /// Created in RegisterTappetContextMenuItems; their Enabled, Checked and Visible states are
        /// recomputed from the commands each time the menu opens.
        /// </summary>
        private ToolStripMenuItem _contextMenuItemCut;
        private ToolStripMenuItem _contextMenuItemCopy;
        private ToolStripMenuItem _contextMenuItemPaste;
        private ToolStripMenuItem _contextMenuItemDelete;
        private ToolStripMenuItem _contextMenuItemSelectAll;
        private ToolStripMenuItem _contextMenuAddTappet;
        private ToolStripMenuItem _contextMenuMergeTappet;
        /// <summary>
        /// Orders parsed numbers for SortOrderForTable, the comparer of the Left column.
        /// </summary>
        private readonly NumberComparer _numberComparer;
        private IContainer components;

        /// <summary>
        /// Called when [activate].
        /// </summary>
        public event EventHandler OnActivate;

        /// <summary>
        /// Property Changed Event
        /// </summary>
        public event EventHandler<MotionSettingTableViewChangedEventArgs> MotionTableViewSettingChanged;

        /// <summary>
        /// Builds the designer layout, creates the grid control through the factory, hosts it in
        /// this view and forwards its setting-changed event; adapters and commands are not
        /// available until Initialize(session).
        /// </summary>
        public TappetTableView()
        {
            InitializeComponent();
            _numberComparer = new NumberComparer();
            _tappetManager = Factory.CreateInstance<ITableControl>();
            Controls.Add(_tappetManager.Control);
            _tappetManager.MotionTableViewSettingChanged += OnCamControlPropertyUpdated;
        }

        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        /// <value>The name of the view.</value>
        public override string ViewName => "TappetTableView";

        /// <summary>
        /// Initializes the Tappet table view.
        /// </summary>
        /// <param name="session">The session.</param>
        public override void Initialize(IViewSession session)
        {
            // The session must be stored before anything else because the presenter, adapter and
            // number set all come from it, and the Session property returns this field.
            _session = session;
            _presenter = session.GetPresenter<ITappetPresenter>();
            _graphAdapter = _presenter.GetAdapter<IGraphAdapter>();
            // Cast rather than converted, so a session whose NumberSet is not an INumberSet makes
            // this line throw InvalidCastException.
            _numberFactory = (INumberSet)session.NumberSet;
            // Commands are looked up before the adapter, shortcut and menu wiring, so the fields
            // the handlers use are filled first; the column definitions come last through the
            // parameterless overload.
            RegisterCommand();
            RegisterAdapter();
            RegisterShortcutKeyAction();
            RegisterTappetContextMenuItems();
            Initialize();
        }

        /// <summary>
        /// Gets the session.
        /// </summary>
        /// <value>The session.</value>
        public override IViewSession Session => _session;

        /// <summary>
        /// Show Tappet Table view
        /// </summary>
        public override void ShowView()
        {
            base.ShowView();
            // Track rows are built here only when no track has any tappet yet, for example three
            // tracks with 0, 0 and 0 tappets; with 0, 0 and 2 the Any test is true and the rows
            // come from the tappet-add path instead, which calls LoadInitialTrack itself.
            if (!_isTrackLoaded)
            {
                if (!_graphAdapter.AllTrackAdapters.Any(trackAdapter => _graphAdapter.GetTappetAdapterCount(trackAdapter.Id) != 0))
                {
                    LoadInitialTrack();
                }
            }
            // Column auto-sizing applies only when the grid control happens to be a DataGridView;
            // any other control type is left as it is.
            if (_tappetManager.Control is DataGridView)
            {
                (_tappetManager.Control as DataGridView).AutoResizeColumns();
            }
            // If rows are still selected when the view is shown, it reuses the grid click handler
            // so this view becomes the active view again.
            var selectedTappetIds = _tappetManager.GetSelectedTappetIds();
            if (selectedTappetIds != null && selectedTappetIds.Any())
            {
                OnTappetManagerClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set Tappet length on change of the length of the tappet from other views.
        /// </summary>
        public void SetTappetLength()
        {
            // Rewrites the Length cell of every tappet from its adapter in the current culture;
            // null adapters are skipped and the other cells are left untouched.
            foreach (var tappetAdapter in _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>())
            {
                if (tappetAdapter != null)
                {
                    _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Length", tappetAdapter.Length.ToString(CultureInfo.CurrentCulture));
                }
            }
        }

        /// <summary>
        /// Initializes Tappet table control
        /// </summary>
        public void Initialize()
        {
            // Six columns are defined by name and index; the names are the keys used by every
            // SetTappetData, SetCellReadOnly and SetTrackColumnReadOnly call in this view, so
            // renaming one here means renaming it everywhere. Left and Right reject text the
            // number set cannot parse, and Left sorts numerically through SortOrderForTable.
            var columns = new List<Column>
            {
                new Column("Identifier", 0, ColumnDataType.IdentifierType)
                {
                },
                new Column("WorkingDirection", 1, ColumnDataType.ImageType)
                {
                    IsColumnSelect = true
                },
                new Column("TrackNo", 2, ColumnDataType.StringType)
                {
                    HeaderText = Resources.TrackNo,
                    ToolTipText = Resources.TrackNo,
                    IsColumnSelect = true,
                    IsReadOnly = true,
                    SortOrder = SortDirection.Ascending
                },
                new Column("Left", 3, ColumnDataType.StringType)
                {
                    HeaderText = Resources.Left,
                    ToolTipText = Resources.Left,
                    IsVisibleInMenuStrip = true,
                    DataValidationHandler = OnDataValidationForNumber,
                    SortOrder = SortDirection.Ascending,
                    Comparer = SortOrderForTable
                },
                new Column("Right", 4, ColumnDataType.StringType)
                {
                    HeaderText = Resources.Right,
                    ToolTipText = Resources.Right,
                    IsVisibleInMenuStrip = true,
                    DataValidationHandler = OnDataValidationForNumber
                },
                new Column("Length", 5, ColumnDataType.StringType)
                {
                    HeaderText = Resources.Length,
                    ToolTipText = Resources.Length,
                    IsVisibleInMenuStrip = true
                }
            };
            // The second argument names the default sort, track number first and then Left,
            // matching the two columns marked ascending above.
            _tappetManager.Initialize(new ReadOnlyCollection<Column>(columns), "TrackNo Left");
        }

        /// <summary>
        /// Unsubscribes first so a repeated call does not attach the handlers twice; removing a
        /// handler that was never attached is a no-op in C#.
        /// </summary>
        private void RegisterAdapter()
        {
            UnregisterAdapter();
            _graphAdapter.GraphicalAdapterCollectionChanged += OnGraphicalObjectAdapterCollectionChanged;
            _graphAdapter.PropertyChanged += OnGraphAdapterPropertyChanged;
            _graphAdapter.TrackAdapterCollectionChanged += OnTrackAdapterCollectionChanged;
        }

        private void UnregisterAdapter()
        {
            _graphAdapter.GraphicalAdapterCollectionChanged -= OnGraphicalObjectAdapterCollectionChanged;
            _graphAdapter.PropertyChanged -= OnGraphAdapterPropertyChanged;
            _graphAdapter.TrackAdapterCollectionChanged -= OnTrackAdapterCollectionChanged;
        }

        /// <summary>
        /// Registers Tappet Table Control commands
        /// </summary>
        private void RegisterCommand()
        {
            // The presenter prepares its commands for this view before the lookups, each of which
            // is keyed by command name and this view's name.
            _presenter.InitializeCommands(this);
            _selectGraphicalObjectCommand = _presenter.GetCommand("SelectTappets", ViewName);
            _removeGraphicalObjectCommand = _presenter.GetCommand("RemoveGraphicalObject", ViewName);
            _mergeTappetsCommand = _presenter.GetCommand("MergeTappets", ViewName);
            _createTappetCommand = _presenter.GetCommand("CreateTappet", ViewName);
            _moveTappetControlpointCommand = _presenter.GetCommand("MoveTappetControlpoint", ViewName);
            _selectTrackCommand = _presenter.GetCommand("SelectTrack", ViewName);
            _cutGraphicalObjectCommand = _presenter.GetCommand("CutGraphicalObject", ViewName);
            _copyGraphicalObjectCommand = _presenter.GetCommand("CopyGraphicalObject", ViewName);
            _pasteGraphicalObjectCommand = _presenter.GetCommand("PasteGraphicalObject", ViewName);
            _selectAllGraphicalObjectCommand = _presenter.GetCommand("SelectAllGraphicalObject", ViewName);
            _setModelTypeKeyCommand = _presenter.GetCommand("SetModelTypeKey", ViewName);
            _setActiveViewCommand = _presenter.GetCommand("SetActiveView", ViewName);
            // Commands the presenter adds later are reported here, and OnCommandAdded hooks
            // CanExecute changes for the selection and control-point commands.
            _presenter.CommandAdded += OnCommandAdded;
        }

        /// <summary>
        /// Register the Events of Motor Table View.
        /// </summary>
        public override void RegisterEvents()
        {
            // Like RegisterAdapter, it detaches first so RegisterEvents can be called repeatedly
            // without duplicate grid subscriptions.
            UnregisterEvents();
            _tappetManager.SelectionChanged += OnTableControlSelectGraphicalObject;
            _tappetManager.DataChanged += OnTableManagerDataChanged;
            _tappetManager.TrackSelect += OnTappetManagerTrackSelect;
            _tappetManager.ShortcutKeyPress += OnShortcutKeyPress;
            _tappetManager.ContextMenuOpenning += OnTappetManagerContextMenuOpenning;
            _tappetManager.TrackClear += OnTrackClear;
            _tappetManager.GridClick += OnTappetManagerClick;
        }

        /// <summary>
        /// Unregister the Events of Motor Table View.
        /// </summary>
        public override void UnregisterEvents()
        {
            _tappetManager.SelectionChanged -= OnTableControlSelectGraphicalObject;
            _tappetManager.DataChanged -= OnTableManagerDataChanged;
            _tappetManager.TrackSelect -= OnTappetManagerTrackSelect;
            _tappetManager.ShortcutKeyPress -= OnShortcutKeyPress;
            _tappetManager.ContextMenuOpenning -= OnTappetManagerContextMenuOpenning;
            _tappetManager.TrackClear -= OnTrackClear;
            _tappetManager.GridClick -= OnTappetManagerClick;
        }

        /// <summary>
        /// Registers Tappet Table Control shortcut key action
        /// </summary>
        private void RegisterShortcutKeyAction()
        {
            // The action names are the strings OnShortcutKeyPress switches on, so a key is acted
            // on only if its name also appears there.
            _tappetManager.AddShortcutKeyAction("Cut", ModifierShortcutKeys.Control, Keys.X);
            _tappetManager.AddShortcutKeyAction("Copy", ModifierShortcutKeys.Control, Keys.C);
            _tappetManager.AddShortcutKeyAction("Paste", ModifierShortcutKeys.Control, Keys.V);
            _tappetManager.AddShortcutKeyAction("Delete", ModifierShortcutKeys.Application, Keys.Delete);
            _tappetManager.AddShortcutKeyAction("SelectAll", ModifierShortcutKeys.Control, Keys.A);
            _tappetManager.AddShortcutKeyAction("Edit", ModifierShortcutKeys.Application, Keys.Tab);
            _tappetManager.AddShortcutKeyAction("AddTappet", ModifierShortcutKeys.Control, Keys.Return);
            _tappetManager.AddShortcutKeyAction("AddTappetUp", ModifierShortcutKeys.ControlShift, Keys.Return);
            _tappetManager.AddShortcutKeyAction("Merge", ModifierShortcutKeys.Control, Keys.M);
        }

        /// <summary>
        /// Registers Tappet Table Control context menu item
        /// </summary>
        private void RegisterTappetContextMenuItems()
        {
            // The second argument is the same action name used for shortcuts, and the last
            // argument is only the shortcut text shown beside the item.
            _contextMenuItemCut = _tappetManager.AddContextMenuItem(Resources.TXTCut, "Cut", Resources.cut_16x16, "Ctrl+X");
            _contextMenuItemCopy = _tappetManager.AddContextMenuItem(Resources.TXTCopy, "Copy", Resources.copy_16x16, "Ctrl+C");
            _contextMenuItemPaste = _tappetManager.AddContextMenuItem(Resources.TXTPaste, "Paste", Resources.paste_16x16, "Ctrl+V");
            _tappetManager.AddContextMenuItemSeparator();
            _contextMenuItemDelete = _tappetManager.AddContextMenuItem(Resources.TXTDelete, "Delete", Resources.delete_16x16, "Del");
            _tappetManager.AddContextMenuItemSeparator();
            _contextMenuItemSelectAll = _tappetManager.AddContextMenuItem(Resources.TXTSelectAll, "SelectAll", null, "Ctrl+A");
            _contextMenuAddTappet = _tappetManager.AddContextMenuItem(Resources.AddTappet, "AddTappet", Resources.add_tappet_16x16, "Ctrl+Enter");
            _contextMenuMergeTappet = _tappetManager.AddContextMenuItem(Resources.MergeText, "Merge", Resources.Merge, "Ctrl+M");
        }

        /// <summary>
        /// To update the Table on Setting Update
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MotionSettingTableViewChangedEventArgs"/> instance containing the event data.</param>
        private void OnCamControlPropertyUpdated(object sender, MotionSettingTableViewChangedEventArgs e)
        {
            // Re-raises the grid's setting change with the grid as sender so outside listeners see
            // the original source.
            MotionTableViewSettingChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when [command added].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="CommandCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnCommandAdded(object sender, CommandCollectionChangedEventArgs eventArgs)
        {
            // Reacts only to commands whose related view is a TappetView, and then only to the
            // selection and control-point commands; it subscribes the command fields fetched in
            // RegisterCommand, and any other name returns at once.
            ICommand command = eventArgs.Command;
            var relatedView = _presenter.GetRelatedView(command);
            if (relatedView is TappetView)
            {
                switch (command.Name)
                {
                    case "SelectTappets":
                        _selectGraphicalObjectCommand.CanExecuteChanged += OnCommandCanExecuteChanged;
                        break;
                    case "MoveTappetControlpoint":
                        _moveTappetControlpointCommand.CanExecuteChanged += OnCommandCanExecuteChanged;
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Called when [command can execute changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // The sender must be an ICommand, otherwise the cast throws, and only commands related
            // to this view type are handled.
            var command = ((ICommand)sender);

            var view = _presenter.GetRelatedView(command);
            if (view is TappetTableView)
            {
                switch (command.Name)
                {
                    case "SelectTappets":
                    case "MoveTappetControlpoint":
                        // When the command cannot run and the session's user has read-only
                        // permission, the whole table is locked; if the command cannot run for any
                        // other reason nothing changes here.
                        if (command.CanExecute == false)
                        {
                            var presenterSession = _session as IPresenterSession;
                            if (presenterSession != null && presenterSession.UserPermission == Permission.ReadOnly)
                            {
                                _tappetManager.SetTableReadOnly(true, true, true);
                            }
                        }
                        else
                        {
                            //To set read only column of left right and length depending the track mode and workingDirection
                            foreach (var tappetAdapter in _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>())
                            {
                                // Read-only flags follow track mode and working direction: a
                                // time-based Negative track locks Left, a time-based Positive
                                // track locks Right, and a Both or position-based track locks
                                // Length. For example, time-based Positive gives Left editable,
                                // Right read-only, Length editable. The loop runs per tappet, so a
                                // track is set once per tappet it holds and a track without
                                // tappets is not touched.
                                if (tappetAdapter != null)
                                {
                                    var trackID = _graphAdapter.GetTrackIdOfTappet(tappetAdapter.ComponentId);
                                    var trackAdapter = _graphAdapter.GetTrackAdapter(trackID);
                                    if (trackAdapter != null)
                                    {
                                        var isLeftReadOnly = trackAdapter.WorkingDirection == WorkingDirection.Negative && trackAdapter.TrackMode == TrackMode.TimeBased;
                                        var isRightReadOnly = trackAdapter.WorkingDirection == WorkingDirection.Positive && trackAdapter.TrackMode == TrackMode.TimeBased;
                                        var isLengthReadOnly = trackAdapter.WorkingDirection == WorkingDirection.Both || trackAdapter.TrackMode == TrackMode.PositionBased;

                                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Left", isLeftReadOnly);
                                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Right", isRightReadOnly);
                                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Length", isLengthReadOnly);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Event handler for Graphical Object Addition and Removal
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CollectionChangeEventArgs"/> instance containing the event data.</param>
        private void OnGraphicalObjectAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Only tappet adapters are handled; other elements in the collection are ignored.
            var tappetAdapter = e.Element as ITappetAdapter;
            if (tappetAdapter != null)
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        // Detaching before attaching keeps a tappet that is added more than once
                        // from updating its row twice per property change.
                        tappetAdapter.PropertyChanged -= OnTappetAdapterPropertyChanged;
                        tappetAdapter.PropertyChanged += OnTappetAdapterPropertyChanged;
                        // Track rows must exist before a tappet row can be placed under its track,
                        // so the first tappet to arrive loads all tracks.
                        if (!_isTrackLoaded)
                        {
                            LoadInitialTrack();
                        }
                        var trackId = _graphAdapter.GetTrackIdOfTappet(tappetAdapter.ComponentId);
                        AddRowTableView(tappetAdapter, trackId);
                        break;
                    case CollectionChangeAction.Remove:
                        // On removal the handler is detached and the tappet's row is deleted by
                        // component id; the track's placeholder row stays.
                        tappetAdapter.PropertyChanged -= OnTappetAdapterPropertyChanged;
                        _tappetManager.DeleteData(tappetAdapter.ComponentId);
                        break;
                }
            }
        }

        /// <summary>
        /// Event handler for Graph Adapter Property Changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="propertyChangedEventArgs">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnGraphAdapterPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only ModelTypeKey changes matter here; entering the tappet draw mode opens a track's
            // placeholder row for a new tappet, and any other mode closes them all.
            if (propertyChangedEventArgs.PropertyName == "ModelTypeKey")
            {
                if (_graphAdapter.ModelTypeKey == Convert.ToInt32(CurveDrawMode.Tappet, CultureInfo.InvariantCulture))
                {
                    // FirstOrDefault over int ids yields 0 when no track is selected, so 0 means
                    // none and triggers the fallback to the track of the first single-selected
                    // tappet.
                    var selectedTrackId = _graphAdapter.AllTrackAdapters.Where(track => track.IsSelected).Select(track => track.Id).FirstOrDefault();
                    if (selectedTrackId == 0)
                    {
                        var firstTappetAdapter = _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>().FirstOrDefault(t => t.IsSelected == ComponentSelection.SelectedSingle);
                        if (firstTappetAdapter != null)
                        {
                            selectedTrackId = _graphAdapter.GetTrackIdOfTappet(firstTappetAdapter.ComponentId);
                        }
                    }
                    // If neither a selected track nor a selected tappet is found, the id stays 0
                    // and no placeholder row is opened.
                    if (selectedTrackId > 0)
                    {
                        // Tappet id -1 addresses the track's placeholder row, the same marker
                        // OnTableManagerDataChanged uses to decide that an edit should create a
                        // tappet.
                        var trackTappetId = new TrackTappetId { TrackId = selectedTrackId, TappetId = -1 };
                        _tappetManager.ShowHideTrackRow(selectedTrackId, true);
                        var trackAdapter = _graphAdapter.GetTrackAdapter(selectedTrackId);
                        // Position-based rows edit both ends and lock Length; time-based rows edit
                        // the fixed end plus Length. A time-based track with working direction
                        // Both matches neither inner branch, so its cells keep their previous
                        // read-only state.
                        switch (trackAdapter.TrackMode)
                        {
                            case TrackMode.PositionBased:
                                _tappetManager.SetCellReadOnly(selectedTrackId, "Left", false);
                                _tappetManager.SetCellReadOnly(selectedTrackId, "Right", false);
                                _tappetManager.SetCellReadOnly(selectedTrackId, "Length", true);
                                break;
                            case TrackMode.TimeBased:
                                if (trackAdapter.WorkingDirection == WorkingDirection.Positive)
                                {
                                    _tappetManager.SetCellReadOnly(selectedTrackId, "Left", false);
                                    _tappetManager.SetCellReadOnly(selectedTrackId, "Right", true);
                                    _tappetManager.SetCellReadOnly(selectedTrackId, "Length", false);
                                }
                                else if (trackAdapter.WorkingDirection == WorkingDirection.Negative)
                                {
                                    _tappetManager.SetCellReadOnly(selectedTrackId, "Left", true);
                                    _tappetManager.SetCellReadOnly(selectedTrackId, "Right", false);
                                    _tappetManager.SetCellReadOnly(selectedTrackId, "Length", false);
                                }
                                break;
                        }
                        _tappetManager.MakeEditableTappetRow(trackTappetId);
                    }
                }
                else
                {
                    // Leaving tappet mode empties and locks the three cells of every placeholder
                    // row, then hides that row for any track that already has tappets, so only
                    // tracks without tappets keep a visible empty row.
                    foreach (var trackAdapter in _graphAdapter.AllTrackAdapters)
                    {
                        _tappetManager.SetTrackData(trackAdapter.Id, "Left", "");
                        _tappetManager.SetCellReadOnly(trackAdapter.Id, "Left", true);
                        _tappetManager.SetTrackData(trackAdapter.Id, "Right", "");
                        _tappetManager.SetCellReadOnly(trackAdapter.Id, "Right", true);
                        _tappetManager.SetTrackData(trackAdapter.Id, "Length", "");
                        _tappetManager.SetCellReadOnly(trackAdapter.Id, "Length", true);
                        if (_graphAdapter.GetTappetAdaptersByTrackId(trackAdapter.Id).Count > 0)
                        {
                            _tappetManager.HideTrackRow(trackAdapter.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for Tappet Adapter Property Changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnTappetAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only extended event args carry the changed adapter; plain PropertyChangedEventArgs
            // are ignored.
            var eventArgsEx = e as IPropertyChangedEventArgsEx;
            if (eventArgsEx == null)
                return;
            var tappetAdapter = eventArgsEx.GraphicalObjectAdapter as ITappetAdapter;
            if (tappetAdapter != null)
            {
                switch (e.PropertyName)
                {
                    // Moving either end also rewrites Length because the displayed length depends
                    // on both ends.
                    case "Left":
                        _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Left", tappetAdapter.Position.X.ToString(CultureInfo.CurrentCulture));
                        _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Length", tappetAdapter.Length.ToString(CultureInfo.CurrentCulture));
                        break;
                    case "Right":
                        _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Right", tappetAdapter.EndPosition.X.ToString(CultureInfo.CurrentCulture));
                        _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Length", tappetAdapter.Length.ToString(CultureInfo.CurrentCulture));
                        break;
                    case "IsSelected":
                        // Only SelectedSingle selects the row; every other selection state
                        // deselects it.
                        _tappetManager.SelectRows(new[] { tappetAdapter.ComponentId }, tappetAdapter.IsSelected == ComponentSelection.SelectedSingle);
                        break;
                    // A control-point change can move both ends at once, so all three numeric
                    // cells are refreshed.
                    case "ControlPoints":
                        _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Left", tappetAdapter.Position.X.ToString(CultureInfo.CurrentCulture));
                        _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Right", tappetAdapter.EndPosition.X.ToString(CultureInfo.CurrentCulture));
                        _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Length", tappetAdapter.Length.ToString(CultureInfo.CurrentCulture));
                        break;
                    case "IsTimeBased":
                        _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Length", tappetAdapter.Length.ToString(CultureInfo.CurrentCulture));
                        break;
                }
            }
        }

        /// <summary>
        /// Raises the activate.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnTableControlActivated(object sender, EventArgs e)
        {
            OnActivate?.Invoke(this, null);
        }
        /// <summary>
        /// To select a tappet when Identifier column cell is clicked or arrow key on identifier cell is pressed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnTableControlSelectGraphicalObject(object sender, SelectionChangedEventArgs e)
        {
            // Any grid interaction first makes this the active view if another view is active, so
            // later commands are attributed to it.
            if (_graphAdapter.ActiveView.ViewName != ViewName)
            {
                var commandArgumentCollectionSetViewActive = new Dictionary<ParameterName, object>
                {
                    {ParameterName.View, this}
                };
                _setActiveViewCommand.Execute(this, commandArgumentCollectionSetViewActive, false);
            }
            var parameters = new Dictionary<ParameterName, object>();

            // Selected ids take precedence: when the event carries both selected and deselected
            // ids, only the selection is sent, and if both lists are empty no command runs.
            if (e.SelectedIdentifiers.Count > 0)
            {
                parameters.Clear();
                parameters.Add(ParameterName.IdList, e.SelectedIdentifiers.ToIntArray());
                parameters.Add(ParameterName.Selected, ComponentSelection.SelectedSingle);

                _selectGraphicalObjectCommand.Execute(this, parameters, false);
            }
            else if (e.DeselectedIdentifiers.Count > 0)
            {
                parameters.Clear();
                parameters.Add(ParameterName.IdList, e.DeselectedIdentifiers.ToIntArray());
                parameters.Add(ParameterName.Selected, ComponentSelection.NotSelected);
                _selectGraphicalObjectCommand.Execute(this, parameters, false);
            }
        }

        /// <summary>
        /// Event Handler for TableControl Data Changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataChangedEventArgs"/> instance containing the event data.</param>
        private void OnTableManagerDataChanged(object sender, DataChangedEventArgs e)
        {
            // The row identifier decides the path: a tappet id of 0 or more edits an existing
            // tappet, while tappet id -1 with a positive track id is a placeholder row whose edit
            // may create a new tappet.
            var trackTappetId = e.Identifier as TrackTappetId;
            if (trackTappetId != null && trackTappetId.TappetId >= 0)
            {
                _logger.Log(LogLevel.Debug, "OnTableManagerDataChanged entered. trackTappetId = " + trackTappetId.TappetId);
                var tappetAdapter = _graphAdapter.GetGraphicalObjectAdapter<ITappetAdapter>(trackTappetId.TappetId);

                ICommandResult commandResult = null;
                var revert = false;

                // The SIS measure system's RangeMax is used as the Y of both points given to the
                // move command, so only the X values carry the edit.
                var maximumRangeOfInchingFactor = _graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.SIS).RangeMax;
                _logger.Log(LogLevel.Debug, "e.DataPropertyName=" + e.DataPropertyName);

                // A null value means the grid could not convert the typed text, so the cell is
                // restored from the adapter below.
                if (e.Value == null)
                {
                    // Type mismatch.
                    revert = true;
                }
                else
                {
                    string value = e.Value.ToString();
                    _logger.Log(LogLevel.Debug, "e.Value=" + value);
                    switch (e.DataPropertyName)
                    {
                        case "Left":
                            {
                                // Unparsable text sets revert and the break leaves the switch,
                                // skipping the command.
                                var modifiedPositionValue = _numberFactory.CreateNumber(value, CultureInfo.CurrentCulture);
                                _logger.Log(LogLevel.Debug, "position created.");
                                if (modifiedPositionValue == null)
                                {
                                    revert = true;
                                    break;
                                }
                                var actualPoint = tappetAdapter.Position;
                                // Typing the value already held returns at once, with no command
                                // and no revert.
                                if (actualPoint.X.IsEqualTo(modifiedPositionValue))
                                    return;   // No change. So gracefully return.
                                _logger.Log(LogLevel.Debug, "actualPoint assigned.");
                                var modifiedPoint = new TwipsPointType(modifiedPositionValue, actualPoint.Y);
                                _logger.Log(LogLevel.Debug, "modifiedPoint created.");
                                var commandArgumentCollection = new Dictionary<ParameterName, object>();
                                commandArgumentCollection.Add(ParameterName.NumberTappetEx, tappetAdapter.ComponentId);
                                _logger.Log(LogLevel.Debug, "Parameter 1 added.");
                                // Index 0 is paired with the tappet's Position (left end) and
                                // index 1 with its EndPosition (right end), both here and in the
                                // Length case.
                                commandArgumentCollection.Add(ParameterName.Index, 0);
                                _logger.Log(LogLevel.Debug, "Parameter 2 added.");
                                commandArgumentCollection.Add(ParameterName.ActuallPoint, new TwipsPointType(actualPoint.X, maximumRangeOfInchingFactor));
                                _logger.Log(LogLevel.Debug, "Parameter 3 added.");
                                commandArgumentCollection.Add(ParameterName.ModifiedPoint, new TwipsPointType(modifiedPoint.X, maximumRangeOfInchingFactor));
                                _logger.Log(LogLevel.Debug, "Parameter 4 added.");
                                commandArgumentCollection.Add(ParameterName.FlagAttr, AdapterAttributeFlag.Static);
                                _logger.Log(LogLevel.Debug, "Parameter 5 added.");
                                _logger.Log(LogLevel.Debug, "Executing command.");
                                // The result is checked after the switch; any state other than
                                // Completed restores the cell from the adapter.
                                commandResult = _moveTappetControlpointCommand.Execute(this, commandArgumentCollection, true);
                                _logger.Log(LogLevel.Debug, "Command executed.");
                            }
                            break;
                        case "Right":
                            {
                                var modifiedPositionValue = _numberFactory.CreateNumber(value, CultureInfo.CurrentCulture);
                                _logger.Log(LogLevel.Debug, "position created.");
                                if (modifiedPositionValue == null)
                                {
                                    revert = true;
                                    break;
                                }

                                var actualPoint = tappetAdapter.EndPosition;
                                _logger.Log(LogLevel.Debug, "actualPoint assigned.");
                                var modifiedPoint = new TwipsPointType(modifiedPositionValue, actualPoint.Y);
                                _logger.Log(LogLevel.Debug, "modifiedPoint created.");
                                var commandArgumentCollection = new Dictionary<ParameterName, object>();
                                commandArgumentCollection.Add(ParameterName.NumberTappetEx, tappetAdapter.ComponentId);
                                _logger.Log(LogLevel.Debug, "Parameter 1 added.");
                                commandArgumentCollection.Add(ParameterName.Index, 1);
                                _logger.Log(LogLevel.Debug, "Parameter 2 added.");
                                commandArgumentCollection.Add(ParameterName.ActuallPoint, new TwipsPointType(actualPoint.X, maximumRangeOfInchingFactor));
                                _logger.Log(LogLevel.Debug, "Parameter 3 added.");
                                commandArgumentCollection.Add(ParameterName.ModifiedPoint, new TwipsPointType(modifiedPoint.X, maximumRangeOfInchingFactor));
                                _logger.Log(LogLevel.Debug, "Parameter 4 added.");
                                commandArgumentCollection.Add(ParameterName.FlagAttr, AdapterAttributeFlag.Static);
                                _logger.Log(LogLevel.Debug, "Parameter 5 added.");
                                _logger.Log(LogLevel.Debug, "Executing command.");
                                commandResult = _moveTappetControlpointCommand.Execute(this, commandArgumentCollection, true);
                                _logger.Log(LogLevel.Debug, "Command executed.");
                            }
                            break;
                        case "Length":
                            var trackAdapter = _graphAdapter.GetTrackAdapter(trackTappetId.TrackId);
                            if (trackAdapter != null)
                            {
                                var tappetLength = _numberFactory.CreateNumber(value, CultureInfo.CurrentCulture);
                                // Empty, unparsable or zero lengths are rejected and the cell is
                                // restored.
                                if (tappetLength == null || tappetLength.IsEqualTo(0))
                                {
                                    revert = true;
                                    break;
                                }

                                if (trackAdapter.TrackMode == TrackMode.TimeBased)
                                {

                                    // On a time-based track the typed length is scaled by the SV
                                    // reference velocity and divided by 1000; with a reference
                                    // velocity of 200 and an entered 50 the control point moves by
                                    // 200 × 50 / 1000 = 10.
                                    tappetLength = _graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.SV)
                                        .ReferenceVelocity.Mul(tappetLength).Div(1000);
                                }
                                // The end that moves depends on direction: Positive keeps the left
                                // end and moves the end point to Position.X + length, so
                                // Position.X 100 and length 10 put it at 110; Negative keeps the
                                // right end and moves the start to EndPosition.X − length. With
                                // direction Both no command runs, commandResult stays null and the
                                // cell is not reverted.
                                if (trackAdapter.WorkingDirection == WorkingDirection.Positive)
                                {
                                    _logger.Log(LogLevel.Debug, "WorkingDirection.Positive");
                                    var commandArgumentCollection = new Dictionary<ParameterName, object>();
                                    commandArgumentCollection.Add(ParameterName.NumberTappetEx, tappetAdapter.ComponentId);
                                    commandArgumentCollection.Add(ParameterName.Index, 1);
                                    commandArgumentCollection.Add(ParameterName.ActuallPoint, new TwipsPointType(tappetAdapter.EndPosition.X, maximumRangeOfInchingFactor));
                                    commandArgumentCollection.Add(ParameterName.ModifiedPoint, new TwipsPointType(tappetAdapter.Position.X.Add(tappetLength), maximumRangeOfInchingFactor));
                                    commandArgumentCollection.Add(ParameterName.FlagAttr, AdapterAttributeFlag.Static);
                                    _logger.Log(LogLevel.Debug, "Executing command.");
                                    commandResult = _moveTappetControlpointCommand.Execute(this, commandArgumentCollection, true);
                                    _logger.Log(LogLevel.Debug, "Command executed.");
                                }
                                else if (trackAdapter.WorkingDirection == WorkingDirection.Negative)
                                {
                                    _logger.Log(LogLevel.Debug, "WorkingDirection.Negative");
                                    var commandArgumentCollection = new Dictionary<ParameterName, object>();
                                    commandArgumentCollection.Add(ParameterName.NumberTappetEx, tappetAdapter.ComponentId);
                                    commandArgumentCollection.Add(ParameterName.Index, 0);
                                    commandArgumentCollection.Add(ParameterName.ActuallPoint, new TwipsPointType(tappetAdapter.Position.X, maximumRangeOfInchingFactor));
                                    commandArgumentCollection.Add(ParameterName.ModifiedPoint, new TwipsPointType(tappetAdapter.EndPosition.X.Sub(tappetLength), maximumRangeOfInchingFactor));
                                    commandArgumentCollection.Add(ParameterName.FlagAttr, AdapterAttributeFlag.Static);
                                    _logger.Log(LogLevel.Debug, "Executing command.");
                                    commandResult = _moveTappetControlpointCommand.Execute(this, commandArgumentCollection, true);
                                    _logger.Log(LogLevel.Debug, "Command executed.");
                                }
                            }
                            break;
                    }
                }

                // A failed command or rejected input rewrites only the edited column from the
                // adapter's current value; a null result with no revert leaves the typed text in
                // place.
                if ((commandResult != null && commandResult.ExecutionState != ExecutionState.Completed) || revert)
                {
                    RevertToPreviosValue(e.DataPropertyName, tappetAdapter);
                }
            }
            else if (trackTappetId != null && trackTappetId.TappetId == -1 && trackTappetId.TrackId > 0)
            {
                // For a placeholder row all three cells are read back, and a missing or unparsable
                // cell becomes null.
                var left = _tappetManager.GetTrackData(trackTappetId.TrackId, "Left");
                var pLeft = left != null ? _numberFactory.CreateNumber(left.ToString(), CultureInfo.CurrentCulture) : null;
                var right = _tappetManager.GetTrackData(trackTappetId.TrackId, "Right");
                var pRight = right != null ? _numberFactory.CreateNumber(right.ToString(), CultureInfo.CurrentCulture) : null;
                var pLength = _tappetManager.GetTrackData(trackTappetId.TrackId, "Length");
                var pTappetLength = pLength != null ? _numberFactory.CreateNumber(pLength.ToString(), CultureInfo.CurrentCulture) : null;

                var trackAdapter = _graphAdapter.GetTrackAdapter(trackTappetId.TrackId);
                if (trackAdapter != null)
                {
                    _logger.Log(LogLevel.Debug, "trackAdapter != null");

                    // Time-based lengths are scaled exactly as for existing tappets before they
                    // are combined with a position.
                    if (trackAdapter.TrackMode == TrackMode.TimeBased && pTappetLength != null)
                    {
                        pTappetLength = _graphAdapter.GetAppliedMeasureSystemAdapter<IMeasureSystemAdapter>(MeasureSystemKind.SV)
                                .ReferenceVelocity.Mul(pTappetLength).Div(1000);
                    }
                    // A missing end is derived from the other end and the length: Left empty,
                    // Right 120 and Length 20 give Left 100; Left 100 and Length 20 give Right
                    // 120. When both ends are given, Length is not used.
                    if (pLeft == null && pRight != null && pTappetLength != null)
                    {
                        pLeft = pRight.Sub(pTappetLength);
                    }
                    else if (pLeft != null && pRight == null && pTappetLength != null)
                    {
                        pRight = pLeft.Add(pTappetLength);
                    }

                    // A tappet is created only once both ends are known; the command gets the left
                    // position and the span Right − Left, so a row with one end and no length
                    // waits for more input.
                    if (pLeft != null && pRight != null)
                    {
                        var commandArgumentCollection = new Dictionary<ParameterName, object>
                        {
                            {ParameterName.NumberTrackEx, trackTappetId.TrackId},
                            {ParameterName.PositionX, pLeft},
                            {ParameterName.Length, pRight.Sub(pLeft)},
                        };

                        _logger.Log(LogLevel.Debug, "Executing command.");
                        _createTappetCommand.Execute(this, commandArgumentCollection, true);
                        _logger.Log(LogLevel.Debug, "Command executed.");
                    }
                }
            }
        }

        /// <summary>
        /// Event Handler for Track Selection on Track header is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TrackSelectionEventArgs"/> instance containing the event data.</param>
        private void OnTappetManagerTrackSelect(object sender, TrackSelectionEventArgs e)
        {
            // Activates this view if needed, then sends the track id and the requested selection
            // state from the grid's track header.
            if (_graphAdapter.ActiveView.ViewName != ViewName)
            {
                var commandArgumentCollectionSetViewActive = new Dictionary<ParameterName, object>
                {
                    {ParameterName.View, this}
                };
                _setActiveViewCommand.Execute(this, commandArgumentCollectionSetViewActive, false);
            }
            var commandArgumentCollection = new Dictionary<ParameterName, object>()
            {
                {ParameterName.NumberTrackEx, e.TrackId},
                {ParameterName.Selected, e.TrackSelect}
            };
            _selectTrackCommand.Execute(this, commandArgumentCollection, false);
        }
        /// <summary>
        /// Event Handler for Track Adapter Property Changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnTrackAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only extended args carrying a track adapter are handled; each case refreshes just
            // the grid parts that the named property affects.
            var eventArgsEx = e as IPropertyChangedEventArgsEx;
            if (eventArgsEx == null)
                return;
            var trackAdapter = eventArgsEx.GraphicalObjectAdapter as ITrackAdapter;
            if (trackAdapter != null)
            {
                switch (e.PropertyName)
                {
                    case "IsSelected":
                        _tappetManager.SelectTrack(trackAdapter.Id, trackAdapter.IsSelected);
                        break;
                    // A direction change swaps the row's direction image and reapplies the
                    // read-only rules for the track's columns.
                    case "WorkingDirection":
                        _tappetManager.SetWorkingDirection(trackAdapter.Id, "WorkingDirection", GetWorkingDirectionImage(trackAdapter.WorkingDirection));
                        SetTrackColumnReadOnly(trackAdapter);
                        break;
                    case "IsVisible":
                        _tappetManager.ShowHideTrack(trackAdapter.Id, trackAdapter.IsVisible);
                        // When a selected track becomes visible again, its placeholder row is
                        // shown only if the track has no tappets, and the track selection is
                        // reapplied.
                        if (trackAdapter.IsVisible)
                        {
                            if (trackAdapter.IsSelected)
                            {
                                _tappetManager.ShowHideTrackRow(trackAdapter.Id, _graphAdapter.GetTappetAdaptersByTrackId(trackAdapter.Id).Count == 0);
                                _tappetManager.SelectTrack(trackAdapter.Id, trackAdapter.IsSelected);
                            }
                        }
                        break;
                    case "TrackMode":
                        // A mode change rewrites every tappet's Length cell on that track, renames
                        // the track with or without the time-based suffix, and reapplies the
                        // column read-only rules.
                        foreach (var tappetAdapter in _graphAdapter.GetTappetAdaptersByTrackId(trackAdapter.Id))
                        {
                            _tappetManager.SetTappetData(tappetAdapter.ComponentId, "Length", tappetAdapter.Length.ToString(CultureInfo.CurrentCulture));
                        }
                        if (trackAdapter.TrackMode == TrackMode.TimeBased)
                        {
                            _tappetManager.SetTrackName(trackAdapter.Id, "TrackNo", trackAdapter.Name + " (" + Resources.TimeBasedTrack + ")");
                        }
                        else
                        {
                            _tappetManager.SetTrackName(trackAdapter.Id, "TrackNo", trackAdapter.Name);
                        }
                        SetTrackColumnReadOnly(trackAdapter);
                        break;
                    case "TappetTrackName":
                        // A rename keeps the time-based suffix in step with the track's current
                        // mode.
                        if (trackAdapter.TrackMode == TrackMode.TimeBased)
                        {
                            _tappetManager.SetTrackName(trackAdapter.Id, "TrackNo", trackAdapter.Name + " (" + Resources.TimeBasedTrack + ")");
                        }
                        else
                        {
                            _tappetManager.SetTrackName(trackAdapter.Id, "TrackNo", trackAdapter.Name);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// To set read only column depending upon trackmode and working direction selected
        /// </summary>
        /// <param name="trackAdapter"></param>
        private void SetTrackColumnReadOnly(ITrackAdapter trackAdapter)
        {
            // Same mode and direction rules as the ModelTypeKey handler, applied to all of the
            // track's rows through SetTrackColumnReadOnly; a time-based track with direction Both
            // changes nothing.
            switch (trackAdapter.TrackMode)
            {
                case TrackMode.PositionBased:
                    _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Left", false);
                    _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Right", false);
                    _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Length", true);
                    break;
                case TrackMode.TimeBased:
                    if (trackAdapter.WorkingDirection == WorkingDirection.Positive)
                    {
                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Left", false);
                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Right", true);
                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Length", false);
                    }
                    else if (trackAdapter.WorkingDirection == WorkingDirection.Negative)
                    {
                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Left", true);
                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Right", false);
                        _tappetManager.SetTrackColumnReadOnly(trackAdapter.Id, "Length", false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Event Handler for shortcut key press
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActionNameEventArgs"/> instance containing the event data.</param>
        private void OnShortcutKeyPress(object sender, ActionNameEventArgs e)
        {
            // Each action checks its command's CanExecute first and silently does nothing when it
            // is false; Edit and Merge do not check a command.
            var commandArgumentCollection = new Dictionary<ParameterName, object>();
            switch (e.ActionName)
            {
                case "Cut":
                    if (!_cutGraphicalObjectCommand.CanExecute)
                        break;
                    _cutGraphicalObjectCommand.Execute(this, commandArgumentCollection, true);
                    break;
                case "Copy":
                    if (!_copyGraphicalObjectCommand.CanExecute)
                        break;
                    _copyGraphicalObjectCommand.Execute(this, commandArgumentCollection, true);
                    break;
                case "Paste":
                    if (!_pasteGraphicalObjectCommand.CanExecute)
                        break;
                    _pasteGraphicalObjectCommand.Execute(this, commandArgumentCollection, true);
                    break;
                case "Delete":
                    if (!_removeGraphicalObjectCommand.CanExecute)
                        break;
                    // Delete needs at least one selected tappet row; the selected ids are passed
                    // as the id list.
                    var tappetIds = _tappetManager.GetSelectedTappetIds();
                    if (tappetIds != null && tappetIds.Count() > 0)
                    {
                        commandArgumentCollection.Add(ParameterName.IdList, tappetIds);
                        _removeGraphicalObjectCommand.Execute(this, commandArgumentCollection, true);
                    }
                    break;
                case "SelectAll":
                    if (!_selectAllGraphicalObjectCommand.CanExecute)
                        break;
                    // SelectAll toggles: if every tappet is single-selected it sends false to
                    // clear the selection, otherwise true; with three tappets and two selected it
                    // sends true. With no tappets the counts are 0 and 0, so it sends false.
                    var isAllSelected = _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>()
                            .Count(t => t.IsSelected == ComponentSelection.SelectedSingle) ==
                        _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>().Count();
                    commandArgumentCollection.Add(ParameterName.Select, !isAllSelected);
                    _selectAllGraphicalObjectCommand.Execute(this, commandArgumentCollection, false);
                    break;
                case "Edit":
                    _tappetManager.TabOnCell();
                    break;
                case "AddTappet":
                    if (!_createTappetCommand.CanExecute)
                        break;
                    // AddTappet does not create a tappet itself; it switches the draw mode to
                    // Tappet, and the resulting ModelTypeKey change is what
                    // OnGraphAdapterPropertyChanged uses to open a placeholder row.
                    commandArgumentCollection.Add(ParameterName.CurveDrawMode, CurveDrawMode.Tappet);
                    _setModelTypeKeyCommand.Execute(this, commandArgumentCollection, true);
                    break;
                case "Merge":
                    // Merging needs exactly one single-selected tappet that can merge on at least
                    // one side; a left-mergeable tappet passes its left neighbour's id, otherwise
                    // the tappet's own id is passed, so the id sent is the left member of the
                    // pair, with index 1 in both cases.
                    if (_graphAdapter.GetSelectedGraphicalObjectAdapterCount<ITappetAdapter>(ComponentSelection.SelectedSingle) == 1)
                    {
                        var adapter = _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>()
                            .FirstOrDefault(t => t.IsSelected == ComponentSelection.SelectedSingle && (t.IsRightMergable || t.IsLeftMergable));
                        if (adapter != null)
                        {
                            if (adapter.IsLeftMergable)
                            {
                                commandArgumentCollection.Clear();
                                commandArgumentCollection.Add(ParameterName.NumberTappetEx, ((IGraphicalObjectAdapter)adapter.LeftTappetAdapter).ComponentId);
                                commandArgumentCollection.Add(ParameterName.Index, 1);
                                _mergeTappetsCommand.Execute(this, commandArgumentCollection, true);
                            }
                            else
                            {
                                commandArgumentCollection.Clear();
                                commandArgumentCollection.Add(ParameterName.NumberTappetEx, ((IGraphicalObjectAdapter)adapter).ComponentId);
                                commandArgumentCollection.Add(ParameterName.Index, 1);
                                _mergeTappetsCommand.Execute(this, commandArgumentCollection, true);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the ContextMenuOpenning event of the control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void OnTappetManagerContextMenuOpenning(object sender, CancelEventArgs e)
        {
            // Menu states are recomputed from the commands each time the menu opens, so they
            // follow selection changes made in other views.
            _contextMenuItemCut.Enabled = (_cutGraphicalObjectCommand.CanExecute);
            _contextMenuItemCopy.Enabled = (_copyGraphicalObjectCommand.CanExecute);
            _contextMenuItemPaste.Enabled = (_pasteGraphicalObjectCommand.CanExecute);
            _contextMenuItemSelectAll.Enabled = (_selectAllGraphicalObjectCommand.CanExecute);
            if (_contextMenuItemSelectAll.Enabled)
            {
                // SelectAll is shown checked only when every tappet is single-selected, the same
                // test the shortcut uses.
                _contextMenuItemSelectAll.Checked = _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>()
                            .Count(t => t.IsSelected == ComponentSelection.SelectedSingle) ==
                        _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>().Count();
            }
            _contextMenuItemDelete.Enabled = _removeGraphicalObjectCommand.CanExecute;
            _contextMenuAddTappet.Visible = _createTappetCommand.CanExecute;

            // Add Tappet is offered only when a target track can be found: the selected track, or
            // else the track of the first single-selected tappet, with 0 meaning none.
            var trackId = _graphAdapter.AllTrackAdapters.Where(track => track.IsSelected).Select(track => track.Id).FirstOrDefault();
            if (trackId == 0)
            {
                var firstTappetAdapter = _graphAdapter.GetGraphicalObjectAdapters<ITappetAdapter>().FirstOrDefault(t => t.IsSelected == ComponentSelection.SelectedSingle);
                if (firstTappetAdapter != null)
                {
                    trackId = _graphAdapter.GetTrackIdOfTappet(firstTappetAdapter.ComponentId);
                }
            }
            if (trackId > 0)
            {
                _contextMenuAddTappet.Enabled = true;
            }
            else
            {
                _contextMenuAddTappet.Enabled = false;
            }
            _contextMenuAddTappet.Enabled = trackId != 0;
            _contextMenuMergeTappet.Enabled = (_mergeTappetsCommand.CanExecute);
        }

        /// <summary>
        /// To remove the tappet if grid cell value becomes null
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnTrackClear(object sender, EventArgs e)
        {
            // When the grid reports a cleared track row and the model type key is not 0, the draw
            // mode is switched back to CamShaft, which leaves tappet entry mode.
            if (_graphAdapter.ModelTypeKey != 0)
            {
                var setModelTypeKeyCommandParameters = new Dictionary<ParameterName, object>
                {
                    {ParameterName.CurveDrawMode,CurveDrawMode.CamShaft}
                };
                _setModelTypeKeyCommand.Execute(this, setModelTypeKeyCommandParameters, true);
            }
        }
        /// <summary>
        /// Method to set editor window as active on clicking on grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTappetManagerClick(object sender, EventArgs e)
        {
            // Clicking the grid only changes the active view; selection is handled by the separate
            // SelectionChanged event.
            if (_graphAdapter.ActiveView.ViewName != ViewName)
            {
                var commandArgumentCollection = new Dictionary<ParameterName, object>
                {
                    {ParameterName.View, this}
                };
                _setActiveViewCommand.Execute(this, commandArgumentCollection, false);
            }
        }

        /// <summary>
        /// To load initial track with no entry.
        /// </summary>
        private void LoadInitialTrack()
        {
            // Adds a placeholder row for each track (AddTrack skips tracks already present), locks
            // its three cells, and re-hooks the track's property handler by detaching before
            // attaching so it is not doubled; hidden tracks are hidden in the grid.
            foreach (var trackAdapter in _graphAdapter.AllTrackAdapters)
            {
                AddTrack(trackAdapter);
                _tappetManager.SetCellReadOnly(trackAdapter.Id, "Left", true);
                _tappetManager.SetCellReadOnly(trackAdapter.Id, "Right", true);
                _tappetManager.SetCellReadOnly(trackAdapter.Id, "Length", true);
                trackAdapter.PropertyChanged -= OnTrackAdapterPropertyChanged;
                trackAdapter.PropertyChanged += OnTrackAdapterPropertyChanged;
                if (!trackAdapter.IsVisible)
                {
                    _tappetManager.ShowHideTrack(trackAdapter.Id, false);
                }
            }
            _isTrackLoaded = true;
        }

        /// <summary>
        /// Load track into tappet grid
        /// </summary>
        /// <param name="trackAdapter">The track adapter.</param>
        private void AddTrack(ITrackAdapter trackAdapter)
        {
            // A null Left cell is taken to mean the track has no row yet, while an existing
            // placeholder row holds an empty string, so a track is not added twice.
            if (_tappetManager.GetTrackData(trackAdapter.Id, "Left") == null)
            {
                // The placeholder row uses tappet id -1 and empty numeric cells; its name gets the
                // time-based suffix when the track is time-based, as in the rename handlers.
                var trackInfo = new TappetInfo
                {
                    TrackId = trackAdapter.Id,
                    TappetId = -1,
                    WorkingDirection = GetWorkingDirectionImage(trackAdapter.WorkingDirection),
                    TrackName = trackAdapter.TrackMode == TrackMode.TimeBased ? trackAdapter.Name + " (" + Resources.TimeBasedTrack + ")" : trackAdapter.Name,
                    Left = string.Empty,
                    Right = string.Empty,
                    Length = string.Empty,
                };


                _tappetManager.AddRow(trackInfo);
                _tappetManager.SetCellReadOnly(trackAdapter.Id, "Left", true);
                _tappetManager.SetCellReadOnly(trackAdapter.Id, "Right", true);
                _tappetManager.SetCellReadOnly(trackAdapter.Id, "Length", true);
                trackAdapter.PropertyChanged += OnTrackAdapterPropertyChanged;
                if (!trackAdapter.IsVisible)
                {
                    _tappetManager.ShowHideTrack(trackAdapter.Id, false);
                }
            }
        }

        /// <summary>
        /// Inserts the View in Table View
        /// </summary>
        /// <param name="tappetAdapter">Tappet Adapter</param>
        /// <param name="trackId">Track Id</param>
        private void AddRowTableView(ITappetAdapter tappetAdapter, int trackId)
        {
            // The tappet's track must already exist, since its adapter is dereferenced without a
            // null check and a missing track throws NullReferenceException.
            var trackAdapter = _graphAdapter.GetTrackAdapter(trackId);
            var tappetInfo = new TappetInfo()
            {
                TrackId = trackId,
                TappetId = tappetAdapter.ComponentId,
                WorkingDirection = GetWorkingDirectionImage(trackAdapter.WorkingDirection),
                TrackName = trackAdapter.TrackMode == TrackMode.TimeBased ? trackAdapter.Name + " (" + Resources.TimeBasedTrack + ")" : trackAdapter.Name,
                Left = tappetAdapter.Position.X.ToString(CultureInfo.CurrentCulture),
                Right = tappetAdapter.EndPosition.X.ToString(CultureInfo.CurrentCulture),
                Length = tappetAdapter.Length.ToString(CultureInfo.CurrentCulture),
            };

            _tappetManager.AddRow(tappetInfo);
            _tappetManager.ShowHideTrack(trackId, trackAdapter.IsVisible);

            // One derived column is locked on every row of the track: Length for position-based
            // tracks, Right for Positive, and Left for any other direction, so Negative and Both
            // lock Left.
            var propName = trackAdapter.TrackMode == TrackMode.PositionBased ? "Length" : (trackAdapter.WorkingDirection == WorkingDirection.Positive ? "Right" : "Left");
            _tappetManager.SetTrackColumnReadOnly(trackId, propName, true);
            // The new row's selection is synced with the adapter so a tappet created already
            // selected appears selected.
            _tappetManager.SelectRows(new[] { tappetAdapter.ComponentId }, tappetAdapter.IsSelected == ComponentSelection.SelectedSingle);
        }

        /// <summary>
        /// Handles the OnDataValidation event of the Left and Right column control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="DataValidatingEventArgs"/> instance containing the event data.</param>
        private void OnDataValidationForNumber(object sender, DataValidatingEventArgs args)
        {
            // Typed text that the number set cannot parse cancels the edit, so an invalid Left or
            // Right value is rejected before DataChanged.
            var value = _numberFactory.CreateNumber(args.Value, CultureInfo.CurrentCulture);
            if (value == null)
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Compare method to sort the column
        /// </summary>
        /// <param name="firstValue">First value</param>
        /// <param name="secondValue">Second value</param>
        /// <returns>
        /// An integer
        /// </returns>
        private int SortOrderForTable(string firstValue, string secondValue)
        {
            // Unparsable values sort after numbers: "abc" against "5" returns 1 and "5" against
            // "abc" returns −1, and two unparsable values also return 1.
            var firstNumber = _numberFactory.CreateNumber(firstValue, CultureInfo.CurrentCulture);
            var secondNumber = _numberFactory.CreateNumber(secondValue, CultureInfo.CurrentCulture);
            if (firstNumber == null)
            {
                return 1;
            }

            if (secondNumber == null)
            {
                return -1;
            }

            return _numberComparer.Compare(firstNumber, secondNumber);
        }

        /// <summary>
        /// Used to reverse the modified value
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="tappetAdapter">Tappet Adapter</param>
        private void RevertToPreviosValue(string columnName, ITappetAdapter tappetAdapter)
        {
            // Restores one cell from the adapter's current value; columns other than Left, Right
            // and Length are ignored.
            switch (columnName)
            {
                case "Left":
                    _tappetManager.SetTappetData(tappetAdapter.ComponentId, columnName, tappetAdapter.Position.X.ToString(CultureInfo.CurrentCulture));
                    break;
                case "Right":
                    _tappetManager.SetTappetData(tappetAdapter.ComponentId, columnName, tappetAdapter.EndPosition.X.ToString(CultureInfo.CurrentCulture));
                    break;
                case "Length":
                    _tappetManager.SetTappetData(tappetAdapter.ComponentId, columnName, tappetAdapter.Length.ToString(CultureInfo.CurrentCulture));
                    break;
            }
        }

        /// <summary>
        /// Return image based on working direction
        /// </summary>
        /// <param name="workingDirection">WorkingDirection value</param>
        /// <returns>Image</returns>
        private static Image GetWorkingDirectionImage(WorkingDirection workingDirection)
        {
            // Maps each direction to its resource image; a value outside the three cases leaves
            // the cell image null.
            Image image = null;
            switch (workingDirection)
            {
                case WorkingDirection.Both:
                    image = Resources.Both;
                    break;
                case WorkingDirection.Positive:
                    image = Resources.Positive;
                    break;
                case WorkingDirection.Negative:
                    image = Resources.Negative;
                    break;
            }
            return image;
        }

        private void TappetTableView_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Event handler for Track Adapter Addition and Removal
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CollectionChangeEventArgs"/> instance containing the event data.</param>
        private void OnTrackAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Only track adapters are handled; on Add the first track triggers a full load and
            // later ones add just their own placeholder row.
            var trackAdapter = e.Element as ITrackAdapter;
            if (trackAdapter != null)
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        if (!_isTrackLoaded)
                        {
                            LoadInitialTrack();
                        }
                        else
                        {
                            AddTrack(trackAdapter);
                        }
                        // Tappets already attached to the new track get their rows and property
                        // handlers here, since no tappet-add event is raised for them in this
                        // path.
                        var tappetAdapters = _graphAdapter.GetTappetAdaptersByTrackId(trackAdapter.Id);
                        foreach (var tAdapter in tappetAdapters)
                        {
                            var tA = _graphAdapter.GetTappetAdapter(tAdapter.ComponentId);
                            tA.PropertyChanged += OnTappetAdapterPropertyChanged;
                            int tId = _graphAdapter.GetTrackIdOfTappet(tA.ComponentId);
                            AddRowTableView(tA, tId);
                        }
                        break;
                    case CollectionChangeAction.Remove:
                        // Removal deletes the track's row by track id and detaches its property
                        // handler.
                        _tappetManager.RemoveRow(trackAdapter.Id);
                        trackAdapter.PropertyChanged -= OnTrackAdapterPropertyChanged;
                        break;
                }
            }
        }
        /// <summary>
        /// Update TableView based on the passed parameter.
        /// </summary>
        /// <param name="columnList">Column List to be Displayed in Table View</param>
        public void UpdateTableView(int columnList)
        {
            // Forwards the column selection straight to the grid control.
            _tappetManager.UpdateTableView(columnList);
        }
        /// <summary>
        /// To close any opened context menu
        /// </summary>
        public void CloseContextMenu()
        {
            // Closes any open grid context menu; the null-conditional call skips it if the grid
            // control is absent.
            _tappetManager?.CloseContextMenu();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only when disposing is true, while any open cell
            // edit is ended in both cases before the base class disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (_tappetManager != null)
            {
                _tappetManager.EndEditing();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;

            Name = "TappetTableView";
            Size = new Size(150, 131);

            Click += TappetTableView_Click;
            ResumeLayout(false);
        }
        #endregion
    }
}
