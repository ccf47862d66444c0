/*
 * Beyond the generic value contract, an IEC value adds only its base type name.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IIECValue : IGenericValue
    {
        #region properties

        string BaseType { get; }

        #endregion
    }
}
