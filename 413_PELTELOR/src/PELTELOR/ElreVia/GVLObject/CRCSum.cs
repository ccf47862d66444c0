using System;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// Reflected CRC-32 state. It starts at all ones, and CRC32Finish inverts it. Each instance is
    /// meant for one checksum, because Finish leaves the state inverted.
    /// </summary>
    class CRCSum
    {
        static CRCTable _crcTable = new CRCTable();
        uint uiCRCSum = ~(uint)0;

        public CRCSum() { }

        /// <summary>
        /// Berechnet die letzten angefügten Prüfsummen und gibt sie zurück
        /// </summary>
        /// <param name="bBuffer">Buffer mit Daten über die die Prüfsumme berechnet werden soll</param>
        /// <param name="iSize">Anzahl der Bytes im Buffer</param>
        /// <returns>Neue Prüfsumme</returns>
        public uint CRC32Finish(byte[] bBuffer, int iSize)
        {
            CRC32Update(bBuffer, iSize);
            uiCRCSum ^= ~(uint)0;
            return uiCRCSum;
        }

        /// <summary>
        /// Berechnet die Prüfsumme neu
        /// </summary>
        /// <param name="bBuffer">Buffer mit Daten über die die Prüfsumme berechnet werden soll</param>
        /// <param name="iSize">Anzahl der Bytes im Buffer</param>
        public void CRC32Update(byte[] bBuffer, int iSize)
        {
            int pbus = 0;
            // Processes the first iSize bytes of bBuffer. iSize must not exceed bBuffer.Length.
            while (iSize-- > 0)
            {
                uiCRCSum = ((uiCRCSum) >> 8) ^
                           _crcTable[((uiCRCSum) & 0xFF) ^ bBuffer[pbus]];
                pbus++; 
            }
        }
    }
}
