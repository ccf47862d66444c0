using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// A <see cref="IDownloadInfoProvider"/> provides information about the complete project that is 
	/// relevant for download to a controller.
	/// </summary>
	/// <remarks>
	/// The <see cref="IDownloadInfoProvider"/> are looked up via the <see cref="ComponentManager"/> during
	/// a login or download of an application.
	/// </remarks>
	[ReleasedInterface()]
	public interface IDownloadInfoProvider
	{
		/// <summary>
		/// Returns the <see cref="IDownloadInfo"/> for the application with the given guid.
		/// </summary>
		/// <param name="ApplicationGuid">Guid of the application.</param>
		/// <param name="bOnlineChange">Changed objects in generated code should be part of DownloadInfo.</param>
		/// <returns><see cref="IDownloadInfo"/> with information of the application.
		/// </returns>
		IDownloadInfo GetDownloadInfo(Guid ApplicationGuid, bool bOnlineChange);

		/// <summary>
		/// Return the <see cref="IDownloadInfo"/> for the last valid Bootproject
		/// </summary>
		/// <param name="ApplicationGuid">A <see cref="Guid"/> indicating the Application.</param>
		/// <returns>An <see cref="IDownloadInfo"/> describing the Application or null.</returns>
		IDownloadInfo GetOfflineBootProjectInfo(Guid ApplicationGuid);
	}
}
