/*
 * Decides whether a connected device matches a device description through a chain of
 * IdMethodLibrary checks, and reads the device's software version. IsCompatible looks up the LXD
 * for the description and reads the ekz string from the device. If that string is empty,
 * Check82009300Specific alone gives the answer. Otherwise the string is checked against the
 * description's identity, then the PLC project name is checked when IsGlobalDriveDeviceWithPLC
 * holds, and finally the code value patterns are checked. Connection and the injected services
 * must be set before any call.
 */
namespace Lanrovel.Engineering.StrategyLibrary
{
  using System;
  using Lanrovel.Model.Device;
  using Engineering.Communication.Contracts.Model;
  using Engineering.Device.Contracts.Services.Identification;
  using Engineering.Device.Contracts.Strategies;
  using Engineering.Device.Contracts.Services;
  using Engineering.DeviceStrategies.Strategies;
  using Microsoft.Practices.Unity;
  using IIdentification = Lanrovel.Engineering.Device.Contracts.Strategies.IIdentification;


  /// <summary>
  /// Defines the <see cref="IdDevEkz" />.
  /// </summary>
  [StrategyComponent]
  public class IdDevEkz : IIdentification
  {
    /// <summary>
    /// Gets or sets the OnlineIdentification.
    /// </summary>
    [Dependency]
    public IOnlineIdentification OnlineIdentification { get; set; }

    /// <summary>
    /// Gets or sets the LxdDescriptionManager.
    /// </summary>
    [Dependency]
    public ILxdDescriptionManager LxdDescriptionManager { get; set; }

    /// <summary>
    /// Gets or sets the Connection.
    /// </summary>
    public IConnection Connection { get; set; }

    /// <summary>
    /// The IsCompatible.
    /// </summary>
    /// <param name="deviceDescription">The deviceDescription<see cref="LXD"/>.</param>
    /// <returns>The <see cref="bool"/>.</returns>
    public bool IsCompatible(IDeviceDescription deviceDescription)
    {

      // A null description is rejected before any device access.
      if (deviceDescription == null)
      {
        return false;
      }
      var applicationDescription = this.LxdDescriptionManager.GetLxd(deviceDescription);
      var ekz = IdMethodLibrary.ReadEkz(Connection, OnlineIdentification);
      // A null or empty ekz skips every ekz-based check below; the specific check's result is
      // returned as is.
      if (String.IsNullOrEmpty(ekz))
      {
        var result = IdMethodLibrary.Check82009300Specific(Connection, OnlineIdentification, applicationDescription.Device.Identity);
        return result;
      }
      // Check Device
      if (!IdMethodLibrary.CheckEkz(ekz, applicationDescription.Device.Identity))
      {
        return false;
      }
      // The PLC project name is checked only for ekz values that pass this test; other devices go
      // straight to the pattern check.
      if (IdMethodLibrary.IsGlobalDriveDeviceWithPLC(ekz))
      {
        // Check PLC Project name
        if (!IdMethodLibrary.ReadAndCheckPLCProjectName(Connection, OnlineIdentification, applicationDescription.Device.Identity.LanrovelSoftwareIdentification))
        {
          return false;
        }
      }
      // Reached only after every earlier check has passed; the pattern check's result is the final
      // answer.
      return IdMethodLibrary.CheckCodeValuePatterns(Connection, OnlineIdentification, applicationDescription.Device.Identity.LanrovelSoftwareIdentification);
    }

    /// <summary>
    /// The ReadSoftwareVersion.
    /// </summary>
    /// <returns>The <see>IResult</see>.</returns>
    public IResult<IConnection, Version> ReadSoftwareVersion()
    {
      // The ekz string is read again on each call rather than reused from IsCompatible.
      var ekz = IdMethodLibrary.ReadEkz(Connection, OnlineIdentification);
      if (String.IsNullOrEmpty(ekz))
      {
        // A failed read gives a result with a null version and a message instead of an exception.
        return new Result<IConnection, Version>(Connection, null, "Could not read C200!");
      }

      // A null result means the string was read but no version could be taken from it, which this
      // method reports as a separate message.
      var version = IdMethodLibrary.GetVersionFromEkz(ekz);
      if (version == null)
      {
        return new Result<IConnection, Version>(Connection, null, "Could not parse EKZ!");
      }
      return new Result<IConnection, Version>(Connection, version, null);
    }
  }
}
