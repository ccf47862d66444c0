/*
 * Lets the export configuration model push its state to the view: enabling and error text per
 * EditorPosition, the export file, timestamp bounds, and the chosen options and formats.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export
{
	/// <summary>
	/// Listener for events from <see cref="AlarmStorageExportConfigModel"/>.
	/// </summary>
	interface IAlarmStorageExportConfigModelListener
	{
		void SetEnabled(EditorPosition position, bool bEnable);
		void ShowError(EditorPosition editorPosition, string stErrorMsg);
		void ShowExportFile(string stExportFile);
		/// <summary>
		/// Passes the available minimum and maximum timestamps together with the currently selected
		/// from and to values.
		/// </summary>
		void ShowMinMaxTimestampRange(long lMinTimestamp, long lMaxTimestamp, long lFromTimestamp, long lToTimestamp);
		void ShowExportAll(bool bExportAll);
		void ShowSortAscending(bool bSortAscending);
		void ShowSeparator(string stSeparator);
		void ShowLanguages(string[] stLanguages);
		void ShowLanguage(string stLanguage);
		void ShowFormattedOutput(bool bFormattedOutput);
		void ShowRealFormat(string stRealFormat);
		void ShowDateFormat(string stDateFormat);
		void ShowTimeFormat(string stTimeFormat);
		void ShowLocalTime(bool bLocalTime);
	}
}
