/*
 * Abstract IP protocol base that passes its constructor arguments straight to ProtocolCommon and
 * adds a static broadcast test on IPv4 address bytes.
 */
using System.Collections.Generic;
using System.Net;
using Soltano.Driver.Common;
using Soltano.Logger.Contracts;

namespace Soltano.Protocol.Ip
{
  public abstract class ProtocolIp: ProtocolCommon
  {
    protected ProtocolIp(LinkCommon linkParent, 
                         Dictionary<string, string> configData,
                         ISoltanoLog log, LogCat logMask)
               : base(linkParent, configData, log, logMask ) 
    {
    }


    #region public methods

    #region IP address helper

    public static bool IsBroadcast(IPAddress ip)
    {
      var bytes = ip.GetAddressBytes();

      return (bytes[0] == 255  ||  bytes[1] == 255  ||  bytes[2] == 255  ||  bytes[3] == 255);
    }

    #endregion IP address helper

    #endregion public methods
  } // class ProtocolIp
}
