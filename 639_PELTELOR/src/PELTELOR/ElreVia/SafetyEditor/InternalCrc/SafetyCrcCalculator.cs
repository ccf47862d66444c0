// The safety editor's CRC calculator: the Ethernet CRC-32 its code writer, code reader and objects put on
// safety code, and that the checker recomputes word by word (the calculator the component manager hands out
// by its type guid). The CRC itself is the safety utilities' one.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyEditor.InternalCrc
{
   [TypeGuid("{20A6DD3D-FC94-471f-829D-DC1210906ACB}")]
   public class SafetyCrcCalculator : ISafetyCrcCalculator
   {
      /// <summary>A dword is taken as its four little-endian bytes, as it stands in the code.</summary>
      public uint CalculateEther32Crc(uint uiStartValue, int nData)
      {
         return CalculateEther32Crc(uiStartValue, BitConverter.GetBytes(nData));
      }

      public uint CalculateEther32Crc(uint uiStartValue, IEnumerable<byte> data)
      {
         return new PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums.SafetyCrcCalculator().CalculateEther32Crc(uiStartValue, data);
      }
   }
}
