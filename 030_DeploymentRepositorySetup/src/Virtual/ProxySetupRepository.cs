using Deployment.Common;
using Deployment.Repository.Virtual;
using Deployment.Statistics.Services;
using Deployment.Storage;
using Deployment.UpdateScheduler.Services.UpdateScheduler;

namespace Deployment.Repository.Setup.Virtual
{
	/// <summary>
	/// Setup repository decorator with proxying behavior and support for browse data extraction.
	/// </summary>
	/// <remarks>
	/// Uses a <see cref="ProxyRepositoryBase{TKey,TVersion,TBrowseData}"/> to provide download behavior and
	/// provide browse data extraction.
	/// </remarks>
	/// <seealso cref="ProxyRepositoryBase{TKey,TVersion,TBrowseData}"/>
	public class ProxySetupRepository : ProxyRepositoryBase<SetupKey, SetupVersion, SetupBrowseData>, ISetupRepository
	{
		/// <summary>
		/// Creates a new instance of <see cref="ProxySetupRepository"/>.
		/// </summary>
		/// <param name="name">The local repository's name.</param>
		/// <param name="isPublic">Flag indicating whether or not the local repository is public.</param>
		/// <param name="sourceRepository">The source repository.</param>
		/// <param name="proxyStorage">The proxy storage to use.</param>
		/// <param name="updateInterval">The update check interval.</param>
		/// <param name="environment">The environment to use.</param>
		/// <param name="updateScheduler">The update scheduler to use.</param>
		public ProxySetupRepository(string name, bool isPublic, IRepository<SetupKey, SetupVersion> sourceRepository, IStorage proxyStorage,
			TimeSpan updateInterval, IEnvironment environment, IUpdateScheduler updateScheduler)
			: base(name, isPublic, sourceRepository, proxyStorage, updateInterval, environment, updateScheduler, "setup") { }

		/// <summary>
		/// Creates a new instance of <see cref="ProxySetupRepository"/>.
		/// </summary>
		/// <param name="environment">The environment to use.</param>
		/// <param name="updateScheduler">The update scheduler to use.</param>
		/// <param name="statisticsService">The statistics service to use.</param>
		/// <param name="configuration">The repository configuration.</param>
		/// <exception cref="ArgumentException"><paramref name="configuration"/> does not provide a proxy storage.</exception>
		public ProxySetupRepository(ProxyRepositoryConfiguration<SetupKey, SetupVersion> configuration, IEnvironment environment,
			IUpdateScheduler updateScheduler, IStatisticsService statisticsService)
			: base(configuration, environment, updateScheduler, statisticsService, "setup") { }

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
		protected override SetupBrowseData ExtractBrowseDataFromRepo(SetupKey key, SetupVersion version, RepositoryMetadataDownload download)
			=> new(key, version);

		/// <inheritdoc />
		protected override SetupBrowseData ExtractBrowseDataFromStorage(SetupKey key, SetupVersion version, StorageObjectContent objectContent)
			=> new(key, version);
	}
}
