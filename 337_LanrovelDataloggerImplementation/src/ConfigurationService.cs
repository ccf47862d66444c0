using System.Linq;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;

namespace Lanrovel.Datalogger.Implementation.Services
{
    /// <summary>
    /// ConfigurationService,Class responsible for loading/Storing configuration.
    /// </summary>
    public class ConfigurationService : SystemService, IConfigurationService
    {
        #region Public properties
        /// <summary>
        /// gets Device Details
        /// </summary>
        public DeviceDetails DeviceDetails
        {
            get
            {
                // Reads the adapter's current value on every access; nothing is cached in this
                // service.
                return Session.GetAdapter<IControllerAdapter>().DeviceDetails;
            }
        }
        #endregion Public properties

        #region Public Functions
        /// <summary>
        /// CreateDataLoggerDataSetConfiguration
        /// It stores all information about DataLogger in .ddl format.
        /// </summary>
        /// <param name="onlineDataSet">IDataSet</param>
        /// <param name="saveCurveData">consider curve data in dataset file</param>
        public string CreateDataLoggerDataSetConfiguration(IDataSet onlineDataSet, bool saveCurveData)
        {
            // Device details and identity are read together just before creating the
            // configuration, so the file records the device state as it is at save time.
            DeviceDetails deviceDetails = Session.GetAdapter<IControllerAdapter>().DeviceDetails;
            IDeviceIdentity deviceReferenceId = Session.GetAdapter<IControllerAdapter>().GetDeviceIdentity;
            // The device name, prefix and connection status are written into the configuration
            // along with the dataset; curve data is included only when saveCurveData is true.
            return Session.GetStrategy<IDataLoggerConfigurationStrategy>().CreateDataSetConfiguration(onlineDataSet, deviceDetails.DeviceName, deviceDetails.DevicePrefix, deviceDetails.ConnectionStatus, saveCurveData, deviceReferenceId);
        }

        /// <summary>
        /// Function to fill offline dataset with online controller channels.
        /// </summary>
        /// <param name="filePath">File path to import the channels from</param>
        /// <param name="offlineDataSet">offlineDataSet</param>
        public ErrorInfo LoadOfflineDataSetFromConfiguration(string filePath, IDataSet offlineDataSet)
        {
            // False marks the channels as offline data for the adapter; the online variant passes
            // true.
            bool isOnlineData = false;
            IVariable triggerVariable = null;
            ReadOnlyCollection<XmlVariable> xmlChannelData = Session.GetStrategy<IDataLoggerConfigurationStrategy>().GetXmlVariableFromConfiguration(filePath, offlineDataSet);
            // Variables the adapter cannot map onto the dataset are returned instead of failing
            // the load, and they are attached to the result at the end.
            ReadOnlyCollection<XmlVariable> invalidVariables = Session.GetAdapter<IControllerAdapter>().LoadChannelsFromVariableXml(xmlChannelData, offlineDataSet, isOnlineData);
            TriggerSourceInfo triggersourceinfo = Session.GetStrategy<IDataLoggerConfigurationStrategy>().CheckTriggerSourceType(filePath);
            if (triggersourceinfo.IsVariableTrigger)
            {
                // As in the online load, bit meaning and bit number are taken from the file.
                triggerVariable = Session.GetAdapter<IControllerAdapter>().GetCodeIndexedVariable(triggersourceinfo.Code, (int)triggersourceinfo.SubCode, triggersourceinfo.IsBitMeaning, triggersourceinfo.BitNumber, triggersourceinfo.IsCodeVariable, null, false);
            }
            // Setting trigger variable time from configuration file
            ErrorInfo configResult = Session.GetStrategy<IDataLoggerConfigurationStrategy>().LoadTimingTriggerSpecifications(filePath, offlineDataSet, triggerVariable);
            // Loading Offline Dataset with Configuration data
            Session.GetStrategy<IDataLoggerConfigurationStrategy>().LoadConfiguration(filePath, offlineDataSet);
            // Details is overwritten with the invalid variables, so any details set by the timing
            // and trigger load are lost; the list may be empty when every variable is valid.
            configResult.Details = invalidVariables;
            return configResult;
        }

        /// <summary>
        /// Function to fill online dataset with online controller channels.
        /// </summary>
        /// <param name="configurationFilePath">File path to import the channels from</param>
        /// <param name="onlineDataSet">online DataSet</param>
        public ErrorInfo LoadOnlineDataSetFromConfiguration(string configurationFilePath, IDataSet onlineDataSet)
        {
            bool isOnlineData = true;
            ReadOnlyCollection<XmlVariable> dataSetConfigurationXmlList = Session.GetStrategy<IDataLoggerConfigurationStrategy>().GetXmlVariableFromConfiguration(configurationFilePath, onlineDataSet);
            IVariable triggerVariable = null;
            // to check invalid variables
            ReadOnlyCollection<XmlVariable> invalidVariables = Session.GetAdapter<IControllerAdapter>().LoadChannelsFromVariableXml(dataSetConfigurationXmlList, onlineDataSet, isOnlineData);
            TriggerSourceInfo triggerSourceInfo = Session.GetStrategy<IDataLoggerConfigurationStrategy>().CheckTriggerSourceType(configurationFilePath);
            if (triggerSourceInfo.IsVariableTrigger)
            {
                // Bit meaning and bit number come from the trigger source in the file, so
                // bit-level trigger variables resolve here.
                triggerVariable = Session.GetAdapter<IControllerAdapter>().GetCodeIndexedVariable(triggerSourceInfo.Code, (int)triggerSourceInfo.SubCode, triggerSourceInfo.IsBitMeaning, triggerSourceInfo.BitNumber, triggerSourceInfo.IsCodeVariable, null, false);
            }
            // Setting trigger variable time from configuration file
            ErrorInfo configResult = Session.GetStrategy<IDataLoggerConfigurationStrategy>().LoadTimingTriggerSpecifications(configurationFilePath, onlineDataSet, triggerVariable);
            // Loading Online Dataset with configuration data
            Session.GetStrategy<IDataLoggerConfigurationStrategy>().LoadConfiguration(configurationFilePath, onlineDataSet);
            // The returned error reflects only the timing and trigger load; LoadConfiguration's
            // outcome is not checked here.
            configResult.Details = invalidVariables;
            return configResult;
        }

        /// <summary>
        /// validation of configuration
        /// </summary>
        /// <param name="configurationFilePath">filepath</param>
        /// <returns>result of the validation</returns>
        public ErrorInfo ValidateConfiguration(string configurationFilePath)
        {
            // Validation uses the identity and product type of the device currently selected in
            // the controller adapter, not values stored in the file.
            IDeviceIdentity deviceIdentity = Session.GetAdapter<IControllerAdapter>().GetDeviceIdentity;
            string productType = Session.GetAdapter<IControllerAdapter>().GetDeviceProductType;

            return Session.GetStrategy<IDataLoggerConfigurationStrategy>().ValidateConfiguration(configurationFilePath, deviceIdentity, productType);

        }

        /// <summary>
        /// GetComment
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>string</returns>
        public string GetComment(string fileName)
        {
            // Uses the general configuration strategy, not the data-logger one used by the other
            // methods in this class.
            IConfigurationStrategy configurationStrategy = Session.GetStrategy<IConfigurationStrategy>();
            return configurationStrategy.GetComment(fileName);
        }
        #endregion Public Functions
    }
}
