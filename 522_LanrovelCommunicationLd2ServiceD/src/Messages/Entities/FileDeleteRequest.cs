/*
 * Builds the request that deletes a file, chosen either by an index byte or by name. The
 * constructor settles FileIndex and then builds the whole payload once. GetHeader declares that
 * array's length and GetPayload returns the same array, so the two always agree.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileDeleteRequest : MessageRequest<FileDeleteResponse>
{
    #region Fields

    private readonly Byte[] payload;

    #endregion

    #region Constructors

    public FileDeleteRequest(String fileName = "",
                             Byte   fileIndex = 0)
    {
        this.FileName = fileName;
        // A non-empty name with index 0 turns FileIndex into 128. Without a name the given index
        // is kept, so ("", 3) keeps 3 and ("", 0) keeps 0.
        this.FileIndex = fileIndex <= 0 && !String.IsNullOrEmpty(fileName)
                             ? (Byte)128
                             : fileIndex;
        // Must come after the two assignments above, because GetContent reads both FileName and
        // FileIndex.
        this.payload = this.GetContent();
    }

    #endregion

    #region Properties

    public Byte FileIndex { get; }

    public String FileName { get; }

    #endregion

    #region Overrides

    public override FileDeleteResponse ToResponse()
    {
        return new(this.Header);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        HeaderData header = new(id,
                                GciServiceId.FileDelete,
                                this.payload.Length, // delete request content
                                GciDirection.Request);

        return header;
    }

    protected override Byte[] GetPayload()
    {
        return this.payload;
    }

    private Byte[] GetContent()
    {
        // A null or empty name gives a 20-byte block whose only possibly nonzero byte is the index
        // at offset 4.
        if (String.IsNullOrEmpty(this.FileName))
        {
            Byte[] content = new Byte[20];
            Buffer.SetByte(content, 4, this.FileIndex);

            return content;
        }

        Byte[] fileName = GciValueConverter.GetBytesWithZero(this.FileName);
        Byte[] contentWithFileName = new Byte[20 + fileName.Length];
        // When a name is given, byte 4 is always 128 whatever FileIndex holds, and the name bytes
        // start at offset 20; a 10-byte name gives a 30-byte payload.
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
