/*
 * Parses the reply to a file read. It first confirms that the echoed handle matches the one the
 * request sent, then reads the position, the size and the data that follow the 20-byte fixed part.
 */
#nullable enable

using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileReadResponse : MessageResponse
{
    #region Constructors

    public FileReadResponse(IHeader    requestHeader,
                            FileHandle fileHandle)
        : base(requestHeader)
    {
        this.Handle = fileHandle;
    }

    #endregion

    #region Properties

    public Byte[] FileContent { get; private set; }

    public FileHandle Handle { get; }

    public UInt32 Position { get; private set; }

    public UInt32 Size { get; private set; }

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        FileHandle readHandle = new(BitConverter.ToUInt32(payload, 4));

        // A different handle raises a SoltanoException with a fixed code in the Gci category,
        // before any property is set.
        if (!readHandle.Equals(this.Handle))
        {
            throw new SoltanoException(unchecked((SoltanoError)0xDDE11006),
                                   SoltanoErrorCategory.Gci,
                                   String.Format(Resources.TextData.ErrorInvalidFileHandle,
                                                 readHandle,
                                                 this.Handle));
        }

        this.Position = BitConverter.ToUInt32(payload, 8);
        this.Size     = BitConverter.ToUInt32(payload, 12);
        // Content is everything past offset 20, so a 532-byte payload yields 512 bytes. Math.Max
        // keeps the length at zero for short payloads, and FileContent is never null after
        // completion. Size is read separately and is not compared to this length.
        Int32 fileContentSize = Math.Max(0, payload.Length - 20);
        this.FileContent = new Byte[fileContentSize];

        if (fileContentSize > 0)
        {
            Buffer.BlockCopy(payload,
                             20,
                             this.FileContent,
                             0,
                             this.FileContent.Length);
        }
    }

    #endregion
}
