/*
 * Presents a Curve table row through typed properties for its Description, ModelTypeKey and
 * Curves_Id columns, and for its parent Curves row, which is reached through the relation named
 * Curves_Curve.
 */
using System;
using System.Data;

namespace Lanrovel.Motion.Implementations.View.Entities
{
    /// <summary>
    /// Represents strongly named DataRow class.
    /// </summary>
    public class CurveRow : DataRow
    {
        #region Fields
        private readonly CurveDataTable _tableCurve;		
		#endregion

		#region Constructor
        internal CurveRow(DataRowBuilder rb) : base(rb)
        {
            this._tableCurve = ((CurveDataTable)(this.Table));
        }
        #endregion

		#region Public Methods

        public String Description
        {
            get
            {
                return ((String)(this[this._tableCurve.DescriptionColumn]));
            }
            set
            {
                this[this._tableCurve.DescriptionColumn] = value;
            }
        }
        
        public String ModelTypeKey
        {
            get
            {
                return ((String)(this[this._tableCurve.ModelTypeKeyColumn]));
            }
            set
            {
                this[this._tableCurve.ModelTypeKeyColumn] = value;
            }
        }
        
        /// <summary>
        /// The int cast throws InvalidCastException while Curves_Id is DBNull, as for a row added
        /// with no parent.
        /// </summary>
        public int CurvesId
        {
            get
            {
                return ((int)(this[this._tableCurve.CurvesIdColumn]));
            }
            set
            {
                this[this._tableCurve.CurvesIdColumn] = value;
            }
        }
        
        public CurvesRow CurvesRow
        {
            get
            {
                // The relation is looked up by name in the table's parent relations on each
                // access. The result is the Curves row whose key matches this row's Curves_Id.
                return ((CurvesRow)(this.GetParentRow(this.Table.ParentRelations["Curves_Curve"])));
            }
            set
            {
                // Setting copies the given parent's key into this row's Curves_Id through the same
                // relation.
                this.SetParentRow(value, this.Table.ParentRelations["Curves_Curve"]);
            }
        }
        #endregion
	}
}
