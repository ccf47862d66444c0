/*
 * Contract with one parameterless method that runs a create script.
 */
namespace Deployment.Search
{
    public interface ISearchDbProxyCreateScriptExecutor
    {
        void ExecuteCreateScript();
    }
}
