/*
 * Runs two transfer processes through the data transfer manager loaded from the tests' folder and
 * checks how each ends. Transfer is a minimal ITransfer whose Fails flag chooses between success
 * and a thrown exception; Handler records error messages and sets an event when the process
 * finishes, which the test waits on for at most ten seconds. The first process holds two
 * succeeding transfers, the second one succeeding and one failing transfer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Model.Device;
using Xunit;

namespace ApplicationLoader.Tests
{
    public class DataTransferTests
    {
        private class Transfer : ITransfer
        {
            public bool Fails;
            public IDevice Device => null;
            /// <summary>
            /// Initialized until Execute runs, then Running, then Successful, or Failed just before
            /// the exception is thrown; Abort sets Aborted from any state.
            /// </summary>
            public TransferState State { get; private set; } = TransferState.Initialized;
            public bool IsSequential => true;
            public void Execute(ITransferMessageHandler messageHandler)
            {
                State = TransferState.Running;
                if (Fails)
                {
                    State = TransferState.Failed;
                    // The manager is expected to catch this and pass its message to NotifyError,
                    // which is why the test compares the error list with "device refused".
                    throw new InvalidOperationException("device refused");
                }

                State = TransferState.Successful;
            }

            public void Abort() => State = TransferState.Aborted;
        }

        private class Handler : ITransferMessageHandler
        {
            public readonly List<string> Errors = new List<string>();
            /// <summary>
            /// Set only by NotifyProcessFinished; the test blocks on it instead of assuming Start
            /// returns after the transfers are done.
            /// </summary>
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public void NotifyProgress(ITransfer transfer, int current, int max, string message) { }
            /// <summary>
            /// The test reads this list only after Done is set.
            /// </summary>
            public void NotifyError(ITransfer transfer, string message) => Errors.Add(message);
            public void NotifyFinished(ITransfer transfer) { }
            public void NotifyProcessFinished(ITransferProcess transferProcess) => Done.Set();
            public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false) { }
            public void NotifyAborting(ITransferProcess transferProcess) { }
        }

        // The download's transfers run on the data transfer manager the program loads: each runs
        // on its own worker, a transfer's exception is reported as an error, and the process
        // counts as successful only when every transfer ended successful.
        [Fact]
        public void TransferProcessRunsItsTransfersAndReportsTheOutcome()
        {
            SystemManager.LoadImplementations(System.IO.Path.GetDirectoryName(typeof(ApplicationLoader.Tests.TestFolder).Assembly.Location), ex => { });
            SystemManager.Startup();
            var manager = SystemManager.GetService<IDataTransferManager>();

            var good = manager.CreateTransferProcess();
            manager.Add(good, new Transfer());
            manager.Add(good, new Transfer());
            var handler = new Handler();
            manager.Start(good, handler);
            // Wait returns false after 10000 ms, failing the test instead of hanging it.
            Assert.True(handler.Done.Wait(10000));
            Assert.True(good.Successful);
            Assert.Empty(handler.Errors);

            var bad = manager.CreateTransferProcess();
            manager.Add(bad, new Transfer());
            manager.Add(bad, new Transfer { Fails = true });
            // A fresh handler, so Done and Errors start empty for the second process.
            handler = new Handler();
            manager.Start(bad, handler);
            Assert.True(handler.Done.Wait(10000));
            Assert.False(bad.Successful);
            Assert.Equal(new[] { "device refused" }, handler.Errors);
        }
    }
}
