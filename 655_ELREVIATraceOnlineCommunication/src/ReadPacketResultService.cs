/*
 * Decodes the tagged response of a trace packet read: a result code, the trace status, and
 * per-record handle, buffer and result tags, appending each sample's timestamp and value to the
 * matching variable's buffers. FillReadResultPacket walks the top-level tags in arrival order and
 * passes nested work to ProcessRecordBuffer, ProcessRecordResult and ReadStatus. A buffer or
 * record-result tag fails with Failed unless a record handle and a status tag came before it. When
 * a record result asks for more, the last handle and last timestamp are returned so the caller can
 * send a follow-up request. The 64-bit flag fixed at construction decides how status timestamps
 * are read.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace ELREVIA.TraceOnlineCommunication
{
    /// <summary>
    /// read packet result service
    /// </summary>
    public class ReadPacketResultService
    {
        /// <summary>
        /// Set once per instance. It decides whether the trace and trigger timestamps in the status
        /// (tags 81 and 83) are read as 64-bit or as 32-bit values.
        /// </summary>
        private readonly bool _bTargetSupports64Bit;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="bTargetSupports64Bit">
        /// <c>true</c> if the target supports 64bit times at all; 
        /// <c>false</c> otherwise.
        /// </param>
        public ReadPacketResultService(bool bTargetSupports64Bit)
        {
            _bTargetSupports64Bit = bTargetSupports64Bit;
        }

        internal ReadResult FillReadResultPacket(ITraceMgrPacket tmp, IServiceReader resultReader)
        {
            int nCurrentHandle;
            bool bStatusRead;
            bool bEntriesRemaining;
            ERROR result;
            uint uiLastTimeStampRead;
            // -1 means that no record handle has been seen yet, and both record handlers return
            // Failed while it stays -1.
            nCurrentHandle = -1;
            bStatusRead = false;
            result = ERROR.Ok;
            bEntriesRemaining = false;
            uiLastTimeStampRead = 0;
            // Tags are handled strictly in arrival order, so a handle and a status tag must
            // precede the buffer and result tags that depend on them.
            foreach (IServiceTagReader readerTags in resultReader)
            {
                switch (readerTags.TagId)
                {
                    case 0xff7f:
                        result = (ERROR)readerTags.ReadShort();
                        break;
                    case 0x87: //tracemgrstatus
                        ReadStatus(readerTags, tmp.tmsStatus);
                        bStatusRead = true;
                        break;
                    case 0x41: //record handle
                        nCurrentHandle = readerTags.ReadInt();
                        break;
                    case 0x42: //record buffer
                        // Each buffer tag is paired with the most recent handle tag, so one
                        // response can carry several handle and buffer pairs in a row.
                        result = ProcessRecordBuffer(readerTags, tmp, nCurrentHandle, bStatusRead, ref uiLastTimeStampRead);
                        break;
                    case 0x47: //recordresult
                        result = ProcessRecordResult(readerTags, nCurrentHandle, bStatusRead, ref bEntriesRemaining);
                        break;
                    default:
                        break;
                }
                // Decoding stops at the first non-Ok result. Samples already appended to earlier
                // variables stay in their buffers.
                if (result != ERROR.Ok)
                {
                    break;
                }
            }
            // bEntriesRemaining is set only by a record-result code of 27. In that case the
            // continuation point is the last handle seen and the last timestamp of the last filled
            // buffer. If no buffer held samples, that timestamp is 0.
            if ((result == ERROR.Ok || result == ERROR.EntriesRemaining) && bEntriesRemaining)
            {
                return new ReadResult(nCurrentHandle, uiLastTimeStampRead);
            }
            else
            {
                return new ReadResult(result);
            }
        }

        /// <summary>
        /// Finds the first enabled variable whose handle matches and appends the buffer's samples
        /// to it. If no variable matches, the tag's content is left unread and Ok is still
        /// returned.
        /// </summary>
        private ERROR ProcessRecordBuffer(IServiceTagReader tag, ITraceMgrPacket tmp, int nCurrentHandle,
            bool bStatusRead, ref uint uiLastTimeStampRead)
        {
            if (nCurrentHandle == -1 || !bStatusRead)
            {
                return ERROR.Failed;
            }

            foreach (ITraceMgrVariable tmv in tmp.Variables)
            {
                if (IsVariableRelevant(tmv, nCurrentHandle))
                {
                    // Every matching variable is cast to ITraceMgrVariable3, and its ValueBuffer
                    // is cast to List<object>. A variable that does not fit these casts makes the
                    // cast throw.
                    var tmv3 = (ITraceMgrVariable3)tmv;
                    ReadBuffer(tag, tmv.tmiVariableInfo, tmv3.TimeStampBuffer, (List<object>)tmv3.ValueBuffer);
                    int nBufferEntries = tmv3.TimeStampBuffer.Count;
                    if (nBufferEntries > 0)
                    {
                        // The timestamps in the list were read as 32-bit values, so this narrowing
                        // keeps the full value. When the list is empty, the previous last
                        // timestamp is kept.
                        uiLastTimeStampRead = (uint)tmv3.TimeStampBuffer[nBufferEntries - 1];
                    }
                    //found variable .. break
                    break;
                }
            }
            return ERROR.Ok;
        }

        /// <summary>
        /// A variable that does not expose ITraceMgrVariable4 counts as enabled. A disabled
        /// variable is never filled, even when its handle matches.
        /// </summary>
        private static bool IsVariableRelevant(ITraceMgrVariable tmv, int nCurrentHandle)
        {
            bool bIsEnabled = true;
            var tmv4 = tmv as ITraceMgrVariable4;
            if (tmv4 != null)
            {
                bIsEnabled = tmv4.Enabled;
            }
            return bIsEnabled && (tmv.nHandle == nCurrentHandle);
        }

        private ERROR ProcessRecordResult(IServiceTagReader tag, int nCurrentHandle,
            bool bStatusRead, ref bool bEntriesRemaining)
        {
            if (nCurrentHandle == -1 || !bStatusRead)
            {
                return ERROR.Failed;
            }

            // Code 27 is the only value that asks for another read. Any other code is still
            // treated as Ok here and ends the read sequence.
            short recordResult = tag.ReadShort();
            if (recordResult == 27)
            {
                bEntriesRemaining = true;
            }
            return ERROR.Ok;
        }

        /// <summary>
        /// Evaluates the result of a read packet.
        /// </summary>
        /// <param name="readResult">The whole result of the read packet.</param>
        public static bool EvaluateReadPacketResult(ReadResult readResult)
        {
            // Branches in order: remaining entries throw EntriesRemaining, a zero result gives
            // true, NotInitialized gives false without throwing, and any other code throws.
            // Through ReadPacketService, remaining entries reach this point only after its 1000
            // follow-up requests are used up.
            if (readResult.bEntriesRemaining)
            {
                ResultHandling.ThrowResultException(ERROR.EntriesRemaining);
                return false;
            }
            else if (readResult.result == 0)
            {
                return true;
            }
            else if (readResult.result == ERROR.NotInitialized)
            {
                return false;
            }
            else
            {
                ResultHandling.ThrowResultException(readResult.result);
                return false;
            }
        }

        /// <summary>
        /// Decodes one record buffer into consecutive samples. Timestamps go to ts and values to vs
        /// in step, so index i in both lists belongs to the same sample.
        /// </summary>
        private void ReadBuffer(IServiceTagReader tag, ITraceMgrInfo tmiVariableInfo, List<ulong> ts, List<object> vs)
        {
            //Factory method for IValReader
            IValReader reader = CreateReader(tmiVariableInfo);
            // A type or size that CreateReader cannot map throws Failed before any bytes of the
            // buffer are consumed.
            if (reader == null)
            {
                ResultHandling.ThrowResultException(ERROR.Failed);
                return;
            }

            using (var ts1 = new TagReaderStream(tag))
            using (var br = new BinaryReader(ts1))
            {
                // Each sample is a 32-bit timestamp followed by a value. The loop stops when fewer
                // than 5 bytes remain unread. For example, with Length 20 and 4-byte values,
                // samples start at 0 and 8, and the loop stops at 16, so the last 4 bytes are
                // never read.
                while (ts1.Position <= (ts1.Length - 5))
                {
                    ts.Add(br.ReadUInt32());
                    // BinaryReader decodes little-endian, whatever the device's byte order is.
                    // Each value advances the stream by the size its reader consumes.
                    vs.Add(reader.Read(br));
                }
            }
        }

        /// <summary>
        /// Picks a reader from the type class and byte size. Real and lreal get float and double
        /// readers, and floating types are checked before size, so uiSize is not consulted for
        /// them. Signed integer classes map sizes 1, 2, 4 and 8 to signed readers, every other
        /// class maps them to unsigned readers, and any other size yields null.
        /// </summary>
        private IValReader CreateReader(ITraceMgrInfo tmiVariableInfo)
        {
            TypeClass type_class = tmiVariableInfo.tcTypeClass;
            uint size = tmiVariableInfo.uiSize;
            int offset = tmiVariableInfo.nBitOffset;
            // A non-negative bit offset marks a single-bit variable. Both the offset and this flag
            // are passed on to the integer readers.
            bool isBool = tmiVariableInfo.nBitOffset >= 0;

            // fix bool/QN
            if ((((uint)tmiVariableInfo.afAddressFlags) & 0x200) != 0 && isBool)
            {
                // When address flag 0x200 is set on a bit variable, it is read as a whole byte.
                // For example, a bit at offset 3 goes to a 1-byte reader with offset -1 and isBool
                // false.
                offset = -1;
                isBool = false;
                size = 1;
            }

            if (type_class == TypeClass.t_real) return new FloatReader();
            if (type_class == TypeClass.t_lreal) return new DoubleReader();

            if (TypeHelper.IsSignedInteger(type_class))
            {
                switch (size)
                {
                    case 1:
                        return new SByteReader(isBool, offset);
                    case 2:
                        return new ShortReader(isBool, offset);
                    case 4:
                        return new IntReader(isBool, offset);
                    case 8:
                        return new LongReader(isBool, offset);
                    default:
                        return null;
                }
            }

            switch (size)
            {
                case 1:
                    return new ByteReader(isBool, offset);
                case 2:
                    return new UShortReader(isBool, offset);
                case 4:
                    return new UIntReader(isBool, offset);
                case 8:
                    return new ULongReader(isBool, offset);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fills the status object from nested tags. Unknown tag ids are ignored, and a field whose
        /// tag is missing keeps its previous value.
        /// </summary>
        private void ReadStatus(IServiceTagReader tagParam, ITraceMgrStatus tms)
        {
            foreach (IServiceTagReader trReader in tagParam)
            {
                switch (trReader.TagId)
                {
                    case 80: //status
                        tms.psPacketState = (PacketState)trReader.ReadUInt();
                        break;

                    case 81: //trace timestamp
                        // With 64-bit support off, a 32-bit value is read and widened into the
                        // ulong field.
                        tms.ulTraceStartTimeStamp = _bTargetSupports64Bit ? trReader.ReadULong() : trReader.ReadUInt();
                        break;

                    case 82: //trigger state
                        tms.tsTriggerState = (TriggerState)trReader.ReadUInt();
                        break;

                    case 83: //trigger timestamp
                        tms.ulTriggerTimeStamp = _bTargetSupports64Bit ? trReader.ReadULong() : trReader.ReadUInt();
                        break;

                    case 84: //trigger date time
                        var uiSeconds = trReader.ReadUInt();
                        var dateBase = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        // The tag holds whole seconds since the Unix epoch in UTC. Multiplying by
                        // 10,000,000 gives ticks, so 60 seconds becomes 600,000,000 ticks, one
                        // minute past the epoch.
                        dateBase = dateBase.Add(new TimeSpan(((long)uiSeconds) * 1000 * 10 * 1000)); //10 hns per ms
                        tms.dtTriggerStartDate = dateBase;
                        break;
                }
            }
        }
    }
}
