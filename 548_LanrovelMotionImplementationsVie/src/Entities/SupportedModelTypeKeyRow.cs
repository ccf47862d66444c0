/*
 * Wraps a SupportedModelTypeKey table row with typed properties for its key and category id, and
 * with navigation to its parent Category row through the relation named
 * Category_SupportedModelTypeKey.
 */
using System;
using System.Data;

namespace Lanrovel.Motion.Implementations.View.Entities
{
    public class SupportedModelTypeKeyRow : DataRow
    {
        #region Fields

        private readonly SupportedModelTypeKeyDataTable _tableSupportedModelTypeKey;		
		#endregion
		#region Constructor
        internal SupportedModelTypeKeyRow(DataRowBuilder rb) : base(rb)
        {
            this._tableSupportedModelTypeKey = ((SupportedModelTypeKeyDataTable)(this.Table));
        }
		#endregion

        #region Properties
        public String ModelTypeKey
        {
            get
            {
                return ((String)(this[this._tableSupportedModelTypeKey.ModelTypeKeyColumn]));
            }
            set
            {
                this[this._tableSupportedModelTypeKey.ModelTypeKeyColumn] = value;
            }
        }
        
        public int CategoryId
        {
            get
            {
                // The int cast throws InvalidCastException when Category_Id is DBNull, as for rows
                // added without a parent.
                return ((int)(this[this._tableSupportedModelTypeKey.CategoryIdColumn]));
            }
            set
            {
                this[this._tableSupportedModelTypeKey.CategoryIdColumn] = value;
            }
        }
        
        public CategoryRow CategoryRow
        {
            get
            {
                // Finds the relation by name on each access and returns the Category row whose key
                // matches this row's Category_Id; the setter copies that parent's key back into
                // this row.
                return ((CategoryRow)(this.GetParentRow(
                    this.Table.ParentRelations["Category_SupportedModelTypeKey"])));
            }
            set
            {
                this.SetParentRow(value, this.Table.ParentRelations["Category_SupportedModelTypeKey"]);
            }
        }
        #endregion
    }
}
