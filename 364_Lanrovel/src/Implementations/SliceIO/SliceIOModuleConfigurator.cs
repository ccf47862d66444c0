/*
 * Rebuilds a SliceIO device whenever its module list changes, returning a newly created device
 * instead of editing the given one. Each public operation checks its arguments, loads a fresh
 * mergeable description from the device's current description and captures the old device's module
 * data and base parameter values. It then places the module descriptions in their new order in an
 * array indexed by slot offset minus one and merges the matching catalog entries at those
 * positions. Next it builds the parameter menus, calls MergeFinished, creates the device, inserts
 * the modules into its slots and writes the captured data back. Service dependencies come from
 * Unity property injection, or from SystemManager if injection has not happened.
 */
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.Parameter;
using Lanrovel.Services.SliceIO;
using Lanrovel.Strategies.Device;
using Lanrovel.Strategies.SliceIO;
using Microsoft.Practices.Unity;
using System;
using System.Linq;

namespace Lanrovel.Implementations.SliceIO
{
    /// <summary>
    /// Implementation of the ISliceIOModuleConfigurationService interface defined for the SliceIO driver.
    /// </summary>
    [Component]
    public sealed class SliceIOModuleConfigurator : ISliceIOModuleConfigurationService
    {
        /// <summary>
        /// Cache for the ParameterManager getter. It stays null until the first read.
        /// </summary>
        private IParameterManager parameterManager;

        #region Properties

        /// <summary>
        /// Gets or sets the DescriptionManager.
        /// </summary>
        [Dependency] 
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the DeviceStrategyManager.
        /// </summary>
        [Dependency] 
        public IDeviceStrategyManager DeviceStrategyManager { get; set; }

        /// <summary>
        /// Gets or sets the DeviceManager.
        /// </summary>
        [Dependency] 
        public IDeviceManager DeviceManager { get; set; }

