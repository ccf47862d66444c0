/*
 * Defines the five grid columns of an EtherCAT logbook: time stamp, message type, error source,
 * CiA402 error code and text. The list is built once, on first access. Each call then returns a
 * new read-only wrapper over that same list. The column keys must match the names that
 * LogbookItemEtherCAT.GetValue switches on.
 */
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.StrategyLibrary.Logbook
{
    /// <summary>
    /// Logbook for EtherCAT
    /// </summary>
    internal class LogbookEtherCAT : LogbookBase
    {
        /// <summary>
        /// Cached column list, null until Columns is first read, then reused by every wrapper
        /// handed out.
        /// </summary>
        private List<LogbookColumn> columns;

        /// <summary>
        /// Returns the columns of the grid
        /// </summary>
        public override ReadOnlyCollection<LogbookColumn> Columns
        {
            get
            {
                if (columns == null)
                {
                    // The order here is also the order of LogbookItemEtherCAT.Values, so a grid
                    // can pair the two by position.
                    columns = new List<LogbookColumn>
                                    {
                                        new LogbookColumn("TimeStamp", Resources.LogbookColumnTime),
                                        new LogbookColumn("MessageType", Resources.LogbookColumnMessageType),
                                        new LogbookColumn("Source", Resources.LogbookColumnErrorSource),
                                        new LogbookColumn("CiA402ErroCode", Resources.LogbookColumnCiA402ErrorCode),
                                        new LogbookColumn("Text", Resources.LogbookColumnText)
                                    };
                }

                // The wrapper is a view over the cached list, so any later change to the list
                // would show up in every wrapper returned earlier.
                return new ReadOnlyCollection<LogbookColumn>(columns);
            }
        }
    }
}
