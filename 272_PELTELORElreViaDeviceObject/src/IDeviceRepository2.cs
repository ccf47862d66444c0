using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>device repository access interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceRepository2 : IDeviceRepository
	{
		#region LoadDevice

		/// <summary>
		/// <para>Loads the device description file from the given path</para>
		/// <para>but doesn't install the device. If a device description with the
		/// passed path already was installed, the already installed device will
		/// be returned.</para>
		/// </summary>
		/// <param name="stFile">Name of the source file</param>
		IDeviceDescription LoadDevice(string stFile);

		/// <summary>
		/// <para>Loads the device description from the given stream</para>
		/// <para>but doesn't install the device. If a device description with the
		/// passed stream source path already was installed, the already installed device will
		/// be returned.</para>
		/// </summary>
		/// <param name="stream">source stream</param>
		/// <param name="stSourcePath">source path of the description (could also be a look-up path -> max length 260)</param>
		IDeviceDescription LoadDevice(Stream stream, string stSourcePath);

		/// <summary>
		/// <para>Loads the vendor description from the given file path
		/// but doesn't install the vendor description. If a vendor description with 
		/// the passed path already was installed, the already installed vendor 
		/// description will be returned.</para>
		/// </summary>
		/// <param name="stFile">Name of the source file</param>
		IVendorDescription LoadVendorDescription(string stFile);

		/// <summary>
		/// <para>Loads the vendor description from the given stream
		/// but doesn't install the vendor description. If a vendor description with 
		/// the passed path already was installed, the already installed vendor 
		/// description will be returned.</para>
		/// </summary>
		/// <param name="stream">source stream</param>
		/// <param name="stSourcePath">source path of the description (could also be a look-up path -> max length 260)</param>
		IVendorDescription LoadVendorDescription(Stream stream, string stSourcePath);
		#endregion LoadDevice
	}
}
