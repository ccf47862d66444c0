/*
 * Four device states: None (0) is also Ok, Connected, Enabled and ValidDevice, and Offline,
 * Deleted and ReadError each carry two more names.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum DeviceStatus
    {
        None,
        Offline,
        Deleted,
        ReadError,
        /// <summary>
        /// Several names share one value, so Enum.ToString may show any of them; compare values,
        /// not names.
        /// </summary>
        Ok = None,
        Connected = None,
        Enabled = None,
        DeviceConnectionLost = Offline,
        DoesNotExist = Deleted,
        ErrorInReading = ReadError,
        ChannelDataAre0OrConstantlychanging = ReadError,
        ValidDevice = None,
        DeviceOffline = Offline,
        DeviceDeleted = Deleted
    }
}
