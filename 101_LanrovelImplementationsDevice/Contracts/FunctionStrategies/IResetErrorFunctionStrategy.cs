using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.FunctionStrategies
{
    /// <summary>
    /// Function strategy of a device family that resets the pending error of an axis.
    /// </summary>
    public interface IResetErrorFunctionStrategy : IFunctionStrategy
    {
        int GetAxis(IDevice device);

        bool ResetError(IDevice device, int axis);
    }
}
