/*
 * Drives the alarm-storage export dialog: it loads the last used export settings from the user
 * option store into an AlarmStorageExportConfigModel, shows them through the model listener, and
 * writes each view change back into the model. The constructor only loads settings; Initialize
 * must then run once to query the alarm storage for its timestamp range and empty state, collect
 * the available languages and push every value to the view. Each change callback updates the model
 * and re-runs Validate, which refreshes all error texts and the Ok button. OkClicked test-formats
 * the three format strings and saves all settings only when every trial succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

using PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Commands;
using PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Service;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextList;

using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export
{
	internal sealed class AlarmStorageExportConfigController : IAlarmStorageExportConfigViewListener
	{
		/// <summary>
		/// Name of the subkey under the user-data option root that holds every setting of this
		/// dialog; values stored under another subkey name are not read.
		/// </summary>
		private static readonly string SUB_KEY = "{5C8716D1-91FF-4864-B66A-D82DF8483F38}";
		/// <summary>
		/// These key names are the stored setting names, so renaming one loses the value saved
		/// under the old name.
		/// </summary>
		private static readonly string KEY_EXPORT_FILE = "LastAlarmStorageExportFile";
		private static readonly string KEY_EXPORT_ALL = "ExportAll";
		private static readonly string KEY_TIMESTAMP_FROM = "TimestampFrom";
		private static readonly string KEY_TIMESTAMP_TO = "TimestampTo";
		private static readonly string KEY_SORTING = "Sorting";
		private static readonly string KEY_FORMATTED_OUTPUT = "FormattedOutput";
		private static readonly string KEY_LANGUAGE = "Language";
		private static readonly string KEY_REAL_FORMAT = "RealFormat";
		private static readonly string KEY_DATE_FORMAT = "DateFormat";
		private static readonly string KEY_TIME_FORMAT = "TimeFormat";
		private static readonly string KEY_SEPARATOR = "Separator";
		private static readonly string KEY_LOCALTIME = "LocalTime";

		/// <summary>
		/// View side: receives the Show*, ShowError and SetEnabled calls that mirror the model.
		/// </summary>
		private IAlarmStorageExportConfigModelListener _alarmStorageExportConfigModelListener;
		/// <summary>
		/// Holds all dialog state; it is created in the constructor and handed out through Model.
		/// </summary>
		private AlarmStorageExportConfigModel _alarmStorageExportConfigModel;

		/// <summary>
		/// The current online Device
		/// </summary>
		private IOnlineDevice _onlineDevice;

		/// <summary>
		/// The AlarmConfig application
		/// </summary>
		private IMetaObjectStub _mosAppl;


		/// <summary>
		/// Loads the stored settings right away, but nothing reaches the view until Initialize is
		/// called.
		/// </summary>
		internal AlarmStorageExportConfigController(IAlarmStorageExportConfigModelListener alarmStorageExportConfigModelListener,
				IOnlineDevice onlineDevice,
				IMetaObjectStub mosAppl)
		{
			_alarmStorageExportConfigModelListener = alarmStorageExportConfigModelListener;
			_onlineDevice = onlineDevice;
			_mosAppl = mosAppl;
			_alarmStorageExportConfigModel = new AlarmStorageExportConfigModel();
			FillModel();
		}


		#region helper

		/// <summary>
		/// Returns the stored value only if it exists as a string and is non-empty; a missing,
		/// non-string, null or empty value gives the default.
		/// </summary>
		private string GetSetting(string stOptionKey, string stDefaultValue)
		{
			string stValue = null;
			if (OptionKey.HasValue(stOptionKey, typeof(string)))
			{
				stValue = OptionKey[stOptionKey] as string;
			}
			if (String.IsNullOrEmpty(stValue))
			{
				return stDefaultValue;
			}
			return stValue;
		}


		/// <summary>
		/// The stored value must have type bool; a value stored under this key with another type
		/// yields the default.
		/// </summary>
		private bool GetSetting(string stOptionKey, bool bDefaultValue)
		{
			if (OptionKey.HasValue(stOptionKey, typeof(bool)))
			{
				return (bool)OptionKey[stOptionKey];
			}
			return bDefaultValue;
		}


		/// <summary>
		/// As with the bool overload, only a value stored as Int64 is used, otherwise the default.
		/// </summary>
		private Int64 GetSetting(string stOptionKey, Int64 lDefaultValue)
		{
			if (OptionKey.HasValue(stOptionKey, typeof(Int64)))
			{
				return (Int64)OptionKey[stOptionKey];
			}
			return lDefaultValue;
		}


		private void FillModel()
		{
			_alarmStorageExportConfigModel.Separator = GetSetting(KEY_SEPARATOR, CsvExportCommand.DefaultSeparator);
			// A stored separator that CsvExportCommand rejects is replaced by the default, so the
			// model starts with an accepted separator.
			if (!CsvExportCommand.IsValidSeparator(_alarmStorageExportConfigModel.Separator))
			{
				_alarmStorageExportConfigModel.Separator = CsvExportCommand.DefaultSeparator;
			}
			// An empty file name makes Validate report the missing export file until the user
			// enters one.
			_alarmStorageExportConfigModel.ExportFile = GetSetting(KEY_EXPORT_FILE, String.Empty);
			_alarmStorageExportConfigModel.ExportAll = GetSetting(KEY_EXPORT_ALL, true);
			_alarmStorageExportConfigModel.Ascending = GetSetting(KEY_SORTING, true);
			_alarmStorageExportConfigModel.FormattedOutput = GetSetting(KEY_FORMATTED_OUTPUT, true);
			_alarmStorageExportConfigModel.Language = GetSetting(KEY_LANGUAGE, String.Empty);
			_alarmStorageExportConfigModel.RealFormat = GetSetting(KEY_REAL_FORMAT, CsvExportCommand.DefaultRealFormat);
			_alarmStorageExportConfigModel.DateFormat = GetSetting(KEY_DATE_FORMAT, CsvExportCommand.DefaultDateFormat);
			_alarmStorageExportConfigModel.TimeFormat = GetSetting(KEY_TIME_FORMAT, CsvExportCommand.DefaultTimeFormat);
			_alarmStorageExportConfigModel.LocalTime = GetSetting(KEY_LOCALTIME, true);
			// Zero is only a placeholder; Initialize replaces both ends with the storage range
			// when either lies outside it.
			_alarmStorageExportConfigModel.TimestampFrom = GetSetting(KEY_TIMESTAMP_FROM, 0L);
			_alarmStorageExportConfigModel.TimestampTo = GetSetting(KEY_TIMESTAMP_TO, 0L);
		}


		/// <summary>
		/// Returns the chosen path, or null if the dialog is cancelled.
		/// </summary>
		private string GetFilenameToExport(string stLastFilePath)
		{
			string stFilename = null;
			using (SaveFileDialog sfd = new SaveFileDialog())
			{
				sfd.Filter = Strings.AlarmStorageExportFileFilterCsv_Text;
				sfd.Title = Strings.AlarmStorageExportTitle_Text;
				sfd.DefaultExt = "csv";
				sfd.CheckFileExists = false;
				if (!String.IsNullOrEmpty(stLastFilePath))
				{
					// Only a previous path whose extension is exactly ".csv" (case-sensitive) is
					// preselected as the file name; any other path contributes just its directory.
					if (Path.GetExtension(stLastFilePath) == ".csv")
					{
						sfd.FileName = stLastFilePath;
					}
					else
					{
						// If Path.GetDirectoryName throws for the previous path, the dialog starts
						// in the user's documents folder instead.
						try { sfd.InitialDirectory = Path.GetDirectoryName(stLastFilePath); }
						catch { sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
					}
				}
				else
				{
					sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}
				if (DialogResult.OK == sfd.ShowDialog(APEnvironment.FrameForm))
				{
					stFilename = sfd.FileName;
				}
			}
			return stFilename;
		}


		private void GetMinMaxTimestamps(out Int64 lMinTimestamp, out Int64 lMaxTimestamp, out bool bEmptyTable)
		{
			// A fresh client is created and initialized with the device and application on every
			// call; the maximum alarm count it also reports is discarded.
			AlarmStorageServiceClient asscClient = new AlarmStorageServiceClient();
			asscClient.Initialize(_onlineDevice, _mosAppl);
			Int32 nMaxAlarms = 0;
			asscClient.GetMinMaxTimestamps(out lMinTimestamp, out lMaxTimestamp, out nMaxAlarms, out bEmptyTable);
		}


		private string[] GetLanguages()
		{
			List<string> lsLanguages = new List<string>();
			// The empty entry always comes first, so the list is never empty even without an
			// application or text lists.
			lsLanguages.Add(String.Empty);
			if (_mosAppl != null)
			{
				Dictionary<string, object> hsLanguages = new Dictionary<string, object>();
				List<IObject> lsAlarmConfigs = APEnvironment.ObjectMgrUtilities.GetAllObjects(_mosAppl.ProjectHandle,
						typeof(IAlarmConfigurationObject), _mosAppl.ObjectGuid);
				// Languages are gathered only when exactly one alarm configuration object exists
				// under the application; with none or several, only the empty entry remains.
				if (1 == lsAlarmConfigs.Count)
				{
					foreach (ITextListObject textListObj in APEnvironment.ObjectMgrUtilities.GetAllObjects(
							_mosAppl.ProjectHandle, typeof(ITextListObject), lsAlarmConfigs[0].MetaObject.ObjectGuid))
					{
						foreach (object stLanguage in textListObj.Languages)
						{
							string stLang = stLanguage as string;
							// The dictionary removes duplicates: text lists with de, en and en, fr
							// give the empty entry plus three distinct languages.
							if (!String.IsNullOrEmpty(stLang) && !hsLanguages.ContainsKey(stLang))
							{
								hsLanguages.Add(stLang, null);
							}
						}
					}
				}
				lsLanguages.AddRange(hsLanguages.Keys);
			}
			return lsLanguages.ToArray();
		}

		
		private void Validate()
		{
			// Every check runs, so all errors are collected at once rather than stopping at the
			// first.
			bool bValid = true;
			string stEmptyStorageError = String.Empty;
			string stExportFileError = String.Empty;
			string stTimestampError = String.Empty;
			string stRealFormatError = String.Empty;
			string stDateFormatError = String.Empty;
			string stTimeFormatError = String.Empty;

			if (_alarmStorageExportConfigModel.EmptyTable)
			{
				bValid = false;
				stEmptyStorageError = Strings.AlarmStorageExportEmptyStorage_Error;
			}
			if (String.IsNullOrEmpty(_alarmStorageExportConfigModel.ExportFile))
			{
				bValid = false;
				stExportFileError = Strings.AlarmStorageExportNoExportFile_Error;
			}
			// The range is checked only when a partial export is selected; equal ends are invalid
			// too, e.g. from 100 to 100.
			if (_alarmStorageExportConfigModel.TimestampFrom >= _alarmStorageExportConfigModel.TimestampTo
					&& !_alarmStorageExportConfigModel.ExportAll)
			{
				bValid = false;
				stTimestampError = Strings.AlarmStorageExportInvalidTimestampRange2_Error;
			}
			string stSeparator = _alarmStorageExportConfigModel.Separator;
			// A format containing the separator could split a value across CSV columns, e.g.
			// separator "," with date format "dd,MM". An empty separator is contained in every
			// string and so fails all three checks.
			if (_alarmStorageExportConfigModel.RealFormat.Contains(stSeparator))
			{
				bValid = false;
				stRealFormatError = Strings.AlarmStorageExportPotentialFormatStringConflict_Error;
			}
			if (_alarmStorageExportConfigModel.DateFormat.Contains(stSeparator))
			{
				bValid = false;
				stDateFormatError = Strings.AlarmStorageExportPotentialFormatStringConflict_Error;
			}
			if (_alarmStorageExportConfigModel.TimeFormat.Contains(stSeparator))
			{
				bValid = false;
				stTimeFormatError = Strings.AlarmStorageExportPotentialFormatStringConflict_Error;
			}

			// Every field is sent its message each time; an empty string clears an error shown
			// earlier.
			_alarmStorageExportConfigModelListener.ShowError(EditorPosition.ExportRange, stEmptyStorageError);
			_alarmStorageExportConfigModelListener.ShowError(EditorPosition.ExportFile, stExportFileError);
			_alarmStorageExportConfigModelListener.ShowError(EditorPosition.TimestampFrom, stTimestampError);
			_alarmStorageExportConfigModelListener.ShowError(EditorPosition.RealFormat, stRealFormatError);
			_alarmStorageExportConfigModelListener.ShowError(EditorPosition.DateFormat, stDateFormatError);
			_alarmStorageExportConfigModelListener.ShowError(EditorPosition.TimeFormat, stTimeFormatError);

			// Ok is enabled only when all six checks pass.
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.Ok, bValid);
		}


		private void SetEnabled()
		{
			// Timestamp editors are editable only for a partial export.
			bool bEnabled = !_alarmStorageExportConfigModel.ExportAll;
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.TimestampFrom, bEnabled);
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.TimestampTo, bEnabled);

			// Language and format controls only matter for formatted output, so they follow that
			// flag.
			bEnabled = _alarmStorageExportConfigModel.FormattedOutput;
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.Language, bEnabled);
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.RealFormat, bEnabled);
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.DateFormat, bEnabled);
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.TimeFormat, bEnabled);
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.FormattingOptions, bEnabled);
			_alarmStorageExportConfigModelListener.SetEnabled(EditorPosition.LocalTime, bEnabled);

			// Ends with Validate so the Ok button and error texts match the new enabled state.
			Validate();
		}

		#endregion


		#region Settings

		private static IOptionKey OptionKey
		{
			// Each access opens the subkey again through CreateSubKey; every read and write in
			// this class goes through it.
			get {return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserData).CreateSubKey(SUB_KEY);}
		}

		#endregion


		#region IAlarmStorageExportConfigViewListener

		public void Initialize()
		{
			Int64 lMinTimestamp = 0;
			Int64 lMaxTimestamp = 0;
			bool bEmptyTable = false;
			// Asks the device's alarm storage for its current bounds and whether it holds any
			// alarms.
			GetMinMaxTimestamps(out lMinTimestamp, out lMaxTimestamp, out bEmptyTable);
			_alarmStorageExportConfigModel.EmptyTable = bEmptyTable;
			_alarmStorageExportConfigModel.MinTimestamp = lMinTimestamp;
			_alarmStorageExportConfigModel.MaxTimestamp = lMaxTimestamp;

			string[] stLanguages = GetLanguages();

			_alarmStorageExportConfigModelListener.ShowSeparator(_alarmStorageExportConfigModel.Separator);
			_alarmStorageExportConfigModelListener.ShowExportFile(_alarmStorageExportConfigModel.ExportFile);
			// With an empty storage the timestamp range is neither adjusted nor shown; Validate
			// then reports the empty storage.
			if (!bEmptyTable)
			{
				// The stored range is kept only if both ends lie within [min, max]; with min 100,
				// max 500 and a stored range 50 to 300, From is out, so both reset to 100 and 500.
				bool bFromInRange = (lMinTimestamp <= _alarmStorageExportConfigModel.TimestampFrom)
						&& !(_alarmStorageExportConfigModel.TimestampFrom > lMaxTimestamp);
				bool bToInRange = (lMinTimestamp <= _alarmStorageExportConfigModel.TimestampTo)
						&& !(_alarmStorageExportConfigModel.TimestampTo > lMaxTimestamp);
				if (!(bFromInRange && bToInRange))
				{
					_alarmStorageExportConfigModel.TimestampFrom = lMinTimestamp;
					_alarmStorageExportConfigModel.TimestampTo = lMaxTimestamp;
				}
				_alarmStorageExportConfigModelListener.ShowMinMaxTimestampRange(lMinTimestamp, lMaxTimestamp,
						_alarmStorageExportConfigModel.TimestampFrom, _alarmStorageExportConfigModel.TimestampTo);
			}
			_alarmStorageExportConfigModelListener.ShowExportAll(_alarmStorageExportConfigModel.ExportAll);
			_alarmStorageExportConfigModelListener.ShowSortAscending(_alarmStorageExportConfigModel.Ascending);
			_alarmStorageExportConfigModelListener.ShowLanguages(stLanguages);
			_alarmStorageExportConfigModelListener.ShowLanguage(_alarmStorageExportConfigModel.Language);
			_alarmStorageExportConfigModelListener.ShowFormattedOutput(_alarmStorageExportConfigModel.FormattedOutput);
			_alarmStorageExportConfigModelListener.ShowRealFormat(_alarmStorageExportConfigModel.RealFormat);
			_alarmStorageExportConfigModelListener.ShowDateFormat(_alarmStorageExportConfigModel.DateFormat);
			_alarmStorageExportConfigModelListener.ShowTimeFormat(_alarmStorageExportConfigModel.TimeFormat);
			_alarmStorageExportConfigModelListener.ShowLocalTime(_alarmStorageExportConfigModel.LocalTime);

			// Runs last so enabling and validation reflect the values just shown.
			SetEnabled();
		}

		
		public void ExportFileChanged(string stExportFile)
		{
			// A typed path is not checked for existence or extension; Validate only rejects an
			// empty one.
			_alarmStorageExportConfigModel.ExportFile = stExportFile;
			Validate();
		}


		public void SelectExportFile()
		{
			string stLastFile = _alarmStorageExportConfigModel.ExportFile;
			string stFilename = GetFilenameToExport(stLastFile);
			// A cancelled dialog keeps the previous path; Validate still runs either way.
			if (!String.IsNullOrEmpty(stFilename))
			{
				_alarmStorageExportConfigModel.ExportFile = stFilename;
				_alarmStorageExportConfigModelListener.ShowExportFile(_alarmStorageExportConfigModel.ExportFile);
			}
			Validate();
		}


		public void TimestampFromChanged(Int64 lTimestamp)
		{
			// No check against the storage bounds here; Validate only requires From to be below
			// To.
			_alarmStorageExportConfigModel.TimestampFrom = lTimestamp;
			Validate();
		}


		public void TimestampToChanged(Int64 lTimestamp)
		{
			_alarmStorageExportConfigModel.TimestampTo = lTimestamp;
			Validate();
		}


		public void SeparatorChanged(string stSeparator)
		{
			// IsValidSeparator is applied only when loading; here the separator is checked only by
			// Validate against the format strings.
			_alarmStorageExportConfigModel.Separator = stSeparator;
			Validate();
		}


		public void ExportAllChanged(bool bExportAll)
		{
			_alarmStorageExportConfigModel.ExportAll = bExportAll;
			if (bExportAll)
			{
				// Selecting export-all resets the selection to the full storage range and shows
				// it; clearing the flag keeps the current values.
				if (!_alarmStorageExportConfigModel.EmptyTable)
				{
					_alarmStorageExportConfigModel.TimestampFrom = _alarmStorageExportConfigModel.MinTimestamp;
					_alarmStorageExportConfigModel.TimestampTo = _alarmStorageExportConfigModel.MaxTimestamp;
					_alarmStorageExportConfigModelListener.ShowMinMaxTimestampRange(
							_alarmStorageExportConfigModel.MinTimestamp,
							_alarmStorageExportConfigModel.MaxTimestamp,
							_alarmStorageExportConfigModel.TimestampFrom,
							_alarmStorageExportConfigModel.TimestampTo);
				}
			}
			// SetEnabled toggles the timestamp editors and then validates.
			SetEnabled();
		}


		public void SortAscendingChanged(bool bSortAscending)
		{
			_alarmStorageExportConfigModel.Ascending = bSortAscending;
			// Sort direction has no rule of its own; Validate only refreshes the view.
			Validate();
		}


		public void LanguageChanged(string stLanguage)
		{
			_alarmStorageExportConfigModel.Language = stLanguage;
			Validate();
		}


		public void FormattedOutputChanged(bool bFormattedOutput)
		{
			_alarmStorageExportConfigModel.FormattedOutput = bFormattedOutput;
			// SetEnabled is needed here to toggle the formatting controls.
			SetEnabled();
		}


		public void RealFormatChanged(string stRealFormat)
		{
			_alarmStorageExportConfigModel.RealFormat = stRealFormat;
			Validate();
		}


		public void DateFormatChanged(string stDateFormat)
		{
			_alarmStorageExportConfigModel.DateFormat = stDateFormat;
			Validate();
		}


		public void TimeFormatChanged(string stTimeFormat)
		{
			_alarmStorageExportConfigModel.TimeFormat = stTimeFormat;
			Validate();
		}


		public void LocalTimeChanged(bool bLocalTime)
		{
			// No validation rule depends on this flag, so Validate is not called.
			_alarmStorageExportConfigModel.LocalTime = bLocalTime;
		}

		#endregion


		#region AlarmStorageExportConfigController

		public AlarmStorageExportConfigModel Model
		{
			// Callers read the chosen settings from here after OkClicked returns true.
			get {return _alarmStorageExportConfigModel;}
		}


		/// <returns>true, if Ok should be called for a controlling dialog</returns>
		public bool OkClicked()
		{
			bool bOk = true;
			string stRealFormatError = String.Empty;
			string stDateFormatError = String.Empty;
			string stTimeFormatError = String.Empty;
			try
			{
				// The real format is tried on Math.PI; any exception from PrintFImplementation
				// marks it invalid.
				new PrintFImplementation(_alarmStorageExportConfigModel.RealFormat).Printf(Math.PI);
			}
			catch
			{
				bOk = false;
				stRealFormatError = Strings.AlarmStorageExportInvalidRealFormat_Error;
			}
			try
			{
				// DateTime.ToString throws FormatException for an invalid format string, which the
				// catch turns into an error message.
				DateTime.Now.ToString(_alarmStorageExportConfigModel.DateFormat);
			}
			catch
			{
				bOk = false;
				stDateFormatError = Strings.AlarmStorageExportInvalidDateFormat_Error;
			}
			try
			{
				DateTime.Now.ToString(_alarmStorageExportConfigModel.TimeFormat);
			}
			catch
			{
				bOk = false;
				stTimeFormatError = Strings.AlarmStorageExportInvalidTimeFormat_Error;
			}
			// Settings are persisted only when all three trial formats succeed, so the next dialog
			// starts from this accepted state.
			if (bOk)
			{
				OptionKey[KEY_EXPORT_FILE] = _alarmStorageExportConfigModel.ExportFile;
				OptionKey[KEY_EXPORT_ALL] = _alarmStorageExportConfigModel.ExportAll;
				OptionKey[KEY_TIMESTAMP_FROM] = _alarmStorageExportConfigModel.TimestampFrom;
				OptionKey[KEY_TIMESTAMP_TO] = _alarmStorageExportConfigModel.TimestampTo;
				OptionKey[KEY_SORTING] = _alarmStorageExportConfigModel.Ascending;
				OptionKey[KEY_FORMATTED_OUTPUT] = _alarmStorageExportConfigModel.FormattedOutput;
				OptionKey[KEY_LANGUAGE] = _alarmStorageExportConfigModel.Language;
				OptionKey[KEY_REAL_FORMAT] = _alarmStorageExportConfigModel.RealFormat;
				OptionKey[KEY_DATE_FORMAT] = _alarmStorageExportConfigModel.DateFormat;
				OptionKey[KEY_TIME_FORMAT] = _alarmStorageExportConfigModel.TimeFormat;
				OptionKey[KEY_SEPARATOR] = _alarmStorageExportConfigModel.Separator;
				OptionKey[KEY_LOCALTIME] = _alarmStorageExportConfigModel.LocalTime;
			}
			else
			{
				// Only these three fields get messages here; an empty string clears a field whose
				// format passed.
				_alarmStorageExportConfigModelListener.ShowError(EditorPosition.RealFormat, stRealFormatError);
				_alarmStorageExportConfigModelListener.ShowError(EditorPosition.DateFormat, stDateFormatError);
				_alarmStorageExportConfigModelListener.ShowError(EditorPosition.TimeFormat, stTimeFormatError);
			}
			return bOk;
		}

		#endregion
	}
}
