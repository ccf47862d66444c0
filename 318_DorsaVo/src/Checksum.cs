using System.IO;

namespace DorsaVo
{
	/// <summary>
	/// CRC-32 checksum (polynomial 0xEDB88320) of files and byte blocks; a block checksum can be
	/// continued with the result of the previous block.
	/// </summary>
	public static class Checksum
	{
		private static readonly uint[] crcTable = CreateTable ();

		private static uint[] CreateTable ()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		public static uint GetCRCChecksum (FileInfo file)
		{
			return GetCRCChecksum (File.ReadAllBytes (file.FullName));
		}

		public static uint GetCRCChecksum (byte[] data)
		{
			return GetCRCChecksum (data, 0);
		}

		public static uint GetCRCChecksum (byte[] data, uint previousChecksum)
		{
			uint crc = ~previousChecksum;
			foreach (byte b in data)
				crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return ~crc;
		}
	}
}
