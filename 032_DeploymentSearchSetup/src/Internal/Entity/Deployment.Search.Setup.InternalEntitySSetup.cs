using System.Diagnostics.CodeAnalysis;
using Deployment.Search.Internal;

namespace Deployment.Search.Setup.Internal.Entity
{
    /// <summary>
    /// When searching for setups, this will be the root entity to return.
    /// It represents a single Setup in a single repository, possibly with subentities
    /// Remember to update the crawler, whenever changing this.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SSetup : IRootEntity
    {
        #region query relevant properties

        /// <summary>
        /// Database key. It is not part of the artifact identity; FindRootEntity matches on the
        /// fields below.
        /// </summary>
        public int Id { get; set; }
        public string RepositoryName { get; set; }

        public string ETag { get; set; }
        /// <summary>
        /// Each Lower column is filled by PutRootEntity from its matching original column. Keep the
        /// two in sync when adding or changing fields.
        /// </summary>
        public string ETagLower { get; set; }

        public string Product { get; set; }
        public string ProductLower { get; set; }
        /// <summary>
        /// Bit, Patch, Hotfix and Build have no lowercase copies because they are only ever matched
        /// exactly.
        /// </summary>
        public int Bit { get; set; }
        public string Generation { get; set; }
        public int Patch { get; set; }
        public int Hotfix { get; set; }
        public int Build { get; set; }
        public string Annotation { get; set; }
        public string AnnotationLower { get; set; }

        #endregion
    }
}
