/*
 * Result objects carry the outcome of each step in building a request frame, receiving a response,
 * and querying a device's segment size and supported services. Each result holds either its
 * payload or, through the base-class error constructors, an error code with its class. When an
 * error constructor is used, the payload members stay null or zero. SupportedServices turns the
 * raw word list from a supported-services reply into flags. The two block-sort results hold
 * parameters split between block access and single access.
 */
using Soltano.Driver.Common;

namespace Soltano.Protocol.Gci
{
    using Soltano.Driver.Contracts;

    public class AnalyseInitialRespFrameRes : DriverResult
    {
        public int Size { get; }

        public AnalyseInitialRespFrameRes(int size)
        {
            Size = size;
        }

        public AnalyseInitialRespFrameRes(uint errCode, ErrorCodes.LanrovelExtErrorClass errClass) : base(errCode, errClass) { }
    }

    public class EvaluateGetSegmSizeRespRes : DriverResult
    {
        public uint SegmSize { get; }

        public EvaluateGetSegmSizeRespRes(uint segmSize)
        {
            SegmSize = segmSize;
        }

        public EvaluateGetSegmSizeRespRes(uint errCode, ErrorCodes.LanrovelExtErrorClass errClass) : base(errCode, errClass) { }
    }

    public class EvaluateGetSuppSvcRespRes : DriverResult
    {
        public System.Collections.ObjectModel.Collection<uint> SuppSvc { get; }

        public EvaluateGetSuppSvcRespRes(uint errCode, ErrorCodes.LanrovelExtErrorClass errClass) : base(errCode, errClass) { }

        /// <summary>
        /// Collection&lt;T&gt; built from an IList wraps that list rather than copying it, so later
        /// changes to the list passed in show through SuppSvc; after the error constructor SuppSvc
        /// is null.
        /// </summary>
        public EvaluateGetSuppSvcRespRes(System.Collections.Generic.IList<uint> suppSvc)
        {
            SuppSvc = new System.Collections.ObjectModel.Collection<uint>(suppSvc);
        }
    }

    public class GenerateRqstRes : DriverResult
    {
        /// <summary>
        /// Left null by the error constructors; Rqst hands back this same array reference, so
        /// changes by a caller are seen by every other holder.
        /// </summary>
        private readonly byte[] _rqst;
        public uint Size { get; }
        public byte Tid { get; }
        public byte Gsv { get; }

        public GenerateRqstRes(DriverError code) : base(code) { }
        public GenerateRqstRes(uint errCode):base(errCode) { }
        public GenerateRqstRes(uint errCode, ErrorCodes.LanrovelExtErrorClass errClass) : base(errCode, errClass) { }

        /// <summary>
        /// Size counts the header as well: a frame whose Size is 20 gives 20 + 8 = 28 octets. Tid
        /// is taken from the frame's Gti.
        /// </summary>
        public GenerateRqstRes(GciFrame msg)
        {
            _rqst = msg.GetTelegram();
            Size = msg.Size + (uint)GciConstants.CGciHeaderSize;
            Tid = msg.Gti;
            Gsv = msg.Gsv;
        }

        public byte[] Rqst()
        {
            return _rqst;
        }
    }

    public class ReceiveRespRes : DriverResult
    {
        private readonly byte[] _data;
        public int Size { get; }

        /// <summary>
        /// Keeps the caller's array by reference; Size is stored apart from the array's own length
        /// and is not checked against it.
        /// </summary>
        public ReceiveRespRes(byte[] data, int size)
        {
            _data = data;
            Size = size;
        }

        public ReceiveRespRes(DriverResult res) : base(res) { }
        public ReceiveRespRes(uint errCode, ErrorCodes.LanrovelExtErrorClass errClass) : base(errCode, errClass) { }

        public byte[] ReceivedData()
        {
            return _data;
        }

    }

    public class ParReadBlockSortRes : DriverResult
    {
        public System.Collections.Generic.IList<DrvParameter> BlockAccessParameters { get; }
        public System.Collections.Generic.IList<DrvParameter> SingleAccessParameters { get; }

