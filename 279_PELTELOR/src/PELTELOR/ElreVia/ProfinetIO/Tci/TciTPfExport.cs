/*
 * Writes an XML invocation file describing the selected PROFINET device of a PLC's PROFINET
 * configuration, so that an external tool can be started for it. CreateTpf opens the target file,
 * looks up the PLC and its configuration, and fills an InvocationInterface object graph that
 * XmlSerializer writes out at the end. Under it, ExportPnDevices, ExportPnModules and the two
 * submodule methods walk the device, module and submodule tree, and each level attaches its own
 * named string parameters. F-parameters of safety-capable submodules come from the mapped logical
 * device and are written to both the submodule's list and its module's list.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Adv;
using PELTELOR.ElreVia.ProfinetIO.Tci.Prim;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.Tci.Pid;

namespace PELTELOR.ElreVia.ProfinetIO.TCI
{
    internal static class TciTPfExport
    {
        /// <summary>
        /// Key under which the repository's additional files hold the device's native description
        /// file, read by GetGSDMLPath.
        /// </summary>
        public const string NATIVE_DESCRIPTION = "NativeDeviceDescription";

        /// <summary>
        /// Returns false if the file cannot be opened, if no PLC or PROFINET configuration is found
        /// for objectGuid, or if any exception is thrown while building or serializing. Otherwise
        /// it returns true once the document is written. toolContext marks which device, module or
        /// submodule entry gets IsSelected set.
        /// </summary>
        internal static bool CreateTpf(int nProjectHandle, Guid objectGuid, string stTpfPath, string stEntryPointId, ProgramInterface pid, Guid toolContext)
        {
            // Opened with FileMode.Create, so an existing file at stTpfPath is truncated before
            // anything is checked.
            AuthFileStream authFileStream = AuthFile.Open(stTpfPath, FileMode.Create, FileAccess.ReadWrite);
            if (authFileStream == null)
            {
                return false;
            }

            // The XML writer declares and writes UTF-8, and indented formatting keeps the output
            // readable.
            Encoding enc = Encoding.GetEncoding("utf-8");
            XmlTextWriter xmlTextWriter = new XmlTextWriter(authFileStream, enc);
            xmlTextWriter.Formatting = Formatting.Indented;

            // Both lookups use null-conditional access, so a missing manager or controller yields
            // null and takes the same false return as a missing PLC or configuration.
            IMetaObjectStub plc = (APEnvironment.DeviceMgr as IDeviceManager10)?.GetPlcDevice(nProjectHandle, objectGuid);
            PNIOConfig pnConfig = APEnvironment.ConfigController?.FindPNConfigByDevice(nProjectHandle, objectGuid);
            if (plc == null || pnConfig == null)
            {
                authFileStream.Close();
                return false;
            }

            // The whole object graph is built in memory first and serialized in one call at the
            // end, so an exception while collecting data means nothing is serialized.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Tci.Tpf.InvocationInterface));
                Tci.Tpf.InvocationInterface ii = new Tci.Tpf.InvocationInterface();

                ii.DocumentInfo = new DocumentInfoT();
                ii.DocumentInfo.Version = pid.DocumentInfo.Version;

                ii.ConformanceClass = new Tci.Tpf.ConformanceClass();
                ii.ConformanceClass.Name = pid.ConformanceClass.Name;

                ii.General = new Tci.Tpf.General();
                // The two-letter code of the effective culture, for example "en" for an English
                // culture.
                ii.General.CurrentLanguage = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
                ii.General.SelectedEntryPoint = stEntryPointId;
                ii.General.CommServer_ProgID = TCISupportCOMServer.Contract.GetProgID();
                ii.General.ProjectRelatedPath = GetProjectPath(nProjectHandle);
                ii.General.PlcID = plc.ObjectGuid.ToString();
                ii.General.PlcName = plc.Name;
                ii.General.DisplayNameES = ComponentManager.Singleton.ActiveProfileName;
                ii.General.SchemaPath = @"C:\ProgramData\ELREVIA\TCI\Schema";

                ii.SubsystemList = new Tci.Tpf.SubsystemList();

                Tci.Tpf.SubsystemItemT subsystem = new Tci.Tpf.SubsystemItemT();
                ii.SubsystemList.SubsystemItemCollection.Add(subsystem);

                // One subsystem entry stands for the whole PROFINET configuration, identified by
                // its guid and device name.
                subsystem.ID = pnConfig.guid.ToString();
                subsystem.Name = pnConfig.deviceName;
                subsystem.BusCategory = "DFC98364-DAB8-493B-BB92-23B3F92FEBCD";

                subsystem.DeviceList = new Tci.Tpf.DeviceList();
                // Fills subsystem.DeviceList in place. If the selected device cannot be found, the
                // list stays empty but the file is still written.
                ExportPnDevices(nProjectHandle, objectGuid, pnConfig, subsystem.DeviceList, toolContext);

                serializer.Serialize(xmlTextWriter, ii);
            }
            catch
            {
                // Any exception, from the lookups or from serialization, is swallowed and reported
                // only as false.
                return false;
            }
            finally
            {
                // Runs on both the success and the exception path, so the stream is closed
                // whatever the outcome.
                authFileStream.Close();
            }

            return true;
        }

        /// <summary>
        /// Adds a device entry only for the slave whose guid equals the device resolved from
        /// objectGuid. Other slaves of the configuration are skipped.
        /// </summary>
        private static void ExportPnDevices(int nProjectHandle, Guid objectGuid, PNIOConfig pnConfig, Tci.Tpf.DeviceList deviceList, Guid toolContext)
        {
            PNIODevice selectedPnDevice = TciCommandHelper.FindDevice(nProjectHandle, objectGuid);
            if (selectedPnDevice == null)
            {
                return;
            }

            foreach (SlaveConfig slaveConfig in pnConfig.slaveDevices)
            {
                if (slaveConfig.guid != selectedPnDevice.guid)
                {
                    continue;
                }

                // The item is added to the list before its fields are set. The list holds the
                // reference, so later assignments still show up in the output.
                Tci.Tpf.DeviceItemT device = new Tci.Tpf.DeviceItemT();
                deviceList.Add(device);

                device.Name = slaveConfig.deviceName;
                // IsSelected is true only when this slave is the tool context.
                device.IsSelected = slaveConfig.guid == toolContext;
                device.DeviceReference = slaveConfig.guid.ToString();
                device.DeviceCommReference = "";

                device.ParameterList = new Tci.Tpf.ParameterList();

                // Numbers are written as upper-case hex padded to at least four digits, for
                // example vendorID 42 gives "2A", then "002A", then "0x002A". PadLeft never
                // truncates, so wider values keep all their digits.
                AddParameter(device.ParameterList, "VendorID", "0x" + slaveConfig.slaveParams.vendorID.ToString("X").PadLeft(4, '0'));
                AddParameter(device.ParameterList, "IdentNumber", "0x" + slaveConfig.slaveParams.deviceID.ToString("X").PadLeft(4, '0')); // see AdvancedAddressControl.GetDeviceId
                AddParameter(device.ParameterList, "ObjectUUID_LocalIndex", slaveConfig.slaveParams.ObjectUUID_LocalIndex.ToString());
                AddParameter(device.ParameterList, "NameOfStation", slaveConfig.PNIODeviceID.StationName);
                // The stored address values are turned into text through IPAddress.ToString.
                AddParameter(device.ParameterList, "IPAddress", new IPAddress(slaveConfig.PNIODeviceID.IPAddress).ToString());
                AddParameter(device.ParameterList, "SubnetMask", new IPAddress(slaveConfig.PNIODeviceID.SubnetMask).ToString());
                AddParameter(device.ParameterList, "DefaultGateway", new IPAddress(slaveConfig.PNIODeviceID.DefaultGateway).ToString());
                // Empty when the repository has no description file for this device
                // identification.
                AddParameter(device.ParameterList, "UsedConfigFile", GetGSDMLPath(slaveConfig.deviceID));

                // The first module entry stands for the slave's own module (its slot and an
                // eight-digit ident number). ExportPnModules then adds one entry per configured
                // module after it.
                device.ModuleList = new Tci.Tpf.ModuleList();

                Tci.Tpf.ModuleItemT module = new Tci.Tpf.ModuleItemT();
                device.ModuleList.Add(module);

                module.Name = slaveConfig.deviceName;
                module.IsSelected = slaveConfig.guid == toolContext;
                module.ModuleReference = slaveConfig.guid.ToString();
                
                module.ParameterList = new Tci.Tpf.ParameterList();
                AddParameter(module.ParameterList, "Slot", slaveConfig.module.slotNumber.ToString());
                AddParameter(module.ParameterList, "IdentNumber", "0x" + slaveConfig.module.identNr.ToString("X").PadLeft(8, '0'));

                ExportPnModules(objectGuid, slaveConfig, device.ModuleList, toolContext);
            }
        }

        /// <summary>
        /// Adds one module entry per configured module, each with its slot and ident number.
        /// Submodule entries are added beneath it only if the module has internal or configured
        /// submodules.
        /// </summary>
        private static void ExportPnModules(Guid objectGuid, SlaveConfig pnDevice, Tci.Tpf.ModuleList moduleList, Guid toolContext)
        {
            foreach (ModuleConfig pnModule in pnDevice.moduleDevices)
            {
                Tci.Tpf.ModuleItemT module = new Tci.Tpf.ModuleItemT();
                moduleList.Add(module);

                module.Name = pnModule.deviceName;
                module.IsSelected = pnModule.guid == toolContext;
                module.ModuleReference = pnModule.guid.ToString();

                module.ParameterList = new Tci.Tpf.ParameterList();
                AddParameter(module.ParameterList, "Slot", pnModule.module.slotNumber.ToString());
                AddParameter(module.ParameterList, "IdentNumber", "0x" + pnModule.module.identNr.ToString("X").PadLeft(8, '0')); // see AdvancedAddressControl.GetDeviceId

                // SubmoduleList is created only when at least one submodule exists; otherwise it
                // is left unassigned.
                if (pnModule.submoduleDevices.Count > 0 || pnModule.internalSubmodules.Count > 0)
                {
                    module.SubmoduleList = new Tci.Tpf.SubmoduleList();

                    // Internal submodules are added before configured ones, so they come first in
                    // the list.
                    foreach (Submodule internalSubmodule in pnModule.internalSubmodules)
                    {
                        AddInternalSubModule(objectGuid, internalSubmodule, pnModule, module.ParameterList, module.SubmoduleList, toolContext);
                    }

                    foreach (SubmoduleConfig submoduleConfig in pnModule.submoduleDevices)
                    {
                        AddSubModuleDevice(objectGuid, submoduleConfig, module.ParameterList, module.SubmoduleList, toolContext);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an entry for a submodule that belongs to its module and has no configuration
        /// object of its own. The module's guid therefore serves as its identity.
        /// </summary>
        private static void AddInternalSubModule(Guid objectGuid, Submodule pnSubModule, ModuleConfig pnModule, Tci.Tpf.ParameterList moduleParamList, Tci.Tpf.SubmoduleList submoduleList, Guid toolContext)
        {
            Tci.Tpf.SubmoduleItemT submodule = new Tci.Tpf.SubmoduleItemT();
            submoduleList.Add(submodule);

            submodule.Name = pnSubModule.submoduleName;
            // An internal submodule is never marked selected, since it has no guid of its own to
            // compare with toolContext.
            submodule.IsSelected = false;
            // The reference is made unique within the module by adding the subslot, for example
            // "<module guid>_1" for subslot 1.
            submodule.SubmoduleReference = pnModule.guid.ToString() + "_" + pnSubModule.subslotNumber.ToString();

            submodule.ParameterList = new Tci.Tpf.ParameterList();
            AddParameter(submodule.ParameterList, "Subslot", pnSubModule.subslotNumber.ToString());
            AddParameter(submodule.ParameterList, "IdentNumber", "0x" + pnSubModule.identNr.ToString("X").PadLeft(8, '0')); // see AdvancedAddressControl.GetDeviceId
            AddParameter(submodule.ParameterList, "API", pnSubModule.api.ToString());

            // Each record becomes one "RecordDataObject" value: the index as eight hex digits
            // followed by the data bytes as hex. For example, index 0x8030 with bytes {0x01, 0xAB}
            // gives "0000803001AB".
            if (pnSubModule.recordDataCount > 0)
            {
                foreach (RecordData recordData in pnSubModule.recordData)
                {
                    string hex = string.Format("{0:X8}", Convert.ToInt32(recordData.index));
                    string value = hex + ConvertRecordData(recordData.data);
                    // The value goes into both the submodule's list and the enclosing module's
                    // list.
                    AddParameter(moduleParamList, submodule.ParameterList, "RecordDataObject", value);
                }
            }

            // For an internal submodule, the logical device is looked up from the module itself.
            if (pnSubModule.profiSafeSupported == true)
            {
                GetLogicalDevice(objectGuid, pnModule, moduleParamList, submodule.ParameterList);
            }
        }

        /// <summary>
        /// Same output as AddInternalSubModule, but identity and selection come from the submodule
        /// configuration's own guid. For safety-capable submodules, that configuration is also the
        /// object whose logical device is read.
        /// </summary>
        private static void AddSubModuleDevice(Guid objectGuid, SubmoduleConfig submoduleConfig, Tci.Tpf.ParameterList moduleParamList, Tci.Tpf.SubmoduleList submoduleList, Guid toolContext)
        {
            Submodule pnSubModule = submoduleConfig.submodule;

            Tci.Tpf.SubmoduleItemT submodule = new Tci.Tpf.SubmoduleItemT();
            submoduleList.Add(submodule);

            submodule.Name = pnSubModule.submoduleName;
            submodule.IsSelected = submoduleConfig.guid == toolContext;
            submodule.SubmoduleReference = submoduleConfig.guid.ToString();

            submodule.ParameterList = new Tci.Tpf.ParameterList();
            AddParameter(submodule.ParameterList, "Subslot", pnSubModule.subslotNumber.ToString());
            AddParameter(submodule.ParameterList, "IdentNumber", "0x" + pnSubModule.identNr.ToString("X").PadLeft(8, '0')); // see AdvancedAddressControl.GetDeviceId
            AddParameter(submodule.ParameterList, "API", pnSubModule.api.ToString());

            if (pnSubModule.recordDataCount > 0)
            {
                foreach (RecordData recordData in pnSubModule.recordData)
                {
                    string hex = string.Format("{0:X8}", Convert.ToInt32(recordData.index));
                    string value = hex + ConvertRecordData(recordData.data);
                    AddParameter(moduleParamList, submodule.ParameterList, "RecordDataObject", value);
                }
            }

            if (pnSubModule.profiSafeSupported == true)
            {
                GetLogicalDevice(objectGuid, submoduleConfig, moduleParamList, submodule.ParameterList);
            }
        }

        /// <summary>
        /// Collects F-parameters from each mapped logical device of pnModule and adds them to both
        /// parameter lists. It returns without output when the object is not a physical logical
        /// device.
        /// </summary>
        private static void GetLogicalDevice(Guid objectGuid, PNIODevice pnModule, Tci.Tpf.ParameterList moduleParamList, Tci.Tpf.ParameterList subModuleParamList)
        {
            ILogicalDevice plcLogicalDevice = APEnvironment.ObjectMgr.GetObjectToRead(pnModule.projectHandle, pnModule.guid)?.Object as ILogicalDevice;
            if (plcLogicalDevice == null || plcLogicalDevice.IsPhysical == false)
            {
                return;
            }

            // Records whether at least one mapping is active, which decides whether the warning
            // below is raised.
            bool bIsMapped = false;
            foreach (IMappedDevice mappedDevice in plcLogicalDevice.MappedDevices)
            {
                if (mappedDevice.IsMapped == false)
                {
                    continue;
                }

                bIsMapped = true;

                // A mapped device that cannot be read as an IDeviceObject arrives as null, and
                // FindLogicalParameter then does nothing.
                IDeviceObject logicalDevice = APEnvironment.ObjectMgr.GetObjectToRead(pnModule.projectHandle, mappedDevice.GetMappedDevice)?.Object as IDeviceObject;

                FindLogicalParameter(logicalDevice, moduleParamList, subModuleParamList);
            }

            // The warning is raised only for the object the export was started for, not for other
            // modules walked along the way.
            if (bIsMapped == false && pnModule.guid == objectGuid)
            {
                CompileError error = new CompileError(Guid.Empty, TCIResources.Error_NoLogicalDevice, Severity.Warning, pnModule.guid, -1);
                APEnvironment.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, error);
                // Pumps the Windows Forms message queue ten times with 100 ms pauses, which blocks
                // this call for about one second while the message is posted.
                for (int i = 0; i < 10; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// For each connector, takes the first host parameter that is logical, has channel type
        /// None and contains an "FParameter" sub-element. It decodes that packed byte array into
        /// named F-parameter values.
        /// </summary>
        private static void FindLogicalParameter(IDeviceObject logicalDevice, Tci.Tpf.ParameterList moduleParamList, Tci.Tpf.ParameterList subModuleParamList)
        {
            if (logicalDevice == null)
            {
                return;
            }

            foreach (IConnector conn in logicalDevice.Connectors)
            {
                IParameter parameter = System.Linq.Enumerable.Cast<IParameter>(conn.HostParameterSet).FirstOrDefault(p =>
                {
                    return (p as IParameter9).LogicalParameter && p.ChannelType == ChannelType.None && p.SubElements.Contains("FParameter");
                });
                if (parameter != null)
                {
                    // The struct is read through the adapter by the found parameter's id, and its
                    // "FParameter" member is the raw byte array decoded below.
                    ParameterSetAdapter parameterSetAdapter = new ParameterSetAdapter(conn.HostParameterSet as IParameterSet2);
                    StructParameter structParameter = parameterSetAdapter.ReadStruct(parameter.Id);

                    ArrayParameter<byte> arrayParameter = structParameter.ReadArray<byte>("FParameter");

                    // Bit fields from the first two bytes. For byte 0 = 0x36 (0011 0110):
                    // F_Check_iPar = 1, F_SIL = 1, F_CRC_Length = 3. For byte 1 = 0x48 (0100
                    // 1000): F_Block_ID = 1 and F_Par_Version = 1.
                    int F_Check_iPar = (arrayParameter.ArrayElements[0] >> 1) & 0b01;
                    FSILValue F_SIL = (FSILValue)((arrayParameter.ArrayElements[0] >> 2) & 0b11);
                    int F_CRC_Length = (arrayParameter.ArrayElements[0] >> 4) & 0b11;
                    int F_Block_ID = (arrayParameter.ArrayElements[1] >> 3) & 0b111;
                    int F_Par_Version = (arrayParameter.ArrayElements[1] >> 6) & 0b11;
                    // Multi-byte fields are stored most significant byte first. Reversing them
                    // before BitConverter gives the intended value on a little-endian machine, for
                    // example bytes 0x01, 0x02 give 0x0102 = 258. The array needs at least 14
                    // elements for all five fields.
                    ushort F_Source_Add = BitConverter.ToUInt16(arrayParameter.ArrayElements.Skip(2).Take(2).Reverse().ToArray(), 0);
                    ushort F_Dest_Add = BitConverter.ToUInt16(arrayParameter.ArrayElements.Skip(4).Take(2).Reverse().ToArray(), 0);
                    ushort F_WD_Time = BitConverter.ToUInt16(arrayParameter.ArrayElements.Skip(6).Take(2).Reverse().ToArray(), 0);
                    uint F_iPar_CRC     = BitConverter.ToUInt32(arrayParameter.ArrayElements.Skip(8).Take(4).Reverse().ToArray(), 0);
                    ushort F_Par_CRC    = BitConverter.ToUInt16(arrayParameter.ArrayElements.Skip(12).Take(2).Reverse().ToArray(), 0);

                    // Only zero maps to "NoCheck" and to "3-Byte-CRC". Any other value of the
                    // two-bit CRC field, for example 3, is written as "4-Byte-CRC".
                    AddParameter(moduleParamList, subModuleParamList, "F_Check_iPar", (F_Check_iPar == 0) ? "NoCheck" : "Check");
                    AddParameter(moduleParamList, subModuleParamList, "F_SIL", GetSilValue(F_SIL));
                    AddParameter(moduleParamList, subModuleParamList, "F_CRC_Length", (F_CRC_Length == 0) ? "3-Byte-CRC" : "4-Byte-CRC");
                    // Written as a fixed value, independent of the decoded bytes.
                    AddParameter(moduleParamList, subModuleParamList, "F_CRC_Seed", "CRC-Seed16");
                    AddParameter(moduleParamList, subModuleParamList, "F_Block_ID", F_Block_ID.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_iPar_CRC", F_iPar_CRC.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_Par_CRC", F_Par_CRC.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_Par_Version", F_Par_Version.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_Source_Add", F_Source_Add.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_Dest_Add", F_Dest_Add.ToString());
                    AddParameter(moduleParamList, subModuleParamList, "F_WD_Time", F_WD_Time.ToString());
                }
            }
        }

        /// <summary>
        /// Maps the decoded SIL value to its text form for the invocation file.
        /// </summary>
        private static string GetSilValue(FSILValue value)
        {
            switch (value)
            {
            case FSILValue.NO_SIL:
                return "NoSIL";
            case FSILValue.SIL1:
                return "SIL1";
            case FSILValue.SIL2:
                return "SIL2";
            case FSILValue.SIL3:
                return "SIL3";
            }
            // A value outside the four named cases is written as an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Adds the same name and value to both lists, so module-level lists collect every
        /// record-data and F-parameter entry of their submodules.
        /// </summary>
        private static void AddParameter(Tci.Tpf.ParameterList parameterList1, Tci.Tpf.ParameterList parameterList2, string stName, string stValue)
        {
            AddParameter(parameterList1, stName, stValue);
            AddParameter(parameterList2, stName, stValue);
        }

        /// <summary>
        /// Every parameter is written as a string parameter. Duplicate names are not checked, so a
        /// module can hold several "RecordDataObject" entries.
        /// </summary>
        private static void AddParameter(Tci.Tpf.ParameterList parameterList, string stName, string stValue)
        {
            StringParameterT parameter = new StringParameterT();
            parameterList.Add(parameter);

            parameter.Name = stName;
            parameter.ValuePrim = stValue;
        }

        /// <summary>
        /// Gives two upper-case hex digits per byte with no separators, for example 0x0A gives
        /// "0A". An empty array gives an empty string.
        /// </summary>
        private static string ConvertRecordData(byte[] byData)
        {
            StringBuilder sb = new StringBuilder();

            for(int nCounter = 0; nCounter < byData.Length; nCounter++)
            {
                sb.Append(byData[nCounter].ToString("X").PadLeft(2, '0'));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Looks up the device description in the repository and returns the file path stored under
        /// NATIVE_DESCRIPTION. The result is empty if the device is unknown or the entry is not an
        /// IRepositoryFileReference2.
        /// </summary>
        private static string GetGSDMLPath(IDeviceIdentification deviceIdentification)
        {
            string stPath = string.Empty;

            IDeviceDescription deviceDescription = APEnvironment.DeviceRepository.GetDevice(deviceIdentification, out IRepositorySource repositorySource);
            if (deviceDescription != null)
            {
                IRepositoryFileReference2 repositoryFileReference = (deviceDescription.DeviceInfo.AdditionalFiles[NATIVE_DESCRIPTION]) as IRepositoryFileReference2;
                if (repositoryFileReference != null)
                {
                    stPath = repositoryFileReference.GetFilePath;
                }
            }

            return stPath;
        }

        /// <summary>
        /// Returns the path of the project with the given handle, as stored in the invocation
        /// file's general section.
        /// </summary>
        private static string GetProjectPath(int nProjectHandle)
        {
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            return project.Path;
        }
    }
}
