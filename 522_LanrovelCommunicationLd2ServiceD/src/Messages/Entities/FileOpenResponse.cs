/*
 * Parses the reply to a file open and exposes the file handle that later file requests refer to.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileOpenResponse : MessageResponse
{
    #region Constructors

    public FileOpenResponse(IHeader requestHeader)
        : base(requestHeader)
    {
    }

    #endregion

    #region Properties

    public FileHandle Handle { get; private set; }

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        // The handle is the 32-bit value at offset 12. Unlike the read, write and start replies,
        // it is not compared against any expected handle.
        this.Handle = new(BitConverter.ToUInt32(payload, 12));
    }

    #endregion
}
