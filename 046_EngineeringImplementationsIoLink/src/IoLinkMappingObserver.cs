/*
 * Keeps per-device caches of IO-Link master port mapping data, one list of input and one of output
 * PortMapping objects per device, filled by reading mapping parameters through the parameter
 * manager and then kept current. StartUp resolves services and subscribes to device removal,
 * offline parameter value changes and connection state changes. StartObservation, or the first
 * Observe-mode request for a device, rebuilds both caches by reading every terminal. Read-mode
 * requests reread a single port and store it. Value changes patch cached entries in place, going
 * Online rebuilds a cached device, and removal drops it. Each dictionary has its own lock, and any
 * path that needs both takes the input lock first.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Device.Contracts.Services;
using Microsoft.Practices.Unity;
using Engineering.ComponentModel.FunctionStrategies;

using IDevice = Lanrovel.Model.Device.IDevice;

namespace Engineering.Implementations.IoLink
{
    [Component]
    public class IoLinkMappingObserver : IComponent, IIoLinkMappingObserver
    {

        #region Private Member
            
        /// <summary>
        /// Assigned only in StartUp; used to record exceptions caught by StopObservation.
        /// </summary>
        private ITracing tracing;
        /// <summary>
        /// Set through the [Dependency] property setter when services are injected; read through
        /// the ParameterManager property, which injects lazily.
        /// </summary>
        private IParameterManager parameterManager;
        private ILxdDescriptionManager lxdDescriptionManager;
        private IDeviceManager deviceManager;
        /// <summary>
        /// Each device maps to one PortMapping per terminal that was read, found later by
        /// PortNumber and not by list position. Guarded by inputMappingDataLock. Event handlers
        /// treat the presence of a key as meaning the device is observed.
        /// </summary>
        private readonly IDictionary<IDevice, List<PortMapping>> inputMappingDataOfDevices = new Dictionary<IDevice, List<PortMapping>>();
        private readonly object inputMappingDataLock = new object();
        /// <summary>
        /// Mirror of the input cache for output mappings, guarded by outputMappingDataLock and
        /// filled by the same rebuild.
        /// </summary>
        private readonly IDictionary<IDevice, List<PortMapping>> outputMappingDataOfDevices = new Dictionary<IDevice, List<PortMapping>>();
        private readonly object outputMappingDataLock = new object();
        private IConnectionManager connectionManager;

        #endregion

        #region Properties

        /// <inheritdoc />
        [Dependency]
        public IParameterManager ParameterManager
        {
            // On first use, asks SystemManager.InjectServices to populate this instance's
            // dependencies, then returns whatever the field holds, which is null if injection
            // supplied nothing.
            get
            {
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }

            set
            {
                this.parameterManager = value;
            }
        }

        /// <inheritdoc />
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            // Same lazy injection as ParameterManager.
            get
            {
                if (this.lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }

            set
            {
                this.lxdDescriptionManager = value;
            }
        }

        /// <inheritdoc />
        [Dependency]
        public IDeviceManager DeviceManager
        {
            // Same lazy injection as ParameterManager; StartUp subscribes to DevicesRemoved
            // through this getter.
            get
            {
                if (this.deviceManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceManager;
            }

            set
            {
                this.deviceManager = value;
            }
        }

        /// <inheritdoc />
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            // Same lazy injection as ParameterManager; both StartUp and the connection handler go
            // through this getter.
            get
            {
                if (this.connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.connectionManager;
            }
            set
            {
                this.connectionManager = value;
            }
        }

        #endregion

        /// <inheritdoc />
        public void StartUp()
        {
            // Inject now. At this time the other components will be ready to work.
            if (SystemManager.IsInitialized)
            {
                // When SystemManager is not yet initialized, this step is skipped and the property
                // getters inject lazily on first access instead.
                SystemManager.InjectServices(this);
            }

            this.tracing = SystemManager.GetTracing(this);

            // Removed devices have their cached mappings dropped through StopObservation.
            this.DeviceManager.DevicesRemoved += this.DeviceManagerOnDevicesRemoved;

            // If no events service is registered, offline value changes are not tracked and cached
            // mappings change only on rebuild or a Read-mode request.
            var parameterManagerEvents = SystemManager.GetService<IParameterManagerEvents>();
            if (null != parameterManagerEvents)
             {
                // Every offline value change is routed to the handler that patches cached mapping
                // entries in place.
                parameterManagerEvents.ParameterOfflineValueChanged += this.ParameterManagerEvents_ParameterValueWritten;
             }
            
            ConnectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
        }

        /// <summary>
        /// Rebuilds the caches only for devices that already have an entry in either cache, and
        /// only when the connection manager reports the device as Online. The state is queried from
        /// the manager, not taken from the event arguments.
        /// </summary>
        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            if (e?.Device == null)
                return;

            var mappingWasObserved = false;
            // Each cache is checked under its own lock, one at a time, so neither lock is held
            // while the connection state is queried.
            lock (inputMappingDataLock)
            {
                mappingWasObserved = this.inputMappingDataOfDevices.ContainsKey(e.Device);
            }
            if(!mappingWasObserved)
            {
                lock (outputMappingDataLock)
                {
                    mappingWasObserved = this.outputMappingDataOfDevices.ContainsKey(e.Device);
                }
            }
            
            if(!mappingWasObserved)
                return;

            var state = ConnectionManager.GetConnectionState(e.Device);

            //updating the mapping after the device start (after loading a project)
            if(state == ConnectionState.Online)
            {
                // Both locks are taken in input-then-output order, the same order as every other
                // path that holds both, because the rebuild rewrites both dictionaries.
                lock (inputMappingDataLock)
                {
                    lock (outputMappingDataLock)
                    {
                        this.StartObservationInternal(e.Device);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void StartObservation(IDevice device)
        {
            // Non-masters and devices without capabilities are ignored silently.
            // StartObservationInternal repeats these checks because the getters and the connection
            // handler call it directly.
            IFunctionStrategy functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (functionStrategy == null ||
                !((IIoLinkFunctionStrategy)functionStrategy).IsIoLinkMaster(device))
                return;

            IDeviceCapabilities deviceCapabilities = ((IIoLinkFunctionStrategy)functionStrategy).GetDeviceCapabilities(device);
            if (deviceCapabilities == null)
                return;

            lock (inputMappingDataLock)
            {
                lock (outputMappingDataLock)
                {
                    this.StartObservationInternal(device);
                }
            }
        }

        /// <summary>
        /// The caller must hold both locks. Existing entries for the device are discarded, and both
        /// lists are rebuilt from fresh reads of every terminal. A device with zero terminals, or
        /// with only null terminal capabilities, ends with no key, so it counts as unobserved.
        /// </summary>
        private void StartObservationInternal(IDevice device)
        {
            IFunctionStrategy functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);

            if (functionStrategy == null)
                return;

            if (!((IIoLinkFunctionStrategy)functionStrategy).IsIoLinkMaster(device))
                return;

            IDeviceCapabilities deviceCapabilities = ((IIoLinkFunctionStrategy)functionStrategy).GetDeviceCapabilities(device);

            if (deviceCapabilities == null)
                return;

            // Removing first means a port skipped during the rebuild cannot leave a stale mapping
            // behind.
            if (this.inputMappingDataOfDevices.ContainsKey(device))
            {
                this.inputMappingDataOfDevices.Remove(device);
            }

            if (this.outputMappingDataOfDevices.ContainsKey(device))
            {
                this.outputMappingDataOfDevices.Remove(device);
            }

            // Terminals are numbered from 1 up to and including CountOfTerminals; with 4
            // terminals, i takes 1, 2, 3, 4.
            for (int i = 1; i <= deviceCapabilities.CountOfTerminals; i++)
            {
                ITerminalCapabilities terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(i);
                if (terminalCapabilities == null)
                    continue;

                // Input and output are read separately, so each terminal costs two batched
                // parameter reads.
                var inputMap = this.ReadMappingFromDevice(device, i, terminalCapabilities.Input.MappingSubIndexZero, terminalCapabilities.Input.MappingAddressList);
                if (inputMap != null)
                {
                    // The device's list is created when its first port mapping arrives, so an
                    // empty list is never stored.
                    if (!this.inputMappingDataOfDevices.ContainsKey(device))
                    {
                        this.inputMappingDataOfDevices.Add(device, new List<PortMapping>());
                    }
                    
                    this.inputMappingDataOfDevices[device].Add(inputMap);
                }

                var outputMap = this.ReadMappingFromDevice(device, i, terminalCapabilities.Output.MappingSubIndexZero, terminalCapabilities.Output.MappingAddressList);
                if (outputMap != null)
                {
                    if (!this.outputMappingDataOfDevices.ContainsKey(device))
                    {
                        this.outputMappingDataOfDevices.Add(device, new List<PortMapping>());
                    }

                    this.outputMappingDataOfDevices[device].Add(outputMap);
                }
            }
            
        }

        /// <inheritdoc />
        public PortMapping GetInputMappingData(IDevice device, int terminalNumber, MappingDataSource mappingDataSource = MappingDataSource.Observe)
        {
            // Returns null for non-masters. Observe serves from the cache and fills it on a miss;
            // any other source reads the port from the device and updates the cache.
            IFunctionStrategy functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (functionStrategy == null ||
                !((IIoLinkFunctionStrategy)functionStrategy).IsIoLinkMaster(device))
                return null;
            
            if (mappingDataSource == MappingDataSource.Observe)
            {
                lock (this.inputMappingDataLock)
                lock (this.outputMappingDataLock)
                {
                    // A cache miss rebuilds both directions for the whole device, not just the
                    // requested terminal.
                    if (!this.inputMappingDataOfDevices.ContainsKey(device))
                    {
                        // StartObservationInternal also touches the output dictionary, so both
                        // locks are held here, input first, like the other callers.
                        this.StartObservationInternal(device);
                    }

                    // A key that is still missing after the rebuild means capabilities were
                    // unavailable or no terminal had any.
                    if (!this.inputMappingDataOfDevices.ContainsKey(device))
                    {
                        return null;
                    }

                    // Entries are matched by their port number, so ports skipped while the list is
                    // filled do not shift the others.
                    return this.inputMappingDataOfDevices[device].Find(m => m.PortNumber == terminalNumber);
                }
            }
            else
            {
                // Read path: goes to the device for this one terminal every time, without
                // consulting the cache first.
                IDeviceCapabilities deviceCapabilities;
                ITerminalCapabilities terminalCapabilities;

                deviceCapabilities = ((IIoLinkFunctionStrategy)functionStrategy).GetDeviceCapabilities(device);
                if (deviceCapabilities == null)
                    return null;

                terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);
                // The terminal needs both a sub-index-zero address and an address list; otherwise
                // null is returned and the cache stays untouched.
                if (null == terminalCapabilities?.Input?.MappingSubIndexZero || terminalCapabilities.Input?.MappingAddressList == null)
                {
                    return null;
                }

                var inputMap = this.ReadMappingFromDevice(device, terminalNumber, terminalCapabilities.Input.MappingSubIndexZero, terminalCapabilities.Input.MappingAddressList);
                if (inputMap != null)
                {
                    // Only the input lock is needed because StorePortMapping touches just this
                    // dictionary. Storing also creates the device key if it was absent, so the
                    // device then counts as observed by the event handlers.
                    lock (this.inputMappingDataLock)
                    {
                        StorePortMapping(this.inputMappingDataOfDevices, device, terminalNumber, inputMap);
                    }
                }
                // The returned object is the same instance held in the cache, so later in-place
                // patches by the value-change handler are visible to the caller.
                return inputMap;
            }
        }

        /// <inheritdoc />
        public PortMapping GetOutputMappingData(IDevice device, int terminalNumber, MappingDataSource mappingDataSource = MappingDataSource.Observe)
        {
            // Mirror of GetInputMappingData for the output direction.
            IFunctionStrategy functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (functionStrategy == null ||
                !((IIoLinkFunctionStrategy)functionStrategy).IsIoLinkMaster(device))
                return null;

            if (mappingDataSource == MappingDataSource.Observe)
            {
                lock (this.inputMappingDataLock)
                lock (this.outputMappingDataLock)
                {
                    if (!this.outputMappingDataOfDevices.ContainsKey(device))
                    {
                        // StartObservationInternal also touches the input dictionary, so both
                        // locks are held here, input first, like the other callers.
                        this.StartObservationInternal(device);
                    }

                    // Still missing after the rebuild means the device has no readable terminals.
                    if (!this.outputMappingDataOfDevices.ContainsKey(device))
                    {
                        return null;
                    }

                    return this.outputMappingDataOfDevices[device].Find(m => m.PortNumber == terminalNumber);
                }
            }
            else
            {
                // Read path for output: reads this terminal from the device and then stores the
                // result.
                IDeviceCapabilities deviceCapabilities;
                ITerminalCapabilities terminalCapabilities;

                deviceCapabilities = ((IIoLinkFunctionStrategy)functionStrategy).GetDeviceCapabilities(device);
                if (deviceCapabilities == null)
                    return null;

                terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);
                // Both the sub-index-zero address and the address list must exist for the output
                // side of this terminal.
                if (null == terminalCapabilities?.Output?.MappingSubIndexZero || terminalCapabilities.Output?.MappingAddressList == null)
                {
                    return null;
                }

                var outputMap = this.ReadMappingFromDevice(device, terminalNumber, terminalCapabilities.Output.MappingSubIndexZero, terminalCapabilities.Output.MappingAddressList);

                if (outputMap != null)
                {
                    // Only the output lock is taken; storing may add a key for a previously
                    // unobserved device.
                    lock (this.outputMappingDataLock)
                    {
                        StorePortMapping(this.outputMappingDataOfDevices, device, terminalNumber, outputMap);
                    }
                }

                return outputMap;
            }
        }

        /// <summary>
        /// An existing entry for the same port is replaced; otherwise the entry is added.
        /// </summary>
        private static void StorePortMapping(IDictionary<IDevice, List<PortMapping>> mappingDataOfDevices, IDevice device, int terminalNumber, PortMapping portMapping)
        {
            // The caller must hold the lock for this dictionary. For example, with ports 1 and 3
            // cached, storing port 3 replaces the entry at index 1, while storing port 2 appends
            // it, giving the order 1, 3, 2. Order does not matter because lookups match on
            // PortNumber.
            if (!mappingDataOfDevices.ContainsKey(device))
            {
                mappingDataOfDevices.Add(device, new List<PortMapping>());
            }

            List<PortMapping> mappingDataList = mappingDataOfDevices[device];
            int existingIndex = mappingDataList.FindIndex(m => m.PortNumber == terminalNumber);
            if (existingIndex >= 0)
            {
                mappingDataList[existingIndex] = portMapping;
            }
            else
            {
                mappingDataList.Add(portMapping);
            }
        }

        /// <inheritdoc />
        public void StopObservation(IDevice device)
        {
            // Each dictionary is cleared under its own lock, never both at once. An unknown device
            // is a no-op, and exceptions are logged, not rethrown.
            try
            {
                lock (this.inputMappingDataLock)
                {
                    if (this.inputMappingDataOfDevices.ContainsKey(device))
                    {
                        this.inputMappingDataOfDevices.Remove(device); 
                    }
                }

                lock (this.outputMappingDataLock)
                {
                    if (this.outputMappingDataOfDevices.ContainsKey(device))
                    {
                        this.outputMappingDataOfDevices.Remove(device);
                    }
                }
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
        }

        /// <summary>
        /// Stops observation for each removed device so the caches do not keep entries for it.
        /// </summary>
        private void DeviceManagerOnDevicesRemoved(object sender, DevicesEventArgs e)
        {
            foreach (var device in e.Devices)
            {
                this.StopObservation(device);
            }
        }

        /// <summary>
        /// Builds one batch, with the sub-index-zero parameter first followed by each mapping
        /// object parameter, and reads it in a single ParameterManager.Read call. A PortMapping is
        /// always returned; results that never arrive leave its defaults in place.
        /// </summary>
        private PortMapping ReadMappingFromDevice(IDevice device, int terminalNumber, IndexId mappingSubIndexZeroAddress, IList<IndexId> mappingObjectAddressList)
        {
            List<IParameter> readList = new List<IParameter>();

            IParameter subIndex0Param = this.ParameterManager.GetParameter(device, mappingSubIndexZeroAddress);

            readList.Add(subIndex0Param);
            foreach (IndexId mappingObjectAddress in mappingObjectAddressList)
            {
                IParameter currentPortMapppingParam = this.ParameterManager.GetParameter(device, mappingObjectAddress);
                readList.Add(currentPortMapppingParam);
            }

            var readResultList = this.ParameterManager.Read(readList);

            // Constructed with the Index of the sub-index-zero address, which the value-change
            // handler later compares against written parameters' Index.
            var result = new PortMapping(mappingSubIndexZeroAddress.Index)
            {
                PortNumber = terminalNumber,
            };

            foreach (var resultItem in readResultList)
            {
                // Results whose parameter id is not an IndexId cannot be placed in the mapping and
                // are skipped.
                var indexId = resultItem.Parameter.Id as IndexId;

                if (null == indexId)
                    continue;
                
                if (indexId.Equals(mappingSubIndexZeroAddress))
                {
                    // The count is converted from Value, while mapping entries are decoded from
                    // DeviceValue.
                    result.ValueOfSubObjectZero = Convert.ToInt32(resultItem.ParameterValue.Value);
                }
                else
                {
                    var mappingEntry = GetMappingEntry(resultItem.ParameterValue);
                    if (mappingEntry != null)
                    {
                        // Entries are keyed by the parameter's SubIndex, so the value-change
                        // handler can overwrite a single entry by its sub-index.
                        result.MappingEntryList.Add(indexId.SubIndex, mappingEntry);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Splits a 32-bit raw value: the upper 16 bits give the object index, the next 8 the
        /// sub-index and the low 8 the bit length. For 0x60000210 that is index 0x6000, sub-index
        /// 0x02 and length 0x10, which is 16. The masks keep every part within Int32 range, but a
        /// negative or non-numeric DeviceValue makes Convert.ToUInt32 throw.
        /// </summary>
        internal static MappingEntry GetMappingEntry(IParameterValue parameterValue)
        {
            uint parameterValueAsUInt = Convert.ToUInt32(parameterValue.DeviceValue); //4 byte value, e.g. 0x10120008
            uint bitLenghtOfObject = parameterValueAsUInt & 0xFF; //last byte of parameterValue even on bigendian architectures!
            uint subIndexOfObject = (parameterValueAsUInt & (0xFF00)) >> 8;
            uint indexOfObject = (parameterValueAsUInt & (0xFFFF0000)) >> 16;

            var result = new MappingEntry()
            {
                Parameter = new IndexId(Convert.ToInt32((uint)indexOfObject), Convert.ToInt32((uint)subIndexOfObject)),
                DataLength = Convert.ToInt32((uint)bitLenghtOfObject)
            };
            return result;
        }


        /// <summary>
        /// Handles each successful offline value change for an observed device. It decides whether
        /// the parameter belongs to an input or an output mapping, with input taking precedence,
        /// and then patches only that direction's cached entries in place.
        /// </summary>
        private void ParameterManagerEvents_ParameterValueWritten(object sender, ParameterResultEventArgs e)
        {
            // Failed writes or results without a value leave the caches unchanged.
            if (e?.ParameterResult?.ParameterValue == null || e.ParameterResult.HasError)
                return;

            IDevice device = this.ParameterManager.GetDevice(e.ParameterResult.Parameter);

            if (device == null)      
                return;
            
            bool inputWasObserved = false;
            bool outputWasObserved = false;
            // The locks are released before the terminal scan, so the cache can change in between;
            // the key is checked again under the lock before patching.
            lock (inputMappingDataLock)
            {
                inputWasObserved = this.inputMappingDataOfDevices.ContainsKey(device);
            }
            lock (outputMappingDataLock)
            {
                outputWasObserved = this.outputMappingDataOfDevices.ContainsKey(device);
            }

            if (!inputWasObserved && !outputWasObserved)
                return;

            var indexId = e.ParameterResult?.Parameter?.Id as IndexId;
            if (null == indexId)
                return;

            // A missing function strategy yields null capabilities through the null-conditional
            // call and ends the handler.
            IDeviceCapabilities deviceCapabilities = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device)?.GetDeviceCapabilities(device);
            if (deviceCapabilities == null)
                return;

            bool inputIsAffected = false;
            bool outputIsAffected = false;

            for (int i = 1; i <= deviceCapabilities.CountOfTerminals; i++)
            {
                ITerminalCapabilities terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(i);
                if (terminalCapabilities == null)
                    continue;

                if (inputWasObserved)
                {
                    if (indexId == terminalCapabilities.Input.MappingSubIndexZero)
                    {
                        inputIsAffected = true;
                    }
                    else
                    {
                        // Only Index is compared here, so a change to any sub-index of a mapping
                        // object counts as affecting it.
                        foreach (var address in terminalCapabilities.Input.MappingAddressList)
                        {
                            var addressIndex = indexId.Index;
                            if (addressIndex.Equals(address.Index))
                            {
                                inputIsAffected = true;
                                break;
                            }
                        }
                    }
                }
              
                // Output is examined only while no input match has been found, so a parameter that
                // matches both directions updates only the input cache.
                if (outputWasObserved && !inputIsAffected)
                {
                    if (indexId == terminalCapabilities.Output.MappingSubIndexZero)
                    {
                        outputIsAffected = true;
                    }
                    else
                    {
                        foreach (var address in terminalCapabilities.Output.MappingAddressList)
                        {
                            var addressIndex = indexId.Index;
                            if (addressIndex.Equals(address.Index))
                            {
                                outputIsAffected = true;
                                break;
                            }
                        }
                    }
                }

                // The scan stops at the first terminal that produces a match.
                if (inputIsAffected || outputIsAffected)
                    break;
            }

            if (inputIsAffected)
            {
                lock (inputMappingDataLock)
                {
                    if (this.inputMappingDataOfDevices.ContainsKey(device))
                    {
                        foreach (var inputMappingData in this.inputMappingDataOfDevices[device])
                        {
                            // Every cached port whose mapping index equals the written Index is
                            // patched, not only the terminal found by the scan.
                            if (inputMappingData.PortMappingIndex == indexId.Index)
                            {
                                if (indexId.SubIndex == 0)
                                {
                                    inputMappingData.ValueOfSubObjectZero = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                                }
                                else
                                {
                                    // For example, writing 0x60000210 to sub-index 2 sets entry 2
                                    // to index 0x6000, sub-index 2, length 16.
                                    inputMappingData.MappingEntryList[indexId.SubIndex] = GetMappingEntry(e.ParameterResult.ParameterValue);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached only when no input match was found; output entries are patched the same
                // way, under the output lock.
                if (outputIsAffected)
                {
                    lock (outputMappingDataLock)
                    {
                        if (this.outputMappingDataOfDevices.ContainsKey(device))
                        {
                            foreach (var outputMappingData in this.outputMappingDataOfDevices[device])
                            {
                                if (outputMappingData.PortMappingIndex == indexId.Index)
                                {
                                    if (indexId.SubIndex == 0)
                                    {
                                        outputMappingData.ValueOfSubObjectZero = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                                    }
                                    else
                                    {
                                        outputMappingData.MappingEntryList[indexId.SubIndex] = GetMappingEntry(e.ParameterResult.ParameterValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
