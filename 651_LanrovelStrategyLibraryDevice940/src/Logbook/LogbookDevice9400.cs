/*
 * Logbook that the reader fills with LogbookItemDevice9400 entries. It defines six display
 * columns, each pairing a column key from the item class with a localized header, and offers
 * Contains so the reader can skip entries it already holds.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.StrategyLibrary.Device9400.Properties;

namespace Lanrovel.StrategyLibrary.Device9400.Logbook {
    #region Klasse: LogbookDevice9400
    internal class LogbookDevice9400 : LogbookBase {
        #region Felder
        private List<LogbookColumn> columns;

        #endregion


        #region Properties
        public override ReadOnlyCollection<LogbookColumn> Columns {
            get {
                if (columns == null) {
                    // Built once on first access. The order here matches the item's Values list,
                    // so column n and value n describe the same field.
                    columns = new List<LogbookColumn> {new LogbookColumn(LogbookItemDevice9400.COLUMN_MESSAGE_TYPE, Resources.LogbookColumnMessageType), new LogbookColumn(LogbookItemDevice9400.COLUMN_EVENT, Resources.LogbookColumnEvent), new LogbookColumn(LogbookItemDevice9400.COLUMN_COUNTER, Resources.LogbookColumnQuantity), new LogbookColumn(LogbookItemDevice9400.COLUMN_POWERUPTIME, Resources.LogbookColumnPowerOn), new LogbookColumn(LogbookItemDevice9400.COLUMN_TIME, Resources.LogbookColumnInternalClock), new LogbookColumn(LogbookItemDevice9400.COLUMN_MODULE, Resources.LogbookColumnModule)};
                }
                return new ReadOnlyCollection<LogbookColumn>(columns);
            }
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Delegates to the base Items collection, so whether two entries count as the same depends
        /// on how that collection compares items. The reader calls this before AddItem.
        /// </summary>
        public bool Contains(LogbookItemDevice9400 item) {
            return Items.Contains(item);
        }
        #endregion
    }
    #endregion
}
