/*
 * Declares an internal enum of data source state identifiers and an interface exposing a
 * read-write IsGenerating flag.
 */
namespace PELTELOR.ElreVia.DataSourcesObject
{
    internal enum DataSourceStateId
    {
        Undefined = 0,
        State = 1,
        Error = 2,
        License = 3
    }

    public interface IGeneratedObjectProtection
    {
        bool IsGenerating 
        {
            get;
            set;
        }
    }
}
