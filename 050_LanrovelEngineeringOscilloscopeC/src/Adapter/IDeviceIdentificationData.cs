using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines the properties of a device.
	/// </summary>
	public interface IDeviceIdentificationData
	{
        /// <summary>
		/// Gets the device type code.
		/// </summary>
		/// <value>The device type code.</value>
		string Type
		{
            // This is the type code as text, which GetEncodedType on the adapter may render
            // differently.
            get;
        }

        /// <summary>
        /// Gets the device Version.
        /// </summary>
        /// <value>The device Version.</value>
        string Version
        {
            // This is text, unlike IDeviceAdapter.FirmwareVersion, which returns a System.Version.
            get;
        }

		/// <summary>
		/// Gets the device name.
		/// </summary>
		/// <value>The device name.</value>
		string Name
		{
            get;
        }

        /// <summary>
        /// Gets the device address path identifier.
        /// </summary>
        /// <value>The device address path identifier.</value>
        string AddressPath
        {
            // This is the path used to locate the device; compare it as an opaque string.
            get;
        }
	}
}
