/*
 * Builds the request that writes bytes into an open file at a given position. GetHeader declares
 * the 20-byte fixed part plus the data length. GetPayload lays out the handle, position, data
 * length and then the data. ToResponse passes the handle for the echo check in FileWriteResponse.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileWriteRequest : MessageRequest<FileWriteResponse>
{
    #region Constructors

    public FileWriteRequest(FileHandle fileHandle,
                            UInt32     position,
                            Byte[]     content)
    {
        this.Handle      = fileHandle;
        this.Position    = position;
        // Only the array reference is stored, so changes the caller makes to the array before the
        // payload is built appear in what is sent.
        this.FileContent = content;
    }

    #endregion

    #region Properties

    public Byte[] FileContent { get; }

    public FileHandle Handle { get; }

    public UInt32 Position { get; }

    #endregion

    #region Overrides

    public override FileWriteResponse ToResponse()
    {
        return new(this.Header, this.Handle);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        // The declared length is 20 plus the data length, so 100 data bytes give 120; a null
        // FileContent throws here.
        return new(id,
                   GciServiceId.FileWrite,
                   20 // fixed part
                 + this.FileContent.Length,
                   GciDirection.Request);
    }

    protected override Byte[] GetPayload()
    {
        Byte[] content    = new Byte[this.Header.ByteCountPayload];
        Byte[] handleData = BitConverter.GetBytes(this.Handle.Value);
        Buffer.BlockCopy(handleData,
                         0,
                         content,
                         4,
                         handleData.Length);

        Byte[] dataPosition = BitConverter.GetBytes(this.Position);
        Buffer.BlockCopy(dataPosition,
                         0,
                         content,
                         8,
                         dataPosition.Length);

        // FileContent.Length is an Int32, so it takes exactly 4 bytes at offset 12, and bytes 16
        // to 19 stay zero.
        Byte[] dataSize = BitConverter.GetBytes(this.FileContent.Length);
        Buffer.BlockCopy(dataSize,
                         0,
                         content,
                         12,
                         dataSize.Length);

        // The data starts at 20, right after the fixed part, and fills the rest of the buffer
        // exactly when Header carries the length declared in GetHeader.
        Buffer.BlockCopy(this.FileContent,
                         0,
                         content,
                         20,
                         this.FileContent.Length);

        return content;
    }

    #endregion
}
