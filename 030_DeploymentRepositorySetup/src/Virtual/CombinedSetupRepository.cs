using Deployment.Common;
using Deployment.Repository.Source;
using Deployment.Repository.Virtual;
using Deployment.Storage;

namespace Deployment.Repository.Setup.Virtual
{
	/// <summary>
	/// Setup repository combinator with support for browse data extraction.
	/// </summary>
	/// <remarks>
	/// Uses a <see cref="CombinedRepositoryBase{TKey,TVersion}"/> to provide download behavior and
	/// uses <see cref="SetupHandler"/> to provide browse data extraction.
	/// </remarks>
	/// <seealso cref="CombinedRepositoryBase{TKey,TVersion}"/>
	public class CombinedSetupRepository : CombinedRepositoryBase<SetupKey, SetupVersion>, ISetupRepository
	{
		/// <summary>
		/// Creates a new instance of <see cref="CombinedSetupRepository"/>.
		/// </summary>
		/// <param name="name">The local repository's name.</param>
		/// <param name="isPublic">Flag indicating whether or not the local repository is public.</param>
		/// <param name="sourceRepositories">The source repositories.</param>
		/// <param name="environment">The environment to use.</param>
		public CombinedSetupRepository(string name, bool isPublic, IEnumerable<IRepository<SetupKey, SetupVersion>> sourceRepositories, IEnvironment environment)
			: base(name, isPublic, sourceRepositories, environment) { }

		/// <summary>
		/// Creates a new instance of <see cref="CombinedSetupRepository"/>.
		/// </summary>
		/// <param name="configuration">The repository configuration.</param>
		/// <param name="environment">The environment to use.</param>
		public CombinedSetupRepository(CombinedRepositoryConfiguration<SetupKey, SetupVersion> configuration, IEnvironment environment)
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
