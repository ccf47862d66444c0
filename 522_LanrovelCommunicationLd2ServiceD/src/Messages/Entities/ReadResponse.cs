/*
 * Decodes a single-parameter read reply. It first checks that the echoed index and sub index match
 * the request, then reads the value at an offset chosen by the reply's type byte.
 */
using System;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities {
  public class ReadResponse : MessageResponse {
    #region Constructors

    public ReadResponse (Contracts.IHeader header, DrvParameter parameter)
      : base (header) =>
      Parameter = parameter;

    #endregion Constructors

    #region Properties

    public Contracts.GciType DataType { get; private set; }

    public DrvParameter Parameter { get; }

    public object Value { get; private set; }

    #endregion Properties

    #region Methods

    protected override void OnComplete (byte[] payload) {
      CheckResponseData (payload);

      var type = payload [2];
      DataType = (Contracts.GciType)type;
      // The type byte only picks the offset, 20 for strings and octet strings and 12 for other
      // types; the conversion itself uses the requested parameter's type and takes all remaining
      // bytes.
      if (DataType == Contracts.GciType.OctetString || DataType == Contracts.GciType.VisibleString) {
        Value = GciValueConverter.GetValue (payload, Parameter.DataType, 20, int.MaxValue);
      }
      else {
        Value = GciValueConverter.GetValue (payload, Parameter.DataType, 12, int.MaxValue);
      }
    }

    private void CheckResponseData (byte[] payload) {
      var index = Parameter.Index;
      var subIndex = Parameter.SubIndex;

      var indexRes = BitConverter.ToUInt16 (payload, 4);
      var subIndexRes = BitConverter.ToUInt16 (payload, 8);
      // A mismatch sets Error but decoding continues; when both values differ, the sub index check
      // runs last, so its error is the one kept.
      if (! (index == indexRes)) {
        Error = SoltanoError.PcInvalidIndex;
      }
      if (! (subIndex == subIndexRes)) {
        Error = SoltanoError.PcInvalidSubIndex;
      }
    }

    #endregion Methods
  }
}
