using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem.Trend.Record;

namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    /// <summary>
    /// Adds the trend-only view operations to the record settings view.
    /// </summary>
    interface ITrendRecordSettingsControlModelListener : IRecordSettingsControlModelListener
    {
        void ShowIntervalSettings(bool bShow);
        
        /// <summary>
        /// Shows the interval time value, in the unit shown by ShowIntervalTimeUnit.
        /// </summary>
        void ShowIntervalTimeValue(uint intervalTime);

        void ShowIntervalTimeUnit(ETimeUnits unit);

        void ShowIntervalTaskPriority(short taskprio);

        /// <summary>
        /// Shows a warning rather than an error; the user can still go on.
        /// </summary>
        void ShowWarning(EditorPosition editorPosition, string stWarningMsg);

        /// <summary>
        /// Fills the selectable cycle steps; ShowCycleStep selects one.
        /// </summary>
        void ShowCycleSteps(uint[] uiCycleSteps);

        void ShowCycleStep(uint uiCycleStep);

        void ShowAdditionalRuntimeBufferForNMilliseconds(uint uiMilliseconds);

        void ShowTimeBetweenSamples(string stTime);

        void ShowMaxNumberOfVariables(byte byMaxNumberOfVariables);

        void ShowStoreEveryNMilliseconds(uint uiStoreEveryNMilliseconds);

        /// <summary>
        /// Storage controls use EditorPositionTrendStorage, not EditorPosition.
        /// </summary>
        void SetFocus(EditorPositionTrendStorage position);

        void SetEnabledInTrendStorage(
            EditorPositionTrendStorage position, bool bEnable);

        /// <summary>
        /// Reflects the limit chosen by the model in the view.
        /// </summary>
        void LimitChanged(RuntimeStorage.FileLimit limit);

        void CountRecordsChanged(ulong ulCountRecords);

        void StorageSizeChanged(ulong ulSize);

        /// <summary>
        /// Fills the selectable units; StorageSizeUnitChanged selects one.
        /// </summary>
        void SetStorageSizeUnits(RuntimeStorage.StorageSizeUnit[] units);

        void StorageSizeUnitChanged(RuntimeStorage.StorageSizeUnit unit);

        /// <summary>
        /// Shows the radio button in the view for select the "No limit" field.
        /// </summary>
        /// <param name="bShow">\c true to show, \c false else.</param>
        void ShowRadioNoLimit(bool bShow);

        /// <summary>
        /// Shows the measure slowdown factor as given by the variables 'variable'.
        /// </summary>
        /// <remarks>If 'variable' is null then the factor should be deactivated.</remarks>
        /// <param name="variable">Value of the measure slowdown factor.</param>
        void ShowMeasureSlowdownFactor(string variable);

        /// <summary>
        /// Initializes the variable selection for the measure slowdown factor.
        /// </summary>
        /// <param name="inputAssistantCategories">Categories passed to the input assistant.</param>
        /// <param name="callback">Callback for the IntelliSense.</param>
        void InitializeMeasureSlowdownFactor(IInputAssistantCategory[] inputAssistantCategories,
            IntelliSenseItemsCallback callback);

        /// <summary>
        /// Updates the in #radioFileLimitBasedOnSize displayed maximum resulting file size.
        /// </summary>
        void ShowMaxRecordsFileSize(string stFilesize);

        /// <summary>
        /// Called when the record settings become the selected part of the dialog.
        /// </summary>
        void OnRecordSettingsSelected();
    }
}
