/*
 * Registers HelpManagerErrorHints as the implementation of IHelpManagerErrorHints in the
 * engineering services container; Initialize does no work.
 */
namespace Lanrovel.Implementations.HelpManager.ErrorHints
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints;

    public class HelpManagerErrorHintsModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IHelpManagerErrorHints, HelpManagerErrorHints>();
        }

        public void Initialize() { }
    }
}
