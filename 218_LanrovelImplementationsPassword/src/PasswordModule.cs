/*
 * Registers PasswordComponent as the IPasswordManager implementation in the engineering services
 * container; Initialize does no work.
 */
namespace Lanrovel.Implementations.Password
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Password.Contracts.Services;

    public class PasswordModule : IEngineeringModule
    {
        #region Methods

        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IPasswordManager, PasswordComponent>();
        }

        public void Initialize()
        {
        }

        #endregion
    }
}
