/*
 * Template for IEC values, holding a base type name that can be set.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IIECValueTemplate : IGenericValueTemplate
    {
        string BaseType { get; set; }
    }
}
