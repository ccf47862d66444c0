/*
 * Template that sets the base type and the bounds for subrange values created through the factory.
 */
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface ISubrangeValueTemplate : IGenericValueTemplate
    {
        string BaseType { get; set; }
        long LowerBound { get; set; }
        long UpperBound { get; set; }
    }
}
