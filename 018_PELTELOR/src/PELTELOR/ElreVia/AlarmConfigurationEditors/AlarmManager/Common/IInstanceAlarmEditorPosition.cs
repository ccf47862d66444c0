namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Common
{
	/// <summary>
	/// A position that results from a user action, this is not how the view was loaded.
	/// </summary>
	public interface IInstanceAlarmEditorPosition
	{
		/// <summary>
		/// Id and column of the cell the user moved to, not the position the view was loaded with.
		/// </summary>
		int Id { get; }
		int Column { get; }
	}
}
