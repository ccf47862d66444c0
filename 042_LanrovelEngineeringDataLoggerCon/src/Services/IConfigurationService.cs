/*
 * System service that turns an online data set into configuration text and loads offline or online
 * data sets from a configuration file. It also reads a file's comment, validates a file and
 * exposes device details, and loading and validation report through ErrorInfo.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Services
{
    public interface IConfigurationService : ISystemService
    {
        string CreateDataLoggerDataSetConfiguration(IDataSet onlineDataSet, bool saveCurveData);
        ErrorInfo LoadOfflineDataSetFromConfiguration(string filePath, IDataSet offlineDataSet);
        ErrorInfo LoadOnlineDataSetFromConfiguration(string configurationFilePath, IDataSet onlineDataSet);
        string GetComment(string fileName);
        ErrorInfo ValidateConfiguration(string configurationFilePath);
        DeviceDetails DeviceDetails { get; }
    }
}
