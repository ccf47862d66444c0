/*
 * Builds the text shown for each device according to a display mode that the user picks, and keeps
 * that mode in user configuration. GetDeviceDisplayInfo asks the connection manager whether the
 * device is offline. It then combines the device name, the product name from the description and a
 * mode-specific text (device name, application file name or communication path) into one
 * DeviceDisplayInfo. Services are property-injected and resolved on first read. StartUp loads the
 * saved mode and applies it through CurrentDeviceDisplayMode, so the value is written back and
 * DeviceDisplayModeChanged is raised when it differs from the current field.
 */
namespace Lanrovel.Implementations.ApplicationLogic {
  using Engineering.Communication.Contracts.Model;
  using Engineering.Configuration.Contracts.Model;
  using Engineering.Configuration.Contracts.Services;
  using Engineering.ConnectionManager.Contracts.Model;
  using Engineering.ConnectionManager.Contracts.Services;
  using Engineering.ApplicationLogic.Contracts.Model;
  using Engineering.ApplicationLogic.Contracts.Services;
  using Engineering.DeviceApplication.Contracts.Model;
  using Engineering.DeviceApplication.Contracts.Services;
  using Engineering.Device.Contracts.Services;
  using Engineering;
  using Microsoft.Practices.Unity;
  using Model.Device;
  using Model.ProjectManager;
  using Properties;
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;

  /// <summary>
  /// Registered as a component so that StartUp runs; until then the display mode holds the enum's
  /// default value rather than the configured one.
  /// </summary>
  [Component]
  public class DeviceDisplayInfoProvider : IDeviceDisplayInfoProvider, IComponent {

    #region Fields
    /// <summary>
    /// Backing field for CurrentDeviceDisplayMode; every change through the property is persisted
    /// and announced.
    /// </summary>
    private DeviceDisplayMode deviceDisplayMode;
    private readonly ITracing tracing;
    #endregion

