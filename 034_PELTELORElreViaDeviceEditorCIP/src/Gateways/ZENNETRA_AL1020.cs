/*
 * Rewrites a gateway device's EtherNet/IP configuration from the modules below it. It collects
 * module GUIDs from the adapters of the device's non-child connectors. For each connector of
 * module type 101 it then loads the connections and adds a fixed named connection if it is
 * missing, resetting read-only flags on assembly parameters in that case. It fills one 26-entry
 * record per module (channel type, vendor ID, device ID) into each target config assembly of size
 * 214. Finally it saves the connections back, recreating the connection mapping only when flags
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Gateways
{
    [TypeGuid("{103D9C12-ABCD-489C-9177-9F8F66D4399E}")]
    class ZENNETRA_AL1020 : ICIPGatewayDeviceFactory
    {
        /// <summary>
        /// Name of the connection this code ensures on each connector of module type 101; its
        /// presence decides whether a connection is added and flags reset.
        /// </summary>
        private const string _stConnectionName = "Exclusive Owner with IO-Link I/O + Status + Events";

        /// <summary>
        /// The connection list is read and written per connector, so changes to
        /// EthernetIpConnection objects persist only through the SaveAllConnectionsToConfig call at
        /// the end of each pass.
        /// </summary>
        public void CIPConfiguration(IDeviceObject device)
        {
            // get all modules Guid's 
            var allModuleGuids = new Guid[0];
            // Modules are gathered once for the whole device and reused for every matching
            // connector below.
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ConnectorRole != ConnectorRole.Child)
                {
                    foreach (IAdapter adapter in connector.Adapters)
                    {
                        // The modules of every non-child adapter are collected.
                        allModuleGuids = allModuleGuids.Concat(adapter.Modules).ToArray();
                    }
                }
            }

            // get the connector of the EthernetIPAdapter
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ModuleType != 101)
                    continue;

                // Read out all connections from the configuration-data.
                var cipDevice = new EthernetIPDevice(connector);
                var allConnections = cipDevice.ReadAllConnectionsFromConfig(connector);

                // A connection counts as present only when its name matches exactly, including
                // case.
                var createNewConnection = true;
                foreach (EthernetIpConnection connection in allConnections)
                {
                    if (connection.ConnectionName == _stConnectionName)
                    {
                        createNewConnection = false;
                    }
                }

                var changed = false;
                // Read-only flags are recomputed only on the pass that adds the connection, and
                // then for every connection read back, not just the new one.
                if (createNewConnection)
                {
                    cipDevice.AddConnection(_stConnectionName);
                    allConnections = cipDevice.ReadAllConnectionsFromConfig(connector);

                    foreach (EthernetIpConnection connection in allConnections)
                    {
                        if (connection.ProducingAssembly != null)
                        {
                            // bitIndex is the starting bit of each parameter, summed from the
                            // preceding AssemblyBitSize values.
                            int bitIndex = 0;
                            foreach (var assemblyParameter in connection.ProducingAssembly.AssemblyParameters)
                            {
                                var newReadOnlyValue = false;
                                // Parameters starting in the first 32 bits stay writable. After
                                // that the offset is taken modulo 312 bits, and only parameters
                                // starting in bytes 32 or 33 of each block stay writable. Example:
                                // start bit 288 gives (256 % 312) / 8 = 32, writable; start bit
                                // 304 gives 34, read-only; start bit 600 gives 568 % 312 = 256,
                                // byte 32, writable.
                                if (bitIndex >= 32)
                                {
                                    var byteIndex = (bitIndex - 32) % 312 / 8;
                                    if (byteIndex < 32 || byteIndex > 33)
                                    {
                                        newReadOnlyValue = true;
                                    }
                                }
                                // A flag is written and changed is set only when the value
                                // actually differs.
                                if (assemblyParameter.IsReadOnly != newReadOnlyValue)
                                {
                                    assemblyParameter.IsReadOnly = newReadOnlyValue;
                                    changed = true;
                                }
                                bitIndex += assemblyParameter.AssemblyBitSize;
                            }
                        }

                        if (connection.ConsumingAssembly != null)
                        {
                            int bitIndex = 0;
                            foreach (var assemblyParameter in connection.ConsumingAssembly.AssemblyParameters)
                            {
                                var newReadOnlyValue = false;
                                // On the consuming side only parameters starting at bit 0 stay
                                // writable; every later one becomes read-only.
                                if (bitIndex > 0)
                                {
                                    newReadOnlyValue = true;
                                }
                                if (assemblyParameter.IsReadOnly != newReadOnlyValue)
                                {
                                    assemblyParameter.IsReadOnly = newReadOnlyValue;
                                    changed = true;
                                }
                                bitIndex += assemblyParameter.AssemblyBitSize;
                            }
                        }
                    }
                }
                
                foreach (EthernetIpConnection connection in allConnections)
                {
                    // Only target config assemblies whose Size is 214 are filled; the others are
                    // saved unchanged.
                    if (connection.TargetConfigAssembly != null && connection.TargetConfigAssembly.Size == 214)
                    {
                        // Works on a copy of the data, written back once through SetData after all
                        // modules.
                        var arayteToProcess = connection.TargetConfigAssembly.GetData().ToArray();
                        
                        // step through all modules
                        // fill data from module connection
                        foreach (var guid in allModuleGuids)
                        {
                            // Modules are read from the gateway device's own project; a GUID that
                            // yields no device object is skipped, leaving its record untouched.
                            var moduleMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid);
                            if (moduleMetaObject != null && moduleMetaObject.Object is IDeviceObject)
                            {
                                IDeviceObject moduleDevice = moduleMetaObject.Object as IDeviceObject;
                                // The module's Index chooses its 26-entry record in the data.
                                var index = moduleMetaObject.Index;
                                // These accumulate over all connectors of the module, so a later
                                // connector can overwrite or add to values from an earlier one.
                                uint outElemSize = 0;
                                uint inElemSize = 0;
                                uint vendorID = 0;
                                uint deviceID = 0;
                                byte iolinkChannelType = 0;
                                var ioLinkCompatible = false;
                                foreach (IConnector iolinkConnector in moduleDevice.Connectors)
                                {
                                    // Parameters 1011 and 1012 give the input and output sizes
                                    // directly; a failed parse sets the size to 0.
                                    if (iolinkConnector.HostParameterSet.Contains(1011))
                                        uint.TryParse(iolinkConnector.HostParameterSet.GetParameter(1011).Value, out inElemSize);
                                    if (iolinkConnector.HostParameterSet.Contains(1012))
                                        uint.TryParse(iolinkConnector.HostParameterSet.GetParameter(1012).Value, out outElemSize);
                                    // get IO-Link-Device
                                    if (iolinkConnector.HostParameterSet.Contains((int)1003))
                                    {
                                        var ioLinkDevice = iolinkConnector.HostParameterSet.GetParameter((int)1003);
                                        // VendorID and DeviceID are read from the device
                                        // parameter's sub-elements only when present; otherwise
                                        // they stay 0.
                                        if (ioLinkDevice.SubElements.Contains("VendorID"))
                                        {
                                            uint.TryParse(
                                                ioLinkDevice.SubElements["VendorID"].Value,
                                                out vendorID);
                                        }
                                        if (ioLinkDevice.SubElements.Contains("DeviceID"))
                                        {
                                            uint.TryParse(
                                                ioLinkDevice.SubElements["DeviceID"].Value,
                                                out deviceID);
                                        }
                                        if (ioLinkDevice.SubElements.Contains("SioSupported"))
                                            bool.TryParse(ioLinkDevice.SubElements["SioSupported"].Value, out ioLinkCompatible);
                                        // check if this is a 16 or 17 byte module
                                        if (iolinkConnector.ModuleType == 162) // IO-Link 16Byte
                                        {
                                            iolinkChannelType = 16;
                                        }
                                        if (iolinkConnector.ModuleType == 163) // IO-Link 17Byte
                                        {
                                            iolinkChannelType = 17;
                                        }
                                    }
                                    // Without explicit sizes, the sizes are summed from channel
                                    // parameters: each input or output parameter takes its
                                    // bitLength from the sub-element of the parameter whose Id is
                                    // one higher, or 0 if that is missing or unparsable.
                                    if (outElemSize == 0 && inElemSize == 0)
                                    {
                                        // classic byte IO size
                                        foreach (IParameter parameter in iolinkConnector.HostParameterSet)
                                        {
                                            if (parameter.ChannelType != ChannelType.None)
                                            {
                                                uint bitLength = 0;
                                                var secondParameter = iolinkConnector.HostParameterSet.GetParameter(parameter.Id + 1);
                                                if (secondParameter != null)
                                                {
                                                    var bitLengthElem = secondParameter.SubElements["bitLength"];
                                                    if (bitLengthElem != null)
                                                    {
                                                        uint.TryParse(bitLengthElem.Value, out bitLength);
                                                    }
                                                }
                                                
                                                if (parameter.ChannelType == ChannelType.Input)
                                                {
                                                    inElemSize += bitLength;
                                                }
                                                else if (parameter.ChannelType == ChannelType.Output)
                                                {
                                                    outElemSize += bitLength;
                                                }
                                            }
                                        }
                                    }
                                }

                                byte channelType = 0;
                                // Any IO-Link module gives type 4 regardless of sizes. Otherwise
                                // output wins over input: in 8 and out 16 gives 2, in 8 and out 0
                                // gives 1, and both 0 leave 0.
                                if (iolinkChannelType > 0)
                                {
                                    channelType = 4;
                                }
                                else
                                {
                                    if (inElemSize > 0)
                                    {
                                        channelType = 1;
                                    }
                                    if (outElemSize > 0)
                                    {
                                        channelType = 2;
                                    }
                                }

                                // Each record sits at index * 26, with the channel type at offset
                                // 6, vendor ID at 7 to 8 and device ID at 9 to 12. Example: Index
                                // 3 writes entries 84, 85-86 and 87-90.
                                arayteToProcess[index * 26 + 6] = channelType;
                                // Only the low 16 bits of vendorID are stored, so 0x12345 becomes
                                // 0x2345; both IDs use BitConverter's machine byte order.
                                BitConverter.GetBytes((ushort)vendorID).CopyTo(arayteToProcess, index * 26 + 7);
                                BitConverter.GetBytes(deviceID).CopyTo(arayteToProcess, index * 26 + 9);
                            }
                        }

                        connection.TargetConfigAssembly.SetData(arayteToProcess.ToList());
                    }
                }

                // Connections are always saved back, so config-assembly changes persist even when
                // no flags changed.
                cipDevice.SaveAllConnectionsToConfig(connector, allConnections);
                // The mapping is recreated only when read-only flags changed, which can happen
                // only on the pass that added the connection.
                if (changed)
                    cipDevice.CreateConnectionMapping(connector, allConnections);
            }
        }
    }
}
