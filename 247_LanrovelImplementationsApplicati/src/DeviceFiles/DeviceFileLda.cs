#region using

using System;
using System.Collections.Generic;

using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.ApplicationLogic.Properties;
using Lanrovel.Model.Device;

#endregion

namespace Lanrovel.Implementations.ApplicationLogic.DeviceFiles
{
  /// <summary>
  /// This class represents a device application file with the extension *.lda.
  /// </summary>
  public class DeviceFileLda : DeviceFile
  {
    /// <summary>
    /// Set by Read and cleared by CreateDevice, so Authenticate and CreateDevice only work between
    /// those two calls.
    /// </summary>
    private IDeviceApplicationPreview preview;

    private readonly IDeviceApplicationManager deviceApplicationManager;

    private readonly IDeviceApplicationBuilder deviceApplicationBuilder;

    private bool authenticationRequired;

    private ConnectionInformation connectionInformation;

    private readonly IParameterManager parameterManager;

    private readonly IApplicationLogic applicationLogic;

    #region constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="file"></param>
    public DeviceFileLda(System.IO.FileInfo file)
        : base(file)
    {
      // Get the services needed for this class
      deviceApplicationManager = SystemManager.GetService<IDeviceApplicationManager>();
      deviceApplicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>();
      parameterManager = SystemManager.GetService<IParameterManager>();
      applicationLogic = SystemManager.GetService<IApplicationLogic>();
    }

    #endregion

    #region IDeviceFile Members

    /// <summary>
    /// Reads device data from the device file. 
    /// </summary>
    public override void Read()
    {
      // Open device application
      preview = deviceApplicationManager.OpenPreview(File);

      // The device description is selected before the other properties are copied from the
      // preview.
      SelectDeviceDescription(preview.DeviceDescription);

      // Null names and ids from the preview become empty strings, so readers of these properties
      // never see null.
      PdbId = preview.PdbId ?? string.Empty;
      DeviceTypeName = preview.Name ?? string.Empty;
      ParameterValueCount = preview.ParameterCount;
      EncodedType = preview.EncodedType;

      if (preview.HasSafetyFiles)
      {
        // A checksum of zero is shown as unknown instead of "00000000".
        if (preview.SafetyParameterChecksum == 0)
        {
          SafetyParametersChecksum = Resources.unknown;
        }
        else
        {
          // Eight upper-case hex digits with leading zeros, e.g. 255 becomes "000000FF".
          SafetyParametersChecksum = preview.SafetyParameterChecksum.ToString("X8", CultureSettings.InvariantSettings);
        }
      }

      // Evaluated once at read time; later changes to the file are not picked up until Read runs
      // again.
      authenticationRequired = deviceApplicationManager.HasDevicePassword(preview);
      connectionInformation = preview.ConnectionInformation;

      // Must run last, because it needs the preview and decides CanInsert and ValidationMessage.
      RefreshState();
    }

    /// <summary>
    /// Writes device data to the device file.
    /// </summary>
    /// <param name="device">The device from which to get device data</param>
    /// <param name="updateProjectData">Indicates whether the device files data should also be updated</param>
    public override void Write(IDevice device, bool updateProjectData, bool createNewGuid = false)
    {
      IApplicationController applicationController = SystemManager.GetService<IApplicationController>();
      ModificationToolData modificationToolData = new ModificationToolData(applicationController.ApplicationName, applicationController.ApplicationVersion)
      {
        ToolInformation = applicationController.ApplicationDisplayName
      };

      // The device is stored into a device application first; the connection and the save below
      // act on that object.
      IDeviceApplication deviceApplication = deviceApplicationManager.StoreDeviceApplication(device);

      IOfflineDeviceDataElement offlineDeviceData = applicationLogic.GetOfflineDeviceDataElementFromDevice(device);

      // No connection on the offline element removes any connection the stored application
      // carried, so the file matches the project.
      if (offlineDeviceData.ConnectionInformation != null)
      {
        deviceApplicationBuilder.SetConnection(deviceApplication, offlineDeviceData.ConnectionInformation);
      }
      else
      {
        deviceApplicationBuilder.RemoveConnection(deviceApplication);
      }

      // Only a full save updates project data; otherwise the same content goes through the
      // temporary save path to the same file.
      if (updateProjectData)
      {
        deviceApplicationBuilder.Save(deviceApplication, File, modificationToolData, deviceApplicationManager.GetArchiveFormatVersion(device), createNewGuid);
      }
      else
      {
        deviceApplicationBuilder.SaveTemporary(deviceApplication, File, modificationToolData, deviceApplicationManager.GetArchiveFormatVersion(device), createNewGuid);
      }
    }

