/*
 * Provides factory-settings support for the 8400 device. It reports that a reset can run online
 * but not offline. It builds a reset-options control suited to the device variant and passes on
 * that control's change events. It then creates a FactorySettingsTransfer8400 that carries the
 * device and the options chosen in the control. Context must hold an IDevice before
 * GetResetOptionControl is read, and that getter must be read before GetFactorySettingsTransfer,
 * which takes its selections from the control the getter creates.
 */
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using System;
using System.Windows.Forms;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Engineering;
using Lanrovel.AddIn.Device8400.FunctionExtensions.FactorySettings;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    public class ResetOptionSelection8400Baseline
    {
        public Boolean LoadSavedParameterSet { get; set; }
        public Boolean LoadFactorySetting { get; set; }
        public Boolean SaveParameterSetAfterLoading { get; set; }
        public Boolean DeleteLogbook { get; set; }
        public Boolean CanResetNode { get; set; }
    }

    public class FactorySettingsFunctionExtension8400 : IFactorySettingsFunctionExtension
    {
        public FactorySettingsFunctionExtension8400()
        {
            tracing = SystemManager.GetTracing(this);
        }

        public object Context
        {
            set;
            get;
        }

        private IResetOptionsControl8400 resetOptionsControl = null;

        public Boolean CanFactorySettings
        {
            get
            {
                return true;
            }
        }

        public Boolean CanFactorySettingsOffline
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
                // The control is built on the first read and cached. Later reads return the same
                // instance, so a Context changed after that point does not rebuild it.
                if (resetOptionsControl == null)
                {
                    // Context is cast to IDevice here, so it must already hold a device. Motec and
                    // Motec OEM variants get the Motec control, and all other variants get the
                    // standard one.
                    if (Utility.Is8400Motec((IDevice)Context) || Utility.Is8400MotecOem((IDevice)Context))
                    {
                        resetOptionsControl = new ResetOptionsControl8400Motec(Context);
                        resetOptionsControl.ResetOptionChanged += ResetOptionsControl_ResetOptionChanged;
                    }
                    else
                    {
                        resetOptionsControl = new ResetOptionsControl8400(Context);
                        resetOptionsControl.ResetOptionChanged += ResetOptionsControl_ResetOptionChanged;
                    }
                }
                return (Control)resetOptionsControl;
            }
        }

        public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

        private void ResetOptionsControl_ResetOptionChanged(Object sender, ResetOptionsEventArgs e)
        {
            if (ResetOptionChanged != null)
            {
                // Re-raises the control's event with a null sender and passes the original event
                // args through unchanged.
                ResetOptionChanged(null, e);
            }
        }

        public IFactorySettingsTransfer GetFactorySettingsTransfer(IDevice device)
        {
            tracing.EnterService(device);

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // resetOptionsControl is assigned only inside GetResetOptionControl, so calling this
            // method before that getter has run leaves the field null at this point.
            var transfer = new FactorySettingsTransfer8400
            {
                Device = device,
                ResetOptionSelections = resetOptionsControl.GetResetOptionSelection(),
            };

            this.tracing.LeaveService(transfer);
            return transfer;
        }

        private readonly ITracing tracing;
    }
}
