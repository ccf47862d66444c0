using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities
{
  /// <summary>
  ///   Encapsulates the request for getting the size and free capacity of a given directory.
  /// </summary>
  public class DirectoryGetSizeRequest : MessageRequest<DirectoryGetSizeResponse>
  {
    private readonly byte[] pathInBytes;
    
    /// <summary>
    ///   Initializes a new instance of class <see cref="DirectoryGetSizeRequest"/>.
    /// </summary>
    /// <param name="directory">
    ///   The directory to be queried for its size.
    /// </param>
    public DirectoryGetSizeRequest( string directory )
    {
      Directory = directory;
      // The path is encoded once, with its terminating zero, so the declared size and the payload
      // always agree.
      pathInBytes = GciValueConverter.GetBytesWithZero( Directory );
    }

    /// <summary>
    ///   Gets the path to be queried.
    /// </summary>
    public string Directory { get; }

    /// <inheritdoc/>
    public override DirectoryGetSizeResponse ToResponse() => new DirectoryGetSizeResponse( Header );

    /// <inheritdoc />
    protected override HeaderData GetHeader( TransactionId id ) => new HeaderData( id, GciServiceId.GetSizeDir, 20 + pathInBytes.Length, 
                                                                                   GciDirection.Request );

    /// <inheritdoc />
    protected override byte[] GetPayload()
    {
      // The payload is 20 zero bytes, then the terminated path starting at offset 20. An empty
      // path still adds one zero byte, giving 21.
      var body = new byte[Header.ByteCountPayload];
      Buffer.BlockCopy( pathInBytes, 0, body, 20, pathInBytes.Length );
      return body;
    }
  }
}
