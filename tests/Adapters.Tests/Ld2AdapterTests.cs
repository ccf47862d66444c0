/*
 * Runs the Ld2 adapter against an in-process gRPC server on loopback. Each test starts the server
 * on a free port, points GrpcClient.Address at it, and creates the adapter, which talks to the
 * server's Communication service. The server answers ping, lists two channels and returns a
 * connection for any address. Both tests shut down the server and the gRPC client channels in
 * finally, so a failed assertion does not leave them running.
 */
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Lanrovel.AdapterProtocol.gRPC.Generated;
using Lanrovel.Adapters.Communication.Ld2;
using Xunit;

namespace Adapters.Tests
{
  public class Ld2AdapterTests
  {
    /// <summary>A loopback Ld2 server that answers ping and reports one channel.</summary>
    private class LoopbackLd2Server : Communication.CommunicationBase
    {
      public override Task<PingResponse> Ping(PingRequest request, ServerCallContext context) =>
        Task.FromResult(new PingResponse { Handle = 7 });

      public override Task<AvailableChannelsResponse> GetAvailableChannels(AvailableChannelsRequest request, ServerCallContext context)
      {
        var response = new AvailableChannelsResponse();
        // Two channels are listed, yet the adapter's search yields a single channel, the one named
        // "EtherCAT".
        response.Channels.Add(new ChannelInfo { Identification = "{EEC24E0F-4726-4215-8869-1C686AD3DEAE}", DisplayName = "EtherCAT", Handle = new ChannelHandle { Value = 3 } });
        response.Channels.Add(new ChannelInfo { Identification = "other", DisplayName = "Other", Handle = new ChannelHandle { Value = 4 } });
        return Task.FromResult(response);
      }

      public override Task<StopApplicationResponse> StopApplication(StopApplicationRequest request, ServerCallContext context) =>
        Task.FromResult(new StopApplicationResponse());

      /// <summary>
      /// The connection echoes the requested channel handle and uses the requested address as its
      /// Id. Every connection gets handle 9.
      /// </summary>
      public override Task<GetConnectionResponse> GetConnection(GetConnectionRequest request, ServerCallContext context) =>
        Task.FromResult(new GetConnectionResponse { HandleChannel = request.HandleChannel, Info = new ConnectionInfo { Id = request.Address, Handle = new ConnectionHandle { Value = 9 } } });
    }

    [Fact]
    public void SearchesTheChannelsOfARunningLd2Server()
    {
      var server = new Server { Services = { Communication.BindService(new LoopbackLd2Server()) } };
      // Port 0 lets the server pick a free port. Add returns the bound port, which the client
      // address below uses.
      var port = server.Ports.Add(new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure));
      server.Start();
      try
      {
        // GrpcClient.Address is static and is set before the adapter is created. Disabled parallel
        // runs keep the two tests from overwriting each other's address.
        GrpcClient.Address = "127.0.0.1:" + port;
        var adapter = new CommunicationAdapterLd2();

        var channel = adapter.SearchAvailableChannels().Single();

        Assert.Equal("EtherCAT", channel.Name);
      }
      finally
      {
        server.ShutdownAsync().Wait();
        // Shuts down every gRPC client channel in the process, including the ones the adapter
        // opened.
        GrpcEnvironment.ShutdownChannelsAsync().Wait();
      }
    }

    [Fact]
    public void CreatingSeveralConnectionsThatAllSucceedReportsNoError()
    {
      var server = new Server { Services = { Communication.BindService(new LoopbackLd2Server()) } };
      var port = server.Ports.Add(new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure));
      server.Start();
      try
      {
        GrpcClient.Address = "127.0.0.1:" + port;
        var adapter = new CommunicationAdapterLd2();
        var channel = adapter.SearchAvailableChannels().Single();

        // The server returns a connection for both addresses, so the result holds two connections,
        // is true and carries no error.
        var result = adapter.CreateMultiConnections(channel, new[] { "ams:/1/", "ams:/2/" });

        Assert.Equal(2, result.ContextObject.Count());
        Assert.True(result.ResultObject);
        Assert.False(result.HasError);
      }
      finally
      {
        server.ShutdownAsync().Wait();
        GrpcEnvironment.ShutdownChannelsAsync().Wait();
      }
    }
  }
}
