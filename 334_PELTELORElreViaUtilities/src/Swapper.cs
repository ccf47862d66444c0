using System;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Swaps the byte order of integers where the target's byte order differs from this machine's.
   /// </summary>
   public class Swapper
   {
      private readonly bool _bSwap;

      /// <summary>
      /// Swaps where the target's byte order (big-endian when bTargetBigEndian) is not this machine's.
      /// </summary>
      public Swapper(bool bTargetBigEndian)
      {
         _bSwap = bTargetBigEndian == BitConverter.IsLittleEndian;
      }

      public ushort Swap(ushort value)
      {
         return _bSwap ? (ushort)((value >> 8) | (value << 8)) : value;
      }

      public uint Swap(uint value)
      {
         if (!_bSwap)
            return value;
         return (value >> 24) | ((value >> 8) & 0x0000ff00) | ((value << 8) & 0x00ff0000) | (value << 24);
      }

      public short Swap(short value)
      {
         return (short)Swap((ushort)value);
      }

      public int Swap(int value)
      {
         return (int)Swap((uint)value);
      }

      public ulong Swap(ulong value)
      {
         if (!_bSwap)
            return value;
         return ((ulong)Swap((uint)value) << 32) | Swap((uint)(value >> 32));
      }
   }
}
