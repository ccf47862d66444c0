/*
 * Column for a header token that maps to no known column. Its type and header are always
 * Undefined, and Data returns the token passed to the constructor.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.ExportColumns
{
	sealed class UndefinedExportColumn : IExportColumn
	{
		#region Constructor

		internal UndefinedExportColumn(string stUndefinedColumnToken)
		{
			_stUndefinedColumnToken = stUndefinedColumnToken;
		}
		
		#endregion

		#region IExportColumn interface

		public EExportColumns ColumnType
		{
			get { return EExportColumns.Undefined; }
		}

		public string ColumnHeader
		{
			get	{ return ColumnType.ToString(); }
		}

		public object Data
		{
			get	{ return _stUndefinedColumnToken; }
		}

		#endregion

		#region State variables

		private string _stUndefinedColumnToken;

		#endregion
	}
}
