using System;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.LdaGenerator;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.Properties;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.EasyExportImport
{
    /// <summary>
    /// IEasyExportImport implementation. It provides the interace between the ElreVia Easy Export Import AddIn and
    /// the central Pyhton script.
    /// </summary>
    class EasyExportImportService : IEasyExportImport
    {
        //LDA
        private const string EXPORT_LDA = "ExportLda";
        /// <summary>
        /// Extension without the dot; SaveFileDialog.DefaultExt and GetFileName both expect this
        /// form.
        /// </summary>
        private const string LdaFileNameExtension = "lda";

        /// <summary>
        /// Determines if a certain function which can be executed in the context of the Eeasy Export Import AddIn is currently 
        /// enabled.
        /// </summary>
        /// <param name="functionName">The name of the function.</param>
        /// <param name="objectsGuid">The GUIDs of the objects on which to check enablement.</param>
        /// <returns>True if the function is enabled, otherwise false.</returns>
        public bool IsFunctionEnabled(string functionName, Guid[] objectsGuid)
        {
            // A null selection disables every function, so callers can pass whatever selection the
            // host reports.
            if (objectsGuid == null)
            {
                return false;
            }

            if (functionName == EXPORT_LDA)
            {
                // Export works on exactly one controller; zero or several selected objects keep
                // the function disabled.
                if (objectsGuid.Length != 1)
                {   //Lda export with multi selection is not available
                    return false;
                }              
                // The cast yields null for devices that are not controllers, which then fall
                // through to disabled.
                var ilesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]) as ILesControllerDevice;

                if (ilesControllerDevice == null)
                {
                    return false;
                }
                // The device description decides per controller whether this export is offered at
                // all.
                return ilesControllerDevice.DevDescCustomItems.LdaFileForIsmPlc;
            }
            return false;
        }

        /// <summary>
        /// Executes the function with the givern name and the given arguments.
        /// </summary>
        /// <param name="functionName">The name of the function.</param>
        /// <param name="objectsGuid">The GUIDs of the objects on which to call the function.</param>
        /// <param name="arguments">The arguments passed to the function.</param>
        /// <returns>True if function is successfully executed, otherwise false.</returns>
        public bool ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments)
        {
            // Returns true for every ExportLda call, even when the export fails; failures reach
            // the user through messages or through arguments[4].
            if (functionName == EXPORT_LDA)
            {
                ExportLda(objectsGuid, arguments);
                return true;
            }
            return false;
        }

        private void ExportLda(Guid[] objectsGuid, string[] arguments)
        {
            var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // arguments must hold at least one element, or indexing arguments[0] throws before
            // either branch is chosen.
            if (objectsGuid != null && arguments[0] == "CalledByUi")
            {
                //called from the shell UI
                foreach(Guid devGuid in objectsGuid)
                {
                    var ilesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(devGuid) as ILesControllerDevice;
                    if (ilesControllerDevice != null && ilesControllerDevice.DevDescCustomItems.LdaFileForIsmPlc)
                    {
                        var objHandle = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, devGuid);
                        var devPlc = objHandle?.Object as IDeviceObject;
                        if (devPlc != null)
                        {
                            // Only apps[0] is checked for being up to date, so with several
                            // applications the rest are not looked at.
                            var apps = APEnvironment.LanrovelUtilities.Application.GetApplications(devPlc.MetaObject.ObjectGuid);
                            if(apps == null || apps.Count == 0)
                            {
                                APEnvironment.Engine.MessageService.Information(Resources.ExportLdaGenerateCode);
                                // Returns instead of continuing, so the remaining selected devices
                                // are not exported once one has no application.
                                return;
                            }
                            bool upToDate;
                            // The returned flag is what gates the export; the out value upToDate
                            // is not read.
                            var uptodate = APEnvironment.LanguageModelMgr.IsUpToDate(apps[0].ApplicationGuid, out upToDate);
                            if (uptodate)
                            {
                                SaveFileDialog saveFileDialog = new SaveFileDialog
                                {
                                    DefaultExt = LdaFileNameExtension,
                                    Filter = Resources.ExportLdaFileFilter,
                                    Title = Resources.ExportLdaDescription,
                                    FileName = GetFileName(devPlc),
                                };

                                DialogResult result = saveFileDialog.ShowDialog(APEnvironment.FrameForm);
                                if (result == DialogResult.OK)
                                {
                                    //delete the file if it already exists.(save only possible with action replace)
                                    //if file doesn't exist, the delete method does nothing.
                                    try
                                    {
                                        // Any existing file is removed first so the generator
                                        // writes a new file rather than joining an old one.
                                        if (File.Exists(saveFileDialog.FileName))
                                        {
                                            File.Delete(saveFileDialog.FileName);
                                        }

                                        string exceptionString = "";
                                        // CreateFiles reports failure through its return value and
                                        // exceptionString; thrown exceptions are handled by the
                                        // catch below.
                                        if(!LdaGenerator.LdaGenerator.CreateFiles(ilesControllerDevice.DeviceObjectGuid, saveFileDialog.FileName, ref exceptionString)) 
                                        {
                                            APEnvironment.Engine.MessageService.Error(
                                            string.Format(Resources.ExportLdaErrorException, exceptionString));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        APEnvironment.Engine.MessageService.Error(
                                            string.Format(Resources.ExportLdaErrorException, ex.Message));
                                    }
                                }
                            }
                            else
                            {
                                APEnvironment.Engine.MessageService.Information(Resources.ExportLdaGenerateCode);
                            }
                        }
                    }
                }
            }   
            else if (arguments[0] == "CalledByPythonScript")
            {
                //called from the python script
                FileInfo fileInfo = new FileInfo(arguments[3]);               
                // Extension is empty only when the name has no dot; for example "out" becomes
                // "out.lda", while "out.txt" is kept as it is.
                if (fileInfo.Extension == "") //the global python script just filled in a filename without any extension...
                {
                    arguments[3] += ".lda";
                }
               
                // Script layout: [1] device GUID, [3] target path, [4] result text written back;
                // [4] must exist, and [1] must be a valid GUID or the constructor throws.
                Guid deviceGuid = new Guid(arguments[1]);
                var apps = APEnvironment.LanrovelUtilities.Application.GetApplications(deviceGuid);
                if(apps == null || apps.Count == 0)
                {
                    arguments[4] = "Device application export failed";
                    return;
                }

                bool upToDate;
                var uptodate = APEnvironment.LanguageModelMgr.IsUpToDate(apps[0].ApplicationGuid, out upToDate);
                if (!uptodate)
                {
                    arguments[4] = "Application is not compiled.";
                    return; 
                }
                try
                {
                    if (File.Exists(arguments[3]))
                    {
                        File.Delete(arguments[3]);
                    }

                    string exceptionString = "";
                    if(!LdaGenerator.LdaGenerator.CreateFiles(deviceGuid, arguments[3], ref exceptionString)) 
                    {
                        APEnvironment.Engine.MessageService.Error(string.Format(Resources.ExportLdaErrorException, exceptionString));
                    }
                    // Runs on success too, so a successful export still leaves "Device application
                    // export failed: " in arguments[4], with an empty exceptionString.
                    arguments[4] = "Device application export failed: " + exceptionString;
                }
                catch (Exception ex)
                {                           
                    arguments[4] = "Device application export failed: " + ex.Message;
                }
            }            
        }

        private static string GetFileName(IDeviceObject devObjPlc)
        {
            // Example: device info name "Ctrl" and object name "PLC1" give "Ctrl-PLC1.lda".
            return devObjPlc.DeviceInfo.Name + "-" + devObjPlc.MetaObject.Name + "." + LdaFileNameExtension;
        }
    }
}
