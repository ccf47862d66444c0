#pragma warning disable 1591

namespace Lanrovel.Motion.Implementations.View.Entities {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public class ViewMapDataSet : global::System.Data.DataSet {
        
        private global::System.Data.DataRelation _relationCurvesCurve;
        
        private global::System.Data.DataRelation _relationViewsView;

        private global::System.Data.DataRelation _relationViewCategories;
        
        private global::System.Data.DataRelation _relationCategoriesCategory;

        private global::System.Data.DataRelation _relationCategorySupportedModelTypeKey;
        
        public ViewMapDataSet() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        public CurvesDataTable  Curves { get; private set; }

        public CurveDataTable  Curve { get; private set; }

        public ViewsDataTable  Views { get; private set; }

        public ViewDataTable  View { get; private set; }

        public CategoriesDataTable  Categories { get; private set; }

        public CategoryDataTable  Category { get; private set; }

        public SupportedModelTypeKeyDataTable  SupportedModelTypeKey { get; private set; }

        public new global::System.Data.DataTableCollection Tables {
            get {
                return base.Tables;
            }
        }
        
        public new global::System.Data.DataRelationCollection Relations {
            get {
                return base.Relations;
            }
        }
        
        private void InitClass() {
            this.DataSetName = "ViewMapDataSet";
            this.Prefix = "";
            this.EnforceConstraints = true;
            this.Curves = new CurvesDataTable();
            base.Tables.Add(this.Curves);
            this.Curve = new CurveDataTable();
            base.Tables.Add(this.Curve);
            this.Views = new ViewsDataTable();
            base.Tables.Add(this.Views);
            this.View = new ViewDataTable();
            base.Tables.Add(this.View);
            this.Categories = new CategoriesDataTable();
            base.Tables.Add(this.Categories);
            this.Category = new CategoryDataTable();
            base.Tables.Add(this.Category);
            this.SupportedModelTypeKey = new SupportedModelTypeKeyDataTable();
            base.Tables.Add(this.SupportedModelTypeKey);
            var curvesCurveForeignKeyConstraint = new global::System.Data.ForeignKeyConstraint("Curves_Curve", new global::System.Data.DataColumn[] {
                            this.Curves.CurvesIdColumn}, new global::System.Data.DataColumn[] {
                            this.Curve.CurvesIdColumn});
            this.Curve.Constraints.Add(curvesCurveForeignKeyConstraint);
            curvesCurveForeignKeyConstraint.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            curvesCurveForeignKeyConstraint.DeleteRule = global::System.Data.Rule.Cascade;
            curvesCurveForeignKeyConstraint.UpdateRule = global::System.Data.Rule.Cascade;
            var viewsViewForeignKeyConstraint = new global::System.Data.ForeignKeyConstraint("Views_View", new global::System.Data.DataColumn[] {
                            this.Views.ViewsIdColumn}, new global::System.Data.DataColumn[] {
                            this.View.ViewsIdColumn});
            this.View.Constraints.Add(viewsViewForeignKeyConstraint);
            viewsViewForeignKeyConstraint.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            viewsViewForeignKeyConstraint.DeleteRule = global::System.Data.Rule.Cascade;
            viewsViewForeignKeyConstraint.UpdateRule = global::System.Data.Rule.Cascade;
            var viewCategoriesForeignKeyConstraint = new global::System.Data.ForeignKeyConstraint("View_Categories", new global::System.Data.DataColumn[] {
                            this.View.ViewIdColumn}, new global::System.Data.DataColumn[] {
                            this.Categories.ViewIdColumn});
            this.Categories.Constraints.Add(viewCategoriesForeignKeyConstraint);
            viewCategoriesForeignKeyConstraint.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            viewCategoriesForeignKeyConstraint.DeleteRule = global::System.Data.Rule.Cascade;
            viewCategoriesForeignKeyConstraint.UpdateRule = global::System.Data.Rule.Cascade;
            var categoriesCategoryForeignKeyConstraint = new global::System.Data.ForeignKeyConstraint("Categories_Category", new global::System.Data.DataColumn[] {
                            this.Categories.CategoriesIdColumn}, new global::System.Data.DataColumn[] {
                            this.Category.CategoriesIdColumn});
            this.Category.Constraints.Add(categoriesCategoryForeignKeyConstraint);
            categoriesCategoryForeignKeyConstraint.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            categoriesCategoryForeignKeyConstraint.DeleteRule = global::System.Data.Rule.Cascade;
            categoriesCategoryForeignKeyConstraint.UpdateRule = global::System.Data.Rule.Cascade;
            var supportedModelTypeKeyForeignKeyConstraint = new global::System.Data.ForeignKeyConstraint("Category_SupportedModelTypeKey", new global::System.Data.DataColumn[] {
                            this.Category.CategoryIdColumn}, new global::System.Data.DataColumn[] {
                            this.SupportedModelTypeKey.CategoryIdColumn});
            this.SupportedModelTypeKey.Constraints.Add(supportedModelTypeKeyForeignKeyConstraint);
            supportedModelTypeKeyForeignKeyConstraint.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            supportedModelTypeKeyForeignKeyConstraint.DeleteRule = global::System.Data.Rule.Cascade;
            supportedModelTypeKeyForeignKeyConstraint.UpdateRule = global::System.Data.Rule.Cascade;
            this._relationCurvesCurve = new global::System.Data.DataRelation("Curves_Curve", new global::System.Data.DataColumn[] {
                            this.Curves.CurvesIdColumn}, new global::System.Data.DataColumn[] {
                            this.Curve.CurvesIdColumn}, false);
            this._relationCurvesCurve.Nested = true;
            this.Relations.Add(this._relationCurvesCurve);
            this._relationViewsView = new global::System.Data.DataRelation("Views_View", new global::System.Data.DataColumn[] {
                            this.Views.ViewsIdColumn}, new global::System.Data.DataColumn[] {
                            this.View.ViewsIdColumn}, false);
            this._relationViewsView.Nested = true;
            this.Relations.Add(this._relationViewsView);
            this._relationViewCategories = new global::System.Data.DataRelation("View_Categories", new global::System.Data.DataColumn[] {
                            this.View.ViewIdColumn}, new global::System.Data.DataColumn[] {
                            this.Categories.ViewIdColumn}, false);
            this._relationViewCategories.Nested = true;
            this.Relations.Add(this._relationViewCategories);
            this._relationCategoriesCategory = new global::System.Data.DataRelation("Categories_Category", new global::System.Data.DataColumn[] {
                            this.Categories.CategoriesIdColumn}, new global::System.Data.DataColumn[] {
                            this.Category.CategoriesIdColumn}, false);
            this._relationCategoriesCategory.Nested = true;
            this.Relations.Add(this._relationCategoriesCategory);
            this._relationCategorySupportedModelTypeKey = new global::System.Data.DataRelation("Category_SupportedDrawMode", new global::System.Data.DataColumn[] {
                            this.Category.CategoryIdColumn}, new global::System.Data.DataColumn[] {
                            this.SupportedModelTypeKey.CategoryIdColumn}, false);
            this._relationCategorySupportedModelTypeKey.Nested = true;
            this.Relations.Add(this._relationCategorySupportedModelTypeKey);
        }
    }
}

#pragma warning restore 1591
