/*
 * Defines a typed DataTable named SupportedModelTypeKey whose rows pair a ModelTypeKey string with
 * the Category_Id of the Category row it belongs to. InitClass builds the schema once inside
 * BeginInit and EndInit, and NewRowFromBuilder and GetRowType make the table hand out
 * SupportedModelTypeKeyRow objects. AddSupportedDrawModeRow either attaches a prepared row or
 * builds one from a key and a parent Category row.
 */
using System;

namespace Lanrovel.Motion.Implementations.View.Entities
{
	#region #using Directives

	using System.Data;
	using System.CodeDom.Compiler;

	#endregion

	/// <summary>
	/// Represents the strongly named DataTable class.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237: MarkISerializableTypesWithSerializable")]
	public sealed class SupportedModelTypeKeyDataTable : global::System.Data.TypedTableBase<SupportedModelTypeKeyRow>
	{
		#region Constructor
		public SupportedModelTypeKeyDataTable()
		{
			this.TableName = "SupportedModelTypeKey";
			this.BeginInit();
			this.InitClass();
			this.EndInit();
		}
		#endregion

		#region Instance
		/// <summary>
		///Gets the strongly typed DataColumn for the ModelTypeKey field.
		///</summary>
		public DataColumn ModelTypeKeyColumn
		{
			get;
			private set;
		}
		
		/// <summary>
		///Gets the strongly typed DataColumn for the Category_Id field.
		///</summary>
		public DataColumn CategoryIdColumn
		{
			get;
			private set;
		}
		/// <summary>
		///Gets the number of SupportedModelTypeKeyRow instances contained in the given 
        /// SupportedModelTypeKeyDataTable instance.
		///</summary>
		public int Count
		{
			get
			{
				return this.Rows.Count;
			}
		}
		/// <summary>
		///Gets the SupportedModelTypeKeyRow at the given index from the given SupportedModelTypeKeyDataTable 
        /// instance.
		///</summary>
		public SupportedModelTypeKeyRow this[int index]
		{
			get
			{
				return ((SupportedModelTypeKeyRow)(this.Rows[index]));
			}
		}

		public void AddSupportedDrawModeRow(SupportedModelTypeKeyRow row)
		{
			 this.Rows.Add(row);
		}

		/// <summary>
		/// The parent's column at index 1, which in a CategoryRow is Category_Id, fills the second
		/// slot. Example: key 5 under a parent with Category_Id 2 stores ModelTypeKey 5 and
		/// Category_Id 2. With no parent, the null is skipped and Category_Id stays DBNull.
		/// </summary>
		public SupportedModelTypeKeyRow AddSupportedDrawModeRow(string modelTypeKey, global::System.Data.DataRow parentCategoryRowByCategorySupportedModelTypeKey)
		{
			SupportedModelTypeKeyRow rowSupportedModelTypeKeyRow = ((SupportedModelTypeKeyRow)(this.NewRow()));
			object[] columnValuesArray = new object[] {
					modelTypeKey,
					null};
			if ((parentCategoryRowByCategorySupportedModelTypeKey != null))
            {
				columnValuesArray[1] = parentCategoryRowByCategorySupportedModelTypeKey[1];
			}
			rowSupportedModelTypeKeyRow.ItemArray = columnValuesArray;
			this.Rows.Add(rowSupportedModelTypeKeyRow);
			return rowSupportedModelTypeKeyRow;
		}

		public void RemoveSupportedModelTypeKeyRow(SupportedModelTypeKeyRow row)
		{
			 this.Rows.Remove(row);
		}
        
		public SupportedModelTypeKeyRow NewSupportedDrawModeRow()
		{
			return ((SupportedModelTypeKeyRow)(this.NewRow()));
		}
		
		/// <summary>
		/// Makes NewRow create SupportedModelTypeKeyRow objects, which the casts in
		/// NewSupportedDrawModeRow and AddSupportedDrawModeRow require.
		/// </summary>
		protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder)
        {
			return new SupportedModelTypeKeyRow(builder);
		}

		protected override global::System.Type GetRowType()
        {
			return typeof(SupportedModelTypeKeyRow);
		}
		#endregion

		/// <summary>
		/// Rebinds both column properties by name; a name not found in Columns sets its property to
		/// null.
		/// </summary>
		internal void InitVars()
		{
			this.ModelTypeKeyColumn = base.Columns["ModelTypeKey"];
			this.CategoryIdColumn = base.Columns["Category_Id"];
		}

		#region Methods
		/// <summary>
		/// No key or uniqueness is defined, so the same key may appear many times under one
		/// category. ModelTypeKey maps to an XML attribute with an empty namespace, and Category_Id
		/// is Hidden.
		/// </summary>
		private void InitClass()
		{
			this.ModelTypeKeyColumn = new global::System.Data.DataColumn("ModelTypeKey", typeof(string), null, global::System.Data.MappingType.Attribute);
			base.Columns.Add(this.ModelTypeKeyColumn);
			this.CategoryIdColumn = new global::System.Data.DataColumn("Category_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
			base.Columns.Add(this.CategoryIdColumn);
			this.ModelTypeKeyColumn.Namespace = "";
		}
		#endregion
	}
}
