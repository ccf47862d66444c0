/*
 * Turns one parsed channel description into a bit-field or integer mapping channel. It checks that
 * the type name and bit length fit together and throws SafetyException for any combination it does
 * not support.
 */
using System;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
	internal static class MappingChannelFactory
	{
		internal static MappingChannel CreateMappingChannel(SafetyMappingAuxObject.ChannelSet cs, bool bIsInput, bool bSafeType, int nStructBitOffset)
		{
			// Offsets in the description are relative to the enclosing structure: a channel offset
			// of "8" in a structure at bit 32 lands at bit 40. Int32.Parse throws on text that is
			// not a number.
			int nBitOffset = Int32.Parse(cs.BitOffset) + nStructBitOffset;
			int nBitLength = Int32.Parse(cs.BitLength);

			switch (cs.Type)
			{
				case "bits":
					if (nBitLength > 0 && nBitLength <= 32)
					{
						return new BitFieldMappingChannel(nBitOffset, nBitLength, cs.Description, null, null,
							cs.Unit, bIsInput, bSafeType, false);
					}
					break;

				case "int":
					if (8 == nBitLength || 16 == nBitLength || 32 == nBitLength)
					{
						return new IntegerMappingChannel(nBitOffset, nBitLength, cs.Description,
							cs.Unit, bIsInput, bSafeType, true);
					}
					break;

				case "uint":
					if (8 == nBitLength || 16 == nBitLength || 32 == nBitLength)
					{
						return new IntegerMappingChannel(nBitOffset, nBitLength, cs.Description,
							cs.Unit, bIsInput, bSafeType, false);
					}
					break;

				case "float":
					throw new SafetyException(String.Format(StringsSafety.ErrorChannelTypeNotSupported0, "float"));

				case "struct":
					// A struct must name the logical type matching its size, for example WORD for
					// 9 to 16 bits.
					if (nBitLength > 0 && nBitLength <= 8 && cs.LogicalType.ToUpperInvariant() != SafetyTypes.stBYTE)
					{
						throw new SafetyException(String.Format(StringsSafety.ErrorLogicalTypeExpected0, SddStrings.TYPE_BYTE));
					}
					if (nBitLength > 8 && nBitLength <= 16 && cs.LogicalType.ToUpperInvariant() != SafetyTypes.stWORD)
					{
						throw new SafetyException(String.Format(StringsSafety.ErrorLogicalTypeExpected0, SddStrings.TYPE_WORD));
					}
					if (nBitLength > 16 && nBitLength <= 32 && cs.LogicalType.ToUpperInvariant() != SafetyTypes.stDWORD)
					{
						throw new SafetyException(String.Format(StringsSafety.ErrorLogicalTypeExpected0, SddStrings.TYPE_DWORD));
					}
					if (nBitLength > 0 && nBitLength <= 32)
					{
						return new BitFieldMappingChannel(nBitOffset, nBitLength, cs.Description, cs.SubDescriptions,
							cs.LogicalType, cs.Unit, bIsInput, bSafeType, false);
					}
					// Reached for lengths of zero or less, or above 32.
					throw new SafetyException(StringsSafety.ErrorTypeStructOnlySuppFor);
			}
			// Unknown type names, and bits, int or uint with an unsupported length, end here.
			throw new SafetyException(String.Format(StringsSafety.ErrorIllegalChannelType01, cs.Type, cs.BitLength));
		}
	}
}
