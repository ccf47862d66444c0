using System;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// Represents a column in a table control.
    /// <remarks>
    /// Added an internal property 'DataType' which will work when the column-type is STRING.
    /// The value of this property will be assigned to DatagridviewCell-Type, when the Column.ColumnType is set to STRING. 
    /// But the default behavior is STRING is mapped to DataGridViewTextBoxCell.
    /// </remarks>
    /// </summary>
    public class Column
    {
        /// <summary>
        /// Set only by the constructors that take an items array; every other constructor leaves it
        /// null.
        /// </summary>
        private readonly string[] items = null;

        private string columnName;

        private string columnHeaderText;

        private int columnIndex;

        private ColumnDataType columnType;

        private PerformActionCallback performActionCallback;

        private EventHandler<DataValidatingEventArgs> dataValidationHandler;

        private string columnToolTipText;

        private bool isVisibleInMenuStrip;


        /// <summary>
        /// A new column sorts ascending unless SortOrder is changed.
        /// </summary>
        private SortDirection columnSortOrder = SortDirection.Ascending;

        private bool isColumnReadonly;

        private bool isColumnSelect;

        private Func<string, string, int> comparer;

        private Type preferredCellType;

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="index">The index of the column.</param>
        public Column(int index) : this(string.Empty, index, ColumnDataType.String)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="index">The index of the column.</param>
        /// <param name="type">The type of the column.</param>
        public Column(int index, ColumnDataType type) : this(string.Empty, index, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <param name="index">The index of the column.</param>
        /// <param name="type">The type of the column.</param>
        public Column(string name, int index, ColumnDataType type)
        {
            this.Name = name;
            this.Index = index;
            this.ColumnType = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <param name="index">The index of the column.</param>
        /// <param name="items">A string array containing the items for the column.</param>
        public Column(string name, int index, string[] items)
        {
            this.Name = name;
            this.Index = index;
            this.ColumnType = ColumnDataType.StringArray;
            // The column type is forced to StringArray whenever items are given, whatever the
            // caller might expect.
            this.items = items;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <param name="index">The index of the column.</param>
        /// <param name="items">A string array containing the items for the column.</param>
        /// <param name="callback">The callback method for the column, executed when CellDoubleClicked event is executed</param>
        public Column(string name, int index, string[] items, PerformActionCallback callback) : this(name, index, items)
        {
            // Chains to the items constructor first, so Name, Index, ColumnType and items are set
            // before the callback is stored.
            this.Callback = callback;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <param name="index">The index of the column.</param>
        /// <param name="type">The type of the column.</param>
        /// <param name="callback">The callback method for the column, executed when CellDoubleClicked event is executed</param>
        public Column(string name, int index, ColumnDataType type, PerformActionCallback callback)
        : this(name, index, type)
        {
            // Chains to the typed constructor first, so the callback is the last thing set.
            this.Callback = callback;
        }

        /// <summary>
        /// Gets the name of the column.
        /// </summary>
        /// <value>The name of the column.</value>
        public string Name
        {
            get { return this.columnName; }
            private set { this.columnName = value; }
        }

        /// <summary>
        /// Gets or sets the header text of the column.
        /// </summary>
        public string HeaderText
        {
            get { return this.columnHeaderText; }
            set { this.columnHeaderText = value; }
        }

        /// <summary>
        /// Gets the index of the column.
        /// </summary>
        /// <value>The index of the column.</value>
        public int Index
        {
            get { return this.columnIndex; }
            private set { this.columnIndex = value; }
        }

        /// <summary>
        /// Gets the type of the column.
        /// </summary>
        /// <value>The type of the column.</value>
        public ColumnDataType ColumnType
        {
            get { return this.columnType; }
            private set { this.columnType = value; }
        }

        /// <summary>
        /// Gets the callback method for the column, executed when CellDoubleClicked event is executed
        /// </summary>
        public PerformActionCallback Callback
        {
            get { return this.performActionCallback; }
            private set { this.performActionCallback = value; }
        }

        /// <summary>
        /// Gets or Sets the callback method for the column for Data validation, executed when the cell loses focus
        /// </summary>
        public EventHandler<DataValidatingEventArgs> DataValidationHandler
        {
            get { return this.dataValidationHandler; }
            set { this.dataValidationHandler = value; }
        }

        /// <summary>
        /// Gets or sets the ToolTipText property of the Table-Control.
        /// </summary>
        public string ToolTipText
        {
            get { return this.columnToolTipText; }
            set { this.columnToolTipText = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Column is visible in right click / ContextMenu
        /// </summary>
        public bool IsVisibleInMenuStrip
        {
            get { return this.isVisibleInMenuStrip; }
            set { this.isVisibleInMenuStrip = value; }
        }

        /// <summary>
        /// Gets or sets the column sort order.
        /// </summary>
        /// <value>The column sort order.</value>
        public SortDirection SortOrder
        {
            get { return this.columnSortOrder; }
            set { this.columnSortOrder = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this column is read only
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get { return this.isColumnReadonly; }
            set { this.isColumnReadonly = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is column select.
        /// </summary>
        public bool IsColumnSelect
        {
            get { return this.isColumnSelect; }
            set { this.isColumnSelect = value; }
        }

        /// <summary>
        /// Gets or sets the Comparer used for sorting the records. If it is not set then the default comparer is used.
        /// </summary>
        public Func<string, string, int> Comparer
        {
            // Null means the sorter falls back to a culture-aware string comparison of the cell
            // texts.
            get { return this.comparer; }
            set { this.comparer = value; }
        }
        /// <summary>
        /// Internal Property added to set cell-type if corresponding
        /// column type is STRING.
        /// </summary>
        internal Type DataType
        {
            // Null unless set; only used when the column type is String, otherwise the value is
            // ignored.
            get { return this.preferredCellType ; }
            set { this.preferredCellType = value; }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <returns>A string array containing the items.</returns>
        internal string[] GetItems()
        {
            // Returns a copy, so callers can change the returned array without touching the
            // column's items; throws if the column was built without an items array.
            return (string[])this.items.Clone();
        }
    }
}
