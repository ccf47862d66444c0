/*
 * Copies a device's generated easy-UI LPK file to a target path through a single export function
 * whose name is held in ExportEasyUiDesigner. IsFunctionEnabled and ExecuteFunction both accept
 * only that name with exactly one object GUID. IsFunctionEnabled also requires the device
 * description to request LPK creation. ExecuteFunction hands the work to ExportUiDesigner, where
 * the first argument picks the mode. Interactive mode asks for a target in a save dialog and
 * reports problems through the message service. Script mode takes the device GUID and target path
 * from the argument array and writes failure text back into that array.
 */
using Lanrovel.PlcDesigner.Fast.Plugin.UiDesigner;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Fast.Plugin.EasyExportImport
{
    internal class EasyExportImportService : IEasyExportImport
    {
        private const string ExportEasyUiDesigner = "ExportEUI";

        #region IEasyExportImport Members

        public bool IsFunctionEnabled(string functionName, Guid[] objectsGuid)
        {
            // Only a single selected object is accepted; a null array or several GUIDs disable the
            // function.
            if (functionName != ExportEasyUiDesigner || objectsGuid == null || objectsGuid.Length != 1)
            {
                return false;
            }

            ILesDevice device = APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]);

            if (device != null)
            {
                // Enabled only when a device is found and its description asks for an LPK file to
                // be created.
                if (device.DevDescCustomItems.LpkFile.Create)
                {
                    return true;
                }
            }

            return false;
        }

        public bool ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments)
        {
            if (functionName != ExportEasyUiDesigner || objectsGuid == null || objectsGuid.Length != 1)
            {
                return false;
            }

            // Returns true once the name and GUID count pass, even if the export is cancelled or
            // fails; in script mode the outcome is carried in arguments[4].
            ExportUiDesigner(objectsGuid, arguments);

            return true;
        }
        #endregion

        private void ExportUiDesigner(Guid[] objectsGuid, string[] arguments)
        {
            _ = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;
            // The first argument selects the mode: "CalledByUi" opens the dialog,
            // "CalledByPythonScript" runs the batch export, and any other value does nothing.
            if (objectsGuid != null && arguments[0] == "CalledByUi")
            {
                foreach (Guid s in objectsGuid)
                {
                    ILesDevice deviceController = APEnvironment.LanrovelLesAdapter.GetLesDevice(s);
                    // Only controller devices are exported; any other device type is skipped
                    // without a message.
                    var deviceControllerController = deviceController as ILesControllerDevice;
                    if (deviceControllerController != null)
                    {
                        if (deviceControllerController.DevDescCustomItems.LpkFile.Create)
                        {
                            string fileName = UiDesignLpkGenerator.GetPlcProjectEasyUiLpkFileName(deviceControllerController.DeviceObjectGuid);
                            // The generated file must already exist on disk; otherwise the user is
                            // told it has not been created yet.
                            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                            {
                                var sfd = new SaveFileDialog
                                {
                                    DefaultExt = @"easyuilpk",
                                    Filter = Properties.Resources.ExportEasyUiLpkFileFilter,
                                    Title = Properties.Resources.ExportEasyUiLpkFileTitle,
                                    FileName = (new FileInfo(fileName)).Name
                                };
                                if (sfd.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
                                {
                                    // Saving onto the source path is skipped, because the delete
                                    // below would otherwise remove the source before copying it.
                                    if (sfd.FileName != fileName)
                                    {
                                        try
                                        {
                                            // File.Copy without the overwrite flag throws when the
                                            // target exists, so an existing target is deleted
                                            // first.
                                            if (File.Exists(sfd.FileName))
                                            {
                                                File.Delete(sfd.FileName);
                                            }
                                            File.Copy(fileName, sfd.FileName);
                                        }
                                        catch (Exception ex)
                                        {
                                            SystemInstances.Engine.MessageService.Error(string.Format(Properties.Resources.ErrorCopyFile, fileName, ex.Message));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                SystemInstances.Engine.MessageService.Information(Properties.Resources.CommandUiLpkFileNotCreatedYet);
                            }
                        }
                    }
                }
            }
            // called by batch mode
            else if (arguments[0] == "CalledByPythonScript")
            {
                FileInfo fileInfo = new FileInfo(arguments[3]);
                // A target without an extension gets the default one, so "out" becomes
                // "out.easyuilpk"; the array is changed in place, so the caller sees the final
                // path.
                if (fileInfo.Extension == "")
                {
                    arguments[3] = arguments[3] + ".easyuilpk";
                }
                // arguments[1] must hold a GUID string, otherwise the Guid constructor throws
                // FormatException.
                Guid deviceControllerGuid = new Guid(arguments[1]);
                // A null result means there is no LPK file name for this device, and the failure
                // is reported by writing text into arguments[4].
                if (UiDesignLpkGenerator.GetPlcProjectEasyUiLpkFileName(deviceControllerGuid) == null)
                {
                    arguments[4] = "EasyUi export failed:" + Properties.Resources.ErrorCopyFile;
                    return;
                }
                string fileName = UiDesignLpkGenerator.GetPlcProjectEasyUiLpkFileName(deviceControllerGuid);
                try
                {
                    if (File.Exists(arguments[3]))
                    {
                        File.Delete(arguments[3]);
                    }
                    File.Copy(fileName, arguments[3]);
                    // The copy is checked by the target's existence, and a missing target is
                    // reported in arguments[4].
                    if (!File.Exists(arguments[3]))
                    {
                        arguments[4] = "EasyUi export failed: " + Properties.Resources.ErrorCopyFile;
                    }
                }
                catch (Exception ex)
                {
                    // In script mode a copy error is written to arguments[4] and also shown
                    // through the message service.
                    arguments[4] = "EasyUi export failed:" + Properties.Resources.ErrorCopyFile;
                    SystemInstances.Engine.MessageService.Error(string.Format(Properties.Resources.ErrorCopyFile, fileName, ex.Message));
                }
            }
        }
    }
}
