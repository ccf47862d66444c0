using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;

namespace Lanrovel.StrategyLibrary.Device8400.Logbook
{
    /// <summary>
    /// Provides functionality to store logbook items of Lanrovel devices.
    /// </summary>
    internal class LogbookDevice8400 : LogbookBase
    {
        /// <summary>
        /// Created lazily on the first call to Columns, InitLogbookColumns or AddLogbookColumns.
        /// Trace columns added afterwards are appended after the eight base columns.
        /// </summary>
        private List<LogbookColumn> columns;

        /// <summary>
        /// Gets the columns.
        /// </summary>
        public override Lanrovel.Engineering.ReadOnlyCollection<LogbookColumn> Columns
        {
            get
            {
                if (columns == null)
                {
                    InitLogbookColumns();
                }

                // Each call wraps the live list. Columns added later through AddLogbookColumns
                // show up in a fresh call.
                return new Lanrovel.Engineering.ReadOnlyCollection<LogbookColumn>(columns);
            }

        }

        /// <summary>
        /// Inits the logbook columns.
        /// </summary>
        public void InitLogbookColumns()
        {
            if (columns == null)
            {
                // The order must match the first eight entries of LogbookItemDevice8400.Values,
                // because rows are matched to columns by position.
                columns = new List<LogbookColumn>()
                    {
                        new LogbookColumn("ColumnConsNo", Strings.ColumnConsNo),
                        new LogbookColumn("ColumnActive", Strings.ColumnActive),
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
        /// Add a logbook column.
        /// </summary>
        public void AddLogbookColumns(LogbookColumn column)
        {
            if (columns == null)
            {
                InitLogbookColumns();
            }

            // Duplicates are not checked. Calling this twice with the same column adds it twice.
            columns.Add(column);
        }

        /// <summary>
        /// Determines if the specified logbook item is an element of this instance.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><c>true</c> if item is an element of this instance, <c>false</c> otherwise.</returns>
        public bool Contains(LogbookItemDevice8400 item)
        {
            // Items builds a sorted copy, so every Contains call costs a full sort of the items
            // read so far.
            return Items.Contains(item);
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public override Lanrovel.Engineering.ReadOnlyCollection<ILogbookItem> Items
        {
            get
            {
                var temp = new List<LogbookItemDevice8400>();
                foreach (ILogbookItem item in base.Items)
                {
                    // The cast throws InvalidCastException if the base holds any item of another
                    // type. Only LogbookItemDevice8400 instances are expected to be added.
                    temp.Add((LogbookItemDevice8400)item);
                }

                // Items are returned in device line order, whatever order they were added in.
                temp = temp.OrderBy(o => o.LineNumber).ToList();

                var items = new List<ILogbookItem>();
                foreach (LogbookItemDevice8400 item in temp)
                {
                    items.Add(item);
                }

                return new Lanrovel.Engineering.ReadOnlyCollection<ILogbookItem>(items);
            }
        }
    }
}
