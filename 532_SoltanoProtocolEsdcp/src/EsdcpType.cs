/*
 * Numeric ESDCP value-type codes.
 */
namespace Soltano.Protocol.Esdcp
{
  internal enum EsdcpType
  {
    None = 0x00,
    String = 0x01,
    Ipv4 = 0x02,
    Sint32 = 0x03,
    Uint32 = 0x04,
    Sint16 = 0x05,
    Uint16 = 0x06,
    Sint8 = 0x07,
    Uint8 = 0x08,
    Baudrate = 0x09,
    File = 0x0A,
    Netcfg = 0x0B,
    Macid = 0x7f,
    /// <summary>
    /// Rdonly is 0x80, the top bit of a byte, above every other type code, including Macid at 0x7f.
    /// </summary>
    Rdonly = 0x80,
  }
}
