/*
 * Wraps an already encoded GCI message as a request: the header is parsed from the given bytes,
 * and the same bytes are sent unchanged.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities.Raw {
  public class RawMessageRequest : IMessageRequest<RawMessageResponse> {
    private readonly byte[] gciRawData;

    #region Constructors

    public RawMessageRequest (byte[] gciRawData) {
      this.gciRawData = gciRawData;
      Header = HeaderData.FromArray (gciRawData);
    }

    #endregion Constructors

    #region Properties

    public IHeader Header { get; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// The transaction id is ignored, so the id already encoded in the bytes is the one that goes
    /// out.
    /// </summary>
    public void SetId (TransactionId tid) { }

    /// <summary>
    /// Returns the stored array itself, not a copy.
    /// </summary>
    public byte[] ToArray () => gciRawData;

    public RawMessageResponse ToResponse () => new ();

    public override string ToString () => $"Raw message request with {gciRawData.Length} byte(s).";

    #endregion Methods
  }
}
