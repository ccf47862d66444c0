/*
 * A WinForms user control that shows one grid row per curve segment: its draw mode, start and end
 * position, start and end velocity, acceleration and jerk, and min/max limits. It turns clicks,
 * edits, curve choices and selection changes into events for another control. AddNewRow keeps
 * tableObjectList and the grid rows in the same order, so a row index is also a list index;
 * RemoveRow, ClearAll and RefreshDatagreedValues rely on that order. Handlers map a row to its
 * component id and raise events through BeginInvoke, so subscribers run after the grid's own event
 * processing ends. Initialize must run before the curve column is used, because it fills the combo
 * box items and the list used to map a chosen name back to a draw mode.
 */
namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Gui.GraphControl.Implementation;
    using Lanrovel.Motion.Gui.PropertyControl;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// The table control class
    /// </summary>
    public class TableControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Data behind each row, kept in grid-row order. Entry i describes gv_curves row i, and
        /// every handler relies on this when it turns a row index into a component id.
        /// </summary>
        private List<TableViewData> tableObjectList;
        /// <summary>
        /// The cell that DataGridViewCurveTable_CurrentCellChanged highlighted last, kept so its
        /// selection back color can be changed again when another cell becomes current.
        /// </summary>
        private DataGridViewCell lastclick;
        /// <summary>
        /// Scratch list that SelectTableEntry clears and refills with the ids flagged as selected
        /// before a selection change; the same instance is reused on every call.
        /// </summary>
        private List<int> selNormal;
        /// <summary>
        /// Ids of the rows selected after a grid selection change. Selection_Changed rebuilds it
        /// each time and sends it as the selected set.
        /// </summary>
        private List<int> selIds;
        /// <summary>
        /// Set by DataGridViewCurveTable_CellEndEdit when the edited text is empty; the handler
        /// then writes the stored value back instead of raising an event.
        /// </summary>
        private bool ignore_change = false; // block changed events
        /// <summary>
        /// Draw modes passed to Initialize. ComboBox_SelectedIndexChanged finds the chosen combo
        /// item here by comparing ModeName.
        /// </summary>
        private List<GraphDrawMode> supportedCentralLineCurves;
        /// <summary>
        /// Backing delegates for the public events below. Each is read by its private Invoke method
        /// and replaced atomically by the event's add and remove accessors.
        /// </summary>
        private EventHandler<PositionEventArgs> positionChangedHandler;
        private EventHandler<ConditionEventArgs> conditionChangedHandler;
        private EventHandler<ComponentEventArgs> removeHandler;
        private EventHandler<SelectionComponentEventArgs> selectHandler;
        private EventHandler<ComponentEventArgs> deselectHandler;
        private EventHandler<AddObjectEventArgs> addObjectHandler;
        private EventHandler<ChangeObjectEventArgs> changeObjectHandler;
        private EventHandler tableControlActivatedHandler;
        /// <summary>
        /// Backing field for DeleteOperationEnabled; it stays false until a caller sets the
        /// property.
        /// </summary>
        private bool deleteOperationEnabled = false;
        /// <summary>
        /// ClearAll and SelectOrUnselect also set it, so DataGridViewCurveTable_SelectionChanged
        /// ignores the grid selection changes those methods cause.
        /// </summary>
        private bool ignore_selection = false; // block selection handler when adding a new Row
        /// <summary>
        /// Container created in InitializeComponent that owns the context menu; Dispose releases
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The grid has 21 columns in this order: delete, add, curve, X0, Y0, X1, Y1, V0, A0, J0,
        /// V1, A1, J1, YMin, YMax, VMin, VMax, AMin, AMax, JMin, JMax. This order fixes the column
        /// indexes 0 to 20 used by the click, edit and read-only switches.
        /// </summary>
        private System.Windows.Forms.DataGridView gv_curves;
        /// <summary>
        /// Opened on any header click. The Tag of each item holds the Name of a grid column, and
        /// Menu_Click shows or hides that column.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuColumns;
        private System.Windows.Forms.ToolStripMenuItem x0ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem y0ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem x1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem y1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v0ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem a0ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ClmnV1;
        private System.Windows.Forms.ToolStripMenuItem ClmnA1;
        private System.Windows.Forms.ToolStripMenuItem ClmnYmin;
        private System.Windows.Forms.ToolStripMenuItem ClmnYMax;
        private System.Windows.Forms.ToolStripMenuItem ClmnVMin;
        private System.Windows.Forms.ToolStripMenuItem ClmnVMax;
        private System.Windows.Forms.ToolStripMenuItem ClmnAMin;
        private System.Windows.Forms.ToolStripMenuItem ClmnAMax;
        private System.Windows.Forms.ToolStripMenuItem j0ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ClmnJ1;
        private System.Windows.Forms.ToolStripMenuItem ClmnJMin;
        private System.Windows.Forms.ToolStripMenuItem ClmnJMax;
        private System.Windows.Forms.DataGridViewImageColumn DeleteRow;
        private System.Windows.Forms.DataGridViewImageColumn AddCurvePoints;
        private System.Windows.Forms.DataGridViewComboBoxColumn ChangeCurve;
        private System.Windows.Forms.DataGridViewTextBoxColumn X0;
        private System.Windows.Forms.DataGridViewTextBoxColumn Y0;
        private System.Windows.Forms.DataGridViewTextBoxColumn X1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Y1;
        private System.Windows.Forms.DataGridViewTextBoxColumn V0;
        private System.Windows.Forms.DataGridViewTextBoxColumn A0;
        private System.Windows.Forms.DataGridViewTextBoxColumn J0;
        private System.Windows.Forms.DataGridViewTextBoxColumn V1;
        private System.Windows.Forms.DataGridViewTextBoxColumn A1;
        private System.Windows.Forms.DataGridViewTextBoxColumn J1;
        private System.Windows.Forms.DataGridViewTextBoxColumn YMin;
        private System.Windows.Forms.DataGridViewTextBoxColumn YMax;
        private System.Windows.Forms.DataGridViewTextBoxColumn VMin;
        private System.Windows.Forms.DataGridViewTextBoxColumn VMax;
        private System.Windows.Forms.DataGridViewTextBoxColumn AMin;
        private System.Windows.Forms.DataGridViewTextBoxColumn AMax;
        private System.Windows.Forms.DataGridViewTextBoxColumn JMin;
        private System.Windows.Forms.DataGridViewTextBoxColumn JMax;

        /// <summary>
        /// Occurs when a value in any column in a table row changes
        /// </summary>
        public event EventHandler<PositionEventArgs> PositionChanged
        {
            // Adds a handler without a lock. The loop combines the new handler with the delegate
            // it read, then stores the result only if the field still holds that delegate. If
            // another thread changed the field in the meantime, the loop retries with the newer
            // value.
            add
            {
                EventHandler<PositionEventArgs> handler;
                EventHandler<PositionEventArgs> current = positionChangedHandler;
                do
                {
                    handler = current;
                    EventHandler<PositionEventArgs> value2 = (EventHandler<PositionEventArgs>)Delegate.Combine(handler, value);
                    // CompareExchange returns the value the field held before the call. If that
                    // equals handler, the swap happened and the loop ends.
                    current = Interlocked.CompareExchange(ref positionChangedHandler, value2, handler);
                }
                while (current != handler);
            }
            // Same compare-and-swap loop, using Delegate.Remove. Removing a handler that was never
            // added leaves the invocation list unchanged.
            remove
            {
                EventHandler<PositionEventArgs> handler;
                EventHandler<PositionEventArgs> current = positionChangedHandler;
                do
                {
                    handler = current;
                    EventHandler<PositionEventArgs> value2 = (EventHandler<PositionEventArgs>)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref positionChangedHandler, value2, handler);
                }
                while (current != handler);
            }
        }

        /// <summary>
        /// Occurs when a value in any column in a table row changes
        /// </summary>
        public event EventHandler<ConditionEventArgs> ConditionChanged
        {
            // Same lock-free combine-and-swap loop as the PositionChanged add accessor, applied to
            // conditionChangedHandler.
            add
            {
                EventHandler<ConditionEventArgs> handler;
                EventHandler<ConditionEventArgs> current = conditionChangedHandler;
                do
                {
                    handler = current;
                    EventHandler<ConditionEventArgs> value2 = (EventHandler<ConditionEventArgs>)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref conditionChangedHandler, value2, handler);
                }
                while (current != handler);
            }
            // Lock-free removal from conditionChangedHandler; the loop retries while another
            // thread replaces the field between the read and the swap.
            remove
            {
                EventHandler<ConditionEventArgs> handler;
                EventHandler<ConditionEventArgs> current = conditionChangedHandler;
                do
                {
                    handler = current;
                    EventHandler<ConditionEventArgs> value2 = (EventHandler<ConditionEventArgs>)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref conditionChangedHandler, value2, handler);
                }
                while (current != handler);
            }
        }

        /// <summary>
        /// Occurs when rows are get removed
        /// </summary>
        public event EventHandler<ComponentEventArgs> RemoveGraphicalObject
        {
            // Same compare-and-swap pattern for removeHandler, which InvokeRemoveGraphicalObject
            // calls when the delete button column is clicked.
            add
            {
                EventHandler<ComponentEventArgs> handler;
                EventHandler<ComponentEventArgs> current = removeHandler;
                do
                {
                    handler = current;
                    EventHandler<ComponentEventArgs> value2 = (EventHandler<ComponentEventArgs>)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref removeHandler, value2, handler);
                }
                while (current != handler);
            }
            // Lock-free removal from removeHandler, retried until the field holds the value it had
            // when the loop read it.
            remove
            {
                EventHandler<ComponentEventArgs> handler;
                EventHandler<ComponentEventArgs> current = removeHandler;
                do
                {
                    handler = current;
                    EventHandler<ComponentEventArgs> value2 = (EventHandler<ComponentEventArgs>)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref removeHandler, value2, handler);
                }
                while (current != handler);
            }
        }

        /// <summary>
        /// Select graphical object depend on selected row(s) in tabellenform
        /// </summary>
        public event EventHandler<SelectionComponentEventArgs> SelectGraphicalObject
        {
            // Compare-and-swap add for selectHandler. The handler is raised both for grid
            // selection changes and by InvokeSelectGraphicalObjectEvent.
            add
            {
                EventHandler<SelectionComponentEventArgs> handler;
                EventHandler<SelectionComponentEventArgs> current = selectHandler;
                do
                {
                    handler = current;
                    EventHandler<SelectionComponentEventArgs> value2 = (EventHandler<SelectionComponentEventArgs>)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref selectHandler, value2, handler);
                }
                while (current != handler);
            }
            // Lock-free removal from selectHandler using the same retry loop.
            remove
            {
                EventHandler<SelectionComponentEventArgs> handler;
                EventHandler<SelectionComponentEventArgs> current = selectHandler;
                do
                {
                    handler = current;
                    EventHandler<SelectionComponentEventArgs> value2 = (EventHandler<SelectionComponentEventArgs>)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref selectHandler, value2, handler);
                }
                while (current != handler);
            }
        }

        /// <summary>
        /// Deselect graphical object depend on selected row(s) in tabellenform
        /// </summary>
        public event EventHandler<ComponentEventArgs> DeselectGraphicalObject
        {
            // Compare-and-swap add for deselectHandler. No method in this class reads this
            // delegate.
            add
            {
                EventHandler<ComponentEventArgs> handler;
                EventHandler<ComponentEventArgs> current = deselectHandler;
                do
                {
                    handler = current;
                    EventHandler<ComponentEventArgs> value2 = (EventHandler<ComponentEventArgs>)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref deselectHandler, value2, handler);
                }
                while (current != handler);
            }
            // Lock-free removal from deselectHandler using the same retry loop.
            remove
            {
                EventHandler<ComponentEventArgs> handler;
                EventHandler<ComponentEventArgs> current = deselectHandler;
                do
                {
                    handler = current;
                    EventHandler<ComponentEventArgs> value2 = (EventHandler<ComponentEventArgs>)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref deselectHandler, value2, handler);
                }
                while (current != handler);
            }
        }

        /// <summary>
        /// Add a graphical Object to the graphic contol
        /// </summary>
        public event EventHandler<AddObjectEventArgs> AddGraphicalObject
        {
            // Compare-and-swap add for addObjectHandler, which is raised from the add button
            // column.
            add
            {
                EventHandler<AddObjectEventArgs> handler;
                EventHandler<AddObjectEventArgs> current = addObjectHandler;
                do
                {
                    handler = current;
                    EventHandler<AddObjectEventArgs> value2 = (EventHandler<AddObjectEventArgs>)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref addObjectHandler, value2, handler);
                }
                while (current != handler);
            }
            // Lock-free removal from addObjectHandler using the same retry loop.
            remove
            {
                EventHandler<AddObjectEventArgs> handler;
                EventHandler<AddObjectEventArgs> current = addObjectHandler;
                do
                {
                    handler = current;
                    EventHandler<AddObjectEventArgs> value2 = (EventHandler<AddObjectEventArgs>)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref addObjectHandler, value2, handler);
                }
                while (current != handler);
            }
        }

        /// <summary>
        /// Change a graphical Object in the graphic contol
        /// </summary>
        public event EventHandler<ChangeObjectEventArgs> ChangeGraphicalObject
        {
            // Compare-and-swap add for changeObjectHandler, which is raised when a new curve is
            // chosen in the combo box column.
            add
            {
                EventHandler<ChangeObjectEventArgs> handler;
                EventHandler<ChangeObjectEventArgs> current = changeObjectHandler;
                do
                {
                    handler = current;
                    EventHandler<ChangeObjectEventArgs> value2 = (EventHandler<ChangeObjectEventArgs>)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref changeObjectHandler, value2, handler);
                }
                while (current != handler);
            }
            // Lock-free removal from changeObjectHandler using the same retry loop.
            remove
            {
                EventHandler<ChangeObjectEventArgs> handler;
                EventHandler<ChangeObjectEventArgs> current = changeObjectHandler;
                do
                {
                    handler = current;
                    EventHandler<ChangeObjectEventArgs> value2 = (EventHandler<ChangeObjectEventArgs>)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref changeObjectHandler, value2, handler);
                }
                while (current != handler);
            }
        }

        /// <summary>
        /// Occurs when a Table Control is Activated.
        /// </summary>
        public event EventHandler TableControlActivated
        {
            // Compare-and-swap add for tableControlActivatedHandler, which InvokeControlActivated
            // raises.
            add
            {
                EventHandler handler;
                EventHandler current = tableControlActivatedHandler;
                do
                {
                    handler = current;
                    EventHandler value2 = (EventHandler)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref tableControlActivatedHandler, value2, handler);
                }
                while (current != handler);
            }
            // Lock-free removal from tableControlActivatedHandler using the same retry loop.
            remove
            {
                EventHandler handler;
                EventHandler current = tableControlActivatedHandler;
                do
                {
                    handler = current;
                    EventHandler value2 = (EventHandler)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref tableControlActivatedHandler, value2, handler);
                }
                while (current != handler);
            }
        }

        /// <summary>
        /// Delegate types used only for BeginInvoke. Each matches the signature of one private
        /// Invoke method so the call can be queued on the UI thread together with its arguments.
        /// </summary>
        private delegate void PropertyGridValueChanged(int compId, PositionParameter paramType, string value);

        private delegate void ConditionValueChanged(int compId, MarginProperty marginProperty, string value);

        private delegate void RemoveRowEventInvoke(int[] compIds);

        private delegate void InvokeSelectionChangedEventInvoke(int[] selected, int[] deselected);

        private delegate void AddObjectEventInvoke(int componentId);

        private delegate void DrawModeChangeDelegate(int componentId, GraphDrawMode graphMode);

        /// <summary>
        /// Gets or sets a value indicating whether delete operation should enable if set to false.
        /// </summary>
        public bool DeleteOperationEnabled
        {
            get
            {
                return this.deleteOperationEnabled;
            }

            set
            {
                this.deleteOperationEnabled = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableControl"/> class.
        /// </summary>
        public TableControl()
        {
            // Must run first: it creates gv_curves, the columns and ChangeCurve, which the later
            // methods use.
            this.InitializeComponent();
            // The lists start empty rather than null, so the lookup and selection loops work
            // before any row is added.
            this.tableObjectList = new List<TableViewData>();
            this.selNormal = new List<int>();
            this.selIds = new List<int>();
        }

        /// <summary>
        /// Function called by user to supply with required curve list
        /// </summary>
        /// <param name="supportedCurves">list of curves to be shown in drop down</param>
        public void Initialize(ReadOnlyCollection<GraphDrawMode> supportedCurves)
        {
            // Copies the collection into a List so it can be searched later; supportedCurves must
            // not be null. Names are appended to the combo column in the given order, so calling
            // Initialize twice lists each name twice.
            this.supportedCentralLineCurves = supportedCurves.ToList();
            this.supportedCentralLineCurves.ForEach(x => FillCurves(x));
        }

        /// <summary>
        /// Raises PositionChanged with the row's component id, the edited coordinate and the raw
        /// text as typed. With no subscriber it does nothing.
        /// </summary>
        private void InvokePositionChangedEvent(int compId, PositionParameter paramType, string value)
        {
            if (this.positionChangedHandler != null)
            {
                this.positionChangedHandler(
                    this,
                    new PositionEventArgs { ComponentId = compId, Parameter = paramType, Value = value });
            }
        }

        /// <summary>
        /// Raises ConditionChanged with the component id, the start or stop property edited, and
        /// the raw text. It does nothing when no handler is attached.
        /// </summary>
        private void InvokeConditionChangedEvent(int compId, MarginProperty marginProperty, string value)
        {
            if (this.conditionChangedHandler != null)
            {
                this.conditionChangedHandler(
                    this,
                    new ConditionEventArgs { ComponentId = compId, Parameter = marginProperty, Value = value });
            }
        }

        /// <summary>
        /// Raises RemoveGraphicalObject with the ids to remove. The grid row itself stays until a
        /// caller calls RemoveRow.
        /// </summary>
        private void InvokeRemoveGraphicalObject(int[] compIds)
        {
            if (this.removeHandler != null)
            {
                this.removeHandler(
                    this,
                    new ComponentEventArgs { ComponentIds = compIds });
            }
        }

        /// <summary>
        /// Raises SelectGraphicalObject with both id arrays. Either array may be null, as
        /// InvokeSelectGraphicalObjectEvent passes null for deselected.
        /// </summary>
        private void InvokeSelectGraphicalObject(int[] selected, int[] deselected)
        {
            if (this.selectHandler != null)
            {
                this.selectHandler(
                    this,
                    new SelectionComponentEventArgs { SelectComponentIds = selected, DeselectComponentIds = deselected });
            }
        }

        private void InvokeAddGraphicalObject(int componentId)
        {
            // The wait cursor is shown while subscribers handle the add request, and the default
            // cursor is set again once they return.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            if (this.addObjectHandler != null)
            {
                this.addObjectHandler(
                    this,
                    new AddObjectEventArgs { SelectedComponenetId = componentId });
            }

            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        private void InvokeChangeGraphicalObject(int componentId, GraphDrawMode graphMode)
        {
            // Shows the wait cursor while subscribers rebuild the object for the new draw mode,
            // then restores the default cursor.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            if (this.changeObjectHandler != null)
            {
                this.changeObjectHandler(
                    this,
                    new ChangeObjectEventArgs { SelectedComponenetId = componentId, DrawMode = graphMode });
            }

            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Called by the user to invoke the Position Changed event to move the position of the control points
        /// for table changes that affect the drawmode.
        /// </summary>
        /// <param name="componentId">The id of the component.</param>
        public void InvokeMoveControlPointEvent(int componentId)
        {
            // Raises PositionChanged twice, first for X1 and then for Y1, both with the same text
            // taken from EncryptedStringTable. No grid cell is read or changed.
            this.InvokePositionChangedEvent(componentId, Lanrovel.Motion.Gui.PropertyControl.PositionParameter.X1, EncryptedStringTable.GetString(22751));
            this.InvokePositionChangedEvent(componentId, Lanrovel.Motion.Gui.PropertyControl.PositionParameter.Y1, EncryptedStringTable.GetString(22751));
        }

        /// <summary>
        /// Called by the user to invoke Select Graphic Object event after the graphic control refrehes itself.
        /// </summary>
        /// <param name="componentId">The id of the component.</param>
        public void InvokeSelectGraphicalObjectEvent(int componentId)
        {
            // Wraps the single id in an array. Subscribers receive null as DeselectComponentIds.
            int[] selected = new int[] { componentId };
            this.InvokeSelectGraphicalObject(selected, null);
        }

        /// <summary>
        /// invoke TableControlActivated event,which intimate central line control activeated
        /// </summary>
        /// <param name="args">Event arguments</param>
        public void InvokeControlActivated(EventArgs args)
        {
            // Passes the given args through unchanged to TableControlActivated subscribers; with
            // no subscriber nothing happens.
            if (this.tableControlActivatedHandler != null)
            {
                this.tableControlActivatedHandler(this, args);
            }
        }

        private void TableControl_GotFocus(object sender, EventArgs e)
        {
            // Wired to gv_curves.GotFocus in InitializeComponent, so focusing the grid raises
            // TableControlActivated.
            this.InvokeControlActivated(e);
        }

        /// <summary>
        /// Handles a click on the three action columns (0 delete, 1 add, 2 curve). Clicks on the
        /// value columns fall through to default and are handled by double-click or Enter instead.
        /// </summary>
        private void DataGridViewActuatorProfile_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // One-element array that carries the clicked row's id to the remove event.
            int[] compIds = new int[1];
            // A header click arrives with RowIndex -1 and must not reach the list indexing below.
            if (e.RowIndex < 0)
            {
                return;
            }

            switch (e.ColumnIndex)
            {
                case 0:// delete details
                    // The delete button acts only when more than one row exists. With a single
                    // row, RowCount is 1 and the click does nothing.
                    if (this.gv_curves.RowCount > 1)
                    {
                        compIds[0] = this.tableObjectList[e.RowIndex].CompId;
                        // BeginInvoke queues the event on the UI thread, so subscribers run after
                        // CellClick returns. That matters if they call RemoveRow and change the
                        // grid.
                        this.gv_curves.BeginInvoke(new RemoveRowEventInvoke(this.InvokeRemoveGraphicalObject), new object[] { compIds });
                    }

                    break;
                case 1: // add details - only graphical - logical data must exist!
                    // The component id is passed boxed as the single argument of
                    // AddObjectEventInvoke and unboxed when the queued call runs.
                    this.gv_curves.BeginInvoke(new AddObjectEventInvoke(this.InvokeAddGraphicalObject), this.tableObjectList[e.RowIndex].CompId);
                    break;
                case 2: // change the curve, the combo box is handled under EditingControlShowing()
                    // The grid's EditMode is EditProgrammatically, so the combo box only opens
                    // through this call. Opening it raises EditingControlShowing, which attaches
                    // the selection handler.
                    this.gv_curves.BeginEdit(true);
                    break;
                default:
                    break; // X0, Y0, X1, Y1 etc.
            }
        }

        /// <summary>
        /// attaches the selection handler to the combo box of the curve column
        /// </summary>
        /// <param name="sender">the data grid view</param>
        /// <param name="e">contains the editing control</param>
        private void DataGridViewActuatorProfile_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Only the curve column (index 2) uses a combo box editor; other columns edit with
            // text boxes and get no handler.
            if (this.gv_curves.CurrentCell.ColumnIndex == 2)
            {
                var comboBox = e.Control as ComboBox;
                if (null != comboBox)
                {
                    // DropDownList stops the user from typing, so SelectedItem is always one of
                    // the names added by FillCurves.
                    comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    // The grid reuses one editing control across edits. Removing the handler
                    // before adding it keeps exactly one subscription, so one choice raises one
                    // event.
                    comboBox.SelectedIndexChanged -= this.ComboBox_SelectedIndexChanged; // ok if not existent
                    comboBox.SelectedIndexChanged += this.ComboBox_SelectedIndexChanged;
                }
            }
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cmb = sender as ComboBox;
            if (null == cmb)
            {
                return;
            }

            // Items are the ModeName strings added by FillCurves, so the cast to string succeeds.
            // When no draw mode matches, FirstOrDefault returns the type's default and that value
            // is sent on.
            string s = cmb.SelectedItem as string;
            GraphDrawMode drawMode = this.supportedCentralLineCurves.FirstOrDefault(gdm => gdm.ModeName.Equals(s));

            // The row comes from the current cell, which is the row being edited. The call is
            // queued through the editing control's BeginInvoke so it runs after the selection
            // change finishes.
            this.gv_curves.EditingControl.BeginInvoke(new DrawModeChangeDelegate(this.InvokeChangeGraphicalObject), this.tableObjectList[this.gv_curves.CurrentCell.RowIndex].CompId, drawMode);
        }

        private void DataGridViewCurveTable_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Runs for every formatted cell. Only the two image columns get a tooltip, and it is
            // rewritten on each formatting pass.
            DataGridViewCell cell = this.gv_curves.Rows[e.RowIndex].Cells[e.ColumnIndex];
            switch (e.ColumnIndex)
            {
                case 0:
                    // Tooltip text for the delete column comes from the resource file.
                    cell.ToolTipText = Properties.Resources.TextResource11;
                    break;
                case 1:
                    // Tooltip text for the add column comes from the resource file.
                    cell.ToolTipText = Properties.Resources.TextResource03;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns a finished cell edit into a position or condition event. Columns 3 to 6 raise
        /// PositionChanged; columns 7 to 12 raise ConditionChanged.
        /// </summary>
        private void DataGridViewCurveTable_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Ends early for a row index past the data list, so no list lookup is made for it.
            if (e.RowIndex >= this.tableObjectList.Count)
            {
                return;
            }

            PositionParameter paramType = PositionParameter.X0;
            MarginProperty marginProperty = MarginProperty.Vstart;
            bool positionChanged = false;
            bool marginPropertyChanged = false;
            int compId = 0;
            Value value = null;
            // The flag is reset on every call, so an earlier empty edit does not affect this one.
            this.ignore_change = false;

            compId = this.tableObjectList[e.RowIndex].CompId;
            // Reads the edited text; the event carries this string without parsing it.
            string stringValue = this.gv_curves.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();

            // Empty text is treated as a cancelled entry: the stored value is written back and no
            // event is raised.
            if (string.IsNullOrEmpty(stringValue))
            {
                this.ignore_change = true;
            }

            // Maps the column to the stored Value and to the parameter named in the event. Columns
            // 13 to 20 (the limits) match no case, so both flags stay false and value stays null.
            switch (e.ColumnIndex)
            {
                case 3:// X0
                    // The stored Value is kept so that an empty entry can be reverted to value.Val
                    // below.
                    value = this.tableObjectList[e.RowIndex].StartX;
                    if (!this.ignore_change)
                    {
                        positionChanged = true;
                        paramType = PositionParameter.X0;
                    }

                    break;
                case 4:// Y0
                    value = this.tableObjectList[e.RowIndex].StartY;
                    if (!this.ignore_change)
                    {
                        positionChanged = true;
                        paramType = PositionParameter.Y0;
                    }

                    break;
                case 5:// X1
                    value = this.tableObjectList[e.RowIndex].EndX;
                    if (!this.ignore_change)
                    {
                        positionChanged = true;
                        paramType = PositionParameter.X1;
                    }

                    break;
                case 6:// Y1
                    value = this.tableObjectList[e.RowIndex].EndY;
                    if (!this.ignore_change)
                    {
                        positionChanged = true;
                        paramType = PositionParameter.Y1;
                    }

                    break;
                case 7:// V0
                {
                    // The velocity, acceleration and jerk cases use MarginProperty values in place
                    // of PositionParameter and raise ConditionChanged in place of PositionChanged.
                    value = this.tableObjectList[e.RowIndex].StartVelocity;
                    if (!this.ignore_change)
                    {
                        marginPropertyChanged = true;
                        marginProperty = MarginProperty.Vstart;
                    }

                    break;
                }

                case 8:// A0
                {
                    value = this.tableObjectList[e.RowIndex].StartAcceleration;
                    if (!this.ignore_change)
                    {
                        marginPropertyChanged = true;
                        marginProperty = MarginProperty.Astart;
                    }

                    break;
                }

                case 9:// J0
                {
                    value = this.tableObjectList[e.RowIndex].StartJerk;
                    if (!this.ignore_change)
                    {
                        marginPropertyChanged = true;
                        marginProperty = MarginProperty.Jstart;
                    }

                    break;
                }

                case 10:// V1
                {
                    value = this.tableObjectList[e.RowIndex].EndVelocity;
                    if (!this.ignore_change)
                    {
                        marginPropertyChanged = true;
                        marginProperty = MarginProperty.Vstop;
                    }

                    break;
                }

                case 11:// A1
                {
                    value = this.tableObjectList[e.RowIndex].EndAcceleration;
                    if (!this.ignore_change)
                    {
                        marginPropertyChanged = true;
                        marginProperty = MarginProperty.Astop;
                    }

                    break;
                }

                case 12:// J1
                {
                    value = this.tableObjectList[e.RowIndex].EndJerk;
                    if (!this.ignore_change)
                    {
                        marginPropertyChanged = true;
                        marginProperty = MarginProperty.Jstop;
                    }

                    break;
                }
            }

            // For an empty entry in columns 3 to 12, the cell gets its stored Val back. In a limit
            // column value is null, so the cell stays empty.
            if (this.ignore_change)
            {
                if (null != value)
                {
                    this.gv_curves.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = value.Val;
                }

                return; // next call will be the change
            }

            // Only one of the two flags can be true, because each case sets at most one.
            if (positionChanged)
            {
                // For example, typing "12,5" into X1 of the row whose CompId is 7 queues
                // PositionChanged(7, X1, "12,5"). Any parsing is left to the subscriber.
                this.gv_curves.BeginInvoke(new PropertyGridValueChanged(this.InvokePositionChangedEvent), compId, paramType, stringValue);
            }
            else if (marginPropertyChanged)
            {
                // Queued in the same way: ConditionChanged receives the component id, the start or
                // stop property, and the raw text.
                this.gv_curves.BeginInvoke(new ConditionValueChanged(this.InvokeConditionChangedEvent), compId, marginProperty, stringValue);
            }
        }

        /// <summary>
        /// Adds a new row to the table control
        /// </summary>
        /// <param name="tableViewData">instance of table view data</param>
        public void AddNewRow(TableViewData tableViewData)
        {
            // The list entry is added first, so Count - 1 is the index the new grid row will get.
            this.tableObjectList.Add(tableViewData);

            // Inserting a row and setting Selected both raise SelectionChanged. The flag stops
            // those from being reported as user selections.
            this.ignore_selection = true;
            // The array order must match the column order: the two button images, the mode name,
            // the four positions, the six motion values, then the eight limits.
            object[] obj = new object[]
            {
                Properties.Resources.ImageResource06,
                Properties.Resources.Add,
                tableViewData.DrawMode.ModeName,
                tableViewData.StartX.Val,
                tableViewData.StartY.Val,
                tableViewData.EndX.Val,
                tableViewData.EndY.Val,
                GetVal(tableViewData.StartVelocity),
                GetVal(tableViewData.StartAcceleration),
                GetVal(tableViewData.StartJerk),
                GetVal(tableViewData.EndVelocity),
                GetVal(tableViewData.EndAcceleration),
                GetVal(tableViewData.EndJerk),
                tableViewData.YMin.Val,
                tableViewData.YMax.Val,
                tableViewData.VMin.Val,
                tableViewData.VMax.Val,
                tableViewData.AMin.Val,
                tableViewData.AMax.Val,
                tableViewData.JMin.Val,
                tableViewData.JMax.Val,
                };
            // Inserting at the current count appends the row, which keeps grid rows and list
            // entries in the same order.
            this.gv_curves.Rows.Insert(this.gv_curves.Rows.Count, obj);
            // Grays the read-only cells of the new row, whose index is the last list index.
            this.SetReadOnlyCell(this.tableObjectList.Count - 1);
            // Applies the stored selection state to the new row. This assumes the grid has as many
            // rows as the list, which holds while rows are only added here.
            this.gv_curves.Rows[this.tableObjectList.Count - 1].Selected = tableViewData.IsSelected;
            this.ignore_selection = false;
        }

        /// <summary>
        /// Shows a resource text instead of a number for a value marked not applicable.
        /// </summary>
        private static object GetVal(Value value)
        {
            if (value.IsApplicable)
            {
                return value.Val;
            }
            else
            {
                return Properties.Resources.NotApplicable;
            }
        }

        /// <summary>
        /// Colors the read-only values of a row gray. It only ever sets gray, so cells whose Value
        /// is not read-only keep whatever color they already have. Editing is blocked separately by
        /// SetReadOnlyCell(int, int).
        /// </summary>
        private void SetReadOnlyCell(int rowIndex)
        {
            TableViewData t = this.tableObjectList[rowIndex];
            var color = Color.Gray;
            if (t.StartX.ReadOnly)
            {
                // Columns are found by Name, so these lines do not depend on the column order.
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["X0"].Index].Style.ForeColor = color;
            }

            if (t.StartY.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["Y0"].Index].Style.ForeColor = color;
            }

            if (t.EndX.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["X1"].Index].Style.ForeColor = color;
            }

            if (t.EndY.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["Y1"].Index].Style.ForeColor = color;
            }

            if (t.StartVelocity.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["V0"].Index].Style.ForeColor = color;
            }

            if (t.StartAcceleration.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["A0"].Index].Style.ForeColor = color;
            }

            if (t.StartJerk.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["J0"].Index].Style.ForeColor = color;
            }

            if (t.EndVelocity.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["V1"].Index].Style.ForeColor = color;
            }

            if (t.EndAcceleration.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["A1"].Index].Style.ForeColor = color;
            }

            if (t.EndJerk.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["J1"].Index].Style.ForeColor = color;
            }

            if (t.YMin.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["YMin"].Index].Style.ForeColor = color;
            }

            if (t.YMax.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["YMax"].Index].Style.ForeColor = color;
            }

            if (t.VMin.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["VMin"].Index].Style.ForeColor = color;
            }

            if (t.VMax.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["VMax"].Index].Style.ForeColor = color;
            }

            if (t.AMin.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["AMin"].Index].Style.ForeColor = color;
            }

            if (t.AMax.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["AMax"].Index].Style.ForeColor = color;
            }

            if (t.JMin.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["JMin"].Index].Style.ForeColor = color;
            }

            if (t.JMax.ReadOnly)
            {
                this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["JMax"].Index].Style.ForeColor = color;
            }
        }

        /// <summary>
        /// Removes a row from a table control
        /// </summary>
        /// <param name="compId">component id</param>
        public void RemoveRow(int compId)
        {
            // The grid row and the list entry are removed at the same index, which keeps the two
            // collections aligned.
            int index = this.GetRowIndex(compId);
            this.gv_curves.Rows.RemoveAt(index);
            this.tableObjectList.RemoveAt(index);
        }

        /// <summary>
        /// Clears all rows in the table control
        /// </summary>
        public void ClearAll()
        {
            // Clearing rows changes the selection. The flag stops that change from being sent as a
            // selection event with an empty list.
            this.ignore_selection = true;
            this.gv_curves.Rows.Clear();
            this.tableObjectList.Clear();
            this.ignore_selection = false;
        }

        /// <summary>
        /// get index of row by id
        /// </summary>
        /// <param name="compId">id of row</param>
        /// <returns>index of row or -1 if row not found </returns>
        private int GetRowIndex(int compId)
        {
            // Linear search by component id. If ids repeat, the first matching row wins.
            for (int i = 0; i < this.tableObjectList.Count; i++)
            {
                if (this.tableObjectList[i].CompId == compId)
                {
                    return i;
                }
            }

            // -1 means no row has this id.
            return -1;
        }

        private void DataGridViewCurveTable_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click starts editing the cell unless its value is read-only. The return
            // value is not used here.
            this.SetReadOnlyCell(e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// makes the cell the current cell and starts editing it if it is not read only
        /// </summary>
        /// <param name="rowIndex">index of row</param>
        /// <param name="columnIndex">index of column</param>
        /// <returns>true if the cell is read only</returns>
        private bool SetReadOnlyCell(int rowIndex, int columnIndex)
        {
            // Returns false without touching the current cell for the button and curve columns (0
            // to 2) and for row indexes outside the grid.
            if (rowIndex < 0 || rowIndex >= this.gv_curves.Rows.Count || columnIndex < 3)
            {
                return false;
            }

            // The cell is made current before BeginEdit, because BeginEdit edits the current cell.
            // This also raises CurrentCellChanged, which highlights the cell.
            this.gv_curves.CurrentCell = this.gv_curves.Rows[rowIndex].Cells[columnIndex];
            TableViewData t = this.tableObjectList[rowIndex];
            bool readOnly = false;
            // Maps the column index to the matching Value in the row's data. It must follow the
            // column order set in InitializeComponent.
            switch (columnIndex)
            {
                case 3:
                    readOnly = t.StartX.ReadOnly;
                    break;
                case 4:
                    readOnly = t.StartY.ReadOnly;
                    break;
                case 5:
                    readOnly = t.EndX.ReadOnly;
                    break;
                case 6:
                    readOnly = t.EndY.ReadOnly;
                    break;
                case 7:
                    readOnly = t.StartVelocity.ReadOnly;
                    break;
                case 8:
                    readOnly = t.StartAcceleration.ReadOnly;
                    break;
                case 9:
                    readOnly = t.StartJerk.ReadOnly;
                    break;
                case 10:
                    readOnly = t.EndVelocity.ReadOnly;
                    break;
                case 11:
                    readOnly = t.EndAcceleration.ReadOnly;
                    break;
                case 12:
                    readOnly = t.EndJerk.ReadOnly;
                    break;
                case 13:
                    readOnly = t.YMin.ReadOnly;
                    break;
                case 14:
                    readOnly = t.YMax.ReadOnly;
                    break;
                case 15:
                    readOnly = t.VMin.ReadOnly;
                    break;
                case 16:
                    readOnly = t.VMax.ReadOnly;
                    break;
                case 17:
                    readOnly = t.AMin.ReadOnly;
                    break;
                case 18:
                    readOnly = t.AMax.ReadOnly;
                    break;
                case 19:
                    readOnly = t.JMin.ReadOnly;
                    break;
                case 20:
                    readOnly = t.JMax.ReadOnly;
                    break;
            }

            // The grid only edits programmatically, so skipping BeginEdit here is what keeps
            // read-only cells from being edited.
            if (!readOnly)
            {
                this.gv_curves.BeginEdit(true);
            }

            return readOnly;
        }

        private void DataGridViewCurveTable_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // show context menu
            Point buttonContextMenu = new Point(Cursor.Position.X, Cursor.Position.Y);
            // The menu opens at the cursor's screen position whichever header was clicked, since
            // the menu covers every value column.
            this.contextMenuColumns.Show(buttonContextMenu);
        }

        /// <summary>
        /// click on the context menu itself
        /// </summary>
        /// <param name="sender">the context menu</param>
        /// <param name="e">event arguments</param>
        private void contextMenuColumns_Click(object sender, EventArgs e)
        {
            /* do nothing */
        }

        /// <summary>
        /// disables and enables the visibility of respective column
        /// </summary>
        /// <param name="sender">the clicked menu item</param>
        /// <param name="e">event arguments</param>
        private void Menu_Click(object sender, EventArgs e)
        {
            // Tag holds the column Name set in InitializeComponent. For example, ClmnYmin carries
            // "YMin", which shows or hides the YMin column.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            string columnName = item.Tag.ToString();

            // CheckOnClick toggles Checked before Click is raised, so the column's visibility
            // follows the new check state.
            this.gv_curves.Columns[columnName].Visible = item.Checked;
        }

        /// <summary>
        /// Do selection when any selection change is happening in the table
        /// </summary>
        private void Selection_Changed()
        {
            // The ids flagged as selected must be read before DeselectTableEntry clears the flags;
            // they become the deselected array.
            int[] selected = this.SelectTableEntry();

            this.DeselectTableEntry();

            // Marks each row now selected in the grid and collects its id. Rows past the end of
            // the list are skipped.
            foreach (DataGridViewRow row in this.gv_curves.SelectedRows)
            {
                if (this.tableObjectList.Count > row.Index)
                {
                    this.selIds.Add(this.tableObjectList[row.Index].CompId);
                    this.tableObjectList[row.Index].IsSelected = true;
                }
            }
            // Sends the new selection and the previous one. An id in both arrays appears twice: if
            // rows 1 and 2 were selected and row 3 is added, selected is [1,2,3] and deselected is
            // [1,2].
            this.gv_curves.BeginInvoke(new InvokeSelectionChangedEventInvoke(this.InvokeSelectGraphicalObject), this.selIds.ToArray(), selected);
        }

        /// <summary>
        /// Handles the selection when row is selected in graph
        /// </summary>
        /// <param name="ids">Selected ids from graph</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly")]
        public void SelectOrUnselect(ReadOnlyCollection<int> ids)
        {
            // Selection set from outside must not be echoed back as a SelectGraphicalObject event,
            // so the flag is raised for the whole method.
            this.ignore_selection = true;
            this.DeselectTableEntry();

            // An empty id collection clears the selection of every row. Otherwise only the listed
            // rows are selected, and other grid rows are left as they are.
            bool select = ids.Count > 0;// if TRUE select else unselect

            foreach (DataGridViewRow row in this.gv_curves.Rows)
            {
                if (this.tableObjectList.Count > row.Index)
                {
                    if (!select || ids.Contains(this.tableObjectList[row.Index].CompId))
                    {
                        this.tableObjectList[row.Index].IsSelected = select;
                        // Looks the row index up again by id. With unique ids this equals
                        // row.Index.
                        int index = this.GetRowIndex(this.tableObjectList[row.Index].CompId);
                        if (index != -1)
                        {
                            this.gv_curves.Rows[index].Selected = select;
                        }
                    }
                }
            }

            this.ignore_selection = false;
        }

        private void DataGridViewCurveTable_SelectionChanged(object sender, EventArgs e)
        {
            // Reports only selection changes made by the user; AddNewRow, ClearAll and
            // SelectOrUnselect set the flag while they change the selection.
            if (!this.ignore_selection)
            {
                this.Selection_Changed();
            }
        }

        /// <summary>
        /// clear selection list and deselect all
        /// </summary>
        private void DeselectTableEntry()
        {
            // Resets the id list and the IsSelected flag of every row. Grid selection is not
            // changed here.
            this.selIds.Clear();
            foreach (TableViewData t in this.tableObjectList)
            {
                t.IsSelected = false;
            }
        }

        /// <summary>
        /// fill id list of selection
        /// </summary>
        /// <returns>ids of the selected entries</returns>
        private int[] SelectTableEntry()
        {
            // Reuses selNormal and returns a copy of it, so the array the caller gets is not
            // changed by later calls.
            this.selNormal.Clear();
            foreach (TableViewData t in this.tableObjectList)
            {
                if (t.IsSelected)
                {
                    this.selNormal.Add(t.CompId);
                }
            }

            return this.selNormal.ToArray();
        }

        /// <summary>
        /// highlight cell
        /// </summary>
        /// <param name="sender">DataGridViewCurveTable</param>
        /// <param name="e">event arguments</param>
        private void DataGridViewCurveTable_CurrentCellChanged(object sender, EventArgs e)
        {
            // CurrentCell is null when the grid has no current cell, for example after all rows
            // are cleared.
            if (this.gv_curves.CurrentCell == null)
            {
                return;
            }

            if (this.lastclick != null)
            {
                // The previous cell receives the SelectionBackColor that the new current cell's
                // own style holds before it is changed below.
                this.lastclick.Style.SelectionBackColor = this.gv_curves.CurrentCell.Style.SelectionBackColor;
            }

            // Marks the current cell with its own selection color so it stands out within the
            // selected row.
            this.gv_curves.CurrentCell.Style.SelectionBackColor = Color.SandyBrown;
            this.lastclick = this.gv_curves.CurrentCell;
        }

        /// <summary>
        /// trigger for edit the cell
        /// </summary>
        /// <param name="sender">DataGridViewCurveTable</param>
        /// <param name="e">contains the key event information</param>
        private void DataGridViewCurveTable_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a current cell starts editing the same way a double-click does, including
            // the read-only check.
            if (e.KeyData == Keys.Enter && this.gv_curves.CurrentCell != null)
            {
                this.SetReadOnlyCell(this.gv_curves.CurrentCell.RowIndex, this.gv_curves.CurrentCell.ColumnIndex);
            }
        }

        /// <summary>
        /// gets table view data
        /// </summary>
        /// <param name="id">return table item with specified id</param>
        /// <returns>table item</returns>
        public TableViewData GetTableViewData(int id)
        {
            // Linear search by component id; returns the first match, or null if no row has the
            // id.
            for (int i = 0; i < this.tableObjectList.Count; i++)
            {
                if (this.tableObjectList[i].CompId == id)
                {
                    return this.tableObjectList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// RefreshDatagreedValues method
        /// </summary>
        /// <param name="tableData">The table data.</param>
        public void RefreshDatagreedValues(TableViewData tableData)
        {
            // The row must exist for this id. The stored list entry is not replaced; only the grid
            // cells take tableData's values.
            int rowIndex = this.GetRowIndex(tableData.CompId);
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["X0"].Index].Value = tableData.StartX.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["Y0"].Index].Value = tableData.StartY.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["X1"].Index].Value = tableData.EndX.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["Y1"].Index].Value = tableData.EndY.Val;
            // The motion columns receive Val directly rather than through GetVal, so a refresh
            // shows the number even when the value is marked not applicable.
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["V0"].Index].Value = tableData.StartVelocity.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["A0"].Index].Value = tableData.StartAcceleration.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["J0"].Index].Value = tableData.StartJerk.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["V1"].Index].Value = tableData.EndVelocity.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["A1"].Index].Value = tableData.EndAcceleration.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["J1"].Index].Value = tableData.EndJerk.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["YMin"].Index].Value = tableData.YMin.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["YMax"].Index].Value = tableData.YMax.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["VMin"].Index].Value = tableData.VMin.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["VMax"].Index].Value = tableData.VMax.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["AMin"].Index].Value = tableData.AMin.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["AMax"].Index].Value = tableData.AMax.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["JMin"].Index].Value = tableData.JMin.Val;
            this.gv_curves.Rows[rowIndex].Cells[this.gv_curves.Columns["JMax"].Index].Value = tableData.JMax.Val;
            // Grays the cells that are now read-only; cells that were gray before stay gray.
            this.SetReadOnlyCell(rowIndex);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the context menu, so disposing it releases the menu
            // together with the control.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableControl));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle14 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle15 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle16 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle17 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle18 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle19 = new DataGridViewCellStyle();
            this.gv_curves = new System.Windows.Forms.DataGridView();
            this.DeleteRow = new System.Windows.Forms.DataGridViewImageColumn();
            this.AddCurvePoints = new System.Windows.Forms.DataGridViewImageColumn();
            this.ChangeCurve = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.X0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Y0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.X1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Y1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.V0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.A0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.J0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.V1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.A1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.J1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.YMin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.YMax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VMin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VMax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AMin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AMax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.JMin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.JMax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuColumns = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.x0ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.y0ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.x1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.y1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.v0ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.a0ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.j0ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnV1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnA1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnJ1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnYmin = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnYMax = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnVMin = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnVMax = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnAMin = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnAMax = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnJMin = new System.Windows.Forms.ToolStripMenuItem();
            this.ClmnJMax = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.gv_curves)).BeginInit();
            this.contextMenuColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // gv_curves
            // 
            resources.ApplyResources(this.gv_curves, "gv_curves");
            this.gv_curves.AllowUserToAddRows = false;
            this.gv_curves.AllowUserToDeleteRows = false;
            this.gv_curves.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gv_curves.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DeleteRow,
            this.AddCurvePoints,
            this.ChangeCurve,
            this.X0,
            this.Y0,
            this.X1,
            this.Y1,
            this.V0,
            this.A0,
            this.J0,
            this.V1,
            this.A1,
            this.J1,
            this.YMin,
            this.YMax,
            this.VMin,
            this.VMax,
            this.AMin,
            this.AMax,
            this.JMin,
            this.JMax});
            this.gv_curves.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.gv_curves.Name = "gv_curves";
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.RoyalBlue;
            this.gv_curves.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.gv_curves.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gv_curves.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewActuatorProfile_CellClick);
            this.gv_curves.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCurveTable_CellDoubleClick);
            this.gv_curves.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCurveTable_CellEndEdit);
            this.gv_curves.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridViewCurveTable_CellFormatting);
            this.gv_curves.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DataGridViewCurveTable_ColumnHeaderMouseClick);
            this.gv_curves.CurrentCellChanged += new System.EventHandler(this.DataGridViewCurveTable_CurrentCellChanged);
            this.gv_curves.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.DataGridViewActuatorProfile_EditingControlShowing);
            this.gv_curves.SelectionChanged += new System.EventHandler(this.DataGridViewCurveTable_SelectionChanged);
            this.gv_curves.GotFocus += new System.EventHandler(this.TableControl_GotFocus);
            this.gv_curves.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataGridViewCurveTable_KeyDown);
            // 
            // DeleteRow
            // 
            this.DeleteRow.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.DeleteRow, "DeleteRow");
            this.DeleteRow.Name = "DeleteRow";
            // 
            // AddCurvePoints
            // 
            this.AddCurvePoints.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.AddCurvePoints, "AddCurvePoints");
            this.AddCurvePoints.Name = "AddCurvePoints";
            // 
            // ChangeCurve
            // 
            this.ChangeCurve.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            resources.ApplyResources(this.ChangeCurve, "ChangeCurve");
            this.ChangeCurve.Name = "ChangeCurve";
            this.ChangeCurve.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // X0
            // 
            this.X0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle2.Format = "N2";
            dataGridViewCellStyle2.NullValue = null;
            this.X0.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.X0, "X0");
            this.X0.Name = "X0";
            this.X0.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Y0
            // 
            this.Y0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle3.Format = "N2";
            dataGridViewCellStyle3.NullValue = null;
            this.Y0.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.Y0, "Y0");
            this.Y0.Name = "Y0";
            this.Y0.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // X1
            // 
            this.X1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle4.Format = "N2";
            dataGridViewCellStyle4.NullValue = null;
            this.X1.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.X1, "X1");
            this.X1.Name = "X1";
            this.X1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Y1
            // 
            this.Y1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle5.Format = "N2";
            dataGridViewCellStyle5.NullValue = null;
            this.Y1.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.Y1, "Y1");
            this.Y1.Name = "Y1";
            this.Y1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // V0
            // 
            this.V0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle6.Format = "N2";
            dataGridViewCellStyle6.NullValue = null;
            this.V0.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.V0, "V0");
            this.V0.Name = "V0";
            this.V0.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // A0
            // 
            this.A0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle7.Format = "N2";
            dataGridViewCellStyle7.NullValue = null;
            this.A0.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.A0, "A0");
            this.A0.Name = "A0";
            this.A0.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // J0
            // 
            this.J0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle8.Format = "N2";
            dataGridViewCellStyle8.NullValue = null;
            this.J0.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.J0, "J0");
            this.J0.Name = "J0";
            this.J0.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // V1
            // 
            this.V1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle9.Format = "N2";
            dataGridViewCellStyle9.NullValue = null;
            this.V1.DefaultCellStyle = dataGridViewCellStyle9;
            resources.ApplyResources(this.V1, "V1");
            this.V1.Name = "V1";
            this.V1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // A1
            // 
            this.A1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle10.Format = "N2";
            dataGridViewCellStyle10.NullValue = null;
            this.A1.DefaultCellStyle = dataGridViewCellStyle10;
            resources.ApplyResources(this.A1, "A1");
            this.A1.Name = "A1";
            this.A1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // J1
            // 
            this.J1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle11.Format = "N2";
            dataGridViewCellStyle11.NullValue = null;
            this.J1.DefaultCellStyle = dataGridViewCellStyle11;
            resources.ApplyResources(this.J1, "J1");
            this.J1.Name = "J1";
            this.J1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // YMin
            // 
            this.YMin.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle12.Format = "N2";
            dataGridViewCellStyle12.NullValue = null;
            this.YMin.DefaultCellStyle = dataGridViewCellStyle12;
            resources.ApplyResources(this.YMin, "YMin");
            this.YMin.Name = "YMin";
            this.YMin.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // YMax
            // 
            this.YMax.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle13.Format = "N2";
            dataGridViewCellStyle13.NullValue = null;
            this.YMax.DefaultCellStyle = dataGridViewCellStyle13;
            resources.ApplyResources(this.YMax, "YMax");
            this.YMax.Name = "YMax";
            this.YMax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // VMin
            // 
            this.VMin.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle14.Format = "N2";
            dataGridViewCellStyle14.NullValue = null;
            this.VMin.DefaultCellStyle = dataGridViewCellStyle14;
            resources.ApplyResources(this.VMin, "VMin");
            this.VMin.Name = "VMin";
            this.VMin.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // VMax
            // 
            this.VMax.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle15.Format = "N2";
            dataGridViewCellStyle15.NullValue = null;
            this.VMax.DefaultCellStyle = dataGridViewCellStyle15;
            resources.ApplyResources(this.VMax, "VMax");
            this.VMax.Name = "VMax";
            this.VMax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // AMin
            // 
            this.AMin.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle16.Format = "N2";
            dataGridViewCellStyle16.NullValue = null;
            this.AMin.DefaultCellStyle = dataGridViewCellStyle16;
            resources.ApplyResources(this.AMin, "AMin");
            this.AMin.Name = "AMin";
            this.AMin.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // AMax
            // 
            this.AMax.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle17.Format = "N2";
            dataGridViewCellStyle17.NullValue = null;
            this.AMax.DefaultCellStyle = dataGridViewCellStyle17;
            resources.ApplyResources(this.AMax, "AMax");
            this.AMax.Name = "AMax";
            this.AMax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // JMin
            // 
            this.JMin.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle18.Format = "N2";
            dataGridViewCellStyle18.NullValue = null;
            this.JMin.DefaultCellStyle = dataGridViewCellStyle18;
            resources.ApplyResources(this.JMin, "JMin");
            this.JMin.Name = "JMin";
            this.JMin.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // JMax
            // 
            this.JMax.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            dataGridViewCellStyle19.Format = "N2";
            dataGridViewCellStyle19.NullValue = null;
            this.JMax.DefaultCellStyle = dataGridViewCellStyle19;
            resources.ApplyResources(this.JMax, "JMax");
            this.JMax.Name = "JMax";
            this.JMax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuColumns
            // 
            resources.ApplyResources(this.contextMenuColumns, "contextMenuColumns");
            this.contextMenuColumns.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.x0ToolStripMenuItem,
            this.y0ToolStripMenuItem,
            this.x1ToolStripMenuItem,
            this.y1ToolStripMenuItem,
            this.v0ToolStripMenuItem,
            this.a0ToolStripMenuItem,
            this.j0ToolStripMenuItem,
            this.ClmnV1,
            this.ClmnA1,
            this.ClmnJ1,
            this.ClmnYmin,
            this.ClmnYMax,
            this.ClmnVMin,
            this.ClmnVMax,
            this.ClmnAMin,
            this.ClmnAMax,
            this.ClmnJMin,
            this.ClmnJMax});
            this.contextMenuColumns.Name = "contextMenuColumns";
            this.contextMenuColumns.ShowCheckMargin = true;
            this.contextMenuColumns.ShowImageMargin = false;
            this.contextMenuColumns.Click += new System.EventHandler(this.contextMenuColumns_Click);
            // 
            // x0ToolStripMenuItem
            // 
            resources.ApplyResources(this.x0ToolStripMenuItem, "x0ToolStripMenuItem");
            this.x0ToolStripMenuItem.Checked = true;
            this.x0ToolStripMenuItem.CheckOnClick = true;
            this.x0ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.x0ToolStripMenuItem.Name = "x0ToolStripMenuItem";
            this.x0ToolStripMenuItem.Tag = "X0";
            this.x0ToolStripMenuItem.Click += new System.EventHandler(this.Menu_Click);
            // 
            // y0ToolStripMenuItem
            // 
            resources.ApplyResources(this.y0ToolStripMenuItem, "y0ToolStripMenuItem");
            this.y0ToolStripMenuItem.Checked = true;
            this.y0ToolStripMenuItem.CheckOnClick = true;
            this.y0ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.y0ToolStripMenuItem.Name = "y0ToolStripMenuItem";
            this.y0ToolStripMenuItem.Tag = "Y0";
            this.y0ToolStripMenuItem.Click += new System.EventHandler(this.Menu_Click);
            // 
            // x1ToolStripMenuItem
            // 
            resources.ApplyResources(this.x1ToolStripMenuItem, "x1ToolStripMenuItem");
            this.x1ToolStripMenuItem.Checked = true;
            this.x1ToolStripMenuItem.CheckOnClick = true;
            this.x1ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.x1ToolStripMenuItem.Name = "x1ToolStripMenuItem";
            this.x1ToolStripMenuItem.Tag = "X1";
            this.x1ToolStripMenuItem.Click += new System.EventHandler(this.Menu_Click);
            // 
            // y1ToolStripMenuItem
            // 
            resources.ApplyResources(this.y1ToolStripMenuItem, "y1ToolStripMenuItem");
            this.y1ToolStripMenuItem.Checked = true;
            this.y1ToolStripMenuItem.CheckOnClick = true;
            this.y1ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.y1ToolStripMenuItem.Name = "y1ToolStripMenuItem";
            this.y1ToolStripMenuItem.Tag = "Y1";
            this.y1ToolStripMenuItem.Click += new System.EventHandler(this.Menu_Click);
            // 
            // v0ToolStripMenuItem
            // 
            resources.ApplyResources(this.v0ToolStripMenuItem, "v0ToolStripMenuItem");
            this.v0ToolStripMenuItem.Checked = true;
            this.v0ToolStripMenuItem.CheckOnClick = true;
            this.v0ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.v0ToolStripMenuItem.Name = "v0ToolStripMenuItem";
            this.v0ToolStripMenuItem.Tag = "V0";
            this.v0ToolStripMenuItem.Click += new System.EventHandler(this.Menu_Click);
            // 
            // a0ToolStripMenuItem
            // 
            resources.ApplyResources(this.a0ToolStripMenuItem, "a0ToolStripMenuItem");
            this.a0ToolStripMenuItem.Checked = true;
            this.a0ToolStripMenuItem.CheckOnClick = true;
            this.a0ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.a0ToolStripMenuItem.Name = "a0ToolStripMenuItem";
            this.a0ToolStripMenuItem.Tag = "A0";
            this.a0ToolStripMenuItem.Click += new System.EventHandler(this.Menu_Click);
            // 
            // j0ToolStripMenuItem
            // 
            resources.ApplyResources(this.j0ToolStripMenuItem, "j0ToolStripMenuItem");
            this.j0ToolStripMenuItem.Checked = true;
            this.j0ToolStripMenuItem.CheckOnClick = true;
            this.j0ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.j0ToolStripMenuItem.Name = "j0ToolStripMenuItem";
            this.j0ToolStripMenuItem.Tag = "J0";
            this.j0ToolStripMenuItem.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnV1
            // 
            resources.ApplyResources(this.ClmnV1, "ClmnV1");
            this.ClmnV1.Checked = true;
            this.ClmnV1.CheckOnClick = true;
            this.ClmnV1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnV1.Name = "ClmnV1";
            this.ClmnV1.Tag = "V1";
            this.ClmnV1.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnA1
            // 
            resources.ApplyResources(this.ClmnA1, "ClmnA1");
            this.ClmnA1.Checked = true;
            this.ClmnA1.CheckOnClick = true;
            this.ClmnA1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnA1.Name = "ClmnA1";
            this.ClmnA1.Tag = "A1";
            this.ClmnA1.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnJ1
            // 
            resources.ApplyResources(this.ClmnJ1, "ClmnJ1");
            this.ClmnJ1.Checked = true;
            this.ClmnJ1.CheckOnClick = true;
            this.ClmnJ1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnJ1.Name = "ClmnJ1";
            this.ClmnJ1.Tag = "J1";
            this.ClmnJ1.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnYmin
            // 
            resources.ApplyResources(this.ClmnYmin, "ClmnYmin");
            this.ClmnYmin.Checked = true;
            this.ClmnYmin.CheckOnClick = true;
            this.ClmnYmin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnYmin.Name = "ClmnYmin";
            this.ClmnYmin.Tag = "YMin";
            this.ClmnYmin.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnYMax
            // 
            resources.ApplyResources(this.ClmnYMax, "ClmnYMax");
            this.ClmnYMax.Checked = true;
            this.ClmnYMax.CheckOnClick = true;
            this.ClmnYMax.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnYMax.Name = "ClmnYMax";
            this.ClmnYMax.Tag = "YMax";
            this.ClmnYMax.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnVMin
            // 
            resources.ApplyResources(this.ClmnVMin, "ClmnVMin");
            this.ClmnVMin.Checked = true;
            this.ClmnVMin.CheckOnClick = true;
            this.ClmnVMin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnVMin.Name = "ClmnVMin";
            this.ClmnVMin.Tag = "VMin";
            this.ClmnVMin.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnVMax
            // 
            resources.ApplyResources(this.ClmnVMax, "ClmnVMax");
            this.ClmnVMax.Checked = true;
            this.ClmnVMax.CheckOnClick = true;
            this.ClmnVMax.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnVMax.Name = "ClmnVMax";
            this.ClmnVMax.Tag = "VMax";
            this.ClmnVMax.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnAMin
            // 
            resources.ApplyResources(this.ClmnAMin, "ClmnAMin");
            this.ClmnAMin.Checked = true;
            this.ClmnAMin.CheckOnClick = true;
            this.ClmnAMin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnAMin.Name = "ClmnAMin";
            this.ClmnAMin.Tag = "AMin";
            this.ClmnAMin.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnAMax
            // 
            resources.ApplyResources(this.ClmnAMax, "ClmnAMax");
            this.ClmnAMax.Checked = true;
            this.ClmnAMax.CheckOnClick = true;
            this.ClmnAMax.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnAMax.Name = "ClmnAMax";
            this.ClmnAMax.Tag = "AMax";
            this.ClmnAMax.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnJMin
            // 
            resources.ApplyResources(this.ClmnJMin, "ClmnJMin");
            this.ClmnJMin.Checked = true;
            this.ClmnJMin.CheckOnClick = true;
            this.ClmnJMin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnJMin.Name = "ClmnJMin";
            this.ClmnJMin.Tag = "JMin";
            this.ClmnJMin.Click += new System.EventHandler(this.Menu_Click);
            // 
            // ClmnJMax
            // 
            resources.ApplyResources(this.ClmnJMax, "ClmnJMax");
            this.ClmnJMax.Checked = true;
            this.ClmnJMax.CheckOnClick = true;
            this.ClmnJMax.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClmnJMax.Name = "ClmnJMax";
            this.ClmnJMax.Tag = "JMax";
            this.ClmnJMax.Click += new System.EventHandler(this.Menu_Click);
            // 
            // TableControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gv_curves);
            this.Name = "TableControl";
            ((System.ComponentModel.ISupportInitialize)(this.gv_curves)).EndInit();
            this.contextMenuColumns.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Table Objects

        /// <summary>
        /// Adds a curve type to the drop down list of the curve column
        /// </summary>
        /// <param name="mode">CurveType</param>
        private void FillCurves(GraphDrawMode mode)
        {
            // Adds the mode's display name as a combo box item. ComboBox_SelectedIndexChanged
            // later matches the chosen name against ModeName.
            this.ChangeCurve.Items.Add(mode.ModeName);
        }

        #endregion Table Objects
    }
}
