/*
 * An integer value with a lower and an upper bound, both read-only here, plus a base type name.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface ISubrangeValue : IGenericValue
    {
        long LongValue { get; set; }
        string BaseType { get; }
        long LowerBound { get; }
        long UpperBound { get; }
    }
}