    #region Constructors
    /// <summary>
    /// Only tracing is set up here; service dependencies are resolved lazily by the property
    /// getters.
    /// </summary>
    public DeviceDisplayInfoProvider() {
      tracing = SystemManager.GetTracing(this);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Each dependency getter follows the same pattern: while the backing field is null it asks
    /// SystemManager to inject all [Dependency] properties of this instance, then returns the
    /// field, which may still be null if injection supplied nothing.
    /// </summary>
    [Dependency]
    public IConfiguration Configuration {
      get {
        if (configuration == null) {
          SystemManager.InjectServices(this);
        }

        return configuration;
      }
      set { configuration = value; }
    }

    [Dependency]
    public IConnectionManager ConnectionManager {
      get {
        if (connectionManager == null) {
          SystemManager.InjectServices(this);
        }

        return connectionManager;
      }
      set { connectionManager = value; }
    }

    [Dependency]
    public IDeviceManager DeviceManager {
      get {
        if (deviceManager == null) {
          SystemManager.InjectServices(this);
        }

        return deviceManager;
      }
      set { deviceManager = value; }
    }

    [Dependency]
    public IDescriptionManager DescriptionManager {
      get {
        if (descriptionManager == null) {
          SystemManager.InjectServices(this);
        }

        return descriptionManager;
      }
      set { descriptionManager = value; }
    }

    [Dependency]
    public IDeviceApplicationManager DeviceApplicationManager {
      get {
        if (deviceApplicationManager == null) {
          SystemManager.InjectServices(this);
        }

        return deviceApplicationManager;
      }
      set { deviceApplicationManager = value; }
    }

    [Dependency]
    public IOfflineFrameFacade OfflineFrameFacade {
      get {
        if (offlineFrameFacade == null) {
          SystemManager.InjectServices(this);
        }

        return offlineFrameFacade;
      }
      set { offlineFrameFacade = value; }
    }
    #endregion

    #region Implementation of IDeviceDisplayInfoProvider
    /// <inheritdoc />
    public DeviceDisplayMode CurrentDeviceDisplayMode {
      get {
        return deviceDisplayMode;
      }

      set {
        // The equality check keeps an unchanged assignment from rewriting configuration or raising
        // the event.
        if (deviceDisplayMode != value) {
          deviceDisplayMode = value;
          // Stored under user scope as the enum member name, which StartUp later reads back
          // through TryParse.
          Configuration.SetValue(StorageOption.User, DeviceDisplayModeConfigName, deviceDisplayMode.ToString());
          OnDeviceDisplayModeChanged();
          tracing.Debug("Device display mode changed ({0})", deviceDisplayMode);
        }
      }
    }

    /// <inheritdoc />
    public event EventHandler DeviceDisplayModeChanged;

    /// <inheritdoc />
    public string GetDeviceDisplayModeText(DeviceDisplayMode deviceDisplayMode) {
      tracing.EnterService(deviceDisplayMode);
      var result = string.Empty;
      // Unknown or any unlisted value leaves the result empty; CommunicationPath maps to the
      // path-and-type text because GetDeviceDisplayInfo appends the type in that mode.
      switch (deviceDisplayMode) {
        case DeviceDisplayMode.DeviceName:
          result = Resources.DisplayModeDeviceName;
          break;

        case DeviceDisplayMode.CommunicationPath:
          result = Resources.DisplayModeCommunicationPathAndType;
          break;

        case DeviceDisplayMode.ApplicationName:
          result = Resources.DisplayModeFileName;
          break;

        case DeviceDisplayMode.DeviceNameAndType:
          result = Resources.DisplayModeDeviceNameAndType;
          break;
      }
      tracing.LeaveService(result);
      return result;
    }

    /// <inheritdoc />
    public DeviceDisplayInfo GetDeviceDisplayInfo(IDevice device) {
      tracing.EnterService(device);
      if (device == null) {
        throw new ArgumentNullException(nameof(device));
      }

      // The online state is worked out once here and passed down, so every part of the text uses
      // the same state.
      var result = GetDeviceDisplayInfo(device, IsOnlineDevice(device));
      tracing.LeaveService(result);
      return result;
    }
    #endregion

    #region Event raiser
    protected virtual void OnDeviceDisplayModeChanged() {
      DeviceDisplayModeChanged?.Invoke(this, EventArgs.Empty);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Any state other than Offline counts as online.
    /// </summary>
    private bool IsOnlineDevice(IDevice device) {
      return ConnectionManager.GetConnectionState(device) != Engineering.ConnectionManager.Contracts.Model.ConnectionState.Offline;
    }

    /// <summary>
    /// For example, in DeviceNameAndType mode a device named "Pump1" whose product name is "X"
    /// gives DisplayText "Pump1 (X)", while DeviceDisplayText stays "Pump1". An empty product name
    /// still produces the " ()" suffix.
    /// </summary>
    private DeviceDisplayInfo GetDeviceDisplayInfo(IDevice device, bool isOnline) {
      var deviceName = GetDeviceName(device, out bool hasName);
      var deviceTypeName = GetDeviceTypeName(device);
      var deviceDisplayText = GetDeviceDisplayText(device, isOnline, deviceName);

      string displayText;
      // Only these two modes append the product type; DeviceName and ApplicationName use the mode
      // text alone.
      if (CurrentDeviceDisplayMode == DeviceDisplayMode.DeviceNameAndType || CurrentDeviceDisplayMode == DeviceDisplayMode.CommunicationPath) {
        displayText = deviceDisplayText + " (" + deviceTypeName + ")";
      } else {
        displayText = deviceDisplayText;
      }

      return new DeviceDisplayInfo {
        DisplayText = displayText,
        DeviceName = deviceName,
        DeviceDisplayText = deviceDisplayText,
        DeviceProductName = deviceTypeName,
        DeviceDisplayMode = CurrentDeviceDisplayMode,
        HasName = hasName
      };
    }

    private string GetDeviceDisplayText(IDevice device, bool isOnline, string deviceName) {
      string result;
      switch (CurrentDeviceDisplayMode) {
        case DeviceDisplayMode.DeviceName:
        case DeviceDisplayMode.DeviceNameAndType:
          result = deviceName;
          break;

        // Online devices show their name. Offline devices show the application file name, falling
        // back to the device name when no file name is found.
        case DeviceDisplayMode.ApplicationName:
          if (isOnline) {
            result = deviceName;
          } else {
            result = GetDeviceApplicationFileName(device);
            if (string.IsNullOrEmpty(result)) {
              result = deviceName;
            }
          }

          break;

        case DeviceDisplayMode.CommunicationPath:
          result = GetCommunicationPath(device, isOnline);
          break;

        // Also covers Unknown, so the text falls back to the device name.
        default:
          result = deviceName;
          break;
      }

      return result;
    }

    /// <summary>
    /// hasName is false when the device can't be named or its name is empty. In both cases a
    /// resource placeholder is returned instead, so the name text is never empty.
    /// </summary>
    private string GetDeviceName(IDevice device, out bool hasName) {
      hasName = true;
      string result;
      if (!DeviceManager.SupportsDeviceName(device)) {
        result = Resources.NotNameable;
        hasName = false;
      } else {
        result = DeviceManager.GetDeviceName(device);
        if (string.IsNullOrEmpty(result)) {
          result = Resources.Unnamed;
          hasName = false;
        }
      }

      return result;
    }

    /// <summary>
    /// Returns an empty string when no description is available for the device.
    /// </summary>
    private string GetDeviceTypeName(IDevice device) {
      var description = DescriptionManager.GetDescription(device);
      if (description != null) {
        return description.ProductName;
      }

      return string.Empty;
    }

    /// <summary>
    /// Online devices use their live connection and offline devices use the connection information
    /// held by the offline frame facade. Both are rendered by the same
    /// ConnectionManager.GetDisplayAddressPath.
    /// </summary>
    private string GetCommunicationPath(IDevice device, bool isOnline) {
      if (isOnline) {
        var connection = ConnectionManager.GetConnection(device);
        return ConnectionManager.GetDisplayAddressPath(connection);
      }

      var connectionInfo = OfflineFrameFacade.GetConnectionInformation(device);
      return ConnectionManager.GetDisplayAddressPath(connectionInfo);
    }

    /// <summary>
    /// Prefers the file of the device application and otherwise uses the offline frame's file. Only
    /// FileInfo.Name, without the directory, is returned; an empty string means no file.
    /// </summary>
    private string GetDeviceApplicationFileName(IDevice device) {
      var application = DeviceApplicationManager.GetDeviceApplication(device);
      FileInfo fileInfo;
      if (application != null) {
        fileInfo = application.File;
      } else {
        fileInfo = OfflineFrameFacade.GetFile(device);
      }

      if (fileInfo != null) {
        return fileInfo.Name;
      }

      return string.Empty;
    }
    #endregion

    #region Component implementation

    /// <inheritdoc />
    public void StartUp() {
      // A missing entry reads as an empty string, which TryParse rejects, so the mode falls back
      // to DeviceNameAndType.
      var value = Configuration.GetValue(DeviceDisplayModeConfigName, string.Empty);
      if (!TryParse(value, out var deviceDisplayMode)) {
        deviceDisplayMode = DeviceDisplayMode.DeviceNameAndType;
      }

      // Assigned through the property so the resolved mode is persisted and listeners are
      // notified.
      CurrentDeviceDisplayMode = deviceDisplayMode;
    }
    #endregion

    #region IDeviceDisplayInfoProvider implementation
    /// <inheritdoc />
    public IEnumerable<DeviceDisplayMode> AvailableDeviceDisplayModes =>
      Enum.GetValues(typeof(DeviceDisplayMode)).Cast<DeviceDisplayMode>().Where(x => x != DeviceDisplayMode.Unknown).ToList<DeviceDisplayMode>();

    /// <inheritdoc />
    public bool TryParse(string value, out DeviceDisplayMode deviceDisplayMode) {
      // Enum.TryParse is case-sensitive in this overload and also accepts numeric strings,
      // including numbers that match no defined member.
      deviceDisplayMode = DeviceDisplayMode.Unknown;

      if (string.IsNullOrEmpty(value)) {
        return false;
      }

      if (Enum.TryParse(value, out deviceDisplayMode)) {
        return true;
      }
      // Resets to Unknown explicitly, because a failed Enum.TryParse leaves the enum's default
      // value instead.
      deviceDisplayMode = DeviceDisplayMode.Unknown;
      return false;
    }

    #endregion

    #region Private fields

    /// <summary>
    /// The 'Lanrovel.Gui.DeviceTree.DisplayMode' parameter settings field
    /// </summary>
    private const string DeviceDisplayModeConfigName = "Lanrovel.Gui.DeviceTree.DisplayMode";

    /// <summary>
    /// The connection manager
    /// </summary>
    private IConnectionManager connectionManager;

    /// <summary>
    /// The device manager
    /// </summary>
    private IDeviceManager deviceManager;

    /// <summary>
    /// The description manager
    /// </summary>
    private IDescriptionManager descriptionManager;

    /// <summary>
    /// The device application manager
    /// </summary>
    private IDeviceApplicationManager deviceApplicationManager;

    /// <summary>
    /// The offline frame facade
    /// </summary>
    private IOfflineFrameFacade offlineFrameFacade;

    /// <summary>
    /// The configuration
    /// </summary>
    private IConfiguration configuration;
    #endregion
  }
}
