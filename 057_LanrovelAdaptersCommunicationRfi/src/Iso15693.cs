/*
 * Builds ISO 15693 request frames for RFID tags as byte arrays, without sending them. Every public
 * method fills a fixed layout of request flags, command code, an optional manufacturer code and
 * its parameters. If the constructor's crc argument was true, it then copies the frame into an
 * array two bytes longer and appends the Crc16 checksum, putting the byte at index 1 first. Block
 * numbers and passwords are split with BitConverter, so their byte order follows the platform.
 * SingleWrite and LockSector return null instead of a frame when their arguments do not fit the
 * layout.
 */
using System;

namespace Lanrovel.Adapters.Communication.Rfid.Common
{
    public class Iso15693
    {
        /// <summary>
        /// Password bytes are taken from index 3 down to 0, so on a little-endian platform the most
        /// significant byte goes first; e.g. 0x11223344 gives 11 22 33 44 after the command,
        /// manufacturer code and password number.
        /// </summary>
        public byte[] PresentPassword(byte passwordNo, uint password)
        {
            var data = new byte[]
                           {
                               0x02, // req Flags
                               0xB3, // Cmd: Present Password
                               0x02, // Manufacturer Code
                               passwordNo, // Password no
                               BitConverter.GetBytes(password)[3],
                               BitConverter.GetBytes(password)[2],
                               BitConverter.GetBytes(password)[1],
                               BitConverter.GetBytes(password)[0]
                           };
            // The checksum covers every byte built so far. On a little-endian platform crc[1] is
            // the high byte of the inverted register, so it is placed first, followed by crc[0].
            if(UseCrc)
            {
                var crc = Crc16.CalcChecksum(data);
                var dataWithCrc = new byte[data.Length + 2];
                data.CopyTo(dataWithCrc, 0);
                dataWithCrc[data.Length] = crc[1];
                dataWithCrc[data.Length + 1] = crc[0];
                return dataWithCrc;
            }
            return data;
        }

        /// <summary>
        /// The block number is written low byte first on a little-endian platform; e.g. block
        /// 0x0102 gives 0x02, 0x01 after the command byte.
        /// </summary>
        public byte[] SingleRead(ushort block)
        {
            var data = new byte[]
                           {
                               0x0A, // req Flags
                               0x20, // Cmd: Single read
                               BitConverter.GetBytes(block)[0],
                               BitConverter.GetBytes(block)[1]
                           };
            if(UseCrc)
            {
                var crc = Crc16.CalcChecksum(data);
                var dataWithCrc = new byte[data.Length + 2];
                data.CopyTo(dataWithCrc, 0);
                dataWithCrc[data.Length] = crc[1];
                dataWithCrc[data.Length + 1] = crc[0];
                return dataWithCrc;
            }
            return data;
        }

        public byte[] SingleWrite(ushort block, byte[] dataToWrite)
        {
            var data = new byte[]
                           {
                               0x0A, // req Flags
                               0x21, // Cmd: Single write
                               BitConverter.GetBytes(block)[0],
                               BitConverter.GetBytes(block)[1],
                               0x00, // data
                               0x00,
                               0x00,
                               0x00
                           };
            // Needs exactly four data bytes; a null array or any other length yields null instead
            // of a frame. The four bytes are copied in order after the two block-number bytes.
            if(dataToWrite != null &&
               dataToWrite.Length == 4)
            {
                data[4] = dataToWrite[0];
                data[5] = dataToWrite[1];
                data[6] = dataToWrite[2];
                data[7] = dataToWrite[3];
            }
            else
            {
                return null;
            }
            if(UseCrc)
            {
                var crc = Crc16.CalcChecksum(data);
                var dataWithCrc = new byte[data.Length + 2];
                data.CopyTo(dataWithCrc, 0);
                dataWithCrc[data.Length] = crc[1];
                dataWithCrc[data.Length + 1] = crc[0];
                return dataWithCrc;
            }
            return data;
        }

        /// <summary>
        /// The length byte follows the block number unchanged, so the frame is five bytes, or seven
        /// with the checksum.
        /// </summary>
        public byte[] MultipleRead(ushort block, byte length)
        {
            var data = new byte[]
                           {
                               0x0A, // req Flags
                               0x23, // Cmd: Multiple read
                               BitConverter.GetBytes(block)[0],
                               BitConverter.GetBytes(block)[1],
                               length
                           };
            if(UseCrc)
            {
                var crc = Crc16.CalcChecksum(data);
                var dataWithCrc = new byte[data.Length + 2];
                data.CopyTo(dataWithCrc, 0);
                dataWithCrc[data.Length] = crc[1];
                dataWithCrc[data.Length + 1] = crc[0];
                return dataWithCrc;
            }
            return data;
        }

        /// <summary>
        /// The data size is (length + 1) * 4 bytes after a five-byte header, so length 0 takes four
        /// bytes. Length 1 gives 8 data bytes and a 13-byte frame, or 15 with the checksum. Unlike
        /// SingleWrite, it uses request flags 0x02.
        /// </summary>
        public byte[] MultipleWrite(ushort block, byte length, byte[] data)
        {
            if(length < 0 || (length + 1) * 4 + 5 > int.MaxValue)
            {
                return null;
            }
            var getData = new byte[(length + 1) * 4 + 5];
            getData[0] = 0x02; // req Flags
            getData[1] = 0x24; // Cmd: Multiple Write
            getData[2] = BitConverter.GetBytes(block)[0];
            getData[3] = BitConverter.GetBytes(block)[1];
            getData[4] = length;
            // data must hold at least (length + 1) * 4 bytes: a shorter array throws
            // IndexOutOfRangeException, a null one throws NullReferenceException, and extra bytes
            // are ignored.
            for(var i = 0; i < (length + 1) * 4; i++)
            {
                getData[i + 5] = data[i];
            }
            if(UseCrc)
            {
                var crc = Crc16.CalcChecksum(getData);
                var dataWithCrc = new byte[getData.Length + 2];
                getData.CopyTo(dataWithCrc, 0);
                dataWithCrc[getData.Length] = crc[1];
                dataWithCrc[getData.Length + 1] = crc[0];
                return dataWithCrc;
            }
            return getData;
        }

