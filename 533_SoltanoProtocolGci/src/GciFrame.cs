/*
 * Holds one GCI telegram as a byte array: a 28-byte header (four single-byte fields at offsets
 * 0–3, a uint Size at 4, and five 4-byte parameters P0–P4 at offsets 8, 12, 16, 20 and 24),
 * followed by optional payload data from offset 28. Requests are built with the service-id
 * constructor, which stamps a transaction id from a static counter and sets Size to 20. Replies
 * are wrapped as received. Size counts the bytes after offset 8, so GetData and SetData treat Size
 * minus 20 as the payload length. Multi-byte fields use BitConverter's machine byte order.
 */
using System;
using System.Globalization;

namespace Soltano.Protocol.Gci
{
    public class GciFrame
    {
        #region Fields

        /// <summary>
        /// Shared by every GciFrame instance and advanced by GetTransactionId on each service-id
        /// construction.
        /// </summary>
        private static byte _tidCounter;
        /// <summary>
        /// The whole telegram; SetData replaces it, and every other accessor reads and writes it in
        /// place.
        /// </summary>
        private byte[] _telegram;

        #endregion

        #region Properties

        public byte Gmt
        {
            get { return _telegram[0]; }
            set { _telegram[0] = value; }
        }

        public byte Gsv
        {
            get { return _telegram[1]; }
            set { _telegram[1] = value; }
        }

        public byte Gmq
        {
            get { return _telegram[2]; }
            set { _telegram[2] = value; }
        }

        public byte Gti
        {
            get { return _telegram[3]; }
            set { _telegram[3] = value; }
        }

        /// <summary>
        /// Counts the bytes that follow offset 8: 20 for the five parameters plus any payload.
        /// </summary>
        public uint Size
        {
            get { return BitConverter.ToUInt32(_telegram, 4); }
            set { BitConverter.GetBytes(value).CopyTo(_telegram, 4); }
        }

        /// <summary>
        /// Reads only the low two bytes of P0 (offsets 8–9), so it shares storage with P0.
        /// </summary>
        public uint State
        {
            get { return BitConverter.ToUInt16(_telegram, 8); }
        }

        /// <summary>
        /// Offset 10 is the third byte of P0.
        /// </summary>
        public byte DataType
        {
            get { return _telegram[10]; }
        }

        public uint P0
        {
            get { return GetUintFromParameter(0); }
            set { SetParameterByUint(0, value); }
        }

        public uint P1
        {
            get { return GetUintFromParameter(1); }
            set { SetParameterByUint(1, value); }
        }

        public uint P2
        {
            get { return GetUintFromParameter(2); }
            set { SetParameterByUint(2, value); }
        }

        public uint P3
        {
            get { return GetUintFromParameter(3); }
            set { SetParameterByUint(3, value); }
        }

        public uint P4
        {
            get { return GetUintFromParameter(4); }
            set { SetParameterByUint(4, value); }
        }

        #endregion

        #region Functions

        #region Constructors

        /// <summary>
        /// Creates a 28-byte request with no payload, with all five parameters zeroed.
        /// </summary>
        public GciFrame(GciSvcId serviceId)
        {
            _telegram = new byte[28];

            Gmt = 1;
            Gsv = (byte)serviceId;
            Gmq = 0;
            // Each new request consumes one transaction id, so the order of construction decides
            // Gti.
            Gti = GetTransactionId();
            Size = 20;

            P0 = 0;
            P1 = 0;
            P2 = 0;
            P3 = 0;
            P4 = 0;
        }

        /// <summary>
        /// Wraps the array itself without copying it or checking its length; accessors throw if it
        /// is shorter than the offsets they read.
        /// </summary>
        public GciFrame(byte[] reply)
        {
            _telegram = reply;
        }

        #endregion

        #region TelegramManagement

        public byte[] GetData()
        {
            const byte paySize = 28;

            // Size is cast to long so that a Size below 20 gives a negative declared length
            // instead of wrapping. Example: a 32-byte telegram with Size 30 has 4 bytes available
            // and 10 declared, so 4 bytes are returned.
            var available = Math.Max(_telegram.Length - paySize, 0);
            var declared = (long)Size - 20;
            var dataSize = (int)Math.Max(0L, Math.Min(declared, available));
            var data = new byte[dataSize];

            for (var i = 0; i < dataSize; i++)
            {
                if (i >= data.Length)
                    break;

                data[i] = _telegram[paySize + i];
            }

            // Callers get null, not an empty array, when there is no payload.
            return dataSize == 0 ? null : data;
        }

        /// <summary>
        /// Returns 1 on the first call and counts up to 255, then wraps to 0 and continues with 1,
        /// 2 and so on.
        /// </summary>
        private static byte GetTransactionId()
        {
            if (_tidCounter == 0xFF)
                _tidCounter = 0;
            else
                _tidCounter += 1;

            return _tidCounter;
        }

