using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides information about login configurations for
	/// online devices.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationLoginConfiguration
	{
		/// <summary>
		/// The modes of the device when using the multidevice login.
		/// </summary>
		ApplicationLoginClientModes ClientModes { get; set; }
	}

}
