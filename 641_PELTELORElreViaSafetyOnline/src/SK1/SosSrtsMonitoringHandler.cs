/*
 * Builds and checks the monitoring state for one safety device object. RegisterMonitoringRequest
 * computes a CRC over the requested variable paths, the device object name and its guid.
 * ParseMonitoringReply recomputes that CRC from the same three inputs. It accepts a reply only if
 * the service code is 0x0103, the reply code is 1 and the CRC carried in the reply data matches.
 * An accepted reply holds a header followed by one value blob per variable. Each blob is decoded
 * with the matching entry of the data-type list and wrapped in a SosMonitoringTag. Any failure
 * yields one empty tag per requested path instead of partial results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
  /// <summary>
  /// Internal helper class for SafetyOnlineController
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  static internal class SosSrtsMonitoringHandler
  {
    /// <summary>
    /// Register a monitoring call
    /// </summary>
    /// <param name="guidDeviceObject"></param>
    /// <param name="stDeviceObjectName"></param>
    /// <param name="listVarPathsCurrentCall"></param>
    /// <param name="uiCrc"></param>
    static internal void RegisterMonitoringRequest(Guid guidDeviceObject, string stDeviceObjectName, List<int[]> listVarPathsCurrentCall, out uint uiCrc)
    {
      uiCrc = 0;

      // Only the list itself is null-checked. An empty list is allowed and gives a CRC built from
      // just the name and guid hash codes.
      if (Guid.Empty == guidDeviceObject
      || null == stDeviceObjectName
      || null == listVarPathsCurrentCall)
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      uiCrc = GetCrcForVarPathsAndDeviceObjectName(listVarPathsCurrentCall, stDeviceObjectName, guidDeviceObject);
    }

    /// <summary>
    /// Part of the code for SafetyOnlineController.ReadMonitoringTags()
    /// </summary>
    /// <param name="srReply"></param>
    /// <param name="guidDeviceObject"></param>
    /// <param name="listVarPathsCurrentCall"></param>
    /// <param name="listDataTypesCurrentCall"></param>
    /// <param name="listMonitoringTags"></param>
    static internal void ParseMonitoringReply(SosSrtsReply srReply, Guid guidDeviceObject, string stDeviceObjectName, List<int[]> listVarPathsCurrentCall, List<uint> listDataTypesCurrentCall, out List<ISafetyMonitoringTag> listMonitoringTags, out List<byte[]> listRawValues, out uint uiCycleCounter)
    {
      bool bSuccess;
      ushort usVariableCount;
      ushort usCrcListCount;
      byte[] abyAddValue;
      object objAddValue;
      uint uiCrc;
      int iElemID;

      // The output lists are allocated before any check, so every normal return hands back
      // non-null lists, including on failure.
      listRawValues = new List<byte[]>();
      listMonitoringTags = new List<ISafetyMonitoringTag>();
      uiCycleCounter = 0;

      // The path and data-type lists are parallel: entry i of each describes the same variable, so
      // their counts must agree.
      if (null == srReply
      || Guid.Empty == guidDeviceObject
      || null == stDeviceObjectName
      || null == listVarPathsCurrentCall
      || null == listDataTypesCurrentCall
      || (listVarPathsCurrentCall.Count != listDataTypesCurrentCall.Count))
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();

      if (0x0103 != srReply.ServiceCode)  // read variables service
      {
        throw new ArgumentException();
      }
      InternalHelper.DoNothingButRespectCodingRules();


      uiCrc = GetCrcForVarPathsAndDeviceObjectName(listVarPathsCurrentCall, stDeviceObjectName, guidDeviceObject);
      bSuccess = true;
      usVariableCount = 0;
      usCrcListCount = 0;
      uiCrc += 1;

      try
      {
        // Any exception from the reader or from the decoding below is caught and turned into the
        // failure result.
        SrtsSafetyReader reader = new SrtsSafetyReader(srReply.GetData());
        if (1 == srReply.ReplyCode)
        {
          // Header layout is a UInt16 variable count, a UInt16 CRC list count, a UInt32 cycle
          // counter and a UInt32 CRC, 12 bytes in all.
          usVariableCount = reader.ReadUInt16();
          usCrcListCount = reader.ReadUInt16();
          uiCycleCounter = reader.ReadUInt32();
          uiCrc = reader.ReadUInt32();

          // The reply's CRC is compared with a fresh CRC of this call's paths, name and guid. If
          // any of them differ from what the CRC was built from, no value is decoded.
          if (uiCrc == GetCrcForVarPathsAndDeviceObjectName(listVarPathsCurrentCall, stDeviceObjectName, guidDeviceObject))
          {
            // The loop runs to the count given in the reply, not the request. If the reply
            // announces more variables than there are data types, indexing the list throws and the
            // catch marks the parse as failed.
            for (uint i = 0; i < usVariableCount; i += 1)
            {
              uint numbits;
              if (false != ReadBinaryValueBlob(reader, out iElemID, out abyAddValue, out numbits))
              {
                // GetMonitoringValue returns null for an unknown type, or when the blob's byte
                // length or bit count does not fit the type. Either case aborts the whole parse.
                objAddValue = GetMonitoringValue(abyAddValue, listDataTypesCurrentCall[(int)i], (int) numbits);
                if (null == objAddValue)
                {
                  bSuccess = false;
                  break;
                }
                listRawValues.Add(abyAddValue);
                // Every tag of one reply is stamped with the same cycle counter from the header.
                ISafetyMonitoringTag sosMonTag = CreateSosMonitoringTag(listVarPathsCurrentCall[(int)i], stDeviceObjectName, objAddValue, uiCycleCounter);
                
                listMonitoringTags.Add(sosMonTag);
              }
              else
              {
                bSuccess = false;
                break;
              }
            }
          }
          else
          {
            bSuccess = false;
          }
        }
        else
        {
          bSuccess = false;
        }
      }
      catch
      {
        bSuccess = false;
      }

      // On failure, any partly filled lists are discarded. The tag list is refilled with one tag
      // per requested path, each with null path, device and value and cycle 0, so its count still
      // matches the request, while listRawValues stays empty.
      if (false == bSuccess)
      {
        listRawValues.Clear();
        listMonitoringTags.Clear();
        for (int i = 0; i < listVarPathsCurrentCall.Count; i += 1)
        {
          listMonitoringTags.Add(CreateSosMonitoringTag(null, null, null, 0));
        }
      }
      else
      {
        InternalHelper.DoNothingButRespectCodingRules();
      }

    }


    #region private static


    /// <summary>
    /// Evaluates a raw value to a real csafe database type
    /// </summary>
    /// <param name="raw"></param>
    /// <param name="uiMonitoringDataType"></param>
    /// <param name="nBits"></param>
    /// <returns></returns>
    static private Object GetMonitoringValue(byte[] raw, uint uiMonitoringDataType, int nBits)
    {
      // The uint is cast without a range check; a value with no matching case falls through to the
      // final null.
      MonitoringDataType eType = (MonitoringDataType)uiMonitoringDataType;

      switch (eType)
      {
        case MonitoringDataType.BOOL:
          // BOOL needs exactly one byte and one bit. Any non-zero byte gives true.
          if (raw.Length == 1 && nBits == 1)
          {
            System.Boolean ret = false;
            if (raw[0] == 0)
              ret = false;
            else
              ret = true;
            return ret;
          }
          break;

        case MonitoringDataType.INT:
          // Little-endian order: raw {0xFE, 0xFF} gives 0xFFFE, which the unchecked cast turns
          // into Int16 -2.
          if (raw.Length == 2 && nBits == 16)
            return unchecked((System.Int16)((uint)(raw[0] | (uint)(raw[1] << 8))));
          break;

        case MonitoringDataType.DINT:
          if (raw.Length == 4 && nBits == 32)
          {
            System.Int32 retval = 0;
            for (int i = 0; i < 4; ++i)
            {
              // Bytes are OR-ed in little-endian order. For example, {0x01, 0x02, 0x00, 0x00}
              // gives 0x0201 = 513. A top byte of 0x80 or more sets the sign bit and yields a
              // negative Int32.
              retval = retval | (raw[i] << i * 8);
            }
            return retval;
          }
          break;

        case MonitoringDataType.WORD:
          // Same byte order as INT but kept unsigned: {0xFE, 0xFF} gives 65534.
          if (raw.Length == 2 && nBits == 16)
            return unchecked((System.UInt16)(raw[0] | (raw[1] << 8)));
          break;

        case MonitoringDataType.BYTE:
          if (raw.Length == 1 && nBits == 8)
            return (System.Byte)raw[0];
          break;

        case MonitoringDataType.DWORD:
          if (raw.Length == 4 && nBits == 32)
          {
            System.UInt32 retval = 0;
            for (int i = 0; i < 4; ++i)
            {
              // Each byte is widened to UInt32 before shifting, so {0xFF, 0xFF, 0xFF, 0xFF} gives
              // 4294967295 rather than a negative value.
              retval = (System.UInt32)(retval | ((System.UInt32)raw[i] << i * 8));
            }
            return retval;
          }
          break;

        case MonitoringDataType.TIME:
          if (raw.Length == 4 && nBits == 32)
          {
            System.UInt64 retval = 0;
            for (int i = 0; i < 4; ++i)
            {
              retval = (System.UInt32)(retval | (System.UInt32)((System.UInt32)raw[i] << i * 8));
            }
            return retval;
          }
          break;
      }
      return null;
    }


    /// <summary>
    /// Create a SosMonitoringTag according to the provided information
    /// </summary>
    /// <param name="path"></param>
    /// <param name="stOnlineDevice"></param>
    /// <param name="value"></param>
    /// <param name="uiCycleCounter"></param>
    /// <returns></returns>
    static private SosMonitoringTag CreateSosMonitoringTag(int[] path, string stOnlineDevice, object value, uint uiCycleCounter)
    {
      SosMonitoringTag ret = new SosMonitoringTag(path, stOnlineDevice, value, uiCycleCounter);

      // Incoming tags are manipulated only when a manager exists and no ModulTestObject is set,
      // which is the opposite of the condition SosDialogs uses for its answer override.
      if (null != SrtsTestHelper.DataManipulationManager && null == SrtsTestHelper.DataManipulationManager.ModulTestObject)
      {
        SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(ret, "SAFETY_MONITORING_TAG");
      }
      else
      {
        InternalHelper.DoNothingButRespectCodingRules();
      }

      return ret;
    }


    /// <summary>
    /// Calculates crc for actual var paths
    /// </summary>
    /// <param name="listVarPaths"></param>
    /// <param name="stDeviceObjectName"></param>
    /// <param name="guidDeviceObject"></param>
    /// <returns></returns>
    static private uint GetCrcForVarPathsAndDeviceObjectName(List<int[]> listVarPaths, string stDeviceObjectName, Guid guidDeviceObject)
    {
      // The CRC starts from 0 and folds in every int of every path, then the device name's hash
      // code, then the guid's hash code, each through CalculateEther32Crc.
      uint uiCrc = 0;

      // Path boundaries are not folded in, so the paths {1,2},{3} and {1},{2,3} feed the same
      // sequence 1, 2, 3 and give the same CRC.
      for (int i = 0; i < listVarPaths.Count; i += 1)
      {
        for (int j = 0; j < listVarPaths[i].Length; j += 1)
        {
          uiCrc = SosHelper.CrcCalculator.CalculateEther32Crc(uiCrc, listVarPaths[i][j]);
        }
      }
      // string.GetHashCode is only guaranteed stable within one process, so this CRC is comparable
      // only to values computed in the same running process.
      uiCrc = SosHelper.CrcCalculator.CalculateEther32Crc(uiCrc, stDeviceObjectName.GetHashCode());
      uiCrc = SosHelper.CrcCalculator.CalculateEther32Crc(uiCrc, guidDeviceObject.GetHashCode());
      return uiCrc;
    }


    /// <summary>
    /// Reads a binary value BLOB from a SrSafetyReader
    /// </summary>
    /// <param name="reader">the reader</param>
    /// <param name="iElemID">the element id</param>
    /// <param name="raw">pointer to the raw data</param>
    /// <returns></returns>
    static private Boolean ReadBinaryValueBlob(SrtsSafetyReader reader, out int iElemID, out byte[] raw, out uint uiNumBits)
    // Raw data is a copy of the data inside the reader, so memory management inside the reader is not an issue here
    {
      uiNumBits = 0;
      UInt16 usBlobType = 0xB001;  // BLOB type: return only current binary value
      raw = new byte[0];
      iElemID = -1;
      UInt16 usBlobLen = reader.ReadBlobHead(usBlobType);
      // The 8-byte minimum is 2 bytes for the element id, 4 for the name id and 2 for the bit
      // count. A shorter blob returns false with raw empty and iElemID -1.
      if (usBlobLen >= sizeof(UInt16)+sizeof(UInt32)+sizeof(UInt16))     // At least element id, name id and num bits must be available
      {
        InternalHelper.DoNothingButRespectCodingRules();
        iElemID = reader.ReadUInt16();  // Read element id
        UInt32 uiNameId = reader.ReadUInt32();  // name id is not used
        uiNumBits = reader.ReadUInt16();    // number of bits is read
        Byte byNumBytes = InternalHelper.NumbitsToNumbytes(uiNumBits);  // Fetch number of bytes
        // For example, a blob length of 10 with 2 data bytes passes (8 + 2). A length of 9 returns
        // false after the header fields have already been read.
        if (usBlobLen < sizeof(UInt16)+sizeof(UInt32)+sizeof(UInt16) + byNumBytes)  // Is enough data in the block to read all data?
          return false;
        InternalHelper.DoNothingButRespectCodingRules();
        // A zero byte count leaves raw as the empty array and skips the alignment read.
        // GetMonitoringValue then rejects the value for every type.
        if (byNumBytes == (Byte)0)
        {
          InternalHelper.DoNothingButRespectCodingRules();
        }
        else
        {
          raw = reader.ReadBytes(byNumBytes); // Read raw data
          // The argument is the number of blob bytes left after the header and data. For example,
          // a length of 12 with 2 data bytes passes 2.
          reader.ReadAlign40(usBlobLen - sizeof(UInt16)-sizeof(UInt32)-sizeof(UInt16) - byNumBytes);  // Set to next full DWORD
        }
        return true;
      }
      return false;
    }

    #endregion private static

  }
}
