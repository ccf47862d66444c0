/*
 * Bundles the values that describe one safety service call: connection id, transaction number,
 * destination address, service code, maximum telegram data size, the device object guid and a
 * payload. Each member is a plain field behind an internal accessor with no checks. Any value is
 * stored as given, including zero or Guid.Empty, so the code that fills the object must set every
 * field the receiver reads.
 */
using System;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using PELTELOR.ElreVia.SafetyEditor;


namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
  [ConditionalActivateMessages("AP.Safety")]
  public class SosActiveService
  {
    uint _uiConnectID;
    uint _uiTAN;
    byte _byDestAddr;
    ushort _usServiceCode;
    uint _uiMaxTelegramDataSize;

    Guid _guidDeviceObject = Guid.Empty;
    /// <summary>
    /// Null until SetData runs. SetData and GetData pass the same array reference through without
    /// copying, so a caller that changes the array afterwards also changes what GetData returns.
    /// </summary>
    Byte[] _abyServiceData = null;

    internal SosActiveService()
    {
    }

    internal void SetData(Byte[] abyData)
    {
      _abyServiceData = abyData;
    }

    internal Byte[] GetData()
    {
      return _abyServiceData;
    }
    
    internal uint MaxTelegramDataSize
    {
      get
      {
        return _uiMaxTelegramDataSize;
      }
      set
      {
        _uiMaxTelegramDataSize = value;
      }
    }

    internal UInt16 ServiceCode
    {
      get
      {
        return _usServiceCode;
      }
      set
      {
        _usServiceCode = value;
      }
    }

    internal Byte DestinationAddress
    {
      get
      {
        return _byDestAddr;
      }
      set
      {
        _byDestAddr = value;
      }
    }

    internal UInt32 TransactionNumber
    {
      get
      {
        return _uiTAN;
      }
      set
      {
        _uiTAN = value;
      }
    }

    internal UInt32 ConnectId
    {
      get
      {
        return _uiConnectID;
      }
      set
      {
        _uiConnectID = value;
      }
    }

    internal Guid DeviceObjectGuid
    {
      get
      {
        return _guidDeviceObject;
      }
      set
      {
        _guidDeviceObject = value;
      }
    }
  }
}
