/*
 * Checks that the 9400 logbook strategy, once its library is registered and named in the device's
 * LXD, reads log lines over a faked GCI manager until a line with no data. The fake answers every
 * call by method name. Index 0 and 1 return error codes 0x100 + index and timestamps 5000 + index,
 * and any index from 2 up returns a line whose members are all null, which the fake turns into
 * zeros. The test then expects two items and expects the last reported state to be Completed.
 */
using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Implementations.Device;
using Lanrovel.Model.Device;
using Lanrovel.StrategyLibrary.Device9400.Logbook;
using Xunit;

namespace Strategies.Tests
{
    public class Device9400LogbookTests
    {
        /// <summary>
        /// The 9400 strategy library is loaded as the loaders load every *StrategyLibrary*.dll; the
        /// LXD of a 9400 names its logbook strategy; the strategy reads the logbook over GCI until
        /// the all-zero line.
        /// </summary>
        [Fact]
        public void LogbookOfA9400IsReadOverGciUntilTheEmptyLine()
        {
            // Registration has to come before the strategy manager looks up the name given in the
            // LXD.
            SystemManager.RegisterStrategyComponents(typeof(LogbookReaderDevice9400).Assembly);
            SystemManager.RegisterInstance<IGciManager>(Fake<IGciManager>.Create((method, args) =>
            {
                switch (method)
                {
                    case "GetGciConnection": return Fake<IGciConnection>.Create();
                    case "GetLogLineByIndex":
                        // The index arrives boxed as a ushort, so it is unboxed as ushort first; a
                        // direct cast to uint would throw InvalidCastException.
                        var index = (uint)(ushort)args[1];
                        return Fake<IGetLogLineByIndexResult>.Create((member, none) =>
                            index >= 2 ? null : member == "get_ErrorCode" ? 0x100 + index : member == "get_RtcTimestampS" ? 5000 + index : (object)null);
                    // For the first entry this gives "Error 256" followed by a NUL; the assertion
                    // below expects the item text without the NUL.
                    case "GetLogText": return Fake<IGetLogTextResult>.Create((member, none) => "Error " + args[1] + "\0");
                    default: return null;
                }
            }));
            SystemManager.RegisterInstance<IParameterCommunication>(Fake<IParameterCommunication>.Create());
            var device = Fake<IDevice>.Create();
            var lxd = new LXDDevice(new LXD());
            // This entry is what lets GetStrategy<ILogbookStrategy> find LogbookReaderDevice9400
            // for the device.
            new LXDAdapterUsing(lxd).AddService("ILogbookStrategy", "LogbookReaderDevice9400");
            // Every description lookup returns this one LXD, whatever device is asked for.
            var manager = new DeviceStrategyManager { LxdDescriptionManager = Fake<ILxdDescriptionManager>.Create((method, args) => lxd) };
            var states = new List<LogbookReaderState>();
            // Each state change is recorded, and the test checks only the last one.
            var observer = Fake<ILogbookReaderObserver>.Create((method, args) => { if (method == "OnStateChanged") states.Add((LogbookReaderState)args[0]); return null; });

            var logbook = manager.GetStrategy<ILogbookStrategy>(device).Read(observer);

            // One item for each of indexes 0 and 1; index 2 is the empty line and adds no item.
            Assert.Equal(2, logbook.Items.Count);
            Assert.Equal("Error 256", logbook.Items[0].Text);
            Assert.Equal(LogbookReaderState.Completed, states[states.Count - 1]);
        }
    }
}
