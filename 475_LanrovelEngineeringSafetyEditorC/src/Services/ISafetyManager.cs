/*
 * Service contract for per-device safety state, with every member except the project edit password
 * taking the device it acts on. It holds the parameter set and its CRC, download, loader and edit
 * passwords, drive mode and parameter set version. A project-wide edit password raises
 * ProjectSettingsEditPasswordChanged when it changes. Editors register per device, and safety data
 * can be uploaded from a device under a CancelationToken.
 */
using System;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SafetyEditor.Contracts.Services
{
  [Service]
  public interface ISafetyManager
  {
    #region project settings
    String ProjectSettingsEditPassword { get; set; }
    #endregion

    Boolean HasParameterisedSafetyOption(IDevice device, HostApplication application);
    /// <summary>
    /// Turns a text password into bytes; download and loader passwords are kept as Byte[] while
    /// edit passwords stay String.
    /// </summary>
    Byte[] CalculateSafetyPassword(String password);
    Boolean HasSafetyParameterset(IDevice device);
    /// <summary>
    /// The parameter set and its CRC are written together in one call but read back by separate
    /// getters.
    /// </summary>
    void SetSafetyParameterset(IDevice device, Byte[] parameterset, UInt64 crc);
    Byte[] GetSafetyParameterset(IDevice device);
    Byte[] InitializeDefaultSafetyParameterset(IDevice device);
    UInt64 GetSafetyParametersetCrc(IDevice device);
    Boolean IsDownloadPasswordRequired(IDevice device);
    Byte[] GetDownloadPassword(IDevice device);
    void SetDownloadPassword(IDevice device, Byte[] passwordValue);
    /// <summary>
    /// Another thread can call Abort on the token; that sets the IsAborted flag this upload can
    /// check.
    /// </summary>
    ISafetyData UploadSafetyData(IDevice device, CancelationToken cancellationToken);
    Boolean IsLoaderPasswordRequired(IDevice device);
    Byte[] GetLoaderPassword(IDevice device);
    void SetLoaderPassword(IDevice device, Byte[] passwordValue);
    String GetEditPassword(IDevice device);
    void SetEditPassword(IDevice device, String passwordValue);
    void SetModified(IDevice device);
    void RegisterSafetyEditor(IDevice device, ISafetyEditor safetyEditor);
    /// <summary>
    /// Unregistering takes only the editor, not the device it was registered with.
    /// </summary>
    void UnregisterSafetyEditor(ISafetyEditor safetyEditor);
    void StoreSafetyData(IDevice device);
    Boolean IsDriveModeSelectable(IDevice device);
    DriveMode GetDriveMode(IDevice device);
    void SetDriveMode(IDevice device, DriveMode value);
    DriveMode GetDefaultDriveMode(IDevice device);
    event EventHandler ProjectSettingsEditPasswordChanged;
    Version GetParametersetVersion(IDevice device);
    void SetParametersetVersion(IDevice device, Version value);
  }
}
