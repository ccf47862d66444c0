namespace Lanrovel.Engineering.Trend.Implementation.Services
{
    using System.Collections.ObjectModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Services;

    /// <summary>
    /// This service is used to handle datalogger code  
    /// </summary>
    public class CommunicationService : SystemService, ICommunicationService
    {
        /// <summary>
        /// Read Parameter from datalogger
        /// </summary>
        /// <param name="deviceDisplayName">Device instance display name.</param>
        /// <param name="deviceId">Device instance id with device prefix.</param>
        /// <param name="deviceReferenceId">Instance of IDeviceIdentity referenced to the device.</param>
        /// <param name="parameter">Parameter</param>
        /// <returns>errorInfo This holds the error code and communication error status.</returns>
        public ErrorInfo ReadParameter(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, IParameter parameter)
        {
            // The adapter is looked up from the session on every call. Its ErrorInfo, and any
            // exception, reach the caller unchanged.
            return Session.GetAdapter<IDeviceCommunicationAdapter>().ReadParameter(deviceDisplayName, deviceId, deviceReferenceId, parameter);
        }

        /// <summary>
        /// Read Parameters from datalogger.
        /// </summary>
        /// <param name="deviceDisplayName">Device instance display name.</param>
        /// <param name="deviceId">Device instance id with device prefix.</param>
        /// <param name="deviceReferenceId">Instance of IDeviceIdentity referenced to the device.</param>
        /// <param name="parameters">Parameter Collection</param>
        /// <returns>errorInfo - This holds the dictionary of ErrorInfo DTOs created for each address belonging to operation.</returns>
        public System.Collections.Generic.Dictionary<IParameter, ErrorInfo> ReadParameters(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters)
        {
            // The dictionary comes straight from the adapter. This service does not check it
            // against the parameters passed in.
            return Session.GetAdapter<IDeviceCommunicationAdapter>().ReadParameters(deviceDisplayName, deviceId, deviceReferenceId, parameters);
        }

        /// <summary>
        /// SetParameters from datalogger.
        /// </summary>
        /// <param name="deviceDisplayName">Device instance display name.</param>
        /// <param name="deviceId">Device instance id with device prefix.</param>
        /// <param name="deviceReferenceId">Instance of IDeviceIdentity referenced to the device.</param>
        /// <param name="parameters">Parameter Collection</param>
        public void SetParametersOffline(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters)
        {
            // Nothing is returned, so the caller gets no error report from this offline write.
            Session.GetAdapter<IDeviceCommunicationAdapter>().SetParametersOffline(deviceDisplayName, deviceId, deviceReferenceId, parameters);
        }

        /// <summary>
        /// Method to log messages if any exception occurs.
        /// </summary>
        /// <param name="message">String being logged and to be displayed.</param>
        /// <param name="exception">Exception generated</param>
        private void ShowServiceMessage(string message, System.Exception exception)
        {
            // If no exception service is registered, the message and exception are dropped without
            // any report.
            IExceptionService exceptionService = Session.GetSystemService<IExceptionService>();

            // logging the exception
            if (exceptionService != null)
            {
                exceptionService.ShowDataLoggerError(message, exception);
            }
        }
    }
}
