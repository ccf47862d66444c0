namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
	using Lanrovel.Engineering.Motor.Contracts.Services;
	using Lanrovel.Engineering.Parameter.Contracts.Model;
	using Lanrovel.Engineering.Parameter.Contracts.Services;
	using Lanrovel.Model.Device;

	using global::Engineering.ComponentModel.FunctionStrategies;
	using Task = System.Threading.Tasks.Task;

	/// <summary>
	/// Implements the <see cref="IMotorMonitoringExtension" />.
	/// </summary>
	public class MotorMonitoringExtension : IMotorMonitoringExtension, IFunctionStrategy
	{
		/// <summary>
		/// The parameter of the I2xt monitoring.
		/// </summary>
		private static readonly IndexId MonitoringParameterId =
			new IndexId(11600, 1);

		/// <summary>
		/// Gets or sets the context.
		/// </summary>
		/// <value>
		/// The context.
		/// </value>
		public object Context { get; set; }

		/// <summary>
		/// Gets a value indicating whether the controller needs the I2xt monitoring settings.
		/// </summary>
		/// <returns>
		/// <see langword="true" /> if the controller needs the I2xt monitoring settings; otherwise, <see langword="false" />.
		/// </returns>
		public bool UserMustDecideAboutI2XtMonitoring()
		{
			// The device comes from Context; if Context is not a device, no decision is requested.
			var parameterManager = SystemManager.GetService<IParameterManager>();
			var device = Context as IDevice;
			if (device == null) return false;

			// The user is asked only when the device actually has the 11600/1 monitoring
			// parameter.
			var parameterMO21 = parameterManager?.GetParameter(device, MonitoringParameterId);
			return parameterMO21 != null;
		}
		
		/// <summary>
		/// Gets the allowed values for the <see cref="UserMustDecideAboutI2XtMonitoring"/>.
		/// </summary>
		/// <returns>
		/// The allowed values for the <see cref="UserMustDecideAboutI2XtMonitoring"/>.
		/// </returns>
		public IAllowedValueList GetAllowedValueListOfI2XtMonitoringParameter()
		{
			var parameterManager = SystemManager.GetService<IParameterManager>();
			var device = Context as IDevice;
			if (device == null) return null;

			var parameterMO21 = parameterManager?.GetParameter(device, MonitoringParameterId);
			// Null when the device, the parameter or an allowed value list is missing.
			return parameterMO21?.Option as IAllowedValueList;
		}
	}
}
