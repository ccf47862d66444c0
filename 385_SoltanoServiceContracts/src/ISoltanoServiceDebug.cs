using System.Collections.Generic;
using System.ServiceModel;

namespace Soltano.Service.Contracts
{
    /// <summary>
    /// Represents the debug interface of the SOLTANO service.
    /// </summary>
    [ServiceContract]
    public interface ISoltanoServiceDebug
    {
        /// <summary>
        /// Prints a list of clients.
        /// </summary>
        [OperationContract]
        void ListClients();

        /// <summary>
        /// Lists the drivers.
        /// </summary>
        [OperationContract]
        void ListDrivers();

        /// <summary>
        /// Lists all channels.
        /// </summary>
        [OperationContract]
        void ListChannels();

        /// <summary>
        /// List all connections
        /// </summary>
        [OperationContract]
        void ListConnections();

        /// <summary>
        /// Lists the monitoring groups.
        /// </summary>
        [OperationContract]
        void ListMonitoringGroups();

        /// <summary>
        /// Lists the parameters in the monitoring group.
        /// </summary>
        /// <param name="request">The monitoring group to list the parameters for.</param>
        [OperationContract]
        void ListParametersInMonitoringGroup(ListParametersInMonitoringGroupRequest request);

        /// <summary>
        /// Logs the client information.
        /// </summary>
        /// <param name="request">The client information to log.</param>
        [OperationContract]
        void ClientLog(ClientLogRequest request);
        
        /// <summary>
        /// Lists all registered clients.
        /// </summary>
        /// <returns>An ienumerable of all registered clientsessions.</returns>
        IEnumerable<string> RegisteredClients
        {
            // OperationContract sits on the getter because WCF exposes property accessors only
            // when they are marked; without it, RegisteredClients would not be part of the
            // contract.
            [OperationContract]
            get;
        }
        
        /// <summary>
        /// Sets the client information.
        /// </summary>
        /// <param name="request">The client information to log.</param>
        [OperationContract]
        void SetClientInfo(SetClientInfoRequest request);
        
        /// <summary>
        /// Deletes the client information (previously added with SetClientInfo).
        /// </summary>
        /// <param name="request">The client information to log.</param>
        [OperationContract]
        void DeleteClientInfo(DeleteClientInfoRequest request);
    }
}
