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
	public interface IDeviceRepository6 : IDeviceRepository5
	{
		#region offline mode

		/// <summary>
		/// <para>Return a device</para>
		/// </summary>
		/// <param name="location">repository source</param>
		/// <param name="deviceIdentification">device identification</param>
		/// <returns>device description path (null if device cannot be found)</returns>
		string GetPath(IRepositorySource location, IDeviceIdentification deviceIdentification);

		#endregion offline mode
	}
}
