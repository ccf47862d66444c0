/*
 * Computes two 16-bit checksums over the F-parameters held in an FParameterRecordDataInternal.
 * Both build them with ProfiSafeCRCCalculator and return its Crc16. CreateFParameterDescCRC hashes
 * each parameter's description: name, type code, bit offset, default, and the allowed range or
 * enum symbols. CreateCRC1 hashes the default values laid out as record bytes: optional WD_Time_2
 * and iPar_CRC words, then two bit-packed bytes, then source address, destination address and
 * watchdog time. The order of the AddData calls defines the result, so moving any call changes
 * every checksum.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	[ConditionalActivateMessages("AP.Safety")]
	internal static class FParameterCRC
	{
		/// <summary>
		/// Parameters are fed in a fixed order. CheckiPar, SIL and CRC length are added only when
		/// visible, and CRC seed and passivation only when their Specified flags are set. BlockID
		/// is added when visible. ParVersion, the addresses and watchdog time are always added.
		/// WD_Time_2 and iPar_CRC are added when specified, and ParCRC always comes last. Toggling
		/// a visibility or Specified flag therefore changes the result.
		/// </summary>
		internal static ushort CreateFParameterDescCRC(FParameterRecordDataInternal fparData)
		{
			ProfiSafeCRCCalculator calc = new ProfiSafeCRCCalculator(0U);
			if (fparData.CheckiPar.Visible)
			{
				FParameterCRC.AddFParamDescData<FCheckiParValue>(calc, fparData.CheckiPar);
			}
			if (fparData.Sil.Visible)
			{
				FParameterCRC.AddFParamDescData<FSILValue>(calc, fparData.Sil);
			}
			if (fparData.CrcLength.Visible)
			{
				FParameterCRC.AddFParamDescData<FCRCLengthValue>(calc, fparData.CrcLength);
			}
			if (fparData.CrcSeedSpecified)
			{
				FParameterCRC.AddFParamDescData<FCrcSeedValue>(calc, fparData.CRCSeed);
			}
			if (fparData.PassivationSpecified)
			{
				FParameterCRC.AddFParamDescData<FPassivationValue>(calc, fparData.Passivation);
			}
			if (fparData.BlockID.Visible)
			{
				FParameterCRC.AddFParamDescData(calc, fparData.BlockID);
			}
			FParameterCRC.AddFParamDescData(calc, fparData.ParVersion);
			FParameterCRC.AddFParamDescData(calc, fparData.SourceAdd);
			FParameterCRC.AddFParamDescData(calc, fparData.DestAdd);
			FParameterCRC.AddFParamDescData(calc, fparData.WdTime);
			if (fparData.WdTime2Specified)
			{
				FParameterCRC.AddFParamDescData(calc, fparData.WdTime2);
			}
			if (fparData.iParCRCSpecified)
			{
				FParameterCRC.AddFParamDescData(calc, fparData.iParCRC);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			FParameterCRC.AddFParamDescData(calc, fparData.ParCRC);
			return calc.Crc16;
		}

		/// <summary>
		/// Hashes a 16-bit range parameter as name, type code, bit offset, default, min and max.
		/// The uint overload below does the same for 32-bit parameters such as iPar_CRC.
		/// </summary>
		private static void AddFParamDescData(ProfiSafeCRCCalculator calc, RangeParameter<ushort> rangeParameter)
		{
			calc.AddData(rangeParameter.Name);
			calc.AddData(rangeParameter.Type);
			calc.AddData(rangeParameter.BitOffset);
			calc.AddData(rangeParameter.DefaultValue);
			calc.AddData(rangeParameter.Min);
			calc.AddData(rangeParameter.Max);
		}

		private static void AddFParamDescData(ProfiSafeCRCCalculator calc, RangeParameter<uint> rangeParameter)
		{
			calc.AddData(rangeParameter.Name);
			calc.AddData(rangeParameter.Type);
			calc.AddData(rangeParameter.BitOffset);
			calc.AddData(rangeParameter.DefaultValue);
			calc.AddData(rangeParameter.Min);
			calc.AddData(rangeParameter.Max);
		}

		/// <summary>
		/// Hashes name, type, bit offset and the numeric default, then the allowed values. A single
		/// allowed value is added twice, filling the places that min and max take for range
		/// parameters. Otherwise each value adds its symbol and number in sorted order, so the
		/// result does not depend on the order the values were listed in. An empty list fails the
		/// assertion below.
		/// </summary>
		private static void AddFParamDescData<T>(ProfiSafeCRCCalculator calc, AbstractEnumParameter<T> enumParameter)
		{
			calc.AddData(enumParameter.Name);
			calc.AddData(enumParameter.Type);
			calc.AddData(enumParameter.BitOffset);
			ushort defaultValue = enumParameter.GetValue(enumParameter.DefaultValue);
			calc.AddData(defaultValue);
			if (enumParameter.AllowedValues.Count == 1)
			{
				ushort value = enumParameter.GetValue(enumParameter.AllowedValues[0]);
				calc.AddData(value);
				calc.AddData(value);
				return;
			}
			ExceptionFactory.Assert(enumParameter.AllowedValues.Count > 1);
			System.Collections.Generic.List<T> sortAllowedValues = new System.Collections.Generic.List<T>();
			sortAllowedValues.AddRange(enumParameter.AllowedValues);
			// Sorting a copy leaves the parameter's own list untouched; the default comparer
			// orders enum values by their numbers.
			sortAllowedValues.Sort();
			foreach (T enumValue in sortAllowedValues)
			{
				string symbol = enumParameter.GetSymbol(enumValue);
				ushort value2 = enumParameter.GetValue(enumValue);
				// GetSymbol returns null for values it has no symbol for, so such a value stops
				// here instead of being hashed.
				ExceptionFactory.Assert(symbol != null);
				calc.AddData(symbol);
				calc.AddData(value2);
			}
		}

		/// <summary>
		/// Hashes default values as they sit in the record. When checkV26 is set and BlockID has
		/// bit value 2, WD_Time_2's default goes first, or 0 if it is hidden. iPar_CRC's 32-bit
		/// default follows when BlockID has bit value 1. checkV26 also enables the CRC seed and
		/// passivation bits below.
		/// </summary>
		internal static ushort CreateCRC1(FParameterRecordDataInternal fparData, bool checkV26)
		{
			ProfiSafeCRCCalculator calc = new ProfiSafeCRCCalculator(0U, false, true);
			if (checkV26 && FParameterRecordDataInternal.WDTime2InBlockId(fparData))
			{
				RangeParameter<ushort> wdTime = fparData.WdTime2;
				ushort value = 0;
				if (wdTime.Visible)
				{
					value = wdTime.DefaultValue;
				}
				calc.AddData(value);
			}
			if (FParameterRecordDataInternal.IParCRCInBlockId(fparData))
			{
				IRangeParameter<uint> iParCRC = fparData.iParCRC;
				uint num = 0U;
				ExceptionFactory.Assert(fparData.iParCRCSpecified);
				if (iParCRC.Visible)
				{
					num = iParCRC.DefaultValue;
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
				calc.AddData(num);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			// b packs CheckiPar, SIL and CRC length at their bit offsets, and a hidden parameter
			// contributes no bits. For example, a SIL default with number 2 at offset 2 gives
			// 0x08.
			byte b = 0;
			AbstractEnumParameter<FCheckiParValue> checkiPar = fparData.CheckiPar;
			if (checkiPar.Visible)
			{
				ushort value2 = checkiPar.GetValue(checkiPar.DefaultValue);
				b |= (byte)((int)value2 << (int)checkiPar.BitOffset);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			AbstractEnumParameter<FSILValue> sil = fparData.Sil;
			if (sil.Visible)
			{
				ushort value3 = sil.GetValue(sil.DefaultValue);
				b |= (byte)((int)value3 << (int)sil.BitOffset);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			AbstractEnumParameter<FCRCLengthValue> crcLength = fparData.CrcLength;
			if (crcLength.Visible)
			{
				ushort value4 = crcLength.GetValue(crcLength.DefaultValue);
				b |= (byte)((int)value4 << (int)crcLength.BitOffset);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			if (checkV26 && fparData.CrcSeedSpecified)
			{
				AbstractEnumParameter<FCrcSeedValue> cRCSeed = fparData.CRCSeed;
				// Only a Crc24_32 default sets the seed bit (offset 6); any other default leaves
				// it clear.
				if (cRCSeed.Visible && cRCSeed.DefaultValue == FCrcSeedValue.Crc24_32)
				{
					b |= (byte)(1 << (int)cRCSeed.BitOffset);
				}
			}
			// b2 holds passivation in bit 0, BlockID from bit 3 and ParVersion from bit 6. For
			// example, a BlockID default of 3 shifted by 3 gives 0x18.
			byte b2 = 0;
			if (checkV26 && fparData.PassivationSpecified)
			{
				AbstractEnumParameter<FPassivationValue> passivation = fparData.Passivation;
				if (passivation.Visible && passivation.DefaultValue == FPassivationValue.Channel)
				{
					b2 |= 1;
				}
			}
			RangeParameter<ushort> blockID = fparData.BlockID;
			if (blockID.Visible)
			{
				b2 |= (byte)((int)blockID.DefaultValue << (int)blockID.BitOffset);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			RangeParameter<ushort> parVersion = fparData.ParVersion;
			if (parVersion.Visible)
			{
				b2 |= (byte)((int)parVersion.DefaultValue << (int)parVersion.BitOffset);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			// The two flag bytes go in before the 16-bit addresses and watchdog time, and each
			// hidden one of those is fed as 0.
			calc.AddData(b);
			calc.AddData(b2);
			RangeParameter<ushort> sourceAdd = fparData.SourceAdd;
			ushort value5 = 0;
			if (sourceAdd.Visible)
			{
				value5 = sourceAdd.DefaultValue;
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			calc.AddData(value5);
			RangeParameter<ushort> destAdd = fparData.DestAdd;
			ushort value6 = 0;
			if (destAdd.Visible)
			{
				value6 = destAdd.DefaultValue;
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			calc.AddData(value6);
			RangeParameter<ushort> wdTime2 = fparData.WdTime;
			ushort value7 = 0;
			if (wdTime2.Visible)
			{
				value7 = wdTime2.DefaultValue;
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			calc.AddData(value7);
			return calc.Crc16;
		}
	}
}
