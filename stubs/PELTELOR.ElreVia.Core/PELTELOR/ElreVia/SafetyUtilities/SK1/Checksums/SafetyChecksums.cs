// Stand-in for the platform's safety utilities (namespace PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums,
// declared by no part): the 32-bit checksums the safety converters put on a device description and on
// the file they write, the CRC-32 of the Ethernet and zip formats, handed on to the checksum stand-in's Crc32.
// Called members only.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums
{
   public class Crc32
   {
      /// <summary>The CRC-32 of byData[iStart..iEnd] (both inclusive), continued from uiCrc (0 to start).</summary>
      public uint ComputeChecksum(byte[] byData, int iStart, int iEnd, uint uiCrc)
      {
         var crc = new PELTELOR.ElreVia.Compression.Checksums.Crc32();
         crc.Value = uiCrc;
         crc.Update(byData, iStart, iEnd - iStart + 1);
         return (uint)crc.Value;
      }
   }

   public class SafetyCrcCalculator
   {
      /// <summary>The Ethernet CRC-32 of all bytes, continued from uiCrc (0 to start).</summary>
      public uint CalculateEther32Crc(uint uiCrc, IEnumerable<byte> data)
      {
         byte[] byData = data.ToArray();
         return new Crc32().ComputeChecksum(byData, 0, byData.Length - 1, uiCrc);
      }
   }
}
