using System.Linq;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines a device adapter with access to a linked offline device.
	/// </summary>
	public interface ILinkableOfflineDeviceAdapter : IDeviceAdapter
	{
		/// <summary>
		/// Gets the application file image from linked offline device.
		/// </summary>
		/// <returns>The application file image from linked offline device.</returns>
		byte[] GetApplicationFileFromLinkedOfflineDevice();

		/// <summary>
		/// Gets if the device has a linked offline device.
		/// </summary>
		bool HasLinkedOfflineDevice
		{
			get;
		}
	}
}
