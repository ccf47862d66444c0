using Lanrovel.Engineering;
using System;

namespace Lanrovel.Model.ServiceDataUpload
{
    /// <summary>
    /// A logbook read from a device; when IsComplete is false, Items holds only the entries read
    /// before stopping.
    /// </summary>
    public interface ILogbook
    {
        /// <summary>
        /// Gets the all logbook items.
        /// </summary>
        ReadOnlyCollection<ILogbookItem> Items { get; }
        
        /// <summary>
        /// Gets all logbook columns.
        /// </summary>
        ReadOnlyCollection<LogbookColumn> Columns { get; }

        /// <summary>
        /// Gets the time of the creating logbook.
        /// </summary>
        DateTime CreationTime { get;}

        /// <summary>
        /// Gets the time zone name of the creating logbook.
        /// </summary>
        string CreationTimeZoneName { get; }

        /// <summary>
        /// Is <c>true</c> if all logbook items could be successfully read. Otherwise <c>false</c>.
        /// </summary>
        bool IsComplete { get; }
    }
}
