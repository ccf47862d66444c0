/*
 * Tests the SliceIO module configuration service on stations kept in memory. Each station has
 * three slots with offsets 1 to 3, and each module holds a data object. The constructor points
 * EngineeringSystem.DeviceServices at Answer, so the device, description, module and strategy
 * calls of the service are served from the stations, modules, catalogue and merges lists.
 * StationWith builds a starting device by calling Answer directly, and ModuleTypes and ModuleData
 * read a resulting device back in slot order. xUnit creates a new instance for each test, so the
 * lists start empty every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Strategies;
using Lanrovel.Model.Device;
using Xunit;

namespace ControllerPlatformAndSliceIO.Tests
{
    [Collection("Engineering system")]
    public class SliceIOModuleConfigurationTests
    {
        private readonly List<Station> stations = new List<Station>();

        private readonly List<Module> modules = new List<Module>();

        /// <summary>
        /// Every module description made by Description; GetDeviceModuleDescriptions returns all of
        /// them.
        /// </summary>
        private readonly List<IDeviceModuleDescription> catalogue = new List<IDeviceModuleDescription>();

        /// <summary>
        /// Each description made by NewDescription, paired with the Merge calls it received,
        /// recorded as "type@position".
        /// </summary>
        private readonly List<Tuple<IDeviceDescription, List<string>>> merges = new List<Tuple<IDeviceDescription, List<string>>>();

        public SliceIOModuleConfigurationTests()
        {
            EngineeringSystem.Reset();
            // Set after Reset, which clears it.
            EngineeringSystem.DeviceServices = this.Answer;
        }

        private static ISliceIOModuleConfigurationService Configurator => SystemManager.GetService<ISliceIOModuleConfigurationService>();

        [Fact]
        public void ModulesAreAddedMovedAndRemovedAndKeepTheirData()
        {
            // Slots 1 and 2 hold DI and DO, and slot 3 is free.
            var head = this.StationWith("DI", "DO");
            var analog = this.Description("AI", "SliceIO");

            var added = Configurator.AddModule(head, analog);
            Assert.Equal(new[] { "DI", "DO", "AI" }, this.ModuleTypes(added));
            Assert.Equal(new object[] { "DI data", "DO data", null }, this.ModuleData(added));
            // The description of the returned device is expected to have been merged with the
            // three modules at positions 0, 1 and 2.
            Assert.Equal(new[] { "DI@0", "DO@1", "AI@2" }, this.merges.Single(entry => entry.Item1 == this.Find(added).Description).Item2);

            // Moving from offset 3 to offset 1 puts AI first and shifts DI and DO back by one;
            // their data moves with them.
            var moved = Configurator.MoveModule(added, 3, 1);
            Assert.Equal(new[] { "AI", "DI", "DO" }, this.ModuleTypes(moved));
            Assert.Equal(new object[] { null, "DI data", "DO data" }, this.ModuleData(moved));

            // Offset 2 now holds DI, so DI and its data are removed.
            var removed = Configurator.RemoveModule(moved, 2);
            Assert.Equal(new[] { "AI", "DO" }, this.ModuleTypes(removed));
            Assert.Equal(new object[] { null, "DO data" }, this.ModuleData(removed));
            // Moving a module to its own offset returns the same device object.
            Assert.Same(removed, Configurator.MoveModule(removed, 1, 1));
        }

        [Fact]
        public void AModuleAddedBehindAnEmptySlotLeavesEveryModuleItsData()
        {
            // The Gap module is dropped from the list after insertion, which leaves slot 2 empty
            // between DI and DO.
            var head = this.StationWith("DI", "Gap", "DO");
            this.modules.RemoveAll(module => module.Description.Identity.EncodedType == "Gap");

            var added = Configurator.AddModule(head, this.Description("AI", "SliceIO"));
            // ModulesOf skips empty slots, so the expected lists show no gap.
            Assert.Equal(new[] { "DI", "DO", "AI" }, this.ModuleTypes(added));
            Assert.Equal(new object[] { "DI data", "DO data", null }, this.ModuleData(added));
        }

        [Fact]
        public void OnlySliceIOModulesAreAddedToFreeSlotsAndOnlyOccupiedSlotsAreRemoved()
        {
            var head = this.StationWith("DI", "DO");
            // "Axis" is not the SliceIO slot type, offset 3 holds no module, and no slot has
            // offset 0.
            Assert.Throws<ArgumentException>(() => Configurator.AddModule(head, this.Description("Drive", "Axis")));
            Assert.Throws<ArgumentException>(() => Configurator.RemoveModule(head, 3));
            Assert.Throws<ArgumentException>(() => Configurator.MoveModule(head, 0, 2));

            var full = this.StationWith("DI", "DO", "AI");
            // All three slots are occupied, so neither adding nor inserting finds room.
            Assert.Throws<InvalidOperationException>(() => Configurator.AddModule(full, this.Description("AO", "SliceIO")));
            Assert.Throws<InvalidOperationException>(() => Configurator.InsertModule(full, this.Description("AO", "SliceIO"), 1));
        }

        private IDevice StationWith(params string[] moduleTypes)
        {
            // Calls Answer directly, so the station is registered in the same lists as any device
            // the service creates.
            var device = (IDevice)this.Answer("CreateDevice", new object[] { this.NewDescription() });
            var station = this.Find(device);
            for (var slot = 0; slot < moduleTypes.Length; slot++)
            {
                // The module at array index i goes into the slot with offset i + 1, and its data
                // "<type> data" lets tests follow it through moves.
                var module = (IDeviceModule)this.Answer("InsertDeviceModule", new object[] { this.Description(moduleTypes[slot], "SliceIO"), station.Slots[slot] });
                this.modules.Single(entry => entry.DeviceModule == module).Data = moduleTypes[slot] + " data";
            }

            return device;
        }

        private IEnumerable<string> ModuleTypes(IDevice device) =>
            this.ModulesOf(device).Select(module => module.Description.Identity.EncodedType);

        private IEnumerable<object> ModuleData(IDevice device) => this.ModulesOf(device).Select(module => module.Data);

        /// <summary>
        /// Modules in slot order, matched by slot reference; empty slots are skipped.
        /// </summary>
        private IEnumerable<Module> ModulesOf(IDevice device) =>
            this.Find(device).Slots.Select(slot => this.modules.SingleOrDefault(module => module.Slot == slot)).Where(module => module != null);

        private Station Find(IDevice device) => this.stations.Single(station => station.Device == device);

        private IDeviceModuleDescription Description(string type, string slotType)
        {
            // Only EncodedType and a Version of 1.0 are answered; other identity members return
            // null or zero.
            var identity = Fake<IDescriptionIdentity>.Create((member, none) => member == "get_EncodedType" ? type : member == "get_Version" ? new Version(1, 0) : (object)null);
            var description = Fake<IDeviceModuleDescription>.Create((member, none) => member == "get_SlotType" ? slotType : member == "get_Identity" ? identity : (object)null);
            // Every description joins the catalogue, also ones the service rejects, such as
            // "Drive".
            this.catalogue.Add(description);
            return description;
        }

        private IMergeableDeviceDescription NewDescription()
        {
            var merged = new List<string>();
            var description = Fake<IMergeableDeviceDescription>.Create((member, args) =>
            {
                switch (member)
                {
                    // Answers with another fresh description that records its own merges.
                    case "LoadNewInstance": return this.NewDescription();
                    case "Merge":
                        // Records the module type and the second argument, for example "AI@2".
                        merged.Add(((IDeviceModuleDescription)args[0]).Identity.EncodedType + "@" + args[1]);
                        return null;
                    default: return null;
                }
            });
            this.merges.Add(Tuple.Create((IDeviceDescription)description, merged));
            return description;
        }

        /// <summary>
        /// The device, description, module and strategy services of the program for SliceIO stations
        /// with three slots.
        /// </summary>
        private object Answer(string method, object[] args)
        {
            switch (method)
            {
                case "CreateDevice":
                    var station = new Station { Device = Fake<IDevice>.Create(), Description = (IMergeableDeviceDescription)args[0] };
                    // Three slots with offsets 1, 2 and 3; each lambda captures its own offset.
                    station.Slots = Enumerable.Range(1, 3).Select(offset => Fake<ISlot>.Create((member, none) => member == "get_Offset" ? (object)offset : null)).ToArray();
                    this.stations.Add(station);
                    return station.Device;
                case "GetDescription":
                    // A device argument gives the description of its station; any other argument
                    // must be a module in the list, or Single throws.
                    return args[0] is IDevice device ? (object)this.Find(device).Description : this.modules.Single(module => module.DeviceModule == args[0]).Description;
                case "GetDeviceModuleDescriptions":
                    return new Lanrovel.Engineering.ReadOnlyCollection<IDeviceModuleDescription>(this.catalogue);
                case "GetSlots":
                    return this.Find((IDevice)args[0]).Slots;
                case "GetDeviceModules":
                    // Only occupied slots, in slot order.
                    return this.ModulesOf((IDevice)args[0]).Select(module => module.DeviceModule).ToList();
                case "GetDeviceModule":
                    // Null when no module sits in the slot.
                    return this.modules.SingleOrDefault(module => module.Slot == args[0])?.DeviceModule;
                case "GetSlot":
                    return this.modules.Single(module => module.DeviceModule == args[0]).Slot;
                case "InsertDeviceModule":
                    var inserted = new Module { DeviceModule = Fake<IDeviceModule>.Create(), Description = (IDeviceModuleDescription)args[0], Slot = (ISlot)args[1] };
                    this.modules.Add(inserted);
                    return inserted.DeviceModule;
                case "GetStrategy":
                    // Every data-access call takes the device module as its first argument:
                    // GetData reads that module's Data, SetData stores the second argument there,
                    // and the base-device index list is empty.
                    return Fake<IModuleDataAccess>.Create((member, data) =>
                    {
                        var module = this.modules.SingleOrDefault(entry => entry.DeviceModule == data.FirstOrDefault());
                        switch (member)
                        {
                            case "GetData": return module?.Data;
                            case "SetData": module.Data = data[1]; return null;
                            case "GetModuleSpecificIndexListOfBaseDevice": return new int[0];
                            default: return null;
                        }
                    });
                case "GetParameters":
                    // Every parameter query gives an empty collection.
                    return new Lanrovel.Engineering.ReadOnlyCollection<IParameter>(new IParameter[0]);
                default:
                    return null;
            }
        }

        /// <summary>
        /// One created device: its description, which receives the merges, and its three slots.
        /// </summary>
        private class Station
        {
            public IDevice Device;

            public IMergeableDeviceDescription Description;

            public ISlot[] Slots;
        }

        /// <summary>
        /// One inserted module: its slot is compared by reference to place it, and Data is what
        /// GetData and SetData of the strategy read and write.
        /// </summary>
        private class Module
        {
            public IDeviceModule DeviceModule;

            public IDeviceModuleDescription Description;

            public ISlot Slot;

            public object Data;
        }
    }
}
