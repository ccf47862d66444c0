/*
 * Implements the "ExportEsi" function, which is offered for exactly one selected device that has a
 * standard or motion ESI template. Running it copies the ESI files already generated beside the
 * project file into a target folder. From the UI it asks for the folder per device and remembers
 * the last choice in a static field shared by all instances. From a script it takes a device GUID
 * and a target file name from the arguments. GetEsiFileNames finds the files by project name and
 * device GUID, and CopyAllEsiFiles renames each copy.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System.IO;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EasyExportImport
{
    class EasyExportImportService : IEasyExportImport
    {
        private const string EXPORT_ETHER_CAT_ESI = "ExportEsi";
        /// <summary>
        /// Last folder picked in the UI path; it starts empty and is reused as the dialog's start
        /// folder only while it still exists.
        /// </summary>
        private static string _stLastPathEsiFiles = string.Empty;

        #region IEasyExportImport Members

        /// <summary>
        /// Requires the function name, a single GUID, an object readable in the primary project,
        /// and a device object whose additional files hold either template as a repository file
        /// reference; any other case returns false.
        /// </summary>
        public bool IsFunctionEnabled(string functionName, Guid[] objectsGuid)
        {
            if (functionName != EasyExportImportService.EXPORT_ETHER_CAT_ESI || objectsGuid == null || objectsGuid.Length != 1)
            {
                return false;
            }

            IObject devicePlc = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectsGuid[0])?.Object;
            if (devicePlc == null)
            {
                return false;
            }

            IDeviceObject devObjPlc = devicePlc as IDeviceObject;
            if (devObjPlc == null)
            {
                return false;
            }

            return  (devObjPlc.DeviceInfo.AdditionalFiles["TemplateEsiFile"] is IRepositoryFileReference2 ||
                    devObjPlc.DeviceInfo.AdditionalFiles["TemplateEsiFileMotion"] is IRepositoryFileReference2);
        }

        /// <summary>
        /// Returns true for ExportEsi whatever the export outcome, since failures are reported
        /// through the message service or arguments[4] rather than through the return value.
        /// </summary>
        public bool ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments)
        {
            if (functionName != EasyExportImportService.EXPORT_ETHER_CAT_ESI)
            {
                return false;
            }
            this.ExportEsi(objectsGuid,arguments);
            return true;
        }

        private void ExportEsi(Guid[] objectsGuid, string[] arguments)
        {
            // arguments[0] selects the mode; a first argument matching neither mode does nothing.
            if (objectsGuid != null && arguments[0] == "CalledByUi")
            {
                foreach (Guid guidDevice in objectsGuid)
                {
                    ILesControllerDevice controllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidDevice) as ILesControllerDevice;
                    // Only controller devices whose LpkFile.Create flag is set are exported; other
                    // devices are skipped without a message.
                    if (controllerDevice != null && controllerDevice.DevDescCustomItems.LpkFile.Create)
                    {
                        string[] existingEsiFiles = GetEsiFileNames(guidDevice);
                        if (existingEsiFiles != null && existingEsiFiles.Length > 0)
                        {
                            // show FolderBrowserDialog for selecting path and opening files
                            var selectPathDialog = new FolderBrowserDialog();
                            if (Directory.Exists(_stLastPathEsiFiles))
                            {
                                selectPathDialog.SelectedPath = _stLastPathEsiFiles;
                            }

                            // Cancelling the dialog returns at once, so devices later in the array
                            // are not exported.
                            if (selectPathDialog.ShowDialog(PELTELOR.ElreVia.Core.SystemInstances.FrameForm) != DialogResult.OK)
                            {
                                return;
                            }

                            _stLastPathEsiFiles = selectPathDialog.SelectedPath;
                            // copy esi files into the selected folder
                            CopyAllEsiFiles(existingEsiFiles, _stLastPathEsiFiles);
                        }
                        else
                        {
                            PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Information(Resources.CommandEsiFileNotCreatedYet);
                        }
                    }
                }
            }
            else if (arguments[0] == "CalledByPythonScript")
            {
                // arguments[3] is the target file path, and the extension check reads it before
                // any change: e.g. C:\out\dev becomes C:\out\dev.xml, which later yields the
                // folder C:\out and the prefix dev_.
                FileInfo fi = new FileInfo(arguments[3]);
                if (fi.Extension != ".xml")
                {
                    arguments[3] += ".xml";
                }
                //read as Guid directly
                Guid guidDevice = new Guid(arguments[1]);

                string[] existingEsiFiles = GetEsiFileNames(guidDevice);
                if (existingEsiFiles != null && existingEsiFiles.Length > 0)
                {
                    string selectedPath = Path.GetDirectoryName(arguments[3]);
                    string fileName = Path.GetFileNameWithoutExtension(arguments[3]) + "_";

                    CopyAllEsiFiles(existingEsiFiles, selectedPath, fileName);
                }
                else
                {
                    // Writes the failure text into arguments[4], so the script caller can read it
                    // from the array it passed in.
                    arguments[4] = "EtherCat device description export failed: " + Resources.CommandEsiFileNotCreatedYet;
                    PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Information(Resources.CommandEsiFileNotCreatedYet);
                }
            }
        }

        /// <summary>
        /// Finds files in the project's folder named project.GUID.anything.extension, where the
        /// extension is the internal ESI one; e.g. project Machine.project and GUID G give the
        /// filter Machine.G.*.ext. Returns null when the project file name has no dot, or only a
        /// leading one, or when the folder is unknown; otherwise it returns an array that may be
        /// empty.
        /// </summary>
        private string[] GetEsiFileNames(Guid objectGuid)
        {
            // determine all base esi files for the containing project
            string[] baseProjectFileName = null;
            FileInfo fiProject = new FileInfo(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Path);

            int pos = fiProject.Name.LastIndexOf('.');
            if (pos < 1)
            {
                return null;
            }

            string projectWithoutExtension = fiProject.Name.Substring(0, pos);
            string filter = string.Format("{0}.{1}.*.{2}", projectWithoutExtension, objectGuid.ToString(), APEnvironment.LanrovelEtherCat.EsiFileNameExtensionIntern);
            if (fiProject.DirectoryName != null)
            {
                baseProjectFileName = Directory.GetFiles(fiProject.DirectoryName, filter);
            }

            return baseProjectFileName;
        }
        /// <summary>
        /// Copies each file to selectedPath under fileName plus the last two dot-separated parts of
        /// its name without extension; e.g. A.B.C.D with prefix dev_ becomes dev_B.C.
        /// </summary>
        private void CopyAllEsiFiles(string[] existingEsiFiles, string selectedPath, string fileName = "")
        {
            foreach (string esiFileToExport in existingEsiFiles)
            {
                string file = Path.GetFileNameWithoutExtension(esiFileToExport);

                if (file != null)
                {
                    string[] split = file.Split('.');
                    string name = fileName + split[split.Length - 2] + "." + split[split.Length - 1];

                    string fullpath = Path.Combine(selectedPath, name);
                    // An existing target is deleted first because File.Copy without overwrite
                    // would throw; an error on one file is reported and the remaining files are
                    // still copied.
                    try
                    {
                        if (File.Exists(fullpath))
                        {
                            File.Delete(fullpath);
                        }

                        File.Copy(esiFileToExport, fullpath);
                    }
                    catch (Exception ex)
                    {
                        PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(string.Format(Properties.Resources.ErrorCopyFile, fullpath, ex.Message));
                    }
                }
            }
        }
        
        #endregion IEasyExportImport Members
    }
}
