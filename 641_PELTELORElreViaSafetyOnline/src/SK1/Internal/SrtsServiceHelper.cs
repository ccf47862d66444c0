/*
 * Reads and writes a tagged binary record format and provides small helpers for the safety online
 * layer. Each field is a 16-bit tag and a 16-bit total length that counts the 4-byte header, then
 * a payload padded to a multiple of 4 bytes. SrtsServiceWriter builds a request buffer field by
 * field, and SrtsSafetyReader walks a reply buffer in the same order, checking each header before
 * reading its payload. The static helpers cover a result dialog, assertions, ASCII text checks, a
 * check of the calling assembly, host and user names, and bit-to-byte rounding.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

using PELTELOR.ElreVia.SafetyOnline;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.SafetyUtilities;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
  /// <summary>
  /// Sequential reader over one reply buffer; every call advances the shared stream position, so
  /// fields must be read in the exact order the reply lays them out. Integers are read
  /// little-endian by BinaryReader.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  class SrtsSafetyReader
  {
    private byte[] _abyData;
    private BinaryReader _rdr;


    /// <summary>
    /// The array is wrapped rather than copied, so it must not be changed while reading.
    /// </summary>
    internal SrtsSafetyReader(byte[] abyReplyData)
    {
      _abyData = abyReplyData;
      _rdr = new BinaryReader(new MemoryStream(_abyData));
    }

    internal ushort ReadUInt16()
    {
      ushort uiVal;

      uiVal = _rdr.ReadUInt16();
      return uiVal;
    }

    internal uint ReadUInt32()
    {
      uint uiVal;

      uiVal = _rdr.ReadUInt32();
      return uiVal;
    }

    /// <summary>
    /// Counts above int.MaxValue turn negative in the cast and make BinaryReader throw.
    /// </summary>
    internal byte[] ReadBytes(uint count)
    {
      byte[] aby;

      aby = _rdr.ReadBytes( (int)count );
      return aby;
    }

    /// <summary>
    /// Consumes the 4-byte header and leaves the stream at the payload start, returning the payload
    /// length; for example, a field length of 12 yields 8. It rejects a wrong tag, a length below 4
    /// or not a multiple of 4, and a length larger than the whole reply.
    /// </summary>
    internal ushort ReadBlobHead(ushort tagWanted)
    {
      ushort tagFound;
      ushort fieldLength;
      ushort blobLength;

      if (_rdr.BaseStream.Position + 4 > _abyData.Length)
        throw new ArgumentException("Invlid stream position");
      InternalHelper.DoNothingButRespectCodingRules();

      tagFound = _rdr.ReadUInt16();

      if (tagFound != tagWanted)
        throw new ArgumentException("Unexpected field in data (code " + tagFound.ToString() + ")");
      InternalHelper.DoNothingButRespectCodingRules();

      fieldLength = _rdr.ReadUInt16();

      if (fieldLength < 4)
        throw new ArgumentException("Illegal field length in data (" + fieldLength.ToString() + ")");
      InternalHelper.DoNothingButRespectCodingRules();

      if ((fieldLength % 4) != 0)
        throw new ArgumentException("Illegal field length in data (" + fieldLength.ToString() + ")");
      InternalHelper.DoNothingButRespectCodingRules();

      if (_abyData.Length < fieldLength)
        throw new ArgumentException("Reply contains a cut-off field (code " + tagWanted.ToString() + ")");
      InternalHelper.DoNothingButRespectCodingRules();

      blobLength = (ushort)(fieldLength - 4);

      return blobLength;
    }

    /// <summary>
    /// The payload read includes the padding, so trailing NUL bytes (terminator and fill) are
    /// trimmed; LF is turned back into CRLF, the reverse of GetStringUTF8. A zero-length payload
    /// leaves str empty.
    /// </summary>
    internal void ReadStrBlob(ushort tagExpected, out string str)
    {
      ushort blobLength;

      str = String.Empty;

      blobLength = ReadBlobHead(tagExpected);

      if (blobLength!=0)
      {
        string strTemp;
        byte[] aby;
        
        aby = _rdr.ReadBytes(blobLength);

        // BinaryReader.ReadBytes returns fewer bytes at end of stream instead of throwing, and
        // this check fires only in debug builds.
        Debug.Assert(aby.Length == blobLength);

        strTemp = Encoding.UTF8.GetString(aby);

        str = strTemp.TrimEnd(new char[] { '\0' });
        str = str.Replace("\n", "\r\n");
      }
      else
      {
        InternalHelper.DoNothingButRespectCodingRules();
      }
    }

    /// <summary>
    /// Takes the number of fill bytes to skip (0 to 3), not a stream offset; 3 is skipped as a byte
    /// plus a ushort.
    /// </summary>
    internal void ReadAlign40(int fill)
    {
      switch(fill)
      {
        case 0:
          break;
        case 1:
          _rdr.ReadByte();
          break;
        case 2:
          _rdr.ReadUInt16();
          break;
        case 3:
          _rdr.ReadByte();
          _rdr.ReadUInt16();
          break;
        default:
          throw new ArgumentException(
            "Impossible alignment offset (" + fill.ToString() + ")");
      }
    }
  }

  /// <summary>
  /// Builds a request in memory; fields are appended in call order and GetBuffer returns a copy of
  /// everything written so far.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  class SrtsServiceWriter
  {
    private MemoryStream _msReqData;
    private BinaryWriter _wrAsUTF8;

    const uint ALIGNMENT = 4;

    internal SrtsServiceWriter()
    {
      // we're serializing to UTF8 to be able to handle special characters like
      // A Umlaut etc.
      _msReqData = new MemoryStream();
      // The UTF-8 setting affects only char and string writes; strings here are encoded by
      // GetStringUTF8 and written as raw bytes.
      _wrAsUTF8 = new BinaryWriter(_msReqData, Encoding.UTF8);
    }

    internal byte[] GetBuffer()
    {
      byte[] aby;

      aby = _msReqData.ToArray();
      return aby;
    }

    internal void WriteUInt32(uint uiVal)
    {
      _wrAsUTF8.Write(uiVal);
    }

    internal void WriteUInt16(ushort uiVal)
    {
      _wrAsUTF8.Write(uiVal);
    }

    /// <summary>
    /// Pads by the total stream length, so alignment is relative to the buffer start; a length of 5
    /// gets 3 zero bytes, 6 gets 2, 7 gets 1.
    /// </summary>
    internal void WriteAlign40()
    {
      // align to ALIGNMENT bytes
      switch (_msReqData.Length % 4)
      {
        case 0:
          break;

        case 1:
          _wrAsUTF8.Write((byte)0);
          _wrAsUTF8.Write((ushort)0);
          break;

        case 2:
          _wrAsUTF8.Write((ushort)0);
          break;

        case 3:
          _wrAsUTF8.Write((byte)0);
          break;
      }
    }

    /// <summary>
    /// Rounds the content up to a multiple of 4 and adds the 4-byte header; for example, 5 becomes
    /// 8 and then 12. Totals above 65535 throw because the length is stored in a ushort.
    /// </summary>
    internal static uint GetBlobSize(int contentsize)
    {
      int sizeTemp = 0;
      bool bModuloZero = ((contentsize % 4) == 0);
      if (bModuloZero)
      {
        sizeTemp = contentsize;
      }
      else
      {
        sizeTemp = (contentsize + ((4) - (contentsize % 4)));
      }
      uint uilBlob = (uint)(4 + sizeTemp);
      if (uilBlob > (ushort.MaxValue))
      {
        throw new ArgumentException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
      }
      return uilBlob;
    }

    /// <summary>
    /// One NUL terminator is counted and written after the bytes; for "ab", 3 content bytes give a
    /// field length of 8, and from an aligned start one pad byte follows.
    /// </summary>
    internal void WriteStrBlob(ushort tag, string s)
    {
      byte[] aby = GetStringUTF8(s);
      _wrAsUTF8.Write(tag);
      _wrAsUTF8.Write((ushort)(GetBlobSize(aby.Length + 1)));
      _wrAsUTF8.Write(aby);
      _wrAsUTF8.Write((byte)0);
      WriteAlign40();
    }

    /// <summary>
    /// An empty array writes only the 4-byte header with length 4, which is already aligned.
    /// </summary>
    internal void WriteMemBlob(ushort tag, byte[] aby)
    {
      _wrAsUTF8.Write(tag);
      _wrAsUTF8.Write((ushort)(GetBlobSize(aby.Length)));

      if (aby.Length > 0)
      {
        _wrAsUTF8.Write(aby);
        WriteAlign40();
      }
    }


    /// <summary>
    /// Null or empty gives an empty array; CRLF is turned into LF before encoding.
    /// </summary>
    internal byte[] GetStringUTF8(string s)
    {
      if (s == null || s == String.Empty)
        s = "";
      else
      {
        s = s.Replace("\r\n", "\n");
      }

      byte [] aby = Encoding.UTF8.GetBytes(s);
      return aby;
    }
  }

  /// <summary>
  /// Shows the outcome of creating the boot application with the same message id, choosing error or
  /// information text and severity, with an OK prompt.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal static class InternalDialogHelper
  {
    internal static void FeedbackCreateBootApp(bool bError, string stNodeName)
    {
      if (bError)
        StaticSafetyMessageService.ShowMessage(stNodeName, ResourcesSK1.DialogFeedbackLoadBootAppError,
          "SrtsDialogHelper_FeedbackCreateBootApp", PELTELOR.ElreVia.Core.Messages.Severity.Error,
          true, PELTELOR.ElreVia.Core.PromptChoice.OK, PELTELOR.ElreVia.Core.PromptResult.OK);
      else
        StaticSafetyMessageService.ShowMessage(stNodeName, ResourcesSK1.DialogFeedbackLoadBootAppOK,
          "SrtsDialogHelper_FeedbackCreateBootApp", PELTELOR.ElreVia.Core.Messages.Severity.Information,
          true, PELTELOR.ElreVia.Core.PromptChoice.OK, PELTELOR.ElreVia.Core.PromptResult.OK);
    }
  }

  /// <summary>
  /// Shared static helpers; the allowed-caller list is static state filled once on first use.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal static class InternalHelper
  {
    private static readonly System.Guid GUID_CRC_CALCULATOR = new System.Guid("{20A6DD3D-FC94-471F-829D-DC1210906ACB}");
    private static List<string> s_kosherCallingAssemblies = new List<string>();
    private const string ID_TEST_DRIVER_SAFETY = "3156DF7F-DFE2-431c-922C-A0BC31AFC74E";
    private const string ID_TEST_DRIVER_SCRIPTING = "1D246F4F-8C1C-4a0c-8659-A27927C79BCF";
    private const string ID_MODUL_TEST = "MT_SafetyOnline_SafetyOnlineServices_T2_3_1";

    /// <summary>
    /// Has no effect; the calls to it in else branches change nothing.
    /// </summary>
    internal static void DoNothingButRespectCodingRules()
    {
    }

    /// <summary>
    /// The exception is built by the caller before the condition is checked.
    /// </summary>
    internal static void Assert(bool bCondition, Exception exp)
    {
      if (!bCondition)
      {
        throw exp;
      }
    }

    internal static void AssertArgument(bool bCondition)
    {
      AssertArgument(bCondition, String.Empty);
    }

    internal static void AssertArgument(bool bCondition, string stMessage)
    {
      Assert(bCondition, new ArgumentException(stMessage));
    }

    internal static void AssertInternal(bool bCondition)
    {
      Assert(bCondition, new ApplicationException());
    }

    /// <summary>
    /// ASCII encoding replaces non-ASCII characters with '?', so a '?' byte where the text has
    /// another character marks a non-ASCII character. All remaining bytes must be printable, 32 to
    /// 126. Empty text passes; null makes GetBytes throw and returns false.
    /// </summary>
    internal static bool CheckTextForValidCharacters(string stText)
    {
      byte[] aby;

      try
      {
        aby = Encoding.ASCII.GetBytes(stText);

        for (int iCount = 0; iCount < stText.Length; iCount++)
        {
          if (aby[iCount] == '?' && (stText[iCount] != '?'))
          {
            return false;
          }

          if ((aby[iCount] > 126) || (aby[iCount] < 32))
          {
            return false;
          }
          DoNothingButRespectCodingRules();
        }
      }
      catch
      {
        return false;
      }
      return true;
    }


    /// <summary>
    /// Frame 0 is this method and frame 1 is its caller, whose assembly counts as this assembly.
    /// From frame 2, mscorlib frames are skipped to find the first outside caller. With fewer than
    /// 2 frames, no outside caller, or a foreign caller whose code base matches no list entry, the
    /// process exits or an exception is thrown, depending on the flag.
    /// </summary>
    internal static void VerifyCallingPlugin(bool bForceEnvironmentExit)
    {
      StackTrace st = new StackTrace(false);
      StackFrame[] stFrames = st.GetFrames();
      Assembly assThisAssembly;
      Assembly assCallingAssembly = null;

      if ((stFrames == null) || (stFrames.Length < 2))
      {
        Environment.Exit(0);
      }
      else
      {
        DoNothingButRespectCodingRules();
      }

      // stFrames[0] is always "THIS"
      assThisAssembly = stFrames[1].GetMethod().DeclaringType.Assembly;

      for (int i = 2; i < stFrames.Length; i++)
      {
        assCallingAssembly = stFrames[i].GetMethod().DeclaringType.Assembly;

        // skip unity of calls
        if ((String.Equals(assCallingAssembly.GetName().Name, "mscorlib", StringComparison.OrdinalIgnoreCase)))
          assCallingAssembly = null;
        else
          break;
      }
      if (assCallingAssembly == null)
      {
        if (bForceEnvironmentExit)
          Environment.Exit(0);
        else
          throw new Exception("Invalid calling DLL or plugin, execution aborted");
      }
      else
      {
        DoNothingButRespectCodingRules();
      }

      // no caller is no security risk
      if (assThisAssembly == assCallingAssembly)
      {
      }
      else
      {
        DoNothingButRespectCodingRules();
        if (KosherCallingAssemblies==null)
        {
        }
        else
        {
          DoNothingButRespectCodingRules();
          // check a list of kosher known caller
          foreach(string stAssem in KosherCallingAssemblies)
          {
            // Entries are lower-case and the code base is lowered, so the substring match ignores
            // case.
            if ( assCallingAssembly.ManifestModule.Assembly.CodeBase.ToLowerInvariant().Contains(stAssem) )
            {
              return;
            }
            DoNothingButRespectCodingRules();
          }
          // caller not in the list
          if (bForceEnvironmentExit)
            Environment.Exit(0);
          else
            throw new Exception("Invalid calling DLL or plugin, execution aborted");
        }
      }
    }


    /// <summary>
    /// determine a particular computer id
    /// </summary>
    internal static string GetUniqueHostID()
    {
      string stComputerName;

      // Returns the local computer name as-is, with nothing added to make it unique.
      stComputerName = SystemInformation.ComputerName;

      return stComputerName;
    }


    internal static string GetWindowsUserName()
    {
      string stName;
      
      // Upper-casing makes later comparisons independent of the case in which the name was typed.
      stName = Environment.UserName.ToUpperInvariant();

      return stName;
    }

    /// <summary>
    /// On first access, fills the list with three lower-cased identifiers, then returns the same
    /// list on every call.
    /// </summary>
    internal static List<string> KosherCallingAssemblies
    {
      get
      {
        if (s_kosherCallingAssemblies.Count == 0)
        {
          s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SAFETY.ToLowerInvariant());
          s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SCRIPTING.ToLowerInvariant());
          s_kosherCallingAssemblies.Add(ID_MODUL_TEST.ToLowerInvariant());
        }
        else
        {
          DoNothingButRespectCodingRules();
        }

        return s_kosherCallingAssemblies;
      }
    }

    internal static byte NumbitsToNumbytes(uint bits)
    {
      // Rounds up to whole bytes, so 9 bits give 2 and 0 gives 0; results are exact only up to
      // 2040 bits, because the byte cast wraps above 255.
      return (byte)((bits + 7) / 8);
    }
  }
}
