/*
 * Returns the ICFCParameter2 parameters of a given origin; the second overload also takes an
 * owning element.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterfaceAttribute]
    public interface ICFCParameterManager
    {
        IEnumerable<ICFCParameter2> GetAllParameters(ParameterOrigin origin);

        IEnumerable<ICFCParameter2> GetAllParameters(ParameterOrigin origin, ICFCElement owningElement);
    }
}
