/*
 * Holds an id and a column index, set once in the constructor and exposed read-only through the
 * interface.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Common
{
	/// <exclude/>
	internal class InstanceAlarmEditorPosition : IInstanceAlarmEditorPosition
	{
		protected int _id;
		protected int _column;

		internal InstanceAlarmEditorPosition(int id, int column)
		{
			_id = id;
			_column = column;
		}

		public int Id
		{
			get { return _id; }
		}

		public int Column
		{
			get { return _column; }
		}
	}
}
