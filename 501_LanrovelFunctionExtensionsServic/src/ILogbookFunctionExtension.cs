using System;
using Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.FunctionExtensions.ServiceDataUpload
{
    /// <summary>
    /// Adds a contract to handle requesting logbook data events.
    /// </summary>
    public interface ILogbookFunctionExtension : IFunctionStrategy
    {
        /// <summary>
        /// Reads the logbook entries.
        /// </summary>
        void ReadLogbookEntries();

        /// <summary>
        /// Aborts this instance.
        /// </summary>
        void Abort();

        /// <summary>
        /// Occurs when [logbook entries ready].
        /// </summary>
        event EventHandler<LogbookDataEventArgs> LogbookEntriesReady;

        /// <summary>
        /// Occurs when [logbook entries added].
        /// </summary>
        event EventHandler<LogbookDataEventArgs> LogbookEntriesAdded;

        /// <summary>
        /// Occurs when [logbook aborted].
        /// </summary>
        event EventHandler LogbookAborted;
    }
}
