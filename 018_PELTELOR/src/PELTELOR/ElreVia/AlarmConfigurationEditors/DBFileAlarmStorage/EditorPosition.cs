/*
 * Identifies the storage editor's controls for focus and enabling.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	public enum EditorPosition
	{
		Undefined = 0,

		StorageFormatTextual = 1,

		StorageFormatBinary = 2,

		SubDirectory = 3,

		NoLimit = 4,
		CountRecords = 5,
		/// <summary>
		/// Numbering jumps from 5 to 192 here and continues up to 198.
		/// </summary>
		CountRecordsValue = 192,
		MaximumStorageValue = 193,
		MaximumStorage = 194,
		MaximumStorageUnit = 195,

		CircularBuffer = 196,
		CreateBackupFile = 197,
		BufferedWriting = 198
	}
}
