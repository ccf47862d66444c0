namespace Deployment.Repository.Virtual
{
    /// <summary>Provides information to configure a redirected repository.</summary>
    public class RedirectedRepositoryConfiguration<TKey, TVersion> : RepositoryConfigurationBase<TKey, TVersion>
    {
        /// <summary>Gets or sets the source repository.</summary>
        public string SourceRepository { get; set; }

        /// <summary>Gets or sets an array of redirection specifications.</summary>
        public RedirectionSpec[] Redirections { get; set; }
    }

    /// <summary>Provides a specification of a single redirection.</summary>
    public class RedirectionSpec
    {
        /// <summary>Gets or sets the source key.</summary>
        public string SourceKey { get; set; }

        /// <summary>
        /// Gets or sets the source version which entirely matches a redirected version.
        /// If this property is not <see langword="null"/>, a redirection is applied only to artifacts whose version has the of the same value as this property.
        /// </summary>
        public string SourceVersion { get; set; }

        /// <summary>
        /// Gets or sets the minimum version to be a target of redirection.
        /// If this property is not <see langword="null"/>, a redirection is applied only to artifacts whose version is greater or equal to
        /// the value of this property.
        /// </summary>
        public string SourceVersionFrom { get; set; }

        /// <summary>
        /// Gets or sets the maximum version to be a target of redirection.
        /// If this property is not <see langword="null"/>, a redirection is applied only to artifacts whose version is less or equal to
        /// the value of this property.
        /// </summary>
        public string SourceVersionTo { get; set; }

        /// <summary>
        /// Gets or sets the target repository.
        /// If this property is <see langword="null"/>, the redirection is applied to the source repository.
        /// </summary>
        public string TargetRepository { get; set; }

        /// <summary>
        /// Gets the target key.
        /// If this property is <see langword="null"/>, the redirection does not apply to the key.
        /// </summary>
        public string TargetKey { get; set; }

        /// <summary>
        /// Gets the target version.
        /// If this property is <see langword="null"/>, the redirection does not apply to the version.
        /// </summary>
        public string TargetVersion { get; set; }
    }
}
