/*
 * Builds a single-parameter read request: a fixed 20-byte payload carrying the GCI data type, the
 * parameter index and the sub index, whose reply object is bound to the same header and parameter.
 */
using System;
using static System.Buffer;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities {
  public class ReadRequest : MessageRequest<ReadResponse> {
    #region Constructors

    public ReadRequest (DrvParameter parameter) {
      Parameter = parameter;
      DataType = parameter.DataType.ToGciDataType();
    }

    #endregion Constructors

    #region Properties

    public GciType DataType { get; }

    public DrvParameter Parameter { get; }

    #endregion Properties

    #region Methods

    public override ReadResponse ToResponse () => new (Header, Parameter);

    public override string ToString () => $"{base.ToString ()} for {Parameter}";

    protected override HeaderData GetHeader (TransactionId id) => new (
        id, GciServiceId.ParameterRead, 20, 0, 0, GciMessageType.Request
    );

    protected override byte[] GetPayload () {
      // Bytes not set below stay zero: the type goes at 2, the index from 4 and the sub index at
      // 8.
      var payload = new byte[Header.ByteCountPayload];
      SetByte (payload, 2, (byte)DataType);
      var indexBytes = BitConverter.GetBytes (Parameter.Index);
      BlockCopy (indexBytes, 0, payload, 4, indexBytes.Length);
      var subIndex = Parameter.SubIndex;
      SetByte (payload, 8, subIndex);

      return payload;
    }

    #endregion Methods
  }
}
