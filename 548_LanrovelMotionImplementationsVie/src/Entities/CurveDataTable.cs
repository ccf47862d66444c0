/*
 * Defines a typed DataTable named Curve whose rows store a text Description, a string ModelTypeKey
 * and a Curves_Id value linking each curve to a row of the Curves table. The constructor builds
 * the columns through InitClass between BeginInit and EndInit. The NewRowFromBuilder and
 * GetRowType overrides make the table hand out CurveRow objects. AddCurveRow(description,
 * modelTypeKey, parent) creates and attaches a filled row, whereas NewCurveRow returns a detached
 * row for the other AddCurveRow overload.
 */
using System;

namespace Lanrovel.Motion.Implementations.View.Entities {
    using System.Data;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <summary>
    ///Represents the strongly named DataTable class.
    ///</summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237: MarkISerializableTypesWithSerializable")]
    public sealed class CurveDataTable : global::System.Data.TypedTableBase<CurveRow> {

        public CurveDataTable() {
            this.TableName = "Curve";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        #region Instance

        /// <summary>
        ///Gets the strongly typed DataColumn for the Description field.
        ///</summary>
        public DataColumn DescriptionColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the strongly typed DataColumn for the ModelTypeKey field.
        ///</summary>
        public DataColumn ModelTypeKeyColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the strongly typed DataColumn for the Curves_Id field.
        ///</summary>
        public DataColumn CurvesIdColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the number of CurveRow instances contained in the given CurveDataTable instance.
        ///</summary>
        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        /// <summary>
        ///Gets the CurveRow at the given index from the given CurveDataTable instance.
        ///</summary>
        public CurveRow this[int index] {
            get {
                return ((CurveRow)(this.Rows[index]));
            }
        }
        
        public void AddCurveRow(CurveRow row) {
            this.Rows.Add(row);
        }
        
        /// <summary>
        /// Slots follow the column order Description, ModelTypeKey, Curves_Id. The parent's first
        /// column, its Curves_Id, fills the third slot. Without a parent, ItemArray skips that null
        /// and Curves_Id stays DBNull. Example: key 2 with a parent whose Curves_Id is 0 stores
        /// ModelTypeKey 2 and Curves_Id 0.
        /// </summary>
        public CurveRow AddCurveRow(string description, string modelTypeKey, global::System.Data.DataRow parentCurvesRowByCurvesCurve) {
            CurveRow rowCurveRow = ((CurveRow)(this.NewRow()));
            object[] columnValuesArray = new object[] {
                    description,
                    modelTypeKey,
                    null};
            if ((parentCurvesRowByCurvesCurve != null)) {
                columnValuesArray[2] = parentCurvesRowByCurvesCurve[0];
            }
            rowCurveRow.ItemArray = columnValuesArray;
            this.Rows.Add(rowCurveRow);
            return rowCurveRow;
        }
        
        public void RemoveCurveRow(CurveRow row) {
            this.Rows.Remove(row);
        }
        
        public CurveRow NewCurveRow() {
            return ((CurveRow)(this.NewRow()));
        }
        
        /// <summary>
        /// Makes NewRow return CurveRow, so the casts in NewCurveRow and AddCurveRow hold.
        /// </summary>
        protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
            return new CurveRow(builder);
        }

        /// <summary>
        /// Lets the base table create arrays typed as CurveRow[], which is what
        /// CurvesRow.GetCurveRows casts the result of GetChildRows to.
        /// </summary>
        protected override global::System.Type GetRowType() {
            return typeof(CurveRow);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reassigns the column properties by looking up their names in Columns; an absent name
        /// yields null.
        /// </summary>
        internal void InitVars() {
            this.DescriptionColumn = base.Columns["Description"];
            this.ModelTypeKeyColumn = base.Columns["ModelTypeKey"];
            this.CurvesIdColumn = base.Columns["Curves_Id"];
        }

        /// <summary>
        /// No key, constraint or auto-numbering is defined here, so identical rows are accepted.
        /// Description and ModelTypeKey serialize as XML attributes with an empty namespace, and
        /// Curves_Id is Hidden.
        /// </summary>
        private void InitClass() {
            this.DescriptionColumn = new global::System.Data.DataColumn("Description", typeof(string), null, global::System.Data.MappingType.Attribute);
            base.Columns.Add(this.DescriptionColumn);
            this.ModelTypeKeyColumn = new global::System.Data.DataColumn("ModelTypeKey", typeof(string), null, global::System.Data.MappingType.Attribute);
            base.Columns.Add(this.ModelTypeKeyColumn);
            this.CurvesIdColumn = new global::System.Data.DataColumn("Curves_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            base.Columns.Add(this.CurvesIdColumn);
            this.DescriptionColumn.Namespace = "";
            this.ModelTypeKeyColumn.Namespace = "";
        }
        #endregion
    }
}
