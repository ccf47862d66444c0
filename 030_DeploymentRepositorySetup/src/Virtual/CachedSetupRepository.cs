using Deployment.Common;
using Deployment.Repository.Virtual;
using Deployment.Storage;

namespace Deployment.Repository.Setup.Virtual
{
	/// <summary>
	/// Setup repository decorator with caching behavior with support for browse data extraction. 
	/// </summary>
	/// <remarks>
	/// Uses a <see cref="CachedRepositoryBase{TKey,TVersion}"/> to provide the caching behavior and
	/// uses <see cref="SetupHandler"/> to provide browse data extraction.
	/// </remarks>
	/// <seealso cref="CachedRepositoryBase{TKey,TVersion}"/>
	public class CachedSetupRepository : CachedRepositoryBase<SetupKey, SetupVersion>, ISetupRepository
	{
		/// <summary>
		/// Creates a new instance of <see cref="CachedSetupRepository"/>.
		/// </summary>
		/// <param name="name">The local repository's name.</param>
		/// <param name="isPublic">Flag indicating whether or not the local repository is public.</param>
		/// <param name="sourceRepository">The source repository.</param>
		/// <param name="cacheStorage">The cache storage to use.</param>
		/// <param name="environment">The environment to use.</param>
		public CachedSetupRepository(string name, bool isPublic, IRepository<SetupKey, SetupVersion> sourceRepository, IStorage cacheStorage, IEnvironment environment)
			: base(name, isPublic, sourceRepository, cacheStorage, environment) { }

		/// <summary>
		/// Creates a new instance of <see cref="CachedSetupRepository"/>.
		/// </summary>
		/// <param name="configuration">The repository configuration.</param>
		/// <param name="environment">The environment to use.</param>
		/// <exception cref="ArgumentException"><paramref name="configuration"/> does not provide a proxy storage.</exception>
		public CachedSetupRepository(CachedRepositoryConfiguration<SetupKey, SetupVersion> configuration, IEnvironment environment)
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

		/// <inheritdoc />
		protected override void ValidateDownload(RepositoryMetadataDownload repositoryMetadataDownload)
			=> SetupHandler.ValidateDownload(repositoryMetadataDownload);

		/// <inheritdoc />
		protected override void ValidateDownload(RepositoryContentDownload repositoryContentDownload)
			=> SetupHandler.ValidateDownload(repositoryContentDownload);
	}
}
