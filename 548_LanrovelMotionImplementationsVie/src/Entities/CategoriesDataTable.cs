/*
 * Defines a typed DataTable named Categories whose rows carry an auto-numbered Categories_Id key
 * and a View_Id link value. The constructor builds the schema once through InitClass between
 * BeginInit and EndInit. The NewRowFromBuilder and GetRowType overrides make every row the table
 * creates a CategoriesRow. AddCategoriesRow(DataRow) creates, fills and attaches a row in one
 * call. NewCategoriesRow only creates a detached row, which the caller fills and passes to the
 * other AddCategoriesRow overload.
 */
namespace Lanrovel.Motion.Implementations.View.Entities {
    using System;
    using System.Data;
    using System.CodeDom.Compiler;
    
    
    /// <summary>
    ///Represents the strongly named DataTable class.
    ///</summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237: MarkISerializableTypesWithSerializable")]
    public sealed class CategoriesDataTable : global::System.Data.TypedTableBase<CategoriesRow> {
        #region Constructor
        public CategoriesDataTable()
        {
            TableName = "Categories";
            BeginInit();
            InitClass();
            EndInit();
        }
        #endregion

        #region Instancex
        /// <summary>
        ///Gets the strongly typed DataColumn for the CategoriesId field.
        ///</summary>
        public DataColumn CategoriesIdColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the strongly typed DataColumn for the View_Id field.
        ///</summary>
        public DataColumn ViewIdColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the number of CategoriesRow instances contained in the given CategoriesDataTable instance.
        ///</summary>
        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        /// <summary>
        ///Gets the CategoriesRow at the given index from the given CategoriesDataTable instance.
        ///</summary>
        public CategoriesRow this[int index] {
            get {
                return ((CategoriesRow)(this.Rows[index]));
            }
        }
        
        public void AddCategoriesRow(CategoriesRow row) {
            this.Rows.Add(row);
        }
        
        /// <summary>
        /// Null entries in ItemArray leave the values NewRow gave the row, so Categories_Id keeps
        /// its generated number. With no parent, View_Id stays DBNull; with one, the parent's
        /// column at index 1 is copied into View_Id. Example: on an empty table the first call
        /// yields Categories_Id 0, since AutoIncrement starts at its default seed 0 and steps by 1.
        /// </summary>
        public CategoriesRow AddCategoriesRow(global::System.Data.DataRow parentViewRowByViewCategories) {
            CategoriesRow rowCategoriesRow = ((CategoriesRow)(this.NewRow()));
            object[] columnValuesArray = new object[] {
                    null,
                    null};
            if ((parentViewRowByViewCategories != null)) {
                columnValuesArray[1] = parentViewRowByViewCategories[1];
            }
            rowCategoriesRow.ItemArray = columnValuesArray;
            this.Rows.Add(rowCategoriesRow);
            return rowCategoriesRow;
        }
        
        public CategoriesRow NewCategoriesRow() {
            return ((CategoriesRow)(this.NewRow()));
        }
        
        public void RemoveCategoriesRow(CategoriesRow row) {
            this.Rows.Remove(row);
        }
        
        /// <summary>
        /// Makes NewRow construct CategoriesRow instances, which the casts in NewCategoriesRow and
        /// AddCategoriesRow rely on.
        /// </summary>
        protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
            return new CategoriesRow(builder);
        }

        /// <summary>
        /// Lets DataTable create row arrays typed as CategoriesRow[], such as those returned by
        /// GetChildRows.
        /// </summary>
        protected override global::System.Type GetRowType() {
            return typeof(CategoriesRow);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Re-reads both column properties by name from Columns; a name that is not present sets
        /// its property to null.
        /// </summary>
        internal void InitVars() {
            this.CategoriesIdColumn = base.Columns["Categories_Id"];
            this.ViewIdColumn = base.Columns["View_Id"];
        }

        /// <summary>
        /// Both columns use MappingType.Hidden for XML mapping. The unique constraint is flagged as
        /// primary key, which makes Categories_Id the table's key. AllowDBNull false is met because
        /// AutoIncrement supplies a value to each new row.
        /// </summary>
        private void InitClass() {
            this.CategoriesIdColumn = new global::System.Data.DataColumn("Categories_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            base.Columns.Add(this.CategoriesIdColumn);
            this.ViewIdColumn = new global::System.Data.DataColumn("View_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            base.Columns.Add(this.ViewIdColumn);
            this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.CategoriesIdColumn}, true));
            this.CategoriesIdColumn.AutoIncrement = true;
            this.CategoriesIdColumn.AllowDBNull = false;
            this.CategoriesIdColumn.Unique = true;
        }
        #endregion
    }
}
