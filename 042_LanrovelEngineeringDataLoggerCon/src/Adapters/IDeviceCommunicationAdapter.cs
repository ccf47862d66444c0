namespace Lanrovel.Engineering.DataLogger.Contracts.Adapters
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Model;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Session;

    /// <summary>
    /// IDeviceCommunicationAdapter.
    /// </summary>
    public interface IDeviceCommunicationAdapter : IAdapter
    {
        /// <summary>
        /// Read a specific code attribute from the controller.
        /// </summary>
        /// <param name="deviceDisplayName">The controller DisplayName.</param>
        /// <param name="deviceId">device id.</param>
        /// <param name="deviceReferenceId">Device reference object.</param>
        /// <param name="parameter">Device Parameter insance.</param>
        /// <returns>Error Info.</returns>
        ErrorInfo ReadParameter(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, IParameter parameter);

        /// <summary>
        /// Read bulk parameters attribute from the controller.
        /// </summary>
        /// <param name="deviceDisplayName">The controller DisplayName.</param>
        /// <param name="deviceId">device id.</param>
        /// <param name="deviceReferenceId">Device reference object.</param>
        /// <param name="parameters">Collection of parameteres.</param>
        /// <returns>Collection of common parameters and its Error Info.</returns>
        Dictionary<IParameter, ErrorInfo> ReadParameters(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters);

        /// <summary>
        /// Set Parameters to device in Offline mode.
        /// </summary>
        /// <param name="deviceDisplayName">Device Display Name.</param>
        /// <param name="deviceId">Dervice Id.</param>
        /// <param name="deviceReferenceId">Device reference object.</param>
        /// <param name="parameters">Parameters to be set.</param>
        void SetParametersOffline(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters);
    }
}
