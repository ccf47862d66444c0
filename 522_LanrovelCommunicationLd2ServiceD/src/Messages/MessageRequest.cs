using System;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages
{
  /// <summary>
  ///   Creates the binary telegram for a GCI request and can calculate a matching response object.
  /// </summary>
  public abstract class MessageRequest<T> : IMessageRequest<T> where T : MessageResponse
  {
    /// <summary>
    /// The header is created lazily so that SetId can run first; once created, its id is fixed.
    /// </summary>
    private readonly Lazy<HeaderData> header;
    private TransactionId id;

    /// <summary>
    ///   Standard constructor. 
    /// </summary>
    protected MessageRequest()
    {
      header = new Lazy<HeaderData>( () => GetHeader( id ) );
    }

    /// <inheritdoc />
    public IHeader Header => header.Value;

    /// <inheritdoc />
    public void SetId( TransactionId tid )
    {
      // Reading Header or calling ToArray creates the header. A later id change would not reach
      // the telegram, so it throws instead.
      if ( header.IsValueCreated )
      {
        throw new InvalidOperationException(TextData.ErrorGciInvalidCallToSetId);
      }

      id = tid;
    }

    /// <inheritdoc />
    public byte[] ToArray()
    {
      var headerArr = Header.ToArray();
      var payLoadArr = GetPayload();
      // The length is the header plus the larger of the actual payload and the declared size. A
      // shorter payload is padded with zeros up to the declared size.
      var len = headerArr.Length + Math.Max( payLoadArr.Length, Header.ByteCountPayload );
      var data = new byte[len];
      headerArr.CopyTo( data, 0 );
      payLoadArr.CopyTo( data, headerArr.Length );
      return data;
    }

    /// <inheritdoc />
    public abstract T ToResponse();

    /// <inheritdoc />
    public override string ToString() => GetType().Name + " " + ( header.IsValueCreated ? header.Value.Id : default(TransactionId) );

    /// <summary>
    ///   Gets or creates the header object for this request using given transaction id.
    /// </summary>
    /// <param name="id">
    ///   The transaction id.
    /// </param>
    /// <returns>
    ///   The matching header instance.
    /// </returns>
    protected abstract HeaderData GetHeader( TransactionId id );

    /// <summary>
    ///   Gets the next GCI request telegram part (payload) encoded as byte array.
    /// </summary>
    /// <returns>
    ///   The byte[] containing the GCI telegram.
    /// </returns>
    protected abstract byte[] GetPayload();
  }
}
