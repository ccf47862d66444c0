using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.UserMenu.Contracts.Services
{
    /// <summary>
    /// The user menu of a device: the parameters its user chose to see first.
    /// </summary>
    public interface IUserMenu
    {
        bool SupportsUserMenu(IDevice device);

        ReadOnlyCollection<IParameter> GetParameters(IDevice device);

        bool RefreshUserMenuOnShow(IDevice device);
    }
}
