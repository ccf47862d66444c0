using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    /// <summary>
    /// A template from which the generic value factory creates values of one kind.
    /// </summary>
    [ReleasedInterface()]
    public interface IGenericValueTemplate : IGenericObject
    {
    }
}
