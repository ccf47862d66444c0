// The safety code writer: builds the binary code of a safety object section by section, in the layout
// SafetyCodeReader and the safety checker read. Every value is a little-endian dword; a section is its tag,
// its length in bytes (tag and length included) and its content; an object starts with the meta section
// (tag, section length, object length at byte 8, name, properties, content CRC at byte 0x14, ...) and ends
// with its overall CRC, the Ethernet CRC-32 of all bytes in front of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.SafetyEditor.InternalCrc;

namespace PELTELOR.ElreVia.SafetyEditor.CodeFormat
{
   internal class SafetyCodeWriter
   {
      private const int NO_POS = -1;

      private MemoryStream _ms = new MemoryStream();
      private readonly Stack<int> _sectionStarts = new Stack<int>();
      private int _nPosCodeSection = NO_POS;
      private int _nPosOverallLength = NO_POS;
      private int _nPosContentCrc = NO_POS;
      private int _nPosStartOfContent = NO_POS;
      private int _nPosParameterCrcValue = NO_POS;

      /// <summary>The byte offset the next dword is written at.</summary>
      internal int Position
      {
         get { return (int)_ms.Position; }
      }

      internal void WriteInt32(int nValue)
      {
         _ms.WriteByte((byte)nValue);
         _ms.WriteByte((byte)(nValue >> 8));
         _ms.WriteByte((byte)(nValue >> 16));
         _ms.WriteByte((byte)(nValue >> 24));
      }

      private void PatchInt32(int nPos, int nValue)
      {
         long lPos = _ms.Position;
         _ms.Position = nPos;
         WriteInt32(nValue);
         _ms.Position = lPos;
      }

      /// <summary>Writes the tag and a length placeholder that EndSection fills in.</summary>
      internal void StartSection(int nTag)
      {
         _sectionStarts.Push(Position);
         WriteInt32(nTag);
         WriteInt32(0);
      }

      internal void EndSection()
      {
         int nStart = _sectionStarts.Pop();
         PatchInt32(nStart + 4, Position - nStart);
      }

      internal void WriteStartOfCodeSection(int nTag)
      {
         _nPosCodeSection = Position;
         StartSection(nTag);
      }

      internal void WriteEndOfCodeSection()
      {
         EndSection();
      }

      /// <summary>Throws away the code section last written, so it can be written again.</summary>
      internal void DiscardCodeSection()
      {
         _ms.SetLength(_nPosCodeSection);
         _ms.Position = _nPosCodeSection;
         _nPosCodeSection = NO_POS;
      }

      /// <summary>The op code is given in its place (top byte), the argument takes the low three bytes.</summary>
      internal void WriteCodeLine(int nOpCode, int nArg)
      {
         WriteInt32((nOpCode & unchecked((int)0xFF000000)) | (nArg & 0x00FFFFFF));
      }

      /// <summary>A conversion: the input type in bits 8 to 15, the result type in the low byte.</summary>
      internal void WriteCastCodeLine(int nOpCode, int nInputType, int nResultType)
      {
         WriteInt32((nOpCode & unchecked((int)0xFF000000)) | ((nInputType & 0xFF) << 8) | (nResultType & 0xFF));
      }

      /// <summary>A string entry: id, entry length (this dword included) and the NUL-padded UTF-8 text.</summary>
      internal void WriteCString(int nStringId, string stValue)
      {
         byte[] abText = Encoding.UTF8.GetBytes(stValue ?? string.Empty);
         int nPadded = (abText.Length / 4 + 1) * 4;
         WriteInt32(((nPadded + 4) << 16) | (nStringId & 0xFFFF));
         _ms.Write(abText, 0, abText.Length);
         _ms.Write(new byte[nPadded - abText.Length], 0, nPadded - abText.Length);
      }

      internal void WriteGeneratorVersion(int nStringId, string stGenerator)
      {
         WriteCString(nStringId, stGenerator);
      }

      internal void WriteMappingFB(int nStringId, string stFBName)
      {
         WriteCString(nStringId, stFBName);
      }

      /// <summary>A component access "a.b": flagged entry of eight bytes, then the ids of a and b.</summary>
      internal void WriteComponentAccess(int nStringId, int nComponentOfId, int nComponentId)
      {
         WriteInt32(unchecked((int)0x80000000) | (8 << 16) | (nStringId & 0xFFFF));
         WriteInt32(((nComponentOfId & 0xFFFF) << 16) | (nComponentId & 0xFFFF));
      }

      internal void WriteValueTableEntry(int nValueId, int nBinaryValue, int nValueInfo, int nLayoutInfo)
      {
         WriteInt32(nValueId);
         WriteInt32(nBinaryValue);
         WriteInt32(nValueInfo);
         WriteInt32(nLayoutInfo);
      }

