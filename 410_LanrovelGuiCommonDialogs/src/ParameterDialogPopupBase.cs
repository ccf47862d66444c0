/*
 * A Windows Forms base dialog that binds to one device, runs a parameter monitor for it, and keeps
 * the write protection of each parameter and invert-bit control in its control tree in step with
 * that device's write-access state. Initialize must be called after construction. It stores the
 * device, reads view-only mode, subscribes to state changes and applies the current state once.
 * Closing stops the monitor, and Dispose removes the event subscription.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.CommonDialogs
{
    public class ParameterDialogPopupBase: Form
    {
        protected ParameterMonitorComponent ParameterMonitorComponent { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected IDevice Device { get; private set; }

        public Lanrovel.Engineering.WriteAccessProtection.Contracts.Services.IWriteAccessProtectionManager WriteAccessProtectionManager { get; set; }

        /// <summary>
        /// Initialize clears this when view-only mode is active. Once it is false, every control
        /// stays write-protected whatever the device state.
        /// </summary>
        private bool _allowEdit = true;

        public ParameterDialogPopupBase()
        {
            ParameterMonitorComponent = new ParameterMonitorComponent();
        }

        public virtual void Initialize(IDevice device)
        {
            Device = device;
            // If this service is missing, edits stay allowed and only the device's write-access
            // state decides.
            IApplicationLogic applicationLogic = SystemManager.GetService<IApplicationLogic>();
            if (applicationLogic != null)
            {
                if (applicationLogic.IsViewOnlyModeActive)
                {
                    _allowEdit = false;
                }
            }
            WriteAccessProtectionManager = SystemManager.GetService<Lanrovel.Engineering.WriteAccessProtection.Contracts.Services.IWriteAccessProtectionManager>();
            // Because of this subscription, Dispose must unsubscribe, or the manager's event would
            // keep a reference to this form.
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged += new System.EventHandler<Lanrovel.Model.Device.DeviceEventArgs>(WriteAccessProtectionManager_WriteAccessProtectionStateChanged);
            ParameterMonitorComponent.Initialize(Device);
            ParameterMonitorComponent.Start();

            // Applies the state once here, so controls match the device before any change event
            // arrives.
            SetWriteProtection(this, WriteAccessProtectionManager.GetWriteAccessProtectionState(Device));
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            ParameterMonitorComponent.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            // Dispose can run without Initialize ever being called, which leaves the manager null,
            // hence the check.
            if (disposing && WriteAccessProtectionManager != null)
            {
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
            }
            base.Dispose(disposing);
        }

        private void WriteAccessProtectionManager_WriteAccessProtectionStateChanged(object sender, Lanrovel.Model.Device.DeviceEventArgs e)
        {
            // The event arguments are ignored. The state is re-read for this dialog's own Device,
            // so every change event refreshes the whole tree.
            SetWriteProtection(this, WriteAccessProtectionManager.GetWriteAccessProtectionState(Device));
        }

        /// <summary>
        /// Walks this control and all its descendants depth-first. For example, Changeable with
        /// _allowEdit true unlocks a control, while any other state, or view-only mode, locks it.
        /// </summary>
        private void SetWriteProtection(Control control, WriteProtectionState writeProtectionState)
        {
            if (control == null)
            {
                return;
            }
            ParameterControl parameterControl = control as ParameterControl;
            if (parameterControl != null)
            {
                if (writeProtectionState == WriteProtectionState.Changeable && _allowEdit == true)
                {
                    parameterControl.SetWriteProtection(false);
                }
                else
                {
                    parameterControl.SetWriteProtection(true);
                }
            }
            InvertBitControl invertBitControl = control as InvertBitControl;
            if (invertBitControl != null)
            {
                if (writeProtectionState == WriteProtectionState.Changeable && _allowEdit == true)
                {
                    invertBitControl.SetWriteProtection(false);
                }
                else
                {
                    invertBitControl.SetWriteProtection(true);
                }
            }
            foreach (object childControl in control.Controls)
            {
                // A child that is not a Control becomes null and returns at the null check.
                SetWriteProtection(childControl as Control, writeProtectionState);
            }
        }
    }
}
