/*
 * Implements the GCI request/response exchange over a parent link, plus the single and block
 * parameter services built on it. Connect asks the device for its segment size and supported
 * services. Those two values then shape everything else: the first receive buffer, the number of
 * parameters per block, and whether block services are used at all. Every service goes through
 * Roundtrip. Roundtrip transmits via LinkParent, then ReceiveResp reassembles the response using
 * the length in its header, and Roundtrip checks the response header against the request. Before a
 * Connect, the services run with the safe default segment size and a default-constructed
 * SupportedServices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using Soltano.ErrorCodes;
using Soltano.Logger.Contracts;

namespace Soltano.Protocol.Gci
{
    /// <summary>
    /// GCI protocol engine: builds request frames, sends them through the parent link and checks
    /// and decodes the response frames.
    /// </summary>
    public class ProtocolGci : ProtocolCommon
    {
        /// <summary>
        /// Bit that must be set in a response's Gmq. A frame without it is rejected as PcGmqWrong.
        /// </summary>
        private const byte GmqResponse = 0x80;
        /// <summary>
        /// Gmq bit that marks a response as an error even when its state is 0. That case yields
        /// PcCommonErr in Roundtrip.
        /// </summary>
        private const byte GmqError = 0x40;
        /// <summary>
        /// Value of a block response slot's size-and-error byte that marks the slot as failed
        /// instead of carrying a value.
        /// </summary>
        private const byte SlotErrorFlag = 0x84;
        /// <summary>
        /// Default handed to GetConfigValue when resolving the TxTimeout key.
        /// </summary>
        private const int TxTimeoutDefault = 1000;
        /// <summary>
        /// Default handed to GetConfigValue when resolving the RxTimeoutGCI key.
        /// </summary>
        private const int RxTimeoutGciDefault = 10000;

        /// <summary>
        /// Only the parameterless Connect checks this against the safe default; Connect(string,
        /// ...) stores any value. It sets the first receive buffer in ReceiveResp and the segment
        /// limit in GetBlockSize.
        /// </summary>
        public uint SegmSize { get; private set; } = (uint)GciConstants.CSafeDefaultSegmSize;

        /// <summary>
        /// Its ParReadBlkSupported and ParWriteBlkSupported flags decide whether ReadParameters and
        /// WriteParameters use block services at all.
        /// </summary>
        public SupportedServices SuppSvc { get; private set; } = new SupportedServices();

        /// <summary>
        /// The Gci category is added to the caller's mask before it reaches the base class.
        /// </summary>
        public ProtocolGci(LinkCommon linkParent, Dictionary<string, string> configData, ISoltanoLog log, LogCat logMask)
            : base(linkParent, configData, log, logMask | LogCat.Gci)
        {
            TransmitTimeout = (int)DriverHelper.GetConfigValue(configData, "TxTimeout", TxTimeoutDefault, typeof(int), log, LogMask);
            ReceiveTimeout = (int)DriverHelper.GetConfigValue(configData, "RxTimeoutGCI", RxTimeoutGciDefault, typeof(int), log, LogMask);
        }

        /// <summary>
        /// Asks the device for its segment size and its supported services. A device that rejects
        /// a request keeps the safe defaults; a transport failure fails the connect.
        /// </summary>
        public override DriverResult Connect(int timeout = 0)
        {
            Log.RNeop?.Neop("enter", LinkId, timeout, LogMask);
            // A positive timeout replaces ReceiveTimeout for all later exchanges on this object,
            // not only for the connect requests.
            if (timeout > 0)
                ReceiveTimeout = timeout;
            // Both values are reset before asking, so a device that rejects the requests is not
            // left with results from an earlier connect.
            SegmSize = (uint)GciConstants.CSafeDefaultSegmSize;
            SuppSvc = new SupportedServices();

            var segmRes = EvaluateGetSegmSizeResp(Roundtrip(new GciFrame(GciSvcId.GetSegmSize)));
            // Errors of class Gci come from a device rejection or from the header and size checks
            // in Roundtrip and ReceiveResp; those are tolerated. Any other class means the
            // exchange itself failed, and the connect fails.
            if (segmRes.Failed && segmRes.ErrorClass != LanrovelExtErrorClass.Gci)
            {
                Log.ROn?.Abort("GetSegmSize", LinkId, segmRes.ErrorCode, LogMask);
                return segmRes;
            }
            // A reported size below the safe default is ignored and the default stays.
            if (segmRes.Success && segmRes.SegmSize >= (uint)GciConstants.CSafeDefaultSegmSize)
                SegmSize = segmRes.SegmSize;

            var svcRes = EvaluateGetSuppSvcResp(Roundtrip(new GciFrame(GciSvcId.GetSuppSvc)));
            if (svcRes.Failed && svcRes.ErrorClass != LanrovelExtErrorClass.Gci)
            {
                Log.ROn?.Abort("GetSuppSvc", LinkId, svcRes.ErrorCode, LogMask);
                return svcRes;
            }
            // Only a successful answer replaces the default-constructed SupportedServices; a
            // tolerated rejection keeps it.
            if (svcRes.Success)
                SuppSvc = new SupportedServices(svcRes.SuppSvc);

            Log.RStd?.Std("leave", LinkId, SegmSize, SuppSvc.ToString(), LogMask);
            return new DriverResult();
        }

        /// <summary>
        /// Takes segment size and services known from an earlier connect instead of asking the
        /// device.
        /// </summary>
        public DriverResult Connect(string id, uint segmSize, SupportedServices suppSvc)
        {
            // Nothing is sent to the device. The values are taken as given, without the minimum
            // check the other Connect applies.
            LinkId = id;
            SegmSize = segmSize;
            SuppSvc = suppSvc;
            Log.RNeop?.Neop("set", LinkId, SegmSize, SuppSvc.ToString(), LogMask);
            return new DriverResult();
        }

        public void ReSetSegmentSize()
        {
            SegmSize = (uint)GciConstants.CSafeDefaultSegmSize;
        }

        /// <summary>
        /// Failures are logged and returned to the caller; no state is changed.
        /// </summary>
        public DriverResult SendKeepAlive()
        {
            var res = Roundtrip(new GciFrame(GciSvcId.KeepAlive));
            if (res.Failed)
                Log.ROn?.Error("KeepAlive", LinkId, res.ErrorCode, LogMask);
            return res;
        }

        #region Parameter services

        public DrvReadParameterResult ReadParameter(DrvParameter parameter)
        {
            // The request carries only the address (type, index, subindex); the value comes back
            // in the response.
            var rqst = new GciFrame(GciSvcId.ParRD);
            SetParameterAddress(rqst, parameter);
            var resp = Roundtrip(rqst);
            if (resp.Failed)
                return new DrvReadParameterResult(parameter, resp);

            var frame = new GciFrame(resp.ReceivedData());
            // The response must echo the requested index and subindex, otherwise the read fails
            // with PcInvalidIndex or PcInvalidSubIndex.
            var addrRes = CheckParameterAddress(frame, parameter);
            if (addrRes.Failed)
                return new DrvReadParameterResult(parameter, addrRes);

            byte[] valueBytes;
            // The type is taken from the response frame, not from the request, and it decides
            // where the value bytes sit.
            var type = (GciTypes)frame.DataType;
            // String types carry their value in the data area; an absent data area gives an empty
            // array. Every other type is read as the 8 bytes of P3 followed by P4, and
            // ByteArrayToObject converts them according to the parameter's DataType.
            if (type == GciTypes.VisibleString || type == GciTypes.OctetString)
                valueBytes = frame.GetData() ?? new byte[0];
            else
                valueBytes = frame.GetBytesFromParameter(3).Concat(frame.GetBytesFromParameter(4)).ToArray();

            var valueRes = DriverHelper.ByteArrayToObject(valueBytes, parameter.DataType);
            if (valueRes.Failed)
                return new DrvReadParameterResult(parameter, valueRes);
            return new DrvReadParameterResult(parameter, valueRes.Value);
        }

        public DrvWriteParameterResult WriteParameter(DrvWriteParameterRequest valuePerParameter)
        {
            var parameter = valuePerParameter.Parameter;
            // The value is converted before any frame is built, so a conversion failure sends
            // nothing to the device.
            var bytesRes = DriverHelper.ObjToByteList(valuePerParameter.Value, parameter.DataType);
            if (bytesRes.Failed)
                return new DrvWriteParameterResult(parameter, bytesRes);

            var rqst = new GciFrame(GciSvcId.ParWR);
            SetParameterAddress(rqst, parameter);
            var type = ToGciType(parameter.DataType);
            var bytes = bytesRes.List.ToArray();
            if (type == GciTypes.VisibleString || type == GciTypes.OctetString)
            {
                rqst.SetData(bytes);
            }
            else
            {
                // Non-string values are padded to 8 bytes and split into P3 and P4. For example, a
                // 2-byte value fills value[0..1] and leaves the rest of P3 and all of P4 zero.
                // Bytes past the eighth are not copied.
                var value = new byte[8];
                Buffer.BlockCopy(bytes, 0, value, 0, Math.Min(8, bytes.Length));
                rqst.P3 = BitConverter.ToUInt32(value, 0);
                rqst.P4 = BitConverter.ToUInt32(value, 4);
            }

            var resp = Roundtrip(rqst);
            if (resp.Failed)
                return new DrvWriteParameterResult(parameter, resp);
            // A successful write reports the address check of the response, so a wrong echoed
            // index or subindex fails the write.
            return new DrvWriteParameterResult(parameter, CheckParameterAddress(new GciFrame(resp.ReceivedData()), parameter));
        }

        /// <summary>
        /// Reads block-capable parameters with PAR_ReadBlk where the device supports it, in blocks
        /// of at most maxResGroupsCnt and what one segment holds, and the others one by one.
        /// </summary>
        public DrvReadParametersResult ReadParameters(IList<DrvParameter> parameters, uint maxResGroupsCnt)
        {
            var sort = new ParReadBlockSortRes();
            foreach (var parameter in parameters)
            {
                // A parameter goes to a block only if the device supports block reads and its type
                // has a nonzero slot size in GetSizeByVt.
                if (SuppSvc.ParReadBlkSupported && GciService.GetSizeByVt(parameter.DataType) != 0)
                    sort.BlockAccessParameters.Add(parameter);
                else
                    sort.SingleAccessParameters.Add(parameter);
            }
            // A lone block candidate is read singly, so a block request is only sent for two or
            // more parameters.
            if (sort.BlockAccessParameters.Count == 1)
            {
                sort.SingleAccessParameters.Add(sort.BlockAccessParameters[0]);
                sort.BlockAccessParameters.Clear();
            }

            var results = new List<DrvReadParameterResult>();
            foreach (var parameter in sort.SingleAccessParameters)
            {
                var res = ReadParameter(parameter);
                // A connection error ends the whole batch with that error for all parameters.
                // Other errors stay with their own parameter and the batch goes on.
                if (LinkParent.IsConnectionError(res.ErrorCode))
                    return new DrvReadParametersResult(parameters, res.ErrorCode);
                results.Add(res);
            }

            // Results are gathered singles first, then blocks in order, not in the caller's order.
            var blockSize = GetBlockSize(maxResGroupsCnt);
            for (var start = 0; start < sort.BlockAccessParameters.Count; start += blockSize)
            {
                var block = sort.BlockAccessParameters.Skip(start).Take(blockSize).ToList();
                var rqst = new GciFrame(GciSvcId.ParRDBlk);
                // The parameter count goes in byte 0 of P1; GetBlockSize caps blocks at 128, so it
                // fits in a byte.
                rqst.SetByteOfParameter(1, 0, (byte)block.Count);
                // Each requested parameter takes a 4-byte request slot in the data area.
                var slots = new byte[block.Count * 4];
                for (var i = 0; i < block.Count; i++)
                    Buffer.BlockCopy(new GciParReadBlockRequDataSlot(block[i], block[i].Index).SlotBytes, 0, slots, i * 4, 4);
                rqst.SetData(slots);

                var resp = Roundtrip(rqst);
                if (resp.Failed)
                {
                    if (LinkParent.IsConnectionError(resp.ErrorCode))
                        return new DrvReadParametersResult(parameters, resp.ErrorCode);
                    // A failure that is not a connection error marks every parameter of this block
                    // with that response, and the next block is still tried.
                    results.AddRange(block.Select(p => new DrvReadParameterResult(p, resp)));
                    continue;
                }
                results.AddRange(DecodeReadBlockResp(new GciFrame(resp.ReceivedData()), block));
            }

            var readResult = new DrvReadParametersResult(results);
            readResult.NoErrCnt = (uint)results.Count(r => r.Success);
            // The overall result is an error only when nothing succeeded. It is the single error
            // if there was one result, else MultipleErrors. An empty input leaves it without
            // error.
            if (results.Count > 0 && readResult.NoErrCnt == 0)
                readResult.SetDrvRes(new DriverResult(results.Count == 1 ? results[0].ErrorCode : SoltanoErrDrv.MultipleErrors));
            return readResult;
        }

        public DrvWriteParametersResult WriteParameters(ICollection<DrvWriteParameterRequest> valuesPerParameter, uint maxResGroupsCnt)
        {
            var sort = new ParWriteBlockSortRes();
            foreach (var request in valuesPerParameter)
            {
                // Same split as ReadParameters, but gated on ParWriteBlkSupported.
                if (SuppSvc.ParWriteBlkSupported && GciService.GetSizeByVt(request.Parameter.DataType) != 0)
                    sort.BlockAccessParameters.Add(request);
                else
                    sort.SingleAccessParameters.Add(request);
            }
            if (sort.BlockAccessParameters.Count == 1)
            {
                sort.SingleAccessParameters.Add(sort.BlockAccessParameters[0]);
                sort.BlockAccessParameters.Clear();
            }

            var results = new List<DrvWriteParameterResult>();
            foreach (var request in sort.SingleAccessParameters)
            {
                var res = WriteParameter(request);
                if (LinkParent.IsConnectionError(res.ErrorCode))
                    return new DrvWriteParametersResult(valuesPerParameter, res.ErrorCode);
                results.Add(res);
            }

            var blockSize = GetBlockSize(maxResGroupsCnt);
            for (var start = 0; start < sort.BlockAccessParameters.Count; start += blockSize)
            {
                var block = sort.BlockAccessParameters.Skip(start).Take(blockSize).ToList();
                var rqst = new GciFrame(GciSvcId.ParWRBlk);
                rqst.SetByteOfParameter(1, 0, (byte)block.Count);
                // Write slots are 8 bytes each, address and value, twice the size of read request
                // slots; block size is computed the same way for both.
                var slots = new byte[block.Count * 8];
                for (var i = 0; i < block.Count; i++)
                    Buffer.BlockCopy(new GciParWriteBlockRequDataSlot(block[i], block[i].Parameter.Index).SlotBytes, 0, slots, i * 8, 8);
                rqst.SetData(slots);

                var resp = Roundtrip(rqst);
                if (resp.Failed)
                {
                    if (LinkParent.IsConnectionError(resp.ErrorCode))
                        return new DrvWriteParametersResult(valuesPerParameter, resp.ErrorCode);
                    results.AddRange(block.Select(r => new DrvWriteParameterResult(r.Parameter, resp)));
                    continue;
                }
                results.AddRange(DecodeWriteBlockResp(new GciFrame(resp.ReceivedData()), block));
            }

            var writeResult = new DrvWriteParametersResult(results);
            // As in ReadParameters, the batch fails only if no write succeeded, with
            // MultipleErrors when there was more than one result.
            if (results.Count > 0 && writeResult.NoErrCnt == 0)
                writeResult.SetDrvRes(new DriverResult(results.Count == 1 ? results[0].ErrorCode : SoltanoErrDrv.MultipleErrors));
            return writeResult;
        }

        #endregion

        #region Frame exchange

        /// <summary>
        /// Sends a request and receives its response; the response header must match the
        /// request, and a response that reports an error carries it as the result.
        /// </summary>
        private ReceiveRespRes Roundtrip(GciFrame rqstFrame)
        {
            // GenerateRqstRes serializes the frame and supplies the transaction id and service
            // that the response must repeat.
            var rqst = new GenerateRqstRes(rqstFrame);
            Log.RData?.Std("TX", LinkId, rqstFrame.ToString(), rqst.Rqst(), LogMask, LogCat.GciRawData);

            // A transmit failure is wrapped and returned without attempting to receive.
            var tx = LinkParent.TransmitRqstFrame(rqst.Rqst(), TransmitTimeout);
            if (tx.Failed)
                return new ReceiveRespRes(tx);

            var resp = ReceiveResp();
            if (resp.Failed)
                return resp;
            Log.RData?.Std("RX", LinkId, resp.ReceivedData(), LogMask, LogCat.GciRawData);

            var frame = new GciFrame(resp.ReceivedData());
            // Header checks run before the state check. A mismatched frame is therefore reported
            // as a header error even if it also carries an error state. All these results are of
            // class Gci, which Connect tolerates.
            if (frame.Gmt != 1)
                return new ReceiveRespRes(GciErr.PcGmtWrong, LanrovelExtErrorClass.Gci);
            if ((frame.Gmq & GmqResponse) == 0)
                return new ReceiveRespRes(GciErr.PcGmqWrong, LanrovelExtErrorClass.Gci);
            if (frame.Gti != rqst.Tid)
                return new ReceiveRespRes(GciErr.PcTidWrong, LanrovelExtErrorClass.Gci);
            if (frame.Gsv != rqst.Gsv)
                return new ReceiveRespRes(GciErr.PcGsvWrong, LanrovelExtErrorClass.Gci);
            // A nonzero state is passed on as the error code. An error bit with state 0 yields
            // PcCommonErr.
            if ((frame.Gmq & GmqError) != 0 || frame.State != 0)
                return new ReceiveRespRes(frame.State != 0 ? frame.State : GciErr.PcCommonErr, LanrovelExtErrorClass.Gci);
            return resp;
        }

        /// <summary>
        /// Receives until the whole frame that the header announces is in; a link may hand it
        /// over in several parts.
        /// </summary>
        private ReceiveRespRes ReceiveResp()
        {
            var data = new List<byte>();
            // Until the header is in, the target is the base structure size. The first read asks
            // for the larger of SegmSize and that size.
            var expected = (int)GciConstants.CGciBaseStructSize;
            var bufferSize = Math.Max(SegmSize, (uint)GciConstants.CGciBaseStructSize);
            while (data.Count < expected)
            {
                var rx = LinkParent.ReceiveRespFrame(bufferSize, ReceiveTimeout);
                if (rx.Failed)
                    return new ReceiveRespRes(rx);
                // An empty or zero-length chunk ends reception with EmptyResponse instead of
                // looping.
                if (rx.Data == null || rx.Size <= 0)
                    return new ReceiveRespRes(SoltanoErrDrv.EmptyResponse, LanrovelExtErrorClass.Soltano);
                data.AddRange(rx.Data.Take(rx.Size));

                // Once enough bytes for the header have arrived, the announced length replaces the
                // provisional target. Before that, the target stays at the base structure size.
                var initial = AnalyseInitialRespFrame(data);
                if (initial.Failed)
                    return new ReceiveRespRes(initial);
                expected = initial.Size;
                // Later reads ask only for the missing bytes, at least 1. For example, with 40
                // bytes expected and 24 received, the next read asks for 16.
                bufferSize = (uint)Math.Max(expected - data.Count, 1);
            }
            // Bytes beyond the announced length are dropped.
            return new ReceiveRespRes(data.Take(expected).ToArray(), expected);
        }

        private static AnalyseInitialRespFrameRes AnalyseInitialRespFrame(IList<byte> data)
        {
            // With too few bytes to read the length, the base structure size is returned as a
            // provisional target.
            if (data.Count < (int)GciConstants.CGciHeaderSize)
                return new AnalyseInitialRespFrameRes((int)GciConstants.CGciBaseStructSize);
            // Bytes 4 to 7 hold the size that follows the header, read in machine byte order by
            // BitConverter.
            var size = BitConverter.ToUInt32(new[] { data[4], data[5], data[6], data[7] }, 0);
            // Sizes from 20 to 0x10000 inclusive are accepted. The total frame length is that size
            // plus the header size.
            if (size < 20 || size > 0x10000)
                return new AnalyseInitialRespFrameRes(GciErr.PcDataSize, LanrovelExtErrorClass.Gci);
            return new AnalyseInitialRespFrameRes((int)size + (int)GciConstants.CGciHeaderSize);
        }

        private static EvaluateGetSegmSizeRespRes EvaluateGetSegmSizeResp(ReceiveRespRes resp)
        {
            if (resp.Failed)
                return new EvaluateGetSegmSizeRespRes(resp.ErrorCode, resp.ErrorClass);
            // The segment size is read from P3 of the response.
            return new EvaluateGetSegmSizeRespRes(new GciFrame(resp.ReceivedData()).P3);
        }

        private static EvaluateGetSuppSvcRespRes EvaluateGetSuppSvcResp(ReceiveRespRes resp)
        {
            if (resp.Failed)
                return new EvaluateGetSuppSvcRespRes(resp.ErrorCode, resp.ErrorClass);
            var frame = new GciFrame(resp.ReceivedData());
            // The four parameter words P1 to P4 are handed to SupportedServices in that order.
            return new EvaluateGetSuppSvcRespRes(new[] { frame.P1, frame.P2, frame.P3, frame.P4 });
        }

        #endregion

        #region Helpers

        private int GetBlockSize(uint maxResGroupsCnt)
        {
            // This is how many index entries fit in one segment after the base structure. The
            // result is raised to the configured minimum, then limited by maxResGroupsCnt and 128,
            // and never goes below 1. So a maxResGroupsCnt of 0 still gives blocks of one.
            var bySegment = ((int)SegmSize - (int)GciConstants.CGciBaseStructSize) / (int)GciConstants.CBytesPerIndexInBlock;
            bySegment = Math.Max(bySegment, (int)GciConstants.CMinIndixesPerBlock);
            return (int)Math.Max(1, Math.Min(Math.Min((uint)bySegment, maxResGroupsCnt), 128u));
        }

        private static void SetParameterAddress(GciFrame frame, DrvParameter parameter)
        {
            // The address layout is the GCI type in byte 2 of P0, the index in the low ushort of
            // P1, and the subindex in byte 0 of P2. CheckParameterAddress reads index and subindex
            // from the same places.
            frame.SetByteOfParameter(0, 2, (byte)ToGciType(parameter.DataType));
            frame.SetUshortOfParameter(1, 0, parameter.Index);
            frame.SetByteOfParameter(2, 0, parameter.SubIndex);
        }

        private static DriverResult CheckParameterAddress(GciFrame frame, DrvParameter parameter)
        {
            // Only index and subindex are compared; the type byte is not checked.
            if (frame.GetUshortFromParameter(1, 0) != parameter.Index)
                return new DriverResult(GciErr.PcInvalidIndex, LanrovelExtErrorClass.Gci);
            if (frame.GetByteFromParameter(2, 0) != parameter.SubIndex)
                return new DriverResult(GciErr.PcInvalidSubIndex, LanrovelExtErrorClass.Gci);
            return new DriverResult();
        }

        private static IEnumerable<DrvReadParameterResult> DecodeReadBlockResp(GciFrame frame, IList<DrvParameter> block)
        {
            // Every parameter starts as GciNoRespAvailable, so parameters the device leaves out of
            // the response keep that error.
            var results = block.ToDictionary(p => p.ParamId, p => new DrvReadParameterResult(p, SoltanoErrDrv.GciNoRespAvailable));
            var data = frame.GetData() ?? new byte[0];
            // The slot count is the smaller of the announced count and the whole 8-byte slots in
            // the data. For example, an announced 5 with 32 data bytes decodes 4 slots.
            var count = Math.Min(frame.GetByteFromParameter(1, 0), data.Length / 8);
            for (var i = 0; i < count; i++)
            {
                var slotBytes = new byte[8];
                Buffer.BlockCopy(data, i * 8, slotBytes, 0, 8);
                var slot = new GciParReadBlockRespDataSlot(slotBytes);
                // Slots are matched by index and subindex, not by position. A slot with no
                // matching parameter is skipped, and with equal addresses only the first parameter
                // is filled.
                var parameter = block.FirstOrDefault(p => p.Index == slot.Index && p.SubIndex == slot.SubIndex);
                if (parameter == null)
                    continue;
                if (slot.SizeAndErrorFlag == SlotErrorFlag)
                {
                    results[parameter.ParamId] = new DrvReadParameterResult(parameter, slot.DataError, LanrovelExtErrorClass.Gci);
                    continue;
                }
                // The value is in bytes 4 to 7 of the slot.
                var value = DriverHelper.ByteArrayToObject(slotBytes.Skip(4).ToArray(), parameter.DataType);
                results[parameter.ParamId] = value.Success
                    ? new DrvReadParameterResult(parameter, value.Value)
                    : new DrvReadParameterResult(parameter, value);
            }
            // Results are returned in block order, whatever order the slots came in.
            return block.Select(p => results[p.ParamId]);
        }

        private static IEnumerable<DrvWriteParameterResult> DecodeWriteBlockResp(GciFrame frame, IList<DrvWriteParameterRequest> block)
        {
            var results = block.ToDictionary(r => r.Parameter.ParamId, r => new DrvWriteParameterResult(r.Parameter, SoltanoErrDrv.GciNoRespAvailable));
            var data = frame.GetData() ?? new byte[0];
            var count = Math.Min(frame.GetByteFromParameter(1, 0), data.Length / 8);
            for (var i = 0; i < count; i++)
            {
                var slotBytes = new byte[8];
                Buffer.BlockCopy(data, i * 8, slotBytes, 0, 8);
                var slot = new GciParWriteBlockRespDataSlot(slotBytes);
                var request = block.FirstOrDefault(r => r.Parameter.Index == slot.Index && r.Parameter.SubIndex == slot.SubIndex);
                if (request == null)
                    continue;
                // For a failed slot, bytes 4 to 7 hold the error code; otherwise the write counts
                // as successful.
                results[request.Parameter.ParamId] = slot.SizeAndErrorFlag == SlotErrorFlag
                    ? new DrvWriteParameterResult(request.Parameter, BitConverter.ToUInt32(slotBytes, 4), LanrovelExtErrorClass.Gci)
                    : new DrvWriteParameterResult(request.Parameter);
            }
            return block.Select(r => results[r.Parameter.ParamId]);
        }

        private static GciTypes ToGciType(ushort dataType)
        {
            switch ((VTTypes)dataType)
            {
                case VTTypes.I1: return GciTypes.Integer8;
                case VTTypes.I2: return GciTypes.Integer16;
                case VTTypes.I4: return GciTypes.Integer32;
                case VTTypes.I8: return GciTypes.Integer64;
                case VTTypes.UI1: return GciTypes.Unsigned8;
                case VTTypes.UI2: return GciTypes.Unsigned16;
                case VTTypes.UI4: return GciTypes.Unsigned32;
                case VTTypes.UI8: return GciTypes.Unsigned64;
                case VTTypes.R4: return GciTypes.FloatingPoint;
                case VTTypes.R8: return GciTypes.FloatingPoint64;
                case VTTypes.Bstr: return GciTypes.VisibleString;
                // Bool is sent as OctetString, so it travels in the data area rather than in P3
                // and P4.
                case VTTypes.Bool:
                case VTTypes.UI1Arr:
                case VTTypes.CanBlank: return GciTypes.OctetString;
                // Unlisted types are mapped to InvalidType and still sent in the request.
                default: return GciTypes.InvalidType;
            }
        }

        #endregion
    }
}
