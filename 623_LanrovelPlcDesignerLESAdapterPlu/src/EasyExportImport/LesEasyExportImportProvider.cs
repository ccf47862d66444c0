using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.EasyExportImport
{
  /// <summary>
  /// Functional Requirement 508: LES - Easy Export and Import
  /// </summary>
  internal class LesEasyExportImportProvider : IEasyExportImport
  {
    /// <summary>
    /// Component id used to create the loader file export command; ExportLfl does nothing if no
    /// component is registered under it.
    /// </summary>
    private readonly Guid guidExportLorlaTixLoaderFileCommand = new Guid("{4037B79A-F0DF-4BCB-B60A-740C6E41A17F}");

    /// <summary>
    /// Define if an export or import function is enabled
    /// </summary>
    /// <param name="functionName">see <see cref="EasyExportImportFunctions"/></param>
    /// <param name="objectsGuid">Guids of the selected device object. Only one item can be selected at a time</param>
    /// <returns></returns>
    public bool IsFunctionEnabled(string functionName, Guid[] objectsGuid)
    {
      // A null selection disables every function, before the function name is looked at.
      if (objectsGuid == null)
        return false;

      // Names that are not matched here fall through to default and stay disabled.
      switch (functionName)
      {
        case "ExportLdaLfl":
          {
            //This single function export can only be used for one device at a time
            if (objectsGuid.Length != 1)
              return false;

            //Check if this is a SoftPlc device. Only SoftPlcs or Cinh Cores can execute an LDA or LFL file. 
            var device = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject!.Handle, objectsGuid[0])?.Object as IDeviceObject;
            // Only project objects that are device objects qualify; the LES lookup below is a
            // separate check.
            if (device == null)
              return false;

            //The device given back by the Navigator might not be an ILesDevice
            if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]) is ILesControllerDevice lesDevice))
              return false;

            // SoftPlc logic and motion devices are always enabled, whatever their custom items
            // say.
            if (device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic ||
                device.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcMotion)
            {
              //It is a SoftPlc but can not export an own ldaAfile or lfl file.
              return true;
            }
            //Return true if plc can export i900 ldaAfile file
            return lesDevice.DevDescCustomItems!.LdaFileForIsmPlc;
          }
        case "ExportLda":
          {
            //This single function export can only be used for one device at a time
            if (objectsGuid.Length != 1)
              return false;
            //The device given back by the Navigator might not be an ILesDevice
            if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]) is ILesControllerDevice lesDevice))
              return false;

            // The device application export depends on the same LpkFile.Create flag as the loader
            // package export.
            return lesDevice.DevDescCustomItems!.LpkFile.Create;
          }
        case "ExportLfl":
          {
            //This single function export can only be used for one device at a time
            if (objectsGuid.Length != 1)
              return false;
            //The device given back by the Navigator might not be an ILesDevice
            if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]) is ILesControllerDevice lesDevice))
              return false;

            //Check if selected project is a 9300 Servo PLC project
            var device = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject!.Handle, objectsGuid[0])?.Object as IDeviceObject;

            // The loader file is offered only when neither an LPK file nor an LDA file for the ISM
            // PLC applies, and the identification id does not start with "1028 6".
            if (lesDevice.DevDescCustomItems!.LpkFile.Create == false &&
              lesDevice.DevDescCustomItems.LdaFileForIsmPlc == false)
              return device!.DeviceIdentification.Id.IndexOf("1028 6", StringComparison.Ordinal) != 0;

            // Any device that creates an LPK file or an ISM LDA file never gets this export.
            return false;
          }
        // Unlike the single-device exports, this one accepts any number of selected devices.
        case "ExportParameter":
          {
            //FR 773: enable Export/Import context menu for all selected devices
            foreach (var deviceGUID in objectsGuid)
            {
              // Devices that do not resolve to an LES device are skipped instead of disabling the
              // whole selection.
              var device = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceGUID);
              if (device != null && device.DevDescCustomItems!.ExportImportParameterSet)
                return true;
            }
          }
          // Reached when the selection is empty or no selected device supports parameter set
          // export.
          return false;
        // Both enablement and export require LpkFile.Create, but here the device does not have to
        // be a controller device.
        case "ExportLpk":
          {
            //This single function export can only be used for one device at a time
            if (objectsGuid.Length != 1)
              return false;

            var device = APEnvironment.LanrovelLesAdapter.GetLesDevice(objectsGuid[0]);

            // The project object is not read here, so an LES device is enough.
            return (device != null && device.DevDescCustomItems!.LpkFile.Create);
          }
        default:
          return false;
      }
    }

    /// <summary>
    /// Executes one of the import or one of the export functions.
    /// </summary>
    /// <param name="functionName">see <see cref="EasyExportImportFunctions"/></param>
    /// <param name="objectsGuid">Guids of the selected device object. Only one item can be selected at a time</param>
    /// <param name="arguments">pass addition info to ui or to python or to panel</param>
    /// <returns></returns>
    public bool ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments)
    {
      // Each handled export returns true even when it stops early or fails; false only means the
      // name is not handled.
      switch (functionName)
      {
        case "ExportLda":
          ExportLda(objectsGuid, arguments);
          return true;
        case "ExportLfl":
          ExportLfl(arguments);
          return true;
        // The same filter as IsFunctionEnabled is applied again, so unsupported devices in a mixed
        // selection are dropped.
        case "ExportParameter":
          {
            //FR 773: Export parameter to different devices
            var deviceList = new System.Collections.Generic.List<ILesDevice?>();
            foreach (var deviceGUID in objectsGuid)
            {
              //Ignore devices like PLC app
              var device = APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceGUID);
              if (device != null && device.DevDescCustomItems!.ExportImportParameterSet)
                deviceList.Add(device);
            }
            // With no eligible device the parameter set exporter is never called.
            if (deviceList.Count > 0)
              ParameterSetExportImport.ExportParameterSets(deviceList, arguments);
          }
          return true;
        case "ExportLpk":
          ExportLpkFile(objectsGuid, arguments);
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// arguments[0] selects the mode; script mode also reads arguments[1] as the device guid,
    /// arguments[3] as the target path, and writes the error text to arguments[4].
    /// </summary>
    private void ExportLpkFile(Guid[] objectsGuid, string[] arguments)
    {
      if (arguments == null || arguments.Length == 0)
        return;

      // UI mode needs a selection; script mode ignores objectsGuid.
      if (objectsGuid != null && string.Equals(arguments[0], "CalledByUi", StringComparison.Ordinal))
      {
        //When called from UI, butn python user was sooner than generate code.
        foreach (var device in objectsGuid)
        {
          // Only controller devices that create an LPK file are handled; other selected devices
          // are skipped without a message.
          if (APEnvironment.LanrovelLesAdapter.GetLesDevice(device) is LesControllerDevice lesDevice && lesDevice.DevDescCustomItems!.LpkFile.Create)
          {
            var deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject!.Handle, device)?.Object as IDeviceObject;
            if (deviceObject == null)
              continue;
            var lpkFileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(lesDevice.DeviceObjectGuid);

            // The LPK file is only copied here, never generated, so a missing file leads to the
            // "not created yet" notice.
            if (!string.IsNullOrEmpty(lpkFileName) && File.Exists(lpkFileName))
            {
              var saveFileDialog = new SaveFileDialog
              { DefaultExt = "lpk", Filter = Resources.ExportLpkFileFilter, Title = Resources.ExportTaDescription, FileName = LpkGenerator.GetFileNameExtern(deviceObject) };

              if (saveFileDialog.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
              {
                try
                {
                  // File.Copy without overwrite throws if the target exists, so an existing target
                  // is deleted first.
                  if (File.Exists(saveFileDialog.FileName))
                    File.Delete(saveFileDialog.FileName);
                  File.Copy(lpkFileName, saveFileDialog.FileName);
                }
                catch (Exception e)
                {
                  SystemInstances.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, lpkFileName, e.Message));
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
      else if (string.Equals(arguments[0], "CalledByPythonScript", StringComparison.Ordinal))
      {
        // Five slots are needed because the result text is written into arguments[4].
        if (arguments.Length < 5)
          return;

        //"filename without extension is not allowed"
        var fileinfo = new FileInfo(arguments[3]);
        // For example "out" becomes "out.lpk", while "out.bin" is kept as it is.
        if (fileinfo.Extension == string.Empty)
          arguments[3] = arguments[3] + ".lpk"; //when there is no extension - just append the default

        // A malformed guid string throws FormatException, which is not caught here.
        var deviceGuid = new Guid(arguments[1]);

        //When called from python, be sure that there was a generate code task sooner.
        if (APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(deviceGuid) == null)
        {
          arguments[4] = "Device description export failed - generate Code first";
          return;
        }
        // When this path is null the method has already returned above after setting the result
        // text.
        var lpkFileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(deviceGuid);

        if (!string.IsNullOrEmpty(lpkFileName) && File.Exists(lpkFileName))
        {
          try
          {
            if (File.Exists(arguments[3]))
              File.Delete(arguments[3]);
            File.Copy(lpkFileName, arguments[3]);
          }
          catch (Exception e)
          {
            // arguments[4] carries the failure back to the script; it is left unchanged on
            // success.
            arguments[4] = "Device description export failed";
            SystemInstances.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, lpkFileName, e.Message));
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
    /// Uses the same argument layout as ExportLpkFile, but generates the LDA file from the device
    /// instead of copying it.
    /// </summary>
    private void ExportLda(Guid[] objectsGuid, string[] arguments)
    {
      if (arguments == null || arguments.Length == 0)
        return;

      if (objectsGuid != null && string.Equals(arguments[0], "CalledByUi", StringComparison.Ordinal))
      {
        //"When called from UI"
        foreach (var device in objectsGuid)
        {
          if (APEnvironment.LanrovelLesAdapter.GetLesDevice(device) is LesControllerDevice lesDevice && lesDevice.DevDescCustomItems!.LpkFile.Create)
          {
            var deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject!.Handle, device)?.Object as IDeviceObject;
            if (deviceObject == null)
              continue;
            var lpkFileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(lesDevice.DeviceObjectGuid);

            // A missing LPK file triggers code generation for the active application, and the file
            // is checked again below.
            if (!string.IsNullOrEmpty(lpkFileName) && !File.Exists(lpkFileName))
            {//"When called from UI, but user was sooner than generate code." - -> call code generation first.
              // PrimaryProject is used without a null check, unlike the other accesses in this
              // class.
              var guidPrimaryApplication = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
              ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)PELTELOR.ElreVia.Core.SystemInstances.LanguageModelMgr).GenerateCode(guidPrimaryApplication, false, true);
            }

            if (!string.IsNullOrEmpty(lpkFileName) && File.Exists(lpkFileName))
            {
              var saveFileDialog = new SaveFileDialog
              { DefaultExt = "lda", Filter = Resources.ExportLdaFileFilter, Title = Resources.ExportLdaDescription, FileName = LdaGenerator.GetFileNameExtern(deviceObject) };

              if (saveFileDialog.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
              {
                try
                {
                  if (File.Exists(saveFileDialog.FileName))
                    File.Delete(saveFileDialog.FileName);
                  // The LPK path only acts as a precondition and as the error message argument;
                  // the LDA file is written by LdaGenerator.
                  if (!LdaGenerator.CreateFiles(lesDevice.DeviceObjectGuid, saveFileDialog.FileName))
                    SystemInstances.Engine.MessageService.Error("Device application export failed");
                }
                catch (Exception e)
                {
                  SystemInstances.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, lpkFileName, e.Message));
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
      else if (string.Equals(arguments[0], "CalledByPythonScript", StringComparison.Ordinal))
      {
        //"When called from python, be sure that there was a generate code task sooner."
        if (arguments.Length < 5)
          return;

        //"filename without extension is not allowed"
        var fileinfo = new FileInfo(arguments[3]);
        if (fileinfo.Extension == string.Empty)
          arguments[3] = arguments[3] + ".lda"; //when there is no extension - just append the default

        var deviceGuid = new Guid(arguments[1]);

        // In script mode code is not generated; without an LPK path the export fails at once.
        if (APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(deviceGuid) == null)
        {
          arguments[4] = "Device application export failed";
          return;
        }

        var lpkFileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(deviceGuid);

        try
        {
          if (File.Exists(arguments[3]))
            File.Delete(arguments[3]);
          var generated = LdaGenerator.CreateFiles(deviceGuid, arguments[3]);
          // A false result is reported only through arguments[4], with no message shown.
          if (!generated)
            arguments[4] = "Device application export failed";
        }
        catch (Exception e)
        {
          // The unformatted resource text is appended, so its placeholders stay in the result
          // string.
          arguments[4] = "Device application export failed: " + Resources.ErrorCopyFile;
          SystemInstances.Engine.MessageService.Error(string.Format(Resources.ErrorCopyFile, lpkFileName, e.Message));
        }
      }
    }

    /// <summary>
    /// Only forwards to the loader file command; with UI mode the command gets no arguments.
    /// </summary>
    private void ExportLfl(string[] arguments)
    {
      if (arguments == null || arguments.Length == 0)
        return;

      // If no component is registered under the guid, cmd is null and both modes do nothing.
      var cmd = ComponentManager.Singleton.CreateInstance<IStandardCommand>(guidExportLorlaTixLoaderFileCommand);
      if (string.Equals(arguments[0], "CalledByUi", StringComparison.Ordinal))
      { //"When called from UI"
        cmd?.ExecuteBatch(Array.Empty<string>());
      }
      else if (string.Equals(arguments[0], "CalledByPythonScript", StringComparison.Ordinal))
      {
        //"When called from python, be sure that there was a generate code task sooner."
        cmd?.ExecuteBatch(arguments);
        //Nothing to do on this side. just routing - PlcDesigner.LESAdapter.Plugin.LorlaTix.LorlaTix.LorlaTixExportLFLFileCommand
        //Ensure "code was generated" by other mechanism - PlcDesigner.LESAdapter.Plugin.LorlaTix.LorlaTix.LorlaTixExportLFLFileCommand.BeforeExecute
      }
    }
  }
}
