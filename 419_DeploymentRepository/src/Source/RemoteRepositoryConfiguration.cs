/*
 * Adds the absolute base URL and remote repository name that RemoteRepositoryBase requires.
 */
namespace Deployment.Repository.Source
{
    public class RemoteRepositoryConfiguration<TKey, TVersion> : RepositoryConfigurationBase<TKey, TVersion>
    {
        public string? BaseAddress { get; set; }

        public string? RemoteName { get; set; }
    }
}
