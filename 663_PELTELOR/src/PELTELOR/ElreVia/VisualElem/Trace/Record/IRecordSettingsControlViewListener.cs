using System.Windows.Forms;

using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;

namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    /// <summary>
    /// Interface to ScopeRecordSettingsControl. Will be invoked from ScopeRecordSettingsControlModel.
    /// </summary>
    interface IRecordSettingsControlViewListener
    {
        /// <summary>
        /// Triggered, when the CheckBox ... was checked.
        /// </summary>
        /// <param name="bEnabled">true depending on whether the checkbox is checked or not</param>
        void TriggerEnabledChanged(bool bEnabled);

        /// <summary>
        /// Triggered, when the Radiobutton ... was checked.
        /// </summary>
        /// <param name="eTriggerSignal">PLC variable or PLC parameter</param>
        void TriggerSignalChanged(Common.ESignal eTriggerSignal);

        /// <summary>
        /// Triggered, when the text in the textbox ... was changed.
        /// </summary>
        /// <param name="stVariable">variable name</param>
        void TriggerVariableChanged(string stVariable);

        /// <summary>
        /// Triggers, when the text in the Textbox for Trigger-Level was changed
        /// </summary>
        /// <param name="stVariable">Variable or Value</param>
        void TriggerLevelChanged(string stVariable);

        /// <summary>
        /// Triggers, when the text in the Textbox for the Record-Condition was changed
        /// </summary>
        /// <param name="stVariable">Variable or Value</param>
        void RecordConditionChanged(string stVariable);

        /// <summary>
        /// Triggers before the VariableSelection-Dialog is opened
        /// </summary>
        /// <remarks>Is needed, to Initialize the dialog with the trigger variable values</remarks>
        void BeforeVariableSelection(EKindOfVariable eKindOfVariable);

        /// <summary>
        /// Triggered, when the input assistant for a variable is to be launched.
        /// </summary>
        /// <param name="eKindOfVariable">Kind of the variable to select</param>
        void LauchInputAssistant(IWin32Window owner, EKindOfVariable eKindOfVariable);

        /// <summary>
        /// Triggered, when the Button ... was clicked.
        /// </summary>
        void OpenAdvancedSettingsDialog(IWin32Window owner);

        /// <summary>
        /// Triggered, when the Button ... was clicked.
        /// </summary>
        void OpenAppearanceDialog(IWin32Window owner);

        /// <summary>
        /// Wird aufgerufen, wenn der Button "Copy from Trace" gedrückt wird.
        /// </summary>
        void CopyFromTrace(IWin32Window owner);

        /// <summary>
        /// Triggered, when the Button ... was clicked.
        /// </summary>
        void OpenTrendStorageDialog(IWin32Window owner);

        /// <summary>
        /// Triggered, when the View was updated with a new configuration.
        /// </summary>
        event System.EventHandler ConfigurationCopied;
        /// <summary>
        /// Triggered when the autostart option is switched on or off.
        /// </summary>
        void AutostartOptionChanged(bool bAutostart);

        /// <summary>
        /// Triggered, when the Comment was changed
        /// </summary>
        /// <param name="stComment">New Comment</param>
        void CommentChanged(string stComment);

        /// <summary>
        /// Triggered, when the TirggerEdge was changed
        /// </summary>
        /// <param name="eTriggerEdge">New TriggerEdge</param>
        void TriggerEdgeChanged(TriggerEdge eTriggerEdge);

        /// <summary>
        /// Triggered when the time resolution of the recording changes.
        /// </summary>
        void ResolutionChanged(Resolution eResolution);

        /// <summary>
        /// Triggered when the task that drives the recording changes.
        /// </summary>
        void TaskChanged(ITaskWrapper task);

        /// <summary>
        /// Post-trigger value as typed text; it is parsed by the receiver.
        /// </summary>
        void PostTriggerChanged(string stValue);
    }

    /// <summary>
    /// Adds the trend-only settings: interval recording, storage limits and slowdown factor.
    /// </summary>
    interface ITrendRecordSettingsControlViewListener : IRecordSettingsControlViewListener
    {
        /// <summary>
        /// True selects recording by interval, false selects recording by task.
        /// </summary>
        void TrendRecordsettingTypeChanged(bool bUseInterval);

        /// <summary>
        /// Interval value as typed text, interpreted in the unit passed to IntervalUnitChanged.
        /// </summary>
        void IntervalValueChanged(string intervaltime);

        void IntervalUnitChanged(ETimeUnits unit);

        /// <summary>
        /// Priority as typed text; it is parsed by the receiver.
        /// </summary>
        void IntervalTaskPriorityChanged(string taskPrio);

        /// <summary>
        /// Task changed, and the values that depend on the task must be refreshed.
        /// </summary>
        void TaskChangedUpdateValues(ITaskWrapper task);

        /// <summary>
        /// Milliseconds as typed text; it is parsed by the receiver.
        /// </summary>
        void AdditionalRuntimeBufferForNMillisecondsChanged(string stMilliseconds);

        void CycleStepChanged(ulong ulCycleStep);

        void MaxNumberOfVariablesChanged(string stMaxNumberOfVariables);

        void StoreEveryNMillisecondsChanged(string stStoreEveryNMilliseconds);

        /// <summary>
        /// Selects which storage limit applies to the stored records.
        /// </summary>
        void LimitChanged(RuntimeStorage.FileLimit limit);

        void CountRecordsChanged(ulong ulCountRecords);

        void StorageSizeChanged(ulong ulSize);

        void StorageSizeUnitChanged(RuntimeStorage.StorageSizeUnit unit);

        /// <summary>
        /// The user chose some variable to calculate the measure slowdown factor.
        /// </summary>
        /// <param name="stVariable">New varible.</param>
        void MeasureSlowdownFactorChanged(string stVariable);

        /// <summary>
        /// Updates the displayed maximum resulting file size for the record.
        /// </summary>
        void UpdateMaxRecordsFileSize();
    }
}
