using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Services;

namespace Lanrovel.Datalogger.Implementation.Services
{
    /// <summary>
    /// CommunicationService class, responsible for communication events.
    /// </summary>
    public class CommunicationService : SystemService, ICommunicationService
    {
        #region Public Functions
        /// <summary>
        /// This function is used to read parameter value from the device.
        /// </summary>
        /// <param name="deviceDisplayName">device Display Name</param>
        /// <param name="deviceId">device Id</param>
        /// <param name="deviceReferenceId">Unique Identity of the Device</param>
        /// <param name="parameter">Parameter object</param>
        public ErrorInfo ReadParameter(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, IParameter parameter)
        {
            // Each call resolves the adapter from the session afresh, so the session must be set
            // before any call and the adapter used is whichever one the session holds at that
            // moment.
            return Session.GetAdapter<IDeviceCommunicationAdapter>().ReadParameter(deviceDisplayName, deviceId, deviceReferenceId, parameter);
        }

        /// <summary>
        /// This function is used to read list of Parameters.
        /// </summary>
        /// <param name="deviceDisplayName">device Display Name</param>
        /// <param name="deviceId">device Id</param>
        /// <param name="deviceReferenceId">Unique Identity of the Device</param>
        /// <param name="parameters">List of parameter</param>
        public Dictionary<IParameter, ErrorInfo> ReadParameters(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters)
        {
            // The result maps every requested parameter to its own error info, so one failed read
            // does not hide the outcome of the others.
            return Session.GetAdapter<IDeviceCommunicationAdapter>().ReadParameters(deviceDisplayName, deviceId, deviceReferenceId, parameters);
        }

        /// <summary>
        /// set parameters offline
        /// </summary>
        /// <param name="deviceDisplayName">device Display Name</param>
        /// <param name="deviceId">device Id</param>
        /// <param name="deviceReferenceId">Unique Identity of the Device</param>
        /// <param name="parameters">List of paramters</param>
        public void SetParametersOffline(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters)
        {
            // Nothing is returned here, so any failure surfaces only through whatever the adapter
            // itself does.
            Session.GetAdapter<IDeviceCommunicationAdapter>().SetParametersOffline(deviceDisplayName, deviceId, deviceReferenceId, parameters);
        }
        #endregion Public Functions

        #region Private Functions
        /// <summary>
        /// error Message
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="exception">exception</param>
        private void ShowServiceMessage(string message, Exception exception)
        {
            // A session without an exception service is tolerated: the null-conditional call below
            // then skips the display silently.
            IExceptionService exceptionSvc = Session.GetSystemService<IExceptionService>();
            // The message is shown to the user rather than thrown, so callers continue after this
            // returns.
            exceptionSvc?.ShowDataLoggerError(message, exception);
        }
        #endregion Private Functions
    }
}
