/*
 * Adds a typed bool accessor to the text-based generic value contract.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IBoolValue : IGenericValue
    {
        bool TypedValue { get; set; }
    }
}
