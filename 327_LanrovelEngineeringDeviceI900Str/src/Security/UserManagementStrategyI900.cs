using Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.Security;

namespace Lanrovel.Engineering.DeviceI900.Strategies.Security
{
    /// <summary>
    /// The I900's user management (declared by no part; named by the I900 function strategy
    /// factory): the i-series user management over the device security object (0x5905) that the
    /// i500 strategies hold.
    /// </summary>
    public class UserManagementStrategyI900 : UserManagementStrategyI5xx
    {
    }
}
