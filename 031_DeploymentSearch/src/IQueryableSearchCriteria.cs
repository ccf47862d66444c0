/*
 * Contract that exposes an integer count of entries for queryable search criteria.
 */
namespace Deployment.Search
{
    public interface IQueryableSearchCriteria
    {
        int Entries { get; }
    }
}
