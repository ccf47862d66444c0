/*
 * Computes and then applies the terminal configuration chosen in the sequence's mode-selection
 * steps, and drives the step's buttons from a single State value. Activate runs Calculate on a
 * background task, which works out per-terminal process data selection changes, builds a
 * DeviceConfigurationSet and asks the configuration manager for the values to write and the
 * resulting parameter changes. Ok runs Transfer, which writes those values, reassigns IODDs per
 * terminal, applies or files the process data selection and refreshes the parameter model. Both
 * tasks report through Progress<State> into Status. Transfer consumes the fields Calculate fills,
 * and Ok is only available once calculation has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps
{
    /// <summary>
    /// Each Activate starts a new calculation, which recreates terminalFunctionsToBeRealized and
    /// ProcessDataSelectionChangeList at its start and replaces the other results only as it
    /// reaches them, so after a failed calculation some fields can still hold values from an
    /// earlier run.
    /// </summary>
    public class ParameterTakeOverStep2 : Step2
    {
        /// <summary>
        /// Values obtained from GetTransferList during calculation; Transfer writes them one by one
        /// in this order.
        /// </summary>
        private IList<IParameterValue> transferList;
        /// <summary>
        /// Configuration built from the selected terminal functions; Transfer walks its
        /// TerminalConfigurationSets to reassign IODDs and process data selections. Stays null
        /// until a calculation gets that far.
        /// </summary>
        private DeviceConfigurationSet deviceConfigurationSet;
        private readonly IIoLinkConfigurationManager ioLinkConfigurationManager;
        private readonly IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;
        private readonly IIoLinkParameterCommunication2 ioLinkParameterCommunication;
        private readonly IConnectionManager connectionManager;
        private readonly IIndexParameterManager parameterManager;
        private readonly IISeriesMotecDeviceApplicationDataService iSeriesMotecDeviceApplicationDataService;
        private readonly IIoLinkParameterFileManager ioLinkParameterFileManager;
        /// <summary>
        /// Terminal number to the function to realize, holding null for a terminal whose selected
        /// function is not supported by the present tool version; Transfer's disconnected branch
        /// skips those null entries.
        /// </summary>
        private SortedDictionary<int, TerminalFunction> terminalFunctionsToBeRealized;
        /// <summary>
        /// Cache behind IoLinkCommunicationParameter; see its getter for when it stays null.
        /// </summary>
        private IIndexParameter ioLinkCommunicationParameter;

        public ParameterTakeOverStep2(Sequence2 sequence) : base(sequence)
        {
            // The monitor is only initialized when a device is present; members below assume
            // Sequence itself is non-null.
            if (sequence?.Device != null)
                parameterMonitorComponent.Initialize(sequence.Device);

            // Because _status starts null, this assignment always raises PropertyChanged for
            // Status.
            this.Status = new State(ExecutionStatus.NotStarted);
            // Services are resolved once here and kept for the lifetime of the step.
            this.ioLinkConfigurationManager = SystemManager.GetService<IIoLinkConfigurationManager>();
            this.ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();
            this.connectionManager = SystemManager.GetService<IConnectionManager>();
            this.ioLinkParameterCommunication = SystemManager.GetService<IIoLinkParameterCommunication2>();
            this.parameterManager = SystemManager.GetService<IIndexParameterManager>();
            this.iSeriesMotecDeviceApplicationDataService = SystemManager.GetService<IISeriesMotecDeviceApplicationDataService>();
            this.ioLinkParameterFileManager = SystemManager.GetService<IIoLinkParameterFileManager>();
        }

        /// <summary>
        /// Parameter changes from the last successful calculation, ordered by parameter id, and
        /// null before that. An empty list still lets Ok through when process data selection
        /// changes exist.
        /// </summary>
        [CLSCompliant(false)]
        public IList<ParameterChange> ParameterChangeList { get; private set; }

        /// <remarks>Terminal number as key and a new IoLinkParameterValue as value</remarks>
        public IDictionary<int, IoLinkParameterValueChange> ProcessDataSelectionChangeList { get; private set; }

        /// <summary>
        /// Resolved lazily from the device capabilities' communication parameter address. When the
        /// capabilities or address are missing, or the manager returns null, nothing is cached and
        /// each access tries again; a null result makes DetermineParameterValueChange skip the
        /// device read and ParametrizePdoSelection skip the device write.
        /// </summary>
        public IIndexParameter IoLinkCommunicationParameter
        {
            get
            {
                if (this.ioLinkCommunicationParameter == null)
                    if (null != this.Sequence.DeviceCapabilities?.CommunicationParameterAddress)
                        this.ioLinkCommunicationParameter =
                            this.parameterManager.GetIndexParameter(this.Sequence.Device,
                                                                    this.Sequence.DeviceCapabilities.CommunicationParameterAddress.Index,
                                                                    this.Sequence.DeviceCapabilities.CommunicationParameterAddress.SubIndex);

                return this.ioLinkCommunicationParameter;
            }
        }

        /// <summary>
        /// State does not override equality, so this comparison is by reference and every newly
        /// reported State instance raises PropertyChanged, even when its ExecutionStatus is
        /// unchanged.
        /// </summary>
        public State Status
        {
            get => this._status;
            set
            {
                if (this._status == value)
                    return;

                this._status = value;
                OnPropertyChanged(nameof(this.Status));
            }
        }

        /// <summary>
        /// Going back is offered only once calculation has finished, in either outcome; never while
        /// calculating, transferring or after a transfer.
        /// </summary>
        public override bool NavigateBackwardAvailable =>
            this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedSuccessfully
            || this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedWithError;

        public override bool NavigateBackwardEnabled =>
            this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedSuccessfully
            || this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedWithError;

        /// <summary>
        /// Forward navigation is never enabled from this step.
        /// </summary>
        public override bool NavigateForwardEnabled => false;

        /// <summary>
        /// Ok is shown after a successful calculation; whether it can be clicked is decided by
        /// OkEnabled.
        /// </summary>
        public override bool OkAvailable => this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedSuccessfully;

        /// <remarks>
        /// At least one of the lists <see cref="ParameterChangeList"/> and <see cref="ProcessDataSelectionChangeList"/> must not be empty.
        /// </remarks>
        public override bool OkEnabled =>
            this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedSuccessfully
            && ((this.ParameterChangeList != null && 0 < this.ParameterChangeList.Count)
                || (this.ProcessDataSelectionChangeList != null && 0 < this.ProcessDataSelectionChangeList.Count));

        /// <summary>
        /// Cancel or close stays disabled in NotStarted, Calculating and Transferring, that is
        /// while a background task is about to start or running.
        /// </summary>
        public override bool CancelOrClosedEnabled =>
            this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedSuccessfully
            || this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedWithError
            || this.Status.ExecutionStatus == ExecutionStatus.TransferFinishedWithError
            || this.Status.ExecutionStatus == ExecutionStatus.TransferFinishedSuccessfully;

        /// <summary>
        /// The button reads Close instead of Cancel when a successful calculation found no
        /// parameter changes, or once transfer has begun. A null ParameterChangeList does not count
        /// as empty here.
        /// </summary>
        public override bool ReplaceCancelByClose =>
            (this.Status.ExecutionStatus == ExecutionStatus.CalculationFinishedSuccessfully
             && this.ParameterChangeList != null && this.ParameterChangeList.Count == 0)
            || this.Status.ExecutionStatus == ExecutionStatus.Transferring
            || this.Status.ExecutionStatus== ExecutionStatus.TransferFinishedWithError
            || this.Status.ExecutionStatus == ExecutionStatus.TransferFinishedSuccessfully;

        /// <summary>
        /// The clipboard action is shown as soon as transfer starts but, per
        /// CopyToClipboardEnabled, can only be used once the transfer has ended.
        /// </summary>
        public override bool CopyToClipboardAvailable =>
            this.Status.ExecutionStatus == ExecutionStatus.Transferring
            || this.Status.ExecutionStatus == ExecutionStatus.TransferFinishedWithError
            || this.Status.ExecutionStatus == ExecutionStatus.TransferFinishedSuccessfully;

        public override bool CopyToClipboardEnabled =>
            this.Status.ExecutionStatus == ExecutionStatus.TransferFinishedWithError
            || this.Status.ExecutionStatus == ExecutionStatus.TransferFinishedSuccessfully;

        /// <summary>
        /// Every activation starts a fresh calculation; the call returns immediately and the
        /// outcome arrives through Status.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            CalculateConfigurationSet(default);
        }

        /// <summary>
        /// Starts the transfer and returns at once; progress messages and the final outcome arrive
        /// through Status.
        /// </summary>
        public override void Ok()
        {
            TransferConfigurationData(default);
        }

        /// <summary>
        /// Progress&lt;State&gt; runs its callback on the synchronization context captured at
        /// construction, if any, otherwise on the thread pool, so Status changes are not raised on
        /// the worker. The token only decides whether the task starts; Calculate never checks it,
        /// and the default token never cancels.
        /// </summary>
        private void CalculateConfigurationSet(CancellationToken cancellationToken)
        {
            var progress = new Progress<State>(reportedStatusAndProgress =>
                                               {
                                                   this.Status = reportedStatusAndProgress;
                                               });
            Task.Run(() => Calculate(progress), cancellationToken);
        }

        /// <summary>
        /// Runs on a worker task. Any exception, including a repeated terminal number in the
        /// mode-selection steps or a repeated parameter id in the changes, ends in
        /// CalculationFinishedWithError instead of escaping the task.
        /// </summary>
        private void Calculate(IProgress<State> progress)
        {
            var stopwatch = new Stopwatch();
            try
            {
                // Data change handling is suspended for the whole calculation and resumed in
                // finally, whatever the outcome.
                this.Sequence.Communication?.SuspendDataChange();
                stopwatch.Start();
                progress.Report(new State(ExecutionStatus.Calculating));
                // Both collections are recreated on every run so results of repeated activations
                // do not mix.
                this.terminalFunctionsToBeRealized = new SortedDictionary<int, TerminalFunction>();
                this.ProcessDataSelectionChangeList = new Dictionary<int, IoLinkParameterValueChange>();

                // Calculate whether process data has to be switched and gather terminalFunctionsToBeRealized.
                List<TerminalFunction> modeSelection = new List<TerminalFunction>();
                // One pass per mode-selection step fills modeSelection in step order together with
                // the terminal-keyed collections; Dictionary.Add makes a repeated TerminalNumber
                // throw.
                foreach (SingleTerminalModeSelectionStep2 singleTerminalModeSelectionStep in this.Sequence.ModeSelectionSteps)
                {
                    // A selected function records the function it replaces; an existing
                    // Predecessor is kept, so a later recalculation does not overwrite it.
                    if (singleTerminalModeSelectionStep.SelectedTerminalFunction != null
                        && singleTerminalModeSelectionStep.SelectedTerminalFunction.Predecessor == null)
                    {
                        singleTerminalModeSelectionStep.SelectedTerminalFunction.Predecessor =
                            singleTerminalModeSelectionStep.ActualTerminalFunction;
                    }

                    // Determine if a change of the process data is required.
                    if (singleTerminalModeSelectionStep.SelectedTerminalFunction?.IdOfCurrentProcessData != null)
                    {
                        // A change is needed when the actual function has no process data id or a
                        // different one than the selected function; equal ids skip the lookup
                        // entirely.
                        if (singleTerminalModeSelectionStep.ActualTerminalFunction?.IdOfCurrentProcessData == null
                            || !singleTerminalModeSelectionStep.SelectedTerminalFunction.IdOfCurrentProcessData.Equals(
                                singleTerminalModeSelectionStep.ActualTerminalFunction.IdOfCurrentProcessData))
                        {
                            // Determine the ioLinkParameterValue to set the ProcessDataSelection (if there is one at all).
                            IoLinkParameterValue ioLinkParameterValue =
                                GetIoLinkParameterValueToSetProcessDataId(singleTerminalModeSelectionStep.SelectedTerminalFunction);
                            if (ioLinkParameterValue != null)
                            {
                                IoLinkParameterValueChange ioLinkParameterValueChange =
                                    DetermineParameterValueChange(singleTerminalModeSelectionStep.TerminalNumber, ioLinkParameterValue);
                                if (ioLinkParameterValueChange != null)
                                {
                                    // An entry is kept when the old device value is unknown,
                                    // because the device is not connected or the read failed, or
                                    // when it differs from the new value; without a connection
                                    // every required selection therefore counts as a change.
                                    if (ioLinkParameterValueChange.OldValue == null
                                        || !ioLinkParameterValueChange.NewValue.Identical(ioLinkParameterValueChange.OldValue))
                                        this.ProcessDataSelectionChangeList.Add(singleTerminalModeSelectionStep.TerminalNumber,
                                                                                ioLinkParameterValueChange);
                                }
                            }
                        }
                    }

                    // Generic data of the selected function's application configuration is
                    // reinitialized before the configuration set is built from it.
                    singleTerminalModeSelectionStep.SelectedTerminalFunction?.ApplicationConfiguration?.ReInitializeGenericData();
                    if (singleTerminalModeSelectionStep.SelectedTerminalFunction is
                        {
                            SupportedByPresentToolVersion: false
                        })
                    {
                        // Create null terminalFunction, so that no DeviceConfigurationSet member that is not supported is created.
                        // The IoLinkConfigurationManager constructs a DeviceConfigurationSet based on the TerminalFunctions given,
                        // the SupportedByPresentToolVersion attribute is ignored.
                        modeSelection.Add(null);
                        // The null entry keeps the terminal's position in modeSelection, so the
                        // configuration manager still receives one entry per step.
                        this.terminalFunctionsToBeRealized.Add(singleTerminalModeSelectionStep.TerminalNumber, null);
                    }
                    else
                    {
                        modeSelection.Add(singleTerminalModeSelectionStep.SelectedTerminalFunction);
                        this.terminalFunctionsToBeRealized.Add(singleTerminalModeSelectionStep.TerminalNumber,
                                                               singleTerminalModeSelectionStep.SelectedTerminalFunction);
                    }
                }

                // Calculate a DeviceConfigurationSet based on the selected terminal functions.
                this.deviceConfigurationSet =
                    this.ioLinkConfigurationManager.GetDeviceConfigurationSet(this.Sequence.Device, modeSelection);
                // An error from the configuration manager ends the calculation carrying its
                // message; transferList and ParameterChangeList are not updated in that case.
                if (this.deviceConfigurationSet.ErrorMessage != null)
                {
                    progress.Report(new State(ExecutionStatus.CalculationFinishedWithError, this.deviceConfigurationSet.ErrorMessage, null));
                    return;
                }

                // ResultObject of the returned result becomes the transfer list; the out list
                // supplies the parameter changes whose NewValueText Transfer uses in its log
                // messages.
                IResult<IList<IParameterValue>> result =
                    this.ioLinkConfigurationManager.GetTransferList(this.Sequence.Device, this.deviceConfigurationSet,
                                                                    out List<ParameterChange> parameterChanges);

                this.transferList = result.ResultObject;
                // Keying by ParameterId orders the change list by parameter; Add throws on a
                // repeated id, which fails the calculation.
                SortedDictionary<ParameterId, ParameterChange> temporaryDictionary = new SortedDictionary<ParameterId, ParameterChange>();
                foreach (ParameterChange parameterChange in parameterChanges)
                    temporaryDictionary.Add(parameterChange.Parameter.Id, parameterChange);

                this.ParameterChangeList = temporaryDictionary.Values.ToList();
                State calculationFinishedSuccessfully = new State(ExecutionStatus.CalculationFinishedSuccessfully);
                stopwatch.Stop();
                // When the device was connected at the start, the calculation is padded to at
                // least 1500 ms; e.g. 400 ms of work sleeps another 1100 ms, while 1600 ms gives a
                // negative value and no sleep.
                if (this.Sequence.InitialConnectionState == ConnectionState.Connected)
                {
                    int cycleMillis = 1500 - (int)stopwatch.Elapsed.TotalMilliseconds;
                    if (0 < cycleMillis)
                        Thread.Sleep(cycleMillis);
                }

                progress.Report(calculationFinishedSuccessfully);
            }
            catch
            {
                progress.Report(new State(ExecutionStatus.CalculationFinishedWithError));
            }
            finally
            {
                // Stops the stopwatch when an exception or the early error return left it running.
                if (stopwatch.IsRunning)
                    stopwatch.Stop();

                this.Sequence.Communication?.ResumeDataChange();
            }
        }

        /// <summary>
        /// Finds which IO-Link parameter value, according to the IODD's process data conditions,
        /// selects the function's process data id. Returns null when there is no IODD, the manager
        /// reports an error, there are no conditions or none whose value text equals the id.
        /// </summary>
        private IoLinkParameterValue GetIoLinkParameterValueToSetProcessDataId(TerminalFunction terminalFunction)
        {
            if (terminalFunction?.IoLinkDeviceDescription == null)
                return null;

            // Determine the process data condition that is necessary to set the new process data id, return if there is none.
            string errorMessage =
                this.ioLinkDeviceDescriptionManager.GetProcessDataConditions(terminalFunction.IoLinkDeviceDescription, out var _,
                                                                             out Dictionary<IoLinkParameterValue, string> processDataConditions);
            if (errorMessage != null)
                return null;

            if (processDataConditions == null)
                return null;

            // Find the process data condition that defines the new process data id.
            IoLinkParameterValue ioLinkParameterValueToSetProcessDataId = null;
            // If several conditions carry the same text, the first in dictionary enumeration order
            // wins.
            foreach (KeyValuePair<IoLinkParameterValue, string> ioLinkParameterValueToValueText in processDataConditions)
            {
                if (ioLinkParameterValueToValueText.Value.Equals(terminalFunction.IdOfCurrentProcessData))
                {
                    ioLinkParameterValueToSetProcessDataId = ioLinkParameterValueToValueText.Key;
                    break;
                }
            }

            return ioLinkParameterValueToSetProcessDataId;
        }

        /// <summary>
        /// Always returns a change carrying the new value; OldValue is filled only when the
        /// communication parameter exists, the device is connected and the read through that
        /// parameter at the terminal returns a value without error.
        /// </summary>
        private IoLinkParameterValueChange DetermineParameterValueChange(int terminalNumber, IoLinkParameterValue newIoLinkParameterValue)
        {
            var ioLinkParameterValueChange = new IoLinkParameterValueChange
            {
                NewValue = newIoLinkParameterValue
            };

            if (this.IoLinkCommunicationParameter != null
                && this.connectionManager.GetConnectionState(this.Sequence.Device) == ConnectionState.Connected)
            {
                ParameterReadResult readResult =
                    this.ioLinkParameterCommunication.Read(newIoLinkParameterValue.Parameter, this.IoLinkCommunicationParameter,
                                                           terminalNumber);

                if (readResult?.ParameterValue != null && readResult.ParameterReadError == null)
                    ioLinkParameterValueChange.OldValue = readResult.ParameterValue;
            }

            return ioLinkParameterValueChange;
        }

        /// <summary>
        /// Same pattern as CalculateConfigurationSet: status updates go through
        /// Progress&lt;State&gt;, and Transfer never observes the token.
        /// </summary>
        private void TransferConfigurationData(CancellationToken cancellationToken)
        {
            var progress = new Progress<State>(reportedStatusAndProgress =>
                                               {
                                                   this.Status = reportedStatusAndProgress;
                                               });
            Task.Run(() => Transfer(progress), cancellationToken);
        }

        /// <summary>
        /// Writes the calculated values, then updates per-terminal IODD and process data state from
        /// transferList, deviceConfigurationSet, terminalFunctionsToBeRealized and
        /// ProcessDataSelectionChangeList of the last calculation. A failed single write sets
        /// foundError and continues, while an exception ends with TransferFinishedWithError.
        /// </summary>
        private void Transfer(IProgress<State> progress)
        {
            try
            {
                this.Sequence.Communication?.SuspendDataChange();
                progress.Report(new State(ExecutionStatus.Transferring));
                bool foundError = false;

                // With no parameter changes nothing is written here, only a short pause; the IODD
                // and process data steps below still run, which is how a selection-only change
                // gets applied.
                if (this.ParameterChangeList == null || this.ParameterChangeList.Count == 0)
                {
                    Thread.Sleep(500);
                }
                else
                {
                    int countOfParameters = this.transferList.Count;
                    // Each written value advances the bar by 100 divided by the count, rounded;
                    // e.g. 7 values give 14 per step and end at 98, 3 values give 33 and end at
                    // 99.
                    int percentageStep = Convert.ToInt32(Math.Round(100d / countOfParameters));
                    int percentage = 0;
                    foreach (IParameterValue parameterValue in this.transferList)
                    {
                        // The log shows the NewValueText of a ParameterChange with the same id,
                        // otherwise the value's own text.
                        string valueText = parameterValue.ValueText;
                        foreach (ParameterChange parameterChange in this.ParameterChangeList)
                        {
                            if (parameterChange.Parameter.Id.Equals(parameterValue.Parameter.Id))
                            {
                                valueText = parameterChange.NewValueText;
                                break;
                            }
                        }

                        // Invalid values are not written and do not advance the percentage; they
                        // mark the transfer as failed and are logged with the reason.
                        if (!parameterValue.IsValid)
                        {
                            foundError = true;
                            progress.Report(new State(ExecutionStatus.Transferring, percentage,
                                                      Resource.Failed + " (" + Resource.InvalidValue + "): "
                                                                      + parameterValue.Parameter.Id.IdString + " "
                                                                      + parameterValue.Parameter.DisplayName + ": " + valueText));
                            continue;
                        }

                        // A write error is logged with its text and, like a success, still
                        // advances the percentage.
                        IParameterResult result = this.parameterManager.Write(parameterValue);
                        percentage += percentageStep;
                        if (result.HasError)
                        {
                            foundError = true;
                            progress.Report(new State(ExecutionStatus.Transferring, percentage,
                                                      $"{Resource.Failed} ({result.Error}): {parameterValue.Parameter.Id.IdString} {parameterValue.Parameter.DisplayName}: {valueText}"));
                        }
                        else
                        {
                            progress.Report(new State(ExecutionStatus.Transferring, percentage,
                                                      Resource.Successful + ": " + parameterValue.Parameter.Id.IdString + " "
                                                                          + parameterValue.Parameter.DisplayName + ": " + valueText));
                        }
                    }
                }

                // State clamps 110 to 100, so this and the later messages show a full bar.
                progress.Report(new State(ExecutionStatus.Transferring, 110, Resource.RefreshingInternalData));
                // IODD reassignment, process data selection and the model refresh all run only
                // when the configuration set has terminal sets.
                if (this.deviceConfigurationSet?.TerminalConfigurationSets != null)
                {
                    foreach (int terminalNumber in this.deviceConfigurationSet.TerminalConfigurationSets.Keys)
                    {
                        TerminalConfigurationSet terminalConfigSet = this.deviceConfigurationSet.GetTerminalConfigurationSet(terminalNumber);
                        if (terminalConfigSet != null)
                        {
                            IoLinkDeviceDescription assignedIodd =
                                this.ioLinkDeviceDescriptionManager.GetAssignedIodd(this.Sequence.Device, terminalNumber);
                            // An IODD already assigned to the terminal is released when the new
                            // set has none or one with a different identifier; the new IODD is
                            // then assigned whenever present, even if it matches the old one.
                            if (assignedIodd != null)
                            {
                                if (terminalConfigSet.IoLinkDeviceDescription == null
                                    || !assignedIodd.Identifier.Equals(terminalConfigSet.IoLinkDeviceDescription.Identifier))
                                {
                                    this.ioLinkDeviceDescriptionManager.ReleaseIodd(this.Sequence.Device, terminalNumber);
                                }
                            }

                            if (terminalConfigSet.IoLinkDeviceDescription != null)
                                this.ioLinkDeviceDescriptionManager.AssignIodd(this.Sequence.Device, terminalNumber,
                                                                               terminalConfigSet.IoLinkDeviceDescription);

                            // Terminals with a process data selection change get the new value
                            // written to the device when it is connected, and the active process
                            // data id saved.
                            if (this.ProcessDataSelectionChangeList != null
                                && this.ProcessDataSelectionChangeList.ContainsKey(terminalNumber))
                            {
                                IoLinkParameterValueChange ioLinkParameterValueChange = this.ProcessDataSelectionChangeList[terminalNumber];
                                if (ioLinkParameterValueChange?.NewValue != null)
                                {
                                    ParametrizePdoSelection(terminalNumber, ioLinkParameterValueChange.NewValue, progress);
                                }
                            }
                        }
                    }

                    // Only when the device was disconnected at the start: for terminals 1 to
                    // CountOfTerminals with a realized function, the associated IO-Link data
                    // element is checked and a changed process data selection is also stored in
                    // the terminal's parameter file.
                    if (this.Sequence.InitialConnectionState == ConnectionState.Disconnected
                        && this.iSeriesMotecDeviceApplicationDataService != null)
                    {
                        for (int terminalNumber = 1;
                             terminalNumber <= this.Sequence.DeviceCapabilities.CountOfTerminals;
                             terminalNumber++)
                        {
                            if (this.terminalFunctionsToBeRealized.TryGetValue(terminalNumber, out TerminalFunction terminalFunction)
                                && terminalFunction != null)
                            {
                                this.iSeriesMotecDeviceApplicationDataService.CheckAssociatedIoLinkDataElement(this.Sequence.Device,
                                                                                                               terminalFunction);

                                if (this.ProcessDataSelectionChangeList != null
                                    && this.ProcessDataSelectionChangeList.ContainsKey(terminalNumber))
                                {
                                    IoLinkParameterValueChange ioLinkParameterValueChange = this.ProcessDataSelectionChangeList[terminalNumber];
                                    if (ioLinkParameterValueChange?.NewValue != null)
                                    {
                                        SavePdoSelectionInIoLinkXmlFile(terminalNumber, ioLinkParameterValueChange.NewValue);
                                    }
                                }
                            }
                        }
                    }

                    // Refreshes the parameter model once IODD assignments and selections have been
                    // updated.
                    this.parameterManager.RefreshParameterModelExtension(this.Sequence.Device);
                }

                // The final status follows a 250 ms pause after the completion message; foundError
                // reflects only invalid or failed parameter writes, not process data selection
                // write errors.
                progress.Report(new State(ExecutionStatus.Transferring, 110, Resource.Completed));
                Thread.Sleep(250);
                progress.Report(foundError
                                    ? new State(ExecutionStatus.TransferFinishedWithError)
                                    : new State(ExecutionStatus.TransferFinishedSuccessfully));
            }
            catch
            {
                progress.Report(new State(ExecutionStatus.TransferFinishedWithError));
            }
            finally
            {
                this.Sequence.Communication?.ResumeDataChange();
            }
        }

        /// <remarks>
        /// All existing IoLinkParameterValues are stored in the file, together with the new process data selection value.
        /// </remarks>
        private void SavePdoSelectionInIoLinkXmlFile(int terminalNumber, IoLinkParameterValue newPdoSelectionValue)
        {
            // Nothing is written when the new value has no address or the terminal has no assigned
            // IODD.
            if (newPdoSelectionValue?.Parameter.Address == null)
                return;

            IoLinkDeviceDescription assignedIodd = this.ioLinkDeviceDescriptionManager?.GetAssignedIodd(this.Sequence.Device, terminalNumber);
            if (assignedIodd == null)
                return;

            IoLinkParameterFileData ioLinkParameterFileDataDevice =
                this.ioLinkParameterFileManager?.ReadParameterFile(this.Sequence.Device, terminalNumber, assignedIodd);

            // Check if an IoLinkParameterValue already exists. If yes, read all existing IoLinkParameterValues into a dictionary.
            Dictionary<IoLinkParameterAddress, IoLinkParameterValue> ioLinkParameterValueToIoLinkParameterAddress = new Dictionary<IoLinkParameterAddress, IoLinkParameterValue>();
            // Existing values are keyed by address, so a later duplicate address in the file
            // replaces an earlier one before the new selection is merged in.
            if (ioLinkParameterFileDataDevice?.ParameterValues != null)
            {
                // If exists, read all IoLinkParameter with IoLinkParameterAddress as key.
                foreach (IoLinkParameterValue ioLinkParameterValue in ioLinkParameterFileDataDevice.ParameterValues)
                {
                    if (ioLinkParameterValue?.Parameter?.Address != null)
                    {
                        ioLinkParameterValueToIoLinkParameterAddress[ioLinkParameterValue.Parameter.Address] = ioLinkParameterValue;
                    }
                }
            }
            // Additionally add the new PDO IoLinkParameterValue; it overwrites an existing one with equal address, or adds a new one.
            ioLinkParameterValueToIoLinkParameterAddress[newPdoSelectionValue.Parameter.Address] = newPdoSelectionValue;

            // The file is rewritten with the merged values, in dictionary order.
            this.ioLinkParameterFileManager?.WriteParameterFile(this.Sequence.Device, terminalNumber, assignedIodd,
                                                                ioLinkParameterValueToIoLinkParameterAddress.Values.ToList());
        }

        /// <summary>
        /// Writes the new process data selection value to the IO-Link device at the given terminal, if the device is connected,
        /// and saves the id of the active process data.
        /// </summary>
        private void ParametrizePdoSelection(int terminalNumber, IoLinkParameterValue ioLinkParameterValue,
                                             IProgress<State> progress)
        {
            // A terminal absent from terminalFunctionsToBeRealized is skipped entirely, including
            // the saved id.
            if (!this.terminalFunctionsToBeRealized.TryGetValue(terminalNumber, out TerminalFunction terminalFunction))
                return;

            if (ioLinkParameterValue?.Parameter == null)
                return;

            // The device write only happens while the device is connected now and the
            // communication parameter is known; otherwise only the active process data id is saved
            // below.
            if (this.IoLinkCommunicationParameter != null && this.connectionManager != null
                                                          && this.connectionManager.GetConnectionState(this.Sequence.Device)
                                                          == ConnectionState.Connected)
            {
                progress?.Report(new State(ExecutionStatus.Transferring, 110,
                                           string.Format(Resource.ParametrizePdoSelectionForIolDeviceAtTerminal,
                                                         terminalFunction.IdOfCurrentProcessData,
                                                         terminalFunction.IoLinkDeviceDescription.DeviceName,
                                                         terminalFunction.TerminalNumber)));

                ParameterWriteResult writeResult = null;
                // If the destination IL device requires a power-cycle to change the PDO configuration, write
                // (as a maximum) three times with a delay so that the power-cycle has run through in the meantime.
                for (int tries = 1; tries <= 3; ++tries)
                {
                    // Each attempt waits 250 ms first, so three failing attempts take at least 750
                    // ms; only the last result is reported.
                    Thread.Sleep(250);
                    writeResult = this.ioLinkParameterCommunication.Write(ioLinkParameterValue, this.IoLinkCommunicationParameter,
                                                                          terminalNumber);
                    if (writeResult != null && writeResult.ParameterWriteError == null)
                    {
                        break;
                    }
                }

                // A null result after all tries is not reported at all.
                if (writeResult != null)
                {
                    if (writeResult.ParameterWriteError != null)
                    {
                        progress?.Report(new State(ExecutionStatus.Transferring, 110,
                                                   "Error: " + writeResult.ParameterWriteError.GetText()));
                    }
                    else
                    {
                        IoLinkParameter ioLinkParameter = ioLinkParameterValue.Parameter;
                        // The address is printed as four hex digits and a three-digit decimal
                        // subindex; e.g. index 64, subindex 2 reads 0x0040:002.
                        progress?.Report(new State(ExecutionStatus.Transferring, 110,
                                                   $"{Resource.Successful}: " +
                                                   $"{string.Format(Resource.IoLinkDeviceAtTerminal, terminalNumber)} - " +
                                                   $"0x{ioLinkParameter.Address.Index:X4}:{ioLinkParameter.Address.SubIndex:D3} " +
                                                   $"{ioLinkParameter.Name}: {ioLinkParameterValue.GetValueText()}"));
                    }
                }
            }

            // The active process data id is saved even when the device write failed or was
            // skipped.
            this.ioLinkDeviceDescriptionManager?.SaveIdOfActiveProcessData(this.Sequence.Device, terminalNumber,
                terminalFunction.IdOfCurrentProcessData);
        }

        /// <summary>
        /// Snapshot reported by both tasks; the third constructor clamps the percentage to at most
        /// 100, while the public setter stores any value.
        /// </summary>
        public class State
        {
            private int percentage = 0;

            public State(ExecutionStatus executionStatus, string transferMessage = null)
            {
                this.ExecutionStatus = executionStatus;
                this.TransferMessage = transferMessage;
            }

            /// <summary>
            /// Used for failed calculations to carry the configuration manager's error text
            /// separately from the transfer log text.
            /// </summary>
            public State(ExecutionStatus executionStatus, string errorMessage, string transferMessage = null)
            {
                this.ErrorMessage = errorMessage;
                this.ExecutionStatus = executionStatus;
                this.TransferMessage = transferMessage;
            }

            public State(ExecutionStatus executionStatus, int percentage, string transferMessage = null)
            {
                this.ExecutionStatus = executionStatus;
                this.TransferMessage = transferMessage;
                this.Percentage = Math.Min(percentage, 100);
            }

            public ExecutionStatus ExecutionStatus { get; }

            public string TransferMessage { get; }

            public string ErrorMessage { get; }

            /// <summary>
            /// Reads as -1 in every status other than Transferring, whatever was stored; e.g. a
            /// State built with 50 and TransferFinishedSuccessfully reports -1.
            /// </summary>
            public int Percentage
            {
                get => this.ExecutionStatus == ExecutionStatus.Transferring ? this.percentage : -1;
                set => this.percentage = value;
            }

            public override string ToString()
            {
                // Percentage goes through the getter, so non-transfer states print -1.
                return $"[{nameof(this.ExecutionStatus)}={this.ExecutionStatus}, {nameof(this.Percentage)}={this.Percentage}]";
            }
        }

        /// <summary>
        /// Step lifecycle: NotStarted, then Calculating to one of the two calculation results, then
        /// after Ok Transferring to one of the two transfer results; the button properties above
        /// are derived from it.
        /// </summary>
        public enum ExecutionStatus
        {
            NotStarted,

            Calculating,

            CalculationFinishedWithError,

            CalculationFinishedSuccessfully,

            Transferring,

            TransferFinishedWithError,

            TransferFinishedSuccessfully
        }

        /// <summary>
        /// Backing field for Status; null until the constructor assigns NotStarted.
        /// </summary>
        private State _status;
    }
}
