/*
 * Registers the application data provider with the engineering services container; Initialize does
 * nothing further.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;

namespace Lanrovel.Implementations.ApplicationData
{
    public class ApplicationDataModule : IEngineeringModule
    {
        #region IEngineeringModule Members
        public void AddServices(EngineeringServicesContainer services)
        {
            // Maps the IApplicationDataProvider contract to ApplicationDataProvider, passing null
            // as its only argument.
            services.Add<IApplicationDataProvider, ApplicationDataProvider>( null );
        }
        public void Initialize()
        {
        }
        #endregion
    }
}
