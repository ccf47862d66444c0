/*
 * Tests the 8400 logbook strategy against a fake parameter communication. A byte written to code
 * 171 selects an entry, and every byte array read returns entries[selected]. Entry builds 20-byte
 * entries: byte 4 set to 1, the error number at offset 8 and the seconds at offset 12.
 * Registrations go straight into SystemManager and are not undone by this class.
 */
using System;
using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Implementations.Device;
using Lanrovel.Model.Device;
using Lanrovel.StrategyLibrary.Device8400.Logbook;
using Xunit;

namespace DeviceDescriptionData.Tests
{
    public class Device8400LogbookTests
    {
        /// <summary>
        /// The 8400 strategy library is registered as the loaders register every *StrategyLibrary*.dll;
        /// the LXD of an 8400 names its logbook strategy; the strategy selects each entry through
        /// code 171, reads it from code 167 and stops at the all-zero entry, taking the error texts
        /// from the LXD's error list.
        /// </summary>
        [Fact]
        public void LogbookOfAn8400IsReadEntryByEntryUntilTheEmptyEntry()
        {
            // The third entry has number and seconds zero, and the read yields two items, so the
            // strategy stops there.
            var entries = new[] { Entry(0x18030005, 3725), Entry(0x08030005, 4000), Entry(0, 0) };
            byte selected = 0;
            var lxd = new LXDDevice(new LXD());
            // Text for error 0x30005, which the first entry, 0x18030005, shows as "Overvoltage".
            new LXDError(new LXDErrorList(lxd)) { Number = 0x30005, CDATA = "Overvoltage" };
            new LXDAdapterUsing(lxd).AddService("ILogbookStrategy", "LogbookReaderDevice8400");
            // Registers the assembly that holds LogbookReaderDevice8400, so the name in the LXD
            // can be resolved.
            SystemManager.RegisterStrategyComponents(typeof(LogbookReaderDevice8400).Assembly);
            SystemManager.RegisterInstance<ILxdDescriptionManager>(Fake<ILxdDescriptionManager>.Create((method, args) => lxd));
            SystemManager.RegisterInstance<IParameterManager>(Fake<IParameterManager>.Create());
            SystemManager.RegisterInstance<IParameterCommunication>(Fake<IParameterCommunication>.Create((method, args) =>
            {
                var code = (CodeId)args[1];
                switch (method)
                {
                    case "WriteByte":
                        // The byte written to code 171 becomes the index into entries for the next
                        // read; writes to other codes only report success.
                        if (code.Code == 171) selected = (byte)args[2];
                        return new Result<ParameterId, bool>(code, true);
                    case "ReadByteArray": return new Result<ParameterId, byte[]>(code, entries[selected]);
                    default: return null;
                }
            }));
            var manager = new DeviceStrategyManager { LxdDescriptionManager = Fake<ILxdDescriptionManager>.Create((method, args) => lxd) };
            var states = new List<LogbookReaderState>();
            var observer = Fake<ILogbookReaderObserver>.Create((method, args) => { if (method == "OnStateChanged") states.Add((LogbookReaderState)args[0]); return null; });

            var logbook = manager.GetStrategy<ILogbookStrategy>(Fake<IDevice>.Create()).Read(observer);

            Assert.Equal(2, logbook.Items.Count);
            Assert.Equal("Overvoltage", logbook.Items[0].Text);
            // 3725 seconds is 1 hour, 2 minutes and 5 seconds, shown as "00001.02.05".
            Assert.Equal("00001.02.05", logbook.Items[0].Values[6]);
            Assert.Equal("06.0003.00005", logbook.Items[0].Values[7]);
            // After reading, the last state reported is Idle.
            Assert.Equal(LogbookReaderState.Idle, states[states.Count - 1]);
        }

        private static byte[] Entry(uint errorNumber, uint seconds)
        {
            var entry = new byte[20];
            entry[4] = 1;
            BitConverter.GetBytes(errorNumber).CopyTo(entry, 8);
            BitConverter.GetBytes(seconds).CopyTo(entry, 12);
            return entry;
        }
    }
}
