#pragma warning disable 1591

namespace Lanrovel.Motion.Implementations.View.Entities {
    
    
    /// <summary>
    ///Represents the strongly named DataTable class.
    ///</summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public sealed class ViewDataTable : global::System.Data.TypedTableBase<ViewRow> {
        
        public ViewDataTable() {
            this.TableName = "View";
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        public global::System.Data.DataColumn NameColumn { get; private set; }

        public global::System.Data.DataColumn ViewIdColumn { get; private set; }

        public global::System.Data.DataColumn ViewsIdColumn { get; private set; }

        public int Count {
            get {
                return this.Rows.Count;
            }
        }
        
        public ViewRow this[int index] {
            get {
                return ((ViewRow)(this.Rows[index]));
            }
        }
        
        public void AddViewRow(ViewRow row) {
            this.Rows.Add(row);
        }
        
        public ViewRow AddViewRow(string name, global::System.Data.DataRow parentViewsRowByViewsView) {
            ViewRow rowViewRow = ((ViewRow)(this.NewRow()));
            object[] columnValuesArray = new object[] {
                    name,
                    null,
                    null};
            if ((parentViewsRowByViewsView != null)) {
                columnValuesArray[2] = parentViewsRowByViewsView[0];
            }
            rowViewRow.ItemArray = columnValuesArray;
            this.Rows.Add(rowViewRow);
            return rowViewRow;
        }

        public ViewRow NewViewRow() {
            return ((ViewRow)(this.NewRow()));
        }
        
        public void RemoveViewRow(ViewRow row) {
            this.Rows.Remove(row);
        }

        internal void InitVars() {
            this.NameColumn = this.Columns["Name"];
            this.ViewIdColumn = this.Columns["View_Id"];
            this.ViewsIdColumn = this.Columns["Views_Id"];
        }
        
        protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
            return new ViewRow(builder);
        }
        
        protected override global::System.Type GetRowType() {
            return typeof(ViewRow);
        }

        private void InitClass() {
            this.NameColumn = new global::System.Data.DataColumn("Name", typeof(string), null, global::System.Data.MappingType.Attribute);
            this.Columns.Add(this.NameColumn);
            this.ViewIdColumn = new global::System.Data.DataColumn("View_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            this.Columns.Add(this.ViewIdColumn);
            this.ViewsIdColumn = new global::System.Data.DataColumn("Views_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
            this.Columns.Add(this.ViewsIdColumn);
            this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.ViewIdColumn}, true));
            this.NameColumn.Namespace = "";
            this.ViewIdColumn.AutoIncrement = true;
            this.ViewIdColumn.AllowDBNull = false;
            this.ViewIdColumn.Unique = true;
        }
    }
    
    /// <summary>
    ///Represents strongly named DataRow class.
    ///</summary>
    public class ViewRow : global::System.Data.DataRow {
        
        private readonly ViewDataTable    _tableView;

        internal ViewRow(global::System.Data.DataRowBuilder rb) :
                base(rb) {
            this._tableView = ((ViewDataTable)(this.Table));
        }
        
        public string Name {
            get {
                return ((string)(this[this._tableView.NameColumn]));
            }
            set {
                this[this._tableView.NameColumn] = value;
            }
        }
        
        public int ViewId {
            get {
                return ((int)(this[this._tableView.ViewIdColumn]));
            }
            set {
                this[this._tableView.ViewIdColumn] = value;
            }
        }
        
        public int ViewsId {
            get {
                return ((int)(this[this._tableView.ViewsIdColumn]));
            }
            set {
                this[this._tableView.ViewsIdColumn] = value;
            }
        }
        
        public ViewsRow ViewsRow {
            get {
                return ((ViewsRow)(this.GetParentRow(((global::System.Data.DataTable)(this.Table)).ParentRelations["Views_View"])));
            }
            set {
                this.SetParentRow(value, ((global::System.Data.DataTable)(this.Table)).ParentRelations["Views_View"]);
            }
        }
    }
}

#pragma warning restore 1591
