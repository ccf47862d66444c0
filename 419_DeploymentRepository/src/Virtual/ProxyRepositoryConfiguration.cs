/*
 * Names the source repository and proxy storage, and sets the update interval in minutes.
 */
namespace Deployment.Repository.Virtual
{
    public class ProxyRepositoryConfiguration<TKey, TVersion>
        : RepositoryConfigurationBase<TKey, TVersion>
    {
        public string? SourceRepository { get; set; }
        public string? ProxyStorage { get; set; }
        public int UpdateIntervalInMinutes { get; set; }
    }
}
