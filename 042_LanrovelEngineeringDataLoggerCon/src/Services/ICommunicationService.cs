/*
 * System service that reads device parameters one at a time or in a batch and marks a set of them
 * offline. Each call names the device by display name, id and identity.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Services
{
    public interface ICommunicationService : ISystemService
    {
        ErrorInfo ReadParameter(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, IParameter parameter);
        /// <summary>
        /// The batch form returns an ErrorInfo for each parameter in a dictionary keyed by the
        /// IParameter object, so results are looked up by parameter, not by position.
        /// </summary>
        Dictionary<IParameter, ErrorInfo> ReadParameters(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters);
        void SetParametersOffline(string deviceDisplayName, string deviceId, IDeviceIdentity deviceReferenceId, ReadOnlyCollection<IParameter> parameters);
    }
}