        /// <summary>
        /// Gets or sets the DeviceModuleManager.
        /// </summary>
        [Dependency] 
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        /// <summary>
        /// Gets the ParameterManager.
        /// </summary>
        public IParameterManager ParameterManager
        {
            get
            {
                // The first read resolves the service and stores it, and later reads reuse it. If
                // GetService returns null, the next read tries again.
                return this.parameterManager ?? (this.parameterManager = SystemManager.GetService<IParameterManager>());
            }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Adds the given device module behind the currently existing modules of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="moduleDescription">The module's device description.</param>
        /// <returns>The modified device.</returns>
        public IDevice AddModule(IDevice device, IDeviceModuleDescription moduleDescription)
        {
            // Every public method starts with this call, because all later steps use the injected
            // managers. They may still be null if the container did not build this instance.
            this.InitializeDependencies();

            // The new module must be a SliceIO module. A null moduleDescription fails here with a
            // NullReferenceException.
            if (!moduleDescription.SlotType.Equals("SliceIO", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ArgumentException("Argument moduleDescription is not of type <SliceIO>.");
            }

            // Only mergeable descriptions can be rebuilt, because the method depends on
            // LoadNewInstance, Merge and MergeFinished.
            IMergeableDeviceDescription description = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (description == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            // Highest slot offset over all slots, occupied or empty. It sizes the position array,
            // since offsets are 1-based and are used as offset minus one.
            var maxSlotIndex = this.FindMaxSlotIndex(device);

            // A fresh, unmerged description is loaded. Each module is merged into it at its new
            // position, while the old description only serves as the source.
            IMergeableDeviceDescription newDescription = description.LoadNewInstance() as IMergeableDeviceDescription;
            if (newDescription == null)
            {
                throw new NullReferenceException("Couldn't create a new device description instance.");
            }

            var deviceModules = this.DeviceModuleManager.GetDeviceModules(device);
            // This must run before any Merge call. GetDeviceData builds a temporary base device
            // from newDescription, and that device must hold only base-device parameters.
            var deviceData = this.GetDeviceData(newDescription, device);

            // One entry per slot. Slots that stay empty keep a null entry, which later loops skip.
            var moduleDescriptions = new IDeviceModuleDescription[maxSlotIndex];
            // Existing modules are packed from position 1 in the order GetDeviceModules returns
            // them, so any gaps between occupied slots close up.
            int newModulePosition = 1;
            foreach (var deviceModuleDescription in deviceModules.Select(module => this.DescriptionManager.GetDescription(module)))
            {
                // Every existing module must also be SliceIO, otherwise the whole rebuild is
                // rejected before any device is created.
                if (!deviceModuleDescription.SlotType.Equals("SliceIO", StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ArgumentException("Device modules are not of type <SliceIO>.");
                }

                moduleDescriptions[newModulePosition - 1] = deviceModuleDescription;
                foreach (var descr in this.FindAllModuleDescriptions(newDescription, deviceModuleDescription))
                {
                    // Each matching catalog entry is merged at the zero-based position the module
                    // will occupy.
                    newDescription.Merge(descr, newModulePosition - 1);
                }

                newModulePosition++;
            }

            // After the loop, newModulePosition equals the module count plus one. With 4 slots and
            // 4 modules it is 5, which is greater than 4, so no slot is left.
            if (newModulePosition > this.FindMaxSlotIndex(device))
            {
                throw new InvalidOperationException("No free slot is available for adding a module.");
            }

            // The new module takes the first position after the packed existing modules.
            foreach (var descr in this.FindAllModuleDescriptions(newDescription, moduleDescription))
            {
                newDescription.Merge(descr, newModulePosition - 1);
            }

            moduleDescriptions[newModulePosition - 1] = moduleDescription;

            // The full slot array is passed, including null entries for empty slots, so the menus
            // match the final layout.
            this.CreateParameterMenus(newDescription, moduleDescriptions);

            // Merging must be closed before the description is used to create the device.
            newDescription.MergeFinished();

            IDevice newDevice = this.DeviceManager.CreateDevice(newDescription);

            var newDeviceSlots = this.DeviceModuleManager.GetSlots(newDevice);
            // Slots are filled in offset order from the position array. Null entries leave their
            // slot empty.
            for (int i = 0; i < this.FindMaxSlotIndex(newDevice); i++)
            {
                if (moduleDescriptions[i] != null)
                {
                    this.DeviceModuleManager.InsertDeviceModule(moduleDescriptions[i], newDeviceSlots[i]);
                }
            }

            // Module data is restored by the new slot offsets, so it is packed the same way as the
            // modules above.
            if (deviceData.ModuleData != null)
            {
                var packedModuleData = new object[deviceData.ModuleData.Length];
                var packedPosition = 0;
                foreach (var deviceModule in deviceModules)
                {
                    // Data captured by old offset is re-indexed by packed order. With modules at
                    // old slots 1 and 3, the entries at indices 0 and 2 move to 0 and 1, matching
                    // new slots 1 and 2. The added module's entry stays null.
                    packedModuleData[packedPosition++] = deviceData.ModuleData[this.DeviceModuleManager.GetSlot(deviceModule).Offset - 1];
                }

                deviceData.ModuleData = packedModuleData;
            }

            // Parameter values and module data are written only after the modules are inserted,
            // because SetDeviceData looks up each module's slot on the new device.
            this.SetDeviceData(newDevice, deviceData);

            return newDevice;
        }


        /// <summary>
        /// Removes the device module from the device, re-numbers the currently existing modules.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="slotNumber">The number of the slot that has to be erased.</param>
        /// <returns>The modified device.</returns>
        public IDevice RemoveModule(IDevice device, int slotNumber)
        {
            this.InitializeDependencies();

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            var maxSlotIndex = this.FindMaxSlotIndex(device);
            var maxOccupiedSlotIndex = this.FindMaxOccupiedSlotIndex(device);
            // Valid numbers run from 1 to the highest occupied offset. With modules in slots 1 to
            // 3 of 8, only 1, 2 and 3 are accepted.
            if (slotNumber < 1 || slotNumber > maxOccupiedSlotIndex)
            {
                throw new ArgumentException("Argument slotNumber is not valid.");
            }

            IMergeableDeviceDescription description = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (description == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            IMergeableDeviceDescription newDescription = description.LoadNewInstance() as IMergeableDeviceDescription;
            if (newDescription == null)
            {
                throw new NullReferenceException("Couldn't create a new device description instance.");
            }

            var deviceModules = this.DeviceModuleManager.GetDeviceModules(device);
            var deviceData = this.GetDeviceData(newDescription, device);

            var moduleDescriptions = new IDeviceModuleDescription[maxSlotIndex];
            int oldModulePosition = 1;
            int newModulePosition = 1;
            // oldModulePosition counts modules in enumeration order, so the skipped module is the
            // slotNumber-th one returned. Removing 2 from A, B, C places A at position 1 and C at
            // position 2.
            foreach (var deviceModuleDescription in deviceModules.Select(module => this.DescriptionManager.GetDescription(module)))
            {
                if (slotNumber != oldModulePosition++)
                {
                    moduleDescriptions[newModulePosition - 1] = deviceModuleDescription;
                    foreach (var descr in this.FindAllModuleDescriptions(newDescription, deviceModuleDescription))
                    {
                        newDescription.Merge(descr, newModulePosition - 1);
                    }

                    newModulePosition++;
                }
            }

            // Module data is shifted left over the removed entry, so it lines up with the
            // renumbered modules.
            RemoveModuleData(deviceData, slotNumber);
            this.CreateParameterMenus(newDescription, moduleDescriptions);

            newDescription.MergeFinished();

            IDevice newDevice = this.DeviceManager.CreateDevice(newDescription);

            var newDeviceSlots = this.DeviceModuleManager.GetSlots(newDevice);
            // The remaining modules fill the first slots in order, and the slots after them stay
            // empty.
            for (int i = 0; i < this.FindMaxSlotIndex(newDevice); i++)
            {
                if (moduleDescriptions[i] != null)
                {
                    this.DeviceModuleManager.InsertDeviceModule(moduleDescriptions[i], newDeviceSlots[i]);
                }
            }

            this.SetDeviceData(newDevice, deviceData);

            return newDevice;
        }


        /// <summary>
        /// Moves a module to an other position, re-numbers the currently existing modules.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="fromSlotNumber">The slot the module is currently at.</param>
        /// <param name="toSlotNumber">The slot the module should be moved to.</param>
        /// <returns>The modified device.</returns>
        public IDevice MoveModule(IDevice device, int fromSlotNumber, int toSlotNumber)
        {
            this.InitializeDependencies();

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Both slot arguments must be at most the highest occupied offset, so a module can
            // only move among existing positions.
            var maxOccupiedSlotIndex = this.FindMaxOccupiedSlotIndex(device);
            if (fromSlotNumber == toSlotNumber)
            {
                // When the move changes nothing, the same device instance is returned and no new
                // device is created.
                return device;
            }

            if (fromSlotNumber < 1 || fromSlotNumber > maxOccupiedSlotIndex)
            {
                throw new ArgumentException("Argument fromSlotNumber is not valid.");
            }

            if (toSlotNumber < 1 || toSlotNumber > maxOccupiedSlotIndex)
            {
                throw new ArgumentException("Argument toSlotNumber is not valid.");
            }

            IMergeableDeviceDescription description = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (description == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            IMergeableDeviceDescription newDescription = description.LoadNewInstance() as IMergeableDeviceDescription;
            if (newDescription == null)
            {
                throw new NullReferenceException("Couldn't create a new device description instance.");
            }

            var deviceModules = this.DeviceModuleManager.GetDeviceModules(device);
            var deviceData = this.GetDeviceData(newDescription, device);

            // Holds only the existing modules, one per entry with no empty slots, in enumeration
            // order.
            var moduleDescriptions = deviceModules.Select(module => this.DescriptionManager.GetDescription(module)).ToArray();
            moduleDescriptions = RotateArray(moduleDescriptions, fromSlotNumber - 1, toSlotNumber - 1);
            // Module data is rotated with the same indices, so each module's data follows it to
            // its new position.
            deviceData.ModuleData = RotateArray(deviceData.ModuleData, fromSlotNumber - 1, toSlotNumber - 1);

            var position = 0;
            // Modules are merged at consecutive zero-based positions in their rotated order.
            foreach (var deviceModuleDescription in moduleDescriptions)
            {
                foreach (var descr in this.FindAllModuleDescriptions(newDescription, deviceModuleDescription))
                {
                    newDescription.Merge(descr, position);
                }

                position++;
            }

            this.CreateParameterMenus(newDescription, moduleDescriptions);
            newDescription.MergeFinished();

            IDevice newDevice = this.DeviceManager.CreateDevice(newDescription);

            var newDeviceSlots = this.DeviceModuleManager.GetSlots(newDevice);
            // Every entry is non-null here, so the first N slots are filled, where N is the module
            // count.
            for (int i = 0; i < moduleDescriptions.Length; i++)
            {
                this.DeviceModuleManager.InsertDeviceModule(moduleDescriptions[i], newDeviceSlots[i]);
            }

            this.SetDeviceData(newDevice, deviceData);

            return newDevice;
        }


        /// <summary>
        /// Inserts the device module into the device at the position of the given slot, re-numbers the currently existing modules.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="moduleDescription">The module's device description.</param>
        /// <param name="slotNumber">The slot the module should be inserted to.</param>
        /// <returns>The modified device.</returns>
        public IDevice InsertModule(IDevice device, IDeviceModuleDescription moduleDescription, int slotNumber)
        {
            this.InitializeDependencies();

            if (!moduleDescription.SlotType.Equals("SliceIO", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ArgumentException("Argument moduleDescription is not of type <SliceIO>.");
            }

            IMergeableDeviceDescription description = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (description == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            IMergeableDeviceDescription newDescription = description.LoadNewInstance() as IMergeableDeviceDescription;
            if (newDescription == null)
            {
                throw new NullReferenceException("Couldn't create a new device description instance.");
            }

            var maxSlotIndex = this.FindMaxSlotIndex(device);
            var maxOccupiedSlotIndex = this.FindMaxOccupiedSlotIndex(device);
            // slotNumber may be one past the highest occupied offset, which appends the module
            // after the last one.
            if (slotNumber < 1 || slotNumber > maxOccupiedSlotIndex + 1)
            {
                throw new ArgumentException("Argument slotNumber is not valid.");
            }

            var deviceModules = this.DeviceModuleManager.GetDeviceModules(device);
            var deviceData = this.GetDeviceData(newDescription, device);

            var moduleDescriptions = new IDeviceModuleDescription[maxSlotIndex];
            int newModulePosition = 1;
            foreach (var deviceModuleDescription in deviceModules.Select(module => this.DescriptionManager.GetDescription(module)))
            {
                if (!deviceModuleDescription.SlotType.Equals("SliceIO", StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ArgumentException("Device modules are not of type <SliceIO>.");
                }

                // When the walk reaches the requested number, the new module is placed first and
                // the existing module shifts one position on. Inserting X at 2 into A, B, C gives
                // A, X, B, C.
                if (newModulePosition == slotNumber)
                {
                    moduleDescriptions[newModulePosition - 1] = moduleDescription;
                    foreach (var descr in this.FindAllModuleDescriptions(newDescription, moduleDescription))
                    {
                        newDescription.Merge(descr, newModulePosition - 1);
                    }

                    newModulePosition++;
                }

                // The check runs before each existing module is placed, because the insertion may
                // push the last module past the final slot.
                if (newModulePosition > maxSlotIndex)
                {
                    throw new InvalidOperationException("No free slot is available for adding a module.");
                }

                moduleDescriptions[newModulePosition - 1] = deviceModuleDescription;
                foreach (var descr in this.FindAllModuleDescriptions(newDescription, deviceModuleDescription))
                {
                    newDescription.Merge(descr, newModulePosition - 1);
                }

                newModulePosition++;
            }

            // Reached only when slotNumber is one past the last module, for example 4 with A, B,
            // C, or 1 on an empty device. The new module has not been placed yet and is appended.
            if (newModulePosition == slotNumber)
            {
                if (newModulePosition > maxSlotIndex)
                {
                    throw new InvalidOperationException("No free slot is available for adding a module.");
                }

                moduleDescriptions[newModulePosition - 1] = moduleDescription;
                foreach (var descr in this.FindAllModuleDescriptions(newDescription, moduleDescription))
                {
                    newDescription.Merge(descr, newModulePosition - 1);
                }
            }

            // Module data is shifted right from the insert position, and the new module's entry is
            // left null.
            InsertModuleData(deviceData, slotNumber);
            this.CreateParameterMenus(newDescription, moduleDescriptions);

            newDescription.MergeFinished();

            IDevice newDevice = this.DeviceManager.CreateDevice(newDescription);

            var newDeviceSlots = this.DeviceModuleManager.GetSlots(newDevice);
            for (int i = 0; i < this.FindMaxSlotIndex(newDevice); i++)
            {
                if (moduleDescriptions[i] != null)
                {
                    this.DeviceModuleManager.InsertDeviceModule(moduleDescriptions[i], newDeviceSlots[i]);
                }
            }

            this.SetDeviceData(newDevice, deviceData);

            return newDevice;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Runs only if the description has an identification strategy. Otherwise no menus are
        /// created and nothing fails.
        /// </summary>
        private void CreateParameterMenus(IDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            IIdentificationExtension identificationExtension = this.GetDeviceStrategy<IIdentificationExtension>(deviceDescription);
            if (identificationExtension != null)
            {
                identificationExtension.CreateDescriptionExtensions(deviceDescription, deviceModuleDescriptions);
            }
        }

        /// <summary>
        /// Looks up the catalog entries of the given device description whose encoded type and
        /// version both equal the module's. Zero, one or several may match, and callers merge all
        /// of them at the same position.
        /// </summary>
        private IDeviceModuleDescription[] FindAllModuleDescriptions(IDeviceDescription deviceDescription, IDeviceModuleDescription moduleDescription)
        {
            return this.DescriptionManager.GetDeviceModuleDescriptions(deviceDescription)
                .Where(m => m.Identity.EncodedType.Equals(moduleDescription.Identity.EncodedType) && m.Identity.Version.Equals(moduleDescription.Identity.Version))
                .ToArray();
        }

        /// <summary>
        /// DescriptionManager serves as the marker. If it is set, all injected properties are
        /// assumed to be set too.
        /// </summary>
        private void InitializeDependencies()
        {
            if (this.DescriptionManager == null)
            {
                SystemManager.InjectServices(this);
            }
        }

        /// <summary>
        /// Moves one element from fromIndex to toIndex and shifts the elements between them by one.
        /// It works on a new array from ToArray. For [A,B,C,D], 0 to 2 gives [B,C,A,D] and 3 to 1
        /// gives [A,D,B,C]. Both indices must be within bounds.
        /// </summary>
        private static T[] RotateArray<T>(System.Collections.Generic.IEnumerable<T> array, int fromIndex, int toIndex)
        {
            T[] arr = array.ToArray();
            T value = arr[fromIndex];
            if (fromIndex < toIndex)
            {
                for (int i = fromIndex; i < toIndex; i++)
                {
                    arr[i] = arr[i + 1];
                }
            }
            else
            {
                for (int i = fromIndex; i > toIndex; i--)
                {
                    arr[i] = arr[i - 1];
                }
            }

            arr[toIndex] = value;
            return arr;
        }

        /// <summary>
        /// Holds what a rebuild carries from the old device to the new one. ModuleData is indexed
        /// by slot offset minus one and is null when there is no module data strategy.
        /// ParameterValues is keyed by parameter IdString.
        /// </summary>
        private class DeviceDataContainer
        {
            public object[] ModuleData;
            public System.Collections.Generic.IDictionary<string, object> ParameterValues;
        }

        private DeviceDataContainer GetDeviceData(IDeviceDescription baseDeviceDescription, IDevice device)
        {
            var description = this.DescriptionManager.GetDescription(device);
            if (description == null)
            {
                throw new ArgumentException("The given device description is not available.");
            }

            // The strategy comes from the old device's description, since the data is read from
            // the old device's modules.
            var moduleDataAccess = this.GetDeviceStrategy<IModuleDataAccess>(description);
            var deviceModuleSlots = this.DeviceModuleManager.GetSlots(device);
            var moduleDataContainer = new DeviceDataContainer();

            if (moduleDataAccess != null)
            {
                // Sized to the total slot count, so each slot's data sits at its offset minus one.
                moduleDataContainer.ModuleData = new object[this.FindMaxSlotIndex(device)];
                foreach (var deviceModuleSlot in deviceModuleSlots)
                {
                    var deviceModule = this.DeviceModuleManager.GetDeviceModule(deviceModuleSlot);
                    moduleDataContainer.ModuleData[deviceModuleSlot.Offset - 1] = moduleDataAccess.GetData(deviceModule);
                }
            }

            // Base parameter values are read through a temporary device built from
            // baseDeviceDescription, which callers pass before any module is merged into it.
            moduleDataContainer.ParameterValues = this.GetBaseDeviceParameterValues(baseDeviceDescription, device);

            return moduleDataContainer;
        }

        /// <summary>
        /// Parameters are written first, and then each module on the new device gets the data
        /// stored at its slot offset minus one.
        /// </summary>
        private void SetDeviceData(IDevice device, DeviceDataContainer moduleDataContainer)
        {
            this.SetDeviceParameterValues(device, moduleDataContainer.ParameterValues);

            IMergeableDeviceDescription description = this.DescriptionManager.GetDescription(device) as IMergeableDeviceDescription;
            if (description == null)
            {
                throw new ArgumentException("The given device's description is not of type IMergeableDeviceDescription.");
            }

            var moduleDataAccess = this.GetDeviceStrategy<IModuleDataAccess>(description);
            foreach (var deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
            {
                var deviceModuleSlot = this.DeviceModuleManager.GetSlot(deviceModule);
                moduleDataAccess.SetData(deviceModule, moduleDataContainer.ModuleData[deviceModuleSlot.Offset - 1]);
            }
        }

        private System.Collections.Generic.IDictionary<string, object> GetBaseDeviceParameterValues(IDeviceDescription baseDeviceDescription, IDevice device)
        {
            var values = new System.Collections.Generic.Dictionary<string, object>();

            // A temporary device is created only to list the base parameters. The values
            // themselves are read from the real device.
            var baseDevice = this.DeviceManager.CreateDevice(baseDeviceDescription);
            var baseDeviceParameters = this.ParameterManager.GetParameters(baseDevice);

            // Index parameters listed here belong to modules. They are left out, so their values
            // are not carried across a rebuild in which modules change position.
            var moduleSpecificIndexOfBaseDevice = this.GetDeviceStrategy<IModuleDataAccess>(baseDeviceDescription).GetModuleSpecificIndexListOfBaseDevice();

            foreach (var baseDeviceParameter in baseDeviceParameters)
            {
                var parameter = this.ParameterManager.GetParameter(device, baseDeviceParameter.Id);
                if (parameter != null)
                {
                    // Plain parameters are always kept, and index parameters are kept unless their
                    // index is module-specific.
                    if (!(parameter is IIndexParameter) || !moduleSpecificIndexOfBaseDevice.Contains((parameter as IIndexParameter).Index))
                    {
                        var result = this.ParameterManager.Read(parameter);
                        // Parameters that fail to read are skipped, so the new device keeps its
                        // own value for them.
                        if (!result.HasError)
                        {
                            values.Add(parameter.Id.IdString, result.ParameterValue.Value);
                        }
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Only parameters whose IdString was captured, and whose value is non-null, are written.
        /// All others keep the values the new device was created with.
        /// </summary>
        private void SetDeviceParameterValues(IDevice device, System.Collections.Generic.IDictionary<string, object> values)
        {
            foreach (var parameter in this.ParameterManager.GetParameters(device))
            {
                if (values.ContainsKey(parameter.Id.IdString))
                {
                    var value = values[parameter.Id.IdString];
                    if (value != null)
                    {
                        IParameterValue parameterValue = this.ParameterManager.CreateParameterValue(parameter, value, null);
                        this.ParameterManager.Write(parameterValue);
                    }
                }
            }
        }

        /// <summary>
        /// slotIndex is 1-based. For [a,b,c,d] with slotIndex 2, the copy skips index 1 and gives
        /// [a,c,d,null]. The array length never changes, and a null container is ignored.
        /// </summary>
        private static void RemoveModuleData(DeviceDataContainer moduleDataContainer, int slotIndex)
        {
            if (moduleDataContainer == null)
            {
                return;
            }

            var copyPosition = 0;

            // Move module data
            for (int i = 0; i < moduleDataContainer.ModuleData.Count(); i++)
            {
                // Jumps once over the removed entry, so every later entry moves one index down.
                if (copyPosition == slotIndex - 1)
                {
                    copyPosition++;
                }

                if (copyPosition < moduleDataContainer.ModuleData.Count())
                {
                    moduleDataContainer.ModuleData[i] = moduleDataContainer.ModuleData[copyPosition++];
                }
                else
                {
                    // Tail entries with nothing left to copy are cleared.
                    moduleDataContainer.ModuleData[i] = null;
                }
            }
        }

        /// <summary>
        /// slotNumber is 1-based. For [a,b,c,d] with slotNumber 2 the result is [a,null,b,c], and
        /// the last entry falls off the end. A null container is ignored.
        /// </summary>
        private static void InsertModuleData(DeviceDataContainer moduleDataContainer, int slotNumber)
        {
            if (moduleDataContainer == null)
            {
                return;
            }

            // Move module data
            for (int i = moduleDataContainer.ModuleData.Count() - 1; i > slotNumber - 1; i--)
            {
                moduleDataContainer.ModuleData[i] = moduleDataContainer.ModuleData[i - 1];
            }

            moduleDataContainer.ModuleData[slotNumber - 1] = null;
        }

        /// <summary>
        /// Callers treat a null result as no strategy for this description.
        /// </summary>
        private T GetDeviceStrategy<T>(IDeviceDescription deviceDescription) where T : class
        {
            return this.DeviceStrategyManager.GetStrategy<T>(deviceDescription);
        }

        /// <summary>
        /// The largest slot offset, occupied or empty, or 0 if there are no slots. Offsets running
        /// 1 to 8 give 8.
        /// </summary>
        private int FindMaxSlotIndex(IDevice device)
        {
            return this.DeviceModuleManager.GetSlots(device).Aggregate(0, (current, slot) => System.Math.Max(current, slot.Offset));
        }

        /// <summary>
        /// Counts only slots that hold a module. Modules in slots 1 and 3 of 8 give 3, and a device
        /// with no modules gives 0.
        /// </summary>
        private int FindMaxOccupiedSlotIndex(IDevice device)
        {
            return this.DeviceModuleManager.GetSlots(device)
                .Where(slot => this.DeviceModuleManager.GetDeviceModule(slot) != null)
                .Aggregate(0, (current, slot) => System.Math.Max(slot.Offset, current));
        }

        #endregion
    }
}
