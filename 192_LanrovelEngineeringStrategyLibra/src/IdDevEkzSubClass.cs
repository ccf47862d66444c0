/*
 * Decides whether a connected device matches a device description through a chain of
 * IdMethodLibrary checks, and reads the device's software version from the ekz string.
 * IsCompatible resolves the LXD and reads ekz. An empty ekz leaves the answer to
 * Check82009300Specific. Otherwise it checks ekz against the identity, then the PLC project name
 * for devices that IsGlobalDriveDeviceWithPLC accepts, then code value patterns, and last
 * CheckSubClass. The chain runs like the one in IdDevEkz, with CheckSubClass added as a final step
 * that must pass as well. Connection and the injected services must be set first.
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
  /// Defines the <see cref="IdDevEkzSubClass" />.
  /// </summary>
  [StrategyComponent]
  public class IdDevEkzSubClass : IIdentification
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

      // A null description returns false without any read from the device.
      if (deviceDescription == null)
      {
        return false;
      }
      var applicationDescription = this.LxdDescriptionManager.GetLxd(deviceDescription);
      var ekz = IdMethodLibrary.ReadEkz(Connection, OnlineIdentification);
      // With no ekz, none of the later checks run, CheckSubClass included.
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
      // Devices this test rejects skip the project-name check and go straight to the pattern
      // check.
      if (IdMethodLibrary.IsGlobalDriveDeviceWithPLC(ekz))
      {
        // Check PLC Project name
        if (!IdMethodLibrary.ReadAndCheckPLCProjectName(Connection, OnlineIdentification, applicationDescription.Device.Identity.LanrovelSoftwareIdentification))
        {
          return false;
        }
      }
      // Check application identification
      if (!IdMethodLibrary.CheckCodeValuePatterns(Connection, OnlineIdentification, applicationDescription.Device.Identity.LanrovelSoftwareIdentification))
      {
        // Failing the pattern check stops the chain, so CheckSubClass is never called.
        return false;
      }

      // Runs only after all earlier checks have passed, so the device must satisfy every one of
      // them and this last check too.
      return IdMethodLibrary.CheckSubClass(Connection, OnlineIdentification, applicationDescription.Device.Identity.LanrovelSoftwareIdentification);
    }

    /// <summary>
    /// The ReadSoftwareVersion.
    /// </summary>
    /// <returns>The <see>IResult</see>.</returns>
    public IResult<IConnection, Version> ReadSoftwareVersion()
    {
      // Reads ekz anew on every call, independent of any earlier IsCompatible call.
      var ekz = IdMethodLibrary.ReadEkz(Connection, OnlineIdentification);
      if (String.IsNullOrEmpty(ekz))
      {
        // A read failure is returned as a result holding a null version and a message, not thrown.
        return new Result<IConnection, Version>(Connection, null, "Could not read C200!");
      }

      var version = IdMethodLibrary.GetVersionFromEkz(ekz);
      if (version == null)
      {
        // This message covers the case where ekz was read but no version could be obtained from
        // it.
        return new Result<IConnection, Version>(Connection, null, "Could not parse EKZ!");
      }
      return new Result<IConnection, Version>(Connection, version, null);
    }
  }
}
