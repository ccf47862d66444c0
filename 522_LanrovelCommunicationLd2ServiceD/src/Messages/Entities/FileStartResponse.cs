/*
 * Checks the reply to a file start. The only data read is the echoed handle, which must match the
 * one this response was created with.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class FileStartResponse : MessageResponse
{
    #region Constructors

    public FileStartResponse(IHeader    requestHeader,
                             FileHandle handle)
        : base(requestHeader)
    {
        this.Handle = handle;
    }

    #endregion

    #region Properties

    public FileHandle Handle { get; }

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        FileHandle readHandle = new(BitConverter.ToUInt32(payload, 4));

        // A mismatch throws a SoltanoException with a fixed code in the Gci category; a payload
        // under 8 bytes makes BitConverter throw instead.
        if (!readHandle.Equals(this.Handle))
        {
            throw new SoltanoException(unchecked((SoltanoError)0xDDE11006),
                                   SoltanoErrorCategory.Gci,
                                   String.Format(Resources.TextData.ErrorInvalidFileHandle,
                                                 readHandle,
                                                 this.Handle));
        }
    }

    #endregion
}
