namespace Lanrovel.Implementations.GciManager
{
    using System;
    using System.Text;
    using System.Globalization;

    /// <summary>
    /// Class to compose a GCI request
    /// </summary>
    public class GciService
    {
        /// <summary>
        /// Shared by all instances and advanced without locking, so ids stay distinct only while
        /// requests are built from one thread at a time.
        /// </summary>
        private static byte tidCounter;

        // request and response have the same format
        private byte[] messageBytes;

        /// <summary>
        /// Constructor for a request without data other than service id
        /// </summary>
        /// <param name="serviceId">the service id</param>
        public GciService(byte serviceId)
        {
            // 28 bytes of header: 8 bytes of type, service, queue, id and size, then five 4-byte
            // parameters from offset 8.
            this.messageBytes = new byte[28];

            this.messageBytes[0] = 1;
            this.messageBytes[1] = serviceId;
            this.messageBytes[2] = 0;
            this.messageBytes[3] = GetTransactionId();
            // Size counts from offset 8, so the 8 header bytes are left out: 28 total bytes give
            // 20.
            this.Size = 20;
        }

        /// <summary>
        /// constructs a GCI request with trailing data
        /// </summary>
        /// <param name="serviceId">the service id</param>
        /// <param name="data">the data to send in the request</param>
        public GciService(byte serviceId, byte[] data)
        {
            // A null data throws here, before any field is written.
            this.messageBytes = new byte[28 + data.Length];

            this.messageBytes[0] = 1;
            this.messageBytes[1] = serviceId;
            this.messageBytes[2] = 0;
            this.messageBytes[3] = GetTransactionId();
            // Convert.ToUInt16 throws an OverflowException when data is longer than 65515 bytes,
            // since 20 + length must fit a ushort.
            this.Size = Convert.ToUInt16(20 + data.Length);

            data.CopyTo(this.messageBytes, 28);
        }

        /// <summary>
        /// constructor for a response message from the message bytes
        /// </summary>
        /// <param name="reply">the bytes to construct from</param>
        public GciService(byte[] reply)
        {
            // The reply array is kept, not copied, so later writes through the setters change the
            // caller's array as well.
            this.messageBytes = reply;
        }

        /// <summary>
        /// Gets a transactionId that is different to previous usages
        /// </summary>
        /// <returns>a byte</returns>
        private static byte GetTransactionId()
        {
            // The counter wraps from 255 back to 0, so after 256 requests an id repeats; the first
            // id handed out is 1.
            if (tidCounter == 255)
            {
                tidCounter = 0;
            }
            else
            {
                tidCounter++;
            }

            return tidCounter;
        }

        /// <summary>
        /// give the complete message for sending
        /// </summary>
        /// <returns>a byte array</returns>
        public byte[] GetMessageBytes()
        {
            return this.messageBytes;
        }

        /// <summary>
        /// the message type
        /// </summary>
        public byte Gmt
        {
            get { return this.messageBytes[0]; }
        }

        /// <summary>
        /// the service id
        /// </summary>
        public byte Gsv
        {
            get { return this.messageBytes[1]; }
        }

        /// <summary>
        /// the queue id of tx / rx, normally 0
        /// </summary>
        public byte Gmq
        {
            get { return this.messageBytes[2]; }
        }

        /// <summary>
        /// normally for the tid
        /// </summary>
        public byte Gti
        {
            get { return this.messageBytes[3]; }
        }

        /// <summary>
        /// the total size of the message
        /// </summary>
        public ushort Size
        {
            // BitConverter uses the machine's byte order, which is little-endian on .NET Framework
            // for x86 and x64.
            get { return BitConverter.ToUInt16(this.messageBytes, 4); }
            set { BitConverter.GetBytes(value).CopyTo(this.messageBytes, 4); }
        }

        /// <summary>
        /// the error state field of a response
        /// </summary>
        public ushort State
        {
            // State shares bytes 8 and 9 with the low half of P0, so a response's status and first
            // parameter overlap.
            get { return BitConverter.ToUInt16(this.messageBytes, 8); }
        }

        /// <summary>
        /// Gets an uint parameter at given index
        /// </summary>
        public uint GetParameter(int number)
        {
            // Five parameters exist, indexes 0 to 4, at offsets 8, 12, 16, 20 and 24.
            if (number < 0 || number > 4)
            {
                throw new ArgumentException("Number out of range!");
            }

            return BitConverter.ToUInt32(messageBytes, 8 + (4 * number));
        }

        /// <summary>
        /// Sets an uint parameter at the given index
        /// </summary>
        public void SetParameter(int number, uint value)
        {
            if (number < 0 || number > 4)
            {
                throw new ArgumentException("Number out of range!");
            }

            BitConverter.GetBytes(value).CopyTo(this.messageBytes, 8 + (4 * number));
        }

