/*
 * Encodes up to 128 parameter writes into one block request: a 20-byte fixed part followed by an
 * 8-byte entry per parameter, each holding the index, sub index, a length byte and at most four
 * value bytes.
 */
using System;
using static System.Buffer;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities {
  public class WriteBlockRequest : MessageRequest<WriteBlockResponse> {
    private const int DoubleLength = 8;
    private readonly WriteSingleRequest[] parameters;

    public WriteBlockRequest (System.Collections.Generic.IEnumerable<WriteSingleRequest> parameters) {
      // Parameters beyond 0x80 (128) are dropped here, so the header size, the count byte and the
      // reply matching all see the shortened list.
      this.parameters = parameters.Take (0x80).ToArray ();
    }

    #region Methods

    public override WriteBlockResponse ToResponse () => new (Header, parameters);

    public override string ToString () => $"{base.ToString ()} with {parameters.Length} parameters";

    protected override HeaderData GetHeader (TransactionId id) {
      // Each entry takes 4 * 2 = 8 bytes, so three parameters give 20 + 24 = 44 bytes.
      var size = 20 + (parameters.Length * 4 * 2);
      return new (
        id, GciServiceId.ParameterWriteBlock, size, 0, 0, GciMessageType.Request
      );
    }

    protected override byte[] GetPayload () {
      var payload = new byte[Header.ByteCountPayload];
      var numberOfParameters = Convert.ToByte (Math.Min (0x80, parameters.Length));
      SetByte (payload, 4, numberOfParameters);
      // Byte 11 holds the entries' byte length capped at 255: 3 parameters give 24, and 32 or more
      // give 255.
      var parameterLength = Convert.ToByte (Math.Min (0xFF, numberOfParameters * 4 * 2));
      SetByte (payload, 11, parameterLength);

      var position = 20;
      foreach (var param in parameters) {
        var parameter = param.Parameter;
        var value = param.Value;

        var subIndex = parameter.SubIndex;
        var index = BitConverter.GetBytes (parameter.Index);
        BlockCopy (index, 0, payload, position, 2);
        SetByte (payload, position + 2, subIndex);

        var data = GciValueConverter.GetBytes (value, parameter.DataType);
        // Values longer than four bytes are cut to their first four, and the length byte records
        // how many were copied.
        var length = Math.Min (4, data.Length);
        BlockCopy (data, 0, payload, position + 4, length);
        SetByte (payload, position + 3, Convert.ToByte (length));

        position += DoubleLength;
      }

      return payload;
    }

    #endregion Methods
  }
}
