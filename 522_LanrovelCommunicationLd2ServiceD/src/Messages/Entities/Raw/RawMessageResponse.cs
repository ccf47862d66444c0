/*
 * Collects reply bytes as they arrive and reports the reply complete once the header, parsed from
 * the first eight bytes, says enough bytes have come.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities.Raw {
  public class RawMessageResponse : IMessageResponse {
    #region Fields

    private readonly List<byte> rawData;

    #endregion Fields

    #region Constructors

    public RawMessageResponse () {
      rawData = new ();
    }

    #endregion Constructors

    #region Properties

    public SoltanoError Error { get => 0; }

    public IHeader Header { get; private set; }

    /// <summary>
    /// Example: a header reporting 8 header bytes and 12 payload bytes makes the reply complete at
    /// 20 or more collected bytes; extra bytes do not undo this.
    /// </summary>
    public bool IsComplete { get => IsHeaderComplete && !(rawData.Count < Header.ByteCountPayload + Header.ByteCountHeader); }

    public bool IsHeaderComplete { get => Header != null; }

    public byte[] RawData { get => rawData.ToArray (); }

    #endregion Properties

    #region Methods

    public void Append (byte[] data) {
      rawData.AddRange (data);
      // The header is parsed once, from the first eight bytes; later appends never read it again.
      if (Header != null || rawData.Count < 8) return;

      var headerData = rawData.Take (8).ToArray ();
      Header = HeaderData.FromArray (headerData);
    }

    public void Complete () { }

    #endregion Methods
  }
}
