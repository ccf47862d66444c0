/*
 * Parses the reply to a file write. It confirms that the echoed handle matches the request's
 * handle, then reads the position and size reported by the device.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileWriteResponse : MessageResponse
{
    #region Constructors

    public FileWriteResponse(IHeader    requestHeader,
                             FileHandle fileHandle)
        : base(requestHeader)
    {
        this.Handle = fileHandle;
    }

    #endregion

    #region Properties

    public FileHandle Handle { get; }

    public UInt32 Position { get; private set; }

    public UInt32 Size { get; private set; }

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        FileHandle readHandle = new(BitConverter.ToUInt32(payload, 4));

        // A mismatch throws a SoltanoException with a fixed code in the Gci category before
        // Position or Size is set.
        if (!readHandle.Equals(this.Handle))
        {
            throw new SoltanoException(unchecked((SoltanoError)0xDDE11006),
                                   SoltanoErrorCategory.Gci,
                                   String.Format(Resources.TextData.ErrorInvalidFileHandle,
                                                 readHandle,
                                                 this.Handle));
        }

        // Both are 32-bit values in host byte order at offsets 8 and 12, so the payload needs at
        // least 16 bytes.
        this.Position = BitConverter.ToUInt32(payload, 8);
        this.Size     = BitConverter.ToUInt32(payload, 12);
    }

    #endregion
}
