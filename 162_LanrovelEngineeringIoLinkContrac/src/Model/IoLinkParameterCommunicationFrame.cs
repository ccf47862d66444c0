using System;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>Information container for one IO-Link parameter communication frame.<br /></summary>
    public class IoLinkParameterCommunicationFrame
    {
        /// <summary>Get an Array with all frame Bytes</summary>
        /// <returns>A byte array</returns>
        public byte[] GetAllBytes()
        {
            // Callers get a copy, so changing the returned array never alters the frame.
            return Bytes?.Clone() as byte[];
        }

        /// <summary>
        ///     This enum defines if it is a request or a reponse of an communication frame.<br />
        ///     For further details read them from the IO-LinkAccess specification.
        /// </summary>
        public enum RequestResponse
        {
            /// <summary>
            ///     The type of the communication frame is unknown.
            /// </summary>
            Unknown = 0,

            /// <summary>
            ///     The communication frame is a Read-Request.
            /// </summary>
            ReadRequest = 1,

            /// <summary>
            ///     The communication frame is a Write-Request.
            /// </summary>
            WriteRequest = 2,

            /// <summary>The communication frame is a positive Read-Response.</summary>
            PositiveReadResponse = 3,

            /// <summary>The communication frame is a positive Write-Response.</summary>
            PositiveWriteResponse = 4,

            /// <summary>The communication frame is an error response.</summary>
            NegativeResponse = 5
        }

        /// <summary>Get the communication frame data.</summary>
        internal byte[] Bytes { get; private set; }

        /// <summary>Read-Accessor for the ReqRes property.</summary>
        public RequestResponse ReqRes
        {
            get
            {
                // Each accessor checks the array is long enough for the field it reads and throws
                // if it is not.
                if (Bytes == null || 1 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to ReqRes");
                }

                // Any first byte not listed here maps to Unknown rather than throwing.
                switch (Bytes[0])
                {
                    case 0x01:
                        return RequestResponse.ReadRequest;

                    case 0x02:
                        return RequestResponse.WriteRequest;

                    case 0x11:
                        return RequestResponse.PositiveReadResponse;

                    case 0x12:
                        return RequestResponse.PositiveWriteResponse;

                    case 0x80:
                        return RequestResponse.NegativeResponse;

                    default:
                        return RequestResponse.Unknown;
                }
            }
        }

        /// <summary>Read-Accessor for the ReqResByte property.</summary>
        public byte ReqResByte
        {
            get
            {
                if (Bytes == null || 1 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to ReqResByte");
                }

                return Bytes[0];
            }
        }

        /// <summary>Read-Accessor for the Port property.</summary>
        public byte Port
        {
            get
            {
                if (Bytes == null || 2 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to Port");
                }

                return Bytes[1];
            }
        }

        /// <summary>Read-Accessor for the DataLength property.</summary>
        public ushort DataLength
        {
            get
            {
                if (Bytes == null || 4 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to DataLength");
                }

                // Bytes 2 and 3 hold the length high byte first, so they are reversed before
                // BitConverter reads them, which assumes a little-endian host.
                return BitConverter.ToUInt16(ChangeByteOrder(GetBytes(Bytes, 2, 2)), 0);
            }
        }

        /// <summary>Read-Accessor for the ArgBlockID property.</summary>
        public ushort ArgBlockID
        {
            get
            {
                if (Bytes == null || 6 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to ArgBlockID");
                }

                // ArgBlockID sits in bytes 4 and 5, high byte first.
                return BitConverter.ToUInt16(ChangeByteOrder(GetBytes(Bytes, 4, 2)), 0);
            }
        }

        /// <summary>Read-Accessor for the Index property.</summary>
        public ushort Index
        {
            get
            {
                if (Bytes == null || 8 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to Index");
                }

                // Index sits in bytes 6 and 7, high byte first.
                return BitConverter.ToUInt16(ChangeByteOrder(GetBytes(Bytes, 6, 2)), 0);
            }
        }

        /// <summary>Read-Accessor for the ExpArgBlockId property.</summary>
        public ushort ExpArgBlockId
        {
            get
            {
                if (Bytes == null || 8 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to ExpArgBlockId");
                }

                // ExpArgBlockId reads the same two bytes as Index.
                return BitConverter.ToUInt16(ChangeByteOrder(GetBytes(Bytes, 6, 2)), 0);
            }
        }

        /// <summary>Read-Accessor for the SubIndex property.</summary>
        public byte SubIndex
        {
            get
            {
                if (Bytes == null || 9 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to SubIndex");
                }

                // Byte 8 is the SubIndex in requests and responses.
                return GetBytes(Bytes, 8, 1)[0];
            }
        }

        /// <summary>Read-Accessor for the ErrorCode property.</summary>
        public byte ErrorCode
        {
            get
            {
                if (Bytes == null || 9 > Bytes.Length)
                {
                    throw new InvalidOperationException("Invalid access to ErrorCode");
                }

                // ErrorCode reads the same byte 8 as SubIndex, so it only means something on a
                // negative response.
                return GetBytes(Bytes, 8, 1)[0];
            }
        }

        /// <summary>Read-Accessor for the Data property.</summary>
        public byte[] Data
        {
            get
            {
                // A frame without payload yields null here instead of an exception.
                if (Bytes == null || 10 > Bytes.Length)
                {
                    return null;
                }

                // The payload from byte 9 on is returned in reversed order, which undoes the
                // reversal applied when the frame was built.
                return ChangeByteOrder(GetBytes(Bytes, 9, Bytes.Length - 9));
            }
        }

        /// <summary>Read-Accessor which identifies if the communication frame is valid.</summary>
        public bool Valid
        {
            get
            {
                // Nine bytes is the fixed header, so a frame counts as valid when the header is
                // complete, whatever the payload.
                if (Bytes == null || 9 > Bytes.Length)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        ///     Initialization of the parameter communication frame data.
        /// </summary>
        /// <param name="requestResponse">Request-Response indicator becomes the first data byte.</param>
        /// <param name="port">Port becomes the second byte.</param>
        /// <param name="index">Index will be translated to two bytes, High-Byte becomes the seventh, Low-Byte becomes the eighth byte.</param>
        /// <param name="subIndex">SubIndex becomes the nineth byte.</param>
        /// <param name="data">Optional data will be added after the SubIndex byte.</param>
        public IoLinkParameterCommunicationFrame(
            RequestResponse requestResponse,
            byte port,
            ushort index,
            byte subIndex,
            byte[] data)
        {
            // The fixed header is nine bytes: type, port, two length bytes, two ArgBlock bytes,
            // two index bytes and the subindex.
            var length = 9;
            if (data != null && data.Length != 0)
            {
                length += data.Length;
            }

            // Bytes 4 and 5 get a fixed ArgBlock pair that depends on the frame type.
            Bytes = new byte[length];
            if (requestResponse == RequestResponse.ReadRequest)
            {
                Bytes[0] = 0x01;
                Bytes[4] = 0x30;
                Bytes[5] = 0x01;
            }
            else if (requestResponse == RequestResponse.WriteRequest)
            {
                Bytes[0] = 0x02;
                Bytes[4] = 0x30;
                Bytes[5] = 0x00;
            }
            else if (requestResponse == RequestResponse.PositiveReadResponse)
            {
                Bytes[0] = 0x11;
                Bytes[4] = 0x30;
                Bytes[5] = 0x00;
            }
            else if (requestResponse == RequestResponse.PositiveWriteResponse)
            {
                Bytes[0] = 0x12;
                Bytes[4] = 0xFF;
                Bytes[5] = 0xF0;
            }
            else if (requestResponse == RequestResponse.NegativeResponse)
            {
                Bytes[0] = 0x80;
                Bytes[4] = 0xFF;
                Bytes[5] = 0xFF;
            }
            else
            {
                // Unknown, or any value outside the enum, cannot be encoded and is rejected.
                throw new ArgumentOutOfRangeException("requestResponse");
            }

            Bytes[1] = port;
            // The length field counts everything after itself: two ArgBlock bytes, two index
            // bytes, the subindex and the payload. With four payload bytes it is 5 + 4 = 9, and
            // the whole frame is 9 + 4 = 13 bytes.
            var subLength = BitConverter.GetBytes(Convert.ToUInt16(5 + (data != null ? data.Length : 0)));
            Bytes[2] = subLength[1];
            Bytes[3] = subLength[0];
            // The index is stored high byte first in bytes 6 and 7.
            var subIndexByte = BitConverter.GetBytes(index);
            Bytes[6] = subIndexByte[1];
            Bytes[7] = subIndexByte[0];
            Bytes[8] = subIndex;
            if (data == null || data.Length == 0)
            {
                return;
            }
            // The payload is stored in reversed byte order, and Data reverses it back on reading.
            var subData = ChangeByteOrder(data);
            for (var i = 0; i < subData.Length; i++)
            {
                Bytes[9 + i] = subData[i];
            }
        }

        /// <summary>Intitialization of the communication frame data by an byte array.</summary>
        /// <param name="bytes">Bytes as an byte array. Will be cloned.</param>
        public IoLinkParameterCommunicationFrame(byte[] bytes)
        {
            // The array is cloned so that later changes to the caller's array do not affect the
            // frame. A null array throws here.
            Bytes = bytes.Clone() as byte[];
        }

        /// <summary>Read a given range from an array into a new byte array.</summary>
        /// <param name="data">The byte array with the original data.</param>
        /// <param name="startIndex">The startindex to read data.</param>
        /// <param name="length">The length of data to be read.</param>
        /// <returns>The new byte array build from a subrange of the original.</returns>
        private static byte[] GetBytes(byte[] data, int startIndex, int length)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (data.Length == 0)
            {
                throw new ArgumentOutOfRangeException("data");
            }

            // The checks reject any range that does not lie fully inside the data.
            if (0 > startIndex || startIndex > data.Length - 1)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }

            if (0 > length || startIndex + length - 1 > data.Length - 1)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            var result = new byte[length];
            for (var i = startIndex; i < startIndex + length; i++)
            {
                result[i - startIndex] = data[i];
            }

            return result;
        }

        /// <summary>Change the byte order of a given array.</summary>
        /// <param name="data">The byte array with original data.</param>
        /// <returns>A new array with ordered bytes.</returns>
        public static byte[] ChangeByteOrder(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // An empty array is rejected instead of being returned as an empty copy.
            if (data.Length == 0)
            {
                throw new ArgumentOutOfRangeException("data");
            }

            var result = new byte[data.Length];
            for (var i = 0; i < data.Length; i++)
            {
                result[data.Length - 1 - i] = data[i];
            }

            return result;
        }

        /// <summary>Get the data as a text.</summary>
        /// <returns>Always an empty string.</returns>
        public string GetDataText()
        {
            return string.Empty;
        }

        /// <summary>Try to get an IoLinkError from the communication frame.</summary>
        /// <returns>If no error is available an null reference (Nothing in VB)will be returned.</returns>
        public IoLinkError GetError()
        {
            // Only a negative response carries an error. ReqRes throws if the frame is empty.
            if (ReqRes != RequestResponse.NegativeResponse)
            {
                return null;
            }

            // The second error byte at position 9 must be present, otherwise no error is reported.
            if (Bytes == null || 10 > Bytes.Length)
            {
                return null;
            }

            return new IoLinkError(ErrorCode, Bytes[9]);
        }

        /// <summary>Get the error information text from the IO-Link client or null.</summary>
        /// <returns>Returns error text if an error is found or null.</returns>
        public string GetErrorInformation()
        {
            return GetError()?.GetText();
        }

        /// <summary>Cuts the frame bytes to the length given by the DataLength field.</summary>
        public void Trim()
        {
            // Frames without payload are left unchanged.
            if (Data == null || Data.Length == 0)
            {
                return;
            }

            // DataLength counts the bytes after the length field, so the frame keeps its first
            // four bytes plus DataLength bytes.
            var newLength = DataLength + 4;
            // A length field larger than the actual frame is ignored, so Trim never extends a
            // frame.
            if (newLength > Bytes.Length)
            {
                return;
            }

            var newBytes = new byte[newLength];
            for (var i = 0; i < newLength; i++)
            {
                newBytes[i] = Bytes[i];
            }

            Bytes = newBytes;
        }
    }
}
