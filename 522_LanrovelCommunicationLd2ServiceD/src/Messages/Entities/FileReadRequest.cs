/*
 * Builds the request to read part of an open file. The handle, start position and byte count are
 * stored unchanged and laid into a fixed 20-byte payload. ToResponse passes the handle on so that
 * FileReadResponse can check the handle the device echoes back.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileReadRequest : MessageRequest<FileReadResponse>
{
    #region Constructors

    public FileReadRequest(FileHandle fileHandle,
                           UInt32     position,
                           UInt32     size)
    {
        this.Handle   = fileHandle;
        this.Position = position;
        this.Size     = size;
    }

    #endregion

    #region Properties

    public FileHandle Handle { get; }

    public UInt32 Position { get; }

    public UInt32 Size { get; }

    #endregion

    #region Overrides

    public override FileReadResponse ToResponse()
    {
        return new(this.Header, this.Handle);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        return new(id,
                   GciServiceId.FileRead,
                   20, // content
                   GciDirection.Request);
    }

    /// <summary>
    /// The layout is the handle at 4, the position at 8 and the size at 12, each in host byte
    /// order, with bytes 0 to 3 and 16 to 19 left zero. The buffer comes from
    /// Header.ByteCountPayload, so Header must be set first.
    /// </summary>
    protected override Byte[] GetPayload()
    {
        Byte[] content    = new Byte[this.Header.ByteCountPayload];
        Byte[] handleData = BitConverter.GetBytes(this.Handle.Value);
        Buffer.BlockCopy(handleData,
                         0,
                         content,
                         4,
                         handleData.Length);

        // Position and Size are UInt32, so each fills exactly 4 bytes.
        Byte[] dataPosition = BitConverter.GetBytes(this.Position);
        Buffer.BlockCopy(dataPosition,
                         0,
                         content,
                         8,
                         dataPosition.Length);

        Byte[] dataSize = BitConverter.GetBytes(this.Size);
        Buffer.BlockCopy(dataSize,
                         0,
                         content,
                         12,
                         dataSize.Length);

        return content;
    }

    #endregion
}
