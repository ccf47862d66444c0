/*
 * An enum value tied to its template, which can also be read and written as its underlying integer
 * through LongValue.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IEnumValue : IEnumValueBase, IGenericValue
    {
        IEnumValueTemplate Template { get; }
        string BaseType { get; }
        long LongValue { get; set; }
    }
}
