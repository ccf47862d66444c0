using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Interface implemented by an online device wrapper. It is 
	/// typically used if the data in the real object must be modified.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDeviceWrapper : IOnlineDevice
	{
		/// <summary>
		/// Initializes the wrapper with the object is supposed to wrap.
		/// </summary>
		/// <param name="guidDeviceObject">
		/// Unique Id of the device object.
		/// </param>
		/// <param name="onlinedeviceToWrap">
		/// The online device that should be wrapped.
		/// </param>
		void Initialize(Guid guidDeviceObject, IOnlineDevice onlinedeviceToWrap);
	}
}
