/*
 * Builds the request that closes a file handle on the device. GetHeader declares a fixed 20-byte
 * payload. GetPayload leaves that payload zeroed except for the handle value at offset 4.
 * ToResponse pairs the reply with this request's Header.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileCloseRequest : MessageRequest<FileCloseResponse>
{
    #region Constructors

    public FileCloseRequest(FileHandle fileHandle)
    {
        this.Handle = fileHandle;
    }

    #endregion

    #region Properties

    public FileHandle Handle { get; }

    #endregion

    #region Overrides

    public override FileCloseResponse ToResponse()
    {
        return new(this.Header);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        return new(id,
                   GciServiceId.FileClose,
                   20,
                   GciDirection.Request);
    }

    protected override Byte[] GetPayload()
    {
        Byte[] payload    = new Byte[this.Header.ByteCountPayload];
        // BitConverter lays the handle value out in host byte order. The buffer is sized by
        // Header.ByteCountPayload, so Header must already be set.
        Byte[] handleData = BitConverter.GetBytes(this.Handle.Value);
        Buffer.BlockCopy(handleData,
                         0,
                         payload,
                         4,
                         handleData.Length);

        return payload;
    }

    #endregion
}
