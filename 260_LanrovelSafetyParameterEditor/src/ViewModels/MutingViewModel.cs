/*
 * Runs the muting dialog. Initialize reads the identification data, muting state and remaining
 * time through IMuting, and prepares muting only when every read succeeds and muting is not
 * already active. The start, stop and acknowledge commands call IMuting and switch the
 * button-enabled flags. Alive and prepare-aborted events from the event aggregator update the
 * state, the countdown and errors. Every error goes through OnErrorOccurred, which leaves only the
 * close button enabled. CanClose decides whether the window may close and runs the closing steps.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Prism.Events;
using Resources = Lanrovel.SafetyParameterEditor.Properties.Resources;
using SystemIcons = System.Drawing.SystemIcons;

namespace Lanrovel.SafetyParameterEditor.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MutingViewModel : Observable<MutingViewModel>, IPartImportsSatisfiedNotification
    {
        #region Properties
        private static readonly PropertyChangedEventArgs SerialNumberProperty =
            CreateArgs<MutingViewModel>(x => x.SerialNumber);
        private string serialNumber = string.Empty;
        public string SerialNumber
        {
            get { return serialNumber; }
            private set
            {
                serialNumber = value;
                OnPropertyChanged(SerialNumberProperty);
            }
        }

        private static readonly PropertyChangedEventArgs AxisTypeProperty =
            CreateArgs<MutingViewModel>(x => x.AxisType);
        private string axisType = string.Empty;
        public string AxisType
        {
            get { return axisType; }
            private set
            {
                axisType = value;
                OnPropertyChanged(AxisTypeProperty);
            }
        }

        private static readonly PropertyChangedEventArgs SafetyAddressProperty =
            CreateArgs<MutingViewModel>(x => x.SafetyAddress);
        private string safetyAddress = string.Empty;
        public string SafetyAddress
        {
            get { return safetyAddress; }
            private set
            {
                safetyAddress = value;
                OnPropertyChanged(SafetyAddressProperty);
            }
        }

        private static readonly PropertyChangedEventArgs StateProperty =
            CreateArgs<MutingViewModel>(x => x.State);
        private string state = string.Empty;
        public string State
        {
            get { return state; }
            private set
            {
                state = value;
                OnPropertyChanged(StateProperty);
            }
        }

        private static readonly PropertyChangedEventArgs RemainingTimeProperty =
            CreateArgs<MutingViewModel>(x => x.RemainingTime);
        private string remainingTime = string.Empty;
        public string RemainingTime
        {
            get { return remainingTime; }
            private set
            {
                remainingTime = value;
                OnPropertyChanged(RemainingTimeProperty);
            }
        }

        private static readonly PropertyChangedEventArgs MutingErrorIconProperty =
            CreateArgs<MutingViewModel>(x => x.MutingErrorIcon);
        /// <summary>
        /// Built once per instance and reused whenever MutingErrorMessage is non-empty.
        /// </summary>
        private readonly BitmapSource errorIcon =
            Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Error.Handle, Int32Rect.Empty,
                                                BitmapSizeOptions.FromEmptyOptions());
        private ImageSource mutingErrorIcon;
        public ImageSource MutingErrorIcon
        {
            get { return mutingErrorIcon; }
            private set
            {
                mutingErrorIcon = value;
                OnPropertyChanged(MutingErrorIconProperty);
            }
        }

        private static readonly PropertyChangedEventArgs MutingErrorMessageProperty =
            CreateArgs<MutingViewModel>(x => x.MutingErrorMessage);
        private string mutingErrorMessage = string.Empty;
        public string MutingErrorMessage
        {
            get { return mutingErrorMessage; }
            private set
            {
                mutingErrorMessage = value;
                OnPropertyChanged(MutingErrorMessageProperty);
                // The icon is tied to the message: any non-empty text shows the error icon and
                // empty text removes it.
                MutingErrorIcon = string.IsNullOrEmpty(mutingErrorMessage) ? null : errorIcon;
            }
        }

        private static readonly PropertyChangedEventArgs DialogResultProperty =
            CreateArgs<MutingViewModel>(x => x.DialogResult);
        private bool? dialogResult;
        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                OnPropertyChanged(DialogResultProperty);
            }
        }

        public ICommand StartMutingCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    StartMuting();
                });
            }
        }

        private static readonly PropertyChangedEventArgs StartMutingEnabledProperty =
            CreateArgs<MutingViewModel>(x => x.StartMutingEnabled);
        private bool startMutingEnabled;
        public bool StartMutingEnabled
        {
            get { return startMutingEnabled; }
            set
            {
                startMutingEnabled = value;
                OnPropertyChanged(StartMutingEnabledProperty);
            }
        }

        public ICommand StopMutingCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    StopMuting();
                });
            }
        }

        private static readonly PropertyChangedEventArgs StopMutingEnabledProperty =
            CreateArgs<MutingViewModel>(x => x.StopMutingEnabled);
        private bool stopMutingEnabled;
        public bool StopMutingEnabled
        {
            get { return stopMutingEnabled; }
            set
            {
                stopMutingEnabled = value;
                OnPropertyChanged(StopMutingEnabledProperty);
            }
        }

        private static readonly PropertyChangedEventArgs CloseMutingButtonEnabledProperty =
            CreateArgs<MutingViewModel>(x => x.CloseMutingButtonEnabled);
        private bool closeMutingButtonEnabled;
        public bool CloseMutingButtonEnabled
        {
            get { return closeMutingButtonEnabled; }
            set
            {
                closeMutingButtonEnabled = value;
                OnPropertyChanged(CloseMutingButtonEnabledProperty);
            }
        }

        /// <summary>
        /// Set after a successful PrepareMuting and cleared on start or abort. While set, OnClosing
        /// must stop the pending prepare command.
        /// </summary>
        private bool isPrepareMutingInProgress;

        private static readonly PropertyChangedEventArgs ResetErrorAcknowledgeButtonEnabledProperty =
            CreateArgs<MutingViewModel>(x => x.ResetErrorAcknowledgeEnabled);
        private bool resetErrorAcknowledgeEnabled;
        public bool ResetErrorAcknowledgeEnabled
        {
            get { return resetErrorAcknowledgeEnabled; }
            set
            {
                resetErrorAcknowledgeEnabled = value;
                OnPropertyChanged(ResetErrorAcknowledgeButtonEnabledProperty);
            }
        }

        public ICommand ResetErrorAcknowledgeCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    ResetErrorAcknowledge();
                });
            }
        }

        private static readonly PropertyChangedEventArgs RestartAcknowledgeButtonEnabledProperty =
            CreateArgs<MutingViewModel>(x => x.RestartAcknowledgEnabled);
        private bool restartAcknowledgeEnabled;
        public bool RestartAcknowledgEnabled
        {
            get { return restartAcknowledgeEnabled; }
            set
            {
                restartAcknowledgeEnabled = value;
                OnPropertyChanged(RestartAcknowledgeButtonEnabledProperty);
            }
        }

        public ICommand RestartAcknowledgeCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    RestartAcknowledge();
                });
            }
        }

        /// <summary>
        /// This index, with subindex 0, is used both for the existence check below and for the
        /// select-text lookup of the axis type.
        /// </summary>
        private const int AxisTypeObjectIndex = 8196;

        /// <summary>
        /// Reports Visible only when the device is online and an adapter controller and host
        /// adapter exist and report the parameter. Any missing link gives Collapsed, which removes
        /// the row from the layout. DeviceCommunication must also implement IAdapterService.
        /// </summary>
        public Visibility IsAxisTypeParamPresent
        {
            get
            {
                bool axisParamExists = false;
                if (DeviceCommunication != null)
                {
                    if (DeviceCommunication.ConnectionState == ConnectionState.Online
                    && ((IAdapterService)DeviceCommunication).AdapterController != null)
                    {
                        var hostAdapter = ((IAdapterService)DeviceCommunication).AdapterController.GetAdapter<IHostAdapter>();
                        if (hostAdapter != null)
                        {
                            axisParamExists = hostAdapter.ExistsParameter(AxisTypeObjectIndex, 0);
                        }
                    }
                }
                if (axisParamExists)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        internal IDescriptionManager DescriptionManager { get; set; }
        /// <summary>
        /// Reading this property also refreshes EngineeringDevice from the common settings before
        /// the description lookup. It is Visible only when the device's safety option description
        /// has a strategy named "ResetErrorAcknowledge".
        /// </summary>
        public Visibility IsResetErrorAcknowledgeSupported
        {
            get
            {
                EngineeringDevice = CommonSettings.DeviceInformation.EngineeringDevice;
                var safetyoptiondescription = DescriptionManager.GetSafetyOptionDescription(EngineeringDevice);
                if ((safetyoptiondescription != null) && (safetyoptiondescription.GetStrategy("ResetErrorAcknowledge") != null))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// Works like the reset check but looks for the "RestartAcknowledge" strategy. Both return
        /// Hidden rather than Collapsed, so the space is kept.
        /// </summary>
        public Visibility IsRestartAcknowledgeSupported
        {
            get
            {
                EngineeringDevice = CommonSettings.DeviceInformation.EngineeringDevice;
                var safetyoptiondescription = DescriptionManager.GetSafetyOptionDescription(EngineeringDevice);
                if ((safetyoptiondescription != null) && (safetyoptiondescription.GetStrategy("RestartAcknowledge") != null))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }
        internal IDeviceCommunication DeviceCommunication { get; set; }
        private object engineeringObject;
        internal object EngineeringDevice
        {
            get
            {
                return engineeringObject;
            }
            set
            {
                engineeringObject = value;
            }
        }
        #endregion Properties
        #region Constructor
        public MutingViewModel(IMuting muting, IEventAggregator eventaggregator, ICommonSettings commonsettings, IDeviceCommunication devicecommunication, IDescriptionManager descriptionmanager)
        {
            Muting = muting;
            EventAggregator = eventaggregator;
            CommonSettings = commonsettings;
            DeviceCommunication = devicecommunication;
            DescriptionManager = descriptionmanager;
            // Subscribes to the events at construction, so alive and abort events reach this
            // instance from the start.
            OnImportsSatisfied();
        }
        #endregion Constructor
        internal IMuting Muting;
        internal IEventAggregator EventAggregator;
        internal ICommonSettings CommonSettings;

        public void OnImportsSatisfied()
        {
            // The second argument keeps a strong reference to the handlers, so this view model
            // stays subscribed until it unsubscribes, which this code never does.
            EventAggregator.GetEvent<PrepareMutingCommandAbortedEvent>()?.Subscribe(OnPrepareMutingCommandAborted, true);
            EventAggregator.GetEvent<MutingAliveEvent>()?.Subscribe(OnMutingAliveProgressUpdated, true);
        }

        /// <summary>
        /// An aborted prepare clears the pending flag first, so closing later will not send a
        /// stop-prepare command for it.
        /// </summary>
        private void OnPrepareMutingCommandAborted(EventArgs args)
        {
            isPrepareMutingInProgress = false;
            OnErrorOccurred(Resources.MutingCantBeStarted);
        }

        /// <summary>
        /// Puts the dialog into the closing state first, so after any error the user can only
        /// close. The two named messages are shown as they are. Every other message gets a newline
        /// and the reopen hint, e.g. "X" becomes "X\n" plus the hint text.
        /// </summary>
        private void OnErrorOccurred(string errorMessage)
        {
            UpdateButtonsStateOnClosing();
            if (errorMessage == Resources.AIENotExecutedSuccessful || errorMessage == Resources.AISNotExecutedSuccessful)
            {
                MutingErrorMessage = (errorMessage != null) ? errorMessage : "";
            }
            else
            {
                MutingErrorMessage = errorMessage + "\n" + Resources.ReopenMutingDialog;
            }
        }

        private void UpdateButtonsStateOnClosing()
        {
            StartMutingEnabled = false;
            StopMutingEnabled = false;
            CloseMutingButtonEnabled = true;
            ResetErrorAcknowledgeEnabled = false;
            RestartAcknowledgEnabled = false;
        }

        /// <summary>
        /// Each successful alive event refreshes the state text and the countdown. If muting is not
        /// active and no time is left, all buttons except close are turned off. Otherwise both
        /// acknowledge buttons are turned back on, even after a click disabled them.
        /// </summary>
        private void OnMutingAliveProgressUpdated(MutingAliveEventArgs args)
        {
            if (args.Result.Success)
            {
                UpdateMutingState(args.CurrentMutingState);
                UpdateRemainingTime(args.RemainingTime);
                bool disableAllButtons = (args.CurrentMutingState == MutingState.NotActive && args.RemainingTime == TimeSpan.Zero);
                if (disableAllButtons)
                {
                    UpdateButtonsStateOnClosing();
                }
                ResetErrorAcknowledgeEnabled = RestartAcknowledgEnabled = !disableAllButtons;
            }
            else
            {
                // A failed alive result counts as an aborted muting and goes through the common
                // error path.
                OnErrorOccurred(Resources.MutingWasAborted);
            }
        }

        private void UpdateMutingState(MutingState mutingState)
        {
            State = (mutingState == MutingState.Active) ? Resources.Active : Resources.NotActive;
        }

        /// <summary>
        /// Only the Minutes and Seconds parts of the TimeSpan are used, each padded to two digits.
        /// For example, 1 h 5 min 7 s shows "05:07" and 0:0:9 shows "00:09".
        /// </summary>
        private void UpdateRemainingTime(TimeSpan time)
        {
            string minutes = time.Minutes.ToString("00", CultureInfo.CurrentCulture);
            string seconds = time.Seconds.ToString("00", CultureInfo.CurrentCulture);
            RemainingTime = minutes + ":" + seconds;
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first failing read, and each failing read has already
        /// reported its error, so PrepareMuting runs only after all three reads succeed.
        /// </summary>
        public void Initialize()
        {
            if (ReadIdentificationParameters() && ReadMutingStateAndRemainingTime())
            {
                PrepareMuting();
            }
        }

        /// <summary>
        /// The serial number and safety address come straight from IMuting. The axis type text can
        /// only be resolved when online with a host adapter; otherwise it stays empty. The returned
        /// flag is what Initialize chains on.
        /// </summary>
        private bool ReadIdentificationParameters()
        {
            OperationResult<IIdentificationParameters> result = Muting.GetIdentificationParameters(CommonSettings.DeviceInformation.EngineeringDevice);
            if (result.Success)
            {
                SerialNumber = result.ResultObject.SerialNumber;
                SafetyAddress = result.ResultObject.SafetyAddress.ToString(CultureInfo.CurrentCulture);
                string axisTypeText = string.Empty;

                if (DeviceCommunication != null)
                {
                    if (DeviceCommunication.ConnectionState == ConnectionState.Online
                     && ((IAdapterService)DeviceCommunication).AdapterController != null)
                    {
                        var hostAdapter = ((IAdapterService)DeviceCommunication).AdapterController.GetAdapter<IHostAdapter>();
                        if (hostAdapter != null)
                        {
                            axisTypeText = hostAdapter.GetSelectText(AxisTypeObjectIndex, 0, result.ResultObject.AxisType);
                        }
                    }
                }
                AxisType = axisTypeText;
            }
            else
            {
                OnErrorOccurred(Resources.ErrorReadingIdentificationParameters);
            }
            return result.Success;
        }

        /// <summary>
        /// State is read before time, so a muting that is already active ends the sequence without
        /// reading the remaining time.
        /// </summary>
        private bool ReadMutingStateAndRemainingTime()
        {
            return ReadMutingState() && ReadRemainingTime();
        }

        private bool ReadMutingState()
        {
            OperationResult<MutingState> result = Muting.GetMutingState();
            if (result.Success)
            {
                UpdateMutingState(result.ResultObject);
                // An active muting is still shown in State, but the dialog goes to the closing
                // state with an error.
                if (result.ResultObject == MutingState.Active)
                {
                    OnErrorOccurred(Resources.MutingIsAlreadyActive);
                    return false;
                }
                return true;
            }
            OnErrorOccurred(Resources.ErrorReadingMutingState);
            return false;
        }

        private bool ReadRemainingTime()
        {
            OperationResult<TimeSpan> result = Muting.GetRemainingTime();
            if (result.Success)
            {
                UpdateRemainingTime(result.ResultObject);
                return true;
            }
            OnErrorOccurred(Resources.ErrorReadingRemainingTime);
            return false;
        }

        /// <summary>
        /// On success only start and close are enabled and the pending flag is set. On failure the
        /// dialog moves to the closing state.
        /// </summary>
        private void PrepareMuting()
        {
            if (Muting.PrepareMuting().Success)
            {
                StartMutingEnabled = true;
                StopMutingEnabled = false;
                CloseMutingButtonEnabled = true;

                isPrepareMutingInProgress = true;
            }
            else
            {
                OnErrorOccurred(Resources.MutingCantBeStarted);
            }
        }

        /// <summary>
        /// The buttons are switched to the running layout before the call. Close is disabled here,
        /// so CanClose returns false while muting runs. A failed start falls back to the closing
        /// state.
        /// </summary>
        private void StartMuting()
        {
            StartMutingEnabled = false;
            StopMutingEnabled = true;
            CloseMutingButtonEnabled = false;
            ResetErrorAcknowledgeEnabled = true;
            RestartAcknowledgEnabled = true;

            isPrepareMutingInProgress = false;
            if (!Muting.StartMuting().Success)
            {
                OnErrorOccurred(Resources.MutingCantBeStarted);
            }
        }

        /// <summary>
        /// The result of StopMuting is not checked; the state is read again instead. "Not active"
        /// is shown only when the device confirms it; otherwise State becomes empty. Either way the
        /// dialog moves to the closing state.
        /// </summary>
        private void StopMuting()
        {
            Muting.StopMuting();
            OperationResult<MutingState> result = Muting.GetMutingState();
            if (result.Success)
            {
                if (result.ResultObject == MutingState.NotActive)
                {
                    UpdateMutingState(result.ResultObject);
                }
                else
                {
                    UpdateMutingState(string.Empty);
                }
            }
            else
            {
                UpdateMutingState(string.Empty);
            }
            UpdateButtonsStateOnClosing();
        }

        /// <summary>
        /// Both acknowledge buttons are disabled before the call. The next successful alive event
        /// with muting still running enables them again.
        /// </summary>
        private void ResetErrorAcknowledge()
        {
            ResetErrorAcknowledgeEnabled = false;
            RestartAcknowledgEnabled = false;
            Muting.ResetErrorAcknowledge();
        }

        private void RestartAcknowledge()
        {
            ResetErrorAcknowledgeEnabled = false;
            RestartAcknowledgEnabled = false;
            Muting.RestartAcknowledge();
        }

        private void UpdateMutingState(string mutingState)
        {
            State = mutingState;
        }

        /// <summary>
        /// Closing is allowed only while the close button is enabled. OnClosing runs only in that
        /// case, so a refused close has no side effects.
        /// </summary>
        public bool CanClose()
        {
            if (CloseMutingButtonEnabled)
            {
                OnClosing();
            }
            return CloseMutingButtonEnabled;
        }

        /// <summary>
        /// Stops a prepare that was never started, then publishes the toggle event so listeners can
        /// re-enable device functions.
        /// </summary>
        private void OnClosing()
        {
            if (isPrepareMutingInProgress)
            {
                Muting.StopPrepareMutingCommand();
            }
            EventAggregator.GetEvent<ToggleDeviceFunctionsOnMutingEvent>()?.Publish(EventArgs.Empty);
        }
    }
}
