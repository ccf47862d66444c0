// Stand-in for the platform's checksum library (namespace PELTELOR.ElreVia.Compression.Checksums; the
// host's compression assembly is not rebuilt): the CRC-32 of the zip format (polynomial
// 0xEDB88320, reflected), with its running value readable and settable, and a summing form that
// takes typed values.
using System.Text;

namespace PELTELOR.ElreVia.Compression.Checksums
{
   /// <summary>The CRC-32 of the bytes given so far; Value can be read and set back.</summary>
   public class Crc32
   {
      private static readonly uint[] s_table = CreateTable();

      private uint _crc;

      private static uint[] CreateTable()
      {
         var table = new uint[256];
         for (uint n = 0; n < 256; n++)
         {
            uint c = n;
            for (int k = 0; k < 8; k++)
               c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            table[n] = c;
         }
         return table;
      }

      /// <summary>The checksum of the bytes given so far (0 before any).</summary>
      public long Value
      {
         get { return _crc; }
         set { _crc = (uint)value; }
      }

      public void Reset()
      {
         _crc = 0;
      }

      /// <summary>Adds one byte (the low 8 bits of the value).</summary>
      public void Update(int bval)
      {
         uint c = _crc ^ 0xFFFFFFFFu;
         c = s_table[(c ^ (uint)bval) & 0xFF] ^ (c >> 8);
         _crc = c ^ 0xFFFFFFFFu;
      }

      public void Update(byte[] buffer)
      {
         Update(buffer, 0, buffer.Length);
      }

      public void Update(byte[] buffer, int offset, int count)
      {
         uint c = _crc ^ 0xFFFFFFFFu;
         for (int i = offset; i < offset + count; i++)
            c = s_table[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
         _crc = c ^ 0xFFFFFFFFu;
      }
   }

   /// <summary>
   /// A CRC-32 over typed values: strings as their UTF-16 bytes, numbers as their little-endian
   /// bytes, booleans as one byte.
   /// </summary>
   public class CRCSum32
   {
      private readonly Crc32 _crc = new Crc32();

      public uint CurrentSum
      {
         get { return (uint)_crc.Value; }
      }

      public void CRC32Update(string value)
      {
         if (value != null)
            _crc.Update(Encoding.Unicode.GetBytes(value));
      }

      public void CRC32Update(byte value)
      {
         _crc.Update(value);
      }

      public void CRC32Update(bool value)
      {
         _crc.Update(value ? 1 : 0);
      }

      public void CRC32Update(int value)
      {
         _crc.Update(System.BitConverter.GetBytes(value));
      }

      public void CRC32Update(uint value)
      {
         _crc.Update(System.BitConverter.GetBytes(value));
      }

      public void CRC32Update(long value)
      {
         _crc.Update(System.BitConverter.GetBytes(value));
      }

      public void CRC32Update(ulong value)
      {
         _crc.Update(System.BitConverter.GetBytes(value));
      }
   }
}
