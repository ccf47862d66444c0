/*
 * Reads and writes integers, byte blocks and fixed-length ASCII strings at a moving cursor over a
 * byte array, passing each multi-byte value through a swapper chosen from the byte order at
 * construction. Each read or write advances Pos by the size it handled. Nothing checks bounds
 * beyond the array's own indexing, so running past the end throws.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Advanced.Math.Arithmetics;
using PELTELOR.ElreVia.Core.DeviceDescriptionAcc;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Types;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    public class ByteData
    {
        uint pos;
        byte[] bytes;
        private readonly Swapper _swapper;

        public uint Pos
        {
            get { return pos; }
            set { pos = value; }
        }

        public byte[] Bytes
        {
            get { return bytes; }
            internal set { bytes = value; }
        }

        public ByteData(byte[] bytes, TargetByteOrder byteOrder)
        {
            this.bytes = bytes;
            _swapper = new Swapper(byteOrder == TargetByteOrder.BigEndian);
        }

        public byte ReadByte()
        {
            return bytes[pos++];
        }

        public byte[] ReadBytes(uint len)
        {
            byte[] ret = new byte[len];
            Array.Copy(bytes, pos, ret, 0, len);
            pos += len;
            return ret;
        }


        public UInt16 ReadUInt16()
        {
            // Every multi-byte read assembles the value low byte first and then passes it through
            // the swapper. If an array access throws, Pos is not advanced, because it moves only
            // afterwards.
            UInt16 ret = (ushort)(bytes[pos] | (bytes[pos + 1] << 8));
            pos += sizeof(UInt16);
            return _swapper.Swap(ret);
        }

        public Int16 ReadInt16()
        {
            UInt16 ret = ReadUInt16();
            // The signed reads reinterpret the bits, so 0xFFFF gives -1.
            return (Int16)ret;
        }

        public UInt32 ReadUInt32()
        {
            UInt32 ret = (UInt32)(bytes[pos] | (bytes[pos+1] << 8) | (bytes[pos+2] << 16) | (bytes[pos+3] << 24));
            pos += sizeof(UInt32);
            return _swapper.Swap(ret);
        }

        public Int32 ReadInt32()
        {
            UInt32 ret = ReadUInt32();
            return (Int32)ret;
        }

        public UInt64 ReadUInt64()
        {
            // The two halves are swapped back to raw little-endian order, so only the whole value
            // is swapped. Keep this order in mind when changing byte order handling.
            UInt64 ret = _swapper.Swap(ReadUInt32());
            ret |= (UInt64)_swapper.Swap(ReadUInt32()) << 32;
            return _swapper.Swap(ret);
        }

        public Int64 ReadInt64()
        {
            UInt64 ret = ReadUInt64();
            return (Int64)ret;
        }

        internal void WriteByte(byte value)
        {
            bytes[pos] = value;
            pos++;
        }

        public void WriteUInt16(UInt16 value)
        {
            // Writes mirror the reads: the value is swapped first, then stored byte by byte in the
            // order BitConverter.GetBytes returns.
            UInt16 sValue = _swapper.Swap(value);
            byte[] ret = BitConverter.GetBytes(sValue);
            bytes[pos] = ret[0];
            pos++;
            bytes[pos] = ret[1];
            pos++;
        }

        public void WriteUInt32(UInt32 value)
        {
            UInt32 sValue = _swapper.Swap(value);
            byte[] ret = BitConverter.GetBytes(sValue);

            bytes[pos] = ret[0];
            pos++;
            bytes[pos] = ret[1];
            pos++;
            bytes[pos] = ret[2];
            pos++;
            bytes[pos] = ret[3];
            pos++;
        }

        public void WriteBytes(byte[] value)
        {
            uint len = (uint)value.Length;
            // The whole array is copied at Pos. Array.Copy throws if it does not fit, and Pos then
            // stays unchanged.
            Array.Copy(value, 0, bytes, pos, len);
            pos += len;
        }

        public string ReadString(uint len)
        {
            byte[] r = ReadBytes(len);
            return Encoding.ASCII.GetString(r);
        }

        public void WriteString(string txt, int len)
        {
            byte[] reqTxt = GetBytes(txt, len);
            WriteBytes(reqTxt);
        }

        internal static byte[] GetBytes(string txt, int len)
        {
            // Encodes the text as ASCII and fits it to exactly len bytes: shorter text is padded
            // with spaces, and longer text is cut by the resize. For example, "AB" with len 4
            // gives 41 42 20 20.
            byte[] reqTxt = Encoding.ASCII.GetBytes(txt);
            // fill with blanks to length
            int actLen = reqTxt.Length;
            Array.Resize<byte>(ref reqTxt, len);
            // padding with ' '
            for (int i = actLen; i < len; i++)
            {
                reqTxt[i] = (byte)' ';
            }
            return reqTxt;
        }


        internal void Align4()
        {
            // Rounds Pos up to the next multiple of 4: for example, 5 becomes 8 and 8 stays 8.
            uint newPos = ((this.Pos + 3) / 4) * 4;
            uint add = newPos - pos;
            this.Pos += add;
        }
    }
}
