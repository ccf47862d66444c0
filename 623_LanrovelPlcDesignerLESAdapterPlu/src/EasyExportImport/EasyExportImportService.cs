/*
 * Decides which export functions are offered for the selected objects and runs them.
 * IsFunctionEnabled and ExecuteFunction switch on the same name constants, but ExportLdaLfl has
 * only an enabling case, so ExecuteFunction returns false for it as for any unknown name. The
 * export methods use arguments[0] to pick a mode. "CalledByUi" loops over the selection and asks
 * for a target with a SaveFileDialog. "CalledByPythonScript" takes the device guid from
 * arguments[1] and the target path from arguments[3], and writes failure text into arguments[4]
 * for the caller to read back from the same array.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.EasyExportImport
{
    class EasyExportImportService : IEasyExportImport
    {
        /// <summary>
        /// Function names shared by both switches; a name not listed here is never enabled and
        /// never executed.
        /// </summary>
        const string EXPORT_LDA_LFL = "ExportLdaLfl";
        const string EXPORT_LDA = "ExportLda";
        const string EXPORT_LFL = "ExportLfl";
        const string EXPORT_PARAMETER = "ExportParameter";
        const string EXPORT_LPK = "ExportLpk";

        /// <summary>
        /// Each case applies its own selection rule: ExportParameter accepts any number of objects,
        /// while all the others require exactly one.
        /// </summary>
        public bool IsFunctionEnabled(string functionName, Guid[] objectsGuid)
        {
            // A null selection disables every function, including ExportParameter, which would
            // otherwise accept any number of objects.
            if (objectsGuid == null)
                return false;

            switch (functionName)
            {
                case EXPORT_LDA_LFL:
                    if (objectsGuid.Length != 1)
                        return false;

                    // Unlike the other cases, this reads the project object itself rather than an
                    // LES device. It enables the function only for the two soft PLC device type
                    // numbers.
                    IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectsGuid[0])?.Object as IDeviceObject;
                    if (deviceObject == null) return false;
                    return deviceObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic || deviceObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcMotion;

                case EXPORT_LDA:
                    if (objectsGuid.Length != 1)
                        return false;

                    // ExportLda needs exactly one controller device whose description asks for an
                    // LPK file. ExportLfl below is its complement, so for a single controller
                    // exactly one of the two is enabled.
                    ILesControllerDevice lesDeviceLda = APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]) as ILesControllerDevice;
                    if (lesDeviceLda == null)
                        return false;

                    return lesDeviceLda.DevDescCustomItems.LpkFile.Create;

                case EXPORT_LFL:
                    if (objectsGuid.Length != 1)
                        return false;

                    ILesControllerDevice lesDeviceLfl = APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]) as ILesControllerDevice;
                    if (lesDeviceLfl == null)
                        return false;

                    return lesDeviceLfl.DevDescCustomItems.LpkFile.Create == false;

                case EXPORT_PARAMETER:
                    // Enabled as soon as any selected object is an LES device with parameter set
                    // export; an empty array yields false.
                    foreach (Guid guid in objectsGuid)
                    {
                        ILesDevice dev = APEnvironment.LanrovelLesAdapter.GetLesDevice(guid);
                        if (dev != null && dev.DevDescCustomItems.ExportImportParameterSet)
                            return true;
                    }
                    return false;

                case EXPORT_LPK:
                    if (objectsGuid.Length != 1)
                        return false;

                    // Any LES device qualifies here, not only controller devices as for ExportLda,
                    // though both test the same LpkFile.Create flag.
                    ILesDevice deviceLpk = APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]);
                    if (deviceLpk == null)
                        return false;

                    return deviceLpk.DevDescCustomItems.LpkFile.Create;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Component guid passed to ComponentManager to create the command that ExportLfl delegates
        /// to.
        /// </summary>
        readonly Guid guidExportLorlaTixLoaderFileCommand= new Guid("{4037B79A-F0DF-4BCB-B60A-740C6E41A17F}");

        public bool ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments)
        {
            // Every known function returns true once its method has run, whatever the export
            // itself achieved. The export methods report their own failures through the message
            // service or arguments[4].
            switch (functionName)
            {
                case EXPORT_LDA:
                    ExportLda(objectsGuid, arguments);
                    return true;

                case EXPORT_LFL:
                    ExportLfl(arguments);
                    return true;

                case EXPORT_PARAMETER:
                    // Applies the same filter as IsFunctionEnabled, so only devices with parameter
                    // set export are passed on; with none, ExportParameterSets is not called.
                    List<ILesDevice> devices = new List<ILesDevice>();
                    foreach (Guid guid in objectsGuid)
                    {
                        ILesDevice dev = APEnvironment.LanrovelLesAdapter.GetLesDevice(guid);
                        if (dev != null && dev.DevDescCustomItems.ExportImportParameterSet)
                            devices.Add(dev);
                    }

                    if (devices.Count > 0)
                        ParameterSetExportImport.ExportParameterSets(devices, arguments);
                    return true;

                case EXPORT_LPK:
                    ExportLpkFile(objectsGuid, arguments);
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Copies an LPK file that already exists for the device to a chosen target. It does not
        /// create the file, and it reports when the file is not there yet.
        /// </summary>
        private void ExportLpkFile(Guid[] objectsGuid, string[] arguments)
        {
            if (objectsGuid != null && arguments[0] == "CalledByUi")
            {
                // Each qualifying controller in the selection gets its own save dialog, one after
                // another.
                foreach (Guid objGuid in objectsGuid)
                {
                    LesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(objGuid) as LesControllerDevice;
                    if (lesControllerDevice != null && lesControllerDevice.DevDescCustomItems.LpkFile.Create)
                    {
                        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, objGuid)?.Object as IDeviceObject;
                        if (deviceObject != null)
                        {
                            string fileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(lesControllerDevice.DeviceObjectGuid);
                            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                            {
                                SaveFileDialog dlg = new SaveFileDialog()
                                {
                                    DefaultExt = "lpk",
                                    Filter = Resources.ExportLpkFileFilter,
                                    Title = Resources.ExportTaDescription,
                                    FileName = LpkGenerator.GetFileNameExtern(deviceObject)
                                };
                                if (dlg.ShowDialog(SystemInstances.FrameForm) == System.Windows.Forms.DialogResult.OK)
                                {
                                    try
                                    {
                                        // File.Copy without the overwrite flag throws if the
                                        // target exists, so an existing target is deleted before
                                        // copying.
                                        if (File.Exists(dlg.FileName)) File.Delete(dlg.FileName);
                                        File.Copy(fileName, dlg.FileName);
                                    }
                                    catch (Exception e)
                                    {
                                        SystemInstances.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, fileName, e.Message));
                                    }
                                }
                            }
                            else
                            {
                                SystemInstances.Engine.MessageService.Information(Resources.CommandLpkFileNotCreatedYet);
                            }
                        }
                    }
                }
            }
            else if (arguments[0] == "CalledByPythonScript")
            {
                // Appends a default extension only when the target has none: "out/dev" becomes
                // "out/dev.lpk", while "out/dev.bin" is kept as given.
                FileInfo fI = new FileInfo(arguments[3]);
                if (fI.Extension == "")
                    arguments[3] = arguments[3] + ".lpk";

                // The Guid constructor throws on a malformed arguments[1]; that exception is not
                // caught here.
                Guid curDevGuid = new Guid(arguments[1]);
                // A null file name is reported through arguments[4]. An empty name or missing
                // file is reported further down.
                if (APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(curDevGuid) == null)
                {
                    arguments[4] = "Device description export failed - generate Code first";
                    return;
                }

                // The file name is looked up a second time and may still be empty, which the check
                // below handles.
                string fileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(curDevGuid);
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    try
                    {
                        // Same delete-then-copy order as in UI mode. A copy failure sets
                        // arguments[4] and also shows an error message.
                        if (File.Exists(arguments[3])) File.Delete(arguments[3]);
                        File.Copy(fileName, arguments[3]);
                    }
                    catch (Exception e)
                    {
                        arguments[4] = "Device description export failed";
                        SystemInstances.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, fileName, e.Message));
                    }
                }
                else
                {
                    arguments[4] = "Device description export failed - generate Code first";
                    SystemInstances.Engine.MessageService.Information(Resources.CommandLpkFileNotCreatedYet);
                }
            }
        }

        /// <summary>
        /// Writes the device application file through LdaGenerator. The LPK file only gates the
        /// export: in UI mode a missing one triggers code generation, and its path appears in error
        /// messages.
        /// </summary>
        private void ExportLda(Guid[] objectsGuid, string[] arguments)
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            if (objectsGuid != null && arguments[0] == "CalledByUi")
            {
                foreach (Guid objGuid in objectsGuid)
                {
                    LesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(objGuid) as LesControllerDevice;
                    if (lesControllerDevice != null && lesControllerDevice.DevDescCustomItems.LpkFile.Create)
                    {
                        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, objGuid)?.Object as IDeviceObject;
                        if (deviceObject != null)
                        {
                            string fileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(lesControllerDevice.DeviceObjectGuid);
                            // A known name whose file does not exist yet triggers code generation
                            // for the active application. The existence check below then decides
                            // whether the dialog is shown.
                            if (!string.IsNullOrEmpty(fileName) && !File.Exists(fileName))
                            {
                                Guid ActiveApp = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
                                SystemInstances.LanguageModelMgr.GenerateCode(ActiveApp, false, true);
                            }
                            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                            {
                                SaveFileDialog dlg = new SaveFileDialog()
                                {
                                    DefaultExt = "lda",
                                    Filter = Resources.ExportLdaFileFilter,
                                    Title = Resources.ExportLdaDescription,
                                    FileName = LdaGenerator.GetFileNameExtern(deviceObject)
                                };
                                if (dlg.ShowDialog(SystemInstances.FrameForm) == System.Windows.Forms.DialogResult.OK)
                                {
                                    try
                                    {
                                        // The target is removed before LdaGenerator.CreateFiles
                                        // writes it. A false result from CreateFiles only produces
                                        // an error message, and the handler below covers
                                        // exceptions.
                                        if (File.Exists(dlg.FileName)) File.Delete(dlg.FileName);

                                        if (!LdaGenerator.CreateFiles(lesControllerDevice.DeviceObjectGuid, dlg.FileName))
                                            SystemInstances.Engine.MessageService.Error("Device application export failed");
                                    }
                                    catch (Exception e)
                                    {
                                        SystemInstances.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, fileName, e.Message));
                                    }
                                }
                            }
                            else
                            {
                                SystemInstances.Engine.MessageService.Information(Resources.CommandLpkFileNotCreatedYet);
                            }
                        }
                    }
                }
            }
            else if (arguments[0] == "CalledByPythonScript")
            {
                // Appends ".lda" when the target has no extension, as the LPK export does with
                // ".lpk".
                FileInfo fI = new FileInfo(arguments[3]);
                if (fI.Extension == "")
                    arguments[3] = arguments[3] + ".lda";

                Guid curDevGuid = new Guid(arguments[1]);
                // Script mode stops only when the LPK file name is null. Unlike UI mode, it
                // neither checks that the file exists nor generates code before calling
                // CreateFiles.
                if (APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(curDevGuid) == null)
                {
                    arguments[4] = "Device application export failed";
                    return;
                }

                string fileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(curDevGuid);
                try
                {
                    if (File.Exists(arguments[3])) File.Delete(arguments[3]);
                    // A false result from CreateFiles is reported only through arguments[4],
                    // without a message in the designer.
                    if (!LdaGenerator.CreateFiles(curDevGuid, arguments[3])) arguments[4] = "Device application export failed";
                }
                catch (Exception e)
                {
                    arguments[4] = "Device application export failed: " + Resources.ErrorCopyFile;
                    SystemInstances.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, fileName, e.Message));
                }
            }
        }

        /// <summary>
        /// Delegates to the standard command created from guidExportLorlaTixLoaderFileCommand. UI
        /// mode passes an empty argument list and script mode forwards the whole array. If the
        /// component cannot be created, nothing happens.
        /// </summary>
        private void ExportLfl(string[] arguments)
        {
            IStandardCommand cmdLfl = ComponentManager.Singleton.CreateInstance<IStandardCommand>(guidExportLorlaTixLoaderFileCommand);
            if (arguments[0] == "CalledByUi")
            {
                if (cmdLfl != null)
                {
                    cmdLfl.ExecuteBatch(new string[0]);
                }
            }
            else if (arguments[0] == "CalledByPythonScript")
            {
                if (cmdLfl != null)
                {
                    // The whole array, including the mode marker in arguments[0], is handed to the
                    // command.
                    cmdLfl.ExecuteBatch(arguments);
                }
            } 
        }
    }
}