        /// <summary>
        /// Gets a ushort[] parameter at given index
        /// </summary>
        public ushort[] GetParameterAsShort(int number)
        {
            if (number < 0 || number > 4)
            {
                throw new ArgumentException("Number out of range!");
            }

            // The two halves of a parameter: index 1 gives the ushorts at offsets 12 and 14.
            return new ushort[] {
                BitConverter.ToUInt16(this.messageBytes, 8 + (4 * number)),
                BitConverter.ToUInt16(this.messageBytes, 8 + 2 + (4 * number))
            };
        }

        /// <summary>
        /// Sets a ushort[] parameter at the given index
        /// </summary>
        public void SetParameter(int number, ushort value0, ushort value1)
        {
            if (number < 0 || number > 4)
            {
                throw new ArgumentException("Number out of range!");
            }

            BitConverter.GetBytes(value0).CopyTo(this.messageBytes, 8 + (4 * number));
            BitConverter.GetBytes(value1).CopyTo(this.messageBytes, 8 + 2 + (4 * number));
        }

        /// <summary>
        /// Gets a byte[] parameter at given index
        /// </summary>
        public byte[] GetParameterAsByte(int number)
        {
            if (number < 0 || number > 4)
            {
                throw new ArgumentException("Number out of range!");
            }

            // Returns the four raw bytes in wire order; index 2 reads offsets 16 to 19.
            return new byte[] {
                this.messageBytes[8 + (4 * number)],
                this.messageBytes[8 + 1 + (4 * number)],
                this.messageBytes[8 + 2 + (4 * number)],
                this.messageBytes[8 + 3 + (4 * number)]
            };
        }

        /// <summary>
        /// Sets a byte[] parameter at the given index
        /// </summary>
        public void SetParameter(int number, byte value0, byte value1, byte value2, byte value3)
        {
            if (number < 0 || number > 4)
            {
                throw new ArgumentException("Number out of range!");
            }

            this.messageBytes[8 + (4 * number)] = value0;
            this.messageBytes[8 + 1 + (4 * number)] = value1;
            this.messageBytes[8 + 2 + (4 * number)] = value2;
            this.messageBytes[8 + 3 + (4 * number)] = value3;
        }

        /// <summary>
        /// The first parameter
        /// </summary>
        public uint P0
        {
            get { return this.GetParameter(0); }
            set { this.SetParameter(0, value); }
        }

        /// <summary>
        /// The second parameter
        /// </summary>
        public uint P1
        {
            get { return this.GetParameter(1); }
            set { this.SetParameter(1, value); }
        }

        /// <summary>
        /// The third parameter
        /// </summary>
        public uint P2
        {
            get { return this.GetParameter(2); }
            set { this.SetParameter(2, value); }
        }

        /// <summary>
        /// The fourth parameter
        /// </summary>
        public uint P3
        {
            get { return this.GetParameter(3); }
            set { this.SetParameter(3, value); }
        }

        /// <summary>
        /// The fifth parameter
        /// </summary>
        public uint P4
        {
            get { return this.GetParameter(4); }
            set { this.SetParameter(4, value); }
        }

        /// <summary>
        /// gets the trailing data of the message
        /// </summary>
        /// <returns>a byte array</returns>
        public byte[] GetData()
        {
            // Size minus 20 is the data length; a reply whose Size is below 20 makes this negative
            // and the array allocation throws.
            int dataSize = this.Size - 20;
            byte[] retVal = new byte[dataSize];

            for (int i = 0; i < dataSize; i++)
            {
                if (i >= retVal.Length)
                {
                    break;
                }

                // Throws if the reply array is shorter than Size claims, for example a Size of 30
                // with only 28 bytes received.
                retVal[i] = this.messageBytes[28 + i];
            }

            return retVal;
        }

        /// <summary>
        /// sets trailing data
        /// </summary>
        /// <param name="data">the data to set</param>
        public void SetData(byte[] data)
        {
            // Builds a new array so data of any length fits; the header is copied across and old
            // data is dropped.
            byte[] msg = new byte[28 + data.Length];

            for (int i = 0; i < 28; i++)
            {
                msg[i] = this.messageBytes[i];
            }

            for (int i = 0; i < data.Length; i++)
            {
                if (i >= data.Length || 28 + i >= msg.Length)
                {
                    break;
                }

                msg[28 + i] = data[i];
            }

            // Replaces the array before Size is written, so the size lands in the new message.
            this.messageBytes = msg;
            // Same ushort limit as the constructor: data above 65515 bytes throws.
            this.Size = Convert.ToUInt16(data.Length + 20);
        }

        /// <summary>
        /// string shows type and service id
        /// </summary>
        /// <returns>a string</returns>
        public override string ToString()
        {
            // Shows only the service id, in two hex digits, e.g. "GCI Request 0A".
            return String.Format(CultureInfo.InvariantCulture, "GCI Request {0:X2}", this.Gsv);
        }

        /// <summary>
        /// returns the raw message as debugging string
        /// </summary>
        /// <returns>a string</returns>
        public string ToByteString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in this.messageBytes)
            {
                // Every byte is followed by a space, so the string ends with a trailing space.
                sb.AppendFormat("{0:X2} ", b);
            }

            return sb.ToString();
        }
    }
}
