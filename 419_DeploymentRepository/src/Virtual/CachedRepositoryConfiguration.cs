using System;

namespace Deployment.Repository.Virtual
{
	/// <summary>
	/// Configures a cached repository.
	/// </summary>
	/// <typeparam name="TKey">The key type.</typeparam>
	/// <typeparam name="TVersion">The version type.</typeparam>
	public class CachedRepositoryConfiguration<TKey, TVersion>
		: RepositoryConfigurationBase<TKey, TVersion>
	{
		/// <summary>
		/// Gets/sets the source repository name.
		/// </summary>
		public String? SourceRepository { get; set; }

		/// <summary>
		/// Gets/sets the cache storage name.
		/// </summary>
		public String? CacheStorage { get; set; }
	}
}
