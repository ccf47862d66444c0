/*
 * Defines a strategy contract, extending IStrategy, that supplies device-specific data logger file
 * names, extension and channel limit.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Strategies
{
    public interface IDeviceOperationStrategy : IStrategy
    {
        string DataLoggerFileGroupName { get; }
        string DataLoggerFileExtension { get;  }
        string DataLoggerTemporaryFileName { get; }
        string DataLoggerLastConfigurationFileName {get; }

        /// <summary>
        /// As a short, the channel limit can be at most 32767.
        /// </summary>
        short MaximumChannels { get; }
    }
}
