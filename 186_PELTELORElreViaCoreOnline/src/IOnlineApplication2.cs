using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication2 : IOnlineApplication
	{
		/// <summary>
		/// Called before a download of the current application starts.
		/// </summary>
		event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

		/// <summary>
		/// Called download of the current application.
		/// </summary>
		event DuringApplicationDownloadEventHandler DuringApplicationDownload;

		/// <summary>
		/// Called when download of the current application ends.
		/// </summary>
		event AfterApplicationDownloadEventHandler AfterApplicationDownload;

	}
}
