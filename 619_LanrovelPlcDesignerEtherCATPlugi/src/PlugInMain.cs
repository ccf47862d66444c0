/*
 * Implements the plug-in's ILanrovelEtherCat contract and reacts to host events to keep EtherCAT
 * files in step with the project. Its handlers generate, verify, download or copy the EtherCAT
 * master XML and CSV files around compiles, downloads and boot-application creation. They also
 * block slaves that the master's settings list as unsupported, and pass inserted or updated
 * devices to ChangeTpMapping. One EthercatMmcFileHandler instance is shared by the download,
 * compile and modification handlers, and a TransactionCompleted subscription follows the primary
 * project. Init runs only when the process name matches.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.DeveloperPicture;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.EsiFiles;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatOptDevices;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.HotConnect;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.TouchProbeMapping;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin
{
    [TypeGuid("{2697FC40-6B4C-4964-AB01-4C14737151EC}")]
    [SystemInterface("Lanrovel.PlcDesigner.EtherCAT.Contracts.ILanrovelEtherCat")]
    internal partial class PlugInMain : Contracts.ILanrovelEtherCat, ISystemInstanceRequiresInitialization
    {
        bool _bInitialized;

        /// <summary>
        /// Shared by the download, post-compile and object-modified handlers;
        /// AfterOfflineBootApplication creates its own instance instead.
        /// </summary>
        readonly EthercatMmcFileHandler ethercatMmcFileHandler = new EthercatMmcFileHandler();

        /// <summary>
        /// When set, the next download event is consumed: the handler clears the flag and returns
        /// without downloading files, so one set skips exactly one event.
        /// </summary>
        bool bootApplicationWasTransferByEventAfterApplicationDownload;


        public PlugInMain()
        {
        }

        #region ILanrovelEtherCat Members

      
        /// <summary>
        /// The extension has no leading dot; BeforeClearAll deletes every project file that has it.
        /// </summary>
        public string EsiFileNameExtensionIntern { get { return "intesi"; } }

        /// <summary>
        /// Wraps a new EsiGenerator around the controller device and returns whatever its Create
        /// reports; all other arguments pass through unchanged.
        /// </summary>
        public bool CreateEsiFile(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, string sourcePath, string taName, string taDescription, string taManufacturer, uint productCode, Version firmwareVersion, int taNumber, byte taVersion, string tempFolderPath, string baseOutputName)
        {
            var esiGenerator = new EsiGenerator(lesControllerDevice);
            return esiGenerator.Create(sourcePath, taName, taDescription, taManufacturer, productCode, firmwareVersion, taNumber, taVersion, tempFolderPath, baseOutputName);
        }

        public string GetPlcProjectEsiFileName(Guid guidPlcDevice, string esiFileName)
        {
            return EsiGenerator.CreatePlcProjectEsiFileName(guidPlcDevice, esiFileName);
        }

        #endregion

        #region Event Handling
   
        void PlugInMain_AfterApplicationDownload2(object sender, OnlineEventArgs e)
        {
            if (bootApplicationWasTransferByEventAfterApplicationDownload)
            {
                bootApplicationWasTransferByEventAfterApplicationDownload = false;
                return;
            }

            var args2 = e as OnlineDownloadEventArgs;
            // Only downloads started as a login to the target go on. Other download kinds, and
            // online events that are not downloads, return here.
            if (args2 == null || args2.KindOf != KindOfDownloadCommand.LoginToTarget)
            {
                return;
            }

            // The CSV files go down before the master XML file, both for the object the event
            // names and with the same true flag.
            ethercatMmcFileHandler.DownloadCsvFiles(e.GuidObject, true);
        ETCMasterXML.DownloadETCMasterXmlFile(e.GuidObject, true);

        }

        void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            // Any exception in the checks below is swallowed, so a failure to read the parent or
            // the master never blocks the insert.
            try
            {
                // Objects added at the top level have no parent to check.
                if (e.ParentObjectGuid == Guid.Empty)
                {
                    return;
                }

                var slaveDevice = e.Object as IDeviceObject;
                // Only EtherCAT slave devices are checked. The type number comes from the
                // utilities service, so if that service is null this throws, and the catch lets
                // the add go ahead.
                if (slaveDevice == null ||
                    slaveDevice.DeviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                {
                    return;
                }

                var parentObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ParentObjectGuid);
                var parentDevice = parentObject?.Object as IDeviceObject;
                if (parentDevice == null || parentDevice.Connectors.Count <= 0)
                {
                    return;
                }

                // The master is taken as the host of the parent's first connector. A connector
                // that is not IConnector3 throws InvalidCastException, which the catch also
                // absorbs.
                var masterDevice = ((IConnector3)parentDevice.Connectors[0]).GetHost();
                if (masterDevice == null)
                {
                    return;
                }
                // Reads the master's custom EtherCAT settings; a null unsupported list means every
                // slave is accepted.
                var community = new DevDescCustomItemEtherCATSettings(masterDevice);
                community.Read();
                if (community.UnsupportedSlaveDeviceIds == null)
                {
                    return;
                }

                // The first matching pattern cancels the insert with a message naming the slave
                // and the master, and later patterns are not tested.
                foreach (string deviceId in community.UnsupportedSlaveDeviceIds)
                {
                    if (CheckMatchDeviceId(slaveDevice.DeviceIdentification.Id, deviceId))
                    {
                        e.Cancel(new Exception(string.Format(Properties.Resources.EtherCATSlaveNotSupported, slaveDevice.DeviceInfo.Name, masterDevice.MetaObject.Name)));
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Compares the ids case-insensitively, character by character, where X or x in the pattern
        /// matches any character, and the lengths must be equal. For example, the pattern 12xx
        /// matches 1234 and 12AB but not 123 (too short) or 1334 (second character differs).
        /// </summary>
        bool CheckMatchDeviceId(string slaveId, string unsupportedSlaveDeviceId)
        {
            var patternChars = unsupportedSlaveDeviceId.ToUpper().ToCharArray();
            var masterChars = slaveId.ToUpper().ToCharArray();
            if (patternChars.Length != masterChars.Length)
            {
                return false;
            }

            for (int i = 0; i < masterChars.Length; ++i)
            {
                if (patternChars[i] != 'X' && patternChars[i] != masterChars[i])
                {
                    return false;
                }
            }
            return true;
        }

        void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty)
            {
                return; //nothing compiled
            }
            // Timeouts are computed first, then the compatibility mapping flag is set on the
            // application's EtherCAT master connectors.
            ETCFunctions.CalculateMaximumTimeOutForChangeFromInitToPreopAndPreOpToOp(e.ApplicationGuid);
         
        ETCFunctions.SetCompatibilityMappingFlag(APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(
                e.ApplicationGuid, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster));
        }


        void LanguageModelMgr_AfterCompile(object sender, CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty)
            {
                return; //nothing compiled
            }
            // Verification, the DeveloperPicture step and the CSV check run in this order with no
            // try. An exception in one skips the later ones and propagates out of the handler.
            ETCFunctions.VerifyEtherCAT(e.ApplicationGuid);
            DeveloperPicture.DeveloperPicture.BeforeCompile(e.ApplicationGuid);

            ethercatMmcFileHandler.VerifyCsvFiles(e.ApplicationGuid);
        }

        void PlugInMain_AfterGenerateCode(object sender, CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty)
            {
                return; //nothing compiled
            }
            
            // Errors from the modular-machine settings are reported through the engine's message
            // service instead of propagating out of the handler.
            try
            {
                ETCMasterXML.ModularMachineSettings(e.ApplicationGuid);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        void LanguageModelMgr_BeforeClearAll(object sender, EventArgs e)
        {
            try
            {
                // If deleting the master files throws, the ESI file cleanup is skipped and only
                // the error message is shown.
                ETCMasterXML.DeleteAllEtherCATMasterFiles();
                APEnvironment.LanrovelUtilities.Files.DeleteAllFilesInProjectWithExtensions(new string[] { EsiFileNameExtensionIntern });
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }

        }


        void LanguageModelMgr_AddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
        {
            try
            {
                // Unlike the compile handlers, this does not skip an empty application GUID;
                // failures are reported, not rethrown.
                ETCMasterXML.CreateETCMasterXmlFile(e.ApplicationGuid);

            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }

        }



        void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // The three checks run in this order for every modified object, with no exception
            // handling.
            ETCMasterXML.SetETCMasterDirtyWhenLogicalExchangeGVLObjectUpdated(e.ProjectHandle, e.ObjectGuid);

            ethercatMmcFileHandler.CheckObjectModified(e.ObjectGuid, e.ProjectHandle);
            HotConnectFunctions.CheckHcModified(e.ObjectGuid, e.ProjectHandle);
        }


        void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject == null)
            {
                return;
            }
            // Only the new primary project gets a TransactionCompleted subscription. The old
            // project is not detached here; ObjectMgr_ProjectClosing detaches a project if it is
            // still primary when it closes.
            AttachTransactionCompleted(newProject);
        }

        void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // Detaches only when the closing project is the primary one, mirroring
            // Projects_AfterPrimaryProjectSwitched, which attaches only the new primary project.
            var project = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle);
            if (project != null && project.Primary)
            {
                DetachTransactionCompleted(project);
            }
        }

        void DeviceMgr_DeviceUpdated(object sender, DeviceEventArgs e)
        {
            ChangeTpMapping.UpdateDevice(e.ProjectHandle, e.ObjectGuid, e.DeviceIdentification);
        }

        void AttachTransactionCompleted(IProject project)
        {
            if (project == null)
            {
                return;
            }
            // A project whose structure is not IProjectStructure2 gets no subscription, and
            // DetachTransactionCompleted skips it the same way.
            var ps = APEnvironment.ObjectMgr.GetProjectStructure(project.Handle) as IProjectStructure2;
            if (ps != null)
            {
                ps.TransactionCompleted += TransactionCompleted;
            }
        }

        void DetachTransactionCompleted(IProject project)
        {
            if (project == null)
            {
                return;
            }
            var ps = APEnvironment.ObjectMgr.GetProjectStructure(project.Handle) as IProjectStructure2;
            if (ps != null)
            {
                ps.TransactionCompleted -= TransactionCompleted;
            }
        }

        void TransactionCompleted(object sender, PSChangedEventArgs psChangedEventArgs)
        {
            // Only Insert changes are acted on; each inserted node is passed to
            // ChangeTpMapping.OnAdded with its project handle.
            foreach (IPSChange t in psChangedEventArgs.Changes)
            {
                switch (t.Action)
                {
                    case PSChangeAction.Insert:
                        {
                            IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(t.AffectedNode.ProjectHandle);
                            if (undoMgr != null)
                            {
                                // This return leaves the whole handler, so during undo or redo the
                                // remaining changes in the same transaction are skipped as well.
                                if (undoMgr.InUndo || undoMgr.InRedo)
                                {
                                    // dann inserts werden rueckgaengig gemacht
                                    // und sollten nicht reagieren
                                    return;
                                }
                            }
                            ChangeTpMapping.OnAdded(t.AffectedNode.ProjectHandle, t.AffectedNode.ObjectGuid);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        
        
        

        void AfterOfflineBootApplication(object sender, OnlineEventArgs e)
        {
            OnlineEventArgs2 args = e as OnlineEventArgs2;
            if (args == null)
            {
                return;
            }

            // Proceeds only for boot-application creation where Data is a string path. That path's
            // directory becomes the target; for example, out/boot/app.app gives out/boot.
            if (args.Cause != OnlineEventCause.BootApplicationCreation || !(args.Data is string))
            {
                return;
            }

            string bootApplicationTargetDir = Path.GetDirectoryName((string)args.Data);
            var connectors = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(e.GuidObject, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);

            if (connectors != null && connectors.Count > 0)
            {
                // Each master XML file is copied under a target-side name built from the boot
                // directory, overwriting any existing file.
                foreach (var etcMasterXmlFileNameForBootProject in ETCHelper.GetAllETCMasterFileNames(connectors))
                {
                    var etcMasterXmlFileInfo = new FileInfo(etcMasterXmlFileNameForBootProject);
                    var targetBootProjectFileName = ETCMasterXML.CreateOfflineBootProjectFileNameForEtherCatXmlFileOnTarget(bootApplicationTargetDir, etcMasterXmlFileNameForBootProject);
                    File.Copy(etcMasterXmlFileInfo.FullName, targetBootProjectFileName, true);
                }
            }

            // A new handler instance writes the CSV files into the same boot directory, whether or
            // not any master connector was found.
            EthercatMmcFileHandler ethercatMmcFileHandler = new EthercatMmcFileHandler();
            ethercatMmcFileHandler.SaveCsvFiles(e.GuidObject, bootApplicationTargetDir);
        }

        void LpkGenerator_BeforeLpkGeneration(object sender, LESAdapter.Contracts.BeforeLpkGenerationEventArgs e)
        {
            // Forwards the temp folder, base project file name, PLC device and CiA 402 flag from
            // the event to LpkGenerator.Create.
            LpkGenerator.Create(e.TempFolder, e.BaseProjectFileName, e.DevicePlc, e.IsCia402Application);
        }

        #endregion

        #region ISystemInstanceRequiresInitialization Members


        void ISystemInstanceRequiresInitialization.OnAllSystemInstancesAvailable()
        {
            // Init runs only when the current process name contains one of the two listed strings,
            // ignoring case; otherwise this method does nothing.
            string processName = Process.GetCurrentProcess().ProcessName;
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 ||
                processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Init();
            }
        }

        #endregion
    }
}
