/*
 * Builds the request that starts a transfer on an open file, sending the handle and a size in a
 * fixed 20-byte payload. ToResponse passes the handle so that FileStartResponse can verify the
 * device's echo.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileStartRequest : MessageRequest<FileStartResponse>
{
    #region Constructors

    public FileStartRequest(FileHandle handle, UInt32 size)
    {
        this.Handle = handle;
        this.Size   = size;
    }

    #endregion

    #region Properties

    public FileHandle Handle { get; }

    public UInt32 Size { get; }

    #endregion

    #region Overrides

    public override FileStartResponse ToResponse()
    {
        return new(this.Header, this.Handle);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        HeaderData header = new(id,
                                GciServiceId.FileStart,
                                20, // content
                                GciDirection.Request);

        return header;
    }

    protected override Byte[] GetPayload()
    {
        Byte[] content    = new Byte[this.Header.ByteCountPayload];
        Byte[] handleData = BitConverter.GetBytes(this.Handle.Value);
        Buffer.BlockCopy(handleData, 0, content, 4, handleData.Length);
        // The size goes at offset 12 in host byte order; bytes 8 to 11 stay zero, unlike the read
        // and write requests, which put a position there.
        Byte[] sizeData = BitConverter.GetBytes(this.Size);
        Buffer.BlockCopy(sizeData, 0, content, 12, sizeData.Length);

        return content;
    }

    #endregion
}
