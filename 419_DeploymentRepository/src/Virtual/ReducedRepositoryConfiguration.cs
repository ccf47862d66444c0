namespace Deployment.Repository.Virtual
{
    /// <summary>Provides information to configure a reduced repository.</summary>
    public class ReducedRepositoryConfiguration<TKey, TVersion> : RepositoryConfigurationBase<TKey, TVersion>
    {
        /// <summary>Gets or sets the source repository.</summary>
        public string SourceRepository { get; set; }

        /// <summary>Gets or sets predicates.</summary>
        /// <remarks>Only artifacts conform with given predicates are to be exposed via the object.</remarks>
        public ReductionPredicate[] Predicates { get; set; }

        /// <summary>Gets or sets a value indicating whether a match is positive.</summary>
        /// <remarks>If <see langword="false"/>, an artifact conform with given predicates are NOT to be exposed via the object, while others should be.</remarks>
        public bool PositiveMatch { get; set; }
    }

    /// <summary>Provides a specification of a single reduction predicate.</summary>
    public class ReductionPredicate
    {
        /// <summary>Gets or sets the key, a target of the predicate.</summary>
        public string Key { get; set; }

        /// <summary>Gets or sets the version of an artifact to be included into the reduced repository.</summary>
        /// <remarks>Only artifact with this version is to be included into the reduced repository.</remarks>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the minimum version of an artifact to be included into the reduced repository.
        /// If this property is not <see langword="null"/>, an artifact whose version is greater or equal to the value of this property is to be included into the reduced repository.
        /// </summary>
        public string VersionFrom { get; set; }

        /// <summary>
        /// Gets or sets the maximum version of an artifact to be included into the reduced repository.
        /// If this property is not <see langword="null"/>, an artifact whose version is less or equal to the value of this property is to be included into the reduced repository.
        /// </summary>
        public string VersionTo { get; set; }
    }
}
