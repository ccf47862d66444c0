using Lanrovel.Engineering;

namespace Lanrovel.Model.ServiceDataUpload
{
    /// <summary>
    /// Items are comparable so a logbook can be sorted; equality, hashing and text are redeclared
    /// here to be part of the contract.
    /// </summary>
    public interface ILogbookItem : System.IComparable
    {
        /// <summary>
        /// Text for one ro from logbook.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Logbook error. If logbook entry is not a error it is <c>null</c>.
        /// </summary>
        uint? ErrorCode { get;}

        /// <summary>
        /// All values/columns for one row from logbook.
        /// </summary> 
        ReadOnlyCollection<string> Values { get; }
        
        /// <summary>
        /// Gets value from specific column (name).
        /// </summary>
        /// <param name="columnName">Column name.</param>
        /// <returns>Column value.</returns>
        string GetValue(string columnName);
        /// <summary>
        /// Implementations should keep this consistent with the ordering from CompareTo.
        /// </summary>
        int GetHashCode();
        string ToString();
    }
}