    /// <summary>
    /// Gets whether authentication with password is required.
    /// </summary>
    public override bool AuthenticationRequired
    {
      get { return authenticationRequired; }
    }

    /// <summary>
    /// Authenticate the device by checking the password.
    /// </summary>
    /// <param name="password">The password as string</param>
    /// <returns>True if password is correct, otherwise false.</returns>
    public override bool Authenticate(string password)
    {
      // Without a stored password any input, including null, is accepted.
      if (AuthenticationRequired)
      {
        if (preview == null)
        {
          // Throws when Read has not run or CreateDevice has already cleared the preview.
          throw new ApplicationException("Device application preview unknown. Please use this method only during insertion of devices.");
        }

        return deviceApplicationManager.VerifyDevicePassword(preview, password);
      }

      return true;
    }

    /// <summary>
    /// Creates a new device with device data from device file.
    /// </summary>
    /// <param name="notificationHandler">The notification handler</param>
    /// <returns>The device</returns>
    public override IDevice CreateDevice(IProjectNotificationHandler notificationHandler)
    {
      if (preview == null)
      {
        throw new ApplicationException("Device application preview unknown. Please use this method only during insertion of devices.");
      }

      IDevice device = deviceApplicationManager.CreateDevice(preview);

      IOfflineDeviceDataElement element = applicationLogic.GetOfflineDeviceDataElementFromDevice(device);

      element.DeviceFile = this;
      // Copies the connection read from the file onto the element, so Write later saves that
      // connection back unless it is changed.
      element.ConnectionInformation = element.DeviceFile.ConnectionInformation;
      element.InvalidParameterValues = SearchInvalidParameterValues(device);

      // The preview is used for one device only; a second CreateDevice or Authenticate throws
      // until Read runs again.
      preview = null;

      return device;
    }

    /// <summary>
    /// Searches for parameters with invalid value.
    /// </summary>
    /// <param name="device">The device containing the parameters</param>
    /// <returns>List of parameter values which are invalid in device parameter set</returns>
    private List<IParameterValue> SearchInvalidParameterValues(IDevice device)
    {
      List<IParameterValue> list = new List<IParameterValue>();

      foreach (IParameter parameter in parameterManager.GetParameters(device))
      {
        // Only parameters whose option is a crooked linear value are read and checked; all others
        // are skipped.
        if (parameter.Option is ILinearValue linear && linear.IsCrooked)
        {
          var result = parameterManager.Read(parameter);

          // Read errors and null values are ignored, so only values read successfully and marked
          // invalid are returned.
          if (!result.HasError && result.ParameterValue != null && !result.ParameterValue.IsValid)
          {
            list.Add(result.ParameterValue);
          }
        }
      }

      return list;
    }

    /// <summary>
    /// Gets connection information.
    /// </summary>
    public override ConnectionInformation ConnectionInformation
    {
      get { return connectionInformation; }
    }

    /// <summary>
    /// Gets definition of device file.
    /// </summary>
    public override bool SupportsDeviceApplication
    {
      get { return true; }
    }

    #endregion

    #region local methods

    /// <summary>
    /// Refreshes state of object
    /// </summary>
    private void RefreshState()
    {
      // An opened file blocks insertion before the device type is checked at all.
      if (IsFileOpened())
      {
        ValidationMessage = Resources.FileAlreadyOpened;
        CanInsert = false;
        return;
      }

      var result = deviceApplicationManager.CanCreateDevice(preview);

      if (result.ResultObject)
      {
        ValidationMessage = string.Empty;
        CanInsert = true;
      }
      else
      {
        // Falls back to a generic unsupported-type text with "LDA" when the check returns no error
        // object.
        ValidationMessage = result.ErrorObject != null ? result.ErrorObject.ToString() : string.Format(CultureSettings.InvariantSettings, Resources.DeviceTypeNotSupported, "LDA", string.Empty);
        CanInsert = false;
      }
    }

    #endregion
  }
}
