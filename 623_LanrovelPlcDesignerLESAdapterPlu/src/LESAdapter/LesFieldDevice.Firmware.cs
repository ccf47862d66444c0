using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    /// <summary>
    /// The other half of LesFieldDevice: marking the firmware as changed.
    /// </summary>
    public partial class LesFieldDevice
    {
        /// <summary>
        /// A new firmware time stamp; the field device's firmware counts as changed until
        /// ClearDirtyFirmware, and so does the adapter's firmware configuration file.
        /// </summary>
        public void SetDirtyFirmware()
        {
            newTimeStampFirmware = Math.Max(DateTime.UtcNow.Ticks, newTimeStampFirmware + 1);
            LES_Adapter.Instance.SetFirmwareConfigFileHasChanged();
        }
    }
}
