/*
 * Configuration strategy that writes a data set to configuration text and reads variables, trigger
 * source details, timing and trigger settings and the configuration itself back from a file path.
 * It reports through out parameters and bool returns, where IDataLoggerConfigurationStrategy
 * returns TriggerSourceInfo and ErrorInfo.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Strategies
{
    public interface IConfigurationDataLoggerStrategy : IConfigurationStrategy, IStrategy
    {
        /// <summary>
        /// Adds a devicePdb string to the five-argument CreateDataSetConfiguration inherited from
        /// IConfigurationStrategy, so implementers provide both overloads.
        /// </summary>
        string CreateDataSetConfiguration(IDataSet onlineDataSet, string deviceName, string devicePrefix, bool deviceConnectionStatus, bool saveCurveData, string devicePdb);
        List<XmlVariable> GetXmlVariableFromConfiguration(string configurationFilePath, IDataSet dataSet);
        /// <summary>
        /// subCode comes out as a uint, while IParameter.SubCode is an int.
        /// </summary>
        bool CheckTriggerSourceType(string configurationFilePath, out int code, out uint subCode, out bool isBitMeaning, out int bitNumber);
        void LoadTimingTriggerSpecifications(string configurationFilePath, IDataSet dataSet, IVariable variable, out string errorMessage);
        void LoadConfiguration(string configurationFilePath, IDataSet dataSet);
        /// <summary>
        /// Returns a bool and hands any warning back through warningMessage.
        /// </summary>
        bool ValidateConfiguration(string configurationFilePath, string devicePdb, string deviceProductType, out string warningMessage);
    }
}
