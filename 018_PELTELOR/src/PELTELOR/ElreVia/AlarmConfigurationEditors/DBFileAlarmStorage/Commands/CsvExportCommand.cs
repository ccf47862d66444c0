/*
 * Exports the alarm storage of an online application to a CSV file, from the context menu or as a
 * batch command. CreateBatchArguments shows the export dialog for the single selected storage
 * object and turns its settings into an ordered string array. ExecuteBatch validates that array
 * and finds the application by its full name. It then opens an alarm storage service client on the
 * application's online device and reads pages into a formatted or raw CSV writer until a read
 * fails or the user aborts. The PARAM_ constants fix the position of each value in the array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;
using PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export;
using PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Service;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Commands
{
    /// <summary>
    /// This command exports the content of an alarm storage online or application to a csv file.
    /// </summary>
    [TypeGuid("{38716407-76E2-4154-B993-0275057CD204}")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_obj_alarm_storage.htm")]
    internal sealed class CsvExportCommand : AbstractContextMenuCommand
    {
        /// <summary>
        /// Name of the batch command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = {
            "AlarmConfig",
            "AlarmStorageCsvExport"
        };

        /// <summary>
        /// Index of parameter <code>Application</code> in batch file.
        /// </summary>
        private const int PARAM_APPLICATION = 0;
        /// <summary>
        /// Index of parameter <code>FilePath</code> in batch file.
        /// </summary>
        private const int PARAM_FILEPATH = PARAM_APPLICATION + 1;
        /// <summary>
        /// Index of parameter <code>Range</code> in batch file.
        /// </summary>
        private const int PARAM_RANGE = PARAM_FILEPATH + 1;
        /// <summary>
        /// Index of parameter <code>Language</code> in batch file.
        /// </summary>
        private const int PARAM_LANGUAGE = PARAM_RANGE + 1;
        /// <summary>
        /// Index of parameter <code>Sorting</code> in batch file.
        /// </summary>
        private const int PARAM_SORTING = PARAM_LANGUAGE + 1;
        /// <summary>
        /// Index of parameter <code>ExportFormat</code> in batch file.
        /// </summary>
        private const int PARAM_EXPORT_FORMAT = PARAM_SORTING + 1;
        /// <summary>
        /// Index of parameter <code>Separator</code> in batch file.
        /// </summary>
        private const int PARAM_SEPARATOR = PARAM_EXPORT_FORMAT + 1;
        /// <summary>
        /// Index of parameter <code>RealFormat</code> in batch file.
        /// </summary>
        private const int PARAM_REAL_FORMAT = PARAM_SEPARATOR + 1;
        /// <summary>
        /// Index of parameter <code>DateFormat</code> in batch file.
        /// </summary>
        private const int PARAM_DATE_FORMAT = PARAM_REAL_FORMAT + 1;
        /// <summary>
        /// Index of parameter <code>TimeFormat</code> in batch file.
        /// </summary>
        private const int PARAM_TIME_FORMAT = PARAM_DATE_FORMAT + 1;
        /// <summary>
        /// Index of parameter <code>LocalTime</code> in batch file.
        /// </summary>
        private const int PARAM_LOCALTIME = PARAM_TIME_FORMAT + 1;

        /// <summary>
        /// Constant for the alarm action channel function code 'GetAlarms3'
        /// </summary>
        internal const ushort COMMAND_GET_ALARMS3 = 0x0084;

        /// <summary>
        /// Finds the meta object stub of the application with the specified qualified name in the active project
        /// </summary>
        /// <param name="stQualifiedApplicationName">Qualified name of the application</param>
        /// <returns>meta object stub of the application or <code>null</code> if the application could not be found</returns>
        private IMetaObjectStub FindApplication(string stQualifiedApplicationName)
        {
            // Walks all application stubs of the primary project and returns the first whose full
            // name equals the argument exactly and case-sensitively; null means no match, which
            // ExecuteBatch turns into an error.
            foreach (IMetaObjectStub stubApplication in APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IApplicationObject)))
            {
                if (stQualifiedApplicationName.Equals(APEnvironment.ObjectMgrUtilities.GetFullApplicationName(stubApplication)))
                {
                    return stubApplication;
                }
            }
            return null;
        }

        #region Overrides

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public override string Description
        {
            get { return Strings.AlarmStorageCsvExportCommandDescription; }
        }

        public override bool IsVisible(bool bContextMenu)
        {
            IMetaObjectStub stubOnlineApplication;
            // The command shows only in a context menu and only when the selection resolves to a
            // storage object whose application has an online device, so it never appears for an
            // offline application.
            return bContextMenu && null != GetSelectedOnlineAlarmStorageObject(out stubOnlineApplication);
        }

        /// <summary>
        /// Returns the selected alarm storage object, if it is marked as an 'Alarm storage on file system', is a child object of an application with a valid online device
        /// </summary>
        /// <param name="mosOnlineApplication">meta object stub of the online device</param>
        /// <returns>Selected alarm storage object or <code>null</code></returns>
        private IMetaObjectStub GetSelectedOnlineAlarmStorageObject(out IMetaObjectStub mosOnlineApplication)
        {
            mosOnlineApplication = null;
            IMetaObjectStub mosAlarmStorage = null;
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            // No project, or anything other than exactly one selected node, leaves both results
            // null.
            if (null != project && null != project.SelectedSVNodes && 1 == project.SelectedSVNodes.Length)
            {
                mosAlarmStorage = project.SelectedSVNodes[0].GetMetaObjectStub();

                if (typeof(IDatabaseFileAlarmStorageObject).IsAssignableFrom(mosAlarmStorage.ObjectType))
                {
                    // Find the surrounding application
                    mosOnlineApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(mosAlarmStorage.ProjectHandle, mosAlarmStorage.ObjectGuid, typeof(IApplicationObject));
                    // Every failing branch leaves both outputs null, so callers get either both
                    // stubs set or neither; a selected object that is not a database file alarm
                    // storage also yields null.
                    if (null == mosOnlineApplication)
                    {
                        // Surrounding application not found
                        mosAlarmStorage = null;
                    }
                    else if (null == APEnvironment.OnlineMgr.GetApplication(mosOnlineApplication.ObjectGuid).OnlineDevice)
                    {
                        mosAlarmStorage = null;
                        mosOnlineApplication = null;
                    }
                }
                else
                {
                    mosAlarmStorage = null;
                }
            }

            return mosAlarmStorage;
        }

        public override void ExecuteBatch(string[] arguments)
        {
            // A null or empty array ends the command silently before validation; this is what
            // arrives when CreateBatchArguments returns nothing because the dialog was cancelled.
            if (arguments == null || 0 == arguments.Length)
            {
                return;
            }

            ValidateParameters(arguments);

            // Exact parameters
            string stExportFilePath = arguments[PARAM_FILEPATH];

            // Optional parameters
            string stSeparator = CsvExportCommand.DefaultSeparator;
            // Language is always present, because validation admits only 4, 7 or 11 arguments.
            string stLanguage = arguments[PARAM_LANGUAGE];
            bool bAscendingSorting = true;
            bool bFormattedExportFormat = true;
            string stRealFormat = DefaultRealFormat;
            string stDateFormat = DefaultDateFormat;
            string stTimeFormat = DefaultTimeFormat;
            bool bLocalTime = true;

            // Constant parameters
            short nPageLimit = 20;

            // Find the application
            IMetaObjectStub stubApplication = FindApplication(arguments[PARAM_APPLICATION]);
            if (null == stubApplication)
            {
                throw new ArgumentException(string.Format(Strings.AlarmStorageExportUnknownApplication_Error, arguments[PARAM_APPLICATION]));
            }

            // The application must be online, since its online device carries every read below.
            IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetApplication(stubApplication.ObjectGuid).OnlineDevice;
            if (null == onlineDevice)
            {
                throw new ArgumentException(string.Format(Strings.AlarmStorageExportApplicationNotOnline_Error, arguments[PARAM_APPLICATION]));
            }

            // Create the alarm storage client
            AlarmStorageServiceClient alarmStorageServiceClient = new AlarmStorageServiceClient();
            // The client is bound to the online device and application before any read is
            // attempted.
            alarmStorageServiceClient.Initialize(onlineDevice, stubApplication);

            // Determine read parameters
            long lTimestampFrom = 0;
            long lTimestampTo = 0;
            // An empty range means export everything and is expressed by these two fixed bounds
            // instead of a parsed range.
            if (String.IsNullOrEmpty(arguments[PARAM_RANGE]))
            {
                lTimestampFrom = 100000000000000000L;
                lTimestampTo = 200000000000000000L;
            }
            else
            {
                GetTimestamps(arguments[PARAM_RANGE], out lTimestampFrom, out lTimestampTo);
            }

            // The count checks follow the allowed lengths. With 7 arguments, sorting, export
            // format and separator are added. With 11, the real, date and time formats and the
            // time zone choice are added as well.
            if (4 < arguments.Length)
            {
                // Validation has already limited sorting to "asc" or "desc", so anything but "asc"
                // means descending.
                bAscendingSorting = string.Equals("asc", arguments[PARAM_SORTING]);
            }
            if (5 < arguments.Length)
            {
                bFormattedExportFormat = string.Equals("formatted", arguments[PARAM_EXPORT_FORMAT]);
            }
            // A separator other than semicolon, comma or tab is ignored without error, and the
            // culture's list separator is kept.
            if (6 < arguments.Length && IsValidSeparator(arguments[PARAM_SEPARATOR]))
            {
                stSeparator = arguments[PARAM_SEPARATOR];
            }
            // Empty format strings fall back to the defaults instead of being passed on to the
            // writer.
            if (7 < arguments.Length && !string.IsNullOrEmpty(arguments[PARAM_REAL_FORMAT]))
            {
                stRealFormat = arguments[PARAM_REAL_FORMAT];
            }
            if (8 < arguments.Length && !string.IsNullOrEmpty(arguments[PARAM_DATE_FORMAT]))
            {
                stDateFormat = arguments[PARAM_DATE_FORMAT];
            }
            if (9 < arguments.Length && !string.IsNullOrEmpty(arguments[PARAM_TIME_FORMAT]))
            {
                stTimeFormat = arguments[PARAM_TIME_FORMAT];
            }
            if (10 < arguments.Length)
            {
                // An empty value selects local time and "UTC" selects UTC, matching what
                // CreateBatchArguments writes.
                bLocalTime = string.IsNullOrEmpty(arguments[PARAM_LOCALTIME]);
            }

            // Preparing for export
            IAlarmStorageServiceClientConsumer alarmStorageServiceClientConsumer = null;
            IProgressCallback progressCallback = null;

            // These flags are read in the finally block to decide which message, if any, the user
            // sees.
            bool bErrorOccured = false;
            bool bUserAbortion = false;
            int nRowsRead = 0;
            int nTotalRowsRead = 0;
            try
            {
                // The formatted writer receives the format strings, language and time zone choice;
                // the raw writer gets only the path, separator and application.
                if (bFormattedExportFormat)
                {
                    alarmStorageServiceClientConsumer = new CsvFormattedFileWriter(
                                                                    stExportFilePath,
                                                                    stSeparator,
                                                                    stubApplication,
                                                                    stRealFormat,
                                                                    stDateFormat,
                                                                    stTimeFormat,
                                                                    stLanguage,
                                                                    bLocalTime);
                }
                else
                {
                    // Export format 'raw'
                    alarmStorageServiceClientConsumer = new CsvRawFileWriter(
                                                                    stExportFilePath,
                                                                    stSeparator,
                                                                    stubApplication);
                }

                // Create the progress callback
                progressCallback = APEnvironment.Engine.StartLengthyOperation();
                // The progress display can be aborted by the user and reports a running row count
                // as text.
                progressCallback.Abortable = true;
                progressCallback.NextTask(Strings.AlarmStorageExportProgressReading_Text, -1, Strings.AlarmStorageExportProgressRows_Text);

                // The first page is read with Read and every later page with ContinueReading, all
                // using the same range, sort order and page limit of 20. Each call reports its
                // rows through nRowsRead, and these are summed for the progress text and the final
                // message.
                bool bSuccessfull = alarmStorageServiceClient.Read(lTimestampFrom, lTimestampTo, bAscendingSorting, nPageLimit, alarmStorageServiceClientConsumer, out nRowsRead);
                nTotalRowsRead += nRowsRead;
                progressCallback.TaskProgress(string.Format(Strings.AlarmStorageExportProgressRowsRead_Text, nTotalRowsRead));
                // The loop runs until a read returns false or the user aborts. Abort is checked
                // only after each ContinueReading, so once the first Read succeeds, at least one
                // ContinueReading follows before an abort is noticed.
                while (bSuccessfull && !bUserAbortion)
                {
                    bSuccessfull = alarmStorageServiceClient.ContinueReading(lTimestampFrom, lTimestampTo, bAscendingSorting, nPageLimit, alarmStorageServiceClientConsumer, out nRowsRead);
                    nTotalRowsRead += nRowsRead;
                    progressCallback.TaskProgress(string.Format(Strings.AlarmStorageExportProgressRowsRead_Text, nTotalRowsRead));
                    bUserAbortion = progressCallback.Aborting;
                }
            }
            catch (Exception)
            {
                // The flag suppresses the completion message, and the exception is rethrown
                // unchanged to the batch caller.
                bErrorOccured = true;
                throw;
            }
            finally
            {
                // This cleanup runs after success, abort and failure alike, so progress is
                // finished and the writer is cleaned up even if a read or a writer constructor
                // throws. Both are null-checked because either may not exist yet.
                if (null != progressCallback)
                {
                    progressCallback.Finish();
                }

                if (null != alarmStorageServiceClientConsumer)
                {
                    alarmStorageServiceClientConsumer.Cleanup();
                }

                // After success or abort the user gets an information message with the total row
                // count; after an exception no message is shown.
                if (!bErrorOccured)
                {
                    if (bUserAbortion)
                    {
                        APEnvironment.MessageService.Information(string.Format(Strings.AlarmStorageExportAborted_Message, nTotalRowsRead), "AlarmStorageExportAborted_Message");
                    }
                    else
                    {
                        APEnvironment.MessageService.Information(string.Format(Strings.AlarmStorageExportCompletedSuccessfully_Message, nTotalRowsRead), "AlarmStorageExportCompletedSuccessfully_Message");
                    }
                }
            }
        }

        /// <summary>
        /// Validates the specified arguments
        /// </summary>
        /// <param name="arguments">Arguments to validate</param>
        /// <exception cref="ArgumentException">Thrown, if the validation failed</exception>
        private void ValidateParameters(string[] arguments)
        {
            // Only the minimal, medium and full forms of 4, 7 or 11 arguments pass; for example, 5
            // arguments fail here before any value is looked at.
            if (null == arguments || (4 != arguments.Length && 7 != arguments.Length && 11 != arguments.Length))
            {
                throw new ArgumentException(Strings.AlarmStorageExportWrongParamCount_Error);
            }

            // Null entries are rejected so that later code can read any position without null
            // handling.
            for (int i = 0; i < arguments.Length; i++)
            {
                if (null == arguments[i])
                {
                    throw new ArgumentException(string.Format(Strings.AlarmStorageExportWrongParamCount_Error, i));
                }
            }

            if (string.IsNullOrEmpty(arguments[PARAM_APPLICATION]))
            {
                throw new ArgumentException(Strings.AlarmStorageExportNoApplication_Error);
            }

            if (string.IsNullOrEmpty(arguments[PARAM_FILEPATH]))
            {
                throw new ArgumentException(Strings.AlarmStorageExportNoFilePath_Error);
            }

            // Sorting and export format are checked only when present, that is with 7 or 11
            // arguments. The time zone value is checked only with 11 and must be empty or exactly
            // "UTC". Range, language, separator and the three formats are not checked here.
            if (PARAM_SORTING < arguments.Length)
            {
                // Optional arguments
                if (!("asc".Equals(arguments[PARAM_SORTING]) || "desc".Equals(arguments[PARAM_SORTING])))
                {
                    throw new ArgumentException(Strings.AlarmStorageExportInvalidSorting_Error);
                }
                if (!("formatted".Equals(arguments[PARAM_EXPORT_FORMAT]) || "raw".Equals(arguments[PARAM_EXPORT_FORMAT])))
                {
                    throw new ArgumentException(Strings.AlarmStorageExportInvalidExportFormat_Error);
                }
                if (PARAM_LOCALTIME < arguments.Length && !(String.Empty.Equals(arguments[PARAM_LOCALTIME]) || "UTC".Equals(arguments[PARAM_LOCALTIME])))
                {
                    throw new ArgumentException(string.Format(Strings.AlarmStorageExportInvalidLocalTime_Error, String.Empty, "UTC"));
                }
            }
        }

        /// <summary>
        /// Gets the timestamps from the string
        /// </summary>
        /// <param name="stRangeParameter">String in the form yyyy.mm.dd hh:mm:ss.fff-yyyy.mm.dd hh:mm:ss.fff</param>
        /// <param name="lTimestampFrom">Begin timestamp</param>
        /// <param name="lTimestampTo">End timestamp</param>
        /// <exception cref="System.ArgumentException">Thrown, if any of the sub strings cannot be converted to a DateTime
        /// or the conversion results in an invalid timestamp</exception>
        private void GetTimestamps(string stRangeParameter, out long lTimestampFrom, out long lTimestampTo)
        {
            lTimestampFrom = 0;
            lTimestampTo = 0;

            // The range must split on '-' into exactly two parts, so a string with no dash or with
            // several dashes is rejected as an invalid range.
            string[] arrtstrSplit = stRangeParameter.Split('-');
            if (2 == arrtstrSplit.Length)
            {
                string stSub = null;
                try
                {
                    // Every dot in a part becomes a dash before conversion, so "yyyy.mm.dd
                    // hh:mm:ss.fff" reaches StringToTimestamp as "yyyy-mm-dd hh:mm:ss-fff".
                    stSub = arrtstrSplit[0].Replace(".", "-");
                    lTimestampFrom = AlarmStorageExportConfigModel.StringToTimestamp(stSub);

                    stSub = arrtstrSplit[1].Replace(".", "-");
                    lTimestampTo = AlarmStorageExportConfigModel.StringToTimestamp(stSub);
                }
                catch
                {
                    // Any conversion failure is reported with the part that failed, because stSub
                    // still holds the last part attempted.
                    throw new ArgumentException(string.Format(Strings.AlarmStorageExportInvalidTimestamp_Error, stSub));
                }
            }
            else
            {
                throw new ArgumentException(string.Format(Strings.AlarmStorageExportInvalidTimestampRange_Error, stRangeParameter));
            }
        }

        public override string Name
        {
            get { return Strings.AlarmStorageCsvExportCommandName; }
        }

        public override Icon SmallIcon
        {
            get { return PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmStorageCsvExportSmall"); }
        }

        public override string[] CreateBatchArguments()
        {
            List<string> listArguments = new List<string>();

            IMetaObjectStub stubOnlineApplication;

            // Retrieve parameters from dialog
            if (null != GetSelectedOnlineAlarmStorageObject(out stubOnlineApplication))
            {
                // The selection lookup returns a stub only when the application had an online
                // device, so the device is expected to be present here.
                IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetApplication(stubOnlineApplication.ObjectGuid).OnlineDevice;

                // Determine the file path
                Guid guidDialogStateFile = new Guid("{C8C304C3-7556-4AF7-B493-D441FDC7A90C}");

                AlarmStorageExpoDlg expoDlg = new AlarmStorageExpoDlg(onlineDevice, stubOnlineApplication);
                // The dialog's saved state and position are restored from this fixed key and
                // stored back only when the user confirms with OK.
                DialogHelper.RestoreStateWithPosition(expoDlg, guidDialogStateFile);
                if (DialogResult.OK == expoDlg.ShowDialog(APEnvironment.FrameForm))
                {
                    DialogHelper.StoreState(expoDlg, guidDialogStateFile);

                    AlarmStorageExportConfigModel configModel = expoDlg.Model;
                    
                    // Create the declaration string
                    listArguments.Add(APEnvironment.ObjectMgrUtilities.GetFullApplicationName(stubOnlineApplication));
                    // Arguments are added in PARAM_ index order, always all 11, so ExecuteBatch
                    // receives the full form; with no valid selection or a cancelled dialog the
                    // array stays empty.
                    listArguments.Add(configModel.ExportFile);
                    if (configModel.ExportAll)
                    {
                        // Exporting everything is written as an empty range, which ExecuteBatch
                        // turns into its fixed default bounds.
                        listArguments.Add(string.Empty);
                    }
                    else
                    {
                        string stFrom = AlarmStorageExportConfigModel.TimestampToString(configModel.TimestampFrom);
                        string stTo = AlarmStorageExportConfigModel.TimestampToString(configModel.TimestampTo);
                        // The two ends are joined by a single dash, the character GetTimestamps
                        // splits on.
                        string stRange = string.Format("{0}-{1}", stFrom, stTo);
                        listArguments.Add(stRange);
                    }
                    listArguments.Add(configModel.Language);
                    listArguments.Add(configModel.Ascending ? "asc" : "desc");
                    listArguments.Add(configModel.FormattedOutput ? "formatted" : "raw" );
                    listArguments.Add(configModel.Separator);
                    listArguments.Add(configModel.RealFormat);
                    listArguments.Add(configModel.DateFormat);
                    listArguments.Add(configModel.TimeFormat);
                    // Local time is encoded as an empty string and UTC as "UTC", the only two
                    // values ValidateParameters accepts.
                    listArguments.Add(configModel.LocalTime ? String.Empty : "UTC");
                }
            }
            return listArguments.ToArray();
        }
        #endregion

        #region internal properties
        internal static bool IsValidSeparator(string stSeparator)
        {
            // The comparison is exact, so a separator with surrounding spaces is rejected.
            return (";".Equals(stSeparator) || ",".Equals(stSeparator) || "\t".Equals(stSeparator));
        }

        internal static string DefaultSeparator
        {
            get
            {
                // Read from the current culture on each call, so the default can differ between
                // machines, and ExecuteBatch uses it without passing it through IsValidSeparator.
                return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            }
        }

        internal static string DefaultRealFormat
        {
            get
            {
                // Used whenever the real format argument is missing or empty.
                return "%.1f";
            }
        }

        internal static string DefaultDateFormat
        {
            get
            {
                // Read from the current culture on each call, like the other defaults.
                return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
        }

        internal static string DefaultTimeFormat
        {
            get
            {
                // For a culture whose long time pattern is "HH:mm:ss", this yields "HH:mm:ss:ms".
                return CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern + ":ms";
            }
        }
        #endregion
    }
}
