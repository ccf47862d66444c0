using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides access to an online application without automatic downloading (see IOnlineApplication.Download). It allows more
	/// control about the exact steps that are required when an online application shall be
	/// downloaded to a target device.
	/// Before downloading you should check the state of the online application:
	/// CheckFileConsistency. If the status is not OK then it is either necessary to build to
	/// bring the boot application or the resulting file archive up to date, or a download to the device is necessary to avoid consitency issues.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplication8: IOnlineApplication7
	{
		/// <summary>
		/// This methods checks the cached state of bootproject and archive. The methods 
		/// is executed only at the first call or after a build is completed. If a 
		/// bootproject or archive are not existent, then true is returned.
		/// </summary>
		/// <param name="bBootProjectUpToDate">True when boot project is up to date or at least not existing.</param>
		/// <param name="bArchiveUpToDate">True when archive is up to date or at least not existing.</param>
		void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate);

		/// <summary>
		/// This event is fired within the method OfflineBoot before the application is loaded.
		/// </summary>
		event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication;
		
		/// <summary>
		/// This event is fired within the method OfflineBoot after the application is loaded
		/// and the runtime begins executing it.
		/// </summary>
		event AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication;
	}
}
