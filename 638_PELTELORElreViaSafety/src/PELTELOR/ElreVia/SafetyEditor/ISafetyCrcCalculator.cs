using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyEditor
{
    /// <summary>
    /// Provides specialized CRC encoding.
    /// </summary>
    [ReleasedInterface]
    public interface ISafetyCrcCalculator
    {
        /// <summary>
        /// Calculates standard EtherCAT CRC32 checksums.
        /// </summary>
        /// <param name="uiStartValue">Actual value.</param>
        /// <param name="nData">Bit value.</param>
        /// <returns>CRC32 checksum</returns>
        UInt32 CalculateEther32Crc(UInt32 uiStartValue, System.Int32 nData);

        /// <summary>
        /// Calculates EtherCAT CRC32 checksums for n bytes.
        /// </summary>
        /// <param name="uiStartValue">Actual crc value</param>
        /// <param name="data">List of bytes to be examined</param>
        /// <returns>CRC32 checksum</returns>
        UInt32 CalculateEther32Crc(UInt32 uiStartValue, IEnumerable<byte> data);
    }
}
