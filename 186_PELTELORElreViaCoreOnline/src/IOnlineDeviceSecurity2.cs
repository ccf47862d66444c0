using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// <see cref="IOnlineDeviceSecurity"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDeviceSecurity2 : IOnlineDeviceSecurity
	{
		/// <summary>
		/// Crypt type used by the device, given as a raw number.
		/// </summary>
		UInt32 UsedCryptType { get; }
		
		/// <summary>
		/// Event to inform about changes of enabled user account.
		/// </summary>
		event EventHandler<OnlineEventArgs> ActiveOnlineUserChanged;
	}
}
