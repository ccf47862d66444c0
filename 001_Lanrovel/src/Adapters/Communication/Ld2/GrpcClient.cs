using System.Configuration;
using Grpc.Core;
using Lanrovel.AdapterProtocol.gRPC.Generated;

namespace Lanrovel.Adapters.Communication.Ld2
{
    /// <summary>
    /// The one gRPC connection of the process to the Ld2 server. The server address comes from the
    /// application setting "Ld2ServerAddress" (host:port), by default this machine. After ShutDown the
    /// next use of Instance opens a new connection.
    /// </summary>
    internal sealed class GrpcClient
    {
        private static readonly object SyncRoot = new object();
        private static GrpcClient instance;
        private readonly Channel channel;

        private GrpcClient()
        {
            this.channel = new Channel(Address, ChannelCredentials.Insecure);
            this.CommunicationService = new Lanrovel.AdapterProtocol.gRPC.Generated.Communication.CommunicationClient(this.channel);
        }

        /// <summary>
        /// Gets or sets the address of the Ld2 server used by the next connection.
        /// </summary>
        internal static string Address { get; set; } = ConfigurationManager.AppSettings["Ld2ServerAddress"] ?? "localhost:50051";

        public static GrpcClient Instance
        {
            get
            {
                lock (SyncRoot)
                {
                    return instance ?? (instance = new GrpcClient());
                }
            }
        }

        public Lanrovel.AdapterProtocol.gRPC.Generated.Communication.CommunicationClient CommunicationService { get; }

        public void ShutDown()
        {
            lock (SyncRoot)
            {
                if (instance == this)
                {
                    instance = null;
                }
            }

            this.channel.ShutdownAsync().Wait();
        }
    }
}
