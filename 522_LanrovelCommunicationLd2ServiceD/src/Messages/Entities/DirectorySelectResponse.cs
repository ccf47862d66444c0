/*
 * Acknowledges a directory change; OnComplete never reads the payload, so this type exposes
 * nothing beyond what MessageResponse holds.
 */
#nullable enable

using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class DirectorySelectResponse : MessageResponse
{
    #region Constructors

    public DirectorySelectResponse(IHeader requestHeader)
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
