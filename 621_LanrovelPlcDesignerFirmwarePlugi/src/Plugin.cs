using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.Firmware.Contracts;
using Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System;
using System.Diagnostics;

namespace Lanrovel.PlcDesigner.Firmware.Plugin;

/// <summary>
/// The system interface attribute registers this class as the ILanrovelFirmware instance. The page
/// handler later casts APEnvironment.LanrovelFirmware back to Plugin, which only works while this
/// class is that registered instance.
/// </summary>
[TypeGuid("{5F6D56B1-39C7-4C4C-9980-166BC99C2E3E}")]
[SystemInterface("Lanrovel.PlcDesigner.Firmware.Contracts.ILanrovelFirmware")]
internal class Plugin : ILanrovelFirmware, ISystemInstanceRequiresInitialization
{
  /// <summary>
  /// Static, so the setup in Init runs at most once per process, even if several instances exist.
  /// </summary>
  private static bool _isInitialized;

  public event EventHandler<FirmwareWasChangedByUploadFromControllerEventArgs> OnFirmwareWasChangedByUploadFromController;

  public void FireEventOnFirmwareWasChangedByUploadFromController(System.Guid deviceObjectGuid)
  {
    OnFirmwareWasChangedByUploadFromController?.Invoke(this, new FirmwareWasChangedByUploadFromControllerEventArgs(deviceObjectGuid));
  }

  public IEditorPage GetFirmwareParSetSelectionCtrl(IConnectorEditor editor)
  {
    return new Editors.FirmwareParSetSelectionCtrl(editor);
  }

  public IEditorPage GetFirmwareSelectionCtrl(IConnectorEditor editor)
  {
    return new Editors.FirmwareSelectionCtrl(editor);
  }

  /// <summary>
  /// Gets the connector and parameter to a spezial parameter ID.
  /// </summary>
  /// <param name="editor"><see cref="IConnectorEditor"/> to get <see cref="IConnector"/>/<see cref="IParameter"/>.</param>
  /// <param name="parId">Parameter ID to search.</param>
  /// <param name="parameter">Parameter if found.</param>
  /// <returns>The <see cref="IConnector"/> for <paramref name="parameter"/>. Maybe NULL.</returns>
  public IConnector GetConnectorAndParameter(IConnectorEditor editor, long parId, out IParameter parameter) => Editors.FirmwareParSetSelectionCtrl.GetConnectorAndParameter(editor, parId, out parameter);

  public long ParIdModeParSetSelection => Editors.FirmwareParSetSelectionCtrl.ParIdModeParSetSelection;

  /// <summary>
  /// Initialization only happens when the host process name contains PlcDesigner or ElreVia,
  /// ignoring case. In any other host process the file handler and the page hook are never
  /// registered.
  /// </summary>
  public void OnAllSystemInstancesAvailable()
  {
    var engineName = Process.GetCurrentProcess().ProcessName;
    if (engineName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 || engineName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
    {
      this.Init();
    }
  }

  /// <summary>
  /// Gets the compiler version manager.
  /// </summary>
  /// <returns>
  /// The <see cref="ICompilerVersionManager7"/>.
  /// </returns>
  public ICompilerVersionManager7 CompilerVersionManager { get; private set; }

  private void Init()
  {
    if (_isInitialized)
    {
      return;
    }

    // The flag is set before the availability check and before the try block. A missing plug-in or
    // an exception therefore still counts as initialized, and there is no retry.
    _isInitialized = true;

    // Utilities, LesAdapter and Essential are optional injections and may be null. If any of them
    // is missing, nothing is registered at all.
    if (this.AreAllReferencedPlugInsAvailable() == false)
    {
      return;
    }

    try
    {
      if (APEnvironment.LanrovelEssential != null)
      {
        APEnvironment.LanrovelEssential.DownUploadManager.RegisterFileHandler(new FirmwareFiles(), 3);
      }

      if (APEnvironment.LanrovelLesAdapter != null)
      {
        APEnvironment.LanrovelLesAdapter.OnLesDeviceTabPagesAdded += LanrovelLesAdapter_OnLesDeviceTabPagesAdded;
      }

      // Casts the instance to ICompilerVersionManager7. If the instance does not implement that
      // interface, the cast throws and the error is reported through the catch below.
      this.CompilerVersionManager = (ICompilerVersionManager7)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICompilerVersionManager>();
    }
    catch (Exception ex)
    {
      // Errors are only shown as a message and never propagated. A failure after the handler
      // registration leaves that registration in place.
      APEnvironment.Engine.MessageService.Error(ex.Message);
    }
  }

  /// <summary>
  /// Check if referenced PlugIns are available.
  /// </summary>
  /// <returns>Returns true when all referenced PlugIns are available.</returns>
  private bool AreAllReferencedPlugInsAvailable()
  {
    return APEnvironment.LanrovelUtilities != null &&
           APEnvironment.LanrovelLesAdapter != null &&
           APEnvironment.LanrovelEssential != null;
  }

  private void LanrovelLesAdapter_OnLesDeviceTabPagesAdded(object sender, LESAdapter.Contracts.LesDeviceTabPagesAddedEventArgs e)
  {
    if (e.LesDevice == null || e.Editor == null || e.Pages == null)
    {
      return;
    }

    // This stays true only when connector 0's host identification is "1028" plus a hex type below
    // 768. For example "1028 2FF" gives 767 and is true, while "1028 300" gives 768 and is false.
    bool hostIsEncoderIP_I = false;

    if (e.LesDevice is ILesFieldDevice)
    {
      var deviceObjectPrimaryProject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.LesDevice.DeviceObjectGuid)?.Object as IDeviceObject;
      if (deviceObjectPrimaryProject != null)
      {
        if (deviceObjectPrimaryProject.Connectors.Count > 0)
        {
          var connector_0 = deviceObjectPrimaryProject.Connectors[0] as IConnector3;
          var host = connector_0?.GetHost();
          if (host != null)
          {
            var ident = host.DeviceIdentification.Id.Split(' ');
            if (ident.Length == 2 && ident[0] == "1028" && int.TryParse(ident[1], System.Globalization.NumberStyles.HexNumber, null, out int hostType))
            {
              // i700 or i750?
              if (hostType < 768)
              {
                hostIsEncoderIP_I = true;
              }
            }
          }
        }
      }
    }

    // For such hosts the combined firmware and parameter-set page is skipped. The firmware-only
    // page below can still be added.
    if (!hostIsEncoderIP_I)
    {
      if ((e.LesDevice.DevDescCustomItems.HasFirmwareDownload && e.LesDevice.DevDescCustomItems.FirmwareModeSelection != null) ||
          (e.LesDevice.DevDescCustomItems.CreateParameterSet && e.LesDevice.DevDescCustomItems.ParSetModeSelection != null))
      {
        // The return ensures a device gets at most one page: the combined page takes precedence
        // over the firmware-only page.
        e.Pages.Add(((Plugin)APEnvironment.LanrovelFirmware).GetFirmwareParSetSelectionCtrl(e.Editor));
        return;
      }
    }

    // Create a Tab Page only if the device support firmware download
    if (e.LesDevice.DevDescCustomItems.HasFirmwareDownload)
    {
      e.Pages.Add(((Plugin)APEnvironment.LanrovelFirmware).GetFirmwareSelectionCtrl(e.Editor));
    }
  }
}
