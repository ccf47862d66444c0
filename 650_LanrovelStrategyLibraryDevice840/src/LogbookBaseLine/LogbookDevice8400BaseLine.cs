/*
 * Holds the logbook entries read from the device and shows them under a fixed set of seven
 * columns. The column list is built once, on first access to Columns. Items rebuilds a view sorted
 * by line number each time it is read, and Contains searches that sorted view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;

namespace Lanrovel.StrategyLibrary.Device8400.LogbookBaseLine
{
    /// <summary>
    ///   Logbook for Device 8400.
    /// </summary>
    internal class LogbookDevice8400BaseLine : LogbookBase
    {
        /// <summary>
        /// Stays null until InitLogbookColumns runs; later calls reuse the same list.
        /// </summary>
        private List<LogbookColumn> columns;
        /// <summary>
        ///   Gets all available LogbookColumns for this logbook.
        /// </summary>
        /// <value> ReadOnlyCollection of LogbookColumns. </value>
        public override ReadOnlyCollection<LogbookColumn> Columns
        {
            get
            {
                if (this.columns == null)
                {
                    this.InitLogbookColumns();
                }
                // Wraps the list in a read-only collection so callers cannot change the column
                // set.
                return new ReadOnlyCollection<LogbookColumn>(this.columns);
            }
        }

        #region "Methoden"

        public void InitLogbookColumns()
        {
            if (this.columns == null)
            {
                // The order here must match the order of the item's Values list (line number,
                // counter, type, subject, error text, timestamp, error number), because each value
                // is shown under the column at the same position.
                this.columns = new List<LogbookColumn>
                            {
                                new LogbookColumn("ColumnConsNo", Strings.ColumnConsNo),
                                new LogbookColumn("ColumnNumerator", Strings.ColumnNumerator),
                                new LogbookColumn("ColumnType", Strings.ColumnType),
                                new LogbookColumn("ColumnSubjectMatter", Strings.ColumnSubjectMatter),
                                new LogbookColumn("ColumnErrorText", Strings.ColumnErrorText),
                                new LogbookColumn("ColumnTimestamp", Strings.ColumnTimestamp),
                                new LogbookColumn("ColumnErrorNumber", Strings.ColumnErrorNumber)
                            };
            }
        }

        /// <summary>
        /// Checks whether the logbook contains this item.
        /// </summary>
        /// <param name="item">LogbookItem to look for.</param>
        /// <returns>True if the logbook contains this item.</returns>
        public bool Contains(LogbookItemDevice8400BaseLine item)
        {
            // Each call goes through the Items getter, so it copies and sorts all entries every
            // time.
            return this.Items.Contains(item);
        }

        #endregion


        /// <summary>
        /// Gets the items in this logbook.
        /// </summary>
        public override ReadOnlyCollection<ILogbookItem> Items
        {
            get
            {
                // Sorts the data set in the correct order.
                List<LogbookItemDevice8400BaseLine> itemsBaseLine = new List<LogbookItemDevice8400BaseLine>();
                foreach (ILogbookItem item in base.Items)
                {
                    // Every entry in the base list must be a LogbookItemDevice8400BaseLine, or
                    // this cast throws.
                    itemsBaseLine.Add((LogbookItemDevice8400BaseLine) item);
                }

                itemsBaseLine = itemsBaseLine.OrderBy(o => o.LineNumber).ToList(); 

                var list = new List<ILogbookItem>();
                foreach (LogbookItemDevice8400BaseLine item in itemsBaseLine)
                {
                    list.Add((ILogbookItem)item);
                }
                return new ReadOnlyCollection<ILogbookItem>(list);
            }
        }
    }
}
