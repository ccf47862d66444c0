/*
 * Lets the factory-settings function reset a device online only, offering a reset-option control
 * and building the transfer object that carries its selections. The control is created lazily from
 * Context on the first read of GetResetOptionControl and then reused. GetFactorySettingsTransfer
 * reads the selections from that same instance, so the control must be fetched before a transfer
 * is requested.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;
using Lanrovel.Model.Device;
using System;
using System.Windows.Forms;

namespace Lanrovel.AddIn.Devicei400.FunctionExtensions.FactorySettings
{
    public class FactorySettingsFunctionExtensioni400 : IFactorySettingsFunctionExtension
    {
        private readonly ITracing tracing;
        private ResetOptionsControli400 resetOptionsControl;

        public FactorySettingsFunctionExtensioni400()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public object Context { get; set; }

        public bool CanFactorySettings
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// False, so the reset is not offered offline.
        /// </summary>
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
                // Built only once, so later changes to Context do not reach the existing control.
                if ( resetOptionsControl == null)
                {
                    resetOptionsControl = new ResetOptionsControli400(Context);
                }
                return resetOptionsControl;
            }
        }
        public IFactorySettingsTransfer GetFactorySettingsTransfer(IDevice device)
        {
            this.tracing.EnterService(device);
            // The check comes after EnterService, so a null device is still traced before the
            // exception is thrown.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            FactorySettingsTransferi400 ret = new FactorySettingsTransferi400()
            {
                Device = device,
                ResetOptionSelections = this.resetOptionsControl.ResetOptionSelection,
            };
            this.tracing.LeaveService(ret);
            return ret;
        }
        public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
    }
}
