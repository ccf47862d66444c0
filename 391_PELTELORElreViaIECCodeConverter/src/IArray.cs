/*
 * A data type that also accepts a base type name, write-only here.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IArray : IDataType
    {
        string BaseType { set; }
    }
}
