/*
 * Adds script-callable objects to script objects whose stored type is a device or an application,
 * and implements what those objects offer. Application objects stage GDC files as copies next to
 * the primary project file, and ImportAllGdcFiles later turns each copy back into a .gdc file,
 * imports it for a given device and deletes it. Device methods check their input and the online
 * state first. They then either fill a string argument array for a standard command created by
 * class id and run it in batch mode, or call the motor commissioning service. Results come back as
 * message strings or as message-service errors.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using System.Collections.ObjectModel;
using System;
using System.IO;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.PhytonScriptInterface;

/// <summary>
/// Registered as an extender for IScriptObject only; GetExtensions picks the extension from the
/// object type recorded in the script object's meta stub.
/// </summary>
[TypeGuid("{ED09C809-62D7-41E2-BDD0-CBB9E302C779}")]
public class LanrovelLesAdapterObjectExtender : IObjectExtender
{
    private static readonly ReadOnlyCollection<Type> SUPPORTED_TYPES = new ReadOnlyCollection<Type>(new Type[] { typeof(IScriptObject) });
    public IEnumerable<Type> ExtendableTypes => SUPPORTED_TYPES;

    public IEnumerable<Object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
    {
        // Yields nothing when the base object is not a script object or when its type is neither a
        // device nor an application, so callers get an empty sequence then.
        if (extendedObject.BaseObject is IScriptObject scriptObj)
        {
            var objMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(scriptObj.handle, scriptObj.guid);
            // Device is tested before application, so a type that is both gets only a
            // ScriptDeviceObject.
            if (typeof(IDeviceObject).IsAssignableFrom(objMetaStub.ObjectType))
            {
                yield return new ScriptDeviceObject(scriptObj);
            }
            else if (typeof(IApplicationObject).IsAssignableFrom(objMetaStub.ObjectType))
            {
                yield return new ScriptApplicationObject(scriptObj);
            }
        }
    }
}

/// <summary>
/// Script wrapper for an application object; the instance method stages GDC files and the static
/// methods consume the staged files later for a device.
/// </summary>
public class ScriptApplicationObject {
    
    /// <summary>
    /// Appended to staged copies; GetAllGdcImportFiles filters on it and ImportAllGdcFiles strips
    /// it again to recover the .gdc name.
    /// </summary>
    private static readonly String GDCFileExtension = "gdcscript";
    private IScriptObject scriptObject;

    public ScriptApplicationObject(IScriptObject scriptObject) {
        this.scriptObject = scriptObject;
    }

    /// <summary>
    /// Only stages a copy next to the project for a later ImportAllGdcFiles; nothing is imported
    /// here. Every failure, including a missing file, goes to the message service instead of
    /// reaching the script.
    /// </summary>
    public void importGdcFileAfterCompile(String gdcFilePath)
    {
        try
        {
            var gdcFile = new FileInfo(gdcFilePath);
            if (!gdcFile.Exists)
            {
                throw new FileNotFoundException();
            }

            // Example: project path dir\Proj.project, object guid G and file a.gdc give
            // dir\Proj.G.a.gdc.gdcscript. If the path has no dot, LastIndexOf returns -1 and
            // Substring throws into the catch below.
            var indexOfLastDot = APEnvironment.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
            var gdcImportFilesDirectory = APEnvironment.Engine.Projects.PrimaryProject.Path.Substring(0, indexOfLastDot);
            var gdcImportPath = string.Format("{0}.{1}.{2}.{3}", gdcImportFilesDirectory, scriptObject.guid, gdcFile.Name, GDCFileExtension);

            // Removing an older copy first lets File.Copy run without overwrite; otherwise staging
            // the same file twice would throw.
            if (new FileInfo(gdcImportPath).Exists)
            {
                File.Delete(gdcImportPath);
            }

            File.Copy(gdcFilePath, gdcImportPath);

        }
        catch (Exception e)
        {
            APEnvironment.Engine.MessageService.Error(String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.ErrScriptGdcException, e.Message));
        }
    }

    #region importAllGdcFiles
    /// <summary>
    /// Created on the first import that finds files and then reused by every later call, since the
    /// field is static.
    /// </summary>
    private static IStandardCommand gdcImportCommand = null;

    /// <summary>
    /// Finds staged copies by pattern: for Proj.project the filter is Proj.*.gdcscript in the
    /// project directory. importGdcFileAfterCompile builds names from the same base name, so both
    /// sides must keep the same naming.
    /// </summary>
    internal static String[] GetAllGdcImportFiles()
    {
        var projectPath = new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path);

        // The base name is cut at the last dot of the file name, so Proj.v2.project gives Proj.v2.
        var indexOfLastDot = projectPath.Name.LastIndexOf('.');
        var fileExtensionFilter = projectPath.Name.Substring(0, indexOfLastDot) + ".*." + GDCFileExtension;

        return Directory.GetFiles(projectPath.DirectoryName, fileExtensionFilter);
    }

    /// <summary>
    /// An exception stops the loop and is reported, so files after the failing one stay in place.
    /// </summary>
    internal static void DeleteAllGdcImportFiles()
    {
        try
        {
            var files = GetAllGdcImportFiles();
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }
        catch (Exception e)
        {
            APEnvironment.Engine.MessageService.Error(String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.ErrScriptGdcException, e.Message));
        }
    }

    /// <summary>
    /// For each staged copy, the method restores the .gdc name, moves the file there, runs the
    /// import command with the device guid and that path, and deletes the restored file. An
    /// exception skips the remaining files and the final sweep and is reported.
    /// </summary>
    internal static void ImportAllGdcFiles(Guid deviceObjectGuid)
    {
        try
        {
            var files = GetAllGdcImportFiles();
            // Directory.GetFiles gives an empty array when nothing matches, so the command is not
            // created in that case.
            if (files == null || files.Length == 0)
            {
                return;
            }

            if (gdcImportCommand == null)
            {
                // Same class id as GUID_EASY_IMPORT_COMMAND in ScriptDeviceObject, so staged files
                // go through the same import command as triggerEasyImport.
                gdcImportCommand = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("F9574B63-0AFB-4153-A25C-186129EA5068"));
            }

            foreach (var path in files)
            {
                // Example: dir\Proj.G.a.gdc.gdcscript becomes dir\Proj.G.a.gdc, so the command
                // receives a path ending in .gdc.
                var indexOfLastDot = path.LastIndexOf('.');
                var importPath = path.Substring(0, indexOfLastDot);

                // File.Move throws when the target exists, so any leftover file with that name is
                // removed first.
                if (new FileInfo(importPath).Exists)
                {
                    File.Delete(importPath);
                }
                File.Move(path, importPath);

                // Arguments are the caller marker, the device guid, the restored path and an empty
                // last slot, matching the four-slot layout of triggerEasyImport.
                string[] commandparams = new string[] { CommandLanrovelImport.IDENT_CALLED_BY_PYTHON_SCRIPT, deviceObjectGuid.ToString(), importPath, string.Empty };
                (gdcImportCommand)?.ExecuteBatch(commandparams);

                // Deleting the restored file after each import means each staged copy is imported
                // once.
                if (new FileInfo(importPath).Exists)
                {
                    File.Delete(importPath);
                }
            }

            // Removes any files still matching the pattern once the loop has finished.
            DeleteAllGdcImportFiles();
        }
        catch (Exception e)
        {
            APEnvironment.Engine.MessageService.Error(String.Format(Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties.Resources.ErrScriptGdcException, e.Message));
        }
    }
    #endregion importAllGdcFiles
}

/// <summary>
/// Script wrapper for a device object; each public method runs its checks first and returns or
/// reports a message when one fails.
/// </summary>
public class ScriptDeviceObject
{
    private IScriptObject scriptObject;

    public ScriptDeviceObject(IScriptObject scriptObject)
    {
        this.scriptObject = scriptObject;
    }

    /// <summary>
    /// Trigger action from DoubleAxis plugin.
    /// Creates DoubleAxis for the two devices of ICommand with Guids guidDevice and guidB.
    /// </summary>
    /// <param name="guidB">Type is string. Expects a valid GUID of axes of type i750.</param>
    /// <returns> Result of the action.</returns>
    public string LinkUnlinkDoubleAxis(string guidB)
    {
        // Checks run in this order and the first failing one returns its message: application
        // offline, parsable guid, both objects exist under this object's handle, distinct guids,
        // both pass the i750 test, then identical type and version.
        if (IsActiveApplicationOnline())
        {
            return "Doubleaxis action failed: Application must be offline";
        }

        Guid guidA;
        if (!Guid.TryParse(guidB, out guidA))
        {
            return "Doubleaxis action failed: Invalid Guid.";
        }

        var deviceHandle = scriptObject.handle;
        if (!APEnvironment.ObjectMgr.ExistsObject(deviceHandle, scriptObject.guid))
        {
            return string.Format("Doubleaxis action failed: Device with Guid {0} does not exist.", scriptObject.guid);
        }

        if (!APEnvironment.ObjectMgr.ExistsObject(deviceHandle, guidA))
        {
            return string.Format("Doubleaxis action failed: Device with Guid {0} does not exist.", guidA);
        }

        if (scriptObject.guid == guidA)
        {
            return "Doubleaxis action failed: GUIDs must be different";
        }

        var devA = IsDevicei750(scriptObject.guid);
        if (devA == null)
        {
            return string.Format("Doubleaxis action failed: Device with Guid {0} is not of type i750.", scriptObject.guid);
        }

        var devB = IsDevicei750(guidA);
        if (devB == null)
        {
            return string.Format("Doubleaxis action failed: Device with Guid {0} is not of type i750.", guidA);
        }

        if (devA.DeviceIdentification.Type != devB.DeviceIdentification.Type
            || devA.DeviceIdentification.Version != devB.DeviceIdentification.Version)
        {
            return "Doubleaxis action failed: Device types and versions must be identical.";
        }

        // The command is created only after every check above has passed.
        var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_DOUBLEAXIS_COMMAND);
        if (command != null)
        {
            // Arguments are the project handle, then the two device guids ordered by object index
            // with the lower index first. The pair gets the same order whichever device the script
            // calls on; example: this device at index 5 and the other at 3 give [handle, other,
            // this].
            string[] indices = new string[3];
            indices[0] = deviceHandle.ToString();

            if (this.scriptObject.index > devB.MetaObject.Index)
            {
                indices[1] = guidB;
                indices[2] = this.scriptObject.guid.ToString();
            }
            else
            {
                indices[1] = this.scriptObject.guid.ToString();
                indices[2] = guidB;
            }

            command.ExecuteBatch(indices);
        }

        return "Doubleaxis action successfull.";
    }

    /// <summary>
    /// Returns the device object only when its type is the EtherCatSlave type number and its
    /// identification Id starts with one of three fixed prefixes (IndexOf equal to 0, ordinal).
    /// Otherwise it returns null, which callers treat as a failed check.
    /// </summary>
    private IDeviceObject16 IsDevicei750(Guid devGuid)
    {
        var obj = APEnvironment.ObjectMgr.GetObjectToRead(scriptObject.handle, devGuid).Object;
        if (obj is IDeviceObject16 deviceObject && deviceObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave
            && (deviceObject.DeviceIdentification.Id.IndexOf("3B_69075001", StringComparison.Ordinal) == 0 ||
                deviceObject.DeviceIdentification.Id.IndexOf("3B_69075003", StringComparison.Ordinal) == 0 ||
                deviceObject.DeviceIdentification.Id.IndexOf("3B_69075005", StringComparison.Ordinal) == 0))
        {
            return deviceObject;
        }

        return null;
    }

    /// <summary>
    /// Triggers action from python script interface
    /// Load a motor form the Lanrovel motor catalog and assign it to the given device.
    /// </summary>
    /// <param name="c86Code">Motor code c86..</param>
    /// <param name="voltage">Voltage in Volt: Valid values: 0 for Unknown; 230 for 230; 400 for 400; 460 for 460.</param>
    /// <param name="thermalSensor">Critical motor temperature. Valid values: "Unknown", "KTY83-110", "KTY83+2xPTC", "PT1000", "PT1000+2xPTC"; Default value "Unknown"</param>
    /// <param name="i2xtMonitoringResponse">That's the i2xt fault in the device. Valid values: 0 = no reaction (error only), 1= quickstop with fault..</param>
    /// <param name="axisSpecifier"> valid values: A=Left-drive, B=Right-drive, A=Left-drive, C=Path axis, D=Brake-only mode, U=Without specification</param>
    public void triggerMotorWizard(int c86Code, int voltage, string thermalSensor, int i2xtMonitoringResponse, string axisSpecifier)
    {
        //try to find device view model
        var lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(scriptObject.guid);
        // Without a matching LES device the call returns silently, with no message.
        if (lesDevice == null)
        {
            return;
        }

        // The meta stub is read first because its Name goes into every error message below.
        var deviceMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, lesDevice.DeviceObjectGuid);

        if (lesDevice.GetDeviceFromLes() == null)
        {
            APEnvironment.Engine.MessageService.Error(string.Format(
                                                                     Properties.Resources.ErrScriptMotor
                                                                     , deviceMetaStub.Name
                                                                     , "IDevice == null"));
            return;
        }

        SupplyVoltage motorSupplyVoltage;
        // Any value other than 230, 400 or 460, including 0, maps to Unknown.
        switch (voltage)
        {
            case 230:
                motorSupplyVoltage = SupplyVoltage.Voltage230;
                break;
            case 400:
                motorSupplyVoltage = SupplyVoltage.Voltage400;
                break;
            case 460:
                motorSupplyVoltage = SupplyVoltage.Voltage460;
                break;
            default:
                motorSupplyVoltage = SupplyVoltage.Unknown;
                break;
        }

        ThermalSensor motorThermalSensor;
        // Matching is exact and case-sensitive; any other string, including "Unknown" and null,
        // gives Unknown.
        switch (thermalSensor)
        {
            case "KTY83-110":
                motorThermalSensor = ThermalSensor.KTY83110;
                break;
            case "KTY83+2xPTC":
                motorThermalSensor = ThermalSensor.KTY832xPTC;
                break;
            case "PT1000":
                motorThermalSensor = ThermalSensor.PT1000;
                break;
            case "PT1000+2xPTC":
                motorThermalSensor = ThermalSensor.PT1000_2xPTC;
                break;
            default:
                motorThermalSensor = ThermalSensor.Unknown;
                break;
        }

        IMotorMonitoring lanrovelMotorMonitoring =  APEnvironment.EngineeringSystemProvider.MotorMonitoring;
        bool uroI2xt = lanrovelMotorMonitoring.UserMustDecideAboutI2XtMonitoring(lesDevice.GetDeviceFromLes());
        MonitoringUserInput monitoringUserInput = null;
        // An i2xt selection is set only when the service says the user must decide. The allowed
        // entry whose key converts to the requested integer is then used; with no match, or when
        // no decision is needed, null reaches the service.
        if (uroI2xt) //user must decide about i2xt
        {
            var i2xtAllowedValueCollection = lanrovelMotorMonitoring.GetAllowedValueListOfI2XtMonitoringParameter(lesDevice.GetDeviceFromLes());

            foreach (var keyValuePair in i2xtAllowedValueCollection.AllowedValues)
            {
                if (Convert.ToInt32(keyValuePair.Key.Value) == i2xtMonitoringResponse)
                {
                    monitoringUserInput = new MonitoringUserInput { UserSelectionI2XtMonitoring = keyValuePair.Key };
                    break;
                }
            }
        }

        try
        {
            var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The modify and set calls bracket the assignment. SetObject still runs when the
            // result reports an error, but not when AssignLanrovelMotor throws.
            LES_Adapter.Instance.GetObjectToModify(handle, lesDevice.DeviceObjectGuid); //mark LES dirty
            // The cast to LesDevice throws for any other implementation, and the catch below
            // reports that like any other failure.
            var adviceMessage = APEnvironment.EngineeringSystemProvider.MotorCommissioningWithCalculationService.AssignLanrovelMotor(
                                                                                                                                  ((LesDevice)lesDevice).Device,
                                                                                                                                  axisSpecifier,
                                                                                                                                  c86Code,
                                                                                                                                  motorSupplyVoltage,
                                                                                                                                  motorThermalSensor,
                                                                                                                                  false, //userSelectedBandwidthLimitation
                                                                                                                                  monitoringUserInput,
                                                                                                                                  null);

            LES_Adapter.Instance.SetObject(lesDevice.DeviceObjectGuid, true);
            
            if (adviceMessage.HasError)
            {
                APEnvironment.Engine.MessageService.Error(string.Format(
                                                                         Properties.Resources.ErrScriptMotor
                                                                         , deviceMetaStub.Name
                                                                         , adviceMessage.ErrorObject.ToString()));
            }
        }
        catch(Exception e)
        {
            APEnvironment.Engine.MessageService.Error(string.Format(
                                                                     Properties.Resources.ErrScriptMotor
                                                                     , deviceMetaStub.Name
                                                                     , e.Message));
        }
    }

    #region EasyExport/Import Python Script (only Easy Import V3 & Export Funct. V3 and above)

    /// <summary>
    /// Class ids passed to ComponentManager to create the standard commands used by this class.
    /// </summary>
    private static readonly Guid GUID_DOUBLEAXIS_COMMAND = new Guid("{5419FB5A-7178-429D-ACE6-DA1F8773AB33}");
    private static readonly Guid GUID_EASY_IMPORT_COMMAND = new Guid("{F9574B63-0AFB-4153-A25C-186129EA5068}");
    private static readonly Guid GUID_EASY_EXPORT_COMMAND = new Guid("{52342762-65F5-4D93-974A-2719F534F9D3}");
    /// <summary>
    /// Marker in the first batch argument of triggerEasyExport and triggerEasyImport;
    /// ImportAllGdcFiles uses CommandLanrovelImport's constant of the same name.
    /// </summary>
    public static readonly string IDENT_CALLED_BY_PYTHON_SCRIPT = "CalledByPythonScript";


    /// <summary>
    /// Trigger action from CommandLanrovelExport.
    /// Creates cfile with given name and Easy export function selection.
    /// </summary>
    /// <param name="exportFunctionFlag">Firstparam is type of Lanrovel Easy export function e.g. "I7" for "Creep speed by digital input". Must be a valid flag of LanrovelExportFunctionsV3._</param>
    /// <param name="completeFilePath">Secondparam is type of string. Expects a valid path as string for creation of the gdc file.</param>
    /// <returns> Result of the action as string.</returns>
    public string triggerEasyExport(string exportFunctionFlag, string completeFilePath)
    {

        if (IsActiveApplicationOnline())
        {
            return "Export failed: Application must be offline";
        }

        // The result travels in the last argument slot: it starts as the success text, and
        // whatever the command leaves in arrsParam[4] is returned, so the command can replace it
        // with its own text.
        string result = "Export successful";

        var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_EASY_EXPORT_COMMAND);

        if (command != null)
        {
            // Argument layout: marker, this device's guid, export flag, target path, result slot.
            string[] arrsParam = new string[5];

            arrsParam[0] = IDENT_CALLED_BY_PYTHON_SCRIPT;
            arrsParam[1] = scriptObject.guid.ToString();
            arrsParam[2] = exportFunctionFlag;
            arrsParam[3] = completeFilePath;
            arrsParam[4] = result;

            command.ExecuteBatch(arrsParam);

            result = arrsParam[4];
        }
        return result;
    }

    /// <summary>
    /// Trigger action from CommandLanrovelImport.
    /// Import Lanrovel gdc Easy.
    /// </summary>
    /// <param name="filepath">Param is type of string. Expects a valid path as string for import of the gdc file.</param>
    /// <returns> Result of the action as string.</returns>
    public string triggerEasyImport(string filepath)
    {
        // Only existing files whose extension is exactly .gdc are accepted; the comparison is
        // case-sensitive, so a.GDC is rejected.
        FileInfo fi = new FileInfo(filepath);

        if (!fi.Exists)
        {
            return "Import Failed: File not found";
        }

        if (fi.Extension != ".gdc")
        {
            return "Import Failed: Wrong file format";
        }

        string result = "Import successful";

        var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_EASY_IMPORT_COMMAND);

        if (command != null)
        {
            // Same result-slot scheme as triggerEasyExport, with four slots: marker, device guid,
            // path, result.
            string[] arrsParam = new string[4];

            arrsParam[0] = IDENT_CALLED_BY_PYTHON_SCRIPT;
            arrsParam[1] = scriptObject.guid.ToString();
            arrsParam[2] = filepath;
            arrsParam[3] = result;

            command.ExecuteBatch(arrsParam);

            result = arrsParam[3];
        }
        return result;
    }

    /// <summary>
    /// Online means the primary project's active application is known to the online manager and is
    /// logged in. No active application, or no online entry for it, counts as offline.
    /// </summary>
    private static bool IsActiveApplicationOnline()
    {
        var activeApplGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
        if (activeApplGuid == Guid.Empty)
        {
            return false;
        }

        var application = ((PELTELOR.ElreVia.Core.Online.IOnlineManager3)APEnvironment.OnlineMgr).GetApplication(activeApplGuid);
        if (application == null)
        {
            return false;
        }

        if (application.IsLoggedIn)
        {
            return true;
        }
        return false;
    }
    #endregion
}
