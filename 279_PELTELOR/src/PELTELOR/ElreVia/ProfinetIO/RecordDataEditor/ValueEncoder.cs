/*
 * Converts values to and from the big-endian byte layouts of ProfinetIO record data. Instance
 * methods read and write one record buffer at the offsets, bit positions and types a ValueRef
 * describes. Static methods take or return standalone byte arrays, and the instance writers pass
 * their results on to WriteBytes. GetBytes yields machine byte order, and callers reverse it on
 * little-endian hosts; DecodeNumber reverses the bytes back before BitConverter reads them. Dates,
 * time differences, value-status pairs, timestamps and several string layouts each have matching
 * encode and decode methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;


namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	internal class ValueEncoder
	{

		/// <summary>
		/// The constructor stores the caller's array itself, so every write changes that array in
		/// place.
		/// </summary>
		private byte[] data;

		internal ValueEncoder(byte[] data)
		{
			this.data = data;
		}

		/// <summary>
		/// A ValueRef that is not numeric is ignored. For a bit field, a value that cannot convert
		/// to UInt16 (for example -1 or 70000) is dropped without writing. A failed TryGetBytes
		/// conversion also leaves the buffer unchanged.
		/// </summary>
		internal void WriteNumber(ValueRef dataRef, IConvertible conv)
		{
			byte[] bytes = null;

			if (dataRef.IsNumeric)
			{
				if (dataRef.IsBitfield)
				{
					UInt16 uint16;
					try
					{
						uint16 = Convert.ToUInt16(conv);
					}
					catch (Exception)
					{
						return;
					}
					WriteBitArea(dataRef.ByteOffset, dataRef.BitOffset, dataRef.BitLength, uint16);
				}
				else
				{
					if (TryGetBytes(dataRef, conv, out bytes))
					{
						// For example, a 4-byte value at offset 10 in a 12-byte buffer ends at 14
						// and throws before anything is copied.
						if (dataRef.ByteOffset + bytes.Length > data.Length)
						{
							throw new ArgumentOutOfRangeException("lOffset", dataRef.ByteOffset, "Offset + size has to be smaller than size of data");
						}
						if (BitConverter.IsLittleEndian)
						{
							Array.Reverse(bytes);
						}
						Array.Copy(bytes, 0, data, dataRef.ByteOffset, bytes.Length);
					}
				}
			}
		}

		/// <summary>
		/// Copies the bytes that cover the field, sets its bits through a BitArray, and copies them
		/// back, so other bits in those bytes are kept. Bit 0 is the lowest bit of the byte at
		/// byteOffset. For example, bitOffset 6 with bitLength 4 covers (6+4-1)/8+1 = 2 bytes:
		/// value bits 0 and 1 land in bits 6 and 7 of the first byte, and value bits 2 and 3 land
		/// in bits 0 and 1 of the next byte.
		/// </summary>
		internal void WriteBitArea(UInt32 byteOffset, byte bitOffset, int bitLength, UInt16 value)
		{
			var byteTemp = BitConverter.GetBytes(value);
			Array.Reverse(byteTemp);

			int bytesCount = ((bitOffset + bitLength - 1) / 8) + 1;
			var firstBytes = new byte[bytesCount];
			Array.Copy(data, byteOffset, firstBytes, 0, bytesCount);
			var bits = new BitArray(firstBytes);

			// Only the lowest bitLength bits of value are written.
			for (int i = 0; i < bitLength; i++)
			{
				bool bit = (((value >> i) & 1) == 1);
				bits.Set(bitOffset + i, bit);
			}

			bits.CopyTo(data, (int)byteOffset);
		}


		/// <summary>
		/// The whole of valueBytes is copied at the offset, whatever length the ValueRef gives.
		/// </summary>
		internal void WriteBytes(ValueRef dataRef, byte[] valueBytes)
		{
			Array.Copy(valueBytes, 0, data, dataRef.ByteOffset, valueBytes.Length);
		}

		public byte[] ReadBytes(ValueRef dataRef)
		{
			byte[] valueBytes = new byte[dataRef.Length];
			Array.Copy(data, dataRef.ByteOffset, valueBytes, 0, dataRef.Length);
			return valueBytes;
		}

		public byte[] ReadBytes(UInt32 byteOffset, UInt16 length)
		{
			byte[] valueBytes = new byte[length];
			Array.Copy(data, byteOffset, valueBytes, 0, length);
			return valueBytes;
		}

		/// <summary>
		/// Convert.ChangeType converts to the ValueRef's type, and any exception, such as 300 into
		/// a Byte, gives false with null. On success the bytes are still in machine order, so the
		/// caller must reverse them.
		/// </summary>
		internal bool TryGetBytes(ValueRef dataRef, IConvertible conv, out byte[] outBytes)
		{
			if (dataRef.IsNumeric)
			{
				var typeCode = dataRef.TypeCode;
				try
				{

					var newConv = Convert.ChangeType(conv, typeCode);
					if (newConv is IConvertible)
					{
						var convertible = newConv as IConvertible;
						outBytes = GetBytes(convertible);
						return true;
					}

				}
				catch (Exception)
				{

				}
			}
			outBytes = null;
			return false;
		}

		/// <summary>
		/// Returns big-endian bytes, for example UInt16 0x1234 as {0x12, 0x34}. Besides the types
		/// CheckIsNumeric accepts, it also accepts the listed _S types and
		/// TimeStampDifferenceShort. An unaccepted type or a failed conversion returns null.
		/// </summary>
		internal static byte[] EncodeNumber(PNDataType dataType, IConvertible conv)
		{
			if (PNDataTypeConverter.CheckIsNumeric(dataType) || dataType == PNDataType.Unsigned16_S || dataType == PNDataType.Integer16_S || dataType == PNDataType.Unsigned8_S || dataType == PNDataType.TimeStampDifferenceShort)
			{
				TypeCode typeCode = PNDataTypeConverter.GetTypeCode(dataType);
				try
				{

					var newConv = Convert.ChangeType(conv, typeCode);
					if (newConv is IConvertible)
					{
						var convertible = newConv as IConvertible;

						byte[] valueTemp = GetBytes(convertible);
						if (BitConverter.IsLittleEndian)
						{
							Array.Reverse(valueTemp);
						}
						return valueTemp;
					}

				}
				catch (Exception)
				{

				}
			}
			return null;
		}

		/// <summary>
		/// Byte order follows BitConverter on the host. Types outside the listed numeric ones, such
		/// as Decimal, Boolean or String, give an empty array, so a write with that result copies
		/// nothing.
		/// </summary>
		internal static byte[] GetBytes(IConvertible conv)
		{
			var typeCode = conv.GetTypeCode();
			switch (typeCode)
			{
				case TypeCode.Byte:
					return new byte[] { (byte)conv };
				case TypeCode.SByte:
					var s = (sbyte)conv;
					var b = (byte)s;
					return new byte[] { b };

				case TypeCode.Int16:

					return BitConverter.GetBytes((Int16)conv);

				case TypeCode.UInt16:

					return BitConverter.GetBytes((UInt16)conv);

				case TypeCode.Int32:


					return BitConverter.GetBytes((Int32)conv);

				case TypeCode.UInt32:

					return BitConverter.GetBytes((UInt32)conv);

				case TypeCode.Int64:

					return BitConverter.GetBytes((Int64)conv);

				case TypeCode.UInt64:

					return BitConverter.GetBytes((UInt64)conv);

				case TypeCode.Single:

					return BitConverter.GetBytes((Single)conv);

				case TypeCode.Double:

					return BitConverter.GetBytes((Double)conv);

				default:
					return new byte[0];
			}
		}

		public IConvertible ReadNumber(ValueRef dataRef)
		{
			// Sums the set bits from BitOffset upward, each weighted by its position in the field.
			// For example, with BitOffset 6 and BitLength 4, if bits 6 and 9 are set the result is
			// 1 + 8 = 9. The result is always a ushort.
			if (dataRef.IsBitfield)
			{
				int bytesCount = ((dataRef.BitOffset + dataRef.BitLength - 1) / 8) + 1;
				var firstBytes = new byte[bytesCount];
				Array.Copy(data, dataRef.ByteOffset, firstBytes, 0, bytesCount);

				var bits = new BitArray(firstBytes);
				ushort value = 0;
				for (int i = dataRef.BitOffset; i < dataRef.BitLength + dataRef.BitOffset; i++)
				{
					if (bits.Get(i))
					{
						value += (ushort)(1 << (i - dataRef.BitOffset));
					}
				}
				return value;
			}
			else
			{
				return ReadNumber(dataRef.TypeCode, (int)dataRef.ByteOffset);
			}
		}

		/// <summary>
		/// The byte count comes from ValueRef.GetByteLength for the type code. Decoding works on a
		/// copy, so the reversal in DecodeNumber never touches the record buffer.
		/// </summary>
		internal IConvertible ReadNumber(TypeCode typeCode, int startIndex)
		{
			int len = ValueRef.GetByteLength(typeCode);

			byte[] value = new byte[len];
			Array.Copy(this.data, startIndex, value, 0, len);

			return DecodeNumber(typeCode, value);
		}

		/// <summary>
		/// Reverses the array in place, which turns the big-endian record bytes into the order
		/// BitConverter reads on a little-endian host. Any type code not listed throws.
		/// </summary>
		private static IConvertible DecodeNumber(TypeCode typeCode, byte[] value)
		{
			Array.Reverse(value);
			int startIndex = 0;
			switch (typeCode)
			{
				case TypeCode.Byte:
					return value[startIndex];
				case TypeCode.SByte:
					return (sbyte)value[startIndex];
				case TypeCode.Int16:
					return BitConverter.ToInt16(value, startIndex);
				case TypeCode.UInt16:
					return BitConverter.ToUInt16(value, startIndex);
				case TypeCode.Int32:
					return BitConverter.ToInt32(value, startIndex);
				case TypeCode.UInt32:
					return BitConverter.ToUInt32(value, startIndex);
				case TypeCode.Int64:
					return BitConverter.ToInt64(value, startIndex);
				case TypeCode.UInt64:
					return BitConverter.ToUInt64(value, startIndex);
				case TypeCode.Single:
					return BitConverter.ToSingle(value, startIndex);
				case TypeCode.Double:
					return BitConverter.ToDouble(value, startIndex);
				default:
					throw new Exception("fhdwsjhf");
			}
		}

		/// <summary>
		/// Each date type has a fixed width: 7, 4, 6 or 8 bytes from the ValueRef's offset.
		/// </summary>
		public DateTime ReadDate(ValueRef dataRef)
		{
			byte[] date = null;
			switch (dataRef.DataType)
			{
				case PNDataType.BinaryDate:
					date = this.ReadBytes(dataRef.ByteOffset, 7);
					return DecodeDate(date);

				case PNDataType.TimeOfDaywithoutdateindication:
					date = this.ReadBytes(dataRef.ByteOffset, 4);
					return DecodeTimeOfDaywithoutdate(date);

				case PNDataType.TimeOfDaywithdateindication:

					date = this.ReadBytes(dataRef.ByteOffset, 6);
					return DecodeTimeOfDaywithdate(date);

				case PNDataType.NetworkTime:

					date = this.ReadBytes(dataRef.ByteOffset, 8);
					return DecodeNetworkTime(date);

				default:
					throw new Exception("no date!");
			}
		}

		/// <summary>
		/// The first four bytes hold milliseconds and the next two hold days since 1984-01-01. For
		/// example, days 1 and ms 3,600,000 give 1984-01-02 01:00.
		/// </summary>
		private DateTime DecodeTimeOfDaywithdate(byte[] bytes)
		{
			var byteData = new ByteData(bytes, TargetByteOrder.BigEndian);
			uint ms = byteData.ReadUInt32();
			ushort days = byteData.ReadUInt16();
			DateTime date = new DateTime(1984, 1, 1);
			date = date.AddDays(days);
			date = date.AddMilliseconds(ms);
			return date;
		}

		/// <summary>
		/// Adds the four-byte millisecond count to 1753-01-01. For a count below one day, only the
		/// time of day carries information.
		/// </summary>
		private DateTime DecodeTimeOfDaywithoutdate(byte[] bytes)
		{
			var byteData = new ByteData(bytes, TargetByteOrder.BigEndian);
			uint ms = byteData.ReadUInt32();
			DateTime date = new DateTime(1753, 1, 1);
			date = date.AddMilliseconds(ms);
			return date;
		}

		private DateTime DecodeDate(byte[] bytes)
		{
			BinaryDate binaryDate = BinaryDate.Decode(bytes);
			return binaryDate.ToDateTime();
		}

		/// <summary>
		/// The first four bytes hold seconds and the next four hold a fraction of 4294967295 parts
		/// of a second, converted at 10,000,000 ticks per second. For example, a fraction of
		/// 2147483648 gives 5,000,000 ticks, which is 0.5 s. Seconds below 2650752000 are counted
		/// from 2036-02-07 06:28:16 and the rest from 1900-01-01, which matches the two ranges in
		/// EncodeNetworkTime.
		/// </summary>
		private DateTime DecodeNetworkTime(byte[] bytes)
		{
			var byteData = new ByteData(bytes, TargetByteOrder.BigEndian);
			uint seconds = byteData.ReadUInt32();
			uint fraction = byteData.ReadUInt32();
			DateTime date = new DateTime(1900, 1, 1);

			if (seconds < Convert.ToUInt32(2650752000))
			{
				date = new DateTime(2036, 2, 7, 6, 28, 16);
			}

			date = date.AddSeconds(Convert.ToDouble(seconds));
			
			const uint shift = 10000000;
			Int64 tickFromFraction = ((Int64)fraction * shift) / 4294967295;
			date = date.AddTicks(tickFromFraction);
			return date;
		}

		internal byte[] ReadBytes(UInt32 offset, UInt32 length)
		{
			byte[] valueBytes = new byte[length];
			Array.Copy(data, offset, valueBytes, 0, length);
			return valueBytes;
		}

		/// <summary>
		/// A type that GetDateBytes does not handle yields null, which then reaches WriteBytes.
		/// </summary>
		internal void WriteDate(DataRef dataRef, DateTime date)
		{
			var dateBytes = GetDateBytes(dataRef.DataType, date);
			this.WriteBytes(dataRef, dateBytes);
		}

		internal static byte[] GetDateBytes(PNDataType dataType, DateTime date)
		{
			switch (dataType)
			{
				case PNDataType.BinaryDate:
					return EncodeDate(date);

				case PNDataType.TimeOfDaywithoutdateindication:
					return EncodeTimeOfDaywithoutdate(date);

				case PNDataType.TimeOfDaywithdateindication:
					return EncodeTimeOfDaywithdate(date);

				case PNDataType.NetworkTime:
					return EncodeNetworkTime(date);
			}
			return null;
		}

		/// <summary>
		/// Milliseconds since midnight as four big-endian bytes; for example, 13:30 gives
		/// 48,600,000.
		/// </summary>
		private static byte[] EncodeTimeOfDaywithoutdate(DateTime date)
		{
			TimeSpan timeSpan = date.TimeOfDay;
			uint ms = Convert.ToUInt32(timeSpan.TotalMilliseconds);
			var bytes = ValueEncoder.GetBytes(ms);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			return bytes;
		}

		internal static byte[] EncodeUnsigned8Unsigned8(Unsigned8Unsigned8 u8u8)
		{
			byte[] rc = new byte[2];
			rc[0] = u8u8.Value;
			rc[1] = u8u8.Status;
			return rc;
		}

		/// <summary>
		/// Returns null unless exactly two bytes are given: the value byte, then the status byte.
		/// </summary>
		internal static Unsigned8Unsigned8 DecodeUnsigned8Unsigned8(byte[] encodedBytes)
		{
			if (encodedBytes != null && encodedBytes.Length == 2)
			{
				Unsigned8Unsigned8 u8u8 = new Unsigned8Unsigned8();
				u8u8.Value = encodedBytes[0];
				u8u8.Status = encodedBytes[1];
				return u8u8;
			}
			return null;
		}

		/// <summary>
		/// Bytes 0 to 3 hold the big-endian float from EncodeNumber and byte 4 holds the status.
		/// </summary>
		internal static byte[] EncodeFloat32Unsigned8(Float32Unsigned8 f32u8)
		{
			byte[] rc = new byte[5];
			byte[] bytesFloat32 = EncodeNumber(PNDataType.Float32, f32u8.Value);
			bytesFloat32.CopyTo(rc, 0);
			rc[4] = f32u8.Status;
			return rc;
		}

		/// <summary>
		/// Returns null unless exactly five bytes are given. The float bytes are copied first, so
		/// DecodeNumber reverses the copy and encodedBytes stays unchanged.
		/// </summary>
		internal static Float32Unsigned8 DecodeFloat32Unsigned8(byte[] encodedBytes)
		{
			if (encodedBytes != null && encodedBytes.Length == 5)
			{
				Float32Unsigned8 f32u8 = new Float32Unsigned8();
				byte[] bytesFloat32 = new byte[4];
				Array.Copy(encodedBytes, 0, bytesFloat32, 0, 4);
				IConvertible conv = DecodeNumber(TypeCode.Single, bytesFloat32);
				if (conv is float)
				{
					f32u8.Value = (float)conv;
					f32u8.Status = encodedBytes[4];
					return f32u8;
				}
			}
			return null;
		}

		/// <summary>
		/// The first two bytes of Value come first, then the status byte;
		/// DecodeOctetString2Unsigned8 needs exactly these three bytes.
		/// </summary>
		internal static byte[] EncodeOctetString2Unsigned8(OctetString2Unsigned8 octetStringU8)
		{
			byte[] rc = new byte[3];
			rc[0] = octetStringU8.Value[0];
			rc[1] = octetStringU8.Value[1];
			rc[2] = octetStringU8.Status;
			return rc;
		}

		internal static OctetString2Unsigned8 DecodeOctetString2Unsigned8(byte[] encodedBytes)
		{
			if (encodedBytes != null && encodedBytes.Length == 3)
			{
				OctetString2Unsigned8 octetStringU8 = new OctetString2Unsigned8();
				octetStringU8.Value = new byte[2];
				octetStringU8.Value[0] = encodedBytes[0];
				octetStringU8.Value[1] = encodedBytes[1];
				octetStringU8.Status = encodedBytes[2];
				return octetStringU8;
			}
			return null;
		}

		/// <summary>
		/// Six bytes: milliseconds since midnight, then whole days since 1984-01-01 as a UInt16.
		/// For example, 1984-01-03 12:00 gives 43,200,000 ms and floor(2.5) = 2 days. A date before
		/// 1984 gives negative days, and Convert.ToUInt32 throws.
		/// </summary>
		private static byte[] EncodeTimeOfDaywithdate(DateTime date)
		{
			byte[] ms = EncodeTimeOfDaywithoutdate(date);

			TimeSpan timeSpan = date - new DateTime(1984, 1, 1, 0, 0, 0,0);
			uint days = Convert.ToUInt32(Math.Floor(timeSpan.TotalDays));
			var bytes = ValueEncoder.GetBytes((UInt16)days);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}


			var treceBytesList = new List<byte>();
			treceBytesList.AddRange(ms);
			treceBytesList.AddRange(bytes);
			return treceBytesList.ToArray();
		}

		internal static byte[] EncodeDate(DateTime date)
		{
			var binaryDate = new BinaryDate(date);
			return binaryDate.Encode();
		}

		/// <summary>
		/// A date on or after 2036-02-07 06:28:16 is encoded as an offset from that point, and an
		/// earlier date as an offset from 1900-01-01. A date before 1900 throws. DecodeNetworkTime
		/// applies the same two starting points.
		/// </summary>
		internal static byte[] EncodeNetworkTime(DateTime date)
		{
			var startTime = new DateTime(1900, 1, 1);
			var endTime = new DateTime(2036, 2, 7, 6, 28, 16);

			if (date.CompareTo(endTime) >= 0)
			{
				var span = date - endTime;
				return EncodeNetworkTimeDifference(span);
			}
			else if (date.CompareTo(startTime) >= 0)
			{
				var span = date - startTime;
				return EncodeNetworkTimeDifference(span);
			}
			throw new Exception("Invalid NetworkTime: " + date.ToString());
		}

		internal void WriteTimeSpan(DataRef dataRef, TimeSpan timeSpan)
		{
			var timeSpanBytes = GetTimeSpanBytes(dataRef.DataType, timeSpan);
			this.WriteBytes(dataRef, timeSpanBytes);
		}

		/// <summary>
		/// Returns null for any type not listed, as GetDateBytes does.
		/// </summary>
		internal static byte[] GetTimeSpanBytes(PNDataType dataType, TimeSpan timeSpan)
		{
			switch (dataType)
			{
				case PNDataType.TimeDifferencewithdateindication:
					return EncodeTimeDifferencewithdateindication(timeSpan);

				case PNDataType.TimeDifferencewithoutdateindication:
					return EncodeTimeDifferencewithoutdateindication(timeSpan);


				case PNDataType.NetworkTimeDifference:
					return EncodeNetworkTimeDifference(timeSpan);

			}
			return null;
		}

		/// <summary>
		/// Whole days are removed and only the milliseconds within the last day are kept; for
		/// example, 1 day 2 h gives 7,200,000. A negative span leaves a negative remainder, and
		/// Convert.ToUInt32 throws.
		/// </summary>
		private static byte[] EncodeTimeDifferencewithoutdateindication(TimeSpan timeSpan)
		{
			TimeSpan tmpsSpan = timeSpan - new TimeSpan(timeSpan.Days, 0, 0, 0);
			uint ms = Convert.ToUInt32(tmpsSpan.TotalMilliseconds);
			var encoder = new ByteWriter();
			encoder.WriteNumber(ms);
			return encoder.ToArray();
		}

		/// <summary>
		/// Six bytes: milliseconds within the day, then the day count as a UInt16, in the order
		/// DecodeTimeDifferencewithdateindication reads them.
		/// </summary>
		private static byte[] EncodeTimeDifferencewithdateindication(TimeSpan timeSpan)
		{
			TimeSpan tmpsSpan = timeSpan - new TimeSpan(timeSpan.Days, 0, 0, 0);
			uint ms = Convert.ToUInt32(tmpsSpan.TotalMilliseconds);
			var encoder = new ByteWriter();
			encoder.WriteNumber(ms);
			encoder.WriteNumber((UInt16)timeSpan.Days);
			return encoder.ToArray();
		}

		/// <summary>
		/// Splits the ticks into whole seconds and a fraction of 4294967295 parts. A negative
		/// remainder borrows one second so that the fraction stays positive. For example, -0.25 s
		/// is -2,500,000 ticks, giving seconds 0 and remainder -2,500,000, which becomes seconds -1
		/// and remainder 7,500,000. The fraction is then 3221225471.25, rounded to 3221225471.
		/// </summary>
		internal static byte[] EncodeNetworkTimeDifference(TimeSpan timeSpan)
		{
			const uint shift = 10000000;
			var seconds = timeSpan.Ticks / (Int64)shift;
			var remainder = timeSpan.Ticks % (Int64)shift;
			if (remainder < 0)
			{
				remainder += shift;
				seconds--;
			}
			uint tickFromFraction = (uint)remainder;
			double fraction = ((4294967295.0) * tickFromFraction) / shift;
			uint longFraction = Convert.ToUInt32(fraction);


			var encoder = new ByteWriter();
			encoder.WriteNumber((Int32)seconds);
			encoder.WriteNumber((int)(longFraction & 0xffffffff));

			return encoder.ToArray();
		}

		/// <summary>
		/// Each time-difference type has a fixed width: 6, 4 or 8 bytes from the ValueRef's offset.
		/// </summary>
		public TimeSpan ReadTimeSpan(ValueRef dataRef)
		{
			byte[] date = null;
			switch (dataRef.DataType)
			{
				case PNDataType.TimeDifferencewithdateindication:
					date = this.ReadBytes(dataRef.ByteOffset, 6);
					return DecodeTimeDifferencewithdateindication(date);

				case PNDataType.TimeDifferencewithoutdateindication:
					date = this.ReadBytes(dataRef.ByteOffset, 4);
					return DecodeTimeDifferencewithoutdateindication(date);

				case PNDataType.NetworkTimeDifference:
					date = this.ReadBytes(dataRef.ByteOffset, 8);
					return DecodeNetworkTimeDifference(date);

				default:
					throw new Exception("no timespan!");
			}
		}

		private TimeSpan DecodeTimeDifferencewithdateindication(byte[] bytes)
		{
			var byteData = new ByteData(bytes, TargetByteOrder.BigEndian);
			uint ms = byteData.ReadUInt32();
			ushort days = byteData.ReadUInt16();
			TimeSpan timeSpan = new TimeSpan(days, 0, 0, 0, (int)ms);

			return timeSpan;
		}

		private TimeSpan DecodeTimeDifferencewithoutdateindication(byte[] bytes)
		{
			var byteData = new ByteData(bytes, TargetByteOrder.BigEndian);
			uint ms = byteData.ReadUInt32();
			TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, (int)ms);
			return timeSpan;
		}

		/// <summary>
		/// Seconds are read as signed, so spans before the starting point come back negative. The
		/// fraction is rounded here rather than truncated: seconds -1 with fraction 3221225471
		/// gives -10,000,000 + 7,500,000 = -2,500,000 ticks, which is -0.25 s again.
		/// </summary>
		private TimeSpan DecodeNetworkTimeDifference(byte[] bytes)
		{
			var byteData = new ByteData(bytes, TargetByteOrder.BigEndian);
			int seconds = byteData.ReadInt32();

			uint fraction = byteData.ReadUInt32();
			const uint shift = 10000000;
			double tickFromFraction = ((double)fraction * shift / 4294967295.0);
			var ticksFromFraction = Convert.ToInt64(tickFromFraction);
			Int64 ticks = ((Int64)seconds * shift) + ticksFromFraction;

			TimeSpan timeSpan = new TimeSpan(ticks);
			return timeSpan;
		}

		/// <summary>
		/// The fields are written in the order that DecodeTimeStamp reads them: status, seconds
		/// high, seconds low, nanoseconds.
		/// </summary>
		internal static byte[] EncodeTimeStamp(TimeStamp timeStamp)
		{
			var encoder = new ByteWriter();
			encoder.WriteNumber(timeStamp.Status);
			encoder.WriteNumber(timeStamp.SecondsHigh);
			encoder.WriteNumber(timeStamp.SecondsLow);
			encoder.WriteNumber(timeStamp.Nanoseconds);
			return encoder.ToArray();
		}

		internal static TimeStamp DecodeTimeStamp(byte[] encodedBytes)
		{
			// The decoder reads 2+2+4+4 bytes, so any other length returns null.
			if (encodedBytes != null && encodedBytes.Length == 12)
			{
				var byteData = new ByteData(encodedBytes, TargetByteOrder.BigEndian);
				var timeStamp = new TimeStamp();
				timeStamp.Status = byteData.ReadUInt16();
				timeStamp.SecondsHigh = byteData.ReadUInt16();
				timeStamp.SecondsLow = byteData.ReadUInt32();
				timeStamp.Nanoseconds = byteData.ReadUInt32();
				return timeStamp;
			}
			return null;
		}
		internal void WriteVisibleString(ValueRef dataRef, string unicodeString)
		{
			byte[] StringBytes = EncodeVisibleString(unicodeString, (int)dataRef.Length);
			WriteBytes(dataRef, StringBytes);
		}

		/// <summary>
		/// Encodes as ASCII, then pads with zeros or truncates to length; for example, "AB" with
		/// length 4 gives 41 42 00 00.
		/// </summary>
		internal static byte[] EncodeVisibleString(string unicodeString, int length)
		{
			var stringBytes = Encoding.ASCII.GetBytes(unicodeString);
			Array.Resize<byte>(ref stringBytes, length);
			return stringBytes;
		}

		internal static byte[] EncodeVisibleString(string unicodeString)
		{
			var stringBytes = Encoding.ASCII.GetBytes(unicodeString);
			return stringBytes;
		}

		/// <summary>
		/// Stops at the first zero byte, so padding added by EncodeVisibleString is dropped.
		/// Without any zero byte the whole array is decoded.
		/// </summary>
		internal static string DecodeVisibleString(byte[] bytes)
		{
			int lastIndex = Array.IndexOf<byte>(bytes, 0);
			if (lastIndex < 0)
			{
				lastIndex = bytes.Length;
			}
			var str = Encoding.ASCII.GetString(bytes, 0, lastIndex);
			return str;
		}

		/// <summary>
		/// Uses UTF-16 big-endian, two bytes per code unit, with no length header.
		/// </summary>
		internal static byte[] EncodeWString(string unicodeString)
		{
			var stringBytes = Encoding.BigEndianUnicode.GetBytes(unicodeString);
			return stringBytes;
		}

		internal static string DecodeWString(byte[] encodedBytes)
		{
			var str = Encoding.BigEndianUnicode.GetString(encodedBytes);
			return str;
		}

		/// <summary>
		/// The layout is a one-byte maximum count (byteLength - 2), a one-byte actual count, the
		/// ASCII text, and then zero fill up to byteLength. For example, byteLength 10 with "HI"
		/// gives 08 02 48 49 followed by six zeros. Longer text is cut to the maximum.
		/// </summary>
		internal static byte[] Encode61131_STRING(string stValue, UInt16 byteLength)
		{
			int maxCount = byteLength - 2;
			var stringBytes = EncodeVisibleString(stValue);
			if (stringBytes.Length > maxCount)
			{
				Array.Resize<byte>(ref stringBytes, maxCount);
			}

			var dataWithHeader = new ByteData(new byte[byteLength], TargetByteOrder.BigEndian);
			dataWithHeader.WriteByte((byte)maxCount);
			dataWithHeader.WriteByte((byte)stringBytes.Length);
			dataWithHeader.WriteBytes(stringBytes);
			return dataWithHeader.Bytes;
		}

		/// <summary>
		/// Only the actual count decides how many bytes are read; the maximum count is read past
		/// but not checked.
		/// </summary>
		internal static string Decode61131_STRING(byte[] encodedBytes)
		{
			var encodedByteData = new ByteData(encodedBytes, TargetByteOrder.BigEndian);

			byte maxCount = encodedByteData.ReadByte();
			byte actCount = encodedByteData.ReadByte();

			byte[] strBytes = encodedByteData.ReadBytes(actCount);
			var str = DecodeVisibleString(strBytes);
			return str;
		}

		/// <summary>
		/// The header holds two big-endian UInt16 fields: the maximum in characters ((byteLength -
		/// 4) / 2) and the text length in bytes. Decode61131_WSTRING reads that second field as a
		/// byte count. For example, byteLength 12 with "AB" gives 00 04 00 04 00 41 00 42 followed
		/// by zeros.
		/// </summary>
		internal static byte[] Encode61131_WSTRING(string stValue, UInt16 byteLength)
		{
			UInt16 maxCount = (UInt16)((byteLength - 4) / 2);
			var stringBytes = EncodeWString(stValue);
			if (stringBytes.Length > maxCount * 2)
			{
				Array.Resize<byte>(ref stringBytes, maxCount * 2);
			}

			var dataWithHeader = new ByteData(new byte[byteLength], TargetByteOrder.BigEndian);
			dataWithHeader.WriteUInt16(maxCount);
			dataWithHeader.WriteUInt16((UInt16)stringBytes.Length);
			dataWithHeader.WriteBytes(stringBytes);
			return dataWithHeader.Bytes;
		}

		internal static string Decode61131_WSTRING(byte[] encodedBytes)
		{
			var encodedByteData = new ByteData(encodedBytes, TargetByteOrder.BigEndian);
			UInt16 maxCount = encodedByteData.ReadUInt16();
			UInt16 actCount = encodedByteData.ReadUInt16();
			byte[] strBytes = encodedByteData.ReadBytes(actCount);
			var str = DecodeWString(strBytes);
			return str;
		}

		/// <summary>
		/// Encodes as UTF-8 and resizes to exactly byteLength, padding with zeros or cutting off
		/// bytes.
		/// </summary>
		internal static byte[] EncodeUnicodeString8(string unicodeString, ushort byteLength)
		{
			var stringBytes = Encoding.UTF8.GetBytes(unicodeString);
			Array.Resize<byte>(ref stringBytes, byteLength);
			return stringBytes;
		}

		internal static string DecodeUnicodeString8(byte[] encodedBytes)
		{
			var str = Encoding.UTF8.GetString(encodedBytes);
			return str;
		}

		/// <summary>
		/// Reads the ValueRef's full length and trims at the first zero byte.
		/// </summary>
		public string ReadVisibleString(ValueRef dataRef)
		{
			var bytes = ReadBytes(dataRef);
			return DecodeVisibleString(bytes);
		}
	}
}
