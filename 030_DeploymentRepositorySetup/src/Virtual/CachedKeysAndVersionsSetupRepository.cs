using Deployment.Common;
using Deployment.Repository.Virtual;
using Deployment.Storage;

namespace Deployment.Repository.Setup.Virtual
{
	/// <summary>
	/// Setup repository decorator with caching behavior with support for key and version listing
	/// and browse data extraction. 
	/// </summary>
	/// <remarks>
	/// Uses a <see cref="CachedKeysAndVersionsRepositoryBase{TKey,TVersion,TBrowseData}"/> to provide the caching behavior
	/// and key and version listing from the backing source.
	/// </remarks>
	public class CachedKeysAndVersionsSetupRepository : CachedKeysAndVersionsRepositoryBase<SetupKey, SetupVersion, SetupBrowseData>, ISetupRepository
	{
		/// <summary>
		/// Creates a new instance of <see cref="CachedKeysAndVersionsSetupRepository"/>.
		/// </summary>
		/// <param name="name">The local repository's name.</param>
		/// <param name="isPublic">Flag indicating whether or not the local repository is public.</param>
		/// <param name="sourceRepository">The source repository.</param>
		/// <param name="proxyStorage">The proxy storage to use.</param>
		/// <param name="checkInterval">The interval for checked for updates, i.e. remote setups.</param>
		/// <param name="environment">The environment to use.</param>
		public CachedKeysAndVersionsSetupRepository(string name, bool isPublic, IRepository<SetupKey, SetupVersion> sourceRepository, 
			IStorage proxyStorage, TimeSpan checkInterval, IEnvironment environment)
			: base(name, isPublic, sourceRepository, proxyStorage, checkInterval, environment) { }

		/// <summary>
		/// Creates a new instance of <see cref="CachedKeysAndVersionsSetupRepository"/>.
		/// </summary>
		/// <param name="configuration">The repository configuration.</param>
		/// <param name="environment">The environment to use.</param>
		/// <exception cref="ArgumentException"><paramref name="configuration"/> does not provide a proxy storage.</exception>
		public CachedKeysAndVersionsSetupRepository(CachedKeysAndVersionsRepositoryConfiguration<SetupKey, SetupVersion> configuration, IEnvironment environment)
			: base(configuration, environment) { }

		/// <summary>
		/// Gets the setup handler to use.
		/// </summary>
		public SetupHandler SetupHandler => ArtifactHandler !as SetupHandler;

		/// <inheritdoc />
		protected override IArtifactHandler<SetupKey, SetupVersion> CreateArtifactHandler(IEnvironment environment)
			=> new SetupHandler(environment);

		/// <inheritdoc />
		protected override List<ArtifactBrowseDataCollectionWithSameKey<SetupKey, SetupVersion, ArtifactBrowseData<SetupKey, SetupVersion>>> ExtractBrowseData(RepositoryBrowseDataDownload download)
			=> SetupHandler.GetBrowseData(download);
	}
}
