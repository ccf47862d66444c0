/*
 * Decodes a block-read reply into one result per requested parameter. Every requested parameter
 * starts with a no-response error, and each 8-byte reply entry that matches a requested id
 * replaces it with either a value or the error code the reply reports.
 */
using System;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities {
  public class ReadBlockResponse : MessageResponse {
    private const byte ErrorSizeValue = 0x84;

    #region Constructors

    public ReadBlockResponse (IHeader header, DrvParameter[] parameters)
      : base (header) {
      Parameters = parameters;
      Results = Array.Empty<ReadSingleResult>();
    }

    #endregion Constructors

    #region Properties

    public DrvParameter[] Parameters { get; }

    public ReadSingleResult[] Results { get; private set; }

    #endregion Properties

    #region Methods

    protected override void OnComplete (byte[] payload) {
      Results = DecodeResults (payload);
    }

    private ReadSingleResult[] DecodeResults (byte[] payload) {
      // Default: Alle Parameter ohne Ergebnis auf Error =Byte Credit limit=
      var parameterToResult = Parameters.ToDictionary(p => p.Id, p => new ReadSingleResult(p, SoltanoError.GciNoRespAvailable, SoltanoErrorCategory.Gci, true));
      // Fewer than 20 bytes cannot hold the fixed part, so decoding throws instead of returning
      // the defaults; ToDictionary has already thrown if two parameters share an id.
      if (payload == null || payload.Length < 20)
        throw new SoltanoException (SoltanoError.PcDataSize, SoltanoErrorCategory.Gci, TextData.ErrorReadBlockResponseNotEnoughBytes);

      // Byte 4 holds the entry count, and entries are 8 bytes each starting at offset 20; a count
      // of 3 needs 20 + 3 * 8 = 44 bytes, or the method throws.
      var length = payload [4];
      var stepLength = 8;
      var position = 20;
      var totalLength = position + (length * stepLength);
      if (payload.Length < totalLength)
        throw new SoltanoException (
          SoltanoError.PcDataSize, SoltanoErrorCategory.Gci,
          string.Format (TextData.ErrorReadBlockResponseNotEnoughBytes2, totalLength, payload.Length, length)
        );

      while (position < totalLength) {
        // Entry layout: a 16-bit index at +0, the sub index at +2, a length or error marker at +3
        // and four value bytes at +4; BitConverter reads in the machine's byte order.
        var index = BitConverter.ToUInt16 (payload, position);
        var subIndex = payload [position + 2];
        var contentLength = payload [position + 3];
        var parameterId = DrvParameter.GetId (index, subIndex);
        ReadSingleResult currentResult;
        // Entries whose id was not requested are skipped, and a repeated id overwrites the earlier
        // result.
        if (parameterToResult.TryGetValue (parameterId, out currentResult)) {
          // 0x84 in the length byte marks the four data bytes as an error code instead of a value.
          if (contentLength == ErrorSizeValue) {
            var error = (SoltanoError)BitConverter.ToUInt32 (payload, position + 4);
            parameterToResult [parameterId] = new ReadSingleResult (currentResult.Parameter, error, SoltanoErrorCategory.Gci, true);
          }
          else {
            var dataType = currentResult.Parameter.DataType;
            // The value is decoded with the requested parameter's data type from the entry's four
            // data bytes.
            var currentValue = GciValueConverter.GetValue (payload, dataType, position + 4, 4);
            parameterToResult [parameterId] = new ReadSingleResult (currentResult.Parameter, currentValue, true);
          }
        }
        position += stepLength;
      }

      return parameterToResult.Values.ToArray();
    }

    #endregion Methods
  }
}
