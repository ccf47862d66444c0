/*
 * Adds the storage name that LocalRepositoryBase looks up in the configured Storages.
 */
namespace Deployment.Repository.Source
{
    public class LocalRepositoryConfiguration<TKey, TVersion> : RepositoryConfigurationBase<TKey, TVersion>
    {
        public string? Storage { get; set; }
    }
}
