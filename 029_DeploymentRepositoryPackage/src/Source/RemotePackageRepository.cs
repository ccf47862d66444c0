/*
 * Specializes the generic remote repository base for packages keyed by PackageKey and versioned by
 * SemanticVersion. Both constructors pass PackageBrowseData.RequiredJsonConverters to the base
 * along with their own arguments. CreateArtifactHandler supplies a PackageHandler, and the
 * PackageHandler property reads that handler back from ArtifactHandler. ExtractBrowseData turns
 * the handler's per-key package browse data into the generic per-key collections the base works
 * with.
 */
using System.Collections.Generic;
using System.Net.Http;
using Deployment.Common;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Source;
using Deployment.Repository.Versioning;

namespace Deployment.Repository.Package.Source
{
    public class RemotePackageRepository : RemoteRepositoryBase<PackageKey, SemanticVersion>, IPackageRepository
    {
        public RemotePackageRepository(
            string localName,
            bool isPublic,
            HttpClient httpClient,
            string remoteName,
            IEnvironment environment)
            : base(
                localName,
                isPublic,
                httpClient,
                remoteName,
                environment,
                PackageBrowseData.RequiredJsonConverters)
        {

        }

        public RemotePackageRepository(RemoteRepositoryConfiguration<PackageKey, SemanticVersion> configuration, IEnvironment environment) : base(configuration, environment, PackageBrowseData.RequiredJsonConverters)
        {

        }

        /// <summary>
        /// The as-cast gives null whenever ArtifactHandler is not a PackageHandler.
        /// </summary>
        public PackageHandler PackageHandler => ArtifactHandler as PackageHandler;

        protected override IArtifactHandler<PackageKey, SemanticVersion> CreateArtifactHandler(IEnvironment environment) => new PackageHandler(environment);

        protected override List<ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>> ExtractBrowseData(RepositoryBrowseDataDownload download)
        {
            List<ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>> artifactBrowseDataCollection = new List<ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>>();
            // This dereferences PackageHandler, so the artifact handler must already be a
            // PackageHandler.
            var packageBrowseDataCollection = PackageHandler.GetBrowseData(download);
            foreach (var packagesWithSameKey in packageBrowseDataCollection)
            {
                // A new list is built for each key because the return type needs elements typed as
                // the base ArtifactBrowseData. Keys and order are kept; for example, one key with
                // three versions yields one entry holding three items.
                var artifactsWithSameKey = new ArtifactBrowseDataCollectionWithSameKey<PackageKey, SemanticVersion, ArtifactBrowseData<PackageKey, SemanticVersion>>()
                {
                    Key = packagesWithSameKey.Key,
                    Collection = new List<ArtifactBrowseData<PackageKey, SemanticVersion>>()
                };
                foreach(var package in packagesWithSameKey.Collection)
                {
                    // Each package is added one at a time into the list typed with the base
                    // element type.
                    artifactsWithSameKey.Collection.Add(package);
                }

                artifactBrowseDataCollection.Add(artifactsWithSameKey);
            }
            return artifactBrowseDataCollection;
        }
    }
}
