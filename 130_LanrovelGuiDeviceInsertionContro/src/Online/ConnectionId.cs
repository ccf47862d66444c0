namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
  /// <summary>
  /// Ids of connections offered by the connection manager
  /// </summary>
  internal enum ConnectionId : int
  {
    /// <summary>
    /// Zero is the enum default, so an unset ConnectionId means All.
    /// </summary>
    All = 0,

    /// <summary>
    /// Values must match the connection manager's ids; never renumber them.
    /// </summary>
    UsbPc = 1,
    PhoneNetPc = 4,
    CanPc = 5,
    ParallelPc = 6,
    ComPortPc = 7,
    EthernetWlanPc = 11,

    Diagnosis = 101,
    Can = 102,
    Ethernet = 103,
    Profinet = 104,
    EtherCat = 105,
    Lecom = 106,
    EthernetIp = 107,
    Profibus = 108,
    Usb = 109,
    Wlan = 110,
    ModbusTcp = 111,

  }
}