      /// <summary>The bit offset of a mapped input: a SAFEINT value, as the value table adds it.</summary>
      internal void WriteInputOffsetEntry(int nValueId, int nBinaryValue)
      {
         WriteValueTableEntry(nValueId, nBinaryValue, (int)CodeFormatBaseType.SAFEINT, 0);
      }

      internal void WriteOutputOffsetEntry(int nValueId, int nBinaryValue)
      {
         WriteValueTableEntry(nValueId, nBinaryValue, (int)CodeFormatBaseType.SAFEINT, 0);
      }

      /// <summary>Remembers where the binary value of the value entry written next stands.</summary>
      internal void MarkParameterCrcValueEntry()
      {
         _nPosParameterCrcValue = Position + 4;
      }

      internal void WriteDeclarationTableEntry(int nDeclCodeAndCommentRef, int nTypeOrInitAndNameRef)
      {
         WriteInt32(nDeclCodeAndCommentRef);
         WriteInt32(nTypeOrInitAndNameRef);
      }

      internal void WriteCheckerParameters(int nWarningFlags, int nMaxNumSignificantCharacters, int nMaxNumUserDeclarations,
                                           int nMaxNumNetworks, int nMaxNumCalls)
      {
         WriteInt32(nWarningFlags);
         WriteInt32(nMaxNumSignificantCharacters);
         WriteInt32(nMaxNumUserDeclarations);
         WriteInt32(nMaxNumNetworks);
         WriteInt32(nMaxNumCalls);
      }

      internal void WriteObjectEntry(int nNameRef, int nTypeRef, int nVersionRef, int nDomainRef, uint uContentCrc)
      {
         WriteInt32(nNameRef);
         WriteInt32(nTypeRef);
         WriteInt32(nVersionRef);
         WriteInt32(nDomainRef);
         WriteInt32((int)uContentCrc);
      }

      /// <summary>The file's length, its bytes and NUL bytes up to the next dword.</summary>
      internal void WriteFileStream(byte[] abFile)
      {
         WriteInt32(abFile.Length);
         _ms.Write(abFile, 0, abFile.Length);
         int nPadding = (4 - abFile.Length % 4) % 4;
         _ms.Write(new byte[nPadding], 0, nPadding);
      }

      /// <summary>The binary form of the time, high dword first.</summary>
      internal void WriteDateTime(DateTime dt)
      {
         long lBinary = dt.ToBinary();
         WriteInt32((int)(lBinary >> 32));
         WriteInt32((int)lBinary);
      }

      /// <summary>A placeholder for the object length, filled in by WriteOverallLength.</summary>
      internal void PrepareOverallLength()
      {
         _nPosOverallLength = Position;
         WriteInt32(0);
      }

      /// <summary>A placeholder for the content CRC, filled in by WriteContentCRC.</summary>
      internal void PrepareContentCrc()
      {
         _nPosContentCrc = Position;
         WriteInt32(0);
      }

      internal void MarkStartOfObjectContent()
      {
         _nPosStartOfContent = Position;
      }

      private const int OP_PUSHVAL = 0x08000000;
      private const int OP_PUSHADR = 0x10000000;
      private const int OP_PUSHVAR = 0x11000000;
      private const int OP_POPVAR = 0x13000000;
      private const int OP_CALLBEGIN = 0x44000000;
      private const int OP_CALLEND = 0x45000000;

      private bool _bFailSafe;

      /// <summary>The device's fail-safe attribute: where it is set true, the mapping blocks are the fail-safe ones.</summary>
      internal void SetFailSafe(string stFailSafeAttribute, string stFailSafeValue)
      {
         bool bValue;
         _bFailSafe = !string.IsNullOrEmpty(stFailSafeAttribute) && bool.TryParse(stFailSafeValue, out bValue) && bValue;
      }

      /// <summary>
      /// The name of the mapping block (type and implicit instance) of a channel: its direction, unsafe type and bit
      /// length, signedness, the process-image layout (pritatro) and fail-safe marks, e.g. "_IN_WORD16_S".
      /// </summary>
      internal string GenerateMappingFB(int nBitLength, bool bSigned, string stUnsafeType, bool bPritatro, bool bInput)
      {
         StringBuilder sb = new StringBuilder("_");
         sb.Append(bInput ? "IN_" : "OUT_");
         sb.Append(stUnsafeType.ToUpperInvariant());
         sb.Append(nBitLength);
         if (bSigned)
            sb.Append("_S");
         if (bPritatro)
            sb.Append("_P");
         if (_bFailSafe)
            sb.Append("_FS");
         return sb.ToString();
      }

