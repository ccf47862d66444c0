/*
 * Parses the reply to a size query and exposes the file size as a 32-bit value read from the
 * payload.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileGetSizeResponse : MessageResponse
{
    #region Constructors

    public FileGetSizeResponse(IHeader requestHeader)
        : base(requestHeader)
    {
    }

    #endregion

    #region Properties

    public UInt32 Size { get; private set; }

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        // Reads offset 8 in host byte order; a payload shorter than 12 bytes makes BitConverter
        // throw.
        this.Size = BitConverter.ToUInt32(payload, 8);
    }

    #endregion
}