        /// <summary>
        /// Same layout as PresentPassword but with command 0xB1, so the password byte order follows
        /// the same rule.
        /// </summary>
        public byte[] WritePassword(byte passwordNo, uint password)
        {
            var data = new byte[]
                           {
                               0x02, // req Flags
                               0xB1, // Cmd: Write Password
                               0x02, // Manufacturer Code
                               passwordNo, // Password no
                               BitConverter.GetBytes(password)[3],
                               BitConverter.GetBytes(password)[2],
                               BitConverter.GetBytes(password)[1],
                               BitConverter.GetBytes(password)[0]
                           };
            if(UseCrc)
            {
                var crc = Crc16.CalcChecksum(data);
                var dataWithCrc = new byte[data.Length + 2];
                data.CopyTo(dataWithCrc, 0);
                dataWithCrc[data.Length] = crc[1];
                dataWithCrc[data.Length + 1] = crc[0];
                return dataWithCrc;
            }
            return data;
        }

        /// <summary>
        /// Both block and length are two-byte values, split the same way as the block number in
        /// SingleRead, giving a six-byte frame before the checksum.
        /// </summary>
        public byte[] GetSecurityStatus(ushort block, ushort length)
        {
            var data = new byte[]
                           {
                               0x0A, // req Flags
                               0x2C, // Cmd: Get Security Status
                               BitConverter.GetBytes(block)[0],
                               BitConverter.GetBytes(block)[1],
                               BitConverter.GetBytes(length)[0],
                               BitConverter.GetBytes(length)[1]
                           };
            if(UseCrc)
            {
                var crc = Crc16.CalcChecksum(data);
                var dataWithCrc = new byte[data.Length + 2];
                data.CopyTo(dataWithCrc, 0);
                dataWithCrc[data.Length] = crc[1];
                dataWithCrc[data.Length + 1] = crc[0];
                return dataWithCrc;
            }
            return data;
        }

        /// <summary>
        /// Maps the three access flags to a code in the low bits. Only four combinations are
        /// accepted, giving 0x01, 0x03, 0x05 or 0x07; the other four leave 0x00 and return null.
        /// The conditions exclude each other, so their order does not matter.
        /// </summary>
        public byte[] LockSector(ushort block,
                                 byte passwordNo,
                                 bool writeAccessWithPassword,
                                 bool readAccessWithoutPassword,
                                 bool writeAccessWithoutPassword)
        {
            byte reqFlag1 = 0x00;
            if(writeAccessWithPassword &&
               readAccessWithoutPassword &&
               !writeAccessWithoutPassword)
            {
                reqFlag1 = 0x01;
            }
            if(writeAccessWithPassword &&
               readAccessWithoutPassword &&
               writeAccessWithoutPassword)
            {
                reqFlag1 = 0x03;
            }
            if(writeAccessWithPassword &&
               !readAccessWithoutPassword &&
               !writeAccessWithoutPassword)
            {
                reqFlag1 = 0x05;
            }
            if(!writeAccessWithPassword &&
               !readAccessWithoutPassword &&
               !writeAccessWithoutPassword)
            {
                reqFlag1 = 0x07;
            }
            if(reqFlag1 == 0x00)
            {
                return null;
            }

            // reqFlag1 is reused for the password bits, so the access code is saved in reqFlag2
            // first. Password numbers 1 to 3 map to bits 3 and 4, and any other number returns
            // null. For example, write with password and read without (0x01) plus password 2
            // (0x10) gives 0x11.
            var reqFlag2 = reqFlag1;
            // 0x08 password no 1
            // 0x10 password no 2
            // 0x18 password no 3
            switch(passwordNo)
            {
                case 0x01:
                {
                    reqFlag1 = 0x08;
                    break;
                }
                case 0x02:
                {
                    reqFlag1 = 0x10;
                    break;
                }
                case 0x03:
                {
                    reqFlag1 = 0x18;
                    break;
                }
                default:
                {
                    return null;
                }
            }
            reqFlag2 |= reqFlag1;

            var data = new byte[]
                           {
                               0x0A, // req Flags
                               0xB2, // Cmd: Lock Sector
                               0x02, // Manufacturing Code
                               BitConverter.GetBytes(block)[0],
                               BitConverter.GetBytes(block)[1],
                               reqFlag2
                           };
            if(UseCrc)
            {
                var crc = Crc16.CalcChecksum(data);
                var dataWithCrc = new byte[data.Length + 2];
                data.CopyTo(dataWithCrc, 0);
                dataWithCrc[data.Length] = crc[1];
                dataWithCrc[data.Length + 1] = crc[0];
                return dataWithCrc;
            }
            return data;
        }

        /// <summary>
        /// Fixed at construction; decides whether every builder appends the two checksum bytes.
        /// </summary>
        private bool UseCrc { get; set; }

        public Iso15693(bool crc)
        {
            UseCrc = crc;
        }
    }
}
