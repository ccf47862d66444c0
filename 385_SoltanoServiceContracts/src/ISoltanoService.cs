using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Soltano.Service.Contracts
{
    /// <summary>
    /// Represents the interface for the SOLTANO service.
    /// </summary>
    [ServiceContract]
    public interface ISoltanoService
    {
        /// <summary>
        /// Registers a client in the service.
        /// </summary>
        /// <param name="request">The request containing the client registration information.</param>
        /// <returns>A HandleResult object representing the result of the registration.</returns>
        [OperationContract]
        HandleResult RegisterClient(RegisterClientRequest request);

        /// <summary>
        /// Closes the client session.
        /// </summary>
        /// <param name="request">The request containing the client information.</param>
        /// <returns>A ServerResult object representing the result of the request.</returns>
        [OperationContract]
        ServerResult UnregisterClient(UnregisterClientRequest request);

        /// <summary>
        /// Handles the client lifetime and updates the server's LastRequest value for a given client also reset the client's inactivity timeout.
        /// </summary>
        /// <param name="request">The request containing the client's lifetime and server's LastRequest value.</param>
        /// <returns>A ServerResult object indicating the result of the operation.</returns>
        [OperationContract]
        ServerResult ClientLifetime(ClientLifetimeRequest request);

        /// <summary>
        /// Retrieves the available protocol drivers.
        /// </summary>
        /// <param name="request">The request containing the client's handle.</param>
        /// <returns>An AvailableDriversResult object representing the available drivers.</returns>
        [OperationContract]
        AvailableDriversResult GetAvailableDrivers(GetAvailableDriversRequest request);

        /// <summary>
        /// Opens a hardware channel.
        /// </summary>
        /// <param name="request">The request containing the client handle and channel selection parameters.</param>
        /// <returns>A HandleResult object containing the result of opening the hardware channel.</returns>
        [OperationContract]
        HandleResult OpenChannel(OpenChannelRequest request);

        /// <summary>
        /// Closes the specified channel.
        /// </summary>
        /// <param name="request">The request containing the channel information.</param>
        /// <returns>A ServerResult object indicating the result of the operation.</returns>
        [OperationContract]
        ServerResult CloseChannel(CloseChannelRequest request);

        /// <summary>
        /// Scans for devices based on the provided scan request.
        /// </summary>
        /// <param name="request">The scan request.</param>
        /// <returns>A <see cref="ScanResult"/> object representing the result of the scan.</returns>
        [OperationContract]
        ScanResult Scan(ScanRequest request);
        
        /// <summary>
        /// Scans for devices based on the provided scan request and returns the extended scan result.
        /// </summary>
        /// <param name="request">The scan request.</param>
        /// <returns>A <see cref="ScanResultExtended"/> object representing the extended scan result.</returns>
        [OperationContract]
        ScanResultExtended ScanExtended(ScanRequest request);

        /// <summary>
        /// Configures a device with the provided options.
        /// </summary>
        /// <param name="request">The request containing the configuration options.</param>
        /// <returns>A ServerResult object indicating the result of the configuration.</returns>
        [OperationContract]
        ServerResult ConfigureDevice(ConfigureDeviceRequest request);

        /// <summary>
        /// Opens a connection to the SOLTANO service.
        /// </summary>
        /// <param name="request">The request containing the connection parameters.</param>
        /// <returns>A HandleResult object indicating the result of the connection attempt.</returns>
        [OperationContract]
        HandleResult OpenConnection(OpenConnectionRequest request);

        /// <summary>
        /// Opens multiple connections based on the provided request.
        /// </summary>
        /// <param name="request">The request containing the parameters for opening connections.</param>
        /// <returns>An <see cref="OpenConnectionsResult"/> object representing the result of the operation.</returns>
        [OperationContract]
        OpenConnectionsResult OpenConnections(OpenConnectionsRequest request);

        /// <summary>
        /// Closes the specified connection.
        /// </summary>
        /// <param name="request">The request containing the connection details.</param>
        /// <returns>A ServerResult object indicating the result of the operation.</returns>
        [OperationContract]
        ServerResult CloseConnection(CloseConnectionRequest request);

        /// <summary>
        /// Closes multiple connections based on the provided request.
        /// </summary>
        /// <param name="request">The request containing the connection IDs to be closed.</param>
        /// <returns>A <see cref="CloseConnectionsResult"/> object representing the result of the operation.</returns>
        [OperationContract]
        CloseConnectionsResult CloseConnections(CloseConnectionRequests request);

        /// <summary>
        /// Reads a parameter from the service based on the specified request.
        /// </summary>
        /// <param name="request">The request containing the parameter to be read.</param>
        /// <returns>The result of the parameter read operation.</returns>
        [OperationContract]
        ReadParameterResult ReadParameter(ReadParameterRequest request);

        /// <summary>
        /// Reads multiple parameters from the service based on the specified request.
        /// </summary>
        /// <param name="request">The request containing the parameters to be read.</param>
        /// <returns>The result of the parameter read operation.</returns>
        [OperationContract]
        ReadParametersResult ReadParameters(ReadParametersRequest request);

        /// <summary>
        /// Reads multiple parameters from the service based on the specified request and returns their overrun data.
        /// </summary>
        /// <param name="request">The request containing the parameters to be read including the overrun flag.</param>
        /// <returns>The result of the parameter read operation with appended overrun data.</returns>
        [OperationContract]
        ReadParametersResult ReadParametersOverrunData(ReadParametersOverrunDataRequest request);

        /// <summary>
        /// Writes a parameter to the SOLTANO service.
        /// </summary>
        /// <param name="request">The write parameter request.</param>
        /// <returns>A <see cref="WriteParameterResult"/> instance representing the result of the operation.</returns>
        [OperationContract]
        WriteParameterResult WriteParameter(WriteParameterRequest request);

        /// <summary>
        /// Writes multiple parameters to the SOLTANO service.
        /// </summary>
        /// <param name="request">The request containing the parameters to be written.</param>
        /// <returns>The result of the write operation.</returns>
        [OperationContract]
        WriteParametersResult WriteParameters(WriteParametersRequest request);


        /// <summary>
        /// Creates a monitoring group with the specified refresh time and forced refresh option.
        /// </summary>
        /// <param name="request">The request containing the refresh time and forced refresh option.</param>
        /// <returns>A HandleResult object representing the result of the operation.</returns>
        [OperationContract]
        HandleResult CreateMonitoringGroup(CreateMonitoringGroupRequest request);

        /// <summary>
        /// Closes a monitoring group with the specified ID.
        /// </summary>
        /// <param name="request">The request containing the ID of the monitoring group.</param>
        /// <returns>A ServerResult indicating the success or failure of the operation.</returns>
        [OperationContract]
        ServerResult CloseMonitoringGroup(CloseMonitoringGroupRequest request);

        /// <summary>
        /// Adds a monitoring parameter to the service.
        /// </summary>
        /// <param name="request">The request containing the monitoring parameter information.</param>
        /// <returns>A HandleResult object representing the result of the operation.</returns>
        [OperationContract]
        HandleResult AddMonitoringParameter(AddMonitoringParameterRequest request);

        /// <summary>
        /// Adds multiple monitoring parameters to the service.
        /// </summary>
        /// <param name="request">The request containing the monitoring parameters to be added.</param>
        /// <returns>The result of the operation.</returns>
        [OperationContract]
        AddMonitoringParametersResult AddMonitoringParameters(AddMonitoringParametersRequest request);

        /// <summary>
        /// Removes a monitoring parameter from the service.
        /// </summary>
        /// <param name="request">The request containing the monitoring parameter information.</param>
        /// <returns>A ServerResult object representing the result of the operation.</returns>
        [OperationContract]
        ServerResult RemoveMonitoringParameter(RemoveMonitoringParameterRequest request);

        /// <summary>
        /// Removes multiple monitoring parameters from the service.
        /// </summary>
        /// <param name="request">The request containing the monitoring parameters to be removed.</param>
        /// <returns>The result of the operation.</returns>
        [OperationContract]
        RemoveMonitoringParametersResult RemoveMonitoringParameters(RemoveMonitoringParametersRequest request);

        /// <summary>
        /// Retrieves monitoring updates based on the specified request.
        /// </summary>
        /// <param name="request">The request containing the parameters for retrieving monitoring updates.</param>
        /// <returns>The result of the monitoring updates.</returns>
        [OperationContract]
        MonitoringResult GetMonitoringUpdates(GetMonitoringUpdatesRequest request);

        /// <summary>
        /// Retrieves monitoring updates based on the specified request with overrun data.
        /// </summary>
        /// <param name="request">The request containing the parameters for retrieving monitoring updates with overrun data.</param>
        /// <returns>The result of the monitoring updates with overrun data.</returns>
        [OperationContract]
        MonitoringResult GetMonitoringUpdatesOverrunData(GetMonitoringUpdatesOverrunDataRequest request);

        /// <summary>
        /// Get the updates of a monitoring group if the overrun flag is set.
        /// </summary>
        /// <param name="request">The request containing the ID of the monitoring group.</param>
        /// <returns>A MonitoringResultWithOverrun representing the updates of a monitoring group.</returns>
        [OperationContract]
        MonitoringResultWithOverrun GetMonitoringUpdatesWithOverrun(GetMonitoringUpdatesRequest request);
        
        /// <summary>
        /// Get the updates of a monitoring group with overrun flag.
        /// </summary>
        /// <param name="request">The request containing the ID of the monitoring group.</param>
        /// <returns>A MonitoringResultWithOverrun representing the updates of a monitoring group with overrun data.</returns>
        [OperationContract]
        MonitoringResultWithOverrun GetMonitoringUpdatesOverrunDataWithOverrun(GetMonitoringUpdatesOverrunDataRequestWithPreRxItemsCnt request);

        /// <summary>
        /// Retrieves the state of a monitoring group.
        /// </summary>
        /// <param name="request">The request containing the ID of the monitoring group.</param>
        /// <returns>A MonitoringGroupStateResult object representing the state of the monitoring group.</returns>
        [OperationContract]
        MonitoringGroupStateResult GetMonitoringGroupState(GetMonitoringGroupStateRequest request);

        /// <summary>
        /// Sets the state of a monitoring group.
        /// </summary>
        /// <param name="request">The request containing the monitoring group ID and state.</param>
        /// <returns>A ServerResult indicating the result of the operation.</returns>
        [OperationContract]
        ServerResult SetMonitoringGroupState(SetMonitoringGroupStateRequest request);

        /// <summary>
        /// Get MonitoringGroup Refreshtime
        /// </summary>
        /// <param name="request">The request containing the monitoring group id</param>
        /// <returns>a MonitoringGroupRefreshTimeResult containing the refreshtime</returns>
        [OperationContract]
        MonitoringGroupRefreshTimeResult GetMonitoringGroupRefreshTime(GetMonitoringGroupRefreshTimeRequest request);
        
        /// <summary>
        /// Set MonitoringGroup Refreshtime
        /// </summary>
        /// <param name="request">The request containing the monitoring group id and the time to be set</param>
        /// <returns>a ServerResult indicating the result of the operation</returns>
        [OperationContract]
        ServerResult SetMonitoringGroupRefreshTime(SetMonitoringGroupRefreshTimeRequest request);
    }
}
