/*
 * Builds a request that reads a block of device parameters in one message. The constructor keeps
 * at most the first 128 parameters. GetHeader sizes the payload as a 20-byte fixed part plus one
 * 4-byte slot per parameter. GetPayload writes the count, a byte size and each index with its
 * sub-index into those slots. ToResponse passes the same parameter array so that the reply can be
 * matched to it.
 */
#nullable enable

using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

public class ReadBlockRequest : MessageRequest<ReadBlockResponse>
{
    #region Constructors

    public ReadBlockRequest(IEnumerable<DrvParameter> parameters)
    {
        // Take stops at 128 entries, so extra parameters are dropped; a null sequence makes Take
        // throw ArgumentNullException.
        this.Parameters = parameters.Take(128).ToArray();
    }

    #endregion

    #region Properties

    public DrvParameter[] Parameters { get; }

    #endregion

    #region Overrides

    public override ReadBlockResponse ToResponse()
    {
        return new(this.Header, this.Parameters);
    }

    public override String ToString()
    {
        return $"{base.ToString()} with {this.Parameters.Length} parameters";
    }

    #endregion

    #region Methods

    protected override HeaderData GetHeader(TransactionId id)
    {
        // Equals 20 + 4 × count, so 3 parameters give 32 bytes and 128 give 532.
        Int32 contentSize = 4 * (this.Parameters.Length + 5);
        HeaderData header = new(id,
                                GciServiceId.ParameterReadBlock,
                                contentSize,
                                GciDirection.Request);

        return header;
    }

    protected override Byte[] GetPayload()
    {
        Byte[] payload = new Byte[this.Header.ByteCountPayload];
        Byte   number  = Convert.ToByte(Math.Min(128, this.Parameters.Length));
        Buffer.SetByte(payload, 4, number);

        // Four bytes per parameter, capped at 255 to fit a byte, so 10 parameters give 40, and 64
        // or more give 255.
        Byte size = Convert.ToByte(Math.Min(byte.MaxValue, number * 4));
        Buffer.SetByte(payload, 11, size);
        Int32 offset = 20;

        foreach (var parameter in this.Parameters)
        {
            Byte   subIndex  = parameter.SubIndex;
            Byte[] indexData = BitConverter.GetBytes(parameter.Index);
            Buffer.BlockCopy(indexData, 0, payload, offset, indexData.Length);
            // The index bytes are written first and the sub-index then goes into the third byte of
            // the slot, after which the offset moves on by 4.
            Buffer.SetByte(payload, offset + 2, subIndex);
            offset += 4;
        }

        return payload;
    }

    #endregion
}
