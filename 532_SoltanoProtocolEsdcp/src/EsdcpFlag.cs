/*
 * Bit flags for ESDCP, with ProtocolMask covering bits 12 to 15.
 */
namespace Soltano.Protocol.Esdcp
{
  internal enum EsdcpFlag
  {
    SupportConfigRd = 0x01,
    SupportConfigWr = 0x02,
    AuthGiven = 0x08,
    Encrypt = 0x100,
    ProtocolMask = 0xF000,
  }
}
