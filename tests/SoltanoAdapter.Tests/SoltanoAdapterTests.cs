/*
 * Tests the SOLTANO communication adapter against WCF services hosted in the test on a loopback
 * net.tcp address. Each test picks a free port, opens a ServiceHost on a single service instance,
 * then builds the adapter without its constructor and sets its tracing, lifetime event and service
 * channel through reflection, so the adapter talks to the test host. The read test checks how a
 * signed 16-bit reply becomes an unsigned item value, and the write test checks that a block too
 * large for the binding buffer is split into several requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using Lanrovel.Adapters.Communication.SOLTANO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Soltano.Service.Contracts;
using Xunit;
using Client = Lanrovel.Adapters.Communication.SOLTANO.ServiceReference;

namespace SoltanoAdapter.Tests
{
    // The service side of ReadParameter, with Soltano.Service.Contracts' own data types.
    [ServiceContract(Name = "ISoltanoService")]
    public interface ISoltanoReadService
    {
        /// <summary>
        /// The contract is named ISoltanoService, so the ReadParameter call of the client's
        /// ISoltanoService reaches this operation.
        /// </summary>
        [OperationContract]
        ReadParameterResult ReadParameter(ReadParameterRequest request);
    }

    /// <summary>
    /// A ServiceHost built on an instance needs InstanceContextMode.Single, and the test reads
    /// Received from that same instance.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SoltanoReadService : ISoltanoReadService
    {
        public Parameter Received;

        public ReadParameterResult ReadParameter(ReadParameterRequest request)
        {
            // Keeps the request so the test can check the index, subindex and data type the
            // adapter sent.
            Received = request.Parameter;
            // The service hands a 16-bit register back signed.
            return new ReadParameterResult(request.Parameter, (short)-2) { Success = true };
        }
    }

    // The service side of WriteParameter and WriteParameters: every write succeeds.
    [ServiceContract(Name = "ISoltanoService")]
    public interface ISoltanoWriteService
    {
        [OperationContract]
        Client.WriteParameterResult WriteParameter(Client.WriteParameterRequest request);

        [OperationContract]
        Client.WriteParametersResult WriteParameters(Client.WriteParametersRequest request);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SoltanoWriteService : ISoltanoWriteService
    {
        /// <summary>
        /// Counts only WriteParameters calls, one per segment of a block write.
        /// </summary>
        public int Requests;

        public Client.WriteParameterResult WriteParameter(Client.WriteParameterRequest request)
            => new Client.WriteParameterResult { Parameter = request.Parameter, Success = true };

        public Client.WriteParametersResult WriteParameters(Client.WriteParametersRequest request)
        {
            Requests++;
            // Answers each parameter of the request with a success.
            return new Client.WriteParametersResult { Success = true, WriteResults = request.ParameterValues.Keys.Select(p => new Client.WriteParameterResult { Parameter = p, Success = true }).ToArray() };
        }
    }

    public class SoltanoAdapterTests
    {
        [Fact]
        public void ReadsAParameterThroughTheWcfService()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Port 0 yields a free port; the listener is stopped again so the service host can
            // bind it.
            listener.Stop();
            string address = $"net.tcp://127.0.0.1:{port}/SOLTANOService";

            var service = new SoltanoReadService();
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(ISoltanoReadService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            try
            {
                // The adapter's constructor starts a Windows service before it connects; here it
                // is joined to the loopback host instead.
                var adapter = (CommunicationAdapterSoltano)FormatterServices.GetUninitializedObject(typeof(CommunicationAdapterSoltano));
                // The adapter's constructor never ran, so its finalizer is suppressed.
                GC.SuppressFinalize(adapter);
                var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                // Fills by reflection the tracing field, the lifetime event and the service
                // channel, the last one opened on the loopback host.
                typeof(CommunicationAdapterSoltano).GetField("_tracing", flags).SetValue(adapter, SystemManager.GetTracing(adapter));
                typeof(CommunicationAdapterSoltano).GetField("<RefreshLifetimeEvent>k__BackingField", flags).SetValue(adapter, new AutoResetEvent(false));
                var factory = new ChannelFactory<Client.ISoltanoService>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
                typeof(CommunicationAdapterSoltano).GetField("<Service>k__BackingField", flags).SetValue(adapter, factory.CreateChannel());

                var channel = new ChannelSoltano(adapter, "{9C4DFAE0-AD00-48DE-8CAD-741CD7D8ED21}");
                var connection = new ConnectionSoltano(channel, "Simulation-1");
                var definition = new ItemDefinitionSoltano(connection, 0x2000, 3, ItemDataType.UInt16);

                IResult<IItemDefinition, object> result = adapter.Read(channel, definition);

                Assert.Null(result.ErrorObject);
                // -2 as a 16-bit value is 0xFFFE, so the UInt16 item reads 65534.
                Assert.Equal((ushort)65534, result.ResultObject);
                Assert.Equal(0x2000, service.Received.Index);
                Assert.Equal(3, service.Received.SubIndex);
                // 18 is the data type the adapter sends for ItemDataType.UInt16.
                Assert.Equal(18, service.Received.DataType);
                factory.Close();
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void WritesThatTheServiceCompletesAreReportedAsSucceeded()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = $"net.tcp://127.0.0.1:{port}/SOLTANOService";

            var service = new SoltanoWriteService();
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(ISoltanoWriteService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            try
            {
                var adapter = (CommunicationAdapterSoltano)FormatterServices.GetUninitializedObject(typeof(CommunicationAdapterSoltano));
                GC.SuppressFinalize(adapter);
                var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                typeof(CommunicationAdapterSoltano).GetField("_tracing", flags).SetValue(adapter, SystemManager.GetTracing(adapter));
                typeof(CommunicationAdapterSoltano).GetField("<RefreshLifetimeEvent>k__BackingField", flags).SetValue(adapter, new AutoResetEvent(false));
                var factory = new ChannelFactory<Client.ISoltanoService>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
                typeof(CommunicationAdapterSoltano).GetField("<Service>k__BackingField", flags).SetValue(adapter, factory.CreateChannel());

                var channel = new ChannelSoltano(adapter, "{9C4DFAE0-AD00-48DE-8CAD-741CD7D8ED21}");
                var connection = new ConnectionSoltano(channel, "Simulation-1");
                var first = new ItemDefinitionSoltano(connection, 0x2000, 3, ItemDataType.UInt16);
                var second = new ItemDefinitionSoltano(connection, 0x2001, 3, ItemDataType.UInt16);

                // A single write goes through WriteParameter, which the service does not count.
                IResult<IItemDefinition, bool> single = adapter.Write(channel, first, (ushort)7);
                Assert.True(single.ResultObject);

                // A buffer that holds one value but not two: the block is written in two segments.
                var oneValue = new Client.WriteParametersRequest { ParameterValues = new Dictionary<Client.Parameter, object> { { first.ServiceParameter, (ushort)7 } } };
                // GetMessageSize gives the size of a request with one value; a buffer one byte
                // larger holds that request but not one with two values.
                long oneValueSize = (long)typeof(CommunicationAdapterSoltano).GetMethod("GetMessageSize", flags).Invoke(adapter, new object[] { oneValue });
                typeof(CommunicationAdapterSoltano).GetField("bindingBufferSize", flags).SetValue(adapter, (int)oneValueSize + 1);
                var block = adapter.Write(channel, new Dictionary<IItemDefinition, object> { { first, (ushort)7 }, { second, (ushort)8 } });

                // Two WriteParameters requests were made, one per segment with one value each.
                Assert.Equal(2, service.Requests);
                // Both items report success.
                Assert.Equal(new[] { true, true }, block.Select(r => r.ResultObject));
                factory.Close();
            }
            finally
            {
                host.Close();
            }
        }
    }
}
