/*
 * Acts as the closing step of a commissioning sequence. On activation it has a
 * RestoreParameterValues helper read the parameters changed during the sequence, and it mirrors
 * that helper's state into its own bindable properties. Going back, closing and exporting are
 * allowed only once that reading has completed. When the helper reports Finished, the step flags
 * the sequence as ready to close, and PrepareClose restores the original values if the user asked
 * for it. Export settings and both protocols are delegated to the sequence, and the user protocol
 * also receives the helper.
 */
using System.ComponentModel;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Resource = CommissioningSequence.Resource;

namespace CommissioningSequence.Steps
{
    public class SummaryStep : Step
    {
        public SummaryStep(Sequence sequence) : base(sequence)
        {
            if (sequence?.Device != null)
            {
                parameterMonitorComponent.Initialize(sequence.Device);
            }
            RestoreParameterValues = new RestoreParameterValues();
            RestoreParameterValues.Initialize(Sequence);
        }

        public override void Activate()
        {
            base.Activate();
            // The handler is subscribed before State is reset and the read is started, so the
            // state changes caused by ReadChangedValues already reach this step's listeners.
            RestoreParameterValues.PropertyChanged += RestoreParameterValues_PropertyChanged;
            // State is reset to NotInitialized on every activation, including a return to this
            // step, so back, close and export stay disabled until the read completes again.
            RestoreParameterValues.State = RestoreParameterValues.Status.NotInitialized;
            RestoreParameterValues.ReadChangedValues();
        }

        public override void Deactivate()
        {
            // Each Activate adds one handler, so removing it here keeps a later re-activation from
            // forwarding every change twice.
            RestoreParameterValues.PropertyChanged -= RestoreParameterValues_PropertyChanged;
            base.Deactivate();
        }

        public override void PrepareClose()
        {
            RestoreParameterValues.RestoreOriginalValues(RestoreParameterValues.UserRequestsRestoreOfOriginalValues);
        }

        public override Sequence.ExportSaveFileDialogInitialization GetExportInitialization()
        {
            return Sequence.GetExportSequenceDialogInitialization();
        }

        public override void WriteExpertProtocol(string targetFilePath)
        {
            Sequence.WriteExpertProtocol(targetFilePath);
        }

        public override void WriteUserProtocol(string targetFilePath)
        {
            Sequence.WriteUserProtocol(targetFilePath, RestoreParameterValues);
        }

        private void RestoreParameterValues_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every helper change is forwarded as a change of all four state-derived properties
            // below, whatever property it names.
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(NavigateBackwardEnabled));
            OnPropertyChanged(nameof(CloseEnabled));
            OnPropertyChanged(nameof(ExportEnabled));

            // ReadyToCloseSequence is set to true here and is never cleared by this class.
            if (State == RestoreParameterValues.Status.Finished)
            {
                ReadyToCloseSequence = true;
            }
        }

        internal RestoreParameterValues RestoreParameterValues { get; }

        public RestoreParameterValues.Status State => RestoreParameterValues.State;

        /// <summary>
        /// This step offers no forward navigation; it is left by going back or by closing.
        /// </summary>
        public override bool NavigateForwardAvailable => false;

        public override bool NavigateForwardEnabled => false;


        public override bool NavigateBackwardEnabled => State == RestoreParameterValues.Status.ReadingChangedValuesCompleted;

        public override bool CloseEnabled => State == RestoreParameterValues.Status.ReadingChangedValuesCompleted;

        public override bool ExportAvailable => true;

        public override bool ExportEnabled => State == RestoreParameterValues.Status.ReadingChangedValuesCompleted;

        public override bool ReplaceCloseButtonTextByFinish => true;

        public override Step.ExportImportAccess AccessibilityExportImport => Step.ExportImportAccess.SequenceArea;
        public override string ToolTipExportButton => Resource.ToolTipCloseFormButtonExport;
    }
}
