/*
 * Keeps a DeviceNet device's connection and configuration-assembly settings in step with the
 * connector's host parameter set, using fixed numeric parameter IDs as the storage layout. The
 * connection count sits at 0x10000000. Each connection uses a slot at 0x10010000 + i × 0x01000000.
 * Within a slot, the base holds the connection struct, +0x10000 and +0x20000 hold the input entry
 * and its path, +0x30000 and +0x40000 hold the output entry and its path, and +0x50000 and
 * +0x60000 start the mapped input and output channels. The configuration assembly uses 0x2000
 * (info), 0x2001 (link path) and 0x2002 (data bytes), mirrored in a byte buffer that the
 * constructor fills with EDS defaults. The Read methods rebuild connection objects and buffer
 * bytes from these parameters, the Save methods write them back and prune stale slots, and
 * CreateConnectionMapping builds channel parameters from the same connection list.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    using System;
    using System.IO;
    using System.Text;
    using System.Collections;
    using PELTELOR.ElreVia.Core.Language;
    using PELTELOR.ElreVia.DeviceObject;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.ObjectList;

    /// <summary>
    /// Relies on the base class's EDSFile for the config assembly and the EDS I/O entry lists, and
    /// on IsGenericDevice to decide whether stored I/O entries get EDS data merged in when read.
    /// </summary>
    public class DeviceNetDevice : CIPDeviceBase
    {
        /// <summary>
        /// Live configuration assembly bytes. SaveConfigData writes them as parameter 0x2002, and
        /// ReadConfigurationDataFromConfig overwrites them from it. The buffer is null when the EDS
        /// has no config assembly or its size is zero.
        /// </summary>
        private readonly byte[] byConfigData;
        /// <summary>
        /// EDS default image of the configuration assembly, the same length as byConfigData. Only
        /// SetParameterDefault writes it, and only during construction.
        /// </summary>
        private readonly byte[] byDefData;

        /// <summary>
        /// Builds the default configuration image: for each assembly parameter, its EDS default is
        /// packed at that parameter's bit offset, then the whole image is copied into the live
        /// buffer. A device with no stored configuration therefore starts from EDS defaults. Stored
        /// values are not loaded here; ReadConfigurationDataFromConfig does that.
        /// </summary>
        public DeviceNetDevice(IConnector con)
          : base(con)
        {
            // Tags the device as DeviceNet for the CIP editor base.
            _deviceType = CipEditorType.DEVICENET;
            CIPAssembly cfg = EDSFile.GetConfigAssembly();
            // A missing assembly, or one of size zero, leaves both buffers null, which
            // SaveConfigData answers by deleting parameters 0x2000 to 0x2002.
            if (cfg != null && cfg.Size != 0)
            {
                byConfigData = new byte[cfg.Size];
                byDefData = new byte[cfg.Size];
                if (cfg.AssemblyParameters.Count > 0)
                {
                    foreach (AssemblyParameter param in cfg.AssemblyParameters)
                    {
                        // The bit offset comes from the assembly itself, so parameter order in the
                        // list does not matter for placement.
                        int iBitOffset = cfg.GetParameterBitOffset(param);
                        SetParameterDefault(param, iBitOffset);
                    }
                }
                // The copy runs only after every default is packed, so both buffers start
                // identical. Afterwards only byConfigData changes.
                byDefData.CopyTo(byConfigData, 0);
            }
        }
        /// <summary>
        /// Rebuilds the connection list from stored parameters: the count at 0x10000000 says how
        /// many slots to read. Each slot yields one DeviceNetConnection with its struct fields,
        /// optional input and output entries and, for non-generic devices, matching EDS entry data.
        /// A null connector, or a missing or unparsable count, gives an empty list.
        /// </summary>
        public ArrayList ReadAllConnectionsFromConfig(IConnector con)
        {
            ArrayList retList = new ArrayList();
            if (con != null)
            {
                uint iCount = 0;
                if (con.HostParameterSet.Contains(0x10000000L))
                {
                    // A failed parse leaves iCount at 0, so no slot is read.
                    uint.TryParse(con.HostParameterSet.GetParameter(0x10000000L).Value, out iCount);
                }
                for (int i = 0; i < iCount; i++)
                {
                    DeviceNetConnection conn = new DeviceNetConnection();
                    IParameter param = null;
                    // For i = 2 the base is 0x10010000 + 0x02000000 = 0x12010000.
                    long BaseId = 0x10010000L + i * 0x01000000L;
                    // Reading stops at the first missing slot, so the list can be shorter than the
                    // stored count; slots after a gap are never reached.
                    if (!con.HostParameterSet.Contains(BaseId)) break;
                    param = con.HostParameterSet.GetParameter(BaseId);
                    // A slot without sub-elements still adds a default connection, and its input
                    // and output entries are not read.
                    if ((param != null) && (param.HasSubElements))
                    {
                        if (param.SubElements.Contains("RPI"))
                        {
                            // The stored RPI is 1000 times the in-memory value. Integer division
                            // drops the remainder, so 20500 becomes 20. A failed parse gives 0.
                            uint.TryParse(param.SubElements["RPI"].Value, out conn.uiRPI);
                            conn.uiRPI /= 1000;
                        }
                        if (param.SubElements.Contains("ProductionInhibitTime"))
                        {
                            ushort COSInhTime = 0;
                            // Each numeric field becomes 0 when parsing fails, since TryParse
                            // writes 0 to its out argument in that case.
                            ushort.TryParse(param.SubElements["ProductionInhibitTime"].Value, out COSInhTime);
                            conn.CoSCyclicSettings.InhibitTime = COSInhTime;
                        }
                        if (param.SubElements.Contains("AcknowledgeTimer"))
                        {
                            ushort COSTimeout = 0;
                            ushort.TryParse(param.SubElements["AcknowledgeTimer"].Value, out COSTimeout);
                            conn.CoSCyclicSettings.Timeout = COSTimeout;
                        }
                        if (param.SubElements.Contains("ConnectionType"))
                        {
                            byte type = 0;
                            // ConnectionType is kept as the raw byte in ConfigType; a value
                            // outside 0 to 255 parses as 0.
                            byte.TryParse(param.SubElements["ConnectionType"].Value, out type);
                            conn.ConfigType = type;
                        }
                        if (param.SubElements.Contains("WatchdogTimeoutAction"))
                        {
                            byte timeaction = 0;
                            byte.TryParse(param.SubElements["WatchdogTimeoutAction"].Value, out timeaction);
                            // The stored byte is cast to the enum as is, so any value from 0 to
                            // 255 is accepted here.
                            conn.TimeoutAction = (DeviceNetConnection.WatchdogTimeoutAction)timeaction;
                        }
                        if (param.SubElements.Contains("UseOutputBit"))
                        {
                            // Matched case-insensitively against "true";
                            // SaveAllConnectionsToConfig writes "TRUE" or "FALSE".
                            conn.UseOutputBit = param.SubElements["UseOutputBit"].Value.ToLowerInvariant().Equals("true");
                        }
                        
                        // Read Input Object
                        long InputId = BaseId + 0x10000L;
                        // The input entry sits at base + 0x10000, which for slot 0 is 0x10020000.
                        if (con.HostParameterSet.Contains(InputId))
                        {
                            param = con.HostParameterSet.GetParameter(InputId);
                            if (param != null)
                            {
                                DeviceNetIOEntry inputobj = new DeviceNetIOEntry();
                                inputobj.Name = param.VisibleName;
                                inputobj.Help = param.Description;
                                // The input path is one step further, at base + 0x20000, the same
                                // ID that SaveAllConnectionsToConfig uses for "Input Path".
                                long PathID = InputId + 0x10000L;
                                if (con.HostParameterSet.Contains(PathID))
                                {
                                    IParameter pathparam = con.HostParameterSet.GetParameter(PathID);
                                    inputobj.ConnectionPath = new EPath();
                                    // Parses the stored array text back into an EPath.
                                    // ConnectionPathSize follows the parsed path length, not the
                                    // stored PathSize sub-element.
                                    inputobj.ConnectionPath.SetEPath(pathparam.Value, true);
                                    inputobj.ConnectionPathSize = (ushort)inputobj.ConnectionPath.Length;
                                }
                                if (param.SubElements.Contains("Enable"))
                                {
                                    // Enable is stored on the entry but kept on the connection as
                                    // InputEnabled.
                                    conn.InputEnabled = param.SubElements["Enable"].Value.ToLowerInvariant().Equals("true");
                                }
                                if (param.SubElements.Contains("Size"))
                                {
                                    ushort inpSize = 0;
                                    ushort.TryParse(param.SubElements["Size"].Value, out inpSize);
                                    inputobj.Size = inpSize;
                                }
                                // For non-generic devices, the EDS input list for this connection
                                // type is searched for an entry equal to the stored one
                                // (List.Contains and IndexOf use Equals). CloneOnlyEDSData is
                                // called only when such an entry is found. Otherwise the entry
                                // keeps only the stored name, help, path and size.
                                if (!IsGenericDevice)
                                {
                                    List<DeviceNetIOEntry> luiInputs = EDSFile.IOInfo.GetInputsByCompatibilityMask(conn.Type);
                                    DeviceNetIOEntry dummyDNinput = null;
                                    if (luiInputs != null && luiInputs.Count > 0 && luiInputs.Contains(inputobj))
                                    {
                                        dummyDNinput = luiInputs[luiInputs.IndexOf(inputobj)];
                                    }
                                    if (dummyDNinput != null)
                                    {
                                        inputobj.CloneOnlyEDSData(dummyDNinput);
                                    }
                                }
                                // Assigned even when no path parameter exists, in which case
                                // ConnectionPath stays as the new entry left it.
                                conn.InputObject = inputobj;
                            }
                        }
                        // Read Output Object
                        long OutId = BaseId + 0x30000L;
                        // The output entry is at base + 0x30000 and its path at base + 0x40000,
                        // the same layout as the input two steps higher.
                        if (con.HostParameterSet.Contains(OutId))
                        {
                            param = con.HostParameterSet.GetParameter(OutId);
                            if (param != null)
                            {
                                DeviceNetIOEntry outputobj = new DeviceNetIOEntry();
                                outputobj.Name = param.VisibleName;
                                outputobj.Help = param.Description;
                                long PathID = OutId + 0x10000L;
                                if (con.HostParameterSet.Contains(PathID))
                                {
                                    IParameter pathparam = con.HostParameterSet.GetParameter(PathID);
                                    outputobj.ConnectionPath = new EPath();
                                    outputobj.ConnectionPath.SetEPath(pathparam.Value, true);
                                    outputobj.ConnectionPathSize = (ushort)outputobj.ConnectionPath.Length;
                                }
                                // The same case-insensitive comparison as for input, here using
                                // ToLower.
                                if (param.SubElements.Contains("Enable"))
                                    conn.OutputEnabled = param.SubElements["Enable"].Value.ToLower().Equals("true");
                                if (param.SubElements.Contains("Size"))
                                {
                                    ushort otpSize = 0;
                                    ushort.TryParse(param.SubElements["Size"].Value, out otpSize);
                                    outputobj.Size = otpSize;
                                }
                                if (!IsGenericDevice)
                                {
                                    // The same EDS merge as for input, using the output list for
                                    // conn.Type.
                                    List<DeviceNetIOEntry> luiOutputs = EDSFile.IOInfo.GetOutputsByCompatibilityMask(conn.Type);
                                    DeviceNetIOEntry dummyDNoutput = null;
                                    if (luiOutputs != null && luiOutputs.Count > 0 && luiOutputs.Contains(outputobj))
                                    {
                                        dummyDNoutput = luiOutputs[luiOutputs.IndexOf(outputobj)];
                                    }
                                    if (dummyDNoutput != null)
                                    {
                                        outputobj.CloneOnlyEDSData(dummyDNoutput);
                                    }
                                }
                                conn.OutputObject = outputobj;
                            }
                        }
                    }
                    // Added even when the slot had no sub-elements, so list index i matches slot i
                    // for every slot read.
                    retList.Add(conn);
                }
           }
            return retList;
        }
        /// <summary>
        /// Loads stored configuration bytes into byConfigData, but only when the link path at
        /// 0x2001 parses and equals the EDS config assembly's link path. Otherwise all three config
        /// parameters are deleted, and the buffer keeps the values it already held. With no EDS
        /// config assembly, the stored parameters are deleted too. The sizes at 0x2000 are parsed,
        /// but how many bytes are copied depends only on the comma-separated values at 0x2002.
        /// </summary>
        public void ReadConfigurationDataFromConfig(IConnector con)
        {
            if (con != null)
            {
                long ConfInfoID = 0x2000L;
                IParameter param = null;
                EPath cfgPath = new EPath();
                uint cfgPathSize = 0;
                uint cfgSize = 0;
                CIPAssembly cfg = EDSFile.GetConfigAssembly();
                if (cfg == null)
                {
                    DeleteConfigurationParameters((IParameterSet2)con.HostParameterSet);
                    return;
                }
                // The info parameter is optional here; its absence does not stop the path check
                // below.
                if (con.HostParameterSet.Contains(ConfInfoID))
                {
                    param = con.HostParameterSet.GetParameter(ConfInfoID);
                    if (param.SubElements.Contains("ConfigSize"))
                    {
                        uint.TryParse(param.SubElements["ConfigSize"].Value, out cfgSize);
                    }
                    if (param.SubElements.Contains("ConfigPathSize"))
                    {
                        uint.TryParse(param.SubElements["ConfigPathSize"].Value, out cfgPathSize);
                    }
                }
                // Moves to 0x2001, the config path parameter.
                ConfInfoID++;
                if (con.HostParameterSet.Contains(ConfInfoID))
                {
                    param = con.HostParameterSet.GetParameter(ConfInfoID);
                    // SetEPath returning false, meaning the array text could not be parsed, is
                    // handled the same way as a mismatched path.
                    if (!cfgPath.SetEPath(param.Value, true) || !cfg.LinkPath.Equals(cfgPath))
                    {
                        DeleteConfigurationParameters((IParameterSet2)con.HostParameterSet);
                        return;       // Link path from EDS and from config must be equal! Override existing config
                    }
                }
                else
                {
                    // A missing path parameter also counts as a mismatch, so data at 0x2002 is
                    // never loaded without a verified path.
                    DeleteConfigurationParameters((IParameterSet2)con.HostParameterSet);
                    return;
                }
                // Moves to 0x2002, the config data array.
                ConfInfoID++;
                if (con.HostParameterSet.Contains(ConfInfoID))
                {
                    IConverterFromIEC convert = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    param = con.HostParameterSet.GetParameter(ConfInfoID);
                    // Strips the brackets from the text SaveConfigData writes: "[16#1,16#ff]"
                    // becomes "16#1,16#ff", which splits into "16#1" and "16#ff".
                    String cfgString = param.Value.Replace("[", "").Replace("]", "");
                    string[] vals = cfgString.Split(',');
                    TypeClass type;
                    object value;
                    int indx = 0;
                    foreach (string val in vals)
                    {
                        try
                        {
                            // Each element goes through the IEC converter, then Convert.ToByte,
                            // which needs 0 to 255; a value above 255 throws OverflowException.
                            convert.GetInteger(val, out value, out type);
                            byConfigData[indx] = Convert.ToByte(value);
                        }
                        catch { }
                        // The index advances even when an element fails, so later bytes keep their
                        // positions. A failed element leaves that byte unchanged, and elements
                        // past the end of byConfigData throw and are dropped by the empty catch.
                        indx++;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the DeviceNetConnection items of connectionconfiglist into the slot layout under
        /// a "Device connections" section. Slots beyond the new count are deleted first. Each
        /// remaining slot is reused if its section name still equals the connection's ToString();
        /// otherwise it is deleted and recreated. Input and output entries are always re-added,
        /// while their path arrays are reused if the array type still fits. Returns early if the
        /// connector, parameter set or top section is unavailable.
        /// </summary>
        public void SaveAllConnectionsToConfig(IConnector con, ArrayList connectionconfiglist)       // List<DeviceNetConnection>
        {
            if (con == null) return;
            IParameterSet2 hostparams = null;
            IStringTable stringtable = null;
            IParameterSection2 topsection = null;
            IParameterSection2 ownsection = null;
            try
            {
                // A failed cast leaves hostparams null, which ends the method at the topsection
                // check.
                hostparams = (IParameterSet2)con.HostParameterSet;
                stringtable = hostparams.StringTable;
            }
            catch
            {
                // Could not get parameter set by any way. Read impossible !!
            }
            if (hostparams != null)
            {
                topsection = SectionHelper.GetOrCreateSection(hostparams, null, "Device connections", string.Empty);
            }
            if (topsection == null) return;
            IStringRef sref = null;
            IStringRef dref = null;

            int savedconn = 0;
            // The old count is read before it is overwritten, so the cleanup below knows how many
            // slots existed. The count parameter is only updated if it already exists; it is never
            // created here.
            if (con.HostParameterSet.Contains(0x10000000L))
            {
                int.TryParse(con.HostParameterSet.GetParameter(0x10000000L).Value, out savedconn);
                con.HostParameterSet.GetParameter(0x10000000L).Value = connectionconfiglist.Count.ToString();
            }
            // Delete connection param maybe remaining
            if (savedconn > connectionconfiglist.Count)
            {
                // For example, with 4 stored and 2 new connections, slots 2 and 3 (bases
                // 0x12010000 and 0x13010000) are deleted.
                for (int i = connectionconfiglist.Count; i < savedconn; i++)
                {
                    long BaseId = 0x10010000L + i * 0x01000000L;
                    DeleteConnectionParams(con, topsection, BaseId);
                }
            }

            for (int i = 0; i < connectionconfiglist.Count; i++)
            {
                DeviceNetConnection conn = (DeviceNetConnection)connectionconfiglist[i];
                long connID = 0x10010000L + i * 0x01000000L;
                IParameter4 param = null;
                // The section name is the connection's ToString() and identifies which connection
                // a stored slot belongs to.
                String secName = conn.ToString();
                if (con.HostParameterSet.Contains(connID))
                {
                    param = con.HostParameterSet.GetParameter(connID) as IParameter4;
                    // A slot whose section name differs is torn down completely, including its
                    // input and output entries and subsections, and is rebuilt below.
                    if (param.Section.Name != secName)
                    {
                        DeleteConnectionParams(con, topsection, connID);
                        ownsection = null;
                        param = null;
                    }
                }
                if (param == null)
                {
                    try
                    {
                        // Creates the connection's own subsection and the struct parameter inside
                        // it. Any exception leaves param null, so the field writes below are
                        // skipped for this slot.
                        sref = stringtable.CreateStringRef(string.Empty, string.Empty, secName);
                        dref = stringtable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                        ownsection = topsection.AddSubSection(sref, dref, -1);
                        // Add connection value parameter
                        sref = stringtable.CreateStringRef(string.Empty, string.Empty, "Connection Settings");
                        dref = stringtable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                        param = (IParameter4)(hostparams.AddParameter(connID, sref, dref, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructDeviceNetConnection", ownsection));
                    }
                    catch { }
                }
                else
                {
                    // For a reused slot, the existing section becomes the parent for the Input and
                    // Output subsections.
                    ownsection = (IParameterSection2)param.Section;
                }
                // Set params for connection
                if ((param != null) && param.HasSubElements)
                {
                    if (param.SubElements.Contains("RPI"))
                    {
                        // The inverse of the read: 20 in memory is stored as 20000.
                        uint iRPI = conn.uiRPI * 1000;
                        param.SubElements["RPI"].Value = iRPI.ToString();
                    }
                    if (param.SubElements.Contains("ProductionInhibitTime"))
                        param.SubElements["ProductionInhibitTime"].Value = conn.CoSCyclicSettings.InhibitTime.ToString();
                    if (param.SubElements.Contains("AcknowledgeTimer"))
                        param.SubElements["AcknowledgeTimer"].Value = conn.CoSCyclicSettings.Timeout.ToString();
                    if (param.SubElements.Contains("ConnectionType"))
                        param.SubElements["ConnectionType"].Value = conn.ConfigType.ToString();
                    if (param.SubElements.Contains("WatchdogTimeoutAction"))
                        param.SubElements["WatchdogTimeoutAction"].Value = ((byte)conn.TimeoutAction).ToString();
                    // The enum is written as its byte value, matching the byte parse on read.
                    if (param.SubElements.Contains("UseOutputBit"))
                        param.SubElements["UseOutputBit"].Value = conn.UseOutputBit ? "TRUE" : "FALSE";
                }
                
                // Save Input Object
                if (conn.InputObject != null && conn.InputObject.ConnectionPath != null)
                {
                    // Only reached when an input object with a path exists; otherwise any stored
                    // input entry is left as it is.
                    long inobjid = 0x10000L + connID;
                    IParameterSection2 subsection = SectionHelper.GetOrCreateSection(hostparams, ownsection, "Input", string.Empty);
                    uint iPathLen = 0;
                    string pathStr = conn.InputObject.ConnectionPath.GetIECArray(out iPathLen);
                    // The entry is removed and re-added every time, so its name and description
                    // always follow the current input object.
                    if (hostparams.Contains(inobjid))
                        hostparams.RemoveParameter(inobjid);
                    sref = stringtable.CreateStringRef(string.Empty, string.Empty, conn.InputObject.Name);
                    dref = stringtable.CreateStringRef(string.Empty, string.Empty, conn.InputObject.Help);
                    param = (IParameter4)(hostparams.AddParameter(inobjid, sref, dref, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructDeviceNetConnectionEntry", subsection));
                    // Whether the entry is downloaded follows the input enable flag.
                    param.SetDownload(conn.InputEnabled);

                    if (param.SubElements.Contains("Enable"))
                        param.SubElements["Enable"].Value = conn.InputEnabled ? "TRUE" : "FALSE";
                    // PathSize comes from the length returned by GetIECArray, so a 6-byte path
                    // stores 6.
                    if (param.SubElements.Contains("PathSize"))
                        param.SubElements["PathSize"].Value = iPathLen.ToString();
                    if (param.SubElements.Contains("Size"))
                        param.SubElements["Size"].Value = conn.InputObject.Size.ToString();

                    // The path array sits at base + 0x20000, which is 0x10030000 for slot 0; the
                    // reader finds it at input entry + 0x10000.
                    long parpathid = connID + 0x20000L;
                    if (iPathLen > 0)
                    {
                        param = null;
                        // An iPathLen of 6 gives "ARRAY[0..5] OF BYTE". An existing parameter with
                        // a different BaseType is removed and recreated.
                        string arrType = string.Format("ARRAY[0..{0}] OF BYTE", iPathLen - 1);
                        if (hostparams.Contains(parpathid))
                        {
                            param = con.HostParameterSet.GetParameter(parpathid) as IParameter4;
                            if (param.BaseType != arrType)
                            {
                                con.HostParameterSet.RemoveParameter(parpathid);
                                param = null;
                            }
                        }
                        if (param == null)
                        {
                            // The new parameter is declared with the "std:" prefix, while the
                            // reuse check above compares against the text without it.
                            arrType = "std:" + arrType;
                            sref = stringtable.CreateStringRef(string.Empty, string.Empty, "Input Path");
                            dref = stringtable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                            param = (IParameter4)(hostparams.AddParameter(parpathid, sref, dref, AccessRight.Read, AccessRight.Read, ChannelType.None, arrType, subsection));
                        }
                        param.SetDownload(conn.InputEnabled);
                        // pathStr is the IEC array text from GetIECArray, the same form SetEPath
                        // parses on read.
                        param.Value = pathStr;
                    }
                    else  if (hostparams.Contains(parpathid))
                    {
                        // An empty path has no array to store, so any stale path array is removed.
                        hostparams.RemoveParameter(parpathid);
                        param = null;
                    }
                }

                // Save Output Object
                if (conn.OutputObject != null && conn.OutputObject.ConnectionPath != null)
                {
                    // Output is saved the same way as input: the entry at base + 0x30000 and the
                    // "Output Path" array at base + 0x40000.
                    uint iPathLen = 0;
                    string pathStr = conn.OutputObject.ConnectionPath.GetIECArray(out iPathLen);
                    long outobjid = 0x30000L + connID;
                    IParameterSection2 subsection = SectionHelper.GetOrCreateSection(hostparams, ownsection, "Output", string.Empty);
                    if (hostparams.Contains(outobjid))
                        hostparams.RemoveParameter(outobjid);
                    sref = stringtable.CreateStringRef(string.Empty, string.Empty, conn.OutputObject.Name);
                    dref = stringtable.CreateStringRef(string.Empty, string.Empty, conn.OutputObject.Help);
                    param = (IParameter4)(hostparams.AddParameter(outobjid, sref, dref, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructDeviceNetConnectionEntry", subsection));
                    // Whether the output entry and its path are downloaded follows OutputEnabled.
                    param.SetDownload(conn.OutputEnabled);

                    if (param.SubElements.Contains("Enable"))
                        param.SubElements["Enable"].Value = conn.OutputEnabled ? "TRUE" : "FALSE";
                    if (param.SubElements.Contains("PathSize"))
                        param.SubElements["PathSize"].Value = iPathLen.ToString();
                    if (param.SubElements.Contains("Size"))
                        param.SubElements["Size"].Value = conn.OutputObject.Size.ToString();

                    // For slot 0 this is 0x10050000, the output entry ID + 0x10000 that the reader
                    // looks up.
                    long parpathid = connID + 0x40000L;
                    if (iPathLen > 0)
                    {
                        param = null;
                        string arrType = string.Format("ARRAY[0..{0}] OF BYTE", iPathLen - 1);
                        if (hostparams.Contains(parpathid))
                        {
                            param = con.HostParameterSet.GetParameter(parpathid) as IParameter4;
                            if (param.BaseType != arrType)
                            {
                                con.HostParameterSet.RemoveParameter(parpathid);
                                param = null;
                            }
                        }
                        if (param == null)
                        {
                            arrType = "std:" + arrType;
                            sref = stringtable.CreateStringRef(string.Empty, string.Empty, "Output Path");
                            dref = stringtable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                            param = (IParameter4)(hostparams.AddParameter(parpathid, sref, dref, AccessRight.Read, AccessRight.Read, ChannelType.None, arrType, subsection));
                        }
                        param.SetDownload(conn.OutputEnabled);
                        param.Value = pathStr;
                    }
                    else if (hostparams.Contains(parpathid))
                    {
                        hostparams.RemoveParameter(parpathid);
                    }
                }
            }
        }

        /// <summary>
        /// Removes one connection slot. That covers the struct at lBaseID, the input entry and path
        /// at +0x10000 and +0x20000, and the output entry and path at +0x30000 and +0x40000. It
        /// then detaches the I/O subsections from the connection section, and that section from
        /// topsection. Section references are read from each parameter before it is removed. Mapped
        /// channels from +0x50000 upward are not touched here.
        /// </summary>
        private static void DeleteConnectionParams(IConnector con, IParameterSection2 topsection, long lBaseID)
        {
            IParameterSection2 cntSection = null;
            IParameterSection2 ioSection = null;
            long ioParam;
            IParameter param = con.HostParameterSet.GetParameter(lBaseID);
            if (param != null)
            {
                cntSection = (IParameterSection2)param.Section;
                con.HostParameterSet.RemoveParameter(lBaseID);
            }

            ioParam = lBaseID + 0x10000L;
            // The input path at +0x20000 is only removed inside this branch, so it is left alone
            // if the input entry is absent.
            param = con.HostParameterSet.GetParameter(ioParam);
            if (param != null)
            {
                ioSection = (IParameterSection2)param.Section;
                con.HostParameterSet.RemoveParameter(ioParam);
                // Delete Path Parameter
                ioParam = lBaseID + 0x20000L;
                param = con.HostParameterSet.GetParameter(ioParam);
                if (param != null)
                {
                    con.HostParameterSet.RemoveParameter(ioParam);
                }
                // The I/O subsection can only be detached if the connection struct existed, since
                // that struct's section is the parent.
                if (ioSection != null && cntSection != null)
                {
                    cntSection.RemoveSubSection(ioSection);
                }
            }

            ioParam = lBaseID + 0x30000L;
            param = con.HostParameterSet.GetParameter(ioParam);
            if (param != null)
            {
                // ioSection is reassigned to the output entry's section before the same detach
                // step.
                ioSection = (IParameterSection2)param.Section;
                con.HostParameterSet.RemoveParameter(ioParam);
                // Delete Path Parameter
                ioParam = lBaseID + 0x40000L;
                param = con.HostParameterSet.GetParameter(ioParam);
                if (param != null)
                {
                    con.HostParameterSet.RemoveParameter(ioParam);
                }
                if (ioSection != null && cntSection != null)
                {
                    cntSection.RemoveSubSection(ioSection);
                }
            }

            if (cntSection != null)
            {
                // This runs last, after the input and output subsections have been removed from
                // the connection section.
                topsection.RemoveSubSection(cntSection);
            }

        }
        

        /// <summary>
        /// Writes the configuration assembly into the "Configuration" section as three parameters:
        /// 0x2000 holds the info struct with both sizes, 0x2001 the link path byte array, and
        /// 0x2002 the data byte array. Existing array parameters are reused only while their base
        /// type still matches the current length; otherwise they are replaced. If there is no EDS
        /// config assembly, no buffer, an empty buffer or an empty link path, all three are deleted
        /// instead.
        /// </summary>
        public void SaveConfigData(IConnector con)
        {
            if (con != null)
            {
                long ConfInfoID = 0x2000L;
                IParameterSet2 hostparams = null;
                IStringTable stringtable = null;
                CIPAssembly cfg = EDSFile.GetConfigAssembly();
                try
                {
                    hostparams = (IParameterSet2)con.HostParameterSet;
                    stringtable = hostparams.StringTable;
                }
                catch
                {
                    // Could not get parameter set by any way. Read impossible !!
                }
                if (hostparams != null)
                {
                    if ((cfg != null) && (byConfigData != null) && (byConfigData.Length > 0) && (cfg.LinkPath.Length > 0))
                    {
                        IParameterSection2 topsection = SectionHelper.GetOrCreateSection(hostparams, null, "Configuration", string.Empty);
                        // Used both for ConfigPathSize and for the path array type below.
                        uint pathsize = cfg.LinkPath.Length;
                        // Add parameter for config infos first
                        IParameter param = null;
                        string arrType = string.Empty;

                        if (con.HostParameterSet.Contains(ConfInfoID))
                        {
                            param = con.HostParameterSet.GetParameter((long)ConfInfoID);
                        }
                        // The info struct is reused whenever it exists; only its two size fields
                        // are refreshed.
                        if (param == null)
                        {
                            IStringRef sr = stringtable.CreateStringRef(string.Empty, string.Empty, "Config Info");
                            IStringRef sr2 = stringtable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                            param = hostparams.AddParameter(ConfInfoID, sr, sr2, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructDeviceNetConfigAssemblyInfo", topsection);
                        }

                        if ((param != null))
                        {
                            if (param.SubElements.Contains("ConfigSize"))
                            {
                                // A 12-byte buffer stores ConfigSize 12.
                                // ReadConfigurationDataFromConfig reads this back but does not
                                // size the buffer from it.
                                param.SubElements["ConfigSize"].Value = byConfigData.Length.ToString();
                            }
                            if (param.SubElements.Contains("ConfigPathSize"))
                            {
                                param.SubElements["ConfigPathSize"].Value = pathsize.ToString();
                            }
                        }
                        param = null;
                        // A 4-byte link path gives "ARRAY[0..3] OF BYTE". The created parameter
                        // carries a "std:" prefix, while the reuse check compares against the text
                        // without it.
                        arrType = string.Format("ARRAY[0..{0}] OF BYTE", pathsize - 1);
                        ConfInfoID++;
                        if (con.HostParameterSet.Contains(ConfInfoID))
                        {
                            param = con.HostParameterSet.GetParameter((long)ConfInfoID);
                            if ((param != null) && (param.BaseType != arrType))
                            {
                                hostparams.RemoveParameter(ConfInfoID);
                                param = null;
                            }
                        }
                        if (param == null)
                        {
                            IStringRef sr = stringtable.CreateStringRef(string.Empty, string.Empty, "Config Path");
                            IStringRef sr2 = stringtable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                            param = hostparams.AddParameter(ConfInfoID, sr, sr2, AccessRight.Read, AccessRight.Read, ChannelType.None,
                                                            "std:" + arrType, topsection);
                        }
                        if (param != null)
                        {
                            // GetIECArray fills pathsize again as an out argument; the array type
                            // was already fixed above from LinkPath.Length.
                            param.Value = cfg.LinkPath.GetIECArray(out pathsize);
                        }

                        param = null;
                        ConfInfoID++;
                        // The data array covers the whole buffer, so 12 bytes give "ARRAY[0..11]
                        // OF BYTE".
                        arrType = string.Format("ARRAY[0..{0}] OF BYTE", byConfigData.Length - 1);
                        if (con.HostParameterSet.Contains(ConfInfoID))
                        {
                            param = con.HostParameterSet.GetParameter((long)ConfInfoID);
                            if ((param != null) && (param.BaseType != arrType))
                            {
                                hostparams.RemoveParameter(ConfInfoID);
                                param = null;
                            }
                        }
                        if (param == null)
                        {
                            IStringRef sr = stringtable.CreateStringRef(string.Empty, string.Empty, "Config Data");
                            IStringRef sr2 = stringtable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                            param = hostparams.AddParameter(ConfInfoID, sr, sr2, AccessRight.Read, AccessRight.Read, ChannelType.None, 
                                                            "std:" + arrType, topsection);
                        }
                        if (param != null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("[");
                            foreach (byte b in byConfigData)
                            {
                                // Bytes are written as lower-case IEC hex literals without
                                // padding: 0 becomes 16#0, 10 becomes 16#a and 255 becomes 16#ff.
                                sb.Append("16#" + b.ToString("x"));
                                sb.Append(",");
                            }
                            string s = sb.ToString();
                            // Drops the trailing comma; the buffer is non-empty here, so at least
                            // one element exists. The bytes {1, 255} give "[16#1,16#ff]", which
                            // ReadConfigurationDataFromConfig splits back.
                            s = s.Substring(0, s.Length - 1);
                            s += "]";
                            param.Value = s;
                        }

                    }
                    else
                    {
                        // If any of the conditions above fails, 0x2000 to 0x2002 are removed, so
                        // config parameters do not remain without a buffer behind them.
                        DeleteConfigurationParameters(hostparams);
                    }
                }
            }
        }
        
        /// <summary>
        /// Creates I/O channel parameters for each connection: inputs from 0x10060000 and outputs
        /// from 0x10070000, plus i × 0x01000000. There is one parameter per BYTE or WORD, numbered
        /// upward in the low 16 bits. Existing channels are kept and renamed if their base type
        /// matches, otherwise replaced, and channels past the new end are removed. After the loop,
        /// the channel blocks of slots beyond the list are cleared. An exception within one
        /// connection abandons that connection's remaining channels, but the loop moves on to the
        /// next one.
        /// </summary>
        public void CreateConnectionMapping(IConnector con, System.Collections.ArrayList connectionconfiglist)
        {
            int i;
            GenericDeviceOptions maps = new GenericDeviceOptions();

            // OnlyByteChannels from the generic device options forces BYTE channels even in word
            // mode.
            maps.ReadGenericeDeviceOptions(con);

            for (i = 0; i < connectionconfiglist.Count; i++)
            {
                DeviceNetConnection cfg = (DeviceNetConnection)connectionconfiglist[i];
                String txt = String.Empty;
                IParameter param = null;
                bool useWords = false;
                // With i = 1, inputs start at 0x11060000 and outputs at 0x11070000.
                long lConnInputParID = (0x10060000L + 0x01000000 * i);
                long lConnOutputParID = (0x10070000L + 0x01000000 * i);
                try
                {
                    if (con.HostParameterSet.Contains(lConnInputParID))
                    {
                        param = con.HostParameterSet.GetParameter(lConnInputParID);
                        // Word mode is taken from the existing first channel: it applies if the
                        // first input, or failing that the first output, has base type WORD. With
                        // no existing channels, byte mode is used.
                        if (param.BaseType.Equals("WORD")) useWords = true;
                    }
                    if (!useWords && con.HostParameterSet.Contains(lConnOutputParID))
                    {
                        param = con.HostParameterSet.GetParameter(lConnOutputParID);
                        if (param.BaseType.Equals("WORD")) useWords = true;
                    }

                    // Input channels are built only for an enabled input with a non-zero size;
                    // otherwise the else branch clears this connection's input channels.
                    if (cfg.InputEnabled && (cfg.InputObject.Size > 0))
                    {
                        int j;
                        // j counts bytes and advances by 2 for each WORD channel and by 1 for each
                        // BYTE channel. For size 5 in word mode this gives a WORD at j 0, a WORD
                        // at j 2 and a BYTE at j 4, so three channels at offsets 0 to 2.
                        for (j = 0; j < cfg.InputObject.Size; )
                        {
                            param = null;
                            String ArrType = string.Empty;
                            String bitsArrTypeByte = string.Empty;

                            // The name is the connection text with spaces and hyphens replaced by
                            // underscores, then "_Input" and the low 16 bits of the ID in decimal.
                            // If ToString() returned "A-B C", the first two channels would be
                            // "A_B_C_Input0" and "A_B_C_Input1".
                            System.Text.StringBuilder sbtxt = new System.Text.StringBuilder(cfg.ToString().Replace(" ", "_").Replace("-", "_") + "_Input");
                            if ((lConnInputParID & 0x0000FFFF) == 0)
                                sbtxt.Append("0");
                            else
                                sbtxt.Append((lConnInputParID & 0x0000FFFF).ToString());
                            txt = sbtxt.ToString();
                            if (useWords)
                            {
                                // A WORD needs two remaining bytes, which is the j <= Size − 2
                                // test, so an odd trailing byte always becomes a BYTE channel.
                                if ((j <= cfg.InputObject.Size - 2) && (cfg.InputObject.Size >= 2) && !maps.OnlyByteChannels)
                                {
                                    ArrType = "localTypes:TBitFieldWord";
                                    bitsArrTypeByte = "WORD";
                                    j += 2;
                                }
                                else
                                {
                                    ArrType = "localTypes:TBitFieldByte";
                                    bitsArrTypeByte = "BYTE";
                                    j += 1;
                                }
                            }
                            else
                            {
                                ArrType = "localTypes:TBitFieldByte";
                                bitsArrTypeByte = "BYTE";
                                j += 1;
                            }
                            // The existing parameter's base type is compared with "BYTE" or
                            // "WORD". A change of type removes it, so it is recreated below with
                            // the new bit-field type.
                            if (con.HostParameterSet.Contains(lConnInputParID))
                            {
                                param = con.HostParameterSet.GetParameter(lConnInputParID) as IParameter3;
                                if (param.BaseType != bitsArrTypeByte)
                                {
                                    con.HostParameterSet.RemoveParameter(lConnInputParID);
                                    param = null;
                                }
                            }
                            if (param == null)
                            {
                                // New input channels are ReadWrite parameters of the bit-field
                                // struct type, named with txt.
                                con.HostParameterSet.AddParameter((int)lConnInputParID, txt, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Input, ArrType);
                            }
                            else
                            {
                                // A kept channel is only renamed if its name differs, for example
                                // after the connection text changed. Rename failures are ignored,
                                // and the channel keeps its old name.
                                if (param.VisibleName != txt)
                                {
                                    try
                                    {
                                        IStringRef newName = ((IParameterSet2)con.HostParameterSet).StringTable.CreateStringRef(string.Empty, string.Empty, txt);
                                        IParameter3 param3e = param as IParameter3;
                                        if (param3e != null)
                                        {
                                            param3e.SetName(newName);
                                        }
                                    }
                                    catch { }
                                }
                            }
                            // Each channel takes the next ID, so offsets stay contiguous from 0.
                            lConnInputParID++;
                        }
                        // Removes leftover channels from a longer previous mapping, stopping at
                        // the first free ID.
                        while (con.HostParameterSet.Contains(lConnInputParID))
                        {
                            con.HostParameterSet.RemoveParameter(lConnInputParID);
                            lConnInputParID++;
                        }
                    }
                    else
                    {
                        // With input disabled or empty, all of this connection's input channels
                        // are removed from offset 0 upward.
                        while (con.HostParameterSet.Contains(lConnInputParID))
                        {
                            con.HostParameterSet.RemoveParameter(lConnInputParID);
                            lConnInputParID++;
                        }
                    }

                    // Strobed connections never get byte output channels; they are handled in the
                    // else branch.
                    if (cfg.OutputEnabled && (cfg.OutputObject.Size > 0) && (cfg.Type != DeviceNetConnection.ConnectionTypes.STROBED))
                    {
                        int j;
                        for (j = 0; j < cfg.OutputObject.Size; )
                        {
                            String ArrType = string.Empty;
                            String bitsArrTypeByte = string.Empty;

                            // Output names follow the input scheme with "_Output", for example
                            // "A_B_C_Output0".
                            System.Text.StringBuilder sbtxt = new System.Text.StringBuilder(cfg.ToString().Replace(" ", "_").Replace("-", "_") + "_Output");
                            if ((lConnOutputParID & 0x0000FFFF) == 0)
                                sbtxt.Append("0");
                            else
                                sbtxt.Append((lConnOutputParID & 0x0000FFFF).ToString());
                            txt = sbtxt.ToString();
                            if (useWords)
                            {
                                if ((j <= cfg.OutputObject.Size - 2) && (cfg.OutputObject.Size >= 2) && !maps.OnlyByteChannels)
                                {
                                    ArrType = "localTypes:TBitFieldWord";
                                    bitsArrTypeByte = "WORD";
                                    j += 2;
                                }
                                else
                                {
                                    ArrType = "localTypes:TBitFieldByte";
                                    bitsArrTypeByte = "BYTE";
                                    j += 1;
                                }
                            }
                            else
                            {
                                ArrType = "localTypes:TBitFieldByte";
                                bitsArrTypeByte = "BYTE";
                                j += 1;
                            }
                            param = null;
                            if (con.HostParameterSet.Contains(lConnOutputParID))
                            {
                                param = con.HostParameterSet.GetParameter(lConnOutputParID);
                                // As for inputs, a mismatch between "BYTE" and "WORD" forces the
                                // channel to be recreated.
                                if (param.BaseType != bitsArrTypeByte)
                                {
                                    con.HostParameterSet.RemoveParameter(lConnOutputParID);
                                    param = null;
                                }
                            }
                            if (param == null)
                            {
                                con.HostParameterSet.AddParameter((int)lConnOutputParID, txt, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Output, ArrType);
                            }
                            else
                            {
                                if (param.VisibleName != txt)
                                {
                                    try
                                    {
                                        IParameter3 param3 = param as IParameter3;
                                        IStringRef newName = ((IParameterSet2)con.HostParameterSet).StringTable.CreateStringRef(string.Empty, string.Empty, txt);
                                        param3.SetName(newName);
                                    }
                                    catch { }
                                }
                            }
                            lConnOutputParID++;
                        }
                        // Trailing output channels from an earlier, longer mapping are removed.
                        while (con.HostParameterSet.Contains(lConnOutputParID))
                        {
                            con.HostParameterSet.RemoveParameter(lConnOutputParID);
                            lConnOutputParID++;
                        }
                    }
                    else
                    {
                        // A strobed connection that uses the output bit gets one BIT channel at
                        // the first output ID. It is created with ChannelType.Input, unlike the
                        // byte outputs.
                        if ((cfg.Type == DeviceNetConnection.ConnectionTypes.STROBED) && cfg.UseOutputBit)
                        {
                            // This name is fixed and does not depend on the connection text. An
                            // existing channel whose base type is not BIT is replaced.
                            txt = "Bit_Strobed_OutputBit";
                            String bitsArrTypeByte = "BIT";
                            param = null;
                            if (con.HostParameterSet.Contains(lConnOutputParID))
                            {
                                param = con.HostParameterSet.GetParameter(lConnOutputParID);
                                if (param.BaseType != bitsArrTypeByte)
                                {
                                    con.HostParameterSet.RemoveParameter(lConnOutputParID);
                                    param = null;
                                }
                            }
                            if (param == null)
                            {
                                con.HostParameterSet.AddParameter((int)lConnOutputParID, txt, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Input, "std:" + bitsArrTypeByte);
                            }
                            else
                            {
                                if (param.VisibleName != txt)
                                {
                                    try
                                    {
                                        IParameter3 param3 = param as IParameter3;
                                        IStringRef newName = ((IParameterSet2)con.HostParameterSet).StringTable.CreateStringRef(string.Empty, string.Empty, txt);
                                        param3.SetName(newName);
                                    }
                                    catch { }
                                }
                            }
                            lConnOutputParID++;
                            // Everything after the single bit channel is removed, such as byte
                            // channels from an earlier non-strobed mapping.
                            while (con.HostParameterSet.Contains(lConnOutputParID))
                            {
                                con.HostParameterSet.RemoveParameter(lConnOutputParID);
                                lConnOutputParID++;
                            }
                        }
                        else
                        {
                            // Reached when there are no outputs to map, or for a strobed
                            // connection without the output bit: all output channels of this
                            // connection are removed.
                            while (con.HostParameterSet.Contains(lConnOutputParID))
                            {
                                con.HostParameterSet.RemoveParameter(lConnOutputParID);
                                lConnOutputParID++;
                            }
                        }
                    }
                }
                catch { }
            }
            // Clear rest of input & output parameter space
            long lConnectionID1 = (0x10060000L + 0x01000000 * i);
            // Here i equals the list count, so clearing starts at the first unused slot. The inner
            // loop removes consecutive channels. The ID then jumps one slot, and the mask resets
            // the low 16 bits: 0x11060003 + 0x01000000 = 0x12060003, masked to 0x12060000.
            // Clearing stops at the first slot that has no channel at offset 0.
            while (con.HostParameterSet.Contains(lConnectionID1))
            {
                while (con.HostParameterSet.Contains(lConnectionID1))
                {
                    con.HostParameterSet.RemoveParameter(lConnectionID1);
                    lConnectionID1++;
                }
                lConnectionID1 += 0x01000000L;
                lConnectionID1 = (lConnectionID1 & 0xFFFF0000);     // Clear lower bytes
            }

            long lConnectionID2 = (0x10070000L + 0x01000000 * i);
            // The same sweep for output channels, starting at 0x10070000 plus the slot offset for
            // the first unused slot.
            while (con.HostParameterSet.Contains(lConnectionID2))
            {
                while (con.HostParameterSet.Contains(lConnectionID2))
                {
                    con.HostParameterSet.RemoveParameter(lConnectionID2);
                    lConnectionID2++;
                }
                lConnectionID2 += 0x01000000L;
                lConnectionID2 = (lConnectionID2 & 0xFFFF0000);     // Clear lower bytes
            }
        }
        /// <summary>
        /// Packs one assembly parameter's EDS default into byDefData, AssemblyBitSize bits wide at
        /// iBitOffset. DefaultSignedValue is used, so the value is handed over as signed.
        /// </summary>
        private void SetParameterDefault(AssemblyParameter param, int iBitOffset)
        {
            PrmDataUtil.SetLongValue(byDefData, iBitOffset, param.DefaultSignedValue, param.AssemblyBitSize);
        }

        /// <summary>
        /// Removes the configuration info, path and data (IDs 0x2000 to 0x2002), so the buffer
        /// keeps its EDS defaults.
        /// </summary>
        private static void DeleteConfigurationParameters(IParameterSet2 hostparams)
        {
            // Covers exactly 0x2000, 0x2001 and 0x2002; absent IDs are skipped.
            for (long lId = 0x2000L; lId <= 0x2002L; lId++)
            {
                if (hostparams.Contains(lId))
                    hostparams.RemoveParameter(lId);
            }
        }
    }
}
