using Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions
{
    /// <summary>
    /// Device-specific layout of the parameter menu, handed out by a device's function strategy
    /// factory.
    /// </summary>
    public interface IParameterMenuExtension : IFunctionStrategy
    {
        bool IsIpsDevice { get; }

        bool RootNodeRequired { get; }

        bool SubMenuJalousieOptimized { get; }
    }
}
