namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device
{
	/// <summary>
	/// Defines a device
	/// </summary>
	/// <remarks>
	/// A device is shown by the toolBase, placed in a context.
	/// </remarks>
	public interface IChargeableDeviceFacade : IDeviceFacade
	{
		/// <summary>
		///   Starts the charging.
		/// </summary>
		void StartCharging();
	}
}
