namespace Lanrovel.Engineering.Trend.Implementation.Services
{
    using System.Collections.ObjectModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Services;
    using Lanrovel.Engineering.DataLogger.Contracts.Strategies;

    /// <summary>
    /// Provides the datalogger configuration service.
    /// </summary>
    public class ConfigurationService : SystemService, IConfigurationService
    {
        /// <summary>
        /// Gets device details.
        /// </summary>
        public DeviceDetails DeviceDetails
        {
            get
            {
                // Read from the adapter on every access and never cached.
                return Session.GetAdapter<IControllerAdapter>().DeviceDetails;
            }
        }

        /// <summary>
        /// Creates datalogger configuration.
        /// </summary>
        /// <param name="onlineDataSet">The online configuration dataset.</param>
        /// <param name="saveCurveData">Indicates whether the curve data should be saved.</param>
        /// <returns>Returns datalogger configuration data.</returns>
        public string CreateDataLoggerDataSetConfiguration(IDataSet onlineDataSet, bool saveCurveData)
        {
            // Device details and identity are read at call time, so the configuration reflects the
            // device selected at that moment, including its connection status.
            DeviceDetails deviceDetails = Session.GetAdapter<IControllerAdapter>().DeviceDetails;
            IDeviceIdentity deviceIdentity = Session.GetAdapter<IControllerAdapter>().GetDeviceIdentity;

            return Session.GetStrategy<IDataLoggerConfigurationStrategy>().CreateDataSetConfiguration(
                onlineDataSet,
                deviceDetails.DeviceName,
                deviceDetails.DevicePrefix,
                deviceDetails.ConnectionStatus,
                saveCurveData,
                deviceIdentity);
        }

        /// <summary>
        /// Loads the configuration from a file to the offline dataset.
        /// </summary>
        /// <param name="filePath">The name of the configuration file to read from.</param>
        /// <param name="offlineDataSet">The configuration dataset to write to.</param>
        /// <returns>Returns ErrorInfo as an error data holder.</returns>
        public ErrorInfo LoadOfflineDataSetFromConfiguration(string filePath, IDataSet offlineDataSet)
        {
            // Offline load: channels are loaded into the dataset as offline.
            bool isOnline = false;
            IVariable triggerVariable = null;

            // The file's variables are turned into channels first. The returned list of loaded
            // variables becomes errorInfo.Details at the end.
            ReadOnlyCollection<XmlVariable> xmlVariables = Session.GetStrategy<IDataLoggerConfigurationStrategy>().GetXmlVariableFromConfiguration(filePath, offlineDataSet);
            ReadOnlyCollection<XmlVariable> loadedVariables = Session.GetAdapter<IControllerAdapter>().LoadChannelsFromVariableXml(xmlVariables, offlineDataSet, isOnline);

            TriggerSourceInfo triggerSourceInfo = Session.GetStrategy<IDataLoggerConfigurationStrategy>().CheckTriggerSourceType(filePath);
            // Only a variable trigger resolves a variable. Otherwise null is passed to the timing
            // and trigger load.
            if (triggerSourceInfo.IsVariableTrigger)
            {
                // As in the online load, the file's bit meaning and bit number are passed through.
                triggerVariable = Session.GetAdapter<IControllerAdapter>().GetCodeIndexedVariable(
                    triggerSourceInfo.Code,
                    (int)triggerSourceInfo.SubCode,
                    triggerSourceInfo.IsBitMeaning,
                    triggerSourceInfo.BitNumber,
                    triggerSourceInfo.IsCodeVariable,
                    null,
                    false);
            }

            // The trigger variable must be resolved before this call, which takes it as input.
            // Only this call produces the returned ErrorInfo.
            ErrorInfo errorInfo = Session.GetStrategy<IDataLoggerConfigurationStrategy>().LoadTimingTriggerSpecifications(filePath, offlineDataSet, triggerVariable);
            // The rest of the configuration is loaded last, after the channels and specifications
            // are in the dataset.
            Session.GetStrategy<IDataLoggerConfigurationStrategy>().LoadConfiguration(filePath, offlineDataSet);

            // Details is replaced with the variables that were actually loaded as channels.
            errorInfo.Details = loadedVariables;
            return errorInfo;
        }

        /// <summary>
        /// Loads the configuration from a file to the online dataset.
        /// </summary>
        /// <param name="configurationFilePath">The name of the configuration file to read from.</param>
        /// <param name="onlineDataSet">The configuration dataset to write to.</param>
        /// <returns>Returns ErrorInfo as an error data holder.</returns>
        public ErrorInfo LoadOnlineDataSetFromConfiguration(string configurationFilePath, IDataSet onlineDataSet)
        {
            // Online load: same sequence as the offline load, but channels are loaded as online.
            bool isOnline = true;
            ReadOnlyCollection<XmlVariable> xmlVariables = Session.GetStrategy<IDataLoggerConfigurationStrategy>().GetXmlVariableFromConfiguration(configurationFilePath, onlineDataSet);
            IVariable triggerVariable = null;

            ReadOnlyCollection<XmlVariable> loadedVariables = Session.GetAdapter<IControllerAdapter>().LoadChannelsFromVariableXml(xmlVariables, onlineDataSet, isOnline);

            TriggerSourceInfo triggerSourceInfo = Session.GetStrategy<IDataLoggerConfigurationStrategy>().CheckTriggerSourceType(configurationFilePath);
            if (triggerSourceInfo.IsVariableTrigger)
            {
                // Here the file's bit meaning and bit number are passed through.
                triggerVariable = Session.GetAdapter<IControllerAdapter>().GetCodeIndexedVariable(
                    triggerSourceInfo.Code,
                    (int)triggerSourceInfo.SubCode,
                    triggerSourceInfo.IsBitMeaning,
                    triggerSourceInfo.BitNumber,
                    triggerSourceInfo.IsCodeVariable,
                    null,
                    false);
            }

            ErrorInfo errorInfo = Session.GetStrategy<IDataLoggerConfigurationStrategy>().LoadTimingTriggerSpecifications(configurationFilePath, onlineDataSet, triggerVariable);
            Session.GetStrategy<IDataLoggerConfigurationStrategy>().LoadConfiguration(configurationFilePath, onlineDataSet);

            errorInfo.Details = loadedVariables;
            return errorInfo;
        }

        /// <summary>
        /// Validates device type and firmware for the configuration file.
        /// </summary>
        /// <param name="configurationFilePath">Configuration file Path.</param>
        /// <returns>Returns ErrorInfo as an error data holder.</returns>
        public ErrorInfo ValidateConfiguration(string configurationFilePath)
        {
            // The file is checked against the identity and product type of the device currently
            // selected in the adapter.
            IDeviceIdentity deviceIdentity = Session.GetAdapter<IControllerAdapter>().GetDeviceIdentity;
            string productType = Session.GetAdapter<IControllerAdapter>().GetDeviceProductType;

            return Session.GetStrategy<IDataLoggerConfigurationStrategy>().ValidateConfiguration(configurationFilePath, deviceIdentity, productType);
        }

        /// <summary>
        /// Gets the comment from the configuration file.
        /// </summary>
        /// <param name="fileName">configuration file.</param>
        /// <returns>comment string.</returns>
        public string GetComment(string fileName)
        {
            // The comment is read through IConfigurationStrategy, not through the datalogger
            // configuration strategy used elsewhere in this class.
            return Session.GetStrategy<IConfigurationStrategy>().GetComment(fileName);
        }
    }
}
