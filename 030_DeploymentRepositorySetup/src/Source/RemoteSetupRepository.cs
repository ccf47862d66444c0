using Deployment.Common;
using Deployment.Repository.Source;
using System.Net.Http;

namespace Deployment.Repository.Setup.Source
{
	/// <summary>
	/// Remote setup repository.
	/// </summary>
	public class RemoteSetupRepository : RemoteRepositoryBase<SetupKey, SetupVersion>, ISetupRepository
	{
		/// <summary>
		/// Creates a new instance of the <see cref="RemoteSetupRepository"/> class using the specified parameters.
		/// </summary>
		/// <param name="localName">The local repository's name.</param>
		/// <param name="isPublic">Flag indicating whether or not the local repository is public.</param>
		/// <param name="httpClient">The HTTP client to use.</param>
		/// <param name="remoteName">The remote repository's name.</param>
		/// <param name="environment">The environment to use.</param>
		public RemoteSetupRepository(string localName, bool isPublic, HttpClient httpClient, string remoteName, IEnvironment environment)
			: base(localName, isPublic, httpClient, remoteName, environment, ArtifactBrowseDataHelper.MinimalRequiredJsonConverters) { }

		/// <summary>
		/// Creates a new instance of the <see cref="RemoteSetupRepository"/> class using the specified configuration.
		/// </summary>
		/// <param name="configuration">The repository configuration.</param>
		/// <param name="environment">The environment to use.</param>
		public RemoteSetupRepository(RemoteRepositoryConfiguration<SetupKey, SetupVersion> configuration, IEnvironment environment)
			: base(configuration, environment, ArtifactBrowseDataHelper.MinimalRequiredJsonConverters) { }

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
