/*
 * The same operations as IConfigurationDataLoggerStrategy, but results come back as ErrorInfo and
 * TriggerSourceInfo instead of out parameters. Device data is taken as an IDeviceIdentity where
 * that interface takes a pdb string.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Strategies
{
    public interface IDataLoggerConfigurationStrategy : IConfigurationStrategy, IStrategy
    {
        /// <summary>
        /// Overloads the inherited five-argument CreateDataSetConfiguration with an
        /// IDeviceIdentity, so implementers provide both.
        /// </summary>
        string CreateDataSetConfiguration(IDataSet onlineDataSet, string deviceName, string devicePrefix, bool deviceConnectionStatus, bool saveCurveData, IDeviceIdentity deviceIdentity);

        ReadOnlyCollection<XmlVariable> GetXmlVariableFromConfiguration(string configurationFilePath, IDataSet dataSet);

        TriggerSourceInfo CheckTriggerSourceType(string configurationFilePath);

        ErrorInfo LoadTimingTriggerSpecifications(string configurationFilePath, IDataSet dataSet, IVariable variable);

        void LoadConfiguration(string configurationFilePath, IDataSet dataSet);

        ErrorInfo ValidateConfiguration(string configurationFilePath, IDeviceIdentity deviceIdentity, string deviceProductType);
    }
}
