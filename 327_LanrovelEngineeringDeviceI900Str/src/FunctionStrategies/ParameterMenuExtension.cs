namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
	using global::Engineering.ComponentModel.FunctionStrategies;

	using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;

	/// <summary>
	/// Implements the <see cref="IParameterMenuExtension" /> for the I900 device.
	/// </summary>
	public class ParameterMenuExtension : IParameterMenuExtension, IFunctionStrategy
	{
		/// <summary>
		/// Gets or sets the context.
		/// </summary>
		/// <value>
		/// The context.
		/// </value>
		public object Context { get; set; }

		/// <summary>
		/// Gets a value indicating whether this device is an ips device.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is ips device; otherwise, <c>false</c>.
		/// </value>
		public bool IsIpsDevice
		{
			// Fixed for this device; the menu always treats it as an ips device.
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether the root node is required.
		/// </summary>
		/// <value>
		///   <c>true</c> if the root node is required; otherwise, <c>false</c>.
		/// </value>
		public bool RootNodeRequired
		{
			// The parameter menu always shows a root node for this device.
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether the submenu 'Jalousie Optimized' is required.
		/// </summary>
		/// <value>
		///   <c>true</c> if the submenu 'Jalousie Optimized' is required; otherwise, <c>false</c>.
		/// </value>
		public bool SubMenuJalousieOptimized
		{
			// The 'Jalousie Optimized' submenu is always shown for this device.
			get { return true; }
		}
	}
}
