/*
 * Checks that a client whose data-changed pipe is never read is passed to the drop callback, which
 * is dropped.Add here, so the test can see which clients Pipes drops.
 */
using Lanrovel.AdapterProtocol.gRPC.Generated;
using Lanrovel.Communication.Ld2.Server.Services;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Logging;
using Xunit;

namespace Ld2.Tests
{
    public class PipesTests
    {
        [Fact]
        public void ClientThatStopsReadingIsDroppedWhenItsPipeIsFull()
        {
            var dropped = new List<ClientHandle>();
            var client = new ClientHandle(3);
            var pipes = new Pipes(dropped.Add, client, new NoLog());

            // The loop runs from 0 through 10,000 inclusive, so it makes 10,001 writes and no
            // reads; the test counts on that being more than the pipe holds.
            for (var i = 0; i <= 10_000; i++)
                pipes.DataChangedPipe.Writer.TryWrite(new ItemDataChangeResponse());

            Assert.Contains(client, dropped);
        }
    }
}
