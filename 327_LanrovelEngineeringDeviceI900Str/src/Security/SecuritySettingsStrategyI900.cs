using Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.Security;

namespace Lanrovel.Engineering.DeviceI900.Strategies.Security
{
    /// <summary>
    /// The I900's security settings (declared by no part; named by the I900 function strategy
    /// factory): the i-series settings the i500 strategies hold.
    /// </summary>
    public class SecuritySettingsStrategyI900 : SecuritySettingsStrategyI500
    {
    }
}
