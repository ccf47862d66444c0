using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    /// <summary>
    /// The other half of LesControllerDevice: marking the soft plc parameter description as changed.
    /// </summary>
    internal partial class LesControllerDevice
    {
        /// <summary>
        /// A new time stamp of the soft plc parameter description: no configuration file exists for
        /// it yet, so the description counts as dirty until it is written again.
        /// </summary>
        public void SetDirtySoftPlcParamDescription(Guid guidMotionDevice)
        {
            this.TimeStampSoftPlcParamDescription = Math.Max(DateTime.UtcNow.Ticks, this.TimeStampSoftPlcParamDescription + 1);
        }
    }
}
