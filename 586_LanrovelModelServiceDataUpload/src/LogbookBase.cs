/*
 * Abstract logbook that stores each item once and returns the items sorted, while subclasses
 * supply the columns.
 */
using System;
using System.Collections.Generic;

using Lanrovel.Engineering;


namespace Lanrovel.Model.ServiceDataUpload
{
	public abstract class LogbookBase : ILogbook
	{
		#region ILogbook Members

		public abstract ReadOnlyCollection<LogbookColumn> Columns { get; }

		public virtual ReadOnlyCollection<ILogbookItem> Items
		{
			get {
				// Sorts the stored list in place on every read, so items need a default ordering
				// or Sort throws.
				items.Sort();
				return new ReadOnlyCollection<ILogbookItem>(items); }
		}

		public virtual DateTime CreationTime { get; set; }

		public virtual string CreationTimeZoneName {
			get {
				TimeZone timeZone = TimeZone.CurrentTimeZone;
				// Uses the local machine's time zone, choosing the daylight name when CreationTime
				// falls in daylight saving.
				if (timeZone.IsDaylightSavingTime(this.CreationTime))
					return timeZone.DaylightName;
				return timeZone.StandardName;
			}
		}

		public virtual bool IsComplete { get; set; }
		#endregion

		public void AddItem(ILogbookItem item)
		{
			// An item already present by Equals is skipped.
			if (!items.Contains(item))
			{
				items.Add(item);
			}
		}

		internal readonly List<ILogbookItem> items = new List<ILogbookItem>();
	} //LogbookBase
} //Lanrovel.Model.ServiceDataUpload
