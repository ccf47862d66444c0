/*
 * Device-specific logbook strategy that takes all of its behavior unchanged from the controller
 * platform base class.
 */
using System.Diagnostics.CodeAnalysis;

using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook.Controller;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    internal class LogbookStrategyI900 : LogbookStrategyControllerPlatform
    {
    }
}
