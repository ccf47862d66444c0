using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities
{
  /// <summary>
  ///   Encapsulates the request for deleting the given directory and its contents.
  /// </summary>
  public class DirectoryDeleteRequest : MessageRequest<DirectoryDeleteResponse>
  {
    private readonly byte[] pathInBytes;
    
    /// <summary>
    ///   Initializes a new instance of class <see cref="DirectoryDeleteRequest"/>.
    /// </summary>
    /// <param name="directory">
    ///   The directory to be deleted.
    /// </param>
    public DirectoryDeleteRequest( string directory )
    {
      Directory = directory;
      // The path is encoded once, with its terminating zero, so the header size and the payload
      // are computed from the same length.
      pathInBytes = GciValueConverter.GetBytesWithZero( Directory );
    }

    /// <summary>
    ///   Gets the path to be deleted.
    /// </summary>
    public string Directory { get; }

    /// <inheritdoc/>
    public override DirectoryDeleteResponse ToResponse() => new DirectoryDeleteResponse( Header );

    /// <inheritdoc />
    protected override HeaderData GetHeader( TransactionId id ) => new HeaderData( id, GciServiceId.FileRemoveDir, 
                                                                                   20 + pathInBytes.Length, 
                                                                                   GciDirection.Request );

    /// <inheritdoc />
    protected override byte[] GetPayload()
    {
      // The payload is 20 zero bytes followed by the terminated path. "a/b" gives 20 + 4 = 24
      // bytes.
      var body = new byte[Header.ByteCountPayload];
      Buffer.BlockCopy( pathInBytes, 0, body, 20, pathInBytes.Length );
      return body;
    }
  }
}
