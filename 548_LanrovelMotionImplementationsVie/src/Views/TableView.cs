namespace Lanrovel.Motion.Implementations.View.Views
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Contracts.EditorFacade;
    using Contracts.Math;
    using Contracts.Presenter;
    using Contracts.Presenter.Adapters;
    using Contracts.Presenter.Commands;
    using Contracts.Presenter.Presenters;
    using Contracts.View;
    using Gui.GraphControl.Contracts;
    using Gui.GraphControl.Implementation;
    using Gui.TableControl.Contracts;
    using Gui.TableControl.Implementation;
    using Gui.TableControl.Implementation.Data;
    using Motion.Common;
    using Properties;

    public partial class TableView : ViewBase, IContextMenuSupported
    {
        private readonly List<GraphDrawMode> _supportedCurveTypes;
        private readonly NumberComparer _numberComparer;
        private readonly ITableManager _tableManager;

        private IViewSession _session;
        private IParentGraphPresenter _presenter;
        private IGraphAdapter _graphAdapter;
        private INumberSet _numberFactory;

        private bool regreshRowAfterActivated;

        private IPresenterCommand _addGraphicalObjectCommand;
        private IPresenterCommand _selectGraphicalObjectCommand;
        private IPresenterCommand _removeGraphicalObjectCommand;
        private IPresenterCommand _moveControlPointCommand;
        private IPresenterCommand _setConditionCommand;
        private IPresenterCommand _changeCurveTypeCommand;
        private IPresenterCommand _moveSegmentCommand;
        private IPresenterCommand _cutGraphicalObjectCommand;
        private IPresenterCommand _copyGraphicalObjectCommand;
        private IPresenterCommand _pasteGraphicalObjectCommand;
        private IPresenterCommand _flipGraphicalObjectCommand;
        private IPresenterCommand _setActiveViewCommand;
        private IPresenterCommand _selectSegmentCommand;
        private ToolStripMenuItem _contextMenuItemCut;
        private ToolStripMenuItem _contextMenuItemCopy;
        private ToolStripMenuItem _contextMenuItemPaste;
        private ToolStripMenuItem _contextMenuItemDelete;
        private ToolStripMenuItem _contextMenuItemSelectAll;
        private ToolStripMenuItem _contextMenuItemHorizontalFlip;
        private ToolStripMenuItem _contextMenuItemVerticalFlip;

        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableView"/> class.
        /// </summary>
        public TableView()
        {
            this.InitializeComponent();
            this._supportedCurveTypes = new List<GraphDrawMode>();
            this._numberComparer = new NumberComparer();
            this._tableManager = Lanrovel.Motion.Gui.Factory.CreateInstance<ITableManager>();
            this._tableManager.MotionTableViewSettingChanged += this.OnCamControlPropertyUpdated;
            this.Controls.Add(this._tableManager.Control);
        }

        /// <summary>
        /// Occurs when the motion table view graph setting is changed.
        /// </summary>
        public event EventHandler<MotionSettingTableViewChangedEventArgs> MotionTableViewSettingChanged;

        /// <summary>
        /// Occurs when the table view is activated.
        /// </summary>
        public event EventHandler OnActivate;

        /// <summary>
        /// Gets the session which is defined by the user.
        /// </summary>
        /// <value>The session.</value>
        public override IViewSession Session
        {
            get
            {
                return this._session;
            }
        }

        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        /// <value>The name of the view.</value>
        public override string ViewName
        {
            get
            {
                return "TableView";
            }
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        /// <param name="session">The session.</param>
        public override void Initialize(IViewSession session)
        {
            this._session = session;
            this._presenter = this._session.GetPresenter<IParentGraphPresenter>();
            this._graphAdapter = this._presenter.GetAdapter<IGraphAdapter>();
            this._numberFactory = this._session.NumberSet;

            // Commands must be fetched before the adapter events are wired, since adapter changes
            // can add rows whose cells depend on the commands' read-only state.
            this.RegisterCommand();
            this.RegisterAdapter();
            this.RegisterShortcutKeyAction();
            this.RegisterGraphContextMenuItems();
            // Columns are built last, after shortcuts and context menu items are registered on the
            // table manager.
            this.Initialize();
        }

        /// <summary>
        /// Initializes the table view.
        /// </summary>
        public void Initialize()
        {
            // The CurveType column offers only the curve types returned here as its choices.
            List<string> curveTypes = this.LoadValidCurves();
            List<Column> columns = new List<Column>
                {
                    new Column(
                        "CurveType",
                        0,
                        curveTypes.ToArray())
                    {
                        HeaderText = Resources.CurveTypeHeader,
                        ToolTipText = Resources.CurveType
                    },
                    new Column("X0", 1, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.X0Header,
                        ToolTipText = Resources.StartX,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber,
                        SortOrder = SortDirection.Ascending,
                        Comparer = this.SortOrderForTable
                    },
                    new Column("Y0", 2, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.Y0Header,
                        ToolTipText = Resources.StartY,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("X1", 3, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.X1Header,
                        ToolTipText = Resources.EndX,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("Y1", 4, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.Y1Header,
                        ToolTipText = Resources.EndY,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("V0", 5, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.V0Header,
                        ToolTipText = Resources.LeftVelocity,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("A0", 6, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.A0Header,
                        ToolTipText = Resources.LeftAcceleration,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("J0", 7, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.J0Header,
                        ToolTipText = Resources.LeftJerk,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("V1", 8, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.V1Header,
                        ToolTipText = Resources.RightVelocity,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("A1", 9, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.A1Header,
                        ToolTipText = Resources.RightAcceleration,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("J1", 10, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.J1Header,
                        ToolTipText = Resources.RightJerk,
                        IsVisibleInMenuStrip = true,
                        DataValidationHandler = this.OnDataValidationForNumber
                    },
                    new Column("YMin", 11, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.YMinHeader,
                        ToolTipText = Resources.YMin,
                        IsVisibleInMenuStrip = true
                    },
                    new Column("YMax", 12, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.YMaxHeader,
                        ToolTipText = Resources.YMax,
                        IsVisibleInMenuStrip = true
                    },
                    new Column("VMin", 13, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.VMinHeader,
                        ToolTipText = Resources.VMin,
                        IsVisibleInMenuStrip = true
                    },
                    new Column("VMax", 14, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.VMaxHeader,
                        ToolTipText = Resources.VMax,
                        IsVisibleInMenuStrip = true
                    },
                    new Column("AMin", 15, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.AMinHeader,
                        ToolTipText = Resources.AMin,
                        IsVisibleInMenuStrip = true
                    },
                    new Column("AMax", 16, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.AMaxHeader,
                        ToolTipText = Resources.AMax,
                        IsVisibleInMenuStrip = true
                    },
                    new Column("JMin", 17, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.JMinHeader,
                        ToolTipText = Resources.JMin,
                        IsVisibleInMenuStrip = true
                    },
                    new Column("JMax", 18, ColumnDataType.Numeric)
                    {
                        HeaderText = Resources.JMaxHeader,
                        ToolTipText = Resources.JMax,
                        IsVisibleInMenuStrip = true
                    }
                };

            // The column at index 1, X0, is passed as the key column; it is also the only column
            // given an ascending sort order and a comparer, so rows are ordered by segment start.
            this._tableManager.Initialize(new ReadOnlyCollection<Column>(columns), columns[1].Name);
        }

        /// <summary>
        /// Shows the view.
        /// </summary>
        public override void ShowView()
        {
            base.ShowView();

            // The selection is refreshed only on the first showing; later showings keep whatever
            // the table manager already holds.
            if (!this.regreshRowAfterActivated)
            {
                this._tableManager.RefreshSelection();
                this.regreshRowAfterActivated = true;
            }

            // When rows are still selected, replaying a grid click pushes that selection back to
            // the presenter so other views follow the table on reactivation.
            if (this._tableManager.SelectedIdentifier != null && this._tableManager.SelectedIdentifier.Count > 0)
            {
                this.OnTableManagerGridClick(this, EventArgs.Empty);
            }
        }

        private void RegisterAdapter()
        {
            this._graphAdapter.PropertyChanged += this.OnGraphAdapterPropertyChanged;
            this._graphAdapter.GraphicalAdapterCollectionChanged += this.OnGraphicalObjectAdapterCollectionChanged;
            this._graphAdapter.SegmentAttachmentChanged += this.OnSegmentAttachmentChanged;
            // Only the Uui measure system adapter is observed; property changes on other measure
            // systems do not reach this view.
            this._graphAdapter
                .GetAppliedMeasureSystemAdapter<IAppliedMeasureSystemAdapter>(MeasureSystem.Uui)
                .PropertyChanged += this.OnAppliedMeasurementSystemPropertyChanged;
        }

        /// <summary>
        /// Must detach exactly the handlers RegisterAdapter attached, including the one on the Uui
        /// measure system adapter, or the view stays subscribed to the graph model.
        /// </summary>
        private void UnregisterAdapter()
        {
            this._graphAdapter.PropertyChanged -= this.OnGraphAdapterPropertyChanged;
            this._graphAdapter.GraphicalAdapterCollectionChanged -= this.OnGraphicalObjectAdapterCollectionChanged;
            this._graphAdapter.SegmentAttachmentChanged -= this.OnSegmentAttachmentChanged;
            this._graphAdapter
                .GetAppliedMeasureSystemAdapter<IAppliedMeasureSystemAdapter>(MeasureSystem.Uui)
                .PropertyChanged -= this.OnAppliedMeasurementSystemPropertyChanged;
        }

        private void RegisterCommand()
        {
            // The presenter has to create the commands for this view before any of them can be
            // looked up by name below.
            this._presenter.InitializeCommands(this);
            this._addGraphicalObjectCommand = this._presenter.GetCommand("CreateGraphicalObject", this.ViewName);
            this._selectGraphicalObjectCommand = this._presenter.GetCommand("SelectGraphicalObject", this.ViewName);
            this._removeGraphicalObjectCommand = this._presenter.GetCommand("RemoveGraphicalObject", this.ViewName);
            this._setConditionCommand = this._presenter.GetCommand("SetCondition", this.ViewName);
            this._moveControlPointCommand = this._presenter.GetCommand("MoveControlPoint", this.ViewName);
            this._changeCurveTypeCommand = this._presenter.GetCommand("ChangeCurveType", this.ViewName);
            this._moveSegmentCommand = this._presenter.GetCommand("MoveSegmentBoundary", this.ViewName);
            this._cutGraphicalObjectCommand = this._presenter.GetCommand("CutGraphicalObject", this.ViewName);
            this._copyGraphicalObjectCommand = this._presenter.GetCommand("CopyGraphicalObject", this.ViewName);
            this._pasteGraphicalObjectCommand = this._presenter.GetCommand("PasteGraphicalObject", this.ViewName);
            this._flipGraphicalObjectCommand = this._presenter.GetCommand("FlipGraphicalObject", this.ViewName);
            this._setActiveViewCommand = this._presenter.GetCommand("SetActiveView", this.ViewName);
            this._selectSegmentCommand = this._presenter.GetCommand("SelectSegment", this.ViewName);

            // Only these four commands drive cell editability; the others are executed but their
            // CanExecute state is not reflected in the table.
            this._moveSegmentCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
            this._moveControlPointCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
            this._setConditionCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
            this._changeCurveTypeCommand.CanExecuteChanged += this.OnCommandCanExecuteChanged;
        }

        /// <summary>
        /// Registers all events; this is done anew with each reactivation.
        /// </summary>
        public override void RegisterEvents()
        {
            // Detach first so a repeated activation never leaves the same handler subscribed
            // twice; without this each reactivation would fire every table event one extra time.
            this.UnregisterEvents();
            this._tableManager.DataChanged += this.OnTableManagerDataChanged;
            this._tableManager.SelectionChanged += this.OnTableControlSelectGraphicalObject;
            this._tableManager.ShortcutKeyPress += this.OnShortcutKeyPress;
            this._tableManager.ContextMenuOpenning += this.OnTableManagerContextMenuOpenning;
            this._tableManager.GridClick += this.OnTableManagerGridClick;
        }

        /// <summary>
        /// Unregisters all events; this is done anew with each reactivation.
        /// </summary>
        public override void UnregisterEvents()
        {
            this._tableManager.DataChanged -= this.OnTableManagerDataChanged;
            this._tableManager.SelectionChanged -= this.OnTableControlSelectGraphicalObject;
            this._tableManager.ShortcutKeyPress -= this.OnShortcutKeyPress;
            this._tableManager.ContextMenuOpenning -= this.OnTableManagerContextMenuOpenning;
            this._tableManager.GridClick -= this.OnTableManagerGridClick;
        }

        private void RegisterShortcutKeyAction()
        {
            // The action names given here must match the names handled by the shortcut handler;
            // Delete is the only one without a modifier.
            this._tableManager.AddShortcutKeyAction("Cut", ModifierShortcutKeys.Control, Keys.X);
            this._tableManager.AddShortcutKeyAction("Copy", ModifierShortcutKeys.Control, Keys.C);
            this._tableManager.AddShortcutKeyAction("Paste", ModifierShortcutKeys.Control, Keys.V);
            this._tableManager.AddShortcutKeyAction("Delete", ModifierShortcutKeys.None, Keys.Delete);
            this._tableManager.AddShortcutKeyAction("SelectAll", ModifierShortcutKeys.Control, Keys.A);
        }

        /// <summary>
        /// The second argument of each item is its action name, shared with the shortcut actions so
        /// menu and keyboard lead to the same handling; the last string is only the shortcut text
        /// shown in the menu.
        /// </summary>
        private void RegisterGraphContextMenuItems()
        {
            this._contextMenuItemCut = this._tableManager.AddContextMenuItem(
                Properties.Resources.TXTCut,
                "Cut",
                Resources.cut_16x16,
                "Ctrl+X");

            this._contextMenuItemCopy = this._tableManager.AddContextMenuItem(
                Properties.Resources.TXTCopy,
                "Copy",
                Resources.copy_16x16,
                "Ctrl+C");

            this._contextMenuItemPaste = this._tableManager.AddContextMenuItem(
                Properties.Resources.TXTPaste,
                "Paste",
                Resources.paste_16x16,
                "Ctrl+V");

            this._contextMenuItemDelete = this._tableManager.AddContextMenuItem(
                Properties.Resources.TXTDelete,
                "Delete",
                Resources.delete_16x16,
                "Del");

            // The separator splits the clipboard and delete items from select-all and the flips.
            this._tableManager.AddContextMenuItemSeparator();

            this._contextMenuItemSelectAll = this._tableManager.AddContextMenuItem(
                Properties.Resources.TXTSelectAll,
                "SelectAll",
                null,
                "Ctrl+A");

            // The flip items get no shortcut text since no shortcut action is registered for them.
            this._contextMenuItemHorizontalFlip = this._tableManager.AddContextMenuItem(
                Properties.Resources.TXTHorizontalFlip,
                "Horizontal",
                Resources.horizontal_flip_16x16,
                string.Empty);

            this._contextMenuItemVerticalFlip = this._tableManager.AddContextMenuItem(
                Properties.Resources.TXTVerticalFlip,
                "Vertical",
                Resources.vertical_flip_16x16,
                string.Empty);
        }

        /// <summary>
        /// Forwards the table manager's setting change unchanged, keeping the original sender.
        /// </summary>
        private void OnCamControlPropertyUpdated(object sender, MotionSettingTableViewChangedEventArgs e)
        {
            if (this.MotionTableViewSettingChanged != null)
            {
                this.MotionTableViewSettingChanged(sender, e);
            }
        }

        /// <summary>
        /// Maps a command's CanExecute to the read-only state of the columns it edits: boundary
        /// moves lock X0 and X1, control point moves lock Y0 and Y1, conditions lock velocity,
        /// acceleration and jerk on both sides, and curve type changes lock CurveType.
        /// </summary>
        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // A command name not listed here is ignored, leaving all columns as they were.
            switch (((IPresenterCommand)sender).Name)
            {
                case "MoveSegmentBoundary":
                    this.SetPropertiesReadOnly("X0", !((IPresenterCommand)sender).CanExecute);
                    this.SetPropertiesReadOnly("X1", !((IPresenterCommand)sender).CanExecute);
                    break;
                case "MoveControlPoint":
                    this.SetPropertiesReadOnly("Y0", !((IPresenterCommand)sender).CanExecute);
                    this.SetPropertiesReadOnly("Y1", !((IPresenterCommand)sender).CanExecute);
                    break;
                case "SetCondition":
                    this.SetPropertiesReadOnly("V0", !((IPresenterCommand)sender).CanExecute);
                    this.SetPropertiesReadOnly("V1", !((IPresenterCommand)sender).CanExecute);
                    this.SetPropertiesReadOnly("A0", !((IPresenterCommand)sender).CanExecute);
                    this.SetPropertiesReadOnly("A1", !((IPresenterCommand)sender).CanExecute);
                    this.SetPropertiesReadOnly("J0", !((IPresenterCommand)sender).CanExecute);
                    this.SetPropertiesReadOnly("J1", !((IPresenterCommand)sender).CanExecute);
                    break;
                case "ChangeCurveType":
                    this.SetPropertiesReadOnly("CurveType", !((IPresenterCommand)sender).CanExecute);
                    break;
            }
        }

        private void OnTableControlActivated(object sender, EventArgs e)
        {
            // Raised with this view as sender rather than the table control, and with null event
            // data.
            if (this.OnActivate != null)
            {
                this.OnActivate(this, null);
            }
        }

        /// <summary>
        /// Keeps the rows in step with the graph model: one row per discrete adapter, added and
        /// removed with it.
        /// </summary>
        private void OnGraphicalObjectAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Elements that are not discrete adapters are ignored, so they never get a row.
            IDiscreteAdapter graphicalObjectAdapter = e.Element as IDiscreteAdapter;
            if (graphicalObjectAdapter != null)
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        // The property handler is attached before the row is added so later
                        // changes to this adapter update its row.
                        graphicalObjectAdapter.PropertyChanged += this.OnDiscreteAdapterPropertyChanged;
                        this.AddRowTableView(graphicalObjectAdapter);
                        break;
                    case CollectionChangeAction.Remove:
                        // The handler is detached before the row is deleted so a removed adapter
                        // cannot keep writing into the table.
                        graphicalObjectAdapter.PropertyChanged -= this.OnDiscreteAdapterPropertyChanged;
                        // Rows are keyed by the adapter's ComponentId, so that id must stay stable
                        // for as long as the row exists.
                        this._tableManager.DeleteData(graphicalObjectAdapter.ComponentId);
                        break;
                }
            }
        }
    }
}
