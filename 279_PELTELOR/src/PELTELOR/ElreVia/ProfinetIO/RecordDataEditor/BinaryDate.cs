/*
 * Converts a DateTime to and from a seven-byte binary date and back. The DateTime constructor
 * splits the date into fields, Encode packs them, and Decode followed by ToDateTime unpacks them.
 * In the packed form the milliseconds are big-endian, bit 7 of the hour byte is a flag, and the
 * day of week sits in the top three bits of the day-of-month byte. Two-digit years cover 1951 to
 * 2050.
 */
using System;


namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	class BinaryDate
	{
		internal ushort milliseconds;
		byte minutes;
		byte hours;
		bool isDaylightSavingTime;

		byte dayOfWeek;
		byte dayOfMonth;
		byte month;
		byte year;

		internal BinaryDate()
		{

		}

		internal BinaryDate(DateTime date)
		{
			// Seconds and milliseconds share one counter, so 45 s 250 ms becomes 45250.
			int msTemp = (date.Second * 1000) + date.Millisecond;
			milliseconds = (ushort)(msTemp % 60000);
			minutes = (byte)(date.Minute % 60);
			hours = (byte)(date.Hour % 24);
			isDaylightSavingTime = !date.IsDaylightSavingTime();

			dayOfWeek = (byte)date.DayOfWeek;
			// DayOfWeek numbers Sunday as 0; the stored value maps it to 7 and keeps Monday
			// through Saturday as 1 to 6.
			if ((int)date.DayOfWeek == 0)
			{
				dayOfWeek = 7;
			}
			else
			{
				dayOfWeek = (byte)date.DayOfWeek;
			}
			dayOfMonth = (byte)date.Day;
			month = (byte)date.Month;
			// For example, 2023 is stored as 23 and 1987 as 87; a year outside 1951 to 2050
			// throws.
			if (date.Year >= 2000 && date.Year <= 2050)
			{
				this.year = (byte)(date.Year - 2000);
			}
			else if (date.Year >= 1951 && date.Year <= 1999)
			{
				this.year = (byte)(date.Year - 1900);
			}
			else
			{
				throw new Exception("invalid date: "+date.ToString());
			}
		}

		internal byte[] Encode()
		{
			byte[] rc = new byte[7];
			// GetBytes yields machine byte order, so the reverse below puts the high byte first.
			byte[] binaryMs = ValueEncoder.GetBytes(this.milliseconds);

			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(binaryMs);
			}

			rc[0] = binaryMs[0];
			rc[1] = binaryMs[1];
			rc[2] = minutes;
			rc[3] = hours;
			if (this.isDaylightSavingTime)
			{
				rc[3] += 128;
			}
			// For example, Sunday (7) on the 15th gives 7 << 5 = 224, plus 15, which is 239.
			rc[4] = (byte)((dayOfWeek << 5) + dayOfMonth);
			rc[5] = month;
			rc[6] = year;
			return rc;
		}

		internal DateTime ToDateTime()
		{
			// This reverses the constructor's split: 0 to 50 maps to the 2000s and 51 to 99 maps
			// to the 1900s.
			int year = this.year <= 50 ? this.year + 2000 : this.year + 1900;
			int sec = this.milliseconds / 1000;
			int ms = this.milliseconds % 1000;
			DateTime rc = new DateTime(year, month, dayOfMonth, hours, minutes, sec, ms);
			return rc;
		}

		internal static BinaryDate Decode(byte[] bytes)
		{
			BinaryDate binDate = new BinaryDate();
			binDate.milliseconds = (ushort)((256 * bytes[0]) + bytes[1]);
			binDate.minutes = (byte)(bytes[2] & 0x3F);
			binDate.hours = (byte)(bytes[3] & 0x1F);
			binDate.isDaylightSavingTime = ((((bytes[3] >> 7) & 1) == 1) ? true : false);
			binDate.dayOfMonth = (byte)(bytes[4] & 0x1F);
			binDate.dayOfWeek = (byte)((bytes[4] >> 5) & 7);
			binDate.month = (byte)(bytes[5] & 0x3F);
			binDate.year = (byte)(bytes[6] & 0x7F);
			return binDate;
		}
	}
}
