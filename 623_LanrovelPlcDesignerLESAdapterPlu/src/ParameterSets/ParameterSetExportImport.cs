/*
 * Imports and exports parameter sets for LES devices, driven either by the UI or by an argument
 * array from a script. Import reads a parameter file, resolves any mismatch between axis and PLC
 * file types through an axis dialog, and evaluates the file against the device. It then writes the
 * values to the device while the device object is held for modification. Export reads every
 * parameter of each device into pseudo transfers and saves them through the options dialog, or
 * writes one file directly in script mode. Failures are reported through the engine message
 * service and, when an argument array is passed, as status text in one of its slots.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
    using Lanrovel.Engineering.Gui.DataTransfer;
    using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
    using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.PlcDesigner.LESAdapter.Contracts;
    using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
    using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Compiler;
    using System;

    internal class ParameterSetExportImport
    {
        private const string SCRIPT_MSG_CATEGORY = "ScriptMessageCategory";

        /// <summary>
        /// Import a parameter set.
        /// </summary>
        public static void ImportParameterSet(ILesDevice lesDevice)
        {
            //if application should be running, check LanguageModelMgr.IsUpToDate
            if (lesDevice is LesControllerDevice)
            {
                // For controller devices, the primary project's active application must be up to
                // date with the language model; otherwise the user is informed and nothing is
                // imported.
                Guid handle = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
                bool successful;
                if (!((ILanguageModelManager12)SystemInstances.LanguageModelMgr).IsUpToDate(handle, out successful))
                {
                    SystemInstances.Engine.MessageService.Information(Plugin.Properties.Resources.CommandAppNotUpToDate);
                    return;
                }
            }

            //show dialog to select .gdc file
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckPathExists = true;
            openFileDialog.DefaultExt = "gdc";
            openFileDialog.AddExtension = true;
            openFileDialog.Filter = @"GDC|*.gdc";

            // Cancelling the file dialog ends the import quietly.
            if (openFileDialog.ShowDialog(SystemInstances.FrameForm) != DialogResult.OK)
            {
                return;
            }

            // Interactive imports are never silent, so a success message is shown when the file
            // has no invalid or unknown values.
            ImportParameterSet(lesDevice, openFileDialog.FileName, false);
        }

        /// <summary>
        /// Import a paramter set
        /// </summary>
        /// <param name="lesDevice">device of the LES to that the paremeter set should be applied</param>
        public static void ImportParameterSet(ILesDevice lesDevice, string fullFileName, bool silent, string[] importArguments=null)
        {
            // Without a device from the LES there is nothing to evaluate against, so the method
            // returns before any message or status update.
            IDevice device = lesDevice?.GetDeviceFromLes();
            if (device == null) return;
            FileInfo file = new FileInfo(fullFileName);

            try
            {
                IParameterManager parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;
                IParameterFileManager fileManager = APEnvironment.EngineeringSystemProvider.ParameterFileManager;

                if (lesDevice.GetDeviceFromLes() == null)
                {
                    IDeviceObject deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, lesDevice.DeviceObjectGuid).Object as IDeviceObject;
                    SystemInstances.Engine.MessageService.Error(string.Format(Resources.ImportImpossibleMissingLxdFile, deviceObject.MetaObject.Name));
                    // importArguments[3] is a status slot and is only overwritten when the caller
                    // already put some text there; a null or empty slot is left untouched.
                    if (importArguments != null && !string.IsNullOrEmpty(importArguments[3]))
                    {
                        importArguments[3] = "Import Failed";
                    }
                    return;
                }

                IParameterFileInfo fileInfo = fileManager.ReadParameterFile(file);
                IParameterFileDataSet dataSet;

                // The device's own type is compared with the file's type below to decide whether
                // an axis must be chosen.
                bool isPlc = fileManager.GetAxesDeviceType(device) == AxesDeviceType.Plc;

                ParameterAxis axis = ParameterAxis.NotDefined;

                // An axis dialog appears only when the file type and the device type differ: an
                // axes file on a PLC device, or a PLC file on a non-PLC device. In the second case
                // the dialog also shows an extra hint text. When the types match, axis stays
                // NotDefined and the default case below is taken.
                if ((fileInfo.AxesDeviceType == AxesDeviceType.Axes && isPlc) ||
                    (fileInfo.AxesDeviceType == AxesDeviceType.Plc && !isPlc))
                {
                    using (DownloadParameterSetOptionsForm dlgOptions = new DownloadParameterSetOptionsForm())
                    {
                        if (fileInfo.AxesDeviceType == AxesDeviceType.Plc && !isPlc)
                        {
                            dlgOptions.InfoText = Resources.ParameterSetImportSelectFileAxisText;
                        }
                        if (dlgOptions.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
                        {
                            axis = dlgOptions.SelectedAxis;
                        }
                        else
                        {
                            // Cancelling the axis dialog aborts the import before anything is
                            // evaluated or written.
                            return;
                        }

                    }
                }

                // The selected axis becomes the numeric argument to EvaluateParameterFile: AxisA
                // gives 1, AxisB gives 2, and NotDefined or any other value gives 0.
                switch (axis)
                {
                    case ParameterAxis.AxisA:
                        dataSet = fileManager.EvaluateParameterFile(fileInfo, device, false, 1);
                        break;
                    case ParameterAxis.AxisB:
                        dataSet = fileManager.EvaluateParameterFile(fileInfo, device, false, 2);
                        break;
                    //default is "Active Axis"
                    default:
                        dataSet = fileManager.EvaluateParameterFile(fileInfo, device, false, 0);
                        break;

                }
                //if an error occured a message was written to the message window
                if (dataSet == null) return;

                IMetaObject device_metaobj = null;
                // updateonline records that the adapter did not report the device object as being
                // modified before GetObjectToModify was called. Only in that case does the finally
                // block call SetObject with true.
                bool updateonline = false;
                try
                {
                    //set device object to modifiable - start update on device
                    if (!LESAdapter.LES_Adapter.Instance.IsObjectToModify(lesDevice.DeviceObjectGuid))
                    {
                        updateonline = true;
                    }

                    //device object to modify
                    device_metaobj = LESAdapter.LES_Adapter.Instance.GetObjectToModify(SystemInstances.Engine.Projects.PrimaryProject.Handle, lesDevice.DeviceObjectGuid);
                   
                    IDeviceObject deviceObjectModify = (IDeviceObject)device_metaobj.Object;

                    // Only the first parameter set of the evaluated data is checked and written.
                    if ((dataSet.ParameterSets[0].InvalidParameterValues.Count != 0) || (dataSet.ParameterSets[0].UnknownParameterValues.Count != 0))
                    {
                        // When some values are invalid or unknown, the error form lists them.
                        // Confirming still writes all of the set's ParameterValues, cancelling
                        // writes nothing, and neither path shows a success message.
                        ImportParameterSetErrorForm error_form = new ImportParameterSetErrorForm();
                        error_form.Init(fileInfo, dataSet);
                        if (error_form.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
                        {
                            parameterManager.Write(dataSet.ParameterSets[0].ParameterValues, ParameterValueDataSource.Device);
                        }
                    }
                    else
                    {
                        parameterManager.Write(dataSet.ParameterSets[0].ParameterValues, ParameterValueDataSource.Device);

                        // silent only suppresses this success message; error messages are still
                        // shown.
                        if (!silent)
                        {
                            SystemInstances.Engine.MessageService.Information(string.Format(Resources.ParSetImportSuccessfully, dataSet.ParameterSets[0].ParameterValues.Count));
                        }
                    }



                }
                finally
                {
                    // The finally block runs on success, on cancel of the error form, and on
                    // exceptions. It only hands back the object this call opened, and only if
                    // GetObjectToModify returned one.
                    if ((updateonline) && (device_metaobj != null))
                    {
                        //update devcice object online
                        LESAdapter.LES_Adapter.Instance.SetObject(device_metaobj.ObjectGuid, true);
                    }
                }
             
            }
            catch
            {
                // Any exception in the import, including one thrown while a dialog is open,
                // becomes the same generic file-analysis error. It is logged under a fixed source
                // name, and importArguments[3] is set only if it already held text.
                if (importArguments != null && !string.IsNullOrEmpty(importArguments[3]))
                {
                    importArguments[3] = "Import Failed: " + Resources.ErrorAnalyzingParameterSetFile;
                }
                ((IMessageService3)SystemInstances.Engine.MessageService).Error(Resources.ErrorAnalyzingParameterSetFile, "Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSet.ImportParameterSet");
            }
        }
           
        /// <summary>
        /// Export a parameter set.
        /// </summary>
        public static void ExportParameterSets(List<ILesDevice> lesDevices, string[] exportArguments = null)
        {
            // An empty device list returns at once; no dialog is shown.
            if (lesDevices.Count == 0) return;

            IParameterManager parameterManager = APEnvironment.EngineeringSystemProvider.ParameterManager;
            int hProj = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            List<IDevice> devices = new List<IDevice>();
           
            // Maps each pseudo transfer to the device object's name; ipTransferProcess collects
            // the same transfers for the save provider.
            Dictionary<ITransfer, string> devPar = new Dictionary<ITransfer, string>();
            ImportExportPseudoTransferProcess ipTransferProcess = new ImportExportPseudoTransferProcess();

            // Each element must be a LesDevice; any other ILesDevice implementation makes the loop
            // throw an InvalidCastException.
            foreach (LesDevice lesDevice in lesDevices)
            {
                IDeviceObject deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(hProj, lesDevice.DeviceObjectGuid).Object as IDeviceObject;

                // A device that is not loaded yet is opened together with its modules, and the
                // Device property is checked again afterwards.
                if (lesDevice.Device == null)
                {
                    LESAdapter.LES_Adapter.Instance.OpenDeviceWithDeviceModules(lesDevice.DeviceObjectGuid);
                }                            
                          
                // One device that still cannot be loaded aborts the whole export. No dialog opens
                // and no file is written, even for devices already collected, and
                // exportArguments[4] is set only if it already held text.
                if (lesDevice.Device == null)
                {
                    SystemInstances.Engine.MessageService.Error(string.Format(Resources.ExportImpossibleMissingLxdFile, deviceObject.MetaObject.Name));
                    if (exportArguments != null && !string.IsNullOrEmpty(exportArguments[4]))
                    {
                        exportArguments[4] = "Parameter export failed: " + Resources.ExportImpossibleMissingLxdFile;
                    }
                    return;
                }

                // The device is listed for the options dialog even if no read device exists below,
                // in which case it gets no transfer.
                devices.Add(lesDevice.Device);

                List<IParameterValue> list = new List<IParameterValue>();
                IDevice         readDevice   = lesDevice.GetDeviceFromLes();
                if (readDevice != null)
                {
                    // Every parameter is read from the device data source, in the order
                    // GetParameters returns them, and its value is packed into a transfer for
                    // saving.
                    foreach (IParameter p in parameterManager.GetParameters(readDevice))
                    {
                        IParameterResult res = parameterManager.Read(p, ParameterValueDataSource.Device);                   
                        list.Add(res.ParameterValue);
                    }

                    ImportExportPseudoTransfer transfer = new ImportExportPseudoTransfer(lesDevice.Device, new ReadOnlyCollection<IParameterValue>(list));
                    devPar.Add(transfer, deviceObject.MetaObject.Name);
                    ipTransferProcess.AddTransfer(transfer);
                }
            }

            using (UploadParameterSetOptionsForm upDlgOptions = new UploadParameterSetOptionsForm(new ReadOnlyCollection<IDevice>(devices)))
            {

                // A null argument array or a first entry of exactly "CalledByUi" means interactive
                // export; any first entry other than this and "CalledByPythonScript" does nothing.
                if (exportArguments == null || (exportArguments[0].Equals("CalledByUi")))
                {
                    upDlgOptions.ShowDialog(SystemInstances.FrameForm);
                    if (upDlgOptions.DialogResult == DialogResult.OK)
                    {
                        SaveParameterSetProvider saveSetProvider = new SaveParameterSetProvider();
                        // Exactly one transfer is saved as a single file. Zero or several
                        // transfers go through the multi-file call.
                        if (ipTransferProcess.Transfers.Count == 1)
                        {
                            saveSetProvider.SaveParameterFile(ipTransferProcess.Transfers[0],
                                                              upDlgOptions.ParameterSetWriteMode,
                                                              upDlgOptions.Axis,
                                                              SystemInstances.FrameForm,
                                                              null);
                        }
                        else
                        {
                            saveSetProvider.SaveParameterFiles(ipTransferProcess.Transfers,
                                                               upDlgOptions.ParameterSetWriteMode,
                                                               upDlgOptions.Axis,
                                                               SystemInstances.FrameForm,
                                                               null);
                        }
                    }
                }
                else if ((exportArguments[0].Equals("CalledByPythonScript")))
                {

                    try
                    {
                        // Script layout: [1] is the LES device GUID, [2] the write-mode keyword,
                        // [3] the target path and [4] receives status text. A malformed GUID
                        // throws a FormatException, which is caught below and reported in [4].
                        Guid lesDeviceGuid = new Guid(exportArguments[1]);

                        // In script mode the device comes from the GUID argument, not from the
                        // lesDevices list built above, and its parameters are read again.
                        IDevice device =      APEnvironment.LanrovelLesAdapter.GetLesDevice(lesDeviceGuid)?.GetDeviceFromLes();

                        IParameterFileManager fileManager = APEnvironment.EngineeringSystemProvider.ParameterFileManager;
                        List<IParameterValue> list = new List<IParameterValue>();

                        if (device != null)
                        {
                            foreach (IParameter p in parameterManager.GetParameters(device))
                            {
                                IParameterResult res = parameterManager.Read(p, ParameterValueDataSource.Device);
                                list.Add(res.ParameterValue);
                            }
                        }

                       
                        SaveParameterSetProvider saveSetProvider = new SaveParameterSetProvider();

                        FileInfo file = new FileInfo(exportArguments[3]);
                        IParameterSetWriter writer = fileManager.GetParameterSetWriter(ParameterSetFileFormat.Default);

                        // The writer is chosen from the extension with case-sensitive matching:
                        // ".txt", ".xml" and ".csv" select their formats. Anything else, including
                        // ".TXT" or ".gdc", keeps the default writer. A missing extension adds
                        // ".gdc", so "C:\sets\drive1" is written as "C:\sets\drive1.gdc".
                        if (file.Extension == 
                            ".txt")
                        {
                            writer = fileManager.GetParameterSetWriter(ParameterSetFileFormat.Txt);
                        }
                        else if (file.Extension == ".xml")
                        {
                            writer = fileManager.GetParameterSetWriter(ParameterSetFileFormat.Xml);
                        }
                        else if (file.Extension == ".csv")
                        {
                            writer = fileManager.GetParameterSetWriter(ParameterSetFileFormat.Csv);
                        }
                        else if (file.Extension == "")
                        {
                            file = new FileInfo(exportArguments[3] + ".gdc");
                        }
                        

                        ParameterSetWriteMode writeMethod = ParameterSetWriteMode.AllSettings;
                        // The keyword is matched as a case-sensitive substring in this order, so
                        // the first match wins: "all" gives AllSettings, "diff" gives
                        // ChangedSettings, and "settings" gives ActiveSettings. For example,
                        // "diff_all" selects AllSettings. Any other text stops the export with a
                        // failure message in [4].
                        if (exportArguments[2].Contains("all"))
                        {
                            writeMethod = ParameterSetWriteMode.AllSettings;
                        }
                        else if (exportArguments[2].Contains("diff"))
                        {
                            writeMethod = ParameterSetWriteMode.ChangedSettings;
                        }
                        else if (exportArguments[2].Contains("settings"))
                        {
                            writeMethod = ParameterSetWriteMode.ActiveSettings;

                        }
                        else
                        {
                            exportArguments[4] = "Parameter export failed";
                            return;
                        }

                        // The write always uses axis 0 and the freshly read values.
                        fileManager.WriteParameterFile(writer, file, device, 0, writeMethod, list);

                    }
                    catch(Exception ex)
                    {
                        // Any exception in script mode ends up only as its message in
                        // exportArguments[4]; nothing is sent to the message service.
                        exportArguments[4] = "Parameter export failed: " + ex.Message;
                        return;
                    }
                }
            }
        }

    }
}
