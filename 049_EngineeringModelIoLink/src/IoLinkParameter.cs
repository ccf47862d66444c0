/*
 * Represents one IO-Link variable item, described by an optional VariableItemDescription, and
 * converts its values between user text, raw bit arrays and byte arrays according to the item's
 * data type, bit length, bit offset and string encoding. The constructor runs a per-type
 * initializer that builds ValueRanges and AllowedValueList from the description's constraints.
 * That initializer then sets either Default or SuggestedDefault, and it relies on Parse, Read and
 * the ReadULong/ReadLong helpers to build those values. Extract cuts the item's bits out of a
 * larger frame and hands them to Read. The internal GetValue and GetValueAsFilledByteArray
 * overloads turn stored raw data back into .NET values or padded byte buffers. Without a
 * description, every property falls back to octet-string type with a bit length of zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Lanrovel.Model.Device;
using Iodd.Abstractions;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
	/// <summary>
	/// Each produced IoLinkParameterValue is given this instance as its owner, so the value is
	/// always interpreted through this object's DataType and BitLength.
	/// </summary>
	public class IoLinkParameter
	{
		/// <summary>
		/// Holds the only source of type, length, offset, encoding and constraints; every property
		/// reads through it, and a null here drives all properties to their fallbacks.
		/// </summary>
		private readonly VariableItemDescription relatedVariableItemDescription;

		#region Constructor and Initialization

		/// <param name="variableItemDescription"> If no description is available, use null</param>
		public IoLinkParameter(IoLinkParameterAddress address, VariableItemDescription variableItemDescription = null)
		{
			// Address is stored before Initialize runs, though none of the initializers shown read
			// it.
			this.Address = address;
			this.relatedVariableItemDescription = variableItemDescription;
			if (variableItemDescription != null)
			{
				// Records the bit length of the whole enclosing variable, separate from BitLength,
				// which covers only this item; it stays null when no description is given.
				this.BitLengthOfCompleteVariable =
					variableItemDescription.EnclosingVariableDescription.BitLength;
			}

			// Must run last, because the initializers call Parse and Read, which depend on the
			// description field assigned above.
			Initialize();
		}

		/// <summary>
		/// Parsing of the string rest resulting from user input processing is done in the context of the active data type.
		/// </summary>
		/// <param name="text">Raw data source</param>
		/// <param name="cultureInfo">Optional Culture Info</param>
		/// <returns>IoLinkParameterValue if text could be parsed or else null</returns>
		public IoLinkParameterValue Parse(string text, CultureInfo cultureInfo = null)
		{
			// Any exception from the parsing helpers or conversions, for example an overflow in
			// Convert.ToUInt32, is caught below and turned into a null result.
			try
			{
				switch (DataType)
				{
					case VariableItemDescription.VariableItemDataType.BooleanT:
					{
						var parsedBool = IoddVariableValueParsing.ParseBoolean(text);
						var boolBitArray = new BitArray(1);
						boolBitArray[0] = parsedBool;
						return GetIoLinkParameterValue(boolBitArray);
					}

					case VariableItemDescription.VariableItemDataType.UIntegerT:
					{
						// The unsigned value is expanded to its full native width, and the loop
						// below checks that it fits into BitLength bits.
						var parsedUInt = IoddVariableValueParsing.ParseUnsignedInteger(text, cultureInfo);
						var uIntBitArray = new BitArray(BitConverter.GetBytes(parsedUInt));
						var value = new BitArray(BitLength);
						for (var i = 0; i < uIntBitArray.Length; i++)
						{
							// Bits below BitLength are copied. Any set bit at or above BitLength
							// means the number does not fit, so null is returned. With BitLength
							// 8, 200 fits, but 300 (0x12C) has bit 8 set and is rejected.
							if (i < BitLength)
							{
								value[i] = uIntBitArray[i];
							}
							else
							{
								if (uIntBitArray[i])
								{
									return null;
								}
							}
						}

						return GetIoLinkParameterValue(value);
					}

					case VariableItemDescription.VariableItemDataType.IntegerT:
					{
						var parsedInt = IoddVariableValueParsing.ParseInteger(text, cultureInfo);
						if (parsedInt >= 0)
						{
							var intBitArray = new BitArray(BitConverter.GetBytes(parsedInt));
							var value = new BitArray(BitLength);
							for (var i = 0; i < intBitArray.Length; i++)
							{
								// For non-negative values, the top bit (BitLength-1) is the sign
								// position and must stay clear. With BitLength 8, 127 is accepted,
								// but 128 sets bit 7 and returns null.
								if (i < BitLength - 1)
								{
									value[i] = intBitArray[i];
								}
								else
								{
									if (intBitArray[i])
									{
										return null;
									}
								}
							}

							return GetIoLinkParameterValue(value);
						}
						else
						{
							var intBitArray = new BitArray(BitConverter.GetBytes(parsedInt));
							var highestBit = -1;
							// Scans down from the most significant bit to find the highest zero
							// bit; everything above it is sign-extension ones that can be dropped.
							for (var i = intBitArray.Length - 1; i >= 0; i--)
							{
								if (!intBitArray[i])
								{
									highestBit = i;
									break;
								}
							}

							// leadingBits is the number of significant bits below the run of ones.
							// With BitLength 8, -128 (…10000000) gives highestBit 6 and
							// leadingBits 7, which is allowed. -129 (…01111111) gives leadingBits
							// 8, which exceeds 7 and returns null.
							var leadingBits = highestBit + 1;
							if (leadingBits > (BitLength - 1))
							{
								return null;
							}

							var value = new BitArray(BitLength);
							// Copies the significant bits, including the first sign one at index
							// leadingBits, and fills every higher bit with ones, which keeps
							// two's-complement sign extension within BitLength. For -1, highestBit
							// is -1 and all bits end up set.
							for (var i = 0; i < value.Length; i++)
							{
								if (i <= leadingBits)
								{
									value[i] = intBitArray[i];
								}
								else
								{
									value[i] = true;
								}
							}

							return GetIoLinkParameterValue(value);
						}
					}

					case VariableItemDescription.VariableItemDataType.Float32T:
					{
						var parsedFloat = IoddVariableValueParsing.ParseFloat32(text, cultureInfo);
						// The float's bytes are passed on as produced by BitConverter, with no
						// length check against BitLength.
						return GetIoLinkParameterValue(BitConverter.GetBytes(parsedFloat));
					}

					case VariableItemDescription.VariableItemDataType.StringT:
					{
						byte[] value = null;
						if (string.IsNullOrEmpty(text))
						{
							// Empty or null text becomes a zero-filled buffer of BitLength/8
							// bytes, which GetValue later reads back as an empty string.
							value = new byte[BitLength / 8];
						}
						else if (Encoding == VariableItemDescription.StringEncoding.UTF8)
						{
							value = System.Text.Encoding.UTF8.GetBytes(text);
						}
						else if (Encoding == VariableItemDescription.StringEncoding.ASCII)
						{
							value = System.Text.Encoding.ASCII.GetBytes(text);
						}

						// Reached only when Encoding is neither UTF8 nor ASCII.
						if (value == null)
						{
							return null;
						}

						var fillValue = new byte[BitLength / 8];
						// Shorter encodings are zero-padded up to BitLength/8 bytes. Longer ones
						// pass through at their own length, because no truncation happens here.
						if (value.Length < fillValue.Length)
						{
							for (var i = 0; i < fillValue.Length; i++)
							{
								if (i < value.Length)
								{
									fillValue[i] = value[i];
								}
								else
								{
									fillValue[i] = 0;
								}
							}

							value = fillValue;
						}

						return GetIoLinkParameterValue(value);
					}

					case VariableItemDescription.VariableItemDataType.OctetStringT:
					{
						var parsedOctetString = IoddVariableValueParsing.ParseOctetString(text, cultureInfo);
						return GetIoLinkParameterValue(parsedOctetString);
					}

					case VariableItemDescription.VariableItemDataType.TimeT:
					{
						var parsedTime = IoddVariableValueParsing.ParseTime(text);
						// Times before 1984-01-01 are rejected. That date is also where GetValue
						// switches epochs, so encode and decode agree.
						if (parsedTime < DateTime_1984_01_01)
						{
							return null;
						}

						// Seconds are counted from 1900-01-01 up to 2036-02-07, and from
						// 2036-02-07 afterwards, so the 32-bit seconds field wraps into a second
						// era instead of overflowing.
						var timeSpan = parsedTime.Subtract(
							parsedTime <= DateTime_2036_02_07 ? DateTime_1900_01_01 : DateTime_2036_02_07);
						var secondsPart = BitConverter.GetBytes(Convert.ToUInt32(Math.Truncate(timeSpan.TotalSeconds)));
						// The millisecond part is scaled to a 32-bit binary fraction of a second.
						// For example, 500 ms gives 0.5 / 2^-32 = 2147483648.
						var fractionalSecondPart =
							BitConverter.GetBytes(Convert.ToUInt32(((Convert.ToDouble(parsedTime.Millisecond) / 1000) /
							                                        FractionalSecondPortion)));
						// The layout is bytes 0–3 for the fraction and bytes 4–7 for the seconds.
						// GetValue(byte[]) reads the same layout back.
						var value = new byte[8];
						secondsPart.CopyTo(value, 4);
						fractionalSecondPart.CopyTo(value, 0);
						return GetIoLinkParameterValue(value);
					}

					case VariableItemDescription.VariableItemDataType.TimeSpanT:
					{
						var parsedTimeSpan = IoddVariableValueParsing.ParseTimeSpan(text, cultureInfo);
						// A time span is stored as a signed 64-bit count of 2^-32-second steps.
						// One second gives 4294967296.
						var bytes =
							BitConverter.GetBytes(
								Convert.ToInt64((parsedTimeSpan.TotalSeconds / FractionalSecondPortion)));
						return GetIoLinkParameterValue(bytes);
					}

					default:
						return null;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Parsing of the bit-array resulting from process data or index access will be done in the context of the active data type.
		/// </summary>
		/// <param name="bitArray">Raw data source</param>
		/// <returns>IoLinkParameterValue if text could be parsed or else null</returns>
		public IoLinkParameterValue Read(BitArray bitArray)
		{
			// Read works on a bit array already cut to this item, as produced by Extract or the
			// ReadULong/ReadLong helpers. Null or empty input gives null.
			if ((bitArray == null) || (bitArray.Length == 0))
			{
				return null;
			}

			switch (DataType)
			{
				case VariableItemDescription.VariableItemDataType.BooleanT:
				{
					var boolBitArray = new BitArray(1);
					boolBitArray[0] = bitArray[0];
					return GetIoLinkParameterValue(boolBitArray);
				}

				case VariableItemDescription.VariableItemDataType.UIntegerT:
				case VariableItemDescription.VariableItemDataType.IntegerT:
				{
					// Integers are copied bit for bit into a BitLength-wide array, and missing
					// high bits become zero. The array is not sign-extended here;
					// GetValueAsFilledByteArray does that later.
					var value = new BitArray(BitLength);
					for (var i = 0; i < BitLength; i++)
					{
						if (i < bitArray.Length)
						{
							value[i] = bitArray[i];
						}
						else
						{
							value[i] = false;
						}
					}

					return GetIoLinkParameterValue(value);
				}

				case VariableItemDescription.VariableItemDataType.Float32T:
				case VariableItemDescription.VariableItemDataType.TimeT:
				case VariableItemDescription.VariableItemDataType.TimeSpanT:
				{
					// Float, time and time-span bits are first normalized to BitLength bits and
					// then packed into BitLength/8 bytes, matching the byte layout Parse produces.
					var value = new BitArray(BitLength);
					for (var i = 0; i < BitLength; i++)
					{
						if (i < bitArray.Length)
						{
							value[i] = bitArray[i];
						}
						else
						{
							value[i] = false;
						}
					}

					var rawValue = new byte[BitLength / 8];
					value.CopyTo(rawValue, 0);
					return GetIoLinkParameterValue(rawValue);
				}

				case VariableItemDescription.VariableItemDataType.StringT:
				{
					// The string bytes are taken from the length of the passed array, not from
					// BitLength, and are passed through ChangeByteOrder before padding.
					var rawBits = new byte[bitArray.Length / 8];
					bitArray.CopyTo(rawBits, 0);
					var rawValue = IoLinkParameterCommunicationFrame.ChangeByteOrder(rawBits);
					var fillValue = new byte[BitLength / 8];
					// As in Parse, shorter strings are zero-padded to BitLength/8 bytes and longer
					// ones are kept whole.
					if (rawValue.Length < fillValue.Length)
					{
						for (var i = 0; i < fillValue.Length; i++)
						{
							if (i < rawValue.Length)
							{
								fillValue[i] = rawValue[i];
							}
							else
							{
								fillValue[i] = 0;
							}
						}

						rawValue = fillValue;
					}

					return GetIoLinkParameterValue(rawValue);
				}

				case VariableItemDescription.VariableItemDataType.OctetStringT:
				{
					// Octet strings keep exactly the bytes of the passed bits, with no padding to
					// BitLength.
					var rawBits = new byte[bitArray.Length / 8];
					bitArray.CopyTo(rawBits, 0);
					return GetIoLinkParameterValue(rawBits);
				}

				default:
					return null;
			}
		}

		/// <summary>
		/// Parsing of encoded message part resulting from process data or other Index Contents will be done in the context of the active data type.
		/// </summary>
		/// <param name="bitArray">Raw data source</param>
		/// <returns>IoLinkParameterValue if message could be parsed or else null</returns>
		public IoLinkParameterValue Extract(BitArray bitArray)
		{
			if (bitArray == null)
			{
				return null;
			}

			// For every type except strings, the whole window BitOffset..BitOffset+BitLength-1
			// must lie inside the frame, otherwise null is returned. With BitOffset 8 and
			// BitLength 16, bits 8 through 23 are taken and the frame needs at least 24 bits.
			if (DataType != VariableItemDescription.VariableItemDataType.StringT)
			{
				if (bitArray.Length < this.BitOffset + BitLength)
				{
					return null;
				}

				var valueBitArray = new BitArray(BitLength);
				for (int i = BitOffset; i < BitOffset + BitLength; i++)
				{
					valueBitArray[i - BitOffset] = bitArray[i];
				}

				return Read(valueBitArray);
			}
			else
			{
				// Strings tolerate a short frame, and bits beyond its end are read as zero. Zero
				// bytes later mark the string's end in GetValue.
				var valueBitArray = new BitArray(BitLength);
				for (var i = BitOffset; i < BitOffset + BitLength; i++)
				{
					if (i < bitArray.Length)
					{
						valueBitArray[i - BitOffset] = bitArray[i];
					}
					else
					{
						valueBitArray[i - BitOffset] = false;
					}
				}

				return Read(valueBitArray);
			}
		}

		/// <summary>
		/// If possible regarding constraints, returns the closest matching value relative to the passed ioLinkParameterValue.
		/// </summary>
		public IoLinkParameterValue GetValueConstraintsPendant(IoLinkParameterValue ioLinkParameterValue)
		{
			// Looks only for an entry in AllowedValueList that Identical matches. Every other
			// input, including one that lies inside a ValueRanges entry, yields null.
			if (AllowedValueList != null)
			{
				foreach (var valueListEntry in AllowedValueList.Values)
				{
					if (valueListEntry.Identical(ioLinkParameterValue))
					{
						return valueListEntry;
					}
				}
			}

			if (ValueRanges == null)
			{
				return null;
			}

			return null;
		}

		/// <summary>
		/// Decodes the bit-based types to typed .NET values. Booleans come from bit 0, and integers
		/// come from the widened buffer built by GetValueAsFilledByteArray.
		/// </summary>
		internal object GetValue(BitArray rawValueAsBitArray)
		{
			if ((rawValueAsBitArray == null) || (rawValueAsBitArray.Length == 0))
			{
				return null;
			}

			if (BitLength == 0)
			{
				return null;
			}

			switch (DataType)
			{
				case VariableItemDescription.VariableItemDataType.BooleanT:
					return rawValueAsBitArray[0];

				case VariableItemDescription.VariableItemDataType.UIntegerT:
					var rawUIntegerValue = GetValueAsFilledByteArray(rawValueAsBitArray);
					if (rawUIntegerValue == null)
					{
						return null;
					}

					// The filled buffer is always 1, 2, 4 or 8 bytes long, so the result type is
					// byte, ushort, uint or ulong. BitLength 12, for example, yields a ushort.
					switch (rawUIntegerValue.Length)
					{
						case 1:
							return rawUIntegerValue[0];
						case 2:
							return BitConverter.ToUInt16(rawUIntegerValue, 0);
						case 4:
							return BitConverter.ToUInt32(rawUIntegerValue, 0);
						default:
							return BitConverter.ToUInt64(rawUIntegerValue, 0);
					}

				case VariableItemDescription.VariableItemDataType.IntegerT:
					var rawIntegerValue = GetValueAsFilledByteArray(rawValueAsBitArray);
					if (rawIntegerValue == null)
					{
						return null;
					}

					switch (rawIntegerValue.Length)
					{
						case 1:
							// The single byte is reinterpreted as sbyte, so 0xFF becomes -1.
							return (SByte) rawIntegerValue[0];
						case 2:
							return BitConverter.ToInt16(rawIntegerValue, 0);
						case 4:
							return BitConverter.ToInt32(rawIntegerValue, 0);
						default:
							return BitConverter.ToInt64(rawIntegerValue, 0);
					}

				// These types carry byte data and are decoded by GetValue(byte[]) instead.
				case VariableItemDescription.VariableItemDataType.Float32T:
				case VariableItemDescription.VariableItemDataType.OctetStringT:
				case VariableItemDescription.VariableItemDataType.TimeT:
				case VariableItemDescription.VariableItemDataType.TimeSpanT:
				default:
					return null;
			}
		}

		/// <summary>
		/// Widens a BitLength-bit integer to the next size of 8, 16, 32 or 64 bits. The local
		/// byteLength actually holds that bit count and is divided by 8 only when the bytes are
		/// produced.
		/// </summary>
		internal byte[] GetValueAsFilledByteArray(BitArray rawValueAsBitArray)
		{
			switch (DataType)
			{
				case VariableItemDescription.VariableItemDataType.UIntegerT:
				{
					int byteLength;
					if (BitLength <= 8)
					{
						byteLength = 8;
					}
					else if (BitLength <= 16)
					{
						byteLength = 16;
					}
					else if (BitLength <= 32)
					{
						byteLength = 32;
					}
					else
					{
						byteLength = 64;
					}

					var value = new BitArray(byteLength);
					for (var i = 0; i < byteLength; i++)
					{
						if (i < BitLength)
						{
							// Unsigned values are zero-extended. With BitLength 12, bits 12 to 15
							// are zero.
							value[i] = rawValueAsBitArray[i];
						}
						else
						{
							value[i] = false;
						}
					}

					var rawBytes = new byte[byteLength / 8];
					value.CopyTo(rawBytes, 0);
					return rawBytes;
				}
				case VariableItemDescription.VariableItemDataType.IntegerT:
				{
					int byteLength;
					if (BitLength <= 8)
					{
						byteLength = 8;
					}
					else if (BitLength <= 16)
					{
						byteLength = 16;
					}
					else if (BitLength <= 32)
					{
						byteLength = 32;
					}
					else
					{
						byteLength = 64;
					}

					var value = new BitArray(byteLength);
					// The sign is taken from the last bit of the passed array. When it is clear,
					// the value is zero-extended like an unsigned one.
					if (!rawValueAsBitArray[rawValueAsBitArray.Length - 1])
					{
						for (var i = 0; i < byteLength; i++)
						{
							if (i < BitLength)
							{
								value[i] = rawValueAsBitArray[i];
							}
							else
							{
								value[i] = false;
							}
						}
					}
					else
					{
						// When it is negative, every bit from BitLength up to the top of the
						// widened buffer is set, and the topmost bit is forced to one. With
						// BitLength 12 and bit 11 set, bits 12 to 15 become ones, so ToInt16
						// yields the same negative value.
						for (var i = 0; i < byteLength; i++)
						{
							if (i == (byteLength - 1))
							{
								value[i] = true;
							}
							else
							{
								if (i < BitLength)
								{
									value[i] = rawValueAsBitArray[i];
								}
								else
								{
									value[i] = true;
								}
							}
						}
					}

					var rawBytes = new byte[byteLength / 8];
					value.CopyTo(rawBytes, 0);
					return rawBytes;
				}

				case VariableItemDescription.VariableItemDataType.BooleanT:
					// A boolean widens to one byte, either 0 or 0xFF.
					if (!rawValueAsBitArray[0])
					{
						return new byte[] {0};
					}
					else
					{
						return new byte[] {0xFF};
					}

				case VariableItemDescription.VariableItemDataType.Float32T:
				case VariableItemDescription.VariableItemDataType.OctetStringT:
				case VariableItemDescription.VariableItemDataType.TimeT:
				case VariableItemDescription.VariableItemDataType.TimeSpanT:
				default:
					return null;
			}
		}

		/// <summary>
		/// Decodes the byte-based types. Boolean and integer types return null here because they
		/// are handled by the BitArray overload.
		/// </summary>
		internal object GetValue(byte[] data)
		{
			if(data == null)
			{
				return null;
			}

			if (BitLength == 0)
			{
				return null;
			}

			switch (DataType)
			{
				case VariableItemDescription.VariableItemDataType.StringT:
					int stringLength = 0;
					// The first zero byte ends the string, and bytes after it are ignored. An
					// all-zero or empty buffer yields string.Empty.
					for (int i = 0; i <= (data.Length - 1); i++)
					{
						if (data[i] == 0)
						{
							// Byte value 0 (zero) indicates the end of the string
							break;
						}

						stringLength++;
					}

					if (stringLength == 0)
					{
						return string.Empty;
					}

					var value = new byte[stringLength];
					for (int i = 0; i <= (data.Length - 1); i++)
					{
						if (data[i] == 0)
						{
							// Byte value 0 (zero) indicates the end of the string
							break;
						}

						value[i] = data[i];
					}

					// Any encoding other than UTF8 is decoded as ASCII.
					if (Encoding == VariableItemDescription.StringEncoding.UTF8)
					{
						var resultUTF8 = new char[System.Text.Encoding.UTF8.GetCharCount(value, 0, value.Length)];
						System.Text.Encoding.UTF8.GetChars(value, 0, value.Length, resultUTF8, 0);
						return new string(resultUTF8);
					}
					else
					{
						var resultASCII = new char[System.Text.Encoding.ASCII.GetCharCount(value, 0, value.Length)];
						System.Text.Encoding.ASCII.GetChars(value, 0, value.Length, resultASCII, 0);
						return new string(resultASCII);
					}


				case VariableItemDescription.VariableItemDataType.OctetStringT:
					return data;

				case VariableItemDescription.VariableItemDataType.BooleanT:
				case VariableItemDescription.VariableItemDataType.UIntegerT:
				case VariableItemDescription.VariableItemDataType.IntegerT:
					return null;

				case VariableItemDescription.VariableItemDataType.Float32T:
					// Reads the first four bytes as a float and ignores any further bytes.
					return BitConverter.ToSingle(data, 0);

				case VariableItemDescription.VariableItemDataType.TimeT:
					// Exactly 8 bytes are required, matching the layout Parse writes: fraction in
					// bytes 0–3, seconds in bytes 4–7.
					if (8 != data.Length)
					{
						return null;
					}

					var secondsPartTime = new byte[4];
					var fractionalSecondPartTime = new byte[4];

					for (var i = 0; i < 8; i++)
					{
						if (i <= 3)
						{
							fractionalSecondPartTime[i] = data[i];
						}
						else
						{
							secondsPartTime[i - 4] = data[i];
						}
					}

					var secondsTime = BitConverter.ToUInt32(secondsPartTime, 0);
					// Reverses the epoch choice from Parse. Second counts below
					// DateTimeValue_1984_01_01 are added to 2036-02-07, and all others to
					// 1900-01-01.
					var dateTimeFromEpoch = secondsTime < DateTimeValue_1984_01_01
						? DateTime_2036_02_07.AddSeconds(secondsTime)
						: DateTime_1900_01_01.AddSeconds(secondsTime);
					var fractionalSeconds = BitConverter.ToUInt32(fractionalSecondPartTime, 0);
					// Adds the fraction back in 2^-32-second steps. A value of 2147483648 adds
					// half a second.
					var dateTimeValue = dateTimeFromEpoch.AddSeconds(fractionalSeconds * FractionalSecondPortion);
					return dateTimeValue;

				case VariableItemDescription.VariableItemDataType.TimeSpanT:
					if (8 != data.Length)
					{
						return null;
					}

					var timeSpanMilliseconds = BitConverter.ToInt64(data, 0);
					// Converts the signed count of 2^-32-second steps back to seconds. A value of
					// 4294967296 gives a span of one second.
					var timeSpanValue = TimeSpan.FromSeconds(timeSpanMilliseconds * FractionalSecondPortion);
					return timeSpanValue;

				default:
					return null;
			}
		}

		/// <summary>
		/// Produces the byte buffer sent for byte-based types. Strings go through ChangeByteOrder,
		/// and integers and booleans yield null because they are built from bits instead.
		/// </summary>
		internal byte[] GetValueAsFilledByteArray(byte[] rawValueAsByteArray, bool doNotFillStrings = false)
		{
			switch (DataType)
			{
				case VariableItemDescription.VariableItemDataType.StringT:
					// With doNotFillStrings set, the string keeps its own length and only the byte
					// order is changed.
					if (doNotFillStrings)
					{
						return IoLinkParameterCommunicationFrame.ChangeByteOrder(rawValueAsByteArray);
					}

					// Otherwise the string is cut or zero-padded to exactly BitLength/8 bytes.
					// Unlike Parse, longer input is truncated here.
					var fillValue = new byte[BitLength / 8];
					for (var i = 0; i < fillValue.Length; i++)
					{
						if (i < rawValueAsByteArray.Length)
						{
							fillValue[i] = rawValueAsByteArray[i];
						}
						else
						{
							fillValue[i] = 0;
						}
					}

					return IoLinkParameterCommunicationFrame.ChangeByteOrder(fillValue);

				case VariableItemDescription.VariableItemDataType.Float32T:
				case VariableItemDescription.VariableItemDataType.OctetStringT:
				case VariableItemDescription.VariableItemDataType.TimeT:
				case VariableItemDescription.VariableItemDataType.TimeSpanT:
					return rawValueAsByteArray;

				case VariableItemDescription.VariableItemDataType.BooleanT:
				case VariableItemDescription.VariableItemDataType.UIntegerT:
				case VariableItemDescription.VariableItemDataType.IntegerT:
				default:
					return null;
			}
		}

		#region Private Helper

		/// <summary>
		/// Packs an unsigned value into 1, 2, 4 or 8 bytes, chosen from BitLength, and passes the
		/// bits to Read. Convert throws OverflowException when the value exceeds that width.
		/// </summary>
		internal IoLinkParameterValue ReadULong(ulong uLongValue)
		{
		//	Uint8_T, UInt16, UInt32, Uint64
			BitArray bitArray;
			if (BitLength <= 8)
			{
				bitArray =
					new BitArray(
						new byte[] {Convert.ToByte(uLongValue)});
			}
			else if (BitLength <= 16)
			{
				bitArray = new BitArray(BitConverter.GetBytes(Convert.ToUInt16(uLongValue)));
			}
			else if (BitLength <= 32)
			{
				bitArray = new BitArray(BitConverter.GetBytes(Convert.ToUInt32(uLongValue)));
			}
			else
			{
				bitArray = new BitArray(BitConverter.GetBytes(uLongValue));
			}

			return Read(bitArray);
		}

		internal IoLinkParameterValue ReadLong(long longValue)
		{
			//	Int8_T, Int16, Int32, Int64
			BitArray bitArray;
			if (BitLength <= 8)
			{
				// Converts to sbyte first and then casts to byte, so negative values keep their
				// two's-complement bit pattern. -1 becomes 0xFF.
				bitArray = new BitArray(new byte[] { (byte)Convert.ToSByte(longValue) });
			}
			else if (BitLength <= 16)
			{
				bitArray = new BitArray(BitConverter.GetBytes(Convert.ToInt16(longValue)));
			}
			else if (BitLength <= 32)
			{
				bitArray = new BitArray(BitConverter.GetBytes(Convert.ToInt32(longValue)));
			}
			else
			{
				// Values wider than 32 bits use all eight bytes, and Read then trims them to
				// BitLength bits.
				bitArray = new BitArray(BitConverter.GetBytes(longValue));
			}

			return Read(bitArray);
		}

		#endregion

		#endregion

		#region Private Helper

		private IoLinkParameterValue GetIoLinkParameterValue(BitArray data)
		{
			return new IoLinkParameterValue(this, data);
		}

		private IoLinkParameterValue GetIoLinkParameterValue(byte[] data)
		{
			return new IoLinkParameterValue(this, data);
		}

		#endregion

		#region Instance Initialization

		/// <summary>
		/// Every exception from the initializers is swallowed, including the one for an unknown
		/// data type. A failed initializer can therefore leave ValueRanges, AllowedValueList,
		/// Default and SuggestedDefault partly or entirely unset without the constructor throwing.
		/// </summary>
		private void Initialize()
		{
			try
			{
				switch (DataType)
				{
					case VariableItemDescription.VariableItemDataType.BooleanT:
						InitializeBoolean();
						break;

					case VariableItemDescription.VariableItemDataType.UIntegerT:
						InitializeUnsignedInteger();
						break;

					case VariableItemDescription.VariableItemDataType.IntegerT:
						InitializeInteger();
						break;

					case VariableItemDescription.VariableItemDataType.Float32T:
						InitializeFloat32();
						break;

					case VariableItemDescription.VariableItemDataType.StringT:
						InitializeString();
						break;

					case VariableItemDescription.VariableItemDataType.OctetStringT:
						InitializeOctetString();
						break;

					case VariableItemDescription.VariableItemDataType.TimeT:
						InitializeTime();
						break;

					case VariableItemDescription.VariableItemDataType.TimeSpanT:
						InitializeTimeSpan();
						break;

					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			catch
			{

			}
		}

		private void InitializeBoolean()
		{
			// Both booleans are built through Parse so they have the same 1-bit form that later
			// comparisons with Identical expect.
			var @false = Parse("0");
			var @true = Parse("1");
			if (relatedVariableItemDescription?.ValueConstraints?.SingleValues != null)
			{
				foreach (var singleValue in relatedVariableItemDescription.ValueConstraints.SingleValues)
				{
					// Only single values whose Value is a bool can rename the true or false entry.
					// Later entries for the same value overwrite earlier names.
					if (singleValue.Value is bool)
					{
						bool value = (bool) singleValue.Value;
						if (value)
						{
							@true.Name = singleValue.Name;
						}
						else
						{
							@false.Name = singleValue.Name;
						}
					}
				}
			}

			// The list is keyed by bool and always holds exactly these two entries.
			this.AllowedValueList = new()
			{
				{false, @false},
				{true, @true},
			};

			if (relatedVariableItemDescription?.DefaultValue != null)
			{
				var parsedDefault = Parse(relatedVariableItemDescription.DefaultValue);
				// Any default that is not identical to true becomes false.
				if (parsedDefault.Identical(@true))
				{
					Default = @true;
				}
				else
				{
					Default = @false;
				}
			}
			else
			{
				SuggestedDefault = new IoLinkParameterValue(@false);
			}
		}

		private void InitializeUnsignedInteger()
		{
			// Computes the largest value that fits, 2^BitLength - 1. BitLength 8 gives 255. At
			// BitLength 64 the product wraps to 0 in an unchecked context, and the subtraction
			// then yields ulong.MaxValue.
			ulong magnitude = 1;
			for (var i = 1; i <= BitLength; i++)
			{
				magnitude *= 2;
			}

			magnitude -= 1;

			ulong smallestValueFromConstraint = magnitude;
			IoLinkParameterValue lowestValue = null;

			if (relatedVariableItemDescription?.ValueConstraints?.ValueRanges != null)
			{
				foreach (var par in relatedVariableItemDescription.ValueConstraints.ValueRanges)
				{
					// A range is kept only when both bounds are ulong and both fit within
					// magnitude. Other ranges are skipped without notice.
					if (par.LowerValue != null && par.UpperValue != null)
					{
						if (par.LowerValue is ulong lower)
						{
							if (par.UpperValue is ulong upper)
							{
								if ((lower <= magnitude) && (upper <= magnitude))
								{
									var addMe = new IoLinkParameterValueRange(this, name: par.Name, lower, upper);
									if (ValueRanges == null) { ValueRanges = new(); }
									ValueRanges.Add(addMe);
									// Tracks the smallest lower bound seen across ranges and
									// single values. Its value object becomes the SuggestedDefault
									// when no valid default exists.
									if (lower < smallestValueFromConstraint)
									{
										smallestValueFromConstraint = lower;
										lowestValue = addMe.LowerValue;
									}
								}
							}
						}
					}
				}
			}

			if (relatedVariableItemDescription?.ValueConstraints?.SingleValues != null)
			{
				foreach (var singleValue in relatedVariableItemDescription.ValueConstraints.SingleValues)
				{
					if (singleValue.Value is ulong)
					{
						ulong val = (ulong) singleValue.Value;
						if (val <= magnitude)
						{
							if (AllowedValueList == null)
							{
								AllowedValueList = new();
							}

							var addMe = ReadULong(val);
							addMe.Name = singleValue.Name;
							// Entries are keyed by their ulong value, so a later duplicate
							// replaces the earlier one and its name.
							AllowedValueList[val] = addMe;
							if (val < smallestValueFromConstraint)
							{
								smallestValueFromConstraint = val;
								lowestValue = addMe;
							}
						}
					}
				}
			}

			// With no usable constraint at all, a single range covering 0..magnitude is created so
			// that IsSimpleValueRange holds.
			if ((ValueRanges == null) && (AllowedValueList == null))
			{
				var addMe = new IoLinkParameterValueRange(this, name: null, 0, magnitude, true);
				ValueRanges = new() {addMe};
				lowestValue = addMe.LowerValue;
			}

			IoLinkParameterValue newDefault = null;
			if (relatedVariableItemDescription?.DefaultValue != null)
			{
				var parsedDefault = Parse(relatedVariableItemDescription.DefaultValue);
				// The default is parsed twice: once as a raw number for the range check, and once
				// as a value object that is stored.
				var rawDefault = IoddVariableValueParsing.ParseUnsignedInteger(relatedVariableItemDescription.DefaultValue);
				if (ValueRanges != null)
				{
					foreach (var range in ValueRanges)
					{
						if (range.IsValidValue(rawDefault))
						{
							newDefault = parsedDefault;
							break;
						}
					}
				}

				// The allowed-value list is consulted only when no range accepted the default. A
				// match there copies that entry's name onto the stored default.
				if (newDefault == null && AllowedValueList != null)
				{
					foreach (var value in AllowedValueList.Values)
					{
						if (value.Identical(parsedDefault))
						{
							newDefault = parsedDefault;
							newDefault.Name = value.Name;
							break;
						}
					}
				}
			}

			if (newDefault != null)
			{
				Default = newDefault;
			}
			else
			{
				// Reached when the description has no default or the default fits no constraint.
				SuggestedDefault = new IoLinkParameterValue(lowestValue);
			}
		}

		private void InitializeInteger()
		{
			long lowerBoundary = long.MinValue;
			long upperBoundary = long.MaxValue;
			// Bounds are -2^(BitLength-1) through 2^(BitLength-1)-1, so BitLength 8 gives
			// -128..127. A 64-bit item keeps the full long range.
			if (64 > BitLength)
			{
				long magnitude = 1;
				for (var i = 1; i <= (BitLength - 1); i++)
				{
					magnitude *= 2;
				}

				lowerBoundary = -magnitude;
				upperBoundary = magnitude - 1;
			}

			var smallestValueFromConstraint = upperBoundary;
			IoLinkParameterValue lowestValue = null;

			if (relatedVariableItemDescription?.ValueConstraints?.ValueRanges != null)
			{
				foreach (var par in relatedVariableItemDescription.ValueConstraints.ValueRanges)
				{
					if (par.LowerValue != null && par.UpperValue != null)
					{
						if (par.LowerValue is long lower)
						{
							if (par.UpperValue is long upper)
							{
								// A range is kept only when both bounds lie within the signed
								// limits computed above.
								if ((lower <= upperBoundary) && (upper <= upperBoundary) && (lower >= lowerBoundary) &&
								    (upper >= lowerBoundary))
								{
									var addMe = new IoLinkParameterValueRange(this, name: par.Name, lower, upper);
									if (ValueRanges == null) { ValueRanges = new(); }
									ValueRanges.Add(addMe);
									if (lower < smallestValueFromConstraint)
									{
										smallestValueFromConstraint = lower;
										lowestValue = addMe.LowerValue;
									}
								}
							}
						}
					}
				}
			}

			if (relatedVariableItemDescription?.ValueConstraints?.SingleValues != null)
			{
				foreach (var singleValue in relatedVariableItemDescription.ValueConstraints.SingleValues)
				{
					if (singleValue.Value is long)
					{
						var val = (long) singleValue.Value;
						// Single values outside the signed limits are ignored.
						if (val <= upperBoundary && val >= lowerBoundary)
						{
							if (AllowedValueList == null) { AllowedValueList = new(); }
							var addMe = ReadLong(val);
							addMe.Name = singleValue.Name;
							AllowedValueList[val] = addMe;
							if (val < smallestValueFromConstraint)
							{
								smallestValueFromConstraint = val;
								lowestValue = addMe;
							}
						}
					}
				}
			}

			if ((ValueRanges == null) && (AllowedValueList == null))
			{
				var addMe = new IoLinkParameterValueRange(this, name: null, lowerBoundary, upperBoundary, true);
				ValueRanges = new() {addMe};
				lowestValue = addMe.LowerValue;
			}

			IoLinkParameterValue newDefault = null;
			if (relatedVariableItemDescription?.DefaultValue != null)
			{
				var parsedDefault = Parse(relatedVariableItemDescription.DefaultValue);
				var rawDefault = IoddVariableValueParsing.ParseInteger(relatedVariableItemDescription.DefaultValue);
				if (ValueRanges != null)
				{
					foreach (var range in ValueRanges)
					{
						if (range.IsValidValue(rawDefault))
						{
							newDefault = parsedDefault;
							break;
						}
					}
				}

				if (newDefault == null && AllowedValueList != null)
				{
					foreach (var value in AllowedValueList.Values)
					{
						if (value.Identical(parsedDefault))
						{
							newDefault = parsedDefault;
							newDefault.Name = value.Name;
							break;
						}
					}
				}
			}

			if (newDefault != null)
			{
				Default = newDefault;
			}
			else
			{
				SuggestedDefault = new IoLinkParameterValue(lowestValue);
			}
		}

		/// <summary>
		/// Float constraints are not checked against any bit-length limit. Every float range and
		/// single value is accepted.
		/// </summary>
		private void InitializeFloat32()
		{
			var smallestValueFromConstraint = float.MaxValue;
			IoLinkParameterValue lowestValue = null;

			if (relatedVariableItemDescription?.ValueConstraints?.ValueRanges != null)
			{
				foreach (var par in relatedVariableItemDescription.ValueConstraints.ValueRanges)
				{
					if (par.LowerValue != null && par.UpperValue != null)
					{
						if (par.LowerValue is float lower)
						{
							if (par.UpperValue is float upper)
							{
								var addMe = new IoLinkParameterValueRange(this, name: par.Name, lower, upper);
								if (ValueRanges == null) { ValueRanges = new(); }
								ValueRanges.Add(addMe);
								if (lower < smallestValueFromConstraint)
								{
									smallestValueFromConstraint = lower;
									lowestValue = addMe.LowerValue;
								}
							}
						}
					}
				}
			}

			if (relatedVariableItemDescription?.ValueConstraints?.SingleValues != null)
			{
				foreach (var singleValue in relatedVariableItemDescription.ValueConstraints.SingleValues)
				{
					if (singleValue.Value is float)
					{
						var val = (float) singleValue.Value;
						if (AllowedValueList == null)
						{
							AllowedValueList = new();
						}

						// The single value is packed from its own four bytes through Read, so its
						// bits match what Parse produces for the same float.
						var addMe = Read(new BitArray(BitConverter.GetBytes(val)));
						addMe.Name = singleValue.Name;
						AllowedValueList[val] = addMe;
						if (val < smallestValueFromConstraint)
						{
							smallestValueFromConstraint = val;
							lowestValue = addMe;
						}
					}
				}
			}

			if ((ValueRanges == null) && (AllowedValueList == null))
			{
				// With no constraints, the fallback range spans the whole finite float range.
				var addMe = new IoLinkParameterValueRange(this, name: null, float.MinValue, float.MaxValue, true);
				ValueRanges = new() {addMe};
				lowestValue = addMe.LowerValue;
			}

			IoLinkParameterValue newDefault = null;
			if (relatedVariableItemDescription?.DefaultValue != null)
			{
				var parsedDefault = Parse(relatedVariableItemDescription.DefaultValue);
				var rawDefault = IoddVariableValueParsing.ParseFloat32(relatedVariableItemDescription.DefaultValue);
				if (ValueRanges != null)
				{
					foreach (var range in ValueRanges)
					{
						if (range.IsValidValue(rawDefault))
						{
							newDefault = parsedDefault;
							break;
						}
					}
				}

				if (newDefault == null && AllowedValueList != null)
				{
					foreach (var value in AllowedValueList.Values)
					{
						if (value.Identical(parsedDefault))
						{
							newDefault = parsedDefault;
							newDefault.Name = value.Name;
							break;
						}
					}
				}
			}

			if (newDefault != null)
			{
				Default = newDefault;
			}
			else
			{
				SuggestedDefault = new IoLinkParameterValue(lowestValue);
			}
		}

		private void InitializeString()
		{
			if (relatedVariableItemDescription?.DefaultValue != null)
			{
				// String, octet-string, time and time-span items carry no ranges or allowed lists;
				// only a default or suggested default is set.
				Default = Parse(relatedVariableItemDescription.DefaultValue);
			}
			else
			{
				// Parsing the empty string yields a zero-filled buffer of BitLength/8 bytes.
				SuggestedDefault = Parse(string.Empty);
			}
		}

		private void InitializeOctetString()
		{
			if (relatedVariableItemDescription?.DefaultValue != null)
			{
				Default = Parse(relatedVariableItemDescription.DefaultValue);
			}
			else
			{
				// An empty byte array, so octet strings without a default suggest no content.
				SuggestedDefault = GetIoLinkParameterValue(new byte[]{});
			}
		}

		private void InitializeTime()
		{
			if (relatedVariableItemDescription?.DefaultValue != null)
			{
				Default = Parse(relatedVariableItemDescription.DefaultValue);
			}
			else
			{
				// The earliest instant Parse accepts for time values.
				SuggestedDefault = Parse("1984-01-01");
			}
		}

		private void InitializeTimeSpan()
		{
			if (relatedVariableItemDescription?.DefaultValue != null)
			{
				Default = Parse(relatedVariableItemDescription.DefaultValue);
			}
			else
			{
				// PT0S is the ISO 8601 form of a zero-length duration.
				SuggestedDefault = Parse("PT0S");
			}
		}
		

		#endregion

		#region Public Helper

		public static DateTime DateTime_1900_01_01 = new DateTime(1900, 1, 1);
		public static DateTime DateTime_1984_01_01 = new DateTime(1984, 1, 1);
		/// <summary>
		/// Threshold on the raw seconds field used by GetValue(byte[]) to choose between the 1900
		/// and 2036 epochs.
		/// </summary>
		public static uint DateTimeValue_1984_01_01 = 2650752000;
		public static DateTime DateTime_2036_02_07 = new DateTime(2036, 2, 7);

		/// <summary>
		/// The size in seconds of one step of a 32-bit binary fraction, 2^-32. Time and time-span
		/// encoding divide by it, and decoding multiplies by it.
		/// </summary>
		public static double FractionalSecondPortion = 1 / Math.Pow(2, 32);

		#region Public Properties

		public VariableItemDescription.VariableItemDataType DataType
		{
			// Without a description, every value is handled as an octet string.
			get { return relatedVariableItemDescription?.DataType ?? VariableItemDescription.VariableItemDataType.OctetStringT; }
		}

		/// <summary>
		/// Set only in the constructor and only when a description is present; otherwise it stays
		/// null.
		/// </summary>
		public int? BitLengthOfCompleteVariable { get; }

		public int BitLength
		{
			// Zero without a description. GetValue returns null for any input in that case.
			get { return relatedVariableItemDescription?.BitLength ?? 0; }
		}

		/// <summary>
		/// The bit position of this item within the frame passed to Extract. It defaults to 0, so
		/// the item is read from the start of the frame.
		/// </summary>
		public int BitOffset
		{
			get { return relatedVariableItemDescription?.BitOffset ?? 0; }
		}

		public VariableItemDescription.StringEncoding Encoding
		{
			// ASCII is also the fallback for decoding in GetValue(byte[]), whatever encoding is
			// set.
			get { return relatedVariableItemDescription?.Encoding ?? VariableItemDescription.StringEncoding.ASCII; }
		}

		public bool DirectAccessToSubIndexSupported
		{
			get { return relatedVariableItemDescription.EnclosingVariableDescription.SubIndexAccessSupported; }
		}

		public string Name
		{
			get
			{
				if (relatedVariableItemDescription == null)
				{
					return string.Empty;
				}

				string groupName = string.Empty;

				// Items of arrays or structures of arrays get the enclosing variable's name and ":
				// " as a prefix, giving names such as "Group: Item".
				if (relatedVariableItemDescription.EnclosingVariableDescription.StructureType ==
				    VariableDescription.VariableStructureType.StructureOfArrays ||
				    relatedVariableItemDescription.EnclosingVariableDescription.StructureType ==
				    VariableDescription.VariableStructureType.Array)
				{
					if (relatedVariableItemDescription.EnclosingVariableDescription?.Name != null)
					{
						groupName = relatedVariableItemDescription.EnclosingVariableDescription.Name + ": ";
					}
				}

				return groupName + relatedVariableItemDescription?.Name;
			}
		}

		public IoLinkParameterAddress Address { get; }

		/// <summary>
		/// Set only when the description carries a default that the initializer accepts. In that
		/// case SuggestedDefault stays null.
		/// </summary>
		public IoLinkParameterValue Default { get; private set; }

		/// <summary>
		/// Set when no accepted default exists. It holds the lowest constrained value for numeric
		/// types and a neutral value for the other types.
		/// </summary>
		public IoLinkParameterValue SuggestedDefault { get; private set; }

		/// <summary>
		/// Null when no range constraint applies. Numeric types that have neither ranges nor single
		/// values get one full-width range.
		/// </summary>
		public List<IoLinkParameterValueRange> ValueRanges { get; private set; }

		/// <summary>
		/// Keys are the raw constraint values, typed as bool, ulong, long or float depending on
		/// DataType.
		/// </summary>
		public Dictionary<object, IoLinkParameterValue> AllowedValueList { get; private set; }

		public bool IsSimpleValueRange
		{
			// True when exactly one range and no allowed-value list exist, which includes the
			// full-width fallback range.
			get { return ValueRanges != null && 1 == ValueRanges.Count && AllowedValueList == null; }
		}

		public bool IsSimpleAllowedValueList
		{
			// True when only single values constrain the item. Booleans always satisfy this,
			// because they get a two-entry list and no ranges.
			get { return ValueRanges == null && AllowedValueList != null; }
		}

		public VariableDescription.AccessRights AccessRights
		{
			get { return relatedVariableItemDescription.Access; }
		}

		public string Description
		{
			get { return relatedVariableItemDescription?.Description; }
		}

		public bool? ModifiesOtherVariables
		{
			get { return relatedVariableItemDescription?.ModifiesOtherVariables; }
		}

		#endregion

		#endregion
	}
}
