/*
 * Restarts a device by writing the byte 1 to parameter index 0x2020, sub-index 0x23, through the
 * parameter manager. CanRestartDevice checks that a device is assigned and that the manager knows
 * this parameter, and RestartDevice does nothing unless that check passes.
 */
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [StrategyComponent]
    public class RestartDeviceC5xxC4xx : IRestartDevice
    {
        #region Dependency Injection

		private IParameterManager parameterManager;

        [Dependency]
        public IParameterManager ParameterManager
        {
            // Fills the manager through SystemManager.InjectServices the first time it is read
            // while still null.
            get
            {
                if (this.parameterManager == null)
                    SystemManager.InjectServices(this);
                return parameterManager;
            }
            set { parameterManager = value; }
        }
        #endregion Dependency Injection

        /// <summary>
        /// Index and sub-index of the parameter whose write triggers the restart.
        /// </summary>
        public readonly IndexId RestartParameterId = new IndexId((ushort)0x2020, (byte)(0x23));

        #region Properties
        public IDevice Device { get; set; }

        private IParameter RestartParameter
        {
            // Looked up again on every access, so each call sees the manager's current parameter
            // set for the device.
            get { return this.ParameterManager.GetParameter(this.Device, this.RestartParameterId); }
        }

        public bool CanRestartDevice()
        {
            //Exit as the device for the strategy was not assigned (e.g.: device has been deleted)
            //Required for exit function
            if (this.Device == null) return false;

            // A device without this parameter reports that it cannot restart.
            return this.RestartParameter != null;
        }

        public void RestartDevice()
        {
            if (!this.CanRestartDevice())
                return;

            // The parameter is fetched twice here, once by CanRestartDevice and once for the
            // value. The write result is not checked.
            IParameterValue value = this.ParameterManager.CreateParameterValue(this.RestartParameter, (byte)1, null);
            this.ParameterManager.Write(value);
        }
        #endregion
    }
}
