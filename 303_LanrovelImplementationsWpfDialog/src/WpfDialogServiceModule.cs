/*
 * Registers DialogService as the IDialogService implementation in the engineering services
 * container; Initialize needs no setup.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.WpfDialogService.Contracts.Services;

namespace Lanrovel.Implementations.WpfDialogService
{
    /// <inheritdoc/>
    public class WpfDialogServiceModule : IEngineeringModule
    {
        #region Implementierung von IEngineeringModule

        /// <inheritdoc />
        public void AddServices(EngineeringServicesContainer services)
        {
            // Resolving IDialogService yields DialogService, which casts the contract enums to the
            // WPF MessageBox enums and back.
            services.Add<IDialogService, DialogService>();
        }

        /// <inheritdoc />
        public void Initialize()
        {
            // Nothing to do
        }

        #endregion
    }
}
