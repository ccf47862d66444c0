/*
 * Handles edits from the trend recording settings view. Each handler takes or parses the user's
 * value and validates it. It then writes the value into the trend recording object, or into the
 * trace packet working copy held by the base class, and reports the value, errors or warnings back
 * through the model listener. The constructor fetches the recording object from the storage
 * configurator and keeps one instance of each storage limit kind, so LimitChanged can swap between
 * them without losing entered values. Record count and storage size edits are checked against
 * maxima read in EvaluateTargetSettings, where a zero maximum means no check. Task and cycle step
 * changes together drive the displayed time between samples.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.VisualElem.Trace.Record;

namespace PELTELOR.ElreVia.VisualElem.Trend.Record
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    #region Class TrendRecordSettingsControlController

    /// <summary>
    /// Controller class for trend record settings
    /// </summary>
    class TrendRecordSettingsControlController : RecordSettingsControlController, ITrendRecordSettingsControlViewListener
    {
        #region Fields
        /// <summary>
        /// The accompanying trend record object of this record settings dialog.
        /// </summary>
        internal ITrendRecordingObject4 _trendRecordObj = null;
        /// <summary>
        /// The model listener
        /// </summary>
        private readonly ITrendRecordSettingsControlModelListener _trendRecordSettingsControlModelListener;
        /// <summary>
        /// All possible cycle steps.
        /// </summary>
        private static readonly uint[] s_CycleSteps =
        {
            1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,20,100,200,500,1000
        };

        /// <summary>
        /// The time of one tick caused by the current task.
        /// </summary>
        private ulong? m_ulTaskCycleTimeMicros = null;
        /// <summary>
        /// Stored flag  for first time message
        /// </summary>
        private bool _bFirstChangeOfMaxNumberOfVariables;

        /// <summary>
        /// No limit.
        /// </summary>
        private readonly IFileLimit _noLimit;
        /// <summary>
        /// Limit regarding number of records.
        /// </summary>
        private readonly ICountRecordsLimit _countRecordsLimit;
        /// <summary>
        /// Limit regarding size of storage.
        /// </summary>
        private readonly IStorageSizeLimit _storageSizeLimit;

        //showing input assistant 
        private readonly IInputAssistantCategory[] _inputAssistantMeasureSlowdown;

        /// <summary>
        /// Maximum number of records
        /// </summary>
        private int iMaxNumberOfRecords;
        /// <summary>
        /// Maximum storage size
        /// </summary>
        private int iMaxStorageSize;
        /// <summary>
        /// Maximum unit storage size
        /// </summary>
        private StorageSizeUnit eMaxUnit = StorageSizeUnit.eSTORAGESIZEUNIT_BYTE;
        /// <summary>
        /// Maximum storage size in Bytes
        /// </summary>
        private ulong ulMaxStorageSizeByte; 

        #endregion

        /// <summary>
        /// Creates new instance of TrendRecordSettingsControlController
        /// </summary>
        /// <param name="recordSettingsControlModelListener"></param>
        /// <param name="iProjectHandle"></param>
        /// <param name="gdApplication"></param>
        /// <param name="gdVisualization"></param>
        /// <param name="eConsumer"></param>
        /// <param name="trendStorageConfigurator"></param>
        /// <param name="dataSource">Target-based DataSource that shall be used for configuration.</param>
        internal TrendRecordSettingsControlController(ITrendRecordSettingsControlModelListener recordSettingsControlModelListener, int iProjectHandle, Guid gdApplication, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, ITrendStorageConfigurator trendStorageConfigurator, IDataSourceObject dataSource)
            : base(recordSettingsControlModelListener, iProjectHandle, gdApplication, gdVisualization, eConsumer, trendStorageConfigurator, dataSource)
        {
            // Kept in its derived listener type so the trend-specific Show and Set calls can be
            // made; the base constructor receives the same instance.
            _trendRecordSettingsControlModelListener = recordSettingsControlModelListener;

            //showing input assistant 
            _inputAssistantMeasureSlowdown = new IInputAssistantCategory[]
            {
                CreateVarInputCategory(Strings.Variable, AbstractTraceConfigController.s_IntegralPrimitiveTypes, new AcceptVariableEventHandler(OnInputAssistantVariable),
                out var bLocalVariableCategory)
            };

            // The recording object comes only from an ITrendStorageConfigurator3. The switch at
            // the end of the constructor reads its Limit, so construction expects this branch to
            // yield an object.
            if (trendStorageConfigurator is ITrendStorageConfigurator3 trendConfData)
            {
                try
                {
                    // The explicit cast throws InvalidCastException if the returned object does
                    // not implement ITrendRecordingObject4. The finally block still runs in that
                    // case and asserts in debug builds.
                    _trendRecordObj = (ITrendRecordingObject4)trendConfData.GetTrendStorageObject();
                }
                finally
                {
                    if (_trendRecordObj == null)
                    {
                        System.Diagnostics.Debug.Assert(false, "TrendRecordSettingsControlController: _trendRecordObj is null");
                    }
                }
            }
            // Fresh limit objects of all three kinds are created first, so each kind has an
            // instance to switch to even when the recording object currently uses another kind.
            _noLimit = APEnvironment.CreateNoLimit();
            _countRecordsLimit = APEnvironment.CreateCountRecordsLimit();
            _storageSizeLimit = APEnvironment.CreateStorageSizeLimit();
            // When the recording object already has a records or size limit, that existing
            // instance replaces the fresh one of the same kind. Edits through CountRecordsChanged
            // or StorageSizeChanged then go into the object's current limit. A no-limit setting
            // keeps the freshly created _noLimit.
            switch (_trendRecordObj.Limit.Type)
            {
                case FileLimit.eFILELIMIT_RECORDS:
                    {
                        if (_trendRecordObj.Limit is ICountRecordsLimit countRecordsLimit)
                        {
                            _countRecordsLimit = countRecordsLimit;
                        }
                        break;
                    }
                case FileLimit.eFILELIMIT_SIZE:
                    {
                        if (_trendRecordObj.Limit is IStorageSizeLimit storageSizeLimit)
                        {
                            _storageSizeLimit = storageSizeLimit;
                        }
                        break;
                    }
            }

            // Arms the one-time confirmation prompt in MaxNumberOfVariablesChanged. The prompt is
            // disarmed after the first entry that parses, whether or not the user confirms.
            _bFirstChangeOfMaxNumberOfVariables = true;
        }

        /// <summary>
        /// the user has chosen to record all cycles or every x ms.
        /// </summary>
        /// <param name="bUseInterval"></param>
        public void TrendRecordsettingTypeChanged(bool bUseInterval)
        {
            // Each handler calls this base method before changing the recording object or the
            // working copy.
            RetrieveModifiableObjectOfOwningEditor();
            _trendRecordSettingsControlModelListener.ShowIntervalSettings(bUseInterval);
            _trendRecordObj.RecordingMode = bUseInterval ? ETrendRecordingMode.eINTERVAL : ETrendRecordingMode.eCONTINUOUS;
        }

        /// <summary>
        /// Change Interval value
        /// </summary>
        /// <param name="intervaltime"></param>
        public void IntervalValueChanged(string intervaltime)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // Empty input and text that uint.TryParse rejects both end up as 0, because TryParse
            // writes 0 to its out argument on failure. For example, "abc" or "-5" become 0.
            uint uiTime = 0;
            if (!string.IsNullOrEmpty(intervaltime))
            {
                uint.TryParse(intervaltime, out uiTime);
            }

            // The parsed number is echoed to the view, so a rejected entry is shown as 0.
            _trendRecordSettingsControlModelListener.ShowIntervalTimeValue(uiTime);
            // Checks the new value against the unit currently stored in the object;
            // IntervalUnitChanged does the reverse, checking the stored value against the new
            // unit.
            bool bError = CheckIntervalValueAndUnit(uiTime, _trendRecordObj.IntervalTimeUnit);
            string stMessage = string.Empty;
            if (bError)
            {
                stMessage = Strings.Trend_IntervalError;
            }
            // An empty message on success clears any earlier interval error in the view.
            _trendRecordSettingsControlModelListener.ShowError(EditorPosition.IntervalValueAndUnit, stMessage);


            // The value is stored even when it failed the check; the error text only flags it in
            // the view.
            if (_trendRecordObj != null)
            {
                _trendRecordObj.IntervalTimeValue = uiTime;
            }
        }

        /// <summary>
        /// Change interval unit
        /// </summary>
        /// <param name="unit"></param>
        public void IntervalUnitChanged(ETimeUnits unit)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _trendRecordSettingsControlModelListener.ShowIntervalTimeUnit(unit);
            // Example: a stored value of 50 with a change to hours passes (50 is at most 960),
            // while 1000 hours sets the error.
            bool bError = CheckIntervalValueAndUnit(_trendRecordObj.IntervalTimeValue, unit);
            string stMessage = string.Empty;
            if (bError)
            {
                stMessage = Strings.Trend_IntervalError;
            }
            _trendRecordSettingsControlModelListener.ShowError(EditorPosition.IntervalValueAndUnit, stMessage);

            if (_trendRecordObj != null)
            {
                // As with the value, the unit is stored even when the combination is flagged.
                _trendRecordObj.IntervalTimeUnit = unit;
            }
        }

        /// <summary>
        /// Check the interval value and the interval unit
        /// </summary>
        /// <param name="uiTime"></param>
        /// <param name="TimeUnit"></param>
        /// <returns>Error yes / no</returns>
        public bool CheckIntervalValueAndUnit(uint uiTime, ETimeUnits TimeUnit)
        {

            // Returns true for an invalid combination. Milliseconds must be a multiple of 10: 30
            // passes, 25 fails, and 0 passes. The other listed units are capped at the equivalent
            // of 40 days. Any unit not listed never errors.
            bool bError = false;
            switch (TimeUnit)
            {
                case ETimeUnits.eTIME_MSEC:
                    if (uiTime % 10 != 0)
                    {
                        bError = true;
                    }
                    break;
                case ETimeUnits.eTIME_SECONDS:
                    // 60*60*24*40 = 3,456,000 seconds, which is 40 days.
                    if (uiTime > (60 * 60 * 24 * 40))
                    {
                        bError = true;
                    }
                    break;
                case ETimeUnits.eTIME_MINUTE:
                    // 60*24*40 = 57,600 minutes, which is 40 days.
                    if (uiTime > (60 * 24 * 40))
                    {
                        bError = true;
                    }
                    break;
                case ETimeUnits.eTIME_HOUR:
                    // 24*40 = 960 hours, which is 40 days.
                    if (uiTime > (24 * 40))
                    {
                        bError = true;
                    }
                    break;
                case ETimeUnits.eTIME_DAY:
                    if (uiTime > 40)
                    {
                        bError = true;
                    }
                    break;
            }

            return bError;
        }

        /// <summary>
        /// Change IntervalTaskPriority
        /// </summary>
        /// <param name="taskPrio"></param>
        public void IntervalTaskPriorityChanged(string taskPrio)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // An empty entry, or one short.TryParse rejects such as the out-of-range "40000",
            // becomes priority 0.
            short sPriority = 0;
            if (!string.IsNullOrEmpty(taskPrio))
            {
                // Converts the string representation of a number to its 16-bit signed integer equivalent.
                short.TryParse(taskPrio, out sPriority);
            }
            _trendRecordSettingsControlModelListener.ShowIntervalTaskPriority(sPriority);
            string stMessage = string.Empty;
            // Only values above 31 are flagged; negative priorities pass the check. The value is
            // stored on the object either way.
            if (sPriority > 31)
            {
                stMessage = Strings.IntervalTaskPriority_Error;
            }
            _trendRecordSettingsControlModelListener.ShowError(EditorPosition.IntervalTaskPriority, stMessage);

            if (_trendRecordObj != null)
            {
                _trendRecordObj.IntervalTaskPriority = sPriority;
            }

        }

        /// <summary>
        /// The user chose another task.
        /// </summary>
        /// <param name="task"></param>
        public void TaskChangedUpdateValues(ITaskWrapper task)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // The task name goes into the trace packet working copy from the base class, not into
            // the trend recording object.
            _traceMgrPacketWorkingCopy.TaskName = task.Name;
            _trendRecordSettingsControlModelListener.ShowError(EditorPosition.Task, string.Empty);
            // The cycle time is cached for MeasurementCycleChanged, which shows nothing while this
            // stays null.
            m_ulTaskCycleTimeMicros = task.GetTaskCycleTimeMicros(_iProjectHandle, _gdApplication);

            // Recomputed here because the time between samples depends on both the task cycle time
            // and the cycle step.
            MeasurementCycleChanged();
        }

        /// <summary>
        /// Additional runtime buffer changed.
        /// </summary>
        /// <param name="stMilliseconds"></param>
        public void AdditionalRuntimeBufferForNMillisecondsChanged(string stMilliseconds)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // The buffer length exists only on ITraceMgrPacket2. With any other working copy the
            // entry is ignored and no warning is updated.
            if (_traceMgrPacketWorkingCopy is ITraceMgrPacket2 packetWorkingCopyEx2)
            {
                uint uiSeconds = 0;
                if (!string.IsNullOrEmpty(stMilliseconds))
                {
                    // Unparsable input becomes 0, which is still stored and triggers the warning
                    // below.
                    uint.TryParse(stMilliseconds, out uiSeconds);
                }
                packetWorkingCopyEx2.AdditionalRuntimeBufferForNMilliseconds = uiSeconds;

                string stMessage = string.Empty;
                // Zero is accepted as a value but produces a warning message, shown through
                // ShowError.
                if (uiSeconds == 0)
                {
                    stMessage = Strings.NoAdditionalRuntimeBufferForNMilliseconds_Warning; ;
                }
                _trendRecordSettingsControlModelListener.ShowError(EditorPosition.AdditionalRuntimeBufferForNMilliseconds, stMessage);

                if (_traceMgrPacketWorkingCopy is ITraceMgrPacket2 tempTPPacket)
                {
                    tempTPPacket.AdditionalRuntimeBufferForNMilliseconds = uiSeconds;
                }
            }
        }

        /// <summary>
        /// The user selected another prescaler value.
        /// </summary>
        /// <param name="ulCycleStep"></param>
        public void CycleStepChanged(ulong ulCycleStep)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // The prescaler is narrowed to uint and stored in the working copy;
            // MeasurementCycleChanged then multiplies it by the cached task cycle time.
            _traceMgrPacketWorkingCopy.EveryNCycles = (uint)ulCycleStep;
            MeasurementCycleChanged();
        }

        /// <summary>
        /// The user changed the maximum number of variables that can be stored.
        /// </summary>
        /// <param name="stMaxNumberOfVariables"></param>
        public void MaxNumberOfVariablesChanged(string stMaxNumberOfVariables)
        {
            RetrieveModifiableObjectOfOwningEditor();
            bool bError = false;
            string stMessage = string.Empty;
            // Empty or non-integer text is rejected without prompting.
            if (string.IsNullOrEmpty(stMaxNumberOfVariables))
            {
                bError = true;
            }
            else
            {
                int iMaxNumberOfVariables;
                if (!int.TryParse(stMaxNumberOfVariables, out iMaxNumberOfVariables))
                {
                    bError = true;
                }
                else
                {
                    // The confirmation appears only on the first entry that parses as int. Cancel
                    // rejects this entry, but the flag is cleared below regardless, so later
                    // entries are applied without asking.
                    if (_bFirstChangeOfMaxNumberOfVariables)
                    {
                        PromptResult prRet = APEnvironment.MessageService.Prompt(Strings.ChangeOfMaxNumberOfVariables_Message, PromptChoice.OKCancel, PromptResult.Cancel, string.Empty, null);
                        if (prRet == PromptResult.Cancel)
                        {
                            bError = true;
                        }

                    }
                    _bFirstChangeOfMaxNumberOfVariables = false;
                    try
                    {
                        if (!bError)
                        {
                            // Convert.ToByte throws OverflowException for anything outside 0 to
                            // 255. So "300" or "-1" parse as int here but are rejected by the
                            // catch.
                            _trendRecordObj.MaxNumberOfVariables = Convert.ToByte(stMaxNumberOfVariables);
                        }
                    }
                    catch (OverflowException)
                    {
                        bError = true;
                    }
                }
            }
            // On any rejection the view is reset to the value still held by the recording object
            // and a warning is shown. On success an empty warning clears the previous one.
            if (bError)
            {
                _trendRecordSettingsControlModelListener.ShowMaxNumberOfVariables(_trendRecordObj.MaxNumberOfVariables);
                stMessage = Strings.Trendrecord_warning;
            }
            _trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.MaxNumberOfVariables, stMessage);
        }
        
        /// <summary>
        /// Change store interval
        /// </summary>
        /// <param name="stStoreEveryNMilliseconds"></param>
        public void StoreEveryNMillisecondsChanged(string stStoreEveryNMilliseconds)
        {
            RetrieveModifiableObjectOfOwningEditor();
            bool bError = false;
            string stMessage = string.Empty;
            if (string.IsNullOrEmpty(stStoreEveryNMilliseconds))
            {
                bError = true;
            }
            else
            {
                int iStoreEveryNMilliseconds;
                // int.TryParse bounds the input to the int range, so a value like "3000000000" is
                // rejected here even though it would fit a uint.
                if (!int.TryParse(stStoreEveryNMilliseconds, out iStoreEveryNMilliseconds))
                {
                    bError = true;
                }
                else
                {
                    try
                    {
                        // Negative numbers pass int.TryParse but make Convert.ToUInt32 throw
                        // OverflowException, which counts as a rejection; 0 is accepted.
                        _trendRecordObj.StoreEveryNMilliseconds = Convert.ToUInt32(stStoreEveryNMilliseconds);
                    }
                    catch (OverflowException)
                    {
                        bError = true;
                    }
                }
            }
            if (bError)
            {
                // A rejection restores the view from the value the object keeps.
                _trendRecordSettingsControlModelListener.ShowStoreEveryNMilliseconds(_trendRecordObj.StoreEveryNMilliseconds);
                stMessage = Strings.Trendrecord_warning;
            }
            _trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.TrendStorageStoreEveryNMilliseconds, stMessage);
        }

        #region Implementation of ITrendRecordSettingsControlViewListener

        /// <summary>An other trend storage limit has been chosen.</summary>
        /// <param name="limit"></param>
        public void LimitChanged(FileLimit limit)
        {
            RetrieveModifiableObjectOfOwningEditor();
            // The recording object is given the controller's retained instance of the chosen kind.
            // So switching from records to size and back brings back the record count entered
            // earlier with this controller. An unlisted value assigns nothing but still updates
            // the enabled state below.
            switch (limit)
            {
                case FileLimit.eFILELIMIT_RECORDS:
                    // Object owns this set
                    _trendRecordObj.Limit = _countRecordsLimit;
                    break;
                case FileLimit.eFILELIMIT_SIZE:
                    // Object owns this set
                    _trendRecordObj.Limit = _storageSizeLimit;

                    break;
                case FileLimit.eFILELIMIT_NONE:
                    // Object owns this set
                    _trendRecordObj.Limit = _noLimit;
                    break;
            }

            // Enables the size value and unit inputs only for a size limit, and the record count
            // input only for a records limit. A no-limit choice disables all three.
            EnableLimitComponents(limit);
        }

        /// <summary>The number of records in trend storage has been changed.</summary>
        /// <param name="ulCountRecords"></param>
        public void  CountRecordsChanged(ulong ulCountRecords)
        {
            RetrieveModifiableObjectOfOwningEditor();
            string stMessage = string.Empty;
            // iMaxNumberOfRecords stays 0 unless EvaluateTargetSettings read a positive target
            // maximum, and 0 skips the check.
            if (iMaxNumberOfRecords > 0)
            {
                bool bError = false;
                try
                {
                    // Example with a maximum of 1000: 1500 is rejected, the view is reset to the
                    // count still held by the limit, and a warning is shown. 800 is stored and the
                    // file size estimate is refreshed.
                    if ((int)ulCountRecords > iMaxNumberOfRecords)
                    {
                        bError = true;
                    }
                }
                catch (OverflowException)
                {
                    bError = true;
                }
                if (bError)
                {
                    _trendRecordSettingsControlModelListener.CountRecordsChanged(_countRecordsLimit.CountRecords);
                    stMessage = Strings.TrendRecord_Storage_MaxValueWarning;
                }
                else
                {
                    _countRecordsLimit.CountRecords = ulCountRecords;
                    // The estimate depends on the stored count, so it is refreshed only after the
                    // count is accepted.
                    UpdateMaxRecordsFileSize();
                }
            }
            else
            {
                _countRecordsLimit.CountRecords = ulCountRecords;
                UpdateMaxRecordsFileSize();
            }
            _trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.TrendStorageLimitNumberOfRecords, stMessage);
        }

        /// <summary>
        /// Shows the estimated database file size for the count currently held by the record limit,
        /// formatted by FormatBytes.
        /// </summary>
        public void UpdateMaxRecordsFileSize()
        {
            _trendRecordSettingsControlModelListener.ShowMaxRecordsFileSize(GetEstimatedDatabaseFileSizeAsString(_countRecordsLimit.CountRecords));
        }

        /// <summary>The storage size value has been changed.</summary>
        /// <param name="ulSize"></param>
        public void StorageSizeChanged(ulong ulSize)
        {
            RetrieveModifiableObjectOfOwningEditor();
            string stMessage = string.Empty;
            // ulMaxStorageSizeByte stays 0 without a target maximum, and then any size is stored
            // unchecked.
            if (ulMaxStorageSizeByte > 0)
            {
                stMessage = StorageSizeChanged_CheckMax(ulSize);
            }
            else
            {
                // Acquire
                _storageSizeLimit.Size = ulSize;
            }
            _trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.TrendStorageLimitStorageSize, stMessage);
        }

        /// <summary>The unit of the storage size value has been changed.</summary>
        /// <param name="unit"></param>
        public void StorageSizeUnitChanged(StorageSizeUnit unit)
        {
            RetrieveModifiableObjectOfOwningEditor();
            string stMessage = string.Empty;
            // Same rule as StorageSizeChanged: with no target maximum the unit is stored directly;
            // otherwise the helper decides and may reset the view.
            if (ulMaxStorageSizeByte > 0)
            {
                stMessage = StorageSizeUnitChanged_CheckMax(unit);
            }
            else
            {
                // Acquire
                _storageSizeLimit.Unit = unit;
            }
            _trendRecordSettingsControlModelListener.ShowWarning(EditorPosition.TrendStorageLimitStorageSize, stMessage);
        }

        /// <summary>
        /// Stores the text as the slowdown factor without validation and echoes it to the view;
        /// LauchInputAssistant also routes its result here.
        /// </summary>
        public void MeasureSlowdownFactorChanged(string stVariable)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _trendRecordObj.MeasureSlowdownFactor = stVariable;
            _trendRecordSettingsControlModelListener.ShowMeasureSlowdownFactor(stVariable);
        }
        #endregion

        private string GetEstimatedDatabaseFileSizeAsString(ulong ulCountRecords)
        {
            // Estimates the size from the record count, then formats it with the largest unit that
            // rounds to at least 1.
            ulong ulFileSize = CalculateEstimatedDatabaseFileSize(ulCountRecords);
            return FormatBytes(ulFileSize);
        }

        private ulong CalculateEstimatedDatabaseFileSize(ulong ulCountRecords)
        {
            const ulong ulSqlitePageSize = 4 * 1024; // Default SQLite page size is 4096 bytes.
            const ulong ulMinimalFileSizeInPages = 14; // Minimal file size in database pages is 14. So 14*ulSqlitePageSize is size of a db with no rows and no indexes. e.g. starterproject.db 
            const long lSchemaOverheadInBytes = 55000; // Schema overhead of a db with no rows.

            // A floor of 14 pages of 4096 bytes, 57,344 bytes, used when the estimate comes out
            // smaller.
            ulong ulMinimalFileSize = ulSqlitePageSize * ulMinimalFileSizeInPages;
            
            var ulRecordSize = CalculateRecordSize();

            // Math.Max keeps at least one record per page, which also avoids a division by zero
            // below when a record is larger than a page. Example: a record size of 28 bytes gives
            // 4096 / 28 = 146 records per page.
            var recordsPerPage = Math.Max(1UL, ulSqlitePageSize / ulRecordSize);
            // Integer division, so a partial page is dropped. Continuing the example, 10,000
            // records give 20,000 / 146 = 136 pages.
            var realNumberOfRecordsToBe = ulCountRecords * 2 / recordsPerPage; // *2 because of Succ-Value fields, meaning not one but two values per row
            var dbPagesForDesiredNumberOfRecords = realNumberOfRecordsToBe;

            // Continuing: 55,000 + 136 * 4096 = 612,056 bytes, which is above the 57,344 floor and
            // is returned. With 0 records, 55,000 is below the floor and 57,344 is returned.
            var calculatedFileSizeInBytes = (ulong)lSchemaOverheadInBytes + dbPagesForDesiredNumberOfRecords * ulSqlitePageSize;
            var sizeInBytes = Math.Max(ulMinimalFileSize, calculatedFileSizeInBytes);
            return sizeInBytes;
        }

        private ulong CalculateRecordSize()
        {
            const ulong varOffset = 1; // each record has a variable id field

            // Variables with a blank or whitespace name are skipped, both for the count and for
            // the per-type lengths.
            var variableList = _traceMgrPacketWorkingCopy.Variables.Where(v => !string.IsNullOrWhiteSpace(v.VariableName)); // variables without a name are not considered
            // One byte for the id field plus the variable count, with the count treated as at
            // least 10. Example: 3 named variables give 1 + 10 = 11.
            ulong varCharCount = varOffset + (ulong)(variableList.Count() < 10 ? 10 : variableList.Count()); 

            foreach (var v in variableList)
            {
                // The type is resolved by variable name through the language model for this
                // application.
                var variableType = VisuUtilities.LanguageModelUtils.GetVariableType(APEnvironment.LanguageModelMgr, v.VariableName, _gdApplication);

                // Each variable adds its type length, at least 2. Continuing the example with
                // three variables of length 4: 11 + 12 = 23, and the overhead of 5 below makes 28.
                varCharCount += Math.Max(2, (ulong)VisuUtilities.LanguageModelUtils.GetTypeLength(variableType)); // when type length is 0, at least empty fields in db have two bytes
            }
            
            const ulong recordOverheadNotConsideringVarCharCount = 5; // two times UTCTime (s_Num), 32bit floats (chanId and elapsed time)

            return varCharCount + recordOverheadNotConsideringVarCharCount;
        }

        /// <summary>
        /// Chooses the largest of GB, MB and KB whose value, rounded to a whole number, is at least
        /// 1; otherwise bytes. Math.Round rounds halves to even here. So 1536 bytes (1.5 KB) shows
        /// as "2 KB", 612,056 bytes (about 0.58 MB) shows as "1 MB", and 57,344 bytes shows as "56
        /// KB".
        /// </summary>
        private string FormatBytes(ulong ulBytes)
        {
            long c = 1024; // DataTrendStorage.CINT_FACTOR // not public
            long GB = c * c * c;
            long MB = c * c;
            long KB = c;
            double dGB = Math.Round((((double)ulBytes) / GB), 0);
            double dMB = Math.Round((((double)ulBytes) / MB), 0);
            double dKB = Math.Round((((double)ulBytes) / KB), 0);

            if (dGB >= 1)
            {
                return $"{dGB} GB";
            }
            if (dMB >= 1)
            {
                return $"{dMB} MB";
            }
            if (dKB >= 1)
            {
                return $"{dKB} KB";
            }
            return $"{Math.Round(((double)ulBytes), 0)} B";
        }

        /// <summary>
        /// Checks a new size, read in the unit the limit already holds, against the target maximum
        /// in bytes. Accepted sizes are stored. A rejected size leaves the limit unchanged and
        /// resets the view, and the returned text is the warning for the caller to show.
        /// </summary>
        private string StorageSizeChanged_CheckMax(ulong ulSize)
        {
            bool bError = false;
            string stMessage = string.Empty;
            try
            {
                // Example with a maximum of 100 MB and the unit at MB: 150 converts above the
                // maximum and is rejected, while 80 is stored.
                if (HelperCalculateValueInBytes(ulSize, _storageSizeLimit.Unit) > ulMaxStorageSizeByte)
                {
                    bError = true;
                }
            }
            catch (OverflowException)
            {
                bError = true;

            }
            if (bError)
            {
                // If the size already held is itself above the maximum, the view is moved to the
                // target maximum value and its unit, showing KB instead when that unit is bytes.
                // Otherwise the view just returns to the held size.
                if (HelperCalculateValueInBytes(_storageSizeLimit.Size, _storageSizeLimit.Unit) > ulMaxStorageSizeByte)
                {
                    if (eMaxUnit == StorageSizeUnit.eSTORAGESIZEUNIT_BYTE)
                    {
                        // limit is used
                        _trendRecordSettingsControlModelListener.StorageSizeUnitChanged(StorageSizeUnit.eSTORAGESIZEUNIT_KB);
                    }
                    else
                    {
                        _trendRecordSettingsControlModelListener.StorageSizeUnitChanged(eMaxUnit);
                    }
                    _trendRecordSettingsControlModelListener.StorageSizeChanged((ulong)iMaxStorageSize);
                }
                else
                {
                    _trendRecordSettingsControlModelListener.StorageSizeChanged(_storageSizeLimit.Size);
                }
                stMessage = Strings.TrendRecord_Storage_MaxValueWarning;
            }
            else
            {
                _storageSizeLimit.Size = ulSize;
            }
            return stMessage;
        }

        /// <summary>
        /// Same check as StorageSizeChanged_CheckMax, but with the held size and the new unit.
        /// Example with a 100 MB maximum and a held size of 500: switching to KB passes and is
        /// stored, while switching to MB fails and the view returns to the held unit. Its warning
        /// is Trendrecord_warning rather than the storage maximum warning.
        /// </summary>
        private string StorageSizeUnitChanged_CheckMax(StorageSizeUnit unit)
        {
            bool bError = false;
            string stMessage = string.Empty;
            try
            {
                if (HelperCalculateValueInBytes(_storageSizeLimit.Size, unit) > ulMaxStorageSizeByte)
                {
                    bError = true;
                }
            }
            catch (OverflowException)
            {
                bError = true;
            }
            if (bError)
            {
                if (HelperCalculateValueInBytes(_storageSizeLimit.Size, _storageSizeLimit.Unit) > ulMaxStorageSizeByte)
                {
                    if (eMaxUnit == StorageSizeUnit.eSTORAGESIZEUNIT_BYTE)
                    {
                        _trendRecordSettingsControlModelListener.StorageSizeUnitChanged(StorageSizeUnit.eSTORAGESIZEUNIT_KB);
                    }
                    else
                    {
                        _trendRecordSettingsControlModelListener.StorageSizeUnitChanged(eMaxUnit);
                    }
                    _trendRecordSettingsControlModelListener.StorageSizeChanged((ulong)iMaxStorageSize);
                }
                else
                {
                    _trendRecordSettingsControlModelListener.StorageSizeUnitChanged(_storageSizeLimit.Unit);
                }
                stMessage = Strings.Trendrecord_warning;

            }
            else
            {
                _storageSizeLimit.Unit = unit;
            }
            return stMessage;
        }

        /// <summary>
        /// Returns the slowdown-factor category, built in the constructor for integral primitive
        /// variable types, while the last launched kind is TrendMeasureSlowdownFactor. Any other
        /// kind falls through to the base categories.
        /// </summary>
        protected override IInputAssistantCategory[] IntellisenseCategories
        {
            get
            {
                if (_eKindOfVariableForInputAssistant == EKindOfVariable.TrendMeasureSlowdownFactor)
                {
                    return _inputAssistantMeasureSlowdown;
                }
                return base.IntellisenseCategories;
            }
        }

        public override void LauchInputAssistant(IWin32Window owner, EKindOfVariable eKindOfVariable)
        {
            // Stored before the switch so IntellisenseCategories answers for the kind being
            // launched.
            _eKindOfVariableForInputAssistant = eKindOfVariable;

            switch (eKindOfVariable)
            {
                case EKindOfVariable.TrendMeasureSlowdownFactor:
                    {
                        // Pointers are disallowed for the slowdown factor before the assistant
                        // opens with the integral-variable category.
                        AllowPointers = false;

                        var finalText = LauchInputAssistant(owner, _inputAssistantMeasureSlowdown);

                        // An empty result leaves the current slowdown factor unchanged.
                        if (!string.IsNullOrEmpty(finalText))
                        {
                            MeasureSlowdownFactorChanged(finalText);
                        }
                        break;
                    }
                default:
                    {
                        base.LauchInputAssistant(owner, eKindOfVariable);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads trend recording limits from the target settings of the application's device.
        /// Without ITargetSettings2 it returns early and all maxima stay 0, which turns off the
        /// maximum checks in CountRecordsChanged, StorageSizeChanged and StorageSizeUnitChanged.
        /// </summary>
        private void EvaluateTargetSettings()
        {
            IDeviceObject devObj = Utils.GetDeviceObject(_iProjectHandle, _gdApplication);
            ITargetSettings2 targetSettings2 = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification) as ITargetSettings2;
            if (targetSettings2 == null)
                return;

            // The no-limit option's visibility is set only when a recording object exists and its
            // limit is not already none. It is hidden only if HideNoLimit is present and true.
            if (_trendRecordObj != null && _trendRecordObj.Limit.Type != FileLimit.eFILELIMIT_NONE)
            {
                if (targetSettings2.HasSetting("trendrecording\\HideNoLimit") && LocalTargetSettings.HideNoLimit.GetBoolValue(targetSettings2))
                {
                    _trendRecordSettingsControlModelListener.ShowRadioNoLimit(false);
                }
                else
                {
                    _trendRecordSettingsControlModelListener.ShowRadioNoLimit(true);
                }
            }
            // Each maximum is read only when its setting exists, so a missing entry leaves the
            // previous value, initially 0.
            if (targetSettings2.HasSetting("trendrecording\\MaxValueNumberOfRecords"))
            {
                iMaxNumberOfRecords = LocalTargetSettings.MaxValueNumberOfRecords.GetIntValue(targetSettings2);
            }
            if (targetSettings2.HasSetting("trendrecording\\MaxValueStorageSize"))
            {
                iMaxStorageSize = LocalTargetSettings.MaxValueStorageSize.GetIntValue(targetSettings2);
            }
            // A maximum unit is read only with a positive maximum size; otherwise eMaxUnit keeps
            // its default of bytes. Unknown unit strings also map to bytes.
            if (iMaxStorageSize > 0 && targetSettings2.HasSetting("trendrecording\\MaxUnitStorageSize"))
            {
                string stUnit = LocalTargetSettings.MaxUnitStorageSize.GetStringValue(targetSettings2);
                eMaxUnit = HelperGetStorageSizeUnitByString(stUnit);
            }
            // calculate the maximum value in bytes
            if (iMaxStorageSize > 0)
            {
                // Same conversion as HelperCalculateValueInBytes: the unit's numeric value is
                // divided by 1024 per pass while the size is multiplied by 1024. Example: a size
                // of 2 with a unit whose numeric value is 1024 takes one pass and gives 2048
                // bytes.
                ulMaxStorageSizeByte = (ulong)iMaxStorageSize;
                StorageSizeUnit temp = eMaxUnit;
                while ((ulong)temp > 1)
                {
                    ulMaxStorageSizeByte = ulMaxStorageSizeByte * 1024;
                    temp = (StorageSizeUnit)((ulong)temp / 1024);
                }
            }
        }

        /// <summary>
        /// Enables or disables the trend storage settings depending on the selected limit.
        /// </summary>
        /// <param name="limit"></param>
        private void EnableLimitComponents(FileLimit limit)
        {
            _trendRecordSettingsControlModelListener.SetEnabledInTrendStorage(EditorPositionTrendStorage.MaximumStorageValue, FileLimit.eFILELIMIT_SIZE == limit);
            _trendRecordSettingsControlModelListener.SetEnabledInTrendStorage(EditorPositionTrendStorage.MaximumStorageUnit, FileLimit.eFILELIMIT_SIZE == limit);
            _trendRecordSettingsControlModelListener.SetEnabledInTrendStorage(EditorPositionTrendStorage.CountRecordsValue, FileLimit.eFILELIMIT_RECORDS == limit);
        }

        /// <summary>
        /// Calculates and displays the time between the samples (print buffer time).
        /// </summary>
        private void MeasurementCycleChanged()
        {
            string time = string.Empty;
            if (m_ulTaskCycleTimeMicros.HasValue)
            {
                // The product keeps the unit of the cached cycle time and is passed to TimeToStr
                // as is. Example: 10,000 with EveryNCycles of 5 gives 50,000.
                double measurementSecs = m_ulTaskCycleTimeMicros.Value * _traceMgrPacketWorkingCopy.EveryNCycles;
                time = APEnvironment.TraceConfigurationUtilities.TimeToStr(measurementSecs, -1);
            }
            // With no cached cycle time an empty string is shown.
            _trendRecordSettingsControlModelListener.ShowTimeBetweenSamples(time);
        }

        /// <summary>
        /// Helper method to calculate Enum from string
        /// </summary>
        /// <param name="stUnit"></param>
        /// <returns></returns>
        private StorageSizeUnit HelperGetStorageSizeUnitByString(string stUnit)
        {
            StorageSizeUnit unit = StorageSizeUnit.eSTORAGESIZEUNIT_BYTE;
            // Matching is exact and case-sensitive; null, "kb" or any other text yields bytes.
            switch (stUnit)
            {
                case "B":
                    {
                        unit = StorageSizeUnit.eSTORAGESIZEUNIT_BYTE;
                        break;
                    }
                case "KB":
                    {
                        unit = StorageSizeUnit.eSTORAGESIZEUNIT_KB;
                        break;
                    }
                case "MB":
                    {
                        unit = StorageSizeUnit.eSTORAGESIZEUNIT_MB;
                        break;
                    }
                case "GB":
                    {
                        unit = StorageSizeUnit.eSTORAGESIZEUNIT_GB;
                        break;
                    }
            }
            return unit;
        }

        /// <summary>
        /// Helper method to calculate value in Bytes
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        private ulong HelperCalculateValueInBytes(ulong Value, StorageSizeUnit unit)
        {
            // The loop treats the unit's numeric value as its factor in bytes: each pass
            // multiplies the value by 1024 and divides the unit by 1024 until it is 1 or less. A
            // unit value of 1 or less returns Value unchanged, and a unit value of 1048576 takes
            // two passes, turning 3 into 3,145,728.
            ulong ulReturn = Value;
            while ((ulong)unit > 1)
            {
                ulReturn *= 1024;
                unit = (StorageSizeUnit)((ulong)unit / 1024);
            }
            return ulReturn;
        }
    }

    #endregion
}
