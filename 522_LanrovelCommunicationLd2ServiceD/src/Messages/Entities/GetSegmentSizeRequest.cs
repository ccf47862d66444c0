/*
 * Builds the request that asks the device for its segment size; it sends no arguments, and the
 * answer is parsed by GetSegmentSizeResponse.
 */
#nullable enable

using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class GetSegmentSizeRequest : MessageRequest<GetSegmentSizeResponse>
{
    #region Overrides

    public override GetSegmentSizeResponse ToResponse()
    {
        return new(this.Header);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        return new(id, GciServiceId.GetSegmentSize, 20, GciDirection.Request);
    }

    protected override Byte[] GetPayload()
    {
        // No argument bytes are built; only the header produced by GetHeader describes this
        // request.
        return Array.Empty<Byte>();
    }

    #endregion
}
