/*
 * Function-strategy contract for logbooks: ReadLogbookEntries starts a read, Abort stops it, and
 * results arrive through the ready, added and aborted events.
 */
using System;
using Engineering.ComponentModel.FunctionStrategies;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions
{
    public interface ILogbookFunctionExtension:IFunctionStrategy
    {
        void ReadLogbookEntries();
        void Abort();
        event EventHandler<LogbookDataEventArgs> LogbookEntriesReady;
        event EventHandler<LogbookDataEventArgs> LogbookEntriesAdded;
        event EventHandler LogbookAborted;
    }
}
