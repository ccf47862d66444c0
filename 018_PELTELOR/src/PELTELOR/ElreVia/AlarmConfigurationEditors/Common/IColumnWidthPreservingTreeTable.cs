/*
 * Reports a tree table's current width for a given column index.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
	interface IColumnWidthPreservingTreeTable
	{
		int GetColumnWidth(int nColumnIndex);
	}
}
