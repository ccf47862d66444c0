using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication7 : IOnlineApplication6
	{
		/// <summary>
		/// Downloads a systeme library or compiled library
		/// </summary>
		/// <param name="stLibraryId">Complete library identifier, e.g. TestLib, 3.5.2.0 (USER) or SysLib, 3.5.2.0 (SYS)</param>
		void DownloadSystemApplication(string stLibraryId);
	}
}
