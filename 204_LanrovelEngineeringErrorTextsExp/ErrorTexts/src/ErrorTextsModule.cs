/*
 * Registers ErrorTextManager in the engineering services container as the implementation of
 * IErrorTextManager; Initialize then has nothing to set up.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;

namespace Lanrovel.Implementations.ErrorTexts
{
    /// <summary>
    /// Registers the error text manager.
    /// </summary>
    public class ErrorTextsModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IErrorTextManager, ErrorTextManager>();
        }

        public void Initialize()
        {
        }
    }
}
