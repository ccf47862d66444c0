namespace Deployment.Repository.Virtual
{
    /// <summary>
    /// Combined repository provides the ability to treat several repositories as one. Combined repository has a list of all repositories.
    /// </summary>
    public class CombinedRepositoryConfiguration<TKey, TVersion> : RepositoryConfigurationBase<TKey, TVersion>
    {
        /// <summary>
        /// List of repositories to combine all in one. A priority of search of an artifact depends on order in the array.
        /// </summary>
        public string[] SourceRepositories { get; set; }
    }
}
