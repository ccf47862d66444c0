// Written for the build: the sequence of the terminal configuration assistant (no part holds it).
// It holds what its steps read about the device at the start: the IO-Link capabilities, the
// connection state, the signal consumers and the values of the signal consumers and non-IO-Link
// signal flows, and it runs its steps in order: one mode selection step per terminal, then the
// parameter take-over step.
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals
{
    /// <summary>
    /// Reads the device data once in the constructor, builds the step list, and moves one index
    /// through it. Listeners learn of each move through CurrentStepChanged, and Dispose disposes
    /// every step.
    /// </summary>
    public class Sequence2 : IDisposable
    {
        /// <summary>
        /// -1 until Start is called; until then CurrentStep is null and both navigation methods do
        /// nothing.
        /// </summary>
        private int currentIndex = -1;

        public Sequence2(IDevice device)
        {
            this.Device = device;
            // Both the manager and the strategy may be null; then the capabilities are null, no
            // terminal steps are built, and Steps holds only the take-over step.
            IIoLinkFunctionStrategy strategy = SystemManager.FunctionStrategyManager?.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            this.DeviceCapabilities = strategy?.GetDeviceCapabilities(device);
            this.Communication = SystemManager.GetService<ICommunication>();
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            // Read once; falls back to Offline when there is no connection manager.
            this.InitialConnectionState = connectionManager?.GetConnectionState(device) ?? ConnectionState.Offline;

            // Snapshots via ToList, or an empty list, so the Concat below and the steps never get
            // null.
            this.BinarySignalConsumer = strategy?.GetBinaryIoLinkSignalConsumer(device)?.ToList() ?? new List<IParameter>();
            this.AnalogSignalConsumer = strategy?.GetAnalogIoLinkSignalConsumer(device)?.ToList() ?? new List<IParameter>();
            IIoLinkConfigurationManager configurationManager = SystemManager.GetService<IIoLinkConfigurationManager>();
            // Without a configuration manager both value pools stay null, and their readers must
            // allow for that.
            if (configurationManager != null)
            {
                this.SignalConsumerValuesAtStart = configurationManager.GetParameterValuePool(device, this.BinarySignalConsumer.Concat(this.AnalogSignalConsumer));
                this.NonIoLinkSignalFlowSettingsAtStart = configurationManager.GetParameterValuePool(device,
                    strategy?.GetNonIoLinkSignalFlowParameters(device) ?? Enumerable.Empty<IParameter>());
            }

            // Terminal numbers are one-based. For example, with CountOfTerminals 4 the steps for
            // terminals 1 to 4 sit at Steps[0] to Steps[3] and the take-over step at Steps[4].
            int terminals = this.DeviceCapabilities?.CountOfTerminals ?? 0;
            for (int terminalNumber = 1; terminalNumber <= terminals; terminalNumber++)
                this.ModeSelectionSteps.Add(new SingleTerminalModeSelectionStep2(this, terminalNumber));
            // Both lists hold the same step objects, so a step reached through either is the same
            // instance.
            this.Steps.AddRange(this.ModeSelectionSteps);
            this.Steps.Add(new ParameterTakeOverStep2(this));
        }

        public IDevice Device { get; }

        public IDeviceCapabilities DeviceCapabilities { get; }

        public ICommunication Communication { get; }

        public ConnectionState InitialConnectionState { get; }

        public IEnumerable<IParameter> BinarySignalConsumer { get; }

        public IEnumerable<IParameter> AnalogSignalConsumer { get; }

        public IParameterValuePool SignalConsumerValuesAtStart { get; }

        public IParameterValuePool NonIoLinkSignalFlowSettingsAtStart { get; }

        /// <summary>Whether the mode selection steps write their identification log.</summary>
        public bool DebugLDS00061530Enabled { get; set; }

        public List<SingleTerminalModeSelectionStep2> ModeSelectionSteps { get; } = new List<SingleTerminalModeSelectionStep2>();

        public List<Step2> Steps { get; } = new List<Step2>();

        /// <summary>
        /// Safe to index because GoTo only stores indexes inside Steps.
        /// </summary>
        public Step2 CurrentStep => this.currentIndex < 0 ? null : this.Steps[this.currentIndex];

        public event EventHandler CurrentStepChanged;

        /// <summary>Activates the first step.</summary>
        public void Start() => this.GoTo(0);

        public void NavigateForward()
        {
            // Needs both Available and Enabled; on the last step GoTo's range check ignores the
            // move.
            if (this.CurrentStep != null && this.CurrentStep.NavigateForwardAvailable && this.CurrentStep.NavigateForwardEnabled)
                this.GoTo(this.currentIndex + 1);
        }

        public void NavigateBackward()
        {
            if (this.CurrentStep != null && this.CurrentStep.NavigateBackwardAvailable && this.CurrentStep.NavigateBackwardEnabled)
                this.GoTo(this.currentIndex - 1);
        }

        /// <summary>
        /// An out-of-range index is ignored, so forward on the last step or backward on the first
        /// does nothing. Otherwise the old step is marked inactive, the index moves, and the new
        /// step is marked active before Activate runs. The event is raised last, so listeners
        /// already see the new CurrentStep.
        /// </summary>
        private void GoTo(int index)
        {
            if (index < 0 || index >= this.Steps.Count)
                return;
            if (this.CurrentStep != null)
                this.CurrentStep.IsActive = false;
            this.currentIndex = index;
            this.CurrentStep.IsActive = true;
            this.CurrentStep.Activate();
            this.CurrentStepChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            // Every step is disposed, including those that were never activated.
            foreach (Step2 step in this.Steps)
                step.Dispose();
        }
    }
}
