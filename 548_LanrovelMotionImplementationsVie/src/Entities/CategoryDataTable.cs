/*
 * Defines a typed DataTable named Category that holds a category Name, an auto-numbered
 * Category_Id key and a Categories_Id link to its containing Categories row. InitClass builds the
 * schema once inside BeginInit and EndInit, and NewRowFromBuilder and GetRowType make the table
 * produce CategoryRow objects. Rows are added either whole through AddCategoryRow(DataRow) or
 * built from a name and a parent row by the other overload.
 */
namespace Lanrovel.Motion.Implementations.View.Entities {
    using System;
    using System.Data;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <summary>
    /// Represents the strongly named DataTable class.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237: MarkISerializableTypesWithSerializable")]
    public sealed class CategoryDataTable : global::System.Data.TypedTableBase<CategoryRow>
    {  
        #region Constructor
        public CategoryDataTable()
        {
            this.TableName = "Category";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        #endregion

        #region Instance
        /// <summary>
        ///Gets the strongly typed DataColumn for the Name field.
        ///</summary>
        public DataColumn NameColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the strongly typed DataColumn for the Category_Id field.
        ///</summary>
        public DataColumn CategoryIdColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the strongly typed DataColumn for the Categories_Id field.
        ///</summary>
        public DataColumn CategoriesIdColumn {
            get;
            private set;
        }
        
        /// <summary>
        ///Gets the number of CategoryRow instances contained in the given CategoryDataTable instance.
        ///</summary>
        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        /// <summary>
        ///Gets the CategoryRow at the given index from the given CategoryDataTable instance.
        ///</summary>
        public CategoryRow this[int index] {
            get {
                return ((CategoryRow)(this.Rows[index]));
            }
        }

        /// <summary>
        /// Adds a row that was already created and accepts any DataRow; the base collection rejects
        /// a row that belongs to another table.
        /// </summary>
        public void AddCategoryRow(global::System.Data.DataRow row) {
            this.Rows.Add(row);
        }
        
        public CategoryRow AddCategoryRow(string name, global::System.Data.DataRow parentCategoriesRowByCategoriesCategory) {
            CategoryRow rowCategoryRow = ((CategoryRow)(this.NewRow()));
            object[] columnValuesArray = new object[] {
                    name,
                    null,
                    null};
            if ((parentCategoriesRowByCategoriesCategory != null)) {
                columnValuesArray[2] = parentCategoriesRowByCategoriesCategory[0];
            }
            rowCategoryRow.ItemArray = columnValuesArray;
            this.Rows.Add(rowCategoryRow);
            return rowCategoryRow;
        }
        
        public void RemoveCategoryRow(CategoryRow row) {
            this.Rows.Remove(row);
        }
        #endregion

        /// <summary>
        /// Rebinds the three column properties by name; any name missing from Columns leaves its
        /// property null.
        /// </summary>
        internal void InitVars() {
            this.NameColumn = base.Columns["Name"];
            this.CategoryIdColumn = base.Columns["Category_Id"];
            this.CategoriesIdColumn = base.Columns["Categories_Id"];
        }

        protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
            return new CategoryRow(builder);
        }

        /// <summary>
        /// Returning CategoryRow lets DataTable build CategoryRow[] arrays, such as those
        /// GetChildRows returns.
        /// </summary>
        protected override global::System.Type GetRowType() {
            return typeof(CategoryRow);
        }

        /// <summary>
        /// Name maps to an XML attribute with an empty namespace, and both id columns are Hidden.
        /// The primary-key unique constraint, AutoIncrement and AllowDBNull false together give
        /// each row a distinct, non-null Category_Id that starts at 0.
        /// </summary>
        private void InitClass() {
            this.NameColumn = new global::System.Data.DataColumn("Name", typeof(string), null, global::System.Data.MappingType.Attribute);
            base.Columns.Add(this.NameColumn);
            this.CategoryIdColumn = new global::System.Data.DataColumn("Category_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            base.Columns.Add(this.CategoryIdColumn);
            this.CategoriesIdColumn = new global::System.Data.DataColumn("Categories_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            base.Columns.Add(this.CategoriesIdColumn);
            this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.CategoryIdColumn}, true));
            this.NameColumn.Namespace = "";
            this.CategoryIdColumn.AutoIncrement = true;
            this.CategoryIdColumn.AllowDBNull = false;
            this.CategoryIdColumn.Unique = true;
        }
    }
}
