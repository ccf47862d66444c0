/*
 * Creating an instance switches the shared caching service to the permanent cache, and disposing
 * switches it back to weak references. Wrapping work in a using block therefore keeps models
 * cached for its duration. Each switch replaces the cache, so earlier entries are dropped.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel.Caching
{
    [TypeGuid("{F55C95F1-9B26-443E-B243-25EEC0316CD7}")]
    public class InformationModelTransactionCache : IInformationModelCache, System.IDisposable
    {
        public InformationModelTransactionCache()
        {
            InformationModelCachingService.Instance.SetCachingStrategy(CachingStrategy.Transaction);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            InformationModelCachingService.Instance.SetCachingStrategy(CachingStrategy.WeakReferences);
        }
    }
}
