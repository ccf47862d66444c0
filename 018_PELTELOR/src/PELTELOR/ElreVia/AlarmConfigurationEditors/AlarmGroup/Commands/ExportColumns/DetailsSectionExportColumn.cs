/*
 * Header column for one numbered details cell. The header is the Details column type name followed
 * by the index, so index 3 gives "Details3". Data returns the index as a boxed int.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.ExportColumns
{
	[DebuggerDisplay("{ColumnHeader}")]
	sealed class DetailsSectionExportColumn : IExportColumn
	{
		#region Constructor
		internal DetailsSectionExportColumn(int iIndex)
		{
			_iIndex = iIndex;
		}
		#endregion

		#region IExportColumn interface
		public EExportColumns ColumnType
		{
			get { return EExportColumns.Details; }
		}

		public string ColumnHeader
		{
			get { return ColumnType.ToString() + _iIndex.ToString(); }
		}

		public object Data
		{
			get { return _iIndex; }
		}
		#endregion

		#region State variables
		private int _iIndex;
		#endregion
	}
}
