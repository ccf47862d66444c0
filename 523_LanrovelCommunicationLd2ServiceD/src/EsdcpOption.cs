using System;
using System.IO;

namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp
{
    /// <summary>
    ///     Represents a Option in an ESDCP network.
    /// </summary>
    public class EsdcpOption
    {
        /// <summary>
        ///     Empty option.
        /// </summary>
        public static readonly EsdcpOption Empty = new EsdcpOption((EsdcpOpt) 0,
                                                                   (EsdcpType) 0,
                                                                   Array.Empty<byte>());

        #region Constructors

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="reader">Binary reader that holds Option information.</param>
        public EsdcpOption(BinaryReader reader)
        {
            Code = (EsdcpOpt) reader.ReadByte();
            // A Nop option is a single code byte with no length, type or data.
            if (Code == EsdcpOpt.Nop)
            {
                Data = Array.Empty<byte>();
                Type = EsdcpType.None;
            }
            else
            {
                // The second byte is skipped; ToArray writes it as zero.
                reader.ReadByte();

                var len = reader.ReadByte();
                Type = (EsdcpType) reader.ReadByte();
                // ReadBytes returns fewer bytes at end of stream, so Data may be shorter than the
                // length byte.
                Data = reader.ReadBytes((int) len);
            }
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="code">The Option code.</param>
        /// <param name="type">The Option type.</param>
        /// <param name="data">The Option data.</param>
        public EsdcpOption(EsdcpOpt code, EsdcpType type, byte[] data)
        {
            Code = code;
            Type = type;
            Data = data;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the Option code.
        /// </summary>
        public EsdcpOpt Code { get; }

        /// <summary>
        ///     Gets the Option data.
        /// </summary>
        public byte[] Data { get; }

        /// <summary>
        ///     Returns the full length in bytes.
        /// </summary>
        public int FullLength => (int) Code == 0 ? 1 : 4 + Data.Length;

        /// <summary>
        ///     Returns whether the Option is empty.
        /// </summary>
        public bool IsEmpty => Code == EsdcpOpt.Nop;

        /// <summary>
        ///     Gets the Option type.
        /// </summary>
        public EsdcpType Type { get; }

        #endregion

        #region Methods

        /// <summary>
        ///     Returns a new Option filled with information from a byte array.
        /// </summary>
        /// <param name="data">byte array holding Option-informations.</param>
        /// <returns>New Option instance.</returns>
        public static EsdcpOption FromArray(byte[] data)
        {
            // Null or shorter than the four header bytes gives the shared Empty option.
            if (data == null
                || data.Length < 4)
                return Empty;

            var code = (EsdcpOpt) data[0];
            var len = data[2];
            var type = (EsdcpType) data[3];

            // Throws when the array holds fewer than len bytes after the header.
            var optionData = new byte[len];
            Buffer.BlockCopy(data, 4, optionData, 0, len);

            return new EsdcpOption(code, type, optionData);
        }

        /// <summary>
        ///     Returns the Option as byte array.
        /// </summary>
        /// <returns>A byte array that holds the Options.</returns>
        public byte[] ToArray()
        {
            // A Nop option is written as its single code byte.
            if (Code == EsdcpOpt.Nop)
                return new[] { (byte) Code };

            var array = new byte[Data.Length + 4];
            array[0] = (byte) Code;
            // The length byte caps at 255, while all data bytes are still copied, so longer data
            // yields a length that does not match.
            array[2] = (byte) Math.Min(255, Data.Length);
            array[3] = (byte) Type;
            Buffer.BlockCopy(Data, 0, array, 4, Data.Length);

            return array;
        }

        #endregion
    }
}
