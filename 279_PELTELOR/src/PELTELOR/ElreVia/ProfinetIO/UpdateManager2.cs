/*
 * Writes saved PROFINET configuration back into master, slave and module device objects, and
 * offers helpers used around a device update: running the replace-device command, testing
 * connectors for a PNIO2 configuration, and re-importing a slave's stored GSDML file.
 * RestoreConfig handles a whole master. It first writes the master settings. Then, for each saved
 * slave that still exists in the project with the same device ID and vendor ID, it calls
 * RestoreSlaveData and RestoreModuleDevices, and the latter calls RestoreModuleData for each
 * module still present. Each Restore*Data method opens one object for modification and releases it
 * in a finally block, committing only when no exception occurred.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class UpdateManager2
    {
        /// <summary>
        /// Module type codes passed to FindConnectors and compared with connector.ModuleType to
        /// select master, slave or module connectors.
        /// </summary>
        private const int MODULETYPE_MASTER = 80;
        private const int MODULETYPE_SLAVE = 81;
        private const int MODULETYPE_MODULE = 82;

        /// <summary>
        /// Returns true as soon as one child slave connector of the device passes
        /// ConfigManager.CheckPNIO2Config; a device with no such connector yields false.
        /// </summary>
        internal bool CheckHasPNIO2Connector(int projectHandle, SlaveConfig slaveDevice)
        {
            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveDevice.guid);
            IList<IConnector> connectors = info.FindConnectors(MODULETYPE_SLAVE, ConnectorRole.Child);
            foreach (IConnector connector in connectors)
            {
                if (ConfigManager.CheckPNIO2Config(connector))
                {
                    return true;
                }
            }
            
            return false;
        }

        internal static void UpdateDevdesc(int projectHandle, Guid guid, IDeviceIdentification deviceID)
        {
            // When TryCreateReplaceDeviceCmd returns null, nothing is executed and no error is
            // reported.
            IStandardCommand replaceDeviceCmd = APEnvironment.TryCreateReplaceDeviceCmd();
            if (replaceDeviceCmd != null)
            {
                // The batch arguments are positional: project handle, device type, device ID,
                // version, and finally the object's GUID.
                string[] args = new string[5] { projectHandle.ToString(), deviceID.Type.ToString(), deviceID.Id, deviceID.Version, guid.ToString() };
                replaceDeviceCmd.ExecuteBatch(args);
            }
        }

        /// <summary>
        /// The slave's own connector data is written before its module devices are restored.
        /// </summary>
        internal void UpdateSlaveConfig(int projectHandle, SlaveConfig slaveConfig, IDeviceIdentification iDeviceIdentification)
        {
            Guid slaveGuid = slaveConfig.guid;
            RestoreSlaveData(projectHandle, slaveGuid, slaveConfig);
            RestoreModuleDevices(projectHandle, slaveGuid, slaveConfig);
        }

        internal void UpdateModuleConfig(int projectHandle, ModuleConfig moduleConfig, IDeviceIdentification iDeviceIdentification)
        {
            Guid moduleGuid = moduleConfig.guid;
            RestoreModuleData(projectHandle, moduleGuid, moduleConfig);
        }

        internal void RestoreConfig(int projectHandle, Guid masterGuid, PNIOConfig config)
        {
            //restore config of master dialog page general
            IMetaObject mo = null;
            bool commit = false;
            try
            {
                // The master object is opened for modification once, and every parent master
                // connector on it receives the saved master settings.
                mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, masterGuid);
                IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(mo.Object);
                IList<IConnector> connectors = info.FindConnectors(MODULETYPE_MASTER, ConnectorRole.Parent);
                foreach (IConnector connector in connectors)
                {
                    MasterData.UpdateMasterConfig(connector, config.masterConfig);
                }
                commit = true;
            }
            catch
            {
                //any error here should not prevent further re-configuration
                //should not happen any way
            }
            finally
            {
                //important !
                //we either committed what was changed
                //or we have to cancel our changes
                if(mo != null)
                {
                    // Runs even after an exception, so the master object is released before the
                    // slave devices below are loaded and opened.
                    APEnvironment.ObjectMgr.SetObject(mo, commit, null);
                }
            }

            //restore slaves configuration
            //load slave's config from project
            ConfigManager cfgMgr = APEnvironment.ConfigController.ConfigManager;
            // The slave list is loaded from the project after the master write, so it reflects the
            // current project devices rather than the saved configuration.
            IDeviceManagerInfo devMgrInfo2 = APEnvironment.DeviceMgr.CreateInfo(projectHandle, masterGuid);
            List<SlaveConfig> slaves2 = cfgMgr.LoadSlaves(devMgrInfo2);

            // no configuration for this slave saved ... default will be used through import filter
            foreach (SlaveConfig slaveDevice in config.slaveDevices)
            {
                // A saved slave is matched to a project slave by GUID only. The device ID and
                // vendor ID check that follows skips slaves whose device type has changed; for
                // example, a saved deviceID of 1 against a project deviceID of 2 means that slave
                // is not restored.
                SlaveConfig cfgSlaveDevice = slaves2.Find(delegate(SlaveConfig match) { return match.guid == slaveDevice.guid; });
                if (cfgSlaveDevice != null && cfgSlaveDevice.slaveParams.deviceID == slaveDevice.slaveParams.deviceID && cfgSlaveDevice.slaveParams.vendorID == slaveDevice.slaveParams.vendorID)
                {
                    //re-configure found device
                    //slave's data
                    RestoreSlaveData(projectHandle, slaveDevice.guid, slaveDevice);
                    //modules' data
                    RestoreModuleDevices(projectHandle, slaveDevice.guid, slaveDevice);
                }
            }
        }

        /// <summary>
        /// Writes the identification, slave parameters and internal submodules into every used
        /// child slave connector of the slave object, all within one modify/commit cycle.
        /// </summary>
        internal void RestoreSlaveData(int projectHandle, Guid slaveGuid, SlaveConfig slaveDevice)
        {
            IMetaObject mo = null;
            bool commit = false;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, slaveGuid);
                IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(mo.Object);
                IList<IConnector> connectors = info.FindConnectors(MODULETYPE_SLAVE, ConnectorRole.Child);
                foreach (IConnector connector in connectors)
                {
                    if (ConfigManager.CheckChildConnectorUsed(connector))
                    {
                        SlaveData.UpdateSlaveIdentification(connector, slaveDevice.slaveCom);
                        SlaveData.SaveSlaveParamters(connector, slaveDevice.slaveParams);

                        // The factory picks the SubModuleData variant for this connector, whereas
                        // RestoreModuleData always uses SubModuleData2.
                        SubModuleData subModuleData = SubModuleDataFactory.CreateInstance(connector);
                        subModuleData.SaveSubmodules(connector, slaveDevice.internalSubmodules);
                    }
                }
                commit = true;
            }
            catch
            {
                //any error here should not prevent further re-configuration    
                //should not happen any way
            }
            finally
            {
                //important !
                //we either committed what was changed
                //or we have to cancel our changes
                if (mo != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, commit, null);
                }
            }
        }

        /// <summary>
        /// For each saved module that still exists under the slave (matched by GUID), refreshes its
        /// device index and slot number and then restores its data; saved modules with no match are
        /// skipped.
        /// </summary>
        internal void RestoreModuleDevices(int projectHandle, Guid slaveGuid, SlaveConfig slaveDevice)
        {
            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveGuid);
            ConfigManager cfgMgr = APEnvironment.ConfigController.ConfigManager;
            List<ModuleConfig> modules = cfgMgr.LoadModules(info);
            foreach (ModuleConfig moduleDevice in slaveDevice.moduleDevices)
            {
                ModuleConfig cfgModuleDevice = modules.Find(delegate(ModuleConfig match) { return match.guid == moduleDevice.guid; });
                if (cfgModuleDevice != null)
                {
                    //device index may have changed - update slot number
                    info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveGuid);
                    // The info object is created again before each index lookup; the one created
                    // at the top is used only to load the module list.
                    moduleDevice.deviceIndex = ConfigManager.GetDeviceIndex(info, moduleDevice.guid);

                    // synchronize the slot number of the module device with the slot number array
                    if (moduleDevice.deviceIndex < slaveDevice.slots.Length)
                        moduleDevice.module.slotNumber = slaveDevice.slots[moduleDevice.deviceIndex];

                    RestoreModuleData(projectHandle, moduleDevice.guid, moduleDevice);
                }
            }
        }

        /// <summary>
        /// Updates the slot number, submodules and IO mappings on each used child module connector.
        /// An exception is swallowed, and the object is then released without commit.
        /// </summary>
        private void RestoreModuleData(int projectHandle, Guid moduleGuid, ModuleConfig moduleDevice)
        {
            IMetaObject mo = null;
            bool commit = false;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, moduleGuid);
                IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(mo.Object);
                IList<IConnector> connectors = info.FindConnectors(MODULETYPE_MODULE, ConnectorRole.Child);
                foreach (IConnector connector in connectors)
                {
                    if (ConfigManager.CheckChildConnectorUsed(connector))
                    {
                        ModuleData.UpdateSlotNumber(connector, moduleDevice.module.slotNumber);
                        SubModuleData2 subModuleData = new SubModuleData2();
                        subModuleData.SaveSubmodules(connector, moduleDevice.internalSubmodules);
                        // The structured IO flag comes from the module's device description and is
                        // passed to CreateIOMappings together with the submodules just saved.
                        bool structuredIO = GetStructuredIOEnabled(moduleDevice.deviceID);
                        subModuleData.CreateIOMappings(connector, moduleDevice.internalSubmodules, structuredIO);
                    }
                }
                commit = true;
            }
            catch
            {
                //any error here should not prevent further re-configuration
                //should not happen any way
            }
            finally
            {
                //important !
                //we either committed what was changed
                //or we have to cancel our changes
                if (mo != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, commit, null);
                }
            }
        }

        /// <summary>
        /// Returns the StructuredIO flag of the device's GSDML. The result is true when the
        /// description is not found, is not an IDeviceDescription6, or carries no custom GSDML
        /// text.
        /// </summary>
        private bool GetStructuredIOEnabled(IDeviceIdentification iDeviceID)
        {
            IDeviceIdentification devId = iDeviceID;
            if (iDeviceID is IModuleIdentification)
            {
                // A module identification is replaced by a plain device identification with the
                // same type, ID and version before the repository lookup.
                devId = APEnvironment.DeviceRepository.CreateDeviceIdentification(devId.Type, devId.Id, devId.Version);
            }

            IDeviceDescription6 devDesc = APEnvironment.DeviceRepository.GetDevice(devId) as IDeviceDescription6;
            if (devDesc != null)
            {
                Boolean structuredIO = true;
                //check for gsdml
                if (!String.IsNullOrEmpty(devDesc.DeviceInfo.Custom))
                {
                    GsdmlImport gsdml = GsdmlImport.Read(devDesc.DeviceInfo.Custom);
                    
                    structuredIO = gsdml.StructuredIO;
                    return structuredIO;
                }
            }
            return true;
        }

        /// <summary>
        /// Places each sub-object GUID at the index reported by IOrderedSubObjects.GetChildIndex;
        /// for example, children A and B with indices 1 and 0 give [B, A]. If the object does not
        /// implement that interface, every entry stays Guid.Empty.
        /// </summary>
        private static Guid[] GetOrderedSubGuids(IDeviceManagerInfo info)
        {
            Guid[] originalSubGuids = info.Object.MetaObject.SubObjectGuids;
            Guid[] orderedSubGuids = new Guid[originalSubGuids.Length];

            IOrderedSubObjects ordered = info.Object as IOrderedSubObjects;
            if (ordered != null)
            {
                foreach (Guid childGuid in originalSubGuids)
                {
                    int index = ordered.GetChildIndex(childGuid);
                    orderedSubGuids[index] = childGuid;
                }
            }
            return orderedSubGuids;
        }

        /// <summary>
        /// For a module identification, looks at child module connectors; otherwise it looks at
        /// child slave connectors. Returns true on the first one that passes CheckPNIO2Config.
        /// </summary>
        internal bool CheckIsPNIO2Devdesc(IDeviceIdentification deviceID, IDeviceDescription devdesc)
        {
            if (deviceID is IModuleIdentification)
            {
                //check if pprofinet2.0 connector with containing subconnector
                foreach (IConnector connector in devdesc.Connectors)
                {
                    if (connector.ModuleType == MODULETYPE_MODULE && connector.ConnectorRole == ConnectorRole.Child)
                    {
                        if (ConfigManager.CheckPNIO2Config(connector))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                //check if pprofinet2.0 connector exists
                foreach (IConnector connector in devdesc.Connectors)
                {
                    if (connector.ModuleType == MODULETYPE_SLAVE && connector.ConnectorRole == ConnectorRole.Child)
                    {
                        if (ConfigManager.CheckPNIO2Config(connector))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Re-imports the GSDML file referenced by the slave device object and returns
        /// ImportGSDML's result. Returns false when the object is not a device, when no file
        /// reference exists (after reporting an error), or when the user answers No.
        /// </summary>
        internal bool TryReImport(int projectHandle, SlaveConfig slaveConfig, bool withPrompt)
        {
            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveConfig.guid);
            IDeviceObject dev = info.Object as IDeviceObject;
            if (dev != null)
            {
                // retrieve the GsdmlBuffer and the filename, if it is stored within
                IRepositoryFileReference fileRef = GsdmlBuffer.GetFileRef(dev);
                if (fileRef != null)
                {
                    string fileName = string.Empty;
                    // The stream is opened only to learn the file path and is closed before the
                    // import starts.
                    using (FileStream stream = fileRef.OpenFileStream() as FileStream)
                    {
                        string tempFileName = string.Empty;
                        // An IRepositoryFileReference2 supplies the path directly; otherwise the
                        // name of the opened FileStream is used.
                        if (fileRef is IRepositoryFileReference2)
                        {
                            IRepositoryFileReference2 fileRef2 = fileRef as IRepositoryFileReference2;
                            tempFileName = fileRef2.GetFilePath;
                        }
                        else
                        {
                            tempFileName = stream.Name;
                        }
                        fileName = tempFileName;
                    }

                    // ask whether import should be done
                    PromptResult answer = PromptResult.Yes;
                    if (withPrompt)
                    {
                        String message = String.Format("Need to reimport GSDML: {0}", Path.GetFileName(fileName));
                        answer = APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes, "LegacyUpdate.PromptImportGSDML");
                    }
                    // Without a prompt the import always runs; with a prompt, only a Yes answer
                    // runs it.
                    if (!withPrompt || answer == PromptResult.Yes)
                    {
                        // do the import
                        return ImportGSDML(fileName, fileRef);
                    }
                }
                else 
                {
                    APEnvironment.MessageService.Error(String.Format("GSDML file for slave {0} not found !", slaveConfig.deviceID), "LegacyUpdate.ExceptionImportGSDML");
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts the GSDML file into device descriptions and imports each of them into the first
        /// repository source. The file is copied into the temp directory and read from there. Any
        /// exception is reported through the message service and turned into false.
        /// </summary>
        private bool ImportGSDML(String stFileName, IRepositoryFileReference fileRef)
        {
            GsdmlDeviceDescriptionConverter converter = new GsdmlDeviceDescriptionConverter();
            try
            {
                // The static createPNIO flag is set for the duration of the conversion and reset
                // in the finally block, so it is false again after both success and failure.
                GsdmlDeviceDescriptionConverter.createPNIO = true;
                //use temp
                string tempDir = Path.GetTempPath();
                string tempFullName = Path.Combine(tempDir, Path.GetFileName(stFileName));
                // Overwrite is true, so an earlier copy with the same file name in the temp
                // directory is replaced.
                AuthFile.Copy(stFileName, tempFullName, true);

                bool importSuccess = false;

                using (AuthFileStream s = AuthFile.OpenRead(tempFullName))
                {
                    importSuccess = converter.Import(s, tempFullName);
                }
                if (!importSuccess)
                {
                    APEnvironment.MessageService.Error(String.Format("Could not import device file '{0}'", stFileName), "LegacyUpdate.ExceptionImportGSDML");
                    return false;
                }

                // One GSDML file can yield several device descriptions. Each one is written to
                // memory, rewound to position 0 so ImportDevice reads from the start, and then
                // imported.
                for (int i = 0; i < converter.DeviceDescriptionCount; i++)
                {
                    MemoryStream mStream = new MemoryStream();
                    converter.GetDeviceDescription(i, mStream);
                    mStream.Position = 0;

                    String sourcePath = Path.GetDirectoryName(tempFullName);
                    // The temp directory holding the copied file is passed as the source path for
                    // every description.
                    APEnvironment.DeviceRepository.ImportDevice(mStream, APEnvironment.DeviceRepository.Sources[0], sourcePath);
                }

                return true;
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(String.Format("Could not import device file '{0}': {1}", stFileName, e.Message), "LegacyUpdate.ExceptionImportGSDML");
                return false;
            }
            finally
            {
                GsdmlDeviceDescriptionConverter.createPNIO = false;
            }
        }
    }
}
