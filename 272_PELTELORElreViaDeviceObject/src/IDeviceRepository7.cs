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
	/// <threadsafety static="true" instance="false"/>
	[ReleasedInterface]
	public interface IDeviceRepository7 : IDeviceRepository6
	{
		/// <summary>Is called before the installation of a device description.</summary>
		/// <remarks>
		/// <para>Set <see cref="DeviceRepositoryCancelEventArgs.Cancel">DeviceRepositoryCancelEventArgs.Cancel</see> to true to avoid the install.</para>
		/// <para>You should make use of the <see cref="DeviceRepositoryCancelEventArgs.Options">DeviceRepositoryCancelEventArgs.Options</see> to skip installation 
		/// of an already installed device when importing devices in a loop.</para>
		/// </remarks>
		event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionInstalling;
		/// <summary>Is called before the update of a device description.</summary>
		/// <remarks>
		/// <para>Set <see cref="DeviceRepositoryCancelEventArgs.Cancel">DeviceRepositoryCancelEventArgs.Cancel</see> to true to avoid the update.</para>
		/// <para>You should make use of the <see cref="DeviceRepositoryCancelEventArgs.Options">DeviceRepositoryCancelEventArgs.Options</see> to skip updating 
		/// of an already updated device when importing devices in a loop.</para>
		/// </remarks>
		event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionUpdating;
	}
}
