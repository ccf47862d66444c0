/*
 * Declares a pool of parameter values: Read fetches values for a set of index ids or parameters,
 * and GetParameterValue returns one value by index id or parameter.
 */
using Parameter = Lanrovel.Model.Parameter;
using System.Collections.Generic;

namespace Engineering.Model.IoLink
{
    public interface IParameterValuePool
    {
        void Read(IEnumerable<Parameter.IndexId> indexIdList);
        void Read(IEnumerable<Parameter.IParameter> parameters);
        Parameter.IParameterValue GetParameterValue(Parameter.IndexId indexId);
        Parameter.IParameterValue GetParameterValue(Parameter.IParameter parameter);
    }
}
