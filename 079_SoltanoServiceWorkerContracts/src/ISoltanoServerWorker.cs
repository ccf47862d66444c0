/*
 * Declares the operations a server worker exposes, each taking one request object and returning a
 * typed result or nothing. The members cover client registration and lifetime, channels and
 * scanning, device configuration, connections, single and batch parameter reads and writes,
 * monitoring groups with their state and refresh time, and void listing calls. Calls that
 * register, open, create or add return a HandleResult, and the matching unregister, close and
 * remove calls return a ServerResult.
 */
using System;
using System.Collections.Generic;
using Soltano.Service.Contracts;

namespace Soltano.Service.Worker.Contracts
{
    public interface ISoltanoServerWorker
    {
        HandleResult RegisterClient(RegisterClientRequest request);
        /// <summary>
        /// Callers that omit the flag pass true. As with every optional parameter here, the default
        /// applied is the one declared on the static type used at the call site, so calls made
        /// through this interface get this value even if an implementation declares another.
        /// </summary>
        ServerResult UnregisterClient(UnregisterClientRequest request,
                                      Boolean terminateCheckClientLifetimeThread = true);
        ServerResult ClientLifetime(ClientLifetimeRequest request);
        void SetClientInfo(SetClientInfoRequest request);
        void DeleteClientInfo(DeleteClientInfoRequest request);
        void OnStart();
        void SetInterface(ISoltanoServiceInterface serviceInterface);
        HandleResult OpenChannel(OpenChannelRequest request);
        ServerResult CloseChannel(CloseChannelRequest request);
        ScanResult Scan(ScanRequest request);
        ScanResultExtended ScanExtended(ScanRequest request);
        ServerResult ConfigureDevice(ConfigureDeviceRequest request);
        HandleResult OpenConnection(OpenConnectionRequest request);
        OpenConnectionsResult OpenConnections(OpenConnectionsRequest request);
        ServerResult CloseConnection(CloseConnectionRequest request);
        CloseConnectionsResult CloseConnections(CloseConnectionRequests request);
        ReadParameterResult ReadParameter(ReadParameterRequest request);
        /// <summary>
        /// Omitting the fill limit passes Int32.MaxValue, the largest value the parameter can hold,
        /// so any smaller limit has to be passed explicitly.
        /// </summary>
        ReadParametersResult ReadParameters(ReadParametersRequest request,
                                            Int32 bindingBufferFillLimit = Int32.MaxValue);
        ReadParametersResult ReadParametersOverrunData(ReadParametersOverrunDataRequest request,
                                                       Int32 bindingBufferFillLimit = Int32.MaxValue);
        WriteParameterResult WriteParameter(WriteParameterRequest request);
        WriteParametersResult WriteParameters(WriteParametersRequest request);
        HandleResult CreateMonitoringGroup(CreateMonitoringGroupRequest request);
        ServerResult CloseMonitoringGroup(CloseMonitoringGroupRequest request);
        HandleResult AddMonitoringParameter(AddMonitoringParameterRequest request);
        AddMonitoringParametersResult AddMonitoringParameters(AddMonitoringParametersRequest request);
        ServerResult RemoveMonitoringParameter(RemoveMonitoringParameterRequest request);
        RemoveMonitoringParametersResult RemoveMonitoringParameters(RemoveMonitoringParametersRequest request);
        MonitoringResultWithOverrun GetMonitoringUpdatesWithOverrun(GetMonitoringUpdatesRequest request,
                                                                    Int32 bindingBufferFillLimit = Int32.MaxValue);
        MonitoringResultWithOverrun GetMonitoringUpdatesOverrunData(GetMonitoringUpdatesOverrunDataRequest request,
                                                                    Int32 bindingBufferFillLimit = Int32.MaxValue);
        /// <summary>
        /// This overload differs from the previous one only by its request type, so the compiler
        /// chooses between them from the argument's static type.
        /// </summary>
        MonitoringResultWithOverrun GetMonitoringUpdatesOverrunData(GetMonitoringUpdatesOverrunDataRequestWithPreRxItemsCnt request,
                                                                    Int32 bindingBufferFillLimit = Int32.MaxValue);
        MonitoringGroupStateResult GetMonitoringGroupState(GetMonitoringGroupStateRequest request);
        ServerResult SetMonitoringGroupState(SetMonitoringGroupStateRequest request);
        MonitoringGroupRefreshTimeResult GetMonitoringGroupRefreshTime(GetMonitoringGroupRefreshTimeRequest request);
        ServerResult SetMonitoringGroupRefreshTime(SetMonitoringGroupRefreshTimeRequest request);
        /// <summary>
        /// The List calls return nothing, so whatever they produce is not handed back to the
        /// caller; RegisteredClients is the only client listing here returned as data.
        /// </summary>
        void ListClients();
        IEnumerable<String> RegisteredClients
            { get; }
        void ListDrivers();
        void ListChannels();
        void ListConnections();
        void ListMonitoringGroups();
        void ListParametersInMonitoringGroup(ListParametersInMonitoringGroupRequest request);
        AvailableDriversResult GetAvailableDrivers(GetAvailableDriversRequest request);
    }
}
