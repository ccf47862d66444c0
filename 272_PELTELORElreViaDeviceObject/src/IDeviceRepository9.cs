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
	/// <threadsafety static="true" instance="false"/>
	[ReleasedInterface]
	public interface IDeviceRepository9 : IDeviceRepository8
	{
		/// <summary>
		/// <para>Tries to download and install the missing device description found by id in devId.</para>
		/// </summary>
		/// <remarks>
		/// <para>This might involve network traffic and potentially display more or less rich UI messages to the user.</para>
		/// </remarks>
		/// <param name="devId">Device identification.</param>
		/// <param name="devInfo">Additional data provided with plugin manifest (such as online-help url and the like).</param>
		/// <param name="source">The IRepositorySource where the device was originally requested to be installed.</param>
		/// <returns>True if device was installed successfully, false otherwise.</returns>
		bool DownloadAndInstallMissingDevDesc(IDeviceIdentification devId, IDeviceInfo devInfo, IRepositorySource source);
	}
}
