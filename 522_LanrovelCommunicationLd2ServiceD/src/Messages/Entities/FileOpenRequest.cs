/*
 * Builds the request that opens a file on the device with a given access mode, by index or by
 * name. The constructor builds the payload once. GetHeader declares its length and GetPayload
 * returns that same array. The reply's handle is read by FileOpenResponse and later used by the
 * read, write, start and close requests.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileOpenRequest : MessageRequest<FileOpenResponse>
{
    #region Fields

    private readonly Byte[] payload;

    #endregion

    #region Constructors

    /// <summary>
    /// The index defaults to 128 and, unlike the delete and size requests, is never remapped, so
    /// only a name selects the by-name layout.
    /// </summary>
    public FileOpenRequest(FileAccess accessMode,
                           String     fileName  = "",
                           Byte       fileIndex = 128)
    {
        this.AccessMode = accessMode;
        this.FileName   = fileName;
        this.FileIndex  = fileIndex;
        // Must follow the assignments above because GetContent reads AccessMode, FileName and
        // FileIndex.
        this.payload    = this.GetContent();
    }

    #endregion

    #region Properties

    public FileAccess AccessMode { get; }

    public Byte FileIndex { get; }

    public String FileName { get; }

    #endregion

    #region Overrides

    public override FileOpenResponse ToResponse()
    {
        return new(this.Header);
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        HeaderData header = new(id,
                                GciServiceId.FileOpen,
                                this.payload.Length, // content
                                GciDirection.Request);

        return header;
    }

    protected override Byte[] GetPayload()
    {
        return this.payload;
    }

    private Byte[] GetContent()
    {
        if (String.IsNullOrEmpty(this.FileName))
        {
            Byte[] content = new Byte[20];
            Buffer.SetByte(content, 4, this.FileIndex);
            // Permission bytes from ToPermissionBytes go at offset 8. In this 20-byte block they
            // must end by offset 20 or BlockCopy throws.
            Byte[] accessModeData = this.AccessMode.ToPermissionBytes();
            Buffer.BlockCopy(accessModeData,
                             0,
                             content,
                             8,
                             accessModeData.Length);

            return content;
        }

        Byte[] fileName = GciValueConverter.GetBytesWithZero(this.FileName);
        Byte[] contentWithFileName = new Byte[20 + fileName.Length];
        // With a name, byte 4 is always 128 whatever FileIndex holds; permissions follow at 8 and
        // the name at 20.
        Buffer.SetByte(contentWithFileName,
                       4,
                       (Byte)128);
        Byte[] permissionData = this.AccessMode.ToPermissionBytes();
        Buffer.BlockCopy(permissionData,
                         0,
                         contentWithFileName,
                         8,
                         permissionData.Length);
        // Copied last, so the name bytes from offset 20 onward take precedence over anything
        // written there earlier.
        Buffer.BlockCopy(fileName, 0, contentWithFileName, 20, fileName.Length);

        return contentWithFileName;
    }

    #endregion
}
