/*
 * Contract for an entity that holds a settable repository name and ETag.
 */
namespace Deployment.Search.Internal
{
    public interface IRootEntity
    {
        string RepositoryName { get; set; }

        string ETag { get; set; }
    }
}
