#pragma warning disable 1591

namespace Lanrovel.Motion.Implementations.View.Entities {
    
    
    /// <summary>
    ///Represents the strongly named DataTable class.
    ///</summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public sealed class ViewsDataTable : global::System.Data.TypedTableBase<ViewsRow> {
        
        public ViewsDataTable() {
            this.TableName = "Views";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        public global::System.Data.DataColumn ViewsIdColumn { get; private set; }

        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        public ViewsRow this[int index] {
            get {
                return ((ViewsRow)(this.Rows[index]));
            }
        }
        
        public void AddViewsRow(ViewsRow row) {
            this.Rows.Add(row);
        }
        
        public ViewsRow AddViewsRow() {
            ViewsRow rowViewsRow = ((ViewsRow)(this.NewRow()));
            object[] columnValuesArray = new object[] {
                    null};
            rowViewsRow.ItemArray = columnValuesArray;
            this.Rows.Add(rowViewsRow);
            return rowViewsRow;
        }

        public ViewsRow NewViewsRow() {
            return ((ViewsRow)(this.NewRow()));
        }
        
        public void RemoveViewsRow(ViewsRow row) {
            this.Rows.Remove(row);
        }

        internal void InitVars() {
            this.ViewsIdColumn = base.Columns["Views_Id"];
        }
        
        protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
            return new ViewsRow(builder);
        }
        
        protected override global::System.Type GetRowType() {
            return typeof(ViewsRow);
        }

        private void InitClass() {
            this.ViewsIdColumn = new global::System.Data.DataColumn("Views_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            base.Columns.Add(this.ViewsIdColumn);
            this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.ViewsIdColumn}, true));
            this.ViewsIdColumn.AutoIncrement = true;
            this.ViewsIdColumn.AllowDBNull = false;
            this.ViewsIdColumn.Unique = true;
        }
    }
    
    /// <summary>
    ///Represents strongly named DataRow class.
    ///</summary>
    public class ViewsRow : global::System.Data.DataRow {
        
        private readonly ViewsDataTable    _tableViews;

        internal ViewsRow(global::System.Data.DataRowBuilder rb) :
                base(rb) {
            this._tableViews = ((ViewsDataTable)(this.Table));
        }
        
        public int ViewsId {
            get {
                return ((int)(this[this._tableViews.ViewsIdColumn]));
            }
            set {
                this[this._tableViews.ViewsIdColumn] = value;
            }
        }

        public ViewRow[] GetViewRows() {
            if ((this.Table.ChildRelations["Views_View"] == null)) {
                return new ViewRow[0];
            }
            else {
                return ((ViewRow[])(this.GetChildRows(this.Table.ChildRelations["Views_View"])));
            }
        }
    }
}

#pragma warning restore 1591
