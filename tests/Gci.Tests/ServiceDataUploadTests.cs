/*
 * Tests the service data upload end to end over GciSystem. Each test builds a device whose
 * description menu, parameter reads and logbook strategy are mocked, runs the upload transfer
 * through the real data transfer manager, and waits until the process ends. The first test checks
 * which parameters are read and the lines of the written file. The second checks that a failed
 * logbook read fails the transfer but keeps the parameter values already read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Gci.Tests
{
    public class ServiceDataUploadTests
    {
        /// <summary>
        /// A logbook with two columns; their display texts form the Time;Error line of the file.
        /// </summary>
        private class Logbook : LogbookBase
        {
            public override ReadOnlyCollection<LogbookColumn> Columns =>
                new ReadOnlyCollection<LogbookColumn>(new[] { new LogbookColumn("time", "Time"), new LogbookColumn("code", "Error") });
        }

        /// <summary>
        /// Only the end of the whole process matters: Done is set there so that Upload can wait on
        /// it, and every other notice is ignored.
        /// </summary>
        private class Handler : ITransferMessageHandler
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

            public void NotifyProgress(ITransfer transfer, int current, int max, string message) { }

            public void NotifyError(ITransfer transfer, string message) { }

            public void NotifyFinished(ITransfer transfer) { }

            public void NotifyProcessFinished(ITransferProcess transferProcess) => Done.Set();

            public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false) { }

            public void NotifyAborting(ITransferProcess transferProcess) { }
        }

        /// <summary>
        /// Adds a named submenu under parent with one code reference per code, each with subcode 0.
        /// </summary>
        private static void AddMenu(LXDElement parent, string text, params int[] codes)
        {
            LXDSubMenu menu = parent.CreateChild<LXDSubMenu>();
            menu.CreateChild<LXDLocalizedElement>(LXDSubMenu.LXD_NAME).CDATA = text;
            foreach (int number in codes)
            {
                LXDCodeRef code = menu.CreateChild<LXDCodeRef>();
                code.Number = number;
                code.SubCode = 0;
            }
        }

        /// <summary>
        /// A device whose description menu has an identification menu (C150 and C152 in "Device",
        /// C151 in "All parameters") and a motor menu (C87); C152 cannot be read. Its logbook strategy
        /// reads one entry and reports the state given.
        /// </summary>
        private static IDevice CreateDevice(LogbookReaderState readState, List<IEnumerable<IParameter>> reads)
        {
            // The setups below go on the shared GciSystem doubles, keyed to this device object
            // wherever the call takes one.
            IDevice device = GciSystem.CreateDevice(new GciDevice());
            var lxd = new LXDDevice(null);
            LXDMenu menu = lxd.CreateChild<LXDMenu>();
            LXDSubMenu identification = menu.CreateChild<LXDSubMenu>();
            identification.CreateChild<LXDLocalizedElement>(LXDSubMenu.LXD_NAME).CDATA = "Identification";
            AddMenu(identification, "Device", 150, 152);
            AddMenu(identification, "All parameters", 151);
            AddMenu(menu, "Motor", 87);
            GciSystem.LxdDescriptionManager.Setup(m => m.GetLxd(device)).Returns(lxd);

            // There are doubles for all four codes, so GetParameters also returns C87 and C151,
            // which the first test expects the upload to leave out.
            var parameters = new[] { 87, 150, 151, 152 }.Select(code =>
            {
                var parameter = new Mock<ICodeParameter>();
                parameter.Setup(p => p.Code).Returns(code);
                parameter.Setup(p => p.DisplayName).Returns("C" + code);
                return parameter.Object;
            }).ToList();
            GciSystem.ParameterManager.Setup(m => m.GetParameters(device)).Returns(new ReadOnlyCollection<IParameter>(parameters));
            // Matches a read only when every parameter is one of these four. Each matched read is
            // logged in reads, and every result carries the value text E84AVSCE.
            GciSystem.ParameterManager.Setup(m => m.Read(It.Is<IEnumerable<IParameter>>(p => p.All(parameters.Contains)), ParameterValueDataSource.Device))
                .Returns((IEnumerable<IParameter> read, ParameterValueDataSource? source) =>
                {
                    reads.Add(read.ToList());
                    return new ReadOnlyCollection<IParameterResult>(read.Select(parameter =>
                    {
                        var value = new Mock<IParameterValue>();
                        value.Setup(v => v.Parameter).Returns(parameter);
                        value.Setup(v => v.ValueText).Returns("E84AVSCE");
                        var result = new Mock<IParameterResult>();
                        result.Setup(r => r.Parameter).Returns(parameter);
                        // Only C152 reports an error, so its line in the file shows the error text
                        // in place of the value.
                        result.Setup(r => r.HasError).Returns(parameter.DisplayName == "C152");
                        result.Setup(r => r.Error).Returns("No answer");
                        result.Setup(r => r.ParameterValue).Returns(value.Object);
                        return result.Object;
                    }).ToList());
                });

            var item = new Mock<ILogbookItem>();
            item.Setup(i => i.Values).Returns(new ReadOnlyCollection<string>(new[] { "12:00", "OC1" }));
            var logbook = new Logbook();
            logbook.AddItem(item.Object);
            var strategy = new Mock<ILogbookStrategy>();
            strategy.Setup(s => s.Read(It.IsAny<ILogbookReaderObserver>())).Returns((ILogbookReaderObserver observer) =>
            {
                // The state passed in decides the outcome: Finished lets the upload succeed, while
                // Failed makes it fail in the second test.
                observer.OnStateChanged(readState, string.Empty, null);
                return logbook;
            });
            GciSystem.DeviceStrategyManager.Setup(m => m.GetStrategy<ILogbookStrategy>(device)).Returns(strategy.Object);
            return device;
        }

        /// <summary>
        /// Runs the upload as a process with one transfer and blocks until NotifyProcessFinished.
        /// The test fails if that takes longer than 10000 ms, which is 10 seconds. The process's
        /// Successful flag comes back through the out parameter.
        /// </summary>
        private static IServiceDataUploadTransfer Upload(IDevice device, out bool successful)
        {
            IServiceDataUploadTransfer transfer = GciSystem.Get<IServiceDataUpload>().GetServiceDataUploadTransfer(device);
            var manager = GciSystem.Get<IDataTransferManager>();
            ITransferProcess process = manager.CreateTransferProcess();
            manager.Add(process, transfer);
            var handler = new Handler();
            manager.Start(process, handler);
            Assert.True(handler.Done.Wait(10000));
            successful = process.Successful;
            return transfer;
        }

        [Fact]
        public void UploadReadsTheIdentificationParametersAndTheLogbookIntoTheServiceDataFile()
        {
            var reads = new List<IEnumerable<IParameter>>();
            IDevice device = CreateDevice(LogbookReaderState.Finished, reads);

            IServiceDataUploadTransfer transfer = Upload(device, out bool successful);
            // GetTempFileName creates an empty file, which WriteServiceDataFile then fills.
            string file = Path.GetTempFileName();
            GciSystem.Get<IServiceDataUpload>().WriteServiceDataFile(transfer, file);

            Assert.True(successful);
            // Only the identification menu is read, without its "All parameters" menu.
            Assert.Equal(new[] { "C150", "C152" }, Assert.Single(reads).Select(p => p.DisplayName));
            // Parameter lines come first, as name;value or name;error, then the logbook's column
            // line and its entries.
            Assert.Equal(new[] { "C150;E84AVSCE", "C152;No answer", "Time;Error", "12:00;OC1" }, File.ReadAllLines(file));
            File.Delete(file);
        }

        [Fact]
        public void FailedLogbookReadFailsTheUploadButKeepsTheParameters()
        {
            IDevice device = CreateDevice(LogbookReaderState.Failed, new List<IEnumerable<IParameter>>());

            IServiceDataUploadTransfer transfer = Upload(device, out bool successful);

            Assert.False(successful);
            Assert.Equal(TransferState.Failed, transfer.State);
            // ParameterValues lacks C152, whose read reported an error, while C150 stays even
            // though the logbook read failed.
            Assert.Equal("C150", Assert.Single(transfer.ParameterValues).Parameter.DisplayName);
        }
    }
}
