using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>device repository access interface</para>
	/// </summary>
	/// <remarks>
	/// <para><b>threading rules</b>: all methods are thread-safe - can be called from any thread at any time, however the <b>general threading rules</b> remain:</para>
	/// <para>- When not called from the main thread, they MUST be wrapped in a <c>TryEnter</c>-<c>Exit</c> block.</para> 
	/// <para>- When called from the main thread they don't have to be wrapped.</para> 
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	[ReleasedInterface]
	public interface IDeviceRepository5 : IDeviceRepository4
	{
		#region offline mode

		/// <summary>
		/// <para>Raised before a device description is uninstalled.</para>
		/// </summary>
		event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionUninstalling;

		/// <summary>
		/// <para>Triggers the manual rebuild of the device cache file.</para>
		/// </summary>
		void RebuildDeviceCache();

		#endregion offline mode

		/// <summary>
		/// <para>Import an device description file to the device repository</para>
		/// </summary>
		/// <param name="stFileName">Name of the source file</param>
		/// <param name="src">Storage location</param>
		/// <param name="converterFactoryGuid">Use a specific converter factory. Or Guid.Empty for auto detection.</param>
		/// <param name="bSaveDeviceCache">Save device cache at the end?</param>
		/// <returns>device identification of the imported file or null if import failed</returns>
		/// <remarks>
		/// <para>Please note the clause stated for <see cref="ImportDevice(string,PELTELOR.ElreVia.DeviceObject.IRepositorySource)"/>.</para>
		/// </remarks>
		IDeviceIdentification ImportDevice(string stFileName, IRepositorySource src, Guid converterFactoryGuid, bool bSaveDeviceCache);
	}
}
