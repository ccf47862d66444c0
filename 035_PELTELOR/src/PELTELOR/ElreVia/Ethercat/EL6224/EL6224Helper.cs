/*
 * Packs a cycle time into one byte and unpacks it again. Bits 6-7 select a range with its own base
 * and step, and bits 0-5 count steps from that base.
 */
namespace PELTELOR.ElreVia.Ethercat.EL6224
{
	internal static class EL6224Helper
	{
		// direction of conversion: from visible value  to internal value
		public static byte ConvertCycleTimeToByte(decimal cycleTime)
		{
			byte result;
			if (cycleTime <= 6.3m)
			{
				// The cast truncates toward zero, so 0.25 gives 2.
				result = (byte)(cycleTime / 0.1m);
			}
			else if (cycleTime <= 31.6m)
			{
				// Example: 10.0 gives (10.0 - 6.4) / 0.4 = 9, and 9 | 64 = 73; decoding 73 gives 9
				// * 0.4 + 6.4 = 10.0.
				result = (byte)((cycleTime - 6.4m) / 0.4m);
                result |= 64;
			}
			else if (cycleTime <= 132.8m)
			{
				result = (byte)((cycleTime - 32.0m) / 1.6m);
				result |= 128;
			}
			else if (cycleTime <= 537.6m)
			{
				result = (byte)((cycleTime - 134.4m) / 6.4m);
				result |= 192;
			}
			else
			{
				// 0xFF decodes to 63 * 6.4 + 134.4 = 537.6, which is the top of the last range.
				result = 0xFF;
			}
			return result;
		}

		public static decimal ConvertByteToCycleTime(byte byValue)
		{
			decimal result = 0.0m;

			if ((byValue & 0xC0) == 0) // Bits 6-7: 0
			{
				result = (byValue & 0x3F) * 0.1m;
			}
			if ((byValue & 0xC0) == 64) // Bits 6-7: 1
			{
				result = (byValue & 0x3F) * 0.4m;
				result += 6.4m;
			}
			if ((byValue & 0xC0) == 128) // Bits 6-7: 2
			{
				result = (byValue & 0x3F) * 1.6m;
				result += 32.0m;
			}
			if ((byValue & 0xC0) == 192) // Bits 6-7: 3
			{
				result = (byValue & 0x3F) * 6.4m;
				result += 134.4m;
			}

			return result;
		}
	}
}
