namespace Lanrovel.Implementations.HelpManager.ParameterHints
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.ParameterHints;

    public class HelpManagerParameterHintsModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            // Registers HelpManagerParameterHints as the implementation resolved for
            // IHelpManagerParameterHints; the module needs no setup beyond this.
            services.Add<IHelpManagerParameterHints, HelpManagerParameterHints>();
        }

        public void Initialize() { }
    }
}
