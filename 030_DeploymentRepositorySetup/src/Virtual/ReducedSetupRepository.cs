using Deployment.Common;
using Deployment.Repository.Virtual;

namespace Deployment.Repository.Setup.Virtual
{
	/// <summary>
	/// Setup repository reducer with support for browse data extraction.
	/// </summary>
	/// <remarks>
	/// Uses a <see cref="ReducedRepositoryBase{TKey,TVersion}"/> to provide download behavior and
	/// uses <see cref="SetupHandler"/> to provide browse data extraction.
	/// </remarks>
	/// <seealso cref="ReducedRepositoryBase{TKey,TVersion}"/>
	public class ReducedSetupRepository : ReducedRepositoryBase<SetupKey, SetupVersion>, ISetupRepository
	{
		/// <summary>
		/// Creates a new instance of <see cref="ReducedSetupRepository"/>.
		/// </summary>
		/// <param name="name">The local repository's name.</param>
		/// <param name="isPublic">Flag indicating whether or not the local repository is public.</param>
		/// <param name="sourceRepository">The source repository.</param>
		/// <param name="predicate">The filter predicate.</param>
		/// <param name="environment">The environment to use.</param>
		public ReducedSetupRepository(string name, bool isPublic, IRepository<SetupKey, SetupVersion> sourceRepository,
			Func<SetupKey, SetupVersion, Task<bool>> predicate, IEnvironment environment)
			: base(name, isPublic, sourceRepository, predicate, environment) { }

		/// <summary>
		/// Creates a new instance of <see cref="ReducedSetupRepository"/>.
		/// </summary>
		/// <param name="configuration">The repository configuration.</param>
		/// <param name="environment">The environment to use.</param>
		/// <exception cref="ArgumentNullException"><paramref name="configuration"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">The source repository has not been specified.</exception>
		/// <exception cref="ArgumentException">The predicate has not been specified.</exception>
		public ReducedSetupRepository(ReducedRepositoryConfiguration<SetupKey, SetupVersion> configuration, IEnvironment environment)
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
