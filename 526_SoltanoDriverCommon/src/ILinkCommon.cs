/*
 * Defines what a driver link offers: single and batched parameter reads and writes, connect,
 * disconnect and reconnect, classification of connection error codes, and request and response
 * frame exchange with timeouts.
 */
namespace Soltano.Driver.Common
{
    using System;
    using System.Collections.Generic;
    using Contracts;
    public interface ILinkCommon : IDisposable
    {
        /// <summary>
        /// LinkCommon sets this to 1 on construction.
        /// </summary>
        uint ReferenceCnt { get; set; }
        DrvReadParameterResult ReadParameter(DrvParameter parameter, bool force = false);

        DrvWriteParameterResult WriteParameter(DrvWriteParameterRequest valuePerParameter);

        DrvReadParametersResult ReadParameters(IEnumerable<DrvParameter> parameters);

        DrvWriteParametersResult WriteParameters(ICollection<DrvWriteParameterRequest> valuesPerParameters);

        DriverResult Connect(bool extendSetup);

        DriverResult Disconnect();

        DriverResult ReconnectBus();

        bool IsConnectionError(uint errCode);

        TxFrameRes TransmitRqstFrame(byte[] data, int timeout);

        RxFrameRes ReceiveRespFrame(uint bufferSize, int timeout);
    }
}
