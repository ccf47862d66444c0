using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities
{
  /// <summary>
  ///   Encapsulates the response of the controller after reading the next directory entry.
  /// </summary>
  public class DirectoryReadNextResponse : MessageResponse
  {
    /// <summary>
    ///   Standard constructor. 
    /// </summary>
    /// <param name="requestHeader">
    ///   The response to expect.
    /// </param>
    /// <param name="handle">
    ///   The handle to the directory to read.
    /// </param>
    public DirectoryReadNextResponse( IHeader requestHeader, DirectoryHandle handle ) : base( requestHeader ) => Handle = handle;

    /// <summary>
    ///   Gets the content of the read directory entry.
    /// </summary>
    public string ContentLine { get; private set; }

    /// <summary>
    ///   Gets the value of the directory handle.
    /// </summary>
    public DirectoryHandle Handle { get; }

    /// <summary>
    ///   Gets a value indicating whether the end of the directory list is reached.
    /// </summary>
    public bool IsAtEndOfList => string.IsNullOrEmpty( ContentLine );

    /// <inheritdoc />
    protected override void OnComplete( byte[] payload )
    {
      // The controller echoes the handle at offset 12. A different value means the answer belongs
      // to another listing, so it throws instead of returning an entry.
      var handle = new DirectoryHandle( BitConverter.ToUInt32( payload, 12 ) );
      if ( ! Handle.Equals( handle ) )
      {
        throw new SoltanoException(SoltanoError.GciInvalidFileHandle, SoltanoErrorCategory.Gci, 
                               string.Format( TextData.ErrorInvalidFileHandle, handle, Handle ) );
      }
      // The entry text runs from offset 16 to the end of the payload. If nothing remains after
      // trimming, IsAtEndOfList becomes true.
      ContentLine = GciValueConverter.GetStringFromBytes( payload, 16, payload.Length-16 );
    }
  }
}
