using Lanrovel.Engineering.DataLogger.Contracts.Strategies;

namespace Lanrovel.Datalogger.Implementation.Strategies
{
    /// <summary>
    /// The project file names and the channel count of the datalogger; the files are the "ltr"
    /// (LtrSchema) documents DataloggerConfigurationStrategy writes.
    /// </summary>
    public class DeviceOperationStrategy : IDeviceOperationStrategy
    {
        public string DataLoggerFileGroupName
        {
            get { return "Datalogger_Files"; }
        }

        public string DataLoggerFileExtension
        {
            get { return "ltr"; }
        }

        public string DataLoggerTemporaryFileName
        {
            get { return "Datalogger.ltr"; }
        }

        public string DataLoggerLastConfigurationFileName
        {
            get { return "Last GDO_Configuration"; }
        }

        public short MaximumChannels
        {
            get { return 4; }
        }

        public string Name
        {
            get { return Strings.DataloggerSpecificationsStrategy; }
        }
    }
}
