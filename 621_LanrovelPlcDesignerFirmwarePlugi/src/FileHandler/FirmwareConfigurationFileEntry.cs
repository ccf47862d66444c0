/*
 * Plain mutable record holding one device's identity, connector, bus, net and node numbers, two
 * firmware versions and a file name, with no logic of its own.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler;
internal class FirmwareConfigurationFileEntry
{
  public Guid DeviceObjectGuid;
  public string DeviceName;
  public IConnector Connector;
  public ushort BusType;
  public ushort NetId;
  public uint NodeId;
  public Version FirmwareVersion;
  public Version FirmwareVersionStandard;
  public string FileName;
  public string DeviceIdentificationId;
}
