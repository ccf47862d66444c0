/*
 * Imports a parameter set into one LES device, either from the UI or from a script. Enabled offers
 * the command only under these conditions: the primary project has an active application that the
 * online manager knows and that is not logged in, exactly one node is selected, and that node maps
 * to an LES device whose description allows parameter set export and import. ExecuteBatch takes
 * the device either from script arguments or from the current selection, then hands it to
 * ParameterSetExportImport.ImportParameterSet.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands {
  [TypeGuid("{F9574B63-0AFB-4153-A25C-186129EA5068}")]
  public class CommandLanrovelImport : IStandardCommand {
    private static readonly string[] BATCH_COMMAND = { "file", "EASY import" };
    private static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

    /// <summary>
    /// A script must put this marker in arguments[0] and pass exactly four arguments: the marker,
    /// the device object GUID as text, the argument given to the import, and a slot that receives
    /// an error message.
    /// </summary>
    public static readonly string IDENT_CALLED_BY_PYTHON_SCRIPT = "CalledByPythonScript";

    #region IStandardCommand Members

    public string[] CreateBatchArguments() {
      return new string[0];
    }
    public void AddedToUI() { }

    public string[] BatchCommand {
      get { return BATCH_COMMAND; }
    }
    public Guid Category {
      get { return GUID_FILECOMMANDCATEGORY; }
    }
    public string Description {
      get { return Name; }
    }
    public bool Enabled {
      get {
        var currentProject = SystemInstances.Engine.Projects.PrimaryProject;
        if (currentProject != null) {
          Guid activeApplicationGuid = currentProject.ActiveApplication;
          if (activeApplicationGuid == Guid.Empty) // no active application
            return false;

          IOnlineApplication activeApplication = SystemInstances.OnlineMgr.GetApplication(activeApplicationGuid);
          if (activeApplication == null)
            return false;
          if (activeApplication.IsLoggedIn == true)
            return false;

          var selectedSVNodes = currentProject.SelectedSVNodes;
          if (selectedSVNodes.Length != 1)
            return false;

          // Only a device whose description sets ExportImportParameterSet enables the command; a
          // node with no LES device leaves it disabled.
          var lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(selectedSVNodes[0].GetMetaObjectStub().ObjectGuid);
          if (lesDevice != null && lesDevice.DevDescCustomItems.ExportImportParameterSet)
            return true;
        }

        return false;
      }
    }

    public void ExecuteBatch(string[] arguments) {
      //Check is called with arguments from python script
      if (arguments != null && arguments.Length == 4
          && arguments[0] == IDENT_CALLED_BY_PYTHON_SCRIPT) {
        // Any failure is caught below, including a second argument that is not valid GUID text.
        // Because the array is shared with the caller, the message written to arguments[3] reaches
        // the script.
        try {
          var lesDeviceObjectGuid = new Guid(arguments[1]);

          var device = APEnvironment.LanrovelLesAdapter.GetLesDevice(lesDeviceObjectGuid);
          // A missing or non-importing device returns silently, leaving arguments[3] as the script
          // passed it.
          if (device == null || !device.DevDescCustomItems.ExportImportParameterSet)
            return;

          ParameterSetExportImport.ImportParameterSet(device, arguments[2], true, arguments);
        } catch (Exception ex) {
          arguments[3] = "Easy Import failed: " + ex.Message;
          SystemInstances.Engine.MessageService.Error("Internal error in CommandLanrovelImport.ExecuteBatch" + "\n" + "\n" + "Error Message:" + "\n" + ex.Message);
        }
      } else {
        // Interactive path: re-checks the single selection and the device flag, then calls the
        // overload that takes only the device.
        var selectedSVNodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
        if (selectedSVNodes.Length != 1)
          return;

        var lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(selectedSVNodes[0].GetMetaObjectStub().ObjectGuid);
        if (lesDevice == null || !lesDevice.DevDescCustomItems.ExportImportParameterSet)
          return;

        ParameterSetExportImport.ImportParameterSet(lesDevice);
      }
    }

    public bool IsVisible(bool bContextMenu) {
      // Offered in menus but not in context menus.
      return !bContextMenu;
    }
    public Icon LargeIcon {
      get { return null; }
    }
    public string Name {
      get { return Resources.CommandEasyImport; }
    }
    public void RemovedFromUI() { }
    public Icon SmallIcon {
      get { return LargeIcon; }
    }
    public string ToolTipText {
      get { return Description; }
    }

    #endregion IStandardCommand Members
  }
}
