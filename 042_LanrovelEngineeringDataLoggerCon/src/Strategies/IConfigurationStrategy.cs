/*
 * Base configuration strategy that builds configuration text from an online data set with device
 * name, prefix and connection status, and reads a comment from a file path.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Strategies
{
    public interface IConfigurationStrategy : IStrategy
    {
        string CreateDataSetConfiguration(IDataSet onlineDataSet, string deviceName, string devicePrefix, bool deviceConnectionStatus, bool saveCurveData);
        string GetComment(string filePath);
    }
}
