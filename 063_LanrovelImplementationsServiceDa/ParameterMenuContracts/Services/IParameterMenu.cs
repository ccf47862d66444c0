using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ParameterMenu.Contracts.Services
{
    /// <summary>
    /// Gives the parameter menu of a device and the parameters each menu lists.
    /// </summary>
    [Service]
    public interface IParameterMenu
    {
        /// <summary>
        /// The root menu of the device, or null when the device has no menu.
        /// </summary>
        IMenuDescription GetParameterMenu(IDevice device);

        /// <summary>
        /// The parameters of the device that the menu lists (not those of its submenus).
        /// </summary>
        ReadOnlyCollection<IParameter> GetParameters(IDevice device, IMenuDescription menu);
    }
}
