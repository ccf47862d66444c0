using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.UserMenu.Contracts.Strategies
{
    /// <summary>
    /// Device strategy that reads the user menu from the device.
    /// </summary>
    public interface IUserMenu
    {
        bool RefreshUserMenuOnShow { get; }

        ReadOnlyCollection<ParameterId> ReadUserMenu();
    }
}
