namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// A text position in one long: the position id (e.g. of a line) in the upper 48 bits, the offset
   /// within it in the lower 16 bits.
   /// </summary>
   public static class PositionHelper
   {
      public static long CombinePosition(long nPosition, short nOffset)
      {
         return (nPosition << 16) | (ushort)nOffset;
      }

      public static void SplitPosition(long nCombinedPosition, out long nPosition, out short nOffset)
      {
         nPosition = (long)((ulong)nCombinedPosition >> 16);
         nOffset = (short)(nCombinedPosition & 0xFFFF);
      }
   }
}
