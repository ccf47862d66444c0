// Written from its callers in this part: the motion GUI's names, declared by no part.
namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// The character that separates the column names of a sort order.
    /// </summary>
    internal static class SortModel
    {
        internal const char ColumnNameDelimiter = ',';
    }
}
