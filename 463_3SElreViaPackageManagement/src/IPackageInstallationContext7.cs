using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Package installation context.
	/// </summary>
	/// <remarks>
	/// This package installation context creates a delegate on the log handler for
	/// handled item exception events.
	/// </remarks>
	[ReleasedInterface()]
	public interface IPackageInstallationContext7 : IPackageInstallationContext6
	{
		/// <summary>
		/// Gets the cache that need to be rebuild after a deferred installation
		/// </summary>
		KindOfCaches? CachesToRebuild
		{
			// Null means no cache has been added for rebuild yet.
			get;
		}
		/// <summary>
		/// Adds a cache to the list of caches that need to be rebuild after a deferred installation
		/// </summary>
		/// <param name="cache"></param>
		void AddCacheForRebuild(KindOfCaches cache);

		/// <summary>
		/// Occurs when a handled item exception should be logged.
		/// </summary>
		event EventHandler<LogHandledItemExceptionEventArgs> LogHandledItemException;
	}
}
