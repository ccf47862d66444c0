/*
 * Header column for a fixed column type. The header is the enum member's name, and Data is always
 * null because the type alone identifies the column.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.ExportColumns
{
	[DebuggerDisplay("{ColumnHeader}")]
	sealed class SimpleExportColumn : IExportColumn
	{
		#region Constructor
		internal SimpleExportColumn(EExportColumns eType)
		{
			_eType = eType;
		}
		#endregion

		#region IExportColumn interface

		public EExportColumns ColumnType
		{
			get { return _eType; }
		}

		public string ColumnHeader
		{
			get { return _eType.ToString(); }
		}

		public object Data
		{
			get { return null; }
		}

		#endregion

		#region State variables
		private EExportColumns _eType;
		#endregion
	}
}
