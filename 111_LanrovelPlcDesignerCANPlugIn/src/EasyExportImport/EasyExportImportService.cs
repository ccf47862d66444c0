/*
 * Exports an EDS file for one selected device when the function name is "ExportEds".
 * IsFunctionEnabled and ExportEds apply the same first checks: exactly one GUID, a device object
 * readable from the primary project, and a template EDS reference among the device's additional
 * files. ExportEds then also needs the template file on disk, a controller device in the LES
 * adapter and a passing creation check. A default name, possibly rebuilt by
 * GetFileNameWithoutExtension, seeds a save dialog; script callers pass the target path in
 * arguments[3] instead. EdsFileCreate then writes the file from the template.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.CAN.PlugIn;
using Lanrovel.PlcDesigner.CAN.PlugIn.Properties;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.CAN.PlugIn.EasyExportImport
{
    class EasyExportImportService : IEasyExportImport
    {
        private const string ExportCanEds = "ExportEds";
        /// <summary>
        /// OR-ed into the product code in GetFileNameWithoutExtension, so bit 12 is always set in
        /// the code used for the file name and the TA number.
        /// </summary>
        private const uint CAN_SLAVE_INTERFACE_TO_FIELD_BUS_MASK = 0x1000;

        /// <summary>
        /// Gives false for any other function name, a null or multi-element GUID array, an object
        /// that isn't a readable device, or a template entry that isn't an
        /// IRepositoryFileReference2.
        /// </summary>
        public bool IsFunctionEnabled(string functionName, Guid[] objectsGuid)
        {
            if (functionName != ExportCanEds || objectsGuid == null || objectsGuid.Length != 1)
            {
                return false;
            }

            var devObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectsGuid[0])?.Object as IDeviceObject;

            if (devObj == null)
            {
                return false;
            }

            return devObj.DeviceInfo.AdditionalFiles["TemplateEdsFile"] is IRepositoryFileReference2;
        }

        /// <summary>
        /// Returns true for every call with the export name, even when ExportEds leaves early
        /// without writing anything.
        /// </summary>
        public bool ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments)
        {
            if (functionName != ExportCanEds)
            {
                return false;
            }

            ExportEds(objectsGuid, arguments);
            return true;
        }

        private void ExportEds(Guid[] objectsGuid, string[] arguments)
        {
            if (objectsGuid == null || objectsGuid.Length != 1)
            {
                return;
            }

            var devObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectsGuid[0])?.Object as IDeviceObject;

            if (devObj == null)
            {
                return;
            }

            if (!(devObj.DeviceInfo.AdditionalFiles["TemplateEdsFile"] is IRepositoryFileReference2 edsFileObject))
            {
                return;
            }

            if (!File.Exists(edsFileObject.GetFilePath))
            {
                return;
            }

            // Only controller devices are exported; IsFunctionEnabled doesn't check this, so the
            // function can look enabled and still do nothing.
            if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(devObj.MetaObject.ObjectGuid) is ILesControllerDevice))
            {
                return;
            }

            if (!APEnvironment.LanrovelCan.EdsFileCreationIsPossible(devObj.MetaObject.ObjectGuid))
            {
                APEnvironment.Engine.MessageService.Information(Resources.CommandEdsFileNotCreatedYet);
                return;
            }

            string fileName = devObj.MetaObject.Name + ".eds";
            // A null result here makes the name builder throw inside its own try, report the error
            // and return null, so the default name is kept.
            var rootHierarchy = APEnvironment.ObjectMgr.GetObjectToRead(devObj.MetaObject.ProjectHandle, devObj.MetaObject.ObjectGuid)?.Object as IDeviceObject;
            string customFilename = GetFileNameWithoutExtension(rootHierarchy);

            // Example: a device named Slave1 gets Slave1.eds, while a built stem such as
            // P101101_7_0x00020503 gives Eds_P101101_7_0x00020503.eds.
            if (!string.IsNullOrEmpty(customFilename))
            {
                fileName = "Eds_" + customFilename + ".eds";
            }

            // arguments needs at least one element; the script branch also reads arguments[3] as
            // the target path and uses arguments[4] as the error-text slot. Any other first
            // argument exports nothing.
            if (arguments[0] == "CalledByUi")
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    DefaultExt = "eds",
                    Filter = Resources.ExportEdsFileFilter,
                    Title = Resources.ExportEdsDescription,
                    FileName = fileName
                };

                if (saveFileDialog.ShowDialog(SystemInstances.FrameForm) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    // The dialog has already confirmed overwriting, so an existing file is removed
                    // before the export writes to that path.
                    if (File.Exists(saveFileDialog.FileName))
                    {
                        File.Delete(saveFileDialog.FileName);
                    }

                    string errorEDS = null;
                    if (!APEnvironment.LanrovelCan.EdsFileCreate(devObj.MetaObject.ObjectGuid, edsFileObject.GetFilePath, saveFileDialog.FileName, ref errorEDS))
                    {
                        APEnvironment.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, errorEDS));
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, saveFileDialog.FileName, ex.Message));
                }
            }
            else if (arguments[0] == "CalledByPythonScript")
            {
                FileInfo file = new FileInfo(arguments[3]);
                // FileInfo.Extension is empty when the last path segment has no dot, so
                // "out\slave" becomes "out\slave.eds" while "slave.txt" is kept as given.
                if (file.Extension == "")
                {
                    // Always save as .eds and thats why we add this here (this can be also done afterwards inside the python script manually)
                    arguments[3] = String.Concat(arguments[3], ".eds");
                }
                try
                {
                    // Prevent possible overwrite issues
                    if (File.Exists(arguments[3]))
                        File.Delete(arguments[3]);

                    // Error text is written into arguments[4], which the caller still holds
                    // because it passed the same array.
                    APEnvironment.LanrovelCan.EdsFileCreate(devObj.MetaObject.ObjectGuid, edsFileObject.GetFilePath, arguments[3], ref arguments[4]);
                }
                catch (Exception)
                {
                    arguments[4] = "EDS export failed:" + Resources.ErrorCopyFile;
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds a stem from the controller's LPK prefix, six product-code bits, the TA number and
        /// a hex version block. A non-controller device, a firmware version string that Version
        /// can't parse, or any other exception is shown as an error and yields null.
        /// </summary>
        private static string GetFileNameWithoutExtension(IDeviceObject devObjPlc)
        {
            try
            {
                //Get PLC device
                if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) is ILesControllerDevice lesPlcDevice))
                {
                    throw new Exception("No LesControllerDevice");
                }

                uint productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(devObjPlc) | CAN_SLAVE_INTERFACE_TO_FIELD_BUS_MASK;
                var version = new Version(lesPlcDevice.DevDescCustomItems.FirmwareVersion);
                var productCodeEditor = lesPlcDevice.DevDescCustomItems.ProductCodeTAEditor;
                string fileName = lesPlcDevice.DevDescCustomItems.LpkFile.PrefixLpkFileName;
                uint mask = 0x8000;

                // Appends bits 15 down to 10, most significant first; because bit 12 is forced on,
                // the fourth digit is always 1. Example: 0xA400 | 0x1000 = 0xB400 gives "101101".
                for (int z = 0; z < 6; z++)
                {
                    if ((productCode & mask) != 0)
                    {
                        fileName += "1";
                    }
                    else
                    {
                        fileName += "0";
                    }
                    mask >>= 1;
                }

                var taNumber = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCode);
                var taVersion = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(devObjPlc);

                // Major is padded to four hex digits, Minor and taVersion to two each: firmware
                // "2.5" with taVersion 3 gives "0x00020503".
                fileName = $"{fileName}_{taNumber}_0x{version.Major:X04}{version.Minor:X02}{taVersion:X02}";

                return fileName;
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(string.Format("An error occured in method LpkGenerator.GetPlcProjectLpkFileName\n\nError Message:\n{0}", ex.Message));
            }
            return null;
        }
    }
}
