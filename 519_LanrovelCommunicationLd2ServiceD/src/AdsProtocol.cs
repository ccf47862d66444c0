/*
 * Implements the IProtocol parameter interface over a custom ADS transport. Each read or write
 * turns a parameter's index and subindex into ADS index group 0xF302 plus a 32-bit offset. It then
 * builds a byte frame: an 'R' or 'W' marker, the data type, the group, the offset, and then a byte
 * length for reads or the encoded value for writes. The frame is sent through TransmitFrameAsync
 * with the configured timeout, and the frame's error code or a caught AdsErrorException is turned
 * into a result object. Block reads and writes run the single operations concurrently, and the
 * keep-alive is a write of the duration in seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TwinCAT.Ads;

using Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat.Resources;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;
using Lanrovel.Logging.Contracts;
    
namespace Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat
{
    /// <summary>
    /// Implementiert die GCI Protokoll Schnittstelle für AdsEtherCat.
    /// </summary>
    public class AdsProtocol : IProtocol
    {
        /// <summary>
        /// Every frame goes through this transport, and Dispose disposes it too.
        /// </summary>
        private readonly CustomAdsTransport customAdsTransport;
        /// <summary>
        /// The keep-alive target is INT32 parameter 4096; SendKeepAliveAsync uses only its Index
        /// and DataType and always sends subindex 0.
        /// </summary>
        private readonly DrvParameter keepAliveParameter;
        private readonly ILog log;
        private readonly DriverAdsEtherCatConfiguration config;

        /// <summary>
        /// Sent as the first frame byte, 0x52, and WriteParameter as 0x57; together they mark the
        /// frame as a read or a write request.
        /// </summary>
        private const char ReadParameter = 'R';

        private const char WriteParameter = 'W';

        /// <summary>
        /// Creates a new instance of the <see cref="AdsProtocol"/> class.
        /// </summary>
        /// <param name="customAdsTransport"></param>
        /// <param name="log"></param>
        /// <param name="config"></param>
        public AdsProtocol(CustomAdsTransport customAdsTransport, ILog log, DriverAdsEtherCatConfiguration config)
        {
            this.log = log;
            this.config = config;
            keepAliveParameter = new DrvParameter(4096,0,SoltanoDataType.INT32,0);
            this.customAdsTransport = customAdsTransport;
            log.Create().Level(LogLevel.Info).Text(ToString).Text(TextData.LogInstanceCreated).Write();
        }

        /// <inheritdoc />
        public IFileProtocol FileAccess => throw new NotSupportedException();

        /// <inheritdoc />
        public void Dispose()
        {
            log.Create().Level(LogLevel.Info).Text(ToString).Text(TextData.LogDisposing).Write();
            // Disposes the injected transport, so the protocol must not be disposed while another
            // user still needs that transport.
            customAdsTransport.Dispose();
        }

        /// <summary>
        /// Puts the index in bits 16-31 and ORs the subindex into bits 0-15 without masking, so
        /// callers keep subIndex within 0..65535. Example: index 4096 (0x1000), subIndex 5 gives
        /// offset 0x10000005. The group is always 0xF302.
        /// </summary>
        private (uint indexGroup, uint indexOffset) GenerateIndexGroupAndOffset(int index, int subIndex)
        {
            //1. IndexOffset
            //Bit 0-15   = GDO.Subindex
            //Bit 16-31  = GDO.Index
            var indexOffset = (uint)(0 | (index << 16) | subIndex);
            //2.IndexGroup
            const uint indexGroup = 0x0000F302;
            return (indexGroup, indexOffset);
        }

        /// <inheritdoc />
        public async Task<ProtocolInitResult> InitializeAsync(string fingerprint)
        {
            //Wird bei ADS-TCP/IP-Ports nicht verwendet, da die Verbindungsbestätigung auf TCP/IP Ebene erfolgt.
            customAdsTransport.State = ConnectionState.Connecting;

            log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.ParameterNotFound).Write();
            // Before this call the state is already Connecting. A false result maps to Failed, and
            // an exception from the connect attempt is not caught here.
            var result = await customAdsTransport.TryConnectAsync().ConfigureAwait(false);

            return result ? ProtocolInitResult.Initialized : ProtocolInitResult.Failed;
        }

        /// <inheritdoc />
        public async Task<ReadSingleResult> ReadParameterAsync(DrvParameter parameter)
        {
            // The frame is built outside the try, and only AdsErrorException from the transmit is
            // converted into a failed result; other exceptions reach the caller.
            var computeIndexGroupAndOffset = GenerateIndexGroupAndOffset(parameter.Index, parameter.SubIndex);
            var indexGroup = computeIndexGroupAndOffset.indexGroup;
            var indexOffset = computeIndexGroupAndOffset.indexOffset;
            var payload = CreateByteArrayForReadRequest(indexGroup, indexOffset, parameter.DataType, parameter.ByteLength);
            try
            {
                var writeFrameResult = await customAdsTransport.TransmitFrameAsync(payload,config.TransmitTimeout).ConfigureAwait(false);

                // Only a FrameResult whose error code is NoError carries data back; any other code
                // is returned with its error class as a failed read.
                if (writeFrameResult is FrameResult { Result.ErrorCode: SoltanoError.NoError } result)
                {
                    return new ReadSingleResult(parameter, result.Data, true);
                }

                var readSingleResult = writeFrameResult as FrameResult;
                return new ReadSingleResult(parameter, readSingleResult.Result.ErrorCode, readSingleResult.Result.ErrorClass, false);
            }
            catch (AdsErrorException exception)
            {
                log.Create().Level(LogLevel.Error).Text(ToString).Text(TextData.ExceptionWhileReadingParameter, parameter.Index, parameter.SubIndex).Error(exception).Write();
                // The ADS error code is passed to the converter in its string form, and the
                // failure is always classed as TransportLayer.
                var soltanoError = ADSToSoltanoErrorCodeConverter.AdsErrorCodeToSoltanoErrorConversion(exception.ErrorCode.ToString());
                return new ReadSingleResult(parameter, soltanoError, SoltanoErrorCategory.TransportLayer, false);
            }
        }

        /// <inheritdoc />
        public async Task<ReadBlockResult> ReadParametersAsync(ICollection<DrvParameter> paramList)
        {
            var readSingleResults = new List<ReadSingleResult>();

            // All reads start at once and are not serialized. Task.WhenAll keeps the input order,
            // so result i belongs to the i-th parameter; an empty collection gives an empty block.
            readSingleResults.AddRange(await Task.WhenAll(paramList.Select(ReadParameterAsync)).ConfigureAwait(false));
            
            return new ReadBlockResult(readSingleResults);
        }

        /// <inheritdoc />
        public async Task SendKeepAliveAsync(TimeSpan duration)
        {
            var computeIndexGroupAndOffset = GenerateIndexGroupAndOffset(keepAliveParameter.Index, 0);
            var indexGroup = computeIndexGroupAndOffset.indexGroup;
            var indexOffset = computeIndexGroupAndOffset.indexOffset;

            // TotalSeconds is a double, and the INT32 encoding converts it with Convert.ToInt32.
            // That call rounds to nearest even, so 2.5 s becomes 2, and durations beyond the Int32
            // range throw OverflowException.
            var payload = CreateByteArrayForWriteRequest(indexGroup, indexOffset, keepAliveParameter.DataType, duration.TotalSeconds);
           
            // The frame result is not inspected, and no exception is caught, so transport errors
            // propagate to the caller.
            var writeFrameResult = await customAdsTransport.TransmitFrameAsync(payload!,config.TransmitTimeout).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<WriteSingleResult> WriteParameterAsync(WriteSingleRequest valuePerParameter)
        {
            try
            {
                var computeIndexGroupAndOffset = GenerateIndexGroupAndOffset(valuePerParameter.Parameter.Index, valuePerParameter.Parameter.SubIndex);

                var indexGroup = computeIndexGroupAndOffset.indexGroup;
                var indexOffset = computeIndexGroupAndOffset.indexOffset;

                // The try also covers encoding, but only AdsErrorException is caught. Casting or
                // range errors from ObjectToBytes therefore reach the caller unchanged.
                var payload = CreateByteArrayForWriteRequest(indexGroup, indexOffset, valuePerParameter.Parameter.DataType, valuePerParameter.Value);

                var writeFrameResult = await customAdsTransport.TransmitFrameAsync(payload!, config.TransmitTimeout).ConfigureAwait(false);

                var readSingleResult = writeFrameResult as FrameResult;
                // Success is decided only by the error code; a write returns no data.
                return readSingleResult.Result.ErrorCode == SoltanoError.NoError
                    ? new WriteSingleResult(valuePerParameter.Parameter, true)
                    : new WriteSingleResult(valuePerParameter.Parameter, readSingleResult.Result.ErrorCode, readSingleResult.Result.ErrorClass, false);
            }
            catch (AdsErrorException exception)
            {
                log.Create().Level(LogLevel.Error).Text(ToString).Text(TextData.ExceptionWhileWritingParameter, valuePerParameter.Parameter.Index, valuePerParameter.Parameter.SubIndex).Error(exception).Write();
                var soltanoError = ADSToSoltanoErrorCodeConverter.AdsErrorCodeToSoltanoErrorConversion(exception.ErrorCode.ToString());
                return new WriteSingleResult(valuePerParameter.Parameter, soltanoError, SoltanoErrorCategory.TransportLayer, false);
            }
        }

        /// <inheritdoc />
        public async Task<WriteBlockResult> WriteParametersAsync(ICollection<WriteSingleRequest> valuesPerParameters)
        {
            var writeSingleResults = new List<WriteSingleResult>();

            // Writes run concurrently, so no write order is guaranteed. Results follow the input
            // order.
            writeSingleResults.AddRange(await Task.WhenAll(valuesPerParameters.Select(WriteParameterAsync)).ConfigureAwait(false));

            return new WriteBlockResult(writeSingleResults);
        }

        /// <summary>
        /// Produces a 15-byte frame: 1 marker byte, 2 data type bytes, 4 group bytes, 4 offset
        /// bytes and 4 length bytes. BitConverter uses the machine byte order, which is
        /// little-endian on common platforms.
        /// </summary>
        private byte[] CreateByteArrayForReadRequest(uint indexGroup, uint indexOffset, SoltanoDataType dataType, int byteLength)
        {
            var list = new List<byte>();
                
            list.Add((byte)ReadParameter);//R/W
            // The data type enum is sent as its numeric value truncated to 16 bits.
            var type = (ushort)dataType;
            var dataTypeValue = BitConverter.GetBytes(type);
            list.AddRange(dataTypeValue);
            var indexGroupValue = BitConverter.GetBytes(indexGroup);
            list.AddRange(indexGroupValue);
            var indexOffsetValue = BitConverter.GetBytes(indexOffset);
            list.AddRange(indexOffsetValue);
            // byteLength is an int, so it takes 4 bytes; the data type above takes 2.
            var byteLengthValue = BitConverter.GetBytes (byteLength);
            list.AddRange(byteLengthValue);

            return list.ToArray();
        }

        /// <summary>
        /// Uses the same 11-byte header as the read frame, but with the 'W' marker. The encoded
        /// value follows with no length field, so the value's size comes from the data type alone,
        /// or from the raw content for the string types.
        /// </summary>
        private byte[] CreateByteArrayForWriteRequest(uint indexGroup, uint indexOffset, SoltanoDataType dataType, object value)
        {
            var list = new List<byte>();

            list.Add((byte)WriteParameter);//R/W
            var type = (ushort)dataType;
            var dataTypeValue = BitConverter.GetBytes(type);
            list.AddRange(dataTypeValue);
            var indexGroupValue = BitConverter.GetBytes(indexGroup);
            list.AddRange(indexGroupValue);
            var indexOffsetValue = BitConverter.GetBytes(indexOffset);
            list.AddRange(indexOffsetValue);
            var valueInBytes = this.ObjectToBytes(value, dataType);
            list.AddRange(valueInBytes);

            return list.ToArray();
        }

        /// <summary>
        /// Encodes a value by its declared data type, not by its runtime type. Convert.To* accepts
        /// any IConvertible, so the string "12" encodes as INT16 to 0C 00; values out of range
        /// throw OverflowException.
        /// </summary>
        private byte[] ObjectToBytes(object value, SoltanoDataType type)
        {
            byte[] result;

            switch (type)
            {
                case SoltanoDataType.BOOLEAN:
                    // Requires a boxed bool; BitConverter writes 1 byte, 0x01 or 0x00.
                    result = BitConverter.GetBytes((bool)value);
                    break;
                case SoltanoDataType.OCTET_STRING:
                    // Requires a byte[], which is sent as given.
                    result = (byte[])value;
                    break;
                case SoltanoDataType.VISIBLE_STRING:
                    // UTF-8 with no terminator or length prefix, so "Ab" becomes 2 bytes.
                    result = Encoding.UTF8.GetBytes(Convert.ToString(value) ?? string.Empty);
                    break;
                case SoltanoDataType.INT8:
                    // INT8 and UINT8 go through helpers that range-check each integer type and
                    // emit a single byte.
                    result = FromSignedByteLike(value);
                    break;
                case SoltanoDataType.INT16:
                    result = BitConverter.GetBytes(Convert.ToInt16(value));
                    break;
                case SoltanoDataType.INT32:
                    result = BitConverter.GetBytes(Convert.ToInt32(value));
                    break;
                case SoltanoDataType.INT64:
                    result = BitConverter.GetBytes(Convert.ToInt64(value));
                    break;
                case SoltanoDataType.UINT8:
                    result = FromUnsignedByteLike(value);
                    break;
                case SoltanoDataType.UINT16:
                    result = BitConverter.GetBytes(Convert.ToUInt16(value));
                    break;
                case SoltanoDataType.UINT32:
                    result = BitConverter.GetBytes(Convert.ToUInt32(value));
                    break;
                case SoltanoDataType.UINT64:
                    result = BitConverter.GetBytes(Convert.ToUInt64(value));
                    break;
                case SoltanoDataType.REAL32:
                    result = BitConverter.GetBytes(Convert.ToSingle(value));
                    break;
                case SoltanoDataType.REAL64:
                    result = BitConverter.GetBytes(Convert.ToDouble(value));
                    break;
                default:
                    // An unlisted data type throws here, before anything is transmitted.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            return result;
        }

        /// <summary>
        /// Returns one byte. A byte passes as is, and an sbyte is reinterpreted, so -1 becomes
        /// 0xFF. The other integer types must lie in 0..255, or Convert.ToByte throws; 300 fails,
        /// for example.
        /// </summary>
        private static byte[] FromUnsignedByteLike(object obj)
        {
            switch (obj)
            {
                case byte value: return [value];
                case sbyte value: return [(byte)value];
                case int value: return [Convert.ToByte(value)];
                case uint value: return [Convert.ToByte(value)];
                case short value: return [Convert.ToByte(value)];
                case ushort value: return [Convert.ToByte(value)];
                case long value: return [Convert.ToByte(value)];
                case ulong value: return [Convert.ToByte(value)];
            }

            // Null, floating-point values, strings and any other types fall through to here, with
            // the value and its type in the message.
            throw new OverflowException(string.Format(TextData.ErrorGciValueConverterNotAnUnsignedByte, obj, obj?.GetType()));
        }

        /// <summary>
        /// Mirrors FromUnsignedByteLike for signed values. Wider integers must lie in -128..127 and
        /// are stored in two's complement, so -1 gives 0xFF. A byte is not range-checked, so byte
        /// 200 passes as 0xC8, while int 200 throws.
        /// </summary>
        private static byte[] FromSignedByteLike(object obj)
        {
            switch (obj)
            {
                case byte value: return [value];
                case sbyte value: return [(byte)value];
                case int value: return [(byte)Convert.ToSByte(value)];
                case uint value: return [(byte)Convert.ToSByte(value)];
                case short value: return [(byte)Convert.ToSByte(value)];
                case ushort value: return [(byte)Convert.ToSByte(value)];
                case long value: return [(byte)Convert.ToSByte(value)];
                case ulong value: return [(byte)Convert.ToSByte(value)];
            }

            // As in the unsigned helper, values that are not integers end here with
            // OverflowException.
            throw new OverflowException(string.Format(TextData.ErrorGciValueConverterNotASignedByte, obj, obj?.GetType()));
        }
    }
}
