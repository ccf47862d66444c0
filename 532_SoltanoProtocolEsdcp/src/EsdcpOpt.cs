/*
 * Numeric ESDCP option codes.
 */
namespace Soltano.Protocol.Esdcp
{
  internal enum EsdcpOpt
  {
    Nop = 0,
    Devicename = 1,
    Serialnum = 2,
    Ipaddr = 3,
    Netmask = 4,
    Gwaddr = 5,
    Fwver = 7,
    Appver = 8,
    Reset = 9,
    Devicetype = 0x0A,

    Devicex = 0x40,
    Devicexdesc = 0x41,
    Macid = 0x7F,

    /// <summary>
    /// FlagNew is 0x80, the top bit of a byte, above every other option code here.
    /// </summary>
    FlagNew = 0x80
  }
}
