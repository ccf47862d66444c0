/*
 * Identifies a device by reading object indices 0x1000 and 0x1018 subindices 1 to 3 over the
 * connection, and compares them with the identity in the matching LXD. IsCompatible needs every
 * read to succeed, the software version to be at least the one in the description, and a formatted
 * revision string to equal the description's EncodedType. ReadSoftwareVersion decodes subindex 3
 * the same way. Connection and the injected services must be set first.
 */
namespace Lanrovel.Engineering.StrategyLibrary
{
  using System;
  using System.Globalization;
  using Lanrovel.Model.Device;
  using Engineering.Communication.Contracts.Model;
  using Engineering.Device.Contracts.Services;
  using Engineering.Device.Contracts.Services.Identification;
  using Engineering.Device.Contracts.Strategies;
  using Engineering.Parameter.Contracts.Model;
  using Microsoft.Practices.Unity;
  using IIdentification = Lanrovel.Engineering.Device.Contracts.Strategies.IIdentification;
  

  /// <summary>
  /// Defines the <see cref="IdDevIndex1000" />.
  /// </summary>
  [StrategyComponent]
  public class IdDevIndex1000 : IIdentification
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
      if (deviceDescription == null)
      {
        return false;
      }

      var lxd = LxdDescriptionManager.GetLxd(deviceDescription);

      // Only whether this read succeeds counts; its value is never used.
      var resIndex1000 = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1000, 0));
      if (resIndex1000.HasError)
      {
        return false;
      }

      var resIndex1018S01 = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1018, 1));
      if (resIndex1018S01.HasError)
      {
        return false;
      }
      var versionIdent = resIndex1018S01.ResultObject;

      var resIndex1018S02 = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1018, 2));
      if (resIndex1018S02.HasError)
      {
        return false;
      }
      var revisionNumber = resIndex1018S02.ResultObject;

      var resIndex1018S03 = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1018, 3));
      if (resIndex1018S03.HasError)
      {
        return false;
      }
      // GetBytes and ToInt16 use the machine's byte order; on a little-endian machine bytes 2 and
      // 3 are the upper 16 bits. Example: 0x00020005 gives software 2, hardware 5, and Version
      // 2.5.0.0.
      var softRevByte = BitConverter.GetBytes(resIndex1018S03.ResultObject);
      var software = BitConverter.ToInt16(softRevByte, 2);
      var hardware = BitConverter.ToInt16(softRevByte, 0);
      var softVersion = new Version(software, hardware, 0, 0);



      // Parsed with Version(string), which needs two to four numeric parts.
      var version = new Version(lxd.Device.Identity.LanrovelSoftwareIdentification.Version);
      // X4 pads to at least four uppercase hex digits. Example: versionIdent 0x1A and
      // revisionNumber 0x203 give "V001A:P0203".
      var revision = String.Format(CultureInfo.InvariantCulture, "V{0:X4}:P{1:X4}", versionIdent, revisionNumber);

      return softVersion >= version && revision == lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType;
    }

    /// <summary>
    /// The ReadSoftwareVersion.
    /// </summary>
    /// <returns>The <see>IResult</see>.</returns>
    public IResult<IConnection, Version> ReadSoftwareVersion()
    {
      var resIndex1018S03 = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1018, 3));
      if (resIndex1018S03.HasError)
      {
        // The read's own error object is passed on unchanged, with a null version.
        return new Result<IConnection, Version>(Connection, null, resIndex1018S03.ErrorObject);
      }
      // Decoded exactly as in IsCompatible, so both methods report the same version for the same
      // device.
      var softRevByte = BitConverter.GetBytes(resIndex1018S03.ResultObject);
      var software = BitConverter.ToInt16(softRevByte, 2);
      var hardware = BitConverter.ToInt16(softRevByte, 0);
      var softVersion = new Version(software, hardware, 0, 0);

      return new Result<IConnection, Version>(Connection, softVersion, null);
    }
  }
}
