/*
 * Carries one service reply: the service code it answers, a reply code and the raw bytes that
 * ParseMonitoringReply reads through SrtsSafetyReader.
 */
using System;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
  [ConditionalActivateMessages("AP.Safety")]
  public class SosSrtsReply
  {
    UInt16 _uiServiceCode = 0;
    /// <summary>
    /// Starts at 0xffff, so a reply whose code was never set fails ParseMonitoringReply's check for
    /// reply code 1.
    /// </summary>
    UInt16 _uiReplyCode = 0xffff;
    Byte[] _abyReplyData = null;

    internal SosSrtsReply()
    {
    }


    internal UInt16 ServiceCode
    {
      get
      {
        return _uiServiceCode;
      }
      set
      {
        _uiServiceCode = value;
      }
    }

    internal UInt16 ReplyCode
    {
      get
      {
        return _uiReplyCode;
      }
      set
      {
        _uiReplyCode = value;
      }
    }


    internal void SetData(Byte[] abyData)
    {
      _abyReplyData = abyData;
    }

    internal Byte[] GetData()
    {
      return _abyReplyData;
    }
  }
}
