/*
 * Device9400C2Handler reacts to command values written to code 2, subcode 0 by setting or clearing
 * single bits in the status words at codes 150 and 155. Values 31 and 32 set and clear bit 11 of
 * code 155; values 41 and 42 set and clear bit 7 of code 150. It returns null in every case.
 */
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering.Parameter.Contracts.Model;

using System;
using System.Collections;

namespace Lanrovel.Adapters.Communication.Simulation.WriteHandlers
{
	public class Device9400C2Handler : WriteHandler
	{
		public override object HandleWrite(Lanrovel.Adapters.Communication.Simulation.SimulatedDevice device, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterId parameterId, object newValue)
		{
			CodeId paraID = parameterId as CodeId;
			if (paraID != null && paraID.Code == 0x2 && paraID.SubCode == 0)
			{
				// This is an unboxing cast, so the written value must be boxed as exactly UInt32
				// or an InvalidCastException is thrown.
				UInt32 value = (UInt32)newValue;
				switch (value)
				{
					case 31:
						SetStatusWord2Bit(device, 11, true); // Response 1 = 1: TB on; Response 1 = 0: TB off
						break;
					case 32:
						SetStatusWord2Bit(device, 11, false); // Response 1 = 1: TB on; Response 1 = 0: TB off
						break;
					case 41:
						SetStatusWordBit(device, 7, true); // Enable servo controller = 1;
						break;
					case 42:
						SetStatusWordBit(device, 7, false); // Enable servo controller = 0;
						break;
				}
			}
			return null;
		}

		private static void SetStatusWordBit(Lanrovel.Adapters.Communication.Simulation.SimulatedDevice device, Int32 bitNumber, Boolean bitValue)
		{
			CodeId statusWordCodeId = new CodeId(150, 0);
			// The stored value must be a boxed UInt16.
			UInt16 statusWord = (UInt16)device.GetParameterValue(statusWordCodeId);
			// BitArray numbers bits from the lowest bit of the first byte, so on a little-endian
			// machine bit 7 is 0x0080 and bit 11 is 0x0800.
			BitArray ba = new BitArray(BitConverter.GetBytes(statusWord));
			ba.Set(bitNumber, bitValue);
			byte[] outputArray = new byte[2];
			ba.CopyTo(outputArray, 0);
			statusWord = BitConverter.ToUInt16(outputArray, 0);
			device.SetParameterValue(statusWordCodeId, statusWord);
		}

		private static void SetStatusWord2Bit(Lanrovel.Adapters.Communication.Simulation.SimulatedDevice device, Int32 bitNumber, Boolean bitValue)
		{
			CodeId statusWord2CodeId = new CodeId(155, 0);
			UInt16 statusWord = (UInt16)device.GetParameterValue(statusWord2CodeId);
			BitArray ba = new BitArray(BitConverter.GetBytes(statusWord));
			ba.Set(bitNumber, bitValue);
			byte[] outputArray = new byte[2];
			ba.CopyTo(outputArray, 0);
			statusWord = BitConverter.ToUInt16(outputArray, 0);
			device.SetParameterValue(statusWord2CodeId, statusWord);
		}
	}
}
