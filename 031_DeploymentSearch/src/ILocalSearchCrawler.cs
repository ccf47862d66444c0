/*
 * Contract for a crawler that creates search database proxies and reports its state.
 */
namespace Deployment.Search
{
    /// <summary>
    /// Because TSearchDbProxy is covariant (out), a crawler of a derived proxy type can be used
    /// where a base proxy type is expected.
    /// </summary>
    public interface ILocalSearchCrawler<out TSearchDbProxy>
    {
        TSearchDbProxy CreateSearchDbProxy();

        int UpdateCount { get; }

        bool IsEnabled { get; }
    }
}
