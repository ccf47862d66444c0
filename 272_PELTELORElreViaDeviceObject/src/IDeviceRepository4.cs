using System.IO;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>device repository access interface</para>
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	[ReleasedInterface]
	public interface IDeviceRepository4 : IDeviceRepository3
	{
		/// <summary>
		/// <para>Saves the (in-memory) state of the device cache to the disk</para>
		/// <para>Your application should always call this method at some point in time before it calls Platform.EndProgram()</para>
		/// </summary>
		/// <remarks>
		/// The device cache is a database-like structure that serves as a fast-access repository for all device descriptions ever installed to 
		/// ELREVIA. On installation of a new device, or on cache saving, a single XML file called DeviceRepository.xml is created and saved 
		/// to the ELREVIA user data folder. This file is the device database, and is loaded up entirely and in one piece in RAM.
		/// To be able to be saved to disk and to lie in RAM for a long time, your device manufacturer application needs to implement 
		/// the IApplication.EndProgram() interface and call this SaveDeviceCache() function to store the updated RAM state to disk; 
		/// it is NOT invisible state that is mirrored to the disk - like, in a SQL database - after it's committed in-RAM.
		/// </remarks>
        void SaveDeviceCache();

		/// <summary>
		/// <para>Remove a specific device description</para>
		/// </summary>
		/// <param name="device">device identification</param>
		/// <param name="src">repository source</param>
		/// <param name="bSaveDeviceCache">Save device cache at the end?</param>
		/// <remarks>
		/// <para>Please note the constraints described by <see cref="RemoveDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification,PELTELOR.ElreVia.DeviceObject.IRepositorySource)"/>.</para>
		/// </remarks>
		void RemoveDevice(IDeviceIdentification device, IRepositorySource src, bool bSaveDeviceCache);

		/// <summary>
		/// <para>Import an device description file to the device repository</para>
		/// </summary>
		/// <param name="stFile">Name of the source file</param>
		/// <param name="src">Storage location</param>
		/// <param name="bSaveDeviceCache">Save device cache at the end?</param>
		/// <returns>device identification of the imported file or null if import failed</returns>
		/// <remarks>
		/// <para>Please note the clause stated for <see cref="ImportDevice(string,PELTELOR.ElreVia.DeviceObject.IRepositorySource)"/>.</para>
		/// </remarks>
		IDeviceIdentification ImportDevice(string stFile, IRepositorySource src, bool bSaveDeviceCache);

		/// <summary>
		/// <para>Import an device description from a stream to the device repository</para>
		/// </summary>
		/// <param name="stream">source stream</param>
		/// <param name="src">storage location</param>
		/// <param name="stSourcePath">source path (not always the source file path, if streamed from any source)</param>
		/// <param name="bSaveDeviceCache">Save device cache at the end?</param>
		/// <returns>device identification of the imported file or null if import failed</returns>
		/// <remarks>
		/// <para>Please note the clause stated for <see cref="ImportDevice(System.IO.Stream,PELTELOR.ElreVia.DeviceObject.IRepositorySource,string)"/>.</para>
		/// </remarks>
		IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bSaveDeviceCache);
	}
}
