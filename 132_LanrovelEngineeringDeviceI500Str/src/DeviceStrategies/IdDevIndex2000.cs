#region Using Directives

using System;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using IIdentification = Lanrovel.Engineering.Device.Contracts.Strategies.IIdentification;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Model.Device;
using DorsaVo;
using Microsoft.Practices.Unity;

#endregion

namespace Lanrovel.Engineering.DeviceI500.Strategies.DeviceStrategies
{
    /// <summary>
    /// Identification Strategy for device type i500.
    /// </summary>
    [StrategyComponentAttribute]
    public class IdDevIndex2000 : IIdentification, IConnectionStrategy
    {

        #region IIdentification Members
        /// <summary>
        /// Gets or sets the OnlineIdentification.
        /// </summary>
        /// <value>The OnlineIdentification.</value>
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        /// <summary>
        /// Gets or sets the LxdDescriptionManager.
        /// </summary>
        /// <value>The LxdDescriptionManager.</value>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        public IConnection Connection { get; set; }

    /// <summary>
    /// Indicates whether the specified device description is compatible
    /// to the device this strategy is used for.
    /// </summary>
    /// <param name="deviceDescription">The device description.</param>
    /// <returns>
    /// Indication whether the device description and the check strategy are compatible.
    /// </returns>
    public bool IsCompatible(IDeviceDescription deviceDescription)
    {
      // Without a tracing service the check is not logged, but the device is still checked.
      ITracing ts = SystemManager.GetTracing(this);
      ts?.EnterMethod(deviceDescription);
      // A null description never matches; LeaveMethod is called on every exit so enter and leave
      // stay paired.
      if (null == deviceDescription)
      {
        ts?.LeaveMethod(false);
        return false;
      }

      // Read characteristic values for name and firmware version...
      IResult<ParameterId, string> nameResult =
        OnlineIdentification.ReadString(Connection, new IndexId(0x2000, 5));
      // The name is read first; any read error ends the check before the firmware object is
      // touched.
      if (nameResult.HasError)
      {
        ts?.Debug("Reading 0x2000/5 failed.");
        ts?.LeaveMethod(false);
        return false;
      }
      ts?.Debug("Object 0x2000/5 read with value: {0}", nameResult.ResultObject);
      string deviceName = nameResult.ResultObject;
      IResult<ParameterId, string> firmwareResult =
        OnlineIdentification.ReadString(Connection, new IndexId(0x2000, 4));
      if (firmwareResult.HasError)
      {
        ts?.Debug("Reading 0x2000/4 failed.");
        ts?.LeaveMethod(false);
        return false;
      }
      ts?.Debug("Object 0x2000/4 read with value: {0}", firmwareResult.ResultObject);
      // The raw firmware string is normalized the same way here and in ReadSoftwareVersion, so
      // both compare equal forms.
      string version = PrepareOnlineVersionString(firmwareResult.ResultObject);
      ts?.Debug("Prepared online version string: {0}", version);
      // Get LXD description for device...
      LXD lxd = LxdDescriptionManager.GetLxd(deviceDescription);
      // ...and use it to check device name and version...
      if (false == IdMethodLibrary.CheckFwTypeKeyAndVersion(deviceName, version, lxd))
      {
        ts?.Debug("Checking firmware type key and version result failed.");
        ts?.LeaveMethod(false);
        return false;
      }
      // ...and do the object value check
      if (false == IdMethodLibrary.CheckObjectValuePatterns(Connection, OnlineIdentification, lxd.Device.Identity.LanrovelSoftwareIdentification))
      {
        ts?.Debug("Object value patterns do not match.");
        ts?.LeaveMethod(false);
        return false;
      }

      ts?.LeaveMethod(true);
      return true;
    }

    /// <summary>
    /// Reads the software version.
    /// </summary>
    /// <returns>
    /// The result of the read device software version.
    /// </returns>
    public IResult<IConnection, Version> ReadSoftwareVersion()
    {
      IResult<ParameterId, string> firmwareResult =
        OnlineIdentification.ReadString(Connection, new IndexId(0x2000, 4));
      if (firmwareResult.HasError)
      {
        // On a read error the result carries a null version together with the error object.
        return new Result<IConnection, Version>(Connection, null, firmwareResult.ErrorObject);
      }
      Version version = IdMethodLibrary.ParseOnlineVersionString(PrepareOnlineVersionString(firmwareResult.ResultObject));
      return new Result<IConnection, Version>(Connection, version, null);
    }

    /// <summary>
    /// Prepares the online version string by removing unneccessary sub strings.
    /// </summary>
    /// <param name="rawValue">The raw value.</param>
    /// <returns>The normalized value.</returns>
    private static string PrepareOnlineVersionString(string rawValue)
    {
        // Example: " v01.02.03 build 7" becomes "01.02.03"; the leading V is dropped
        // case-insensitively and only the first space-separated token is kept.
        rawValue = rawValue.Trim();
        if (rawValue.StartsWith("V", StringComparison.OrdinalIgnoreCase))
        {
            rawValue = rawValue.Substring(1).Trim();
        }
        // An input of only whitespace or "V" yields an empty string, since Split always returns at
        // least one element.
        return rawValue.Split(' ')[0].Trim();
    }
    #endregion

  }
}
