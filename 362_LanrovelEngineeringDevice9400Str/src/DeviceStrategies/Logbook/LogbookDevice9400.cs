using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.Device9400.Strategies.Properties;

namespace Lanrovel.Engineering.Device9400.Strategies.DeviceStrategies.Logbook
{
    /// <summary>
    /// Logbook of 9400
    /// </summary>
    internal class LogbookDevice9400 : LogbookBase
    {
        private List<LogbookColumn> columns;
        /// <summary>
        /// Defines the columns
        /// </summary>
        public override ReadOnlyCollection<LogbookColumn> Columns
        {
            get
            {
                // The columns are built once on first access and then reused.
                if (columns == null)
                {
                    columns = new List<LogbookColumn>
                    {
                        new LogbookColumn("Reaction", Resources.LogbookColumnMessageType),
                        new LogbookColumn("Text", Resources.LogbookColumnEvent),
                        new LogbookColumn("Counter", Resources.LogbookColumnQuantity),
                        new LogbookColumn("PowerUpTime", Resources.LogbookColumnPowerOn),
                        new LogbookColumn("Time", Resources.LogbookColumnInternalClock),
                        new LogbookColumn("Module", Resources.LogbookColumnModule)
                    };
                }
                // A new read-only wrapper over the same list is returned each time, so callers
                // cannot add or remove columns.
                return new ReadOnlyCollection<LogbookColumn>(columns);
            }
        }

        /// <summary>
        /// Checks if the given logbook item is in the logbook
        /// </summary>
        /// <param name="item">Logbook item to be checked</param>
        /// <returns>Returns true if logbook item contains given item</returns>
        public bool Contains(LogbookItemDevice9400 item)
        {
            // Membership uses the Equals of LogbookItemDevice9400 as defined for that type.
            return Items.Contains(item);
        }
    }
}
