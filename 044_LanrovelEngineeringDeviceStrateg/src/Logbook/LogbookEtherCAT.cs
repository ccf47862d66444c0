namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook
{
    using System.Collections.Generic;

    using Lanrovel.Engineering.DeviceStrategies.Strategies.Properties;
    using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;

    /// <summary>
    /// Implementation of <see cref="LogbookBase" /> for EtherCAT.
    /// </summary>
    public class LogbookEtherCAT : LogbookBase
    {
        /// <summary>
        /// Holds the list of <see cref="LogbookColumn"/>.
        /// </summary>
        private List<LogbookColumn> columns;

        /// <summary>
        /// Gets the list of <see cref="LogbookColumn"/>.
        /// The contained order also defines the column order.
        /// </summary>
        public override ReadOnlyCollection<LogbookColumn> Columns
        {
            get
            {
                // The list is built on first access and kept, so every call shares the same column
                // objects; only the wrapper is new.
                if (this.columns == null)
                {
                    // The first argument of each column is the key GetValue in LogbookItemEtherCAT
                    // switches on, spelling included, so a key changed here must change there too.
                    this.columns = new List<LogbookColumn>
                    {
                        new LogbookColumn("TimeStamp", Resources.LogbookColumnTime), 
                        new LogbookColumn("MessageType", Resources.LogbookColumnMessageType), 
                        new LogbookColumn("Source", Resources.LogbookColumnErrorSource), 
                        new LogbookColumn("CiA402ErroCode", Resources.LogbookColumnCiA402ErrorCode), 
                        new LogbookColumn("Text", Resources.LogbookColumnText)
                    };
                }

                // Wrapping keeps callers from adding or removing columns in the cached list.
                return new ReadOnlyCollection<LogbookColumn>(this.columns);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogbookEtherCAT"/> class.
        /// </summary>
        public LogbookEtherCAT()
        {
        }
    }
}
