namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
  /// <summary>
  /// What an entry of a PROFINET scan stands for (written from the scan classes of ScanDevice.cs and the scan menu):
  /// the controller that scanned and the host controller, a scanned device (a device of the network) or a slave of the
  /// configuration, its modules and submodules, an empty slot or subslot, and an IO-Link device at a port.
  /// </summary>
  internal enum ScanDeviceType
  {
    Controller,
    HostController,
    Device,
    Slave,
    Module,
    Submodule,
    EmptySlot,
    IOLink
  }

  /// <summary>
  /// An entry of a PROFINET scan: the device, module and submodule it belongs to (the entry itself where it is one;
  /// null where it has none).
  /// </summary>
  internal interface IPNScanDevice
  {
    ScanDeviceType Type { get; }

    PNScanSlave GetSlave();

    PNScanModule GetModule();

    PNScanSubmodule GetSubmodule();
  }
}
