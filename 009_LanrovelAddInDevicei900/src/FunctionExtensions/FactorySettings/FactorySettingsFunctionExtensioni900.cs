using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using System;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;

namespace Lanrovel.AddIn.Devicei900.FunctionExtensions.FactorySettings
{
    using Lanrovel.Engineering;
    using System.Windows.Forms;
    using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;

    /// <summary>
    /// Service for factory settings
    /// </summary>
    public class FactorySettingsFunctionExtensioni900 : IFactorySettingsFunctionExtension
    {       
        #region Private fields

        private readonly ITracing tracing;

        private IResetOptions  resetOptionsControl;

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FactorySettingsFunctionExtensioni900()
            : base()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        #endregion Constructor

        #region IFunctionStrategy Members

        /// <summary>
        /// Gets or sets the context
        /// </summary>
        public object Context { get; set; }

        #endregion IFunctionStrategy Members


        /// <summary>
        /// Gets a value indicating whether factory settings are available.
        /// </summary>
        public bool CanFactorySettings
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether factory settings are available offline.
        /// </summary>
        public bool CanFactorySettingsOffline
        {
            get { return true; }
        }


        /// <summary>
        /// Gets the reset options for factory settings
        /// </summary>
        /// <value>
        /// The reset options.
        /// </value>
        public Control GetResetOptionControl
        {
            get
            {
                // The control is created once and cached, so the connection state seen on the
                // first call decides between the online and offline variant for the life of this
                // instance.
                IDevice device = this.Context as IDevice;
                if (device == null)
                {
                    return null;
                }

                IConnectionManager cm = SystemManager.GetService<IConnectionManager>();
                if (cm == null)
                {
                    return null;
                }

                ConnectionState state = cm.GetConnectionState(device);

                // Only Idle gets the offline control; Active and every other state get the online
                // one.
                if (state == ConnectionState.Active)
                {
                    if (resetOptionsControl == null)
                    {              
                        resetOptionsControl = new ResetOptionsControli900(Context);
                        // The handler is attached only when the control is created, so repeated
                        // calls never subscribe twice.
                        resetOptionsControl.ResetOptionChanged += ResetOptionsControl_ResetOptionChanged;
                    }
                }
                else
                {
                    if (state == ConnectionState.Idle)
                    {
                        if (resetOptionsControl == null)
                        {
                            resetOptionsControl = new ResetOptionsControli900Offline(Context);
                            resetOptionsControl.ResetOptionChanged += ResetOptionsControl_ResetOptionChanged;
                        }
                    }
                    else
                    {
                        if (resetOptionsControl == null)
                        {
                            resetOptionsControl = new ResetOptionsControli900(Context);
                            resetOptionsControl.ResetOptionChanged += ResetOptionsControl_ResetOptionChanged;
                        }
                    }
                }

                // The cast requires every IResetOptions implementation created here to derive from
                // Control.
                return (Control)resetOptionsControl;
            }
        }

        /// <summary>
        /// Gets the factory settings transfer.
        /// </summary>
        /// <param name="device">The target device.</param>
        /// <returns>
        /// The factory settings data transfer.
        /// </returns>
        /// <exception cref="ArgumentNullException"></exception>
        public IFactorySettingsTransfer GetFactorySettingsTransfer(IDevice device)
        {
            // The enter trace is written before the null check, so a null device is still traced.
            tracing.EnterService(device);

            if (device == null) throw new ArgumentNullException("device");

            // Reads the cached reset options control, so GetResetOptionControl must have returned
            // a control before this call or the access throws.
            FactorySettingsTransferi900 factorySettingsTransfer = new FactorySettingsTransferi900()
            { 
                        Device = device,
                         ResetOptionSelections = this.resetOptionsControl.ResetOptions,
            };
   
            tracing.LeaveService(factorySettingsTransfer);
            return factorySettingsTransfer;
        }

        /// <summary>
        /// Occurs, when a reset option changed
        /// </summary>
        public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
        /// <summary>
        /// Forwards a changed reset option of the option control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ResetOptionsEventArgs"/> instance containing the event data.</param>
        private void ResetOptionsControl_ResetOptionChanged(object sender, ResetOptionsEventArgs e)
        {
            // The event is re-raised with a null sender, so subscribers cannot tell which control
            // raised it.
            ResetOptionChanged?.Invoke(null, e);
        }
    }
}
