using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages
{
  /// <summary>
  ///   Provides informational data of the header for GCI telegrams.
  /// </summary>
  public class HeaderData : IHeader
  {
    /// <summary>
    ///   Initializes a new instance of class <see cref="HeaderData"/>.
    /// </summary>
    /// <param name="id">
    ///   The transaction id of the telegram.
    /// </param>
    /// <param name="service">
    ///   The GCI service id.
    /// </param>
    /// <param name="payloadSize">
    ///   The number of bytes that exceed the telegram header.
    /// </param>
    /// <param name="direction">
    ///   The direction of the message.
    /// </param>
    /// <param name="state">
    ///   The state of the message (error or not).
    /// </param>
    /// <param name="gmt">
    ///   The GCI message type.
    /// </param>
    public HeaderData( TransactionId id, GciServiceId service, int payloadSize, GciDirection direction, GciState state = GciState.Ok, GciMessageType gmt = GciMessageType.Gci )
    {
      Gmt = gmt;
      Service = service;
      Direction = direction;
      State = state;
      ByteCountPayload = payloadSize;
      Id = id;
    }

    /// <inheritdoc />
    public int ByteCountHeader => 8;

    /// <inheritdoc />
    public int ByteCountPayload { get; }

    /// <inheritdoc />
    public GciDirection Direction { get; }

    /// <inheritdoc />
    public GciMessageType Gmt { get; }

    /// <inheritdoc/>
    public TransactionId Id { get; }

    /// <inheritdoc />
    public GciServiceId Service { get; }

    /// <inheritdoc />
    public GciState State { get; }
    
    /// <summary>
    ///   Parses the given data to dump it into a fixed length header object.
    /// </summary>
    /// <remarks>
    ///   The given data must be an 8byte long byte array containing the GCI header.
    /// </remarks>
    /// <param name="data">
    ///   The fixed length byte array to parse.
    /// </param>
    /// <returns>
    ///   The filled header object.
    /// </returns>
    /// <exception cref="InvalidOperationException">
    ///   Thrown if the length of the given data is too short (which means creating already the header is impossible).
    /// </exception>
    public static IHeader FromArray( byte[] data )
    {
      // Only the first eight bytes are read; anything after them is ignored.
      if ( data.Length < 8 ) throw new InvalidOperationException( "At least 8 bytes are required to fill the header" );
        
      // Header layout: byte 0 is the message type, byte 1 the service, byte 2 the state and
      // direction flags together, byte 3 the transaction id, and bytes 4..7 the payload size in
      // host byte order.
      var gmt = (GciMessageType) data[0];
      var service = (GciServiceId) data[1];
      // Byte 2 is masked separately for each enum so that each one holds only its own bit; other
      // bits in that byte are dropped.
      var state = (GciState)( data[2] & (int) GciState.Error );
      var direction = (GciDirection)( data[2] & (int) GciDirection.Response );
      var tid = new TransactionId( data[3] ); 
      var payloaddSize = BitConverter.ToInt32( data, 4 );
      return new HeaderData( tid, service, payloaddSize, direction, state, gmt );
    }

    /// <inheritdoc />
    public byte[] ToArray()
    {
      var data = new byte[ByteCountHeader];
      data[0] = (byte) Gmt;
      data[1] = (byte) Service;
      // State and direction must use different bits because they share this byte; FromArray splits
      // them again with the same masks.
      data[2] = (byte)( (int) State | (int) Direction );
      data[3] = Id.Value;
      // A payload size of 28 is written as 1C 00 00 00 on a little-endian host.
      var length = BitConverter.GetBytes( ByteCountPayload );
      length.CopyTo( data, 4 );

      return data;
    }

    /// <inheritdoc />
    public override string ToString() => $"[Gci-header {Id} - {Service} {Direction} {State} - {ByteCountPayload} bytes]";
  }
}
