/*
 * Gives typed access to the two integer columns of a Categories table row, resolving the column
 * objects through the owning CategoriesDataTable captured in the constructor.
 */
using System.Data;

namespace Lanrovel.Motion.Implementations.View.Entities
{
    public class CategoriesRow : DataRow
    {
        //--------------------------------------------------------------------------
        //@name Fields
        //--------------------------------------------------------------------------
        #region Fields
        private readonly CategoriesDataTable _tableCategories;
        #endregion

        //--------------------------------------------------------------------------
        //@name Constructor
        //--------------------------------------------------------------------------

        internal CategoriesRow(DataRowBuilder rb) : base(rb)
        {
            // The cast expects the row to belong to a CategoriesDataTable, as rows built by its
            // NewRowFromBuilder do.
            _tableCategories = (CategoriesDataTable) Table;
        }

        public int CategoriesId
        {
            get { return (int)this[_tableCategories.CategoriesIdColumn]; }

            set { this[_tableCategories.CategoriesIdColumn] = (int)value; }
        }

        public int ViewId
        {
            // The int cast fails with InvalidCastException while View_Id is still DBNull, as it is
            // after AddCategoriesRow with no parent.
            get { return (int)this[_tableCategories.ViewIdColumn]; }

            set { this[_tableCategories.ViewIdColumn] = (int)value; }
        }
    }
}
