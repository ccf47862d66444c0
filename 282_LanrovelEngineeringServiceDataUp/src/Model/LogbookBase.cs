/*
 * Base logbook that keeps entries in an internal list, ignores duplicates on add, and returns them
 * sorted in a read-only wrapper; subclasses supply Columns. The time-zone name comes from the
 * local machine's zone at CreationTime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    public abstract class LogbookBase : ILogbook
    {
        public abstract ReadOnlyCollection<LogbookColumn> Columns { get; }

        public virtual ReadOnlyCollection<ILogbookItem> Items
        {
            get
            {
                // Sorts the live list in place using each item's IComparable; the wrapper views
                // that list rather than a copy, so later AddItem calls show through it.
                items.Sort();
                return new ReadOnlyCollection<ILogbookItem>(items);
            }
        }

        public virtual DateTime CreationTime
        {
            get;
            set;
        }

        public virtual string CreationTimeZoneName
        {
            get
            {
                System.TimeZone localZone = System.TimeZone.CurrentTimeZone;

                if (localZone.IsDaylightSavingTime(CreationTime))
                {
                    return localZone.DaylightName;
                }
                else
                {
                    return localZone.StandardName;
                }
            }
        }

        public virtual bool IsComplete
        {
            get;
            set;
        }

        internal readonly List<ILogbookItem> items = new List<ILogbookItem>();

        public void AddItem(ILogbookItem item)
        {
            // Contains compares with Equals, so an item equal to one already held is skipped.
            if(!items.Contains(item))
            {
                items.Add(item);
            }
        }
    }
}
