/*
 * Contract that runs the inherited create script and creates proxies constrained to the
 * search-store proxy contract for the same type arguments.
 */
namespace Deployment.Search
{
    public interface ISearchDbProxyProvider<
        TSearchDbProxy, TKey, TVersion, TSearchCriteria, TPayload>
        :
        ISearchDbProxyCreateScriptExecutor
    where TSearchDbProxy : ISearchDbProxy<TKey, TVersion, TSearchCriteria, TPayload>
    {
        TSearchDbProxy CreateSearchDbProxy();
    }
}
