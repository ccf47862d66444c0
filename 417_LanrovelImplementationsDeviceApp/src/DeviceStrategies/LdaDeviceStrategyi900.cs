namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Text;

  using Lanrovel.Engineering;
  using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
  using Lanrovel.Engineering.Communication.Contracts.Model;
  using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
  using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
  using DorsaVo;
  using Lanrovel.Engineering.PackageManagement.Contracts.Model;
  using Lanrovel.Engineering.Parameter.Contracts.Model;
  using Lanrovel.Engineering.Parameter.Contracts.Services;
  using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
  using Lanrovel.Model.Device;
  using Lanrovel.Engineering.Device.Contracts.Services;
  using Lanrovel.Implementations.DeviceApplication.DeviceStrategies.ISeries;

  /// <summary>
  /// The class <c>LdaDeviceStrategyi900</c> inherits from the device strategiy base class and redefines functions to use the iSeries parameterset/iSeries safety file format.
  /// The parameterset file can be created for devices containing safety functions.
  /// </summary>
  /// <remarks>
  /// To provide an iSeries parameterset file and iSeries parameterset/safety configuration file the device strategy must return it.
  /// This class overrides the base class methods and implements the parameterset and safety configuration file handling using functions of the <c>LXD</c> DLL.
  /// </remarks>
  internal class LdaDeviceStrategyi900 : LdaDeviceStrategyBase
  {
    /// <summary>
    /// The <c>OfflineDeviceFacade</c> provides a hardware offline interface for an application
    /// </summary>
    private IOfflineDeviceFacade offlineDeviceFacade;

    /// <summary>
    /// The <c>DeviceApplicationBuilder</c> builds a device application for the programming device
    /// </summary>
    private IDeviceApplicationBuilder deviceApplicationBuilder;

    /// <summary>
    /// The <c>DeviceApplicationManager</c> is responsible for the IO&apos;s application behavior and GUI live cycle.
    /// </summary>
    private IDeviceApplicationManager deviceApplicationManager;

    /// <summary>
    /// The <c>ParameterManager</c> manages the parameterset data of all device in a project
    /// </summary>
    private IParameterManager parameterManager;

    /// <summary>
    /// The <c>SafetyManager</c> manages devices containing safety functions
    /// </summary>
    private ISafetyManager safetyManager;

    /// <summary>
    /// The <c>DescriptionManager</c> is responsible for loading device descriptions
    /// </summary>
    private IDescriptionManager descriptionManager;

    /// <summary>
    /// Name of the parameter group containing the settings for the PC communication parameterset
    /// </summary>
    private const string CommunicationParameterGroup = "PCCommunicationParameters";

    /// <summary>
    /// Fixed version number of the iSeries parameterset/safety configuration file (see LXD doc)
    /// </summary>
    private const uint ConfigurationFileVersion = 2;

    /// <summary>
    /// Name of the parameterset file
    /// </summary>
    private const string ParametersetFileName = "PLC_0_0.pprm";

    /// <summary>
    /// Name of the parameterset/safety configuration file
    /// </summary>
    private const string ParametersetConfigurationFileName = "ParSetConfig.cprm";

    /// <summary>
    /// The <c>deviceApplicationData</c> is responsible for loading device device data
    /// </summary>
    private IDeviceApplicationData deviceApplicationData;

    /// <summary>
    /// Instance of the tracing
    /// </summary>
    private readonly ITracing tracing;

    /// <inheritdoc />
    public LdaDeviceStrategyi900()
    {
      tracing = Lanrovel.Engineering.SystemManager.GetTracing(this);
    }

    /// <inheritdoc />
    public override void DeviceCreated(IDevice device, IDeviceApplication deviceApplication)
    {
      tracing.EnterMethod(device, deviceApplication);
      base.DeviceCreated(device, deviceApplication);

      bool excludeCommunicationParameters = DeviceApplicationBuilder.LoaderConfigurationBuilder.AreCommunicationParameterExcluded(deviceApplication.LoaderConfiguration);
      bool excludeMotorParameters = DeviceApplicationBuilder.LoaderConfigurationBuilder.AreMotorParameterExcluded(deviceApplication.LoaderConfiguration);
      // The groups start empty. Communication is assigned and Motor is OR-ed in, so either flag,
      // both or neither can be set.
      ParameterGroups excludedParameterGroups = 0;
      if (excludeCommunicationParameters)
      {
        excludedParameterGroups = ParameterGroups.CommunicationParameters;
      }

      if (excludeMotorParameters)
      {
        excludedParameterGroups |= ParameterGroups.MotorParameters;
      }

      OfflineDeviceFacade.SetExcludedParameterGroups(device, excludedParameterGroups);

      // Turning off save-all is needed for the exclusions to take effect; SavingDeviceApplication
      // ignores the excluded groups while save-all is set.
      if (excludeCommunicationParameters | excludeMotorParameters)
      {
        OfflineDeviceFacade.SetSaveAllParameter(device, false);
      }

      tracing.LeaveMethod();
    }

    /// <inheritdoc />
    public override void SavingDeviceApplication(IDevice device, IDeviceApplication deviceApplication)
    {
      tracing.EnterMethod(device, deviceApplication);
      base.SavingDeviceApplication(device, deviceApplication);

      // The exclusions are applied only when the device is not set to save all parameters;
      // otherwise the full set is written and all loader exclusion flags below become false.
      ParameterGroups excludedParameterGroups = 0;
      if (!OfflineDeviceFacade.GetSaveAllParameter(device))
      {
        excludedParameterGroups = OfflineDeviceFacade.GetExcludedParameterGroups(device);
      }

      // The parameterset has to be written first, because its CRC is stored inside the
      // configuration file.
      uint crc = StoreParametersetFile(deviceApplication, device, excludedParameterGroups);
      StoreParameterSetConfigurationFile(deviceApplication, crc);

      // The loader options are derived from the same excluded groups used to write the file, so
      // the recorded options match the file contents.
      bool excludeCommunicationParameters = excludedParameterGroups.HasFlag(ParameterGroups.CommunicationParameters);
      bool excludeMotorParameters = excludedParameterGroups.HasFlag(ParameterGroups.MotorParameters);
      bool excludeSafetyParameters = excludedParameterGroups.HasFlag(ParameterGroups.SafeParameters);

      DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeCommunicationParameter(deviceApplication.LoaderConfiguration, excludeCommunicationParameters);
      DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeMotorParameter(deviceApplication.LoaderConfiguration, excludeMotorParameters);
      DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeSafetyParameter(deviceApplication.LoaderConfiguration, excludeSafetyParameters);
      // The password file is added only when a download password exists; a null password adds no
      // file.
      if (SafetyManager.GetDownloadPassword(device) != null)
      {
        this.DeviceApplicationBuilder.LoaderConfigurationBuilder.AddSafetyFile(deviceApplication.LoaderConfiguration, "SafePWD.pwd");
      }

      DeviceApplicationBuilder.LoaderConfigurationBuilder.SetUseLoaderPassword(deviceApplication.LoaderConfiguration, false);

      tracing.LeaveMethod();
    }

    /// <inheritdoc />
    public override IEnumerable<IParameterValue> GetSafetyParameterValues(IDevice device)
    {
      var parameterValues = new List<IParameterValue>();

      // A null result means the device has no parameterised safety option or no safety
      // parameterset bytes; an empty list is returned in that case.
      IEnumerable<ISeries.ParameterValueDump> parameterValueDumps = GetSafetyParameterValueDumps(device);
      if (parameterValueDumps == null)
      {
        return parameterValues;
      }

      foreach (ISeries.ParameterValueDump parameterValue in parameterValueDumps)
      {
        // Dumps whose index and subindex do not match a known parameter are skipped rather than
        // reported.
        IParameter parameter = ParameterManager.GetParameter(device, new IndexId((int)parameterValue.Index, (int)parameterValue.SubIndex));
        if (parameter != null)
        {
          // Values that convert to null are skipped. An unsupported data type throws instead of
          // being skipped.
          object dataValue = GetValue(parameter, parameterValue.Data);
          if (dataValue != null)
          {
            IParameterValue pValue = ParameterManager.CreateParameterValue(parameter, dataValue, dataValue);
            parameterValues.Add(pValue);
          }
        }
      }

      return parameterValues;
    }

    /// <inheritdoc/>
    public override Version GetArchiveFormatVersion(IDevice device)
    {
      return new Version(2, 0, 0, 0);
    }

    /// <summary>
    /// Creates and stores the iSeries parameterset
    /// </summary>
    /// <param name="deviceApplication">Device application</param>
    /// <param name="device"> Device instance</param>
    /// <param name="excludedParameterGroups"> Parameter groups to exclude while writing parameterset</param>
    /// <returns>Returns CRC parameterset file</returns>
    private uint StoreParametersetFile(IDeviceApplication deviceApplication, IDevice device, ParameterGroups excludedParameterGroups)
    {
      tracing.EnterMethod(deviceApplication, device, excludedParameterGroups);

      IEnumerable<IParameter> parameters             = GetParameters(device, excludedParameterGroups);
      IEnumerable<IParameterValue> parameterValues   = DeviceApplicationData.GetFilteredParameterValues(deviceApplication, parameters);
      // The safety values are read from the stored safety parameterset and are written next to the
      // standard values, not merged into the filtered list.
      IEnumerable<ISeries.ParameterValueDump> safetyParameterValues = GetSafetyParameterValueDumps(device);

      var memoryStream = new MemoryStream();

      IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);
      string deviceType               = deviceDescription.Identity.EncodedType;
      Version deviceVersion           = deviceDescription.Identity.Version;

      var writer = new ParametersetFileiSeries();
      uint crc = writer.Write(memoryStream, parameterValues, safetyParameterValues, SafetyManager.GetSafetyParametersetCrc(device), deviceType, deviceVersion);

      // ToArray copies the whole buffer whatever the position, so resetting the position does not
      // change the result.
      memoryStream.Position = 0;
      byte[] parameterSetArray = memoryStream.ToArray();

      DeviceApplicationBuilder.AddFile(deviceApplication, parameterSetArray, FileType.Parametersets, ParametersetFileName);
      memoryStream.Close();

      tracing.LeaveMethod();
      return crc;
    }

    /// <summary>
    /// Returns a list of available iSeries Safety/Neuron parameters and their value
    /// </summary>
    /// <param name="device">Device instance</param>
    /// <returns>List of available iSeries Safety/Neuron parameters and their value</returns>
    private IEnumerable<ISeries.ParameterValueDump> GetSafetyParameterValueDumps(IDevice device)
    {
      var parametersetFile = new ParametersetFileiSeries();
      IEnumerable<ISeries.ParameterValueDump> safetyParameterValues = null;
      // Only devices with a parameterised safety option for the PLC host give safety values; all
      // others return null.
      if (SafetyManager.HasParameterisedSafetyOption(device, HostApplication.Plc))
      {
        byte[] safetyParameterset = SafetyManager.GetSafetyParameterset(device);
        if (safetyParameterset == null)
        {
          // When no safety parameterset is stored yet, the device defaults are used instead; these
          // can still be null or empty.
          safetyParameterset = SafetyManager.InitializeDefaultSafetyParameterset(device);
        }

        if (safetyParameterset != null && safetyParameterset.Length != 0)
        {
          using (var memoryStream = new MemoryStream())
          {
            memoryStream.Write(safetyParameterset, 0, safetyParameterset.Length);
            memoryStream.Seek(0, SeekOrigin.Begin);

            safetyParameterValues = parametersetFile.ReadParameterValues(memoryStream);
            memoryStream.Close();
          }
        }
      }

      return safetyParameterValues;
    }

    /// <summary>
    /// Returns the identification data of a parameterset
    /// </summary>
    /// <param name="device">Device instance</param>
    /// <param name="excludedParameterGroups">List of excluded parameter groups</param>
    /// <returns>List of parameter to be written in the parameterset</returns>
    protected IEnumerable<IParameter> GetParameters(IDevice device, ParameterGroups excludedParameterGroups)
    {
      var parameters        = new List<IParameter>();
      var excludedParameter = new List<IndexId>();
      var excludedRange     = new List<CodeRange>();

      IEnumerable<IParameter> deviceParameters = ParameterManager.GetParameters(device);

      LXDDevice lxdDevice = Lanrovel.Engineering.SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
      // Only the Communication group is resolved into index exclusions here. Motor and Safety
      // exclusions do not remove any parameters in this method.
      if (lxdDevice.ParameterGroupList != null && ((excludedParameterGroups & ParameterGroups.CommunicationParameters) != 0))
      {
        LXDParameterGroup communicationGroup = lxdDevice.ParameterGroupList.GetParameterGroup(CommunicationParameterGroup);
        if (communicationGroup != null)
        {
          GetExclusionsFromParameterGroup(communicationGroup, excludedParameter, excludedRange, 0);
        }
      }

      foreach (IParameter parameter in deviceParameters)
      {
        // Only downloadable parameters that have an IndexId are written; parameters with any other
        // id type are dropped.
        if (parameter.Attributes.IsDownloadable())
        {
          var indexId = parameter.Id as IndexId;
          if (indexId != null)
          {
            if (!excludedParameter.Contains(indexId))
            {
              bool found = false;
              foreach (CodeRange cr in excludedRange)
              {
                // The range bounds are inclusive and compare the index only, so every subindex of
                // an index in range is excluded.
                if (indexId.Index >= cr.MinCodeNumber && indexId.Index <= cr.MaxCodeNumber)
                {
                  found = true;
                  break;
                }
              }

              if (!found)
              {
                parameters.Add(parameter);
              }
            }
          }
        }
      }

      return parameters;
    }

    /// <summary>
    /// Appends all parameter ids to be excluded while writing a parameterset specified in a LXD parameter group
    /// </summary>
    /// <param name="lxdParameterGroup">Parameter group of a device</param>
    /// <param name="excludedParameters">Indizes of single paramater to be excluded while writing a parameterset</param>
    /// <param name="excludeRanges">Indizes of ranges of parameter to be excluded while writing a parameterset</param>
    /// <param name="offset">Address offset for parameter to be handled</param>
    private static void GetExclusionsFromParameterGroup(LXDParameterGroup lxdParameterGroup, List<IndexId> excludedParameters, List<CodeRange> excludeRanges, int offset)
    {
      if (lxdParameterGroup == null)
      {
        return;
      }

      foreach (LXDObjectRef referencedObject in lxdParameterGroup.Objects)
      {
        // The offset is added to the index only; subindices are kept as they are. Duplicate ids
        // are added only once.
        var referencedParameterId = new IndexId(referencedObject.Index + offset, referencedObject.SubIndex);
        if (!excludedParameters.Contains(referencedParameterId))
        {
          excludedParameters.Add(referencedParameterId);
        }
      }

      foreach (LXDObjectRange referencedObjectRange in lxdParameterGroup.ObjectRanges)
      {
        // Ranges are not de-duplicated, but overlapping ranges only repeat the same check.
        CodeRange referencedParameterIdRange = new CodeRange { MinCodeNumber = referencedObjectRange.MinIndex + offset, MaxCodeNumber = referencedObjectRange.MaxIndex + offset };
        excludeRanges.Add(referencedParameterIdRange);
      }
    }

    /// <summary>
    /// Creates and stores the iSeries parameterset/safety configuration file
    /// </summary>
    /// <param name="deviceApplication">Device application</param>
    /// <param name="parametersetCrc">CRC of the parameterset file</param>
    private void StoreParameterSetConfigurationFile(IDeviceApplication deviceApplication, uint parametersetCrc)
    {
      tracing.EnterMethod(deviceApplication, parametersetCrc);
      try
      {
        // Layout written here: version, a 4-byte checksum placeholder, a count of 1, the entry
        // size, the parameterset CRC, the file name with a terminating zero, then a UTC timestamp.
        var fileBytes = new List<byte>();
        fileBytes.AddRange(BitConverter.GetBytes(ConfigurationFileVersion));
        // This zero is a placeholder at bytes 4..7. It is replaced by the CRC of the whole array
        // further down, so the checksum is computed while these bytes are still zero.
        fileBytes.AddRange(BitConverter.GetBytes(Convert.ToUInt32(0)));
        fileBytes.AddRange(BitConverter.GetBytes((uint)1));
        // Entry size is the name length plus its zero terminator plus the 4-byte CRC, e.g. 12 + 1
        // + 4 = 17 for "PLC_0_0.pprm".
        ushort fileSize = Convert.ToUInt16(ParametersetFileName.Length + 1 + 4);
        fileBytes.AddRange(BitConverter.GetBytes(fileSize));
        fileBytes.AddRange(BitConverter.GetBytes(parametersetCrc));
        fileBytes.AddRange(Encoding.ASCII.GetBytes(ParametersetFileName));
        fileBytes.Add(0);

        // The timestamp comes after the entry and is covered by the checksum, so two saves of the
        // same project give different file bytes.
        DateTime now = DateTime.UtcNow;
        fileBytes.Add(Convert.ToByte(now.Hour));
        fileBytes.Add(Convert.ToByte(now.Minute));
        fileBytes.Add(Convert.ToByte(now.Day));
        fileBytes.Add(Convert.ToByte(now.Month));
        // BitConverter writes in the machine's byte order, which is little-endian on the platforms
        // .NET Framework 4.8 runs on; every multi-byte field in this file depends on that.
        fileBytes.AddRange(BitConverter.GetBytes(Convert.ToUInt16(now.Year)));

        byte[] fileBytesArray = fileBytes.ToArray();
        // The CRC is computed with a start value of UInt32.MaxValue over the full array, including
        // the zeroed placeholder.
        byte[] checkSum       = BitConverter.GetBytes(Checksum.GetCRCChecksum(fileBytesArray, UInt32.MaxValue));

        // The checksum is patched into bytes 4..7 only after it is computed; writing it earlier
        // would change the data it covers.
        for (int i = 0; i < 4; i++)
        {
          fileBytesArray[i + 4] = checkSum[i];
        }

        DeviceApplicationBuilder.AddFile(deviceApplication, fileBytesArray, FileType.Parametersets, ParametersetConfigurationFileName);
      }
      catch (Exception ex)
      {
        tracing.Exception(ex);
        throw;
      }

      tracing.LeaveMethod();
    }

    /// <summary>
    /// Gets an instance of the ParameterManager
    /// </summary>
    private IParameterManager ParameterManager
    {
      // The services are looked up lazily on first use and cached. Concurrent first calls may look
      // them up more than once.
      get { return parameterManager ?? (parameterManager = Lanrovel.Engineering.SystemManager.GetService<IParameterManager>()); }
    }

    private IOfflineDeviceFacade OfflineDeviceFacade
    {
      get { return offlineDeviceFacade ?? (offlineDeviceFacade = Lanrovel.Engineering.SystemManager.GetService<IOfflineDeviceFacade>()); }
    }

    private IDeviceApplicationBuilder DeviceApplicationBuilder
    {
      get { return deviceApplicationBuilder ?? (deviceApplicationBuilder = Lanrovel.Engineering.SystemManager.GetService<IDeviceApplicationBuilder>()); }
    }

    private IDeviceApplicationManager DeviceApplicationManager
    {
      get { return deviceApplicationManager ?? (deviceApplicationManager = Lanrovel.Engineering.SystemManager.GetService<IDeviceApplicationManager>()); }
    }

    /// <summary>
    /// Gets an instance of the <c>DeviceApplicationData</c>
    /// </summary>
    private IDeviceApplicationData DeviceApplicationData
    {
      get { return deviceApplicationData ?? (deviceApplicationData = Lanrovel.Engineering.SystemManager.GetService<IDeviceApplicationData>()); }
    }

    /// <summary>
    /// Gets an instance of the <c>SafetyManager</c>
    /// </summary>
    private ISafetyManager SafetyManager
    {
      get { return safetyManager ?? (safetyManager = Lanrovel.Engineering.SystemManager.GetService<ISafetyManager>()); }
    }

    /// <summary>
    /// Gets an instance of the <c>DescriptionManager</c>
    /// </summary>
    private IDescriptionManager DescriptionManager
    {
      get { return descriptionManager ?? (descriptionManager = Lanrovel.Engineering.SystemManager.GetService<IDescriptionManager>()); }
    }

    /// <summary>
    /// Converts the value bytes to an object of the parameter type
    /// </summary>
    /// <param name="parameter">Parameter to be converted</param>
    /// <param name="valueBytes">Byte array containing the values</param>
    /// <returns>The converted value</returns>
    private object GetValue(IParameter parameter, byte[] valueBytes)
    {
      // The value bytes are read little-endian from offset 0, and any bytes past the type's width
      // are ignored. Too few bytes make BitConverter or the indexer throw.
      ItemDataType dataType = parameter.ItemDataType;
      if (dataType == ItemDataType.OctetString)
      {
        return valueBytes;
      }

      if (dataType == ItemDataType.Unsigned8)
      {
        return valueBytes[0];
      }

      if (dataType == ItemDataType.Double)
      {
        return BitConverter.ToDouble(valueBytes, 0);
      }

      if (dataType == ItemDataType.Real32)
      {
        return BitConverter.ToSingle(valueBytes, 0);
      }

      if (dataType == ItemDataType.Integer16)
      {
        return BitConverter.ToInt16(valueBytes, 0);
      }

      if (dataType == ItemDataType.Integer32)
      {
        return BitConverter.ToInt32(valueBytes, 0);
      }

      if (dataType == ItemDataType.Integer64)
      {
        return BitConverter.ToInt64(valueBytes, 0);
      }

      if (dataType == ItemDataType.Integer8)
      {
        return (sbyte)valueBytes[0];
      }

      if (dataType == ItemDataType.VisibleString)
      {
        string value      = Encoding.ASCII.GetString(valueBytes);
        // The string ends at the first zero byte; without one, the whole decoded array is
        // returned.
        var endOfString = value.IndexOf('\0');
        if (endOfString >= 0)
        {
          return value.Substring(0, endOfString);
        }

        return value;
      }

      if (dataType == ItemDataType.Unsigned16)
      {
        return BitConverter.ToUInt16(valueBytes, 0);
      }

      if (dataType == ItemDataType.Unsigned32)
      {
        return BitConverter.ToUInt32(valueBytes, 0);
      }

      if (dataType == ItemDataType.Unsigned64)
      {
        return BitConverter.ToUInt64(valueBytes, 0);
      }

      if (dataType == ItemDataType.Boolean)
      {
        return BitConverter.ToBoolean(valueBytes, 0);
      }

      throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Cannot convert value bytes of parameter {0}", parameter));
    }
  }
}
