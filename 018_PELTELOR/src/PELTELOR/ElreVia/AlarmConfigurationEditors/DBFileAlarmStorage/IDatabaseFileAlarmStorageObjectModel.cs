/*
 * Gives the database file alarm storage object that edits are applied to.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	/// <summary>
	/// Model for <see cref="DatabaseFileAlarmStorageObjectEditor"/>.
	/// </summary>
	interface IDatabaseFileAlarmStorageObjectModel
	{
		AlarmConfigurationObjects.IDatabaseFileAlarmStorageObject DatabaseFileAlarmStorageObjectToModify { get;}
	}
}
