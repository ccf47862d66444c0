using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities
{
  /// <summary>
  ///   Encapsulates the response containing directory size and free capacity information.
  /// </summary>
  public class DirectoryGetSizeResponse : MessageResponse
  {
    /// <summary>
    ///   Standard constructor. 
    /// </summary>
    /// <param name="requestHeader">
    ///   The response to expect.
    /// </param>
    public DirectoryGetSizeResponse( IHeader requestHeader )
      : base( requestHeader )
    {
    }

    /// <summary>
    ///   Gets the free capacity of the file system in bytes.
    /// </summary>
    public uint FreeTotalBytes { get; private set; }

    /// <summary>
    ///   Gets the used space of the directory in bytes.
    /// </summary>
    public uint UsedBytesInDirectory { get; private set; }

    /// <inheritdoc />
    protected override void OnComplete( byte[] payload )
    {
      // Offsets are counted from the start of the payload, after the header. Used bytes are at
      // 12..15 and free bytes at 16..19, and the 28-byte minimum in Complete guarantees both
      // fields are present.
      UsedBytesInDirectory = BitConverter.ToUInt32( payload, 12 );
      FreeTotalBytes = BitConverter.ToUInt32( payload, 16 );
    }
  }
}
