/*
 * Reads the recorded samples of a trace packet from the connected device, in both a synchronous
 * and an asynchronous form. Each read first clears every variable's timestamp and value buffers.
 * It then sends a read-packet request (service 7) and hands the response to
 * ReadPacketResultService, which appends the samples. While the response signals remaining
 * entries, a follow-up request carries the returned record handle and last timestamp, up to 1000
 * times. The final ReadResult is then turned into true, false or an exception. The 64-bit
 * timestamp choice is derived once, in the constructor, from the device's target settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace ELREVIA.TraceOnlineCommunication
{
    /// <summary>
    /// provide to read the trace data of a packet.
    /// </summary>
    public class ReadPacketService
    {
        private readonly OnlineService _onlineService;
        private readonly ReadPacketResultService _readPacketResultService;

        /// <summary>create the read packet service</summary>
        public ReadPacketService(OnlineService onlineService)
        {
            this._onlineService = onlineService;
            ITargetSettings settings = ProjectHelper.GetTargetSettings(_onlineService.DeviceObjectGuid);
            bool lint = LocalTargetSettings.LintDataTypes.GetBoolValue(settings);
            bool int64AsInt32 = LocalTargetSettings.Int64AsInt32.GetBoolValue(settings);
            // The target counts as 64-bit capable only when LintDataTypes is set and Int64AsInt32
            // is not. For example, true and true gives false.
            var bTargetSupports64Bit = lint && !int64AsInt32;
            _readPacketResultService = new ReadPacketResultService(bTargetSupports64Bit);
        }

        /// <summary>
        /// The buffers are cleared because decoding only appends. Without this step, samples from
        /// an earlier read would stay in front of the new ones.
        /// </summary>
        private static void InitializePacketVariables(ITraceMgrPacket tmp)
        {
            foreach (ITraceMgrVariable vtmp in tmp.Variables)
            {
                var tmvT = (ITraceMgrVariable3)vtmp;
                tmvT.TimeStampBuffer.Clear();
                ((List<object>)tmvT.ValueBuffer).Clear();
            }
        }

        /// <summary>
        /// The packet handle and timestamp are always written. The record handle and last timestamp
        /// are added only for follow-up requests, since the first call passes null for both.
        /// </summary>
        private ITaggedServiceWriter CreatePacketReadService(ITraceMgrPacket tmp, ulong ulPacketTimeStamp,
            uint? uiLastTimeStamp, int? nRecordHandle)
        {
            ITaggedServiceWriter taggedServiceWriter = _onlineService.CreateService(7); // read packet

            taggedServiceWriter.AddDataTag(64, ContentAlignment.Align40).Write(tmp.nPacketHandle); // packet handle
            // Only the low 32 bits of the packet timestamp are sent, so 0x1_0000_0005 goes out as
            // 5.
            taggedServiceWriter.AddDataTag(74, ContentAlignment.Align40).Write((uint)ulPacketTimeStamp); // timestamp

            if (nRecordHandle.HasValue)
            {
                taggedServiceWriter.AddDataTag(65, ContentAlignment.Align40).Write(nRecordHandle.Value); // record handle
            }
            if (uiLastTimeStamp.HasValue)
            {
                taggedServiceWriter.AddDataTag(72, ContentAlignment.Align40).Write(uiLastTimeStamp.Value); // last timestamp
            }

            return taggedServiceWriter;
        }

        private ReadResult FillReadResultPacket(ITraceMgrPacket tmp, IServiceReader resultReader)
        {
            return _readPacketResultService.FillReadResultPacket(tmp, resultReader);
        }

        /// <summary>Read a trace packet.</summary>
        public bool ReadPacketWithTimeStamp(ITraceMgrPacket tmp, ulong ulPacketTimeStamp)
        {
            InitializePacketVariables(tmp);

            const int _iMaxLoops = 1000;

            ReadResult readResult = ReadPacketInternal(tmp, ulPacketTimeStamp, null, null);
            int iCounter = _iMaxLoops;
            // Another request follows only while the result is Ok or EntriesRemaining and entries
            // are flagged as remaining. If the counter reaches zero with entries still remaining,
            // EvaluateReadPacketResult throws.
            while (iCounter != 0 && (readResult.result == ERROR.Ok || readResult.result == ERROR.EntriesRemaining)
                                 && readResult.bEntriesRemaining)
            {
                readResult = ReadPacketInternal(tmp, ulPacketTimeStamp, readResult.uiLastTimeStamp, readResult.nRecordHandle);
                iCounter--;
            }
            return ReadPacketResultService.EvaluateReadPacketResult(readResult);
        }

        /// <summary>Read a trace packet async.</summary>
        public async Task<bool> ReadPacketWithTimeStampAsync(ITraceMgrPacket tmp, ulong ulPacketTimeStamp)
        {
            InitializePacketVariables(tmp);

            const int _iMaxLoops = 1000;
            ReadResult readResult = await ReadPacketInternalAsync(tmp, ulPacketTimeStamp, null, null).ConfigureAwait(false);
            int iCounter = _iMaxLoops;
            while (iCounter != 0 && (readResult.result == ERROR.Ok || readResult.result == ERROR.EntriesRemaining)
                   && readResult.bEntriesRemaining)
            {
                readResult = await ReadPacketInternalAsync(tmp, ulPacketTimeStamp, readResult.uiLastTimeStamp, readResult.nRecordHandle).ConfigureAwait(false);
                iCounter--;
            }

            return ReadPacketResultService.EvaluateReadPacketResult(readResult);
        }

        private ReadResult ReadPacketInternal(ITraceMgrPacket tmp, ulong ulPacketTimeStamp,
            uint? uiLastTimeStamp, int? nRecordHandle)
        {
            // When there is no connection, a plain Ok result is returned without contacting the
            // device, and the freshly cleared buffers stay empty.
            if (!_onlineService.IsConnected)
            {
                return new ReadResult(ERROR.Ok);
            }

            ITaggedServiceWriter taggedServiceWriter = CreatePacketReadService(tmp, ulPacketTimeStamp, uiLastTimeStamp, nRecordHandle);
            IServiceReader resultReader = _onlineService.ExecuteService(taggedServiceWriter);
            return FillReadResultPacket(tmp, resultReader);
        }

        private async Task<ReadResult> ReadPacketInternalAsync(ITraceMgrPacket tmp, ulong ulPacketTimeStamp,
            uint? uiLastTimeStamp, int? nRecordHandle)
        {
            if (!_onlineService.IsConnected)
            {
                return new ReadResult(ERROR.Ok);
            }

            // Unlike the synchronous path, any exception from building, executing or decoding the
            // request becomes a Failed result. That result has no remaining entries, so it also
            // ends the caller's loop.
            try
            {
                ITaggedServiceWriter taggedServiceWriter = CreatePacketReadService(tmp, ulPacketTimeStamp, uiLastTimeStamp, nRecordHandle);
                IServiceReader resultReader = await _onlineService.ExecuteServiceAsync(taggedServiceWriter).ConfigureAwait(false);
                return FillReadResultPacket(tmp, resultReader);
            }
            catch
            {
                return new ReadResult(ERROR.Failed); // may be timeout => don't throw to top level
            }
        }
    }

    /// <summary>
    /// Holds a read packet response.
    /// </summary>
    public struct ReadResult
    {
        /// <summary>The result value</summary>
        public readonly ERROR result;

        /// <summary><c>true</c> if entries are still remaining; <c>false</c> otherwise.</summary>
        public readonly bool bEntriesRemaining;

        /// <summary>Record-handle</summary>
        public readonly int nRecordHandle;

        /// <summary>Last timestamp read</summary>
        public readonly uint uiLastTimeStamp;

        /// <summary>ctor</summary>
        public ReadResult(ERROR res_)
        {
            // Used for final or failed responses: no entries remaining, record handle -1 and last
            // timestamp 0.
            result = res_;
            bEntriesRemaining = false;
            nRecordHandle = -1;
            uiLastTimeStamp = 0;
        }

        /// <summary>ctor</summary>
        public ReadResult(int nRecordHandle_, uint uiLastTimeStamp_)
        {
            // Continuation result, always Ok with entries remaining, carrying the handle and
            // timestamp that the next request sends.
            result = ERROR.Ok;
            bEntriesRemaining = true;
            nRecordHandle = nRecordHandle_;
            uiLastTimeStamp = uiLastTimeStamp_;
        }
    }
}
