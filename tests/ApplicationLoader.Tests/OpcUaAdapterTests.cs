using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Lanrovel.Adapters.Communication.OpcUa;
using Lanrovel.Adapters.Communication.SOLTANO;
using Lanrovel.ApplicationLoader;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Certificates.Contracts;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Xunit;

namespace ApplicationLoader.Tests
{
    public class OpcUaAdapterTests
    {
        // The loader's environment registers the OPC UA adapter (002) and the Soltano adapter
        // (405) beside the others. The OPC UA adapter looks for its client implementations in the
        // DLLs of the application folder, which is the test host's folder here: it finds none, so
        // it offers no channel (and the device search of the other tests goes on without it).
        [Fact]
        public void LoaderRegistersTheOpcUaAndSoltanoAdapters()
        {
            TrySystem.Start();
            using (var handler = new BatchHandler())
            {
                handler.InitEnvironment();
                var adapters = SystemManager.GetService<ICommunicationAdapterPool>().RegisteredAdapters.ToList();
                Assert.Contains(adapters, a => a is CommunicationAdapterSoltano);
                var opcUa = adapters.OfType<CommunicationAdapterOpcUa>().Last();
                Assert.Empty(opcUa.SearchAvailableChannels());
            }
        }

        // In the loader's own folder (here: an application domain based in the tests' folder,
        // where the build copies 599 beside 002) the adapter finds the controller engineering
        // interface of 599 and offers one channel named after it. No part implements the
        // certificates manager; the one handed over here answers nothing.
        [Fact]
        public void InTheApplicationFolderTheChannelIsTheEngineeringInterfaceClient()
        {
            Assert.Equal(
                "EngineeringInterface:EASY OPC UA|EASY OPC UA|Lanrovel.OpcUaClient.ControllerEngineeringInterface.ControllerEngineeringInterface|closed|made once",
                InApplicationFolder(probe => probe.Channel()));
        }

        // Opening the channel initialises the client, and the client stack refuses without a
        // licence: the open fails with the reason, the channel stays closed, and a scan behind a
        // closed channel finds no devices.
        [Fact]
        public void OpeningTheOpcUaChannelFailsWithoutALicenceAndItFindsNoDevices()
        {
            Assert.Equal(
                "error: The OPC UA client 'EASY OPC UA' could not be initialised.|closed|0 devices|closed",
                InApplicationFolder(probe => probe.OpenAndScan()));
        }

        private static string InApplicationFolder(Func<Probe, string> check)
        {
            var folder = Path.GetDirectoryName(typeof(Probe).Assembly.Location);
            var domain = AppDomain.CreateDomain("Loader folder", null, new AppDomainSetup { ApplicationBase = folder });
            try
            {
                var probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                return check(probe);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>The OPC UA adapter as the loader creates it, in the domain of the application folder.</summary>
        public class Probe : MarshalByRefObject
        {
            private readonly CommunicationAdapterOpcUa adapter = new CommunicationAdapterOpcUa((ICertificatesManager)new NoCertificates().GetTransparentProxy());

            public string Channel()
            {
                var channel = Assert.IsType<OpcUaChannel>(Assert.Single(this.adapter.SearchAvailableChannels()));
                Assert.Same(this.adapter, channel.CommunicationAdapter);
                return string.Join("|",
                    channel.Id,
                    channel.Name,
                    channel.UaClientInterface.GetType().FullName,
                    channel.IsOpen ? "open" : "closed",
                    ReferenceEquals(channel, this.adapter.SearchAvailableChannels().Single()) ? "made once" : "made again");
            }

            public string OpenAndScan()
            {
                var channel = (OpcUaChannel)this.adapter.SearchAvailableChannels().Single();
                var opened = this.adapter.Open(channel);
                string result = (opened.HasError ? "error: " + opened.ErrorObject : "opened") + "|" + (channel.IsOpen ? "open" : "closed");

                channel.ScanPath = "IPC:10_166_240_45.Enp1s0.0.Lanrovel_ETH_9400_EtherCAT";
                result += "|" + this.adapter.SearchAvailableConnections(channel).Count + " devices";

                // Closing a channel that never opened leaves it closed.
                this.adapter.Close(channel);
                return result + "|" + (channel.IsOpen ? "open" : "closed");
            }
        }

        /// <summary>A certificates manager without stores or certificates.</summary>
        private class NoCertificates : RealProxy
        {
            public NoCertificates() : base(typeof(ICertificatesManager))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(null, null, 0, null, call);
            }
        }
    }
}
