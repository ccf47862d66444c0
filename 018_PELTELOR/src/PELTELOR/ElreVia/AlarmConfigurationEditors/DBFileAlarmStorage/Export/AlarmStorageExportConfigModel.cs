using System;				

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export
{
	/// <summary>
	/// Holds the export settings edited in the dialog. Min/Max timestamps and EmptyTable come from
	/// the alarm storage and are never saved; all other values are saved by the controller when Ok
	/// succeeds.
	/// </summary>
	internal sealed class AlarmStorageExportConfigModel
	{
		private string _stExportFile;					// name of file to export to
		private string _stSeparator;					// separator string
		private bool _bEmptyTable = false;				// empty table flag; true, if table is empty
		/// <summary>
		/// Min and max are only meaningful while EmptyTable is false; with an empty table they keep
		/// what the storage service returned.
		/// </summary>
		private Int64 _lMinTimestamp = 0;				// earliest timestamp in time range
		private Int64 _lMaxTimestamp = 0;				// latest timestamp in time range
		/// <summary>
		/// From and To are kept even when ExportAll is set, so the last chosen range comes back
		/// when the user switches ExportAll off again.
		/// </summary>
		private Int64 _lTimestampFrom = 0;				// earliest timestamp of currently selected time range
		private Int64 _lTimestampTo = 0;				// latest timestamp of currently selected time range
		private bool _bExportAll = false;				// flag specifying whether all alarms shall be exported
		private bool _bAscending = false;				// flag specifying whether resulting file shall be sorted
															// ascending
		private bool _bFormattedOutput = false;			// sets whether texts and redundancy flags shall be exported
		private string _stLanguage;						// specifies language id to be used in exported file
		private string _stRealFormat;					// formatted string for real values ('printf'-like syntax)
		private string _stDateFormat;					// formatted string for date values (like formatting string
															// for DateTime objects)
		private string _stTimeFormat;					// formatted string for time values (like formatting string
															// for DateTime objects)
		private bool _bLocalTime;						// sets whether timestamps to be exported shall be converted to
															// local time or if they shall be exported as is (UTC)


		internal string ExportFile
		{
			get {return _stExportFile;}
			set {_stExportFile = value;}
		}


		internal string Separator
		{
			get {return _stSeparator;}
			set {_stSeparator = value;}
		}


		internal bool EmptyTable
		{
			get {return _bEmptyTable;}
			set {_bEmptyTable = value;}
		}


		internal Int64 MinTimestamp
		{
			get {return _lMinTimestamp;}
			set {_lMinTimestamp = value;}
		}


		internal Int64 MaxTimestamp
		{
			get {return _lMaxTimestamp;}
			set {_lMaxTimestamp = value;}
		}


		internal Int64 TimestampFrom
		{
			get {return _lTimestampFrom;}
			set {_lTimestampFrom = value;}
		}


		internal Int64 TimestampTo
		{
			get {return _lTimestampTo;}
			set {_lTimestampTo = value;}
		}


		internal bool ExportAll
		{
			get {return _bExportAll;}
			set {_bExportAll = value;}
		}


		internal bool Ascending
		{
			get {return _bAscending;}
			set {_bAscending = value;}
		}


		internal bool FormattedOutput
		{
			get {return _bFormattedOutput;}
			set {_bFormattedOutput = value;}
		}


		internal string Language
		{
			get {return _stLanguage;}
			set {_stLanguage = value;}
		}


		internal string RealFormat
		{
			get {return _stRealFormat;}
			set {_stRealFormat = value;}
		}


		internal string DateFormat
		{
			get {return _stDateFormat;}
			set {_stDateFormat = value;}
		}


		internal string TimeFormat
		{
			get {return _stTimeFormat;}
			set {_stTimeFormat = value;}
		}


		internal bool LocalTime
		{
			get {return _bLocalTime;}
			set {_bLocalTime = value;}
		}


		#region Helper methods

		/// <summary>
		/// Only for display; the fixed pattern has no time zone, so the text shows whatever
		/// AlarmConfigurationEditors.Common.Utils.ConvertToDateTime returns.
		/// </summary>
		internal static string TimestampToString(Int64 lTimestamp)
		{
			return AlarmConfigurationEditors.Common.Utils.ConvertToDateTime(lTimestamp).ToString("yyyy.MM.dd HH:mm:ss");
		}


		/// <summary>
		/// DateTime.Parse uses the current culture and throws FormatException on unreadable text;
		/// callers get no fallback value here.
		/// </summary>
		internal static Int64 StringToTimestamp(string stTimestamp)
		{
			return AlarmConfigurationEditors.Common.Utils.ConvertFromDateTime(DateTime.Parse(stTimestamp));
		}

		#endregion
	}
}
