/*
 * Encodes a single-parameter write. The value is converted to bytes up front so the header size
 * can include them for string types, and the payload follows the read-reply layout.
 */
using System;
using static System.Buffer;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities {
  public class WriteRequest : MessageRequest<WriteResponse> {
    private readonly GciType dataType;
    private readonly DrvParameter parameter;
    private readonly byte[] valueBytes;

    #region Constructors

    public WriteRequest (DrvParameter parameter, object value) {
      this.parameter = parameter;
      // Converting here fixes the byte count before GetHeader sizes the message.
      valueBytes = GciValueConverter.GetBytes (value, parameter.DataType);

      dataType = parameter.DataType.ToGciDataType ();
    }

    #endregion Constructors

    #region Methods

    public override WriteResponse ToResponse () => new (Header, parameter);

    public override string ToString () => $"{base.ToString ()} for {parameter}";

    /// <summary>
    /// String and octet-string values extend the payload, so a 10-byte string gives 30 bytes; every
    /// other type stays at 20.
    /// </summary>
    protected override HeaderData GetHeader (TransactionId id) {
      var size = 20;
      if (dataType == GciType.OctetString || dataType == GciType.VisibleString) {
        size += valueBytes.Length;
      }

      return new (
        id, GciServiceId.ParameterWrite, size, 0, 0, GciMessageType.Request
      );
    }

    protected override byte[] GetPayload () {
      // Same layout as a read reply: byte 2 the type, bytes 4 onward the index, byte 8 the sub
      // index; object and string values start after the 20-byte fixed part, others at byte 12.
      var payload = new byte[Header.ByteCountPayload];
      SetByte (payload, 2, (byte)dataType);
      var indexBytes = BitConverter.GetBytes (parameter.Index);
      BlockCopy (indexBytes, 0, payload, 4, indexBytes.Length);
      SetByte (payload, 8, parameter.SubIndex);
      var offset = dataType == GciType.OctetString || dataType == GciType.VisibleString ? 20 : 12;
      // Other types start at 12 with room for 20 - 12 = 8 bytes, so a longer value is cut; a
      // 4-byte integer fills bytes 12 to 15.
      BlockCopy (valueBytes, 0, payload, offset, Math.Min (valueBytes.Length, payload.Length - offset));

      return payload;
    }

    #endregion Methods
  }
}
