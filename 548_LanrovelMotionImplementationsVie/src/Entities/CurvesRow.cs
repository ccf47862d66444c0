/*
 * Exposes the Curves_Id key of a Curves table row and returns its child Curve rows through the
 * relation named Curves_Curve.
 */
using System.Data;

namespace Lanrovel.Motion.Implementations.View.Entities
{
    /// <summary>
    /// Represents strongly named DataRow class.
    /// </summary>
    public class CurvesRow : DataRow
	{
        #region Fields
		private readonly CurvesDataTable _tableCurves;		
		#endregion
		
        #region Constructors
		internal CurvesRow(DataRowBuilder rb) : base(rb)
        {
            this._tableCurves = ((CurvesDataTable)(this.Table));
        }
		#endregion

        #region Methods

        public int CurvesId
        {
            get
            {
                return ((int)(this[this._tableCurves.CurvesIdColumn]));
            }
            set
            {
                this[this._tableCurves.CurvesIdColumn] = value;
            }
        }
        
        public CurveRow[] GetCurveRows()
        {
            // When the table has no relation of that name, the indexer returns null and an empty
            // array is returned without calling GetChildRows. Otherwise the cast to CurveRow[]
            // holds because the child table builds its arrays from GetRowType.
            if ((this.Table.ChildRelations["Curves_Curve"] == null))
                return new CurveRow[0];
            else
                return ((CurveRow[])(this.GetChildRows(this.Table.ChildRelations["Curves_Curve"])));
        }      
		#endregion
	}
}
