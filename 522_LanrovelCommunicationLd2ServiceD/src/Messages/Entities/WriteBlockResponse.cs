/*
 * Turns a block-write reply into one result per request. Each requested parameter starts with a
 * no-response error, and each matching 8-byte entry turns it into a success or the reported error
 * code. Unlike the block-read decoder, short or missing data returns the defaults instead of
 * throwing.
 */
using System;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities {
  public class WriteBlockResponse : MessageResponse {
    private const byte ErrorSizeValue = 0x84;
    private readonly WriteSingleRequest[] requests;

    #region Constructors

    public WriteBlockResponse (IHeader header, WriteSingleRequest[] requests)
      : base (header) =>
      this.requests = requests;

    #endregion Constructors

    #region Properties

    public WriteSingleResult[] Results { get; private set; }

    #endregion Properties

    #region Methods

    protected override void OnComplete (byte[] payload) {
      Results = DecodeResult (payload);
    }

    private WriteSingleResult[] DecodeResult (byte[] payload) {
      // Default: Alle Parameter ohne Ergebnis auf Error =Byte Credit limit=
      var parameterToResult = requests.ToDictionary(r => r.Parameter.Id, r => new WriteSingleResult(r.Parameter, SoltanoError.GciNoRespAvailable, SoltanoErrorCategory.Gci, true));

      var stepLength = 8;
      var position = 20;
      // A null payload or one under 20 bytes leaves every parameter with the no-response error.
      if (payload == null || payload.Length < position)
        return parameterToResult.Values.ToArray();

      var length = payload [4];
      var totalLength = position + (length * stepLength);

      // The loop stops at the announced count or at the last whole entry; a count of 5 in a
      // 36-byte payload decodes only the entries at 20 and 28.
      while (position < totalLength && position + stepLength <= payload.Length) {
        var index = BitConverter.ToUInt16 (payload, position);
        var subIndex = payload [position + 2];
        var contentLength = payload [position + 3];
        var parameterId = DrvParameter.GetId (index, subIndex);

        WriteSingleResult currentResult;
        // Ids that were not in the request are ignored.
        if (parameterToResult.TryGetValue (parameterId, out currentResult)) {
          // 0x84 marks the four data bytes as an error code; any other length byte means the write
          // succeeded, and no value is kept.
          if (contentLength == ErrorSizeValue) {
            var error = (SoltanoError)BitConverter.ToUInt32 (payload, position + 4);
            parameterToResult[parameterId] = new WriteSingleResult(currentResult.Parameter, error, SoltanoErrorCategory.Gci, true);
          }
          else {
            parameterToResult[parameterId] = new WriteSingleResult(currentResult.Parameter, true);
          }
        }
        position += stepLength;
      }

      return parameterToResult.Values.ToArray();
    }

    #endregion Methods
  }
}
