/*
 * Exposes the Name, Category_Id and Categories_Id values of a Category table row as typed
 * properties, reading the column objects from the owning CategoryDataTable stored at construction.
 */
using System;
using System.Data;

namespace Lanrovel.Motion.Implementations.View.Entities
{
	/// <summary>
	/// Represents strongly named DataRow class.
	/// </summary>
	public class CategoryRow : DataRow
	{
		#region Fields
        private readonly CategoryDataTable _tableCategory;		
		#endregion

		#region #Contructor
        internal CategoryRow(DataRowBuilder rb) : base(rb)
        {
            // This internal constructor is reached through the table's NewRowFromBuilder, so the
            // cast to CategoryDataTable holds for rows that table creates.
            this._tableCategory = ((CategoryDataTable)(this.Table));
        }
        #endregion

		#region Public Methods
        public String Name
        {
            get
            {
                // A DBNull Name fails this cast, so the getter throws InvalidCastException for a
                // row whose Name was never set, for example one added with a null name.
                return ((String)(this[this._tableCategory.NameColumn]));
            }
            set
            {
                this[this._tableCategory.NameColumn] = value;
            }
        }

        public int CategoryId
        {
            get
            {
                return ((int)(this[this._tableCategory.CategoryIdColumn]));
            }
            set
            {
                this[this._tableCategory.CategoryIdColumn] = value;
            }
        }

        public int CategoriesId
        {
            get
            {
                return ((int)(this[this._tableCategory.CategoriesIdColumn]));
            }
            set
            {
                this[this._tableCategory.CategoriesIdColumn] = value;
            }
        }
	    #endregion
	}
}
