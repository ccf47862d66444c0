using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;


namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
	/// <summary>
	/// Decides whether the user is asked about I²xt monitoring, based on whether parameter 606/0
	/// exists on the context device.
	/// </summary>
	public class MotorMonitoringExtension : IMotorMonitoringExtension, IFunctionStrategy
    {
		/// <summary>
		/// This returns false when the context is not a device or the parameter manager is missing.
		/// </summary>
		public bool UserMustDecideAboutI2XtMonitoring()
		{
			IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
	
		    IDevice device = this.Context as IDevice;
            if (device == null)
            {
                return false;
            }

            IParameter parameter = parameterManager?.GetParameter(device, I2ndxMonitoring);

			// Ask the user if the parameter i2xtmonitoring exists, ignore check if value is "on" or "off"
            return parameter != null;
		}
	
        /// <summary>
        /// get allowed value list of parameter to inform user about parameter name at selection dialog
        /// </summary>
        public IAllowedValueList GetAllowedValueListOfI2XtMonitoringParameter()
        {
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

            IDevice device = this.Context as IDevice;
            if (device == null)
            {
                return null;
            }

            var parameter = parameterManager?.GetParameter(device, I2ndxMonitoring);
            return parameter?.Option as IAllowedValueList;
        }

        #region Constructor
        public MotorMonitoringExtension()
        {
        }

		// Code: 606; Subcode: 0
		private static readonly ParameterId I2ndxMonitoring = new CodeId(606, 0);
	
	    #endregion

        /// <summary>
        ///     Gets or sets the context.
        /// </summary>
        public object Context { get; set; }
    }
}
