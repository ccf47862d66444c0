/*
 * Defines a typed DataTable named Curves that holds only an auto-numbered Curves_Id key, which
 * serves as the parent value that Curve rows point to. InitClass builds the single column and its
 * primary-key constraint during construction. NewRowFromBuilder and GetRowType make the table
 * produce CurvesRow objects.
 */
using System;

namespace Lanrovel.Motion.Implementations.View.Entities {
    using System.Data;
    using System.CodeDom.Compiler;

    /// <summary>
    ///Represents the strongly named DataTable class.
    ///</summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237: MarkISerializableTypesWithSerializable")]
    public sealed class CurvesDataTable : global::System.Data.TypedTableBase<CurvesRow> {
        #region Constructors
        public CurvesDataTable()
        {
            this.TableName = "Curves";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        #endregion

        #region Instance

        /// <summary>
        ///Gets the strongly typed DataColumn for the Curves_Id field.
        ///</summary>
        public DataColumn CurvesIdColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the number of CurvesRow instances contained in the given CurvesDataTable instance.
        ///</summary>
        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        /// <summary>
        ///Gets the CurvesRow at the given index from the given CurvesDataTable instance.
        ///</summary>
        public CurvesRow this[int index] {
            get {
                return ((CurvesRow)(this.Rows[index]));
            }
        }
        
        public void AddCurvesRow(CurvesRow row) {
            this.Rows.Add(row);
        }
        
        /// <summary>
        /// The one-slot null array leaves the generated Curves_Id untouched, so each call just adds
        /// a row with the next number: 0 on an empty table, then 1, 2 and so on.
        /// </summary>
        public CurvesRow AddCurvesRow() {
            CurvesRow rowCurvesRow = ((CurvesRow)(this.NewRow()));
            object[] columnValuesArray = new object[] {
                    null};
            rowCurvesRow.ItemArray = columnValuesArray;
            this.Rows.Add(rowCurvesRow);
            return rowCurvesRow;
        }
        
        public CurvesRow NewCurvesRow() {
            return ((CurvesRow)(this.NewRow()));
        }
        
        public void RemoveCurvesRow(CurvesRow row) {
            this.Rows.Remove(row);
        }
        
        /// <summary>
        /// Makes NewRow return CurvesRow, which the casts in AddCurvesRow and NewCurvesRow rely on.
        /// </summary>
        protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
            return new CurvesRow(builder);
        }

        protected override global::System.Type GetRowType() {
            return typeof(CurvesRow);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Looks up Curves_Id again by name; if the column is absent, the property becomes null.
        /// </summary>
        internal void InitVars() {
            this.CurvesIdColumn = base.Columns["Curves_Id"];
        }

        /// <summary>
        /// The unique constraint is marked as primary key. AutoIncrement, with its default seed 0
        /// and step 1, fills this non-nullable key for each new row. The column is Hidden for XML
        /// mapping.
        /// </summary>
        private void InitClass() {
            this.CurvesIdColumn = new global::System.Data.DataColumn("Curves_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            base.Columns.Add(this.CurvesIdColumn);
            this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.CurvesIdColumn}, true));
            this.CurvesIdColumn.AutoIncrement = true;
            this.CurvesIdColumn.AllowDBNull = false;
            this.CurvesIdColumn.Unique = true;
        }
        #endregion
    }
}
