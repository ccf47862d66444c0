/*
 * Supplies fixed file-naming values and the channel limit for the datalogger device as constant
 * properties, with no state and no side effects.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;

namespace Lanrovel.Engineering.Trend.Implementation.Strategies
{
    /// <summary>
    /// SD9400 Device operation Strategy.
    /// </summary>
    public class DeviceOperationStrategy : IDeviceOperationStrategy
    {
        public string DataLoggerFileGroupName
        {
            get { return "Trend_Files"; }
        }
        
        public string DataLoggerFileExtension
        {
            // Returned without a leading dot; the temporary file name below carries the same
            // extension.
            get { return "ltr"; }
        }

        public string DataLoggerTemporaryFileName
        {
            get { return "Trend.ltr"; }
        }

        public string DataLoggerLastConfigurationFileName
        {
            get { return "Last GDO_Configuration"; }
        }

        /// <summary>
        /// Maximum number of channels.
        /// </summary>
        public short MaximumChannels
        {
            // The channel count is a constant 4, whatever device is connected.
            get { return 4; }
        }

        /// <summary>
        /// Gets name of the system service.
        /// </summary>
        public string Name
        {
            get { return Strings.DataloggerSpecificationsStrategy; }
        }
    }
}
