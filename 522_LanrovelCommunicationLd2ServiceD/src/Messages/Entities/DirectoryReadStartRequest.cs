/*
 * Builds the request that starts reading a directory listing on the device. The constructor
 * converts the directory string once. GetHeader declares a payload of a 20-byte fixed part plus
 * those path bytes, and GetPayload places the bytes right after that fixed part. ToResponse passes
 * the directory and this request's Header to a DirectoryReadStartResponse, which parses the reply.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class DirectoryReadStartRequest : MessageRequest<DirectoryReadStartResponse>
{
    #region Fields

    /// <summary>
    /// Converted once in the constructor so that GetHeader and GetPayload both use the same path
    /// length.
    /// </summary>
    private readonly byte[] pathInBytes;

    #endregion

    #region Constructors

    public DirectoryReadStartRequest(String directory)
    {
        this.Directory    = directory;
        this.pathInBytes = GciValueConverter.GetBytesWithZero(this.Directory);
    }

    #endregion

    #region Properties

    public String Directory { get; }

    #endregion

    #region Overrides

    public override DirectoryReadStartResponse ToResponse()
    {
        return new(this.Header, this.Directory);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        HeaderData header = new(id,
                                GciServiceId.FileReadDirStart,
                                20 // fixed part
                              + this.pathInBytes.Length, // path
                                GciDirection.Request);

        return header;
    }

    protected override Byte[] GetPayload()
    {
        Byte[] payload = new Byte[this.Header.ByteCountPayload];
        // Bytes 0 to 19 stay zero and the path goes at offset 20, so a 5-byte path needs a 25-byte
        // buffer; the buffer size comes from Header.ByteCountPayload, so Header must be set before
        // this runs.
        Buffer.BlockCopy(this.pathInBytes,
                         0,
                         payload,
                         20,
                         this.pathInBytes.Length);

        return payload;
    }

    #endregion
}
