using Deployment.Common;
using Deployment.Repository.Source;
using Deployment.Repository.Virtual;

namespace Deployment.Repository.Setup.Virtual
{
	/// <summary>
	/// Setup repository redirector with support for browse data extraction.
	/// </summary>
	/// <remarks>
	/// Uses a <see cref="RedirectedRepositoryBase{TKey,TVersion}"/> to provide download behavior and
	/// uses <see cref="SetupHandler"/> to provide browse data extraction.
	/// </remarks>
	/// <seealso cref="RedirectedRepositoryBase{TKey,TVersion}"/>
	public class RedirectedSetupRepository : RedirectedRepositoryBase<SetupKey, SetupVersion>, ISetupRepository
	{
		/// <summary>
		/// Creates a new instance of <see cref="RedirectedSetupRepository"/>.
		/// </summary>
		/// <param name="name">The local repository's name.</param>
		/// <param name="isPublic">Flag indicating whether or not the local repository is public.</param>
		/// <param name="sourceRepository">The source repository.</param>
		/// <param name="asyncSelector">A delegate determining which repository to use based on a given artifact key and version.</param>
		/// <param name="environment">The environment to use.</param>
		public RedirectedSetupRepository(string name, bool isPublic, IRepository<SetupKey, SetupVersion> sourceRepository,
			Func<SetupKey, SetupVersion, Task<Redirection>> asyncSelector, IEnvironment environment)
			: base(name, isPublic, sourceRepository, asyncSelector, environment) { }

		/// <summary>
		/// Creates a new instance of <see cref="RedirectedSetupRepository"/>.
		/// </summary>
		/// <param name="configuration">The repository configuration.</param>
		/// <param name="environment">The environment to use.</param>
		public RedirectedSetupRepository(RedirectedRepositoryConfiguration<SetupKey, SetupVersion> configuration, IEnvironment environment)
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
