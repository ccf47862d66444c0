/*
 * Builds the request that changes the device's current directory. The path is converted once in
 * the constructor. GetHeader declares 20 fixed bytes plus that path, and GetPayload writes the
 * path after the zeroed fixed part. The reply carries no data, so ToResponse only passes on this
 * request's Header.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class DirectorySelectRequest : MessageRequest<DirectorySelectResponse>
{
    #region Fields

    /// <summary>
    /// Shared by GetHeader and GetPayload so that the declared length matches the copied bytes.
    /// </summary>
    private readonly byte[] pathInBytes;

    #endregion

    #region Constructors

    public DirectorySelectRequest(String directory)
    {
        this.Directory    = directory;
        this.pathInBytes = GciValueConverter.GetBytesWithZero(this.Directory);
    }

    #endregion

    #region Properties

    public String Directory { get; }

    #endregion

    #region Overrides

    public override DirectorySelectResponse ToResponse()
    {
        return new(this.Header);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        HeaderData header = new(id,
                                GciServiceId.FileChangeDir,
                                20 // fixed part
                              + this.pathInBytes.Length, // path
                                GciDirection.Request);

        return header;
    }

    protected override Byte[] GetPayload()
    {
        Byte[] payload = new Byte[this.Header.ByteCountPayload];
        // Offset 20 skips the fixed part, which stays zero. The buffer length comes from
        // Header.ByteCountPayload, so Header must already be set when this runs.
        Buffer.BlockCopy(this.pathInBytes,
                         0,
                         payload,
                         20,
                         this.pathInBytes.Length);

        return payload;
    }

    #endregion
}
