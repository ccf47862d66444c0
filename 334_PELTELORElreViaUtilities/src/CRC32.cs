using System;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.Utilities
{
  internal class CRCTable
  {
    internal CRCTable()
    {
      CRC32Init();
    }
    /// <summary>
    /// The table is static, so every CRCTable instance rebuilds the same shared array.
    /// </summary>
    static uint[] CRCTab = new uint[256];

    void CRC32Init()
    {
      const uint POLYNOMIAL = 0x04C11DB7;
      uint i;
      uint j;
      uint r;

      for( i = 0; i < 256; i++ )
      {
        // Bits are reversed in and out around a most-significant-bit-first loop, producing the
        // reflected table used with the right-shift update below.
        r = Reverse( i, 8 ) << 24;
        for( j = 0; j < 8; j++ )
        {  
          if ((r & 0x80000000) != 0)
            r = (r << 1) ^ POLYNOMIAL;
          else
            r = (r << 1);
        }
        CRCTab[i] = Reverse( r, 32 );
      }      
    }

    static uint Reverse( uint uiValue, int iBits )
    {
      uint uiReversed = 0;
      for(int i=0; i < iBits; i++)
      {
        uiReversed = (uiReversed << 1) | ((uiValue >> i) & 0x1);
      }
      return uiReversed;
    }

    public uint this[long i]
    {
      get { return CRCTab[i]; }
      // Writes go to the shared static table and would change every checksum computed afterwards.
      set { CRCTab[i] = value; }
    }
  }

	/// <summary>
	/// Verwendung / Use:<br/>
	/// Erzeugen/ yield Instanz<br/>
	/// Var / Var: crc=new CRC32();<br/>
	/// anschliessend crc.Update(Array) für jedes fertige Array/ afterwards crc.Update(Array) for each array, which is alright<br/>
	/// oder crc.Update(byte) für jedes Byte/ or crc.Update(byte) for each byte<p/>
	/// Die Prüfsumme in CRCSum auslesen/ adopt the checksum in CRCSum<br/>
	/// </summary>
	public class CRC32
	{
    static readonly CRCTable _crcTable=new CRCTable();
		public CRC32()
		{
		}

    public CRC32 Clone()
    {
      // The copy carries on from the same running state, so one prefix can be finished in several
      // ways.
      return new CRC32(){ uiCRCSum=uiCRCSum};
    }
    

    /// <summary>
    /// Eine Allgemeine Funktion implementieren, die allein und direkt die komplette Prüfung durchführen kann. 
    /// Als Ergebnis soll die zu den Daten bzw. zum Text berechnete CRC-Prüfziffer geliefert werden.
    /// </summary>
    public uint Finish(byte[] bBuffer,int iSize)
    {
      Update(bBuffer,iSize);
      // The final inversion works on the result only; the running state stays un-inverted, so more
      // Update calls after Finish keep going.
      return uiCRCSum ^ 0xFFFFFFFF;
    }

    public uint Finish() { return Finish(new byte[0],0); }

    public void Update(byte[] bBuffer,int iSize)
    {
      for (int i=0; iSize-- > 0; i++)
        uiCRCSum = (uiCRCSum >> 8) ^ _crcTable[(uiCRCSum & 0xFF ^ bBuffer[i])];
    }

    public void Update(int value)
		{
      // Only the low 8 bits of value affect the result, so 0x141 acts like 0x41.
      uiCRCSum = (_crcTable[((uiCRCSum ^ value) & 0xFF)]) ^ (uiCRCSum >> 8);
		}

		/// <summary>
		/// Starting from all ones makes leading zero bytes change the result.
		/// </summary>
		uint uiCRCSum = 0xFFFFFFFF;
	}
}
