/*
 * Maps each ESDCP command name to the numeric code it stands for.
 */
namespace Soltano.Protocol.Esdcp
{
  internal enum EsdcpCmd
  {
    Discover = 1,
    Identity = 2,
    ConfigSet = 4,
    ConfigAck = 5,
    ConfigNack = 6,
    ExecReq = 7,
    ExecAck = 8,
    ConfigResp = 0x11,
    DontCare = 0xff,
  }
}
