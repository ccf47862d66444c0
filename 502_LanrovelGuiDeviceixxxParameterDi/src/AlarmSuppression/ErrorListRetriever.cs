using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression
{
    /// <summary>
    /// Reads the alarms a device can raise from the error list of its device description; null
    /// when the device has no description.
    /// </summary>
    internal class ErrorListRetriever
    {
        private readonly IDevice device;

        public ErrorListRetriever(IDevice device)
        {
            this.device = device;
        }

        public IEnumerable<LXDError> GetErrorList()
        {
            LXDDevice lxdDevice = SystemManager.GetService<ILxdDescriptionManager>()?.GetLxd(this.device);
            return lxdDevice?.ErrorList?.Errors;
        }
    }
}
