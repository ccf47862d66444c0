#nullable enable

using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

/// <summary>
/// Response to a file close; the payload carries nothing this class reads.
/// </summary>
public class FileCloseResponse : MessageResponse
{
    #region Constructors

    public FileCloseResponse(IHeader requestHeader)
        : base(requestHeader)
    {
    }

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        // There is no information that was received from the device
    }

    #endregion
}
