/*
 * Builds the EtherCAT process-data and startup-parameter layout for a modular IO-Link master and
 * exposes it through two lists. CreateProfile first clears both lists. It then adds five fixed
 * PDOs for the master's own control, status, diagnosis flag and timestamp. After that it walks the
 * sub-module objects attached to the device and adds per-port PDOs and SDOs derived from each
 * sub-device's host parameters. The same instance acts as factory and profile, so PDOList and
 * SDOList hold what the latest CreateProfile call produced, and an error during building leaves
 * only the entries added before it.
 */
namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    #region
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.EthercatModularDevice;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    #endregion

    /// <summary>
    /// Implements both the factory and the profile interface on one object; CreateProfile fills
    /// this object's own lists and hands the same instance back, so there is no separate profile
    /// object per device.
    /// </summary>
    [TypeGuid("{9A37CD76-6464-47BF-9D53-370074EF10B8}")]
    class ZennetraAL1080 : IModularDeviceProfileFactory, IModularDeviceProfile
    {
        #region IModularDeviceProfileFactory Members

        /// <summary>
        /// Creates the profile for the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>This profile.</returns>
        public IModularDeviceProfile CreateProfile(DeviceObject.IDeviceObject device)
        {
            // Any exception thrown while reading project objects or parsing parameters is caught
            // below and only traced, so the caller always gets this instance back, possibly with
            // partly filled lists.
            try
            {
                // Both lists are instance state reused across calls; without clearing them first,
                // a second CreateProfile would append a second copy of every PDO and SDO.
                _liPDOs.Clear();
                _liSDOs.Clear();
                // With no device or no meta object there is no project handle to look sub-modules
                // up with, so the profile is returned with both lists empty, not even holding the
                // fixed PDOs.
                if (device is null || device.MetaObject is null)
                {
                    return this;
                }
                // First fixed PDO: Rx, four one-byte control entries at 0x3000 sub 1 to 4, 32 bits
                // in total. It and the next four PDOs are mandatory and fixed, and they are added
                // in this order before any per-port PDO.
                PDO pdo = new PDO();
                pdo.Index = 0x1608;
                pdo.SubIndex = 0;
                pdo.Name = "RxPDO IOLM_Control";
                pdo.IOType = EthercatModularDevice.EthercatPDOType.Rx;
                pdo.IsMandatory = true;
                pdo.IsFixed = true;
                DictionaryObject dicObject;
                dicObject = new DictionaryObject();
                dicObject.Index = 0x3000;
                dicObject.SubIndex = 1;
                dicObject.Name = "COM-Control";
                dicObject.BitSize = 8;
                dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                pdo.Entries.Add(dicObject);
                dicObject = new DictionaryObject();
                dicObject.Index = 0x3000;
                dicObject.SubIndex = 2;
                dicObject.Name = "Reserved";
                dicObject.BitSize = 8;
                dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                pdo.Entries.Add(dicObject);
                dicObject = new DictionaryObject();
                dicObject.Index = 0x3000;
                dicObject.SubIndex = 3;
                dicObject.Name = "Digital Output Control C/Q";
                dicObject.BitSize = 8;
                dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                pdo.Entries.Add(dicObject);
                dicObject = new DictionaryObject();
                dicObject.Index = 0x3000;
                dicObject.SubIndex = 4;
                dicObject.Name = "Reserved";
                dicObject.BitSize = 8;
                dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                pdo.Entries.Add(dicObject);
                _liPDOs.Add(pdo);

                // Fixed Tx PDO with one byte per channel state, objects 0xF100 sub 1 to 8.
                pdo = new PDO();
                pdo.Index = 0x1A81;
                pdo.SubIndex = 0;
                pdo.Name = "TxPDO IO-Link States";
                pdo.IOType = EthercatModularDevice.EthercatPDOType.Tx;
                pdo.IsMandatory = true;
                pdo.IsFixed = true;
                // The byte counter serves both as sub-index and as name suffix; eight passes give
                // entries 0xF100:1 to 0xF100:8 named "State of IO-Link Ch.1" to "State of IO-Link
                // Ch.8".
                for (byte iIndex = 1; iIndex <= 8; iIndex++)
                {
                    dicObject = new DictionaryObject();
                    dicObject.Index = 0xF100;
                    dicObject.SubIndex = iIndex;
                    dicObject.Name = "State of IO-Link Ch." + iIndex;
                    dicObject.BitSize = 8;
                    dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                    pdo.Entries.Add(dicObject);
                }
                _liPDOs.Add(pdo);

                // Fixed Tx status PDO laid out like the Rx control PDO: four one-byte entries at
                // 0x3001 sub 1 to 4.
                pdo = new PDO();
                pdo.Index = 0x1A82;
                pdo.SubIndex = 0;
                pdo.Name = "TxPDO IOLM_Status";
                pdo.IOType = EthercatModularDevice.EthercatPDOType.Tx;
                pdo.IsMandatory = true;
                pdo.IsFixed = true;
                dicObject = new DictionaryObject();
                dicObject.Index = 0x3001;
                dicObject.SubIndex = 1;
                dicObject.Name = "COM-States";
                dicObject.BitSize = 8;
                dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                pdo.Entries.Add(dicObject);
                dicObject = new DictionaryObject();
                dicObject.Index = 0x3001;
                dicObject.SubIndex = 2;
                dicObject.Name = "PD-Valid States";
                dicObject.BitSize = 8;
                dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                pdo.Entries.Add(dicObject);
                dicObject = new DictionaryObject();
                dicObject.Index = 0x3001;
                dicObject.SubIndex = 3;
                dicObject.Name = "Digital Input States C/Q";
                dicObject.BitSize = 8;
                dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                pdo.Entries.Add(dicObject);
                dicObject = new DictionaryObject();
                dicObject.Index = 0x3001;
                dicObject.SubIndex = 4;
                dicObject.Name = "Digital Inputs States of DI (Pin 2)";
                dicObject.BitSize = 8;
                dicObject.Type = EthercatModularDevice.EthercatType.USINT;
                pdo.Entries.Add(dicObject);
                _liPDOs.Add(pdo);

                // Fixed Tx PDO carrying a single diagnosis flag bit at 0x10F3 sub 4.
                pdo = new PDO();
                pdo.Index = 0x1A08;
                pdo.SubIndex = 0;
                pdo.Name = "New Diagnosis Message available";
                pdo.IOType = EthercatModularDevice.EthercatPDOType.Tx;
                pdo.IsMandatory = true;
                pdo.IsFixed = true;
                dicObject = new DictionaryObject();
                dicObject.Index = 0x10F3;
                dicObject.SubIndex = 4;
                dicObject.Name = "New Message Available Flag";
                dicObject.BitSize = 1;
                dicObject.Type = EthercatModularDevice.EthercatType.BOOL;
                pdo.Entries.Add(dicObject);
                // A 7-bit entry with index and sub-index 0 follows the 1-bit flag so the PDO
                // totals 8 bits and fills the rest of the byte.
                dicObject = new DictionaryObject();
                dicObject.Index = 0x0000;
                dicObject.SubIndex = 0x0000;
                dicObject.Name = string.Empty;
                dicObject.BitSize = 7;
                dicObject.Type = EthercatModularDevice.EthercatType.BOOL;
                pdo.Entries.Add(dicObject);
                _liPDOs.Add(pdo);

                // Last fixed Tx PDO: one 64-bit ULINT timestamp entry, object 0x10F8 sub 0.
                pdo = new PDO();
                pdo.Index = 0x1A09;
                pdo.SubIndex = 0;
                pdo.Name = "Timestamp";
                pdo.IOType = EthercatModularDevice.EthercatPDOType.Tx;
                pdo.IsMandatory = true;
                pdo.IsFixed = true;
                dicObject = new DictionaryObject();
                dicObject.Index = 0x10F8;
                dicObject.SubIndex = 0x00;
                dicObject.Name = "Timestamp";
                dicObject.BitSize = 64;
                dicObject.Type = EthercatModularDevice.EthercatType.ULINT;
                pdo.Entries.Add(dicObject);
                _liPDOs.Add(pdo);

                // Starts as an empty array, so a device without any adapter on a non-child
                // connector gets no per-port entries.
                Guid[] subModules = new Guid[0];
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.ConnectorRole != ConnectorRole.Child)
                    {
                        foreach (IAdapter adapter in connector.Adapters)
                        {
                            // Each assignment replaces the previous array, so after both loops
                            // subModules holds the Modules of the last adapter on the last
                            // non-child connector visited.
                            subModules = adapter.Modules;
                        }
                    }
                }
                // Each Guid is looked up in the device's project; ids that are not present, or
                // objects that are not device objects, are skipped without adding any PDO or SDO.
                foreach (Guid sub in subModules)
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, sub))
                    {
                        IMetaObject subMeta = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, sub);
                        if (subMeta != null && subMeta.Object is IDeviceObject)
                        {
                            // The sub-module's Index is used as the zero-based port number and
                            // offsets every per-port object index below. For example, port 2 gives
                            // Tx PDO 0x1A02, input entry 0x6020, output entry 0x7020, settings at
                            // 0x8020 and 0x2120, and the PDO name "IO-Link Port3".
                            int port = subMeta.Index;
                            PDO pdoOut = null;
                            PDO pdoIn = null;
                            // outLength counts bits the device delivers to the master; they end up
                            // in the Tx PDO and the "Process data in length" SDO. inLength counts
                            // bits it receives, used for the Rx PDO and "Process data out length".
                            // These and the identity values are declared outside the connector
                            // loop, so they carry over from one connector of the sub-device to the
                            // next.
                            uint outLength = 0;
                            uint inLength = 0;
                            IDeviceObject subDevice = subMeta.Object as IDeviceObject;
                            UInt32 vendorId = 0;
                            UInt32 deviceId = 0;
                            byte iolPort = 0;
                            bool sioSupported = false;
                            foreach (IConnector connec in subDevice.Connectors)
                            {
                                if (connec.HostParameterSet.Contains(1011))
                                {
                                    // UInt32.TryParse writes 0 on a failed parse, so a present but
                                    // non-numeric parameter resets the length to 0 rather than
                                    // keeping an earlier value.
                                    UInt32.TryParse(connec.HostParameterSet.GetParameter(1011).Value, out outLength);
                                }
                                if (connec.HostParameterSet.Contains(1012))
                                {
                                    UInt32.TryParse(connec.HostParameterSet.GetParameter(1012).Value, out inLength);
                                }
                                // Parameter 1003 carries the identity of the attached device in
                                // named sub-elements; any missing sub-element leaves its variable
                                // at the value it already had.
                                if (connec.HostParameterSet.Contains(1003))
                                {
                                    IParameter parameter = connec.HostParameterSet.GetParameter(1003);
                                    if (parameter.SubElements.Contains("VendorID"))
                                    {
                                        UInt32.TryParse(parameter.SubElements["VendorID"].Value, out vendorId);
                                    }
                                    if (parameter.SubElements.Contains("DeviceID"))
                                    {
                                        UInt32.TryParse(parameter.SubElements["DeviceID"].Value, out deviceId);
                                    }
                                    if (parameter.SubElements.Contains("CycleTime"))
                                    {
                                        UInt32 value = 0;
                                        UInt32.TryParse(parameter.SubElements["CycleTime"].Value, out value);
                                    }
                                    if (parameter.SubElements.Contains("Physics"))
                                    {
                                        UInt32 value = 0;
                                        UInt32.TryParse(parameter.SubElements["Physics"].Value, out value);
                                    }
                                    // Boolean.TryParse accepts only "True" or "False" text in any
                                    // case; anything else sets sioSupported to false.
                                    if (parameter.SubElements.Contains("SioSupported"))
                                    {
                                        Boolean.TryParse(parameter.SubElements["SioSupported"].Value, out sioSupported);
                                    }
                                    // Only module types 162 and 163 set iolPort, and only when
                                    // parameter 1003 is present. For every other case it stays 0,
                                    // which selects the non-IO-Link branches below: no per-port
                                    // PDOs, safe-state value 0 and the plain length encoding.
                                    if (connec.ModuleType == 162)
                                    {
                                        iolPort = 16;
                                    }
                                    if (connec.ModuleType == 163)
                                    {
                                        iolPort = 17;
                                    }
                                }
                                // Fallback when neither 1011 nor 1012 gave a length: the lengths
                                // are summed from this connector's channel parameters instead.
                                if (inLength == 0 && outLength == 0)
                                {
                                    foreach (IParameter sub5001Data in connec.HostParameterSet)
                                    {
                                        if (sub5001Data.ChannelType != ChannelType.None)
                                        {
                                            uint bitLength = 0;
                                            uint bitOffset = 0;
                                            // The parameter whose Id is one higher than the
                                            // channel parameter is read as its process-data
                                            // descriptor; if it is absent or its "bitLength"
                                            // element is null, that channel adds 0 bits.
                                            IParameter processParam = connec.HostParameterSet.GetParameter(sub5001Data.Id + 1);
                                            if (processParam != null)
                                            {
                                                IDataElement length = processParam.SubElements["bitLength"];
                                                if (length != null)
                                                {
                                                    UInt32.TryParse(length.Value, out bitLength);
                                                }
                                                IDataElement offset = processParam.SubElements["bitOffset"];
                                                if (offset != null)
                                                {
                                                    UInt32.TryParse(offset.Value, out bitOffset);
                                                }
                                            }
                                            // Input channels add to outLength and Output channels
                                            // to inLength, matching the direction of the two
                                            // counters; e.g. two Input channels of 8 and 4 bits
                                            // give outLength 12.
                                            if (sub5001Data.ChannelType == ChannelType.Input)
                                            {
                                                outLength = outLength + bitLength;
                                            }
                                            if (sub5001Data.ChannelType == ChannelType.Output)
                                            {
                                                inLength = inLength + bitLength;
                                            }
                                        }
                                    }
                                }
                                // The per-port PDOs are created inside the connector loop, so each
                                // connector reached with iolPort set adds its own PDOs using the
                                // lengths accumulated so far.
                                if (iolPort > 0)
                                {
                                    if (outLength > 0)
                                    {
                                        pdoOut = new PDO();
                                        // Tx PDO at 0x1A00 plus port, holding a single entry at
                                        // 0x6000 + port*16 sub 1; IsFixed is false, unlike the
                                        // fixed PDOs above.
                                        pdoOut.Index = (UInt32)(0x1A00 + port);
                                        pdoOut.SubIndex = 0;
                                        pdoOut.Name = "IO-Link Port" + (port + 1);
                                        pdoOut.IOType = EthercatModularDevice.EthercatPDOType.Tx;
                                        pdoOut.IsFixed = false;
                                        pdoOut.IsMandatory = true;
                                        _liPDOs.Add(pdoOut);
                                        dicObject = new DictionaryObject();
                                        dicObject.Index = (UInt32)(0x6000 + port * 16);
                                        dicObject.SubIndex = 0x01;
                                        dicObject.Name = "Process data";
                                        // The bit size is rounded up to whole bytes: outLength 12
                                        // gives ((12+7)/8)*8 = 16 bits, 16 stays 16, and 1 becomes
                                        // 8.
                                        dicObject.BitSize = ((outLength + 7) / 8) * 8;
                                        dicObject.Type = EthercatModularDevice.EthercatType.BOOL;
                                        pdoOut.Entries.Add(dicObject);
                                    }
                                    if (inLength > 0)
                                    {
                                        pdoIn = new PDO();
                                        // Mirror of the Tx case for data sent to the device: Rx
                                        // PDO at 0x1600 plus port with one entry at 0x7000 +
                                        // port*16, also rounded up to whole bytes.
                                        pdoIn.Index = (UInt32)(0x1600 + port);
                                        pdoIn.SubIndex = 0;
                                        pdoIn.Name = "IO-Link Port" + (port + 1);
                                        pdoIn.IOType = EthercatModularDevice.EthercatPDOType.Rx;
                                        pdoIn.IsFixed = false;
                                        pdoIn.IsMandatory = true;
                                        _liPDOs.Add(pdoIn);
                                        dicObject = new DictionaryObject();
                                        dicObject.Index = (UInt32)(0x7000 + port * 16);
                                        dicObject.SubIndex = 0x01;
                                        dicObject.Name = "Process data";
                                        dicObject.BitSize = ((inLength + 7) / 8) * 8;
                                        dicObject.Type = EthercatModularDevice.EthercatType.BOOL;
                                        pdoIn.Entries.Add(dicObject);
                                    }
                                }
                            }
                            SDO sdo = null;
                            // The safe-state SDO at 0x2100 + port*16 is written only for ports
                            // that carry process data in either direction; its value is 4 on an
                            // IO-Link port and 0 otherwise.
                            if (inLength > 0 || outLength > 0)
                            {
                                if (iolPort > 0)
                                {
                                    sdo = new SDO();
                                    sdo.Index = (UInt32)(0x2100 + port * 16);
                                    sdo.SubIndex = 0x00;
                                    sdo.Name = "Safe State Mode IOL-Port";
                                    sdo.BitSize = 8;
                                    sdo.Type = EthercatModularDevice.EthercatType.USINT;
                                    sdo.Data = (byte)4;
                                    _liSDOs.Add(sdo);
                                }
                                else
                                {
                                    sdo = new SDO();
                                    sdo.Index = (UInt32)(0x2100 + port * 16);
                                    sdo.SubIndex = 0x00;
                                    sdo.Name = "Safe State Mode IOL-Port";
                                    sdo.BitSize = 8;
                                    sdo.Type = EthercatModularDevice.EthercatType.USINT;
                                    sdo.Data = (byte)0;
                                    _liSDOs.Add(sdo);
                                }
                            }
                            // Device ID (sub 4) and Vendor ID (sub 5) at 0x8000 + port*16 are
                            // added for every sub-device object, even with no process data,
                            // holding 0 when parameter 1003 or its sub-elements gave nothing.
                            sdo = new SDO();
                            sdo.Index = (UInt32)(0x8000 + port * 16);
                            sdo.SubIndex = 0x04;
                            sdo.Name = "Device ID";
                            sdo.BitSize = 32;
                            sdo.Type = EthercatModularDevice.EthercatType.UDINT;
                            sdo.Data = deviceId;
                            _liSDOs.Add(sdo);
                            sdo = new SDO();
                            sdo.Index = (UInt32)(0x8000 + port * 16);
                            sdo.SubIndex = 0x05;
                            sdo.Name = "Vendor ID";
                            sdo.BitSize = 32;
                            sdo.Type = EthercatModularDevice.EthercatType.UDINT;
                            sdo.Data = vendorId;
                            _liSDOs.Add(sdo);
                            // Each length is encoded into one byte for the 0x8000 group. On an
                            // IO-Link port, a length up to 31 bits is stored as the bit count in
                            // the low five bits. A longer one sets bit 7 and stores the byte count
                            // minus one, masked to five bits. SIO support additionally sets bit 6.
                            UInt16 iOpMode = 0;
                            Byte inLengthUSINT = 0;
                            Byte outLengthUSINT = 0;
                            if (iolPort > 0)
                            {
                                if (outLength > 0)
                                {
                                    if (outLength > 0x1F)
                                    {
                                        // Example: outLength 64 gives 8 bytes, minus one is 7, so
                                        // 0x80 | 0x07 = 0x87; with sioSupported that becomes 0xC7.
                                        outLengthUSINT = (byte)(0x80 | ((((outLength + 7) / 8) - 1) & 0x1F));
                                    }
                                    else
                                    {
                                        // Example: outLength 12 is stored as 0x0C; the mask leaves
                                        // any value of 31 or less unchanged here.
                                        outLengthUSINT = (byte)(outLength & 0x1F);
                                    }
                                    if (sioSupported)
                                    {
                                        outLengthUSINT = (byte)(outLengthUSINT | 0x40);
                                    }
                                }
                                if (inLength > 0)
                                {
                                    if (inLength > 0x1F)
                                    {
                                        inLengthUSINT = (byte)(0x80 | ((((inLength + 7) / 8) - 1) & 0x1F));
                                    }
                                    else
                                    {
                                        inLengthUSINT = (byte)(inLength & 0x1F);
                                    }
                                    if (sioSupported)
                                    {
                                        inLengthUSINT = (byte)(inLengthUSINT | 0x40);
                                    }
                                }
                                // iOpMode is 3 for every IO-Link port, whatever the two lengths
                                // are.
                                iOpMode = 3;
                            }
                            else
                            {
                                // Without iolPort the bit count is only masked to five bits, with
                                // no byte-count form, so 40 bits is stored as 40 & 0x1F = 8.
                                // iOpMode becomes 1 when only outLength is set, 2 whenever
                                // inLength is set (overriding 1 when both are), and stays 0 with
                                // no data.
                                if (outLength > 0)
                                {
                                    outLengthUSINT = (byte)(outLength & 0x1F);
                                    iOpMode = 1;
                                }
                                if (inLength > 0)
                                {
                                    inLengthUSINT = (byte)(inLength & 0x1F);
                                    iOpMode = 2;
                                }
                            }
                            // Sub 0x24, named "in length", takes the outLength byte, and sub 0x25,
                            // named "out length", takes the inLength byte, following the direction
                            // of the two counters described above.
                            sdo = new SDO();
                            sdo.Index = (UInt32)(0x8000 + port * 16);
                            sdo.SubIndex = 0x24;
                            sdo.Name = "Process data in length";
                            sdo.BitSize = 8;
                            sdo.Type = EthercatModularDevice.EthercatType.USINT;
                            sdo.Data = outLengthUSINT;
                            _liSDOs.Add(sdo);
                            sdo = new SDO();
                            sdo.Index = (UInt32)(0x8000 + port * 16);
                            sdo.SubIndex = 0x25;
                            sdo.Name = "Process data out length";
                            sdo.BitSize = 8;
                            sdo.Type = EthercatModularDevice.EthercatType.USINT;
                            sdo.Data = inLengthUSINT;
                            _liSDOs.Add(sdo);
                            // Master control at sub 0x28 is a 16-bit UINT holding the iOpMode
                            // chosen above, one of 0 to 3.
                            sdo = new SDO();
                            sdo.Index = (UInt32)(0x8000 + port * 16);
                            sdo.SubIndex = 0x28;
                            sdo.Name = "Master control";
                            sdo.BitSize = 16;
                            sdo.Type = EthercatModularDevice.EthercatType.UINT;
                            sdo.Data = iOpMode;
                            _liSDOs.Add(sdo);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Only the message is traced; the exception type and stack are not recorded, and
                // execution continues to the return below.
                Trace.TraceError(exception.Message);
            }
            // Returning this means the caller's profile is the factory itself, so a later
            // CreateProfile call for another device rewrites the lists this profile exposes.
            return this;
        }
        #endregion

        #region IModularDeviceProfile Members

        /// <summary>
        /// readonly fixes only the list reference; CreateProfile clears and refills the same list
        /// on each call.
        /// </summary>
        private readonly List<EthercatModularDevice.IPDO> _liPDOs = new List<EthercatModularDevice.IPDO>();
        /// <summary>
        /// Gets the PDO list.
        /// </summary>
        /// <value>The PDO list.</value>
        public List<EthercatModularDevice.IPDO> PDOList
        {
            get
            {
                // Returns the live list rather than a copy, so callers see later clears and
                // additions and can also change its contents.
                return this._liPDOs;
            }
        }

        /// <summary>
        /// Holds the SDOs in the order added, per sub-device: the optional safe-state entry, then
        /// Device ID, Vendor ID, the two length bytes and master control.
        /// </summary>
        private readonly List<EthercatModularDevice.ISDO> _liSDOs = new List<EthercatModularDevice.ISDO>();
        /// <summary>
        /// Gets the SDO list.
        /// </summary>
        /// <value>The SDO list.</value>
        public List<EthercatModularDevice.ISDO> SDOList
        {
            get
            {
                // Also the live list, so its contents change with the next CreateProfile call.
                return _liSDOs;
            }
        }

        #endregion
    }
}
