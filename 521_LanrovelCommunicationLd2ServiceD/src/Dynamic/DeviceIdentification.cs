/*
 * Reports the outcome of a detection: the matched device type, the read and write block limits
 * chosen for it, and typed lookup into that device's advanced setting objects.
 */
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic
{
    public class DeviceIdentification : IDeviceIdentification
    {
        private readonly IDeviceSetting deviceSetting;

        public DeviceIdentification(IDeviceSetting deviceSetting, int maxReadItemsPerBlock, int maxWriteItemsPerBlock)
        {
            this.MaxReadItemsPerBlock = maxReadItemsPerBlock;
            this.MaxWriteItemsPerBlock = maxWriteItemsPerBlock;
            this.deviceSetting = deviceSetting;
        }

        #region IDeviceIdentification Members

        public string DeviceType => this.deviceSetting.DeviceType;

        /// <summary>
        /// An identification over a default DeviceSetting has a null type, so it counts as empty.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(this.DeviceType);

        public int MaxReadItemsPerBlock { get; }

        public int MaxWriteItemsPerBlock { get; }

        public bool TryGet<T>(out T instance)
        {
            // SingleOrDefault throws when two advanced settings are of type T; when none is, it
            // yields the default, so the method returns false.
            instance = this.deviceSetting.AdvancedSettingsObjects.OfType<T>().SingleOrDefault();

            return instance is not null;
        }

        #endregion
    }
}
