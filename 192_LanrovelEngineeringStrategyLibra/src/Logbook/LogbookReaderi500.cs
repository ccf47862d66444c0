/*
 * Reuses the whole EtherCAT ring-buffer reading, aborting and deleting logic of the base reader.
 * It changes only the object index the subindices live under and the logbook and item types
 * created. Every read, the wrap-around and the delete write therefore use the same subindex layout
 * under index 8198.
 */
using Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System.Globalization;

namespace Lanrovel.Engineering.StrategyLibrary.Logbook
{
    /// <summary>
    /// Reader strategy for i500 logbook
    /// </summary>
    [StrategyComponent]
    public class LogbookReaderi500 : LogbookReaderEtherCAT
    {
        /// <summary>
        /// Creates the implementation specific logbook.
        /// </summary>
        protected override ILogbook CreateLogbook()
        {
            // Read casts this result to LogbookEtherCAT, so the returned logbook must be of that
            // type or derive from it.
            return new Logbooki500();
        }

        protected override int LogbookIndex => 8198;


        /// <summary>
        /// Creates the implementation specific logbook items.
        /// </summary>
        protected override ILogbookItem CreateLogbookItem(LogbookReaderEtherCAT logbookReader, byte[] diagnosisMessage, IDevice context, CultureInfo culture)
        {
            // Receives the same raw message bytes, device and culture as the base item, so only
            // the decoding of the bytes into an item differs.
            return new LogbookItemi500(logbookReader, diagnosisMessage, context, culture);
        }
    }
}
