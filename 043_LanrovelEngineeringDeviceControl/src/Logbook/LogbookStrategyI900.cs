/*
 * Registers the ControllerPlatform logbook strategy under a separate strategy type; it adds no
 * behaviour, so reading, aborting and deleting work as in LogbookStrategyControllerPlatform.
 */
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Logbook
{
    /// <summary>
    /// Strategy to read the logbook from ControllerPlatform devices.
    /// </summary>
    [StrategyComponent]
    internal class LogbookStrategyI900 : LogbookStrategyControllerPlatform
    {
        public LogbookStrategyI900()
        {
        }
    }
}
