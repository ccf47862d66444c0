using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.UserMenu.Contracts.FunctionExtensions
{
    /// <summary>
    /// Function strategy of a device family that reads the user menu without the device, e.g. from
    /// the device application of the project.
    /// </summary>
    public interface IUserMenuFunctionExtension : IFunctionStrategy
    {
        ReadOnlyCollection<ParameterId> ReadUserMenu();
    }
}
