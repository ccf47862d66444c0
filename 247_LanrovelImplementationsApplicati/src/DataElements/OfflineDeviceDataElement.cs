using System;
using System.Collections.Generic;
using System.IO;

using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services.DataElements;
using Lanrovel.Implementations.ApplicationLogic.DeviceFiles;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.ApplicationLogic.DataElements
{
  /// <summary>
  /// This class represents the data element stored in an offline device frame.
  /// </summary>
  public class OfflineDeviceDataElement : PersistableDataElement, IOfflineDeviceDataElement, IDataElement
  {
      private string devicePassword;
      private ParameterGroups excludedParameterGroups;
      private IDeviceFile deviceFile;

      /// <summary>
      /// Starts as true, so a new element saves all parameters until told otherwise.
      /// </summary>
      private bool saveAllParameter = true;

      /// <summary>
      /// Gets or sets the device file where the device data of the offline device comes from.
      /// </summary>
      public IDeviceFile DeviceFile
      {
          get { return deviceFile; }
          set
          {
              deviceFile = value;
              // Marks the element modified on every set, even when the same file is assigned
              // again.
              SetIsModified();
          }
      }

      /// <summary>
      /// Gets or sets the device password.
      /// </summary>
      public string DevicePassword
      {
          get { return devicePassword; }
          set
          {
              // A same-value set is skipped only when a password already exists; setting null
              // while null still marks the element modified.
              if (devicePassword != null && devicePassword.Equals(value))
              {
                  return;
              }

              devicePassword = value;
              SetIsModified();
          }
      }

      /// <summary>
      /// Gets or sets if all parameters should be saved in the device data.
      /// </summary>
      public bool SaveAllParameter
      {
          get { return saveAllParameter; }
          set
          {
              if (saveAllParameter != value)
              {
                  saveAllParameter = value;
                  SetIsModified();
              }
          }
      }

      /// <summary>
      /// Gets or sets the parameter classes which should not be saved to the device data.
      /// </summary>
      public ParameterGroups ExcludedParameterGroups
      {
          get { return excludedParameterGroups; }
          set
          {
              // Repeated values are ignored so the element is only marked modified on a real
              // change.
              if (excludedParameterGroups.Equals(value))
              {
                  return;
              }

              excludedParameterGroups = value;
              SetIsModified();
          }
      }

      /// <summary>
      /// Updates file of device.
      /// </summary>
      /// <param name="targetFile">The new device file</param>
      public void UpdateFile(FileInfo targetFile)
      {
          // A move to the same location leaves the element unmodified.
          if (OfflineFrameFacade.IsSameLocation(DeviceFile.File, targetFile))
          {
              return;
          }

          DeviceFile.UpdateDeviceFile(targetFile);
          SetIsModified();
      }

      /// <summary>
      /// Creates a device file object with file info.
      /// </summary>
      /// <param name="targetFile">The device file where the device has its data from</param>
      /// <returns>The device file object</returns>
      public IDeviceFile CreateDeviceFile(FileInfo targetFile)
      {
          // The ".gdc" extension is matched ignoring case; every other name, whatever its
          // extension, becomes an LDA device file.
          if (targetFile.Name.EndsWith(".gdc", StringComparison.InvariantCultureIgnoreCase))
          {
              return new DeviceFileGdc(targetFile);
          }

          return new DeviceFileLda(targetFile);
      }

      /// <summary>
      /// Sets device data from device file.
      /// </summary>
      /// <param name="targetFile">The device file</param>
      public void SetDeviceFile(FileInfo targetFile)
      {
          // Goes through the DeviceFile setter, so the element is marked modified.
          DeviceFile = CreateDeviceFile(targetFile);
      }

      /// <summary>
      /// Gets or sets connection information of the device.
      /// </summary>
      public ConnectionInformation ConnectionInformation { get; set; }

      /// <summary>
      /// Gets or sets the parameter values with an invalid value.
      /// </summary>
      public List<IParameterValue> InvalidParameterValues { get; set; }
  }
}
