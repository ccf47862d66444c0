/*
 * Computes a CRC over byte arrays one bit at a time, without a lookup table, using the width,
 * polynomial, initial value, reflection flags and final XOR held in CRCCalculationSettings. The
 * struct's cm_reg field is the running register, and the struct is passed by ref from one call to
 * the next. Callers first call InitializeGenericCRC to load cm_init into the register, then call
 * ProcessGenericCRC once or more to feed data, then call GetGenericCRC to read the result.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Safety.GenericCRC
{
	/// <summary>
	/// Handles the calculation of a CRC with user specific settings
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "MaximumStructSize")]
	public struct CRCCalculationSettings
	{
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
		public int cm_width;
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
		public uint cm_poly;
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
		public uint cm_init;
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
		public int cm_refin;
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
		public int cm_refot;
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
		public int cm_backwards;
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
		public uint cm_xorot;
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
		public uint cm_reg;

		/// <summary>
		/// Copies all eight fields, including the running register, so the copy carries on from the
		/// same register state.
		/// </summary>
		public CRCCalculationSettings(CRCCalculationSettings other)
		{
			cm_width = other.cm_width;
			cm_poly = other.cm_poly;
			cm_init = other.cm_init;
			cm_refin = other.cm_refin;
			cm_refot = other.cm_refot;
			cm_backwards = other.cm_backwards;
			cm_xorot = other.cm_xorot;
			cm_reg = other.cm_reg;
		}
	}
	
	public static class GenericCRCCalculator
	{
		public static void InitializeGenericCRC(ref CRCCalculationSettings crcSettings)
		{
			InitSettings(ref crcSettings);
		}

		public static void ProcessGenericCRC(ref CRCCalculationSettings crcSettings, byte[] data)
		{
			// A nonzero cm_backwards feeds the array from its last byte to its first, so {0x01,
			// 0x02} is processed as 0x02 and then 0x01.
			if (crcSettings.cm_backwards != 0) // for headline insert byte by byte in reverse order
			{
				for (int j = data.Length; j > 0; j--)
				{
					CalculateNextByte(ref crcSettings, data[j-1]);
				}
			}
			else // for all other SA and SB datagrams insert byte by byte
			{
				for (int i = 0; i < data.Length; i++)
				{
					CalculateNextByte(ref crcSettings, data[i]);
				}
			}
		}

		/// <summary>
		/// Takes the settings by value, so reading the result leaves the caller's register
		/// unchanged and more data can still be fed afterwards.
		/// </summary>
		public static uint GetGenericCRC(CRCCalculationSettings crcSettings)
		{
			uint crc = GetCrc(crcSettings);
			return crc;
		}

		// -- private --

		private static uint CreateBitmask(int x)
		{
			// Sets only bit x; for example, x = 3 gives 0x8.
			uint bitmask = (uint)1 << x; //2 hoch?
			return bitmask;
		}

		/// <summary>
		/// Reverses the lowest bottom bits and keeps every bit above them, so Reflect(0b0001, 4)
		/// gives 0b1000. The loop reads from the copy temp, so writes into value do not affect
		/// later reads.
		/// </summary>
		private static uint Reflect(uint value, int bottom)
		{
			Debug.Assert((bottom >=0 && bottom <= 32));
			
			uint temp = value; // original value

			for (int i = 0; i < bottom; ++i, temp >>= 1)
			{
				if ((temp & 0x1) != 0)
				{
					value |= CreateBitmask(bottom - 1 - i);
				}
				else
				{
					value &= ~CreateBitmask(bottom - 1 - i);
				}
			}
			return value;
		}
		private static uint CreateWidthMask(CRCCalculationSettings crcSettings)
		{
			Debug.Assert((crcSettings.cm_width >= 0 && crcSettings.cm_width <= 32));
			// Mask of the lowest cm_width bits; a width of 16 gives 2^16 - 1 = 0xFFFF.
			uint widthMask =  (uint)((Math.Pow(2, crcSettings.cm_width)) - 1);
			return widthMask;
		}
		/// <summary>
		/// Loads cm_init into the register; without this step cm_reg keeps whatever value it
		/// already held.
		/// </summary>
		private static void InitSettings(ref CRCCalculationSettings crcSettings)
		{
			// default init value, wird hier nie gesetzt, dann muss reg immer initialisiert werden
			crcSettings.cm_reg = crcSettings.cm_init; 
		}
		
		private static uint GetCrc(CRCCalculationSettings crcSettings)
		{
			uint crc; 
			// A nonzero cm_refot reverses the lowest cm_width bits of the register before the
			// final XOR with cm_xorot.
			if (crcSettings.cm_refot != 0)
			{
				crc = crcSettings.cm_xorot ^ Reflect(crcSettings.cm_reg, crcSettings.cm_width); // final xor value
			}
			else
			{
				crc = crcSettings.cm_xorot ^ crcSettings.cm_reg; // final xor value
			}
			return crc;
		}
		/// <summary>
		/// Shifts one byte into the register, most significant bit first. The byte is XORed into
		/// the top 8 bits of the width, and then each of 8 steps shifts the register left, also
		/// XORing in cm_poly when the top bit was set.
		/// </summary>
		private static void CalculateNextByte(ref CRCCalculationSettings crcSettings, byte next)
		{
			uint temp_byte = next; //nächstes byte aus dem Array
			// Tests the register's top bit; a width of 16 gives 0x8000.
			uint buffer = CreateBitmask(crcSettings.cm_width - 1); //bitmask bis zur gewünschten Zeichenlänge
			// falls control.cm_refin == TRUE: Reflect() byte
			if (crcSettings.cm_refin != 0)
			{
				// For example, 0x01 becomes 0x80.
				temp_byte = Reflect(temp_byte, 8); //die reihenfolge der bits wird umgedreht MSB zu LSB
			}

			// XOR byte into least sig. byte of cm_reg
			crcSettings.cm_reg ^= temp_byte << (crcSettings.cm_width - 8);

			for(int i = 0; i < 8; ++i)
			{
				if((crcSettings.cm_reg & buffer) != 0)
				{
					crcSettings.cm_reg = crcSettings.cm_reg << 1 ^ crcSettings.cm_poly; // Normal XOR
				}
				else
				{
					crcSettings.cm_reg = crcSettings.cm_reg << 1;
				}
				// Masking after each shift drops the bit pushed past cm_width, which keeps the
				// register within the chosen width.
				crcSettings.cm_reg = crcSettings.cm_reg & CreateWidthMask(crcSettings);
			}
		}
	}
}
