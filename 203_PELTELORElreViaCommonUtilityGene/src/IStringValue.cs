/*
 * A string value with a typed text accessor and a length.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IStringValue : IGenericValue
    {
        string TypedValue { get; set; }
        int Length { get; }
    }
}