        /// <summary>
        /// Returns the internal array, so changes made by the caller show up in this frame until
        /// SetData replaces it.
        /// </summary>
        public byte[] GetTelegram()
        {
            return _telegram;
        }

        /// <summary>
        /// Parameter p occupies offsets 8+4p to 11+4p; index 4 reads offsets 24–27, the last header
        /// bytes.
        /// </summary>
        public uint GetUintFromParameter(byte parameterIndex)
        {
            if (parameterIndex > 4)
                throw new ArgumentException("Number out of range!");

            return BitConverter.ToUInt32(_telegram, 8 + 4 * parameterIndex); // 4 = parameterSize + Dummy = 4 Bytes
        }

        /// <summary>
        /// ushortIndex 0 selects bytes 8+4p and 9+4p, and 1 selects the following two.
        /// </summary>
        public ushort GetUshortFromParameter(byte parameterIndex, byte ushortIndex)
        {
            if (parameterIndex > 4)
                throw new ArgumentException("Number out of range!");

            if (ushortIndex > 1)
                throw new ArgumentException("Number out of range!");

            return BitConverter.ToUInt16(_telegram, 8 + 4 * parameterIndex + 2 * ushortIndex); // 4 = parameterSize + Dummy = 4 Bytes, 2 = ushortSize = 2 Bytes
        }

        public byte[] GetBytesFromParameter(byte parameterIndex)
        {
            if (parameterIndex > 4)
                throw new ArgumentException("Number out of range!");

            return new[]
            {
                _telegram[8 + 4 * parameterIndex + 0],
                _telegram[8 + 4 * parameterIndex + 1],
                _telegram[8 + 4 * parameterIndex + 2],
                _telegram[8 + 4 * parameterIndex + 3]
            };
        }

        public byte GetByteFromParameter(byte parameterIndex, byte byteIndex)
        {
            if (parameterIndex > 4)
                throw new ArgumentException("Number out of range!");

            if (byteIndex > 3)
                throw new ArgumentException("Number out of range!");

            return _telegram[8 + 4 * parameterIndex + byteIndex];
        }

        public override string ToString()
        {
            // Gsv is printed as two uppercase hex digits, e.g. service 10 gives "GCI Request 0A".
            var s = string.Format(CultureInfo.InvariantCulture, "GCI Request {0:X2}", Gsv);

            return s;
        }

        #endregion

        #region Manipulation

        /// <summary>
        /// Rebuilds the telegram, keeping the first 28 bytes and appending data at offset 28; data
        /// must not be null.
        /// </summary>
        public void SetData(byte[] data)
        {
            var newTelegram = new byte[28 + data.Length];

            for (var i = 0; i < 28; i++)
                newTelegram[i] = _telegram[i];

            for (var i = 0; i < data.Length; i++)
            {
                if (i >= data.Length || 28 + i >= newTelegram.Length)
                    break;

                newTelegram[28 + i] = data[i];
            }

            // Stores the payload length, truncated to one byte, at offset 19, the highest byte of
            // P2; a 300-byte payload writes 44 there.
            newTelegram[19] = (byte)data.Length;

            // The new array must be in place before Size is written, or Size would go into the
            // discarded telegram.
            _telegram = newTelegram;
            // Convert.ToUInt16 throws OverflowException when payload length plus 20 exceeds 65535.
            // For 10 bytes, Size becomes 30 and the telegram is 38 bytes.
            Size = Convert.ToUInt16(data.Length + 20);
        }

        /// <summary>
        /// Overwrites all four bytes of parameter p, unlike SetUshortOfParameter and
        /// SetByteOfParameter, which change only part of it.
        /// </summary>
        public void SetParameterByUint(byte parameterIndex, uint uintValue)
        {
            if (parameterIndex > 4)
                throw new ArgumentException("Number out of range!");

            //for simplicity reasons we assume all data being uint
            BitConverter.GetBytes(uintValue).CopyTo(_telegram, 8 + 4 * parameterIndex); // 4 = parameterSize + Dummy = 4 Byte
        }

        public void SetUshortOfParameter(byte parameterIndex, byte ushortIndex, ushort ushortValue)
        {
            if (parameterIndex > 4)
                throw new ArgumentException("Number out of range!");

            if (ushortIndex > 1)
                throw new ArgumentException("Number out of range!");

            BitConverter.GetBytes(ushortValue).CopyTo(_telegram, 8 + 4 * parameterIndex + ushortIndex * 2); // 4 = parameterSize + Dummy = 4 Bytes, 2 = ushortSize = 2 Bytes
        }

        public void SetByteOfParameter(byte parameterIndex, byte byteIndex, byte byteValue)
        {
            if (parameterIndex > 4)
                throw new ArgumentException("Number out of range!");

            if (byteIndex > 3)
                throw new ArgumentException("Number out of range!");

            _telegram[8 + 4 * parameterIndex + byteIndex] = byteValue; // 4 = parameterSize + Dummy = 4 Bytes
        }

        #endregion

        #endregion
    }
}
