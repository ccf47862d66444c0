/*
 * Contract for an evaluator that decides whether criteria are relevant and returns matching root
 * entities.
 */
using System.Collections.Generic;

namespace Deployment.Search.Internal
{
    /// <summary>
    /// Because TRootEntity is covariant (out), an evaluator of a derived entity type can be used as
    /// one of a base type.
    /// </summary>
    public interface ISearchEvaluator<TSearchCriteria, out TRootEntity> where TRootEntity : class
    {
        bool IsRelevant(TSearchCriteria searchCriteria);

        IEnumerable<TRootEntity> Search(TSearchCriteria searchCriteria);
    }
}
