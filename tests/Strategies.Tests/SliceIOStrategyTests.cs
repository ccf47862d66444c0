/*
 * Tests the SliceIO module data access strategies by faking the description lookups they use. Each
 * test's local Module helper creates a fake module and pairs it with a fake description whose
 * identity answers every member with the given encoded type string. The description manager fake
 * finds a module's description by reference in that list. The first test reaches the EtherCAT
 * strategy through an LXD entry and checks that it tells digital from analog modules. The second
 * constructs the CAN strategy directly and checks its counter index offset against the module
 * order reported by a fake module manager.
 */
using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Strategies;
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Implementations.Device;
using Lanrovel.Model.Device;
using Xunit;

namespace Strategies.Tests
{
    public class SliceIOStrategyTests
    {
        /// <summary>
        /// The head station description names the EtherCAT module data access (as the SliceIO
        /// controls ask for it); it tells digital from analog modules by the encoded type of their
        /// descriptions.
        /// </summary>
        [Fact]
        public void EtherCATHeadStationStrategyClassifiesItsModulesByTheirDescription()
        {
            // Insertion order matters: the module manager fake in the second test reports modules
            // in this order.
            var modules = new List<KeyValuePair<IDeviceModule, IDeviceModuleDescription>>();
            IDeviceModule Module(string encodedType)
            {
                // Every member of the identity returns the same string, so whichever member the
                // strategy reads yields the encoded type.
                var identity = Fake<IDescriptionIdentity>.Create((member, none) => encodedType);
                var module = Fake<IDeviceModule>.Create();
                modules.Add(new KeyValuePair<IDeviceModule, IDeviceModuleDescription>(module, Fake<IDeviceModuleDescription>.Create((member, none) => identity)));
                return module;
            }

            SystemManager.RegisterStrategyComponents(typeof(SliceIOModuleDataAccessEtherCAT).Assembly);
            // Matching is by reference; an unregistered module yields the default pair, whose
            // Value is null.
            SystemManager.RegisterInstance<IDescriptionManager>(Fake<IDescriptionManager>.Create((method, args) =>
                modules.Find(pair => ReferenceEquals(pair.Key, args[0])).Value));
            var lxd = new LXD();
            // Names the EtherCAT strategy for IModuleDataAccess in the LXD that every lookup
            // returns.
            new LXDAdapterUsing(new LXDDevice(lxd)).AddService("IModuleDataAccess", "SliceIOModuleDataAccessEtherCAT");
            var manager = new DeviceStrategyManager { LxdDescriptionManager = Fake<ILxdDescriptionManager>.Create((method, args) => lxd) };
            var digitalInput = Module("106370");
            var analogInput = Module("67179971");

            // Any device description fake works, since the LXD lookup ignores its argument.
            var strategy = manager.GetStrategy<IModuleDataAccess>(Fake<IDeviceDescription>.Create());

            Assert.IsType<SliceIOModuleDataAccessEtherCAT>(strategy);
            // The assertions fix which encoded type counts as digital (106370) and which as analog
            // (67179971); each is one and not the other.
            Assert.True(strategy.IsDigital(digitalInput));
            Assert.False(strategy.IsAnalog(digitalInput));
            Assert.True(strategy.IsAnalog(analogInput));
            Assert.False(strategy.IsDigital(analogInput));
        }

        /// <summary>
        /// The CAN data access gives a resolver module the sub-index after the 8 sub-indexes of
        /// each resolver module before it, at the index its callers pass (0x5450).
        /// </summary>
        [Fact]
        public void CANCounterIndexOffsetCountsOnlyTheResolverModulesBeforeTheModule()
        {
            var modules = new List<KeyValuePair<IDeviceModule, IDeviceModuleDescription>>();
            IDeviceModule Module(string encodedType)
            {
                var identity = Fake<IDescriptionIdentity>.Create((member, none) => encodedType);
                var module = Fake<IDeviceModule>.Create();
                modules.Add(new KeyValuePair<IDeviceModule, IDeviceModuleDescription>(module, Fake<IDeviceModuleDescription>.Create((member, none) => identity)));
                return module;
            }

            // No strategy library is registered here; the CAN strategy is constructed directly and
            // only needs these two services.
            SystemManager.RegisterInstance<IDescriptionManager>(Fake<IDescriptionManager>.Create((method, args) =>
                modules.Find(pair => ReferenceEquals(pair.Key, args[0])).Value));
            // GetDeviceModules returns every module created so far, in creation order; other calls
            // return null.
            SystemManager.RegisterInstance<IDeviceModuleManager>(Fake<IDeviceModuleManager>.Create((method, args) =>
                method == "GetDeviceModules" ? modules.ConvertAll(pair => pair.Key) : null));
            // Module order: a module with the same encoded type as resolver, then a 106370 module,
            // then resolver itself.
            Module("3649");
            Module("106370");
            var resolver = Module("3649");

            // Only the first module counts: 1 resolver × 8 sub-indexes is 8, and resolver takes
            // the next one, 9; the 106370 module between them adds nothing.
            Assert.Equal(9, new SliceIOModuleDataAccessCAN().GetCounterIndexOffset(resolver, 0x5450));
        }
    }
}
