using System;

using CodeMeter;

namespace LicenseManager
{
	/// <summary>
	/// The extended veriosn of the time object:
	/// The CT_TIME consists of:
	/// uint32: Seconds since 01/01/2000 00:00:00
	/// uint16: Year
	/// uint16: Month
	/// uint16: Day
	/// uint16: Hours
	/// uint16: Minutes
	/// uint16: Seconds
	/// </summary>
	public class CmTimeExtended : CmTime
	{
		#region ctor
		
		/// <summary>
		/// Creates a new timestamp set to 0
		/// </summary>
		public CmTimeExtended()
			: base()
		{
			// Zero is the "no time set" value that SetEffectiveTime skips.
			base.SetTime(0);
		}

		/// <summary>
		/// Creates a new timestamp from the seconds
		/// </summary>
		/// <param name="time">The seconds until 01/01/2000 00:00:00</param>
		public CmTimeExtended(uint time)
			: base(time)
		{
			base.SetTime(time);
		}

		/// <summary>
		/// Creates a new timestamp from existing time stamp
		/// </summary>
		/// <param name="cmTime">The existing timestamp to get the values of</param>
		public CmTimeExtended(CmTime cmTime)
			: base(cmTime)
		{
			// cmTime must not be null; it is read here after the base copy.
			base.SetTime(cmTime.GetTime());
		}

		/// <summary>
		/// Creates a new timestamp from a DateTime object
		/// </summary>
		/// <param name="dateTime">The DateTime</param>
		public CmTimeExtended(DateTime dateTime)
		{
			//CodeMeter uses UTC, thus convert
			dateTime = dateTime.ToUniversalTime();

			// Each DateTime part fits a ushort; the year is at most 9999.
			this.Year = (ushort) dateTime.Year;
			this.Month = (ushort) dateTime.Month;
			this.Day = (ushort) dateTime.Day;
			this.Hours = (ushort) dateTime.Hour;
			this.Minutes = (ushort) dateTime.Minute;
			this.Seconds = (ushort) dateTime.Second;
			// The seconds value is read only after all date fields are set.
			this.SecondsSince01_01_2000 = base.GetTime();
		}
		#endregion

		#region methods
		
		/// <summary>
		/// Returns the DateTime object for this time object
		/// </summary>
		/// <returns><see cref="DateTime"/></returns>
		public DateTime ToDateTime()
		{
			return base.GetDateTime();
		}

		/// <summary>
		/// Compares this timestamp to another
		/// </summary>
		/// <param name="compareTime">The timestamp to compare with</param>
		/// <returns>-1 if this time is earlier, 1, if it is later and 0 if both are equal</returns>
		public int CompareTo(CmTimeExtended compareTime)
		{
			// A null argument counts as later than this time.
			if (compareTime == null)
				return -1;

			// Only GetTime is compared; the date fields are not.
			if (this.GetTime() == compareTime.GetTime())
				return 0;

			if (this.GetTime() < compareTime.GetTime())
				return -1;
			else
				return 1;
		}
		#endregion
	}
}
