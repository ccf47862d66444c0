/*
 * Builds the request that asks for a file's size, with the file chosen by index byte or by name.
 * The payload is built once in the constructor after FileIndex is settled. GetHeader declares its
 * exact length and GetPayload returns the cached array. FileGetSizeResponse reads the size from
 * the reply.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileGetSizeRequest : MessageRequest<FileGetSizeResponse>
{
    #region Fields

    private readonly Byte[] payload;

    #endregion

    #region Constructors

    public FileGetSizeRequest(String fileName = "",
                              Byte   fileIndex = 0)
    {
        this.FileName = fileName;
        // An index of 0 together with a name becomes 128. Any other combination keeps the caller's
        // index, for example ("", 7) stays 7.
        this.FileIndex = fileIndex <= 0 && !String.IsNullOrEmpty(fileName)
                             ? (Byte)128
                             : fileIndex;
        // Placed last because GetContent depends on the FileName and FileIndex values assigned
        // above.
        this.payload = this.GetContent();
    }

    #endregion

    #region Properties

    public Byte FileIndex { get; }

    public String FileName { get; }

    #endregion

    #region Overrides

    public override FileGetSizeResponse ToResponse()
    {
        return new(this.Header);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        return new(id,
                   GciServiceId.FileGetSize,
                   this.payload.Length, // content
                   GciDirection.Request);
    }

    protected override Byte[] GetPayload()
    {
        return this.payload;
    }

    private Byte[] GetContent()
    {
        // Without a name the request is a bare 20-byte block carrying only FileIndex at offset 4.
        if (String.IsNullOrEmpty(this.FileName))
        {
            Byte[] content = new Byte[20];
            Buffer.SetByte(content, 4, this.FileIndex);

            return content;
        }

        Byte[] fileName = GciValueConverter.GetBytesWithZero(this.FileName);
        Byte[] contentWithFileName = new Byte[20 + fileName.Length];
        // With a name, offset 4 always gets 128 and the name follows at offset 20, so an 8-byte
        // name makes a 28-byte payload.
        Buffer.SetByte(contentWithFileName,
                       4,
                       (Byte)128);
        Buffer.BlockCopy(fileName,
                         0,
                         contentWithFileName,
                         20,
                         fileName.Length);

        return contentWithFileName;
    }

    #endregion
}
