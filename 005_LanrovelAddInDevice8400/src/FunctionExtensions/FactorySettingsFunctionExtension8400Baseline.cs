/*
 * Supplies the factory-settings options control and creates the transfer that carries out the
 * selected reset options online; offline reset is reported as unsupported. The options control is
 * created lazily, and its ResetOptionChanged events are forwarded through this class's own event.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    public class FactorySettingsFunctionExtension8400Baseline : IFactorySettingsFunctionExtension
    {
        private readonly Engineering.ITracing tracing;

        /// <summary>
        /// Created on the first read of GetResetOptionControl with the current Context and reused
        /// afterwards. GetFactorySettingsTransfer reads the selection from it, so the control must
        /// have been requested first.
        /// </summary>
        private ResetOptionsControl8400Baseline resetOptionsControl;

        public FactorySettingsFunctionExtension8400Baseline()
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
        }

        public object Context
        {
            get;
            set;
        }

        public bool CanFactorySettings
        {
            get
            {
                return true;
            }
        }

        public bool CanFactorySettingsOffline
        {
            get
            {
                return false;
            }
        }

        public Control GetResetOptionControl
        {
            get
            {
                if (this.resetOptionsControl == null)
                {
                    this.resetOptionsControl = new ResetOptionsControl8400Baseline(this.Context);
                    this.resetOptionsControl.ResetOptionChanged += this.ResetOptionsControlOnResetOptionChanged;
                }

                return this.resetOptionsControl;
            }
        }

        /// <summary>
        /// Re-raises the control's event to subscribers of this class with a null sender and the
        /// same arguments. Nothing is raised when there are no subscribers.
        /// </summary>
        private void ResetOptionsControlOnResetOptionChanged(object sender, ResetOptionsEventArgs resetOptionsEventArgs)
        {
            this.ResetOptionChanged?.Invoke(null, resetOptionsEventArgs);
        }

        /// <summary>
        /// Copies the reset options selected in the control at this moment into a new transfer,
        /// with tracing around the call. A null device throws before the control is read.
        /// </summary>
        public IFactorySettingsTransfer GetFactorySettingsTransfer(Lanrovel.Model.Device.IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var resetOption = this.resetOptionsControl.GetResetOptionSelection();
            this.resetOptionsControl.GetResetOptionSelection();
            FactorySettingsTransfer8400Baseline factorySettingsTransfer = new FactorySettingsTransfer8400Baseline { Device = device, ResetOptionSelections = resetOption};
            this.tracing.LeaveService(factorySettingsTransfer);
            return factorySettingsTransfer;
        }

        public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
    }
}
