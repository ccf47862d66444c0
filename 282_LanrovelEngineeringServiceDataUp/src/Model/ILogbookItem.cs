/*
 * One logbook entry: text, optional error code, and values looked up by column name; IComparable
 * lets LogbookBase sort entries.
 */
using System;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    public interface ILogbookItem:IComparable
    {
        string Text { get; }
        uint? ErrorCode { get; }
        ReadOnlyCollection<string> Values { get; }
        string GetValue(string columnName);
        int GetHashCode();
        string ToString();
    }
}
