/*
 * Parses the reply to a segment-size query into a signed 32-bit SegmentSize.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class GetSegmentSizeResponse : MessageResponse
{
    #region Constructors

    public GetSegmentSizeResponse(IHeader header)
        : base(header)
    {
    }

    #endregion

    #region Properties

    public Int32 SegmentSize { get; private set; }

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        // Reads offset 12 in host byte order as a signed value; a payload shorter than 16 bytes
        // makes BitConverter throw.
        this.SegmentSize = BitConverter.ToInt32(payload, 12);
    }

    #endregion
}