      /// <summary>
      /// An input channel's mapping call: the block gets the channel's offset, and its value goes to the variable
      /// (CallBegin, PushVal offset, PopVar block.Offset, PushAdr block, PushVar block.Val, PopVar variable, CallEnd).
      /// </summary>
      internal void WriteAnalogInputMapping(int nOffsetId, int nOffsetRef, int nFBRef, int nValRef, int nVarRef)
      {
         WriteDigitalInputMapping(nOffsetId, nOffsetRef, nFBRef, new[] { nValRef }, new[] { nVarRef });
      }

      /// <summary>The bits of a channel: each bit value of the block goes to its variable.</summary>
      internal void WriteDigitalInputMapping(int nOffsetId, int nOffsetRef, int nFBRef, int[] anValRefs, int[] anVarRefs)
      {
         WriteMappingCallHead(nOffsetId, nOffsetRef, nFBRef);
         for (int i = 0; i < anValRefs.Length; i++)
         {
            WriteCodeLine(OP_PUSHVAR, anValRefs[i]);
            WriteCodeLine(OP_POPVAR, anVarRefs[i]);
         }
         WriteCodeLine(OP_CALLEND, 0);
      }

      /// <summary>An output channel's mapping call: the variable's value goes to the block's value.</summary>
      internal void WriteAnalogOutputMapping(int nOffsetId, int nOffsetRef, int nFBRef, int nValRef, int nVarRef)
      {
         WriteDigitalOutputMapping(nOffsetId, nOffsetRef, nFBRef, new[] { nValRef }, new[] { nVarRef });
      }

      internal void WriteDigitalOutputMapping(int nOffsetId, int nOffsetRef, int nFBRef, int[] anValRefs, int[] anVarRefs)
      {
         WriteMappingCallHead(nOffsetId, nOffsetRef, nFBRef);
         for (int i = 0; i < anValRefs.Length; i++)
         {
            WriteCodeLine(OP_PUSHVAR, anVarRefs[i]);
            WriteCodeLine(OP_POPVAR, anValRefs[i]);
         }
         WriteCodeLine(OP_CALLEND, 0);
      }

      private void WriteMappingCallHead(int nOffsetId, int nOffsetRef, int nFBRef)
      {
         WriteCodeLine(OP_CALLBEGIN, 0);
         WriteCodeLine(OP_PUSHVAL, nOffsetId);
         WriteCodeLine(OP_POPVAR, nOffsetRef);
         WriteCodeLine(OP_PUSHADR, nFBRef);
      }

      /// <summary>
      /// The CRC of the parameters (the content written so far, started with the FSoE address) into the value entry
      /// that MarkParameterCrcValueEntry marked.
      /// </summary>
      internal uint WriteParameterCRC(ushort uFSoEAddress)
      {
         byte[] abAll = _ms.ToArray();
         int nStart = _nPosStartOfContent == NO_POS ? 0 : _nPosStartOfContent;
         byte[] abContent = new byte[abAll.Length - nStart];
         Array.Copy(abAll, nStart, abContent, 0, abContent.Length);
         SafetyCrcCalculator calculator = new SafetyCrcCalculator();
         uint uCrc = calculator.CalculateEther32Crc(calculator.CalculateEther32Crc(0u, uFSoEAddress), abContent);
         if (_nPosParameterCrcValue != NO_POS)
         {
            PatchInt32(_nPosParameterCrcValue, (int)uCrc);
         }
         return uCrc;
      }

      /// <summary>The CRC of everything written since MarkStartOfObjectContent, put in the meta section.</summary>
      internal uint WriteContentCRC()
      {
         byte[] abAll = _ms.ToArray();
         int nStart = _nPosStartOfContent == NO_POS ? 0 : _nPosStartOfContent;
         byte[] abContent = new byte[abAll.Length - nStart];
         Array.Copy(abAll, nStart, abContent, 0, abContent.Length);
         uint uCrc = new SafetyCrcCalculator().CalculateEther32Crc(0u, abContent);
         if (_nPosContentCrc != NO_POS)
         {
            PatchInt32(_nPosContentCrc, (int)uCrc);
         }
         return uCrc;
      }

      /// <summary>The object length is the offset its overall CRC will stand at.</summary>
      internal void WriteOverallLength()
      {
         if (_nPosOverallLength != NO_POS)
         {
            PatchInt32(_nPosOverallLength, Position);
         }
      }

      /// <summary>Appends the overall CRC, hands out the code and starts anew; returns the overall CRC.</summary>
      internal uint GetCodeAndReset(out byte[] code)
      {
         uint uCrc = new SafetyCrcCalculator().CalculateEther32Crc(0u, _ms.ToArray());
         WriteInt32((int)uCrc);
         code = _ms.ToArray();
         _ms = new MemoryStream();
         _sectionStarts.Clear();
         _nPosCodeSection = _nPosOverallLength = _nPosContentCrc = _nPosStartOfContent = _nPosParameterCrcValue = NO_POS;
         return uCrc;
      }
   }
}