        /// <summary>
        /// Both lists start empty and are filled by callers, one for parameters handled by block
        /// access and one for those handled singly.
        /// </summary>
        public ParReadBlockSortRes()
        {
            BlockAccessParameters = new System.Collections.Generic.List<DrvParameter>();
            SingleAccessParameters = new System.Collections.Generic.List<DrvParameter>();
        }
    }

    public class ParWriteBlockSortRes : DriverResult
    {
        public System.Collections.Generic.List<DrvWriteParameterRequest> BlockAccessParameters { get; }
        public System.Collections.Generic.List<DrvWriteParameterRequest> SingleAccessParameters { get; }

        /// <summary>
        /// Same empty start as ParReadBlockSortRes, holding write requests instead of parameters.
        /// </summary>
        public ParWriteBlockSortRes()
        {
            BlockAccessParameters = new System.Collections.Generic.List<DrvWriteParameterRequest>();
            SingleAccessParameters = new System.Collections.Generic.List<DrvWriteParameterRequest>();
        }
    }

    public class SupportedServices
    {
        public bool Is64BitDevice { get; }
        public bool IsIdxDevice { get; }

        public bool ParReadBlkSupported { get; set; }

        public bool ParWriteBlkSupported { get; set; }

        public bool ParReadBlkVarSupported { get; set; }

        public bool ParWriteBlkVarSupported { get; set; }

        /// <summary>
        /// Every flag defaults to false, so new SupportedServices() reports no service and no
        /// device property.
        /// </summary>
        public SupportedServices(bool parReadBlkSupported = false, bool parWriteBlkSupported = false, bool isIdxDevice = false, bool is64BitDevice = false, bool parReadBlkVarSupported = false, bool parWriteBlkVarSupported = false)
        {
            Is64BitDevice = is64BitDevice;
            IsIdxDevice = isIdxDevice;
            ParReadBlkSupported = parReadBlkSupported;
            ParWriteBlkSupported = parWriteBlkSupported;
            ParReadBlkVarSupported = parReadBlkVarSupported;
            ParWriteBlkVarSupported = parWriteBlkVarSupported;
        }

        /// <summary>
        /// Reads the four block-service flags from word 1 and the index-device and 64-bit flags
        /// from word 3, so suppSvc needs at least four entries; words 0 and 2 are not read.
        /// </summary>
        internal SupportedServices(System.Collections.Generic.IList<uint> suppSvc)
        {
            ParReadBlkSupported = ((suppSvc[1] & 0x00040000) != 0);
            ParWriteBlkSupported = ((suppSvc[1] & 0x00100000) != 0);
            ParReadBlkVarSupported = ((suppSvc[1] & 0x00400000) != 0);
            ParWriteBlkVarSupported = ((suppSvc[1] & 0x00800000) != 0);
            IsIdxDevice = ((suppSvc[3] & 0x00000001) != 0);
            Is64BitDevice = ((suppSvc[3] & 0x00000002) != 0);
        }

        /// <summary>
        /// Compares all six flags; this overloads rather than overrides object.Equals, and other
        /// must not be null.
        /// </summary>
        public bool Equals(SupportedServices other)
        {
            return Is64BitDevice == other.Is64BitDevice && IsIdxDevice == other.IsIdxDevice && ParReadBlkSupported == other.ParReadBlkSupported && ParWriteBlkSupported == other.ParWriteBlkSupported && ParReadBlkVarSupported == other.ParReadBlkVarSupported && ParWriteBlkVarSupported == other.ParWriteBlkVarSupported;
        }

        /// <summary>
        /// Joins the set flags as short tokens in fixed order with single spaces, e.g. read-block
        /// plus 64-bit gives "RB 64B"; with no flag set it returns "none".
        /// </summary>
        public override string ToString()
        {
            string ret = "";
            if (ParReadBlkSupported) { ret += "RB "; }
            if (ParWriteBlkSupported) { ret += "WB "; }
            if (ParReadBlkVarSupported) { ret += "RBV "; }
            if (ParWriteBlkVarSupported) { ret += "WBV "; }
            if (IsIdxDevice) { ret += "IDX "; }
            if (Is64BitDevice) { ret += "64B "; }
            ret = (ret.Length == 0) ? "none" : ret.TrimEnd(' ');
            return ret;
        }
    }
}
