// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// The sort order of a table column.
    /// </summary>
    public enum SortDirection
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
    }
}
