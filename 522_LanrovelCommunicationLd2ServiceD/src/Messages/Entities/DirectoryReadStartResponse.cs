/*
 * Parses the reply to a directory-read start. OnComplete reads a directory handle and the text
 * that follows it, and records a fixed error code when the handle is empty. The directory name is
 * carried over from the request.
 */
#nullable enable

using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class DirectoryReadStartResponse : MessageResponse
{
    #region Constructors

    public DirectoryReadStartResponse(IHeader requestHeader,
                                      String  directory)
        : base(requestHeader)
    {
        this.Directory = directory;
    }

    #endregion

    #region Properties

    public String ContentLine { get; private set; }

    public String Directory { get; }

    public DirectoryHandle Handle { get; private set; }

    /// <summary>
    /// True when the device sent no text after offset 16, which lets callers detect an empty
    /// listing without looking at ContentLine.
    /// </summary>
    public Boolean IsEmptyDirectory => String.IsNullOrEmpty(this.ContentLine);

    #endregion

    #region Methods

    protected override void OnComplete(Byte[] payload)
    {
        // The handle is the 32-bit value at offset 12, read in host byte order; a payload shorter
        // than 16 bytes makes BitConverter throw.
        this.Handle = new(BitConverter.ToUInt32(payload, 12));

        // Only Error is set here and parsing continues, so ContentLine is filled even when the
        // handle is empty.
        if (this.Handle.IsEmpty)
        {
            this.Error = unchecked((SoltanoError)0xDDE110A0);
        }

        this.ContentLine = GciValueConverter.GetStringFromBytes(payload,
                                                                16,
                                                                payload.Length - 16);
    }

    #endregion
}
