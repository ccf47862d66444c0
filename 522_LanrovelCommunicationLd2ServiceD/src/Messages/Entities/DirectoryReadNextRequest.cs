using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities
{
  /// <summary>
  ///   Encapsulates the request for the next directory entry.
  /// </summary>
  public class DirectoryReadNextRequest : MessageRequest<DirectoryReadNextResponse>
  {
    /// <summary>
    ///   Initializes a new instance of class <see cref="DirectoryReadNextRequest"/>.
    /// </summary>
    /// <param name="handle">
    ///   The handle to the directory that is required for reading.
    /// </param>
    public DirectoryReadNextRequest( DirectoryHandle handle )
    {
      Handle = handle;
    }
    
    /// <summary>
    ///   Gets the handle of the directory to read.
    /// </summary>
    public DirectoryHandle Handle { get; }

    /// <inheritdoc />
    public override DirectoryReadNextResponse ToResponse() => new DirectoryReadNextResponse( Header, Handle );

    /// <inheritdoc />
    protected override HeaderData GetHeader( TransactionId id ) => new HeaderData( id, GciServiceId.FileReadDirNext, 
                                                                                   20, GciDirection.Request, GciState.Ok );

    /// <inheritdoc />
    protected override byte[] GetPayload()
    {
      // The payload is 20 bytes, all zero except the handle written at offset 12.
      var body = new byte[Header.ByteCountPayload];
      // The number of bytes copied follows the width of Handle.Value; a 4-byte value fills 12..15.
      var handleBytes = BitConverter.GetBytes( Handle.Value );
      Buffer.BlockCopy( handleBytes, 0, body, 12, handleBytes.Length );
      return body;
    }
  }
}
