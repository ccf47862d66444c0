/*
 * Generates, downloads and cleans up EtherCAT master ENI files (".etcconfig" next to the project
 * file) for an application's PLC. CreateETCMasterXmlFile finds the EtherCAT master connectors and
 * builds a file name for each from the project path, net ID and device GUID. For each master it
 * deletes the previous file, runs the generator command through GenerateFile and patches the
 * result for either the modular machine controller or HotConnect. DownloadETCMasterXmlFile later
 * streams the generated files to the connected device under names from
 * CreateFullNameForEtherCatXmlFileOnTarget, polling in DownloadFile. The remaining methods keep
 * connector parameter 2147483744 in step with the MMC controller instance count, remove old files
 * and mark masters changed when a logical exchange GVL changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationObject;

using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile
{
    /// <summary>
    /// Implements all necessary methods for EtherCAT Master xml (ENI) file.
    /// </summary>
    abstract partial class ETCMasterXML
    {
        /// <summary>
        /// Instance name counted by ModularMachineSettings; more than one instance of it is
        /// reported as an error.
        /// </summary>
        public const string MMC_CONTROLLER_NAME = "L_ETC_MMCCONTROLLER";
        /// <summary>
        /// Creates the ethernet configuration master file (ENI) for each found EtherCAT master configuration.
        /// </summary>
        /// <param name="guidApplication">Application with the PLC for which the generation should be started.</param>
        /// <returns>Success of opperation</returns>
        public static bool CreateETCMasterXmlFile(Guid guidApplication)
        {
            // Failure flag: set when deleting or generating any master's file fails. The method
            // returns its negation, so true means every master succeeded.
            bool bRet = false;
            // Stays -1 when there is no primary project, which skips all work and returns true.
            int projectHandle = -1;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Declared outside the try so the path-too-long handler can name the file that was
            // being built last.
            string fileName = "";

            try
            {
                if (projectHandle >= 0)
                {
                    IDeviceObject devPlc = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(guidApplication);
                    DevDescCustomItemEtherCATSettings devDescCustomItemEtherCATSettings = new DevDescCustomItemEtherCATSettings(devPlc);
                    devDescCustomItemEtherCATSettings.Read();

                    // Having nothing to do counts as success: a missing PLC, or settings that
                    // disable ENI creation, return true without touching any files.
                    if (devPlc == null || !devDescCustomItemEtherCATSettings.CreateEtherCATMasterFile)
                        return true;

                    List<IConnector5> listMasters = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(guidApplication, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);
                    if (listMasters != null)
                    {
                        IMessageCategory msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
                        // With several masters, their net IDs (parameter 2147483648) must all
                        // differ because the file name contains the net ID. A duplicate returns
                        // false without any message.
                        if (listMasters.Count > 1)
                        {
                            System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
                            foreach (IConnector5 con5 in listMasters)
                            {
                                IParameter parId = con5.HostParameterSet.GetParameter(2147483648L);
                                if (parId != null && parId.Value != null)
                                {
                                    int id = 0;
                                    // A value that cannot be converted counts as 0, so two such
                                    // masters also collide.
                                    try { id = Convert.ToInt32(parId.Value); }
                                    catch { }
                                    if (hashTable.Contains(id))
                                        return false;
                                    hashTable.Add(id, con5);
                                }
                            }
                        }
                        // Each master is processed on its own: a failure on one sets bRet but does
                        // not stop the others.
                        foreach (IConnector5 con5 in listMasters)
                        {
                            // The cast expects every master device to implement IDeviceObject9.
                            // Otherwise an InvalidCastException reaches the generic catch below.
                            IDeviceObject9 deviceMaster = (IDeviceObject9)con5.GetDeviceObject();
                            int netId = 0;
                            IParameter parId = con5.HostParameterSet.GetParameter(2147483648L);
                            if (parId != null && parId.Value != null)
                            {
                                // A missing or unconvertible net ID leaves 0 in the file name.
                                try { netId = Convert.ToInt32(parId.Value); }
                                catch { }
                            }
                            fileName = GetETCMasterFileName(deviceMaster, netId);

                            // The old file must be removed before generation. If it cannot be
                            // deleted, the error is already logged and this master is skipped and
                            // counted as failed.
                            if (!DeleteOldFile(deviceMaster, msgCategory))
                            {
                                bRet = true;
                            }
                            else
                            {
                                // GenerateFile returns true on failure, which matches the meaning
                                // of bRet.
                                if (GenerateFile(projectHandle, con5.GetDeviceObject(), fileName, msgCategory))
                                    bRet = true;

                                // The timing covers only the patch step reported below, not
                                // generation.
                                DateTime start = DateTime.Now;
                                TimeSpan elapsedTime = TimeSpan.Zero;

                                uint modularMachineConfiguration = 0;
                                // The patch choice reads parameter 2147483744 from the first
                                // master connector that has it, not from con5. Without such a
                                // connector no patching happens. A non-numeric value makes
                                // uint.Parse throw, and the outer catch reports that as a
                                // generation error.
                                IConnector5 connector5 = GetMasterConnector(guidApplication);
                                if (connector5 != null)
                                {
                                    modularMachineConfiguration = uint.Parse(connector5.HostParameterSet.GetParameter(2147483744L).Value);

                                    // A non-zero value selects the modular machine patch.
                                    // ModularMachineSettings writes the number of MMC controller
                                    // instances into this parameter.
                                    if (modularMachineConfiguration != 0)
                                    {
                                        // Modular Machine Controller
                                        var modularMachinePatcher = new ModularMachinePatcher();
                                        // Open, patch and Close run in this order on the file that
                                        // was just generated.
                                        modularMachinePatcher.Open(fileName);

                                        if (modularMachineConfiguration != 0)
                                        {
                                            modularMachinePatcher.PatchMMC(msgCategory);
                                        }
                                        modularMachinePatcher.Close();

                                        elapsedTime = DateTime.Now - start;
                                        if (msgCategory != null)
                                        {
                                            string messageText = string.Format("MMC: ENI file updated (time {0}ms)", elapsedTime.TotalMilliseconds);
                                            APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(messageText, Severity.Information, Guid.Empty));
                                        }
                                    }
                                    else
                                    {
                                        // Default HotConnect
                                        var hotConnect = new HotConnect();
                                        // Same open, patch and close sequence as the MMC branch,
                                        // used when the parameter is 0.
                                        hotConnect.Open(fileName);
                                        hotConnect.Patch(msgCategory);
                                        hotConnect.Close();

                                        elapsedTime = DateTime.Now - start;
                                        if (msgCategory != null)
                                        {
                                            string messageText = string.Format("HotConnect ENI file updated (time {0}ms)", elapsedTime.TotalMilliseconds);
                                            APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(messageText, Severity.Information, Guid.Empty));
                                        }
                                    }
                                }
                            }
                        }
                        // The summary success message is shown only when at least one master
                        // exists and none failed.
                        if (listMasters.Count > 0 && !bRet && msgCategory != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(Resources.SuccessMsg, Severity.Information, Guid.Empty));
                        }
                    }
                }
            }
            catch (System.IO.PathTooLongException)
            {
                // Any exception stops the remaining masters. The error goes to the message
                // service, not the compiler category, and the result is false.
                APEnvironment.Engine.MessageService.Error(string.Format(Resources.ETCMasterFileCreationErrorPathToLong, fileName));
                return false;
            }
            catch (System.Exception ex)
            {
                // Other exceptions, including those from uint.Parse or the patchers, are shown as
                // the generic generation message followed by the exception text.
                APEnvironment.Engine.MessageService.Error(string.Format("{0}\n\n{1}", Resources.GenerationErrorMsg, ex.Message));
                return false;
            }
            // Inverts the failure flag. With no masters found, the result is true.
            return !bRet;
        }

        public static IConnector5 GetMasterConnector(Guid applGuid)
        {
            // Returns the first EtherCAT master connector whose host parameter set contains
            // parameter 2147483744. Returns null when there is no such connector or the search
            // returns null.
            List<IConnector5> listMasters = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(applGuid, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);
            if (listMasters != null)
            {
                foreach (IConnector5 con5 in listMasters)
                {
                    IParameter parId = con5.HostParameterSet.GetParameter(2147483744L);
                    if (parId != null)
                    {
                        return con5;
                    }
                }
            }
            return null;
        }

        public static void ModularMachineSettings(Guid applGuid)
        {
            // Aligns parameter 2147483744 of the master connector with the number of
            // MMC_CONTROLLER_NAME instances, which decides the patcher CreateETCMasterXmlFile
            // uses. Example: one instance and a stored "0" rewrites the value to "1"; zero
            // instances and a stored "1" rewrites it to "0".
            IConnector5 connector = GetMasterConnector(applGuid);
            Trace.WriteLine(string.Format("### AfterGenerateCode_ModularMachineSettings: master {0}", connector));
            if (connector != null)
            {
                int num = GetNumberOfInstances(MMC_CONTROLLER_NAME);
                // Two or more instances are rejected with a compiler error, and the parameter is
                // left unchanged.
                if (num > 1)
                {
                    IMessageCategory msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
                    if (msgCategory != null)
                    {
                        APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage("ModularMachineConfiguration: Only one instance of L_ETC_MMCController allowed!", Severity.Error, Guid.Empty));
                    }
                    return;
                }
                uint modularMachineConfiguration = uint.Parse(connector.HostParameterSet.GetParameter(2147483744L).Value);
                Trace.WriteLine(string.Format("### AfterGenerateCode_ModularMachineSettings: num={0}, par={1}", num, modularMachineConfiguration));
                // Writes only when the values differ, so no modify and SetObject round trip
                // happens when they already match.
                if (num != modularMachineConfiguration)
                {
                    // The connector from GetMasterConnector is read-only. The device is therefore
                    // reopened for modification, its connector with the same ConnectorId is
                    // edited, and SetObject stores the result.
                    var metaObj1 = APEnvironment.ObjectMgr.GetObjectToModify(connector.GetDeviceObject().MetaObject.ProjectHandle
                        , connector.GetDeviceObject().MetaObject.ObjectGuid);
                    if (metaObj1 != null && metaObj1.Object is IDeviceObject)
                    {
                        foreach (IConnector con in (metaObj1.Object as IDeviceObject).Connectors)
                        {
                            if (con.ConnectorId == connector.ConnectorId)
                            {
                                con.HostParameterSet.GetParameter(2147483744L).Value = num.ToString();
                                break;
                            }
                        }
                        APEnvironment.ObjectMgr.SetObject(metaObj1, true, null);
                    }
                }
            }
        }

        public static void DeleteAllEtherCATMasterFiles()
        {
            // Removes every ".etcconfig" file in the project folder whose full path starts with
            // the project path up to and including its last dot. Example: project
            // "C:\p\Line.project" gives the prefix "C:\p\Line.". That matches
            // "C:\p\Line.Device.ETC.1.<guid>.<stamp>.etcconfig" but not files belonging to another
            // project in the same folder.
            int dotIndex = APEnvironment.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
            // With no dot, or a dot only at position 0, there is no usable prefix, so nothing is
            // deleted.
            if (dotIndex < 1)
                return;

            string fileBeginningPath = APEnvironment.Engine.Projects.PrimaryProject.Path.Substring(0, dotIndex + 1);
            try
            {
                string projectRoot = new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path).DirectoryName;
                string extension = "etcconfig";
                string[] strList = Directory.GetFiles(projectRoot, string.Format("*.{0}", extension));
                foreach (string strFile in strList)
                {
                    // A file that cannot be deleted is skipped silently. The outer catch likewise
                    // ignores a failing folder listing.
                    try
                    {
                        if (strFile.IndexOf(fileBeginningPath) == 0)
                        {
                            File.Delete(strFile);
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Generates the ENI and download it to the current configured master device
        /// </summary>
        /// <param name="guidApplication">Application with the PLC for which the generation should be started.</param>
        /// <param name="downloadBootproject">True when ENI should also be downloaded to the boot project.</param>
        /// <returns>Success of opperation</returns>
        public static bool DownloadETCMasterXmlFile(Guid guidApplication, bool downloadBootproject)
        {
            IProject currentProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (currentProject == null) return false;

            IApplicationObject applObj = APEnvironment.ObjectMgr.GetObjectToRead(currentProject.Handle, guidApplication).Object as IApplicationObject;

            if (applObj == null) return false;

            IDeviceObject9 devPlc = (IDeviceObject9)APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(guidApplication);

            // A PLC in simulation mode needs no ENI on the target, so it counts as success.
            if (devPlc != null && devPlc.SimulationMode)
                return true;

            DevDescCustomItemEtherCATSettings devDescCustomItemEtherCATSettings = new DevDescCustomItemEtherCATSettings(devPlc);
            devDescCustomItemEtherCATSettings.Read();

            // As in CreateETCMasterXmlFile, a missing PLC or disabled ENI creation counts as
            // success.
            if (devPlc == null || !devDescCustomItemEtherCATSettings.CreateEtherCATMasterFile)
                return true;

            var listMasters = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(guidApplication, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);
            // With no master connectors there is nothing to download, and the method returns true.
            if (listMasters != null && listMasters.Count > 0)
            {
                var list = ETCHelper.GetAllETCMasterFileNames(listMasters);
                // Masters exist but no file names were found for them, which is reported as an
                // error.
                if (list == null || list.Length == 0)
                {
                    APEnvironment.Engine.MessageService.Error(Resources.NoEtherCATMasterFileExist);
                    return false;
                }
                IOnlineDevice3 onlineDevice = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(applObj.DeviceGuid);

                foreach (string fileName in list)
                {
                    // A lost connection stops the loop and the method returns false.
                    if (!onlineDevice.IsConnected)
                        return false;
                    try
                    {
                        // The target name carries the net ID and time stamp parsed from the local
                        // file name, plus "_boot" when downloading for the boot project.
                        string newFileNameOnTarget = CreateFullNameForEtherCatXmlFileOnTarget(devDescCustomItemEtherCATSettings.TargetPathForETCMasterFile, fileName, downloadBootproject);

                        using (FileStream fs = File.OpenRead(fileName))
                        {
                            // Each file gets its own lengthy-operation progress, which is finished
                            // whether DownloadFile succeeds or fails.
                            IProgressCallback2 progressCallback = (IProgressCallback2)APEnvironment.Engine.StartLengthyOperation();
                            // Convert.ToInt32 throws for files larger than int.MaxValue bytes, and
                            // the generic catch below reports that as a download error.
                            int fileLength = Convert.ToInt32(new FileInfo(fileName).Length);
                            progressCallback.NextTask(Resources.DownloadEtcFilesMsg, fileLength, "bytes");
                            // The first failing file ends the whole download with false, and later
                            // files are not sent.
                            if (!DownloadFile(onlineDevice, progressCallback, fs, fileName, newFileNameOnTarget, fileLength))
                            {
                                progressCallback.Finish();
                                return false;
                            }
                            progressCallback.Finish();
                        }
                    }
                    catch (System.IO.PathTooLongException)
                    {
                        APEnvironment.Engine.MessageService.Error(string.Format(Resources.ETCMasterFileCreationErrorPathToLong, fileName));
                        return false;
                    }
                    catch (System.Exception ex)
                    {
                        APEnvironment.Engine.MessageService.Error(string.Format(Resources.EtcMasterFileDownloadError, ex.Message));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a name for EtherCat master ENI file at its executive hardware.
        /// </summary>
        /// <param name="path">Name of target file and the path</param>
        /// <param name="sourceFileName">Full name of sorce file (eg. from Device.ETC.91.{0B3C4F18-1098-48dd-8E8F-C1BC402DA869}.63564d8ea00d.etcconfig )</param>
        /// <param name="downloadBootproject">True when generating the name of the etc-file in boot project</param>
        /// <returns>Full name of target file and path</returns>
        public static string CreateFullNameForEtherCatXmlFileOnTarget(string path, string sourceFileName, bool downloadBootproject)
        {
            int netId = ETCHelper.GetNetIdFromFilename(sourceFileName);
            long timeStamp = ETCHelper.GetTimeStampFromFilename(sourceFileName);
            // Builds "<path>/ecat_master_<netId>_<time stamp as 16 hex digits>[_boot].xml".
            // Example: path "/cfg", net ID 1 and time stamp 255 give
            // "/cfg/ecat_master_1_00000000000000FF.xml", or
            // "/cfg/ecat_master_1_00000000000000FF_boot.xml" for the boot project.
            string fileName = string.Format("{0}/{1}_{2}_{3:X16}", path, "ecat_master", netId, timeStamp);
            if (downloadBootproject)
                fileName += "_boot";
            fileName += ".xml";
            return fileName;
        }

        public static string CreateOfflineBootProjectFileNameForEtherCatXmlFileOnTarget(string path, string sourceFileName)
        {
            int netId = ETCHelper.GetNetIdFromFilename(sourceFileName);
            // Unlike the online name, this one has no time stamp: path "/cfg" and net ID 1 give
            // "/cfg/ecat_master_1_boot.xml".
            return string.Format("{0}/{1}_{2}{3}.xml", path, "ecat_master", netId, "_boot");
        }
        /// <summary>
        /// Sends the ENI to the target.
        /// </summary>
        /// <param name="onlineDevice">Online device</param>
        /// <param name="progressCallback">Pointer to progress callback object</param>
        /// <param name="fs">Fileystream which will be downloaded</param>
        /// <param name="fileName">Local name of the ENI</param>
        /// <param name="fullTargetFileName">On the device target file name of the ENI</param>
        /// <param name="fileLength">File length</param>
        /// <returns>Success of operation</returns>
        private static bool DownloadFile(IOnlineDevice3 onlineDevice, IProgressCallback2 progressCallback, FileStream fs, string fileName, string fullTargetFileName, long fileLength)
        {
            DownloadProgress progress;
            long totalBytes = -1;
            long bytesDownloaded = 0;
            IFileDownload2 fileDownload = onlineDevice.CreateFileDownload(fs, fullTargetFileName) as IFileDownload2;
            // The download starts asynchronously. The loop below polls its state every 100 ms
            // until it completes or the connection drops.
            IAsyncResult res = fileDownload.BeginDownload(true, null, null);
            try
            {
                while (!res.IsCompleted && onlineDevice.IsConnected)
                {
                    fileDownload.GetProgress(res, out progress, out bytesDownloaded, out totalBytes);
                    long proc = 0;
                    // The percentage is guarded against a zero length. Example: 512 of 2048 bytes
                    // gives 25. The KB figures use integer division, so 512 bytes shows as 0.
                    if (fileLength > 0)
                        proc = (bytesDownloaded * 100) / fileLength;
                    string downloadStatus = String.Format(Resources.LoadMsg, bytesDownloaded / 1024, fileLength / 1024, proc);
                    // The progress value depends on the phase: 0 while compressing, bytes sent
                    // while downloading, and total bytes while unpacking.
                    switch (progress)
                    {
                        case DownloadProgress.CompressingSource:
                            progressCallback.TaskProgress(downloadStatus, 0);
                            break;
                        case DownloadProgress.DownloadingSource:
                            progressCallback.TaskProgress(downloadStatus, (int)bytesDownloaded);
                            break;
                        case DownloadProgress.UnpackingDestination:
                            progressCallback.TaskProgress(downloadStatus, (int)totalBytes);
                            break;
                    }
                    // A user abort cancels the transfer, but the loop still waits for the async
                    // result to complete.
                    if (progressCallback.Aborting)
                        fileDownload.CancelDownload(res);
                    System.Threading.Thread.Sleep(100);
                }
                // A dropped connection cancels the download and returns false. Otherwise
                // EndDownload finishes the operation, and any exception from it is reported below.
                if (onlineDevice.IsConnected)
                    fileDownload.EndDownload(res);
                else
                {
                    fileDownload.CancelDownload(res);
                    return false;
                }
            }
            catch (System.IO.PathTooLongException)
            {
                APEnvironment.Engine.MessageService.Error(string.Format(Resources.ETCMasterFileCreationErrorPathToLong, fileName));
                return false;
            }
            catch (System.Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(string.Format(Resources.EtcMasterFileDownloadError, ex.Message));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Deletes the existing ENI file
        /// </summary>
        /// <param name="devEtc">Ethernet configuration device</param>
        /// <param name="msgCategory">Pointer to message category</param>
        /// <returns>Success of operation</returns>
        private static bool DeleteOldFile(IDeviceObject devEtc, IMessageCategory msgCategory)
        {
            try
            {
                // Only the folder that contains the project file is searched.
                string projectRoot = new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path).DirectoryName;
                string[] strList = Directory.GetFiles(projectRoot, string.Format("*.{0}", "etcconfig"));
                if (strList == null)
                    return true;

                string guidCurrentDevice = devEtc.MetaObject.ObjectGuid.ToString();
                foreach (string strFile in strList)
                {
                    // The GUID is parsed from the bare file name, after the folder and its
                    // separator are cut off. A file matching the master's object GUID is deleted.
                    string guidInFile = ETCHelper.GetGuidFromFilename(strFile.Substring(projectRoot.Length + 1));
                    if (guidCurrentDevice.CompareTo(guidInFile) == 0)
                    {
                        File.Delete(strFile);
                        // Only the first matching file is removed. The method also returns true
                        // when no file matches.
                        return true;
                    }
                }
            }
            catch
            {
                // Any failure in listing or deleting is logged with the device GUID, and the
                // caller then skips generation for this master.
                APEnvironment.MessageStorage.AddMessage(msgCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(Resources.FileDeleteError, Severity.Error, devEtc.MetaObject.ObjectGuid));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Generates the ENI with the current generator
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="devEtc">Ethernet configuration device</param>
        /// <param name="fileName">Name of generated file</param>
        /// <param name="msgCatagory">Pointer to message category</param>
        /// <returns>True if the generation failed</returns>
        private static bool GenerateFile(int nProjectHandle, IDeviceObject devEtc, string fileName, IMessageCategory msgCatagory)
        {
            // Starts as failure and is cleared only after the command has executed, so the method
            // returns true on failure.
            bool bRet = true;
            Guid commandList = new Guid("4F4611EE-4A7F-4d83-B59B-AD0469B2E32B");
            Guid viewLogical = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

            ISVNode node = null;
            Guid guid = devEtc.MetaObject.ObjectGuid;
            try
            {
                // The master's node is selected in the logical structured view before the command
                // runs. The finally block deselects it even when an exception occurs.
                node = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, viewLogical).GetNode(guid);
                APEnvironment.Engine.Projects.PrimaryProject.SelectSVNode(node, false);
                IStandardCommand cmd = ComponentManager.Singleton.CreateInstance<IStandardCommand>(commandList);
                if (cmd != null)
                {
                    // The generator command receives four batch arguments: the target file name,
                    // the literal "true", the project handle and the master's object GUID.
                    string[] prefs = new string[4];
                    prefs[0] = fileName;
                    prefs[1] = "true";
                    prefs[2] = devEtc.MetaObject.ProjectHandle.ToString();
                    prefs[3] = devEtc.MetaObject.ObjectGuid.ToString();
                    cmd.ExecuteBatch(prefs);
                    bRet = false;
                }
                else if (msgCatagory != null)
                {
                    // A missing command component is reported as a fatal error, and the result
                    // stays true.
                    APEnvironment.MessageStorage.AddMessage(msgCatagory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(Resources.EtcMasterGeneratorNotFoundMsg, Severity.FatalError, guid));
                }
            }
            catch
            {
                if (msgCatagory != null)
                {
                    APEnvironment.MessageStorage.AddMessage(msgCatagory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(Resources.GenerationErrorMsg, Severity.Error, guid));
                }
            }
            finally
            {
                APEnvironment.Engine.Projects.PrimaryProject.DeselectSVNode(node);
            }
            return bRet;
        }

        private static string GetETCMasterFileName(IDeviceObject devEtcMaster, int netId)
        {
            int dotIndex = APEnvironment.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
            // Returns null when the project path has no usable dot. The caller then passes that
            // null on to generation.
            if (dotIndex < 1)
                return null;

            long timeStamp = ((IMetaObject3)devEtcMaster.MetaObject).TimeStamp;

            foreach (IDeviceObject slave in ETCHelper.GetEtherCATSlaveDevice(devEtcMaster))
            {
                timeStamp += ((IMetaObject3)slave.MetaObject).TimeStamp;
            }

            // The name is the project path up to its last dot followed by
            // "Device.ETC.<netId>.<guid>.<stamp>.etcconfig". It therefore shares the prefix
            // DeleteAllEtherCATMasterFiles matches and carries the GUID DeleteOldFile looks for.
            return APEnvironment.Engine.Projects.PrimaryProject.Path.Substring(0, dotIndex + 1) +
                            string.Format("{0}.{1}.{2}.{3}.{4}", "Device.ETC", netId, devEtcMaster.MetaObject.ObjectGuid, ETCHelper.GetTimeStamp(devEtcMaster), "etcconfig");
        }


        public static void SetETCMasterDirtyWhenLogicalExchangeGVLObjectUpdated(int projectHandle, Guid objectGuid)
        {
            // check if updated object is a logical exchange GVL
            IMetaObject varObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            // Only updates to a logical exchange GVL lead to EtherCAT masters being marked as
            // changed. Anything else returns immediately.
            if (varObj == null || varObj.Object == null)
                return;
            if (!(varObj.Object is ILogicalGVLObject))
                return;
            Guid gvlGuid = new Guid("{7bb2e02b-39dd-46f5-b184-3df239f2f856}");
            TypeGuidAttribute prop = TypeGuidAttribute.FromObject(varObj.Object);
            // Besides implementing ILogicalGVLObject, the object must carry exactly this type
            // GUID; any other type GUID returns without changes.
            if (prop == null || prop.Guid != gvlGuid)
                return;

            // get the controller device of this GVL
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            IDeviceObject deviceController = null;
            // Walks up the parent chain to the first SoftPlcLogic or SoftPlcMotion device.
            // Reaching the root without finding one leaves nothing to mark.
            while (stub != null && stub.ParentObjectGuid != Guid.Empty)
            {
                // get parent
                stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, stub.ParentObjectGuid);
                if (stub != null && typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, stub.ObjectGuid).Object as IDeviceObject;
                    if (dev != null)
                    {
                        int type = dev.DeviceIdentification.Type;
                        if (type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic ||
                            type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcMotion)
                        {
                            deviceController = dev;
                            break;
                        }
                    }
                }
            }

            if (deviceController == null)
                return;

            // find EtherCAT master object and mark it as dirty
            List<IConnector5> masterConns = new List<IConnector5>();
            // Masters are collected from the module trees of all controller connectors into one
            // list.
            foreach (IConnector5 controllerConnectors in deviceController.Connectors)
            {
                IIoModuleIterator it = controllerConnectors.CreateModuleIterator();
                APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(it, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster, masterConns);
            }

            foreach (IConnector5 masterConnector in masterConns)
            {
                // A failure on one master is ignored, and the remaining masters are still
                // processed.
                try
                {
                    // Objects already open for modification are skipped. Others are opened and
                    // stored back unchanged with SetObject, which marks the master as changed.
                    if (!masterConnector.GetDeviceObject().MetaObject.IsToModify)
                    {
                        IMetaObject master = APEnvironment.ObjectMgr.GetObjectToModify(masterConnector.GetDeviceObject().MetaObject);
                        APEnvironment.ObjectMgr.SetObject(master, true, null);
                    }
                }
                catch
                {
                    // ignore
                }
            }
        }

    }
}
