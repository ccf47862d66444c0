/*
 * Runs the IO-Link identification strategy through the device strategy manager, with every service
 * it calls replaced by a Fake proxy, and checks which terminals end up with a device description.
 * Online reads are answered from a table keyed by index and subindex. Description lookups record
 * the vendor and device IDs they receive. The strategy fills the found dictionary, which it
 * reaches through the identification result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorsaVo;
using Engineering.StrategyLibrary.IoLink;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.Device;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Xunit;
using IIdentification = Lanrovel.Engineering.Device.Contracts.Strategies.IIdentification;

namespace IoLinkStrategies.Tests
{
    /// <summary>
    /// The IO-Link strategy library (054) as the identification service uses it: the library is
    /// registered, the description's LXD names its identification strategy, and the strategy,
    /// being an IIoLinkIdentification, adds the sensors found at the application I/O terminals.
    /// </summary>
    public class IoLinkIdentificationTests
    {
        /// <summary>
        /// Terminal 1 (selection 34) checks the configured IDs; terminal 2 (18) reads the sensor's
        /// IDs; terminal 3 (34 is no IO-Link there) is skipped; terminal 4 (3, generic) reads
        /// zero IDs from the sensor and falls back to the configured ones.
        /// </summary>
        [Fact]
        public void SensorsAtTheApplicationIoTerminalsAreIdentified()
        {
            // Registers the strategy classes from the library's assembly, so the strategy name in
            // the LXD can be resolved.
            SystemManager.RegisterStrategyComponents(typeof(IdDevIndex2000WithIoLink).Assembly);
            // Each key is the index in hex, then the subindex. Subindexes 10 to 13 of 2620 hold
            // the selection for each terminal. 2501, 2502 and 2504 hold the flags and IDs
            // described in the test's summary. Any key not listed reads as zero.
            var values = new Dictionary<string, object>
            {
                ["2620/10"] = (byte)34, ["2620/11"] = (byte)18, ["2620/12"] = (byte)34, ["2620/13"] = (byte)3,
                ["2501/13"] = (byte)1, ["2501/11"] = (ushort)310, ["2501/12"] = 0x100u,
                ["2502/13"] = (byte)0, ["2502/1"] = (ushort)311, ["2502/2"] = 0x200u,
                ["2504/13"] = (byte)0, ["2504/1"] = (ushort)0, ["2504/2"] = 0u, ["2504/11"] = (ushort)312, ["2504/12"] = 0x400u,
            };
            SystemManager.RegisterInstance<IOnlineIdentification>(Fake<IOnlineIdentification>.Create((method, args) =>
            {
                var id = (IndexId)args[1];
                object value;
                // Formats the index in hex so it matches the table keys; a key that is not found
                // leaves value null.
                values.TryGetValue(id.Index.ToString("X") + "/" + id.SubIndex, out value);
                switch (method)
                {
                    // Each read method returns its own width, and a missing value becomes zero of
                    // that width.
                    case "ReadByte": return new Result<ParameterId, byte>(id, (byte)(value ?? (byte)0));
                    case "ReadUShort": return new Result<ParameterId, ushort>(id, (ushort)(value ?? (ushort)0));
                    case "ReadUInt": return new Result<ParameterId, uint>(id, (uint)(value ?? 0u));
                    default: return null;
                }
            }));
            var searches = new List<string>();
            SystemManager.RegisterInstance<IIoLinkDeviceDescriptionManager>(Fake<IIoLinkDeviceDescriptionManager>.Create((method, args) =>
            {
                // Records the vendor and device IDs as decimal text, for example 0x100 gives 256.
                searches.Add(args[1] + ":" + args[2]);
                // The returned description's file name is built from the IDs, so the assertions
                // can tell which IDs each terminal used.
                return new IoLinkDeviceDescription(new FileInfo(args[1] + "-" + args[2] + ".xml"));
            }));
            var root = new LXD();
            // The LXD names IdDevIndex2000WithIoLink as the IIdentification strategy.
            new LXDAdapterUsing(new LXDDevice(root)).AddService("IIdentification", "IdDevIndex2000WithIoLink");
            var descriptions = Fake<ILxdDescriptionManager>.Create((method, args) => root);
            SystemManager.RegisterInstance<ILxdDescriptionManager>(descriptions);
            // Only the encoded type has a value; every other property of the identity reads null.
            var identity = Fake<IDescriptionIdentity>.Create((method, args) => method == "get_EncodedType" ? "IOFW67AB6000" : null);
            var description = Fake<IDeviceDescription>.Create((method, args) => method == "get_Identity" ? identity : null);
            // Key 9 is present before the call and missing afterwards, so the strategy replaces
            // what the dictionary held.
            var found = new Dictionary<int, IoLinkDeviceDescription> { [9] = null };
            var result = Fake<IIdentificationResult>.Create((method, args) =>
                method == "get_SelectedDescription" ? description : method == "get_IoLinkDeviceDescriptions" ? (object)found : null);

            var strategy = new DeviceStrategyManager { LxdDescriptionManager = descriptions }.GetStrategy<IIdentification>(description);
            ((IIoLinkIdentification)strategy).IdentifyIoLinkDevices(result);

            // Terminal 3 gets no entry.
            Assert.Equal(new[] { 1, 2, 4 }, found.Keys.OrderBy(key => key).ToArray());
            // Lookups run in terminal order: 310 with 0x100, 311 with 0x200, and then 312 with
            // 0x400 for terminal 4.
            Assert.Equal(new[] { "310:256", "311:512", "312:1024" }, searches);
            // Terminal 4 read zeros at subindexes 1 and 2, so it used the configured IDs from
            // subindexes 11 and 12.
            Assert.Equal("312-1024.xml", found[4].FileInfo.Name);
        }
    }
}
