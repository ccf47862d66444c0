/*
 * Builds a new SliceIO device whenever a module is added, removed, moved or inserted, rather than
 * editing the existing one. Each public operation checks its arguments, saves the old device's
 * module data and base parameter values, and loads a fresh mergeable description. It merges the
 * module descriptions for each slot position into that description, lets an identification
 * strategy extend it, and calls MergeFinished. A device is then created from the description, the
 * modules are inserted into its slots, and the saved data is written back with the slot layout
 * shifted to match. Services are injected on first use if the container has not already set them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.SliceIO.Contracts.Implementations
{
    /// <summary>
    /// Provides service to configure SliceIO modules
    /// </summary>
    [Component]
    public sealed class SliceIOModuleConfigurator : ISliceIOModuleConfigurationService
    {
        /// <summary>
        /// Snapshot of a device taken before it is rebuilt, holding what SetDeviceData writes back
        /// onto the new device.
        /// </summary>
        private class DeviceDataContainer
        {
            /// <summary>
            /// Data per slot, indexed by slot Offset minus one and sized to the highest slot
            /// offset; stays null when the device has no IModuleDataAccess strategy.
            /// </summary>
            public object[] ModuleData;
            /// <summary>
            /// Readable base-device parameter values keyed by parameter IdString, excluding
            /// module-specific index parameters.
            /// </summary>
            public IDictionary<string, object> ParameterValues;
        }

        /// <summary>
        /// Backing field for ParameterManager, filled on first access.
        /// </summary>
        private IParameterManager parameterManager;

        /// <summary>
        /// Gets or sets the IDescriptionManager
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the device strategy
        /// </summary>
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager { get; set; }

        /// <summary>
        /// Gets or sets the device manager
        /// </summary>
        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        /// <summary>
        /// Gets or sets the device module manager
        /// </summary>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        /// <summary>
        /// Get the parameter manager
        /// </summary>
        public IParameterManager ParameterManager
        {
            // Resolved from SystemManager on first read and cached, so later reads reuse the same
            // instance.
            get { return this.parameterManager ?? (this.parameterManager = SystemManager.GetService<IParameterManager>()); }
        }

        /// <summary>
        /// Adds the specified module to the device
        /// </summary>
        /// <param name="device">The slice I/O device for which to insert a module</param>
        /// <param name="moduleDescription">The description of the module to insert</param>
        /// <returns>A new device instance with the configured modules</returns>
        public IDevice AddModule(IDevice device, IDeviceModuleDescription moduleDescription)
        {
            // Injects services when the container has not, because every step below goes through
            // the managers.
            this.InitializeDependencies();

            // Compared case-insensitively with the invariant culture, so any casing of SliceIO is
            // accepted.
            if (!moduleDescription.SlotType.Equals("SliceIO", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ArgumentException("Argument moduleDescription is not of type <SliceIO>.");
            }
            var oldDescription = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (oldDescription == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            // Highest slot offset of the current device, which sizes the per-slot description
            // array; an eight-slot device gives 8.
            var maxSlotIndex = this.FindMaxSlotIndex(device);

            // A fresh description is loaded so the module descriptions can be merged into it from
            // scratch.
            var newDescription = oldDescription.LoadNewInstance() as IMergeableDeviceDescription;
            if (newDescription == null)
            {
                throw new NullReferenceException("Couldn't create a new device description instance.");
            }

            // Save module data and delete all modules
            var deviceModules = DeviceModuleManager.GetDeviceModules(device);
            // Taken before any Merge on newDescription, because the base parameter list is read
            // from a temporary device built from this still-unmerged description.
            var deviceData = this.GetDeviceData(newDescription, device);
            // moduleDescriptions[i] holds the module for slot position i+1; unused positions stay
            // null and are skipped on insertion.
            var moduleDescriptions = new IDeviceModuleDescription[maxSlotIndex];
            var newSlotNumber = 1;
            // Existing modules are packed into consecutive positions from 1 in the order
            // GetDeviceModules returns them, so gaps are closed; modules in slots 2 and 5 end up
            // in positions 1 and 2.
            foreach (var deviceModuleDescription in deviceModules.Select(module => this.DescriptionManager.GetDescription(module)))
            {
                // Every existing module must also be SliceIO; the check runs before anything is
                // merged for that module.
                if (!deviceModuleDescription.SlotType.Equals("SliceIO", StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ArgumentException("Device modules are not of type <SliceIO>.");
                }
                moduleDescriptions[newSlotNumber - 1] = deviceModuleDescription;
                // Every module description known to the device description with the same encoded
                // type and version is merged at this zero-based slot index.
                foreach (var moduleDeviceDescription in this.FindAllModuleDescriptions(newDescription, deviceModuleDescription))
                {
                    newDescription.Merge(moduleDeviceDescription, newSlotNumber - 1);
                }
                newSlotNumber++;
            }
            // newSlotNumber is now one past the last packed module; four modules in a four-slot
            // device give 5, which exceeds 4 and leaves no room.
            if (newSlotNumber > this.FindMaxSlotIndex(device))
            {
                throw new InvalidOperationException("No free slot is available for adding a module.");
            }
            // The new module takes the first position after the packed modules.
            foreach (var moduleDeviceDescription in this.FindAllModuleDescriptions(newDescription, moduleDescription))
            {
                newDescription.Merge(moduleDeviceDescription, newSlotNumber - 1);
            }
            moduleDescriptions[newSlotNumber - 1] = moduleDescription;
            // Runs before MergeFinished so the identification strategy can extend the description
            // using the final per-slot layout.
            this.CreateParameterMenus(newDescription, moduleDescriptions);
            newDescription.MergeFinished();

            // re-create device with newly inserted module and set module data
            var newDevice = DeviceManager.CreateDevice(newDescription);
            // Slots are taken in the order GetSlots returns them, and slots[i] receives the
            // description stored at index i.
            var slots = DeviceModuleManager.GetSlots(newDevice).ToArray();
            for (var i = 0; i < this.FindMaxSlotIndex(newDevice); i++)
            {
                if (moduleDescriptions[i] != null)
                {
                    DeviceModuleManager.InsertDeviceModule(moduleDescriptions[i], slots[i]);
                }
            }
            // Data is restored only after the modules are inserted, because module data is set per
            // inserted module. It is packed the same way as the modules above.
            if (deviceData.ModuleData != null)
            {
                var packedModuleData = new object[deviceData.ModuleData.Length];
                var packedSlotNumber = 0;
                foreach (var deviceModule in deviceModules)
                {
                    // With old modules in slots 2 and 5, their data at indices 1 and 4 moves to
                    // indices 0 and 1; the new module's index and every later one stay null.
                    packedModuleData[packedSlotNumber++] = deviceData.ModuleData[DeviceModuleManager.GetSlot(deviceModule).Offset - 1];
                }
                deviceData.ModuleData = packedModuleData;
            }
            // Parameter values are written before module data, both onto the new device.
            this.SetDeviceData(newDevice, deviceData);
            return newDevice;
        }

        /// <summary>
        /// Removes the module at the specified slot number.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="slotNumber">The slot number.</param>
        /// <returns>
        /// A new device instance.
        /// </returns>
        public IDevice RemoveModule(IDevice device, int slotNumber)
        {
            this.InitializeDependencies();
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var maxSlotIndex = this.FindMaxSlotIndex(device);
            // Highest offset holding a module; slotNumber must lie between 1 and this value, so a
            // number past the last module is rejected.
            var maxOccupiedSlotIndex = this.FindMaxOccupiedSlotIndex(device);
            if (slotNumber < 1 || slotNumber > maxOccupiedSlotIndex)
            {
                throw new ArgumentException("Argument slotNumber is not valid.");
            }
            var oldDescription = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (oldDescription == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            var newDescription = oldDescription.LoadNewInstance() as IMergeableDeviceDescription;
            if (newDescription == null)
            {
                throw new NullReferenceException("Couldn't create a new device description instance.");
            }

            // Save module data and delete all modules
            var deviceModules = DeviceModuleManager.GetDeviceModules(device);
            var deviceData = this.GetDeviceData(newDescription, device);
            var moduleDescriptions = new IDeviceModuleDescription[maxSlotIndex];
            var moduleSlotNumber = 1;
            var newSlotNumber = 1;
            foreach (var deviceModuleDescription in deviceModules.Select(module => this.DescriptionManager.GetDescription(module)))
            {
                // slotNumber is compared with the module's one-based position in the
                // GetDeviceModules sequence; the matching module is skipped and the rest are
                // packed from position 1, so removing position 2 of A, B, C gives A, C.
                if (slotNumber != moduleSlotNumber++)
                {
                    moduleDescriptions[newSlotNumber - 1] = deviceModuleDescription;
                    foreach (var moduleDeviceDescription in this.FindAllModuleDescriptions(newDescription, deviceModuleDescription))
                    {
                        newDescription.Merge(moduleDeviceDescription, newSlotNumber - 1);
                    }
                    newSlotNumber++;
                }
            }

            // Remove the desired slot-number module data and reinsert all modules
            RemoveModuleData(deviceData, slotNumber);
            // The description array now ends with a null entry where the removed module's position
            // used to be, so one position fewer is filled.
            this.CreateParameterMenus(newDescription, moduleDescriptions);
            newDescription.MergeFinished();

            // re-create device with the remaining modules and set module data
            var newDevice = DeviceManager.CreateDevice(newDescription);
            var slots = DeviceModuleManager.GetSlots(newDevice).ToArray();
            // Bounded by the new device's slot count; positions past the remaining modules are
            // null and left empty.
            for (var i = 0; i < this.FindMaxSlotIndex(newDevice); i++)
            {
                if (moduleDescriptions[i] != null)
                {
                    DeviceModuleManager.InsertDeviceModule(moduleDescriptions[i], slots[i]);
                }
            }
            this.SetDeviceData(newDevice, deviceData);
            return newDevice;
        }

        /// <summary>
        /// Moves a module from one slot to another.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="fromSlotNumber">From slot number.</param>
        /// <param name="toSlotNumber">To slot number.</param>
        /// <returns>
        /// A new device instance.
        /// </returns>
        public IDevice MoveModule(IDevice device, int fromSlotNumber, int toSlotNumber)
        {
            this.InitializeDependencies();
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var maxOccupiedSlotIndex = this.FindMaxOccupiedSlotIndex(device);
            // Equal numbers return the given device unchanged, before either number is validated.
            if (fromSlotNumber == toSlotNumber)
            {
                return device;
            }
            // Both numbers must name an occupied position, so a move cannot place a module past
            // the last one.
            if (fromSlotNumber < 1 || fromSlotNumber > maxOccupiedSlotIndex)
            {
                throw new ArgumentException("Argument fromSlotNumber is not valid.");
            }
            if (toSlotNumber < 1 || toSlotNumber > maxOccupiedSlotIndex)
            {
                throw new ArgumentException("Argument toSlotNumber is not valid.");
            }
            var oldDescription = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (oldDescription == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            var newDescription = oldDescription.LoadNewInstance() as IMergeableDeviceDescription;
            if (newDescription == null)
            {
                throw new NullReferenceException("Couldn't create a new device description instance.");
            }

            // Save module data and delete all modules
            var deviceModules = DeviceModuleManager.GetDeviceModules(device);
            var deviceData = this.GetDeviceData(newDescription, device);
            // Here the array length equals the module count, not the slot count, so the insert
            // loop below visits only real modules and has no null check.
            var moduleDescriptions = deviceModules.Select(module => this.DescriptionManager.GetDescription(module)).ToArray();

            // Rotate module descriptions and module data
            moduleDescriptions = RotateArray(moduleDescriptions, fromSlotNumber - 1, toSlotNumber - 1);
            // Module data is rotated with the same zero-based indices as the descriptions; moving
            // from 1 to 3 turns [a,b,c,d] into [b,c,a,d].
            deviceData.ModuleData = RotateArray(deviceData.ModuleData, fromSlotNumber - 1, toSlotNumber - 1);

            // Merge indices follow the rotated order, so the moved module's descriptions are
            // merged at its target position.
            var slotIndex = 0;
            foreach (var deviceModuleDescription in moduleDescriptions)
            {
                foreach (var moduleDeviceDescription in this.FindAllModuleDescriptions(newDescription, deviceModuleDescription))
                {
                    newDescription.Merge(moduleDeviceDescription, slotIndex);
                }
                slotIndex++;
            }
            this.CreateParameterMenus(newDescription, moduleDescriptions);
            newDescription.MergeFinished();

            // re-create device with the reordered modules and set module data
            var newDevice = DeviceManager.CreateDevice(newDescription);
            var slots = DeviceModuleManager.GetSlots(newDevice).ToArray();
            for (var i = 0; i < moduleDescriptions.Length; i++)
            {
                // Needs at least as many slots as modules, since slots[i] is read for each module.
                DeviceModuleManager.InsertDeviceModule(moduleDescriptions[i], slots[i]);
            }
            this.SetDeviceData(newDevice, deviceData);
            return newDevice;
        }

        /// <summary>
        /// Inserts the module at the specified slot number.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="moduleDescription">The module description.</param>
        /// <param name="slotNumber">The slot number.</param>
        /// <returns>
        /// A new device instance.
        /// </returns>
        public IDevice InsertModule(IDevice device, IDeviceModuleDescription moduleDescription, int slotNumber)
        {
            this.InitializeDependencies();
            if (!moduleDescription.SlotType.Equals("SliceIO", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ArgumentException("Argument moduleDescription is not of type <SliceIO>.");
            }
            var oldDescription = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (oldDescription == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            var newDescription = oldDescription.LoadNewInstance() as IMergeableDeviceDescription;
            if (newDescription == null)
            {
                throw new NullReferenceException("Couldn't create a new device description instance.");
            }

            var maxSlotIndex = this.FindMaxSlotIndex(device);
            var maxOccupiedSlotIndex = this.FindMaxOccupiedSlotIndex(device);
            // Valid positions run from 1 to one past the last occupied offset, so a module can go
            // before any existing module or directly after the last.
            if (slotNumber < 1 || slotNumber > (maxOccupiedSlotIndex + 1))
            {
                throw new ArgumentException("Argument slotNumber is not valid.");
            }

            // Save device data
            var deviceModules = DeviceModuleManager.GetDeviceModules(device);
            var deviceData = this.GetDeviceData(newDescription, device);
            var moduleDescriptions = new IDeviceModuleDescription[maxSlotIndex];
            // Running one-based target position; when it reaches slotNumber the new module is
            // placed there first and the current existing module moves to the next position.
            var newSlotNumber = 1;
            // Merge each module data with new description
            foreach (var deviceModuleDescription in deviceModules.Select(module => this.DescriptionManager.GetDescription(module)))
            {
                if (!deviceModuleDescription.SlotType.Equals("SliceIO", StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ArgumentException("Device modules are not of type <SliceIO>.");
                }
                // With modules A, B, C and slotNumber 2, this branch fires on B, giving A, new, B,
                // C.
                if (newSlotNumber == slotNumber)
                {
                    moduleDescriptions[newSlotNumber - 1] = moduleDescription;
                    foreach (var moduleDeviceDescription in this.FindAllModuleDescriptions(newDescription, moduleDescription))
                    {
                        newDescription.Merge(moduleDeviceDescription, newSlotNumber - 1);
                    }
                    newSlotNumber++;
                }
                // Checked after a possible insertion, since that shift can push the last existing
                // module past the final slot.
                if (newSlotNumber > maxSlotIndex)
                {
                    throw new InvalidOperationException("No free slot is available for adding a module.");
                }
                moduleDescriptions[newSlotNumber - 1] = deviceModuleDescription;
                foreach (var moduleDeviceDescription in this.FindAllModuleDescriptions(newDescription, deviceModuleDescription))
                {
                    newDescription.Merge(moduleDeviceDescription, newSlotNumber - 1);
                }
                newSlotNumber++;
            }
            // Reached when slotNumber is one past the last module, so the new module is appended;
            // A, B with slotNumber 3 gives A, B, new.
            if (newSlotNumber == slotNumber)
            {
                if (newSlotNumber > maxSlotIndex)
                {
                    throw new InvalidOperationException("No free slot is available for adding a module.");
                }
                moduleDescriptions[newSlotNumber - 1] = moduleDescription;
                foreach (var moduleDeviceDescription in this.FindAllModuleDescriptions(newDescription, moduleDescription))
                {
                    newDescription.Merge(moduleDeviceDescription, newSlotNumber - 1);
                }
            }

            // Insert data of the module and move all the following module data
            InsertModuleData(deviceData, slotNumber);
            // InsertModuleData has already opened the gap, so data positions line up with the
            // description positions built above.
            this.CreateParameterMenus(newDescription, moduleDescriptions);
            newDescription.MergeFinished();

            // re-create device with newly inserted module and set module data
            var newDevice = DeviceManager.CreateDevice(newDescription);
            var slots = DeviceModuleManager.GetSlots(newDevice).ToArray();
            for (var i = 0; i < this.FindMaxSlotIndex(newDevice); i++)
            {
                if (moduleDescriptions[i] != null)
                {
                    DeviceModuleManager.InsertDeviceModule(moduleDescriptions[i], slots[i]);
                }
            }
            this.SetDeviceData(newDevice, deviceData);
            return newDevice;
        }

        /// <summary>
        /// Delegates to the device's IIdentificationExtension strategy when there is one; with
        /// none, the description gets no extensions. The array carries one entry per slot position.
        /// </summary>
        private void CreateParameterMenus(IDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            var identificationExtension = this.GetDeviceStrategy<IIdentificationExtension>(deviceDescription);
            if (identificationExtension != null)
            {
                identificationExtension.CreateDescriptionExtensions(deviceDescription, deviceModuleDescriptions);
            }
        }

        /// <summary>
        /// Matches on both encoded type and version, so a module of the same type but another
        /// version contributes nothing; the result may be empty, and then nothing is merged for
        /// that slot.
        /// </summary>
        private IDeviceModuleDescription[] FindAllModuleDescriptions(IDeviceDescription deviceDescription,
            IDeviceModuleDescription moduleDescription)
        {
            return DescriptionManager.GetDeviceModuleDescriptions(deviceDescription).Where(
                m =>
                m.Identity.EncodedType.Equals(moduleDescription.Identity.EncodedType) &&
                m.Identity.Version.Equals(moduleDescription.Identity.Version)).ToArray();
        }

        /// <summary>
        /// Only DescriptionManager is tested; when it is null, SystemManager.InjectServices is
        /// relied on to fill all dependency properties at once.
        /// </summary>
        private void InitializeDependencies()
        {
            if (this.DescriptionManager == null)
            {
                SystemManager.InjectServices(this);
            }
        }

        /// <summary>
        /// Moves one element from fromIndex to toIndex and shifts those between by one place,
        /// working on the copy made by ToArray; [A,B,C,D] from 0 to 2 gives [B,C,A,D], and from 3
        /// to 1 gives [A,D,B,C].
        /// </summary>
        private static T[] RotateArray<T>(IEnumerable<T> array, int fromIndex, int toIndex)
        {
            var newArray = array.ToArray();
            var rotatingElement = newArray[fromIndex];
            if (fromIndex < toIndex)
            {
                for (var i = fromIndex; i < toIndex; i++)
                {
                    newArray[i] = newArray[i + 1];
                }
            }
            else
            {
                for (var i = fromIndex; i > toIndex; i--)
                {
                    newArray[i] = newArray[i - 1];
                }
            }
            newArray[toIndex] = rotatingElement;
            return newArray;
        }

        /// <summary>
        /// Module data is read through the strategy of the device's own description, while
        /// parameter values are taken relative to baseDeviceDescription, which callers pass before
        /// merging any module.
        /// </summary>
        private DeviceDataContainer GetDeviceData(IDeviceDescription baseDeviceDescription, IDevice device)
        {
            var description = this.DescriptionManager.GetDescription(device);
            if (description == null)
            {
                throw new ArgumentException("The given device description is not available.");
            }
            var moduleStrategy = this.GetDeviceStrategy<IModuleDataAccess>(description);
            var slots = DeviceModuleManager.GetSlots(device);
            var deviceDataContainer = new DeviceDataContainer();
            if (moduleStrategy != null)
            {
                // Sized by the highest slot offset so each slot's data lands at Offset minus one;
                // offset 3 goes to index 2.
                deviceDataContainer.ModuleData = new object[this.FindMaxSlotIndex(device)];
                foreach (var slot in slots)
                {
                    var module = DeviceModuleManager.GetDeviceModule(slot);
                    deviceDataContainer.ModuleData[slot.Offset - 1] = moduleStrategy.GetData(module);
                }
            }
            deviceDataContainer.ParameterValues = GetBaseDeviceParameterValues(baseDeviceDescription, device);
            return deviceDataContainer;
        }

        /// <summary>
        /// Writes parameter values first, then gives each module of the new device the data stored
        /// at its slot Offset minus one.
        /// </summary>
        private void SetDeviceData(IDevice device, DeviceDataContainer moduleDataContainer)
        {
            SetDeviceParameterValues(device, moduleDataContainer.ParameterValues);
            var description = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (description == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }
            var moduleStrategy = this.GetDeviceStrategy<IModuleDataAccess>(description);
            foreach (var module in DeviceModuleManager.GetDeviceModules(device))
            {
                var slot = DeviceModuleManager.GetSlot(module);
                moduleStrategy.SetData(module, moduleDataContainer.ModuleData[slot.Offset - 1]);
            }
        }

        /// <summary>
        /// Builds a temporary device from baseDeviceDescription only to learn which parameter ids
        /// the base device has, then reads each of those ids from the real device.
        /// </summary>
        private IDictionary<string, object> GetBaseDeviceParameterValues(IDeviceDescription baseDeviceDescription, IDevice device)
        {
            var dict = new Dictionary<string, object>();
            var baseDevice = DeviceManager.CreateDevice(baseDeviceDescription);
            var baseDeviceParameters = this.ParameterManager.GetParameters(baseDevice);
            // Index parameters on this list belong to modules and are left out of the snapshot.
            var moduleSpecificParameterIndexList = this.GetDeviceStrategy<IModuleDataAccess>(baseDeviceDescription).GetModuleSpecificIndexListOfBaseDevice();
            foreach (var baseDeviceParameter in baseDeviceParameters)
            {
                var parameter = this.ParameterManager.GetParameter(device, baseDeviceParameter.Id);
                if (parameter != null)
                {
                    // Skip module specific parameters
                    if (parameter is IIndexParameter &&
                        moduleSpecificParameterIndexList.Contains((parameter as IIndexParameter).Index))
                    {
                        continue;
                    }
                    var parameterResult = this.ParameterManager.Read(parameter);
                    // Parameters that fail to read are left out rather than stopping the rebuild;
                    // a duplicate IdString would make Dictionary.Add throw.
                    if (!parameterResult.HasError)
                    {
                        dict.Add(parameter.Id.IdString, parameterResult.ParameterValue.Value);
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Only parameters of the new device whose IdString was saved and whose saved value is not
        /// null are written; the rest are not touched.
        /// </summary>
        private void SetDeviceParameterValues(IDevice device, IDictionary<string, object> values)
        {
            var parameters = this.ParameterManager.GetParameters(device);
            foreach (var parameter in parameters)
            {
                if (values.ContainsKey(parameter.Id.IdString))
                {
                    var value = values[parameter.Id.IdString];
                    if (value != null)
                    {
                        var parameterValue = this.ParameterManager.CreateParameterValue(parameter, value, null);

                        this.ParameterManager.Write(parameterValue);
                    }
                }
            }
        }

        /// <summary>
        /// slotIndex is one-based here: the entry at slotIndex minus one is dropped, later entries
        /// move down one place and the last becomes null; [a,b,c,d] with 2 gives [a,c,d,null].
        /// </summary>
        private static void RemoveModuleData(DeviceDataContainer moduleDataContainer, int slotIndex)
        {
            if (moduleDataContainer == null)
            {
                return;
            }

            var dataContainerIndex = 0;
            for (var i = 0; i < moduleDataContainer.ModuleData.Count(); i++)
            {
                if (dataContainerIndex == (slotIndex - 1))
                {
                    dataContainerIndex++;
                }
                if (dataContainerIndex < moduleDataContainer.ModuleData.Count())
                {
                    moduleDataContainer.ModuleData[i] = moduleDataContainer.ModuleData[dataContainerIndex++];
                }
                else
                {
                    moduleDataContainer.ModuleData[i] = null;
                }
            }
        }

        /// <summary>
        /// Opens a null entry at slotNumber minus one and shifts later entries up one place,
        /// dropping the last; [a,b,c,null] with 2 gives [a,null,b,c].
        /// </summary>
        private static void InsertModuleData(DeviceDataContainer moduleDataContainer, int slotNumber)
        {
            if (moduleDataContainer == null)
            {
                return;
            }

            for (var i = moduleDataContainer.ModuleData.Count() - 1; i > slotNumber - 1; i--)
            {
                moduleDataContainer.ModuleData[i] = moduleDataContainer.ModuleData[i - 1];
            }
            moduleDataContainer.ModuleData[slotNumber - 1] = null;
        }

        /// <summary>
        /// Returns what DeviceStrategyManager provides for the description; CreateParameterMenus
        /// and GetDeviceData test the result for null.
        /// </summary>
        private T GetDeviceStrategy<T>(IDeviceDescription deviceDescription) where T : class
        {
            return this.DeviceStrategyManager.GetStrategy<T>(deviceDescription);
        }

        /// <summary>
        /// Highest slot Offset, used as the device's slot count since offsets are one-based; a
        /// device with no slots gives 0.
        /// </summary>
        private int FindMaxSlotIndex(IDevice device)
        {
            var slots = DeviceModuleManager.GetSlots(device);
            return slots.Aggregate(0, (current, slot) => Math.Max(current, slot.Offset));
        }

        /// <summary>
        /// Highest Offset among slots holding a module, so empty slots below it still count;
        /// modules at offsets 1, 2 and 5 give 5, and an empty device gives 0.
        /// </summary>
        private int FindMaxOccupiedSlotIndex(IDevice device)
        {
            var occupiedSlots = DeviceModuleManager.GetSlots(device).Where(slot => DeviceModuleManager.GetDeviceModule(slot) != null);
            return occupiedSlots.Aggregate(0, (current, slot) => Math.Max(slot.Offset, current));
        }
    }
}
