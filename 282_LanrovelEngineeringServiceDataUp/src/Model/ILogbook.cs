/*
 * Read-only view of a read logbook: its items, column definitions, creation time with time-zone
 * name, and a completeness flag.
 */
using System;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    public interface ILogbook
    {
        ReadOnlyCollection<ILogbookItem> Items { get; }
        ReadOnlyCollection<LogbookColumn> Columns { get; }
        DateTime CreationTime { get; }
        string CreationTimeZoneName { get; }
        bool IsComplete { get; }
    }
}
