/*
 * Provides the grid layout for i500 logbooks: the same five columns as LogbookEtherCAT, plus a
 * sixth Count column. The Count key matches the extra case handled in LogbookItemi500.GetValue.
 * The list is built once, on first access, and each call returns a new read-only wrapper over it.
 */
using Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.StrategyLibrary.Logbook
{
    /// <summary>
    /// Logbook for EtherCAT
    /// </summary>
    internal class Logbooki500 : LogbookEtherCAT
    {
        /// <summary>
        /// This is a separate private list, so the i500 layout does not depend on the base class
        /// having built its own five-column list.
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
                    // The first five entries repeat the base layout in the same order, so
                    // positions line up with LogbookItemi500.Values.
                    columns = new List<LogbookColumn>
                                    {
                                        new LogbookColumn("TimeStamp", Resources.LogbookColumnTime),
                                        new LogbookColumn("MessageType", Resources.LogbookColumnMessageType),
                                        new LogbookColumn("Source", Resources.LogbookColumnErrorSource),
                                        new LogbookColumn("CiA402ErroCode", Resources.LogbookColumnCiA402ErrorCode),
                                        new LogbookColumn("Text", Resources.LogbookColumnText),
                                        new LogbookColumn("Count", Resources.LogbookColumnCount)
                                    };
                }

                return new ReadOnlyCollection<LogbookColumn>(columns);
            }
        }
    }
}
