/*
 * Manager contract that reports whether an object instance passes license validation.
 */
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface ILicenseManager : IManager
    {
        bool ValidateLicense(object instance);
    }
}
