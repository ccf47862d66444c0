/*
 * Carries each user edit in the export dialog to its handler, one method per setting, plus an
 * Initialize call, a file selection request, the model, and an OK handler that returns a flag.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export
{
	/// <summary>
	/// Listener for event from <see cref="AlarmStorageExportConfigView"/>.
	/// </summary>
	interface IAlarmStorageExportConfigViewListener
	{
		void Initialize();
		void ExportFileChanged(string stExportFile);
		void SelectExportFile();
		void TimestampFromChanged(long lTimestamp);
		void TimestampToChanged(long lTimestamp);
		void SeparatorChanged(string stSeparator);
		void ExportAllChanged(bool bExportAll);
		void SortAscendingChanged(bool bSortAscending);
		void LanguageChanged(string stLanguage);
		void FormattedOutputChanged(bool bFormattedOutput);
		void RealFormatChanged(string stRealFormat);
		void DateFormatChanged(string stDateFormat);
		void TimeFormatChanged(string stTimeFormat);
		void LocalTimeChanged(bool bLocalTime);

		/// <summary>
		/// Exposes the model behind this listener.
		/// </summary>
		AlarmStorageExportConfigModel Model { get;}
		bool OkClicked();
	}
}
