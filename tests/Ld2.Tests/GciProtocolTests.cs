/*
 * Checks GCI protocol setup against a device simulated in memory. Each frame the protocol
 * transmits is answered at once by queuing a reply, and the next receive takes it from the queue,
 * so requests and replies pair up in order. Initialization asks for the segment size and the
 * supported services, stores them in the GciInfoContainer, and identifies the device through a
 * detector that always answers "Test". A second call reports that this was already done, and a
 * link subclass runs the same path through its connect.
 */
using System.Collections.Concurrent;
using Lanrovel.Communication.Ld2.Service.Driver.Common;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Factories;
using Lanrovel.Logging;
using Xunit;

namespace Ld2.Tests
{
    public class GciProtocolTests
    {
        [Fact]
        public async Task InitializeNegotiatesSegmentSizeAndServicesThenReadsInBlocks()
        {
            var storage = new GciInfoContainer();
            var protocol = new GciProtocolBlockingFactory(new NoLog(), new Detector())
                .Create(new Config(), new GciDevice(), storage);

            Assert.Equal(ProtocolInitResult.Initialized, await protocol.InitializeAsync("fp"));
            Assert.Equal(512, storage.SegmentSize);
            // Read blocks count as supported because the services reply sets that bit; write
            // blocks do not, as no bit for them is set.
            Assert.True(storage.IsReadBlockSupported);
            Assert.False(storage.IsWriteBlockSupported);
            Assert.True(((ISupportedServices)protocol).IsKnownDevice);
            Assert.Equal(ProtocolInitResult.AlreadyInitialized, await protocol.InitializeAsync("fp"));
        }

        [Fact]
        public async Task LinkConnectsThroughProtocolInitAndProbeRead()
        {
            var link = new TestLink();
            await link.ConnectAsync();
            Assert.True(link.IsConnected);
            Assert.Equal("fp", link.Fingerprint);
        }

        private class TestLink : LinkUsingGci
        {
            public TestLink()
                : base(new NoLog(), new GciProtocolBlockingFactory(new NoLog(), new Detector()), null, new Config())
            {
            }

            protected override IDataTransport Transport { get; } = new GciDevice();

            protected override Task<string> ReadFingerprintAsync() => Task.FromResult("fp");
        }

        /// <summary>Answers GET_SEGMENT_SIZE and GET_SUPPORTED_SERVICES like a device would.</summary>
        private class GciDevice : IDataTransport
        {
            /// <summary>
            /// Replies wait here between transmit and receive; an empty queue gives a
            /// ReadFrameResult with null data instead of blocking.
            /// </summary>
            private readonly ConcurrentQueue<byte[]> replies = new();
            public event EventHandler<ConnectionStateChangedEventArgs> ConnectionChanged { add { } remove { } }
            public ConnectionState State => ConnectionState.Connected;
            public Task DisconnectAsync() => Task.CompletedTask;
            public void Dispose() { }
            public Task<bool> TryConnectAsync() => Task.FromResult(true);

            public Task<ReadFrameResult> ReceiveFrameAsync(int bufferSize, int timeout)
                => Task.FromResult(replies.TryDequeue(out var r) ? new ReadFrameResult(r) : new ReadFrameResult(null, true));

            public Task<WriteFrameResult> TransmitFrameAsync(byte[] data, int timeout)
            {
                // The reply is 28 bytes: an 8-byte header and 20 payload bytes, with 20 written as
                // an int at offset 4. Bytes 0, 1 and 3 echo the request and byte 2 marks it a
                // response. The payload is copied from the request, which must therefore be at
                // least 28 bytes long, before one field is overwritten.
                var reply = new byte[28];
                reply[0] = data[0];
                reply[1] = data[1];
                reply[2] = (byte)GciDirection.Response;
                reply[3] = data[3];
                BitConverter.GetBytes(20).CopyTo(reply, 4);
                Array.Copy(data, 8, reply, 8, 20); // a read echoes index and subindex, value 0
                // Byte 1 carries the service id: a segment-size request gets 512 at offset 8 + 12
                // = 20, and every other request gets the service bits at offset 8 + 8 = 16.
                if (data[1] == (byte)GciServiceId.GetSegmentSize)
                    BitConverter.GetBytes(512).CopyTo(reply, 8 + 12);
                else // P2 bits: ParameterReadBlock and GetSegmentSize
                    BitConverter.GetBytes(0x40000u | 0x80000u).CopyTo(reply, 8 + 8);
                replies.Enqueue(reply);
                return Task.FromResult(new WriteFrameResult());
            }
        }

        private class Detector : IDynamicDetector, IDeviceIdentification
        {
            public string DeviceType => "Test";
            public bool IsEmpty => false;
            public int MaxReadItemsPerBlock => 10;
            public int MaxWriteItemsPerBlock => 10;
            public bool TryGet<T>(out T instance) { instance = default; return false; }
            /// <summary>
            /// Returns itself for any fingerprint, so every device is identified as type Test, with
            /// 10 items per block for reads and writes.
            /// </summary>
            public Task<IDeviceIdentification> IdentifyAsync(string fingerprint, Func<DrvParameter, Task<ReadSingleResult>> readFunction)
                => Task.FromResult<IDeviceIdentification>(this);
        }

        private class Config : IGciConfiguration
        {
            public int GciIdentificationReadTimeout => 1000;
            public int GciIdentificationWaitTimeout => 1000;
            public int GciQueueWaitTimeout => 1000;
            public int ReceiveTimeoutGci => 1000;
            public int ConnectTimeout => 1000;
            public int DisconnectTimeout => 1000;
            public int KeepAliveCycle => 1000;
            public int KeepAliveTimeout => 1000;
            public int ReceiveTimeout => 1000;
            public int TransmitTimeout => 1000;
            public bool UseKeepAlive => false;
        }
    }
}
