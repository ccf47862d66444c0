using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages
{
  /// <summary>
  ///   Base message that provides incremental processing of a response message when multiple receive operations are necessary.
  /// </summary>
  public abstract class MessageResponse : IMessageResponse
  {
    private readonly List<byte>  receivedBytes;
    private readonly IHeader requestHeader;
    /// <summary>
    ///   Standard constructor. 
    /// </summary>
    /// <param name="requestHeader">
    ///   The response to expect.
    /// </param>
    protected MessageResponse( IHeader requestHeader )
    {
      this.requestHeader = requestHeader;
      receivedBytes = new List<byte>();
    }

    /// <inheritdoc />
    public SoltanoError Error { get; protected set; }
    
    /// <inheritdoc />
    public IHeader Header { get; private set; }

    /// <inheritdoc/>
    public bool IsComplete => IsHeaderComplete && receivedBytes.Count >= Header.ByteCountPayload + Header.ByteCountHeader;

    /// <inheritdoc/>
    public bool IsHeaderComplete => Header != null;

    /// <inheritdoc/>
    public void Append( byte[] data )
    {
      receivedBytes.AddRange( data );
      // The header is parsed only once, as soon as eight bytes have accumulated, which may take
      // several Append calls.
      if ( Header is { } ||
           receivedBytes.Count< 8 ) return;
      var subset = receivedBytes.Take( 8 ).ToArray();
      Header = HeaderData.FromArray( subset );
    }

    /// <inheritdoc/>
    public void Complete()
    {
      // 28 bytes are the 8-byte header plus the 20 fixed payload bytes that every response
      // carries. A shorter response throws before any header check.
      if ( receivedBytes.Count < 28 )
      {
        throw new SoltanoException(SoltanoError.PcDataSize, SoltanoErrorCategory.Gci,  $"Init-response error: Size was smaller than 28: {receivedBytes.Count}.");
      }

      Error = ValidateHeader();
      if ( Error != SoltanoError.None ) return; //the data quantity can differ when data has be sent despite the error (not validated)

      byte[] payload = receivedBytes.Skip( Header.ByteCountHeader ).ToArray();
      // The first two payload bytes carry the controller's result code. OnComplete still runs
      // whatever that code is.
      Error = (SoltanoError) BitConverter.ToUInt16( payload, 0 );
      OnComplete( payload );
    }

    /// <inheritdoc/>
    public override string ToString() => $"Response {Header}";

    /// <summary>
    /// Checks run in the order type, direction, id, service, and the first mismatch is returned.
    /// </summary>
    private SoltanoError ValidateHeader()
    {
      if ( Header.Gmt != GciMessageType.Gci )
      {
        return SoltanoError.PcGmtWrong;
      }
      // Only the request direction is rejected; any other direction value is accepted.
      if ( Header.Direction == GciDirection.Request )
      {
        return SoltanoError.PcGmqWrong;
      }
      if ( Header.Id.Value != requestHeader.Id.Value ) //also validated in client, but needed for individual telegram validation
      {
        return SoltanoError.PcTidWrong;
      }
      if ( Header.Service != requestHeader.Service )
      {
        return SoltanoError.PcGsvWrong;
      }
      return SoltanoError.None;
    }

    /// <summary>
    ///   Is called when the last part of an incoming telegram is received.
    /// </summary>
    /// <param name="payload">
    ///   The body of the response (header stripped).
    /// </param>
    protected abstract void OnComplete( byte[] payload );
  }
}
