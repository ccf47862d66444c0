/*
 * Shows every curve component of a motion graph as one row of an editable data grid and turns the
 * user's cell edits, shortcut keys and context-menu actions into presenter commands.
 * Initialize(session) takes the presenter, the graph adapter and the number set from the session,
 * then fetches commands by name, subscribes to adapter events and builds the columns. Adapter
 * collection events add and remove rows, and each component's PropertyChanged keeps its row
 * current. Edits go out through OnTableManagerDataChanged and are rolled back from the adapter
 * when a command fails or the adapter ends up with a different value. Command CanExecuteChanged
 * events and segment locking decide which cells are read-only.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Gui.TableControl;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;
using Lanrovel.Motion.Implementations.View.Properties;
using System.ComponentModel;
using System.Globalization;
using System;
using System.Collections.Generic;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Implementations.View.Entities;
using System.Collections.ObjectModel;
using System.Media;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Presenter.Commands;
using NLog;
using NLog.Fluent;
using Lanrovel.Motion.Gui.TableControl.Implementation;
using System.Data;
using System.Drawing;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Contracts;
using Cursors = System.Windows.Forms.Cursors;
using Image = System.Drawing.Image;
using ExtensionMethods = Lanrovel.Motion.Gui.TableControl.Implementation.Data.ExtensionMethods;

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
    // Other-version names of the adapters and enums, pointed at this product's contracts.
    using IDiscreteAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IDiscreteObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IDiscreteValueAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IDiscreteTimingComponentAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IGraphicalObjectAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IModelAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IImageAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IScalableCurveAdapter;
    using IAppliedMeasureSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter;
    using IVelocityStartPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityStartConditionAdapter;
    using VelocityTrigger = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityStartConditionAdapter;
    using IGraphDrawSegmentInformation = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityStartConditionAdapter;
    using PositionCheckableTableValueViewAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityStartConditionAdapter;
    using IAccelerationStartPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IAccelerationStartConditionAdapter;
    using AccelerationTrigger = Lanrovel.Motion.Contracts.Presenter.Adapters.IAccelerationStartConditionAdapter;
    using IGraphDrawAccelerationInformation = Lanrovel.Motion.Contracts.Presenter.Adapters.IAccelerationStartConditionAdapter;
    using AccelerationCheckableTableValueViewAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IAccelerationStartConditionAdapter;
    using IJerkStartPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkStartConditionAdapter;
    using JerkTrigger = Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkStartConditionAdapter;
    using IGraphDrawJerkInformation = Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkStartConditionAdapter;
    using JerkCheckableTableValueViewAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkStartConditionAdapter;
    using IVelocityEndPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityEndConditionAdapter;
    using VelocityRange = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityEndConditionAdapter;
    using IGraphDrawVelocityEndConditionInformation = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityEndConditionAdapter;
    using PositionVelocityEndTableValueViewAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IVelocityEndConditionAdapter;
    using IAccelerationEndPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IAccelerationEndConditionAdapter;
    using AccelerationRange = Lanrovel.Motion.Contracts.Presenter.Adapters.IAccelerationEndConditionAdapter;
    using IGraphDrawAccelerationEndConditionInformation = Lanrovel.Motion.Contracts.Presenter.Adapters.IAccelerationEndConditionAdapter;
    using AccelerationVelocityEndTableValueViewAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IAccelerationEndConditionAdapter;
    using IJerkEndPointAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkEndConditionAdapter;
    using JerkRange = Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkEndConditionAdapter;
    using IGraphDrawJerkEndConditionInformation = Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkEndConditionAdapter;
    using JerkAccelerationEndTableValueViewAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkEndConditionAdapter;
    using CurvePointType = Lanrovel.Motion.Contracts.Presenter.Adapters.MarginValueKind;
    using CommandExecutionState = Lanrovel.Motion.Contracts.Presenter.ExecutionStatus;
    using SelectState = Lanrovel.Motion.Contracts.Presenter.SelectionState;
    using CurveSelectionMode = Lanrovel.Motion.Contracts.Presenter.SelectionState;
    using FlipType = Lanrovel.Motion.Gui.GraphControl.Contracts.FlipStates;
    using IoPoint = Lanrovel.Motion.Contracts.Math.INumber;
    using UnitConversionHelper = Lanrovel.Motion.Contracts.Math.NumberHelper;

    public partial class TableView : ViewBase, IContextMenuSupported
    {
        /// <summary>
        /// Pairs each supported curve's numeric model key with its display description.
        /// LoadValidCurves refills it. AddRowTableView and RevertToPreviosValue look up names by
        /// key, and OnTableManagerDataChanged looks up keys by name, so it must be filled before
        /// any row is created.
        /// </summary>
        private readonly List<GraphDrawMode> _supportedCurveTypes;
        /// <summary>
        /// Used only by SortOrderForTable, so that the X0 column sorts by numeric value rather than
        /// by text.
        /// </summary>
        private readonly NumberComparer _numberComparer;
        /// <summary>
        /// The grid this view wraps. The constructor creates it through the GUI factory and hosts
        /// its Control, so it exists before Initialize runs. Every row in it is keyed by a
        /// component id.
        /// </summary>
        private readonly IDataTableControl _tableManager;

        /// <summary>
        /// The session, presenter and graph adapter are null until Initialize(IViewSession) assigns
        /// them. Every event handler below dereferences them and relies on Initialize having run
        /// first.
        /// </summary>
        private IViewSession _session;
        private IParentGraphPresenter _presenter;
        private IGraphAdapter _graphAdapter;
        /// <summary>
        /// Parses cell text into INumber values in the current culture, and supplies the display
        /// format string and the snapping tolerance used when segment boundaries are moved.
        /// </summary>
        private INumberSet _numberFactory;

        /// <summary>
        /// Starts false and is set to true by the first ShowView, so RefreshSelection runs once for
        /// the lifetime of this instance rather than on every show.
        /// </summary>
        private bool regreshRowAfterActivated;

        /// <summary>
        /// Presenter commands fetched by name in RegisterCommand, with this view's ViewName as
        /// context. They stay null until Initialize(IViewSession) runs.
        /// </summary>
        private IUndoableCommand _addGraphicalObjectCommand;
        private IUndoableCommand _selectGraphicalObjectCommand;
        private IUndoableCommand _removeGraphicalObjectCommand;
        private IUndoableCommand _moveControlPointCommand;
        private IUndoableCommand _setConditionCommand;
        private IUndoableCommand _changeCurveTypeCommand;
        private IUndoableCommand _moveSegmentCommand;
        private IUndoableCommand _cutGraphicalObjectCommand;
        private IUndoableCommand _copyGraphicalObjectCommand;
        private IUndoableCommand _pasteGraphicalObjectCommand;
        private IUndoableCommand _flipGraphicalObjectCommand;
        private IUndoableCommand _setActiveViewCommand;
        private IUndoableCommand _selectSegmentCommand;
        /// <summary>
        /// Items added to the grid's context menu in RegisterGraphContextMenuItems.
        /// OnTableManagerContextMenuOpenning enables each one from its command's CanExecute every
        /// time the menu opens.
        /// </summary>
        private ToolStripMenuItem _contextMenuItemCut;
        private ToolStripMenuItem _contextMenuItemCopy;
        private ToolStripMenuItem _contextMenuItemPaste;
        private ToolStripMenuItem _contextMenuItemDelete;
        private ToolStripMenuItem _contextMenuItemSelectAll;
        private ToolStripMenuItem _contextMenuItemHorizontalFlip;
        private ToolStripMenuItem _contextMenuItemVerticalFlip;

        /// <summary>
        /// Disposed in Dispose(bool) when it is not null.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableView"/> class.
        /// </summary>
        public TableView()
        {
            // InitializeComponent runs first so that the designer resources are applied to this
            // control before the grid is created and added as a child.
            this.InitializeComponent();
            this._supportedCurveTypes = new List<GraphDrawMode>();
            this._numberComparer = new NumberComparer();
            this._tableManager = Lanrovel.Motion.Gui.Factory.CreateInstance<IDataTableControl>();
            // The grid's setting-changed event is re-raised as this view's
            // MotionTableViewSettingChanged by OnCamControlPropertyUpdated.
            this._tableManager.MotionTableViewSettingChanged += this.OnCamControlPropertyUpdated;
            // The grid's WinForms control becomes a child of this view, so it is shown and laid
            // out with it.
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
                // Null until Initialize(IViewSession) has run.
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
                // This constant is the context string passed to every GetCommand call.
                // OnTableManagerGridClick compares it with the active view's name, so changing it
                // changes both the lookup and the comparison.
                return "TableView";
            }
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        /// <param name="session">The session.</param>
        public override void Initialize(IViewSession session)
        {
            // The order matters. The presenter and the graph adapter must be set before
            // RegisterCommand and RegisterAdapter dereference them. The parameterless Initialize
            // runs last because LoadValidCurves reads _graphAdapter.SupportedCurves.
            this._session = session;
            this._presenter = this._session.GetPresenter<IParentGraphPresenter>();
            this._graphAdapter = this._presenter.GetAdapter<IGraphAdapter>();
            // This is a direct cast, so a session whose NumberSet is not an INumberSet throws
            // InvalidCastException here rather than later.
            this._numberFactory = (INumberSet)this._session.NumberSet;

            this.RegisterCommand();
            this.RegisterAdapter();
            this.RegisterShortcutKeyAction();
            this.RegisterGraphContextMenuItems();
            this.Initialize();
        }

        /// <summary>
        /// Initializes the table view.
        /// </summary>
        public void Initialize()
        {
            // Filling _supportedCurveTypes here also gives the CurveType column its list of
            // choices. The returned descriptions are in the same order as the entries added to
            // _supportedCurveTypes.
            List<string> curveTypes = this.LoadValidCurves();
            // Nineteen columns with indexes 0 to 18. The first is a choice list of curve names.
            // The X, Y, V, A and J columns are numeric and validated by OnDataValidationForNumber.
            // The eight Min and Max columns have no validation handler; AddRowTableView, UpdateRow
            // and the Scaling handler mark their cells read-only.
            List<Column> columns = new List<Column>
                {
                    new Column(
                        "CurveType",
                        0,
                        curveTypes.ToArray())
                    {
                        // Header and tooltip texts come from localized resources, so the column
                        // keys such as "CurveType" and "X0" stay fixed while the display text
                        // varies with culture.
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

            // columns[1] is the X0 column, the same column that carries the ascending numeric
            // sort. Its name is passed along with the column list.
            this._tableManager.Initialize(new ReadOnlyCollection<Column>(columns), columns[1].Name);
        }

        /// <summary>
        /// Shows the view.
        /// </summary>
        public override void ShowView()
        {
            // The base implementation runs first, then the one-time selection refresh.
            base.ShowView();

            // RefreshSelection is called on the first show only, because the flag is never reset.
            if (!this.regreshRowAfterActivated)
            {
                this._tableManager.RefreshSelection();
                this.regreshRowAfterActivated = true;
            }

            // When rows are already selected as the view is shown, the grid-click handler is
            // reused so this view becomes the active view, just as if the user had clicked the
            // grid.
            if (this._tableManager.SelectedIdentifier != null && this._tableManager.SelectedIdentifier.Count > 0)
            {
                this.OnTableManagerGridClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Subscribes to graph-level events. These cover property changes such as selection,
        /// locking, model key and supported curves; additions and removals of components; and
        /// segment attachment. It also listens to the position measure system adapter, whose
        /// "Scaling" change reformats the V, A and J cells.
        /// </summary>
        private void RegisterAdapter()
        {
            this._graphAdapter.PropertyChanged += this.OnGraphAdapterPropertyChanged;
            this._graphAdapter.GraphicalAdapterCollectionChanged += this.OnGraphicalObjectAdapterCollectionChanged;
            this._graphAdapter.SegmentAttachmentChanged += this.OnSegmentAttachmentChanged;
            this._graphAdapter
                .GetAppliedMeasureSystemAdapter<IAppliedMeasureSystemAdapter>(MeasureSystemType.Position)
                .PropertyChanged += this.OnAppliedMeasurementSystemPropertyChanged;
        }

        /// <summary>
        /// Removes exactly the four handlers that RegisterAdapter adds, fetching the position
        /// measure system adapter in the same way.
        /// </summary>
        private void UnregisterAdapter()
        {
            this._graphAdapter.PropertyChanged -= this.OnGraphAdapterPropertyChanged;
            this._graphAdapter.GraphicalAdapterCollectionChanged -= this.OnGraphicalObjectAdapterCollectionChanged;
            this._graphAdapter.SegmentAttachmentChanged -= this.OnSegmentAttachmentChanged;
            this._graphAdapter
                .GetAppliedMeasureSystemAdapter<IAppliedMeasureSystemAdapter>(MeasureSystemType.Position)
                .PropertyChanged -= this.OnAppliedMeasurementSystemPropertyChanged;
        }

        /// <summary>
        /// InitializeCommands(this) is called before any GetCommand. The string names must match
        /// the presenter's command names, or the fields get whatever GetCommand returns for an
        /// unknown name.
        /// </summary>
        private void RegisterCommand()
        {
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

            // Only these four commands are observed for CanExecuteChanged, because each one maps
            // to editable columns in OnCommandCanExecuteChanged. The clipboard, flip and selection
            // commands are checked on demand instead.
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
            // UnregisterEvents runs first. Removing a handler that is not attached does nothing in
            // .NET, so calling this on every reactivation never attaches a handler twice.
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
            // Detaches the same five grid handlers that RegisterEvents attaches.
            this._tableManager.DataChanged -= this.OnTableManagerDataChanged;
            this._tableManager.SelectionChanged -= this.OnTableControlSelectGraphicalObject;
            this._tableManager.ShortcutKeyPress -= this.OnShortcutKeyPress;
            this._tableManager.ContextMenuOpenning -= this.OnTableManagerContextMenuOpenning;
            this._tableManager.GridClick -= this.OnTableManagerGridClick;
        }

        /// <summary>
        /// The action names registered here reach OnShortcutKeyPress through ActionNameEventArgs,
        /// so each name must match a case label there. Horizontal and Vertical flip have no key
        /// binding.
        /// </summary>
        private void RegisterShortcutKeyAction()
        {
            this._tableManager.AddShortcutKeyAction("Cut", ModifierShortcutKeys.Control, Keys.X);
            this._tableManager.AddShortcutKeyAction("Copy", ModifierShortcutKeys.Control, Keys.C);
            this._tableManager.AddShortcutKeyAction("Paste", ModifierShortcutKeys.Control, Keys.V);
            this._tableManager.AddShortcutKeyAction("Delete", ModifierShortcutKeys.None, Keys.Delete);
            this._tableManager.AddShortcutKeyAction("SelectAll", ModifierShortcutKeys.Control, Keys.A);
        }

        private void RegisterGraphContextMenuItems()
        {
            // The second argument is an action name matching a case in OnShortcutKeyPress. The
            // last argument is the shortcut text shown beside the item.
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

            // Separates the clipboard and delete items from the selection and flip items.
            this._tableManager.AddContextMenuItemSeparator();

            this._contextMenuItemSelectAll = this._tableManager.AddContextMenuItem(
                Properties.Resources.TXTSelectAll,
                "SelectAll",
                null,
                "Ctrl+A");

            // The flip items use the action names "Horizontal" and "Vertical" and display no
            // shortcut text.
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
        /// Re-raises the grid's event to this view's subscribers and passes on the grid's original
        /// sender. Nothing happens when no subscriber is attached.
        /// </summary>
        private void OnCamControlPropertyUpdated(object sender, MotionSettingTableViewChangedEventArgs e)
        {
            if (this.MotionTableViewSettingChanged != null)
            {
                this.MotionTableViewSettingChanged(sender, e);
            }
        }

        /// <summary>
        /// Maps each observed command to the columns it edits and requests read-only = !CanExecute.
        /// For example, SetCondition turning CanExecute false requests all six V, A and J columns
        /// read-only. SetPropertiesReadOnly can still override this by user permission, and it can
        /// add read-only for segment rules.
        /// </summary>
        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // The sender must be an IPresenterCommand, or the cast throws. Any name not listed
            // leaves the grid unchanged.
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

        /// <summary>
        /// Selects in the graph the rows the user selected in the table, or deselects the rows left.
        /// </summary>
        private void OnTableControlSelectGraphicalObject(object sender, SelectionChangedEventArgs e)
        {
            // When another view is active, this view is made active before the selection is
            // forwarded, so the selection command runs with this view as the active one.
            if (_graphAdapter.ActiveView != this)
            {
                _setActiveViewCommand.Execute(this, new Dictionary<ParameterName, object> { { ParameterName.View, this } }, false);
            }

            var parameters = new Dictionary<ParameterName, object>();
            // Selection wins over deselection. When one event carries both, for example ids {3}
            // selected and {5} deselected, only {3} is sent as Select and {5} is not forwarded.
            // With both lists empty, no command runs.
            if (e.SelectedIdentifiers.Count > 0)
            {
                parameters.Add(ParameterName.ObjectIdList, e.SelectedIdentifiers.ToIntArray());
                parameters.Add(ParameterName.SelectionValue, SelectState.Select);
                _selectGraphicalObjectCommand.Execute(this, parameters, false);
            }
            else if (e.DeselectedIdentifiers.Count > 0)
            {
                parameters.Add(ParameterName.ObjectIdList, e.DeselectedIdentifiers.ToIntArray());
                parameters.Add(ParameterName.SelectionValue, SelectState.UnSelect);
                _selectGraphicalObjectCommand.Execute(this, parameters, false);
            }
        }

        /// <summary>
        /// Raises OnActivate with null event arguments rather than EventArgs.Empty, so subscribers
        /// must not dereference them.
        /// </summary>
        private void OnTableControlActivated(object sender, EventArgs e)
        {
            if (this.OnActivate != null)
            {
                this.OnActivate(this, null);
            }
        }

        private void OnGraphicalObjectAdapterCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // IDiscreteAdapter resolves to IScalableCurveAdapter through the using aliases.
            // Elements of any other type are ignored.
            IDiscreteAdapter graphicalObjectAdapter = e.Element as IDiscreteAdapter;
            if (graphicalObjectAdapter != null)
            {
                // Only Add and Remove are handled. Add subscribes before building the row, so
                // later property changes of the new component reach its row. Remove unsubscribes
                // and then deletes the row keyed by ComponentId. Other actions such as Refresh
                // change nothing.
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        graphicalObjectAdapter.PropertyChanged += this.OnDiscreteAdapterPropertyChanged;
                        this.AddRowTableView(graphicalObjectAdapter);
                        break;
                    case CollectionChangeAction.Remove:
                        graphicalObjectAdapter.PropertyChanged -= this.OnDiscreteAdapterPropertyChanged;
                        this._tableManager.DeleteData(graphicalObjectAdapter.ComponentId);
                        break;
                }
            }
        }

        /// <summary>
        ///     Sets the read-only state of the given property's cell
        ///     in every data row, taking the user permission and the
        ///     segment's margin conditions into account.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="readOnly">The new value,</param>
        public void SetPropertiesReadOnly(string propertyName, bool readOnly)
        {
            // Sets one column's read-only state on every row. The user permission comes first,
            // then a per-column rule that combines the requested state with segment position,
            // locking and the component's own condition flags. The result is also shown through
            // the cell's foreground color.
            var graphicalObjectAdapters = _graphAdapter.GetGraphicalObjectAdapters<IPointAdapter>().ToList();
            // This value carries over from one loop pass to the next. If a row has no segment
            // adapter, or its component lacks the interface its column needs, that row receives
            // whatever value was last computed.
            var readOnlyValue = false;

            // Under an IPresenterSession with Modify permission, the requested state is forced to
            // false, so only the segment rules below can make a cell read-only. Under any other
            // permission the request is kept. When the session is not an IPresenterSession, both
            // the request and the initial false are left as they are.
            var session = _session as IPresenterSession;
            if (session != null)
            {
                if (session.UserPermission == Permission.Modify)
                {
                    readOnly = false;
                }
                else
                {
                    readOnlyValue = readOnly;
                }
            }

            foreach (var curveItemAdapter in graphicalObjectAdapters)
            {
                // Components without a row are skipped.
                var row = _tableManager.GetData(curveItemAdapter.ComponentId);
                if (row != null)
                {
                    var segmentId = _graphAdapter.GetSegmentIdByComponentId(curveItemAdapter.ComponentId);
                    var segmentAdapter = _graphAdapter.GetSegmentAdapter(segmentId);
                    // Without a segment adapter the switch is skipped, and the row gets the
                    // carried-over value for this column.
                    if (segmentAdapter != null)
                    {
                        switch (propertyName)
                        {
                            // The CurveType state is applied to the whole column through
                            // SetCurveTypeReadOnly, once for every row. The per-cell ReadOnly
                            // below is still written for each row.
                            case "CurveType":
                                readOnlyValue = readOnly;
                                _tableManager.SetCurveTypeReadOnly(readOnlyValue);
                                break;
                            case "X0":
                                // The first segment's start X is always read-only, and so is every
                                // start X while segments are locked. The last segment's end X
                                // follows the same rule in the X1 case.
                                readOnlyValue = readOnly || _graphAdapter.IsFirstSegment(segmentId) || _graphAdapter.IsSegmentLocked;
                                break;
                            case "X1":
                                readOnlyValue = readOnly || _graphAdapter.IsLastSegment(segmentId) || _graphAdapter.IsSegmentLocked;
                                break;
                            case "V0":
                            {
                                // The margin index passed to IsMarginValueSettingReadOnly is 1 for
                                // the V columns, 2 for A and 3 for J. These are the same indexes
                                // that pick the V, A and J entries of MinimumYValues and
                                // MaximumYValues elsewhere in this class.
                                var velocityStart = curveItemAdapter as IVelocityStartPointAdapter;
                                if (velocityStart != null)
                                {
                                    readOnlyValue = readOnly || velocityStart.IsVelocityStartConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.StartPoint, 1);
                                }

                                break;
                            }
                            case "V1":
                            {
                                var velocityEnd = curveItemAdapter as IVelocityEndPointAdapter;
                                if (velocityEnd != null)
                                {
                                    readOnlyValue = readOnly || velocityEnd.IsVelocityEndConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.EndPoint, 1);
                                }

                                break;
                            }
                            case "A0":
                            {
                                var accelerationStart = curveItemAdapter as IAccelerationStartPointAdapter;
                                if (accelerationStart != null)
                                {
                                    readOnlyValue = readOnly || accelerationStart.IsAccelerationStartConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.StartPoint, 2);
                                }

                                break;
                            }
                            case "A1":
                            {
                                var accelerationEnd = curveItemAdapter as IAccelerationEndPointAdapter;
                                if (accelerationEnd != null)
                                {
                                    readOnlyValue = readOnly || accelerationEnd.IsAccelerationEndConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.EndPoint, 2);
                                }

                                break;
                            }
                            case "J0":
                            {
                                var jerkStart = curveItemAdapter as IJerkStartPointAdapter;
                                if (jerkStart != null)
                                {
                                    readOnlyValue = readOnly || jerkStart.IsJerkStartConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.StartPoint, 3);
                                }

                                break;
                            }
                            case "J1":
                            {
                                var jerkEnd = curveItemAdapter as IJerkEndPointAdapter;
                                if (jerkEnd != null)
                                {
                                    readOnlyValue = readOnly || jerkEnd.IsJerkEndConditionReadOnly || segmentAdapter.IsMarginValueSettingReadOnly(CurvePointType.EndPoint, 3);
                                }

                                break;
                            }
                        }
                    }

                    // The cell state and its foreground color are set together, so the color
                    // always matches the editability.
                    row[propertyName].ReadOnly = readOnlyValue;
                    _tableManager.SetCellForeColor(readOnlyValue, propertyName, row.Identifier);
                }
            }
        }

      private void OnDiscreteAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        // The component comes from the AdapterPropertyChangedEventArgs, not from the sender. Only
        // that component's row is refreshed, and only the cells that belong to the changed
        // property.
        var discreteAdapter = (e as AdapterPropertyChangedEventArgs).Adapter as IDiscreteAdapter;
        var row = _tableManager.GetData(discreteAdapter.ComponentId);
        // Changes that arrive before AddRowTableView has created the row, or after it was deleted,
        // are ignored.
        if (row == null)
        {
          return;
        }
        switch (e.PropertyName)
        {
          // Either position property refreshes all four X and Y cells, because both arrive
          // together when a segment boundary moves. The values are formatted with the current
          // culture only, without NumberDisplayFormatString, unlike AddRowTableView.
          case "Position":
          case "EndPosition":
            {
              var segmentId = _graphAdapter.GetSegmentIdByComponentId(discreteAdapter.ComponentId);
              row["X0"].Val = discreteAdapter.Position.X
                .ToString(CultureInfo.CurrentCulture);
              // The same read-only rule as in AddRowTableView and SetPropertiesReadOnly: the first
              // segment's start X, or any start X while segments are locked.
              row["X0"].ReadOnly = _graphAdapter.IsFirstSegment(segmentId)
                || _graphAdapter.IsSegmentLocked;
              row["X0"].IsApplicable = true;
          
              row["Y0"].Val = discreteAdapter.Position.Y
                .ToString(CultureInfo.CurrentCulture);
              row["Y0"].ReadOnly = false;
              row["Y0"].IsApplicable = true;
          
              row["X1"].Val = discreteAdapter.EndPosition.X
                .ToString(CultureInfo.CurrentCulture);
              row["X1"].ReadOnly = _graphAdapter.IsLastSegment(segmentId)
                || _graphAdapter.IsSegmentLocked;
              row["X1"].IsApplicable = true;
          
              row["Y1"].Val = discreteAdapter.EndPosition.Y
                .ToString(CultureInfo.CurrentCulture);
              row["Y1"].ReadOnly = false;
              row["Y1"].IsApplicable = true;
              break;
            }
          // Each condition case follows one pattern. If the component has the condition's
          // interface, the cell shows the value and that interface's read-only flag. Otherwise the
          // cell is blanked, left editable and marked not applicable.
          case "VelocityStartCondition":
            var velocityStartAdapter = discreteAdapter as IVelocityStartConditionAdapter;
            if (velocityStartAdapter != null)
            {
              row["V0"].Val = velocityStartAdapter.VelocityStartCondition.ToString(CultureInfo.CurrentCulture);
              row["V0"].ReadOnly = velocityStartAdapter.IsVelocityStartConditionReadOnly;
              row["V0"].IsApplicable = true;
            }
            else
            {
              row["V0"].Val = string.Empty;
              row["V0"].ReadOnly = false;
              row["V0"].IsApplicable = false;
            }
            break;
          case "VelocityEndCondition":
            var velocityEndAdapter = discreteAdapter as IVelocityEndConditionAdapter;
            if (velocityEndAdapter != null)
            {
              row["V1"].Val = velocityEndAdapter.VelocityEndCondition.ToString(CultureInfo.CurrentCulture);
              row["V1"].ReadOnly = velocityEndAdapter.IsVelocityEndConditionReadOnly;
              row["V1"].IsApplicable = true;
            }
            else
            {
              row["V1"].Val = string.Empty;
              row["V1"].ReadOnly = false;
              row["V1"].IsApplicable = false;
            }
            break;
          case "AccelerationStartCondition":
            var accelerationStartAdapter = discreteAdapter as IAccelerationStartConditionAdapter;
            if (accelerationStartAdapter != null)
            {
              row["A0"].Val = accelerationStartAdapter.AccelerationStartCondition.ToString(CultureInfo.CurrentCulture);
              row["A0"].ReadOnly = accelerationStartAdapter.IsAccelerationStartConditionReadOnly;
              row["A0"].IsApplicable = true;
            }
            else
            {
              row["A0"].Val = string.Empty;
              row["A0"].ReadOnly = false;
              row["A0"].IsApplicable = false;
            }
            break;
          case "AccelerationEndCondition":
            var accelerationEndAdapter = discreteAdapter as IAccelerationEndConditionAdapter;
            if (accelerationEndAdapter != null)
            {
              row["A1"].Val = accelerationEndAdapter.AccelerationEndCondition.ToString(CultureInfo.CurrentCulture);
              row["A1"].ReadOnly = accelerationEndAdapter.IsAccelerationEndConditionReadOnly;
              row["A1"].IsApplicable = true;
            }
            else
            {
              row["A1"].Val = string.Empty;
              row["A1"].ReadOnly = false;
              row["A1"].IsApplicable = false;
            }
            break;
          case "JerkStartCondition":
            var jerkStartAdapter = discreteAdapter as IJerkStartConditionAdapter;
            if (jerkStartAdapter != null)
            {
              row["J0"].Val = jerkStartAdapter.JerkStartCondition.ToString(CultureInfo.CurrentCulture);
              row["J0"].ReadOnly = jerkStartAdapter.IsJerkStartConditionReadOnly;
              row["J0"].IsApplicable = true;
            }
            else
            {
              row["J0"].Val = string.Empty;
              row["J0"].ReadOnly = false;
              row["J0"].IsApplicable = false;
            }
            break;
          case "JerkEndCondition":
            var jerkEndAdapter = discreteAdapter as IJerkEndConditionAdapter;
            if (jerkEndAdapter != null)
            {
              row["J1"].Val = jerkEndAdapter.JerkEndCondition.ToString(CultureInfo.CurrentCulture);
              row["J1"].ReadOnly = jerkEndAdapter.IsJerkEndConditionReadOnly;
              row["J1"].IsApplicable = true;
            }
            else
            {
              row["J1"].Val = string.Empty;
              row["J1"].ReadOnly = false;
              row["J1"].IsApplicable = false;
            }
            break;
          // A change to the control points or to Lambda can change the value ranges, so UpdateRow
          // rewrites the Min and Max cells and the jerk conditions.
          case "ControlPoints":
          case "Lambda":
            UpdateRow(discreteAdapter);
            break;
          case "IsSelected":
            // Only a full selection selects the row. A partial selection leaves the row
            // unselected.
            row.IsSelected = discreteAdapter.IsSelected == SelectionState.Full;
            break;
        }
      }

        #region Methods

        private void OnGraphAdapterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only events that carry a graphical object adapter are handled here. Graph-level
            // properties such as IsSegmentLocked, ModelTypeKey and SupportedCurves therefore
            // update the grid only when such an adapter comes with the event.
            if (e is IGraphicalObjectPropertyChangedEventArgs eventArgs && eventArgs.GraphicalObjectAdapter != null)
            {
                switch (e.PropertyName)
                {
                    case "Selection":
                        // A selection change on a segment goes segment id, then the component
                        // adapter for that segment, then the model adapter with that component id,
                        // then its row. The row is selected only when the model's selection is
                        // full.
                        if (eventArgs.GraphicalObjectAdapter is ISegmentAdapter segmentAdapter)
                        {
                            var modelAdapter = _graphAdapter.GetGraphicalObjectAdapter<IModelAdapter>(_graphAdapter.GetComponentAdapterBySegmentId(segmentAdapter.SegmentId).ComponentId);
                            _tableManager.GetData(modelAdapter.ComponentId).IsSelected = modelAdapter.IsSelected == SelectionState.Full;
                        }
                        break;
                    case nameof(IGraphAdapter.IsSegmentLocked):
                        // Locking or unlocking segments recomputes the read-only state of X0 and
                        // X1 on every row.
                        SetRowPropertyOnLockUnlockSegments();
                        break;
                    case nameof(IGraphAdapter.ModelTypeKey):
                        // The key is compared after converting the draw-mode enum to an int with
                        // the invariant culture, so it is compared by numeric value.
                        if (_graphAdapter.ModelTypeKey == Convert.ToInt32(CurveDrawMode.DrawModifiedAccelerationTrapezoid, CultureInfo.InvariantCulture))
                        {
                            var items = _graphAdapter.GetGraphicalObjectAdapters<IModelAdapter>();
                            var modelAdapter = items.FirstOrDefault(c => c.IsSelected == SelectionState.Full);
                            // A component is inserted only when this view is the active one and a
                            // fully selected model exists. If several models are fully selected,
                            // FirstOrDefault picks the first one the adapter returns.
                            if (_graphAdapter.ActiveView == this && modelAdapter != null)
                            {
                                // The insert point is halfway along the selected model's X range,
                                // at the model's start Y. For example, start (10, 4) and end (30,
                                // 9) give X = (30 − 10) / 2 + 10 = 20 and Y = 4.
                                var param = new Dictionary<ParameterName, object>
                                {
                                    { ParameterName.ModelTypeKey, _graphAdapter.ModelTypeKey },
                                    { ParameterName.Point, new ExtremumPoint { X = modelAdapter.EndPosition.X.Sub(modelAdapter.Position.X).Div(2).Add(modelAdapter.Position.X), Y = modelAdapter.Position.Y } }
                                };
                                _addGraphicalObjectCommand.Execute(this, param, true);
                            }
                        }
                        break;
                    case nameof(IGraphAdapter.SupportedCurves):
                        // A change of supported curves rebuilds _supportedCurveTypes and the
                        // CurveType choice list from the same call, so names and keys stay paired.
                        _tableManager.UpdateCurveColumn(LoadValidCurves().ToArray());
                        break;
                }
            }
        }

        /// <summary>
        /// Clears and refills _supportedCurveTypes from the validated modes of the graph adapter,
        /// and returns their descriptions in the same order. For example, groups [[a, b], [c]] add
        /// three entries and return ["a", "b", "c"]. An empty SupportedCurves result empties both
        /// lists.
        /// </summary>
        private List<string> LoadValidCurves()
        {
            var modeAbbreviations = new List<string>();
            _supportedCurveTypes.Clear();
            var validModes = GetValidatedModes(_graphAdapter.SupportedCurves);
            foreach (var modes in validModes)
            {
                modes.ToList().ForEach(validModeAttributes =>
                {
                    // The model key is converted to int with the invariant culture, so the stored
                    // ModeId is the numeric key that AddRowTableView compares with the component's
                    // ModelTypeKey.
                    _supportedCurveTypes.Add(new GraphDrawMode(Convert.ToInt32(validModeAttributes.ModelTypeKey, CultureInfo.InvariantCulture), validModeAttributes.Description));
                });
                modes.ToList().ForEach(validModeAttributes =>
                {
                    modeAbbreviations.Add(validModeAttributes.Description);
                });
            }

            return modeAbbreviations;
        }

        private void OnSegmentAttachmentChanged(object sender, PositionStateEventArgs e)
        {
            // The arguments carry the segment's index; its id and its component come from the graph adapter.
            var segmentId = _graphAdapter.GetSegmentAdapterByIndex(e.Index).SegmentId;
            // The row is found through the component that owns the segment, and a missing row ends
            // the handler.
            var row = _tableManager.GetData(_graphAdapter.GetComponentAdapterBySegmentId(segmentId).ComponentId);
            if (row == null)
            {
                return;
            }

            ((dynamic)row["X0"]).ReadOnly = _graphAdapter.IsFirstSegment(segmentId) || _graphAdapter.IsSegmentLocked;
            ((dynamic)row["X1"]).ReadOnly = _graphAdapter.IsLastSegment(segmentId) || _graphAdapter.IsSegmentLocked;
        }

        #endregion

        /// <summary>
        /// Runs when the position measure system's Scaling changes. It rewrites every condition
        /// cell using the "S" format, and every Min and Max cell except YMin and YMax using
        /// NumberDisplayFormatString, for all graphical object adapters.
        /// </summary>
        private void OnAppliedMeasurementSystemPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "Scaling")
            {
                foreach (IGraphicalObjectAdapter item in _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().ToList())
                {
                    // The loop leaves the whole handler at the first adapter that has no row, so
                    // adapters after it are not refreshed.
                    Row row = _tableManager.GetData(item.ComponentId);
                    if (row == null)
                    {
                        return;
                    }

                    string numberDisplayFormatString = _numberFactory.NumberDisplayFormatString;
                    // VelocityTrigger, AccelerationTrigger and JerkTrigger alias the
                    // start-condition adapter interfaces. VelocityRange, AccelerationRange and
                    // JerkRange below alias the end-condition ones. A component lacking an
                    // interface gets a blank, non-applicable cell.
                    if (item is VelocityTrigger velocityTrigger)
                    {
                        row["V0"].Val = velocityTrigger.VelocityStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["V0"].ReadOnly = velocityTrigger.IsVelocityStartConditionReadOnly;
                        row["V0"].IsApplicable = true;
                    }
                    else
                    {
                        row["V0"].Val = string.Empty;
                        row["V0"].ReadOnly = false;
                        row["V0"].IsApplicable = false;
                    }

                    if (item is AccelerationTrigger accelerationTrigger)
                    {
                        row["A0"].Val = accelerationTrigger.AccelerationStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["A0"].ReadOnly = accelerationTrigger.IsAccelerationStartConditionReadOnly;
                        row["A0"].IsApplicable = true;
                    }
                    else
                    {
                        row["A0"].Val = string.Empty;
                        row["A0"].ReadOnly = false;
                        row["A0"].IsApplicable = false;
                    }

                    if (item is JerkTrigger jerkTrigger)
                    {
                        row["J0"].Val = jerkTrigger.JerkStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["J0"].ReadOnly = jerkTrigger.IsJerkStartConditionReadOnly;
                        row["J0"].IsApplicable = true;
                    }
                    else
                    {
                        row["J0"].Val = string.Empty;
                        row["J0"].ReadOnly = false;
                        row["J0"].IsApplicable = false;
                    }

                    if (item is VelocityRange velocityRange)
                    {
                        row["V1"].Val = velocityRange.VelocityEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["V1"].ReadOnly = velocityRange.IsVelocityEndConditionReadOnly;
                        row["V1"].IsApplicable = true;
                    }
                    else
                    {
                        row["V1"].Val = string.Empty;
                        row["V1"].ReadOnly = false;
                        row["V1"].IsApplicable = false;
                    }

                    if (item is AccelerationRange accelerationRange)
                    {
                        row["A1"].Val = accelerationRange.AccelerationEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["A1"].ReadOnly = accelerationRange.IsAccelerationEndConditionReadOnly;
                        row["A1"].IsApplicable = true;
                    }
                    else
                    {
                        row["A1"].Val = string.Empty;
                        row["A1"].ReadOnly = false;
                        row["A1"].IsApplicable = false;
                    }

                    if (item is JerkRange jerkRange)
                    {
                        row["J1"].Val = jerkRange.JerkEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        row["J1"].ReadOnly = jerkRange.IsJerkEndConditionReadOnly;
                        row["J1"].IsApplicable = true;
                    }
                    else
                    {
                        row["J1"].Val = string.Empty;
                        row["J1"].ReadOnly = false;
                        row["J1"].IsApplicable = false;
                    }

                    ReadOnlyCollection<IoPoint> minimumYValues = item.MinimumYValues;
                    // Each Max cell shows the larger absolute value of the range's ends, while
                    // each Min cell shows the signed minimum. For example, a velocity minimum of
                    // −8 and maximum of 5 give VMin "−8" and VMax "8".
                    IoPoint ioPoint = UnitConversionHelper.Max(UnitConversionHelper.Abs(item.MaximumYValues[1]), UnitConversionHelper.Abs(item.MinimumYValues[1]));
                    IoPoint ioPoint2 = UnitConversionHelper.Max(UnitConversionHelper.Abs(item.MaximumYValues[2]), UnitConversionHelper.Abs(item.MinimumYValues[2]));
                    IoPoint ioPoint3 = UnitConversionHelper.Max(UnitConversionHelper.Abs(item.MaximumYValues[3]), UnitConversionHelper.Abs(item.MinimumYValues[3]));
                    row["VMin"].Val = minimumYValues[1].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    // The Min and Max cells are always read-only and applicable, since they show
                    // derived values only.
                    row["VMin"].ReadOnly = true;
                    row["VMin"].IsApplicable = true;
                    row["VMax"].Val = ioPoint.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["VMax"].ReadOnly = true;
                    row["VMax"].IsApplicable = true;
                    row["AMin"].Val = minimumYValues[2].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["AMin"].ReadOnly = true;
                    row["AMin"].IsApplicable = true;
                    row["AMax"].Val = ioPoint2.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["AMax"].ReadOnly = true;
                    row["AMax"].IsApplicable = true;
                    row["JMin"].Val = minimumYValues[3].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["JMin"].ReadOnly = true;
                    row["JMin"].IsApplicable = true;
                    row["JMax"].Val = ioPoint3.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                    row["JMax"].ReadOnly = true;
                    row["JMax"].IsApplicable = true;
                }
            }
        }

        /// <summary>
        /// Called when [remove graphical object].
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        private void OnRemoveGraphicalObject(object identifier)
        {
            // The identifier is unboxed with (int), which throws InvalidCastException unless it
            // holds a boxed int. The id travels as a single-element SourceIds array.
            Dictionary<ParameterName, object> parameters = new Dictionary<ParameterName, object>
            {
                { ParameterName.SourceIds, new[] { (int)identifier } }
            };

            // The third argument is true here, as for cell edits, while shortcut actions pass
            // false.
            _removeGraphicalObjectCommand.Execute(this, parameters, true);
        }

        /// <summary>
        /// Called when [table control add graphical object].
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        private void OnTableControlAddGraphicalObject(object identifier)
        {
            var disrecordParameter = new Dictionary<ParameterName, object>();
            // First() throws if no component has this id. The identifier is converted with
            // Convert.ToInt32, which accepts strings and other numeric types.
            var discreteAdapter = _graphAdapter.GetGraphicalObjectAdapters<IDiscreteTimingComponentAdapter>().First(discreteObject => discreteObject.ComponentId == Convert.ToInt32(identifier, CultureInfo.CurrentCulture));
            // The new point sits at the X midpoint of the component, at its end Y. For example, X
            // from 10 to 30 and end Y 7 give (20, 7).
            IPoint modifiedPosition = new ExtremumPoint { X = discreteAdapter.Position.X.Add(discreteAdapter.EndPosition.X).Div(2), Y = discreteAdapter.EndPosition.Y };
            disrecordParameter.Add(ParameterName.CurveType, CurveDrawMode.DrawPoint);
            disrecordParameter.Add(ParameterName.Position, modifiedPosition);
            _addGraphicalObjectCommand.Execute(this, disrecordParameter, true);
        }

        /// <summary>
        /// Called when [table manager data changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataChangedEventArgs"/> instance containing the event data.</param>
        private void OnTableManagerDataChanged(object sender, DataChangedEventArgs e)
        {
            // Turns one edited cell into one presenter command, chosen by column. Afterwards it
            // rolls the cell back to the adapter's value if the command did not succeed, or if a Y
            // edit did not end at the typed value.
            var adapter = _graphAdapter.GetGraphicalObjectAdapter<IDiscreteTimingComponentAdapter>(Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
            ICommandResult commandResult = null;
            IPoint oldPosition = default(IPoint);
            IPoint newPosition = default(IPoint);
            var id = 0;
            var number = default(INumber);
            var parameters = new Dictionary<ParameterName, object>();
            var locations = new Dictionary<ConditionValueRange, INumber>();
            ISegmentAdapter selectedSegment = null;
            ISegmentAdapter previousSegment = null;
            // The grid's value is read through dynamic, so e.Value must expose a Val member at run
            // time, or a RuntimeBinderException is thrown.
            string eValueValString = ((dynamic)e.Value).Val.ToString();
            switch (e.DataPropertyName)
            {
                case "X0":
                    // Editing a start X moves the end boundary of the previous segment, found by
                    // index − 1. This relies on X0 being read-only for the first segment, so the
                    // edit never targets a segment before it.
                    int segmentId = _graphAdapter.GetSegmentIdByComponentId(adapter.ComponentId);
                    selectedSegment = _graphAdapter.GetSegmentAdapter(segmentId);
                    previousSegment = _graphAdapter.GetSegmentAdapterByIndex(selectedSegment.Index - 1);
                    parameters.Clear();
                    parameters.Add(ParameterName.SegmentId, previousSegment.SegmentId);
                    // Convert.ToSingle(string) parses with the current culture and throws on text
                    // it cannot read. X0 and X1 carry OnDataValidationForNumber, which cancels
                    // values CreateNumber cannot parse.
                    parameters.Add(ParameterName.ModifiedPosition, Convert.ToSingle(eValueValString));
                    parameters.Add(ParameterName.OldPosition, previousSegment.EndPosition.ToSingle());
                    // The move is sent with snapping on and the number set's tolerance, so the
                    // boundary can end at a nearby snap position rather than at the typed value.
                    parameters.Add(ParameterName.XYAxisTolerance, _numberFactory.ToleranceOffsetValue.ToSingle());
                    parameters.Add(ParameterName.SnappingType, GraphLogicalActionType.On);
                    commandResult = _moveSegmentCommand.Execute(this, parameters, true);
                    break;

                case "X1":
                    // Editing an end X moves this segment's own end boundary, unlike X0, which
                    // moves the previous segment's.
                    int segmentId1 = _graphAdapter.GetSegmentIdByComponentId(adapter.ComponentId);
                    selectedSegment = _graphAdapter.GetSegmentAdapter(segmentId1);
                    parameters.Clear();
                    parameters.Add(ParameterName.SegmentId, segmentId1);
                    parameters.Add(ParameterName.ModifiedPosition, Convert.ToSingle(eValueValString));
                    parameters.Add(ParameterName.OldPosition, selectedSegment.EndPosition.ToSingle());
                    parameters.Add(ParameterName.XYAxisTolerance, _numberFactory.ToleranceOffsetValue.ToSingle());
                    parameters.Add(ParameterName.SnappingType, GraphLogicalActionType.On);
                    commandResult = _moveSegmentCommand.Execute(this, parameters, true);
                    break;

                case "Y0":
                    number = _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture);
                    oldPosition = adapter.Position;
                    // An unchanged value returns at once, so neither a command nor a rollback
                    // happens. The comparison uses IsEqualTo rather than reference equality.
                    if (oldPosition.Y.IsEqualTo(number))
                    {
                        return;
                    }

                    newPosition = new ExtremumPoint { X = oldPosition.X, Y = number };
                    // Control point index 0 is the component's start point. Y1 uses
                    // EndPositionIndex instead.
                    id = 0;
                    parameters.Add(ParameterName.SourceId, adapter.ComponentId);
                    parameters.Add(ParameterName.PositionIndex, id);
                    parameters.Add(ParameterName.OldPosition, oldPosition);
                    parameters.Add(ParameterName.ModifiedPosition, newPosition);
                    parameters.Add(ParameterName.SnappingType, GraphLogicalActionType.On);
                    commandResult = _moveControlPointCommand.Execute(this, parameters, true);
                    // The position is read again after the command, so the check at the end
                    // compares what the adapter now holds with what the user typed.
                    oldPosition = adapter.Position;
                    break;

                case "Y1":
                    number = _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture);
                    oldPosition = adapter.EndPosition;
                    if (oldPosition.Y.IsEqualTo(number))
                    {
                        return;
                    }

                    newPosition = new ExtremumPoint { X = oldPosition.X, Y = number };
                    id = adapter.EndPositionIndex;
                    parameters.Add(ParameterName.SourceId, adapter.ComponentId);
                    parameters.Add(ParameterName.PositionIndex, id);
                    parameters.Add(ParameterName.OldPosition, oldPosition);
                    parameters.Add(ParameterName.ModifiedPosition, newPosition);
                    parameters.Add(ParameterName.SnappingType, GraphLogicalActionType.On);
                    commandResult = _moveControlPointCommand.Execute(this, parameters, true);
                    oldPosition = adapter.EndPosition;
                    break;

                case "V0":
                    // Each condition column is sent under its own ConditionValueRange key in the
                    // Rules dictionary: V0 FromMin, A0 BetweenFromMinAndValue, J0
                    // BetweenValueAndToMax, V1 ToMax, A1 GreaterThanToMax and J1
                    // GreaterThanZeroAndLessThanToMax. The SetCondition command receives exactly
                    // one rule per edit.
                    locations.Add(ConditionValueRange.FromMin, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "A0":
                    locations.Add(ConditionValueRange.BetweenFromMinAndValue, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "J0":
                    locations.Add(ConditionValueRange.BetweenValueAndToMax, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "V1":
                    locations.Add(ConditionValueRange.ToMax, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "A1":
                    locations.Add(ConditionValueRange.GreaterThanToMax, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "J1":
                    locations.Add(ConditionValueRange.GreaterThanZeroAndLessThanToMax, _numberFactory.CreateNumber(eValueValString, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.SourceId, Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    parameters.Add(ParameterName.Rules, locations);
                    commandResult = _setConditionCommand.Execute(this, parameters, true);
                    break;

                case "CurveType":
                    var curveSegmentId = _graphAdapter.GetSegmentIdByComponentId(Convert.ToInt32(e.Identifier, CultureInfo.CurrentCulture));
                    // The chosen text is mapped back to a model key through _supportedCurveTypes.
                    // A name that is not in the list yields 0, which is still sent as the curve
                    // type.
                    var curveId = _supportedCurveTypes.Where(curve => curve.ModeName == eValueValString).Select(curve => curve.ModeId).FirstOrDefault();
                    parameters.Add(ParameterName.SegmentId, curveSegmentId);
                    parameters.Add(ParameterName.CurveType, curveId);
                    commandResult = _changeCurveTypeCommand.Execute(this, parameters, true);
                    break;
            }

            // A rollback happens in two cases. One is a command result other than
            // ExecutedSuccessfully. The other is a Y edit where the adapter's Y differs from the
            // typed Y. For example, typing 5 when snapping leaves Y at 4 rewrites the cell to 4.
            // Column cases that leave both positions null roll back only on command failure.
            if ((commandResult != null && commandResult.ExecutionState != CommandExecutionState.ExecutedSuccessfully)
                || (oldPosition?.Y != null && newPosition?.Y != null && !oldPosition.Y.IsEqualTo(newPosition.Y)))
            {
                RevertToPreviosValue(e.DataPropertyName, adapter);
            }
        }

        /// <summary>
        /// Rewrites only the edited column from the component's current values, so other cells keep
        /// what the grid shows. Condition cells use the "S" format, while X and Y cells use the
        /// current culture without a format string.
        /// </summary>
        private void RevertToPreviosValue(string columnName, IDiscreteObjectAdapter discreteObjectAdapter)
        {
            Row rowData = _tableManager.GetData(discreteObjectAdapter.ComponentId);
            // The segment id is looked up before the row null check, so this lookup runs even when
            // the row no longer exists.
            int selectedSegmentId =
                _graphAdapter.GetSegmentIdByComponentId(discreteObjectAdapter.ComponentId);

            if (rowData == null)
            {
                return;
            }
            switch (columnName)
            {
                case "CurveType":
                    // SingleOrDefault yields null when no supported curve has the component's key,
                    // and throws if two entries share that key.
                    rowData["CurveType"].Val =
                        _supportedCurveTypes.Where(g => g.ModeId == discreteObjectAdapter.ModelTypeKey).Select(g => g.ModeName)
                            .SingleOrDefault();
                    break;
                case "X0":
                    rowData["X0"].Val = discreteObjectAdapter.Position.X.ToString(CultureInfo.CurrentCulture);
                    rowData["X0"].ReadOnly = _graphAdapter.IsFirstSegment(selectedSegmentId) || _graphAdapter.IsSegmentLocked;
                    rowData["X0"].IsApplicable = true;
                    break;
                case "Y0":
                    rowData["Y0"].Val = discreteObjectAdapter.Position.Y.ToString(CultureInfo.CurrentCulture);
                    rowData["Y0"].ReadOnly = false;
                    rowData["Y0"].IsApplicable = true;
                    break;
                case "X1":
                    rowData["X1"].Val = discreteObjectAdapter.EndPosition.X.ToString(CultureInfo.CurrentCulture);
                    rowData["X1"].ReadOnly = _graphAdapter.IsLastSegment(selectedSegmentId) || _graphAdapter.IsSegmentLocked;
                    rowData["X1"].IsApplicable = true;
                    break;
                case "Y1":
                    rowData["Y1"].Val = discreteObjectAdapter.EndPosition.Y.ToString(CultureInfo.CurrentCulture);
                    rowData["Y1"].ReadOnly = false;
                    rowData["Y1"].IsApplicable = true;
                    break;
                case "V0":
                    if (discreteObjectAdapter is IGraphDrawSegmentInformation info)
                    {
                        rowData["V0"].Val = info.VelocityStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["V0"].ReadOnly = info.IsVelocityStartConditionReadOnly;
                        rowData["V0"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["V0"].Val = String.Empty;
                        rowData["V0"].ReadOnly = false;
                        rowData["V0"].IsApplicable = false;
                    }
                    break;
                case "A0":
                    if (discreteObjectAdapter is IGraphDrawAccelerationInformation accelerationInformation)
                    {
                        rowData["A0"].Val = accelerationInformation.AccelerationStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["A0"].ReadOnly = accelerationInformation.IsAccelerationStartConditionReadOnly;
                        rowData["A0"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["A0"].Val = String.Empty;
                        rowData["A0"].ReadOnly = false;
                        rowData["A0"].IsApplicable = false;
                    }
                    break;
                case "J0":
                    if (discreteObjectAdapter is IGraphDrawJerkInformation jerSegmentInformation)
                    {
                        rowData["J0"].Val = jerSegmentInformation.JerkStartCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["J0"].ReadOnly = jerSegmentInformation.IsJerkStartConditionReadOnly;
                        rowData["J0"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["J0"].Val = String.Empty;
                        rowData["J0"].ReadOnly = false;
                        rowData["J0"].IsApplicable = false;
                    }
                    break;
                case "V1":
                    if (discreteObjectAdapter is IGraphDrawVelocityEndConditionInformation velocityEndSegmentInformation)
                    {
                        rowData["V1"].Val = velocityEndSegmentInformation.VelocityEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["V1"].ReadOnly = velocityEndSegmentInformation.IsVelocityEndConditionReadOnly;
                        rowData["V1"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["V1"].Val = String.Empty;
                        rowData["V1"].ReadOnly = false;
                        rowData["V1"].IsApplicable = false;
                    }
                    break;
                case "A1":
                    if (discreteObjectAdapter is IGraphDrawAccelerationEndConditionInformation accelerationEndSegmentInformation)
                    {
                        rowData["A1"].Val = accelerationEndSegmentInformation.AccelerationEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["A1"].ReadOnly = accelerationEndSegmentInformation.IsAccelerationEndConditionReadOnly;
                        rowData["A1"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["A1"].Val = String.Empty;
                        rowData["A1"].ReadOnly = false;
                        rowData["A1"].IsApplicable = false;
                    }
                    break;
                case "J1":
                    if (discreteObjectAdapter is IGraphDrawJerkEndConditionInformation jerkEndSegmentInformation)
                    {
                        rowData["J1"].Val = jerkEndSegmentInformation.JerkEndCondition.ToString("S", CultureInfo.CurrentCulture);
                        rowData["J1"].ReadOnly = jerkEndSegmentInformation.IsJerkEndConditionReadOnly;
                        rowData["J1"].IsApplicable = true;
                    }
                    else
                    {
                        rowData["J1"].Val = String.Empty;
                        rowData["J1"].ReadOnly = false;
                        rowData["J1"].IsApplicable = false;
                    }
                    break;
            }
        }


        private void OnDataValidationForNumber(object sender, DataValidatingEventArgs args)
        {
            // The edit is cancelled when the number set cannot parse the text in the current
            // culture, so the text never reaches OnTableManagerDataChanged as a numeric change.
            if (_numberFactory.CreateNumber(args.Value, CultureInfo.CurrentCulture) == null)
                args.Cancel = true;
        }

        /// <summary>
        /// Handles both key shortcuts and context-menu actions by action name. Each action runs
        /// only when its command's CanExecute is true. An unknown name does nothing.
        /// </summary>
        private void OnShortcutKeyPress(object sender, ActionNameEventArgs e)
        {
            var parameters = new Dictionary<ParameterName, object>();

            switch ((string)e.ActionName)
            {
                case "Cut":
                    if (_cutGraphicalObjectCommand.CanExecute)
                    {
                        // Cut, Copy, Delete and the two flips act on the grid's currently selected
                        // row ids. Select All acts on every graphical object in the graph.
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        parameters.Add(ParameterName.ClipboardAction, ClipboardAction.Cut);
                        _cutGraphicalObjectCommand.Execute(this, parameters, false);
                    }
                    break;

                case "Copy":
                    if (_copyGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        parameters.Add(ParameterName.ClipboardAction, ClipboardAction.Copy);
                        _copyGraphicalObjectCommand.Execute(this, parameters, false);
                    }
                    break;

                case "Paste":
                    if (_pasteGraphicalObjectCommand.CanExecute)
                    {
                        // Paste always targets location 0 from the number set, whatever row is
                        // selected.
                        var location = _numberFactory.CreateNumber(0.0f);
                        parameters.Add(ParameterName.FGCLocation, location);
                        _pasteGraphicalObjectCommand.Execute(this, parameters, false);
                    }
                    break;

                case "Delete":
                    if (_removeGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        _removeGraphicalObjectCommand.Execute(this, parameters, false);
                    }
                    break;

                case "SelectAll":
                    if (_selectGraphicalObjectCommand.CanExecute)
                    {
                        // Select All toggles. If every object's IsSelected equals Select, all are
                        // unselected; otherwise all are selected. For example, 3 of 3 selected
                        // sends UnSelect, and 2 of 3 sends Select. With no objects, 0 equals 0 and
                        // UnSelect is sent with an empty list.
                        var allObjectsSelected = _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Count(c => c.IsSelected == SelectState.Select) == 
                            _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Count();
                        parameters.Add(ParameterName.ObjectIdList, _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().ToList().Select(obj => obj.ComponentId).ToArray());
                        if (allObjectsSelected)
                        {
                            parameters.Add(ParameterName.SelectionValue, SelectState.UnSelect);
                        }
                        else
                        {
                            parameters.Add(ParameterName.SelectionValue, SelectState.Select);
                        }
                        _selectGraphicalObjectCommand.Execute(this, parameters, false);
                    }
                    break;

                case "Horizontal":
                    if (_flipGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        // Both flip actions share one command and differ only in the
                        // FlipOrientation parameter.
                        parameters.Add(ParameterName.FlipOrientation, FlipType.Horizontal);
                        _flipGraphicalObjectCommand.Execute(this, parameters, false);
                    }
                    break;

                case "Vertical":
                    if (_flipGraphicalObjectCommand.CanExecute)
                    {
                        parameters.Add(ParameterName.ObjectIdList, _tableManager.SelectedIdentifier.ToIntArray());
                        parameters.Add(ParameterName.FlipOrientation, FlipType.Vertical);
                        _flipGraphicalObjectCommand.Execute(this, parameters, false);
                    }
                    break;
            }
        }

        private void OnTableManagerContextMenuOpenning(object sender, CancelEventArgs e)
        {
            // Each item's Enabled state is read from its command at the moment the menu opens, so
            // it reflects the current selection and permissions.
            _contextMenuItemCut.Enabled = _cutGraphicalObjectCommand.CanExecute;
            _contextMenuItemCopy.Enabled = _copyGraphicalObjectCommand.CanExecute;
            _contextMenuItemPaste.Enabled = _pasteGraphicalObjectCommand.CanExecute;
            _contextMenuItemSelectAll.Enabled = _selectGraphicalObjectCommand.CanExecute;
            _contextMenuItemDelete.Enabled = _removeGraphicalObjectCommand.CanExecute;

            if (_contextMenuItemSelectAll.Enabled)
            {
                // The Select All check mark uses the same all-selected count test as the Select
                // All action, so a checked item means choosing it will unselect everything.
                _contextMenuItemSelectAll.Checked = _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>()
                   .Count(t => t.IsSelected == SelectState.Select) ==
               _graphAdapter.GetGraphicalObjectAdapters<IGraphicalObjectAdapter>().Count();
            }

            // Both flip items follow the single flip command's CanExecute.
            _contextMenuItemHorizontalFlip.Enabled = _flipGraphicalObjectCommand.CanExecute;
            _contextMenuItemVerticalFlip.Enabled = _flipGraphicalObjectCommand.CanExecute;
        }
        
        private void OnTableManagerGridClick(object sender, EventArgs e)
        {
            // The active view is detected by comparing view names here, whereas
            // OnTableControlSelectGraphicalObject compares references.
            if (_graphAdapter.ActiveView.ViewName != ViewName)
            {
                var setActiveViewParameters = new Dictionary<ParameterName, object>() { { ParameterName.View, this } };
                _setActiveViewCommand.Execute(this, setActiveViewParameters, false);
            }
        }

        #region methods

        private void AddRowTableView(IDiscreteValueAdapter discreteAdapter)
        {
            // CreateData can return null, and then no row is built or added. Otherwise every cell
            // is filled, formatted with NumberDisplayFormatString, before the row is passed to
            // AddData.
            Row data = _tableManager.CreateData(discreteAdapter.ComponentId);
            if (data == null)
            {
                return;
            }

            var format = _numberFactory.NumberDisplayFormatString;

            // The curve cell shows the description whose ModeId equals the component's model key.
            // It is null if no supported curve matches, and SingleOrDefault throws if two entries
            // share the key.
            data["CurveType"].Val = _supportedCurveTypes.Where(g => g.ModeId == discreteAdapter.ModelTypeKey).Select(g => g.ModeName).SingleOrDefault();
            data["CurveType"].ReadOnly = false;
            data["CurveType"].IsApplicable = true;

            // This holds the component's segment id, used for the first-segment and last-segment
            // read-only rules on X0 and X1.
            var lastSegmentTable = _graphAdapter.GetSegmentIdByComponentId(discreteAdapter.ComponentId);

            data["X0"].Val = discreteAdapter.Position.X.ToString(format, System.Globalization.CultureInfo.CurrentCulture);

            data["X0"].ReadOnly = _graphAdapter.IsFirstSegment(lastSegmentTable) || _graphAdapter.IsSegmentLocked;
            data["X0"].IsApplicable = true;

            data["Y0"].Val = discreteAdapter.Position.Y.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["Y0"].ReadOnly = false;
            data["Y0"].IsApplicable = true;

            data["X1"].Val = discreteAdapter.EndPosition.X.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["X1"].ReadOnly = _graphAdapter.IsLastSegment(lastSegmentTable) || _graphAdapter.IsSegmentLocked;
            data["X1"].IsApplicable = true;

            data["Y1"].Val = discreteAdapter.EndPosition.Y.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["Y1"].ReadOnly = false;
            data["Y1"].IsApplicable = true;

            // PositionCheckableTableValueViewAdapter and the five similar names below are aliases
            // for the start and end condition adapter interfaces. A component lacking an interface
            // gets a blank, editable, non-applicable cell.
            var positionTableValueChecked = (discreteAdapter as PositionCheckableTableValueViewAdapter);
            if (positionTableValueChecked != null)
            {
                data["V0"].Val = positionTableValueChecked.VelocityStartCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["V0"].ReadOnly = positionTableValueChecked.IsVelocityStartConditionReadOnly;
                data["V0"].IsApplicable = true;
            }
            else
            {
                data["V0"].Val = string.Empty;
                data["V0"].ReadOnly = false;
                data["V0"].IsApplicable = false;
            }

            var accelerationTableValueChecked = (discreteAdapter as AccelerationCheckableTableValueViewAdapter);
            if (accelerationTableValueChecked != null)
            {
                data["A0"].Val = accelerationTableValueChecked.AccelerationStartCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["A0"].ReadOnly = accelerationTableValueChecked.IsAccelerationStartConditionReadOnly;
                data["A0"].IsApplicable = true;
            }
            else
            {
                data["A0"].Val = string.Empty;
                data["A0"].ReadOnly = false;
                data["A0"].IsApplicable = false;
            }

            var jerkTableValueChecked = (discreteAdapter as JerkCheckableTableValueViewAdapter);
            if (jerkTableValueChecked != null)
            {
                data["J0"].Val = jerkTableValueChecked.JerkStartCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["J0"].ReadOnly = jerkTableValueChecked.IsJerkStartConditionReadOnly;
                data["J0"].IsApplicable = true;
            }
            else
            {
                data["J0"].Val = string.Empty;
                data["J0"].ReadOnly = false;
                data["J0"].IsApplicable = false;
            }

            var positionVelocityEndTableValueChecked = (discreteAdapter as PositionVelocityEndTableValueViewAdapter);
            if (positionVelocityEndTableValueChecked != null)
            {
                data["V1"].Val = positionVelocityEndTableValueChecked.VelocityEndCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["V1"].ReadOnly = positionVelocityEndTableValueChecked.IsVelocityEndConditionReadOnly;
                data["V1"].IsApplicable = true;
            }
            else
            {
                data["V1"].Val = string.Empty;
                data["V1"].ReadOnly = false;
                data["V1"].IsApplicable = false;
            }

            var accelerationVelocityEndTableValueChecked = (discreteAdapter as AccelerationVelocityEndTableValueViewAdapter);
            if (accelerationVelocityEndTableValueChecked != null)
            {
                data["A1"].Val = accelerationVelocityEndTableValueChecked.AccelerationEndCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["A1"].ReadOnly = accelerationVelocityEndTableValueChecked.IsAccelerationEndConditionReadOnly;
                data["A1"].IsApplicable = true;
            }
            else
            {
                data["A1"].Val = string.Empty;
                data["A1"].ReadOnly = false;
                data["A1"].IsApplicable = false;
            }

            var jerkAccelerationEndTableValueChecked = (discreteAdapter as JerkAccelerationEndTableValueViewAdapter);
            if (jerkAccelerationEndTableValueChecked != null)
            {
                data["J1"].Val = jerkAccelerationEndTableValueChecked.JerkEndCondition.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                data["J1"].ReadOnly = jerkAccelerationEndTableValueChecked.IsJerkEndConditionReadOnly;
                data["J1"].IsApplicable = true;
            }
            else
            {
                data["J1"].Val = string.Empty;
                data["J1"].ReadOnly = false;
                data["J1"].IsApplicable = false;
            }

            var supportedValueRange = discreteAdapter.MinimumYValues;
            var supportedValueRange2 = discreteAdapter.MaximumYValues;

            // When a row is first built, each V, A and J Max cell shows the width of the range,
            // max − min. For example, a minimum of −3 and maximum of 5 give VMax "8" and VMin
            // "−3". UpdateRow shows the raw maximum and the Scaling handler shows the larger
            // absolute value, so the same cell can change meaning after those updates.
            var valueRangeBandwidthVelocity = discreteAdapter.MaximumYValues[1].Sub(discreteAdapter.MinimumYValues[1]);
            var valueRangeBandwidthAcceleration = discreteAdapter.MaximumYValues[2].Sub(discreteAdapter.MinimumYValues[2]);
            var valueRangeBandwidthJerk = discreteAdapter.MaximumYValues[3].Sub(discreteAdapter.MinimumYValues[3]);

            // Index 0 of the value ranges is shown raw as YMin and YMax. Indexes 1, 2 and 3 feed
            // the V, A and J columns.
            data["YMin"].Val = supportedValueRange[0].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["YMin"].ReadOnly = true;
            data["YMin"].IsApplicable = true;
            data["YMax"].Val = supportedValueRange2[0].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["YMax"].ReadOnly = true;
            data["YMax"].IsApplicable = true;

            data["VMin"].Val = supportedValueRange[1].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["VMin"].ReadOnly = true;
            data["VMin"].IsApplicable = true;
            data["VMax"].Val = valueRangeBandwidthVelocity.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["VMax"].ReadOnly = true;
            data["VMax"].IsApplicable = true;

            data["AMin"].Val = supportedValueRange[2].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["AMin"].ReadOnly = true;
            data["AMin"].IsApplicable = true;
            data["AMax"].Val = valueRangeBandwidthAcceleration.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["AMax"].ReadOnly = true;
            data["AMax"].IsApplicable = true;

            data["JMin"].Val = supportedValueRange[3].ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["JMin"].ReadOnly = true;
            data["JMin"].IsApplicable = true;
            data["JMax"].Val = valueRangeBandwidthJerk.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
            data["JMax"].ReadOnly = true;
            data["JMax"].IsApplicable = true;

            // The row is added to the grid before its selection is set, so the selection applies
            // to a row the grid already holds.
            _tableManager.AddData(data);
            // Any selection state that includes the CurveSelection flag selects the row. This is a
            // flag test rather than the equality test used in OnDiscreteAdapterPropertyChanged.
            data.IsSelected = discreteAdapter.IsSelected.HasFlag(CurveSelectionMode.CurveSelection);
        }

        #endregion methods

        /// <summary>
        /// Refreshes the eight Min and Max cells with the raw minimum and maximum at indexes 0 to
        /// 3, and the two jerk condition cells. It does nothing when the component has no row.
        /// </summary>
        private void UpdateRow(IDiscreteObjectAdapter discreteObjectAdapter)
        {
            Lanrovel.Motion.Gui.TableControl.Implementation.Data.Row row = _tableManager.GetData((object)((Lanrovel.Motion.Contracts.Presenter.Adapters.IComponentAdapter)discreteObjectAdapter).ComponentId);
            if ((object)row == null)
            {
                return;
            }
            string numberDisplayFormatString = _numberFactory.NumberDisplayFormatString;
            System.Collections.ObjectModel.ReadOnlyCollection<Lanrovel.Motion.Contracts.Math.INumber> minimumYValues = discreteObjectAdapter.MinimumYValues;
            System.Collections.ObjectModel.ReadOnlyCollection<Lanrovel.Motion.Contracts.Math.INumber> maximumYValues = discreteObjectAdapter.MaximumYValues;
            Lanrovel.Motion.Common.ValueGuard.IsNotLess(Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MaximumYValues[1]), Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MinimumYValues[1]));
            Lanrovel.Motion.Common.ValueGuard.IsNotLess(Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MaximumYValues[2]), Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MinimumYValues[2]));
            Lanrovel.Motion.Common.ValueGuard.IsNotLess(Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MaximumYValues[3]), Lanrovel.Motion.Common.ValueGuard.ToDouble(discreteObjectAdapter.MinimumYValues[3]));
            // All range cells use NumberDisplayFormatString with the current culture, and they are
            // always read-only and applicable.
            row["YMin"].Val = minimumYValues[0].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["YMin"].ReadOnly = true;
            row["YMin"].IsApplicable = true;
            row["YMax"].Val = maximumYValues[0].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["YMax"].ReadOnly = true;
            row["YMax"].IsApplicable = true;
            row["VMin"].Val = minimumYValues[1].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["VMin"].ReadOnly = true;
            row["VMin"].IsApplicable = true;
            row["VMax"].Val = maximumYValues[1].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["VMax"].ReadOnly = true;
            row["VMax"].IsApplicable = true;
            row["AMin"].Val = minimumYValues[2].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["AMin"].ReadOnly = true;
            row["AMin"].IsApplicable = true;
            row["AMax"].Val = maximumYValues[2].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["AMax"].ReadOnly = true;
            row["AMax"].IsApplicable = true;
            row["JMin"].Val = minimumYValues[3].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["JMin"].ReadOnly = true;
            row["JMin"].IsApplicable = true;
            row["JMax"].Val = maximumYValues[3].ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
            row["JMax"].ReadOnly = true;
            row["JMax"].IsApplicable = true;
            // A component without the jerk start or jerk end interface gets a blank, editable,
            // non-applicable cell for that column.
            Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkStartConditionAdapter obj = discreteObjectAdapter as Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkStartConditionAdapter;
            if ((object)obj != null)
            {
                row["J0"].Val = obj.JerkStartCondition.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                row["J0"].ReadOnly = obj.IsJerkStartConditionReadOnly;
                row["J0"].IsApplicable = true;
            }
            else
            {
                row["J0"].Val = string.Empty;
                row["J0"].ReadOnly = false;
                row["J0"].IsApplicable = false;
            }
            Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkEndConditionAdapter obj2 = discreteObjectAdapter as Lanrovel.Motion.Contracts.Presenter.Adapters.IJerkEndConditionAdapter;
            if ((object)obj2 != null)
            {
                row["J1"].Val = obj2.JerkEndCondition.ToString(numberDisplayFormatString, CultureInfo.CurrentCulture);
                row["J1"].ReadOnly = obj2.IsJerkEndConditionReadOnly;
                row["J1"].IsApplicable = true;
            }
            else
            {
                row["J1"].Val = string.Empty;
                row["J1"].ReadOnly = false;
                row["J1"].IsApplicable = false;
            }
        }

        #region Private Methods
        /// <summary>
        /// IImageAdapter resolves to IScalableCurveAdapter, so this visits every scalable curve
        /// component and reapplies the X0 and X1 rules for the current lock state. It expects each
        /// component to have a row, because the returned row is used without a null check.
        /// </summary>
        private void SetRowPropertyOnLockUnlockSegments()
        {
            foreach (var imageAdapter in _graphAdapter.GetGraphicalObjectAdapters<IImageAdapter>().ToList())
            {
                Row row = _tableManager.GetData(imageAdapter.ComponentId);
                int segmentId = _graphAdapter.GetSegmentIdByComponentId(imageAdapter.ComponentId);
                row["X0"].ReadOnly = _graphAdapter.IsFirstSegment(segmentId) || _graphAdapter.IsSegmentLocked;
                row["X1"].ReadOnly = _graphAdapter.IsLastSegment(segmentId) || _graphAdapter.IsSegmentLocked;
            }
        }

        /// <summary>
        /// Parses both cell texts with the current culture and compares them with _numberComparer,
        /// so "9" sorts before "10" even though text order would put "10" first.
        /// </summary>
        private int SortOrderForTable(string firstValue, string secondValue)
        {
            INumber firstNumber = _numberFactory.CreateNumber(firstValue, CultureInfo.CurrentCulture);
            INumber secondNumber = _numberFactory.CreateNumber(secondValue, CultureInfo.CurrentCulture);

            int sortResult = _numberComparer.Compare(firstNumber, secondNumber);
            return sortResult;
        }
        #endregion
        #region Interface IContextMenuSupported
        public void CloseContextMenu()
        {
            // The null-conditional call means nothing happens if the grid was never created.
            _tableManager?.CloseContextMenu();
        }

        #endregion

        /// <summary>
        /// Passes the column argument straight to the grid without checking it.
        /// </summary>
        public void UpdateTableView(int columnList)
        {
            _tableManager.UpdateTableView(columnList);
        }

        #region Designer

        protected override void Dispose(bool disposing)
        {
            // Disposes components only on an explicit dispose, not from a finalizer, and then
            // always lets the base class release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources with "$this" loads this control's localized designer properties.
        /// SuspendLayout and ResumeLayout(false) apply them without an intermediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableView));
            SuspendLayout();
            // 
            // TableView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ForeColor = System.Drawing.SystemColors.ControlText;
            Name = "TableView";
            ResumeLayout(false);
        }

        #endregion
    }
}
